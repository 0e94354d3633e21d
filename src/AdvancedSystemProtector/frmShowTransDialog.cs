/*
 * Provides a black, 60% opaque, borderless overlay that dims its owner while work runs or another
 * form is shown over it. One frmShowProgress is created with the overlay and reused: it is owned
 * by the overlay, so it stays above it. The Stop flag is reset on each full Show and set from the
 * progress form's abort event; callers read it to decide whether to stop. CloseAll and
 * CloseShowedForm hide rather than close the overlay, so the same instance can be shown again.
 */
using System.Drawing;
using System.Windows.Forms;
using ScanEngine.Utils;

namespace AdvancedSystemProtector
{
    public class frmShowTransDialog : Form
    {
        private CUtils m_oUtils;
        /// <summary>
        /// Created once in the constructor; it is hidden but never closed here, so it lives as long
        /// as the overlay.
        /// </summary>
        private frmShowProgress m_FormShowProgress;
        private bool m_bStop;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Cleared by Show(owner, sMessage, ...) and set only by the abort handler or a caller.
        /// </summary>
        public bool Stop
        {
            get { return m_bStop; }
            set { m_bStop = value; }
        }

        public frmShowTransDialog()
        {
            m_oUtils = new CUtils();
            m_FormShowProgress = new frmShowProgress();
            InitializeComponent();
            m_FormShowProgress.AbortProgressEvent += _frmShowProgress_AbortProgressEvent;
        }

        private void _frmShowProgress_AbortProgressEvent(bool bAborted)
        {
            m_bStop = bAborted;
        }

        /// <summary>
        /// The overlay is shown before the progress form is given it as Owner and shown, which
        /// keeps the progress window above the dimmed layer. DoEvents then lets both paint.
        /// </summary>
        public void Show(IWin32Window owner, string sMessage, bool ShowFixerAvi, string sAviName, bool ShowCloseButton)
        {
            m_bStop = false;
            CenterToParent();
            m_FormShowProgress.StartPosition = FormStartPosition.CenterParent;
            Show(owner);
            m_FormShowProgress.Owner = this;
            m_FormShowProgress.Show(this, sMessage, ShowFixerAvi, sAviName, ShowCloseButton);
            Application.DoEvents();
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
        /// Shows the overlay and its progress message over the form already set as Owner (callers
        /// set Owner first), as Show(owner, sMessage) does.
        /// </summary>
        public void ShowTransDialog(string sMessage)
        {
            Show(Owner, sMessage);
        }

        /// <summary>
        /// The hosted form is owned by the overlay. With ShowAsDialog set, ShowDialog blocks until
        /// that form closes, and the overlay stays visible afterwards until CloseShowedForm or
        /// CloseAll hides it. Exceptions are shown to the user rather than thrown.
        /// </summary>
        public void Show(IWin32Window owner, ref Form oDisplayForm, bool ShowAsDialog)
        {
            try
            {
                CenterToParent();
                oDisplayForm.Owner = this;
                Show(owner);
                if (ShowAsDialog)
                {
                    oDisplayForm.ShowDialog(this);
                }
                else
                {
                    oDisplayForm.Show(this);
                }
            }
            catch (System.Exception ex)
            {
                MessageBoxEx.Show(ex.Message);
            }
        }

        /// <summary>
        /// The progress form is hidden before the overlay, and both instances stay alive for the
        /// next Show.
        /// </summary>
        public void CloseAll()
        {
            m_FormShowProgress.CloseAll();
            m_FormShowProgress.Hide();
            Hide();
        }

        /// <summary>
        /// The hosted form is closed, but the progress form is left as it was.
        /// </summary>
        public void CloseShowedForm(ref Form oDisplayForm)
        {
            oDisplayForm.Close();
            Hide();
        }

        /// <summary>
        /// A null image is passed on to the two-argument overload.
        /// </summary>
        public void UpdateProgressStatus(string sMessage)
        {
            UpdateProgressStatus(sMessage, null);
        }

        public void UpdateProgressStatus(string sMessage, Bitmap picboxImage)
        {
            m_FormShowProgress.UpdateStatus(sMessage, picboxImage);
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
        /// The 770x593 size and the 0.6 opacity give the dimming effect over the owner.
        /// </summary>
        private void InitializeComponent()
        {
            SuspendLayout();
            // 
            // frmShowTransDialog
            // 
            AutoScaleMode = AutoScaleMode.None;
            BackColor = Color.Black;
            ClientSize = new Size(770, 593);
            FormBorderStyle = FormBorderStyle.None;
            Name = "frmShowTransDialog";
            Opacity = 0.6;
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = string.Empty;
            ResumeLayout(false);
        }
    }
}
