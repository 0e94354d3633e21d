/*
 * Runs the add-on cleaning flow and the scan behind it for this form, which keeps its scan results
 * in the shared browsers field. ScanAddons fills that field, usually from the background worker,
 * and the clean button later reads it. The button first checks registration. For registered copies
 * it refuses to run while any checked process is still running, then calls CleanInfections, which
 * runs the five per-browser cleaners in a fixed order and stops at the first failure. The
 * Progress_Show and Progress_Close overloads manage the shared transDialog, which hosts other
 * forms and messages above this one.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;

namespace BrowserCleaner
{
  public partial class frmAddonsNewUI : System.Windows.Forms.Form
  {
    /// <summary>
    /// When unregistered or expired, no cleaning happens here; the trial form is shown with
    /// infectionCount and closed again. The form itself is closed only when the user asked to
    /// register there. Otherwise a running process blocks cleaning, and the list is reloaded with
    /// an empty string after every cleaning attempt, whether or not it succeeded.
    /// </summary>
    private void btnCleanInfections_Click(object sender, EventArgs e)
    {
      try
      {
        if (!ScanEngine.cGlobal.cRegDetails.IsRegistered || ScanEngine.cGlobal.cRegDetails.IsExpired)
        {
          // The trial form is shown as a dialog through transDialog and then closed with
          // Progress_Close, so its ShowRegistrationForm flag is read after the user has finished
          // with it.
          AdvancedSystemProtector.Nags.frmTrailNag trialNag = new AdvancedSystemProtector.Nags.frmTrailNag(infectionCount, 2);
          trialNag.ShowLearnMore = false;
          this.Progress_Show((Object)trialNag, true);
          this.Progress_Close((Object)trialNag);
          if (trialNag.ShowRegistrationForm)
          {
            // Sets ShowRegistrationNag before closing, so whoever opened this form can act on the
            // choice after it closes.
            ShowRegistrationNag = true;
            this.Close();
            return;
          }
        }
        else
        {
          // Five process checks follow, each built the same way: a value is passed to
          // IsProcessRunning and, on a match, a second value plus a newline is appended. For
          // example, two matches give two newline-terminated lines.
          string runningBrowsers = String.Empty;
          if (cBrowserCleanerGlobal.IsProcessRunning(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(1879566589 ^ 1880154353)))
          {
            runningBrowsers += XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(571960971 ^ 570431703) + System.Environment.NewLine;
          }
          if (cBrowserCleanerGlobal.IsProcessRunning(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-32790645 >> 6 ^ -1104194)))
          {
            runningBrowsers += XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(1524731683 ^ 1526135201) + System.Environment.NewLine;
          }
          if (cBrowserCleanerGlobal.IsProcessRunning(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-1460159504 ^ 1374600157 ^ -116520929)))
          {
            runningBrowsers += XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(unchecked(-(-2101130803)) ^ 2100019367) + System.Environment.NewLine;
          }
          if (cBrowserCleanerGlobal.IsProcessRunning(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(~-647876804 ^ 646633601)))
          {
            runningBrowsers += XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(1555314194 ^ 1554202784) + System.Environment.NewLine;
          }
          if (cBrowserCleanerGlobal.IsProcessRunning(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-647640398 ^ -646790430)))
          {
            runningBrowsers += XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(994106873 >> 1 ^ 498538556) + System.Environment.NewLine;
          }
          // A non-empty list aborts before CleanInfections, and the list is not reloaded. The user
          // sees the loaded message, a newline, then one line per running match.
          if (String.IsNullOrEmpty(runningBrowsers) == false)
          {
            System.Windows.Forms.MessageBoxEx.Show(this, ScanEngine.Core.cResourceManager.LoadString(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(unchecked(-1045435879 - 1842885088) ^ 1405107895)) + System.Environment.NewLine + runningBrowsers, ScanEngine.cGlobal.GetProductNameFromDesc(), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
            return;
          }
          // The success message appears only on a true result. A false result from any cleaner, or
          // a null browsers field, skips it silently.
          if (this.CleanInfections() == true)
          {
            System.Windows.Forms.MessageBoxEx.Show(this, ScanEngine.Core.cResourceManager.LoadString(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(1056912677 ^ 1055646365)), ScanEngine.cGlobal.GetProductNameFromDesc(), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
          }
          this.LoadList(String.Empty);
        }
      }
      catch (System.Exception ex)
      {
        cBrowserCleanerGlobal.oLogger.WriteLog(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-1255836116 ^ -1255007890), XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(unchecked(2067491031 + 492668423) ^ -1735432166), ex.Message);
      }
    }
    /// <summary>
    /// Returns false when browsers is null, meaning no scan has stored results yet. Each cleaner
    /// runs only if the previous one returned true. For example, if CleanFFInfections returns
    /// false, the Chrome, Opera and Safari cleaners are never attempted and the whole call returns
    /// false.
    /// </summary>
    private bool CleanInfections()
    {
      bool bResult = false;
      try
      {
        if (this.browsers != null)
        {
          bResult = this.CleanIeInfections();
          if (bResult == true)
          {
            bResult = this.CleanFFInfections();
          }
          if (bResult == true)
          {
            bResult = this.CleanChromeInfections();
          }
          if (bResult == true)
          {
            bResult = this.CleanOperaInfections();
          }
          if (bResult == true)
          {
            bResult = this.CleanSafariInfections();
          }
        }
      }
      catch (System.Exception ex)
      {
        cBrowserCleanerGlobal.oLogger.WriteLog(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(1696011591 ^ 1694530053), XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(1230466628 ^ 1228948178), ex.Message);
      }
      return bResult;
    }
    /// <summary>
    /// Walks each group of IEAddonList, skipping groups whose list is null, and cleans only add-ons
    /// whose status is Infected. Each such add-on gets its own cInternetExplorer, which is disposed
    /// after its CleanInfections call.
    /// </summary>
    private bool CleanIeInfections()
    {
      bool bResult = false;
      try
      {
        if (this.browsers.IEAddonList != null)
        {
          foreach (System.Collections.Generic.KeyValuePair<string, System.Collections.Generic.List<cAddonDetailIE>> addonGroup in this.browsers.IEAddonList)
          {
            if (addonGroup.Value != null)
            {
              foreach (BrowserCleaner.cAddonDetailIE addon in addonGroup.Value)
              {
                if (addon.Infected == BrowserCleaner.eScanStatus.Infected)
                {
                  BrowserCleaner.cInternetExplorer browser = new BrowserCleaner.cInternetExplorer();
                  browser.CleanInfections(addon.Type, addon.Id, addon.Path);
                  browser.Dispose();
                }
              }
            }
          }
        }
        // Reached only if no exception was thrown. A null or empty list therefore counts as
        // success, while an exception partway stops the remaining add-ons and returns false.
        bResult = true;
      }
      catch (System.Exception ex)
      {
        cBrowserCleanerGlobal.oLogger.WriteLog(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(1524731683 ^ 1526128737), XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(214400624 ^ 215021704), ex.Message);
      }
      return bResult;
    }
    /// <summary>
    /// Follows the same pattern as CleanIeInfections over FFAddonList, with one cFireFox per
    /// infected add-on, keyed by Id.
    /// </summary>
    private bool CleanFFInfections()
    {
      bool bResult = false;
      try
      {
        if (this.browsers.FFAddonList != null)
        {
          foreach (System.Collections.Generic.KeyValuePair<string, System.Collections.Generic.List<BrowserCleaner.cAddonDetailFF>> addonGroup in this.browsers.FFAddonList)
          {
            if (addonGroup.Value != null)
            {
              foreach (BrowserCleaner.cAddonDetailFF addon in addonGroup.Value)
              {
                if (addon.Infected == BrowserCleaner.eScanStatus.Infected)
                {
                  BrowserCleaner.cFireFox browser = new BrowserCleaner.cFireFox();
                  browser.CleanInfections(addon.Type, addon.Id, addon.Path);
                  browser.Dispose();
                }
              }
            }
          }
        }
        bResult = true;
      }
      catch (System.Exception ex)
      {
        cBrowserCleanerGlobal.oLogger.WriteLog(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-2076650038 ^ 2065001148 ^ -12922828), XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(~2115189895 ^ -2114239386), ex.Message);
      }
      return bResult;
    }
    /// <summary>
    /// Follows the same pattern over GoogleChromeAddonList, but these add-ons are identified by Key
    /// instead of Id when passed to cGoogleChrome.CleanInfections.
    /// </summary>
    private bool CleanChromeInfections()
    {
      bool bResult = false;
      try
      {
        if (this.browsers.GoogleChromeAddonList != null)
        {
          foreach (System.Collections.Generic.KeyValuePair<string, System.Collections.Generic.List<BrowserCleaner.cAddonDetailGoogleChrome>> addonGroup in this.browsers.GoogleChromeAddonList)
          {
            if (addonGroup.Value != null)
            {
              foreach (BrowserCleaner.cAddonDetailGoogleChrome addon in addonGroup.Value)
              {
                if (addon.Infected == BrowserCleaner.eScanStatus.Infected)
                {
                  BrowserCleaner.cGoogleChrome browser = new BrowserCleaner.cGoogleChrome();
                  browser.CleanInfections(addon.Type, addon.Key, addon.Path);
                  browser.Dispose();
                }
              }
            }
          }
        }
        bResult = true;
      }
      catch (System.Exception ex)
      {
        cBrowserCleanerGlobal.oLogger.WriteLog(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(1696011591 ^ 1694530053), XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(unchecked(-735684396 + 1562858010) ^ 827993514), ex.Message);
      }
      return bResult;
    }
    /// <summary>
    /// Follows the same pattern over OperaAddonList, with one cOpera per infected add-on, keyed by
    /// Id.
    /// </summary>
    private bool CleanOperaInfections()
    {
      bool bResult = false;
      try
      {
        if (this.browsers.OperaAddonList != null)
        {
          foreach (System.Collections.Generic.KeyValuePair<string, System.Collections.Generic.List<BrowserCleaner.cAddonDetailOpera>> addonGroup in this.browsers.OperaAddonList)
          {
            if (addonGroup.Value != null)
            {
              foreach (BrowserCleaner.cAddonDetailOpera addon in addonGroup.Value)
              {
                if (addon.Infected == BrowserCleaner.eScanStatus.Infected)
                {
                  BrowserCleaner.cOpera browser = new BrowserCleaner.cOpera();
                  browser.CleanInfections(addon.Type, addon.Id, addon.Path);
                  browser.Dispose();
                }
              }
            }
          }
        }
        bResult = true;
      }
      catch (System.Exception ex)
      {
        cBrowserCleanerGlobal.oLogger.WriteLog(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(unchecked(2104156342 - 1691511769) ^ 412031903), XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-1255836116 ^ -1254952610), ex.Message);
      }
      return bResult;
    }
    /// <summary>
    /// Follows the same pattern over SafariAddonList. Here BundleDirectoryName takes the place of
    /// the identifier passed to cSafari.CleanInfections.
    /// </summary>
    private bool CleanSafariInfections()
    {
      bool bResult = false;
      try
      {
        if (this.browsers.SafariAddonList != null)
        {
          foreach (System.Collections.Generic.KeyValuePair<string, System.Collections.Generic.List<BrowserCleaner.cAddonDetailSafari>> addonGroup in this.browsers.SafariAddonList)
          {
            if (addonGroup.Value != null)
            {
              foreach (BrowserCleaner.cAddonDetailSafari addon in addonGroup.Value)
              {
                if (addon.Infected == BrowserCleaner.eScanStatus.Infected)
                {
                  BrowserCleaner.cSafari browser = new BrowserCleaner.cSafari();
                  browser.CleanInfections(addon.Type, addon.BundleDirectoryName, addon.Path);
                  browser.Dispose();
                }
              }
            }
          }
        }
        bResult = true;
      }
      catch (System.Exception ex)
      {
        cBrowserCleanerGlobal.oLogger.WriteLog(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(915114843 ^ 916251673), XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(1979456351 ^ 1978375361), ex.Message);
      }
      return bResult;
    }
    /// <summary>
    /// Recreates transDialog if it was never created or has been disposed, for example by
    /// Progress_Close(). The owner assignment and message display are handed to UIThread.
    /// </summary>
    public void Progress_Show(string sMessage)
    {
      if (this.transDialog == null || this.transDialog.IsDisposed)
      {
        this.transDialog = new AdvancedSystemProtector.frmShowTransDialog();
      }
      System.Action showDialog = delegate()
      {
        this.transDialog.Owner = this;
        this.transDialog.ShowTransDialog(sMessage);
      };
      this.UIThread(showDialog);
    }
    /// <summary>
    /// frmObject must be a Form. A failed cast, like any other exception here, is caught and
    /// written through utils.WriteToFile with this form's name and the exception message.
    /// </summary>
    public void Progress_Show(Object frmObject, bool ShowAsDialog)
    {
      try
      {
        System.Windows.Forms.Form frm = (System.Windows.Forms.Form)frmObject;
        if (this.transDialog == null || this.transDialog.IsDisposed)
        {
          this.transDialog = new AdvancedSystemProtector.frmShowTransDialog();
        }
        this.transDialog.Owner = this;
        this.transDialog.Show(this, ref frm, ShowAsDialog);
        // In dialog mode, once Show returns, focus goes back to this form and the hosting
        // transDialog is hidden rather than closed, so it can be reused.
        if (ShowAsDialog == true)
        {
          this.Activate();
          this.transDialog.Hide();
        }
      }
      catch (System.Exception ex)
      {
        this.utils.WriteToFile(String.Format(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(unchecked(-(-855518059)) ^ 854235345), this.Name, ex.Message));
      }
    }
    /// <summary>
    /// Assumes transDialog was already created by a Progress_Show call. This form is activated
    /// before the hosted form is closed.
    /// </summary>
    public void Progress_Close(Object frmObject)
    {
      this.Activate();
      System.Windows.Forms.Form frm = (System.Windows.Forms.Form)frmObject;
      this.transDialog.CloseShowedForm(ref frm);
    }
    /// <summary>
    /// Closes and disposes transDialog through UIThread. The next Progress_Show sees IsDisposed and
    /// builds a fresh one.
    /// </summary>
    public void Progress_Close()
    {
      System.Action closeDialog = delegate()
      {
        this.transDialog.Close();
        this.transDialog.Dispose();
      };
      this.UIThread(closeDialog);
    }
    /// <summary>
    /// Runs the same five process checks as the clean button, but only reports them. The resulting
    /// text goes to LoadList instead of blocking anything, and an empty string means none were
    /// found.
    /// </summary>
    private void frmAddonsNewUI_Shown(object sender, EventArgs e)
    {
      try
      {
        string runningBrowsers = String.Empty;
        if (cBrowserCleanerGlobal.IsProcessRunning(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(1634426837 >> 5 ^ 52187890)) == true)
        {
          runningBrowsers += XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(1169195065 << 5 ^ -1241026180) + System.Environment.NewLine;
        }
        if (cBrowserCleanerGlobal.IsProcessRunning(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-285587066 ^ -286441050)) == true)
        {
          runningBrowsers += XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(1524731683 ^ 1526135201) + System.Environment.NewLine;
        }
        if (cBrowserCleanerGlobal.IsProcessRunning(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(unchecked(133423639 + -1083585825) ^ -951409468)) == true)
        {
          runningBrowsers += XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(1077368691 ^ 1075847655) + System.Environment.NewLine;
        }
        if (cBrowserCleanerGlobal.IsProcessRunning(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(unchecked(52762566 - 474744491) ^ -422700711)) == true)
        {
          runningBrowsers += XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(1627136161 ^ 1626035731) + System.Environment.NewLine;
        }
        if (cBrowserCleanerGlobal.IsProcessRunning(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(1097635687 ^ 1098620727)) == true)
        {
          runningBrowsers += XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-304074905 ^ -302556761) + System.Environment.NewLine;
        }
        this.LoadList(runningBrowsers);
      }
      catch (System.Exception ex)
      {
        cBrowserCleanerGlobal.oLogger.WriteLog(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(1555314194 ^ 1554209104), XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(2019956448 ^ 2020708652), ex.Message);
      }
    }
    /// <summary>
    /// Tag holds the value to compare against. Convert.ToString turns a null Tag into an empty
    /// string, so any non-empty text then enables Apply. This handler only ever enables the button;
    /// typing the original value back does not disable it.
    /// </summary>
    private void txtHomePage_TextChanged(object sender, EventArgs e)
    {
      try
      {
        if (this.txtHomePage.Text != System.Convert.ToString(this.txtHomePage.Tag))
        {
          this.btnApply.Enabled = true;
        }
      }
      catch (System.Exception ex)
      {
        cBrowserCleanerGlobal.oLogger.WriteLog(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-1842115455 << 6 ^ -1930146046), XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(unchecked(506089575 - 1975013533) ^ -1469679566), ex.Message);
      }
    }
    /// <summary>
    /// Replaces browsers with a new cBrowsers before listing and scanning, so earlier results are
    /// dropped. ScanObjects runs between listing and XML generation, and the order matters because
    /// the XML and later cleaning read the infection status stored on each add-on. On an exception
    /// the empty string is returned and browsers may hold a partial scan.
    /// </summary>
    public string ScanAddons(bool bAppendHeader)
    {
      string sXml = String.Empty;
      try
      {
        this.browsers = new BrowserCleaner.cBrowsers();
        this.browsers.ListAllAddons();
        this.ScanObjects();
        sXml = this.browsers.GetXmlOfAddons(bAppendHeader);
      }
      catch (System.Exception ex)
      {
        cBrowserCleanerGlobal.oLogger.WriteLog(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(1169195065 << 5 ^ -1241028510), XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(unchecked(-(-1648023990)) ^ 1647137180), ex.Message);
      }
      return sXml;
    }
    /// <summary>
    /// Runs on the worker thread: it initializes the scanner, then scans with the XML header
    /// requested. The argument is passed through unchanged as the result for the completion
    /// handler. If either call throws, the exception is logged and e.Result stays unset.
    /// </summary>
    private void backgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
    {
      try
      {
        this.InitializeScanner();
        this.ScanAddons(true);
        e.Result = e.Argument;
      }
      catch (System.Exception ex)
      {
        cBrowserCleanerGlobal.oLogger.WriteLog(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(2012977717 ^ 2012018039), XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-306299006 ^ -307644480), ex.Message);
      }
    }
  }
}
