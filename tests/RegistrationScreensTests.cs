/*
 * Drives the running main window's registration, result-toaster, live-support and licence-nag
 * screens and checks what each one shows, stores or opens. Each test runs its steps inside the
 * StartTests.RunMain callback. The Answering helper starts a WinForms timer on that same thread.
 * While a modal form or a blocking call pumps messages, the timer keeps polling
 * Application.OpenForms, closing message boxes and keeping their texts, and hands every other open
 * form to the test's own tick handler. Private members are reached by name through Field and Call,
 * and tests that change registry values or global settings put them back in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using AdvancedSystemProtector;
using AdvancedSystemProtector.Nags;
using ScanEngine;
using ScanEngine.Core;
using ScanEngine.Utils;
using AdvancedSystemProtector.UserControls;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Registration, the result toasters, live support and the licence nags, as the running main
    /// window opens them (frmMain made as StartTests makes it). Modal dialogs are answered by a
    /// timer on the window's thread.
    /// </summary>
    public class RegistrationScreensTests
    {
        /// <summary>
        /// Covers private and public instance members but not static ones, so Field and Call can
        /// only reach per-object state.
        /// </summary>
        private const BindingFlags ANY = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance;

        private static object Field(object oObject, string sName)
        {
            // GetField returns null for a name that does not exist, so a misspelt field surfaces
            // here as a NullReferenceException rather than a named error.
            return oObject.GetType().GetField(sName, ANY).GetValue(oObject);
        }

        private static void Call(object oObject, string sName, params object[] args)
        {
            // Exceptions thrown by the invoked method arrive wrapped in a
            // TargetInvocationException. Call(x, name, null, null) passes an array of two nulls,
            // one per handler parameter.
            oObject.GetType().GetMethod(sName, ANY).Invoke(oObject, args);
        }

        /// <summary>
        /// Runs oAction (which opens modal forms) while oTick is called every 200 ms with the open
        /// forms; message boxes are closed and their texts kept.
        /// </summary>
        private static List<string> Answering(Action oAction, Action<Form[]> oTick)
        {
            List<string> lstTexts = new List<string>();
            // A WinForms timer ticks on the thread whose message loop runs it. It fires only while
            // oAction is pumping messages, as ShowDialog does, and never fires if oAction returns
            // without pumping.
            System.Windows.Forms.Timer oTimer = new System.Windows.Forms.Timer { Interval = 200 };
            // Holds the message box seen at the previous tick, so a box is closed only when it is
            // still the open box one tick later, at least 200 ms after it first appeared.
            Form oSeen = null;
            oTimer.Tick += (s, e) =>
            {
                Form[] arrOpen = Application.OpenForms.Cast<Form>().ToArray();
                Form oBox = arrOpen.FirstOrDefault(f => f.GetType().Name == "MessageBoxForm");
                if (oBox != null)
                {
                    // closed at the tick after it was first seen (Mono's box reads as not visible)
                    if (oBox == oSeen)
                    {
                        // Reads the box's private msgbox_text field. Convert.ToString turns a null
                        // text into an empty string, so each closed box adds exactly one entry.
                        lstTexts.Add(Convert.ToString(oBox.GetType().GetField("msgbox_text", ANY).GetValue(oBox)));
                        oBox.Close();
                    }
                    oSeen = oBox;
                    // While a message box is open, the test's handler is skipped for that tick, so
                    // it never sees a form that sits behind a box.
                    return;
                }
                // Passes every open form, visible or not, so each handler picks out its own form
                // and must return early when that form is absent.
                oTick(arrOpen);
            };
            oTimer.Start();
            try { oAction(); }
            finally { oTimer.Stop(); oTimer.Dispose(); }
            // Texts are in the order the boxes were closed, which the tests index as [0], [1].
            return lstTexts;
        }

        private static T Open<T>(Form[] arrOpen) where T : Form
        {
            // Only a visible form counts. A nag that is created but not yet shown gives null, and
            // callers then wait for a later tick.
            return arrOpen.OfType<T>().FirstOrDefault(f => f.Visible);
        }

        [Fact]
        public void Register_TypedKeyIsRefusedByTheLicenceServer_MalformedKeyCaughtFirst()
        {
            // the key field of the page and its value attribute (their hidden names' placeholders)
            string sKeyField = (unchecked(52762566 - 474744491) ^ -422813083).ToString();
            string sValue = (unchecked(-1045435879 - 1842885088) ^ 1405275591).ToString();
            // The ReplacementServer with licence.py on port 58085 lives only for this using block,
            // so RunMain and the whole dialog must finish inside it.
            using (new ReplacementServer("licence.py", 58085))
            {
                StartTests.RunMain(new string[0], oMain =>
                {
                    // the register worker's completion comes back to this thread
                    WinFormsPosting.ToThisThread();
                    // A small state machine driven by the ticks. 0 waits for the page, 1 follows
                    // the malformed key, 2 follows the well-formed key, and 3 follows the close.
                    // The assertion after Answering requires all three moves to have happened.
                    int nStep = 0;
                    List<string> lstTexts = Answering(() => oMain.ShowScreen(6, 6), arrOpen =>
                    {
                        frmRegisterNag oNag = Open<frmRegisterNag>(arrOpen);
                        if (oNag == null) return;
                        cWebBrowser.cPage oPage = (cWebBrowser.cPage)(object)((cWebBrowser)Field(oNag, "webBrower")).Document;
                        // Two or more script calls on the page are taken as the point where its
                        // elements exist and can be filled.
                        if (nStep == 0 && oPage.ScriptCalls.Count >= 2)
                        {
                            nStep = 1;
                            // Two groups of five digits, which the expected first box text treats
                            // as malformed and refuses before any server call.
                            oPage.GetElementById(sKeyField).SetAttribute(sValue, "12345-67890");
                            // BeginInvoke queues RegisterNow to run after this tick handler
                            // returns, so its own message box is answered by later ticks rather
                            // than inside this one.
                            oNag.BeginInvoke(new MethodInvoker(oNag.RegisterNow));
                        }
                        else if (nStep == 1 && !((BackgroundWorker)Field(oNag, "bgwRegister")).IsBusy)
                        {
                            nStep = 2;
                            // Five groups of five characters: well formed, so it reaches the
                            // licence server, whose refusal gives the second box.
                            oPage.GetElementById(sKeyField).SetAttribute(sValue, "AAAAA-AAAAA-AAAAA-AAAAA-AAAAA");
                            oNag.BeginInvoke(new MethodInvoker(oNag.RegisterNow));
                        }
                        else if (nStep == 2 && !((BackgroundWorker)Field(oNag, "bgwRegister")).IsBusy)
                        {
                            nStep = 3;
                            // the page's own "not busy" mark on its close veto
                            oPage.GetElementById((1077368691 ^ 1075981575).ToString()).SetAttribute((-1802051995 ^ -1803311895).ToString(), "false");
                            // Closing the nag lets ShowScreen(6, 6) return, which ends Answering.
                            oNag.BeginInvoke(new MethodInvoker(oNag.frmClose));
                        }
                    });
                    Assert.Equal(3, nStep);
                    // the malformed key's message (before any call), then the licence server's answer as written
                    Assert.Equal(2, lstTexts.Count);
                    Assert.Equal(cResourceManager.LoadString((~184858219 ^ -185712744).ToString()), lstTexts[0]);
                    // The server's refusal must be shown with the FRAUD status message, and the
                    // copy must stay unregistered on both flags below.
                    Assert.Equal(APIControllerNew.GetActivationMessage(LICENSE_STATUS.FRAUD), lstTexts[1]);
                    Assert.False(cGlobal.cRegDetails.IsRegistered);
                    Assert.False(APIControllerNew.nRegistered);
                    Assert.True(oMain.NotifyIconContextMenu.Items[2].Enabled);
                });
            }
        }

        [Fact]
        public void ResultRoaster_ShowsForTheUnregisteredProgramWithTheStoredCount()
        {
            StartTests.RunMain(new string[0], oMain =>
            {
                // Seeds the stored count (3) and isplash (1) that the splash timer's work reads.
                cGlobal.SetUserAppDataRegistryValue("iCountryVirCaseAgo", 3, Microsoft.Win32.RegistryValueKind.DWord);
                cGlobal.SetUserAppDataRegistryValue("isplash", 1, Microsoft.Win32.RegistryValueKind.DWord);
                StartTests.LastScanLogGone();
                try
                {
                    // not in the tray: the timer's work shows nothing
                    Call(oMain, "ElapsedSplashContent", null, null);
                    Assert.DoesNotContain(Application.OpenForms.Cast<Form>(), f => f is frmResultRoaster);
                    oMain.minimizedToTray = true;
                    int nShown = -1;
                    Answering(() => Call(oMain, "ElapsedSplashContent", null, null), arrOpen =>
                    {
                        frmResultRoaster oRoaster = arrOpen.OfType<frmResultRoaster>().FirstOrDefault();
                        if (oRoaster == null) return;
                        // The roaster's private infectionsFound must carry the stored count, 3
                        // here, and it is read before the roaster is closed.
                        nShown = (int)Field(oRoaster, "infectionsFound");
                        oRoaster.Close();
                    });
                    Assert.Equal(3, nShown);
                    // the expired roaster is for a registered and expired copy only
                    Assert.False(cGlobal.cRegDetails.IsRegistered);
                    // isplash is still 1 after the roaster was shown.
                    Assert.Equal(1, Convert.ToInt32(cGlobal.GetUserAppDataRegistryValue("isplash", 0)));
                }
                finally
                {
                    oMain.minimizedToTray = false;
                    // Resets the count to 0 so later tests start from an empty stored count.
                    cGlobal.SetUserAppDataRegistryValue("iCountryVirCaseAgo", 0, Microsoft.Win32.RegistryValueKind.DWord);
                }
            });
        }

        // For a registered copy that has expired: the roaster that timer's work makes
        [Fact]
        public void ResultRoasterExpired_ShowsItsControls_PurchaseClosesItToShowTheResults()
        {
            StartTests.RunMain(new string[0], oMain =>
            {
                // Built directly with 0 rather than through the timer, so only its own controls
                // and button are under test.
                frmResultRoasterExpired oRoaster = new frmResultRoasterExpired(0);
                int nControls = -1;
                Answering(() => oRoaster.ShowDialog(), arrOpen =>
                {
                    // Guards the click to the first tick on which the roaster is visible.
                    // nControls >= 0 marks that it has already been clicked.
                    if (!oRoaster.Visible || nControls >= 0) return;
                    nControls = oRoaster.Controls.Count;
                    ((cButton)Field(oRoaster, "PurchaseFullVersion")).PerformClick();
                });
                // Exactly one top-level control, with the purchase button held in a private field.
                Assert.Equal(1, nControls);
                Assert.True(oRoaster.ShowResults);
                Assert.False(oRoaster.Visible);
            });
        }

        [Fact]
        public void NormalToaster_ShowsWhenTheLastScanHasNoThreatFound_ClosesItselfAfterItsTime()
        {
            // A fresh GUID in the file name keeps this log from clashing with any other in the
            // user's log folder.
            string sLog = Path.Combine(new CUtils().getUserAppDataLogPath(), "toaster_" + Guid.NewGuid().ToString("N") + ".xml");
            // One category, "Test.Adware", with one item and no "ThreatFound" key: the case in
            // which the normal toaster shows.
            var dicFound = new Dictionary<string, List<cFoundItems>> { { "Test.Adware", new List<cFoundItems> { new cFoundItems() } } };
            StartTests.RunMain(new string[0], oMain =>
            {
                try
                {
                    Assert.True(new cSerializer().SerializeToXML(dicFound, sLog));
                    cGlobal.oScanSettings.SaveLastScanLogDetails(sLog, 1, 0, true, 1, 10, "00:00:01");
                    oMain.minimizedToTray = true;
                    frmResultToasterNormal oToaster = null;
                    Answering(() => Call(oMain, "ElapsedSplashContent", null, null), arrOpen =>
                    {
                        // The assignment inside the condition records the toaster once. Every
                        // later tick returns at once, so the interval is shortened only a single
                        // time.
                        if (oToaster != null || (oToaster = Open<frmResultToasterNormal>(arrOpen)) == null) return;
                        // its own minute, shortened: nothing else closes it
                        ((System.Timers.Timer)Field(oToaster, "tmrTimer")).Interval = 500;
                    });
                    Assert.NotNull(oToaster);
                    // With nothing closing it, a hidden toaster shows that its own timer ended it,
                    // and ShowResults stays false because nothing was clicked.
                    Assert.False(oToaster.Visible);
                    Assert.False(oToaster.ShowResults);

                    // a "ThreatFound" category in the log: the result roaster instead
                    dicFound["ThreatFound"] = new List<cFoundItems> { new cFoundItems() };
                    Assert.True(new cSerializer().SerializeToXML(dicFound, sLog));
                    // A count of 2 is stored for the roaster that the ThreatFound log now leads
                    // to.
                    cGlobal.SetUserAppDataRegistryValue("iCountryVirCaseAgo", 2, Microsoft.Win32.RegistryValueKind.DWord);
                    List<Type> lstShown = new List<Type>();
                    Answering(() => Call(oMain, "ElapsedSplashContent", null, null), arrOpen =>
                    {
                        Form oForm = arrOpen.FirstOrDefault(f => f is frmResultRoaster || f is frmResultToasterNormal);
                        if (oForm == null) return;
                        lstShown.Add(oForm.GetType());
                        oForm.Close();
                    });
                    // Exactly one form appeared, the roaster: the normal toaster was not shown as
                    // well.
                    Assert.Equal(new[] { typeof(frmResultRoaster) }, lstShown);
                }
                finally
                {
                    oMain.minimizedToTray = false;
                    cGlobal.SetUserAppDataRegistryValue("iCountryVirCaseAgo", 0, Microsoft.Win32.RegistryValueKind.DWord);
                    // Removes the log this test wrote, whatever the asserts did.
                    cGlobal.oScanSettings.DeleteLog(sLog);
                }
            });
        }

        [Fact]
        public void LiveSupport_OpensForEnglishWithTheStoredNumber_ClosesAndStaysShutWhenOff()
        {
            // ToList copies the current languages so they can be put back after the list is
            // cleared.
            List<cLanguageSettings> lstOld = cGlobal.oScanSettings.LanguageDetails.ToList();
            cGlobal.oScanSettings.LanguageDetails.Clear();
            // English is then the only language, the case in which live support opens.
            cGlobal.oScanSettings.LanguageDetails.Add(new cLanguageSettings("en", "EN", "English", "English.ini", string.Empty, 12, cEnums.LanguageIdentifier.Lang_English, null, "{0}: {1}"));
            // The number that the popup's phoneNumber must show.
            cGlobal.SetCommonAppDataRegistryValue("Tickets", "555-0100", Microsoft.Win32.RegistryValueKind.String);
            try
            {
                StartTests.RunMain(new string[0], oMain =>
                {
                    oMain.ShowLiveSupportNag();
                    // Lets pending messages run so the popup is shown before Visible is checked.
                    Application.DoEvents();
                    Assert.True(oMain.supportNag.Visible);
                    Assert.Equal("555-0100", oMain.supportNag.phoneNumber);
                    Assert.Equal(9, oMain.supportNag.Controls.Count);
                    Assert.Equal(cResourceManager.LoadString("String_Support_Title"), ((Control)Field(oMain.supportNag, "lblTitle1")).Text);
                    ((cButton)Field(oMain.supportNag, "cmbClose")).PerformClick();
                    // The close button both disposes the popup and clears the static IsOpen flag.
                    Assert.True(oMain.supportNag.IsDisposed);
                    Assert.False(frmLiveSupport.IsOpen);
                    // opened again, then closed by the page's call
                    oMain.ShowLiveSupportNag();
                    Assert.True(oMain.supportNag.Visible);
                    // asked again while it is open (its flag cleared): the same popup stays
                    frmLiveSupport oOpen = oMain.supportNag;
                    frmLiveSupport.IsOpen = false;
                    oMain.ShowLiveSupportNag();
                    // A second request while the popup is open keeps the same instance rather than
                    // making a new one.
                    Assert.Same(oOpen, oMain.supportNag);
                    Assert.True(oOpen.Visible);
                    oMain.HideLiveSupportNag();
                    Assert.True(oMain.supportNag.IsDisposed);

                    // With live support off, a request opens no popup at all.
                    cGlobal.LiveSupportEnabled = false;
                    oMain.ShowLiveSupportNag();
                    Assert.DoesNotContain(Application.OpenForms.Cast<Form>(), f => f is frmLiveSupport);
                });
            }
            finally
            {
                // Turns live support back on and restores the languages, even if the main window
                // failed.
                cGlobal.LiveSupportEnabled = true;
                cGlobal.oScanSettings.LanguageDetails.Clear();
                cGlobal.oScanSettings.LanguageDetails.AddRange(lstOld);
            }
        }

        [Fact]
        public void BuyRenewAndBundleLinks_ReachTheBrowserStart_LicenceNagsOpenFromCleanAndShield()
        {
            StartTests.RunMain(new string[0], oMain =>
            {
                // the page opens through the system's browser opener, which this machine lacks
                Action<Action, string> fnOpens = (fnLink, sName) => Assert.Contains("cGlobal." + sName, Assert.Throws<Win32Exception>(() => fnLink()).StackTrace);
                fnOpens(oMain.oHomeUI.BuyNow, "BuyNow");
                fnOpens(oMain.oHomeUI.RebateLink, "RebateLink");
                fnOpens(oMain.oHomeUI.LaunchASPLink, "PowerBundleASPBuyNow");
                // Sets the private installed state to Expired, so the RCP link takes the renew
                // path named on the next line.
                oMain.oHomeUI.GetType().GetField("_oRCPInstalledState", ANY).SetValue(oMain.oHomeUI, cEnums.PBInstalledState.Expired);
                fnOpens(oMain.oHomeUI.LaunchRCPLink, "PowerBundleRCPRenewNow");
                // the bundle tab's purchase from the main page: the failed start is only logged
                oMain.ShowScreen(7, 7);

                List<Type> lstNags = new List<Type>();
                Action<Form[]> fnClose = arrOpen =>
                {
                    // Any of the three nag types is recorded and closed, so a wrong nag appears in
                    // the list instead of blocking.
                    Form oNag = arrOpen.FirstOrDefault(f => f is Free24HoursCleanNag || f is frmBeforeCleanNag || f is frmShieldTrial);
                    if (oNag == null) return;
                    lstNags.Add(oNag.GetType());
                    oNag.Close();
                };
                // unregistered, no trial items left: the free-clean offer
                Answering(oMain.CleanSpywares, fnClose);
                Answering(() => oMain.oShieldsUI.ShowShieldNag(), fnClose);
                // The clean request gives the free-clean nag and the shield request gives the
                // trial nag, in that order, and frmBeforeCleanNag never appears.
                Assert.Equal(new[] { typeof(Free24HoursCleanNag), typeof(frmShieldTrial) }, lstNags);
                Assert.False(cGlobal.cRegDetails.IsRegistered);
            });
        }
    }
}
