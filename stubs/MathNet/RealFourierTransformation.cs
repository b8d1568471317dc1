// Stand-in for MathNet.Numerics.Transformations.RealFourierTransformation, the real-signal FFT of
// the old Math.NET Numerics API, which the served MathNet.Numerics 5.0.0 no longer has. It hands
// the work on to MathNet.Numerics 5.0.0 (Fourier.Forward / Fourier.Inverse).
using System.Numerics;
using MathNet.Numerics.IntegralTransforms;

namespace MathNet.Numerics.Transformations
{
    public enum TransformationConvention { Default, InverseExponent }

    public class RealFourierTransformation
    {
        public TransformationConvention Convention { get; set; }

        private FourierOptions Options
        {
            get { return Convention == TransformationConvention.InverseExponent ? FourierOptions.InverseExponent : FourierOptions.Default; }
        }

        /// <summary>
        /// Full spectrum (N bins, the upper half mirrored) of a real signal.
        /// </summary>
        public void TransformForward(double[] samples, out double[] real, out double[] imag)
        {
            Complex[] c = new Complex[samples.Length];
            for (int i = 0; i < c.Length; i++) c[i] = new Complex(samples[i], 0);
            Fourier.Forward(c, Options);
            real = new double[c.Length];
            imag = new double[c.Length];
            for (int i = 0; i < c.Length; i++) { real[i] = c[i].Real; imag[i] = c[i].Imaginary; }
        }

        /// <summary>
        /// Real signal of a spectrum: bins 0..N/2 are used and the upper half is taken as their
        /// mirror, so that TransformBackward(TransformForward(x)) gives x.
        /// </summary>
        public void TransformBackward(double[] real, double[] imag, out double[] samples)
        {
            int n = real.Length;
            Complex[] c = new Complex[n];
            for (int i = 0; i <= n / 2 && i < n; i++)
            {
                c[i] = new Complex(real[i], imag[i]);
                if (i > 0) c[n - i] = Complex.Conjugate(c[i]);
            }
            Fourier.Inverse(c, Options);
            samples = new double[n];
            for (int i = 0; i < n; i++) samples[i] = c[i].Real;
        }
    }
}
