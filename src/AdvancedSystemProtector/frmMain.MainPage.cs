/*
 * Drives the main window's embedded web page: it fills the global scan settings with the supported
 * languages, builds the ordered strings the page displays, and finishes start-up once the page has
 * loaded. webMainWindow_DocumentCompleted is the hub: it fills a script element, passes the
 * language and the GetMainUIText array to page functions, then shows the tray icon and window.
 * Shared state lives in cGlobal: HideSilently sets m_bSilentPowerBundle, which keeps
 * DocumentCompleted from showing the window, and the registration details choose which page
 * elements and messages appear. A timer handler starts update work in the background only while
 * the app is not busy and sits in the tray. Both event handlers, GetMainUIText and HideSilently
 * catch exceptions and log them through oUtils.WriteToFile instead of rethrowing.
 */
using ScanEngine;
using AdvancedSystemProtector.Properties;
using IfacesEnumsStructsClasses;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Text;
using System.Text.RegularExpressions;
using ScanEngine.Utils;
using AdvancedSystemProtector.UserControls;
using ScanEngine.Core;
namespace AdvancedSystemProtector
{
public partial class frmMain : Form
  {
    /// <summary>
    /// Appends one cLanguageSettings per supported language, fourteen in all, to the shared
    /// cGlobal.oScanSettings.LanguageDetails collection in the order listed. Nothing here clears
    /// the collection first.
    /// </summary>
    private void LoadLanguageDetails()
    {
      // Each entry passes five strings from cResourceManager, an integer that is 10, 11 or 12
      // depending on the language, the matching LanguageIdentifier value, a flag image from the
      // project resources and one more resource string. Every line must keep the constructor's
      // parameter order.
      cGlobal.oScanSettings.LanguageDetails.Add(new cLanguageSettings(cResourceManager.stringBlasapixlOws9nvs8oy8sv(~1794437737 ^ -1793097400), cResourceManager.stringBlasapixlOws9nvs8oy8sv(208308073 + -318151294 ^ -110657741), cResourceManager.stringBlasapixlOws9nvs8oy8sv(-32790645>>6 ^ -1262220), cResourceManager.stringBlasapixlOws9nvs8oy8sv(-1450252885 - -11001797 ^ -1440591494), cResourceManager.stringBlasapixlOws9nvs8oy8sv(~1784724682 ^ -1786036719), 12, cEnums.LanguageIdentifier.Lang_English, (Image) Resources.english_flag, cResourceManager.stringBlasapixlOws9nvs8oy8sv(-61837380>>1 ^ -29580350)));
      cGlobal.oScanSettings.LanguageDetails.Add(new cLanguageSettings(cResourceManager.stringBlasapixlOws9nvs8oy8sv(-734811657 << 1 ^ -1468804642), cResourceManager.stringBlasapixlOws9nvs8oy8sv(1228123787 + -1736513045 ^ -509211594), cResourceManager.stringBlasapixlOws9nvs8oy8sv(-(-2101130803) ^ 2099782225), cResourceManager.stringBlasapixlOws9nvs8oy8sv(264370369 ^ 265645129), cResourceManager.stringBlasapixlOws9nvs8oy8sv(-947374559>>4 ^ -59965882), 11, cEnums.LanguageIdentifier.Lang_Danish, (Image)Resources.danish_flag, cResourceManager.stringBlasapixlOws9nvs8oy8sv( -(-1648023990) ^ 1647201582)));
      cGlobal.oScanSettings.LanguageDetails.Add(new cLanguageSettings(cResourceManager.stringBlasapixlOws9nvs8oy8sv(-1842115455 << 6 ^ -1929928104), cResourceManager.stringBlasapixlOws9nvs8oy8sv(~2115189895 ^ -2114431038), cResourceManager.stringBlasapixlOws9nvs8oy8sv(unchecked(52762566 - 474744491) ^ -422738439), cResourceManager.stringBlasapixlOws9nvs8oy8sv(-285587066 ^ -286335872), cResourceManager.stringBlasapixlOws9nvs8oy8sv(-647640398 ^ -646858858), 11, cEnums.LanguageIdentifier.Lang_Dutch__Standard_, (Image) Resources.dutch_flag, cResourceManager.stringBlasapixlOws9nvs8oy8sv(1660683570 ^ 1659408422)));
      cGlobal.oScanSettings.LanguageDetails.Add(new cLanguageSettings(cResourceManager.stringBlasapixlOws9nvs8oy8sv(-(1737884684) ^ -1736607284), cResourceManager.stringBlasapixlOws9nvs8oy8sv(-734811657 << 1 ^ -1468807462), cResourceManager.stringBlasapixlOws9nvs8oy8sv(-1802051995 ^ -1803400385), cResourceManager.stringBlasapixlOws9nvs8oy8sv(-1802051995 ^ -1803400219), cResourceManager.stringBlasapixlOws9nvs8oy8sv(-1827440976 + 162198585 ^ -1666574387), 10, cEnums.LanguageIdentifier.Lang_French__Standard_, (Image) Resources.french_flag, cResourceManager.stringBlasapixlOws9nvs8oy8sv(148781699 ^ -558019577 ^ -696786156)));
      cGlobal.oScanSettings.LanguageDetails.Add(new cLanguageSettings(cResourceManager.stringBlasapixlOws9nvs8oy8sv(-1233707383 ^ -1234985823), cResourceManager.stringBlasapixlOws9nvs8oy8sv(956243617 ^ 954960659), cResourceManager.stringBlasapixlOws9nvs8oy8sv(-1389847100 ^ 1536955340 ^ -157279266), cResourceManager.stringBlasapixlOws9nvs8oy8sv(-1842115455 << 6 ^ -1929923140), cResourceManager.stringBlasapixlOws9nvs8oy8sv(346932815 ^ 347716459), 10, cEnums.LanguageIdentifier.Lang_German__Standard_, (Image) Resources.german_flag, cResourceManager.stringBlasapixlOws9nvs8oy8sv(-1255836116 ^ -1255022560)));
      cGlobal.oScanSettings.LanguageDetails.Add(new cLanguageSettings(cResourceManager.stringBlasapixlOws9nvs8oy8sv(-1340058096 ^ -1338715088), cResourceManager.stringBlasapixlOws9nvs8oy8sv(-324863383 ^ -323589049), cResourceManager.stringBlasapixlOws9nvs8oy8sv(-1939888746 ^ -1904148097 ^ 46805695), cResourceManager.stringBlasapixlOws9nvs8oy8sv(-1936207874 ^ -1937548928), cResourceManager.stringBlasapixlOws9nvs8oy8sv(unchecked(-(-2101130803)) ^ 2099825431), 10, cEnums.LanguageIdentifier.Lang_Italian__Standard_, (Image) Resources.italian_flag, cResourceManager.stringBlasapixlOws9nvs8oy8sv(-2030259919 ^ -2031605855)));
      cGlobal.oScanSettings.LanguageDetails.Add(new cLanguageSettings(cResourceManager.stringBlasapixlOws9nvs8oy8sv(-1255836116 ^ -1255022440), cResourceManager.stringBlasapixlOws9nvs8oy8sv(1660683570 ^ 1659409294), cResourceManager.stringBlasapixlOws9nvs8oy8sv(1917557411 ^ 1918831743), cResourceManager.stringBlasapixlOws9nvs8oy8sv(1402630195 ^ -940357373 ^ -1803702730), cResourceManager.stringBlasapixlOws9nvs8oy8sv(unchecked(-(1374809158)) ^ -1373999458), 12, cEnums.LanguageIdentifier.Lang_Japanese, (Image)Resources.japanese_flag, cResourceManager.stringBlasapixlOws9nvs8oy8sv(~-2006438435 ^ 2005091640)));
      cGlobal.oScanSettings.LanguageDetails.Add(new cLanguageSettings(cResourceManager.stringBlasapixlOws9nvs8oy8sv(-1062922380 ^ -1062103756), cResourceManager.stringBlasapixlOws9nvs8oy8sv(1696011591 ^ 1694728711), cResourceManager.stringBlasapixlOws9nvs8oy8sv(-1507026992 ^ -1878390027 ^ 909249091), cResourceManager.stringBlasapixlOws9nvs8oy8sv(-1062922380 ^ -1062108954), cResourceManager.stringBlasapixlOws9nvs8oy8sv(2104156342 - 1691511769 ^ 411830777), 10, cEnums.LanguageIdentifier.Lang_Norwegian__Nynorsk_, (Image)Resources.norwegian_flag, cResourceManager.stringBlasapixlOws9nvs8oy8sv(1228123787 + -1736513045 ^ -509210658)));
      cGlobal.oScanSettings.LanguageDetails.Add(new cLanguageSettings(cResourceManager.stringBlasapixlOws9nvs8oy8sv(2012977717 ^ 2012158053), cResourceManager.stringBlasapixlOws9nvs8oy8sv(~-508358283 ^ 509114714), cResourceManager.stringBlasapixlOws9nvs8oy8sv(-939268833>>3 ^ -116071243), cResourceManager.stringBlasapixlOws9nvs8oy8sv(915114843 ^ 916394769), cResourceManager.stringBlasapixlOws9nvs8oy8sv(-1341724986 << 6 ^ 28167332), 11, cEnums.LanguageIdentifier.Lang_Portuguese__Brazil_, (Image)Resources.portuguese_flag, cResourceManager.stringBlasapixlOws9nvs8oy8sv(unchecked(-(-1390859064)) ^ 1391610714)));
      cGlobal.oScanSettings.LanguageDetails.Add(new cLanguageSettings(cResourceManager.stringBlasapixlOws9nvs8oy8sv(467153177>>4 ^ 27853173), cResourceManager.stringBlasapixlOws9nvs8oy8sv(-1827440976 + 162198585 ^ -1666518427), cResourceManager.stringBlasapixlOws9nvs8oy8sv(-1450252885 - -11001797 ^ -1440588350), cResourceManager.stringBlasapixlOws9nvs8oy8sv(1238742306 + 537940473 ^ 1777508289), cResourceManager.stringBlasapixlOws9nvs8oy8sv(-304074905 ^ -302755261), 11, cEnums.LanguageIdentifier.Lang_Spanish__Spain_, (Image)Resources.spanish_flag, cResourceManager.stringBlasapixlOws9nvs8oy8sv(617416278 ^ 618241722)));
      cGlobal.oScanSettings.LanguageDetails.Add(new cLanguageSettings(cResourceManager.stringBlasapixlOws9nvs8oy8sv(1634426837 >>5 ^ 52418722), cResourceManager.stringBlasapixlOws9nvs8oy8sv(3428928 ^ 2149200), cResourceManager.stringBlasapixlOws9nvs8oy8sv(-1507026992 ^ -1878390027 ^ 909247507), cResourceManager.stringBlasapixlOws9nvs8oy8sv(264370369 ^ 265642399), cResourceManager.stringBlasapixlOws9nvs8oy8sv(-1062922380 ^ -1062114736), 11, cEnums.LanguageIdentifier.Lang_Swedish, (Image) Resources.swedish_flag, cResourceManager.stringBlasapixlOws9nvs8oy8sv(778145615 ^ 779425343)));
      cGlobal.oScanSettings.LanguageDetails.Add(new cLanguageSettings(cResourceManager.stringBlasapixlOws9nvs8oy8sv(1005312157>>3 ^ 124385647), cResourceManager.stringBlasapixlOws9nvs8oy8sv(1945788361 ^ 1945028189), cResourceManager.stringBlasapixlOws9nvs8oy8sv(369914581 ^ 370731875), cResourceManager.stringBlasapixlOws9nvs8oy8sv(-32790645>>6 ^ -1263808), cResourceManager.stringBlasapixlOws9nvs8oy8sv(-1340058096 ^ -1338758348), 11, cEnums.LanguageIdentifier.Lang_Finnish, (Image) Resources.finnish_flag, cResourceManager.stringBlasapixlOws9nvs8oy8sv(-1823571260 ^ -1822811340)));
      cGlobal.oScanSettings.LanguageDetails.Add(new cLanguageSettings(cResourceManager.stringBlasapixlOws9nvs8oy8sv(18510073 << 6 ^ 1183366196), cResourceManager.stringBlasapixlOws9nvs8oy8sv(-143137302 ^ -144474114), cResourceManager.stringBlasapixlOws9nvs8oy8sv(-1340058096 ^ -1338717142), cResourceManager.stringBlasapixlOws9nvs8oy8sv(~-655825134 ^ 654541455), cResourceManager.stringBlasapixlOws9nvs8oy8sv(346932815 ^ 347716459), 11, cEnums.LanguageIdentifier.Lang_Russian, (Image) Resources.russian_flag, cResourceManager.stringBlasapixlOws9nvs8oy8sv(-1802051995 ^ -1803402223)));
      cGlobal.oScanSettings.LanguageDetails.Add(new cLanguageSettings(cResourceManager.stringBlasapixlOws9nvs8oy8sv(~184858219 ^ -185609460), cResourceManager.stringBlasapixlOws9nvs8oy8sv(-243963189 << 2 ^ -977194616), cResourceManager.stringBlasapixlOws9nvs8oy8sv(264370369 ^ 265642523), cResourceManager.stringBlasapixlOws9nvs8oy8sv(1696011591 ^ 1694731855), cResourceManager.stringBlasapixlOws9nvs8oy8sv(unchecked(1613019778 + -2031841031) ^ -417515937), 12, cEnums.LanguageIdentifier.Lang_Chinese__Taiwan_, (Image)Resources.chinese_simp_flag, cResourceManager.stringBlasapixlOws9nvs8oy8sv(-1272975719 ^ -1274317399)));
    }

