/*
 * Loads a module from disk so that resources embedded in it can be read as a Bitmap, Icon, Image
 * or string. The module handle lives in the shared hMod field. An InitializeResourceDll overload
 * sets it, the image readers use it and return null while it is zero, and FreeResourceDll releases
 * it and zeroes it again. GetStringFromResource does its own load and free around a single lookup.
 * Every method logs exceptions through cGlobal.oUtils.WriteToFile and does not rethrow them.
 */
using System;
using System.Text;
using System.IO;
using System.Windows.Forms;
using System.Drawing;

namespace ScanEngine.Utils
{
    public class cWinResExtractor
    {
        /// <summary>
        /// Handle of the loaded module, or IntPtr.Zero when none is loaded. Every Get method reads
        /// resources through it.
        /// </summary>
        public IntPtr hMod;

        public cWinResExtractor() {
            hMod = IntPtr.Zero;
        }

        /// <summary>
        /// Loads CalveVan.exe from the application's startup folder and returns true only for a
        /// non-zero handle. hMod is overwritten first, so a handle held before is no longer
        /// referenced by this instance.
        /// </summary>
        public bool InitializeResourceDll() {
            bool bRet = false;
            hMod = IntPtr.Zero;
            try {
                hMod = ScanEngine.Core.cWin32APIs.LoadLibraryEx(Path.Combine(Application.StartupPath, "CalveVan.exe"), IntPtr.Zero, 0x00000002);
                if (hMod != IntPtr.Zero) {
                    bRet = true;
                }
            }
            catch (Exception ex) {
                cGlobal.oUtils.WriteToFile(String.Format("InitializeResourceDll failure {0}", ex.Message));
            }

            return bRet;
        }

        /// <summary>
        /// Same steps as the parameterless overload, but loads the module at the given path.
        /// </summary>
        public bool InitializeResourceDll(string dllName) {
            bool bRet = false;
            hMod = IntPtr.Zero;
            try {
                hMod = ScanEngine.Core.cWin32APIs.LoadLibraryEx(dllName, IntPtr.Zero, 0x00000002);
                if (hMod != IntPtr.Zero) {
                    bRet = true;
                }
            }
            catch (Exception ex) {
                cGlobal.oUtils.WriteToFile(String.Format("InitializeResourceDll failure {0}", ex.Message));
            }

            return bRet;
        }

        public void FreeResourceDll() {
            try {
                // hMod is reset after freeing, so a second call, or a Get call made after
                // freeing, sees a zero handle.
                if (hMod != IntPtr.Zero) {
                    ScanEngine.Core.cWin32APIs.FreeLibrary(hMod);
                    hMod = IntPtr.Zero;
                }
            }
            catch (Exception ex) {
                cGlobal.oUtils.WriteToFile(String.Format("FreeResourceDll failure {0}", ex.Message));
            }
        }

        /// <summary>
        /// Locates the resource by name and type, copies its bytes from the module into a managed
        /// array, and decodes them as a bitmap. Returns null when no module is loaded or when any
        /// step throws.
        /// </summary>
        public Bitmap GetBMPFromResource(String sName, String sType) {
            Bitmap bmp = null;
            try {
                if (hMod != IntPtr.Zero) {
                    IntPtr ptrRes = ScanEngine.Core.cWin32APIs.FindResource(hMod, sName, sType);
                    uint uiSize = ScanEngine.Core.cWin32APIs.SizeofResource(hMod, ptrRes);
                    IntPtr ptrResGbl = ScanEngine.Core.cWin32APIs.LoadResource(hMod, ptrRes);
                    Byte[] bytRes = new Byte[(Int32)uiSize];
                    System.Runtime.InteropServices.Marshal.Copy(ptrResGbl, bytRes, 0, (Int32)uiSize);
                    // GDI+ requires the stream to stay open for the bitmap's lifetime, so the
                    // in-memory stream is left open and is reclaimed along with the bitmap.
                    MemoryStream ms = new MemoryStream(bytRes);
                    bmp = (Bitmap)Bitmap.FromStream(ms);

                }
            }
            catch (Exception ex) {
                cGlobal.oUtils.WriteToFile(String.Format("GetBMPFromResource failure {0}", ex.Message));
            }

            return bmp;
        }

        public Icon GetICOFromResource(String sName, String sType)
        {
            Icon ico = null;
            try {
                if (hMod != IntPtr.Zero) {
                    IntPtr ptrRes = ScanEngine.Core.cWin32APIs.FindResource(hMod, sName, sType);
                    uint uiSize = ScanEngine.Core.cWin32APIs.SizeofResource(hMod, ptrRes);
                    IntPtr ptrResGbl = ScanEngine.Core.cWin32APIs.LoadResource(hMod, ptrRes);
                    Byte[] bytRes = new Byte[(Int32)uiSize];
                    System.Runtime.InteropServices.Marshal.Copy(ptrResGbl, bytRes, 0, (Int32)uiSize);
                    // Disposed as soon as the icon is built, unlike the bitmap and image readers,
                    // which leave their streams open.
                    using (MemoryStream ms = new MemoryStream(bytRes)) {
                        ico = new Icon(ms);
                    }
                }
            }
            catch (Exception ex) {
                cGlobal.oUtils.WriteToFile(String.Format("GetICOFromResource failure {0}", ex.Message));
            }

            return ico;
        }

        /// <summary>
        /// Same steps as GetBMPFromResource, but decodes through Image.FromStream, so any format
        /// that method accepts is returned.
        /// </summary>
        public Image GetImageFromResource(String sName, String sType)
        {
            Image b = null;
            try {
                if (hMod != IntPtr.Zero) {
                    IntPtr ptrRes = ScanEngine.Core.cWin32APIs.FindResource(hMod, sName, sType);
                    uint uiSize = ScanEngine.Core.cWin32APIs.SizeofResource(hMod, ptrRes);
                    IntPtr ptrResGbl = ScanEngine.Core.cWin32APIs.LoadResource(hMod, ptrRes);
                    Byte[] bytRes = new Byte[(Int32)uiSize];
                    System.Runtime.InteropServices.Marshal.Copy(ptrResGbl, bytRes, 0, (Int32)uiSize);
                    MemoryStream ms = new MemoryStream(bytRes);
                    b = Image.FromStream(ms);
                }
            }
            catch (Exception ex) {
                cGlobal.oUtils.WriteToFile(String.Format("GetBitmapFromResourceID failure {0}", ex.Message));
            }

            return b;
        }

        /// <summary>
        /// Loads the named module into hMod, reads string id sName into a 5000-character buffer,
        /// then frees the module. This replaces any module loaded earlier, and afterwards hMod is
        /// zero, so image reads return null until InitializeResourceDll is called again. On failure
        /// an empty string is returned.
        /// </summary>
        public String GetStringFromResource(String sdllname, Int32 sName) {
            String val = String.Empty;
            try {
                this.InitializeResourceDll(sdllname);
                StringBuilder sb = new StringBuilder(5000);
                ScanEngine.Core.cWin32APIs.LoadString(this.hMod, sName, sb, 5000);
                val = sb.ToString();
                FreeResourceDll();
            }
            catch (Exception ex) {
                cGlobal.oUtils.WriteToFile(String.Format("GetStringFromResource failed. {0}",ex.Message));
            }

            return val;
        }

    }
}
