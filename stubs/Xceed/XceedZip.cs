// Stands in for Xceed Zip for .NET (namespaces Xceed.Zip, Xceed.FileSystem, Xceed.Compression),
// a commercial library that is not served: only the members that the program's cXceedZip classes
// call. Archives are really written and read through DotNetZip (Ionic.Zip), passwords included
// (traditional PKZip encryption); disk items are plain files and folders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Ionic.Zip;
using Xceed.Compression;
using Xceed.FileSystem;

namespace Xceed.Compression
{
    public enum CompressionLevel
    {
        /// <summary>
        /// Only two levels in this stub; Xceed's CompressionLevel also has None and Highest.
        /// </summary>
        Lowest,
        Normal
    }
}

namespace Xceed.FileSystem
{
    public abstract class FileSystemItem
    {
        public abstract string Name { get; }
        public abstract string FullName { get; }
        public virtual string HostedFullName => FullName;
        public abstract AbstractFolder ParentFolder { get; }
        public abstract bool Exists { get; }
        public abstract FileAttributes Attributes { get; set; }
        public abstract void Delete();

        internal static string ToLocalPath(string sPath)
        {
            return Path.DirectorySeparatorChar == '\\' ? sPath : sPath.Replace('\\', Path.DirectorySeparatorChar);
        }
    }

    public abstract class AbstractFile : FileSystemItem
    {
        internal abstract long Size { get; }
        internal abstract byte[] ReadAll();
        internal abstract void WriteAll(byte[] data);

        public void CopyTo(FileSystemItem destination, bool replaceExistingFiles)
        {
            CopyTo(null, null, destination, replaceExistingFiles);
        }

        /// <summary>Copies the file to a file, or into a folder under its own name.</summary>
        public void CopyTo(FileSystemEvents events, object userData, FileSystemItem destination, bool replaceExistingFiles)
        {
            AbstractFile target = destination as AbstractFile ?? ((AbstractFolder)destination).GetFile(Name);
            if (target.Exists && !replaceExistingFiles)
                throw new IOException("The destination file already exists: " + target.FullName);
            if (events != null) events.RaiseItemProgression(this, 1, 0);
            byte[] data = ReadAll();
            target.WriteAll(data);
            // Progress is raised once before and once after the whole file, and userData is not
            // passed on, whereas Xceed reports bytes as they are processed and hands userData to
            // the handlers.
            if (events != null) events.RaiseByteProgression(this, data.Length, data.Length);
        }

        public void MoveTo(FileSystemEvents events, object userData, FileSystemItem destination, bool replaceExistingFiles)
        {
            CopyTo(events, userData, destination, replaceExistingFiles);
            Delete();
        }
    }

    public abstract class AbstractFolder : FileSystemItem
    {
        public abstract bool IsRoot { get; }

        /// <summary>The file at a path relative to this folder; it need not exist.</summary>
        public abstract AbstractFile GetFile(string name);

        /// <summary>The files in this folder (and below when recursive), each with its path relative to this folder.</summary>
        internal abstract List<KeyValuePair<string, AbstractFile>> ListFiles(bool recursive);

        internal virtual void BeginWrite() { }
        internal virtual void EndWrite() { }

        public AbstractFile[] GetFiles(bool recursive, params object[] filters)
        {
            return ListFiles(recursive).Where(f => Matches(f.Value.Name, filters)).Select(f => f.Value).ToArray();
        }

        /// <summary>
        /// Copies the files whose names match the filters (wildcards; none or "*.*" match all) into
        /// the destination folder, keeping their relative paths. Existing files are kept unless
        /// replaceExistingFiles.
        /// </summary>
        public void CopyFilesTo(FileSystemEvents events, object userData, AbstractFolder destination, bool recursive, bool replaceExistingFiles, params object[] filters)
        {
            var files = ListFiles(recursive).Where(f => Matches(f.Value.Name, filters)).ToList();
            long nTotal = files.Sum(f => f.Value.Size), nDone = 0;
            destination.BeginWrite();
            try
            {
                for (int i = 0; i < files.Count; i++)
                {
                    AbstractFile target = destination.GetFile(files[i].Key);
                    if (target.Exists && !replaceExistingFiles)
                        continue;
                    if (events != null) events.RaiseItemProgression(files[i].Value, files.Count, i);
                    byte[] data = files[i].Value.ReadAll();
                    target.WriteAll(data);
                    nDone += data.Length;
                    // Bytes are reported once per file after it is written, not while it is
                    // processed as in Xceed.
                    if (events != null) events.RaiseByteProgression(files[i].Value, nTotal, nDone);
                }
            }
            finally
            {
                destination.EndWrite();
            }
        }

