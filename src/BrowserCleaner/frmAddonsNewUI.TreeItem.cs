using System;
using System.Runtime.InteropServices;

namespace BrowserCleaner
{
    /// <summary>
    /// The tree view item (TVITEM) sent with TVM_SETITEM by frmAddonsNewUI.HideNodeCheckBox: the
    /// item handle, the mask of the members set, and the state and its mask.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    internal struct pN2pCavACYe90W9kODW5
    {
        public int cfevA1l1Z3C;
        public IntPtr zvYvAX4srQo;
        public int nS4vAwHxewx;
        public int r7vvAxToA4T;
        public IntPtr pszText;
        public int cchTextMax;
        public int iImage;
        public int iSelectedImage;
        public int cChildren;
        public IntPtr lParam;
    }
}
