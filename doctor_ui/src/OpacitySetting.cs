using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Diagnostics.CodeAnalysis;

using core;

namespace doctor_ui
{
    /**
     * 
     * Form pro nastavení průhlednosti eventů. Nastavuje se procentuálně a je to propojeno s hodnotou RGB <0, 255> .... "opacity"
     * 
     * */
    public class OpacitySetting : System.Windows.Forms.Form
    {
        private EventColor eventColor;
        /// <summary>
        /// This is percent 0–100 while editing, but holds the 0–255 value after OK.
        /// </summary>
        private int opacity;



        /// <summary>
        /// Konstruktor pro nastavení průhlednosti pro event. 
        /// </summary>
        /// <param name="ec"> Barva eventu kvůli pozdějšímu updatu výstupní hodnoty </param>
        public OpacitySetting(EventColor ec)
        {
            eventColor = ec;
            InitializeComponent();
        }

        /// <summary>
        /// Při se změně hodnoty slideru se upadtuje text hodnota opacity. 
        /// </summary>
        /// <param name="sender"> objekt, kterým to bylo posláno </param>
        /// <param name="e"> Argumenty události </param>
        private void OpacityTrackBar_Scroll(object sender, EventArgs e)
        {
            // This holds percent only for display; OK reads the slider again and converts it to
            // 0–255.
            opacity = OpacityTrackBar.Value;
            OpacityTextBox.Text = opacity.ToString();
        }

        /// <summary>
        /// Při kliknutí na tlačítko OK se uloží nová hodnota opacity. 
        /// </summary>
        /// <param name="sender"> objekt, kterým to bylo posláno </param>
        /// <param name="e"> Argumenty události </param>
        private void OkButton_Click(object sender, EventArgs e)
        {
            try
            {
                // Maps the 0–100 percent slider onto the 0–255 alpha range, so 50 % gives 127.5
                // and is truncated to 127.
                opacity = (int)(OpacityTrackBar.Value * 2.55);
                eventColor.setOpacity(opacity);
            }
            catch (Exception ex) { }
            this.Close();
        }

        /// <summary>
        /// Uzavření okna bez zapamatování nových nastavení.
        /// </summary>
        /// <param name="sender"> objekt, kterým to bylo posláno </param>
        /// <param name="e"> Argumenty události </param>
        private void CancelButton_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Po nahrání se nastaví hodnoty na momentální hodnoty eventu. 
        /// </summary>
        /// <param name="sender"> objekt, kterým to bylo posláno </param>
        /// <param name="e"> Argumenty události </param>
        private void OpacitySetting_Load(object sender, EventArgs e)
        {
            // This is the inverse of the OK mapping, rounded rather than truncated so that a
            // stored 127 (127 / 2.55 = 49.8) shows as 50 % again.
            opacity = (int)Math.Round((eventColor.opacity / 2.55));
            OpacityTextBox.Text = opacity.ToString();
            OpacityTrackBar.Value = opacity;
        }

        /// <summary>
        /// Při změně textu se upadtuje trackbar.
        /// </summary>
        /// <param name="sender"> objekt, kterým to bylo posláno </param>
        /// <param name="e"> Argumenty události </param>
        private void OpacityTextBox_TextChanged(object sender, EventArgs e)
        {
            try
            {
                try
                {
                    // Text that fails to parse or overflows a short leaves the previous opacity in
                    // place, so the slider does not jump.
                    this.opacity = short.Parse(OpacityTextBox.Text);
                }
                catch (Exception ex) { }
            }
            finally
            {
                // The value is clamped to the slider's 0–100 range because setting TrackBar.Value
                // outside Minimum..Maximum throws.
                if (this.opacity < OpacityTrackBar.Minimum)
                    this.opacity = OpacityTrackBar.Minimum;
                if (this.opacity > OpacityTrackBar.Maximum)
                    this.opacity = OpacityTrackBar.Maximum;
                // A programmatic Value change does not raise Scroll, so this does not loop back
                // into the text box.
                OpacityTrackBar.Value = this.opacity;
            }
        }



        #region .NET GENEROVANE VECI

        private System.Windows.Forms.TrackBar OpacityTrackBar;
        private System.Windows.Forms.Button OkButton;
        private System.Windows.Forms.TextBox OpacityTextBox;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Label PercentLabel;
        private System.ComponentModel.IContainer components = null;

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
            this.OpacityTrackBar = new System.Windows.Forms.TrackBar();
            this.OkButton = new System.Windows.Forms.Button();
            this.OpacityTextBox = new System.Windows.Forms.TextBox();
            this.cancelButton = new System.Windows.Forms.Button();
            this.PercentLabel = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.OpacityTrackBar)).BeginInit();
            this.SuspendLayout();
            // 
            // OpacityTrackBar
            // 
            this.OpacityTrackBar.Location = new System.Drawing.Point(40, 12);
            this.OpacityTrackBar.Maximum = 100;
            this.OpacityTrackBar.Name = "OpacityTrackBar";
            this.OpacityTrackBar.Size = new System.Drawing.Size(122, 45);
            this.OpacityTrackBar.TabIndex = 0;
            this.OpacityTrackBar.Scroll += new System.EventHandler(this.OpacityTrackBar_Scroll);
            // 
            // OkButton
            // 
            this.OkButton.Location = new System.Drawing.Point(6, 95);
            this.OkButton.Name = "OkButton";
            this.OkButton.Size = new System.Drawing.Size(93, 29);
            this.OkButton.TabIndex = 1;
            this.OkButton.Text = "OK";
            this.OkButton.UseVisualStyleBackColor = true;
            this.OkButton.Click += new System.EventHandler(this.OkButton_Click);
            // 
            // OpacityTextBox
            // 
            this.OpacityTextBox.Location = new System.Drawing.Point(65, 63);
            this.OpacityTextBox.Name = "OpacityTextBox";
            this.OpacityTextBox.Size = new System.Drawing.Size(34, 20);
            this.OpacityTextBox.TabIndex = 2;
            this.OpacityTextBox.TextChanged += new System.EventHandler(this.OpacityTextBox_TextChanged);
            // 
            // cancelButton
            // 
            this.cancelButton.Location = new System.Drawing.Point(105, 95);
            this.cancelButton.Name = "CancelButton";
            this.cancelButton.Size = new System.Drawing.Size(93, 29);
            this.cancelButton.TabIndex = 3;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new System.EventHandler(this.CancelButton_Click);
            // 
            // PercentLabel
            // 
            this.PercentLabel.AutoSize = true;
            this.PercentLabel.Location = new System.Drawing.Point(104, 67);
            this.PercentLabel.Name = "PercentLabel";
            this.PercentLabel.Size = new System.Drawing.Size(15, 13);
            this.PercentLabel.TabIndex = 4;
            this.PercentLabel.Text = "%";
            // 
            // OpacitySetting
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(199, 129);
            this.Controls.Add(this.PercentLabel);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.OpacityTextBox);
            this.Controls.Add(this.OkButton);
            this.Controls.Add(this.OpacityTrackBar);
            this.MaximizeBox = false;
            this.Name = "OpacitySetting";
            this.Text = "OpacitySetting";
            this.Load += new System.EventHandler(this.OpacitySetting_Load);
            ((System.ComponentModel.ISupportInitialize)(this.OpacityTrackBar)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
