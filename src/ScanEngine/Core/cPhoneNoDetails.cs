using System;
using System.Collections.Generic;

namespace ScanEngine.Core
{
    /// <summary>The support phone numbers of the [phno] section of Update.ini.</summary>
    public class cPhoneNoDetails
    {
        public string DefaultPhoneNo { get; set; }
        public Dictionary<string, string> PhoneListForUpdate { get; set; }
    }
}
