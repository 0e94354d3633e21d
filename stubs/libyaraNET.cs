// Plain stand-in for libyara.NET, the YARA bindings (not served). No YARA engine is rebuilt here:
// the Compiler compiles rules to nothing and the Scanner matches nothing, so YARA scans find no
// file. Only the members the scan engine calls.
using System;
using System.Collections.Generic;

namespace libyaraNET
{
    public enum ScanFlags
    {
        None = 0,
        Fast = 1
    }

    public sealed class YaraContext : IDisposable
    {
        public void Dispose() { }
    }

    public sealed class Rules : IDisposable
    {
        public void Dispose() { }
    }

    public sealed class Rule
    {
        public string Identifier { get; set; }
        public List<string> Tags { get; set; } = new List<string>();
    }

    public sealed class ScanResult
    {
        public Rule MatchingRule { get; set; }
    }

    public sealed class Compiler : IDisposable
    {
        public void AddRuleFile(string sPath) { }
        public void AddRuleString(string sRules) { }
        public Rules GetRules() { return new Rules(); }
        public void Dispose() { }
    }

    public sealed class Scanner
    {
        /// <summary>
        /// Matches nothing: the list of matching rules is always empty.
        /// </summary>
        public List<ScanResult> ScanFile(string sPath, Rules oRules, ScanFlags eFlags)
        {
            if (oRules == null)
                throw new ArgumentNullException(nameof(oRules));
            return new List<ScanResult>();
        }
    }
}
