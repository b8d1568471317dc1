/*
 * Drives the doctor view with simulated key presses, wheel turns and mouse moves, then checks the
 * shared Core state they change: time offset, time scale, amplitude, per-trace scale, active
 * montage and open windows. Each test opens a generated recording with App.Open before building
 * the view with App.Doctor, so the view starts from the Core state that file set up. Assertions
 * read Core through C rather than the view, so they check that input reaches the model; view
 * labels are compared against Core where the view shows a value.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using core;
using doctor_ui;
using Xunit;

namespace EEG.Tests
{
    public class DoctorTests
    {
        /// <summary>
        /// Every read goes to the one shared App.Core, so values seen here are whatever the last
        /// App.Open and view actions left behind.
        /// </summary>
        private static Core C { get { return App.Core; } }

        [Fact]
        public void KeysAndWheelPageZoomAndScale()
        {
            App.Open(App.Sines("paging.gdf", 3, 60));
            DoctorView dv = App.Doctor();
            Control gl = dv.graphPanel.OpenGLControl;
            // ts is taken before any paging, so the offsets expected below are counted in screens
            // of the starting width.
            float ts = C.timeScale;
            App.Press(dv, Keys.Next);
            Assert.Equal(ts, C.time_offset, 3);
            App.Press(dv, Keys.End);
            // End puts the last screen flush with the end of the 60 s recording, so the offset is
            // 60 - ts; with ts of 10 that is 50, and Page Up then steps back a whole screen to 40.
            Assert.Equal(60 - ts, C.time_offset, 3);
            App.Press(dv, Keys.Prior);
            Assert.Equal(60 - 2 * ts, C.time_offset, 3);
            App.Press(dv, Keys.Home);
            Assert.Equal(0, C.time_offset);
            // One notch down with no modifier held scrolls a fifth of a screen from offset 0,
            // giving ts / 5.
            App.Wheel(gl, -120);
            Assert.Equal(ts / 5, C.time_offset, 3);

            // Alt is held (Keys.Menu down, then released with the third argument true) so the same
            // wheel notch changes timeScale instead of the offset.
            App.Key(dv, Keys.Menu);
            App.Wheel(gl, 120);
            App.Key(dv, Keys.Menu, true);
            Assert.Equal(ts + 0.38889322f, C.timeScale, 3);

            // amp is read before Shift is held; a notch up with Shift must lower the amplitude,
            // and the label must show the new value's text.
            double amp = C.amplitudeControler.Current;
            App.Key(dv, Keys.ShiftKey);
            App.Wheel(gl, 120);
            App.Key(dv, Keys.ShiftKey, true);
            Assert.True(C.amplitudeControler.Current < amp);
            Assert.Contains(C.amplitudeControler.Current.ToString(), dv.amplitudeLabel.Text);

            // Ctrl+wheel scales the trace under the pointer, the first one too
            dv.mouseControler.doMouseMove(gl, new MouseEventArgs(MouseButtons.None, 0, 100, C.getSignal(0).osa, 0));
            // The move above placed the pointer at trace 0's osa, so trace 0 is the trace under
            // the pointer; its ampScale goes from 1 to 1.5 while trace 1 keeps 1.
            App.Key(dv, Keys.ControlKey);
            App.Wheel(gl, 120);
            App.Key(dv, Keys.ControlKey, true);
            Assert.Equal(1.5f, C.getSignal(0).ampScale);
            Assert.Equal(1f, C.getSignal(1).ampScale);
        }

        [Fact]
        public void GraphLaysTracesOutAndPicksThemAtTheirDrawnPlace()
        {
            // Fp1 lies on a large offset, which the drawn trace takes away
            App.Open(App.Write("graph.gdf", 20, new[] {
                new Channel { Label = "Fp1", PhysMin = 59000, PhysMax = 61000, Digital = k => Math.Round(500 * Math.Sin(k / 5.0)) },
                new Channel { Label = "Fp2", Digital = k => Math.Round(500 * Math.Sin(k / 3.0)) },
                new Channel { Label = "F3", Digital = k => Math.Round(500 * Math.Sin(k / 7.0)) } }));
            DoctorView dv = App.Doctor();
            GraphPanel gp = dv.graphPanel;
            // Traces come back in montage order, and their osa values must grow from Fp1 to F3.
            Signal[] traces = C.getActiveSignals();
            Assert.Equal(new[] { "Fp1", "Fp2", "F3" }, traces.Select(s => s.label));
            Assert.True(traces[0].osa < traces[1].osa && traces[1].osa < traces[2].osa);
            // Time maps linearly to x: winWidth / timeScale * t, truncated to int; a winWidth of
            // 1000 and a timeScale of 10 give x 200 for t = 2.
            Assert.Equal((int)(gp.winWidth / C.timeScale * 2), gp.convertTimePositionToXYPosition(2));
            // The indexer's true argument reads drawn values; a ±500 sine must stay within ±600
            // even on Fp1's large offset, and signalAtXY must return trace i at its own osa.
            for (int i = 0; i < traces.Length; i++)
            {
                // the drawn trace is centred on its axis
                Assert.InRange(traces[i].records[100, true], -600, 600);
                Assert.Equal(i, gp.signalAtXY(200, traces[i].osa));
            }
            // Hovering trace 0 at x 200 must fill amplabel with the value at the sample recordAtXY
            // picks there, read without the drawn flag, plus " uV".
            dv.mouseControler.doMouseMove(gl(dv), new MouseEventArgs(MouseButtons.None, 0, 200, traces[0].osa, 0));
            Assert.EndsWith(" uV", dv.amplabel.Text);
            Assert.Equal(traces[0].records[gp.recordAtXY(traces[0], 200)] + " uV", dv.amplabel.Text);
        }

        [Fact]
        public void HighPassKeepsATraceWithAnOffsetOnItsAxis()
        {
            // C3: 100 uV plus a small sawtooth
            App.Open(App.Write("offset.gdf", 60, new[] { new Channel { Label = "C3", Spr = 256, Digital = k => 1000 + 50 * (k % 256) / 256 } }));
            DoctorView dv = App.Doctor();
            Signal c3 = C.getSignal(0);
            // The unfiltered drawn value at sample 300 is kept, so the last assertion can show
            // that switching the filter off restores the trace.
            float before = c3.records[300, true];
            // Checks one screen of the 256 samples-per-second channel, every 29th sample after the
            // first second; at offset 0 and timeScale 10 that is samples 256 to 2559. Below 20
            // means the 100 uV offset is gone.
            Action<string> centred = what =>
            {
                // the first second after the start of the recording holds the filter's transient
                int from = (int)((C.time_offset + 1) * 256);
                for (int k = from; k < from + (C.timeScale - 1) * 256; k += 29)
                    Assert.True(Math.Abs(c3.records[k, true]) < 20, what + ": sample " + k + " drawn at " + c3.records[k, true]);
            };
            // Choosing "5" in lfBox turns the high-pass on; the check is repeated after PgDn so
            // the newly shown screen is filtered as well.
            dv.lfBox.SelectedItem = "5";
            centred("LF 5");
            App.Press(dv, Keys.Next);
            centred("LF 5 after PgDn");
            // Home goes back to the screen holding sample 300 before index 0 switches the
            // high-pass off.
            App.Press(dv, Keys.Home);
            dv.lfBox.SelectedIndex = 0;
            Assert.Equal(before, c3.records[300, true], 3);
        }

        /// <summary>
        /// The OpenGL control is the sender the mouse handlers receive in these tests.
        /// </summary>
        private static Control gl(DoctorView dv) { return dv.graphPanel.OpenGLControl; }

        [Fact]
        public void MontageMenuSwitchesMontages()
        {
            App.Open(App.Sines("montage.gdf", 3, 10));
            DoctorView dv = App.Doctor();
            Montage m = new Montage("bipolar");
            m.addTrace(new MontageSignal(1, 40, "{s:Fp1} - {s:Fp2}", "Fp1-Fp2"));
            // Choose makes m active, so trace 0 must equal Fp1 minus Fp2 at every sample, checked
            // at sample 77 against the file's own signals, and the menu item named after m must be
            // checked.
            App.Choose(dv, m);
            Assert.Same(m, C.activeMontage);
            Signal[] f = C.currentFile.getSignals();
            Assert.Equal(f[0].records[77] - f[1].records[77], C.getSignal(0).records[77], 3);
            Assert.True(dv.MontageStripMenuItem.DropDownItems.Cast<ToolStripMenuItem>().Single(i => i.Text == "bipolar").Checked);
        }

        [Fact]
        public void WindowsOpenFromTheView()
        {
            App.Open(App.Sines("windows.gdf", 2, 10));
            DoctorView dv = App.Doctor();
            // Items[1] is the Windows menu; clicking every entry opens the montage window, the
            // event viewer and an OpacitySetting form.
            ToolStripMenuItem windows = (ToolStripMenuItem)dv.MainMenuStrip.Items[1];
            foreach (ToolStripItem i in windows.DropDownItems) i.PerformClick();
            // DoEvents lets the new forms process their pending messages before Visible is read.
            Application.DoEvents();
            Assert.True(dv.montageWindow.Visible);
            Assert.True(dv.eventViewer.Visible);
            OpacitySetting o = Application.OpenForms.OfType<OpacitySetting>().Single();
            o.Close();
            dv.montageWindow.Close();
            dv.eventViewer.Close();
            Assert.Empty(App.Errors);
            // Closing each window must set the view's matching field back to null without any
            // error reaching App.Errors.
            Assert.Null(dv.montageWindow);
            Assert.Null(dv.eventViewer);
        }
    }
}
