using System;
using System.ComponentModel;
using System.Resources;
using System.Drawing;
using System.Windows.Forms;


namespace AdvancedSystemProtector.Forms
{
    public partial class frmSubmitFeedback : System.Windows.Forms.Form
    {
        #region Private_Fields

        private ScanEngine.Core.cEnums.eFeedbackType m_FeedbackType;
        private ScanEngine.Core.cFoundItems m_FoundItems;

        private ScanEngine.Utils.cWinResExtractor m_WinRE;
        private ScanEngine.Core.cServiceManager m_ServerWork;
        private Int64 m_MaximumSampleSize;

        public const string VideoAlias = "myScanVideo";
        private Boolean m_AviIsPlaying;

        private System.Windows.Forms.Button OKButton;
        private System.Windows.Forms.cLabel m_YourName;
        private System.Windows.Forms.cLabel m_Comments;
        private System.Windows.Forms.cLabel m_YourEmail;
        private System.Windows.Forms.cLabel m_Info;
        private System.Windows.Forms.RichTextBox rtbComments;
        private System.Windows.Forms.TextBox m_FileName;
        private System.Windows.Forms.TextBox m_EmailAddress;
        private System.Windows.Forms.cLabel m_UrlLabel;
        private System.ComponentModel.IContainer components;
        private CustomPanel m_MainPanel;
        private System.Windows.Forms.PictureBox m_TopLeft;
        private System.Windows.Forms.PictureBox m_TopRight;
        private System.Windows.Forms.PictureBox m_LeftPanel;
        private System.Windows.Forms.PictureBox m_RightPanel;
        private System.Windows.Forms.PictureBox m_BottomLeft;
        private System.Windows.Forms.PictureBox m_BottomMiddle;
        private System.Windows.Forms.PictureBox m_BottomRight;
        private System.Windows.Forms.Button brwsBtn;
        private ScanEngine.UIControls.TransparentLabel m_Header;
        private System.Windows.Forms.Panel pnlTop;
        private System.Windows.Forms.cButton ccmdClose;
        private System.Windows.Forms.PictureBox m_ProductImage;
        private System.ComponentModel.BackgroundWorker m_SubmitReport;
        private System.Windows.Forms.cLabel m_PleaseWaitMessage;
        private System.Windows.Forms.Panel pnlPleaseWait;
        private System.Windows.Forms.PictureBox m_Picture_Please_Wait;
        private System.ComponentModel.BackgroundWorker m_BackgroundWorker_Feedback;
        #endregion
        #region Public_Interface
        public frmSubmitFeedback()
        {
            m_ServerWork = new ScanEngine.Core.cServiceManager();
            m_MaximumSampleSize = 1024 * 1024 * 5;  // 5MB

            this.InitializeComponent();
            this.m_ProductImage.Image = (Image)frmSubmitFeedback.ConvertFromIconToBitmap(AdvancedSystemProtector.Properties.Resources.ASP, new System.Drawing.Size(16, 16));
        }

        public static Bitmap ConvertFromIconToBitmap(Icon ic, Size sz)
        {
            Bitmap bmp = new Bitmap(sz.Width, sz.Height);

            using (var gfx = Graphics.FromImage(bmp))
            {
                gfx.DrawIcon(ic, new Rectangle(0, 0, sz.Width, sz.Height));
            }

            return bmp;
        }

