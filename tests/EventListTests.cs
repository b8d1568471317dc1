/*
 * Checks the event list grid that the doctor view's Windows menu opens: listing, header sorting,
 * cell edits, row selection, adding and deleting rows, and the "*" new row. Open loads a generated
 * 60 s recording with three events and builds the view; ShowList must come next, because the grid
 * property reads through the list it sets. Tests act on the grid as a user would, reaching
 * protected DataGridView handlers by reflection where no public call exists, and then read the
 * result both from Core.EegEvents and from the grid's formatted cells.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using core;
using doctor_ui;
using Xunit;

namespace EEG.Tests
{
    /// <summary>
    /// The event list as the doctor view opens it.
    /// </summary>
    public class EventListTests
    {
        private static Core C { get { return App.Core; } }
        private DoctorView dv;
        private EventViewer list;
        private DataGridView grid { get { return list.dataGridView1; } }

        private void Open(string name)
        {
            // Each float array becomes one event, read as position, duration, type and channel:
            // the first gives a 1 s start, a 0.5 s duration, "undefined 1" and channel 2, Fp2,
            // while a channel of 0 shows as "all".
            App.Open(App.Sines(name, 3, 60, new float[] { 1, 0.5f, 1, 2 }, new float[] { 3, 1, 2, 0 }, new float[] { 2, 0.25f, 3, 1 }));
            dv = App.Doctor();
        }

        private void ShowList()
        {
            ((ToolStripMenuItem)dv.MainMenuStrip.Items[1]).DropDownItems[1].PerformClick();
            list = dv.eventViewer;
        }

        private string[] Row(int i)
        {
            // Column 0, the Goto column, is skipped, so Row(i)[k] is column k + 1; Row(i)[4] is
            // column 5, the duration.
            return Enumerable.Range(1, 9).Select(c => Convert.ToString(grid.Rows[i].Cells[c].FormattedValue)).ToArray();
        }

        private void Invoke(object o, string method, params object[] args)
        {
            // The method is looked up by name and by the exact runtime types of args, so each
            // argument must have the handler's declared type; if nothing matches, GetMethod
            // returns null and the call throws.
            o.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance, null, args.Select(a => a.GetType()).ToArray(), null).Invoke(o, args);
        }

        /// <summary>
        /// Types into a cell as the user does: the edit is committed when the cell turns dirty.
        /// </summary>
        private void Type(int row, int col, string text)
        {
            // BeginEdit(true) selects the cell's whole text, so the assignment replaces it before
            // EndEdit commits it.
            grid.CurrentCell = grid.Rows[row].Cells[col];
            grid.BeginEdit(true);
            grid.EditingControl.Text = text;
            grid.EndEdit();
        }

        [Fact]
        public void ListsEveryEventWithoutChangingNotes()
        {
            Open("list.gdf");
            // The note is set before the list opens, so the check that follows proves that listing
            // the events leaves notes as they were.
            C.EegEvents[0].Note = "Full::2::hello";
            ShowList();
            Assert.Equal(3, grid.Rows.Cast<DataGridViewRow>().Count(r => !r.IsNewRow));
            // The end column is start plus duration: 1 s + 0.5 s shows as 00:00:01:500.
            Assert.Equal(new[] { "1", "undefined 1", "", "00:00:01:00", "0.5", "00:00:01:500", "Full::2::hello", "2", "Fp2" }, Row(0));
            Assert.Equal(new[] { "all", "all" }, Row(1).Skip(7));
            Assert.Equal("Full::2::hello", C.EegEvents[0].Note);
            Assert.Equal("", C.EegEvents[1].Note);
        }

        [Fact]
        public void HeaderClicksSortBothWays()
        {
            Open("sort.gdf");
            ShowList();
            // Column 5 holds the durations 0.5, 1 and 0.25; the first header click sorts them
            // ascending, the second descending, and the sort glyph follows each time.
            DataGridViewColumn duration = grid.Columns[5];
            Invoke(grid, "OnColumnHeaderMouseClick", new DataGridViewCellMouseEventArgs(5, -1, 5, 5, new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0)));
            Assert.Equal(new[] { "0.25", "0.5", "1" }, Enumerable.Range(0, 3).Select(i => Row(i)[4]));
            Assert.Equal(SortOrder.Ascending, duration.HeaderCell.SortGlyphDirection);
            Invoke(grid, "OnColumnHeaderMouseClick", new DataGridViewCellMouseEventArgs(5, -1, 5, 5, new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0)));
            Assert.Equal(new[] { "1", "0.5", "0.25" }, Enumerable.Range(0, 3).Select(i => Row(i)[4]));
            Assert.Equal(SortOrder.Descending, duration.HeaderCell.SortGlyphDirection);
        }

        [Fact]
        public void EditsReachTheEventsAndGotoUsesTheNewStart()
        {
            Open("edit.gdf");
            ShowList();
            EEGEvent e = C.EegEvents[0];
            // A start typed as 00:00:30:00 moves the event to 30 s.
            Type(0, 4, "00:00:30:00");
            Assert.Equal(30, e.Position, 3);
            Type(0, 5, "2.5");
            Assert.Equal(2.5f, e.Duration, 3);
            // a note without the montage part stays the user's text
            Type(0, 7, "plain");
            // After plain text, choosing channel 2 builds the note from montage label, channel
            // label and text: "Full::Fp2::plain".
            Type(0, 8, "2");
            Assert.Equal("Full::Fp2::plain", e.Note);
            Type(0, 7, "Full::2::new note");
            Assert.Equal("Full::2::new note", e.Note);
            // "1 - 3" selects the range of traces 1 to 3, which here are all signals; "all" then
            // empties Signals and drops the channel part from the note.
            Type(0, 8, "1 - 3");
            Assert.Equal(C.getSignals(), e.Signals);
            Type(0, 8, "all");
            Assert.Empty(e.Signals);
            Assert.Equal("Full::new note", e.Note);

            // A Goto click scrolls so that the event's new 30 s start lands GRAPH_LABEL_POSITION
            // of a screen from the left: with 0.1 and a timeScale of 10 the offset would be 29.
            grid.CurrentCell = grid.Rows[0].Cells[0];
            Invoke(grid, "OnCellClick", new DataGridViewCellEventArgs(0, 0));
            Assert.Equal(30 - Settings.GRAPH_LABEL_POSITION * C.timeScale, C.time_offset, 3);
            Assert.Empty(App.Errors);
        }

        [Fact]
        public void RowsWithoutTheirEventAndAnEmptyListAreLeftAlone()
        {
            Open("stale.gdf");
            ShowList();
            // Removing event 0 from Core leaves grid row 0 without its event; selecting rows 0 and
            // 1 must not throw, and row 1's event, now first in EegEvents, becomes highlighted.
            C.EegEvents.RemoveAt(0);
            grid.Rows[0].Selected = true;
            grid.Rows[1].Selected = true;
            Assert.True(C.EegEvents[0].Highlighted);

            // A recording without events gives an empty list; a header click on column 0 (row -1)
            // must reach the handler without error.
            App.Open(App.Sines("empty.gdf", 3, 60));
            dv = App.Doctor();
            ShowList();
            // a click on the Goto header, as .NET raises it
            Invoke(list, "dataGridViewDataMouseClick", grid, new DataGridViewCellEventArgs(0, -1));
            Assert.Empty(App.Errors);
        }

        [Fact]
        public void RowsAreAddedAndDeletedAndTheListClosesAfterwards()
        {
            Open("rows.gdf");
            ShowList();
            // Selecting rows 0 and 2 highlights the events behind them.
            grid.Rows[0].Selected = true;
            grid.Rows[2].Selected = true;
            Assert.True(C.EegEvents[0].Highlighted && C.EegEvents[2].Highlighted);
            ((BindingSource)grid.DataSource).RemoveAt(0);
            // Removing through the BindingSource deletes event 1 from Core; AddNew then adds ID 4,
            // one above the highest ID, 3.
            Assert.Equal(new[] { 2, 3 }, C.EegEvents.Select(x => x.ID));
            ((BindingSource)grid.DataSource).AddNew();
            Assert.Equal(new[] { 2, 3, 4 }, C.EegEvents.Select(x => x.ID));
            // Closing the list must clear the view's eventViewer field and every event's
            // highlight.
            list.Close();
            Assert.Null(dv.eventViewer);
            Assert.False(C.EegEvents.Any(x => x.Highlighted));
            Assert.Empty(App.Errors);
        }

        [Fact]
        public void TheNewRowBecomesAnEventWithWhatWasTyped()
        {
            Open("newrow.gdf");
            ShowList();
            // entering the "*" row, as a click or arrow key does, and typing into it
            Type(grid.NewRowIndex, 4, "00:00:12:000");
            Type(3, 5, "1.5");
            grid.CurrentCell = grid.Rows[0].Cells[4];
            Application.DoEvents();
            EEGEvent added = C.EegEvents.Single(x => x.Position == 12);
            Assert.Equal(1.5f, added.Duration);
            // Skip(3).Take(2) reads columns 4 and 5, start and duration; the typed 00:00:12:000 is
            // shown as 00:00:12:00.
            Assert.Equal(new[] { "00:00:12:00", "1.5" }, Row(3).Skip(3).Take(2));
            // entered and left without typing, the "*" row adds nothing
            grid.CurrentCell = grid.Rows[grid.NewRowIndex].Cells[4];
            grid.CurrentCell = grid.Rows[0].Cells[4];
            Application.DoEvents();
            // Entering and leaving the "*" row without typing keeps 4 events and 5 rows, the "*"
            // row included.
            Assert.Equal(4, C.EegEvents.Count);
            Assert.Equal(5, grid.Rows.Count);
            Assert.Empty(App.Errors);
        }

        [Fact]
        public void ListShowsTheNoteOfAnEventDrawnWithTheMouse()
        {
            Open("drawn.gdf");
            ShowList();
            // With eventsBox checked, a left drag from x 100 to 300 along trace 0 adds a fourth
            // event, which the open list must show with the note "Full::".
            dv.eventsBox.Checked = true;
            int y = C.getSignal(0).osa;
            dv.mouseControler.doMouseMove(this, new MouseEventArgs(MouseButtons.None, 0, 100, y, 0));
            dv.mouseControler.doMouseDown(this, new MouseEventArgs(MouseButtons.Left, 1, 100, y, 0));
            dv.mouseControler.doMouseMove(this, new MouseEventArgs(MouseButtons.Left, 0, 300, y, 0));
            dv.mouseControler.doMouseUp(this, new MouseEventArgs(MouseButtons.Left, 1, 300, y, 0));
            Assert.Equal(4, grid.Rows.Cast<DataGridViewRow>().Count(r => !r.IsNewRow));
            Assert.Equal("Full::", Row(3)[6]);
        }

        [Fact]
        public void NotesNameTheEventsMontageById()
        {
            string name = "byid";
            // A settings file beside the recording defines a montage labelled "other" with id 1;
            // after Open, Full must still come first in montage_list, and a channel chosen in the
            // list must still name Full in the note.
            Directory.CreateDirectory(App.Dir);
            File.WriteAllText(Path.Combine(App.Dir, name + ".stgs"),
                "<settings><montage id=\"1\" label=\"other\"><trace traceID=\"1\" id=\"90\" label=\"x\" formula=\"{s:Fp1}\" color=\"-16777216\" /></montage></settings>");
            Open(name + ".gdf");
            Assert.Equal("Full", Settings.montage_list[0].Label);
            ShowList();
            Type(0, 8, "1");
            Assert.StartsWith("Full::Fp1::", C.EegEvents[0].Note);
        }
    }
}
