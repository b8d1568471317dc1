/*
 * Wraps an array of ComplexNumber objects built from parallel real and imaginary double arrays,
 * with two constructors storing the elements in reverse order. Callers enumerate it with
 * ComplexEnumerator, read or write single elements through a bounds-checked indexer, and take the
 * dB value of the smallest or largest element. It can write its elements to a semicolon-separated
 * text file. Dispose disposes every element and drops the array, after which Min and Max return
 * their fallback values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace technical_ui
{
    public class ComplexArray : IEnumerable, IDisposable
    {
        private ComplexNumber[] _arr;

        public ComplexArray(double[] r, double[] im)
        {
            if(r.Length != im.Length)
                throw new FormatException("Real and imaginary arrays have different length!");

            this._arr = new ComplexNumber[r.Length];
            for (int i = 0; i < r.Length; i++)
            {
                this._arr[i] = new ComplexNumber(r[i], im[i]);
            }
        }

        public ComplexArray(double[] r, double[] im, int length)
        {
            if(r.Length != im.Length)
                throw new FormatException("Real and imaginary arrays have different length!");

            if(r.Length < length)
                throw new ArgumentOutOfRangeException("Length greater than length of input arrays!");

            this._arr = new ComplexNumber[length];
            for (int i = 0; i < length; i++)
            {
                // Stores the first length inputs in reverse, so for length 3, r[0] lands at
                // _arr[2] and r[2] at _arr[0].
                this._arr[length - 1 - i] = new ComplexNumber(r[i], im[i]);
            }
        }

        public ComplexArray(double[] r, double[] im, int startIndex, int endIndex)
        {
            if(r.Length != im.Length)
                throw new FormatException("Real and imaginary arrays have different length!");

            int length = endIndex - startIndex;

            if(startIndex < 0 || endIndex < 0)
                throw new ArgumentOutOfRangeException("Index cannot be negative!");

            if(r.Length < length)
                throw new ArgumentOutOfRangeException("Length greater than length of input arrays!");

            this._arr = new ComplexNumber[length];
            for (int i = startIndex; i < endIndex; i++)
            {
                // Reverses the slice, so for startIndex 2 and endIndex 5 (length 3), r[2] goes to
                // _arr[2] and r[4] to _arr[0].
                this._arr[length - 1 - (i - startIndex)] = new ComplexNumber(r[i], im[i]);
            }
        }

        /// <summary>
        /// Every slot starts null until it is set through the indexer.
        /// </summary>
        public ComplexArray(int length)
        {
			this._arr = new ComplexNumber[length];
        }

        #region IEnumerable Member

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        /// <summary>
        /// The public typed method lets foreach use ComplexEnumerator directly, and the explicit
        /// interface version forwards to it.
        /// </summary>
        public ComplexEnumerator GetEnumerator()
        {
            return new ComplexEnumerator(this._arr);
        }

        #endregion



        #region Methods

		public double Min()
		{
			// The array is only null after Dispose, which here yields 0 rather than an element's
			// dB value.
			if(this._arr != null)
			{
				ComplexNumber min = this._arr[0];
				foreach(ComplexNumber c in this._arr)
				{
					// Ordering comes from ComplexNumber's comparison operators, and only the
					// winner is converted to dB.
					if(min > c) min = c;
				}
				return min.dB;
			}
			else return 0;
		}

		public double Max()
		{
			if(this._arr != null)
			{
				ComplexNumber max = this._arr[0];
				foreach(ComplexNumber c in this._arr)
				{
					if(max < c) max = c;
				}
				return max.dB;
			}
			else return -100;
		}

        #endregion


        #region Public Properties

        public ComplexNumber this[int i]
        {
            get
			{
				// An out-of-range index gives null instead of throwing.
				if (i < 0 || i >= _arr.Count()) return null;
				else
					return this._arr[i];
			}
            set 
			{
				// Writes outside the bounds are silently dropped.
				if (i < 0 || i >= _arr.Count()) return;
				else
					this._arr[i] = value; 
			}
        }

        #endregion

        public void saveToFile(string filepath)
        {
            using (System.IO.StreamWriter sw = new System.IO.StreamWriter(filepath))
            {
                sw.WriteLine("real;im");
                // ToString follows the current culture, so the decimal separator in the file
                // varies with the machine's settings.
                for(int i = 0; i < this._arr.Length; i++)
                {
                    // Both parts are written in full, one line a number.
                    sw.WriteLine(_arr[i].real.ToString() + ";" + _arr[i].im.ToString());
                }
            }
        }

        public void Dispose()
        {
            for (int i = 0; i < this._arr.Length; i++)
            {
                // Slots from the length-only constructor may still be null, hence the check.
                if (this._arr[i] != null) this._arr[i].Dispose();
            }
            this._arr = null;
        }
    }
}
