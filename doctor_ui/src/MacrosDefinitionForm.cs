/*
 * Lets the user define or edit a named macro formula for a MontageWindow. The caller fills
 * traceList and macroList, and optionally macroFormula, before the form loads. On Load,
 * FillComponents shows those names and, if a formula was given, switches to editing mode.
 * Double-clicking a listed name appends a token for it to the formula text. OK checks that both
 * fields are filled, creates or updates macroFormula and passes it to mv.addMacro with the editing
 * flag; both buttons close the form.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using core;

namespace doctor_ui
{
    public partial class MacrosDefinitionForm : Form
    {
        /// <summary>
        /// Null means a new macro. If it is set before Load, the form edits that object; after OK
        /// it holds the created or changed formula.
        /// </summary>
        public MacroFormula macroFormula = null;
        public MontageWindow mv;
        /// <summary>
        /// traceList and macroList must be filled before the form loads, because FillComponents
        /// reads them only then.
        /// </summary>
        public List<string> traceList = new List<string>();
        public List<string> macroList = new List<string>();
        private bool editing = false;

        /// <summary>
        /// If parentWindow is not a MontageWindow, the cast throws, the warning is printed and mv
        /// stays null.
        /// </summary>
        public MacrosDefinitionForm(Form parentWindow)
        {
            InitializeComponent();
            try
            {
                this.mv = (MontageWindow)parentWindow;
            }
            catch (Exception ) {
                Console.WriteLine("Warning: MacroDefinitionForm not bound to parent window!");
            }
        }

        private void MacrosDefinitionForm_Load(object sender, EventArgs e)
        {
            FillComponents();
        }

        public void FillComponents()
        {
            foreach (string str in traceList)
            {
                string trace = str;
                SignalListView.Items.Add(trace);
            }
            string macroFormulaName = "";
            if (macroFormula != null)
                macroFormulaName = macroFormula.Name;
            foreach (string str in macroList)
            {
                string macro = str;
                // The macro being edited is left out of the list, so it is not offered as a token
                // inside its own formula.
                if (macro != macroFormulaName)
                    MacroListView.Items.Add(macro);
            }
            if (macroFormula != null)
            {
                editing = true;
                MacroNameTextBox.Text = macroFormula.Name;
                FormulaTextBox.Text = macroFormula.Formula;
            }
        }

        private void button1_Click(object sender, EventArgs e)
        {            
            Button b = (Button)sender;
            // Both buttons share this handler. Only the button named "OkButton" saves; any other
            // button just closes the form.
            if (b.Name.Equals("OkButton"))
            {
                if (MacroNameTextBox.Text.Trim() == "")
                {
                    MessageBox.Show("Fill the macro name!");
                    return;
                }
                if (FormulaTextBox.Text.Trim() == "")
                {
                    MessageBox.Show("Formula for macro cannot be empty!");
                    return;
                }
                if (!editing)
                {
                    macroFormula = new MacroFormula(MacroNameTextBox.Text, FormulaTextBox.Text);
                }                
                else
                {
                    // Editing changes the passed object in place, so the caller's reference
                    // already carries the new name and formula.
                    macroFormula.Formula = FormulaTextBox.Text;
                    macroFormula.Name = MacroNameTextBox.Text;
                }
                mv.addMacro(macroFormula, editing);
            }
            this.Close();
        }

        private void TraceListView_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            String tmp_str = FormulaTextBox.Text;
            // Each selected trace is appended as a token, separated by one space; for example,
            // text "a" with X and Y selected becomes "a {s:X} {s:Y}".
            foreach (ListViewItem lvi in SignalListView.SelectedItems)
            {
                if (tmp_str != "")
                {
                    tmp_str = tmp_str + " ";
                }
                tmp_str = tmp_str + "{s:" + lvi.Text + "}";
            }
            FormulaTextBox.Text = tmp_str;
            SignalListView.SelectedItems.Clear();
            FormulaTextBox.Focus();
            // The caret moves to the end so typing continues after the inserted tokens.
            FormulaTextBox.Select(FormulaTextBox.Text.Length, 0);
        }

        private void MacroListView_MouseDoubleClick(object sender, MouseEventArgs e)
        {

            String tmp_str = FormulaTextBox.Text;
            foreach (ListViewItem lvi in MacroListView.SelectedItems)
            {
                if (tmp_str != "")
                {
                    tmp_str = tmp_str + " ";
                }
                // Macros use the same scheme as traces, with the "{m:" prefix.
                tmp_str = tmp_str + "{m:" + lvi.Text + "}";
            }
            FormulaTextBox.Text = tmp_str;
            MacroListView.SelectedItems.Clear();
            FormulaTextBox.Focus();
            FormulaTextBox.Select(FormulaTextBox.Text.Length, 0);

        }
    }
}
