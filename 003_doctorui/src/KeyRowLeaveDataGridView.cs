using System.Windows.Forms;

namespace doctor_ui
{
    /// <summary>
    /// Dene zachani pri entery
    /// </summary>
    public class EventDataGridView : DataGridView
    {
        /// <summary>
        /// Turns Enter into a move to the right cell instead of the default move down a row.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            Keys key = (keyData & Keys.KeyCode);
            if (key == Keys.Enter)
            {
                return ProcessRightKey(keyData);
            }
            return base.ProcessDialogKey(keyData);
        }

        /// <summary>
        /// Also catches Enter while a cell is not in edit mode, which reaches this path rather than
        /// ProcessDialogKey.
        /// </summary>
        protected override bool ProcessDataGridViewKey(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                return ProcessRightKey(e.KeyData);
            }
            return base.ProcessDataGridViewKey(e);
        }

    }

    /// <summary>
    /// Dene transparentni panel
    /// </summary>
    public class TransparentPanel : System.Windows.Forms.Panel
    {
        public TransparentPanel()
        {
        }
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                // Sets the extended window style bit 0x20 (WS_EX_TRANSPARENT), so controls beneath
                // paint through.
                cp.ExStyle |= 0x20;
                return cp;
            }
        }

        /// <summary>
        /// Left empty so no background is drawn over what lies behind the panel.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }
    }
}
