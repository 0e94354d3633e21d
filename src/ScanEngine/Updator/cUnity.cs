namespace ScanEngine.Updator
{
    /// <summary>
    /// Names shared by the updater and the serializer.
    /// </summary>
    public static class cUnity
    {
        /// <summary>
        /// The extension of the encrypted signature caches (&lt;eDbType&gt; + extension in the
        /// database folder), the one cSerializer.DeserializeData reads them under.
        /// </summary>
        public static string EncryptedDbExtension
        {
            get { return Utilities.GetXORString("AXA|CTX~R"); }
        }
    }
}
