using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;

namespace doctor_ui
{
    /// <summary>
    /// A grid whose "*" row adds an item to the bound list. When the "*" row is entered, Mono's grid
    /// swaps it for the new item and loses that item, and its own rows, at the first edit
    /// (ArgumentOutOfRangeException). Under Mono the item is added above the "*" row instead, and
    /// edited there like any row; left without an edit, it is removed again.
    /// </summary>
    public class NewRowDataGridView : DataGridView
    {
        private static readonly bool mono = Type.GetType("Mono.Runtime") != null;
        /// <summary>
        /// Items the "*" row added whose cells are not edited yet.
        /// </summary>
        private List<object> untouched = new List<object>();

        protected override void OnUserAddedRow(DataGridViewRowEventArgs e)
        {
            BindingSource bs = DataSource as BindingSource;
            if (!mono || bs == null)
            {
                base.OnUserAddedRow(e);
                return;
            }
            int row = e.Row.Index, col = CurrentCell.ColumnIndex;
            object added = bs.AddNew();
            if (added == null) return;
            untouched.Add(added);
            CurrentCell = Rows[row].Cells[col];
            // the UserAddedRow handlers run as Mono's grid runs them
            DataGridViewRowEventHandler handlers = (DataGridViewRowEventHandler)Events[typeof(DataGridView).GetField("UserAddedRowEvent", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)];
            if (handlers != null) handlers(this, new DataGridViewRowEventArgs(Rows[NewRowIndex]));
        }

        protected override void OnCellEndEdit(DataGridViewCellEventArgs e)
        {
            untouched.Remove(Rows[e.RowIndex].DataBoundItem);
            base.OnCellEndEdit(e);
        }

        protected override void OnRowLeave(DataGridViewCellEventArgs e)
        {
            base.OnRowLeave(e);
            object item = Rows[e.RowIndex].DataBoundItem;
            if (!untouched.Contains(item)) return;
            // Mono raises this for a move within the row too: the row is checked once the grid has moved
            // (the list may have been rebuilt by then)
            BeginInvoke((MethodInvoker)delegate
            {
                BindingSource bs = (BindingSource)DataSource;
                if (!untouched.Contains(item) || CurrentRow != null && CurrentRow.DataBoundItem == item) return;
                untouched.Remove(item);
                if (bs.IndexOf(item) >= 0) bs.Remove(item);
            });
        }
    }

    /// <summary>
    /// Dene zachani pri entery
    /// </summary>
    public class EventDataGridView : NewRowDataGridView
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
