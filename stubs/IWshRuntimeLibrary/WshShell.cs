// Stands in for the WScript.Shell COM library (IWshRuntimeLibrary), which does not exist here: only
// the shortcut members that the program calls. A shortcut is kept in a small text file of its own
// (no .lnk writer exists here): a "[Shortcut]" line, then TargetPath=, Description= and
// IconLocation= lines.
using System;
using System.IO;
using System.Linq;

namespace IWshRuntimeLibrary
{
    public interface IWshShortcut
    {
        string FullName { get; }
        string TargetPath { get; set; }
        string Description { get; set; }
        string IconLocation { get; set; }
        void Save();
    }

    public class WshShell
    {
        /// <summary>Opens the shortcut file (loading it when it exists) for reading or writing.</summary>
        public object CreateShortcut(string PathLink)
        {
            return new WshShortcut(PathLink);
        }
    }

    public class WshShellClass : WshShell
    {
    }

    internal class WshShortcut : IWshShortcut
    {
        private const string HEADER = "[Shortcut]";

        public WshShortcut(string sPath)
        {
            FullName = sPath;
            TargetPath = Description = IconLocation = string.Empty;
            if (!File.Exists(sPath))
                return;
            string[] lines = File.ReadAllLines(sPath);
            if (lines.Length == 0 || lines[0].Trim() != HEADER)
                throw new InvalidDataException("Not a shortcut file: " + sPath);
            foreach (string sLine in lines.Skip(1))
            {
                int nEq = sLine.IndexOf('=');
                if (nEq < 0)
                    continue;
                string sValue = sLine.Substring(nEq + 1);
                switch (sLine.Substring(0, nEq))
                {
                    case "TargetPath": TargetPath = sValue; break;
                    case "Description": Description = sValue; break;
                    case "IconLocation": IconLocation = sValue; break;
                }
            }
        }

        public string FullName { get; }
        public string TargetPath { get; set; }
        public string Description { get; set; }
        public string IconLocation { get; set; }

        public void Save()
        {
            File.WriteAllLines(FullName, new[] { HEADER, "TargetPath=" + TargetPath, "Description=" + Description, "IconLocation=" + IconLocation });
        }
    }
}
