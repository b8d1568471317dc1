/*
 * Applies the chosen filtering to every signal of the current file, running as a BackgroundWorker
 * DoWork handler. The flags notch50, HP, DP and decimation select exactly one of four mutually
 * exclusive branches. A filtering branch first runs Filter50 on every signal, leaving results in
 * fftRecord. It then copies fftRecord, or origRecord where nothing was applied, over each signal's
 * working records. The public fields must be set before the worker runs. The run itself can set HP
 * and HPvalue, and those changes carry over into the next run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace core
{
    public class FilterThread
    {
        public bool notch50 = false;
        public bool HP = false;
        public bool DP = false;
        public double HPvalue;
        public double DPvalue = 0;
        public bool decimation = false;
        private Thread filterThread;
        public double decvalue = 0.0;

        public float time_offset;
        public float timeScale;

        Core core = Core.getCore();

        /*
         * Event handler (sender, bgworker thread (doWork))
         */         
        public void applyFilterComplete(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            Filter50 filter = new Filter50();
            filter.f50 = notch50; 

            bool decApplied = false;

            // Decimation without a high-pass switches HP on, so a cutoff derived from the
            // decimation value is used. decApplied records this so the cutoff is lowered to the
            // smallest value across signals. HP stays true after the run.
            if (this.decimation && !this.HP)
            {
                decApplied = true;                   
                this.HP = true;
            }

            if (HP && DP) // Hp and Dp filtering 
            {

                foreach (Signal s in core.currentFile.getSignals())
                {                    
                    // Reset on every run so that a flag left from an earlier run cannot make this
                    // signal fall back to its original data.
                    s.records.isClear = false;


                    if (decvalue > 0.0)
                    {
                        // The cutoff is derived from decvalue. cas = samples per record ×
                        // core.timeScale. interval = cas / decvalue, truncated and at least 1.
                        // value = samples per record / interval. Example: 256 samples, timeScale
                        // 10 and decvalue 1000 give cas 2560, interval 2, value 128.
                        float cas = s.SamplesPerRecord * core.timeScale;
                        int interval = (int)(cas / decvalue);

                        if (interval < 1) { interval = 1; }                        
                        
                        float value = s.SamplesPerRecord / interval;
                        // A HPvalue of 0.0 counts as unset and takes the first signal's value.
                        // When decimation switched HP on, each later signal can only lower it.
                        if (this.HPvalue == 0.0) this.HPvalue = value;
                        if (decApplied) this.HPvalue = Math.Min(this.HPvalue, value);                        
                    }

                    // Filtering runs only when HPvalue exceeds DPvalue, with DPvalue, HPvalue and
                    // half the samples per record passed to applyFilterPP. Otherwise the signal is
                    // marked isClear and later gets its original data.
                    if (HPvalue > DPvalue) 
                    {
                        filter.applyFilterPP(s, 0.0, DPvalue, HPvalue, s.SamplesPerRecord / 2, time_offset, timeScale);
                    }
                    else
                    {
                        s.records.isClear = true;
                    }
                }

                // Copies happen after all signals are filtered, so no signal is overwritten while
                // filtering is still running. A signal left unfiltered gets its original data.
                foreach (Signal s in core.currentFile.getSignals())
                {
                    CopyStream(s.records.isClear ? s.origRecord.records : s.fftRecord.records, s.records);
                }
            }

            if (HP && !DP) //Hp filtering 
            {
                foreach (Signal s in core.currentFile.getSignals())
                {
                    

                    if (decvalue > 0.0)
                    {
                        float cas = s.SamplesPerRecord * core.timeScale;
                        int interval = (int)(cas / decvalue);

                        if (interval < 1) { interval = 1; }                        
                        
                        float value = s.SamplesPerRecord / interval;
                        if (this.HPvalue == 0.0) this.HPvalue = value;
                        if (decApplied) this.HPvalue = Math.Min(this.HPvalue, value);
                    }
                    // High-pass only: the cutoff is HPvalue and the upper bound is half the
                    // samples per record. Every signal ends up with a filtered fftRecord to copy
                    // back.
                    filter.applyFilterHPDP(s, HPvalue, s.SamplesPerRecord / 2, time_offset, timeScale);

                }

                foreach (Signal s in core.currentFile.getSignals())
                {
                    this.CopyStream(s.fftRecord.records, s.records);
                }
                
            }

            if (!HP && DP) //Dp filtering 
            {
                foreach (Signal s in core.currentFile.getSignals())
                {
                    // Low-pass only: the lower bound is 0.0 and the upper bound is DPvalue.
                    filter.applyFilterHPDP(s, 0.0, DPvalue, time_offset, timeScale);
                }
       
                foreach (Signal s in core.currentFile.getSignals())
                {
                    CopyStream(s.fftRecord.records, s.records);
                }
            }

            if (!HP && !DP)
            {
                if (notch50)
                {
                    foreach (Signal s in core.currentFile.getSignals())
                    {
                        // Neither bound is set but f50 is on, so the filter runs with both bounds
                        // at 0.0.
                        filter.applyFilterHPDP(s, 0.0, 0.0, time_offset, timeScale);
                    }


                    foreach (Signal s in core.currentFile.getSignals())
                    {                        
                        CopyStream(s.fftRecord.records, s.records);
                    }
                }
                else
                {
                    foreach (Signal s in core.currentFile.getSignals())
                    {
                        // Nothing is selected, so every signal's working records are restored from
                        // its original records.
                        CopyStream(s.origRecord.records, s.records);
                    }
                }
                              
            }

        }

        /// <summary>
        /// Rewinds both streams, copies the whole input into the output using the constant buffer
        /// size, and marks both records NeedRebuff so their buffered data is reloaded from the
        /// streams.
        /// </summary>
        public void CopyStream(SignalRecords input, SignalRecords output) 
        {
            input.fileStream.Position = output.fileStream.Position = 0;
            input.fileStream.CopyTo(output.fileStream, CONSTANT.SIGNAL_RECORD_COPY_BUFFER_LENGTH); 
            input.NeedRebuff = output.NeedRebuff = true;
        }

    }

}
