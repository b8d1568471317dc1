/*
 * Turns mouse input on the graph's OpenGL control into event editing, event moving, scrolling,
 * zooming and a cursor time and amplitude readout. The constructor hooks the handlers, and they
 * share a small state machine in `state`. A left or middle press in the free state starts a
 * gesture, mouse moves extend or drag the current event, and the release ends it through the event
 * controller and returns to the free state. Pixel X values become seconds by scaling with
 * core.timeScale over the control width and then adding core.time_offset. Modifier behaviour
 * depends on kc.pressedKey, and event editing only happens while doctorView.eventsBox is checked.
 */
using System;
using SharpGL;
using System.Windows.Forms;
using System.Drawing;


namespace doctor_ui
{
    public class MouseControler
    {
        core.Core core = global::core.Core.getCore();
        /// <summary>
        /// The state values are only compared for equality, so their numeric order carries no
        /// meaning.
        /// </summary>
        public const int STATE_FREE_FOR_ALL = 1;
        public const int STATE_EDITING_EVENT = 2;
        public const int STATE_MOVING_EVENT = 4;
        public const int STATE_LOOKING_FOR_EVENT = 3;
        public const int STATE_EVENT_MENU_DISPLAYED = 5;

        /// <summary>
        /// Starts free; the public setter lets other code force the state, for example back to
        /// free.
        /// </summary>
        private int state = STATE_FREE_FOR_ALL;
        public int State
        {
            get { return state; }
            set { state = value; }
        }

        Point mousePosition = new Point();
        /// <summary>
        /// Point is a struct, so callers get a copy; the field itself is updated member by member
        /// in doMouseMove.
        /// </summary>
        public Point MousePosition
        {
            get { return mousePosition; }
        }
 

        private int mouseX;
        private int lastMouseX;
        private int lastMouseY;

        public GraphPanel graphPanel;
        private OpenGLControl openGLControl;
        private EventControler ec = EventControler.getControler();
        private DoctorView doctorView;
        private KeyboardControler kc;

        /// <summary>
        /// All three are false here, so the console dumps they guard do not run; setting one to
        /// true prints state snapshots.
        /// </summary>
        bool isDebugging = false;
        bool isDebuggingStart = false;
        bool isDebuggingEnd = false;

        /// <summary>
        /// Requires v.graphPanel and v.keyControler to be assigned already, since both are read
        /// here and the control's mouse events are subscribed straight away.
        /// </summary>
        public MouseControler(DoctorView v)
        {
            doctorView = v;
            graphPanel = v.graphPanel;
            kc = v.keyControler;
            openGLControl = graphPanel.OpenGLControl;
            openGLControl.MouseDown += new MouseEventHandler(doMouseDown);
            openGLControl.MouseUp += new MouseEventHandler(doMouseUp);
            openGLControl.MouseMove += new MouseEventHandler(doMouseMove);
            openGLControl.MouseWheel += new MouseEventHandler(doMouseWheel);
            openGLControl.Click += new EventHandler(doMouseClick);
        }


        /// <summary>
        /// Converts a pixel distance to seconds as positionX * timeScale / width, without the
        /// scroll offset, so it serves both for positions relative to the left edge and for pixel
        /// deltas; e.g. width 1000 and timeScale 10 turn 250 px into 2.5 s.
        /// </summary>
        public float convertXYPositionToTimePosition(int positionX)
        {
            float coeficient = openGLControl.Size.Width / core.timeScale;
            return (float)(positionX * core.timeScale / (openGLControl.Size.Width));
        }

        /// <summary>
        /// The inverse mapping is left to graphPanel, so the two directions are computed in
        /// different places.
        /// </summary>
        public int convertTimePositionToXYPosition(float position)
        {
            return graphPanel.convertTimePositionToXYPosition(position);
        }

        /// <summary>
        /// Absolute cursor time in the file: with time_offset 30 and the example above, pixel 250
        /// gives 32.5 s.
        /// </summary>
        public float getMousePosition()
        {
            float pos = convertXYPositionToTimePosition(this.mousePosition.X);
            return pos + core.time_offset;
        }




