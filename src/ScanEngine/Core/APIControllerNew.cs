using System;
using System.Net;
using System.Web;

namespace ScanEngine.Core
{
    /// <summary>
    /// Registration through the licence server (the LICENSE_URL setting) in place of helper.dll.
    /// The server answers a key with lines "status=..." and "expiration=...", which set
    /// nRegistered, nIsExpired and nDaysLeft the way APIController.GetLicenseInfo does.
    /// </summary>
    public class APIControllerNew : APIController
    {
        public static string RegisterApplicationUsingKey(string sKey)
        {
            string status = string.Empty;
            string expiration = string.Empty;
            try
            {
                using (WebClient oClient = new WebClient())
                {
                    string sReply = oClient.DownloadString(string.Format("{0}?key={1}&product={2}",
                        cGlobal.AppSettings["LICENSE_URL"], HttpUtility.UrlEncode(sKey), PRODUCT_CODE));
                    foreach (string sLine in sReply.Split('\n'))
                    {
                        string[] pair = sLine.Trim().Split(new char[] { '=' }, 2);
                        if (pair.Length == 2 && pair[0] == "status")
                            status = pair[1];
                        else if (pair.Length == 2 && pair[0] == "expiration")
                            expiration = pair[1];
                    }
                }
            }
            catch (Exception)
            {
                // No answer from the server: the key's status stays unknown.
                status = string.Empty;
            }

            nIsExpired = status == Convert.ToString(LICENSE_STATUS.EXPIRED);
            nRegistered = nIsExpired || status == Convert.ToString(LICENSE_STATUS.ACTIVE);
            DateTime dtExpiration;
            nDaysLeft = (nRegistered && !nIsExpired && DateTime.TryParse(expiration, out dtExpiration))
                ? (long)Math.Round((dtExpiration - DateTime.Now).TotalDays) : 0;
            return status;
        }
    }
}
