using System;

namespace ScanEngine.Resources
{
    /// <summary>The engine's log texts and display formats (the strongly typed resource class frmMain).</summary>
    internal static class frmMain
    {
        /// <summary>{0}: the time the database is closed.</summary>
        internal static string LOGS_CLOSING_DATABASE
        {
            get { return "Closing the signature database at {0}."; }
        }

        /// <summary>{0}: where the error happened; {1}: the error text.</summary>
        internal static string LOGS_ERROR_CODE
        {
            get { return "Error in {0}: {1}"; }
        }

        /// <summary>{0}: infections found; {1}: date; {2}: time.</summary>
        internal static string LOGS_SCAN_SUMMARY_INFECTIONCOUNTS
        {
            get { return "Scan finished with {0} infection(s) found on {1} at {2}."; }
        }

        /// <summary>{0}: the error that ended the search.</summary>
        internal static string LOGS_SEARCHSCAN_COMPLETED
        {
            get { return "Search scan completed with an error: {0}"; }
        }

        /// <summary>The separator between an archive and the file found inside it in a result name.</summary>
        internal static string STRING_COOKIESEPERATOR
        {
            get { return cGlobal.STRING_COOKIESEPERATOR; }
        }

        /// <summary>{0}: the signing key; {1}: the signer's subject.</summary>
        internal static string STRING_SIGNATURENAMECAPTION
        {
            get { return "Digital signature {0} ({1})"; }
        }
    }
}
