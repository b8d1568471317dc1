/*
 * Declares a form named ColorDialog that owns a WinForms System.Windows.Forms.ColorDialog
 * component. InitializeComponent creates that component and sets the form's scaling, a 284 by 262
 * client size and its name and caption. Dispose releases the components container before the base
 * disposal.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace doctor_ui
{
    public partial class ColorDialog : Form
    {
        public ColorDialog()
        {
            InitializeComponent();
        }

        #region Designer

        // --- DESIGNER ---------------------------------------------------------------------------
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// The field uses the fully qualified type because, inside namespace doctor_ui, the plain
        /// name ColorDialog resolves to this form class.
        /// </summary>
        private System.Windows.Forms.ColorDialog colorDialog1;

        /// <summary>
        /// InitializeComponent never assigns components, so here it stays null and only the base
        /// disposal runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #region Windows Form Designer generated code

        // --- DESIGNER ---------------------------------------------------------------------------

        private void InitializeComponent()
        {
            this.colorDialog1 = new System.Windows.Forms.ColorDialog();
            this.SuspendLayout();
            // 
            // ColorDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(284, 262);
            this.Name = "ColorDialog";
            this.Text = "ColorDialog";
            this.ResumeLayout(false);

        }

        #endregion
        #endregion
    }
}
