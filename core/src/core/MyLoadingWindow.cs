/*
 * A small loading form with a progress bar, a text label and a designer-created BackgroundWorker.
 * Callers set the range with setProgressBarControls, then set the value or add to it.
 * setProgressText keeps its text in loadingText, and setWindowLabel sets the caption.
 */
using System;
using System.Windows.Forms;

namespace core
{
    public partial class MyLoadingWindow : Form
    {
        private string loadingText;

        public MyLoadingWindow()
        {
            InitializeComponent();
        }

        private void LoadingWindow_Load(object sender, EventArgs e)
        {

        }

        public void setProgressBarControls(int maximum)
        {
            this.progressBar.Minimum = 0;
            this.progressBar.Maximum = maximum;
        }

        public void setProgressBar(int percent)
        {
            this.progressBar.Value = percent;
        }

        /// <summary>
        /// ProgressBar.Value throws ArgumentOutOfRangeException if the sum goes above Maximum or
        /// below Minimum.
        /// </summary>
        public void addToProgressBar(int percent)
        {
            this.progressBar.Value += percent;
        }

        public void setProgressText(string s)
        {
            loadingText = s;
        }

        public void setWindowLabel(string s)
        {
            this.Text = s;
        }

    }
}
