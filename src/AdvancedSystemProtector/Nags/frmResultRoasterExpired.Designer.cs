using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace AdvancedSystemProtector.Nags
{
	public class frmResultRoasterExpired : Form
	{
        private ScanEngine.Utils.CUtils utils = new ScanEngine.Utils.CUtils();

        private string[] items = new string[0];

        private ScanEngine.Utils.cTaskbar taskbar = new ScanEngine.Utils.cTaskbar();

        private ScanEngine.Utils.cTaskbar.TaskbarPosition taskbarPosition = ScanEngine.Utils.cTaskbar.TaskbarPosition.Unknown;

        private System.Timers.Timer closeTimer = new System.Timers.Timer();

        private bool showResults = false;

        private bool neverShowDialog = false;

        private int infectionsFound = 0;

        private System.ComponentModel.IContainer components = null;

        private CustomPanel SectionHeader;

        private CustomPanel BubbleNotification;

        private System.Windows.Forms.Panel FooterPanel;

        private System.Windows.Forms.Panel HeaderPanel;

        private System.Windows.Forms.cButton CloseButton;

        private System.Windows.Forms.cLabel PopupTitleL;

        private System.Windows.Forms.cLabel FullVersionNoteToCall;

        private System.Windows.Forms.PictureBox RemoveWatermark;

        private System.Windows.Forms.cLabel LoadResultFound;

        private System.Windows.Forms.cLabel ContinueToScan;

        private System.Windows.Forms.cLabel SecurityAlert2;

        private System.Windows.Forms.cLabel PossibleDataBreachWarning;

        private System.Windows.Forms.cLabel DoNotLoseYourFiles;

        private System.Windows.Forms.PictureBox SecurityResultsPart1;

        private System.Windows.Forms.PictureBox SecurityResultsPart3;

        private System.Windows.Forms.PictureBox SecurityResultsPart2;

        private System.Windows.Forms.cButton PurchaseFullVersion;

        private System.Windows.Forms.PictureBox pictureBox2;

        private System.Windows.Forms.LinkLabel OnexitLinkLabel;

        public bool ShowResults
        {
            get
            {
                return showResults;
            }
            set
            {
                showResults = value;
            }
        }

        public bool NeverShowDialog
        {
            get
            {
                return neverShowDialog;
            }
            set
            {
                neverShowDialog = value;
            }
        }

        public frmResultRoasterExpired(int nInfectionsFound) : this()
        {
            nY7uJfvKPtl7QXRSTt8S.Q2DWcXvKtviuFmoAb9T6.JUIvFufVpSB();
            infectionsFound = nInfectionsFound;
            LoadStrings();
        }

        public frmResultRoasterExpired()
        {
            nY7uJfvKPtl7QXRSTt8S.Q2DWcXvKtviuFmoAb9T6.JUIvFufVpSB();
            try
            {
                InitializeComponent();
                neverShowDialog = false;
                showResults = false;
                frmMain.ResetFontSizeForTabControl(ref PossibleDataBreachWarning);
                frmMain.ResetFontSizeForTabControl(ref DoNotLoseYourFiles);
                frmMain.ResetFontSizeForTabControl(ref SecurityAlert2);
                frmMain.ResetFontSizeForTabControl(ref ContinueToScan);
                frmMain.ResetFontSizeForTabControl(ref LoadResultFound);
                Control.ControlCollection controls = base.Controls;
                frmMain.ResetFontSizeForTabControl<cButton>(ref controls);
                base.Refresh();
            }
            catch (System.Exception ex)
            {
                utils.WriteToFile(string.Format(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(1587279458 ^ -1592509176 ^ -6639158), base.Name, ex.Message));
            }
        }

        private void LoadStrings()
        {
            try
            {
                PopupTitleL.Text = ScanEngine.Core.cResourceManager.LoadString(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-1919803108 ^ -823527540 ^ 1131326580));
                FullVersionNoteToCall.Text = ScanEngine.Core.cResourceManager.LoadString(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(1077368691 ^ 1075981825));
                LoadResultFound.Text = ScanEngine.Core.cResourceManager.LoadString(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(1040047296 ^ 1038657082));
                PossibleDataBreachWarning.Text = ScanEngine.Core.cResourceManager.LoadString(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(1555314194 ^ 1554051020));
                DoNotLoseYourFiles.Text = ScanEngine.Core.cResourceManager.LoadString(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(485440102 << 2 ^ 1940402614));
                SecurityAlert2.Text = ScanEngine.Core.cResourceManager.LoadString(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(467153177 >> 4 ^ 27876163));
                ContinueToScan.Text = ScanEngine.Core.cResourceManager.LoadString(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(1097635687 ^ 1098403601));
                OnexitLinkLabel.Text = ScanEngine.cGlobal.GetProductNameFromDesc();
                PurchaseFullVersion.Text = ScanEngine.Core.cResourceManager.LoadString(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(1875926993 ^ 1875150249));
                base.Refresh();
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }

        private void OnCloseTimerElapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            closeTimer.Stop();
            CloseApp();
        }

        public void CloseApp()
        {
            try
            {
                if (base.InvokeRequired)
                {
                    base.Invoke(new MethodInvoker(CloseApp));
                }
                else
                {
                    base.Close();
                }
            }
            catch (System.Exception ex)
            {
                utils.WriteToFile(string.Format(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(unchecked(-(-1390859064)) ^ 1391699996), base.Name, ex.Message));
            }
        }

        protected override void OnLoad(System.EventArgs e)
        {
            try
            {
                base.Refresh();
                base.Invalidate();
                int num = 0;
                taskbarPosition = taskbar.Position;
                if (taskbarPosition == ScanEngine.Utils.cTaskbar.TaskbarPosition.Bottom || taskbarPosition == ScanEngine.Utils.cTaskbar.TaskbarPosition.Top)
                {
                    num = taskbar.Bounds.Height;
                    if (taskbarPosition == ScanEngine.Utils.cTaskbar.TaskbarPosition.Top)
                    {
                        base.Location = new System.Drawing.Point(taskbar.Bounds.Width - base.Width, num);
                    }
                    else
                    {
                        base.Location = new System.Drawing.Point(taskbar.Bounds.Width - base.Width, taskbar.Bounds.Y + taskbar.Bounds.Height - base.Height - num);
                    }
                }
                else if (taskbarPosition == ScanEngine.Utils.cTaskbar.TaskbarPosition.Left || taskbarPosition == ScanEngine.Utils.cTaskbar.TaskbarPosition.Right)
                {
                    num = taskbar.Bounds.Width;
                    if (taskbarPosition == ScanEngine.Utils.cTaskbar.TaskbarPosition.Right)
                    {
                        base.Location = new System.Drawing.Point(taskbar.Bounds.X + taskbar.Bounds.Width - base.Width - num, taskbar.Bounds.Height - base.Height);
                    }
                    else
                    {
                        base.Location = new System.Drawing.Point(num, taskbar.Bounds.Height - base.Height);
                    }
                }
                base.Hide();
                base.FormBorderStyle = FormBorderStyle.None;
                base.TopMost = true;
                base.Invalidate();
                base.Refresh();
                base.OnLoad(e);
                ScanEngine.Core.cWin32APIs.AnimateWindow(base.Handle, 1500, ScanEngine.Core.cEnums.AnimateWindowFlags.AW_VER_NEGATIVE | ScanEngine.Core.cEnums.AnimateWindowFlags.AW_ACTIVATE | ScanEngine.Core.cEnums.AnimateWindowFlags.AW_SLIDE);
                base.Invalidate();
                base.Refresh();
            }
            catch (System.Exception ex)
            {
                utils.WriteToFile(string.Format(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(1381363027 << 4 ^ 625716840), base.Name, ex.ToString()));
            }
        }

        private void OnPurchaseFullVersionClick(object sender, System.EventArgs e)
        {
            ShowResults = true;
            this.UIThread(delegate
            {
                Close();
            });
        }

        private void OnExitLinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            ShowResults = true;
            this.UIThread(delegate
            {
                Close();
            });
        }

        private void OnCloseButtonClick(object sender, System.EventArgs e)
        {
            this.UIThread(delegate
            {
                Close();
            });
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager componentResourceManager = new System.ComponentModel.ComponentResourceManager(typeof(AdvancedSystemProtector.Nags.frmResultRoasterExpired));
            this.SectionHeader = new CustomPanel();
            this.PurchaseFullVersion = new System.Windows.Forms.cButton();
            this.FullVersionNoteToCall = new System.Windows.Forms.cLabel();
            this.LoadResultFound = new System.Windows.Forms.cLabel();
            this.BubbleNotification = new CustomPanel();
            this.SecurityResultsPart3 = new System.Windows.Forms.PictureBox();
            this.SecurityResultsPart2 = new System.Windows.Forms.PictureBox();
            this.SecurityResultsPart1 = new System.Windows.Forms.PictureBox();
            this.ContinueToScan = new System.Windows.Forms.cLabel();
            this.SecurityAlert2 = new System.Windows.Forms.cLabel();
            this.PossibleDataBreachWarning = new System.Windows.Forms.cLabel();
            this.DoNotLoseYourFiles = new System.Windows.Forms.cLabel();
            this.FooterPanel = new System.Windows.Forms.Panel();
            this.OnexitLinkLabel = new System.Windows.Forms.LinkLabel();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.RemoveWatermark = new System.Windows.Forms.PictureBox();
            this.HeaderPanel = new System.Windows.Forms.Panel();
            this.CloseButton = new System.Windows.Forms.cButton();
            this.PopupTitleL = new System.Windows.Forms.cLabel();
            this.SectionHeader.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.PurchaseFullVersion)).BeginInit();
            this.BubbleNotification.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.SecurityResultsPart3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.SecurityResultsPart2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.SecurityResultsPart1)).BeginInit();
            this.FooterPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.RemoveWatermark)).BeginInit();
            this.HeaderPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.CloseButton)).BeginInit();
            base.SuspendLayout();
            this.SectionHeader.BorderColor = System.Drawing.Color.Black;
            this.SectionHeader.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.SectionHeader.Controls.Add(this.PurchaseFullVersion);
            this.SectionHeader.Controls.Add(this.FullVersionNoteToCall);
            this.SectionHeader.Controls.Add(this.LoadResultFound);
            this.SectionHeader.Controls.Add(this.BubbleNotification);
            this.SectionHeader.Controls.Add(this.FooterPanel);
            this.SectionHeader.Controls.Add(this.HeaderPanel);
            this.SectionHeader.Curvature = 1;
            this.SectionHeader.Dock = System.Windows.Forms.DockStyle.Fill;
            this.SectionHeader.Location = new System.Drawing.Point(0, 0);
            this.SectionHeader.Name = XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(1027808375 ^ 1029138703);
            this.SectionHeader.Size = new System.Drawing.Size(295, 334);
            this.SectionHeader.TabIndex = 0;
            this.PurchaseFullVersion.DialogResult = System.Windows.Forms.DialogResult.None;
            this.PurchaseFullVersion.DisabledFont = null;
            this.PurchaseFullVersion.DisabledForeColor = System.Drawing.Color.Empty;
            this.PurchaseFullVersion.DisabledIcon = null;
            this.PurchaseFullVersion.DisabledImage = null;
            this.PurchaseFullVersion.DownFont = new System.Drawing.Font(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(1627136161 ^ 1625841029), 14f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.PurchaseFullVersion.DownForeColor = System.Drawing.Color.White;
            this.PurchaseFullVersion.DownIcon = null;
            this.PurchaseFullVersion.DownImage = global::AdvancedSystemProtector.Properties.Resources.btn_Upgrade_full_version_down;
            this.PurchaseFullVersion.Font = new System.Drawing.Font(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(~-1984211433 ^ 1985008844), 14f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.PurchaseFullVersion.ForeColor = System.Drawing.Color.White;
            this.PurchaseFullVersion.HoverFont = new System.Drawing.Font(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(1849329106 ^ 1848572150), 14f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.PurchaseFullVersion.HoverForeColor = System.Drawing.Color.White;
            this.PurchaseFullVersion.HoverIcon = null;
            this.PurchaseFullVersion.HoverImage = global::AdvancedSystemProtector.Properties.Resources.btn_Upgrade_full_version_hover;
            this.PurchaseFullVersion.IconLeft = 0f;
            this.PurchaseFullVersion.IconTop = 0f;
            this.PurchaseFullVersion.Location = new System.Drawing.Point(21, 232);
            this.PurchaseFullVersion.Name = XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(1005312157 >> 3 ^ 124256441);
            this.PurchaseFullVersion.NormalFont = new System.Drawing.Font(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(unchecked(-(-633246214)) ^ 631959330), 14f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.PurchaseFullVersion.NormalForeColor = System.Drawing.Color.White;
            this.PurchaseFullVersion.NormalIcon = null;
            this.PurchaseFullVersion.NormalImage = global::AdvancedSystemProtector.Properties.Resources.btn_Upgrade_full_version_normal;
            this.PurchaseFullVersion.Size = new System.Drawing.Size(247, 41);
            this.PurchaseFullVersion.TabIndex = 19;
            this.PurchaseFullVersion.TabStop = false;
            this.PurchaseFullVersion.Text = XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(1945788361 ^ 1945052169);
            this.PurchaseFullVersion.TextLeft = 0f;
            this.PurchaseFullVersion.TextTop = 0f;
            this.PurchaseFullVersion.UseIconLeft = false;
            this.PurchaseFullVersion.UseIconTop = false;
            this.PurchaseFullVersion.UseTextLeft = false;
            this.PurchaseFullVersion.UseTextTop = false;
            this.PurchaseFullVersion.Click += new System.EventHandler(this.OnPurchaseFullVersionClick);
            this.FullVersionNoteToCall.AlternateFont = null;
            this.FullVersionNoteToCall.BackColor = System.Drawing.Color.Transparent;
            this.FullVersionNoteToCall.Font = new System.Drawing.Font(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(148781699 ^ -558019577 ^ -696841312), 14f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.FullVersionNoteToCall.ForeColor = System.Drawing.Color.FromArgb(255, 128, 40);
            this.FullVersionNoteToCall.Location = new System.Drawing.Point(3, 43);
            this.FullVersionNoteToCall.MainFont = null;
            this.FullVersionNoteToCall.Name = XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-489891836 ^ -489053232);
            this.FullVersionNoteToCall.Size = new System.Drawing.Size(290, 20);
            this.FullVersionNoteToCall.TabIndex = 15;
            this.FullVersionNoteToCall.Text = XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(2019956448 ^ 2020830478);
            this.FullVersionNoteToCall.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.FullVersionNoteToCall.UseCompatibleTextRendering = true;
            this.LoadResultFound.AlternateFont = null;
            this.LoadResultFound.Font = new System.Drawing.Font(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(915114843 ^ 916452991), 14f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.LoadResultFound.Location = new System.Drawing.Point(10, 65);
            this.LoadResultFound.MainFont = null;
            this.LoadResultFound.Margin = new System.Windows.Forms.Padding(1, 0, 1, 0);
            this.LoadResultFound.Name = XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(778145615 ^ 779416399);
            this.LoadResultFound.Size = new System.Drawing.Size(283, 28);
            this.LoadResultFound.TabIndex = 5;
            this.LoadResultFound.Text = XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(994106873 >> 1 ^ 498406118);
            this.LoadResultFound.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.LoadResultFound.UseCompatibleTextRendering = true;
            this.BubbleNotification.BackColor = System.Drawing.Color.FromArgb(254, 255, 231);
            this.BubbleNotification.BorderColor = System.Drawing.Color.FromArgb(227, 227, 227);
            this.BubbleNotification.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.BubbleNotification.Controls.Add(this.SecurityResultsPart3);
            this.BubbleNotification.Controls.Add(this.SecurityResultsPart2);
            this.BubbleNotification.Controls.Add(this.SecurityResultsPart1);
            this.BubbleNotification.Controls.Add(this.ContinueToScan);
            this.BubbleNotification.Controls.Add(this.SecurityAlert2);
            this.BubbleNotification.Controls.Add(this.PossibleDataBreachWarning);
            this.BubbleNotification.Controls.Add(this.DoNotLoseYourFiles);
            this.BubbleNotification.Curvature = 5;
            this.BubbleNotification.Location = new System.Drawing.Point(8, 96);
            this.BubbleNotification.Name = XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(915114843 ^ 916415947);
            this.BubbleNotification.Size = new System.Drawing.Size(279, 124);
            this.BubbleNotification.TabIndex = 18;
            this.SecurityResultsPart3.Image = global::AdvancedSystemProtector.Properties.Resources.popup_green_tick;
            this.SecurityResultsPart3.Location = new System.Drawing.Point(13, 95);
            this.SecurityResultsPart3.Name = XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(unchecked(-(-1580277072)) ^ 1579524052);
            this.SecurityResultsPart3.Size = new System.Drawing.Size(13, 12);
            this.SecurityResultsPart3.TabIndex = 22;
            this.SecurityResultsPart3.TabStop = false;
            this.SecurityResultsPart2.Image = global::AdvancedSystemProtector.Properties.Resources.popup_green_tick;
            this.SecurityResultsPart2.Location = new System.Drawing.Point(13, 68);
            this.SecurityResultsPart2.Name = XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(~185702607 ^ -184883794);
            this.SecurityResultsPart2.Size = new System.Drawing.Size(13, 12);
            this.SecurityResultsPart2.TabIndex = 21;
            this.SecurityResultsPart2.TabStop = false;
            this.SecurityResultsPart1.Image = global::AdvancedSystemProtector.Properties.Resources.popup_green_tick;
            this.SecurityResultsPart1.Location = new System.Drawing.Point(13, 43);
            this.SecurityResultsPart1.Name = XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-441003898 ^ -442325558);
            this.SecurityResultsPart1.Size = new System.Drawing.Size(13, 12);
            this.SecurityResultsPart1.TabIndex = 20;
            this.SecurityResultsPart1.TabStop = false;
            this.ContinueToScan.AlternateFont = null;
            this.ContinueToScan.Font = new System.Drawing.Font(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-324863383 ^ -323582131), 12f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.ContinueToScan.ForeColor = System.Drawing.Color.Green;
            this.ContinueToScan.Location = new System.Drawing.Point(32, 93);
            this.ContinueToScan.MainFont = null;
            this.ContinueToScan.Margin = new System.Windows.Forms.Padding(1, 0, 1, 0);
            this.ContinueToScan.Name = XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-1734293339 >> 6 ^ -25690354);
            this.ContinueToScan.Size = new System.Drawing.Size(241, 25);
            this.ContinueToScan.TabIndex = 6;
            this.ContinueToScan.Text = XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(1696011591 ^ 1694656773);
            this.ContinueToScan.UseCompatibleTextRendering = true;
            this.SecurityAlert2.AlternateFont = null;
            this.SecurityAlert2.Font = new System.Drawing.Font(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(805409425 ^ 806743989), 12f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.SecurityAlert2.ForeColor = System.Drawing.Color.Green;
            this.SecurityAlert2.Location = new System.Drawing.Point(32, 67);
            this.SecurityAlert2.MainFont = null;
            this.SecurityAlert2.Margin = new System.Windows.Forms.Padding(1, 0, 1, 0);
            this.SecurityAlert2.Name = XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(264370369 ^ 265585813);
            this.SecurityAlert2.Size = new System.Drawing.Size(241, 24);
            this.SecurityAlert2.TabIndex = 5;
            this.SecurityAlert2.Text = XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-1507026992 ^ -1878390027 ^ 909369703);
            this.SecurityAlert2.UseCompatibleTextRendering = true;
            this.PossibleDataBreachWarning.AlternateFont = null;
            this.PossibleDataBreachWarning.Font = new System.Drawing.Font(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(805409425 ^ 806743989), 12f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.PossibleDataBreachWarning.Location = new System.Drawing.Point(8, 10);
            this.PossibleDataBreachWarning.MainFont = null;
            this.PossibleDataBreachWarning.Margin = new System.Windows.Forms.Padding(1, 0, 1, 0);
            this.PossibleDataBreachWarning.Name = XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(915114843 ^ 916387633);
            this.PossibleDataBreachWarning.Size = new System.Drawing.Size(265, 28);
            this.PossibleDataBreachWarning.TabIndex = 3;
            this.PossibleDataBreachWarning.Text = XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-1919803108 ^ -823527540 ^ 1131344718);
            this.PossibleDataBreachWarning.UseCompatibleTextRendering = true;
            this.DoNotLoseYourFiles.AlternateFont = null;
            this.DoNotLoseYourFiles.Font = new System.Drawing.Font(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(915114843 ^ 916452991), 12f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.DoNotLoseYourFiles.ForeColor = System.Drawing.Color.Green;
            this.DoNotLoseYourFiles.Location = new System.Drawing.Point(32, 42);
            this.DoNotLoseYourFiles.MainFont = null;
            this.DoNotLoseYourFiles.Margin = new System.Windows.Forms.Padding(1, 0, 1, 0);
            this.DoNotLoseYourFiles.Name = XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-143137302 ^ -144533142);
            this.DoNotLoseYourFiles.Size = new System.Drawing.Size(241, 24);
            this.DoNotLoseYourFiles.TabIndex = 4;
            this.DoNotLoseYourFiles.Text = XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(3428928 ^ 2174466);
            this.DoNotLoseYourFiles.UseCompatibleTextRendering = true;
            this.FooterPanel.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
            this.FooterPanel.BackgroundImage = global::AdvancedSystemProtector.Properties.Resources.popup_footor;
            this.FooterPanel.Controls.Add(this.OnexitLinkLabel);
            this.FooterPanel.Controls.Add(this.pictureBox2);
            this.FooterPanel.Controls.Add(this.RemoveWatermark);
            this.FooterPanel.Location = new System.Drawing.Point(1, 284);
            this.FooterPanel.Name = XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(18510073 << 6 ^ 1183379244);
            this.FooterPanel.Size = new System.Drawing.Size(293, 48);
            this.FooterPanel.TabIndex = 17;
            this.OnexitLinkLabel.AutoSize = true;
            this.OnexitLinkLabel.Font = new System.Drawing.Font(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(43761416 ^ 42975788), 12f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.OnexitLinkLabel.LinkColor = System.Drawing.Color.Black;
            this.OnexitLinkLabel.Location = new System.Drawing.Point(41, 15);
            this.OnexitLinkLabel.Name = XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(1413021303 ^ 1412268769);
            this.OnexitLinkLabel.Size = new System.Drawing.Size(64, 15);
            this.OnexitLinkLabel.TabIndex = 23;
            this.OnexitLinkLabel.TabStop = true;
            this.OnexitLinkLabel.Text = XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(~-508358283 ^ 509186594);
            this.OnexitLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.OnExitLinkClicked);
            this.pictureBox2.Image = global::AdvancedSystemProtector.Properties.Resources.icon_bottom_popup;
            this.pictureBox2.Location = new System.Drawing.Point(7, 6);
            this.pictureBox2.Name = XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(unchecked(322765713 - -1485370207) ^ 1808828976);
            this.pictureBox2.Size = new System.Drawing.Size(32, 32);
            this.pictureBox2.TabIndex = 21;
            this.pictureBox2.TabStop = false;
            this.RemoveWatermark.Image = global::AdvancedSystemProtector.Properties.Resources.mgcp_popup;
            this.RemoveWatermark.Location = new System.Drawing.Point(197, 1);
            this.RemoveWatermark.Name = XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-982929765 ^ -981607665);
            this.RemoveWatermark.Size = new System.Drawing.Size(93, 46);
            this.RemoveWatermark.TabIndex = 20;
            this.RemoveWatermark.TabStop = false;
            this.RemoveWatermark.Visible = false;
            this.HeaderPanel.AutoSize = true;
            this.HeaderPanel.BackgroundImage = (System.Drawing.Image)componentResourceManager.GetObject(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(~1794437737 ^ -1793167028));
            this.HeaderPanel.Controls.Add(this.CloseButton);
            this.HeaderPanel.Controls.Add(this.PopupTitleL);
            this.HeaderPanel.Font = new System.Drawing.Font(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(930900217 ^ 929568221), 12f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.HeaderPanel.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.HeaderPanel.Location = new System.Drawing.Point(1, 1);
            this.HeaderPanel.Margin = new System.Windows.Forms.Padding(0);
            this.HeaderPanel.Name = XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(unchecked(1844225447 + -424252461) ^ 1421241456);
            this.HeaderPanel.Size = new System.Drawing.Size(293, 38);
            this.HeaderPanel.TabIndex = 16;
            this.CloseButton.DialogResult = System.Windows.Forms.DialogResult.None;
            this.CloseButton.DisabledFont = null;
            this.CloseButton.DisabledForeColor = System.Drawing.Color.Empty;
            this.CloseButton.DisabledIcon = null;
            this.CloseButton.DisabledImage = null;
            this.CloseButton.DownFont = null;
            this.CloseButton.DownForeColor = System.Drawing.Color.Empty;
            this.CloseButton.DownIcon = null;
            this.CloseButton.DownImage = global::AdvancedSystemProtector.Properties.Resources.btn_close_d;
            this.CloseButton.HoverFont = null;
            this.CloseButton.HoverForeColor = System.Drawing.Color.Empty;
            this.CloseButton.HoverIcon = null;
            this.CloseButton.HoverImage = global::AdvancedSystemProtector.Properties.Resources.btn_close_h;
            this.CloseButton.IconLeft = 0f;
            this.CloseButton.IconTop = 0f;
            this.CloseButton.Location = new System.Drawing.Point(258, 5);
            this.CloseButton.Name = XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(1849329106 ^ 1848572550);
            this.CloseButton.NormalFont = null;
            this.CloseButton.NormalForeColor = System.Drawing.Color.Empty;
            this.CloseButton.NormalIcon = null;
            this.CloseButton.NormalImage = global::AdvancedSystemProtector.Properties.Resources.btn_close_n;
            this.CloseButton.Size = new System.Drawing.Size(31, 17);
            this.CloseButton.TabIndex = 14;
            this.CloseButton.TabStop = false;
            this.CloseButton.TextLeft = 0f;
            this.CloseButton.TextTop = 0f;
            this.CloseButton.UseIconLeft = false;
            this.CloseButton.UseIconTop = false;
            this.CloseButton.UseTextLeft = false;
            this.CloseButton.UseTextTop = false;
            this.CloseButton.Click += new System.EventHandler(this.OnCloseButtonClick);
            this.PopupTitleL.AlternateFont = null;
            this.PopupTitleL.BackColor = System.Drawing.Color.Transparent;
            this.PopupTitleL.Font = new System.Drawing.Font(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-647640398 ^ -646858858), 15f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.PopupTitleL.ForeColor = System.Drawing.Color.White;
            this.PopupTitleL.Location = new System.Drawing.Point(33, 9);
            this.PopupTitleL.MainFont = null;
            this.PopupTitleL.Name = XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-23272439 << 4 ^ -371507830);
            this.PopupTitleL.Size = new System.Drawing.Size(208, 22);
            this.PopupTitleL.TabIndex = 5;
            this.PopupTitleL.Text = XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(~-655825134 ^ 654468565);
            this.PopupTitleL.UseCompatibleTextRendering = true;
            base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            base.ClientSize = new System.Drawing.Size(295, 334);
            base.Controls.Add(this.SectionHeader);
            base.Font = new System.Drawing.Font(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(1084490941 >> 1 ^ 541491066), 11f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            base.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            base.Name = XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-1341724986 << 6 ^ 28123364);
            base.ShowIcon = false;
            base.ShowInTaskbar = false;
            base.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(930900217 ^ 929633727);
            base.TopMost = true;
            this.SectionHeader.ResumeLayout(false);
            this.SectionHeader.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.PurchaseFullVersion)).EndInit();
            this.BubbleNotification.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.SecurityResultsPart3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.SecurityResultsPart2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.SecurityResultsPart1)).EndInit();
            this.FooterPanel.ResumeLayout(false);
            this.FooterPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.RemoveWatermark)).EndInit();
            this.HeaderPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.CloseButton)).EndInit();
            base.ResumeLayout(false);
        }
	}
}
