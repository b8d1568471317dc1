/*
 * These xUnit tests drive the application through the shared App helper and the static Core. One
 * writes a synthetic recording, opens the Technical View and checks where the spectrum peaks
 * before and after paging to the end. The other starts the program, checks the View menu and both
 * views, then closes them and loads a second recording.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using core;
using technical_ui;
using Xunit;

namespace EEG.Tests
{
    public class ViewTests
    {
        private static Core C { get { return App.Core; } }

        /// <summary>
        /// Returns the index of the largest element, counted back from the last element, so bin 0
        /// is a[n-1]; ties keep the lower bin because the comparison is strict.
        /// </summary>
        private static int PeakBin(ComplexArray a)
        {
            // The length is found by enumerating the array.
            int n = 0;
            foreach (ComplexNumber c in a) n++;
            int best = 0;
            for (int bin = 1; bin < n; bin++)
                if (a[n - 1 - bin] > a[n - 1 - best]) best = bin;
            return best;
        }

        [Fact]
        public void TechnicalViewShowsTheSpectrumPeakAndFollowsPaging()
        {
            // 5 Hz for the first 30 s, 12 Hz after, at 64 samples per second
            string path = App.Write("spectrum.gdf", 60, new[] { new Channel { Label = "S",
                Digital = k => Math.Round(500 * Math.Sin(2 * Math.PI * (k < 30 * 64 ? 5 : 12) * k / 64.0)) } });
            App.Open(path);
            TechnicalModule tm = (TechnicalModule)C.getView("Technical View");
            tm.startView();
            ComplexArray a = tm.view.Spectra.Single();
            // 10.73 s = 686 samples, padded to 1024: 16 bins per Hz
            Assert.Equal(5 * 16, PeakBin(a));
            // Guards against a flat spectrum, where every bin would tie and PeakBin would return
            // 0.
            Assert.True(a.Max() > a.Min());

            // Pressing End in the doctor window pages to the 12 Hz half, so the peak moves to bin
            // 12 × 16 = 192.
            App.Press(App.Doctor(), Keys.End);
            Assert.Equal(12 * 16, PeakBin(tm.view.Spectra.Single()));

            string saved = System.IO.Path.Combine(App.Dir, "spectrum.csv");
            new ComplexArray(new[] { 2.5 }, new[] { -1.25 }).saveToFile(saved);
            // The saved file is a "real;im" header, then one semicolon-separated line per element.
            Assert.Equal(new[] { "real;im", "2.5;-1.25" }, System.IO.File.ReadAllLines(saved));
        }

        [Fact]
        public void ProgramOpensARecordingAndBothViewsFromItsMenus()
        {
            App.Start();
            App.Open(App.Sines("program.gdf", 2, 10));
            ToolStripMenuItem view = App.Window.viewToolStripMenuItem;
            Assert.Equal(new[] { "Doctor view", "Technical View" }, view.DropDownItems.Cast<ToolStripItem>().Select(i => i.Text));
            Assert.All(view.DropDownItems.Cast<ToolStripItem>(), i => Assert.True(i.Enabled));
            TextBox history = App.Window.Controls.OfType<TextBox>().Single();
            Assert.Contains("GDF file was succesfully loaded.", history.Text);
            foreach (ToolStripItem i in view.DropDownItems) i.PerformClick();
            Assert.True(((doctor_ui.DoctorModule)C.getView("Doctor view")).view.Visible);
            Assert.True(((TechnicalModule)C.getView("Technical View")).view.Visible);
            Assert.Equal("Full", C.activeMontage.Label);
            Assert.Equal(new[] { "Fp1", "Fp2" }, C.getActiveSignals().Select(s => s.label));

            // the user closes both views, then opens another recording
            ((doctor_ui.DoctorModule)C.getView("Doctor view")).view.Close();
            ((TechnicalModule)C.getView("Technical View")).view.Close();
            // Even after both views are closed, opening a new file must replace the active
            // signals, here with three channels.
            App.Open(App.Sines("program2.gdf", 3, 10));
            Assert.Equal(3, C.getActiveSignals().Length);
            Assert.Empty(App.Errors);
        }
    }
}
