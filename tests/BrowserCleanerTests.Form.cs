using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BrowserCleaner;
using Microsoft.Win32;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The add-on manager's form, through its own handlers, on the profiles and keys of
    /// BrowserCleanerTests.
    /// </summary>
    public partial class BrowserCleanerTests
    {
        /// <summary>
        /// The form as ucShields opens it, shown, with its tree filled by its own worker.
        /// </summary>
        private static frmAddonsNewUI OpenForm()
        {
            frmAddonsNewUI oForm = new frmAddonsNewUI();
            oForm.Show();
            TreeView oTree = Tree(oForm);
            DateTime dtEnd = DateTime.Now.AddSeconds(60);
            while (oTree.Nodes.Count == 0 && DateTime.Now < dtEnd)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
            return oForm;
        }

        private static TreeView Tree(Form oForm)
        {
            return oForm.Controls.OfType<TreeView>().First();
        }

        private static TreeNode Node(TreeView oTree, enumBrowser oBrowser, enumAddonType oType, string sName)
        {
            return oTree.Nodes[((int)oBrowser).ToString()].Nodes[((int)oType).ToString()].Nodes[sName];
        }

        /// <summary>
        /// Calls one of the form's own event handlers, as its control would. Dialogs the handler
        /// opens modally are closed after a moment; their types are returned.
        /// </summary>
        private static List<string> Press(Form oForm, string sHandler)
        {
            List<string> oDialogs = new List<string>();
            Timer oCloser = new Timer { Interval = 300 };
            oCloser.Tick += (s, e) =>
            {
                foreach (Form oOpen in Application.OpenForms.Cast<Form>().Where(f => f != oForm && f.Modal).ToList())
                {
                    oDialogs.Add(oOpen.GetType().Name);
                    oOpen.Close();
                }
            };
            oCloser.Start();
            oForm.GetType().GetMethod(sHandler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(oForm, new object[] { oForm, EventArgs.Empty });
            oCloser.Stop();
            oCloser.Dispose();
            return oDialogs;
        }

        [Fact]
        public void Job2_DisableBacksUpAndRemovesOrSwitchesOff_EnableSwitchesBackOn()
        {
            frmAddonsNewUI oForm = new frmAddonsNewUI();
            oForm.ScanAddons(false);
            string sPrefs = Path.Combine(sFirefoxProfile, "prefs.js");
            string[] asBackupsBefore = Directory.GetFiles(cBrowserCleanerGlobal.sRegistryBackupPath);
            cData oData = new cData();
            oData.DatabasePath = sTemp;
            oData.DatabaseName = "test.safe";
            oData.CreateDatabase();
            oData.OpenDatabase();
            bool bChanged = false;
            try
            {
                // An add-on already in the state asked for is left alone.
                oForm.SaveIndividual(oData, true, "Chrome Helper One", enumAddonType.AddonTypeExtension, "chrome helper one_extension", enumBrowser.GoogleChrome, null, ref bChanged);
                Assert.False(bChanged);

                // A plugin is switched off where Firefox keeps its state, and on again.
                oForm.SaveIndividual(oData, false, "Test Player", enumAddonType.AddonTypePlugin, "test player_plugin", enumBrowser.Firefox, null, ref bChanged);
                Assert.True(bChanged);
                Assert.Contains("user_pref(\"plugin.state.nptestplayer\", 0);", File.ReadAllText(sPrefs));
                oForm.ScanAddons(false);
                oForm.SaveIndividual(oData, true, "Test Player", enumAddonType.AddonTypePlugin, "test player_plugin", enumBrowser.Firefox, null, ref bChanged);
                Assert.Contains("user_pref(\"plugin.state.nptestplayer\", 2);", File.ReadAllText(sPrefs));

                // An extension is backed up, then removed from the profile.
                oForm.SaveIndividual(oData, false, "Fox Helper", enumAddonType.AddonTypeExtension, "fox helper_extension", enumBrowser.Firefox, null, ref bChanged);
                Assert.False(File.Exists(sFirefoxExtension));
                Assert.DoesNotContain("fox helper_extension", ListAll().FFAddonList.Keys);
                Assert.True(Directory.GetFiles(cBrowserCleanerGlobal.sRegistryBackupPath).Length > asBackupsBefore.Length);

                // An add-on switched off in Internet Explorer's own manager is switched on again.
                SetValue(Registry.CurrentUser, @"Software\Microsoft\Windows\CurrentVersion\Ext\Settings\" + BHO_ID, "Flags", 1);
                oForm.ScanAddons(false);
                oForm.SaveIndividual(oData, true, "Test Helper Object", enumAddonType.AddonTypeBho, "test helper object_bho", enumBrowser.InternetExplorer, null, ref bChanged);
                Assert.True(ListAll().IEAddonList["test helper object_bho"][0].AddonEnabled);
            }
            finally
            {
                oData.CloseDatabase();
                oData.Dispose();
                oForm.Dispose();
                foreach (string sFile in Directory.GetFiles(cBrowserCleanerGlobal.sRegistryBackupPath).Except(asBackupsBefore))
                    File.Delete(sFile);
            }
        }

        [Fact]
        public void Job5_CleanInfectionsOpensTheTrialNagForAnUnregisteredCopy()
        {
            frmAddonsNewUI oForm = OpenForm();
            try
            {
                cBrowsers oBrowsers = (cBrowsers)typeof(frmAddonsNewUI).GetField("browsers", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(oForm);
                oBrowsers.FFAddonList["fox helper_extension"][0].Infected = eScanStatus.Infected;
                oBrowsers.IEAddonList["test helper object_bho"][0].Infected = eScanStatus.Infected;

                Assert.Contains("frmTrailNag", Press(oForm, "btnCleanInfections_Click"));
                Assert.True(File.Exists(sFirefoxExtension));
                Assert.Contains("test helper object_bho", ListAll().IEAddonList.Keys);
                Assert.False(oForm.ShowRegistrationNag);
            }
            finally
            {
                oForm.Close();
                oForm.Dispose();
            }
        }

        [Fact]
        public void Job6_OpensTheTreeOfBrowsersAndAddons_ApplySetsTheHomePage()
        {
            frmAddonsNewUI oForm = OpenForm();
            try
            {
                TreeView oTree = Tree(oForm);
                Assert.Equal(new[] { "1", "2", "3", "4", "5" }, oTree.Nodes.Cast<TreeNode>().Select(x => x.Name).OrderBy(x => x));
                Assert.True(Node(oTree, enumBrowser.GoogleChrome, enumAddonType.AddonTypeExtension, "Chrome Helper One").Checked);
                Assert.False(Node(oTree, enumBrowser.GoogleChrome, enumAddonType.AddonTypeExtension, "Chrome Helper Two").Checked);
                Assert.True(Node(oTree, enumBrowser.Firefox, enumAddonType.AddonTypeExtension, "Fox Helper").Checked);
                Assert.NotNull(Node(oTree, enumBrowser.InternetExplorer, enumAddonType.AddonTypeBho, "Test Helper Object"));

                CheckBox oSetHomePage = (CheckBox)typeof(frmAddonsNewUI).GetField("checkBox2", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(oForm);
                TextBox oHomePage = (TextBox)typeof(frmAddonsNewUI).GetField("textBox1", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(oForm);
                oSetHomePage.Checked = true;
                oHomePage.Text = "apply.example";
                Press(oForm, "btnApply_Click");

                Assert.Contains("user_pref(\"browser.startup.homepage\", \"http://apply.example\");", File.ReadAllText(Path.Combine(sFirefoxProfile, "prefs.js")));
                Assert.Equal("http://apply.example", new cInternetExplorer().GetStartPageUrl());
            }
            finally
            {
                oForm.Close();
                oForm.Dispose();
            }
        }
    }
}