    /// <summary>
    /// Has the shape of a regex match evaluator. It reads one named group from the match and wraps
    /// each of its characters in a fixed prefix and suffix. It then returns the whole match text
    /// with the group text swapped for the wrapped form. For group text "ab" with prefix P and
    /// suffix S, the loop builds "PaSPbS". String.Replace swaps every occurrence of the group text
    /// within d.Value, not only the captured span. An empty group value gives Replace an empty
    /// search string, which throws ArgumentException.
    /// </summary>
    private static string WrapMatchedCharacters(Match d)
    {
      string s1 = Convert.ToString(d.Groups[cResourceManager.stringBlasapixlOws9nvs8oy8sv(1262551795 ^ 1263901101)].Value);
      StringBuilder sb = new StringBuilder();
      for (int index = 0; index < s1.ToCharArray().Length; ++index)
        sb.Append(cResourceManager.stringBlasapixlOws9nvs8oy8sv(unchecked(-(-855518059)) ^ 854241281) + (object) s1[index] + cResourceManager.stringBlasapixlOws9nvs8oy8sv(unchecked(-(-855518059)) ^ 854241515));
      return d.Value.Replace(s1, sb.ToString());
    }

    /// <summary>
    /// Runs on a thread-pool thread each time the System.Timers timer fires. An update check starts
    /// only while cGlobal reports no busy work and the window is minimized to the tray. The false
    /// argument is passed on to the background worker.
    /// </summary>
    private void UpdateTimer_Elapsed(object d, System.Timers.ElapsedEventArgs e)
    {
      try
      {
        if (!cGlobal.isAppBusy() && this.minimizedToTray)
        {
          // Raised before RunWorkerAsync, so the flag is already in place when the background work
          // begins.
          cGlobal.m_AskMessageForOpenURLUpdate = true;
          // RunWorkerAsync throws InvalidOperationException if the worker is still running from an
          // earlier tick. That exception lands in the catch below and is only logged, so
          // overlapping ticks are dropped rather than queued.
          this.bgwClickUpdate.RunWorkerAsync(false);
        }
      }
      catch (Exception ex)
      {
        // Failures are logged with the form and the exception message and never rethrown to the
        // timer.
        this.oUtils.WriteToFile(string.Format(cResourceManager.stringBlasapixlOws9nvs8oy8sv(1601684387 << 2 ^ 2110493956), this, ex.Message));
      }
    }

