using System;
using System.Drawing;
using System.Windows.Forms;
using ScanEngine;

namespace AdvancedSystemProtector
{
    /// <summary>
    /// The start-up splash: a borderless window with the product name, run by ShowSplashScreen on
    /// its own thread (frmMain starts it) until the main page has loaded and CloseSplashScreen is
    /// called.
    /// </summary>
    public class SplashScreen : Form
    {
        private static readonly object m_oLock = new object();
        private static SplashScreen m_oSplash;
        private static bool m_bCloseRequested;

        public SplashScreen()
        {
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = false;
            TopMost = true;
            BackColor = Color.White;
            Size = new Size(400, 150);
            Label lblProduct = new Label();
            lblProduct.Dock = DockStyle.Fill;
            lblProduct.TextAlign = ContentAlignment.MiddleCenter;
            lblProduct.Font = new Font("Segoe UI", 20f, FontStyle.Bold, GraphicsUnit.Pixel);
            lblProduct.Text = cGlobal.GetProductNameFromDesc();
            Controls.Add(lblProduct);
        }

        /// <summary>
        /// Shows the splash and runs its message loop on the calling thread; returns when it is
        /// closed. Does nothing when the splash is already up or was already closed.
        /// </summary>
        public static void ShowSplashScreen()
        {
            lock (m_oLock)
            {
                if (m_oSplash != null || m_bCloseRequested)
                {
                    return;
                }
                m_oSplash = new SplashScreen();
            }
            Application.Run(m_oSplash);
        }

        /// <summary>
        /// Closes the splash from any thread. A splash whose window does not exist yet closes
        /// itself as soon as it is shown.
        /// </summary>
        public static void CloseSplashScreen()
        {
            SplashScreen oSplash;
            lock (m_oLock)
            {
                m_bCloseRequested = true;
                oSplash = m_oSplash;
                m_oSplash = null;
            }
            if (oSplash != null && oSplash.IsHandleCreated)
            {
                oSplash.BeginInvoke(new MethodInvoker(oSplash.Close));
            }
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            lock (m_oLock)
            {
                if (m_oSplash != this)
                {
                    Close();
                }
            }
        }
    }
}
