using System.Collections.Generic;

namespace ScanEngine.Core
{
    /// <summary>
    /// The notifications the delete engine sends while it removes found items.
    /// </summary>
    public class clsScanFiles
    {
        /// <summary>A message to show to the user.</summary>
        public delegate void delShowPopupMsg(string sMessage);

        /// <summary>A file that is held open by a running process, so it cannot be deleted now.</summary>
        public delegate void delShowDoSNotification(string sFilePath);

        /// <summary>The files left for the native delete at the next start.</summary>
        public delegate void delBlockedFilesNotification(List<string> lstBlockedFiles);
    }
}