    /// <summary>
    /// Builds the ordered list of strings that the page script receives as separate arguments, so
    /// each position has a fixed meaning. On success it holds 15 entries: seven resource strings
    /// (0-6), a formatted database-date line (7), a date-dependent message (8), the date flag as
    /// text (9), an empty slot (10), two optional strings (11-12), one more string (13) and a
    /// registration-dependent message (14).
    /// </summary>
    internal string[] GetMainUIText()
    {
      List<string> p_lstMain_UIText = new List<string>();
      try
      {
        // Cleared before the lookups below, so a value left over from an earlier call cannot by
        // itself select the two extra strings at slots 11 and 12.
        cGlobal.Y0I7lyxrCw = false;
        p_lstMain_UIText.Add(cResourceManager.LoadString(cResourceManager.stringBlasapixlOws9nvs8oy8sv(-1507026992 ^ -1878390027 ^ 909248195)));
        p_lstMain_UIText.Add(cResourceManager.LoadString(cResourceManager.stringBlasapixlOws9nvs8oy8sv(unchecked(-1329340304 + 874667531) ^ -453859967)));
        p_lstMain_UIText.Add(cResourceManager.LoadString(cResourceManager.stringBlasapixlOws9nvs8oy8sv(~1784724682 ^ -1785995477)));
        p_lstMain_UIText.Add(cResourceManager.LoadString(cResourceManager.stringBlasapixlOws9nvs8oy8sv(902838147 ^ 902081485)));
        p_lstMain_UIText.Add(cResourceManager.LoadString(cResourceManager.stringBlasapixlOws9nvs8oy8sv(~185702607 ^ -184878270)));
        p_lstMain_UIText.Add(cResourceManager.LoadString(cResourceManager.stringBlasapixlOws9nvs8oy8sv(-32790645>>6 ^ -1289950)));
        p_lstMain_UIText.Add(cResourceManager.LoadString(cResourceManager.stringBlasapixlOws9nvs8oy8sv(~-655825134 ^ 654534405)));
        bool flag = false;
        // DateInStringFormat formats cGlobal.DATABASE_DATE and reports a condition on that date
        // through flag. That flag then decides slots 8 and 9.
        p_lstMain_UIText.Add(string.Format(cResourceManager.stringBlasapixlOws9nvs8oy8sv(1381363027 << 4 ^ 625625510), cResourceManager.LoadString(cResourceManager.stringBlasapixlOws9nvs8oy8sv(-1340058096 ^ -1338717512)), this.oHomeUI.DateInStringFormat(cGlobal.DATABASE_DATE, true, out flag)));
        // Empty when flag is true; otherwise a loaded message.
        p_lstMain_UIText.Add(flag ? string.Empty : cResourceManager.LoadString(cResourceManager.stringBlasapixlOws9nvs8oy8sv(650310000 << 2 ^ -1692449310)));
        // bool.ToString gives "True" or "False", which is how the script receives the flag.
        p_lstMain_UIText.Add(flag.ToString());
        // Added even though it is empty, so later entries keep their positions.
        p_lstMain_UIText.Add(string.Empty);
        // Both branches add exactly two entries, so slot 13 onward does not shift.
        if (cGlobal.Y0I7lyxrCw)
        {
          p_lstMain_UIText.Add(cResourceManager.LoadString(cResourceManager.stringBlasapixlOws9nvs8oy8sv(-1389847100 ^ 1536955340 ^ -157281576)));
          p_lstMain_UIText.Add(cResourceManager.LoadString(cResourceManager.stringBlasapixlOws9nvs8oy8sv(1979456351 ^ 1978178977)));
        }
        else
        {
          p_lstMain_UIText.Add(string.Empty);
          p_lstMain_UIText.Add(string.Empty);
        }
        p_lstMain_UIText.Add(cResourceManager.LoadString(cResourceManager.stringBlasapixlOws9nvs8oy8sv(unchecked(-(-2101130803)) ^ 2099784413)));
        // Slot 14 depends on registration. Unregistered or expired installs get one of two
        // messages, chosen by ParseDateToTimeInHours; a registered, unexpired one gets an empty
        // string. For 23.5 hours the first message is chosen; at 24.0 or more, the second.
        if (!cGlobal.cRegDetails.IsRegistered || cGlobal.cRegDetails.IsExpired)
        {
            if (ParseDateToTimeInHours() < 24.0)
                p_lstMain_UIText.Add(cResourceManager.LoadString(cResourceManager.stringBlasapixlOws9nvs8oy8sv(unchecked(-1450252885 - -11001797) ^ -1440589724)));
            else
                p_lstMain_UIText.Add(cResourceManager.LoadString(cResourceManager.stringBlasapixlOws9nvs8oy8sv(~1794437737 ^ -1793093424)));
        }
        else
            p_lstMain_UIText.Add("");
      }
      catch (Exception ex)
      {
        // After logging, the partly filled list is still returned, so callers can receive fewer
        // than 15 entries and later positions go missing.
        this.oUtils.WriteToFile(string.Format(cResourceManager.stringBlasapixlOws9nvs8oy8sv(1056912677 ^ 1055631441), this, ex.Message));
      }
      return p_lstMain_UIText.ToArray();
    }