        private static bool Matches(string sName, object[] filters)
        {
            if (filters == null || filters.Length == 0)
                return true;
            foreach (object oFilter in filters)
            {
                string sMask = Convert.ToString(oFilter);
                if (sMask.Length == 0 || sMask == "*.*" || sMask == "*")
                    return true;
                string sPattern = "^" + Regex.Escape(sMask).Replace(@"\*", ".*").Replace(@"\?", ".") + "$";
                if (Regex.IsMatch(sName, sPattern, RegexOptions.IgnoreCase))
                    return true;
            }
            return false;
        }
    }

    public class DiskFile : AbstractFile
    {
        private readonly string m_sPath;

        public DiskFile(string fullName)
        {
            m_sPath = ToLocalPath(fullName);
        }

        public override string Name => Path.GetFileName(m_sPath);
        public override string FullName => m_sPath;
        public override AbstractFolder ParentFolder => new DiskFolder(Path.GetDirectoryName(m_sPath));
        public override bool Exists => File.Exists(m_sPath);
        public override FileAttributes Attributes
        {
            get => File.GetAttributes(m_sPath);
            set => File.SetAttributes(m_sPath, value);
        }
        public override void Delete() => File.Delete(m_sPath);
        internal override long Size => new FileInfo(m_sPath).Length;
        internal override byte[] ReadAll() => File.ReadAllBytes(m_sPath);

        internal override void WriteAll(byte[] data)
        {
            string sFolder = Path.GetDirectoryName(m_sPath);
            if (!string.IsNullOrEmpty(sFolder))
                Directory.CreateDirectory(sFolder);
            File.WriteAllBytes(m_sPath, data);
        }
    }

    public class DiskFolder : AbstractFolder
    {
        private readonly string m_sPath;

        public DiskFolder(string fullName)
        {
            m_sPath = ToLocalPath(fullName);
        }

        public override string Name => Path.GetFileName(m_sPath.TrimEnd(Path.DirectorySeparatorChar));
        public override string FullName => m_sPath;
        public override bool IsRoot => Path.GetDirectoryName(m_sPath.TrimEnd(Path.DirectorySeparatorChar)) == null;
        public override AbstractFolder ParentFolder => IsRoot ? null : new DiskFolder(Path.GetDirectoryName(m_sPath.TrimEnd(Path.DirectorySeparatorChar)));
        public override bool Exists => Directory.Exists(m_sPath);
        public override FileAttributes Attributes
        {
            get => new DirectoryInfo(m_sPath).Attributes;
            set => new DirectoryInfo(m_sPath).Attributes = value;
        }
        public override void Delete() => Directory.Delete(m_sPath, true);
        public override AbstractFile GetFile(string name) => new DiskFile(Path.Combine(m_sPath, ToLocalPath(name)));

        internal override List<KeyValuePair<string, AbstractFile>> ListFiles(bool recursive)
        {
            var list = new List<KeyValuePair<string, AbstractFile>>();
            if (!Directory.Exists(m_sPath))
                return list;
            string sRoot = Path.GetFullPath(m_sPath).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            foreach (string sFile in Directory.GetFiles(sRoot, "*", recursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly))
                list.Add(new KeyValuePair<string, AbstractFile>(sFile.Substring(sRoot.Length), new DiskFile(sFile)));
            return list;
        }
    }

    public class ByteProgressionInfo
    {
        public long Total { get; internal set; }
        public long Processed { get; internal set; }
        public byte Percent => (byte)(Total > 0 ? Processed * 100 / Total : 100);
    }

    public class ItemProgressionInfo
    {
        public long Total { get; internal set; }
        public long Processed { get; internal set; }
    }

    public class ByteProgressionEventArgs : EventArgs
    {
        public FileSystemItem CurrentItem { get; internal set; }
        public ByteProgressionInfo AllFilesBytes { get; } = new ByteProgressionInfo();
    }

    public class ItemProgressionEventArgs : EventArgs
    {
        public FileSystemItem CurrentItem { get; internal set; }
        public ItemProgressionInfo AllItems { get; } = new ItemProgressionInfo();
    }

    public delegate void ByteProgressionEventHandler(object sender, ByteProgressionEventArgs e);
    public delegate void ItemProgressionEventHandler(object sender, ItemProgressionEventArgs e);

    public class FileSystemEvents
    {
        public event ByteProgressionEventHandler ByteProgression;
        public event ItemProgressionEventHandler ItemProgression;

