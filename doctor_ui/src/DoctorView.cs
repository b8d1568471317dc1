/*
 * Builds the doctor's window: a menu, a toolbar of display and filter controls, and a host panel
 * that fills the rest. The constructor only lays out controls. startDoctorView must run afterwards
 * to create the GraphPanel, the controllers and the montage menu, and until it does, update,
 * repaintGraph and applyFilter return at once because graphPanel is null. update brings the
 * montage menu and the event-type list back in line with Settings before repainting, so changes
 * made elsewhere appear. The filter controls drive applyFilter, and the event menu handlers act on
 * EventControler's current event.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using core;

namespace doctor_ui
{
    /// <summary>
    /// The doctor view's window: the signal graph of the active montage with its controls (event
    /// editing, cursor, axes, filters), the montage menu and the windows opened from it.
    /// </summary>
    public class DoctorView : Form
    {
        /// <summary>
        /// The core is fetched once, when the form is constructed.
        /// </summary>
        private Core core = Core.getCore();

        public GraphPanel graphPanel;
        public KeyboardControler keyControler;
        public MouseControler mouseControler;
        public MontageWindow montageWindow;
        public EventViewer eventViewer;
        public ContextMenu eventMenu = new ContextMenu();

        public CheckBox eventsBox = new CheckBox();
        public CheckBox quickEventManagementCheckBox = new CheckBox();
        public CheckBox showCursor = new CheckBox();
        public CheckBox axisCheckBox = new CheckBox();
        public CheckBox fastRender = new CheckBox();
        public CheckBox notch50 = new CheckBox();
        public ComboBox eventColorBox = new ComboBox();
        public ComboBox hfBox = new ComboBox();
        public ComboBox lfBox = new ComboBox();
        public Label amplabel = new Label();
        public Label mousePositionLabel = new Label();
        public Label amplitudeLabel = new Label();
        public ToolStripMenuItem MontageStripMenuItem = new ToolStripMenuItem("Montage");

        private MenuStrip menu = new MenuStrip();
        private FlowLayoutPanel toolbar = new FlowLayoutPanel();
        private Panel graphHost = new Panel();
        /// <summary>
        /// Records whether the last applyFilter had any filter on, so switching every filter off
        /// runs the filter one more time to restore the traces and then stops.
        /// </summary>
        private bool filtered = false;

        public DoctorView()
        {
            Text = "Doctor view";
            ClientSize = new Size(1100, 700);
            KeyPreview = true;

            ToolStripMenuItem windows = new ToolStripMenuItem("Windows");
            windows.DropDownItems.Add("Montage editor", null, (s, e) => openMontageWindow());
            windows.DropDownItems.Add("Event list", null, (s, e) => openEventViewer());
            windows.DropDownItems.Add("Event type opacity", null, (s, e) => openOpacitySetting());
            menu.Items.Add(MontageStripMenuItem);
            menu.Items.Add(windows);

            toolbar.Dock = DockStyle.Top;
            toolbar.AutoSize = true;
            eventColorBox.DropDownStyle = ComboBoxStyle.DropDownList;
            eventColorBox.DisplayMember = "Name";
            eventColorBox.FormattingEnabled = true;
            // Types without a name are shown as "type " plus their ID, so no item appears blank.
            eventColorBox.Format += (s, e) => { EventColor c = (EventColor)e.ListItem; if (string.IsNullOrEmpty(c.Name)) e.Value = "type " + c.ID; };
            hfBox.DropDownStyle = lfBox.DropDownStyle = ComboBoxStyle.DropDownList;
            hfBox.Items.AddRange(FilterFreqManager.Instance().GetName(FilterFreqManager.FREQ_TYPE_HF));
            lfBox.Items.AddRange(FilterFreqManager.Instance().GetName(FilterFreqManager.FREQ_TYPE_LF));
            // The indexes are set before the SelectedIndexChanged handlers are attached, so they
            // do not trigger applyFilter. Index 0 requires GetName to return at least one entry.
            hfBox.SelectedIndex = lfBox.SelectedIndex = 0;
            hfBox.SelectedIndexChanged += (s, e) => applyFilter();
            lfBox.SelectedIndexChanged += (s, e) => applyFilter();
            notch50.CheckedChanged += (s, e) => applyFilter();
            addBox(eventsBox, "Events", false);
            addBox(quickEventManagementCheckBox, "Quick events", false);
            addBox(showCursor, "Cursor", false);
            addBox(axisCheckBox, "Axes", true);
            addBox(fastRender, "Fast render", true);
            toolbar.Controls.Add(eventColorBox);
            toolbar.Controls.Add(new Label { Text = "LF [Hz]", AutoSize = true, Margin = new Padding(3, 7, 0, 0) });
            toolbar.Controls.Add(lfBox);
            toolbar.Controls.Add(new Label { Text = "HF [Hz]", AutoSize = true, Margin = new Padding(3, 7, 0, 0) });
            toolbar.Controls.Add(hfBox);
            notch50.Text = "50 Hz";
            notch50.AutoSize = true;
            toolbar.Controls.Add(notch50);
            foreach (Label l in new Label[] { amplitudeLabel, mousePositionLabel, amplabel })
            {
                l.AutoSize = true;
                l.Margin = new Padding(10, 7, 0, 0);
                toolbar.Controls.Add(l);
            }

            graphHost.Dock = DockStyle.Fill;
            // After startDoctorView, resizing the host resizes the graph and repaints it with
            // axes.
            graphHost.Resize += (s, e) => { if (graphPanel != null) { graphPanel.Size = graphHost.ClientSize; update(true); } };
            Controls.Add(graphHost);
            // WinForms docks the control added last first, so the menu takes the top edge, the
            // toolbar sits below it and graphHost fills the remaining space.
            Controls.Add(toolbar);
            Controls.Add(menu);
            MainMenuStrip = menu;
        }

        private void addBox(CheckBox box, string text, bool isChecked)
        {
            box.Text = text;
            box.AutoSize = true;
            box.Checked = isChecked;
            box.CheckedChanged += (s, e) => repaintGraph();
            toolbar.Controls.Add(box);
        }

        public Size viewSize
        {
            get { return graphHost.ClientSize; }
        }

        public void startDoctorView()
        {
            // The event-type list is filled before the graph and the controllers are created, so a
            // type is already selected when they start.
            fillEventColors();
            graphPanel = new GraphPanel(graphHost, graphHost.ClientSize.Width, graphHost.ClientSize.Height, graphHost.ClientSize.Width);
            graphHost.Controls.Add(graphPanel);
            keyControler = new KeyboardControler(this);
            mouseControler = new MouseControler(this);
            addMontagesToMenu();
            updateManager();
        }

        public void update(bool osy = false)
        {
            if (graphPanel == null) return;
            // the montage list may have changed under the view, e.g. by File > Load personal Settings
            if (!Settings.montage_list.Contains(core.activeMontage) || !Settings.montage_list.Select(mo => mo.Label).SequenceEqual(MontageStripMenuItem.DropDownItems.Cast<ToolStripItem>().Select(i => i.Text))) addMontagesToMenu();
            fillEventColors();
            updateManager();
            graphPanel.repaintGraph(osy);
        }

        public void repaintGraph()
        {
            if (graphPanel != null) graphPanel.repaintGraph();
        }

        public void initializeView()
        {
            if (eventViewer != null) eventViewer.Close();
            if (montageWindow != null) montageWindow.Close();
            filtered = false;
        }

        /// <summary>
        /// Shows the global amplitude setting.
        /// </summary>
        public void updateManager()
        {
            amplitudeLabel.Text = "Amplitude: " + core.amplitudeControler.Current;
        }

        private void fillEventColors()
        {
            EventColor[] colors = Settings.EVENT_COLORS;
            if (!colors.SequenceEqual(eventColorBox.Items.Cast<EventColor>()))
            {
                object selected = eventColorBox.SelectedItem;
                eventColorBox.Items.Clear();
                eventColorBox.Items.AddRange(colors);
                eventColorBox.SelectedItem = selected;
            }
            if (eventColorBox.SelectedIndex < 0 && eventColorBox.Items.Count > 0) eventColorBox.SelectedIndex = 0;
        }

        /// <summary>
        /// Filters the signals around the shown time with the settings of the filter controls. It
        /// runs on the UI thread, so painting never reads the streams while they are written.
        /// </summary>
        public void applyFilter()
        {
            if (graphPanel == null) return;
            FilterThread ft = new FilterThread();
            // The combo indexes are used directly as indexes into GetFreq, so each box's entries
            // must line up with the frequencies of the same type. A frequency of 0 means that
            // filter is off.
            ft.HPvalue = FilterFreqManager.Instance().GetFreq(FilterFreqManager.FREQ_TYPE_HF)[hfBox.SelectedIndex];
            ft.DPvalue = FilterFreqManager.Instance().GetFreq(FilterFreqManager.FREQ_TYPE_LF)[lfBox.SelectedIndex];
            ft.HP = ft.HPvalue > 0;
            ft.DP = ft.DPvalue > 0;
            ft.notch50 = notch50.Checked;
            bool filtering = ft.HP || ft.DP || ft.notch50;
            // The filter runs when one is on, or once more when all have just been switched off.
            // It is skipped when they were already off.
            if (filtering || filtered)
            {
                ft.time_offset = core.time_offset;
                ft.timeScale = core.timeScale;
                // Calling applyFilterComplete directly makes the filtering finish before the
                // recentring below starts.
                ft.applyFilterComplete(this, null);
                // A filter may remove a trace's offset: the traces are centred again, on the shown
                // samples while filtered and on the whole signal, as before, once the filter is off.
                if (!filtering) graphPanel.createNewView();
                else foreach (Signal s in core.getActiveSignals())
                {
                    // SamplesPerRecord serves as samples per second here. With time_offset 12.5
                    // and SamplesPerRecord 256, from is 3200; with timeScale 10, the range ends at
                    // min(Length, 5760). A negative offset is clamped to 0.
                    int from = (int)(Math.Max(0, core.time_offset) * s.SamplesPerRecord);
                    s.records.CorrectPoint = (int)s.MedianOf(from, Math.Min(s.records.Length, from + (int)(core.timeScale * s.SamplesPerRecord)));
                }
            }
            filtered = filtering;
            repaintGraph();
        }

        /// <summary>
        /// Rebuilds the montage menu from Settings.montage_list and makes the active montage the
        /// listed one with its id, computing the montage the editor changed.
        /// </summary>
        public void addMontagesToMenu()
        {
            Montage active = core.activeMontage, edited = null;
            // Only a changed montage that is still listed gets recomputed. Resetting
            // formulaChanged before activating keeps the nested addMontagesToMenu call, reached
            // through update, from computing and activating it again.
            if (montageWindow != null && montageWindow.formulaChanged && Settings.montage_list.Contains(montageWindow.montage))
            {
                edited = montageWindow.montage;
                edited.computeSignals();
                montageWindow.formulaChanged = false;
            }
            // The active montage is matched by id, so a listed montage with the same id takes its
            // place. If none matches, the first listed montage is used, and an empty list leaves
            // the active montage unchanged.
            Montage listed = Settings.montage_list.Find(mo => active != null && mo.id == active.id);
            if (listed == null && Settings.montage_list.Count > 0) listed = Settings.montage_list[0];
            // Activation happens when the chosen montage is a different object from the active
            // one, or when it was just recomputed and its view must be rebuilt.
            if (listed != null && (listed != active || listed == edited)) activateMontage(listed, false);

            MontageStripMenuItem.DropDownItems.Clear();
            foreach (Montage mo in Settings.montage_list)
            {
                Montage target = mo;
                ToolStripMenuItem item = new ToolStripMenuItem(mo.Label);
                item.Checked = mo == core.activeMontage;
                // The menu is rebuilt after the switch so that the check mark moves to the chosen
                // montage.
                item.Click += (s, e) => { activateMontage(target, false); addMontagesToMenu(); };
                MontageStripMenuItem.DropDownItems.Add(item);
            }
        }

        private void activateMontage(Montage mo, bool compute)
        {
            // The signals are computed when compute is true or when any trace lacks a signal or is
            // marked needCompute; otherwise the existing signals are reused.
            if (compute || mo.trace_list.Exists(t => t.signal == null || t.needCompute)) mo.computeSignals();
            mo.updateMontageLabels();
            // The montage becomes active before events are assigned and the view is rebuilt, so
            // both of those steps see it.
            core.activeMontage = mo;
            Montage.AssignEvents();
            if (graphPanel != null) graphPanel.createNewView();
            update(true);
        }

        private void openMontageWindow()
        {
            // Each window is created once and then shown and brought to the front on later
            // requests.
            if (montageWindow == null) montageWindow = new MontageWindow();
            montageWindow.Show();
            montageWindow.Activate();
        }

        private void openEventViewer()
        {
            if (eventViewer == null) eventViewer = new EventViewer();
            eventViewer.Show();
            eventViewer.Activate();
        }

        private void openOpacitySetting()
        {
            EventColor ec = eventColorBox.SelectedItem as EventColor;
            if (ec == null) return;
            OpacitySetting f = new OpacitySetting(ec);
            // The window is modeless, and the graph is repainted when it closes so the new opacity
            // takes effect.
            f.FormClosed += (s, e) => repaintGraph();
            f.Show(this);
        }

        public void eventShowDetails(object sender, EventArgs e)
        {
            EEGEvent ev = EventControler.getControler().currentEvent;
            if (ev == null) return;
            EEGEventDetail d = new EEGEventDetail(ev);
            MessageBox.Show(this, "Type: " + d.typID + " " + d.Name + " " + d.typLabel + "\nStart: " + d.Position + "\nDuration: " + d.Duration
                + "\nChannels: " + d.ChannelsNames + " (" + d.ChannelsIds + ")\nNote: " + d.Note, "Event " + ev.ID);
        }

        /// <summary>
        /// Asks for the user's text of the note, the part after the last "::".
        /// </summary>
        public void eventEditNote(object sender, EventArgs e)
        {
            EEGEvent ev = EventControler.getControler().currentEvent;
            if (ev == null) return;
            string sep = CONSTANT.DefaultMontageLabelSeparator;
            int i = ev.Note.LastIndexOf(sep);
            // The prefix keeps everything up to and including the last separator. For
            // "M::3::text", i is 4, the prefix is "M::3::" and the box shows "text". A note
            // without the separator is edited in full.
            string prefix = i < 0 ? "" : ev.Note.Substring(0, i + sep.Length);
            Form f = new Form { Text = "Edit Note", ClientSize = new Size(400, 60), FormBorderStyle = FormBorderStyle.FixedDialog, StartPosition = FormStartPosition.CenterParent };
            TextBox box = new TextBox { Text = ev.Note.Substring(prefix.Length), Location = new Point(5, 5), Width = 390 };
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(320, 32) };
            f.Controls.Add(box);
            f.Controls.Add(ok);
            f.AcceptButton = ok;
            // Only OK writes the note back. Any other way of closing the dialog leaves the note
            // unchanged, and the event list is refreshed only when the note has changed.
            if (f.ShowDialog(this) == DialogResult.OK)
            {
                ev.Note = prefix + box.Text;
                if (eventViewer != null) eventViewer.InitializeList();
            }
        }

        public void eventDeleteEvent(object sender, EventArgs e)
        {
            EventControler ec = EventControler.getControler();
            ec.deleteEvent(ec.currentEvent);
            // The graph is repainted so the deleted event no longer appears.
            repaintGraph();
        }
    }
}
