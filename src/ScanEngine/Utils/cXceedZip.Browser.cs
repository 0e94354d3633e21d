using System;
using Xceed.Zip;
using Xceed.FileSystem;

namespace ScanEngine.Utils
{
    /// <summary>
    /// The members the browser cleaner's copy of cXceedZip (BrowserCleaner/cXceedZip.cs, left out
    /// of the build) adds and its callers use: Append and Dispose.
    /// </summary>
    public partial class cXceedZip : IDisposable
    {
        /// <summary>
        /// Copies the file into the folder that holds the entry at sFilePathInZip, overwriting a
        /// same-named entry.
        /// </summary>
        public bool Append(string sZipFilePathName, string sFilePathName, string sFilePathInZip)
        {
            bool bIsSuccessful = true;
            try
            {
                ZipArchive oZipArchive = new ZipArchive(new DiskFile(sZipFilePathName));
                DiskFile oFile = new DiskFile(sFilePathName);
                AbstractFolder owFile = ((FileSystemItem)oZipArchive.GetFile(sFilePathInZip)).ParentFolder;
                oFile.CopyTo(owFile, true);
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(String.Format("Error appending {0} to {1}. {2}", sFilePathName, sZipFilePathName, ex.Message));
                bIsSuccessful = false;
            }
            return bIsSuccessful;
        }

        public void Dispose()
        {
        }
    }
}
