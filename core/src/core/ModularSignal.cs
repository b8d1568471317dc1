/*
 * Represents a signal built from other signals, each kept with an integer sign and a float
 * coefficient. signalsList, signsList and coefList are parallel lists: entry i of each belongs to
 * the same member, so every add and remove touches all three. Record access goes through a
 * ModularSignalRecords bound to this instance. getIDs and getSignals flatten nested modular
 * members down to plain signals.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace core
{
    public class ModularSignal : Signal
    {
        /// <summary>
        /// This is the default for normalizeAmp; only positive values replace it.
        /// </summary>
        private float normalAmp = 0.01f;

        private List<Signal> signalsList = null;
        public List<float> coefList = null;
        public List<int> signsList = null;
        private int _osa;

        private Core core;
        public ModularSignal()
            : base()
        {
            int_records = new ModularSignalRecords(this);
            core = Core.getCore();
            signalsList = new List<Signal>();
            signsList = new List<int>();
            coefList = new List<float>();
        }
        /// <summary>
        /// Wraps a single signal with sign 1 and coefficient 1, copying its digital range, osa and
        /// SamplesPerRecord.
        /// </summary>
        public ModularSignal(Signal s)
            : this()
        {
            AddSignal(s, 1);
            digitalMaximum = s.digitalMaximum;
            digitalMinimum = s.digitalMinimum;
            osa = s.osa;
            SamplesPerRecord = s.SamplesPerRecord;

        }
        public override float ampScale
        {
            get
            {
                return _ampScale;
            }
            set
            {
                // Negative scales are ignored without error, while zero is accepted.
                if (value >= 0)
                {
                    _ampScale = value;

                }
            }
        }
        public override float normalizeAmp
        {
            get
            {
                return normalAmp;
            }
            set
            {
                if (value > 0)
                {
                    normalAmp = value;

                }
            }
        }
        public override SignalRecords records
        {
            get
            {
                return int_records;

            }
            set
            {

                // The cast throws an InvalidCastException for any other SignalRecords type.
                int_records = (ModularSignalRecords)value;

            }
        }
        public override int ID
        {
            get
            {
                return _ID;
            }
            set
            {
                _ID = value;
            }
        }
        public override int osa
        {
            get
            {
                return _osa;
            }
            set
            {
                _osa = value;
            }
        }
        public Signal[] signals
        {
            get
            {
                return signalsList.ToArray();
            }
        }
        public int[] signs
        {
            get
            {
                return signsList.ToArray();
            }
        }
        public bool AddSignal(Signal newSignal, int sign)
        {
            return AddSignal(newSignal, sign, 1);
        }
        public bool AddSignal(Signal newSignal, int sign, float coef)
        {
            // A signal already present is not added again and keeps its first sign and
            // coefficient, but the call still returns true.
            if (signalsList.Contains(newSignal))
            {
                return true;
            }

            signsList.Add(sign);
            signalsList.Add(newSignal);
            coefList.Add(coef);
            return true;
        }
        public bool RemoveSignal(int id)
        {
            // id is 1-based against the current file's signal list, so id 1 means getSignal(0).
            // Ids outside 1 to the number of signals return false.
            if (id < 1 || id > Core.getCore().currentFile.getSignals().Length)
            {
                return false;
            }
            Signal s = Core.getCore().currentFile.getSignal(id - 1);
            // Signs and coefs must be removed before signalsList.Remove, because they are located
            // by the signal's index in that list. A signal that is not a member removes nothing.
            if (!signalsList.Contains(s))
            {
                return false;
            }
            signsList.RemoveAt(signalsList.IndexOf(s));
            coefList.RemoveAt(signalsList.IndexOf(s));
            signalsList.Remove(s);
            return true;
        }
        public uint getDataLength()
        {
            // The length comes from the first member only; without members it is 0.
            if (signalsList != null && signalsList.Count > 0)
            {
                return signalsList[0].getDataLength();
            }
            else
            {
                return 0;
            }
        }
        public int[] getIDs()
        {
            List<int> result = new List<int>();
            foreach (Signal s in signals)
            {

                if (s is ModularSignal)
                {
                    ModularSignal ms = (ModularSignal)s;
                    // Union returns distinct values, so each nested merge also removes any
                    // repeated IDs already in result. IDs added directly are not checked for
                    // repeats.
                    result = result.Union(ms.getIDs()).ToList();
                }
                else
                {
                    result.Add(s.ID);
                }
            }
            return result.ToArray();
        }
        public Signal[] getSignals()
        {
            List<Signal> result = new List<Signal>();
            foreach (Signal s in signals)
            {
                if (s is ModularSignal)
                {
                    ModularSignal ms = (ModularSignal)s;
                    // Flattens signal objects the same way, with distinctness decided by Signal
                    // equality.
                    result = result.Union(ms.getSignals()).ToList();
                }
                else
                {
                    result.Add(s);
                }
            }
            return result.ToArray();
        }
    }
}
