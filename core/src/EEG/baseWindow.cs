/*
 * Main window of the program, with a menu, a history text box, a progress bar and a checkbox. File
 * > Open calls openFile, which has Core reset its views and load the recording. It then prepares
 * the montages in Settings.montage_list, makes the first one Core's active montage, and enables
 * Save file and the View items. The other menu handlers work on Core's currentFile and settings. A
 * BaseWindow must be constructed before openFile runs, because openFile reaches the View menu
 * through the static baseWindow field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using core;

namespace EEG
{
    public class BaseWindow : Form
    {
        private ProgressBar progressBar1;
        private MenuStrip menuStrip1;
        private ToolStripMenuItem fileToolStripMenuItem;
        private ToolStripMenuItem openNewFileToolStripMenuItem;
        private ToolStripMenuItem exitToolStripMenuItem;
        /// <summary>
        /// InitializeComponent gives this item no drop-down items; openFile enables whatever items
        /// it holds once a file has been loaded.
        /// </summary>
        public ToolStripMenuItem viewToolStripMenuItem;
        private ToolStripMenuItem windowToolStripMenuItem;
        private ToolStripMenuItem aboutToolStripMenuItem;
        private ToolStripMenuItem helpToolStripMenuItem;
        private TextBox historyText;
        private ToolStripMenuItem loadPersonalSettingsToolStripMenuItem;
        private ToolStripMenuItem savePersonalSettingsToolStripMenuItem;
        private ToolStripMenuItem saveFileToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripMenuItem toolStripMenuItem1;
        private ToolStripMenuItem cSVToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem matlabToolStripMenuItem;
        public CheckBox synchronizeBox;
        /// <summary>
        /// Set once in the constructor from Core.getCore(), and shared by all the menu handlers.
        /// </summary>
        private Core core;

        /// <summary>
        /// Exists only while loadMontages runs; it is created, shown and closed there, then set
        /// back to null.
        /// </summary>
        MyLoadingWindow loadingWindow;

        public static BaseWindow baseWindow;

        /// <summary>
        /// InitializeComponent never assigns components, so the null check skips it and only the
        /// base Form disposal runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the menu tree and lays out the fixed 800x200 window (minimum and maximum size are
        /// equal). Save file, Matlab, Window and About start disabled; only loadMontages later
        /// enables Save file.
        /// </summary>
        private void InitializeComponent()
        {
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.synchronizeBox = new System.Windows.Forms.CheckBox();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openNewFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.loadPersonalSettingsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.savePersonalSettingsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.cSVToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.matlabToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.viewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.windowToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.historyText = new System.Windows.Forms.TextBox();
            this.menuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // progressBar1
            // 
            this.progressBar1.Location = new System.Drawing.Point(490, 164);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(304, 11);
            this.progressBar1.TabIndex = 0;
            // 
            // synchronizeBox
            // 
            this.synchronizeBox.AutoSize = true;
            this.synchronizeBox.Checked = true;
            this.synchronizeBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.synchronizeBox.Location = new System.Drawing.Point(12, 158);
            this.synchronizeBox.Name = "synchronizeBox";
            this.synchronizeBox.Size = new System.Drawing.Size(121, 17);
            this.synchronizeBox.TabIndex = 1;
            this.synchronizeBox.Text = "synchronize content";
            this.synchronizeBox.UseVisualStyleBackColor = true;
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.viewToolStripMenuItem,
            this.windowToolStripMenuItem,
            this.aboutToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(794, 24);
            this.menuStrip1.TabIndex = 2;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.openNewFileToolStripMenuItem,
            this.saveFileToolStripMenuItem,
            this.toolStripSeparator2,
            this.loadPersonalSettingsToolStripMenuItem,
            this.savePersonalSettingsToolStripMenuItem,
            this.toolStripSeparator3,
            this.toolStripMenuItem1,
            this.toolStripSeparator1,
            this.exitToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new System.Drawing.Size(37, 20);
            this.fileToolStripMenuItem.Text = "File";
            // 
            // openNewFileToolStripMenuItem
            // 
            this.openNewFileToolStripMenuItem.Name = "openNewFileToolStripMenuItem";
            this.openNewFileToolStripMenuItem.Size = new System.Drawing.Size(193, 22);
            this.openNewFileToolStripMenuItem.Text = "Open file";
            this.openNewFileToolStripMenuItem.Click += new System.EventHandler(this.openNewFileToolStripMenuItem_Click);
            // 
            // saveFileToolStripMenuItem
            // 
            this.saveFileToolStripMenuItem.Enabled = false;
            this.saveFileToolStripMenuItem.Name = "saveFileToolStripMenuItem";
            this.saveFileToolStripMenuItem.Size = new System.Drawing.Size(193, 22);
            this.saveFileToolStripMenuItem.Text = "Save file";
            this.saveFileToolStripMenuItem.Click += new System.EventHandler(this.saveFileToolStripMenuItem_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(190, 6);
            // 
            // loadPersonalSettingsToolStripMenuItem
            // 
            this.loadPersonalSettingsToolStripMenuItem.Name = "loadPersonalSettingsToolStripMenuItem";
            this.loadPersonalSettingsToolStripMenuItem.Size = new System.Drawing.Size(193, 22);
            this.loadPersonalSettingsToolStripMenuItem.Text = "Load personal Settings";
            this.loadPersonalSettingsToolStripMenuItem.Click += new System.EventHandler(this.loadPersonalSettingsToolStripMenuItem_Click);
            // 
            // savePersonalSettingsToolStripMenuItem
            // 
            this.savePersonalSettingsToolStripMenuItem.Name = "savePersonalSettingsToolStripMenuItem";
            this.savePersonalSettingsToolStripMenuItem.Size = new System.Drawing.Size(193, 22);
            this.savePersonalSettingsToolStripMenuItem.Text = "Save personal Settings";
            this.savePersonalSettingsToolStripMenuItem.Click += new System.EventHandler(this.savePersonalSettingsToolStripMenuItem_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(190, 6);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cSVToolStripMenuItem,
            this.matlabToolStripMenuItem});
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(193, 22);
            this.toolStripMenuItem1.Text = "Events Export";
            // 
            // cSVToolStripMenuItem
            // 
            this.cSVToolStripMenuItem.Name = "cSVToolStripMenuItem";
            this.cSVToolStripMenuItem.Size = new System.Drawing.Size(111, 22);
            this.cSVToolStripMenuItem.Text = "CSV";
            this.cSVToolStripMenuItem.Click += new System.EventHandler(this.cSVToolStripMenuItem_Click);
            // 
            // matlabToolStripMenuItem
            // 
            this.matlabToolStripMenuItem.Enabled = false;
            this.matlabToolStripMenuItem.Name = "matlabToolStripMenuItem";
            this.matlabToolStripMenuItem.Size = new System.Drawing.Size(111, 22);
            this.matlabToolStripMenuItem.Text = "Matlab";
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(190, 6);
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.Size = new System.Drawing.Size(193, 22);
            this.exitToolStripMenuItem.Text = "Exit";
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
            // 
            // viewToolStripMenuItem
            // 
            this.viewToolStripMenuItem.Name = "viewToolStripMenuItem";
            this.viewToolStripMenuItem.Size = new System.Drawing.Size(44, 20);
            this.viewToolStripMenuItem.Text = "View";
            // 
            // windowToolStripMenuItem
            // 
            this.windowToolStripMenuItem.Enabled = false;
            this.windowToolStripMenuItem.Name = "windowToolStripMenuItem";
            this.windowToolStripMenuItem.Size = new System.Drawing.Size(63, 20);
            this.windowToolStripMenuItem.Text = "Window";
            // 
            // aboutToolStripMenuItem
            // 
            this.aboutToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.helpToolStripMenuItem});
            this.aboutToolStripMenuItem.Enabled = false;
            this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            this.aboutToolStripMenuItem.Size = new System.Drawing.Size(52, 20);
            this.aboutToolStripMenuItem.Text = "About";
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            this.helpToolStripMenuItem.Size = new System.Drawing.Size(99, 22);
            this.helpToolStripMenuItem.Text = "Help";
            // 
            // historyText
            // 
            this.historyText.Dock = System.Windows.Forms.DockStyle.Top;
            this.historyText.Location = new System.Drawing.Point(0, 24);
            this.historyText.Multiline = true;
            this.historyText.Name = "historyText";
            this.historyText.Size = new System.Drawing.Size(794, 128);
            this.historyText.TabIndex = 3;
            // 
            // BaseWindow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(794, 176);
            this.Controls.Add(this.historyText);
            this.Controls.Add(this.synchronizeBox);
            this.Controls.Add(this.progressBar1);
            this.Controls.Add(this.menuStrip1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MainMenuStrip = this.menuStrip1;
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(800, 200);
            this.MinimumSize = new System.Drawing.Size(800, 200);
            this.Name = "BaseWindow";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Alenka Release 2.82";
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// Požadovaná proměnná Designeru.
        /// </summary>
        private System.ComponentModel.IContainer components = null;



        public BaseWindow()
        {
            // The controls must exist before the fields below are set, since this builds every
            // menu item that the handlers use.
            InitializeComponent();
            this.core = Core.getCore();
            // Other code reaches the window through this static field, so it holds the most
            // recently constructed instance.
            baseWindow = this;
            this.Visible = false; 
        }

        private void openNewFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Cancelling the dialog skips openFile, so the current recording and views stay as
            // they were.
            OpenFileDialog openFileDialog1 = new OpenFileDialog();
            openFileDialog1.AddExtension = true;
            openFileDialog1.DefaultExt = "gdf";
            openFileDialog1.Filter = "(*.gdf)|*.gdf|(*.*)|*.*";
            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                openFile(openFileDialog1.FileName);
            }
        }

        /// <summary>
        /// Opens a recording as File > Open does.
        /// </summary>
        public void openFile(string fileName)
        {
            {
                // The steps run in order: reset the views, load the file, build montages, then
                // enable the View items. updateViews runs last, after loadMontages has set the
                // active montage.
                this.core.InitializeViews();
                Console.WriteLine("start reading");
                this.core.loadFile(fileName);
                Console.WriteLine("stop reading");

                loadMontages();

                // This goes through the static field, not this, so it enables the View items of
                // the most recently constructed window.
                for (int i = 0; i < baseWindow.viewToolStripMenuItem.DropDownItems.Count; i++)
                {
                    baseWindow.viewToolStripMenuItem.DropDownItems[i].Enabled = true;
                }
                this.core.updateViews(true);

            }
        }

        public void addToHistory(String str)
        {
            // The newest entry goes on top. The timestamp uses the current culture's format.
            this.historyText.Text = DateTime.Now.ToString() + " : " + str + "\r\n" + this.historyText.Text;
        }

        private void loadPersonalSettingsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The filter allows only .stgs files; FilterIndex 1 selects that single entry.
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.AddExtension = true;
            ofd.DefaultExt = "stgs";
            ofd.Filter = "Settings (.stgs)|*.stgs";
            ofd.FilterIndex = 1;
            if (ofd.ShowDialog() == DialogResult.OK)
            {
                if (core.LoadSettings(ofd.FileName, true))
                {
                    // A history entry is written only when LoadSettings reports success.
                    core.addToHistory("Settings \"" + ofd.SafeFileName + "\" loaded.");
                }
                // The views are refreshed even when loading the settings fails.
                core.updateViews(false);
            }
        }

        private void savePersonalSettingsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SaveFileDialog saveFileDialog1 = new SaveFileDialog();
            saveFileDialog1.AddExtension = true;
            // The dialog suggests personal.stgs; unlike loading, saving writes no history entry.
            saveFileDialog1.FileName = "personal.stgs";
            saveFileDialog1.DefaultExt = "stgs";
            saveFileDialog1.Filter = "(*.stgs)|*.stgs";
            if (saveFileDialog1.ShowDialog() == DialogResult.OK)
            {
                this.core.SaveSettings(saveFileDialog1.FileName);
            }
        }

        private void saveFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SaveFileDialog saveFileDialog1 = new SaveFileDialog();
            saveFileDialog1.AddExtension = true;
            // currentFile is expected to be set here, since this item stays disabled until
            // loadMontages enables it after a file load.
            String defaultName = core.currentFile.FileName;
            // Only the directory is removed and the extension stays, e.g. "C:\data\rec01.gdf"
            // becomes "rec01.gdf". LastIndexOf returns -1 when there is no separator, so
            // Max(-1,-1)+1 = 0 keeps the whole name.
            defaultName = defaultName.Substring(Math.Max(defaultName.LastIndexOf("/"), defaultName.LastIndexOf("\\")) + 1);
            saveFileDialog1.FileName = defaultName;
            saveFileDialog1.DefaultExt = "gdf";
            saveFileDialog1.Filter = "(*.gdf)|*.gdf";
            if (saveFileDialog1.ShowDialog() == DialogResult.OK)
            {
                this.core.currentFile.saveFile(saveFileDialog1.FileName);
            }
        }

        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Application.Exit closes every open form of the application, not only this window.
            Application.Exit();
        }

        private void cSVToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SaveFileDialog saveFileDialog1 = new SaveFileDialog();
            saveFileDialog1.AddExtension = true;
            String defaultName = core.currentFile.FileName;
            // This strips the directory at either kind of separator, then the extension. For
            // example, "C:\data\rec01.gdf" becomes "rec01". A name that starts with a dot keeps
            // its whole text.
            defaultName = defaultName.Substring(Math.Max(defaultName.LastIndexOf("/"), defaultName.LastIndexOf("\\")) + 1);
            int extensionIndex = defaultName.LastIndexOf(".");
            // The check uses > 0, so "rec.01.gdf" loses only ".gdf" and becomes "rec.01".
            if (extensionIndex > 0)
                defaultName = defaultName.Substring(0, extensionIndex);
            saveFileDialog1.FileName = defaultName;
            saveFileDialog1.DefaultExt = "csv";
            saveFileDialog1.Filter = "(*.csv)|*.csv";
            if (saveFileDialog1.ShowDialog() == DialogResult.OK)
            {
                // ExportCSV is given only the chosen path; the data it writes is not passed in
                // from here.
                ExportCSV export = new ExportCSV(saveFileDialog1.FileName);
                export.Export();
            }
        }

        /// <summary>
        /// Ensures the montage list holds the default initial montage, prepares the first montage,
        /// tests all of them, and makes the first one active. The progress steps add up to 100 (20
        /// + 5 + 45 + 30) only when an initial montage was generated; otherwise the bar stops at
        /// 80.
        /// </summary>
        private void loadMontages()
        {
            bool hasInitialMontage = false;
                            // The loading window is shown before any montage work starts, and its
                            // bar maximum is set to 100 to match the step sizes added below.
                            loadingWindow = new MyLoadingWindow();
                            loadingWindow.setWindowLabel("Generating montages");
                            loadingWindow.setProgressText("Loading file headers");
                            loadingWindow.Show();
                            loadingWindow.setProgressBarControls(100);
            // An empty list gets the initial montage generated. This step alone adds 20 to the
            // bar.
            if (Settings.montage_list.Count == 0)
            {
                Settings.generateInitialMontage();
                hasInitialMontage = true;
                                        loadingWindow.addToProgressBar(20);
            }
            if (Settings.montage_list.Count > 0)
            {
                int percentStep = 100/Settings.montage_list.Count;
                // When the montages came from loaded settings, the list is searched by label
                // before any new montage is generated.
                if (!hasInitialMontage)
                {
                    // An existing montage labelled DefaultInitialMontageLabel counts as the
                    // initial one, so none is generated.
                    foreach (Montage mont in Settings.montage_list)
                    {
                        if (mont.Label == CONSTANT.DefaultInitialMontageLabel)
                        {
                            hasInitialMontage = true;
                            break;
                        }
                    }
                    if (!hasInitialMontage)
                    {
                        Settings.generateInitialMontage();
                        loadingWindow.addToProgressBar(20);
                    }
                }
                // Signals and labels are computed only for the first montage in the list.
                Settings.montage_list[0].computeSignals();
                            loadingWindow.addToProgressBar(5);
                Settings.montage_list[0].updateMontageLabels();
                            loadingWindow.addToProgressBar(45);
                int montageCount = Settings.montage_list.Count;
                // Tests run only when there is more than one montage. A failing montage is
                // deactivated, not removed.
                if (montageCount > 1)
                {
                    for (int i = 0; i < montageCount; i++)
                    {
                        string s = "";
                        // The text returned in s is not shown; the message box below names only
                        // the montage label.
                        if (!Settings.montage_list[i].performTest(out s))
                        {
                            MessageBox.Show("Chyba v definici montáže \"" + Settings.montage_list[i].Label + "\"");
                            Settings.montage_list[i].active = false;
                        }
                    }
                }
            }
            // The active montage is set before AssignEvents runs and before saving becomes
            // available.
            this.core.activeMontage = Settings.montage_list[0];
            saveFileToolStripMenuItem.Enabled = true;
            // AssignEvents is a static call, so it works on shared montage state rather than on a
            // single montage.
            Montage.AssignEvents();
                            loadingWindow.addToProgressBar(30);
                            // The loading window is closed and dropped, so the next loadMontages
                            // call creates a fresh one.
                            loadingWindow.Close();
                            loadingWindow = null;
        }
    }
}
