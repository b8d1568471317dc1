/*
 * Computes the samples of a composite signal on demand instead of reading them from a file of its
 * own: each read sums the component signals' samples at the same index, weighted by the
 * composite's coefficients and signs. The indexer, Average, Min and Max all go through that read,
 * so the components are read again for every sample they touch. Length is taken from the longest
 * component, and the point correction is held in this class's own field.
 */
namespace core
{
    class ModularSignalRecords : SignalRecords
    {
        float[] computedRecords;
        private int correct_point = 0;

        public ModularSignalRecords(ModularSignal s) 
        {
            signal = s;
            computedRecords = new float[s.length];

            binary_buffer = new byte[CONSTANT.SIGNAL_RECORD_READ_BUFFER_LENGTH]; // nepouziva sa
        }

        /// <summary>
        /// Overrides the base method, so a composite nested in another composite is read through
        /// its components too.
        /// </summary>
        public override float readValueFromFile(int samplePosition, bool use_buffer = false, bool isRebuffing = false)
        {
            ModularSignal tmp = signal as ModularSignal;
            float ret = 0;
            for (int i = 0; i < tmp.signals.Length; i++)
            {
                // Each term is coefficient × sign × component sample, and calling the component's
                // own records makes a nested composite recurse into its parts. Example:
                // coefficients 2 and 1, signs 1 and -1, samples 3 and 5 give 2·3 − 1·5 = 1.
                ret += tmp.coefList[i] * tmp.signs[i] * tmp.signals[i].records.readValueFromFile(samplePosition, use_buffer, isRebuffing);
            }
            return ret; 
        }

        #region overloads of []
        public override int Length
        {
            get
            {
                uint L = 0;
                if (!(signal is ModularSignal)) 
                {
                    return (int)signal.numberOfSamples;
                }

                ModularSignal tmp = signal as ModularSignal;
                foreach (Signal s in tmp.signals) // vraciam max. dlzku pretoze je to modularny signal
                {
                    // The largest sample count wins, so components of 100 and 250 samples give a
                    // length of 250; with no components the length stays 0.
                    if (L < s.numberOfSamples || L == 0)
                    {
                        L = s.numberOfSamples;
                    }
                }

                return (int)L;
            }
        }

        public override float this[int i]
        {
            get
            {
                return readValueFromFile(i);
            }
        }

        public override float this[int i, bool point]
        {
            get
            {
                // The bool only selects this overload; the result is the computed sample shifted
                // by CorrectPoint.
                return this[i] + CorrectPoint;
            }
        }



        public override int CorrectPoint
        {
            get
            {
                return correct_point;
            }
            set
            {
                correct_point = value;
            }
        }
        #endregion

        #region commands 
        public override float Average()
        {
            float a = 0;
            for (int i = 0; i < Length; i++)
            {
                a += this[i];
            }

            // With Length 0 this divides 0 by 0, which for float gives NaN; Min and Max then
            // return float.MaxValue and float.MinValue.
            return a / Length;
        }

        public override float Min()
        {
            float M = float.MaxValue;
            for (int i = 0; i < Length; i++)
            {
                if (M > this[i])
                {
                    M = this[i];
                }
            }
            return M;
        }

        public override float Max()
        {
            float M = float.MinValue;
            for (int i = 0; i < Length; i++)
            {
                if (M < this[i])
                {
                    M = this[i];
                }
            }
            return M;
        }
        #endregion
    }
}
