/*
 * Shows the core's EEG events in an editable, sortable grid. InitializeList copies core.EegEvents
 * into an EventList, optionally only events that touch an active signal, and binds it to the grid
 * through a BindingSource. Selecting whole rows sets Highlighted on the matching events, which are
 * found by ID in core.EegEvents. The Goto button column moves core.time_offset to an event, and
 * committed edits to the channel-range column rewrite that event's signals. Most handlers end by
 * redrawing the DoctorView, looked up each time by the configured view name, and calling
 * core.updateViews. Closing the window clears every highlight it set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace doctor_ui
{
    public partial class EventViewer : Form
    {
        /// <summary>
        /// Several handlers fetch this again from Core.getCore before they use it.
        /// </summary>
        private core.Core core = global::core.Core.getCore();

        /// <summary>
        /// Read by InitializeList to decide whether events with no active signal are left out.
        /// </summary>
        public bool activeChannelsOnly = false;

        /// <summary>
        /// Sits between the EventList and the grid. Its DataSource stays null until the first
        /// InitializeList, and UpdateComboBoxes uses that to choose how it fills the type combo
        /// boxes.
        /// </summary>
        BindingSource bs = new BindingSource();
        /// <summary>
        /// Holds the events this grid has highlighted, so SelectionChanged and FormClosing can
        /// reset exactly those flags.
        /// </summary>
        List<core.EEGEvent> highlightIndex = new List<core.EEGEvent>();

        /// <summary>
        /// The column and direction of the last sort requested by header click. InitializeList
        /// re-applies them after rebinding; sortdirection defaults to Ascending, the enum's zero
        /// value.
        /// </summary>
        private DataGridViewColumn sortedColumn = null;
        private System.ComponentModel.ListSortDirection sortdirection;

        public EventViewer()
        {
            InitializeComponent();
            // Must follow InitializeComponent because it binds the grid and columns created there.
            // On this first call bs.DataSource is still null, so the combo lists are set on the
            // whole columns.
            InitializeList();
        }

        private void EventViewer_Load(object sender, EventArgs e)
        {
        }


        /// <summary>
        /// The flag is flipped rather than read from the box, so it stays in step only because it
        /// starts false while the box starts unchecked. The list is then rebuilt with the new
        /// filter.
        /// </summary>
        private void checkBox1_CheckedChanged(object sender, EventArgs e)
        {
            activeChannelsOnly = !activeChannelsOnly;
            InitializeList();
        }

        /// <summary>
        /// The DoctorView is reached through the core's view registry using the configured view
        /// name and cast to DoctorModule.
        /// </summary>
        private void EventViewer_FormClosing(object sender, FormClosingEventArgs e)
        {
            global::core.View doctModule = core.getView(doctor_ui.Properties.Settings.Default.viewName);
            DoctorView doct = ((DoctorModule)doctModule).view;

            // highlightIndex holds the highlighted events. The flags must be cleared before the
            // window goes away, or the events stay highlighted in the main view.
            if (highlightIndex.Count > 0)
            {
                foreach (core.EEGEvent ev in highlightIndex)
                {
                    ev.Highlighted = false;
                }
                highlightIndex.Clear();
            }
            // Releases the DoctorView's eventViewer and clears that reference.
            doct.eventViewer.Dispose();
            doct.eventViewer = null;
        }

        #region GUI methods

        /// <summary>
        /// The components container owns settingsBindingSource, created with it in
        /// InitializeComponent.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        
        #region Designer

        // --- DESIGNER ---------------------------------------------------------------------------
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.BindingSource settingsBindingSource;
        private DataGridViewButtonColumn GotoDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewComboBoxColumn idDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn labelDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn StartDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn EndDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn durationDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn noteDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn chanidDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn channameDataGridViewTextBoxColumn;
        private CheckBox checkBox1;
        private SplitContainer splitContainer1;
        private DataGridViewComboBoxColumn nameDataGridViewTextBoxColumn;
        public EventDataGridView dataGridView1;


        /// <summary>
        /// The columns are added in the order Goto, type ID, Name, typLabel, Start, Duration, End,
        /// Note, ChannelsIds, ChannelsNames. The handlers address them by index (0 Goto, 1 and 2
        /// combo columns, 8 ChannelsIds, 9 ChannelsNames), so reordering this list breaks them.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            this.settingsBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.checkBox1 = new System.Windows.Forms.CheckBox();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.dataGridView1 = new EventDataGridView();
            this.GotoDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewButtonColumn();
            this.idDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.nameDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.labelDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.StartDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.durationDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.EndDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.noteDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.chanidDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.channameDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.settingsBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // checkBox1
            // 
            this.checkBox1.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left)));
            this.checkBox1.AutoSize = true;
            this.checkBox1.Location = new System.Drawing.Point(3, 3);
            this.checkBox1.MaximumSize = new System.Drawing.Size(0, 25);
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.Size = new System.Drawing.Size(127, 17);
            this.checkBox1.TabIndex = 1;
            this.checkBox1.Text = "Active Channels Only";
            this.checkBox1.UseVisualStyleBackColor = true;
            this.checkBox1.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
            // 
            // splitContainer1
            // 
            this.splitContainer1.CausesValidation = false;
            this.splitContainer1.Dock = DockStyle.Fill;
            this.splitContainer1.FixedPanel = FixedPanel.Panel1;
            this.splitContainer1.IsSplitterFixed = true;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.checkBox1);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.dataGridView1);
            this.splitContainer1.Size = new System.Drawing.Size(805, 247);
            this.splitContainer1.SplitterDistance = 25;
            this.splitContainer1.SplitterWidth = 1;
            this.splitContainer1.TabIndex = 2;
            // 
            // dataGridView1
            // 
            this.dataGridView1.AccessibleDescription = "";
            this.dataGridView1.AccessibleName = "EventViewerGrid";
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.Cornsilk;
            this.dataGridView1.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            this.dataGridView1.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            this.dataGridView1.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
            this.dataGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.GotoDataGridViewTextBoxColumn,
            this.idDataGridViewTextBoxColumn,
            this.nameDataGridViewTextBoxColumn,
            this.labelDataGridViewTextBoxColumn,
            this.StartDataGridViewTextBoxColumn,
            this.durationDataGridViewTextBoxColumn,
            this.EndDataGridViewTextBoxColumn,
            this.noteDataGridViewTextBoxColumn,
            this.chanidDataGridViewTextBoxColumn,
            this.channameDataGridViewTextBoxColumn});
            this.dataGridView1.Dock = DockStyle.Fill;
            this.dataGridView1.Location = new System.Drawing.Point(0, 0);
            this.dataGridView1.Margin = new System.Windows.Forms.Padding(0);
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.Size = new System.Drawing.Size(805, 221);
            this.dataGridView1.TabIndex = 0;
            this.dataGridView1.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewDataMouseClick);
            this.dataGridView1.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView1_CellEndEdit);
            this.dataGridView1.CellLeave += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView1_CellLeave);
            this.dataGridView1.ColumnHeaderMouseClick += new DataGridViewCellMouseEventHandler(this.datagridView1_Sort);
            this.dataGridView1.CurrentCellDirtyStateChanged += new System.EventHandler(this.dataGridView1_CurrentCellDirtyStateChanged);
            this.dataGridView1.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.dataGridViewDataError);
            this.dataGridView1.RowEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView1_RowEnter);
            this.dataGridView1.SelectionChanged += new System.EventHandler(this.dataGridView1_SelectionChanged);
            this.dataGridView1.UserAddedRow += new System.Windows.Forms.DataGridViewRowEventHandler(this.EventDataGridView_UserAddedRow);
            this.dataGridView1.UserDeletedRow += new System.Windows.Forms.DataGridViewRowEventHandler(this.EventDataGridView_UserDeletedRow);
            this.dataGridView1.UserDeletingRow += new System.Windows.Forms.DataGridViewRowCancelEventHandler(this.EventDataGridView_UserDeletingRow);
            this.dataGridView1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.dataGridView1_KeyDown);
            // 
            // GotoDataGridViewTextBoxColumn
            // 
            this.GotoDataGridViewTextBoxColumn.HeaderText = "Goto";
            this.GotoDataGridViewTextBoxColumn.Name = "GotoDataGridViewTextBoxColumn";
            this.GotoDataGridViewTextBoxColumn.Text = ">>";
            this.GotoDataGridViewTextBoxColumn.UseColumnTextForButtonValue = true;
            // 
            // idDataGridViewTextBoxColumn
            // 
            this.idDataGridViewTextBoxColumn.DataPropertyName = "typID";
            this.idDataGridViewTextBoxColumn.HeaderText = "IDTypu";
            this.idDataGridViewTextBoxColumn.Name = "idDataGridViewTextBoxColumn";
            this.idDataGridViewTextBoxColumn.SortMode = DataGridViewColumnSortMode.Automatic;
            // 
            // nameDataGridViewTextBoxColumn
            // 
            this.nameDataGridViewTextBoxColumn.DataPropertyName = "Name";
            this.nameDataGridViewTextBoxColumn.HeaderText = "Name";
            this.nameDataGridViewTextBoxColumn.Name = "nameDataGridViewTextBoxColumn";
            this.nameDataGridViewTextBoxColumn.SortMode = DataGridViewColumnSortMode.Automatic;
            // 
            // labelDataGridViewTextBoxColumn
            // 
            this.labelDataGridViewTextBoxColumn.DataPropertyName = "typLabel";
            this.labelDataGridViewTextBoxColumn.HeaderText = "typLabel";
            this.labelDataGridViewTextBoxColumn.Name = "labelDataGridViewTextBoxColumn";
            // 
            // StartDataGridViewTextBoxColumn
            // 
            this.StartDataGridViewTextBoxColumn.DataPropertyName = "Start";
            this.StartDataGridViewTextBoxColumn.HeaderText = "Start";
            this.StartDataGridViewTextBoxColumn.Name = "StartDataGridViewTextBoxColumn";
            // 
            // durationDataGridViewTextBoxColumn
            // 
            this.durationDataGridViewTextBoxColumn.DataPropertyName = "Duration";
            this.durationDataGridViewTextBoxColumn.HeaderText = "Duration";
            this.durationDataGridViewTextBoxColumn.Name = "durationDataGridViewTextBoxColumn";
            // 
            // EndDataGridViewTextBoxColumn
            // 
            this.EndDataGridViewTextBoxColumn.DataPropertyName = "End";
            this.EndDataGridViewTextBoxColumn.HeaderText = "End";
            this.EndDataGridViewTextBoxColumn.Name = "EndDataGridViewTextBoxColumn";
            // 
            // noteDataGridViewTextBoxColumn
            // 
            this.noteDataGridViewTextBoxColumn.DataPropertyName = "Note";
            this.noteDataGridViewTextBoxColumn.HeaderText = "Note";
            this.noteDataGridViewTextBoxColumn.Name = "noteDataGridViewTextBoxColumn";
            // 
            // chanidDataGridViewTextBoxColumn
            // 
            this.chanidDataGridViewTextBoxColumn.DataPropertyName = "ChannelsIds";
            this.chanidDataGridViewTextBoxColumn.HeaderText = "ChannelsIds";
            this.chanidDataGridViewTextBoxColumn.Name = "chanidDataGridViewTextBoxColumn";
            // 
            // channameDataGridViewTextBoxColumn
            // 
            this.channameDataGridViewTextBoxColumn.DataPropertyName = "ChannelsNames";
            this.channameDataGridViewTextBoxColumn.HeaderText = "ChannelsNames";
            this.channameDataGridViewTextBoxColumn.Name = "channameDataGridViewTextBoxColumn";
            // 
            // EventViewer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(805, 247);
            this.Controls.Add(this.splitContainer1);
            this.Name = "EventViewer";
            this.Text = "EventViewer";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.EventViewer_FormClosing);
            this.Load += new EventHandler(this.EventViewer_Load);
            ((System.ComponentModel.ISupportInitialize)(this.settingsBindingSource)).EndInit();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.PerformLayout();
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        #endregion

        public void InitializeList()
        {
            UpdateComboBoxes();

            // A new EventList is filled on each call, so the grid always shows a fresh copy of the
            // core's event order and membership.
            core.EventList events = new core.EventList();
            if (!activeChannelsOnly)
            {
                foreach (core.EEGEvent e in core.EegEvents)
                    events.Add(e);
            }
            else
            {
                // An event is kept once any of its signals is active; the inner loop stops at the
                // first one. Events with no signals at all are kept as well. Example: signals
                // {inactive, active} is kept, and {inactive} is dropped.
                bool active = false;
                foreach (core.EEGEvent e in core.EegEvents)
                {
                    foreach (core.Signal s in e.Signals)
                    {
                        if (s.active)
                        {
                            active = true;
                            break;
                        }
                    }
                    if (active || e.Signals.Length == 0)
                    {
                        events.Add(e);
                        active = false;
                    }
                }
            }

            // Rebinding replaces the grid's rows, so any earlier sort and selection must be
            // rebuilt afterwards.
            bs.DataSource = events;
            bs.AllowNew = true;
            bs.AddingNew += new AddingNewEventHandler(BindingSource_AddingNew);
            dataGridView1.DataSource = bs; 
            // The saved column is matched by Name in the grid's current column collection, then
            // sorted with the saved direction and given the matching header glyph.
            if (sortedColumn != null)
            {
                foreach (DataGridViewColumn col in dataGridView1.Columns)
                {
                    if (col.Name == sortedColumn.Name)
                    {
                        sortedColumn = col;
                        break;
                    }   
                }
                dataGridView1.Sort(sortedColumn, sortdirection);
                sortedColumn.HeaderCell.SortGlyphDirection = sortdirection == System.ComponentModel.ListSortDirection.Ascending ? SortOrder.Ascending : SortOrder.Descending;
            }
        }

        // Updates combo boxes used in cell for 'Type of event'
        public void UpdateComboBoxes()
        {
            // Before the first binding, the ID and name lists are set on the whole columns. After
            // binding, each row's cells get their own lists. Both lists come from EVENT_COLORS in
            // the same order and leave out the entry with ID 0.
            if (bs.DataSource == null)
            {
                try  // Catch previously deleted rows
                {
                    // Any exception here is swallowed, so the columns keep whatever lists they
                    // had.
                    idDataGridViewTextBoxColumn.DataSource = global::core.Settings.EVENT_COLORS.Where(EventColor => EventColor.ID != 0).Select(EventColor => EventColor.ID).ToList();
                    nameDataGridViewTextBoxColumn.DataSource = global::core.Settings.EVENT_COLORS.Where(EventColor => EventColor.ID != 0).Select(EventColor => EventColor.Name).ToList();
                    dataGridView1.Update();
                }
                catch (Exception) { }
            }
            else
            {
                // Cells 1 and 2 are the type ID and Name combo columns; the cast requires that
                // column order.
                foreach (DataGridViewRow row in dataGridView1.Rows)
                {
                    DataGridViewComboBoxCell idCell = (DataGridViewComboBoxCell)row.Cells[1];
                    core.EventRecord er = (core.EventRecord)row.DataBoundItem;
                    idCell.DataSource = global::core.Settings.EVENT_COLORS.Where(EventColor => EventColor.ID != 0).Select(EventColor => EventColor.ID).ToList();
                    idCell = (DataGridViewComboBoxCell)row.Cells[2];
                    idCell.DataSource = global::core.Settings.EVENT_COLORS.Where(EventColor => EventColor.ID != 0).Select(EventColor => EventColor.Name).ToList();
                }
            }
        }

        /// <summary>
        /// Forwards to the dirty-state handler so an ended edit is committed and pushed to the
        /// event.
        /// </summary>
        private void dataGridView1_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            DataGridView dgv = (DataGridView)sender;
            core.EventRecord er = (core.EventRecord)bs.Current;
            // Mono's grid never raises CurrentCellDirtyStateChanged, so an ended edit is applied here.
            dataGridView1_CurrentCellDirtyStateChanged(sender, e);
        }

        private void dataGridView1_CellLeave(object sender, DataGridViewCellEventArgs e)
        {
        }
        
        // Event handler for when row is deleted from grid view
        private void EventDataGridView_UserDeletedRow(object sender, DataGridViewRowEventArgs e)
        {
        }

        /// <summary>
        /// Clearing the selection before a row goes raises SelectionChanged, which drops the
        /// highlights, and the views are then redrawn.
        /// </summary>
        private void EventDataGridView_UserDeletingRow(object sender, DataGridViewRowCancelEventArgs e)
        {
            dataGridView1.ClearSelection();
            core.updateViews(false);
        }

        // Event handler for when row is added to grid view
        private void EventDataGridView_UserAddedRow(object sender, DataGridViewRowEventArgs e)
        {
            // Redraws the DoctorView after the user adds a row in the grid.
            global::core.View doctModule = core.getView(doctor_ui.Properties.Settings.Default.viewName);
            DoctorView doct = ((DoctorModule)doctModule).view;
            doct.update();
        }

        // Handling incorrect updates in underlying DataSource
        private void dataGridViewDataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            // Handling DataError keeps the grid from showing its own error dialog. The selection
            // is cleared and the grid repainted instead.
            dataGridView1.ClearSelection();
            dataGridView1.Update();
        }

        // Handling single mouse click on any cell in datagridview.
        // Can handle more actions based on column index.
        // Currently used for click on "Goto" column to set view to an event start.
        private void dataGridViewDataMouseClick(object sender, DataGridViewCellEventArgs e)
        {
            // Column 0 is the Goto button column; clicks in other columns do nothing here.
            core = global::core.Core.getCore();
            if (e.ColumnIndex == 0)
            {
                DataGridView dgv = (DataGridView)sender;
                // Uses the binding source's current item rather than the clicked row index.
                core.EventRecord er = (core.EventRecord)bs.Current;

                // A row that is still new has no recorded event to jump to, nor has an empty list.
                if (er == null || er.isNew)
                    return;

                try
                {
                    global::core.View doctModule = core.getView(doctor_ui.Properties.Settings.Default.viewName);
                    DoctorView doct = ((DoctorModule)doctModule).view;

                    // The offset changes only when the current cell is the Goto column and no
                    // whole rows are selected. The filter and redraw below run either way.
                    int index = dgv.CurrentCell.RowIndex;
                    if (dgv.CurrentCell.ColumnIndex == 0 && dgv.SelectedRows.Count == 0)
                    {
                        core.EEGEvent eegEvent;
                        try
                        {
                            // Find returns null when no event has the record's ID; IndexOf of null
                            // returns -1, and neither throws.
                            eegEvent = core.EegEvents.Find(ev => ev.ID == er.eventID);
                            int rowIndex = core.EegEvents.IndexOf(eegEvent);
                        }
                        catch (Exception)  // Deleted row from DGV -> fired mouse event...
                        {
                            return;
                        }
                        
                        // Starts the view GRAPH_LABEL_POSITION screen widths before the event,
                        // then clamps it into the file. Example: position 12, label position 0.2
                        // and timeScale 10 give 12 - 2 = 10. With a file length of 15, 10 + 10 >
                        // 15, so the offset becomes 15 - 10 = 5. A position of 1 gives -1, which
                        // is raised to 0.
                        core.time_offset = er.ev.Position - (global::core.Settings.GRAPH_LABEL_POSITION * core.timeScale);
                        if (core.time_offset < 0)
                            core.time_offset = 0;
                        if (core.time_offset+core.timeScale > core.currentFile.getLength())
                            core.time_offset = core.currentFile.getLength() - core.timeScale;       
                    }

                    // Reapplies the DoctorView's filter before the views redraw at the new offset.
                    doct.applyFilter();
                    core.updateViews(false);
                }
                catch (Exception)
                {
                    // Any failure in the jump only writes this console line; the view is left as
                    // it was.
                    Console.WriteLine("MouseClick: Neplatny event");
                }
            }
        }

        private void dataGridView1_RowEnter(object sender, DataGridViewCellEventArgs e)
        {
        }

        /// <summary>
        /// Refreshes the views whenever the binding source starts a new item. The item itself is
        /// left for the list to create.
        /// </summary>
        private void BindingSource_AddingNew(object sender, AddingNewEventArgs e)
        {
            core.updateViews(false);
        }

        private void BindingSource_ListChanged(object sender, ListChangedEventArgs e)
        {
        }

        // Clear the previously set Highlight and set it on newly selected rows
        // Update View - for highlight
        private void dataGridView1_SelectionChanged(object sender, EventArgs e)
        {
            // Runs on every selection change. Old highlights are dropped first so only the rows
            // selected now stay highlighted. highlightIndex stores the events, not grid rows.
            core = global::core.Core.getCore();
            // The view lookup is outside the try, so a failure here stops the handler before any
            // highlight changes.
            global::core.View doctModule = core.getView(doctor_ui.Properties.Settings.Default.viewName);
            DoctorView doct = ((DoctorModule)doctModule).view;

            try
            {
                DataGridView dataGrid = (DataGridView)sender;

                // Clear old highlights
                if (highlightIndex.Count > 0)
                {
                    foreach (core.EEGEvent ev in highlightIndex)
                    {
                        ev.Highlighted = false;
                    }
                    highlightIndex.Clear();
                }

                // Get and highlight all visible selected events (mustn't be deleted from datagrid)
                DataGridViewSelectedRowCollection rows = dataGrid.SelectedRows;

                // Only whole-row selections count; cells selected on their own highlight nothing.
                foreach (DataGridViewRow r in rows)
                {
                    // Any exception in this loop ends it early, but the redraw after the try still
                    // runs.
                    core.EventRecord er = (core.EventRecord)r.DataBoundItem;

                    core.EEGEvent eegEvent = core.EegEvents.Find(ev => ev.ID == er.eventID);
                    // A row whose event is no longer in the list is not highlighted.
                    if (eegEvent == null)
                        continue;
                    int rowIndex = core.EegEvents.IndexOf(eegEvent);
                    

                    // Stored so the next selection change or the form's closing can clear this
                    // flag.
                    highlightIndex.Add(eegEvent);
                    eegEvent.Highlighted = true;
                }
            }
            catch (Exception)
            {
            }

            // Both the DoctorView and all core views are redrawn so the highlight change shows.
            doct.update();
            core.updateViews(false);
        }

        // Commits changes in a cell and propagates them to the event
        private void dataGridView1_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            try
            {
                DataGridView dgv = (DataGridView)sender;
                // CommitEdit writes the edited value into the bound EventRecord. The refreshes
                // that follow re-read columns 1, 2, 3, 6, 7 and 9 (type ID, Name, typLabel, End,
                // Note, ChannelsNames) of the current row; Start, Duration and ChannelsIds are not
                // re-read.
                dataGridView1.CommitEdit(DataGridViewDataErrorContexts.Commit);

                // After committing edit we gotta update all cells as the interface is binding
                // and we changed GridView (Row) data source
                dataGridView1.UpdateCellValue(1, dgv.CurrentCell.RowIndex);
                dataGridView1.UpdateCellValue(2, dgv.CurrentCell.RowIndex);
                dataGridView1.UpdateCellValue(3, dgv.CurrentCell.RowIndex);
                dataGridView1.UpdateCellValue(6, dgv.CurrentCell.RowIndex);
                dataGridView1.UpdateCellValue(7, dgv.CurrentCell.RowIndex);
                dataGridView1.UpdateCellValue(9, dgv.CurrentCell.RowIndex);

                // The record is matched to its core event by eventID. With no match the handler
                // returns before marking the record or redrawing.
                core.EventRecord er = (core.EventRecord)bs.Current;

                // Update changes back
                core = global::core.Core.getCore();
                core.EEGEvent eegEvent = core.EegEvents.Find(ev => ev.ID == er.eventID);
                if (eegEvent == null)
                    return;
                int index = core.EegEvents.IndexOf(eegEvent);


                // Only an edit in column 8, ChannelsIds, needs work here; other columns need
                // nothing beyond the commit above.
                switch (dgv.CurrentCell.ColumnIndex)
                {
                    case 8:
                        // Remove all signals...
                        if (dgv.CurrentCell.Value != null)
                        {
                            // channelsID holds a channel range, with 1-based numbers into the
                            // active montage. A first value of 0 means the event gets no channels.
                            if (er.channelsID[0] == 0)
                            {
                                // "all" is an event without channels.
                                core.EegEvents[index].clearSignals();
                            }
                            else
                            {
                                // Held so the catch below can add the event's former channels back
                                // if the new range fails.
                                core.Signal[] signals = core.EegEvents[index].Signals;
                                try
                                {
                                    foreach (core.Signal s in signals)
                                    {
                                        if (core.EegEvents[index].containsSignal(s))
                                            core.EegEvents[index].removeSignal(s);
                                    }

                                    // A second value of 0 means a single channel. Example: {3, 0}
                                    // adds montage signal index 2. {2, 5} adds indexes 1 through
                                    // 4, that is channels 2, 3, 4 and 5 inclusive.
                                    if (er.channelsID[1] == 0)
                                    {
                                        // A channel number beyond the montage makes this indexing
                                        // throw, which leads to the catch below.
                                        core.Signal s = core.activeMontage.getSignals()[er.channelsID[0] - 1];
                                        if (!core.EegEvents[index].containsSignal(s))
                                            core.EegEvents[index].addSignal(s);
                                    }
                                    else
                                    {
                                        for (int i = er.channelsID[0]; i <= er.channelsID[1]; i++)
                                        {
                                            core.Signal s = core.activeMontage.getSignals()[i - 1];
                                            if (!core.EegEvents[index].containsSignal(s))
                                                core.EegEvents[index].addSignal(s);
                                        }
                                    }
                                }
                                catch (Exception) 
                                {
                                    // a channel outside the montage: the event keeps its channels
                                    core.EegEvents[index].clearSignals();
                                    // Restores the event's channels; the return skips the record
                                    // update and the redraw.
                                    foreach (core.Signal s in signals)
                                        core.EegEvents[index].addSignal(s);
                                    return;
                                }
                            }
                        }
                        break;

                    default: break;
                }

                // Once an edit is committed the record is no longer new, so the Goto column will
                // then jump to it.
                if (er.isNew)
                {
                    er.isNew = false;
                }
                dataGridView1.Update();

                // Redraws the DoctorView and all core views so the edited event shows.
                global::core.View doctModule = core.getView(doctor_ui.Properties.Settings.Default.viewName);
                DoctorView doct = ((DoctorModule)doctModule).view;
                doct.update();
                core.updateViews(false);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Runs on every header click and sorts the grid by that column, remembering the choice for
        /// InitializeList.
        /// </summary>
        private void datagridView1_Sort(object sender, DataGridViewCellMouseEventArgs e)
        {
            // Get sorted column
            DataGridViewColumn newColumn = dataGridView1.Columns[e.ColumnIndex];
            // This local hides the field of the same name; both refer to the grid's binding
            // source.
            BindingSource bs = (BindingSource)dataGridView1.DataSource;
            // The sort state is read from the bound list, which must implement IBindingList for
            // this cast.
            IBindingList dataSourceSortProperties = (IBindingList)bs.DataSource;

            // Returns before any state changes for columns that cannot be sorted.
            if (newColumn.SortMode == DataGridViewColumnSortMode.NotSortable)
                return;

            if (sortedColumn != null)
            {
                // When the clicked column is already the list's sort property, the direction the
                // list reports is kept. Otherwise the sort restarts ascending and the old column's
                // glyph is cleared.
                if (dataSourceSortProperties.SortProperty.Name == newColumn.DataPropertyName)
                {
                    sortdirection = dataSourceSortProperties.SortDirection == System.ComponentModel.ListSortDirection.Ascending ?
                                System.ComponentModel.ListSortDirection.Ascending : System.ComponentModel.ListSortDirection.Descending;
                }
                else
                {
                    sortdirection = System.ComponentModel.ListSortDirection.Ascending;
                    sortedColumn.HeaderCell.SortGlyphDirection = SortOrder.None;
                }
            }
            else
                sortdirection = System.ComponentModel.ListSortDirection.Ascending;

            // If sorting data that are currently loaded -> reference to datagrid row in SelectionChanged event handler wont work
            dataGridView1.ClearSelection();

            // Saved so InitializeList can re-apply this sort after the list is rebuilt.
            sortedColumn = newColumn;

            // Sort
            dataGridView1.Sort(newColumn, sortdirection);
            newColumn.HeaderCell.SortGlyphDirection = sortdirection == System.ComponentModel.ListSortDirection.Ascending ? SortOrder.Ascending : SortOrder.Descending;
        }

        /// <summary>
        /// Enter moves one cell right in the same row and wraps from the last column to column 0.
        /// Example: with 10 columns, Enter at column 9 goes to column 0 of that row.
        /// </summary>
        private void dataGridView1_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                // Suppressing the key press stops the grid's own handling of Enter.
                e.SuppressKeyPress = true;
                int currentCol = dataGridView1.CurrentCell.ColumnIndex;
                int currentRow = dataGridView1.CurrentCell.RowIndex;

                if (currentCol == dataGridView1.Columns.Count - 1)
                    dataGridView1.CurrentCell = dataGridView1[0, currentRow];
                else
                    dataGridView1.CurrentCell = dataGridView1[currentCol + 1, currentRow];
            }
            else
            {
                // Other keys are passed to the form's own OnKeyDown.
                base.OnKeyDown(e);
            }
        }
    }
}