        private void doMouseClick(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        /// Ends whatever gesture doMouseDown started and returns the state to free.
        /// </summary>
        public void doMouseUp(object sender, MouseEventArgs e)
        {
            if (isDebuggingStart)
            {
                Console.WriteLine("============================");
                Console.WriteLine("doMouseUp start");
                Console.WriteLine("eventBox: " + doctorView.eventsBox.Checked);
                Console.WriteLine("state: " + State);
                Console.WriteLine("current_event: " + (ec.currentEvent == null));
                Console.WriteLine("============================");
            }

            // Checked first and returns, so a left release that dismisses the context menu never
            // reaches the editing or moving branches below.
            if (e.Button == MouseButtons.Left && state == STATE_EVENT_MENU_DISPLAYED)
            {
                state = STATE_FREE_FOR_ALL;
                return;
            }
            
            // The event is closed only when one exists; if there is no current event the state is
            // left as it is.
            if (this.State == MouseControler.STATE_EDITING_EVENT && ec.currentEvent != null)
            {
                ec.endEvent();
                graphPanel.repaintGraph(false);
                this.State = MouseControler.STATE_FREE_FOR_ALL;
            }

            // Unlike editing, a move always returns to the free state, even when no event was
            // found at the press.
            if (this.State == MouseControler.STATE_MOVING_EVENT)
            {
                if (ec.currentEvent != null)
                    ec.endEvent();
                graphPanel.repaintGraph(false);
                this.State = MouseControler.STATE_FREE_FOR_ALL;
                Console.WriteLine("ukoncen posun");
            }

            if (this.isDebuggingEnd)
            {
                Console.WriteLine("===============================");
                Console.WriteLine("doMouseUp start");
                Console.WriteLine("eventBox: " + doctorView.eventsBox.Checked);
                Console.WriteLine("state: " + State);
                Console.WriteLine("current_event: " + (ec.currentEvent == null));
                Console.WriteLine("mouse position: " + mouseX);
                Console.WriteLine("mouse position: " + mousePosition.X);
                Console.WriteLine("===============================");
            }
        }

        /// <summary>
        /// Every action here requires the events checkbox; right-click behaviour depends on quick
        /// event management mode.
        /// </summary>
        public void doMouseDown(object sender, MouseEventArgs e)
        {
            if (isDebuggingStart)
            {
                Console.WriteLine("============================");
                Console.WriteLine("doMouseDown start");
                Console.WriteLine("eventBox: "  + doctorView.eventsBox.Checked);
                Console.WriteLine("state: " + State);
                Console.WriteLine("current_event: " + (ec.currentEvent == null));
                Console.WriteLine("============================");
            }

            if (doctorView.eventsBox.Checked)
            {
                if (doctorView.quickEventManagementCheckBox.Checked)
                {
                    // currentEvent is the event the hover lookup in doMouseMove found under the
                    // cursor, so in quick mode a right click deletes it straight away.
                    if (e.Button == MouseButtons.Right && State == STATE_FREE_FOR_ALL && ec.currentEvent != null)
                    {
                        ec.deleteEvent(ec.currentEvent);
                        graphPanel.repaintGraph(false);
                    }
                }
                else
                {
                    if (e.Button == MouseButtons.Right && State == STATE_FREE_FOR_ALL && ec.currentEvent != null)
                    {
                        // The menu is built lazily once; the count check keeps later right clicks
                        // from adding duplicate items and stacking click handlers.
                        if ( doctorView.eventMenu.MenuItems.Count == 0)
                        {
                            MenuItem showDetails = new MenuItem("Show Details");
                            MenuItem editNote = new MenuItem("Edit Note");
                            MenuItem delEvent = new MenuItem("Delete Event");

                            doctorView.eventMenu.MenuItems.Add(showDetails);
                            doctorView.eventMenu.MenuItems.Add(editNote);
                            doctorView.eventMenu.MenuItems.Add(delEvent);

                            showDetails.Click += new EventHandler(doctorView.eventShowDetails);
                            editNote.Click += new EventHandler(doctorView.eventEditNote);
                            delEvent.Click += new EventHandler(doctorView.eventDeleteEvent);
                            // Closing the menu by any means resets the state, so the mouse is not
                            // left stuck in the menu state.
                            doctorView.eventMenu.Collapse += (s, a) => state = STATE_FREE_FOR_ALL;
                        }
                        // The state is set before Show and cleared when the menu closes, so a left
                        // release meanwhile is handled by the menu branch in doMouseUp.
                        state = STATE_EVENT_MENU_DISPLAYED;
                        doctorView.eventMenu.Show(openGLControl, new Point(e.X, e.Y));
                        return;
                    }

                }

                // The state is set to editing before the branches; the one-click paths below
                // create and close the event at once and drop back to free.
                if (e.Button == MouseButtons.Left && State == STATE_FREE_FOR_ALL)
                {
                    State = STATE_EDITING_EVENT;

                    if (doctorView.quickEventManagementCheckBox.Checked)
                    {
                        int sig = graphPanel.signalAtXY(mousePosition);
                        ec.InsertClickEvent(sig, getMousePosition(), MousePosition.X, MousePosition.Y);
                        ec.endEvent();
                        graphPanel.repaintGraph(false);
                        State = STATE_FREE_FOR_ALL;
                        return;
                    }

                    // With key 17 the new event is tied to the signal under the cursor; with no
                    // key it starts without a signal.
                    if (kc.pressedKey == 17)
                    {
                        int sig = graphPanel.signalAtXY(mousePosition);
                        ec.startNewEvent(getMousePosition(), sig);
                    }
                    else if (kc.pressedKey == 16)
                    {
                        int sig = graphPanel.signalAtXY(mousePosition);
                        ec.InsertClickEvent(sig, getMousePosition(), MousePosition.X, MousePosition.Y);
                        ec.endEvent();
                        graphPanel.repaintGraph(false);
                        State = STATE_FREE_FOR_ALL;
                    }
                    else
                    {
                        ec.startNewEvent(getMousePosition());
                    }
                }
                // The lookup passes time relative to the view's left edge, as
                // convertXYPositionToTimePosition adds no time_offset, the same way as the hover
                // lookup in doMouseMove.
                if (e.Button == MouseButtons.Middle && State == STATE_FREE_FOR_ALL)
                {
                    State = MouseControler.STATE_MOVING_EVENT;
                    Console.WriteLine("spusten posun");
                    int sig = graphPanel.signalAtXY(mousePosition);
                    if (sig >= 0)
                    {
                        ec.findAndSetEvent(convertXYPositionToTimePosition(e.X), core.getSignal(sig));
                    }
                    else
                    {
                        ec.findAndSetEvent(convertXYPositionToTimePosition(e.X), null);
                    }


                }
            }
            if (isDebuggingEnd)
            {
                Console.WriteLine("============================");
                Console.WriteLine("doMouseDown end");
                Console.WriteLine("eventBox: " + doctorView.eventsBox.Checked);
                Console.WriteLine("state: " + State);
                Console.WriteLine("current_event: " + (ec.currentEvent == null));
                Console.WriteLine("============================");
            }
        }

        /// <summary>
        /// The previous position is saved before it is overwritten so the moving branch can compute
        /// a pixel delta.
        /// </summary>
        public void doMouseMove(object sender, MouseEventArgs e)
        {
            lastMouseX = mousePosition.X; // posledni pozice X
            lastMouseY = mousePosition.Y; // posledni pozice Y
            mousePosition.X = e.X;
            mousePosition.Y = e.Y;
            // Assigning the struct gives graphPanel a copy of the current point.
            graphPanel.mousePositionPoint = mousePosition;

            if (isDebugging)
            {
                Console.WriteLine("===============================");
                Console.WriteLine("mouseMove start");
                Console.WriteLine("mouse position: " + getMousePosition());
                Console.WriteLine("mouse position: " + mousePosition.X);
                Console.WriteLine("===============================");
            }

            // Redraws on every move only when the cursor display is on.
            if ( doctorView.showCursor.Checked)
                graphPanel.repaintGraph(false);

            if (doctorView.eventsBox.Checked)
            {
                // While editing, the event's end follows the cursor time unless key 16 is held.
                if (State == STATE_EDITING_EVENT && ec.currentEvent != null && kc.pressedKey != 16)
                {
                    ec.EditEvent(getMousePosition(), true);

                    // The end signal is updated only for events whose start signal is nonzero.
                    if (ec.currentEvent.StartSignal != 0)
                    {
                        int sig = graphPanel.signalAtXY(MousePosition);
                        ec.currentEvent.setEndSignal(sig);
                    }

                    graphPanel.repaintGraph(false);
                }
                if (State == STATE_MOVING_EVENT && ec.currentEvent != null)
                {
                    if (kc.pressedKey == 16)
                    {

                        ec.MoveEventSignal(graphPanel.signalAtXY(MousePosition));
                    }
                    else
                    {
                        // The delta is previous minus current X: a 50 px move to the right becomes
                        // -50 px, which is -0.5 s at width 1000 and timeScale 10.
                        ec.MoveEvent(convertXYPositionToTimePosition(lastMouseX - e.X));
                    }
                    graphPanel.repaintGraph(false);
                }
                // Hovering re-picks the event under the cursor on every move, and the cursor shape
                // shows whether one was hit and which axis a move would use.
                if (State == STATE_FREE_FOR_ALL)
                {
                    int sig = graphPanel.signalAtXY(mousePosition);
                    if (sig >= 0)
                    {
                        ec.findAndSetEvent(convertXYPositionToTimePosition(e.X), core.getSignal(sig));
                    }
                    else
                    {
                        ec.findAndSetEvent(convertXYPositionToTimePosition(e.X), null);
                    }
                    if (ec.currentEvent == null)
                    {
                        doctorView.Cursor = Cursors.Arrow;
                    }
                    else
                    {
                        if (kc.pressedKey == 16)
                            doctorView.Cursor = Cursors.NoMoveVert;
                        else
                            doctorView.Cursor = Cursors.NoMoveHoriz;
                    }
                    graphPanel.repaintGraph(false);
                }

            }
            // Shows wall-clock time as the file start plus the cursor time rounded to
            // milliseconds; a start of 10:00:00 and 32.5 s give 10:00:32,500.
            DateTime date = core.currentFile.StartDateTime;
            date = date.AddMilliseconds((int)(Math.Round(getMousePosition(), 3) * 1000));
            string date_s = String.Format("{0:D2}:{1:D2}:{2:D2},{3:D3}", date.Hour, date.Minute,
                date.Second, date.Millisecond);
            doctorView.mousePositionLabel.Text = (date_s ?? "");

            int signal = 0;
            signal = graphPanel.signalAtXY(mousePosition);

            // signalAtXY returns a 0-based trace index of the active montage. Amplitude lookup
            // failures are ignored, and the label keeps its last value.
            if (signal >= 0)
            {
                // recordAtXY yields a sample index into the signal's records; an index out of
                // range throws and is caught below.
                try
                {
                    core.Signal s = core.getSignal(signal);
                    int measurement = graphPanel.recordAtXY(s, mousePosition.X, false);
                    float a = s.records[measurement];
                    doctorView.amplabel.Text = (a + " uV");
                }
                catch (Exception)
                {

                }
            }
        }

        /// <summary>
        /// The modifier branches are checked in order and each returns, so only one action runs per
        /// wheel step.
        /// </summary>
        private void doMouseWheel(object sender, MouseEventArgs e)
        {
            if (isDebugging) Console.WriteLine("doMouseWheel");
            // Key 18 changes the visible time span by a fixed step, then refilters and redraws.
            if ( kc.pressedKey == 18)
            {
                    if (e.Delta > 0)
                    {
                        core.timeScale += 0.38889322f;
                    }
                    else
                    {
                        core.timeScale -= 0.38889322f;
                    }

                    doctorView.applyFilter();
                    graphPanel.repaintGraph(false);
                    return;
            }
            // Key 16 steps the shared amplitude setting; wheel up selects the previous step and
            // wheel down the next.
            if (kc.pressedKey == 16)
            {
                if (e.Delta > 0)
                {
                    core.amplitudeControler.SetPrev();
                }
                else
                {
                    core.amplitudeControler.SetNext();
                }

                graphPanel.repaintGraph(false);
                return;

            }

            // Key 17 changes only the selected signal's own scale by 0.5 per notch, then refreshes
            // the manager and the axes.
            int sig = kc.selectedSignal;
            if (kc.pressedKey == 17 && sig >= 0)
            {
                core.Signal s = core.activeMontage.getSignals()[sig];

                if (e.Delta > 0)
                {
                    s.ampScale += 0.5f;
                }
                else
                {
                    s.ampScale -= 0.5f;
                }
                graphPanel.repaintGraph(false);

                doctorView.updateManager();
                graphPanel.prepocitejOsy();
                return;
            }

            
            // Scrollovani 
            
            if (e.Delta > 0)  // kolecko nahoru jede přes data
            {
                
                // Plain wheel up scrolls back by a fifth of the visible span, clamped at 0: with
                // timeScale 10 and offset 1, the step of 2 would go negative, so the offset
                // becomes 0.
                if (core.time_offset - core.timeScale / 5.0f > 0)
                {
                    core.time_offset -= (float)core.timeScale / 5.0f;
                    doctorView.applyFilter();
                    graphPanel.repaintGraph(false);
                }
                else
                {
                    core.time_offset =  0;
                    doctorView.applyFilter();
                    graphPanel.repaintGraph(false);
                }
            }
            else
            {
             
                // Wheel down scrolls forward by the same step but stops where the view reaches the
                // file end: with length 60, timeScale 10 and offset 49, 51 would pass 50, so the
                // offset becomes 50.
                if (core.time_offset + core.timeScale / 5.0f > 0)
                {
                    if (core.time_offset + core.timeScale / 5.0f > core.currentFile.getLength() - core.timeScale)
                        core.time_offset = core.currentFile.getLength() - core.timeScale;
                    else
                        core.time_offset += (float)core.timeScale / 5.0f;
                    doctorView.applyFilter();
                    graphPanel.repaintGraph(false);
                }
                else
                {
                    core.time_offset = 0;
                    doctorView.applyFilter();
                    graphPanel.repaintGraph(false);
                }
            }
            
        }


    }
}
