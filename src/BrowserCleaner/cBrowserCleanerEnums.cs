using System.ComponentModel;

namespace BrowserCleaner
{
    /// <summary>
    /// Kind of add-on. The numbers are kept in the database, in the XML report and as tree node
    /// names, and the descriptions are the resource keys of the type names shown.
    /// </summary>
    public enum enumAddonType
    {
        [Description("None")]
        AddonTypeNone = 0,
        [Description("ActiveX")]
        AddonTypeActiveX = 1,
        [Description("BHO")]
        AddonTypeBho = 2,
        [Description("Extension")]
        AddonTypeExtension = 3,
        [Description("Toolbar")]
        AddonTypeToolbar = 4,
        [Description("Plugin")]
        AddonTypePlugin = 5,
        [Description("Widget")]
        AddonTypeWidget = 6,
        [Description("Apps")]
        AddonTypeApps = 7
    }

    /// <summary>
    /// Browser number: the tree's root node names and the white-list's BrowserName column.
    /// </summary>
    public enum enumBrowser
    {
        [Description("None")]
        None = 0,
        [Description("Internet Explorer")]
        InternetExplorer = 1,
        [Description("Mozilla Firefox")]
        Firefox = 2,
        [Description("Google Chrome")]
        GoogleChrome = 3,
        [Description("Opera")]
        Opera = 4,
        [Description("Safari")]
        Safari = 5
    }

    /// <summary>
    /// Scan result of an add-on's file.
    /// </summary>
    public enum eScanStatus
    {
        NotScanned = 0,
        Infected = 1,
        Clean = 2
    }

    /// <summary>
    /// Which safe list matched an add-on (cBrowserCleanerGlobal.CanAddItemToList).
    /// </summary>
    public enum enumSafeListType
    {
        None = 0,
        WhiteList = 1,
        Top50List = 2,
        Top50ListLike = 3
    }
}
