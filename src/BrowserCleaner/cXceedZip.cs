/*
 * Wraps the Xceed Zip library to build, extract and edit zip archives on disk, reporting success
 * as a bool and logging every caught exception. Source path, archive path, password, compression
 * level and the attributes for zipped items are kept in fields, and the short CreateArchive and
 * ExtractArchive overloads take any missing arguments from them. Each operation opens its own
 * ZipArchive over a DiskFile. Create and extract also attach a ZipEvents object to private
 * handlers, which turn library progress into ZipProgress events carrying a cProgressEventArg.
 * Delete checks that the entry exists through FileExists before opening the archive again to
 * update it.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using Xceed.Zip;
using Xceed.FileSystem;
using Xceed.Compression;

namespace BrowserCleaner
{
    public class cXceedZip : IDisposable
    {
        #region "Variable"
        bool _Recursive;
        string _SourceFileName;
        string _ArchiveFileName;
        string _Password;
        CompressionLevel _CompressionLevel;
        /// <summary>
        /// Applied to every item copied during CreateArchive, through the ItemProgression handler;
        /// ExtractArchive does not subscribe that handler.
        /// </summary>
        FileAttributes _ZippedFileAttributes;
        public delegate void delZipProgress(object sender, cProgressEventArg oProgressEventArg);
        /// <summary>
        /// Raised from both progress handlers. MaxLimit and Progress hold byte totals when the
        /// event comes from ByteProgression and item counts when it comes from ItemProgression, so
        /// a subscriber receives both kinds during CreateArchive.
        /// </summary>
        public event delZipProgress ZipProgress;
        #endregion "Variable"

        #region " Constructor "

        public cXceedZip()
        {
            
            _SourceFileName = string.Empty;
            _ArchiveFileName = string.Empty;
            _Password = string.Empty;
            _CompressionLevel = CompressionLevel.Normal;

            try
            {
                // Sets the library's license key before any archive work. An exception here is
                // only logged, so the object is still built with its default settings.
                Xceed.Zip.Licenser.LicenseKey = "XCEED-ZIP-LICENSE-KEY";
                _CompressionLevel = CompressionLevel.Normal;
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cXceedZip.cXceedZip", ex.Message);
            }
        }



        #endregion " Constructor "


        #region "Properties"


        public bool Recursive
        {
            get { return _Recursive; }
            set { _Recursive = value; }
        }


        public string SourceFileName { get { return _SourceFileName; } set { _SourceFileName = value; } }

        public string ArchiveFileName { get { return _ArchiveFileName; } set { _ArchiveFileName = value; } }
        public string Password { get { return _Password; } set { _Password = value; } }

        public CompressionLevel Compressionlevel { get { return _CompressionLevel; } set { _CompressionLevel = value; } }
        public FileAttributes ZippedFileAttributes { get { return _ZippedFileAttributes; } set { _ZippedFileAttributes = value; } }
        #endregion "Properties"

        /// <summary>
        /// Each shorter overload passes its own arguments and fills the rest (paths, compression
        /// level, password) from the current property values.
        /// </summary>
        public bool CreateArchive() { return CreateArchive(_ArchiveFileName, _SourceFileName, _CompressionLevel, _Password); }
        public bool CreateArchive(string strArchiveFileName, string strSourceFileName) { return CreateArchive(strArchiveFileName, strSourceFileName, _CompressionLevel, _Password); }
        public bool CreateArchive(string strArchiveFileName, string strSourceFileName, string sEncryptionPassword) { return CreateArchive(strArchiveFileName, strSourceFileName, _CompressionLevel, sEncryptionPassword); }
        public bool CreateArchive(string strArchiveFileName, string strSourceFileName, CompressionLevel DefaultCompressionLevel) { return CreateArchive(strArchiveFileName, strSourceFileName, DefaultCompressionLevel,_Password); }
        /// <summary>
        /// Returns true once the copy finishes without an exception. This holds even when the
        /// source path names neither an existing file nor an existing folder, in which case nothing
        /// is copied. Any exception is logged and gives false.
        /// </summary>
        public bool CreateArchive(string sArchiveFileName, string sSourceFileName, CompressionLevel DefaultCompressionLevel,string sEncryptionPassword)
        {
            DiskFile oDiskFileWriter;
            ZipArchive oWriterZipArchive;
            ZipEvents oWriterZipEvents;

            bool bIsSuccessful = false;
            try
            {
                oDiskFileWriter = new DiskFile(sArchiveFileName);
                oWriterZipArchive = new ZipArchive(oDiskFileWriter);

                oWriterZipEvents = new ZipEvents();
                oWriterZipEvents.DiskRequired += new DiskRequiredEventHandler(HANDLERS_DiskRequired);
                oWriterZipEvents.ItemProgression += new ItemProgressionEventHandler(HANDLERS_ItemProgression);
                oWriterZipEvents.ByteProgression += new ByteProgressionEventHandler(HANDLERS_ByteProgression);
                // With spanning off the archive is written as a single file, which is why the
                // DiskRequired handler does nothing.
                oWriterZipArchive.AllowSpanning = false;
                oWriterZipArchive.DefaultCompressionLevel = DefaultCompressionLevel;
                oWriterZipArchive.DefaultEncryptionPassword = sEncryptionPassword;

                string sSourcePath = string.Empty;
                string sSourceFile = string.Empty;
                bool bEnableRecursive = false;

                // A path to an existing file, such as C:\data\a.txt, becomes folder C:\data with
                // mask a.txt and no recursion. Any other path, such as C:\data, is treated as a
                // folder with mask *.* and recursion on.
                if (System.IO.File.Exists(sSourceFileName))
                {
                    sSourceFile = Path.GetFileName(sSourceFileName);
                    sSourcePath = Path.GetDirectoryName(sSourceFileName);
                }
                else
                {
                    sSourceFile = "*.*";
                    sSourcePath = sSourceFileName;
                    bEnableRecursive = true;
                }


                if (Directory.Exists(sSourcePath))
                {
                    DiskFolder SourceFolder = new DiskFolder(sSourcePath);
                   // The arguments are the events, a user-data tag, the archive as destination,
                   // the recursion flag, false so entries already in the archive are not replaced,
                   // and the mask list holding one file name or *.*.
                   SourceFolder.CopyFilesTo(oWriterZipEvents, "file", oWriterZipArchive, bEnableRecursive, false, new Object[] { sSourceFile });

                    if(SourceFolder!=null)
                        SourceFolder = null;
                   
                }


                if (oDiskFileWriter != null)
                    oDiskFileWriter = null;
                if (oWriterZipArchive != null)
                    oWriterZipArchive = null;
                if (oWriterZipEvents != null)
                    oWriterZipEvents = null;

                bIsSuccessful = true;
                
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cXceedZip.CreateArchive", ex.Message);
            }
            return bIsSuccessful;
        }

        void HANDLERS_ByteProgression(object sender, ByteProgressionEventArgs e)
        {
            
            try
            {
                if (ZipProgress != null)
                {
                    cProgressEventArg go = new cProgressEventArg();
                    // These byte counts cover all files of the operation, not only the current
                    // one.
                    go.MaxLimit = e.AllFilesBytes.Total;
                    go.Progress = e.AllFilesBytes.Processed;
                    go.FileName = (string)e.CurrentItem.Name;
                    go.Path = (string)e.CurrentItem.ParentFolder.FullName;
                    go.CustomStatus = "Processing";
                    // Status turns to Completed only when every byte is processed, for example
                    // Total 1000 and Processed 1000; at 999 it stays Processing.
                    if (e.AllFilesBytes.Total == e.AllFilesBytes.Processed)
                    {
                        go.CustomStatus = "Completed";
                    }
                    ZipProgress(this, go);
                }
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cXceedZip.HANDLERS_ByteProgression", ex.Message);
            }
        }

        /// <summary>
        /// Passes SourceFileName as the zip path and ArchiveFileName as the destination folder,
        /// with mask *.* so every entry is extracted.
        /// </summary>
        public bool ExtractArchive() { return ExtractArchive(_SourceFileName, _ArchiveFileName, "*.*",_Password); }
        public bool ExtractArchive(string zipFilename, string destFolder,string fileMask,string sDecryptionPassword)
        {
            DiskFile oDiskFileReader;
            ZipArchive oReaderZipArchive;
            ZipEvents oReaderZipEvents;
            DiskFolder oDestFolder;

            bool bIsSuccessful = false;
            try
            {
                oDiskFileReader = new DiskFile(zipFilename);
                oReaderZipArchive = new ZipArchive(oDiskFileReader);
                // A null or empty password leaves the archive's decryption password unset.
                if(!string.IsNullOrEmpty(sDecryptionPassword))
                    oReaderZipArchive.DefaultDecryptionPassword = sDecryptionPassword;
                oDestFolder = new DiskFolder(destFolder);
                // Subscribe to the DiskRequired and ByteProgression events

                oReaderZipEvents = new ZipEvents();
                // ItemProgression is not subscribed here, so ZippedFileAttributes is not applied
                // to extracted files and only byte progress is reported. The copy call that
                // follows is recursive and replaces existing files in the destination.
                oReaderZipEvents.DiskRequired += new DiskRequiredEventHandler(HANDLERS_DiskRequired);
                oReaderZipEvents.ByteProgression += new ByteProgressionEventHandler(HANDLERS_ByteProgression);


                // Extract the files matching the mask from the archive into the destination folder
                oReaderZipArchive.CopyFilesTo(oReaderZipEvents, "file", oDestFolder, true, true, new Object[] { fileMask });

                // Release all the resources we have acquired
                if (oDiskFileReader != null)
                    oDiskFileReader = null;

                if(oReaderZipArchive!=null)
                    oReaderZipArchive = null;
                if (oDestFolder != null)
                    oDestFolder = null;
                if (oReaderZipEvents != null)
                    oReaderZipEvents = null;
                bIsSuccessful =true;


            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cXceedZip.ExtractArchive", ex.Message);
            }

            return bIsSuccessful;
        }

        /// <summary>
        /// Opens the archive at the given path and asks it for the entry. Any exception, such as a
        /// missing or unreadable archive, is logged and reported as false.
        /// </summary>
        public bool FileExists(string sZipFilePathName, string sFileName)
        {
            bool bIsExists = false;
            try
            {
                ZipArchive oZipArchive = new ZipArchive(new DiskFile(sZipFilePathName));

                AbstractFile oFile = oZipArchive.GetFile(sFileName);
                bIsExists = oFile.Exists;
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cXceedZip.FileExists", ex.Message);
            }

            return bIsExists;
        }

        public bool Delete(string sZipFilePathName, string sFileName)
        {
            // Starts true, so a file that is not in the archive returns true with nothing deleted;
            // only an exception gives false.
            bool bIsSuccessful = true;

            try
            {
                if (FileExists(sZipFilePathName, sFileName))
                {
                    ZipArchive oZipArchive = new ZipArchive(new DiskFile(sZipFilePathName));


                    // The deletion sits between BeginUpdate and EndUpdate so the change is written
                    // to the archive as one update.
                    oZipArchive.BeginUpdate();
                    ((Xceed.FileSystem.FileSystemItem)oZipArchive.GetFile(sFileName)).Delete();
                    oZipArchive.EndUpdate();


                }
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cXceedZip.Delete", ex.Message);
                bIsSuccessful = false;
            }
            return bIsSuccessful;
        }


        public bool Append(string sZipFilePathName, string sFilePathName, string sFilePathInZip)
        {
            bool bIsSuccessful = true;
            try
            {
                ZipArchive oZipArchive = new ZipArchive(new DiskFile(sZipFilePathName));
                DiskFile oFile = new DiskFile(sFilePathName);
                // The disk file goes into the folder that holds the entry named by sFilePathInZip,
                // not to that path itself, and it keeps its own file name.
                AbstractFolder owFile = ((Xceed.FileSystem.FileSystemItem)oZipArchive.GetFile(sFilePathInZip)).ParentFolder;
                // Passing true replaces an entry of the same name already in that folder.
                oFile.CopyTo(owFile, true);
                oFile = null;

                owFile = null;
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cXceedZip.Append", ex.Message);
                bIsSuccessful = false;
            }
            return bIsSuccessful;
        }

        private void HANDLERS_ItemProgression(object sender, ItemProgressionEventArgs e)
        {
            try
            {
                // Overwrites each item's attributes with the configured value as it is processed.
                // If that fails, the error is logged and the progress event below is still raised.
                e.CurrentItem.Attributes = _ZippedFileAttributes;
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cXceedZip.HANDLERS_ItemProgression", ex.Message);
            }


            if (ZipProgress != null)
            {
                cProgressEventArg Go = new cProgressEventArg();
                Go.MaxLimit = e.AllItems.Total;
                Go.Progress = e.AllItems.Processed;
                Go.FileName = (string)e.CurrentItem.Name;
                Go.Path = (string)e.CurrentItem.ParentFolder.FullName;
                Go.CustomStatus = "Processing";

                ZipProgress(this, Go);
            }
        }

        void HANDLERS_DiskRequired(object sender, DiskRequiredEventArgs e)
        {
            // Nothing to do in here, because we don't use disk spanning when creating the .zip file
        }

        /// <summary>
        /// Releases nothing; the archive, file and event objects are created locally inside each
        /// method.
        /// </summary>
        public void Dispose()
        {
            
        }
    }

}
