/*
 * Builds a borderless, topmost popup that reports the outcome of a virus scan, with text that
 * depends on whether the product is registered. The constructors build the controls and fill in
 * localized strings through LoadStrings. OnLoad places the window beside the taskbar and slides it
 * into view. The two buttons close the form. The caller can then read ShowResults, which is set
 * only by the clean button, and NeverShowDialog, which mirrors the check box, to decide what to do
 * next.
 */
using System;
using System.Drawing;
using System.Timers;
using System.Windows.Forms;
using System.ComponentModel;
using ScanEngine.Utils;
using ScanEngine.Core;
using ScanEngine;

namespace AdvancedSystemProtector.Nags
{
    /// <summary>
    /// This is the original result form -- ResultRoaster -- after virus scan. This just shows the statistics of virus scan.
    /// </summary>
    public class frmResultRoaster : Form
    {
        CUtils m_CommonUtils = new CUtils();
        private string[] lstArgsList = new string[0];
        private cTaskbar m_cTaskbar = new cTaskbar();
        /// <summary>
        /// Starts as Unknown and is replaced with the detected taskbar edge each time OnLoad runs.
        /// </summary>
        private cTaskbar.TaskbarPosition m_arPos = cTaskbar.TaskbarPosition.Unknown;

        private System.Timers.Timer timer = new System.Timers.Timer();
        private IContainer components;
        private CustomPanel custPanelMain;
        private CustomPanel titlePanel;
        private Panel panelCheckBox;
        /// <summary>
        /// Inner check box.
        /// </summary>
        public cCheckBox chkDontAskAgain;
        private Panel titleBar;
        private cButton btnClose;
        private cLabel lblTitle;
        private cLabel arrow1;
        private cLabel arrow2;
        private cLabel arrow3;
        private cLabel text3;
        private cMultiResButton btnClean;
        private PictureBox clock;
        private FlowLayoutPanel flowLayoutPanel1;
        private Label label1;
        private PictureBox pictureBox1;
        /// <summary>
        /// A public property to store if the result form should be shown or not.
        /// This is used to just show results of the virus scan done behind the GUI.
        /// </summary>
        public bool ShowResults { get; set; }

        /// <summary>
        /// A public property to store if the dialog sould never be shown ever.
        /// </summary>
        public bool NeverShowDialog { get; set; }

        /// <summary>
        /// Stays 0 unless the counting constructor sets it, so the parameterless path formats a
        /// count of 0 into arrow2.
        /// </summary>
        int infectionsFound = 0;

        /// <summary>
        /// Constructor with count of infection found/
        /// </summary>
        /// <param name="nInfectionsFound"></param>
        public frmResultRoaster(int nInfectionsFound)
            : this()
        {
            // The chained parameterless constructor has already run LoadStrings while this was
            // still 0. Example: new frmResultRoaster(3) first formats 0 into arrow2, and the
            // second LoadStrings below replaces it with 3.
            infectionsFound = nInfectionsFound;

            LoadStrings();
        }

        /// <summary>
        /// Constructor
        /// </summary>

        public frmResultRoaster()
        {
            try
            {
                // Must run before anything below, since every control field is null until the
                // designer code creates it.
                this.InitializeComponent();

                //initially don't show results
                this.NeverShowDialog = this.ShowResults = false;

                //Need to reset fonts to prevent some regional languages from not displaying properly.

                frmMain.ResetFontSizeForTabControl(ref arrow1);
                frmMain.ResetFontSizeForTabControl(ref arrow2);
                frmMain.ResetFontSizeForTabControl(ref arrow3);


                // Runs with infectionsFound still 0. Any exception here or above is logged rather
                // than thrown, so the form can still be constructed half-initialized.
                LoadStrings();

                //Refresh form
                this.Refresh();
            }
            catch (System.Exception ex)
            {
                m_CommonUtils.WriteToFile(String.Format("[{0}] Exception in constructor: {1}", this.Name, ex.Message));
            }
        }

