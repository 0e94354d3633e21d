using System;
using System.Runtime.InteropServices;

namespace BrowserCleaner
{
    /// <summary>
    /// The tree view item (TVITEM) sent with TVM_SETITEM by frmAddonsNewUI.HideNodeCheckBox: the
    /// item handle, the mask of the members set, and the state and its mask.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    internal struct TVITEM
    {
        public int mask;
        public IntPtr hItem;
        public int state;
        public int stateMask;
        public IntPtr pszText;
        public int cchTextMax;
        public int iImage;
        public int iSelectedImage;
        public int cChildren;
        public IntPtr lParam;
    }
}
