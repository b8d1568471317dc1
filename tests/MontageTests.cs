/*
 * Checks montages from formula to drawn samples: macros, formula tests, and the montage editor's
 * delete, edit, new-row, new-macro and save-as paths, plus notch and band filters while paging.
 * Editor actions go through the real buttons, which are private fields reached by Field, and each
 * trace sample is compared with a value worked out from the recording's own signals. Each test
 * that goes through the editor or the Windows menu also requires App.Errors to stay empty.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using core;
using doctor_ui;
using Xunit;

namespace EEG.Tests
{
    public class MontageTests
    {
        private static Core C { get { return App.Core; } }

        private static T Field<T>(object o, string name)
        {
            // Reads a private instance field by name; with an unknown name GetField returns null
            // and the GetValue call throws.
            return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        /// <summary>
        /// Opens the montage editor from the doctor view's Windows menu.
        /// </summary>
        private static MontageWindow Editor(DoctorView dv)
        {
            ((ToolStripMenuItem)dv.MainMenuStrip.Items[1]).DropDownItems[0].PerformClick();
            // The menu click sets dv.montageWindow, which is returned.
            return dv.montageWindow;
        }

        /// <summary>
        /// Opens a two-channel recording, shows the montage "bip" of one trace and opens the editor.
        /// </summary>
        private static MontageWindow EditorOnOneTrace(string file, int id, string formula, string label)
        {
            App.Open(App.Sines(file, 2, 10));
            DoctorView dv = App.Doctor();
            Montage m = new Montage("bip");
            m.addTrace(new MontageSignal(1, id, formula, label));
            App.Choose(dv, m);
            return Editor(dv);
        }

        /// <summary>
        /// Gives a trace (the first by default) a new formula as the formula box does, saves and closes
        /// the editor.
        /// </summary>
        private static void SaveFormula(MontageWindow mw, string formula, int trace = 0)
        {
            // formulaChanged is set by hand, as the formula box would set it, so Save treats the
            // trace as changed; the new samples are checked after Close.
            mw.montage.trace_list[trace].setFormula(formula);
            mw.formulaChanged = true;
            Field<Button>(mw, "SaveButton").PerformClick();
            mw.Close();
        }

        [Fact]
        public void MontageWithAMacroComputesAndShows()
        {
            App.Open(App.Sines("macro.gdf", 3, 10));
            DoctorView dv = App.Doctor();
            Montage m = new Montage("macro");
            m.addMacro(new MacroFormula("avg", "( {s:Fp1} + {s:Fp2} ) / 2"));
            m.addTrace(new MontageSignal(1, 60, "{m:avg} - {s:F3}", "avg-F3"));
            App.Choose(dv, m);
            Assert.Same(m, C.activeMontage);
            Signal[] f = C.currentFile.getSignals();
            // Checked every 11th sample below 300: trace 0 must be the mean of Fp1 and Fp2 minus
            // F3.
            for (int i = 0; i < 300; i += 11)
                Assert.Equal((f[0].records[i] + f[1].records[i]) / 2 - f[2].records[i], C.getSignal(0).records[i], 3);
        }

        [Fact]
        public void FormulaTestAcceptsNumbersAndKnownSignalsOnly()
        {
            App.Open(App.Sines("formulatest.gdf", 2, 5));
            MontageFormula mf = new MontageFormula { montage = C.activeMontage };
            mf.formula = "( {s:Fp1} + {s:Fp2} ) / 2.5";
            // Numbers and recording channels pass; x is an unknown name and Cz no channel of this
            // recording, so both fail.
            Assert.True(mf.testFormula(true));
            mf.formula = "{s:Fp1} + x";
            Assert.False(mf.testFormula(true));
            mf.formula = "{s:Cz} + 1";
            Assert.False(mf.testFormula(true));
            // a trace added in the grid has no formula yet: saving refuses it
            Montage m = new Montage("new");
            m.addTrace(new MontageSignal());
            string msg;
            Assert.False(m.performTest(out msg));
            Assert.StartsWith("Trace 0 - formula: ", msg);
        }

        [Fact]
        public void DeletingAMontageInTheEditorDeletesItsEvents()
        {
            App.Open(App.Sines("delete.gdf", 2, 10, new float[] { 1, 1, 1, 1 }));
            DoctorView dv = App.Doctor();
            Montage m = new Montage("other");
            m.addTrace(new MontageSignal(1, 70, "{s:Fp1}", "Fp1"));
            Settings.addMontage(m);
            // The recording's own event has ID 1 and this one ID 2 on montage m; index 1 in the
            // editor's combo box selects m, so deleting it must remove only event 2.
            C.EegEvents.Add(new EEGEvent { ID = 2, Position = 3, Duration = 1, color = Settings.EVENT_COLOR(1), Note = "other::", montageId = m.id });
            MontageWindow mw = Editor(dv);
            Field<ComboBox>(mw, "montageLabelComboBox").SelectedIndex = 1;
            Field<Button>(mw, "deleteMontageButton").PerformClick();
            mw.Close();
            Assert.DoesNotContain(m, Settings.montage_list);
            Assert.Equal(new[] { 1 }, C.EegEvents.Select(e => e.ID));
            Assert.Empty(App.Errors);
        }

        [Fact]
        public void FormulaEditedInTheEditorIsComputedWhenItCloses()
        {
            MontageWindow mw = EditorOnOneTrace("edited.gdf", 80, "{s:Fp1} - {s:Fp2}", "d");
            // Swapping operands flips the sign, so trace 0 becomes Fp2 minus Fp1 while bip stays
            // active.
            SaveFormula(mw, "{s:Fp2} - {s:Fp1}");
            Signal[] f = C.currentFile.getSignals();
            Assert.Equal("bip", C.activeMontage.Label);
            Assert.Equal(f[1].records[33] - f[0].records[33], C.getSignal(0).records[33], 3);
            Assert.Empty(App.Errors);
        }

        [Fact]
        public void TraceTypedIntoTheEditorsNewRowIsDrawn()
        {
            MontageWindow mw = EditorOnOneTrace("newtrace.gdf", 95, "{s:Fp1}", "t");
            DataGridView grid = Field<NewRowDataGridView>(mw, "TraceListTable");
            // a label typed into the "*" row
            grid.CurrentCell = grid.Rows[grid.NewRowIndex].Cells[1];
            grid.BeginEdit(true);
            grid.EditingControl.Text = "sum";
            grid.EndEdit();
            SaveFormula(mw, "{s:Fp1} + {s:Fp2}", 1);
            Assert.Equal(new[] { "t", "sum" }, C.activeMontage.trace_list.Select(t => t.label));
            Assert.Equal(2, C.activeMontage.trace_list[1].traceID);
            Signal[] f = C.currentFile.getSignals();
            Assert.Equal(f[0].records[21] + f[1].records[21], C.getSignal(1).records[21], 3);
            Assert.Empty(App.Errors);
        }

        [Fact]
        public void MacroMadeInTheEditorFeedsAnEditedTrace()
        {
            MontageWindow mw = EditorOnOneTrace("editormacro.gdf", 90, "{s:Fp1}", "t");
            // The macro dialog's OK adds avg to the edited montage, and a trace using {m:avg} must
            // then draw the mean of both channels.
            Field<Button>(mw, "NewMacroButton").PerformClick();
            MacrosDefinitionForm md = Application.OpenForms.OfType<MacrosDefinitionForm>().Single();
            Field<TextBox>(md, "MacroNameTextBox").Text = "avg";
            Field<TextBox>(md, "FormulaTextBox").Text = "( {s:Fp1} + {s:Fp2} ) / 2";
            Field<Button>(md, "OkButton").PerformClick();
            Assert.Equal("avg", mw.montage.macro_list.Single().Name);
            SaveFormula(mw, "{m:avg}");
            Signal[] f = C.currentFile.getSignals();
            Assert.Equal((f[0].records[21] + f[1].records[21]) / 2, C.getSignal(0).records[21], 3);
            Assert.Empty(App.Errors);
        }

        [Fact]
        public void SaveAsInTheEditorAddsAMontageThatTheMenuShows()
        {
            App.Open(App.Sines("saveas.gdf", 2, 10));
            DoctorView dv = App.Doctor();
            MontageWindow mw = Editor(dv);
            // The timer waits for the name dialog that save-as opens, stops itself once found,
            // names the copy and accepts it.
            Timer t = new Timer { Interval = 200 };
            t.Tick += (s, a) =>
            {
                NewMontageWindow nw = Application.OpenForms.OfType<NewMontageWindow>().FirstOrDefault();
                if (nw == null) return;
                t.Stop();
                Field<TextBox>(nw, "newMacroNameTextBox").Text = "copy";
                Field<Button>(nw, "okButton").PerformClick();
            };
            t.Start();
            // an edited formula, as the formula box gives it to the current trace
            mw.montage.trace_list[1].setFormula("{s:Fp1} - {s:Fp2}");
            Field<Button>(mw, "saveMontageAsButton").PerformClick();
            mw.Close();
            Montage copy = Settings.montage_list.Single(m => m.Label == "copy");
            Assert.Equal(new[] { "Fp1", "Fp2" }, copy.trace_list.Select(ms => ms.label));
            Signal[] f = C.currentFile.getSignals();
            // the copy and the edited montage both draw the new formula
            foreach (string label in new[] { "copy", "Full" })
            {
                dv.MontageStripMenuItem.DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == label).PerformClick();
                Assert.Equal(label, C.activeMontage.Label);
                Assert.Equal(f[0].records[9] - f[1].records[9], C.getSignal(1).records[9], 3);
                Assert.Equal(f[0].records[9], C.getSignal(0).records[9], 3);
            }
            Assert.Empty(App.Errors);
        }

        /// <summary>
        /// 10 Hz and 50 Hz sines of amplitude 100 at 256 samples per second.
        /// </summary>
        private static double Clean(int k) { return 100 * Math.Sin(2 * Math.PI * 10 * k / 256.0); }

        private static void AssertFiltered(string what)
        {
            Signal s = C.getSignal(0);
            // Skips the screen's first 2 s for the filter's transient and checks the next 6 s
            // every 37th sample within 8 of the amplitude 100; at offset 0 that is samples 512 to
            // 2047.
            int from = (int)((C.time_offset + 2) * 256);
            for (int k = from; k < from + 6 * 256; k += 37)
                Assert.True(Math.Abs(s.records[k] - Clean(k)) < 8, what + ": sample " + k + " is " + s.records[k] + ", expected " + Clean(k));
        }

        [Fact]
        public void NotchAndBandFiltersRemoveTheirFrequenciesAfterPaging()
        {
            App.Open(App.Write("filters.gdf", 120, new[] { new Channel { Label = "S", Type = 16, Spr = 256,
                PhysMin = -1000, PhysMax = 1000, DigMin = -1000, DigMax = 1000,
                Digital = k => Clean(k) + 100 * Math.Sin(2 * Math.PI * 50 * k / 256.0) } }));
            DoctorView dv = App.Doctor();
            dv.notch50.Checked = true;
            AssertFiltered("notch");
            App.Press(dv, Keys.End);
            AssertFiltered("notch after End");
            dv.notch50.Checked = false;
            // With the notch off the 50 Hz part returns, so the difference grows beyond 8.
            Assert.True(Math.Abs(C.getSignal(0).records[(int)((C.time_offset + 2) * 256) + 1] - Clean((int)((C.time_offset + 2) * 256) + 1)) > 8);
            // A 1 to 30 Hz band keeps 10 Hz and removes 50 Hz, on the first screen and again after
            // PgUp.
            dv.lfBox.SelectedItem = "1";
            dv.hfBox.SelectedItem = "30";
            AssertFiltered("band");
            App.Press(dv, Keys.Prior);
            AssertFiltered("band after PgUp");
            // a band whose LF is not below its HF leaves the trace unfiltered
            dv.lfBox.SelectedItem = "30";
            int at = (int)((C.time_offset + 2) * 256) + 1;
            Assert.True(Math.Abs(C.getSignal(0).records[at] - Clean(at) - 100 * Math.Sin(2 * Math.PI * 50 * at / 256.0)) < 1);
        }
    }
}
