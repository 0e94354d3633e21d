namespace AdvancedSystemProtector
{
    partial class frmMain
    {
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.webMainWindow = new System.Windows.Forms.cWebBrowser();
            this.notifyIcon = new System.Windows.Forms.NotifyIcon(this.components);
            this.NotifyIconContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.mnuOpen = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.mnuExit = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuShowProgress = new System.Windows.Forms.ToolStripMenuItem();
            this.cmsLanguageBar = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.bgwClickUpdate = new System.ComponentModel.BackgroundWorker();
            this.bgwDownloadUpdates = new System.ComponentModel.BackgroundWorker();
            this.bgwScan = new System.ComponentModel.BackgroundWorker();
            this.bgwCleanSpyware = new System.ComponentModel.BackgroundWorker();
            this.bgwCleanOptionalItems = new System.ComponentModel.BackgroundWorker();
            this.bgwAutoUpdateChecker = new System.ComponentModel.BackgroundWorker();
            this.bgwAutoExpireChecker = new System.ComponentModel.BackgroundWorker();
            this.NotifyIconContextMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // webMainWindow
            // 
            this.webMainWindow.AllowWebBrowserDrop = false;
            this.webMainWindow.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webMainWindow.Location = new System.Drawing.Point(0, 0);
            this.webMainWindow.MinimumSize = new System.Drawing.Size(20, 20);
            this.webMainWindow.Name = "webMainWindow";
            this.webMainWindow.ScrollBarsEnabled = false;
            this.webMainWindow.Size = new System.Drawing.Size(770, 570);
            this.webMainWindow.TabIndex = 0;
            this.webMainWindow.WebBrowserShortcutsEnabled = false;
            this.webMainWindow.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.webMainWindow_PreviewKeyDown);
            // 
            // notifyIcon
            // 
            this.notifyIcon.ContextMenuStrip = this.NotifyIconContextMenu;
            this.notifyIcon.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.NotifyIconClick);
            this.notifyIcon.BalloonTipClicked += new System.EventHandler(this.NotifyIconClick);
            // 
            // NotifyIconContextMenu
            // 
            this.NotifyIconContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuOpen,
            this.mnuSeparator,
            this.mnuExit,
            this.mnuShowProgress});
            this.NotifyIconContextMenu.Name = "NotifyIconContextMenu";
            this.NotifyIconContextMenu.Size = new System.Drawing.Size(181, 76);
            // 
            // mnuOpen
            // 
            this.mnuOpen.Name = "mnuOpen";
            this.mnuOpen.Size = new System.Drawing.Size(180, 22);
            this.mnuOpen.Text = "Open";
            this.mnuOpen.Click += new System.EventHandler(this.showUIToolStripMenu_Click);
            // 
            // mnuSeparator
            // 
            this.mnuSeparator.Name = "mnuSeparator";
            this.mnuSeparator.Size = new System.Drawing.Size(177, 6);
            // 
            // mnuExit
            // 
            this.mnuExit.Name = "mnuExit";
            this.mnuExit.Size = new System.Drawing.Size(180, 22);
            this.mnuExit.Text = "Exit";
            this.mnuExit.Click += new System.EventHandler(this.NotifyIconExitApp);
            // 
            // mnuShowProgress
            // 
            this.mnuShowProgress.Name = "mnuShowProgress";
            this.mnuShowProgress.Size = new System.Drawing.Size(180, 22);
            this.mnuShowProgress.Text = "Show progress";
            this.mnuShowProgress.Visible = false;
            this.mnuShowProgress.Click += new System.EventHandler(this.closeToolStripMenu_Click);
            // 
            // cmsLanguageBar
            // 
            this.cmsLanguageBar.Name = "cmsLanguageBar";
            this.cmsLanguageBar.Size = new System.Drawing.Size(61, 4);
            this.cmsLanguageBar.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.cmsLanguageBar_ItemClicked);
            // 
            // bgwClickUpdate
            // 
            this.bgwClickUpdate.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bgwClickUpdate_DoWork);
            // 
            // bgwDownloadUpdates
            // 
            this.bgwDownloadUpdates.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bgwDownloadUpdates_DoWork);
            this.bgwDownloadUpdates.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.bgwDownloadUpdates_RunWorkerCompleted);
            // 
            // bgwScan
            // 
            this.bgwScan.WorkerSupportsCancellation = true;
            this.bgwScan.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bgwScan_DoWork);
            this.bgwScan.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.bgwScan_RunWorkerCompleted);
            // 
            // bgwCleanSpyware
            // 
            this.bgwCleanSpyware.DoWork += new System.ComponentModel.DoWorkEventHandler(this.BackgroundWorker_Cleanspyware_DoWork);
            this.bgwCleanSpyware.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.BackgroundWorker_Cleanspyware_RunWorkerCompleted);
            // 
            // bgwCleanOptionalItems
            // 
            this.bgwCleanOptionalItems.DoWork += new System.ComponentModel.DoWorkEventHandler(this.BackgroundWorker_Cleanspyware_DoWork);
            this.bgwCleanOptionalItems.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.BackgroundWorker_Cleanspyware_RunWorkerCompleted);
            // 
            // bgwAutoUpdateChecker
            // 
            this.bgwAutoUpdateChecker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bgwAutoUpdateChecker_DoWork);
            // 
            // bgwAutoExpireChecker
            // 
            this.bgwAutoExpireChecker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bgwAutoExpireChecker_DoWork);
            // 
            // frmMain
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(770, 570);
            this.Controls.Add(this.webMainWindow);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.Name = "frmMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "frmMain";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.AppClosingEnv);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.AppClosing);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.frmMain_HelpRequested);
            this.Shown += new System.EventHandler(this._webframeMainWindow_DocumentCompleted);
            this.NotifyIconContextMenu.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.ToolStripMenuItem mnuShowProgress;
    }
}
