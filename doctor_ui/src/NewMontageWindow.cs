/*
 * A dialog that asks for a name and copies the montage of the MontageWindow that opened it under
 * that name. OK rejects a name already used in Settings.montage_list. Otherwise it builds a new
 * Montage from copies of the source's traces and macros, adds it to the list, refreshes the
 * parent's tables and selection, and closes. Cancel closes through DialogResult.Cancel.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using core;

namespace doctor_ui
{
    public class NewMontageWindow : Form
    {
		private Button okButton;
        private Label newMacroLabel;
		private TextBox newMacroNameTextBox;
		private IContainer components = null;
        private Button cancelButton;

        /// <summary>
        /// Set from the constructor's parent. okButton_Click reads it without a null check, so the
        /// parent must be a MontageWindow.
        /// </summary>
        public MontageWindow mw = null;

        protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}

			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			okButton = new Button();
			newMacroLabel = new Label();
			newMacroNameTextBox = new TextBox();
            cancelButton = new Button();
			SuspendLayout();
			// 
			// okButton
			// 
			okButton.Location = new Point(12, 75);
			okButton.Name = "okButton";
			okButton.Size = new Size(107, 33);
			okButton.TabIndex = 0;
			okButton.Text = "OK";
			okButton.UseVisualStyleBackColor = true;
			okButton.Click += okButton_Click;
			// 
			// newMacroLabel
			// 
			newMacroLabel.AutoSize = true;
			newMacroLabel.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold, GraphicsUnit.Point, 238);
			newMacroLabel.Location = new Point(53, 8);
			newMacroLabel.Name = "newMacroLabel";
			newMacroLabel.Size = new Size(148, 16);
			newMacroLabel.TabIndex = 1;
			newMacroLabel.Text = "New montage name:";
			// 
			// newMacroNameTextBox
			// 
			newMacroNameTextBox.Location = new Point(12, 37);
			newMacroNameTextBox.Name = "newMacroNameTextBox";
			newMacroNameTextBox.Size = new Size(220, 20);
			newMacroNameTextBox.TabIndex = 2;
            // 
            // cancelButton
            // 
            cancelButton.DialogResult = DialogResult.Cancel;
            cancelButton.Location = new Point(125, 75);
            cancelButton.Name = "cancelButton";
            cancelButton.Size = new Size(107, 33);
            cancelButton.TabIndex = 3;
            cancelButton.Text = "Cancel";
            cancelButton.UseVisualStyleBackColor = true;
			// 
			// NewMontage
			// 
			AcceptButton = okButton;
			AutoScaleDimensions = new SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
            CancelButton = cancelButton;
			ClientSize = new Size(247, 124);
            Controls.Add(cancelButton);
			Controls.Add(newMacroNameTextBox);
			Controls.Add(newMacroLabel);
			Controls.Add(okButton);
			Name = "NewMontageWindow";
			Text = "New montage name";
			Load += MacrosDefinitionForm_Load;
			ResumeLayout(false);
			PerformLayout();
		}

        public NewMontageWindow(Form parentWindow)
        {
            InitializeComponent();
            try
            {
                mw = (MontageWindow)parentWindow;
            }
            catch (System.Exception)
            {
            }
            newMacroNameTextBox.Focus();
        }

        private void MacrosDefinitionForm_Load(object sender, System.EventArgs e)
        {
        }

        private void okButton_Click(object sender, System.EventArgs e)
        {
            Core core = Core.getCore();
            bool safe = true;
            foreach (Montage m in Settings.montage_list)
            {
                Montage montage = m;
                // The comparison is exact, case-sensitive and untrimmed. Each clashing montage
                // shows its own message box and blocks the copy.
                if (montage.Label.Equals(newMacroNameTextBox.Text))
                {
                    MessageBox.Show("Montage with this name already exists!");
                    safe = false;
                }
            }

            if (safe)
            {
                Montage new_montage;
                new_montage = new Montage(newMacroNameTextBox.Text);
                // New traces get signal IDs counting up from the first free ID, while ib numbers
                // them from 1. For example, free ID 40 and three traces give IDs 40, 41 and 42
                // with ib values 1, 2 and 3.
                int i = core.getFreeSignalID();
                int ib = 0;
                foreach (MontageSignal ms in mw.montage.trace_list)
                {
                    MontageSignal new_signal;
                    new_signal = new MontageSignal(++ib, i++, ms.formula, ms.label);
                    if (ms.signal != null)
                    {
                        // The signal object is shared with the source trace rather than rebuilt,
                        // and computed again when shown if the source's formula changed since.
                        // Traces without a signal set formulaChanged so the parent window
                        // recomputes them.
                        new_signal.signal = ms.signal;
                        new_signal.needCompute = ms.needCompute;
                    }
                    else
                    {
                        mw.formulaChanged = true;
                    }
                    new_signal.setColor(ms.color);
                    new_montage.addTrace(new_signal);
                }
                foreach (MacroFormula mf in mw.montage.macro_list)
                {
                    MacroFormula new_macro;
                    new_macro = new MacroFormula( mf );
                    // Macros share the source macro's signal object in the same way, and a macro
                    // without one sets formulaChanged.
                    if (mf.signal != null)
                    {
                        new_macro.signal = mf.signal;
                    } else
                    {
                        mw.formulaChanged = true;
                    }
                    new_montage.addMacro(new_macro);
                }
                Settings.montage_list.Add(new_montage);
                // The new montage is already in Settings.montage_list, so the refreshed tables
                // list it.
                mw.populateTables();
                mw.updateSelection();
                this.Close();
            }
        }
    }
}
