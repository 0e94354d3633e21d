using System;
using System.Windows.Forms;
using System.Timers;
using System.Drawing;

namespace AdvancedSystemProtector.Nags
{
    /// <summary>
    /// Summary description for frmResultToaster.
    /// </summary>
    public class frmResultToasterNormal : System.Windows.Forms.Form
    {
		private ScanEngine.Utils.CUtils cUtils = new ScanEngine.Utils.CUtils();
		private string[] sFilesLocked = new string[] { };
		//Taskbar class to determine where the taskbar is and its window rectangle
		private ScanEngine.Utils.cTaskbar taskbar = new ScanEngine.Utils.cTaskbar();
		//Where the taskbar is relative to the user
		private ScanEngine.Utils.cTaskbar.TaskbarPosition sTaskbarPos = ScanEngine.Utils.cTaskbar.TaskbarPosition.Unknown;
		//Timer to kill the app if user is not responding
		private System.Timers.Timer tmrTimer = new System.Timers.Timer();
        private bool _bShowResults = false;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.cLabel cLblDescription;
        private System.Windows.Forms.LinkLabel lnklblActivateProduct;
        private System.Windows.Forms.PictureBox pctClose;

        public bool ShowResults
        {
            get { return _bShowResults; }
            set { _bShowResults = value; }
        }

        #region Constructor

        public frmResultToasterNormal()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            //Build the timer which would kill the application
            frmMain.ResetFontSizeForTabControl(ref cLblDescription);
            //The number of milliseconds in a second is 1000
            //We are wating 60 seconds or 1 minute before we kill the program
            tmrTimer.Interval = 1000 * 60 * 1;
            // System.Timers.Timer raises Elapsed on a thread-pool thread, not the UI thread, so
            // the handler must not touch the form directly; CloseApp marshals back with Invoke.
            tmrTimer.Elapsed += new ElapsedEventHandler(tmrExitTimer);
            // The one-minute countdown starts in the constructor, before the form is shown, so
            // time spent loading and sliding in counts toward the minute.
            tmrTimer.Start();

            this.Refresh();

            // Runs after InitializeComponent so the designer's placeholder text is replaced; any
            // failure is shown in a message box rather than logged.
            LoadStrings();
        }
        #endregion

        #region Methods

