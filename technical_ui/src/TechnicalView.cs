/*
 * Computes one FFT spectrum for each active signal over the time window the core currently shows,
 * and paints the spectra as stacked dB curves on a double-buffered panel. update first empties the
 * old spectra through initializeView. It then cuts each signal's samples from time_offset to
 * time_offset + timeScale, copies them into a buffer whose length Filter50's IntPow2 and IntLog2
 * give, transforms the buffer with MathNet's real FFT and keeps the result together with the
 * signal's label. Painting takes the lowest Min and the highest Max over all spectra as one shared
 * range, so every strip is drawn on the same scale.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using core;
using MathNet.Numerics.Transformations;

namespace technical_ui
{
    /// <summary>
    /// Spectra in dB of the active signals of the active montage over the time the views show,
    /// one labelled strip per signal, scaled between the weakest and strongest bin.
    /// </summary>
    public class TechnicalView : Form
    {
        private Core core = Core.getCore();
        private Panel surface = new DoubleBufferedPanel();
        private List<ComplexArray> spectra = new List<ComplexArray>();
        private List<string> labels = new List<string>();

        private class DoubleBufferedPanel : Panel
        {
            public DoubleBufferedPanel() { DoubleBuffered = true; }
        }

        public TechnicalView()
        {
            Text = "Technical View";
            ClientSize = new Size(800, 600);
            surface.Dock = DockStyle.Fill;
            surface.BackColor = Color.White;
            surface.Paint += paintSpectra;
            surface.Resize += (s, e) => surface.Invalidate();
            Controls.Add(surface);
        }

        public Size viewSize
        {
            get { return surface.ClientSize; }
        }

        /// <summary>
        /// The spectra last computed, in the order of the active signals; the bins are stored
        /// highest frequency first, as ComplexArray keeps them.
        /// </summary>
        public ComplexArray[] Spectra
        {
            get { return spectra.ToArray(); }
        }

        public void startTechnicalView()
        {
            update(false);
        }

        public void update(bool osy)
        {
            initializeView();
            Signal[] signals = core.getActiveSignals();
            if (signals == null) return;
            Filter50 filter50 = new Filter50();
            foreach (Signal s in signals)
            {
                // Example: time_offset 2 and timeScale 3 with 64 samples per record select samples
                // 128 up to 320, and end is cut to the number of samples that exist.
                int start = (int)(core.time_offset * s.SamplesPerRecord);
                int end = Math.Min((int)((core.time_offset + core.timeScale) * s.SamplesPerRecord), s.records.Length);
                // A signal skipped here adds neither a spectrum nor a label, so the two lists stay
                // paired and the later strips move up by one.
                if (end - start < 2) continue;
                double[] data = new double[filter50.IntPow2(filter50.IntLog2(end - start))];
                // Any slots of data past end - start keep their zero value.
                for (int i = start; i < end; i++) data[i - start] = s.records[i];
                double[] re, im;
                RealFourierTransformation fft = new RealFourierTransformation();
                fft.Convention = TransformationConvention.InverseExponent;
                fft.TransformForward(data, out re, out im);
                // For real input the upper half of the bins mirrors the lower half, so half of the
                // buffer length is passed on as the bin count.
                spectra.Add(new ComplexArray(re, im, data.Length / 2));
                labels.Add(s.label);
            }
            surface.Invalidate();
        }

        public void initializeView()
        {
            // The spectra are disposed before the lists are cleared, and both lists are emptied
            // together so that index k still names the same signal in each.
            foreach (ComplexArray a in spectra) a.Dispose();
            spectra.Clear();
            labels.Clear();
        }

        private void paintSpectra(object sender, PaintEventArgs e)
        {
            if (spectra.Count == 0) return;
            double min = double.MaxValue, max = double.MinValue;
            foreach (ComplexArray a in spectra)
            {
                min = Math.Min(min, a.Min());
                max = Math.Max(max, a.Max());
            }
            // If every level is equal, the division below would be by zero; widening the range by
            // 1 puts every curve on its baseline.
            if (max <= min) max = min + 1;
            float h = (float)viewSize.Height / spectra.Count;
            float left = 60, width = viewSize.Width - left;
            for (int k = 0; k < spectra.Count; k++)
            {
                ComplexArray a = spectra[k];
                int n = 0;
                foreach (ComplexNumber c in a) n++;
                PointF[] points = new PointF[n];
                for (int bin = 0; bin < n; bin++)
                {
                    // Bins are read in reverse, so with the highest frequency stored first the
                    // curve runs from low frequencies at the left to high ones at the right. level
                    // runs from 0 to 1, and y rises from the strip's baseline to 2 px below its
                    // top; for example, h 200, k 0 and level 1 give y = 200 - 198 = 2.
                    double level = (a[n - 1 - bin].dB - min) / (max - min);
                    // Math.Max keeps a single bin from dividing by zero when x is spread across
                    // the width.
                    points[bin] = new PointF(left + width * bin / Math.Max(n - 1, 1), (float)(h * (k + 1) - level * (h - 2)));
                }
                e.Graphics.DrawLine(Pens.LightGray, left, h * (k + 1), left + width, h * (k + 1));
                if (n > 1) e.Graphics.DrawLines(Pens.Blue, points);
                // The label is centred vertically in its strip, in the 60 px margin left of the
                // curve.
                e.Graphics.DrawString(labels[k], Font, Brushes.Black, 2, h * k + h / 2 - Font.Height / 2);
            }
        }
    }
}