        public frmSubmitFeedback(ScanEngine.Core.cFoundItems oItems, ScanEngine.Core.cEnums.eFeedbackType oFeedbackType) : this()
        {
            try
            {
                m_FeedbackType = oFeedbackType;
                m_FoundItems = oItems;

                m_Info.Text = ScanEngine.Core.cResourceManager.LoadString("v36363676363");
                m_YourEmail.Text = ScanEngine.Core.cResourceManager.LoadString("v111111111");
                m_YourName.Text = ScanEngine.Core.cResourceManager.LoadString("v1364jhjcawvnhab");
                m_Comments.Text = ScanEngine.Core.cResourceManager.LoadString("v47699078671768768");
                OKButton.Text = ScanEngine.Core.cResourceManager.LoadString("v2468713758");
                m_PleaseWaitMessage.Text = ScanEngine.Core.cResourceManager.LoadString("v34636ggsja");

                switch (oFeedbackType)
                {
                    case ScanEngine.Core.cEnums.eFeedbackType.ReportFalsePositive:
                        m_Header.Text = ScanEngine.Core.cResourceManager.LoadString("v242425346Wadvddf");
                        m_UrlLabel.Text = ScanEngine.Core.cResourceManager.LoadString("v89907927");
                        if (oItems != null)
                        {
                            switch (oItems.FoundArea)
                            {
                                case ScanEngine.Core.cEnums.eScanArea.Cookies:
                                    {
                                        m_FileName.Text = oItems.Value_1;
                                        break;
                                    }
                                case ScanEngine.Core.cEnums.eScanArea.Memory:
                                    {
                                        m_FileName.Text = oItems.Value_1;
                                        break;
                                    }
                                case ScanEngine.Core.cEnums.eScanArea.Registry:
                                    {
                                        m_FileName.Text = string.Format("v343cccwfvbb", oItems.Value_1, oItems.Value_2, oItems.Value_3);
                                        break;
                                    }
                                case ScanEngine.Core.cEnums.eScanArea.FileSystem:
                                    {
                                        m_FileName.Text = oItems.Value_1;
                                        break;
                                    }
                                case ScanEngine.Core.cEnums.eScanArea.RegistryValueData:
                                    {
                                        m_FileName.Text = string.Format("v9090vasvvwnhw", oItems.Value_1, oItems.Value_2, oItems.Value_3, oItems.Value_4);
                                        break;
                                    }
                                case ScanEngine.Core.cEnums.eScanArea.None:
                                    {
                                        break;
                                    }
                            }
                            this.brwsBtn.Enabled = false;
                        }
                        break;
                    case ScanEngine.Core.cEnums.eFeedbackType.SubmitSample:
                        m_Header.Text = ScanEngine.Core.cResourceManager.LoadString("v43826916786fanfn");
                        m_UrlLabel.Text = ScanEngine.Core.cResourceManager.LoadString("v96096096096051Waaaa");
                        m_YourName.Text = ScanEngine.Core.cResourceManager.LoadString("v8787878Wdangfn");
                        break;
                    case ScanEngine.Core.cEnums.eFeedbackType.SubmitFeedback:
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                ScanEngine.cGlobal.oUtils.WriteToFile(string.Format("v53253224252", this, ex.Message));
            }
        }
        #endregion

        #region Private_Implementation


        private void SubmitFeedback_Load(Object sender, EventArgs e)
        {
            try
            {
                this.pnlPleaseWait.Visible = false;
                this.m_WinRE = new ScanEngine.Utils.cWinResExtractor();
                this.m_WinRE.InitializeResourceDll();

                this.m_LeftPanel.Image = this.m_WinRE.GetBMPFromResource("LeftPanel", "v36363616");
                this.m_RightPanel.Image = this.m_WinRE.GetBMPFromResource("RightPanel", "v211211211");
                this.m_BottomLeft.Image = this.m_WinRE.GetBMPFromResource("BottomLeft", "v44477343");
                this.m_BottomMiddle.BackgroundImage = this.m_WinRE.GetBMPFromResource("BottomMiddle", "v46323894");
                this.m_BottomRight.Image = this.m_WinRE.GetBMPFromResource("BottomRight", "v9902754");

                this.m_WinRE.FreeResourceDll();
            }
            catch (Exception ex)
            {
                ScanEngine.cGlobal.oUtils.WriteToFile(string.Format("v1837738396483", this, ex.Message));
            }
        }

        private void Cmd_Close_Click(Object sender, EventArgs e)
        {
            this.Close();
        }

        private void cmdBrowse_Click(Object sender, EventArgs e)
        {
            try
            {
                var ofd = new System.Windows.Forms.OpenFileDialog();
                if (ofd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    this.m_FileName.Text = ofd.FileName;
                }
            }
            catch (Exception ex)
            {
                ScanEngine.cGlobal.oUtils.WriteToFile(string.Format("v57455536", this, ex.Message));
            }
        }

        private void cmdOkay_Click(Object sender, EventArgs e)
        {
            try
            {
                var sEmailAddress = this.m_EmailAddress.Text.Trim();

                if (!(string.IsNullOrEmpty(sEmailAddress)) && (!ScanEngine.cGlobal.oUtils.IsEmailAddressValid(sEmailAddress)))
                {
                    System.Windows.Forms.MessageBoxEx.Show(this, ScanEngine.Core.cResourceManager.LoadString("v562323784"), ScanEngine.cGlobal.GetProductNameFromDesc(), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                    return;
                }
                switch (this.m_FeedbackType)
                {
                    case ScanEngine.Core.cEnums.eFeedbackType.ReportFalsePositive:
                        this.m_MainPanel.Enabled = false;
                        this.OKButton.Enabled = false;
                        this.pnlPleaseWait.Visible = true;
                        this.PlayScanningAvi(this.m_Picture_Please_Wait.Handle);
                        this.m_SubmitReport.RunWorkerAsync(new string[] { sEmailAddress, this.rtbComments.Text.Trim() });
                        break;
                    case ScanEngine.Core.cEnums.eFeedbackType.SubmitSample:
                        var strSampleFile = this.m_FileName.Text.Trim();
                        if (string.IsNullOrEmpty(strSampleFile))
                        {
                            System.Windows.Forms.MessageBoxEx.Show(this, ScanEngine.Core.cResourceManager.LoadString("v1710567165"), ScanEngine.cGlobal.GetProductNameFromDesc(), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                            return;
                        }
                        if (!(System.IO.File.Exists(strSampleFile)))
                        {
                            System.Windows.Forms.MessageBoxEx.Show(this, ScanEngine.Core.cResourceManager.LoadString("v1795pacagbfgn"), ScanEngine.cGlobal.GetProductNameFromDesc(), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                            return;
                        }
                        var oSampleFile = new System.IO.FileStream(strSampleFile, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite);
                        if (oSampleFile.Length > this.m_MaximumSampleSize)
                        {
                            oSampleFile.Close();
                            System.Windows.Forms.MessageBoxEx.Show(this, string.Format(ScanEngine.Core.cResourceManager.LoadString("v4984668728"), 5), ScanEngine.cGlobal.GetProductNameFromDesc(), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                            return;
                        }
                        oSampleFile.Close();
                        this.m_MainPanel.Enabled = false;
                        this.OKButton.Enabled = false;
                        this.pnlPleaseWait.Visible = true;
                        this.PlayScanningAvi(this.m_Picture_Please_Wait.Handle);
                        this.m_BackgroundWorker_Feedback.RunWorkerAsync(new string[] { strSampleFile, sEmailAddress, this.rtbComments.Text.Trim() });
                        break;
                    case ScanEngine.Core.cEnums.eFeedbackType.SubmitFeedback:
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                ScanEngine.cGlobal.oUtils.WriteToFile(string.Format("v46565858", this, ex.Message));
            }
        }

        private void cmdCancel_Click(Object sender, EventArgs e)
        {
            this.Close();
        }

        private void OnSubmitSample(Object sender, DoWorkEventArgs e)
        {
            try
            {
                var param = (string[])e.Argument;
                var emsg = string.Empty;
                var strFileName = param[0];
                var oSampleFile = new System.IO.FileStream(strFileName, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite);
                var lSize = oSampleFile.Length;
                var byFiles = new byte[lSize];
                oSampleFile.Read(byFiles, 0, (Int32)lSize);
                oSampleFile.Close();
                var strShortFileName = System.IO.Path.GetFileName(strFileName);
                e.Result = this.m_ServerWork.SubmitSamplesOnServer(byFiles, strShortFileName, param[1], param[2], out emsg);
                m_ServerWork = null;
            }
            catch (Exception ex)
            {
                ScanEngine.cGlobal.oUtils.WriteToFile(string.Format("v39393DD", this, ex.Message));
            }
        }

        private void WorkerCompleted(Object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                StopScanningAvi();
                this.m_MainPanel.Enabled = true;
                this.OKButton.Enabled = true;
                this.pnlPleaseWait.Visible = false;
                m_EmailAddress.Text = m_FileName.Text = this.rtbComments.Text = string.Empty;
                if (Convert.ToBoolean(e.Result))
                {
                    System.Windows.Forms.MessageBoxEx.Show(this, ScanEngine.Core.cResourceManager.LoadString("v687755"), ScanEngine.cGlobal.GetProductNameFromDesc(), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                }
                else
                {
                    System.Windows.Forms.MessageBoxEx.Show(this, ScanEngine.Core.cResourceManager.LoadString("v279100309829963080"), ScanEngine.cGlobal.GetProductNameFromDesc(), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                }
                this.Close();
            }
            catch (Exception ex)
            {
                ScanEngine.cGlobal.oUtils.WriteToFile(string.Format("v36363646", this, ex.Message));
            }
        }

        private void OnSubmitFalsePositive(Object sender, DoWorkEventArgs e)
        {
            try
            {
                var param = (string[])e.Argument;
                var emsg = string.Empty;
                e.Result = this.m_ServerWork.ReportFalsePositives(this.m_FoundItems, param[0], param[1], out emsg);
            }
            catch (Exception ex)
            {
                ScanEngine.cGlobal.oUtils.WriteToFile(string.Format("v2723181828", this, ex.Message));
            }
        }

        private void MRF_WorkerCompleted(Object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                StopScanningAvi();
                this.m_MainPanel.Enabled = true;
                this.OKButton.Enabled = true;
                this.pnlPleaseWait.Visible = false;
                m_EmailAddress.Text = m_FileName.Text = this.rtbComments.Text = string.Empty;
                if (Convert.ToBoolean(e.Result))
                {
                    System.Windows.Forms.MessageBoxEx.Show(this, ScanEngine.Core.cResourceManager.LoadString("v889889"), ScanEngine.cGlobal.GetProductNameFromDesc(), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                }
                else
                {
                    System.Windows.Forms.MessageBoxEx.Show(this, ScanEngine.Core.cResourceManager.LoadString("v794364769"), ScanEngine.cGlobal.GetProductNameFromDesc(), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                }
                this.Close();
            }
            catch (Exception ex)
            {
                ScanEngine.cGlobal.oUtils.WriteToFile(string.Format("v49868848865", this, ex.Message));
            }
        }

        private String Vid_WinMM(String sAction, IntPtr hInvoker)
        {
            var sb = new System.Text.StringBuilder(512);

            try
            {
                var iResult = ScanEngine.Core.cWin32APIs.mciSendString(sAction, sb, sb.Capacity, hInvoker);
                if ((iResult != 0))
                {
                    sb = new System.Text.StringBuilder(256);
                    ScanEngine.Core.cWin32APIs.mciGetErrorString(iResult, sb, sb.Capacity);
                    throw new System.ApplicationException(sb.ToString());
                }
            }
            catch (Exception)
            {
            }
            return sb.ToString();
        }

        public void PlayScanningAvi(IntPtr PictureBoxHandle)
        {
            PlayScanningAvi(PictureBoxHandle, "v24211899008");
        }

        public void PlayScanningAvi(IntPtr PictureBoxHandle, String sAviName)
        {
            String sTemp = string.Empty;
            try
            {
                sTemp = string.Format("v102020409199101b", System.IO.Path.Combine(Application.StartupPath, sAviName), "v528528085025549");
                Vid_WinMM(sTemp, IntPtr.Zero);

                sTemp = string.Format("v34913415265", "v604608193", PictureBoxHandle);
                Vid_WinMM(sTemp, IntPtr.Zero);

                sTemp = string.Format("v17111811319876107", "v856851266", 0, 0, m_Picture_Please_Wait.Width, m_Picture_Please_Wait.Height);
                Vid_WinMM(sTemp, IntPtr.Zero);

                sTemp = string.Format("v130129319821358", "v564573285");
                Vid_WinMM(sTemp, IntPtr.Zero);

                m_AviIsPlaying = true;
            }
            catch (Exception)
            {
            }
        }

        public void StopScanningAvi()
        {
            try
            {
                if (m_AviIsPlaying)
                {
                    String sTemp = string.Format("v2186193806201", "v764871168");
                    Vid_WinMM(sTemp, IntPtr.Zero);

                    sTemp = string.Format("v69667899135", "v457461317");
                    Vid_WinMM(sTemp, IntPtr.Zero);

                    m_AviIsPlaying = false;
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion




    }
}