    /// <summary>
    /// Opens the update dialog through the same handler the help menu uses. When the app reports
    /// busy work, the request is dropped without any message.
    /// </summary>
    public void LoadUpdater()
    {
      if (cGlobal.isAppBusy())
        return;
      this.ofrmHelp_oOpenForm_CloseMe_Event(cEnums.eOpenHelpMenuItem.UpdateDialog);
    }

    /// <summary>
    /// Fills an existing script element in the loaded page with the DisableSelection resource text,
    /// so it can run only once the document exists, as it does from DocumentCompleted. The element
    /// is found by id and cast to IHTMLScriptElement. A missing element or one of another kind
    /// throws, and the caller's catch then skips the rest of its set-up.
    /// </summary>
    private void InjectDisableSelectionScript()
    {
      HtmlElement tagName = this.webMainWindow.Document.GetElementsByTagName(cResourceManager.stringBlasapixlOws9nvs8oy8sv(~1784724682 ^ -1785995647))[0];
      HtmlElement element = this.webMainWindow.Document.CreateElement(cResourceManager.stringBlasapixlOws9nvs8oy8sv(1998743332 ^ 2000091876));
      IHTMLScriptElement domElement = (IHTMLScriptElement) this.webMainWindow.Document.GetElementById(cResourceManager.stringBlasapixlOws9nvs8oy8sv(-1939888746 ^ -1904148097 ^ 46807353)).DomElement;
      domElement.text = Resources.DisableSelection;
    }

