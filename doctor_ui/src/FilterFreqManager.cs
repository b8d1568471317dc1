/*
 * Holds the high-frequency and low-frequency filter choices as parallel lists of display names and
 * values, behind one lazily created instance. The private constructor fills both kinds, each
 * starting with a dashed entry worth 0. GetFreq and GetName return array copies for one kind, or
 * null for any other type code. addFrequency appends a name and its value together, which keeps
 * them at the same index.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace doctor_ui
{
    class FilterFreqManager
    {
        private static FilterFreqManager ins = null;

        /// <summary>
        /// Type codes for the two kinds of list; any other value matches neither branch in the
        /// methods below.
        /// </summary>
        public const int FREQ_TYPE_HF = 1;
        public const int FREQ_TYPE_LF = 2;

        /// <summary>
        /// Parallel lists: HFfreq[i] is the value shown as HFName[i], and likewise for LF.
        /// </summary>
        private List<double> HFfreq = new List<double>();
        private List<double> LFfreq = new List<double>();
        private List<string> HFName = new List<string>();
        private List<string> LFName = new List<string>();
        
        private FilterFreqManager()
        {
            // The dashed entry carries 0 at index 0 of both high-frequency lists; the
            // low-frequency lists start the same way.
            addFrequency(FREQ_TYPE_HF, "---------", 0);
            addFrequency(FREQ_TYPE_HF, "1", 1);
            addFrequency(FREQ_TYPE_HF, "2", 2);
            addFrequency(FREQ_TYPE_HF, "5", 5);
            addFrequency(FREQ_TYPE_HF, "15", 15);
            addFrequency(FREQ_TYPE_HF, "30", 30);
            addFrequency(FREQ_TYPE_HF, "50", 50);
            addFrequency(FREQ_TYPE_HF, "75", 75);
            addFrequency(FREQ_TYPE_HF, "100", 100);
            addFrequency(FREQ_TYPE_HF, "150", 150);
            addFrequency(FREQ_TYPE_HF, "200", 200);
            
            addFrequency(FREQ_TYPE_LF, "---------", 0);
            addFrequency(FREQ_TYPE_LF, "0.05", 0.05);
            addFrequency(FREQ_TYPE_LF, "0.1", 0.1);
            addFrequency(FREQ_TYPE_LF, "0.2", 0.2);
            addFrequency(FREQ_TYPE_LF, "0.3", 0.3);
            addFrequency(FREQ_TYPE_LF, "0.5", 0.5);
            addFrequency(FREQ_TYPE_LF, "1", 1);
            addFrequency(FREQ_TYPE_LF, "3", 3);
            addFrequency(FREQ_TYPE_LF, "5", 5);
            addFrequency(FREQ_TYPE_LF, "10", 10);
            addFrequency(FREQ_TYPE_LF, "15", 15);
            addFrequency(FREQ_TYPE_LF, "30", 30);
            addFrequency(FREQ_TYPE_LF, "50", 50);
            addFrequency(FREQ_TYPE_LF, "75", 75);
            addFrequency(FREQ_TYPE_LF, "100", 100);
            addFrequency(FREQ_TYPE_LF, "150", 150);
            addFrequency(FREQ_TYPE_LF, "200", 200);
        }

        /// <summary>
        /// ToArray returns a new array, so callers cannot change the stored lists. Example:
        /// GetFreq(FREQ_TYPE_LF)[1] is 0.05 and GetName(FREQ_TYPE_LF)[1] is "0.05".
        /// </summary>
        public double[] GetFreq(int freqType)
        {
            if (freqType == FREQ_TYPE_HF)
            {
                return HFfreq.ToArray();
            }
            else if (freqType == FREQ_TYPE_LF)
            {
                return LFfreq.ToArray();
            }
            else return null;
        }

        public string[] GetName(int freqType)
        {
            if (freqType == FREQ_TYPE_HF)
            {
                return HFName.ToArray();
            }
            else if (freqType == FREQ_TYPE_LF)
            {
                return LFName.ToArray();
            }
            else return null;
        }
        /// <summary>
        /// An unknown type code adds nothing. The two checks are separate, but the codes differ, so
        /// at most one branch runs.
        /// </summary>
        public void addFrequency(int freqType, String name, double freq)
        {
            if (freqType == FREQ_TYPE_HF)
            {
                HFfreq.Add(freq);
                HFName.Add(name);
            }
            if (freqType == FREQ_TYPE_LF)
            {
                LFfreq.Add(freq);
                LFName.Add(name);
            }
        }

        /// <summary>
        /// Creates the instance on the first call and returns the same one afterwards.
        /// </summary>
        public static FilterFreqManager Instance()
        {
            if (ins == null)
            {
                ins = new FilterFreqManager();
            }

            return ins;
        }
    }
}