        /// <summary>
        /// Load language strings for the control's display.
        /// </summary>
        private void LoadStrings()
        {
            // Chooses one of two layouts from the registration flag. An unregistered user gets the
            // trial layout with the clock and label1. A registered user gets the infection layout
            // with text3 and the formatted count.
            try
            {
                //check if registered or activated
                if (ScanEngine.cGlobal.cRegDetails.IsRegistered == false)
                {                    

                         clock.Visible = true;
                        text3.Visible = false;
                        
                            //re-assign form text
                            lblTitle.Text = cResourceManager.LoadString("IDS_LBL_ACTIVATETOGETFULLPROTECTION");
                            // Picks the days wording when more than 24 hours remain, and the hours
                            // wording otherwise. Example: 30 returns the days string, while
                            // exactly 24 returns the hours string.
                            if (frmMain.ParseDateToTimeInHours() > 24)
                            {
                                label1.Text = cResourceManager.LoadString("IDS_LBL_DAYSLEFTTOTRIAL");
                            }
                            else
                            {
                                label1.Text = cResourceManager.LoadString("IDS_HOURSLEFTTOTRIAL");
                            }
                                arrow1.Text = cResourceManager.LoadString("IDS_CLEANPC");
                                // The arrow labels are auto-sized inside a flow panel, so the
                                // empty text leaves arrow2 with next to no width and arrow3
                                // follows arrow1.
                                arrow2.Text = "";
                                arrow3.Text = cResourceManager.LoadString("IDS_PROTECT");
                            chkDontAskAgain.Text = cResourceManager.LoadString("IDS_NEVERTHISWINDOWAGAIN");
                            //re-assign button text
                            btnClean.Text = cResourceManager.LoadString("IDS_STARTYOURFREETRIAL");

                            // For every language other than en-US, the clock icon is hidden and
                            // label1 moves left from its designer position of x=42 to x=5, taking
                            // the space the icon used. A few languages then get a smaller or
                            // larger pixel font so the trial text fits.
                            if (ScanEngine.cGlobal.oScanSettings.CurrentLangSettings.NameAbbv.ToString() != "en-US")
                            {
                                clock.Visible = false;
                                label1.Location = new System.Drawing.Point(5, 54);
                                if (ScanEngine.cGlobal.oScanSettings.CurrentLangSettings.NameAbbv.ToString() == "ms-MY" || ScanEngine.cGlobal.oScanSettings.CurrentLangSettings.NameAbbv.ToString() == "zh-TW")
                                {
                                    label1.Font = new Font("Tahoma", 10, GraphicsUnit.Pixel);
                                }
                                else if (ScanEngine.cGlobal.oScanSettings.CurrentLangSettings.NameAbbv.ToString() == "zh-CN")
                                {
                                    label1.Font = new Font("Tahoma", 8, GraphicsUnit.Pixel);
                                    // zh-CN moves label1 further, to x=1, in addition to using the
                                    // smallest font.
                                    label1.Location = new System.Drawing.Point(1, 54);
                                }
                                else if (ScanEngine.cGlobal.oScanSettings.CurrentLangSettings.NameAbbv.ToString() == "it-IT")
                                {
                                    label1.Font = new Font("Tahoma", 11, GraphicsUnit.Pixel);
                                }
                            }
                       
                }
                else
                {

                    text3.Visible = true;
                    clock.Visible = false;
                    label1.Visible = false;

                    //re-assign form text
                    lblTitle.Text = cResourceManager.LoadString("IDS_LBL_COMPUTERINFECTED");
                    text3.Text = cResourceManager.LoadString("IDS_LBL_AUTOFIXINFECTIONS");
                        arrow1.Text = cResourceManager.LoadString("IDS_INFECTIONS_FOUND");
                        // The loaded string is used as a format pattern with infectionsFound as
                        // argument {0}.
                        arrow2.Text = string.Format(cResourceManager.LoadString("IDS_WE_FOUND_COUNT_VIRUSES"), infectionsFound);
                        arrow3.Text = cResourceManager.LoadString("IDS_PROTECT");
                    chkDontAskAgain.Text = cResourceManager.LoadString("IDS_NEVERTHISWINDOWAGAIN");
                    //re-assign button text
                    btnClean.Text = cResourceManager.LoadString("IDS_BTN_CLEAN");
                    
                }

                //Refresh form
                this.Refresh();
            }
            catch (System.Exception ex)
            {
                // Unlike the other methods in this form, which log to file, a failure here shows
                // the full exception text to the user.
                MessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// Close this window when the timer elapses.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="ea"></param>
        private void timer_Elapsed(Object sender, ElapsedEventArgs ea)
        {

            // Stops the timer first so it cannot raise Elapsed again while the close is in
            // progress. Elapsed can run off the UI thread, which is why it goes through CloseApp.
            timer.Stop();
            CloseApp();
        }

        /// <summary>
        /// Method to close the desktop alert window.
        /// This is a thread-safe method.
        /// </summary>
        public void CloseApp()
        {
            try
            {
                // When called from a non-UI thread, the same method is re-entered on the form's
                // thread through Invoke, and this call returns without closing. Any exception,
                // including one from Invoke after the handle is gone, is only logged.
                if (InvokeRequired)
                {
                    Invoke(new MethodInvoker(CloseApp));
                    return;
                }

                Close();
            }
            catch (System.Exception ex)
            {
                m_CommonUtils.WriteToFile(String.Format("[{0}] Exception in CloseApp: {1}", this.Name, ex.Message));
            }
        }

        /// <summary>
        /// Animate this control as its shown on screen.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLoad(EventArgs e)
        {
            //Called before the call to the base class, to prevent the annoying flick
            try
            {
                this.Refresh();
                this.Invalidate();

                int offset = 0;

                // The taskbar edge decides where the popup sits. With Unknown, neither branch runs
                // and Location keeps whatever value it already has.
                m_arPos = m_cTaskbar.Position;

                //if the taskbar is docked to the top or to the bottom...
                if (m_arPos == cTaskbar.TaskbarPosition.Bottom || m_arPos == cTaskbar.TaskbarPosition.Top)
                {
                    offset = m_cTaskbar.Bounds.Height;

                    //if the taskbar is docked to the top...
                    if (m_arPos == cTaskbar.TaskbarPosition.Top)
                    {
                        Location = new Point(m_cTaskbar.Bounds.Width - this.Width, offset);
                    }
                    //if the taskbar is docked to the bottom...
                    else
                    {
                        // Puts the form's bottom edge on the taskbar's top edge. Example: a bottom
                        // taskbar with Y=1040 and height 40, and a form 288 high, gives y = 1040 +
                        // 40 - 288 - 40 = 752, and the form ends at 1040.
                        Location = new Point(m_cTaskbar.Bounds.Width - this.Width, /*start at the top of the task bar...*/m_cTaskbar.Bounds.Y + m_cTaskbar.Bounds.Height - this.Height - offset);
                    }

                }
                //if the taskbar is docked to the left or to the right...
                else if (m_arPos == cTaskbar.TaskbarPosition.Left || m_arPos == cTaskbar.TaskbarPosition.Right)
                {
                    offset = m_cTaskbar.Bounds.Width;
                    //if the taskbar is docked to the right...
                    if (m_arPos == cTaskbar.TaskbarPosition.Right)
                    {
                        // Bounds.X + Bounds.Width - offset reduces to Bounds.X, so the form's
                        // right edge touches the taskbar's left edge. The form sits at the bottom,
                        // using Bounds.Height as the screen height.
                        Location = new Point(/*start at the left of the task bar...*/m_cTaskbar.Bounds.X + m_cTaskbar.Bounds.Width - this.Width - offset, m_cTaskbar.Bounds.Height - this.Height);
                    }
                    //if the taskbar is docked to the left
                    else
                        Location = new Point(offset, m_cTaskbar.Bounds.Height - this.Height);

                }

                //Hide the form before animating just in case it is shown on top when animation begins
                this.Hide();

                //set control properties
                this.FormBorderStyle = FormBorderStyle.None;
                this.TopMost = true;

                //Refresh form
                this.Invalidate();
                this.Refresh();

                // If anything above throws, execution jumps to the catch and this call is skipped,
                // so Load handlers do not run.
                base.OnLoad(e);

                //Animate
                cWin32APIs.AnimateWindow(this.Handle/*window handle*/, 1500/*total animation duration, in ms*/, cEnums.AnimateWindowFlags.AW_VER_NEGATIVE
                                                              | cEnums.AnimateWindowFlags.AW_ACTIVATE | cEnums.AnimateWindowFlags.AW_SLIDE);

                //Refresh form
                this.Invalidate();
                this.Refresh();

            }
            catch (System.Exception ex)
            {
                // Logs ex.ToString() with the stack trace, whereas the constructor and CloseApp
                // log only the message.
                m_CommonUtils.WriteToFile(String.Format("[{0}] Exception in overriden OnLoad: {1}", this.Name, ex.ToString()));
            }
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            // ShowResults is left false, so the caller can tell a dismissal apart from a clean
            // request.
            this.UIThread(new Action(CloseApp_Clicked));
        }

        private void btnClean_Click(object sender, EventArgs e)
        {
            // Set before closing so that the flag is already true when code waiting on the close
            // reads it.
            this.ShowResults = true;
            this.UIThread(new Action(CleanNow_Clicked));
        }

        
        private void chkDontAskAgain_Click(object sender, EventArgs e)
        {
            // Reassigned on every click, so unchecking the box sets NeverShowDialog back to false.
            this.NeverShowDialog = this.chkDontAskAgain.Checked;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Fixed pixel layout for a 295 by 288 window with no autoscaling. LoadStrings later
        /// overrides the visibility, text and, in some cases, the position and font of label1,
        /// clock and text3.
        /// </summary>
        private void InitializeComponent()
        {
            this.custPanelMain = new CustomPanel();
            this.label1 = new System.Windows.Forms.Label();
            this.clock = new System.Windows.Forms.PictureBox();
            this.btnClean = new System.Windows.Forms.cMultiResButton();
            this.text3 = new System.Windows.Forms.cLabel();
            this.titlePanel = new CustomPanel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.arrow1 = new System.Windows.Forms.cLabel();
            this.arrow2 = new System.Windows.Forms.cLabel();
            this.arrow3 = new System.Windows.Forms.cLabel();
            this.panelCheckBox = new System.Windows.Forms.Panel();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.chkDontAskAgain = new System.Windows.Forms.cCheckBox();
            this.titleBar = new System.Windows.Forms.Panel();
            this.btnClose = new System.Windows.Forms.cButton();
            this.lblTitle = new System.Windows.Forms.cLabel();
            this.custPanelMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.clock)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnClean)).BeginInit();
            this.titlePanel.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.panelCheckBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.titleBar.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.btnClose)).BeginInit();
            this.SuspendLayout();
            // 
            // custPanelMain
            // 
            this.custPanelMain.BorderColor = System.Drawing.Color.Black;
            this.custPanelMain.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.custPanelMain.Controls.Add(this.label1);
            this.custPanelMain.Controls.Add(this.clock);
            this.custPanelMain.Controls.Add(this.btnClean);
            this.custPanelMain.Controls.Add(this.text3);
            this.custPanelMain.Controls.Add(this.titlePanel);
            this.custPanelMain.Controls.Add(this.panelCheckBox);
            this.custPanelMain.Controls.Add(this.titleBar);
            this.custPanelMain.Curvature = 1;
            this.custPanelMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.custPanelMain.Location = new System.Drawing.Point(0, 0);
            this.custPanelMain.Name = "custPanelMain";
            this.custPanelMain.Size = new System.Drawing.Size(295, 288);
            this.custPanelMain.TabIndex = 0;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.label1.Location = new System.Drawing.Point(42, 54);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(41, 15);
            this.label1.TabIndex = 21;
            this.label1.Text = "label1";
            // 
            // clock
            // 
            this.clock.Image = global::AdvancedSystemProtector.Properties.Resources.clock;
            this.clock.Location = new System.Drawing.Point(7, 45);
            this.clock.Name = "clock";
            this.clock.Size = new System.Drawing.Size(32, 32);
            this.clock.TabIndex = 20;
            this.clock.TabStop = false;
            // 
            // btnClean
            // 
            this.btnClean.DecreaseFontSizeAccordingToContent = true;
            this.btnClean.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnClean.DisabledFont = null;
            this.btnClean.DisabledForeColor = System.Drawing.Color.Empty;
            this.btnClean.DisabledIcon = null;
            this.btnClean.DownFont = new System.Drawing.Font("Tahoma", 15F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.btnClean.DownForeColor = System.Drawing.Color.White;
            this.btnClean.DownIcon = null;
            this.btnClean.Font = new System.Drawing.Font("Tahoma", 15F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.btnClean.ForeColor = System.Drawing.Color.White;
            this.btnClean.HoverFont = new System.Drawing.Font("Tahoma", 15F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.btnClean.HoverForeColor = System.Drawing.Color.White;
            this.btnClean.HoverIcon = null;
            this.btnClean.IconLeft = 0F;
            this.btnClean.IconTop = 0F;
            this.btnClean.ImageContainsDisableImage = false;
            this.btnClean.LeftImage = global::AdvancedSystemProtector.Properties.Resources.cleannow_left;
            this.btnClean.Location = new System.Drawing.Point(84, 187);
            this.btnClean.MiddleImage = global::AdvancedSystemProtector.Properties.Resources.cleannow_middle;
            this.btnClean.MinimumFontSize = 7F;
            this.btnClean.Name = "btnClean";
            this.btnClean.NormalFont = new System.Drawing.Font("Tahoma", 15F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.btnClean.NormalForeColor = System.Drawing.Color.White;
            this.btnClean.NormalIcon = null;
            this.btnClean.RightImage = global::AdvancedSystemProtector.Properties.Resources.cleannow_right;
            this.btnClean.Size = new System.Drawing.Size(119, 36);
            this.btnClean.TabIndex = 19;
            this.btnClean.TabStop = false;
            this.btnClean.Text = "text3";
            this.btnClean.TextLeft = 0F;
            this.btnClean.TextTop = 0F;
            this.btnClean.ThreePartImage = true;
            this.btnClean.UseIconLeft = false;
            this.btnClean.UseIconTop = false;
            this.btnClean.UseTextLeft = false;
            this.btnClean.UseTextTop = false;
            this.btnClean.Click += new System.EventHandler(this.btnClean_Click);
            // 
            // text3
            // 
            this.text3.AlternateFont = null;
            this.text3.AutoSize = true;
            this.text3.BackColor = System.Drawing.Color.Transparent;
            this.text3.Font = new System.Drawing.Font("Tahoma", 15F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.text3.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(185)))), ((int)(((byte)(24)))), ((int)(((byte)(24)))));
            this.text3.Location = new System.Drawing.Point(81, 51);
            this.text3.MainFont = null;
            this.text3.Name = "text3";
            this.text3.Size = new System.Drawing.Size(81, 22);
            this.text3.TabIndex = 15;
            this.text3.Text = "text3";
            this.text3.UseCompatibleTextRendering = true;
            // 
            // titlePanel
            // 
            this.titlePanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(255)))), ((int)(((byte)(231)))));
            this.titlePanel.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(227)))), ((int)(((byte)(227)))), ((int)(((byte)(227)))));
            this.titlePanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.titlePanel.Controls.Add(this.flowLayoutPanel1);
            this.titlePanel.Curvature = 5;
            this.titlePanel.Location = new System.Drawing.Point(8, 81);
            this.titlePanel.Name = "titlePanel";
            this.titlePanel.Size = new System.Drawing.Size(279, 92);
            this.titlePanel.TabIndex = 18;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.arrow1);
            this.flowLayoutPanel1.Controls.Add(this.arrow2);
            this.flowLayoutPanel1.Controls.Add(this.arrow3);
            this.flowLayoutPanel1.Location = new System.Drawing.Point(8, 8);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(265, 81);
            this.flowLayoutPanel1.TabIndex = 0;
            // 
            // arrow1
            // 
            this.arrow1.AlternateFont = null;
            this.arrow1.AutoSize = true;
            this.arrow1.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.arrow1.Location = new System.Drawing.Point(1, 0);
            this.arrow1.MainFont = null;
            this.arrow1.Margin = new System.Windows.Forms.Padding(1, 0, 1, 0);
            this.arrow1.Name = "arrow1";
            this.arrow1.Size = new System.Drawing.Size(46, 17);
            this.arrow1.TabIndex = 0;
            this.arrow1.Text = "arrow1";
            this.arrow1.UseCompatibleTextRendering = true;
            // 
            // arrow2
            // 
            this.arrow2.AlternateFont = null;
            this.arrow2.AutoSize = true;
            this.arrow2.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.arrow2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(128)))), ((int)(((byte)(40)))));
            this.arrow2.Location = new System.Drawing.Point(49, 0);
            this.arrow2.MainFont = null;
            this.arrow2.Margin = new System.Windows.Forms.Padding(1, 0, 1, 0);
            this.arrow2.Name = "arrow2";
            this.arrow2.Size = new System.Drawing.Size(46, 17);
            this.arrow2.TabIndex = 1;
            this.arrow2.Text = "arrow2";
            this.arrow2.UseCompatibleTextRendering = true;
            // 
            // arrow3
            // 
            this.arrow3.AlternateFont = null;
            this.arrow3.AutoSize = true;
            this.arrow3.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.arrow3.Location = new System.Drawing.Point(97, 0);
            this.arrow3.MainFont = null;
            this.arrow3.Margin = new System.Windows.Forms.Padding(1, 0, 1, 0);
            this.arrow3.Name = "arrow3";
            this.arrow3.Size = new System.Drawing.Size(46, 17);
            this.arrow3.TabIndex = 2;
            this.arrow3.Text = "arrow3";
            this.arrow3.UseCompatibleTextRendering = true;
            // 
            // panelCheckBox
            // 
            this.panelCheckBox.BackgroundImage = global::AdvancedSystemProtector.Properties.Resources.popup_footor;
            this.panelCheckBox.Controls.Add(this.pictureBox1);
            this.panelCheckBox.Controls.Add(this.chkDontAskAgain);
            this.panelCheckBox.Location = new System.Drawing.Point(1, 239);
            this.panelCheckBox.Name = "panelCheckBox";
            this.panelCheckBox.Size = new System.Drawing.Size(293, 48);
            this.panelCheckBox.TabIndex = 17;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::AdvancedSystemProtector.Properties.Resources.mgcp_popup;
            this.pictureBox1.Location = new System.Drawing.Point(197, 0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(95, 48);
            this.pictureBox1.TabIndex = 20;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.Visible = false;
            // 
            // chkDontAskAgain
            // 
            this.chkDontAskAgain.BackColor = System.Drawing.Color.Transparent;
            this.chkDontAskAgain.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.chkDontAskAgain.Location = new System.Drawing.Point(11, 11);
            this.chkDontAskAgain.Name = "chkDontAskAgain";
            this.chkDontAskAgain.Size = new System.Drawing.Size(177, 30);
            this.chkDontAskAgain.TabIndex = 8;
            this.chkDontAskAgain.Text = "chkDontAskAgain";
            this.chkDontAskAgain.UseCompatibleTextRendering = true;
            this.chkDontAskAgain.UseVisualStyleBackColor = false;
            this.chkDontAskAgain.Click += new System.EventHandler(this.chkDontAskAgain_Click);
            // 
            // titleBar
            // 
            this.titleBar.AutoSize = true;
            this.titleBar.BackgroundImage = global::AdvancedSystemProtector.Properties.Resources.poup_top;
            this.titleBar.Controls.Add(this.btnClose);
            this.titleBar.Controls.Add(this.lblTitle);
            this.titleBar.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.titleBar.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.titleBar.Location = new System.Drawing.Point(1, 1);
            this.titleBar.Margin = new System.Windows.Forms.Padding(0);
            this.titleBar.Name = "titleBar";
            this.titleBar.Size = new System.Drawing.Size(293, 38);
            this.titleBar.TabIndex = 16;
            // 
            // btnClose
            // 
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnClose.DisabledFont = null;
            this.btnClose.DisabledForeColor = System.Drawing.Color.Empty;
            this.btnClose.DisabledIcon = null;
            this.btnClose.DisabledImage = null;
            this.btnClose.DownFont = null;
            this.btnClose.DownForeColor = System.Drawing.Color.Empty;
            this.btnClose.DownIcon = null;
            this.btnClose.DownImage = global::AdvancedSystemProtector.Properties.Resources.btn_close_d;
            this.btnClose.HoverFont = null;
            this.btnClose.HoverForeColor = System.Drawing.Color.Empty;
            this.btnClose.HoverIcon = null;
            this.btnClose.HoverImage = global::AdvancedSystemProtector.Properties.Resources.btn_close_h;
            this.btnClose.IconLeft = 0F;
            this.btnClose.IconTop = 0F;
            this.btnClose.Location = new System.Drawing.Point(258, 5);
            this.btnClose.Name = "btnClose";
            this.btnClose.NormalFont = null;
            this.btnClose.NormalForeColor = System.Drawing.Color.Empty;
            this.btnClose.NormalIcon = null;
            this.btnClose.NormalImage = global::AdvancedSystemProtector.Properties.Resources.btn_close_n;
            this.btnClose.Size = new System.Drawing.Size(31, 17);
            this.btnClose.TabIndex = 14;
            this.btnClose.TabStop = false;
            this.btnClose.TextLeft = 0F;
            this.btnClose.TextTop = 0F;
            this.btnClose.UseIconLeft = false;
            this.btnClose.UseIconTop = false;
            this.btnClose.UseTextLeft = false;
            this.btnClose.UseTextTop = false;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // lblTitle
            // 
            this.lblTitle.AlternateFont = null;
            this.lblTitle.BackColor = System.Drawing.Color.Transparent;
            this.lblTitle.Font = new System.Drawing.Font("Tahoma", 15F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.lblTitle.ForeColor = System.Drawing.Color.White;
            this.lblTitle.Location = new System.Drawing.Point(33, 9);
            this.lblTitle.MainFont = null;
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(208, 22);
            this.lblTitle.TabIndex = 5;
            this.lblTitle.Text = "lblTitle";
            this.lblTitle.UseCompatibleTextRendering = true;
            // 
            // frmResultRoaster
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(295, 288);
            this.Controls.Add(this.custPanelMain);
            this.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "frmResultRoaster";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "frmResultRoaster";
            this.TopMost = true;
            this.custPanelMain.ResumeLayout(false);
            this.custPanelMain.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.clock)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnClean)).EndInit();
            this.titlePanel.ResumeLayout(false);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.panelCheckBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.titleBar.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.btnClose)).EndInit();
            this.ResumeLayout(false);

        }

        #region Helper Methods

        /// <summary>
        /// Clicked on close button.
        /// This is a thread-safe method.
        /// </summary>

        private void CloseApp_Clicked()
        {
            // Behaves exactly like CleanNow_Clicked. Only ShowResults, which the clean click sets,
            // tells the two outcomes apart.
            Close();
        }

        /// <summary>
        /// Clean button pressed, close self.
        /// This is a thread-safe method.
        /// </summary>
        private void CleanNow_Clicked()
        {
            // Closes the form. Any follow-up cleaning is left to the caller, which checks
            // ShowResults.
            Close();
        }
        #endregion

       

    }

}