    /// <summary>
    /// Runs when the embedded page finishes loading and completes start-up in a fixed order. The
    /// splash closes, the tray menu is enabled and the script element is filled. Page functions are
    /// then called with the language abbreviation and with the strings from GetMainUIText. Any
    /// exception stops the remaining steps, including showing the window, and is only logged.
    /// </summary>
    private void webMainWindow_DocumentCompleted(object d, WebBrowserDocumentCompletedEventArgs e)
    {
      try
      {
        cGlobal.m_IsMessageDisplayed = false;
        SplashScreen.CloseSplashScreen();
        this.NotifyIconContextMenu.Enabled = true;
        this.InjectDisableSelectionScript();
        this.webMainWindow.Document.InvokeScript(cResourceManager.stringBlasapixlOws9nvs8oy8sv(1413021303 ^ 1412195211), new object[1]
        {
          (object) cGlobal.oScanSettings.CurrentLangSettings.NameAbbv.ToString()
        });
        // The string[] is cast to object[], so each UI string becomes its own script argument in
        // list order. Reordering GetMainUIText changes what the page shows where.
        this.webMainWindow.Document.InvokeScript(cResourceManager.stringBlasapixlOws9nvs8oy8sv(unchecked(-735684396 + 1562858010) ^ 827929848), (object[]) this.GetMainUIText());
        this.mnuOpen.Text = cResourceManager.LoadString(cResourceManager.stringBlasapixlOws9nvs8oy8sv(127743187 ^ 126462691));
        this.mnuExit.Text = cResourceManager.LoadString(cResourceManager.stringBlasapixlOws9nvs8oy8sv(1001459858 ^ 1000705758));        
        // Registered, unexpired installs get new styles on two page elements and the extra tab.
        if (cGlobal.cRegDetails.IsRegistered && !cGlobal.cRegDetails.IsExpired)
        {
            this.webMainWindow.Document.GetElementById(cResourceManager.stringBlasapixlOws9nvs8oy8sv(1917557411 ^ 1918829763)).Style = cResourceManager.stringBlasapixlOws9nvs8oy8sv(-285587066 ^ -286337040);
            this.webMainWindow.Document.GetElementById(cResourceManager.stringBlasapixlOws9nvs8oy8sv(-285587066 ^ -286337232)).Style = cResourceManager.stringBlasapixlOws9nvs8oy8sv(1524731683 ^ 1526010197);
            this.ShowPowerBundleTab();
        }
        // The first call sets an attribute to a fixed prefix joined with the current language's
        // HTMLImageName. The second sets an attribute to the language's DisplayName, so the page
        // matches the language chosen in settings.
        this.webMainWindow.Document.GetElementById(cResourceManager.stringBlasapixlOws9nvs8oy8sv(-324863383 ^ -323590979)).SetAttribute(cResourceManager.stringBlasapixlOws9nvs8oy8sv(467153177 >>4 ^ 27860455), cResourceManager.stringBlasapixlOws9nvs8oy8sv(unchecked(1353399752 - -2124164768) ^ -816581784) + cGlobal.oScanSettings.CurrentLangSettings.HTMLImageName);
        this.webMainWindow.Document.GetElementById(cResourceManager.stringBlasapixlOws9nvs8oy8sv(~185702607 ^ -184878620)).SetAttribute(cResourceManager.stringBlasapixlOws9nvs8oy8sv(-1802051995 ^ -1803402915), cGlobal.oScanSettings.CurrentLangSettings.DisplayName);
        // When launched from startup, the tray icon is shown and DoEvents handles pending messages
        // before continuing. The flag is cleared afterwards, so a later page load does not repeat
        // this.
        if (this.LAUNCHED_FROM_STARTUP)
        {
          this.notifyIcon.Visible = true;
          Application.DoEvents();
        }
        this.LAUNCHED_FROM_STARTUP = false;
        this.ShowScreen(1, 1);
        // Once HideSilently has set m_bSilentPowerBundle, the window is not shown here; otherwise
        // the tray icon and the window are both made visible.
        if (!cGlobal.m_bSilentPowerBundle)
        {
          this.notifyIcon.Visible = true;
          this.ShowWindow();
        }
      }
      catch (Exception ex)
      {
        this.oUtils.WriteToFile(string.Format(cResourceManager.stringBlasapixlOws9nvs8oy8sv(-978939415 ^ -978186577), this, ex.Message));
      }
    }

    /// <summary>
    /// Hides the form and records that in cGlobal.m_bSilentPowerBundle, which
    /// webMainWindow_DocumentCompleted reads to skip showing the window. Nothing in this file
    /// clears the flag. DoEvents lets the hide be processed at once.
    /// </summary>
    private void HideSilently()
    {
      try
      {
        cGlobal.m_bSilentPowerBundle = true;
        this.Hide();
        Application.DoEvents();
      }
      catch (Exception ex)
      {
        // The flag is set before Hide, so if hiding throws, the flag stays set while the error is
        // only logged.
        this.oUtils.WriteToFile(string.Format(cResourceManager.stringBlasapixlOws9nvs8oy8sv(1478673384 ^ 1479957592), this, ex.Message));
      }
    }
  }
}
