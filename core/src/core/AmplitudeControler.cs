/*
 * Holds a fixed, ascending ladder of amplitude values across several decades and a cursor into it.
 * The constructor fills the ladder once. Next, Prev, SetNext, SetPrev and SetValue move the cursor
 * and then ask the shared Core to refresh its views, while Current and AmpScale only read it. The
 * cursor starts at index 0, the smallest value, until SetDefault moves it to the middle entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace core
{
    public class AmplitudeControler
    {
        private List<double> values = new List<double>();
        private int current_index;
        private int default_index;
        private Core core;

        private int valuesPerDecade = 9;
        /// <summary>
        /// step works out to 1, so each decade adds the multiples 1 to 9 of its power of ten; for i
        /// = 0.001 with digits 3 that gives 0.001, 0.002 ... 0.009. digits drops by one per decade,
        /// down to 0.
        /// </summary>
        public AmplitudeControler(Core core)
        {
            float step = (1f / (valuesPerDecade + 1)) * 10;
            float value_step = step;
            int digits = 5;
            for (float i = 0.00001f; i <= 10000; i *= 10)
            {
                for (int j = 0; j < valuesPerDecade; j++)
                {
                    values.Add(Math.Round(Math.Round(value_step, 2) * i, digits));
                    value_step += step;
                }

                value_step = step;
                if (digits > 0)
                {
                    digits--;
                }
            }

            // This is taken before the sort, but the values are already produced in ascending
            // order, so the index still points to the middle entry.
            default_index = values.Count / 2;

            values.Sort();

            this.core = core;
        }


        /// <summary>
        /// Reading this property moves the cursor and triggers a view refresh, so each read is a
        /// step, not a peek.
        /// </summary>
        public double Next
        {
            get 
            {
                SetNext();
                return values[current_index];
            }
        }
        public double Prev
        {
            get 
            {
                SetPrev();
                return values[current_index];
            }
        }

        public double Current
        {
            get
            {
                return values[current_index];
            }
        }
        public void SetDefault()
        {
            current_index = default_index;
        }

        public void SetNext()
        {
            // Past the last entry the cursor stays on it, but views are still refreshed.
            current_index = current_index + 1;

            if (current_index == values.Count)
            {
                current_index = values.Count - 1;
            }
            core.updateViews(false);
        }
        public void SetPrev()
        {
            current_index = current_index - 1;
            if (current_index < 0)
            {
                current_index = 0;
            }
            core.updateViews(false);
        }

        public double AmpScale
        {
            get {
                return 1 / (Current * 2.5713999271392822);
            }
        }

        public void SetValue(double value)
        {
            // Only an exactly equal double matches. A value not in the ladder leaves the cursor
            // unchanged and triggers no refresh.
            for (int i = 0; i < values.Count; i++)
			{
                if (values[i].Equals(value))
                {
                    current_index = i;
                    core.updateViews(false);
                    return;
                }
		    }
        }

    }
}
