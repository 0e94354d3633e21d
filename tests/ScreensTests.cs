/*
 * Tests cRegistryMonitor against a throwaway key under HKEY_CURRENT_USER. One test changes a value
 * one level below the watched key and waits for RegChanged. The other watches a key that was never
 * made and waits for Error. Each key name carries a fresh GUID, so separate runs never share a
 * key.
 */
using System;
using System.IO;
using System.Threading;
using Microsoft.Win32;
using ScanEngine.RegistryUtils;
using Xunit;

namespace Tests
{
    public class ScreensTests
    {
        [Fact]
        public void RegistryMonitor_RaisesRegChanged_WhenAValueUnderTheKeyChanges()
        {
            // The value lives in a Main subkey, so the change it sees is one level below the key
            // the monitor watches.
            string sKeyPath = @"Software\ScreensTests_" + Guid.NewGuid().ToString("N");
            using (RegistryKey oKey = Registry.CurrentUser.CreateSubKey(sKeyPath + @"\Main"))
                oKey.SetValue("Start Page", "about:blank");
            cRegistryMonitor oMonitor = new cRegistryMonitor(RegistryHive.CurrentUser, sKeyPath);
            // A 50 ms poll interval keeps detection well inside the 300 ms and 5 s waits below.
            oMonitor.PollInterval = 50;
            ManualResetEvent oChanged = new ManualResetEvent(false);
            oMonitor.RegChanged += (s, e) => oChanged.Set();
            try
            {
                oMonitor.Start();
                Assert.True(oMonitor.IsMonitoring);
                // Nothing has changed yet, so 300 ms with no event shows that Start alone does not
                // raise RegChanged.
                Assert.False(oChanged.WaitOne(300));
                using (RegistryKey oKey = Registry.CurrentUser.OpenSubKey(sKeyPath + @"\Main", true))
                    oKey.SetValue("Start Page", "http://localhost/changed");
                Assert.True(oChanged.WaitOne(5000));
                oMonitor.Stop();
                Assert.False(oMonitor.IsMonitoring);
            }
            finally
            {
                // Stop runs again here so that a failed assertion does not leave the monitor
                // running. DeleteSubKeyTree with false does not throw if the key is already gone.
                oMonitor.Stop();
                Registry.CurrentUser.DeleteSubKeyTree(sKeyPath, false);
            }
        }

        [Fact]
        public void RegistryMonitor_RaisesErrorAndStops_WhenTheKeyIsMissing()
        {
            // This key is never created, so the monitor starts on a missing key.
            cRegistryMonitor oMonitor = new cRegistryMonitor(RegistryHive.CurrentUser, @"Software\ScreensTests_" + Guid.NewGuid().ToString("N"));
            ManualResetEvent oError = new ManualResetEvent(false);
            Exception oException = null;
            oMonitor.Error += (s, e) => { oException = e.GetException(); oError.Set(); };
            oMonitor.Start();
            Assert.True(oError.WaitOne(5000));
            // The missing key reaches the Error handler as an IOException, and the monitor is no
            // longer monitoring afterwards.
            Assert.IsType<IOException>(oException);
            Assert.False(oMonitor.IsMonitoring);
        }
    }
}