        #region LoadStrings
        private void LoadStrings()
        {
            try
            {
                cLblDescription.Text = string.Format("We detected that {0} is not activated. We recommend you buy {0} and activate it to fix the problem.", ScanEngine.cGlobal.GetProductNameFromDesc());
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString()); 
            }        
        }
        
        /// <summary>
        /// Stops the timer first so a second Elapsed cannot queue another close while this one is
        /// being marshalled.
        /// </summary>
        private void tmrExitTimer(object sender, ElapsedEventArgs e)
        {
            //Stop the timer
            tmrTimer.Stop(); 
            //Close the app
            CloseApp(); 
        }

        /// <summary>
        /// Safe to call from any thread: when called off the UI thread it re-enters itself through
        /// Invoke and returns, so Close only ever runs on the UI thread.
        /// </summary>
        public void CloseApp()
        {
            try
            {
                if (InvokeRequired)
                {
                    Invoke(new MethodInvoker(CloseApp));
                    return;
                }
                else
                {
                    this.Close();
                }
            }
            catch (Exception ex)
            {
                // Errors here are logged rather than shown, because this path usually runs from
                // the timer thread with no user present.
                cUtils.WriteToFile(String.Format("{0}: {1}", this.Name, ex.Message)); 
            }
  }
        #endregion

        #region OnLoad
        protected override void OnLoad(System.EventArgs e)
        {
            try
            {
                //Do a final refresh before we start animating the form
                this.Refresh();
                this.Invalidate();

                // Holds the taskbar's thickness, its height when horizontal or its width when
                // vertical, and is used to keep the toast clear of it.
                int widthOrHeight = 0;
                //Get the position of the taskbar to determine
                //where we slide the window from
                sTaskbarPos = taskbar.Position;
                //If the taskbar is at the bottom or top
                //we want to slide on Y axis
                if ((sTaskbarPos == ScanEngine.Utils.cTaskbar.TaskbarPosition.Bottom) || (sTaskbarPos == ScanEngine.Utils.cTaskbar.TaskbarPosition.Top))
                {
                    widthOrHeight = taskbar.Bounds.Height; //Used to see how high to draw
                    if (sTaskbarPos == ScanEngine.Utils.cTaskbar.TaskbarPosition.Top) //If at the top of the screen
                    {
                        // With the taskbar on top, the toast sits at the right edge just below it;
                        // for example, a 1920-wide bar and a 279-wide form give X = 1641.
                        this.Location = new Point((taskbar.Bounds.Width) - this.Width, widthOrHeight);
                    }
                    else //At the bottom
                    {
                        
                        // With the taskbar at the bottom, the toast's bottom edge is lifted by one
                        // bar thickness above the bar's bottom; for a bar at Y=1040 with height 40
                        // and a form 194 high, Y = 1080 - 194 - 40 = 846.
                        this.Location = new Point((taskbar.Bounds.Width) - this.Width, (taskbar.Bounds.Y + taskbar.Bounds.Height) - this.Height - widthOrHeight);
                    }
                }
                //If the taskbar is at the left or right
                //we want to slide on X axis
                else if ((sTaskbarPos == ScanEngine.Utils.cTaskbar.TaskbarPosition.Left) || (sTaskbarPos == ScanEngine.Utils.cTaskbar.TaskbarPosition.Right))
                {
                    widthOrHeight = taskbar.Bounds.Width;
                    //If at the right of the screen
                    if (sTaskbarPos == ScanEngine.Utils.cTaskbar.TaskbarPosition.Right)
                    {
                        // With the taskbar on the right, the toast is placed left of the bar by
                        // one bar width and aligned to the bottom of the bar's height.
                        this.Location = new Point((taskbar.Bounds.X + taskbar.Bounds.Width) - this.Width - widthOrHeight, ((taskbar.Bounds.Height) - this.Height));
                    }
                    else //At the left
                    {
                        this.Location = new Point(widthOrHeight, ((taskbar.Bounds.Height) - this.Height));
                    }
                }
                //Hide the form
                this.Hide();
                //Set the form border to none so we don't see it
                this.FormBorderStyle = FormBorderStyle.None;
                this.TopMost = true;
                //Bring it to the front so that we can see it animate
                this.Invalidate();
                this.Refresh();
                // base.OnLoad runs only after the position, border and TopMost are set, so Load
                // subscribers see the final placement before the slide begins.
                base.OnLoad(e);
                //Animate the form with a vertical negative axis animation
                //which will make it slide from the taskbar
            	ScanEngine.Core.cWin32APIs.AnimateWindow(Handle, 1500,ScanEngine.Core.cEnums.AnimateWindowFlags.AW_VER_NEGATIVE | ScanEngine.Core.cEnums.AnimateWindowFlags.AW_ACTIVATE | ScanEngine.Core.cEnums.AnimateWindowFlags.AW_SLIDE);
                this.Invalidate();
                this.Refresh();
            }
            catch (Exception ex)
            {
                //Anything written here would've been shown while the form was still running because of animate
                cUtils.WriteToFile(String.Format("{0}: {1}", this.Name, ex.ToString()));               
            }
        }
        #endregion

        #region Events

        #region Labels
        

        /// <summary>
        /// ShowResults lets the caller tell, after the form closes, that the user chose to activate
        /// rather than dismiss or time out.
        /// </summary>
        private void lnklblActivateProduct_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            ShowResults = true;
            // Close is routed through UIThread so this handler shares the same closing path as the
            // timer-driven close.
            this.UIThread(delegate
            {
                Close();
            });      
        }
        #endregion

        #region pctClose
        private void pctClose_Click(object sender, System.EventArgs e)
        {
            this.UIThread(delegate
            {
                Close();
            });
        }
        #endregion


        #endregion

        #endregion

        #region Dispose
        /// <summary>
        /// The timer is a field, not part of components, so it is not disposed here and may still
        /// fire after the form closes.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lnklblActivateProduct = new System.Windows.Forms.LinkLabel();
            this.cLblDescription = new System.Windows.Forms.cLabel();
            this.pctClose = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pctClose)).BeginInit();
            this.SuspendLayout();
            // 
            // lnklblActivateProduct
            // 
            this.lnklblActivateProduct.AutoSize = true;
            this.lnklblActivateProduct.BackColor = System.Drawing.Color.Transparent;
            this.lnklblActivateProduct.Location = new System.Drawing.Point(92, 126);
            this.lnklblActivateProduct.Name = "lnklblActivateProduct";
            this.lnklblActivateProduct.Size = new System.Drawing.Size(79, 15);
            this.lnklblActivateProduct.TabIndex = 2;
            this.lnklblActivateProduct.TabStop = true;
            this.lnklblActivateProduct.Text = "Activate Now";
            this.lnklblActivateProduct.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnklblActivateProduct_LinkClicked);
            // 
            // cLblDescription
            // 
            this.cLblDescription.AlternateFont = null;
            this.cLblDescription.BackColor = System.Drawing.Color.Transparent;
            this.cLblDescription.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.cLblDescription.Location = new System.Drawing.Point(16, 61);
            this.cLblDescription.MainFont = null;
            this.cLblDescription.Margin = new System.Windows.Forms.Padding(1, 0, 1, 0);
            this.cLblDescription.Name = "cLblDescription";
            this.cLblDescription.Size = new System.Drawing.Size(253, 47);
            this.cLblDescription.TabIndex = 1;
            this.cLblDescription.Text = "We detected that [PRODUCT_NAME] is not activated. We recommend you buy [PRODUCT_" +
    "NAME] and activate it to fix the problem.";
            this.cLblDescription.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.cLblDescription.UseCompatibleTextRendering = true;
            // 
            // pctClose
            // 
            this.pctClose.Image = global::AdvancedSystemProtector.Properties.Resources.Close_btn;
            this.pctClose.Location = new System.Drawing.Point(251, 6);
            this.pctClose.Name = "pctClose";
            this.pctClose.Size = new System.Drawing.Size(21, 13);
            this.pctClose.TabIndex = 4;
            this.pctClose.TabStop = false;
            this.pctClose.Click += new System.EventHandler(this.pctClose_Click);
            // 
            // frmResultToasterNormal
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackgroundImage = global::AdvancedSystemProtector.Properties.Resources.toast_popup_icon;
            this.ClientSize = new System.Drawing.Size(279, 194);
            this.Controls.Add(this.pctClose);
            this.Controls.Add(this.lnklblActivateProduct);
            this.Controls.Add(this.cLblDescription);
            this.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "frmResultToasterNormal";
            this.ShowInTaskbar = false;
            this.Text = "We detected that [PRODUCT_NAME] is not activated. We recommend you buy [PRODUCT_N" +
    "AME] and activate it to fix the problem.";
            this.TopMost = true;
            ((System.ComponentModel.ISupportInitialize)(this.pctClose)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

    }
}
