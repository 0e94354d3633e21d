using System;

namespace ScanEngine.Core
{
    /// <summary>State of a licence key as the licence server reports it (compared by name).</summary>
    public enum LICENSE_STATUS
    {
        ACTIVE,
        DISABLED,
        EXPIRED,
        FRAUD,
        TRIAL
    }
}
