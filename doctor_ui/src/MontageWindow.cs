/*
 * Edits montages, where each montage is a list of traces whose formulas combine recorded signals
 * written as {s:label} and macros written as {m:name}, plus the montage's own list of macros. On
 * Load the window finds the checked entry in the view's montage menu, and populateTables fills the
 * montage combo box from Settings.montage_list, lists the open file's signals and binds the
 * working montage's trace list to the grid through a BindingSource. Choosing a combo entry first
 * writes the montage being edited back to Settings.montage_list at the earlier index, then edits a
 * copy made by generateBackupMontage. Selecting a grid row loads its formula into the text box,
 * and leaving the box stores the text through setFormula. Double-clicks in the signal and macro
 * lists append tokens to the formula. Every close path refreshes the view's montage menu and
 * clears the view's reference to this window.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using core;
using System.Threading;

namespace doctor_ui
{
    /// <summary>
    /// Class contains controls for creating Montages and Macros(macros are created from formulas that match GDF signal id)
    /// </summary>
    public class MontageWindow : Form
    {        
        /// <summary>
        /// This class only ever sets this flag to true: when the user adds a row, when setFormula
        /// creates a new trace, or when the validated formula text differs from the text captured
        /// on Enter.
        /// </summary>
        public bool formulaChanged = false;
        /// <summary>
        /// Index in Settings.montage_list that the working montage was copied from, and where it is
        /// written back when the selection changes; -1 means there is nothing to write back.
        /// </summary>
        private int selectedIndex = -1;
        private Thread t;
        private Core core = Core.getCore();
        /// <summary>
        /// The working copy being edited. Its trace_list is what bs, and through bs the grid, show.
        /// </summary>
        public Montage montage;
        private Montage old_montage;
        /// <summary>
        /// Label of the checked montage menu item, found in MontageWindow_Load, which
        /// populateTables uses to preselect that montage.
        /// </summary>
        public string montageLabel = null;
        /// <summary>
        /// Formula text captured when the box gains focus, which FormulaTextBox_Validated compares
        /// with the text the box holds afterwards.
        /// </summary>
        private string formulaTextboxText;
        /// <summary>
        /// Links montage.trace_list to the grid. Its Current item is the trace the formula box
        /// reads and writes, and populateTables creates a new one on each call.
        /// </summary>
        private BindingSource bs;

        private SplitContainer splitContainer1;
        private SplitContainer splitContainer2;
        private GroupBox TraceListGroupBox;
        private NewRowDataGridView TraceListTable;
        private ListView GDFSignalListView;
        private TextBox FormulaTextBox;
        private Label FormulaLabel;
        private GroupBox groupBox3;
        private GroupBox groupBox2;
        private Button EditMacroButton;
        private Label label1;
        private Button NewMacroButton;
        private System.Windows.Forms.ColorDialog colorDialog1;
        private System.Windows.Forms.DataGridViewTextBoxColumn IdColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn LabelColumn;
        private System.Windows.Forms.DataGridViewImageColumn ColorColumn;
        private GroupBox GDFSignalGroupBox;
        private System.Windows.Forms.DataGridViewTextBoxColumn TraceIdColumn;
        private System.Windows.Forms.ListView MacroListView;
        private Label label2;
        private ToolTip FormulaTextBoxTooltip;
        private GroupBox MontageId;
        private Button deleteMontageButton;
        private Button saveMontageAsButton;
        private ComboBox montageLabelComboBox;
        private Button CloseMontageWindowButton;
        private Button SaveButton;
        private Label NameLabel;
        private IContainer components = null;

        public MontageWindow()
        {
            InitializeComponent();
        }

        //----------------------------------------------- Event Handlers ---------------------------------------------------//

        /// <summary>
        /// When loaded - fill the tables of montages, signals and macros
        /// </summary>
        private void MontageWindow_Load(object sender, EventArgs e)
        {
            // The loop stops at the first checked menu entry, and the type check skips entries
            // such as separators that are not ToolStripMenuItem.
            DoctorView v = ((DoctorModule)core.getView(Properties.Settings.Default.viewName)).view;
            foreach (Object item in v.MontageStripMenuItem.DropDownItems)
            {
                if (item is ToolStripMenuItem)
                {
                    ToolStripMenuItem t = (ToolStripMenuItem)item;
                    if (t.Checked)
                    {
                        montageLabel = t.Text;
                        break;
                    }
                }
            }
            // populateTables has to run first, because it sets the working montage whose
            // macro_list fillMacroList reads.
            populateTables();
            fillMacroList();
            // The default montage cannot be deleted, so its Delete button starts disabled.
            // montageLabelComboBox_SelectedIndexChanged keeps this rule when the selection
            // changes.
            if(this.montageLabelComboBox.Text.Equals(CONSTANT.DefaultInitialMontageLabel))
            {
                this.deleteMontageButton.Enabled = false;
            }
        }

        /// <summary>
        /// check each time text changes if the formula is ok, prepare montage in case user want to quit widow without 
        /// pressing a "save"
        /// </summary>
        private void FormulaTextBox_TextChanged(object sender, EventArgs e)
        {
            // Only the label's color changes here. The trace keeps its stored formula until the
            // box loses focus and FormulaTextBox_Leave calls setFormula.
            MontageFormula mf = new MontageFormula();
            mf.montage = montage;
            mf.formula = FormulaTextBox.Text;
            // test if the testing is ok for every text changes and change the lable near the textbox
            if (mf.testFormula(true)) FormulaLabel.ForeColor = System.Drawing.Color.DarkGreen;
            else FormulaLabel.ForeColor = System.Drawing.Color.Orange;
        }

        /// <summary>
        /// on enter - just copy the text of the formula, so that we can compare it on leave
        /// Note: don't change to TrimStart() or TrimEnd() because the changes in the front of formula could be
        /// changes of the essential order - two spaces are used to devide "-" sign!
        /// </summary>
        private void FormulaTextBox_Enter(object sender, EventArgs e)
        {
            // FormulaTextBox_Validated compares this untrimmed copy with the current text after
            // trimming.
            this.formulaTextboxText = this.FormulaTextBox.Text;
        }

        /// <summary>
        /// Display a form for creating new macro
        /// </summary>
        private void NewMacroButton_Click(object sender, EventArgs e)
        {
            // The form is given the working montage's macro names and every signal label in the
            // list view. It is shown without blocking, and addMacro is the public method that adds
            // a macro to the montage and refreshes the list.
            MacrosDefinitionForm mdf = new MacrosDefinitionForm(this);
            foreach (MacroFormula m in this.montage.macro_list)
            {
                mdf.macroList.Add(m.Name);
            }
            foreach (ListViewItem li in this.GDFSignalListView.Items)
            {
                mdf.traceList.Add(li.Text);
            }
            mdf.Show();
        }

        /// <summary>
        /// Display a form for edititng macro
        /// </summary>
        private void EditMacroButton_Click(object sender, EventArgs e)
        {
            MacrosDefinitionForm mdf = new MacrosDefinitionForm(this);
            foreach (MacroFormula m in montage.macro_list)
            {
                mdf.macroList.Add(m.Name);
                // SelectedItems[0] always exists here, because the Edit button is enabled only
                // while a macro is selected and the list allows one selection. The form receives
                // the MacroFormula object held in macro_list itself, so edits made in it change
                // the montage directly.
                if (m.Name.Equals(MacroListView.SelectedItems[0].Text))
                {
                    mdf.macroFormula = m;
                }
            }
            foreach (ListViewItem li in this.GDFSignalListView.Items)
            {
                mdf.traceList.Add(li.Text);
            }
            mdf.Show();
        }

        /// <summary>
        /// on leave - store the text of the textbox as the formula of the selected trace
        /// </summary>
        private void FormulaTextBox_Leave(object sender, EventArgs e)
        {
            // Leave runs before Validated, so the formula is stored before
            // FormulaTextBox_Validated updates the change flag.
            setFormula(FormulaTextBox.Text);
        }

        /// <summary>
        /// Contains computation of new formula that selected trace have. If we're changing it is not
        /// generating a new list item, but changing the actual montage signal in BindingSource.
        /// </summary>
        private void setFormula(String s)
        {
            // If the current trace can be updated, its formula is replaced in place. Any exception
            // from the cast or from setFormula, for example a null Current on an empty list, sends
            // control to the catch, which appends a new trace instead.
            MontageSignal trace;
            try
            {
                trace = (MontageSignal)bs.Current;
                trace.setFormula(s);
            }
            catch (Exception)
            {
                // The new trace gets trace number 1, label "1" and the next free signal id from
                // core. The grid is then rebound so the added row shows up.
                trace = new MontageSignal(1, this.core.getFreeSignalID(), s, "1");
                TraceListTable.Invalidate();
                bs.Add(trace);
                bs.DataSource = montage.trace_list;
                TraceListTable.DataSource = bs;
                formulaChanged = true;
            }
        }

        /// <summary>
        /// On return - focus gets changed to the TraceListTable
        /// </summary>
        private void FormulaTextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Character 13 is the Enter key. Moving focus to the grid raises Leave on the box,
            // which stores the formula.
            if (e.KeyChar == (char)13)
                TraceListTable.Focus();
        }

        /// <summary>
        /// On return in the textbox - changes the current montage label to the text in the textbox
        /// </summary>
        private void MontageNameTextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == (char)13)
            {
                // Only the montage object's label changes here. The combo box entries and
                // Settings.montage_list keep the old text until SaveButton_Click runs.
                montage.Label = montageLabelComboBox.Text;
            }
        }

        /// <summary>
        /// When the focus gets out of the textbox - changes the current montage label to the text in the textbox 
        /// </summary>
        private void MontageNameTextBox_Leave(object sender, EventArgs e)
        {
            montage.Label = montageLabelComboBox.Text;
        }

        /// <summary>
        /// When user adds new row in the table - recounts the trace indexes
        /// and sets the changed flag on true
        /// </summary>
        private void TraceListTable_UserAddedRow(object sender, DataGridViewRowEventArgs e)
        {
            // Mono's grid raises this while the window is built, before Load sets the montage.
            if (montage == null) return;
            // Rows.Count also counts the grid's empty new-row line at the bottom, so subtracting
            // one leaves the number of rows that hold traces.
            montage.recountTraceIndexes(TraceListTable.Rows.Count - 1);
            this.formulaChanged = true;
        }

        /// <summary>
        /// When the user closes this form (clicked the X), the view's montage menu is refreshed and
        /// its reference to this window is set to null, so the form's instance can be disposed.
        /// </summary>
        private void MontageWindow_FormClosing(object sender, FormClosingEventArgs e)
        {
            Core core = Core.getCore();
            DoctorView v = ((DoctorModule)core.getView(Properties.Settings.Default.viewName)).view;
            // This runs on every close path, including CloseMontageWindowButton_Click, so the menu
            // is rebuilt from the montages as they stand after editing.
            v.addMontagesToMenu();
            selectedIndex = -1;
            v.montageWindow = null;
        }

        /// <summary>
        /// This saves the montage after the user clicks the 'Save' button
        /// </summary>
        private void SaveButton_Click(object sender, EventArgs e)
        {
            // A name made only of whitespace is rejected, and nothing is tested or stored.
            if(montageLabelComboBox.Text.Trim() == String.Empty)
            {
                MessageBox.Show("Name of the montage cannot be empty string!");
            }
            else
            {
                // For the default montage only the combo text is reset. The montage is neither
                // tested nor written back to Settings.montage_list.
                if(montage.Label.Equals(CONSTANT.DefaultInitialMontageLabel))
                {
                    this.montageLabelComboBox.Text = CONSTANT.DefaultInitialMontageLabel;
                }
                else
                {
                    // The combo items and Settings.montage_list are kept in the same order, by
                    // populateTables and deleteMontageButton_Click, so this index addresses both.
                    // If the current label is not among the items, oldIndex is -1 and nothing is
                    // stored.
                    int oldIndex = montageLabelComboBox.Items.IndexOf(montage.Label);
                    // this can take some time when there's a number of irrelevant signals in the formula
                    System.Windows.Forms.Cursor oldCursor = this.Cursor;
                    this.Cursor = Cursors.WaitCursor;
                    string message;
                    // Only a montage that passes performTest is renamed to the combo text, stored
                    // in Settings.montage_list at the same index and marked active. Otherwise the
                    // messages from the test are shown and nothing is stored.
                    if (montage.performTest(out message))
                    {
                        if (oldIndex >= 0)
                        {
                            montage.Label = montageLabelComboBox.Text;
                            montageLabelComboBox.Items[oldIndex] = montageLabelComboBox.Text;
                            Settings.montage_list[oldIndex] = montage;
                            Settings.montage_list[oldIndex].active = true;
                        }
                    }
                    else
                    {
                        MessageBox.Show("Ukládání zrušeno kvůli následujícím chybám:\n" + message);
                    }
                    this.Cursor = oldCursor;
                }

                // This runs after either branch above, including when the test failed, so
                // unlabeled traces always get their trace number as a label.
                foreach (MontageSignal ms in this.montage.trace_list)
                {
                    // traces without a label get their trace id as label
                    if(ms.label == null)
                        ms.label = ms.traceID.ToString();
                }
            }
        }

        /// <summary>
        /// Copies a single GDF signal to the formula box
        /// </summary>
        private void GDFSignalListView_DoubleClick(object sender, EventArgs e)
        {
            // Each selected signal is appended as {s:label}, separated by a space when the box is
            // not empty. For example, "( {s:1} +" plus the selected item "2" gives "( {s:1} +
            // {s:2}".
            string formula = FormulaTextBox.Text;
            foreach (ListViewItem li in GDFSignalListView.SelectedItems)
            {
                if (formula != "") formula += " ";
                formula += "{s:" + li.Text + "}";
            }
            FormulaTextBox.Text = formula;
            // The selection is cleared so the next double-click inserts only the newly chosen
            // items. Focus and the caret then go to the end of the formula so typing continues
            // there.
            GDFSignalListView.SelectedItems.Clear();
            FormulaTextBox.Focus();
            FormulaTextBox.Select(FormulaTextBox.Text.Length, 0);
        }

        /// <summary>
        /// Close the montage editing window
        /// </summary>
        private void CloseMontageWindowButton_Click(object sender, EventArgs e)
        {
            // Close raises FormClosing first, which rebuilds the montage menu. The views are
            // updated only after that.
            Close();
            core.updateViews(true);
        }

        /// <summary>
        /// On double click on one of the macros - insert macro label decorated with "{m:...}"into the formula 
        /// </summary>
        private void MacroListView_DoubleClick(object sender, EventArgs e)
        {
            // This works like GDFSignalListView_DoubleClick, but uses macro tokens of the form
            // {m:name}.
            string formula = FormulaTextBox.Text;
            foreach (ListViewItem li in MacroListView.SelectedItems)
            {
                if (formula != "") formula += " ";
                formula += "{m:" + li.Text + "}";
            }
            FormulaTextBox.Text = formula;
            MacroListView.SelectedItems.Clear();
            FormulaTextBox.Focus();
            FormulaTextBox.Select(FormulaTextBox.Text.Length, 0);
        }

        /// <summary>
        /// reindexing the trace indexes
        /// </summary>
        private void TraceListTable_UserDeletedRow(object sender, DataGridViewRowEventArgs e)
        {
            // Reindexing is skipped when no montage is loaded or more than one row is still
            // selected. Otherwise the indexes are recounted with an argument of 0 and the grid is
            // repainted.
            if (montage == null || TraceListTable.SelectedRows.Count > 1)
            {

            }
            else
            {
                montage.recountTraceIndexes(0);
                TraceListTable.Update();
            }
        }

        /// <summary>
        /// Enable/disable edit button when the macro list selection changes/empties
        /// </summary>
        private void MacroListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            // This keeps EditMacroButton_Click from being reached with an empty selection.
            if (this.MacroListView.SelectedItems.Count > 0)
            {
                this.EditMacroButton.Enabled = true;
            }
            else
                this.EditMacroButton.Enabled = false;
        }

        /// <summary>
        /// On delete key pressed - removes the selected macros from the list and from the montage
        /// </summary>
        private void MacroListView_KeyDown(object sender, KeyEventArgs e)
        {
            // Each selected item is removed from the list view and from macro_list, taking the
            // first macro with the same name.
            if (e.KeyCode.Equals(Keys.Delete))
            {
                foreach (ListViewItem item in MacroListView.SelectedItems)
                {
                    MacroListView.Items.Remove(item);
                    foreach (MacroFormula mf in montage.macro_list)
                    {
                        if(item.Text.Equals(mf.Name))
                        {
                            // The break is needed because removing from macro_list while the inner
                            // foreach is still enumerating it would throw on the next step.
                            montage.macro_list.Remove(mf);
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs after Leave has stored the formula, and only updates the change flag. A null copy
        /// means the box never received focus.
        /// </summary>
        private void FormulaTextBox_Validated(object sender, EventArgs e)
        {
            if (this.formulaTextboxText != null && !this.formulaTextboxText.Equals(this.FormulaTextBox.Text.Trim()))
            {
                this.formulaChanged = true;
            }
        }

        /// <summary>
        /// A right-click on a cell of the third column, the color column in the order the columns
        /// are added, selects that row and opens the same color dialog as a double-click.
        /// </summary>
        private void TraceListTable_MouseDown(object sender, MouseEventArgs e)
        {
            if(e.Button == MouseButtons.Right)
            {
                DataGridView.HitTestInfo hitTest = this.TraceListTable.HitTest(e.X, e.Y);
                // Clicks outside that column, including on row and column headers, are ignored.
                if (hitTest.ColumnIndex != 2)
                    return;

                if(hitTest.Type == DataGridViewHitTestType.Cell)
                {
                    DataGridView dataGridview = (DataGridView)sender;
                    dataGridview.Rows[hitTest.RowIndex].Selected = true;
                    DataGridViewCellEventArgs args = new DataGridViewCellEventArgs(hitTest.ColumnIndex, hitTest.RowIndex);
                    this.TraceListTable_CellDoubleClick(sender, args);
                }

            }
                
        }

        /// <summary>
        /// The window keeps editing a copy. Before another montage is loaded, the copy being edited
        /// is written back at the earlier index, without running performTest, so its edits stay in
        /// Settings.montage_list.
        /// </summary>
        private void montageLabelComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Mono raises this while an entry is removed, with no montage at the index.
            if (montageLabelComboBox.SelectedIndex < 0 || montageLabelComboBox.SelectedIndex >= Settings.montage_list.Count) return;
            if(selectedIndex != -1)
                Settings.montage_list[selectedIndex] = montage;

            this.selectedIndex = montageLabelComboBox.SelectedIndex;
            // The copy is bound through bs, so the grid and the formula box follow the newly
            // selected montage.
            montage = this.generateBackupMontage(Settings.montage_list[montageLabelComboBox.SelectedIndex]);
            bs.DataSource = montage.trace_list;
            
            if(montage.Label.Equals(CONSTANT.DefaultInitialMontageLabel))
            {
                this.deleteMontageButton.Enabled = false;
            }
            else
            {
                this.deleteMontageButton.Enabled = true;
            }
        }

        /// <summary>
        /// A new montage name is asked for only when the current montage passes performTest. The
        /// name form opens modally and receives this window.
        /// </summary>
        private void saveMontageAsButton_Click(object sender, EventArgs e)
        {
            string message;
            System.Windows.Forms.Cursor oldCursor = this.Cursor;
            this.Cursor = Cursors.WaitCursor;
            if (montage.performTest(out message))
            {
                NewMontageWindow f = new NewMontageWindow(this);
                f.ShowDialog();
            }
            else
            {
                MessageBox.Show("Ukládání zrušeno kvůli následujícím chybám:\n" + message);
            }
            this.Cursor = oldCursor;
        }

        /// <summary>
        /// If the typed text matches no entry, the index is -1. Setting the text back to the
        /// montage's label selects its entry again, so an index is found.
        /// </summary>
        private void deleteMontageButton_Click(object sender, EventArgs e)
        {
            int index = this.montageLabelComboBox.SelectedIndex;
            
            if (index == -1)
            {
                this.montageLabelComboBox.Text = this.montage.Label;
                index = this.montageLabelComboBox.SelectedIndex;
            }
            Montage remMontage = Settings.montage_list[index];
            remMontage.deleteEvents(0);
            Settings.removeMontage(remMontage);
            // selectedIndex is cleared before the selection changes, so
            // montageLabelComboBox_SelectedIndexChanged does not write the deleted montage back
            // into the list.
            this.selectedIndex = -1;
            this.montageLabelComboBox.Items.RemoveAt(this.montageLabelComboBox.SelectedIndex);
            // The entry that moved into the deleted slot is selected next, or the first entry if
            // the deleted one was last. For example, with three montages, deleting index 1 selects
            // the former index 2, while deleting index 2 selects index 0.
            if (index <= Settings.montage_list.Count - 1)
            {
                this.montageLabelComboBox.SelectedItem = this.montageLabelComboBox.Items[index];
            }
            else
            {
                this.montageLabelComboBox.SelectedItem = this.montageLabelComboBox.Items[0];
            }
        }

        //---------------------------------------------- Other methods ---------------------------------------------------//
        public void updateSelection()
        {
            // Selecting the last entry raises SelectedIndexChanged, which loads that montage into
            // the editor.
            this.montageLabelComboBox.SelectedIndex = this.montageLabelComboBox.Items.Count-1;
        }

        /// <summary>
        /// Component destructor
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Releases the designer's component container, which holds the formula tooltip, before
            // the base form cleans up.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Fills the combobox with montage list, selects the current montage and lists the signals of the file
        /// </summary>
        public void populateTables()
        {
            // The combo box is filled in the same order as Settings.montage_list, an order that
            // SaveButton_Click, deleteMontageButton_Click and
            // montageLabelComboBox_SelectedIndexChanged rely on when they use one index for both.
            bs = new BindingSource();

            montageLabelComboBox.Items.Clear();
            foreach (Montage item in Settings.montage_list)
            {
                this.montageLabelComboBox.Items.Add(item.Label);
                if (this.montageLabel == item.Label)
                {
                    this.montageLabelComboBox.SelectedText = item.Label;
                }
            }

            GDFSignalListView.Items.Clear();
            Signal signal;

            // If loading the montage or listing the file's signals throws, the catch block
            // rebuilds the montage as one trace per recorded signal, or empty with no file open.
            try
            {
                // In WinForms, setting Text to an entry's exact text selects that entry. This
                // raises SelectedIndexChanged, which loads a copy of the montage into the editor.
                montageLabelComboBox.Text = montageLabel;
                foreach (Signal item in this.core.currentFile.getSignals())
                {
                    signal = item;
                    GDFSignalListView.Items.Add(signal.label);
                }
            }
            catch (Exception)
            {
                // With signals labeled A, B and C, this builds traces 1, 2 and 3 with formulas
                // {s:A}, {s:B} and {s:C} and ids counting up from the first free id. With no file
                // open, the montage stays empty.
                int index = 1;
                int id = this.core.getFreeSignalID();

                // generate a one-to-one montage from regular signals
                montage = new Montage();
                System.Console.WriteLine("Chyba pri nacitani montaze, generovani puvodnich signalu.");
                if (this.core.currentFile != null)
                foreach (Signal item in this.core.currentFile.getSignals())
                {
                    signal = item;
                    MontageSignal ms = new MontageSignal(index++, id++, "{s:" + signal.label + "}", signal.label);
                    montage.trace_list.Add(ms);
                    GDFSignalListView.Items.Add(ms.Label);
                }
                
            }
            // This runs after either path, so the grid shows the copy chosen from the combo box or
            // the montage the catch block built.
            bs.DataSource = montage.trace_list;
            TraceListTable.DataSource = bs;
        }

        /// <summary>
        /// Fills the listview with the macros used by this montage
        /// </summary>
        public void fillMacroList()
        {
            // The list is rebuilt from scratch each time, so it always matches the working
            // montage's macro_list.
            MacroListView.Items.Clear(); 
            foreach (MacroFormula m in montage.macro_list)
            {
                MacroListView.Items.Add(m.Name);
            }
        }

        /// <summary>
        /// When the user double clicks a signal in the montage signal list:
        ///     - If the user double clicked the color column, then a color dialog opens.
        ///         - If there were multiple selected rows while double clicking, the color
        ///           is applied to each one. (helpful for setting colors in large montages)
        ///         - If only a single row is selected, the color is applied only to that
        ///           row.
        /// </summary>
        private void TraceListTable_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // This is also reached from TraceListTable_MouseDown on a right-click. It does nothing
            // for row-header clicks, which have column index -1, or when there is no current
            // trace.
            DataGridView dataGridView = (DataGridView)sender;
            MontageSignal ms = bs.Current as MontageSignal;
            if (e.ColumnIndex < 0 || ms == null) return;

            //user clicked the color column:
            if (dataGridView.Columns[e.ColumnIndex].Name.Equals("ColorColumn"))
            {
                colorDialog1 = new System.Windows.Forms.ColorDialog();
                colorDialog1.FullOpen = true;
                colorDialog1.AnyColor = true;
                colorDialog1.SolidColorOnly = true;
                // The dialog starts with the current trace's color, even when the new color will
                // go to several selected rows.
                colorDialog1.Color = ms.color;
                // if user clicked ok
                if (colorDialog1.ShowDialog() == DialogResult.OK)
                {
                    // if user has selected one or more rows, set selected rows' colors
                    if (dataGridView.SelectedRows.Count > 0)
                    {
                        foreach (DataGridViewRow row in dataGridView.SelectedRows)
                        {
                            // if any row in selection is a newly added and not yet fully 
                            // entered row, its bound item is null, so don't try to change 
                            // it's color
                            if (row.DataBoundItem != null)
                            {
                                ms = (MontageSignal)row.DataBoundItem;
                                ms.setColor(colorDialog1.Color);
                            }
                        }
                    }
                    // otherwise, user has selected a single row by clicking a cell, 
                    // so set the clicked cells' row color
                    else
                    {
                        if (dataGridView.CurrentRow.DataBoundItem != null)
                        {
                            ms = (MontageSignal)dataGridView.CurrentRow.DataBoundItem;
                            ms.setColor(colorDialog1.Color);
                        }
                    }

                    // select nothing when finished
                    dataGridView.ClearSelection();
                }
            }
        }
        
        /// <summary>
        /// Get a formula from the selected trace
        /// </summary>
        private void TraceListTable_SelectionChanged(object sender, EventArgs e)
        {
            // The formula box shows the current trace's formula, which also recolors its label
            // through TextChanged. With no current trace, the error is written to the console and
            // the box keeps its text.
            DataGridView dataGridView = (DataGridView)sender;
            try
            {
                MontageSignal trace = (MontageSignal)bs.Current;
                FormulaTextBox.Text = trace.getFormula();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Add a macro to a montage and refreshes the macro list.
        /// </summary>
        public void addMacro(MacroFormula mf, bool editing)
        {
            // When editing, the MacroFormula passed in is the object already in macro_list, as
            // handed over in EditMacroButton_Click, so only the list needs refreshing.
            if(!editing)
                this.montage.addMacro(mf);

            fillMacroList();
        }

        /// <summary>
        /// Copies one montage object into a backup
        /// </summary>
        public Montage generateBackupMontage(Montage montage)
        {
            // Builds a new Montage with new trace and macro objects, so edits in the window change
            // only the copy until it is written back. The signal references, needCompute and color
            // are taken over from the original, and the copy keeps its label and id.
            if (montage == null)
                return null;
            Montage m = new Montage(montage.Label, montage.id);
            MontageSignal mSignal;
            foreach (MontageSignal item in montage.trace_list)
            {
                mSignal = new MontageSignal(item.traceID, item.id, item.formula, item.label);
                if (item.signal != null)
                    mSignal.signal = item.signal;
                mSignal.needCompute = item.needCompute;
                mSignal.setColor(item.color);
                m.addTrace(mSignal);
            }

            MacroFormula mFormula;
            foreach (MacroFormula item in montage.macro_list)
            {
                mFormula = new MacroFormula(item);
                if (item.signal != null)
                    mFormula.signal = item.signal;
                m.addMacro(mFormula);
            }

            return m;
        }


        ///---------------------------------------------------------------------------------
        ///--------------------------- CODE GENERATED BY IDE -------------------------------
        ///---------------------------------------------------------------------------------
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.splitContainer2 = new System.Windows.Forms.SplitContainer();
            this.TraceListGroupBox = new System.Windows.Forms.GroupBox();
            this.TraceListTable = new NewRowDataGridView();
            this.TraceIdColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.LabelColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColorColumn = new System.Windows.Forms.DataGridViewImageColumn();
            this.GDFSignalGroupBox = new System.Windows.Forms.GroupBox();
            this.GDFSignalListView = new System.Windows.Forms.ListView();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.label2 = new System.Windows.Forms.Label();
            this.FormulaTextBox = new System.Windows.Forms.TextBox();
            this.FormulaLabel = new System.Windows.Forms.Label();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.MacroListView = new System.Windows.Forms.ListView();
            this.NewMacroButton = new System.Windows.Forms.Button();
            this.EditMacroButton = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.colorDialog1 = new System.Windows.Forms.ColorDialog();
            this.FormulaTextBoxTooltip = new System.Windows.Forms.ToolTip(this.components);
            this.MontageId = new System.Windows.Forms.GroupBox();
            this.deleteMontageButton = new System.Windows.Forms.Button();
            this.saveMontageAsButton = new System.Windows.Forms.Button();
            this.montageLabelComboBox = new System.Windows.Forms.ComboBox();
            this.CloseMontageWindowButton = new System.Windows.Forms.Button();
            this.SaveButton = new System.Windows.Forms.Button();
            this.NameLabel = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).BeginInit();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            this.TraceListGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.TraceListTable)).BeginInit();
            this.GDFSignalGroupBox.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.MontageId.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.splitContainer2);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.groupBox3);
            this.splitContainer1.Panel2.Controls.Add(this.groupBox2);
            this.splitContainer1.Size = new System.Drawing.Size(747, 524);
            this.splitContainer1.SplitterDistance = 394;
            this.splitContainer1.TabIndex = 0;
            // 
            // splitContainer2
            // 
            this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer2.Location = new System.Drawing.Point(0, 0);
            this.splitContainer2.Name = "splitContainer2";
            // 
            // splitContainer2.Panel1
            // 
            this.splitContainer2.Panel1.Controls.Add(this.MontageId);
            this.splitContainer2.Panel1.Controls.Add(this.TraceListGroupBox);
            // 
            // splitContainer2.Panel2
            // 
            this.splitContainer2.Panel2.Controls.Add(this.GDFSignalGroupBox);
            this.splitContainer2.Size = new System.Drawing.Size(747, 394);
            this.splitContainer2.SplitterDistance = 375;
            this.splitContainer2.TabIndex = 0;
            // 
            // TraceListGroupBox
            // 
            this.TraceListGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.TraceListGroupBox.Controls.Add(this.TraceListTable);
            this.TraceListGroupBox.Location = new System.Drawing.Point(3, 104);
            this.TraceListGroupBox.Name = "TraceListGroupBox";
            this.TraceListGroupBox.Size = new System.Drawing.Size(369, 287);
            this.TraceListGroupBox.TabIndex = 0;
            this.TraceListGroupBox.TabStop = false;
            this.TraceListGroupBox.Text = "Trace List";
            // 
            // TraceListTable
            // 
            this.TraceListTable.AccessibleName = "ChannelList";
            this.TraceListTable.AllowUserToResizeColumns = false;
            this.TraceListTable.AllowUserToResizeRows = false;
            this.TraceListTable.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.TraceListTable.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.TraceListTable.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.TraceIdColumn,
            this.LabelColumn,
            this.ColorColumn});
            this.TraceListTable.Location = new System.Drawing.Point(6, 19);
            this.TraceListTable.Name = "TraceListTable";
            this.TraceListTable.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.TraceListTable.Size = new System.Drawing.Size(358, 262);
            this.TraceListTable.TabIndex = 0;
            this.TraceListTable.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.TraceListTable_CellDoubleClick);
            this.TraceListTable.SelectionChanged += new System.EventHandler(this.TraceListTable_SelectionChanged);
            this.TraceListTable.UserAddedRow += new System.Windows.Forms.DataGridViewRowEventHandler(this.TraceListTable_UserAddedRow);
            this.TraceListTable.UserDeletedRow += new System.Windows.Forms.DataGridViewRowEventHandler(this.TraceListTable_UserDeletedRow);
            this.TraceListTable.MouseDown += new System.Windows.Forms.MouseEventHandler(this.TraceListTable_MouseDown);
            // 
            // TraceIdColumn
            // 
            this.TraceIdColumn.DataPropertyName = "TraceID";
            this.TraceIdColumn.HeaderText = "Trace";
            this.TraceIdColumn.Name = "TraceIdColumn";
            this.TraceIdColumn.ReadOnly = true;
            // 
            // LabelColumn
            // 
            this.LabelColumn.DataPropertyName = "Label";
            this.LabelColumn.HeaderText = "Label";
            this.LabelColumn.Name = "LabelColumn";
            // 
            // ColorColumn
            // 
            this.ColorColumn.DataPropertyName = "Color";
            this.ColorColumn.HeaderText = "Color";
            this.ColorColumn.Name = "ColorColumn";
            this.ColorColumn.ReadOnly = true;
            // 
            // GDFSignalGroupBox
            // 
            this.GDFSignalGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.GDFSignalGroupBox.Controls.Add(this.GDFSignalListView);
            this.GDFSignalGroupBox.Location = new System.Drawing.Point(3, 3);
            this.GDFSignalGroupBox.Name = "GDFSignalGroupBox";
            this.GDFSignalGroupBox.Size = new System.Drawing.Size(353, 388);
            this.GDFSignalGroupBox.TabIndex = 2;
            this.GDFSignalGroupBox.TabStop = false;
            this.GDFSignalGroupBox.Text = "Original GDF signals";
            // 
            // GDFSignalListView
            // 
            this.GDFSignalListView.AccessibleName = "";
            this.GDFSignalListView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.GDFSignalListView.GridLines = true;
            this.GDFSignalListView.Location = new System.Drawing.Point(6, 19);
            this.GDFSignalListView.Name = "GDFSignalListView";
            this.GDFSignalListView.Size = new System.Drawing.Size(341, 363);
            this.GDFSignalListView.TabIndex = 1;
            this.GDFSignalListView.UseCompatibleStateImageBehavior = false;
            this.GDFSignalListView.View = System.Windows.Forms.View.List;
            this.GDFSignalListView.DoubleClick += new System.EventHandler(this.GDFSignalListView_DoubleClick);
            // 
            // groupBox3
            // 
            this.groupBox3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox3.Controls.Add(this.label2);
            this.groupBox3.Controls.Add(this.FormulaTextBox);
            this.groupBox3.Controls.Add(this.FormulaLabel);
            this.groupBox3.Location = new System.Drawing.Point(388, 3);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(356, 120);
            this.groupBox3.TabIndex = 3;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Channel Definition";
            // 
            // label2
            // 
            this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(90, 16);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(138, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "Example: ( {s:1} + {s:2} ) / 2";
            // 
            // FormulaTextBox
            // 
            this.FormulaTextBox.Location = new System.Drawing.Point(93, 31);
            this.FormulaTextBox.Name = "FormulaTextBox";
            this.FormulaTextBox.Size = new System.Drawing.Size(248, 20);
            this.FormulaTextBox.TabIndex = 1;
            this.FormulaTextBoxTooltip.SetToolTip(this.FormulaTextBox, "Syntax: \n{s:[signallabel]} for signals \n {m:[macrolabel]} for macros\n Only use * " +
                    "and / operators to multiply/divide numbers or number with signal, not two signal" +
                    "s");
            this.FormulaTextBox.TextChanged += new System.EventHandler(this.FormulaTextBox_TextChanged);
            this.FormulaTextBox.Enter += new System.EventHandler(this.FormulaTextBox_Enter);
            this.FormulaTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.FormulaTextBox_KeyPress);
            this.FormulaTextBox.Leave += new System.EventHandler(this.FormulaTextBox_Leave);
            this.FormulaTextBox.Validated += new System.EventHandler(this.FormulaTextBox_Validated);
            // 
            // FormulaLabel
            // 
            this.FormulaLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.FormulaLabel.AutoSize = true;
            this.FormulaLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.FormulaLabel.Location = new System.Drawing.Point(32, 36);
            this.FormulaLabel.Name = "FormulaLabel";
            this.FormulaLabel.Size = new System.Drawing.Size(55, 13);
            this.FormulaLabel.TabIndex = 0;
            this.FormulaLabel.Text = "Formula:";
            // 
            // groupBox2
            // 
            this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox2.Controls.Add(this.MacroListView);
            this.groupBox2.Controls.Add(this.NewMacroButton);
            this.groupBox2.Controls.Add(this.EditMacroButton);
            this.groupBox2.Controls.Add(this.label1);
            this.groupBox2.Location = new System.Drawing.Point(12, 3);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(370, 120);
            this.groupBox2.TabIndex = 2;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Macros";
            // 
            // MacroListView
            // 
            this.MacroListView.AccessibleName = "";
            this.MacroListView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.MacroListView.GridLines = true;
            this.MacroListView.HideSelection = false;
            this.MacroListView.Location = new System.Drawing.Point(242, 10);
            this.MacroListView.MultiSelect = false;
            this.MacroListView.Name = "MacroListView";
            this.MacroListView.Size = new System.Drawing.Size(124, 105);
            this.MacroListView.TabIndex = 7;
            this.MacroListView.UseCompatibleStateImageBehavior = false;
            this.MacroListView.View = System.Windows.Forms.View.List;
            this.MacroListView.SelectedIndexChanged += new System.EventHandler(this.MacroListView_SelectedIndexChanged);
            this.MacroListView.DoubleClick += new System.EventHandler(this.MacroListView_DoubleClick);
            this.MacroListView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.MacroListView_KeyDown);
            // 
            // NewMacroButton
            // 
            this.NewMacroButton.Location = new System.Drawing.Point(30, 74);
            this.NewMacroButton.Name = "NewMacroButton";
            this.NewMacroButton.Size = new System.Drawing.Size(93, 23);
            this.NewMacroButton.TabIndex = 5;
            this.NewMacroButton.Text = "New";
            this.NewMacroButton.UseVisualStyleBackColor = true;
            this.NewMacroButton.Click += new System.EventHandler(this.NewMacroButton_Click);
            // 
            // EditMacroButton
            // 
            this.EditMacroButton.CausesValidation = false;
            this.EditMacroButton.Enabled = false;
            this.EditMacroButton.Location = new System.Drawing.Point(129, 74);
            this.EditMacroButton.Name = "EditMacroButton";
            this.EditMacroButton.Size = new System.Drawing.Size(85, 23);
            this.EditMacroButton.TabIndex = 4;
            this.EditMacroButton.Text = "Edit";
            this.EditMacroButton.UseVisualStyleBackColor = true;
            this.EditMacroButton.Click += new System.EventHandler(this.EditMacroButton_Click);
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(152, 10);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(84, 13);
            this.label1.TabIndex = 3;
            this.label1.Text = "Existing Macros:";
            // 
            // NameLabel
            // 
            this.NameLabel.AutoSize = true;
            this.NameLabel.Location = new System.Drawing.Point(20, 20);
            this.NameLabel.Name = "NameLabel";
            this.NameLabel.Size = new System.Drawing.Size(38, 13);
            this.NameLabel.TabIndex = 1;
            this.NameLabel.Text = "Name:";
            // 
            // SaveButton
            // 
            this.SaveButton.Location = new System.Drawing.Point(23, 58);
            this.SaveButton.Name = "SaveButton";
            this.SaveButton.Size = new System.Drawing.Size(75, 23);
            this.SaveButton.TabIndex = 2;
            this.SaveButton.Text = "Save";
            this.SaveButton.UseVisualStyleBackColor = true;
            this.SaveButton.Click += new System.EventHandler(this.SaveButton_Click);
            // 
            // CloseMontageWindowButton
            // 
            this.CloseMontageWindowButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.CloseMontageWindowButton.Location = new System.Drawing.Point(266, 58);
            this.CloseMontageWindowButton.Name = "CloseMontageWindowButton";
            this.CloseMontageWindowButton.Size = new System.Drawing.Size(75, 23);
            this.CloseMontageWindowButton.TabIndex = 4;
            this.CloseMontageWindowButton.Text = "Close";
            this.CloseMontageWindowButton.UseVisualStyleBackColor = true;
            this.CloseMontageWindowButton.Click += new System.EventHandler(this.CloseMontageWindowButton_Click);
            // 
            // montageLabelComboBox
            // 
            this.montageLabelComboBox.FormattingEnabled = true;
            this.montageLabelComboBox.Location = new System.Drawing.Point(85, 20);
            this.montageLabelComboBox.Name = "montageLabelComboBox";
            this.montageLabelComboBox.Size = new System.Drawing.Size(121, 21);
            this.montageLabelComboBox.TabIndex = 5;
            this.montageLabelComboBox.SelectedIndexChanged += new System.EventHandler(this.montageLabelComboBox_SelectedIndexChanged);
            // 
            // saveMontageAsButton
            // 
            this.saveMontageAsButton.Location = new System.Drawing.Point(104, 58);
            this.saveMontageAsButton.Name = "saveMontageAsButton";
            this.saveMontageAsButton.Size = new System.Drawing.Size(75, 23);
            this.saveMontageAsButton.TabIndex = 6;
            this.saveMontageAsButton.Text = "Save as...";
            this.saveMontageAsButton.UseVisualStyleBackColor = true;
            this.saveMontageAsButton.Click += new System.EventHandler(this.saveMontageAsButton_Click);
            // 
            // deleteMontageButton
            // 
            this.deleteMontageButton.Location = new System.Drawing.Point(185, 58);
            this.deleteMontageButton.Name = "deleteMontageButton";
            this.deleteMontageButton.Size = new System.Drawing.Size(75, 23);
            this.deleteMontageButton.TabIndex = 7;
            this.deleteMontageButton.Text = "Delete";
            this.deleteMontageButton.UseVisualStyleBackColor = true;
            this.deleteMontageButton.Click += new System.EventHandler(this.deleteMontageButton_Click);
            // 
            // MontageId
            // 
            this.MontageId.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.MontageId.Controls.Add(this.deleteMontageButton);
            this.MontageId.Controls.Add(this.saveMontageAsButton);
            this.MontageId.Controls.Add(this.montageLabelComboBox);
            this.MontageId.Controls.Add(this.CloseMontageWindowButton);
            this.MontageId.Controls.Add(this.SaveButton);
            this.MontageId.Controls.Add(this.NameLabel);
            this.MontageId.Location = new System.Drawing.Point(3, 3);
            this.MontageId.Name = "MontageId";
            this.MontageId.Size = new System.Drawing.Size(369, 102);
            this.MontageId.TabIndex = 1;
            this.MontageId.TabStop = false;
            this.MontageId.Text = "Identification";
            // 
            // MontageWindow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.CloseMontageWindowButton;
            this.ClientSize = new System.Drawing.Size(747, 524);
            this.Controls.Add(this.splitContainer1);
            this.Name = "MontageWindow";
            this.Text = "MontageWindow";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MontageWindow_FormClosing);
            this.Load += new System.EventHandler(this.MontageWindow_Load);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.splitContainer2.Panel1.ResumeLayout(false);
            this.splitContainer2.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).EndInit();
            this.splitContainer2.ResumeLayout(false);
            this.TraceListGroupBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.TraceListTable)).EndInit();
            this.GDFSignalGroupBox.ResumeLayout(false);
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.MontageId.ResumeLayout(false);
            this.MontageId.PerformLayout();
            this.ResumeLayout(false);

        }
    }
}
