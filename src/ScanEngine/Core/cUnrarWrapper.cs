using System;
using System.IO;
using System.Linq;
using SharpCompress.Archives;
using SharpCompress.Common;
using SharpCompress.Readers;

namespace ScanEngine.Core
{
    /// <summary>
    /// Unpacks the signature database and update archives. The work is handed to SharpCompress,
    /// which reads RAR, zip and 7z archives, with or without a password.
    /// </summary>
    public class cUnrarWrapper
    {
        public delegate void delShowProgress(cProgressArgs oProgress);

        public event delShowProgress oShowProgress;

        /// <summary>
        /// Checked between entries: a set flag stops the extraction, which then returns false.
        /// </summary>
        public bool Abort { get; set; }

        /// <summary>
        /// Extracts every file of the archive into sDestinationPath, keeping the folders inside the
        /// archive. An empty password opens an archive without one. Returns false when the archive
        /// cannot be read or the extraction is aborted.
        /// </summary>
        public bool ExtractArchive(string sArchivePath, string sDestinationPath, string sPassword)
        {
            try
            {
                ReaderOptions oOptions = new ReaderOptions { Password = string.IsNullOrEmpty(sPassword) ? null : sPassword };
                using (IArchive oArchive = ArchiveFactory.Open(sArchivePath, oOptions))
                {
                    var lstEntries = oArchive.Entries.Where(oEntry => !oEntry.IsDirectory).ToList();
                    cProgressArgs oProgress = new cProgressArgs { MaxCount = lstEntries.Count, StartTime = DateTime.Now };

                    if (!Directory.Exists(sDestinationPath))
                        Directory.CreateDirectory(sDestinationPath);

                    for (int i = 0; i < lstEntries.Count; i++)
                    {
                        if (Abort)
                            return false;

                        lstEntries[i].WriteToDirectory(sDestinationPath, new ExtractionOptions { ExtractFullPath = true, Overwrite = true });

                        oProgress.Progress = i + 1;
                        oProgress.ScanItem = oProgress.CustomMessage = lstEntries[i].Key;
                        oShowProgress?.Invoke(oProgress);
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                new ScanEngine.Utils.CUtils().WriteToFile(string.Format("cUnrarWrapper.ExtractArchive {0} : {1}", sArchivePath, ex.Message));
                return false;
            }
        }
    }
}
