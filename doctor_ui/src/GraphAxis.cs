/*
 * Draws one of two axes beside the graph, chosen by the state given to the constructor. The label
 * axis writes each active montage trace's name at its signal's vertical position. The time axis
 * draws a gray box for the slice of the file now on screen, and the user drags or clicks it to
 * scroll. Both read shared Core state: timeScale for the window length, time_offset for the window
 * start, the file length and the view width. Mouse handlers move core.time_offset through
 * repositionBox and ask the DoctorView to applyFilter after a jump or when the button is released.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using core;

namespace doctor_ui
{
    class GraphAxis : Panel
    {
        public const int DRAWING_STATE_NULL = 0;
        public const int DRAWING_STATE_LABEL = 1;
        public const int DRAWING_STATE_TIME = 2;
        public const int LABEL_WIDTH = 50;
        public const int TIME_HEIGHT = 30;
        public const int FONT_SIZE_MAX = 15;
        /// <summary>
        /// Holds one of the DRAWING_STATE_* constants; LABEL and TIME draw content, while NULL
        /// shows only the background.
        /// </summary>
        private int DRAWING_STATE = DRAWING_STATE_NULL;
        private int i = 0;
        private double step = 0.1;
        public bool bipolar = false;
        private Core core = Core.getCore();
        private bool mousePressed = false;
        private bool scrollbarClicked = false;
        /// <summary>
        /// Last mouse X seen while dragging the box; each move shifts the box by the difference
        /// from it only.
        /// </summary>
        private int dragPosition;
        
        public GraphAxis(int type_of_axis)
        {
            int n = core.getActiveSignals().Length;

            this.BackColor = System.Drawing.Color.CadetBlue;
            this.Dock = DockStyle.Left;
            this.DRAWING_STATE = type_of_axis;
            // Only the time axis gets mouse handlers, so the label axis cannot be used to scroll.
            if (DRAWING_STATE == DRAWING_STATE_TIME)
            {
                Console.WriteLine("register mouse up");
                this.MouseUp += doMouseUp;
                this.MouseDown += doMouseDown;
                this.MouseMove += doMouseMove;
                this.BackColor = System.Drawing.Color.FromArgb(238, 233, 233);
            }
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            step = core.timeScale / 10f;


            if (AXIS_DRAWING_STATE == DRAWING_STATE_LABEL)
            {
                Signal[] s = core.getActiveSignals();
                SolidBrush myBrush = new SolidBrush(Color.Black);
                FontFamily fontFamily = new FontFamily("Arial");
                Font f = new Font(fontFamily, 20, FontStyle.Regular);
                string label = "";
                // Finds the longest trimmed label among traces with an active signal, so one font
                // size fitted to it serves all labels.
                foreach (MontageSignal ms in core.activeMontage.trace_list)
                {
                    if (ms.signal != null)
                    {
                        if (ms.signal.active)
                        {
                            if (label.Trim().Length < ms.label.Trim().Length)
                            {
                                label = ms.label.Trim();
                            }
                        }
                    }
                }
                int sizeCounter = 0;
                Font currentFont;
                Size currentSize;
                // Vertical room per channel; for example, a panel height of 600 and 5 active
                // signals give 600 / 6 = 100.
                float channelOSW = GraphPanel.gp.winHeight / (s.Length + 1);
                // Grows the font one point at a time until the label reaches LABEL_WIDTH, reaches
                // a channel's height, or the size hits FONT_SIZE_MAX (15). The first font that
                // meets a limit is kept, and every smaller font is disposed. An empty label still
                // stops at size 15 at the latest.
                while (true)
                {
                    sizeCounter += 1;
                    currentFont = new Font(fontFamily, sizeCounter);
                    currentSize = System.Windows.Forms.TextRenderer.MeasureText(label, currentFont);
                    if (currentSize.Width >= LABEL_WIDTH ||
                        currentSize.Height >= channelOSW ||
                        sizeCounter >= FONT_SIZE_MAX)
                    {
                        f.Dispose();
                        f = currentFont;
                        break;
                    }
                    currentFont.Dispose();
                }

                Graphics g = this.CreateGraphics();
                Pen cursor = new Pen(Color.Red);
                cursor.Width = 20;
                foreach (MontageSignal ms in core.activeMontage.trace_list)
                {
                    if (ms.signal != null)
                    {
                        if (ms.signal.active)
                        {
                            myBrush.Color = ms.color;
                            // A trace whose amplitude scale differs from 1 is drawn in red instead
                            // of its own color.
                            if (ms.signal.ampScale != 1f)
                            {
                                myBrush.Color = Color.Red;
                            }
                            // Centers each label on the signal's osa using the height measured for
                            // the longest label.
                            g.DrawString(ms.label.Trim(), f, myBrush, 0, ms.signal.osa - currentSize.Height / 2);
                        }
                    }
                }
                g.Dispose();
                cursor.Dispose();
                myBrush.Dispose();
                f.Dispose();
                fontFamily.Dispose();
            }
            if (AXIS_DRAWING_STATE == DRAWING_STATE_TIME)
            {
                // The box's left edge and width come from mapping seconds to pixels along the
                // axis.
                int width = getPositionOnAxis(core.timeScale);
                int left = getPositionOnAxis(core.time_offset);
                Graphics g = this.CreateGraphics();
                Brush selectColor = Brushes.Gray;
                g.FillRectangle(selectColor, left, 0, width, TIME_HEIGHT - 1);
                g.Dispose();
            }
        }

        private int getPositionOnAxis(float timeInSignal)
        {
            // Maps seconds to pixels as time / file length × (view width − LABEL_WIDTH). For
            // example, a 100 s file in a 1050 px view spans 1000 px, so 25 s gives 250 px.
            int spectrumWidth = core.getView(Properties.Settings.Default.viewName).viewSize.Width - LABEL_WIDTH;
            int maxSignalLength = core.currentFile.getLength();
            float positionInPercent = timeInSignal / maxSignalLength;
            return (int)(positionInPercent * spectrumWidth);
        }

        private float getPositionOnAxisInSeconds(float position)
        {
            // Inverse of getPositionOnAxis; with the same figures, 250 px gives 25 s.
            float spectrumWidth = core.getView(Properties.Settings.Default.viewName).viewSize.Width - LABEL_WIDTH;
            int maxSignalLength = core.currentFile.getLength();
            float positionInPercent = position / spectrumWidth;
            return positionInPercent * maxSignalLength;
        }

        public int AXIS_DRAWING_STATE
        {
            get
            {
                return DRAWING_STATE;
            }
            set
            {
                DRAWING_STATE = value;
            }
        }

        public void doMouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // Moves only change time_offset; releasing after a press applies the filter once
                // for the final position.
                if (mousePressed) ((DoctorModule)core.getView(Properties.Settings.Default.viewName)).view.applyFilter();
                mousePressed = false;
                scrollbarClicked = false;
            }
        }

        public void doMouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                mousePressed = true;
                int currentSizePosition = getPositionOnAxis(core.timeScale);
                int currentPosition = getPositionOnAxis(core.time_offset);
                // A press inside the box starts a drag from this X. A press outside makes the
                // clicked point the new window start.
                if ((e.X <= (currentPosition + currentSizePosition)) && (e.X >= currentPosition))
                {
                    scrollbarClicked = true;
                    dragPosition = e.X;
                }
                else
                {
                    repositionBox(e.X);
                    DoctorView dv = ((DoctorModule)core.getView(Properties.Settings.Default.viewName)).view;
                    dv.applyFilter();
                }
            }
        }

        public void doMouseMove(object sender, MouseEventArgs e)
        {
            if (mousePressed)
            {
                int currentPosition = getPositionOnAxis(core.time_offset);
                if (scrollbarClicked)
                {
                    int drag = e.X - dragPosition;
                    dragPosition = e.X;
                    repositionBox(currentPosition + drag);
                }
                else
                {
                    int currentSizePosition = getPositionOnAxis(core.timeScale);
                    // While the button is held outside the box, each move steps the window one
                    // full width toward the pointer: back when the pointer is left of the box,
                    // forward otherwise.
                    if (e.X < currentPosition)
                        repositionBox(currentPosition - currentSizePosition);
                    else
                       repositionBox(currentPosition + currentSizePosition);
                }
            }
        }

        private void repositionBox(int newPos)
        {
            float seconds = getPositionOnAxisInSeconds(newPos);
            // Keeps the start within 0 to length − timeScale. With a 100 s file and a 10 s window,
            // 95 s becomes 90. If timeScale exceeds the length, the second clamp wins and the
            // start becomes negative.
            if (seconds < 0)
                seconds = 0;
            if (seconds > core.currentFile.getLength() - core.timeScale)
                seconds = core.currentFile.getLength() - core.timeScale; 
            
            core.time_offset = seconds;
        }
    }
}