        internal void RaiseByteProgression(FileSystemItem oItem, long nTotal, long nProcessed)
        {
            var e = new ByteProgressionEventArgs { CurrentItem = oItem };
            e.AllFilesBytes.Total = nTotal;
            e.AllFilesBytes.Processed = nProcessed;
            ByteProgression?.Invoke(this, e);
        }

        internal void RaiseItemProgression(FileSystemItem oItem, long nTotal, long nProcessed)
        {
            var e = new ItemProgressionEventArgs { CurrentItem = oItem };
            e.AllItems.Total = nTotal;
            e.AllItems.Processed = nProcessed;
            ItemProgression?.Invoke(this, e);
        }
    }
}

namespace Xceed.Zip
{
    public static class Licenser
    {
        /// <summary>
        /// Any key, or none, is accepted in this stub, whereas the real Xceed components check the
        /// key and refuse to work without a valid one.
        /// </summary>
        public static string LicenseKey { get; set; }
    }

    public class DiskRequiredEventArgs : EventArgs
    {
    }

    public delegate void DiskRequiredEventHandler(object sender, DiskRequiredEventArgs e);

    public class ZipEvents : FileSystemEvents
    {
        /// <summary>Asked for the next disk of a spanned archive; archives here are never spanned.</summary>
#pragma warning disable CS0067
        public event DiskRequiredEventHandler DiskRequired;
#pragma warning restore CS0067
    }

    /// <summary>A folder inside a zip archive (the archive itself is its root folder).</summary>
    public class ZippedFolder : AbstractFolder
    {
        internal readonly ZipArchive Archive;
        internal readonly string Prefix;

        internal ZippedFolder(ZipArchive oArchive, string sPrefix)
        {
            Archive = oArchive ?? (ZipArchive)this;
            Prefix = sPrefix;
        }

        public override string Name => Path.GetFileName(Prefix.TrimEnd('/'));
        public override string FullName => "\\" + Prefix.Replace('/', '\\');
        public override string HostedFullName => Archive.ZipPath + FullName;
        public override bool IsRoot => Prefix.Length == 0;
        public override AbstractFolder ParentFolder => IsRoot ? null : Archive.FolderOf(Prefix.TrimEnd('/'));
        public override bool Exists => Archive.Read(z => z.Entries.Any(e => e.FileName.StartsWith(Prefix, StringComparison.OrdinalIgnoreCase)), false);
        public override FileAttributes Attributes { get => FileAttributes.Directory; set { } }
        public override void Delete() => Archive.Change(z => z.RemoveEntries(z.Entries.Where(e => e.FileName.StartsWith(Prefix, StringComparison.OrdinalIgnoreCase)).ToList()));
        public override AbstractFile GetFile(string name) => new ZippedFile(Archive, Prefix + name.Replace('\\', '/').TrimStart('/'));
        internal override void BeginWrite() => Archive.BeginUpdate();
        internal override void EndWrite() => Archive.EndUpdate();

        internal override List<KeyValuePair<string, AbstractFile>> ListFiles(bool recursive)
        {
            return Archive.Read(z => z.Entries.Where(e => !e.IsDirectory && e.FileName.StartsWith(Prefix, StringComparison.OrdinalIgnoreCase))
                .Select(e => e.FileName.Substring(Prefix.Length))
                .Where(sRel => recursive || !sRel.Contains('/'))
                .Select(sRel => new KeyValuePair<string, AbstractFile>(sRel, new ZippedFile(Archive, Prefix + sRel))).ToList(),
                new List<KeyValuePair<string, AbstractFile>>());
        }
    }

    /// <summary>A file inside a zip archive, read and written through the archive's passwords and level.</summary>
    public class ZippedFile : AbstractFile
    {
        private readonly ZipArchive m_Archive;
        private readonly string m_sEntry;

        internal ZippedFile(ZipArchive oArchive, string sEntry)
        {
            m_Archive = oArchive;
            m_sEntry = sEntry;
        }

        public override string Name => Path.GetFileName(m_sEntry);
        public override string FullName => "\\" + m_sEntry.Replace('/', '\\');
        public override string HostedFullName => m_Archive.ZipPath + FullName;
        public override AbstractFolder ParentFolder => m_Archive.FolderOf(m_sEntry);
        public override bool Exists => m_Archive.Read(z => z.ContainsEntry(m_sEntry), false);
        public override FileAttributes Attributes
        {
            get => m_Archive.Read(z => z[m_sEntry].Attributes, FileAttributes.Normal);
            set => m_Archive.Change(z => z[m_sEntry].Attributes = value);
        }
        public override void Delete() => m_Archive.Change(z => z.RemoveEntry(m_sEntry));
        internal override long Size => m_Archive.Read(z => z[m_sEntry].UncompressedSize, 0L);

