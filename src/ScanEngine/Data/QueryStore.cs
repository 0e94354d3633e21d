namespace ScanEngine.Data
{
    /// <summary>
    /// SQL statements kept apart from the code that runs them.
    /// </summary>
    public static class QueryStore
    {
        // Stores a YARA rule blob with its version in the signature database's YARARules table.
        public const string SP_YARARULESINSERT = "INSERT INTO YARARules (Version, BinaryContent) VALUES (@V_VERSION, @V_DATA)";
    }
}
