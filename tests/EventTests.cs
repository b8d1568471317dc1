/*
 * Drives event creation, moving and deletion on the doctor view by sending mouse events straight
 * to MouseControler and key states through App.Key. xUnit runs the constructor before each test,
 * so every test starts from a fresh 60 s generated recording, a new doctor view and a checked
 * events box. X and Y turn seconds and trace indices into pixels so gestures are written in
 * recording terms, and results are read back from Core.EegEvents as position, duration, covered
 * traces and note.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using core;
using doctor_ui;
using Xunit;

namespace EEG.Tests
{
    /// <summary>
    /// Event editing with the mouse and keys on the doctor view, as MouseControler and
    /// KeyboardControler receive it.
    /// </summary>
    public class EventTests
    {
        private static Core C { get { return App.Core; } }
        private DoctorView dv;

        public EventTests()
        {
            App.Open(App.Sines("events.gdf", 3, 60));
            dv = App.Doctor();
            dv.eventsBox.Checked = true;
        }

        /// <summary>
        /// Maps a time to a pixel as (t - offset) / timeScale * width, rounded; at offset 0,
        /// timeScale 10 and width 1000, 4 s falls at x 400.
        /// </summary>
        private int X(float t) { return (int)Math.Round((t - C.time_offset) / C.timeScale * dv.graphPanel.OpenGLControl.Width); }
        /// <summary>
        /// Aiming at the trace's osa puts the pointer on that trace.
        /// </summary>
        private int Y(int trace) { return C.getSignal(trace).osa; }

        private void Mouse(string what, MouseButtons b, float t, int trace)
        {
            // Every kind gets a click count of 1; a string other than move, down or up sends
            // nothing.
            MouseEventArgs e = new MouseEventArgs(b, 1, X(t), Y(trace), 0);
            if (what == "move") dv.mouseControler.doMouseMove(this, e);
            if (what == "down") dv.mouseControler.doMouseDown(this, e);
            if (what == "up") dv.mouseControler.doMouseUp(this, e);
        }

        /// <summary>
        /// An event of the active montage from 4 s to 6 s.
        /// </summary>
        private EEGEvent Put(int trace, string note, EventColor type = null)
        {
            // A trace of -1 adds no signal, which gives an event on all channels; without a type
            // the colour is event type 1, and the ID is always 1.
            EEGEvent e = new EEGEvent { ID = 1, Position = 4, Duration = 2, color = type ?? Settings.EVENT_COLOR(1), montageId = C.activeMontage.id, Note = note };
            if (trace >= 0) e.addSignal(C.getSignal(trace));
            C.EegEvents.Add(e);
            return e;
        }

        private EEGEvent Added()
        {
            // Relies on a new event being appended to the end of EegEvents.
            return C.EegEvents.Last();
        }

        private int[] Traces(EEGEvent e)
        {
            // Each covered signal becomes its index in the active montage's trace list, or -1 if
            // no trace carries it.
            return e.Signals.Select(s => C.activeMontage.trace_list.FindIndex(t => t.signal == s)).ToArray();
        }

        [Fact]
        public void DragCreatesAnEventOnAllChannels()
        {
            // A plain left drag from 2 s to 4 s on trace 1 gives a 2 s event at 2 s with no
            // signals, the colour selected in eventColorBox and the note "Full::".
            Mouse("move", MouseButtons.None, 2, 1);
            Mouse("down", MouseButtons.Left, 2, 1);
            Mouse("move", MouseButtons.Left, 4, 1);
            Mouse("up", MouseButtons.Left, 4, 1);
            EEGEvent e = Added();
            Assert.Equal(2, e.Position, 1);
            Assert.Equal(2, e.Duration, 1);
            Assert.Empty(e.Signals);
            Assert.Same(dv.eventColorBox.SelectedItem, e.color);
            Assert.Equal("Full::", e.Note);
        }

        [Fact]
        public void CtrlDragCoversTheTracesFromTheFirstOne()
        {
            // Ctrl is held from the press on trace 0 to the release on trace 2, so the event
            // covers traces 0 to 2, written 1-based as "1 - 3" in the note.
            App.Key(dv, Keys.ControlKey);
            Mouse("move", MouseButtons.None, 5, 0);
            Mouse("down", MouseButtons.Left, 5, 0);
            Mouse("move", MouseButtons.Left, 6, 2);
            Mouse("up", MouseButtons.Left, 6, 2);
            App.Key(dv, Keys.ControlKey, true);
            EEGEvent e = Added();
            Assert.Equal(new[] { 0, 1, 2 }, Traces(e));
            Assert.Equal("Full::1 - 3::", e.Note);
        }

        [Fact]
        public void ShiftClickInsertsAShortEventInAWideView()
        {
            // In a 30 s view a Shift click at 10 s makes a 0.1 s event centred on the click:
            // position 9.95, so position + 0.05 comes to 10.
            C.timeScale = 30;
            App.Key(dv, Keys.ShiftKey);
            Mouse("move", MouseButtons.None, 10, 1);
            Mouse("down", MouseButtons.Left, 10, 1);
            Mouse("up", MouseButtons.Left, 10, 1);
            App.Key(dv, Keys.ShiftKey, true);
            EEGEvent e = Added();
            Assert.Equal(0.1f, e.Duration, 3);
            Assert.Equal(10, e.Position + 0.05f, 1);
            Assert.Equal(new[] { 1 }, Traces(e));
            Assert.Equal("Full::2::", e.Note);
        }

        [Fact]
        public void ShiftClickWorksOnTracesBeyondTheRecordingsChannels()
        {
            // Five traces over three channels, the last two repeating Fp1 and Fp2; a Shift click
            // on trace 4 must store trace 4's own signal, found at index 4.
            Montage m = new Montage("five");
            string[] f = { "Fp1", "Fp2", "F3", "Fp1", "Fp2" };
            for (int i = 0; i < 5; i++) m.addTrace(new MontageSignal(i + 1, 100 + i, "{s:" + f[i] + "}", f[i]));
            App.Choose(dv, m);
            App.Key(dv, Keys.ShiftKey);
            Mouse("move", MouseButtons.None, 10, 4);
            Mouse("down", MouseButtons.Left, 10, 4);
            Mouse("up", MouseButtons.Left, 10, 4);
            App.Key(dv, Keys.ShiftKey, true);
            Assert.Equal(new[] { 4 }, Traces(Added()));
        }

        [Fact]
        public void QuickModeAddsWithLeftAndDeletesWithRight()
        {
            // In quick mode a single left click makes an event on the trace under the pointer, and
            // a right press on the same spot removes it.
            dv.quickEventManagementCheckBox.Checked = true;
            Mouse("move", MouseButtons.None, 3, 0);
            Mouse("down", MouseButtons.Left, 3, 0);
            Mouse("up", MouseButtons.Left, 3, 0);
            EEGEvent e = Added();
            Assert.Equal(new[] { 0 }, Traces(e));
            Mouse("move", MouseButtons.None, 3, 0);
            Mouse("down", MouseButtons.Right, 3, 0);
            Assert.DoesNotContain(e, C.EegEvents);
        }

        [Fact]
        public void MiddleDragMovesTheEventOfTheFirstTraceAndKeepsItsText()
        {
            // The event spans 4 s to 6 s on trace 0; a middle drag from 5 s to 6 s shifts it by 1
            // s to 5 s, keeping its duration and note.
            EEGEvent e = Put(0, "Full::1::my text");
            Mouse("move", MouseButtons.None, 5, 0);
            Mouse("down", MouseButtons.Middle, 5, 0);
            Mouse("move", MouseButtons.Middle, 6, 0);
            Mouse("up", MouseButtons.Middle, 6, 0);
            Assert.Equal(5, e.Position, 1);
            Assert.Equal(2, e.Duration, 3);
            Assert.Contains(e, C.EegEvents);
            Assert.Equal("Full::1::my text", e.Note);
        }

        [Fact]
        public void ShiftMiddleDragMovesTheEventToAnotherTrace()
        {
            EEGEvent e = Put(1, "Full::2::");
            Mouse("move", MouseButtons.None, 5, 1);
            // Shift is pressed before the middle button, and a move at the press point precedes
            // the move to trace 2; the event then changes trace and keeps its 4 s position.
            App.Key(dv, Keys.ShiftKey);
            Mouse("down", MouseButtons.Middle, 5, 1);
            Mouse("move", MouseButtons.Middle, 5, 1);
            Mouse("move", MouseButtons.Middle, 5, 2);
            Mouse("up", MouseButtons.Middle, 5, 2);
            App.Key(dv, Keys.ShiftKey, true);
            Assert.Equal(new[] { 2 }, Traces(e));
            Assert.Equal(4, e.Position, 3);
        }

        [Fact]
        public void HiddenAndOtherMontagesEventsAreNotPicked()
        {
            // An event on all channels spanning 5 s is first hidden by its type, then tied to
            // another montage id; Delete must skip it both times and remove it only once both are
            // restored.
            EventColor hidden = new EventColor(1, 2, 3) { ID = 77, isShown = false };
            EEGEvent e = Put(-1, "Full::", hidden);
            Mouse("move", MouseButtons.None, 5, 0);
            App.Press(dv, Keys.Delete);
            Assert.Contains(e, C.EegEvents);
            e.color = Settings.EVENT_COLOR(1);
            e.montageId = C.activeMontage.id + 100;
            Mouse("move", MouseButtons.None, 5, 0);
            App.Press(dv, Keys.Delete);
            Assert.Contains(e, C.EegEvents);
            e.montageId = C.activeMontage.id;
            Mouse("move", MouseButtons.None, 5, 0);
            App.Press(dv, Keys.Delete);
            Assert.DoesNotContain(e, C.EegEvents);
        }

        [Fact]
        public void EventMenuEditsTheNoteShowsDetailsAndDeletes()
        {
            EEGEvent e = Put(0, "Full::1::old");
            Mouse("move", MouseButtons.None, 5, 0);
            string shown = null;
            // The timer ticks on the UI message loop while each menu call shows its dialog: a
            // dialog with a TextBox gets "new text" and is accepted, any other has its title kept
            // and is closed.
            Timer t = new Timer { Interval = 200 };
            t.Tick += (s, a) =>
            {
                Form f = Application.OpenForms.Cast<Form>().Last();
                TextBox box = f.Controls.OfType<TextBox>().FirstOrDefault();
                if (box != null) { box.Text = "new text"; f.AcceptButton.PerformClick(); }
                else { shown = f.Text; f.Close(); }
            };
            t.Start();
            dv.eventEditNote(null, EventArgs.Empty);
            // Only the text after montage and channel is replaced.
            Assert.Equal("Full::1::new text", e.Note);
            dv.eventShowDetails(null, EventArgs.Empty);
            t.Stop();
            // The details title carries the event's ID 1.
            Assert.Equal("Event 1", shown);
            dv.eventDeleteEvent(null, EventArgs.Empty);
            Assert.DoesNotContain(e, C.EegEvents);
        }

        [Fact]
        public void NewEventsGetUnusedIds()
        {
            // Existing IDs 5 and 3 leave 4 free, yet the dragged event must take 6, one above the
            // highest.
            C.EegEvents.Add(new EEGEvent { ID = 5, Position = 40, Duration = 1, color = Settings.EVENT_COLOR(1), montageId = C.activeMontage.id, Note = "Full::" });
            C.EegEvents.Add(new EEGEvent { ID = 3, Position = 41, Duration = 1, color = Settings.EVENT_COLOR(1), montageId = C.activeMontage.id, Note = "Full::" });
            Mouse("move", MouseButtons.None, 2, 1);
            Mouse("down", MouseButtons.Left, 2, 1);
            Mouse("move", MouseButtons.Left, 4, 1);
            Mouse("up", MouseButtons.Left, 4, 1);
            Assert.Equal(6, Added().ID);
        }
    }
}
