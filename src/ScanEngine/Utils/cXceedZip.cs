/*
 * Wraps the Xceed Zip library to build zip archives from a file or folder and to extract whole
 * archives or single entries. The stored settings, exposed as properties, feed the parameterless
 * CreateArchive and ExtractArchive, and every CreateArchive overload ends in the four-argument
 * one. During extraction, byte progress flows from Xceed's ByteProgression event through
 * onByteProgression to ZipProgress, and setting Abort makes that handler throw to stop the copy.
 * Deleting the source after compression falls back to reboot-time removal and raises
 * cGlobal.bRebootRequired. Failures are logged through oUtils and returned as false.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Xceed.Zip;
using Xceed.Compression;
using Xceed.FileSystem;
using ScanEngine.Core;

namespace ScanEngine.Utils
{
    public partial class cXceedZip
    {
        private bool mv_bRecursive;
        private String mv_sSourceFileName;
        private String mv_sArchiveFileName;
        private String mv_sPassword;
        private bool mv_DeleteAfterCompression;
        public delegate void delZipProgress(object sender, cProgressArgs oProgressEventArg);
        /// <summary>
        /// Read only in onByteProgression, so it can stop an extraction but not archive creation,
        /// whose events object has no progress handler.
        /// </summary>
        public  bool m_Abort;
        private CompressionLevel mv_defaultCompressionLevel;
        public event delZipProgress ZipProgress;
        /// <summary>
        /// Registers with cNativeDelete any files that could not be deleted straight away after
        /// compression.
        /// </summary>
        private cNativeDelete m_NativeDelete;
        public CUtils oUtils;

        public bool Abort {
            get => m_Abort;
            set => m_Abort = value;
        }

        //
        // Constructor
        //

        public cXceedZip() {
            mv_sSourceFileName = String.Empty;
            mv_sArchiveFileName = String.Empty;
            mv_sPassword = String.Empty;
            mv_defaultCompressionLevel = CompressionLevel.Normal;
            m_NativeDelete = new cNativeDelete();
            oUtils = new CUtils();
            try {
                // Sets the Xceed license key before any archive is opened. A failure here is only
                // logged, and the object is still constructed.
                Licenser.LicenseKey = "<XCEED_ZIP_LICENSE_KEY>";
                mv_defaultCompressionLevel = CompressionLevel.Normal;
            }
            catch (Exception ex) {
                oUtils.WriteToFile(String.Format("Failed to initialise cXceedZip. {0}", ex.Message));
            }
        }

        //
        // Properties
        //

        public bool Recursive {
            get => mv_bRecursive;
            set => mv_bRecursive = value;
        }

        public String SourceFileName {
            get => mv_sSourceFileName;
            set => mv_sSourceFileName = value;
        }

        public String ArchiveFileName {
            get => mv_sArchiveFileName;
            set => mv_sArchiveFileName = value;
        }

        public String Password {
            get => mv_sPassword;
            set => mv_sPassword = value;
        }

        public CompressionLevel Compressionlevel {
            get => mv_defaultCompressionLevel;
            set => mv_defaultCompressionLevel = value;
        }

        public bool DeleteAfterCompression {
            get => mv_DeleteAfterCompression;
            set => mv_DeleteAfterCompression = value;
        }

        public bool CreateArchive() {
            return this.CreateArchive(mv_sArchiveFileName, mv_sSourceFileName, mv_defaultCompressionLevel, mv_sPassword);
        }

        public bool CreateArchive(String strArchiveFileName, String strSourceFileName) {
            return this.CreateArchive(strArchiveFileName, strSourceFileName, mv_defaultCompressionLevel, mv_sPassword);
        }

        /// <summary>
        /// Stores the flag in the field, so it also applies to every later CreateArchive call on
        /// this instance until it is changed.
        /// </summary>
        public bool CreateArchive(String strArchiveFileName, String strSourceFileName, bool DeleteAfterCompression) {
            this.mv_DeleteAfterCompression = DeleteAfterCompression;
            return this.CreateArchive(strArchiveFileName, strSourceFileName, mv_defaultCompressionLevel, mv_sPassword);
        }

        public bool CreateArchive(String strArchiveFileName, String strSourceFileName, String sEncryptionPassword) {
            return this.CreateArchive(strArchiveFileName, strSourceFileName, mv_defaultCompressionLevel, sEncryptionPassword);
        }

        public bool CreateArchive(String strArchiveFileName, String strSourceFileName, CompressionLevel DefaultCompressionLevel) {
            return this.CreateArchive(strArchiveFileName, strSourceFileName, DefaultCompressionLevel, mv_sPassword);
        }

        //
        // Creates a zip archive containing the specified file(s). 
        //
        // Parameters: 
        //  sArchiveFileName        - Specifies the fully qualified name of the archive to create.
        //  sSourceFileName         - Specifies the fully qualified name of files to archive.
        //  DefaultCompressionLevel - Default compression level for the archive.
        //  sEncryptionPassword     - Encryption password for the archive.
        //

        public bool CreateArchive(String sArchiveFileName, String sSourceFileName, CompressionLevel DefaultCompressionLevel, String sEncryptionPassword) {
            bool bret = false;
            try {
                ZipArchive zipArchive = new ZipArchive(new DiskFile(sArchiveFileName));
                ZipEvents oEvents = new ZipEvents();
                // Xceed's temp folder, created if missing under the path that
                // CUtils.GetApplicationExecutablePath returns.
                String sTemp = Path.Combine(CUtils.GetApplicationExecutablePath(), ".UnZipTemp");
                if (!Directory.Exists(sTemp) ) {
                    Directory.CreateDirectory(sTemp);
                }
                zipArchive.TempFolder = new DiskFolder(sTemp);
                zipArchive.DefaultCompressionLevel = DefaultCompressionLevel;
                zipArchive.DefaultEncryptionPassword = sEncryptionPassword;

                String sPath = String.Empty;
                String sFileMask = String.Empty;
                bool bRecursive = false;
                // An existing file is archived alone: C:\logs\a.txt gives path C:\logs and mask
                // a.txt, non-recursive. Anything else is treated as a folder, and all its files
                // are added recursively with mask *.*.
                if (File.Exists(sSourceFileName)) {
                    sFileMask = Path.GetFileName(sSourceFileName);
                    sPath = Path.GetDirectoryName(sSourceFileName);
                } else {
                    sFileMask = "*.*";
                    sPath = sSourceFileName;
                    bRecursive = true;
                }

                DiskFolder discSource = new DiskFolder(sPath);
                // oEvents has no handlers attached, so no ZipProgress events or Abort checks occur
                // while archiving.
                discSource.CopyFilesTo(oEvents, sPath, zipArchive, bRecursive, true, sFileMask);

                discSource = null;
                if ((zipArchive != null)) {
                    zipArchive = null;
                }
                if ((oEvents != null)) {
                    oEvents = null;
                }

                // For a single-file source only that file is deleted; a folder source is deleted
                // as a whole.
                if (DeleteAfterCompression && !bRecursive) {
                    // Clears attributes such as read-only before deleting. If that fails, the file
                    // is scheduled for deletion at reboot and registered with cNativeDelete. The
                    // reboot flag is set only when that registration succeeds.
                    try { File.SetAttributes(sSourceFileName, FileAttributes.Normal); File.Delete(sSourceFileName); }
                    catch (Exception) {
                        cWin32APIs.MoveFileExForRebootClean(sSourceFileName);
                        if (m_NativeDelete.AddFileToNativeDelete(cGlobal.UNKNOWN_MALWARE_NAME, sSourceFileName, cNativeDelete.eNativeDeleteType.NATIVE_ENTRY_FILE, cNativeDelete.eNativeDeleteAction.NATIVE_ACTION_DELETE)) {
                            cGlobal.bRebootRequired = true;
                        }
                    }
                } else if (DeleteAfterCompression) {
                    if (Directory.Exists(sPath)) {
                        // First tries to delete the whole folder tree. If that fails, each file
                        // directly in the folder is scheduled and registered; GetFiles does not
                        // descend into subfolders. A failed registration is logged, and a
                        // successful one sets the reboot flag.
                        try { new DirectoryInfo(sPath) { Attributes = FileAttributes.Normal }.Delete(true); }
                        catch (Exception) {
                            DirectoryInfo dirinfo = new DirectoryInfo(sPath);
                            dirinfo.Attributes = FileAttributes.Normal;
                            foreach (FileInfo file in dirinfo.GetFiles()) {
                                cWin32APIs.MoveFileExForRebootClean(file.FullName);
                                if (!m_NativeDelete.AddFileToNativeDelete(cGlobal.UNKNOWN_MALWARE_NAME, file.FullName, cNativeDelete.eNativeDeleteType.NATIVE_ENTRY_FILE, cNativeDelete.eNativeDeleteAction.NATIVE_ACTION_DELETE)) {
                                    oUtils.WriteToFile(String.Format("Failed to register {1} for deletion. Error code: {2}", this, file.FullName, cGlobal.ERROR_REGISTERING_ENTRY));
                                } else
                                    if (!cGlobal.bRebootRequired) {
                                    cGlobal.bRebootRequired = true;
                                }
                            }
                        }
                    }
                }
                // Reached once archiving is done and deletion has either finished or been handed
                // to the reboot fallbacks. An exception thrown by those fallbacks still lands in
                // the outer catch and returns false.
                bret = true;
            }
            catch (Exception ex) {
                oUtils.WriteToFile(String.Format("Failed to create archive with source {0}, {1}",  sSourceFileName, ex.Message));
            }

            return bret;
        }

        /// <summary>
        /// Casts Xceed's overall byte counts to Int32 for cProgressArgs. Formats a resource message
        /// with the current item's full name and the overall percent.
        /// </summary>
        private void onByteProgression(object sender, ByteProgressionEventArgs e) {
            try {
                if ((this.ZipProgress != null)) {
                    cProgressArgs args = new cProgressArgs();
                    args.MaxCount = (Int32)e.AllFilesBytes.Total;
                    args.Progress = (Int32)e.AllFilesBytes.Processed;
                    args.ScanArea = cEnums.eScanArea.FileSystem;
                    args.ScanItem = e.CurrentItem.Name;
                    args.CustomMessage = string.Format(cResourceManager.LoadString("IDS_COMPRESSINGXOFPERCENT"), e.CurrentItem.HostedFullName, e.AllFilesBytes.Percent);
                    this.ZipProgress(this, args);
                }
            }
            catch (Exception ex) {
                oUtils.WriteToFile(String.Format("ZipProgress failed. {0}",ex.Message));
            }

            // Checked outside the try so the exception escapes into Xceed's copy and ends it. The
            // calling extraction method then logs it and returns false.
            if (m_Abort)
                throw new ApplicationException("Aborting ...");
        }

        /// <summary>
        /// SourceFileName is read as the archive and ArchiveFileName as the destination folder,
        /// with every entry matched.
        /// </summary>
        public bool ExtractArchive() {
            return this.ExtractArchive(mv_sSourceFileName, mv_sArchiveFileName, "*.*", mv_sPassword);
        }

        public bool ExtractArchive(String zipFilename, String destFolder, String fileMask, String sDecryptionPassword) {
            bool bRet = false;
            try {
                ZipArchive archive = new ZipArchive(new DiskFile(zipFilename));
                // A null or empty password leaves the archive's decryption password unset.
                if (!String.IsNullOrEmpty(sDecryptionPassword)) {
                    archive.DefaultDecryptionPassword = sDecryptionPassword;
                }
                DiskFolder destinationFolder = new DiskFolder(destFolder);
                ZipEvents events = new ZipEvents();
                events.DiskRequired += new DiskRequiredEventHandler(onDiskRequired);
                events.ByteProgression += new ByteProgressionEventHandler(onByteProgression);
                try {
                    // Copies entries recursively, replacing existing files, filtered by fileMask.
                    archive.CopyFilesTo(events, "*.*", destinationFolder, true, true, fileMask);
                    bRet = true;
                }
                catch (System.Reflection.TargetException) {
                    bRet = true;
                }
                catch (Exception ex) {
                    oUtils.WriteToFile(String.Format("Error extracting file {0}. {1}",zipFilename, ex.Message));
                    bRet = false;
                }
                if ((destinationFolder != null)) {
                    destinationFolder = null;
                }
                if ((archive != null)) {
                    archive = null;
                }
                if ((events != null)) {
                    events = null;
                }
            }
            catch (Exception ex) {
                oUtils.WriteToFile(String.Format("Error extracting file {0}. {1}", zipFilename,ex.Message));
                bRet = false;
            }
            return bRet;
        }

        public bool ExtractArchiveFiles(String zipFilename, String destFolder, String DestFileName, String FileToExtract, String sDecryptionPassword) {
            // Defaults keep the archive even if it becomes empty. They also move the entry rather
            // than copy it, so it is taken out of the archive.
            return this.ExtractArchiveFiles(zipFilename, destFolder, DestFileName, FileToExtract, sDecryptionPassword, false, true);
        }

        public bool ExtractArchiveFiles(String zipFilename, String destFolder, String DestFileName, String FileToExtract, String sDecryptionPassword, bool delEmptyZIp, bool bMoveFile) {
            bool bRet = false;
            try {
                DiskFile zipFile = new DiskFile(zipFilename);
                ZipArchive archive = new ZipArchive(zipFile);
                if (!String.IsNullOrEmpty(sDecryptionPassword)) {
                    archive.DefaultDecryptionPassword = sDecryptionPassword;
                }
                ZipEvents events = new ZipEvents();
                events.DiskRequired += new DiskRequiredEventHandler(onDiskRequired);
                events.ByteProgression += new ByteProgressionEventHandler(onByteProgression);
                // Only an entry at the archive's top level is extracted. For any other entry
                // nothing is copied, yet the method still returns true.
                AbstractFile pAf = archive.GetFile(FileToExtract);
                if (pAf.ParentFolder.IsRoot) {
                    // With no DestFileName the entry lands in destFolder under its own name;
                    // otherwise it is written to destFolder\DestFileName.
                    if (String.IsNullOrEmpty(DestFileName)) {
                        DiskFolder destinationFolder = new DiskFolder(destFolder + "\\");
                        if (bMoveFile) {
                            pAf.MoveTo(events, null, destinationFolder, true);
                        } else {
                            pAf.CopyTo(events, null, destinationFolder, true);
                        }
                        destinationFolder = null;
                    } else {
                        DiskFile fileDest = new DiskFile(Path.Combine(destFolder, DestFileName));
                        if (bMoveFile) {
                            pAf.MoveTo(events, null, fileDest, true);
                        } else {
                            pAf.CopyTo(events, null, fileDest, true);
                        }
                        fileDest = null;
                    }

                    // The recursive file count shows whether the archive is now empty, and the zip
                    // file is deleted only then and only when delEmptyZIp is set. Moving the last
                    // entry with delEmptyZIp true therefore removes the zip.
                    if ((delEmptyZIp && archive.GetFiles(true).Length == 0)) {
                        zipFile.Delete();
                    }
                }

                if ((zipFile != null)) {
                    zipFile = null;
                }
                if ((archive != null)) {
                    archive = null;
                }
                if ((events != null)) {
                    events = null;
                }
                bRet = true;
            }
            catch (Exception ex) {
                oUtils.WriteToFile(String.Format("Error extracting file {0}. {1}",zipFilename,ex.Message));
                bRet = false;
            }
            return bRet;
        }

        private void onItemProgression(object sender, ItemProgressionEventArgs e) {
        }

        /// <summary>
        /// Attached to DiskRequired during extraction; its body takes no action.
        /// </summary>
        private void onDiskRequired(object sender, DiskRequiredEventArgs e) {
        }
    }
}
