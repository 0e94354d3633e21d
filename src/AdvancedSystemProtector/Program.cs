using System;
using System.Windows.Forms;
using Microsoft.Win32;
using ScanEngine;
using ScanEngine.Core;

namespace AdvancedSystemProtector
{
    /// <summary>
    /// The start: keeps the switches in cGlobal.StartupArgs for frmMain's constructor, hands them to a copy
    /// already running (PRODUCT_COMMANDLINE_ARGS, read by frmMain.WndProc on WM_SHOWFIRSTINSTANCE) and ends,
    /// or runs the main window on this STA thread.
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static void Main(string[] args)
        {
            cGlobal.StartupArgs.AddRange(args);
            if (!WinSingleInstance.Start())
            {
                string sArgs = string.Join("|", args);
                cGlobal.SetUserAppDataRegistryValue(cGlobal.PRODUCT_COMMANDLINE_ARGS, sArgs, RegistryValueKind.String);
                WinSingleInstance.ShowFirstInstance(sArgs);
                return;
            }
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new frmMain(args, args.Length > 0));
            WinSingleInstance.Stop();
        }
    }
}
