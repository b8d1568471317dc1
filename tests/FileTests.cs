/*
 * Checks that events and settings come back unchanged from files: saving a recording under a new
 * name and over itself, reading an event table patched by hand, saving a recording cut short of
 * its table, writing and reading settings, and exporting CSV. Describe flattens an event to
 * position, duration, type, trace indices, note and whether it belongs to the active montage, so
 * whole event lists compare as string arrays before and after a reload. Add builds events on the
 * active montage the way the view does.
 */
using System;
using System.IO;
using System.Linq;
using core;
using Xunit;

namespace EEG.Tests
{
    public class FileTests
    {
        private static Core C { get { return App.Core; } }

        private static string Describe(EEGEvent e)
        {
            // Trace indices come from the active montage's trace list; an event on all channels
            // gives an empty field, as in "4|0.25|1||Full::second|True".
            string traces = string.Join(",", e.Signals.Select(s => C.activeMontage.trace_list.FindIndex(t => t.signal == s)));
            return e.Position + "|" + e.Duration + "|" + e.color.ID + "|" + traces + "|" + e.Note + "|" + (e.montageId == C.activeMontage.id);
        }

        private static EEGEvent Add(int id, float pos, float dur, int type, int trace, string note)
        {
            // A trace of -1 adds no signal, making an event on all channels.
            EEGEvent e = new EEGEvent { ID = id, Position = pos, Duration = dur, color = Settings.EVENT_COLOR(type), Note = note, montageId = C.activeMontage.id };
            if (trace >= 0) e.addSignal(C.getSignal(trace));
            C.EegEvents.Add(e);
            return e;
        }

        [Fact]
        public void EventsSurviveSaveUnderNewAndOwnName()
        {
            App.Open(App.Sines("roundtrip.gdf", 3, 10, new float[] { 1, 0.5f, 1, 2 }));
            Assert.Equal("1|0.5|1|1||True", Describe(C.EegEvents.Single()));
            C.EegEvents[0].Note = "Full::2::from the table";
            Add(2, 2.25f, 1.5f, 2, 2, "Full::3::first note");
            Add(3, 4, 0.25f, 1, -1, "Full::second");
            // The expected list is taken before any save, so both reloads must match the state in
            // memory.
            string[] expected = C.EegEvents.Select(Describe).ToArray();

            string copy = Path.Combine(App.Dir, "roundtrip copy.gdf");
            C.currentFile.saveFile(copy);
            App.Open(copy);
            Assert.Equal(expected, C.EegEvents.Select(Describe).ToArray());

            // Saving the copy over itself must keep the same events as saving under a new name.
            C.currentFile.saveFile(copy);
            App.Open(copy);
            Assert.Equal(expected, C.EegEvents.Select(Describe).ToArray());
        }

        [Fact]
        public void SavedTableNamesTheRecordingsOwnChannels()
        {
            App.Open(App.Sines("channels.gdf", 3, 10, new float[] { 1, 0.5f, 1, 1 }, new float[] { 2, 0.5f, 1, 3 }));
            string copy = Path.Combine(App.Dir, "channels copy.gdf");
            C.currentFile.saveFile(copy);
            // With the .eventinfo file gone only the recording's own table remains; channels 1 and
            // 3 from the arrays must come back as trace indices 0 and 2.
            File.Delete(Path.ChangeExtension(copy, ".eventinfo"));
            App.Open(copy);
            Assert.Equal(new[] { "1|0.5|1|0||True", "2|0.5|1|2||True" }, C.EegEvents.Select(Describe).ToArray());
        }

        [Fact]
        public void EventInfoRecordsAfterAnUnmatchedOneKeepTheirNotesAndChannels()
        {
            App.Open(App.Sines("unmatched.gdf", 3, 10));
            Add(1, 1, 1, 1, 0, "Full::1::first");
            Add(2, 3, 1, 1, 2, "Full::3::second");
            string path = Path.Combine(App.Dir, "unmatched2.gdf");
            C.currentFile.saveFile(path);
            // the recording's table now places the first event elsewhere than its .eventinfo
            byte[] b = File.ReadAllBytes(path);
            // The offset is 32 bytes before the end, so a 1000-byte file gets the four bytes of
            // 320 at index 968.
            BitConverter.GetBytes(5u * 64).CopyTo(b, b.Length - (8 + 16 * 2) + 8);
            File.WriteAllBytes(path, b);
            App.Open(path);
            // The second event, placed after the changed one, must keep its note and trace.
            EEGEvent second = C.EegEvents.Single(e => e.Position == 3);
            Assert.Equal("3|1|1|2|Full::3::second|True", Describe(second));
        }

        [Fact]
        public void EventsOfARecordingWithoutEventTableSurviveSave()
        {
            string path = App.Sines("notable.gdf", 2, 10);
            // Cutting the last 8 bytes leaves a recording without an event table; an event added
            // afterwards must still survive save and reload.
            using (FileStream f = new FileStream(path, FileMode.Open)) f.SetLength(f.Length - 8);
            App.Open(path);
            Add(1, 3.25f, 0.75f, 1, 1, "Full::2::x");
            string expected = Describe(C.EegEvents[0]);
            C.currentFile.saveFile(path);
            App.Open(path);
            Assert.Equal(expected, Describe(C.EegEvents.Single()));
        }

