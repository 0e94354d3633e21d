/*
 * Shows a borderless, topmost shield alert that slides in beside the taskbar and closes itself
 * after 30 seconds. Callers set the title, description and button text properties, and OnLoad
 * copies them into the labels and buttons, so they must be assigned before the form loads. The
 * constructor builds the controls, loads the localized header and checkbox text, and starts a
 * 30-second timer whose Elapsed handler disposes the form through CloseApp. OnLoad uses cTaskbar's
 * edge and bounds to place the window in the corner next to the taskbar, then slides it into view.
 * Failures are written as "Name:message" lines through CUtils.WriteToFile instead of being thrown.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Windows.Forms;
using ScanEngine.Core;
using ScanEngine.Utils;
using System.Timers;
using System.Drawing;
using AdvancedSystemProtector.Properties;

namespace AdvancedSystemProtector.Nags
{
    [ComVisible(true)]
    [PermissionSet(SecurityAction.Demand, Name="FullTrust")]
    public class frmShieldNotify : Form
    {
        private CUtils objUtilities;
        private string[] _Processes;
        /// <summary>
        /// objTaskBar supplies the taskbar edge and bounds that OnLoad reads, and oScreenLocation
        /// keeps that edge, starting as Unknown.
        /// </summary>
        private cTaskbar objTaskBar;
        private cTaskbar.TaskbarPosition oScreenLocation;
        /// <summary>
        /// This is the auto-close countdown, and it ticks only once because its Elapsed handler
        /// stops it before disposing.
        /// </summary>
        private System.Timers.Timer tmrCloseApp;
        private string _ShieldDescHeading;
        private string _ShieldDescDetail;
        private string _ShieldTitle;
        private string _AllowActionText;
        private string _BlockActionText;
        private string _ShieldActualDetail;

        private ScanEngine.Core.cEnums.eShieldType _ShieldType;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel pnlMain;
        public System.Windows.Forms.Label lblNagTitle;
        public System.Windows.Forms.Button cbtnAllow;
        public System.Windows.Forms.Button cbtnBlock;
        public System.Windows.Forms.cCheckBox chkDontAskAgain;
        private Panel panel1;
        private PictureBox pbLogo;
        private cLabel clblProtecting;
        public cLabel clblDesc;
        public cLabel clblDescHeading;

        #region Properties

        /// <summary>
        /// These values are only stored, and OnLoad copies them into the controls, so setting them
        /// after the form has loaded does not change what is shown.
        /// </summary>
        public string ShieldDescHeading
        {
            get
            {
                return _ShieldDescHeading;
            }
            set
            {
                _ShieldDescHeading = value;
            }
        }

        public string ShieldDescDetail
        {
            get
            {
                return _ShieldDescDetail;
            }
            set
            {
                _ShieldDescDetail = value;
            }
        }

        public string ShieldTitle
        {
            get
            {
                return _ShieldTitle;
            }
            set
            {
                _ShieldTitle = value;
            }
        }

        public string AllowActionText
        {
            get
            {
                return _AllowActionText;
            }
            set
            {
                _AllowActionText = value;
            }
        }

        public string BlockActionText
        {
            get
            {
                return _BlockActionText;
            }
            set
            {
                _BlockActionText = value;
            }
        }

        public string ShieldActualDetail
        {
            get
            {
                return _ShieldActualDetail;
            }
            set
            {
                _ShieldActualDetail = value;
            }
        }

        public ScanEngine.Core.cEnums.eShieldType ShieldType
        {
            get
            {
                return _ShieldType;
            }
            set
            {
                _ShieldType = value;
            }
        }
        #endregion

        public frmShieldNotify()
        {
            this.objUtilities = new ScanEngine.Utils.CUtils();

            this._Processes = new string[0];
            this.objTaskBar = new ScanEngine.Utils.cTaskbar();
            this.oScreenLocation = ScanEngine.Utils.cTaskbar.TaskbarPosition.Unknown;


            this.tmrCloseApp = new System.Timers.Timer();

            try
            {
                this.InitializeComponent();

                this.LoadStrings();

                // The countdown starts here at construction, not when the form is shown, so any
                // delay before Show shortens the visible time; 30000 ms is 30 seconds.
                this.tmrCloseApp.Interval = 30000D;
                this.tmrCloseApp.Elapsed += new ElapsedEventHandler(this.CloseApp_OnElapsed); // wire up the event
                this.tmrCloseApp.Start();
            }
            catch (Exception ex)
            {
                // If InitializeComponent or LoadStrings throws, the timer is never started and the
                // form will not close itself.
                this.objUtilities.WriteToFile(string.Format("{0}:{1}", this.Name, ex.Message));
            }
        }

        /// <summary>
        /// Replaces the designer text of the header and checkbox with localized strings; it needs
        /// the controls that InitializeComponent creates, so it must follow that call.
        /// </summary>
        private void LoadStrings()
        {
            try
            {

                clblProtecting.Text = cResourceManager.LoadString("IDS_SHIELD_APM_TITLE");
                chkDontAskAgain.Text = cResourceManager.LoadString("IDS_BUTTON_DONT_SHOW_NAGS");
            }
            catch (Exception ex)
            {
                this.objUtilities.WriteToFile(string.Format("{0}:{1}", this.Name, ex.Message));

            }
        }

        /// <summary>
        /// Chaining to the parameterless constructor means the controls already exist and the timer
        /// is already running when ShieldType is set.
        /// </summary>
        public frmShieldNotify(ScanEngine.Core.cEnums.eShieldType oShieldType)
            : this()
        {
            this.ShieldType = oShieldType;
        }

        private void CloseApp_OnElapsed(object sender, ElapsedEventArgs e)
        {
            // System.Timers.Timer raises Elapsed repeatedly by default, so stopping it first keeps
            // a second tick from disposing the form again.
            this.tmrCloseApp.Stop();

            CloseApp();
        }

        public void CloseApp()
        {
            try {
                    // Elapsed runs on a thread-pool thread because no SynchronizingObject is set,
                    // so the disposal is passed as a delegate to UIThread instead of running here
                    // directly.
                    this.UIThread(delegate
                    {
                 
                        base.Dispose();
                    });
            }
            catch (Exception ex)
            {
                objUtilities.WriteToFile(string.Format("{0}:{1}", this.Name, ex.Message));
            }
        }

        #region Events

        protected override void OnLoad(EventArgs e)
        {
            try
            {
                lblNagTitle.Text = this.ShieldTitle;
                clblDescHeading.Text = this.ShieldDescHeading;
                clblDesc.Text = this.ShieldDescDetail;

                cbtnAllow.Text = this.AllowActionText;
                cbtnBlock.Text = this.BlockActionText;
                int iPadding = 0;

                // The window is anchored to the corner at the far end of the taskbar's edge; if
                // the position is Unknown, neither branch runs and Location stays unchanged.
                oScreenLocation = this.objTaskBar.Position;
                if (oScreenLocation == cTaskbar.TaskbarPosition.Bottom || oScreenLocation == cTaskbar.TaskbarPosition.Top)
                {
                    iPadding = objTaskBar.Bounds.Height;

                    // For a bottom taskbar with bounds (0, 1040, 1920, 40) and this 449x262 form,
                    // X = 1920 - 449 = 1471 and Y = 1040 + 40 - 262 - 40 = 778; a top taskbar 40
                    // high gives Y = 40.
                    if (oScreenLocation == cTaskbar.TaskbarPosition.Top)
                        Location = new Point(objTaskBar.Bounds.Width - this.Width, iPadding);
                    else
                        Location = new Point(objTaskBar.Bounds.Width - this.Width, objTaskBar.Bounds.Y + objTaskBar.Bounds.Height - this.Height - iPadding);
                }
                else if (oScreenLocation == cTaskbar.TaskbarPosition.Left || oScreenLocation == cTaskbar.TaskbarPosition.Right)
                {
                    iPadding = objTaskBar.Bounds.Width;

                    // For a right taskbar with bounds (1860, 0, 60, 1080), X = 1860 + 60 - 449 -
                    // 60 = 1411 and Y = 1080 - 262 = 818; a left taskbar puts X at its width.
                    if (oScreenLocation == cTaskbar.TaskbarPosition.Right)
                        Location = new Point(objTaskBar.Bounds.X + objTaskBar.Bounds.Width - this.Width - iPadding, objTaskBar.Bounds.Height - this.Height);
                    else
                        Location = new Point(iPadding, objTaskBar.Bounds.Height - this.Height);
                }
                this.FormBorderStyle = FormBorderStyle.None;
                // AnimateWindow only reveals a window that is hidden, so the form is hidden first;
                // the slide then takes 2000 ms and activates the window.
                this.Hide();
                base.OnLoad(e);
                // Animate the dialog
                cWin32APIs.AnimateWindow(this.Handle, 2000, cEnums.AnimateWindowFlags.AW_VER_NEGATIVE | cEnums.AnimateWindowFlags.AW_ACTIVATE | cEnums.AnimateWindowFlags.AW_SLIDE);

            }
            catch (Exception ex)
            {
                // Unlike the other handlers, this one logs ex.ToString(), so the stack trace is
                // kept.
                objUtilities.WriteToFile(string.Format("{0}:{1}", this.Name, ex.ToString()));
            }
        }

        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // InitializeComponent never assigns components, so the child controls are released
            // through base.Dispose instead.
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
            this.pnlMain = new System.Windows.Forms.Panel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.pbLogo = new System.Windows.Forms.PictureBox();
            this.lblNagTitle = new System.Windows.Forms.Label();
            this.cbtnBlock = new System.Windows.Forms.Button();
            this.cbtnAllow = new System.Windows.Forms.Button();
            this.clblProtecting = new System.Windows.Forms.cLabel();
            this.clblDesc = new System.Windows.Forms.cLabel();
            this.clblDescHeading = new System.Windows.Forms.cLabel();
            this.chkDontAskAgain = new System.Windows.Forms.cCheckBox();
            this.pnlMain.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbLogo)).BeginInit();
            this.SuspendLayout();
            // 
            // pnlMain
            // 
            this.pnlMain.BackgroundImage = global::AdvancedSystemProtector.Properties.Resources.alert_nag;
            this.pnlMain.Controls.Add(this.panel1);
            this.pnlMain.Controls.Add(this.lblNagTitle);
            this.pnlMain.Controls.Add(this.clblDesc);
            this.pnlMain.Controls.Add(this.clblDescHeading);
            this.pnlMain.Controls.Add(this.cbtnBlock);
            this.pnlMain.Controls.Add(this.cbtnAllow);
            this.pnlMain.Controls.Add(this.chkDontAskAgain);
            this.pnlMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlMain.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.pnlMain.Location = new System.Drawing.Point(0, 0);
            this.pnlMain.Name = "pnlMain";
            this.pnlMain.Size = new System.Drawing.Size(449, 262);
            this.pnlMain.TabIndex = 0;
            // 
            // clblProtecting
            // 
            this.clblProtecting.AlternateFont = null;
            this.clblProtecting.AutoSize = true;
            this.clblProtecting.BackColor = System.Drawing.Color.Transparent;
            this.clblProtecting.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.clblProtecting.ForeColor = System.Drawing.Color.White;
            this.clblProtecting.Location = new System.Drawing.Point(41, 5);
            this.clblProtecting.MainFont = null;
            this.clblProtecting.Name = "clblProtecting";
            this.clblProtecting.Size = new System.Drawing.Size(135, 21);
            this.clblProtecting.TabIndex = 5;
            this.clblProtecting.Text = "SYSTEM PROTECTOR";
            this.clblProtecting.UseCompatibleTextRendering = true;
            // 
            // lblNagTitle
            // 
            this.lblNagTitle.BackColor = System.Drawing.Color.White;
            this.lblNagTitle.Font = new System.Drawing.Font("Verdana",12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblNagTitle.Location = new System.Drawing.Point(11, 77);
            this.lblNagTitle.Margin = new System.Windows.Forms.Padding(5, 10, 5, 5);
            this.lblNagTitle.Name = "lblNagTitle";
            this.lblNagTitle.Size = new System.Drawing.Size(427, 52);
            this.lblNagTitle.TabIndex = 2;
            this.lblNagTitle.UseCompatibleTextRendering = true;
            // 
            // chkDontAskAgain
            // 
            this.chkDontAskAgain.AutoSize = true;
            this.chkDontAskAgain.BackColor = System.Drawing.Color.Transparent;
            this.chkDontAskAgain.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.chkDontAskAgain.Location = new System.Drawing.Point(27, 226);
            this.chkDontAskAgain.Name = "chkDontAskAgain";
            this.chkDontAskAgain.Size = new System.Drawing.Size(129, 19);
            this.chkDontAskAgain.TabIndex = 2;
            this.chkDontAskAgain.Text = "Don\'t show alerts.";
            this.chkDontAskAgain.UseCompatibleTextRendering = true;
            this.chkDontAskAgain.UseVisualStyleBackColor = false;
            // 
            // cbtnBlock
            // 
            this.cbtnBlock.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.cbtnBlock.Location = new System.Drawing.Point(323, 223);
            this.cbtnBlock.Name = "cbtnBlock";
            this.cbtnBlock.Size = new System.Drawing.Size(90, 23);
            this.cbtnBlock.TabIndex = 1;
            this.cbtnBlock.Text = "&Block";
            this.cbtnBlock.UseCompatibleTextRendering = true;
            this.cbtnBlock.UseVisualStyleBackColor = true;
            // 
            // cbtnAllow
            // 
            this.cbtnAllow.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.cbtnAllow.Location = new System.Drawing.Point(216, 223);
            this.cbtnAllow.Name = "cbtnAllow";
            this.cbtnAllow.Size = new System.Drawing.Size(90, 23);
            this.cbtnAllow.TabIndex = 0;
            this.cbtnAllow.Text = "&Allow";
            this.cbtnAllow.UseCompatibleTextRendering = true;
            this.cbtnAllow.UseVisualStyleBackColor = true;
            // 
            // clblDesc
            // 
            this.clblDesc.AlternateFont = null;
            this.clblDesc.AutoEllipsis = true;
            this.clblDesc.BackColor = System.Drawing.Color.Transparent;
            this.clblDesc.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.clblDesc.Location = new System.Drawing.Point(14, 165);
            this.clblDesc.MainFont = null;
            this.clblDesc.Margin = new System.Windows.Forms.Padding(5);
            this.clblDesc.Name = "clblDesc";
            this.clblDesc.Size = new System.Drawing.Size(422, 44);
            this.clblDesc.TabIndex = 4;
            this.clblDesc.Text = "lblBoilDesc";
            this.clblDesc.UseCompatibleTextRendering = true;
            // 
            // clblDescHeading
            // 
            this.clblDescHeading.AlternateFont = null;
            this.clblDescHeading.BackColor = System.Drawing.Color.Transparent;
            this.clblDescHeading.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.clblDescHeading.Location = new System.Drawing.Point(14, 143);
            this.clblDescHeading.MainFont = null;
            this.clblDescHeading.Margin = new System.Windows.Forms.Padding(5);
            this.clblDescHeading.Name = "clblDescHeading";
            this.clblDescHeading.Size = new System.Drawing.Size(427, 18);
            this.clblDescHeading.TabIndex = 3;
            this.clblDescHeading.Text = "Operation details:";
            this.clblDescHeading.UseCompatibleTextRendering = true;
            // 
            // panel1
            // 
            this.panel1.AutoSize = true;
            this.panel1.BackgroundImage = global::AdvancedSystemProtector.Properties.Resources.red_strip_small;
            this.panel1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.panel1.Controls.Add(this.pbLogo);
            this.panel1.Controls.Add(this.clblProtecting);
            this.panel1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.panel1.Location = new System.Drawing.Point(6, 45);
            this.panel1.Margin = new System.Windows.Forms.Padding(0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(438, 29);
            this.panel1.TabIndex = 6;
            // 
            // pbLogo
            // 
            this.pbLogo.Image = global::AdvancedSystemProtector.Properties.Resources.alert_icon;
            this.pbLogo.Location = new System.Drawing.Point(8, 0);
            this.pbLogo.Name = "pbLogo";
            this.pbLogo.Size = new System.Drawing.Size(26, 26);
            this.pbLogo.TabIndex = 0;
            this.pbLogo.TabStop = false;
            // 
            // frmShieldNotify
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(449, 262);
            this.Controls.Add(this.pnlMain);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "frmShieldNotify";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "";
            this.TopMost = true;
            this.pnlMain.ResumeLayout(false);
            this.pnlMain.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbLogo)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion
    }
}