        internal override byte[] ReadAll()
        {
            return m_Archive.Read(z =>
            {
                ZipEntry oEntry = z[m_sEntry] ?? throw new FileNotFoundException("No such file in the archive.", m_sEntry);
                using (var ms = new MemoryStream())
                {
                    if (string.IsNullOrEmpty(m_Archive.DefaultDecryptionPassword))
                        oEntry.Extract(ms);
                    else
                        oEntry.ExtractWithPassword(ms, m_Archive.DefaultDecryptionPassword);
                    return ms.ToArray();
                }
            }, null) ?? throw new FileNotFoundException("The archive does not exist.", m_Archive.ZipPath);
        }

        internal override void WriteAll(byte[] data)
        {
            m_Archive.Change(z =>
            {
                if (z.ContainsEntry(m_sEntry))
                    z.RemoveEntry(m_sEntry);
                ZipEntry oEntry = z.AddEntry(m_sEntry, data);
                oEntry.CompressionLevel = m_Archive.DefaultCompressionLevel == CompressionLevel.Lowest ? Ionic.Zlib.CompressionLevel.BestSpeed : Ionic.Zlib.CompressionLevel.Default;
                if (!string.IsNullOrEmpty(m_Archive.DefaultEncryptionPassword))
                {
                    oEntry.Encryption = EncryptionAlgorithm.PkzipWeak;
                    oEntry.Password = m_Archive.DefaultEncryptionPassword;
                }
            });
        }
    }

    /// <summary>
    /// A zip file seen as a folder. Each change is saved at once, or once at EndUpdate when made
    /// between BeginUpdate and EndUpdate.
    /// </summary>
    public class ZipArchive : ZippedFolder
    {
        private ZipFile m_Open;
        private int m_nUpdates;

        public ZipArchive(AbstractFile zipFile) : base(null, string.Empty)
        {
            ZipPath = zipFile.FullName;
        }

        internal string ZipPath { get; }
        public AbstractFolder TempFolder { get; set; }
        public CompressionLevel DefaultCompressionLevel { get; set; } = CompressionLevel.Normal;
        public string DefaultEncryptionPassword { get; set; } = string.Empty;
        public string DefaultDecryptionPassword { get; set; } = string.Empty;
        /// <summary>
        /// Ignored in this stub, which always writes an archive as a single file, whereas Xceed can
        /// span an archive over several disks when this is set.
        /// </summary>
        public bool AllowSpanning { get; set; }
        public override string HostedFullName => ZipPath;
        public override bool Exists => File.Exists(ZipPath);

        public void BeginUpdate()
        {
            if (m_nUpdates++ == 0)
                m_Open = Open();
        }

        public void EndUpdate()
        {
            if (m_nUpdates == 0 || --m_nUpdates > 0)
                return;
            try { Save(m_Open); }
            finally { m_Open.Dispose(); m_Open = null; }
        }

        internal ZippedFolder FolderOf(string sEntry)
        {
            int nSlash = sEntry.LastIndexOf('/');
            return nSlash < 0 ? this : new ZippedFolder(this, sEntry.Substring(0, nSlash + 1));
        }

        internal T Read<T>(Func<ZipFile, T> read, T whenMissing)
        {
            if (m_Open != null)
                return read(m_Open);
            if (!File.Exists(ZipPath))
                return whenMissing;
            using (ZipFile z = ZipFile.Read(ZipPath))
                return read(z);
        }

        internal void Change(Action<ZipFile> change)
        {
            if (m_Open != null)
            {
                change(m_Open);
                return;
            }
            using (ZipFile z = Open())
            {
                change(z);
                Save(z);
            }
        }

        private ZipFile Open()
        {
            ZipFile z = File.Exists(ZipPath) ? ZipFile.Read(ZipPath) : new ZipFile();
            if (TempFolder != null && Directory.Exists(TempFolder.FullName))
                z.TempFileFolder = TempFolder.FullName;
            return z;
        }

        private void Save(ZipFile z)
        {
            string sFolder = Path.GetDirectoryName(ZipPath);
            if (!string.IsNullOrEmpty(sFolder))
                Directory.CreateDirectory(sFolder);
            z.Save(ZipPath);
        }
    }
}
