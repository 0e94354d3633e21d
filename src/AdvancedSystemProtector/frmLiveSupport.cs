/*
 * A borderless, fixed-size side panel shows support text and phone numbers and docks itself
 * against the right edge of an owner form. The three-argument constructor builds the controls,
 * fills the labels from resource strings, adjusts their fonts and stores the owner. OnLoad places
 * the panel beside the owner and slides it in, then subscribes to the owner's move, resize and
 * close events so the panel follows the owner and closes with it. Dispose removes those
 * subscriptions. Most methods catch exceptions and write the message to a log through
 * CUtils.WriteToFile instead of rethrowing.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ScanEngine;
using ScanEngine.Core;
using ScanEngine.Utils;
using AdvancedSystemProtector;
using System.Web;

namespace AdvancedSystemProtector
{
    #region Custom frmLiveSupport Form class
    /// <summary>
    /// A long vertical window with a LiveSupport custom info UI UX design.
    /// </summary>
    public class frmLiveSupport : System.Windows.Forms.Form
    {
        #region Constructors, Destructors and Instance Data

        /// <summary>
        /// Holds the last number passed to the three-argument constructor or to updatePhoneNumber.
        /// </summary>
        public string phoneNumber = "";
        /// <summary>
        /// Set only by the three-argument constructor; with the parameterless constructor it stays
        /// null, so RepositionForm throws on its Name and logs the error.
        /// </summary>
        protected Form _oOwner;
        /// <summary>
        /// Static, so all instances share it; this class only ever sets it to false, in
        /// cmbClose_Click, and closing through the owner leaves it unchanged.
        /// </summary>
        public static bool IsOpen = false;
        ScanEngine.Utils.CUtils objUtils = new ScanEngine.Utils.CUtils();

        /// <summary>
        /// Constructor
        /// </summary>
        public frmLiveSupport()
        {
            try
            {
                // This call is required by the Windows.Forms designer.
                InitializeComponent();
            }
            catch (Exception ex)
            {
                objUtils.WriteToFile(string.Format("Error in - {0}\r\n Error Description - {1}", this, ex.Message));
            }
        }
        /// <summary>
        /// InitializeComponent must run first because loadStrings and setFonts write to labels it
        /// creates. Those two catch their own errors, so a failure in them does not stop _oOwner
        /// from being stored.
        /// </summary>
        public frmLiveSupport(Form poOwner, float pfStep, string strPhoneNo)
        {
            try
            {
                // This call is required by the Windows.Forms designer.
                InitializeComponent();
                phoneNumber = strPhoneNo;
                loadStrings();
                setFonts();
                _oOwner = poOwner;
                poOwner.Focus();
                poOwner.Activate();
            }
            catch (Exception ex)
            {
                objUtils.WriteToFile(string.Format("Error in - {0}\r\n Error Description - {1}", this, ex.Message));
            }
        }

        /// <summary>
        /// Passes seven of the eight labels by ref to frmMain.ResetFontSizeForTabControl;
        /// lblPhoneNo2 keeps its designer font.
        /// </summary>
        public void setFonts()
        {
            try
            {
                frmMain.ResetFontSizeForTabControl(ref lblTitle1);
                frmMain.ResetFontSizeForTabControl(ref lblTitle2);
                frmMain.ResetFontSizeForTabControl(ref lblPhoneNumberDescription);
                frmMain.ResetFontSizeForTabControl(ref lblPhoneNumber);
                frmMain.ResetFontSizeForTabControl(ref lblLogOn);
                frmMain.ResetFontSizeForTabControl(ref lblTitle5);
                frmMain.ResetFontSizeForTabControl(ref lblCaption4);
            }
            catch (Exception ex)
            {
                objUtils.WriteToFile(string.Format("Error in - {0}\r\n Error Description - {1}", this, ex.Message));
            }
        }

        public void loadStrings()
        {
            try
            {
                lblTitle1.Text = cResourceManager.LoadString("String_Support_Title");
                lblTitle2.Text = cResourceManager.LoadString("String_Support_Description");
                lblPhoneNumberDescription.Text = cResourceManager.LoadString("String_Support_Desc");

                // Unlike the other labels, this text comes from cGlobal.HttpEncode with a section
                // and key rather than from cResourceManager.
                lblPhoneNumber.Text = Convert.ToString(cGlobal.HttpEncode("Support", "Lblphonenumber2"));
                // lblPhoneNo2 and lblLogOn are both overwritten by updatePhoneNumber, so these two
                // resource texts show only until a number is supplied.
                lblPhoneNo2.Text = cResourceManager.LoadString("String_Support_Logon");

                lblLogOn.Text = cResourceManager.LoadString("String_Support_Number");
                lblTitle5.Text = cResourceManager.LoadString("String_Support_MYPHONENUMBER");
                lblCaption4.Text = cResourceManager.LoadString("String_RemoteTitle");

            }
            catch (Exception ex)
            {
                objUtils.WriteToFile(string.Format("Error in - {0}\r\n Error Description - {1}", this, ex.Message));
            }
        }
        /// <summary>
        /// Sets phoneNumber, lblLogOn and lblPhoneNo2 together inside one delegate handed to
        /// UIThread; lblPhoneNumber is left as loadStrings set it.
        /// </summary>
        public void updatePhoneNumber(string sPhoneNo)
        {
            try
            {
                this.UIThread(delegate
                {
                    phoneNumber = sPhoneNo;
                    lblLogOn.Text = sPhoneNo;
                    lblPhoneNo2.Text = sPhoneNo;
                });
            }
            catch (Exception ex)
            {
                objUtils.WriteToFile(string.Format("Error in - {0}\r\n Error Description - {1}", this, ex.Message));
            }
        }

        #endregion

        // Repositions the form so that it is aligned with the right edge
        // of the owner window and vertically centered on it.  This way the 
        // parent form will never totally obstruct the view of the form.
        private void RepositionForm()
        {
            try
            {
                // The owner is found again in Application.OpenForms by name; if no open form has
                // that name the indexer yields null and the resulting exception is logged.
                // Example: owner at (100, 50), 800 by 600, panel height 551 gives x = 100 + 800 =
                // 900 and y = 50 + (600 - 551) / 2 = 50 + 24 = 74, using integer division. A panel
                // taller than the owner gets a negative offset and sits above the owner's top.
                var appName = _oOwner.Name;
                int n_parent_width = Application.OpenForms[appName].Width;
                int n_parent_height = Application.OpenForms[appName].Height;
                int n_parent_loc_x = Application.OpenForms[appName].Location.X;
                int n_parent_loc_y =
                Application.OpenForms[appName].Location.Y + Convert.ToInt32((n_parent_height - this.Height) / 2);
                this.Location = new Point(n_parent_loc_x + n_parent_width, n_parent_loc_y);
            }
            catch (Exception ex)
            {
                objUtils.WriteToFile(string.Format("Error in - {0}\r\n Error Description - {1}", this, ex.Message));
            }

        }

        // Called when the owner form is resized.
        private void OnOwnerResize(object sender, EventArgs e)
        {
            RepositionForm();
        }

        // Called when the owner form is moved.
        private void OnOwnerMoved(object sender, EventArgs e)
        {
            RepositionForm();
        }

        /// <summary>
        /// Owner Closed event handler.
        /// </summary>
        private void OnOwnerClosed(object sender, EventArgs e)
        {
            try
            {
                this.Close();
            }
            catch (Exception ex)
            {
                objUtils.WriteToFile(string.Format("Error in - {0}\r\n Error Description - {1}", this, ex.Message));
            }
        }

        /// <summary>
        /// OnLoad event handler.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLoad(System.EventArgs e)
        {
            try
            {
                // Positioning must come before the animation so the panel slides in at its final
                // place. AnimateWindow runs for 512 ms, sliding left to right and activating the
                // window.
                RepositionForm();
                // This slides the form out.
                cWin32APIs.AnimateWindow(this.Handle, 512, (cEnums.AnimateWindowFlags.AW_HOR_POSITIVE
                                                            | cEnums.AnimateWindowFlags.AW_ACTIVATE
                                                            | cEnums.AnimateWindowFlags.AW_SLIDE));

                // The owner handlers are hooked only after the first reposition and animation.
                // They are attached only here and are removed when this form is disposed.
                if (_oOwner != null)
                {
                    // Move and resize both just recompute the position; the owner's Closed event
                    // closes this panel too.
                    _oOwner.LocationChanged += OnOwnerMoved;
                    _oOwner.Resize += OnOwnerResize;
                    _oOwner.Closed += OnOwnerClosed;
                }
            }
            catch (Exception ex)
            {
                objUtils.WriteToFile(string.Format("Error in - {0}\r\n Error Description - {1}", this, ex.Message));
            }
        }

        /// <summary>
        /// Clears the shared IsOpen flag before closing; unlike the other handlers this one has no
        /// try/catch.
        /// </summary>
        private void cmbClose_Click(object sender, EventArgs e)
        {
            IsOpen = false;
            this.Close();
        }
        #region Windows Form Designer generated code

        /// <summary>
        /// Component designer variable
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean-up code
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            // Unsubscribing keeps the owner from holding a reference to this disposed panel and
            // from calling its handlers after disposal.
            if (disposing && _oOwner != null)
            {
                _oOwner.LocationChanged -= OnOwnerMoved;
                _oOwner.Resize -= OnOwnerResize;
                _oOwner.Closed -= OnOwnerClosed;
            }

            base.Dispose(disposing);
        }

        // NOTE: The following procedure is required by the Windows Form Designer
        // It can be modified by using the Windows Form Designer.  Do not modify
        // it using the code editor.
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmLiveSupport));
            this.lblTitle1 = new System.Windows.Forms.Label();
            this.lblTitle2 = new System.Windows.Forms.Label();
            this.lblPhoneNumberDescription = new System.Windows.Forms.Label();
            this.lblPhoneNumber = new System.Windows.Forms.Label();
            this.lblLogOn = new System.Windows.Forms.Label();
            this.lblTitle5 = new System.Windows.Forms.Label();
            this.lblCaption4 = new System.Windows.Forms.Label();
            this.lblPhoneNo2 = new System.Windows.Forms.Label();
            this.cmbClose = new cMultiResButton();
            ((System.ComponentModel.ISupportInitialize)(this.cmbClose)).BeginInit();
            this.SuspendLayout();
            // 
            // lblTitle1
            // 
            this.lblTitle1.BackColor = System.Drawing.Color.White;
            this.lblTitle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTitle1.Location = new System.Drawing.Point(2, 241);
            this.lblTitle1.Name = "lblTitle1";
            this.lblTitle1.Size = new System.Drawing.Size(206, 23);
            this.lblTitle1.TabIndex = 0;
            this.lblTitle1.Text = "Our Support Team comes to your rescue";
            this.lblTitle1.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            // 
            // lblTitle2
            // 
            this.lblTitle2.BackColor = System.Drawing.Color.White;
            this.lblTitle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 18F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTitle2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(182)))), ((int)(((byte)(82)))), ((int)(((byte)(6)))));
            this.lblTitle2.Location = new System.Drawing.Point(2, 271);
            this.lblTitle2.Name = "lblTitle2";
            this.lblTitle2.Size = new System.Drawing.Size(220, 30);
            this.lblTitle2.TabIndex = 1;
            this.lblTitle2.Text = "1-View them";
            this.lblTitle2.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // lblPhoneNumberDescription
            // 
            this.lblPhoneNumberDescription.BackColor = System.Drawing.Color.White;
            this.lblPhoneNumberDescription.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblPhoneNumberDescription.Location = new System.Drawing.Point(2, 315);
            this.lblPhoneNumberDescription.Name = "lblPhoneNumberDescription";
            this.lblPhoneNumberDescription.Size = new System.Drawing.Size(220, 53);
            this.lblPhoneNumberDescription.TabIndex = 2;
            this.lblPhoneNumberDescription.Text = "Please see your Automatically generated Support Number \r\n";
            this.lblPhoneNumberDescription.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // lblPhoneNumber
            // 
            this.lblPhoneNumber.BackColor = System.Drawing.Color.White;
            this.lblPhoneNumber.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblPhoneNumber.Location = new System.Drawing.Point(2, 371);
            this.lblPhoneNumber.Name = "lblPhoneNumber";
            this.lblPhoneNumber.Size = new System.Drawing.Size(220, 23);
            this.lblPhoneNumber.TabIndex = 3;
            this.lblPhoneNumber.Text = "00000000000";
            this.lblPhoneNumber.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblLogOn
            // 
            this.lblLogOn.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(237)))), ((int)(((byte)(237)))), ((int)(((byte)(237)))));
            this.lblLogOn.Font = new System.Drawing.Font("Microsoft Sans Serif", 18F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblLogOn.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(182)))), ((int)(((byte)(82)))), ((int)(((byte)(6)))));
            this.lblLogOn.Location = new System.Drawing.Point(2, 447);
            this.lblLogOn.Name = "lblLogOn";
            this.lblLogOn.Size = new System.Drawing.Size(220, 36);
            this.lblLogOn.TabIndex = 4;
            this.lblLogOn.Text = "000000000000";
            this.lblLogOn.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblTitle5
            // 
            this.lblTitle5.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(237)))), ((int)(((byte)(237)))), ((int)(((byte)(237)))));
            this.lblTitle5.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTitle5.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(116)))), ((int)(((byte)(116)))), ((int)(((byte)(116)))));
            this.lblTitle5.Location = new System.Drawing.Point(2, 488);
            this.lblTitle5.Name = "lblTitle5";
            this.lblTitle5.Size = new System.Drawing.Size(220, 23);
            this.lblTitle5.TabIndex = 5;
            this.lblTitle5.Text = "My Phone Number is";
            this.lblTitle5.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblCaption4
            // 
            this.lblCaption4.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(237)))), ((int)(((byte)(237)))), ((int)(((byte)(237)))));
            this.lblCaption4.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblCaption4.Location = new System.Drawing.Point(2, 521);
            this.lblCaption4.Name = "lblCaption4";
            this.lblCaption4.Size = new System.Drawing.Size(220, 16);
            this.lblCaption4.TabIndex = 6;
            this.lblCaption4.Text = "Support Solution Dialog";
            this.lblCaption4.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblPhoneNo2
            // 
            this.lblPhoneNo2.BackColor = System.Drawing.Color.Transparent;
            this.lblPhoneNo2.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblPhoneNo2.ForeColor = System.Drawing.Color.White;
            this.lblPhoneNo2.Location = new System.Drawing.Point(35, 11);
            this.lblPhoneNo2.Name = "lblPhoneNo2";
            this.lblPhoneNo2.Size = new System.Drawing.Size(187, 31);
            this.lblPhoneNo2.TabIndex = 7;
            this.lblPhoneNo2.Text = "00000000000";
            this.lblPhoneNo2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cmbClose
            // 
            this.cmbClose.Cursor = System.Windows.Forms.Cursors.Hand;
            this.cmbClose.DecreaseFontSizeAccordingToContent = true;
            this.cmbClose.DialogResult = System.Windows.Forms.DialogResult.None;
            this.cmbClose.DisabledFont = null;
            this.cmbClose.DisabledForeColor = System.Drawing.Color.Empty;
            this.cmbClose.DisabledIcon = null;
            this.cmbClose.DownFont = null;
            this.cmbClose.DownForeColor = System.Drawing.Color.Empty;
            this.cmbClose.DownIcon = null;
            this.cmbClose.DownShiftToBottom = 0;
            this.cmbClose.DownShiftToRight = 0;
            this.cmbClose.HoverFont = null;
            this.cmbClose.HoverForeColor = System.Drawing.Color.Empty;
            this.cmbClose.HoverIcon = null;
            this.cmbClose.IconLeft = ((float)(0F));
            this.cmbClose.IconTop = ((float)(0F));
            this.cmbClose.ImageContainsDisableImage = false;
            this.cmbClose.LeftImage = null;
            this.cmbClose.Location = new System.Drawing.Point(6, 16);
            this.cmbClose.MiddleImage = null;
            this.cmbClose.MinimumFontSize = ((float)(7F));
            this.cmbClose.Name = "cmbClose";
            this.cmbClose.NormalFont = null;
            this.cmbClose.NormalForeColor = System.Drawing.Color.Empty;
            this.cmbClose.NormalIcon = ((System.Drawing.Image)(resources.GetObject("cmbClose.NormalIcon")));
            this.cmbClose.RightImage = null;
            this.cmbClose.Size = new System.Drawing.Size(18, 15);
            this.cmbClose.TabIndex = 8;
            this.cmbClose.TabStop = false;
            this.cmbClose.TextLeft = ((float)(0F));
            this.cmbClose.TextTop = ((float)(0F));
            this.cmbClose.ThreePartImage = false;
            this.cmbClose.UseIconLeft = false;
            this.cmbClose.UseIconTop = false;
            this.cmbClose.UseTextLeft = false;
            this.cmbClose.UseTextTop = false;
            this.cmbClose.Click += new System.EventHandler(this.cmbClose_Click);
            // 
            // frmLiveSupport
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.ClientSize = new System.Drawing.Size(228, 551);
            this.Controls.Add(this.cmbClose);
            this.Controls.Add(this.lblPhoneNo2);
            this.Controls.Add(this.lblCaption4);
            this.Controls.Add(this.lblTitle5);
            this.Controls.Add(this.lblLogOn);
            this.Controls.Add(this.lblPhoneNumber);
            this.Controls.Add(this.lblPhoneNumberDescription);
            this.Controls.Add(this.lblTitle2);
            this.Controls.Add(this.lblTitle1);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "frmLiveSupport";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Support";
            ((System.ComponentModel.ISupportInitialize)(this.cmbClose)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Created and laid out in InitializeComponent; cmbClose's Click is wired there to
        /// cmbClose_Click.
        /// </summary>
        cMultiResButton cmbClose;
        System.Windows.Forms.Label lblTitle1;
        System.Windows.Forms.Label lblTitle2;
        System.Windows.Forms.Label lblPhoneNumberDescription;
        System.Windows.Forms.Label lblPhoneNumber;
        System.Windows.Forms.Label lblLogOn;
        System.Windows.Forms.Label lblTitle5;
        System.Windows.Forms.Label lblCaption4;
        System.Windows.Forms.Label lblPhoneNo2;
    }
    #endregion
}
