using System;
using System.Windows.Forms;

namespace AdvancedSystemProtector
{
    /// <summary>
    /// Listens to the mouse messages of a window that raises no mouse events of its own (the
    /// main window's browser control) and raises them as MouseDown and MouseHover, so frmMain can
    /// drag the borderless window and show the live-support popup.
    /// </summary>
    public class cControlExtender : NativeWindow, IDisposable
    {
        private const int WM_MOUSEMOVE = 0x200;
        private const int WM_LBUTTONDOWN = 0x201;

        public IntPtr m_hWnd;

        public event MouseEventHandler MouseDown;
        public event MouseEventHandler MouseHover;

        public cControlExtender(IntPtr hWnd)
        {
            m_hWnd = hWnd;
            AssignHandle(hWnd);
        }

        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WM_LBUTTONDOWN || m.Msg == WM_MOUSEMOVE)
            {
                // The low word of LParam is x, the high word y (client coordinates).
                int iPos = m.LParam.ToInt32();
                MouseEventArgs e = new MouseEventArgs(m.Msg == WM_LBUTTONDOWN ? MouseButtons.Left : MouseButtons.None, 0, (short)(iPos & 0xFFFF), (short)(iPos >> 16), 0);
                MouseEventHandler oHandler = (m.Msg == WM_LBUTTONDOWN) ? MouseDown : MouseHover;
                if (oHandler != null)
                {
                    oHandler(this, e);
                }
            }
            base.WndProc(ref m);
        }

        public void Dispose()
        {
            if (Handle != IntPtr.Zero)
            {
                ReleaseHandle();
            }
        }
    }
}
