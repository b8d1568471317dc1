/*
 * Holds one complex spectrum bin that can be compared by magnitude and gives a dB level floored
 * for zero bins, and walks an array of such bins with a plain IEnumerator that starts before the
 * first element.
 */
using System;
using System.Collections;

namespace technical_ui
{
    /// <summary>
    /// One bin of a spectrum, ordered by magnitude.
    /// </summary>
    public class ComplexNumber : IDisposable
    {
        public double real;
        public double im;

        public ComplexNumber(double re, double im)
        {
            this.real = re;
            this.im = im;
        }

        public double Magnitude
        {
            get { return Math.Sqrt(real * real + im * im); }
        }

        /// <summary>
        /// Level of the magnitude in decibels (20 log10), floored at -240 dB for a zero bin.
        /// </summary>
        public double dB
        {
            // For example, magnitude 10 gives 20 dB and magnitude 0.5 gives about -6.02 dB.
            get { return 20 * Math.Log10(Math.Max(Magnitude, 1e-12)); }
        }

        /// <summary>
        /// Only &lt; and &gt; are defined, so equal magnitudes compare false both ways, and a null
        /// operand throws when its Magnitude is read.
        /// </summary>
        public static bool operator <(ComplexNumber a, ComplexNumber b)
        {
            return a.Magnitude < b.Magnitude;
        }

        public static bool operator >(ComplexNumber a, ComplexNumber b)
        {
            return a.Magnitude > b.Magnitude;
        }

        public void Dispose()
        {
        }
    }

    public class ComplexEnumerator : IEnumerator
    {
        private ComplexNumber[] arr;
        private int position = -1;

        public ComplexEnumerator(ComplexNumber[] arr)
        {
            this.arr = arr;
        }

        public bool MoveNext()
        {
            position++;
            return position < arr.Length;
        }

        public void Reset()
        {
            position = -1;
        }

        public object Current
        {
            // Reading Current before the first MoveNext, or after MoveNext has returned false,
            // indexes outside the array and throws.
            get { return arr[position]; }
        }
    }
}