        [Fact]
        public void SettingsRestoreMontagesAndEventTypes()
        {
            App.Open(App.Sines("settings.gdf", 2, 5));
            EventColor ec = new EventColor(10, 20, 30, 200, "spike") { ID = 7, Label = "sp" };
            Settings.addColor(ec);
            Montage m = new Montage("bipolar");
            MontageSignal ms = new MontageSignal(1, 50, "{s:Fp1} - {s:Fp2}", "Fp1-Fp2");
            ms.setColor(System.Drawing.Color.Red);
            m.addTrace(ms);
            m.addMacro(new MacroFormula("avg", "( {s:Fp1} + {s:Fp2} ) / 2"));
            Settings.addMontage(m);
            string file = Path.Combine(App.Dir, "personal.stgs");
            C.SaveSettings(file);
            // The montage and every event type are removed first, so what is found after loading
            // can only come from the file; NotSame confirms a new object.
            Settings.montage_list.Remove(m);
            Settings.EVENT_COLORS_STRUCT.Clear();

            Assert.True(C.LoadSettings(file, true));
            EventColor back = Settings.EVENT_COLORS.Single(x => x.ID == 7);
            Assert.NotSame(ec, back);
            Assert.Equal(new object[] { "spike", "sp", 10f, 20f, 30f, 200f, true }, new object[] { back.Name, back.Label, back.r, back.g, back.b, back.opacity, back.isShown });
            Montage mb = Settings.montage_list.Single(x => x.Label == "bipolar");
            Assert.Equal(m.id, mb.id);
            MontageSignal tb = mb.trace_list.Single();
            Assert.Equal(new object[] { 1, 50, "Fp1-Fp2", "{s:Fp1} - {s:Fp2}", System.Drawing.Color.Red.ToArgb() }, new object[] { tb.traceID, tb.id, tb.label, tb.getFormula(), tb.color.ToArgb() });
            Assert.Equal("avg=( {s:Fp1} + {s:Fp2} ) / 2", string.Join(";", mb.macro_list.Select(x => x.Name + "=" + x.Formula)));
            // A missing settings file makes LoadSettings return false.
            Assert.False(C.LoadSettings(Path.Combine(App.Dir, "missing.stgs"), true));
        }

        [Fact]
        public void LoadedSettingsReachTheOpenDoctorView()
        {
            // The recording's event has type 257, which the settings file then names Spike; after
            // loading and updateViews the menu lists both montages and the event holds the loaded
            // type object.
            App.Open(App.Sines("loaded.gdf", 2, 5, new float[] { 1, 0.5f, 257, 1 }));
            doctor_ui.DoctorView dv = App.Doctor();
            string file = Path.Combine(App.Dir, "loaded.stgs");
            File.WriteAllText(file, "<settings><eventType id='257' name='Spike' label='S' r='0' g='0' b='255' opacity='80' shown='true' />"
                + "<montage id='77' label='Bipolar'><trace traceID='1' id='90' label='Fp1-Fp2' formula='{s:Fp1} - {s:Fp2}' color='-65536' /></montage></settings>");
            // as File > Load personal Settings does
            C.LoadSettings(file, true);
            C.updateViews(false);
            Assert.Equal(new[] { "Full", "Bipolar" }, dv.MontageStripMenuItem.DropDownItems.Cast<System.Windows.Forms.ToolStripItem>().Select(i => i.Text));
            Assert.Same(Settings.EVENT_COLORS.Single(c => c.ID == 257), C.EegEvents.Single().color);
            Assert.Equal("Spike", C.EegEvents.Single().color.Name);
        }

        [Fact]
        public void CsvExportListsTheEvents()
        {
            // Two events of type 3; the second gets a note holding a semicolon and quotes.
            App.Open(App.Sines("csv.gdf", 2, 5, new float[] { 1, 0.5f, 3, 1 }, new float[] { 2, 1, 3, 0 }));
            C.EegEvents[1].Note = "second; \"note\"";
            string csv = Path.Combine(App.Dir, "events.csv");
            new ExportCSV(csv).Export();
            string[] lines = File.ReadAllLines(csv);
            Assert.Equal(3, lines.Length);
            // Fields are split by semicolons; the first event shows its type 3 twice, a 1 s start,
            // a 0.5 s duration, an empty note and channel Fp1.
            Assert.Equal(new[] { "1", "3", "undefined 3", "", "00:00:01:000", "00:00:00:500", "", "Fp1", "1" }, lines[1].Split(';'));
            // The note is quoted with its inner quotes doubled, and a channel of 0 shows as all.
            Assert.EndsWith(";\"second; \"\"note\"\"\";all;all", lines[2]);
        }
    }
}
