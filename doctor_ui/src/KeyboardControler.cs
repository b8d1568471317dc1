using System;
using System.Collections.Generic;
using System.Windows.Forms;
using SharpGL;
using core;

namespace doctor_ui
{
    /// <summary>
    /// Handles paging through time, cycling the event colour and moving events with the keyboard,
    /// all on the DoctorView key events.
    /// </summary>
    public class KeyboardControler
    {
        private Core core = Core.getCore();
        private EventControler ec = EventControler.getControler();
        private GraphPanel graphPanel;
        public int pressedKey = 0;
        public int selectedSignal = 0;
        private DoctorView doctorView;
        private List<int> pressedKeys = new List<int>();

        public KeyboardControler(DoctorView dv)
        {
            doctorView = dv;
            graphPanel = dv.graphPanel;
            dv.KeyDown += new KeyEventHandler(graphKeyDown);
            dv.KeyUp += new KeyEventHandler(graphKeyup);
        }

        /// <summary>
        /// Auto-repeat sends KeyDown again while a key is held. The pressedKeys list makes each
        /// physical press act only once, until its KeyUp arrives. Keys are kept by KeyCode: Mono's
        /// KeyValue of a modifier key carries the modifier bit too (Shift gives 65552, not 16).
        /// </summary>
        private void graphKeyDown(Object sender, KeyEventArgs e) {
            // if the key is still presset don't fire new event
            if (pressedKeys.Contains((int)e.KeyCode)) {
                // do nothing
            } else {
                pressedKeys.Add((int)e.KeyCode);
                pressedKey = (int)e.KeyCode;
                selectedSignal = graphPanel.signalAtXY(doctorView.mouseControler.MousePosition);
                graphPanel.repaintGraph();
                if (e.KeyValue == 36) { // home
                    core.time_offset = 0;
                }
                if (e.KeyValue == 33) { // page up
                    // Page up moves back one screen width (timeScale) and clamps at 0. For
                    // example, offset 3 with timeScale 10 becomes 0.
                    if (core.time_offset - core.timeScale < 0)
                        core.time_offset = 0;
                    else core.time_offset -= core.timeScale;
                }
                if (e.KeyValue == 34) { // page down
                    // Page down stops where the final screen ends at the file end. For example,
                    // with length 100, timeScale 10 and offset 85, the offset becomes 90.
                    if (core.time_offset + core.timeScale > core.currentFile.getLength() - core.timeScale)
                        core.time_offset = core.currentFile.getLength() - core.timeScale;
                    else core.time_offset += core.timeScale;
                }
                if (e.KeyValue == 35) { // end
                    core.time_offset = core.currentFile.getLength() - core.timeScale;
                }
                if (e.KeyValue >= 33 && e.KeyValue <= 36) doctorView.applyFilter();
                //event change
                if (e.KeyValue == 192) { // ~ dalsi udalost
                    // Cycles forward through the event types and wraps from the last back to the
                    // first.
                    if (doctorView.eventColorBox.SelectedIndex + 1 < doctorView.eventColorBox.Items.Count) {
                        doctorView.eventColorBox.SelectedIndex += 1;
                    }
                    else {
                        doctorView.eventColorBox.SelectedIndex = 0;
                    }
                }
                if (e.KeyValue == '1') { // predchozi udalost
                    // Steps back through the event types and wraps from the first to the last.
                    if (doctorView.eventColorBox.SelectedIndex > 0) {
                        doctorView.eventColorBox.SelectedIndex -= 1;
                    }
                    else {
                        doctorView.eventColorBox.SelectedIndex = doctorView.eventColorBox.Items.Count - 1;
                    }
                }             
                 //event moving
                if (ec.currentEvent != null) {
                    // While an event is selected, holding Shift (key 16) moves it vertically, and
                    // any other key moves it horizontally.
                    if (pressedKey == 16) { // shift, moveVert
                        doctorView.Cursor = System.Windows.Forms.Cursors.NoMoveVert;
                    } else { // moveHoriz
                        doctorView.Cursor = System.Windows.Forms.Cursors.NoMoveHoriz;
                    }
                    graphPanel.repaintGraph();
                }
                if ((int)e.KeyCode == 18) {
                    // Suppresses Alt (key 18) so it does not switch focus to the form's menu.
                    e.SuppressKeyPress = true;
                }             
            }
        }

        private void graphKeyup(Object sender, KeyEventArgs e) {
            // Clearing the key here lets the next KeyDown for it act again.
            pressedKeys.Remove(e.KeyValue);
            pressedKey = 0;
            selectedSignal = 0;          
            if (e.KeyValue == 46) { //delete
                // Delete acts on release, so holding the key deletes only once.
                ec.deleteEvent(ec.currentEvent);
                graphPanel.repaintGraph();
            }
            if (e.KeyValue == 16) { // shift
                if (ec.currentEvent != null) {
                    // Releasing Shift ends vertical moving: the signal selection is reset and the
                    // cursor goes back to horizontal.
                    ec.currentSignal = 0;
                    doctorView.Cursor = System.Windows.Forms.Cursors.NoMoveHoriz;
                    graphPanel.repaintGraph();
                }
            }
        }

        /// <summary>
        /// Remove modifiers from key.
        /// </summary>
        /// <param name="key">Key.</param>
        public Keys UnmodifiedKey(Keys key)
        {
            // Keys.KeyCode masks off the Shift, Control and Alt bits.
            return key & Keys.KeyCode;
        }

        /// <summary>
        /// Checks if the modified keydown event is for a particular key.
        /// </summary>
        /// <param name="key">Key.</param>
        public bool KeyPressed(Keys key, Keys test)
        {
            return (UnmodifiedKey(key) == test);
        }

        /// <summary>
        /// Checks if a modifier key matches the one you're looking for.
        /// </summary>
        /// <param name="key">Key.</param>
        /// <param name="test">Test.</param>
        public bool ModifierKeyPressed(Keys key, Keys test)
        {
            // All bits of test must be set. A combined mask such as Control|Shift needs both keys.
            return ((key & test) == test);
        }

        /// <summary>
        /// Checks if the CTRL key is pressed.
        /// </summary>
        /// <param name="key">Key being re-throw.</param>
        public bool ControlPressed(Keys key)
        {
            return ModifierKeyPressed(key, Keys.Control);
        }

        /// <summary>
        /// Checks if the ALT key is pressed.
        /// </summary>
        /// <param name="key">Key being re-thrown.</param>
        public bool AltPressed(Keys key)
        {
            return ModifierKeyPressed(key, Keys.Alt);
        }

        /// <summary>
        /// Checks if the SHIFT key is pressed.
        /// </summary>
        /// <param name="key">Key being re-thrown.</param>
        public bool ShiftPressed(Keys key)
        {
            return ModifierKeyPressed(key, Keys.Shift);
        }
    }
}
