/*
 * Builds XML reports about the installation, scan results, false positives and submitted samples,
 * and sends them to a remote service. Most send methods share one cAspManager kept in
 * cAspManagerHolder: they create it if it is null, attaching their own completion handler at that
 * moment, and reapply proxy and timeout on every call. Each then builds its XML with one of the
 * Create...Xml methods, most of which reuse CreateCommonXMLTags for the shared header elements.
 * The XML is compressed with cStringCompression and sent only when cWin32APIs reports an internet
 * connection. Log uploads are fired asynchronously while cGlobal.b_SCAN_STARTED is held true;
 * false-positive, sample and feedback calls block and return the service result. Failures are
 * written through CUtils.WriteToFile and handed back in sErrors instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Xml;
using System.Xml.Serialization;

using AdvancedSystemProtector.AspManager;

using ScanEngine.Utils;

using ScanEngine;

namespace ScanEngine.Core
{
    /// <summary>
    /// Holds no state of its own apart from the CUtils helper; the client, registration details,
    /// scan settings and flags it uses all live in cGlobal and cAspManagerHolder.
    /// </summary>
    public class cServiceManager
    {
        /// <summary>
        /// Supplies system info and the per-user log folder, and writes every error entry produced
        /// by this class.
        /// </summary>
        private CUtils oCommonUtils;

        public cServiceManager()
        {
            oCommonUtils = new CUtils();
        }

        /// <summary>
        /// Calls the remote service asynchronously.
        /// Passes the content of the log file to the service
        /// </summary>
        /// <param name="sXMLFileName">Log file which needs to uploaded</param>
        /// <param name="sErrors">Error messages</param>
        /// <returns>Always false, the upload completes asynchronously</returns>
        public bool SendLogViaWebService(string sXMLFileName, out string sErrors, bool bScanAborted, string BHOLogDetials, string SMLogDetails)
        {
            bool bRet = false;

            sErrors = string.Empty;

            try
            {
                //To avoid update from started while log details are getting uploaded
                cGlobal.b_SCAN_STARTED = true;

                // The client is shared across methods through cAspManagerHolder. The
                // GetLogXmlIP_SLCompleted handler is attached only when this call is the one that
                // creates it; later calls reuse the existing client with whatever handlers were
                // attached when it was made.
                if (cAspManagerHolder.oAspManager == null)
                {
                    cAspManagerHolder.oAspManager = new cAspManager();
                    cAspManagerHolder.oAspManager.GetLogXmlIP_SLCompleted += (GetLogXmlIP_SLCompleted);
                }

                // Proxy and timeout are set again on every call, so a change to the proxy settings
                // takes effect on the next upload even though the client object is reused.
                cAspManagerHolder.oAspManager.Proxy = cGlobal.oScanSettings.LoadProxySettings();
                cAspManagerHolder.oAspManager.Timeout = cGlobal.WEB_SERVICE_TIMEOUT;
                string sIPAddress = string.Empty;
                string sFilePath = sXMLFileName;

                //if full path is not provided
                if (!sXMLFileName.Contains("\\"))
                {
                    // A bare name such as scan1 is resolved under the folder from
                    // getUserAppDataLogPath; any name containing a backslash is used as given.
                    sFilePath = Path.Combine(oCommonUtils.getUserAppDataLogPath(), sXMLFileName);
                }

                //If extension is not provided
                if (string.IsNullOrEmpty(Path.GetExtension(sFilePath)))
                {
                    // Continuing the example, scan1 has no extension and becomes scan1.XML;
                    // scan1.log keeps its extension because only a missing one is filled in.
                    sFilePath += ".XML";
                }

                string sFileContent = string.Empty;
                XmlDocument oXmlDocument = new XmlDocument();
                // With no resolver, Load does not fetch external DTDs or entities referenced by
                // the file.
                oXmlDocument.XmlResolver = null;
                oXmlDocument.Load(sFilePath);
                // Only the root element's markup is kept, so the file's XML declaration is dropped
                // before the extra details are appended after it.
                sFileContent = oXmlDocument.DocumentElement.OuterXml;

                string sWindowsDetails = oCommonUtils.GetSystemInfo;

                string sRegdKey = cGlobal.cRegDetails.Key;

                // Service-manager details are appended only when cGlobal marks that snapshot
                // complete and non-empty text was passed. The inner try means a failure here is
                // logged and the upload continues with the file content alone.
                if (cGlobal.bIsSubmitSnapShotCompleted && !string.IsNullOrEmpty(SMLogDetails))
                {
                    try
                    {
                        // The non-greedy pattern strips XML declarations so the fragment can sit
                        // inside the combined document: <?xml version="1.0"?><Items/> becomes
                        // <Items/>. Without RegexOptions.Singleline, a declaration that spans
                        // lines is not matched.
                        string sTempSMLogDetails = Regex.Replace(SMLogDetails, @"<\?xml.*?>", "").Trim();
                        sFileContent = sFileContent + sTempSMLogDetails;
                    }
                    catch (Exception exp)
                    {
                        oCommonUtils.WriteToFile(string.Format("{0} : 1 : {1}", this.ToString(), exp.ToString()));
                    }
                }

                // Same rule as above for the BHO details, which land after the service-manager
                // details when both are present.
                if (cGlobal.bIsBHOSnapShotCompleted && !string.IsNullOrEmpty(BHOLogDetials))
                {
                    try
                    {
                        string sTempBHOLogDetails = Regex.Replace(BHOLogDetials, @"<\?xml.*?>", "").Trim();
                        sFileContent = sFileContent + sTempBHOLogDetails;
                    }
                    catch (Exception exp)
                    {
                        oCommonUtils.WriteToFile(string.Format("{0} : 2 : {1}", this.ToString(), exp.ToString()));
                    }
                }

                // The combined log is wrapped with the common snapshot header and then
                // HTML-encoded, so characters such as < and & travel as &lt; and &amp; inside the
                // compressed payload.
                string sCompressedContent = HttpUtility.HtmlEncode(CreateUpdateCommonSnapShotLogDetail(sFileContent, bScanAborted));

                // When there is no connection nothing is sent and no error is reported; sErrors
                // stays empty.
                if (cWin32APIs.IsInternetConnected())
                {
                    // The call returns at once and the outcome arrives later in the completion
                    // handler. The trial argument is the inverse of IsRegistered.
                    cAspManagerHolder.oAspManager.GetLogXmlIP_SLAsync(cStringCompression.Compress(sCompressedContent),
                                                                                         sRegdKey,
                                                                                         !cGlobal.cRegDetails.IsRegistered,
                                                                                         sWindowsDetails,
                                                                                         cGlobal.MAKE_SILENT,
                                                                                        sErrors);
                }
            }
            catch (WebException wex)
            {
                // Each catch site in this class logs with its own number, from 1 to 25, so a log
                // entry can be traced to the place that failed. Only the message is handed back in
                // sErrors.
                oCommonUtils.WriteToFile(string.Format("{0} : 3 : {1}", this.ToString(), wex.ToString()));
                sErrors = wex.Message;
            }
            catch (Exception exp)
            {
                oCommonUtils.WriteToFile(string.Format("{0} : 4 : {1}", this.ToString(), exp.ToString()));
                sErrors = exp.Message;
            }
            finally
            {
                // The flag is cleared as soon as the asynchronous request has been started or has
                // failed, not when the upload itself finishes.
                cGlobal.b_SCAN_STARTED = false;
            }

            return bRet;
        }

        /// <summary>
        /// Completion handler for the asynchronous log upload. A false result is logged with the
        /// service's error text. Any exception raised while reading the event data is logged with
        /// its message instead of propagating.
        /// </summary>
        private void GetLogXmlIP_SLCompleted(object sender, GetLogXmlIP_SLCompletedEventArgs e)
        {
            try
            {
                if (!e.Result)
                {
                    oCommonUtils.WriteToFile(string.Format("{0} : 5 : {1}", this, e.sError));
                }
            }
            catch (Exception exp)
            {
                oCommonUtils.WriteToFile(string.Format("{0} : 6 : {1}", this, exp.Message));
            }
        }

        /// <summary>
        /// Same logging pattern as GetLogXmlIP_SLCompleted, applied to the GetLogXmlIP completion
        /// event arguments.
        /// </summary>
        private void OnGetLogXmlIPCompleted(object sender, GetLogXmlIPCompletedEventArgs e)
        {
            try
            {
                if (!e.Result)
                {
                    oCommonUtils.WriteToFile(string.Format("{0} : 7 : {1}", this, e.sError));
                }
            }
            catch (Exception exp)
            {
                oCommonUtils.WriteToFile(string.Format("{0} : 8 : {1}", this, exp.Message));
            }
        }

     
        /// <summary>
        /// Sends the XML from CreateActivationDetailsXml asynchronously and returns false, leaving
        /// the result to OnGetActivationDetailsCompleted. Unlike the log upload it leaves
        /// b_SCAN_STARTED alone, and the content is compressed without HTML encoding.
        /// </summary>
        public bool SendActiviationDetails(out string sErrors)
        {
            bool bRet = false;

            sErrors = string.Empty;

            try
            {
                if (cAspManagerHolder.oAspManager == null)
                {
                    cAspManagerHolder.oAspManager = new cAspManager();
                    cAspManagerHolder.oAspManager.GetActivationDetailsCompleted += (OnGetActivationDetailsCompleted);
                }
                cAspManagerHolder.oAspManager.Proxy = cGlobal.oScanSettings.LoadProxySettings();
                cAspManagerHolder.oAspManager.Timeout = cGlobal.WEB_SERVICE_TIMEOUT;
                string sIPAddress = string.Empty;
                string sWindowsDetails = oCommonUtils.GetSystemInfo;
                string sRegdKey = cGlobal.cRegDetails.Key;

                // If building the XML fails, CreateActivationDetailsXml logs the error and returns
                // an empty string, which is still compressed and sent.
                string sActivationFileContent = CreateActivationDetailsXml();

                if (cWin32APIs.IsInternetConnected())
                {
                    cAspManagerHolder.oAspManager.GetActivationDetailsAsync(
                                                                        cStringCompression.Compress(sActivationFileContent),
                                                                        sRegdKey,
                                                                        cGlobal.MAKE_SILENT,
                                                                        sErrors);
                }
            }
            catch (WebException wex)
            {
                oCommonUtils.WriteToFile(string.Format("{0} : 9 : {1}", this.ToString(), wex.ToString()));
                sErrors = wex.Message;
            }
            catch (Exception exp)
            {
                oCommonUtils.WriteToFile(string.Format("{0} : 10 : {1}", this.ToString(), exp.ToString()));
                sErrors = exp.Message;
            }

            return bRet;
        }

        /// <summary>
        /// Logs a false result from the activation call together with the service's error text;
        /// exceptions from reading the event are logged, not rethrown.
        /// </summary>
        private void OnGetActivationDetailsCompleted(object sender, GetActivationDetailsCompletedEventArgs e)
        {
            try
            {
                if (!e.Result)
                {
                    oCommonUtils.WriteToFile(string.Format("{0} : 11 : {1}", this, e.sError));
                }
            }
            catch (Exception exp)
            {
                oCommonUtils.WriteToFile(string.Format("{0} : 12 : {1}", this, exp.Message));
            }



        }

        /// <summary>
        /// Reports an item the user considers wrongly detected, along with a contact email and
        /// description. Unlike the log uploads, this call blocks and returns the service's own
        /// result and error text.
        /// </summary>
        public bool ReportFalsePositives(cFoundItems oItemToReport, string sEmailAddress, string sDesc, out string sErrors)
        {
            bool bRet = false;

            sErrors = string.Empty;

            try
            {
                if (cAspManagerHolder.oAspManager == null)
                {
                    cAspManagerHolder.oAspManager = new cAspManager();
                    cAspManagerHolder.oAspManager.ReportFalsePostiveCompleted += (OnReportFalsePostiveCompleted);
                }
                cAspManagerHolder.oAspManager.Proxy = cGlobal.oScanSettings.LoadProxySettings();
                cAspManagerHolder.oAspManager.Timeout = cGlobal.WEB_SERVICE_TIMEOUT;
                string sIPAddress = string.Empty;
                string sWindowsDetails = oCommonUtils.GetSystemInfo;
                string sRegdKey = cGlobal.cRegDetails.Key;

                // The XML comes from CreateFalsePostiveXml and is HTML-encoded, then compressed
                // below. If building fails, the empty string from that method is still sent.
                string sCompressedContent = HttpUtility.HtmlEncode(CreateFalsePostiveXml(oItemToReport, sEmailAddress, sDesc));

                if (cWin32APIs.IsInternetConnected())
                {
                    // sErrors is overwritten by the service's out value here. When offline, the
                    // method returns false with sErrors still empty.
                    bRet = cAspManagerHolder.oAspManager.ReportFalsePostive(cStringCompression.Compress(sCompressedContent),sRegdKey, cGlobal.MAKE_SILENT, out sErrors);
                }
            }
            catch (WebException wex)
            {
                oCommonUtils.WriteToFile(string.Format("{0} : 13 : {1}", this.ToString(), wex.ToString()));
                sErrors = wex.Message;
            }
            catch (Exception exp)
            {
                oCommonUtils.WriteToFile(string.Format("{0} : 14 : {1}", this.ToString(), exp.ToString()));
                sErrors = exp.Message;
            }

            return bRet;
        }

        /// <summary>
        /// Checks e for null before reading Result. This handler is attached only when
        /// ReportFalsePositives is the call that creates the shared client.
        /// </summary>
        private void OnReportFalsePostiveCompleted(object sender, ReportFalsePostiveCompletedEventArgs e)
        {
            try
            {
                if (e != null && !e.Result)
                {
                    oCommonUtils.WriteToFile(string.Format("{0} : 15 : {1}", this, e.sError));
                }
            }
            catch (Exception exp)
            {
                oCommonUtils.WriteToFile(string.Format("{0} : 16 : {1}", this, exp.Message));
            }



        }




        /// <summary>
        /// Uploads a sample file's bytes together with descriptive XML from CreateSubmitSampleXml.
        /// It blocks and returns the service's result, and returns false when offline.
        /// </summary>
        public bool SubmitSamplesOnServer(Byte[] FileInBytes, string sFileName, string sEmailAddress, string sDesc, out string sErrors)
        {
            bool bRet = false;

            sErrors = string.Empty;

            try
            {
                if (cAspManagerHolder.oAspManager == null)
                {
                    cAspManagerHolder.oAspManager = new cAspManager();
                    cAspManagerHolder.oAspManager.SubmitSamplesCompleted += (OnSubmitSamplesCompleted);
                }
                cAspManagerHolder.oAspManager.Proxy = cGlobal.oScanSettings.LoadProxySettings();
                cAspManagerHolder.oAspManager.Timeout = cGlobal.WEB_SERVICE_TIMEOUT;
                string sIPAddress = string.Empty;
                string sWindowsDetails = oCommonUtils.GetSystemInfo;
                string sRegdKey = cGlobal.cRegDetails.Key;

                string sCompressedContent = HttpUtility.HtmlEncode(CreateSubmitSampleXml(sFileName, sEmailAddress, sDesc));

                if (cWin32APIs.IsInternetConnected())
                {
                    // The raw bytes and the file name travel as separate arguments. The file name
                    // also appears, URL-encoded, inside the XML under key.
                    bRet = cAspManagerHolder.oAspManager.SubmitSamples(
                                    cStringCompression.Compress(sCompressedContent),
                                    sRegdKey, FileInBytes, sFileName, cGlobal.MAKE_SILENT,out sErrors);
                }
            }
            catch (WebException wex)
            {
                oCommonUtils.WriteToFile(string.Format("{0} : 17 : {1}", this.ToString(), wex.ToString()));
                sErrors = wex.Message;
            }
            catch (Exception exp)
            {
                oCommonUtils.WriteToFile(string.Format("{0} : 18 : {1}", this.ToString(), exp.ToString()));
                sErrors = exp.Message;
            }

            return bRet;
        }

        private void OnSubmitSamplesCompleted(object sender, SubmitSamplesCompletedEventArgs e)
        {

        }

        /// <summary>
        /// Uploads scan log XML already held in memory, unlike SendLogViaWebService, which reads it
        /// from a file. The content is wrapped with the snapshot header with the aborted flag fixed
        /// at false, then HTML-encoded, compressed and sent asynchronously. b_SCAN_STARTED is held
        /// true for the duration of the call.
        /// </summary>
        public bool Send_AV_LogViaWebService(string sXMLFileContent, out string sErrors)
        {
            bool bRet = false;

            sErrors = string.Empty;

            try
            {
                //To avoid update from started while log details are getting uploaded
                cGlobal.b_SCAN_STARTED = true;

                if (cAspManagerHolder.oAspManager == null)
                {
                    cAspManagerHolder.oAspManager = new cAspManager();

                    cAspManagerHolder.oAspManager.GetLogAV_SLCompleted += (OnGetLogAV_SLCompleted);
                }
                cAspManagerHolder.oAspManager.Proxy = cGlobal.oScanSettings.LoadProxySettings();
                cAspManagerHolder.oAspManager.Timeout = cGlobal.WEB_SERVICE_TIMEOUT;
                string sIPAddress = string.Empty;

                string sWindowsDetails = oCommonUtils.GetSystemInfo;
                string sRegdKey = cGlobal.cRegDetails.Key;
                
                string sCompressedContent = HttpUtility.HtmlEncode(CreateUpdateCommonSnapShotLogDetail(sXMLFileContent, false));

                if (cWin32APIs.IsInternetConnected())
                {
                    // The method returns false regardless. The outcome goes to
                    // OnGetLogAV_SLCompleted when this call created the shared client.
                    cAspManagerHolder.oAspManager.GetLogAV_SLAsync(cStringCompression.Compress(sCompressedContent),
                                                                                sRegdKey,
                                                                                !cGlobal.cRegDetails.IsRegistered,
                                                                                sWindowsDetails,
                                                                                cGlobal.MAKE_SILENT, sErrors);
                }
            }
            catch (WebException wex)
            {
                oCommonUtils.WriteToFile(string.Format("{0} : 19 : {1}", this.ToString(), wex.ToString()));
                sErrors = wex.Message;
            }
            catch (Exception exp)
            {
                oCommonUtils.WriteToFile(string.Format("{0} : 20 : {1}", this.ToString(), exp.ToString()));
                sErrors = exp.Message;
            }
            finally
            {
                cGlobal.b_SCAN_STARTED = false;
            }

            return bRet;
        }

        private void OnGetLogAV_SLCompleted(object sender, GetLogAV_SLCompletedEventArgs e)
        {


        }

        /// <summary>
        /// Wraps a log fragment in a NewDataSet document. First comes a SecureList element with
        /// registration, hardware, OS, database, scan statistics and product details, plus
        /// antivirus status once setup is installed; the raw log content follows as its sibling. On
        /// any exception the original sLogContent is returned unwrapped, so callers still have
        /// something to send.
        /// </summary>
        private string CreateUpdateCommonSnapShotLogDetail(string sLogContent, bool bScanAborted = false)
        {
            try
            {
                string sWindowsDetails = oCommonUtils.GetSystemInfo;
                string sRegdKey = cGlobal.cRegDetails.Key;


                StringWriter writer = new StringWriter(new System.Text.StringBuilder());
                // UTF-8 without a byte-order mark, so decoding the stream below does not leave a
                // leading BOM character in the returned string.
                System.Text.Encoding enc = new System.Text.UTF8Encoding(false);

                XmlWriterSettings settings = new XmlWriterSettings();
                settings.Indent = true;
                settings.Encoding = enc;

                string szXml = string.Empty;

                using (MemoryStream memStm = new MemoryStream())
                {
                    using (XmlWriter xmlWtr = XmlWriter.Create(memStm, settings))
                    {
                        // The true argument writes standalone="yes" into the XML declaration.
                        xmlWtr.WriteStartDocument(true);

                        // Time elapsed, objects scanned and items found come from the stored
                        // details of the last scan, not from the caller.
                        cLastScanLogDetails oLogDetails = cGlobal.oScanSettings.ShowLastScanLogDetails();

                        xmlWtr.WriteStartElement("NewDataSet");
                        xmlWtr.WriteStartElement("SecureList");

                        //Commons
                        xmlWtr.WriteElementString("snapshotdatetime", DateTime.Now.ToString("dd/MMM/yyyy, dddd, hh:mm:ss tt"));
                        xmlWtr.WriteElementString("registered", sRegdKey);
                        // Written as True or False; True means the product is not registered.
                        xmlWtr.WriteElementString("trailversion", (!cGlobal.cRegDetails.IsRegistered).ToString());
                        xmlWtr.WriteElementString("hardwareid", sWindowsDetails);

                        // Produces text of the form OS - name, Platform - x64 bit, Ver - version
                        // string. Any platform other than X64 is reported as x32 bit.
                        xmlWtr.WriteElementString("windetails", string.Format("OS - {0}, Platform - {1}, Ver - {2}",
                                                                                                    OSInfo.Name,
                                                                                                    cWin32APIs.GetPlatform() == cEnums.Platform.X64 ? "x64 bit" : "x32 bit",
                                                                                                    Environment.OSVersion.VersionString));


                        xmlWtr.WriteElementString("databaseverison", cGlobal.DATABASE_VERSION.ToString());

                        xmlWtr.WriteElementString("scantype", cGlobal.oScanParams.ScanType.ToString());
                        xmlWtr.WriteElementString("timeelapsed", oLogDetails.TimeElapsed);
                        xmlWtr.WriteElementString("scanobjects", oLogDetails.ObjectScanned.ToString());
                        xmlWtr.WriteElementString("scanfounditems", oLogDetails.FoundItem.ToString());
                        xmlWtr.WriteElementString("userlocale", System.Globalization.CultureInfo.CurrentCulture.EnglishName);
                        // Carries the aborted flag as a number: Convert.ToInt16(true) gives 1 and
                        // false gives 0.
                        xmlWtr.WriteElementString("usersymbol", Convert.ToInt16(bScanAborted).ToString());

                        xmlWtr.WriteElementString("product", cGlobal.GetProductNameFromDesc());
                        xmlWtr.WriteElementString("company", cGlobal.GetCompanyName());
                        xmlWtr.WriteElementString("appversion", cGlobal.GetApplicationVersion());

                        // Each antivirus product returned by GetWMIAntiVirus becomes one
                        // AVInstallDetials entry holding its name and its update state cast to an
                        // integer.
                        if (cGlobal.bIsSetUpInstalled)
                        {
                            cAntiVirusDetails oAV = new cAntiVirusDetails();
                            List<cAntiVirusDetails.cAntiVirusItem> loAVDetails = oAV.GetWMIAntiVirus();

                            xmlWtr.WriteStartElement("AVInstallStatus");
                            loAVDetails.ForEach(x =>
                            {
                                xmlWtr.WriteStartElement("AVInstallDetials");
                                xmlWtr.WriteElementString("AVName", x.AntiVirusName);
                                xmlWtr.WriteElementString("AVState", ((int)x.UpdateState).ToString());
                                xmlWtr.WriteEndElement();
                            }); //foreach
                            xmlWtr.WriteEndElement();

                            loAVDetails.Clear();
                        }

                        // Closes SecureList, so the log content below sits directly under
                        // NewDataSet.
                        xmlWtr.WriteEndElement();

                        // WriteRaw inserts the text without escaping or checking it. sLogContent
                        // must already be well-formed markup for the result to parse, and an empty
                        // string adds nothing.
                        xmlWtr.WriteRaw(sLogContent);

                        xmlWtr.WriteEndElement();

                        oLogDetails = null;
                    }

                    // The bytes are read only after the using block has disposed the XmlWriter,
                    // which flushes its buffered output into memStm. Reading them earlier could
                    // return a truncated document.
                    szXml = enc.GetString(memStm.ToArray());
                }

                return szXml;

            }
            catch (Exception exp)
            {
                oCommonUtils.WriteToFile(string.Format("{0} : 21 : {1}", this.ToString(), exp.Message));
                return sLogContent;
            }
        }



        /// <summary>
        /// Builds the activation payload: NewDataSet, then SecureList holding the common tags and a
        /// UTM element. Errors are logged and yield an empty string.
        /// </summary>
        public string CreateActivationDetailsXml()
        {
            try
            {

                StringWriter writer = new StringWriter(new System.Text.StringBuilder());
                System.Text.Encoding enc = new System.Text.UTF8Encoding(false);

                XmlWriterSettings settings = new XmlWriterSettings();
                settings.Indent = true;
                settings.Encoding = enc;

                string sFileContent = string.Empty;

                using (MemoryStream memStm = new MemoryStream())
                {
                    XmlWriter xmlWtr = XmlWriter.Create(memStm, settings);

                    xmlWtr.WriteStartDocument(true);

                    xmlWtr.WriteStartElement("NewDataSet");
                    xmlWtr.WriteStartElement("SecureList");

                    CreateCommonXMLTags(ref xmlWtr);
                    // Joins the five tracking values with hyphens, so values a, b, c, d and e
                    // become a-b-c-d-e, and five empty values become four hyphens.
                    xmlWtr.WriteElementString("UTM",
                        string.Format("{0}-{1}-{2}-{3}-{4}"
                        , cGlobal.UTM_SOURCE, cGlobal.UTM_CAMPAIGN, cGlobal.UTM_AFFILIATE, cGlobal.UTM_MEDIUM, cGlobal.X_AT));

                    // This closes SecureList. Close then ends the still-open NewDataSet element
                    // and flushes the writer into memStm, which has to happen before ToArray reads
                    // the bytes.
                    xmlWtr.WriteEndElement();
                    xmlWtr.Close();

                    sFileContent = enc.GetString(memStm.ToArray());

                    return sFileContent;
                }

            }
            catch (Exception exp)
            {
                oCommonUtils.WriteToFile(string.Format("{0} : 22 : {1}", this.ToString(), exp.Message));
                return string.Empty;
            }
        }

        /// <summary>
        /// Builds the false-positive payload: a FalsePostives root holding SecureList (common tags,
        /// email, description), followed by a founditem element containing the serialized item.
        /// </summary>
        public string CreateFalsePostiveXml(cFoundItems oItem, string sEmailaddress, string sDescription)
        {
            try
            {

                StringWriter writer = new StringWriter(new System.Text.StringBuilder());
                System.Text.Encoding enc = new System.Text.UTF8Encoding(false);

                XmlWriterSettings settings = new XmlWriterSettings();
                settings.Indent = true;
                settings.Encoding = enc;

                string sFileContent = string.Empty;

                using (MemoryStream memStm = new MemoryStream())
                {
                    XmlWriter xmlWtr = XmlWriter.Create(memStm, settings);

                    xmlWtr.WriteStartDocument(true);

                    xmlWtr.WriteStartElement("FalsePostives");
                    xmlWtr.WriteStartElement("SecureList");

                    CreateCommonXMLTags(ref xmlWtr);
                    xmlWtr.WriteElementString("emailadd", HttpUtility.UrlEncode(sEmailaddress));
                    xmlWtr.WriteElementString("desc", HttpUtility.UrlEncode(sDescription));
                    xmlWtr.WriteEndElement();

                    xmlWtr.WriteStartElement("founditem");

                    // The item is serialized with no declaration or namespace attributes and
                    // inserted unescaped inside founditem.
                    xmlWtr.WriteRaw(SerializeObjectToXML(oItem));

                    xmlWtr.WriteEndElement();

                    xmlWtr.Close();

                    sFileContent = enc.GetString(memStm.ToArray());

                    return sFileContent;
                }

            }
            catch (Exception exp)
            {
                oCommonUtils.WriteToFile(string.Format("{0} : 23 : {1}", this.ToString(), exp.Message));
                return string.Empty;
            }
        }

        /// <summary>
        /// Builds the sample payload: a Sample root with SecureList holding the common tags, email,
        /// description and the file name under key, with the last three URL-encoded.
        /// </summary>
        public string CreateSubmitSampleXml(string sFileName, string sEmailaddress, string sDescription)
        {
            try
            {

                StringWriter writer = new StringWriter(new System.Text.StringBuilder());
                System.Text.Encoding enc = new System.Text.UTF8Encoding(false);

                XmlWriterSettings settings = new XmlWriterSettings();
                settings.Indent = true;
                settings.Encoding = enc;

                string sFileContent = string.Empty;

                using (MemoryStream memStm = new MemoryStream())
                {
                    XmlWriter xmlWtr = XmlWriter.Create(memStm, settings);

                    xmlWtr.WriteStartDocument(true);

                    xmlWtr.WriteStartElement("Sample");
                    xmlWtr.WriteStartElement("SecureList");

                    CreateCommonXMLTags(ref xmlWtr);
                    xmlWtr.WriteElementString("emailadd", HttpUtility.UrlEncode(sEmailaddress));
                    xmlWtr.WriteElementString("desc", HttpUtility.UrlEncode(sDescription));
                    xmlWtr.WriteElementString("key", HttpUtility.UrlEncode(sFileName));

                    // Closes SecureList; Close then ends the Sample root and flushes it into
                    // memStm before the bytes are read.
                    xmlWtr.WriteEndElement();
                    xmlWtr.Close();

                    sFileContent = enc.GetString(memStm.ToArray());

                    return sFileContent;
                }

            }
            catch (Exception exp)
            {
                oCommonUtils.WriteToFile(string.Format("{0} : 24 : {1}", this.ToString(), exp.Message));
                return string.Empty;
            }
        }

        /// <summary>
        /// Writes the header elements shared by the activation, false-positive and sample payloads
        /// into the caller's writer, which must already be inside an open element. An exception is
        /// logged and swallowed, so the caller carries on with whatever elements were already
        /// written.
        /// </summary>
        public void CreateCommonXMLTags(ref XmlWriter writer)
        {
            try
            {
                string sWindowsDetails = oCommonUtils.GetSystemInfo;
                string sRegdKey = cGlobal.cRegDetails.Key;

                // The timestamp uses the current culture for month names, day names and the date
                // separator, with a 12-hour clock and AM/PM designator.
                writer.WriteElementString("snapshotdatetime", DateTime.Now.ToString("dd/MMM/yyyy, dddd, hh:mm:ss tt"));
                writer.WriteElementString("registered", sRegdKey);
                writer.WriteElementString("hardwareid", sWindowsDetails);
                writer.WriteElementString("userlocale", System.Globalization.CultureInfo.CurrentCulture.EnglishName);
                writer.WriteElementString("windetails", string.Format("OS - {0}, Platform - {1}, Ver - {2}", OSInfo.Name,
                                                                                                          cWin32APIs.GetPlatform() == cEnums.Platform.X64 ? "x64 bit" : "x32 bit",
                                                                                                          Environment.OSVersion.VersionString));
                writer.WriteElementString("databaseverison", cGlobal.DATABASE_VERSION.ToString());

                writer.WriteElementString("product", cGlobal.GetProductNameFromDesc());
                writer.WriteElementString("company", cGlobal.GetCompanyName());
                writer.WriteElementString("appversion", cGlobal.GetApplicationVersion());
            }
            catch (Exception exp)
            {
                oCommonUtils.WriteToFile(string.Format("{0} : 25 : {1}", this.ToString(), exp.Message));
            }
        }

        /// <summary>
        /// Serializes an object with XmlSerializer into a compact fragment with no XML declaration
        /// and no indentation. The empty namespace mapping keeps the usual xmlns:xsi and xmlns:xsd
        /// attributes off the root. Any failure returns null, including a null item whose GetType
        /// call throws.
        /// </summary>
        public static string SerializeObjectToXML(object item)
        {
            try
            {

                XmlWriterSettings settings = new XmlWriterSettings();
                settings.OmitXmlDeclaration = true;
                settings.Indent = false;

                // XmlSerializer serializes only public members and needs the runtime type to have
                // a public parameterless constructor; otherwise it throws and the method returns
                // null.
                XmlSerializer xmlSerializer = new XmlSerializer(item.GetType());

                StringWriter strWriter = new StringWriter();

                using (XmlWriter writer = XmlWriter.Create(strWriter, settings))
                {
                    XmlSerializerNamespaces ommitNamesapace = new XmlSerializerNamespaces();
                    ommitNamesapace.Add("", "");

                    xmlSerializer.Serialize(writer, item, ommitNamesapace);

                    return strWriter.ToString();
                }
            }
            catch (Exception)
            {
                return null;
            }
        }


        /// <summary>
        /// Sends feedback done by user to the server
        /// </summary>
        /// <param name="UncompressedXML">Actual Feedback Details</param>
        /// <param name="sErrors">Errors If Anay</param>
        /// <returns>True If Successful, else false</returns>
        public bool SendFeedback(string UncompressedXML, out string sErrors)
        {
            bool bRet = false;
            sErrors = string.Empty;
            try
            {
                
                // Unlike the other send methods, this creates its own client instead of using the
                // shared one and does not check for a connection first. The XML is compressed
                // without HTML encoding.
                cAspManager oAspManager = new cAspManager();

                oAspManager.Proxy = cGlobal.oScanSettings.LoadProxySettings();
                oAspManager.Timeout = cGlobal.WEB_SERVICE_TIMEOUT;

                bRet=oAspManager.SendFeedback(cStringCompression.Compress(UncompressedXML), cGlobal.cRegDetails.Key, out sErrors);
            }
            catch (Exception exp)
            {
                // The exception is not written to the log file; only its message reaches the
                // caller.
                sErrors = exp.Message;
            }

            return bRet;
        }


        /// <summary>
        /// Method Checkes whether the logo exist on the server
        /// </summary>
        /// <param name="uriToImage"></param>
        /// <returns></returns>
        public bool DoesImageExistRemotely(string uriToImage)
        {
            // Create a request for the URL. 
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(uriToImage);

            // We only need the HEAD (the response headers),
            // we don't need to download the content itself.
            request.Method = "HEAD";

            // WebRequest.Create runs before this try, so a malformed or unsupported URI throws to
            // the caller instead of returning false.
            try
            {
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    // HttpWebRequest follows redirects by default, so a redirect chain ending in
                    // 200 OK counts as existing. Any other success code, such as 204, returns
                    // false.
                    return response.StatusCode == HttpStatusCode.OK;
                }
            }
            catch (WebException)
            {
                /* A WebException will be thrown if the status of the response is not `200 OK` */
                return false;
            }
            catch
            {
                // Any other exception also yields false, so a caller cannot tell a network problem
                // from a missing image.
                return false;
            }
        }
    }
}
