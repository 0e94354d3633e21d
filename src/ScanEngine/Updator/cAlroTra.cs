namespace ScanEngine.Updator
{
    /// <summary>
    /// Names used by the alternative updater cXUpdator: its reply file, the two sections of that
    /// reply, the setup program's switches, the verb that runs it elevated, and the password of
    /// its update archives.
    /// </summary>
    public static class cAlroTra
    {
        /// <summary>The server's reply, saved in the application-data folder.</summary>
        public const string AlroTra_INI_FILE_UPDATE = "XUpdate.ini";
        /// <summary>Section of a single download: UpdateUrl, TotalSize, Sha128Key.</summary>
        public const string CACHE_INI_FILE_COMPLETE_DB_DETAILS = "CompleteUpdate";
        /// <summary>Section of several downloads: "0" the count, "n" the URL, TotalSize/UpdateType/Sha128Key + n.</summary>
        public const string CACHE_INI_FILE_MULTIPLEUPDATE = "MultipleUpdate";
        /// <summary>Arguments of a downloaded setup program (as cUpdator passes them).</summary>
        public const string PRODUCT_SWITCH_NAME = " /verysilent /suppressmsgboxes";
        public const string APP_UPDATE_RUN_AS_ADMINISTRATOR = "runas";
        /// <summary>The password of cXUpdator's update archives.</summary>
        public const string ADMIN_EMAIL = "admin@localhost";
    }
}
