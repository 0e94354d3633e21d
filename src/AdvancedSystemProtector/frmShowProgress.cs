/*
 * Shows a small captionless tool window with a bold, centred message above a marquee progress bar.
 * The Show overloads set the message and a title loaded from resources, then show the window owned
 * by the caller. The UpdateStatus methods change the message through UIThread so they can be
 * called while work is in progress.
 */
using System.Drawing;
using System.Windows.Forms;
using ScanEngine.Utils;

namespace AdvancedSystemProtector
{
    public class frmShowProgress : Form
    {
        #region " Event Delaration "

        /// <summary>
        /// Subscribers get a flag saying whether progress was aborted; frmShowTransDialog copies it
        /// into its Stop property.
        /// </summary>
        public delegate void delAbortProgress(bool bAborted);
        public event delAbortProgress AbortProgressEvent;

        #endregion

        private CUtils m_oUtils;
        private System.ComponentModel.IContainer components;
        private CustomPanel pnlMain;
        private Label lblMessage;
        private PictureBox picBottomRight;
        private PictureBox picBottomLeft;
        private ProgressBar pbProgress;

        public frmShowProgress()
        {
            m_oUtils = new CUtils();
            InitializeComponent();
        }

        /// <summary>
        /// The window is centred on its parent before it is shown. Both branches end in
        /// Show(owner); only the non-AVI path pumps pending messages first.
        /// </summary>
        public void Show(IWin32Window owner, string sMessage, bool ShowFixingAvi, string sAviName, bool ShowCloseButton)
        {
            CenterToParent();
            StartPosition = FormStartPosition.CenterParent;
            lblMessage.Text = sMessage;
            Text = ScanEngine.Core.cResourceManager.LoadString("Constants.UI.ProgressDlgTitle");
            if (ShowFixingAvi)
            {
                Show(owner);
                return;
            }
            Application.DoEvents();
            Show(owner);
        }

        public void Show(IWin32Window owner, string sMessage)
        {
            Show(owner, sMessage, false, null, false);
        }

        public void Show(IWin32Window owner, string sMessage, bool ShowCloseButton)
        {
            Show(owner, sMessage, false, null, ShowCloseButton);
        }

        /// <summary>
        /// Refresh repaints the label at once instead of waiting for the message loop.
        /// </summary>
        public void UpdateStatus(string sMessage)
        {
            lblMessage.UIThread(() => lblMessage.Text = sMessage);
            lblMessage.Refresh();
        }

        /// <summary>
        /// DoEvents lets the new text paint even while the caller keeps the UI thread busy.
        /// </summary>
        public void UpdateStatus(string sMessage, Bitmap oImagetoDisplay)
        {
            lblMessage.UIThread(() => lblMessage.Text = sMessage);
            Application.DoEvents();
        }

        private void frmShowProgress_FormClosing(object sender, FormClosingEventArgs e)
        {
        }

        public void CloseAll()
        {
        }

        private void frmShowProgress_Load(object sender, System.EventArgs e)
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The label fills the top 69 px and the bar sits at y=78. The Marquee style animates
        /// without a value, so no percentage is ever set.
        /// </summary>
        private void InitializeComponent()
        {
            pnlMain = new CustomPanel();
            picBottomRight = new PictureBox();
            picBottomLeft = new PictureBox();
            lblMessage = new Label();
            pbProgress = new ProgressBar();
            pnlMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)picBottomRight).BeginInit();
            ((System.ComponentModel.ISupportInitialize)picBottomLeft).BeginInit();
            SuspendLayout();
            // 
            // pnlMain
            // 
            pnlMain.BackColor = Color.Transparent;
            pnlMain.BackColor2 = Color.Transparent;
            pnlMain.BackgroundImageLayout = ImageLayout.Stretch;
            pnlMain.BorderColor = Color.Black;
            pnlMain.BorderWidth = 0;
            pnlMain.Controls.Add(pbProgress);
            pnlMain.Controls.Add(picBottomRight);
            pnlMain.Controls.Add(picBottomLeft);
            pnlMain.Controls.Add(lblMessage);
            pnlMain.Dock = DockStyle.Fill;
            pnlMain.Location = new Point(0, 0);
            pnlMain.Name = "pnlMain";
            pnlMain.Size = new Size(398, 109);
            pnlMain.TabIndex = 0;
            // 
            // picBottomRight
            // 
            picBottomRight.Location = new Point(644, 394);
            picBottomRight.Name = "picBottomRight";
            picBottomRight.Size = new Size(6, 6);
            picBottomRight.TabIndex = 103;
            picBottomRight.TabStop = false;
            // 
            // picBottomLeft
            // 
            picBottomLeft.Location = new Point(0, 394);
            picBottomLeft.Name = "picBottomLeft";
            picBottomLeft.Size = new Size(6, 6);
            picBottomLeft.TabIndex = 102;
            picBottomLeft.TabStop = false;
            // 
            // lblMessage
            // 
            lblMessage.CausesValidation = false;
            lblMessage.Font = new Font(FontFamily.GenericSansSerif, 12f, FontStyle.Bold, GraphicsUnit.Pixel);
            lblMessage.Location = new Point(0, 0);
            lblMessage.Name = "lblMessage";
            lblMessage.Size = new Size(398, 69);
            lblMessage.TabIndex = 1;
            lblMessage.Text = string.Empty;
            lblMessage.TextAlign = ContentAlignment.MiddleCenter;
            lblMessage.UseCompatibleTextRendering = true;
            // 
            // pbProgress
            // 
            pbProgress.Location = new Point(21, 78);
            pbProgress.MarqueeAnimationSpeed = 25;
            pbProgress.Name = "pbProgress";
            pbProgress.Size = new Size(345, 18);
            pbProgress.Style = ProgressBarStyle.Marquee;
            pbProgress.TabIndex = 104;
            // 
            // frmShowProgress
            // 
            AutoScaleMode = AutoScaleMode.None;
            ClientSize = new Size(398, 109);
            ControlBox = false;
            Controls.Add(pnlMain);
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            MaximizeBox = false;
            Name = "frmShowProgress";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = string.Empty;
            Load += frmShowProgress_Load;
            FormClosing += frmShowProgress_FormClosing;
            pnlMain.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)picBottomRight).EndInit();
            ((System.ComponentModel.ISupportInitialize)picBottomLeft).EndInit();
            ResumeLayout(false);
        }
    }
}
