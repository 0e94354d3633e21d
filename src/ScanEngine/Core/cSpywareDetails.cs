using System;

namespace ScanEngine.Core
{
    /// <summary>One row of the Spyware table: id, threat level, category and (encoded) name.</summary>
    public class cSpywareDetails
    {
        public uint SpywareId { get; set; }
        public short ThreatLevel { get; set; }
        public short Category { get; set; }
        public string SpywareName { get; set; }

        /// <summary>The same id as SpywareId, under the name the ignore-list code uses.</summary>
        public uint Id { get { return SpywareId; } set { SpywareId = value; } }
    }
}
