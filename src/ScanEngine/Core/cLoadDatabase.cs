using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using ScanEngine.Data;
using ScanEngine.Utils;

namespace ScanEngine.Core
{
    /// <summary>
    /// Loads the signature tables of the Spyware database into the engine's collections, and
    /// merges the scan's result sets into the final list. Each signature table has one row per
    /// spyware id: key (the id) and value (the signatures: 8-byte values for hash tables, a comma
    /// list of CUtils.EncryptString texts for text tables), as cUpdateInstall writes them.
    /// </summary>
    public class cLoadDatabase
    {
        public delegate void delLoadResultProgress(cProgressArgs oProgress);

        public event delLoadResultProgress oShowResultProgress;

        private CUtils m_Utils = new CUtils();

        public cLoadDatabase()
        {
            DatabasePath = cGlobal.DATABASE_PATH;
        }

        /// <summary>
        /// Folder of the Spyware database and of the serialized signature caches.
        /// </summary>
        public string DatabasePath { get; set; }

        /// <summary>
        /// When set, every result item is also written to CustomLogFilePath while the results load.
        /// </summary>
        public bool AllowStoreLogInFile { get; set; }

        public string CustomLogFilePath { get; set; }

        public bool LoadData<T>(ref ICollection<cMalwareInfo<T>> oCollection, cEnums.eDbType oDbType)
        {
            Dictionary<int, List<T>> oById = null;
            return LoadData(ref oCollection, oDbType, ref oById);
        }

        /// <summary>
        /// Adds one cMalwareInfo per row (NId = key, NSpyware = the row's signatures, hash values
        /// sorted for BinarySearch). A null collection is created as a HashSet or a List by
        /// cGlobal.LOAD_CONFIGURATION. Returns false when the table cannot be read.
        /// </summary>
        public bool LoadData<T>(ref ICollection<cMalwareInfo<T>> oCollection, cEnums.eDbType oDbType, ref Dictionary<int, List<T>> oById)
        {
            try
            {
                cSQliteFunction oSql = new cSQliteFunction();
                oSql.CreateConnection(DatabasePath, EnumUtils.DBFileNameValueOf(cEnums.eDbType.Spyware), false, false);
                // SelectData gives a DataSet without tables when the database or table is missing.
                DataSet dsRows = oSql.SelectData("SELECT key, value FROM " + oDbType);
                if (dsRows.Tables.Count == 0)
                    return false;

                if (oCollection == null)
                {
                    if (cGlobal.LOAD_CONFIGURATION == cEnums.eLoadConfiguration.BEST_APPLICATION_PERFORMANCE)
                        oCollection = new HashSet<cMalwareInfo<T>>();
                    else
                        oCollection = new List<cMalwareInfo<T>>();
                }
                if (oById == null)
                    oById = new Dictionary<int, List<T>>();

                foreach (DataRow oRow in dsRows.Tables[0].Rows)
                {
                    List<T> lstSignatures;
                    if (typeof(T) == typeof(string))
                    {
                        string sValue = oRow["value"] is byte[] ? Encoding.UTF8.GetString((byte[])oRow["value"]) : Convert.ToString(oRow["value"]);
                        lstSignatures = sValue.Split(',').Select(s => (T)(object)m_Utils.EncryptString(s)).ToList();
                    }
                    else
                    {
                        byte[] arrValue = (byte[])oRow["value"];
                        List<ulong> lstHashes = new List<ulong>(arrValue.Length / sizeof(ulong));
                        for (int i = 0; i + sizeof(ulong) <= arrValue.Length; i += sizeof(ulong))
                            lstHashes.Add((ulong)BitConverter.ToInt64(arrValue, i));
                        lstHashes.Sort();
                        lstSignatures = lstHashes.Cast<T>().ToList();
                    }

                    int nId = Convert.ToInt32(oRow["key"]);
                    oCollection.Add(new cMalwareInfo<T> { NId = nId, NSpyware = lstSignatures });
                    oById[nId] = lstSignatures;
                }
                dsRows.Dispose();
                return true;
            }
            catch (Exception ex)
            {
                m_Utils.WriteToFile(string.Format("cLoadDatabase.LoadData {0} : {1}", oDbType, ex.Message));
                return false;
            }
        }

        /// <summary>
        /// Walks one result set before it is merged: drops keys left without items, reports each
        /// item through oShowResultProgress and, when AllowStoreLogInFile is set, appends it to
        /// CustomLogFilePath.
        /// </summary>
        public bool LoadResultSetArray<TKey>(ref Dictionary<TKey, List<cFoundItems>> oResultSet, cEnums.eDbType oDbType)
        {
            try
            {
                if (oResultSet == null)
                    return false;

                foreach (TKey oKey in oResultSet.Where(x => x.Value == null || x.Value.Count == 0).Select(x => x.Key).ToList())
                    oResultSet.Remove(oKey);

                cProgressArgs oProgress = new cProgressArgs { MaxCount = oResultSet.Sum(x => x.Value.Count) };
                foreach (cFoundItems oItem in oResultSet.Values.SelectMany(x => x))
                {
                    oProgress.Progress++;
                    oProgress.ScanItem = oProgress.CustomMessage = string.IsNullOrEmpty(oItem.DisplayValue) ? oItem.Value_1 : oItem.DisplayValue;
                    oShowResultProgress?.Invoke(oProgress);

                    if (AllowStoreLogInFile && !string.IsNullOrEmpty(CustomLogFilePath))
                        File.AppendAllText(CustomLogFilePath, string.Format("{0}\t{1}\t{2}{3}", oDbType, oItem.SpywareName, oProgress.ScanItem, Environment.NewLine));
                }
                return true;
            }
            catch (Exception ex)
            {
                m_Utils.WriteToFile(string.Format("cLoadDatabase.LoadResultSetArray {0} : {1}", oDbType, ex.Message));
                return false;
            }
        }

        /// <summary>
        /// Merges a result set into the final list, grouped by spyware name. An item already listed
        /// under its name is not added twice.
        /// </summary>
        public bool CreateFinalList<TKey>(Dictionary<TKey, List<cFoundItems>> oResultSet, ref Dictionary<string, List<cFoundItems>> oFinalList)
        {
            if (oResultSet == null)
                return false;
            if (oFinalList == null)
                oFinalList = new Dictionary<string, List<cFoundItems>>();

            foreach (cFoundItems oItem in oResultSet.Values.SelectMany(x => x))
            {
                string sName = oItem.SpywareName ?? string.Empty;
                if (!oFinalList.ContainsKey(sName))
                    oFinalList.Add(sName, new List<cFoundItems>());
                if (!oFinalList[sName].Contains(oItem))
                    oFinalList[sName].Add(oItem);
            }
            return true;
        }
    }
}
