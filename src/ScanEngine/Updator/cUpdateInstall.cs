/*
 * Moves detection data from a daily update SQLite database into the complete database, and loads
 * tables from the complete database into memory. InitialzeConnection opens one handle on each
 * database. The Insert...IncUpdate methods read a daily table into dictionaries keyed by an
 * integer, whose values are lists of 64-bit numbers read from 8-byte blobs or strings read from
 * comma-separated text. Each new entry is merged into its key's list, and matching entries are
 * removed from a safe-list dictionary. The CommitDataInMainDb methods then merge those
 * dictionaries with the complete database's rows and write them back through a dataset. Other
 * methods copy spyware-master rows, database properties, add-on safe-list rows and YARA rule
 * blobs, create or drop tables, and load safe tables into dictionaries. Each handle keeps its rows
 * in its own ds field, which every select replaces, and failures are logged through WriteToFile
 * and reported as a false return or sFail text.
 */
#define ENABLE_LOGS
using System;
using ScanEngine.Data;
using ScanEngine.Utils;
using ScanEngine.Core;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Text.RegularExpressions;
using System.Linq;
using System.ServiceProcess;
using System.Management;
namespace ScanEngine.Updator
{
    public class cUpdateInstall
    {
        #region Members..
        /// <summary>
        /// Handle on the complete database. The Commit, Load, spyware, properties, table and YARA
        /// methods work through it, and its ds and oDsUpdate datasets hold rows between its select
        /// calls and UpdateViaDataSet.
        /// </summary>
        cSQliteFunction oSQLiteDatabaseComp;
        /// <summary>
        /// Handle on the daily update database. Every Insert method reads its table through this
        /// handle and replaces the handle's ds with the result.
        /// </summary>
        cSQliteFunction oSQLiteDailyUpdate;
        CUtils oUtilities;
        Dictionary<int, List<String>> oStringCollection;
        Dictionary<int, List<String>> oSafeStringCollection;
        #endregion

        public cUpdateInstall()
        {
            // Parameterless handles are created here so the fields are never null;
            // InitialzeConnection replaces both with handles bound to real database paths.
            oSQLiteDatabaseComp = new cSQliteFunction();
            oSQLiteDailyUpdate = new cSQliteFunction();
            oUtilities = new CUtils();
        }

        #region Initialize database operation Connection
        /// <summary>
        /// Installing database to provided path.
        /// </summary>
        /// <param name="sDatabasePath">Database path.</param>
        /// <param name="sFail">Error report if any error is rised while installing.</param>
        /// <returns>returns bool defining installation is complete.</returns>
        public bool InstallCompleteDataBase(String sDatabasePath, out String sFail)
        {
            bool bReturn = true;
            try
            {
                sFail = "";
            }
            catch (Exception ex)
            {
                oUtilities.WriteToFile(string.Format("Exception occured while InstallCompleteDataBase, Error : {0}", ex.Message));
                bReturn = false;
                sFail = ex.ToString();
            }
            return bReturn;
        }
        /// <summary>
        /// Initialzes database connection for daily and complete database.
        /// </summary>
        /// <param name="sDailyUpdate"></param>
        /// <param name="sCompleteDatabase"></param>
        public void InitialzeConnection(String sDailyUpdate, String sCompleteDatabase)
        {
            try
            {
                // The path is wrapped as "Data Source = <path>", the connection string form that
                // cSQliteFunction receives here and elsewhere in this class. If either
                // construction throws, the error is only logged and earlier handles stay in place.
                string sConnection = string.Format("Data Source = {0}", sDailyUpdate);
                oSQLiteDailyUpdate = new cSQliteFunction(sConnection);
                sConnection = string.Format("Data Source = {0}", sCompleteDatabase);
                oSQLiteDatabaseComp = new cSQliteFunction(sConnection);
            }
            catch (Exception ex)
            {
                oUtilities.WriteToFile(string.Format("Exeption Occured in function InitialzeConnection, error : {0}", ex.Message));
            }
        }
        #endregion

        #region CRC Detection update detection

        /// <summary>
        /// Merges every row of the daily table into oCollection without touching any safe list. A
        /// null collection is created first, so the caller always gets a dictionary back through
        /// the ref. A row that fails to parse is logged and skipped, and it leaves the return value
        /// true.
        /// </summary>
        public bool InsertCRCIncUpdateSafe(cEnums.eDbType sTableName, out String sFail, ref Dictionary<int, List<UInt64>> oCollection)
        {
            bool bReturn = true;
            sFail = String.Empty;
            try
            {
                if (oCollection == null)
                {
                    oCollection = new Dictionary<int, List<UInt64>>();
                }
                int nRowCount = 0;
                // The enum value is concatenated straight into the SQL, so its ToString name must
                // match the table name in the daily database.
                oSQLiteDailyUpdate.ds = oSQLiteDailyUpdate.SelectData("select * from " + sTableName + ";");
                nRowCount = oSQLiteDailyUpdate.ds.Tables[0].Rows.Count;

                if (nRowCount > 0)
                {
                    for (int nRow = 0; nRow < nRowCount; nRow++)
                    {
                        try
                        {
                            int nKey = Convert.ToInt32(oSQLiteDailyUpdate.ds.Tables[0].Rows[nRow]["key"]);
                            if (!oCollection.ContainsKey(nKey))
                            {
                                // The value column is a blob of packed 8-byte numbers;
                                // ByteArrayToList turns it into a list.
                                oCollection.Add(nKey, cUpdateInstall.ByteArrayToList((byte[])oSQLiteDailyUpdate.ds.Tables[0].Rows[nRow]["value"]));
                            }
                            else
                            {
                                // An existing key takes the union of its old and new values with
                                // duplicates dropped. For example, {1, 2} merged with a row
                                // holding {2, 5} becomes {1, 2, 5}.
                                oCollection[nKey] = ((List<ulong>)oCollection[nKey]).Concat(cUpdateInstall.ByteArrayToList((byte[])oSQLiteDailyUpdate.ds.Tables[0].Rows[nRow]["value"])).Distinct().ToList();
                            }
                        }
                        catch (Exception ex)
                        {
                            oUtilities.WriteToFile(string.Format("Exception occured while Decompiling Safe CRC virus Database, error : {0}", ex.Message));
                        }
                    }
                }
                // Clearing the dataset releases the loaded rows before the next table is read into
                // the same handle.
                this.oSQLiteDailyUpdate.ds.Clear();
            }
            catch (Exception ex)
            {
                oUtilities.WriteToFile(string.Format("Exception occured while CRC Update Safe Mode installation, Error : {0}", ex.Message));
                bReturn = false;
                sFail = ex.ToString();
            }
            return bReturn;
        }
        /// <summary>
        /// Insert CRC collection from database. Returns success or fail. Put error report to sFail variable.
        /// </summary>
        /// <param name="sTableName">Table Name of Database.</param>
        public bool InsertCRCIncUpdate(cEnums.eDbType sTableName, out String sFail, ref Dictionary<int, List<UInt64>> oCollection, ref Dictionary<int, List<UInt64>> oSafeCollection)
        {
            // Unlike the Safe variant, a row that fails here sets the return value to false, and
            // sFail keeps the text of the last such failure.
            bool bReturn = true;
            sFail = string.Empty;
            try
            {
                if (oCollection == null)
                {
                    oCollection = new Dictionary<int, List<UInt64>>();
                }
                if (oSafeCollection == null)
                {
                    oSafeCollection = new Dictionary<int, List<UInt64>>();
                }

                int nRowCount = 0;
                oSQLiteDailyUpdate.ds = oSQLiteDailyUpdate.SelectData("select * from " + sTableName + ";");
                nRowCount = oSQLiteDailyUpdate.ds.Tables[0].Rows.Count;

                if (nRowCount > 0)
                {
                    for (int nRow = 0; nRow < nRowCount; nRow++)
                    {
                        try
                        {
                            int nKey = Convert.ToInt32(oSQLiteDailyUpdate.ds.Tables[0].Rows[nRow]["key"]);

                            //  For Safe list.
                            if (oSafeCollection.ContainsKey(nKey))
                            {
                                // Values now arriving as detections are taken out of the safe list
                                // for the same key. Except also drops duplicates, so a safe list
                                // {1, 3, 3, 4} with a daily row {3, 9} becomes {1, 4}. Keys that
                                // are absent from the safe list are left alone.
                                oSafeCollection[nKey] = ((List<ulong>)oSafeCollection[nKey]).Except(cUpdateInstall.ByteArrayToList((byte[])oSQLiteDailyUpdate.ds.Tables[0].Rows[nRow]["value"])).ToList();
                            }

                            // For normal List.
                            if (!oCollection.ContainsKey(nKey))
                            {
                                // A new key takes the row's values as they are. Repeats inside a
                                // single blob are not removed until a later merge for the same
                                // key.
                                oCollection.Add(nKey, cUpdateInstall.ByteArrayToList((byte[])oSQLiteDailyUpdate.ds.Tables[0].Rows[nRow]["value"]));
                            }
                            else
                            {
                                oCollection[nKey] = ((List<ulong>)oCollection[nKey]).Concat(cUpdateInstall.ByteArrayToList((byte[])oSQLiteDailyUpdate.ds.Tables[0].Rows[nRow]["value"])).Distinct().ToList();
                            }
                        }
                        catch (Exception ex)
                        {
                            oUtilities.WriteToFile(string.Format("Exception occured while Decompiling CRC virus Database, error : {0}", ex.Message));
                            bReturn = false;
                            sFail = ex.ToString();
                        }
                    }
                }
                this.oSQLiteDailyUpdate.ds.Clear();
            }
            catch (Exception ex)
            {
                oUtilities.WriteToFile(string.Format("Exception occured while Installing update to complete database, Error : {0}", ex.Message));

                bReturn = false;
                sFail = ex.ToString();
            }
            return bReturn;
        }

        /// <summary>
        /// This function commits result into database.
        /// </summary>
        /// <param name="oDbType"></param>
        /// <param name="oCollection"></param>
        public void CommitDataInMainDbCrc(cEnums.eDbType oDbType, ref Dictionary<int, List<UInt64>> oCollection)
        {
            try
            {
                // Returning early on an empty dictionary keeps the IN clause below from being
                // built with an empty key list.
                if (oCollection.Count == 0)
                {
                    return;
                }
                //Connect to the database.
                #region Database Connection
                oSQLiteDatabaseComp.oConnection = new System.Data.SQLite.SQLiteConnection(oSQLiteDatabaseComp.DatabaseConnection);
                #endregion

                // Fill dataset.
                #region Dataset Fill
                string infectionID = String.Join(",", oCollection.Keys.Select(x => x.ToString()).ToArray());
                // The incoming keys are joined into a comma list. For keys 4, 7 and 9 the query
                // ends with "Where key IN (4,7,9);", so only rows that will be merged are loaded
                // into oDsUpdate.
                this.oSQLiteDatabaseComp.FillBlankDataSet("select * from " + oDbType + " Where key IN (" + infectionID + ");");
                #endregion
                // j is the row index used in the rewrite loop below, which walks oDsUpdate's rows
                // in order.
                int j = 0;
                // Modify records
                Dictionary<Int32, List<UInt64>> oExCollection = new Dictionary<int, List<UInt64>>(this.oSQLiteDatabaseComp.oDsUpdate.Tables[0].Rows.Count);
                // Copies each loaded row into oExCollection. A row that fails to convert, or whose
                // key is already present, is logged and left out of the dictionary.
                for (int i = 0; i < this.oSQLiteDatabaseComp.oDsUpdate.Tables[0].Rows.Count; i++)
                {
                    try
                    {
                        oExCollection.Add(Convert.ToInt32(this.oSQLiteDatabaseComp.oDsUpdate.Tables[0].Rows[i]["key"]), cUpdateInstall.ByteArrayToList((byte[])this.oSQLiteDatabaseComp.oDsUpdate.Tables[0].Rows[i]["value"]));
                    }
                    catch (Exception ex)
                    {
                        oUtilities.WriteToFile(string.Format("Exception occured in CommitDataInMainDbCrc while adding row, Exception {0}", this, ex.Message));
                    }
                }
                byte[] sValue = null;
                foreach (var item in oCollection)
                {
                    try
                    {
                        if (oExCollection.ContainsKey(item.Key))
                        {
                            // For a key that already exists, the stored values and incoming values
                            // are unioned without duplicates. The matching row is rewritten in the
                            // loop below.
                            oExCollection[item.Key] = (oExCollection[item.Key]).Concat(item.Value).Distinct().ToList();
                        }
                        else
                        {
                            // A new key gets a dictionary entry and a new DataRow at the end of
                            // the table, holding the key in column 0 and the packed blob in column
                            // 1.
                            oExCollection.Add(item.Key, item.Value);
                            int nOffset = 0;
                            sValue = new byte[item.Value.Count * sizeof(ulong)];
                            item.Value.ForEach(x =>
                            {
                                // Each value becomes 8 bytes in the machine's byte order, placed
                                // at nOffset. Three values fill a 24-byte blob, written at offsets
                                // 0, 8 and 16.
                                Buffer.BlockCopy(BitConverter.GetBytes(Convert.ToUInt64(x)), 0, sValue, nOffset, sizeof(ulong));
                                nOffset += sizeof(ulong);
                            });
                            DataRow row = this.oSQLiteDatabaseComp.oDsUpdate.Tables[0].NewRow();
                            row[0] = item.Key;
                            row[1] = sValue;
                            this.oSQLiteDatabaseComp.oDsUpdate.Tables[0].Rows.Add(row);
                            sValue = null;
                        }
                    }
                    catch (Exception ex)
                    {
                        oUtilities.WriteToFile(string.Format("Exception occured in CommitDataInMainDbCrc while adding to Oldata set, Exception {0}", this, ex.Message));
                    }
                }
                //Update Existing rows.
                foreach (var item in oExCollection)
                {
                    try
                    {
                        int nOffset = 0;
                        sValue = new byte[item.Value.Count * sizeof(ulong)];
                        item.Value.ForEach(x =>
                        {
                            Buffer.BlockCopy(BitConverter.GetBytes(Convert.ToUInt64(x)), 0, sValue, nOffset, sizeof(ulong));
                            nOffset += sizeof(ulong);
                        });
                        // Row j receives the j-th entry in the order oExCollection enumerates.
                        // Each row's key and value are overwritten together, so the stored row and
                        // its key always stay paired, whatever order the loaded rows were in.
                        this.oSQLiteDatabaseComp.oDsUpdate.Tables[0].Rows[j]["key"] = item.Key;
                        this.oSQLiteDatabaseComp.oDsUpdate.Tables[0].Rows[j]["value"] = sValue;
                        j++;
                        sValue = null;
                    }
                    catch (Exception ex)
                    {
                        oUtilities.WriteToFile(string.Format("Exception occured in CommitDataInMainDbCrc while modifying rows, Exception {0}", this, ex.Message));
                    }
                }
                // The modified and added rows in oDsUpdate are written back to the complete
                // database in one pass.
                this.oSQLiteDatabaseComp.UpdateViaDataSet();
            }
            catch (Exception ex)
            {
                oUtilities.WriteToFile(string.Format("Exception occured in CommitDataInMainDbCrc, Exception {0}", this, ex.Message));
            }
        }

        /// <summary>
        /// This Function commits String Database to the DBs.
        /// </summary>
        /// <param name="oDbType"></param>
        /// <param name="oCollection"></param>
        public void CommitDataInMainDbString(cEnums.eDbType oDbType, ref Dictionary<int, List<string>> oCollection)
        {
            try
            {
                // Returning early on an empty dictionary keeps the IN clause below from being
                // built with no keys.
                if (oCollection.Count == 0)
                {
                    return;
                }
                //Connect to the database.
                #region Database Connection
                this.oSQLiteDatabaseComp.oConnection = new System.Data.SQLite.SQLiteConnection(this.oSQLiteDatabaseComp.DatabaseConnection);
                #endregion

                // Fill dataset.
                #region Dataset Fill
                string infectionID = String.Join(",", oCollection.Keys.Select(x => x.ToString()).ToArray());
                this.oSQLiteDatabaseComp.FillBlankDataSet("select * from " + oDbType + " Where key IN (" + infectionID + ");");
                #endregion
                int j = 0;
                // Modify records
                Dictionary<Int32, List<String>> oStrData = new Dictionary<int, List<string>>(this.oSQLiteDatabaseComp.oDsUpdate.Tables[0].Rows.Count);

                #region Database to local dictionary
                for (int i = 0; i < this.oSQLiteDatabaseComp.oDsUpdate.Tables[0].Rows.Count; i++)
                {
                    try
                    {
                        // Stored text is split at commas, and each piece is passed through
                        // EncryptString by StringToListValue before it joins the dictionary.
                        oStrData.Add(Convert.ToInt32(this.oSQLiteDatabaseComp.oDsUpdate.Tables[0].Rows[i]["key"]), StringToListValue(this.oSQLiteDatabaseComp.oDsUpdate.Tables[0].Rows[i]["value"].ToString()));
                    }
                    catch (Exception ex)
                    {
                        oUtilities.WriteToFile(string.Format("Exception occured in CommitDataInMainDbString while adding row, Exception {0}", ex.Message));
                    }
                }
                #endregion

                // Update list to dictionary.
                string sValue = string.Empty;
                foreach (var item in oCollection)
                {
                    try
                    {
                        if (oStrData.ContainsKey(item.Key))
                        {
                            // An existing key takes the union without duplicates. Because it is a
                            // string comparison, equal text counts as equal.
                            oStrData[item.Key] = (oStrData[item.Key]).Concat(item.Value).Distinct().ToList();
                        }
                        else
                        {
                            DataRow row = this.oSQLiteDatabaseComp.oDsUpdate.Tables[0].NewRow();
                            oStrData.Add(item.Key, item.Value);
                            // Every entry passes through EncryptString and the results are joined
                            // with commas. An entry that contains a comma therefore splits into
                            // several entries when the row is read back.
                            sValue = string.Join(",", item.Value.Select(x => oUtilities.EncryptString(x)).ToArray());
                            row[0] = item.Key;
                            row[1] = sValue;
                            this.oSQLiteDatabaseComp.oDsUpdate.Tables[0].Rows.Add(row);
                            sValue = null;
                        }
                    }
                    catch (Exception ex)
                    {
                        oUtilities.WriteToFile(string.Format("Exception occured in CommitDataInMainDbString while adding to oLdata set, Exception {0}", ex.Message));
                    }
                }

                //Update Existing rows.
                foreach (var item in oStrData)
                {
                    try
                    {
                        // All keys are written back by position j, in the order oStrData
                        // enumerates, and EncryptString is applied to every entry once more before
                        // joining.
                        sValue = string.Join(",", item.Value.Select(x => oUtilities.EncryptString(x)).ToArray());
                        this.oSQLiteDatabaseComp.oDsUpdate.Tables[0].Rows[j]["key"] = item.Key;
                        this.oSQLiteDatabaseComp.oDsUpdate.Tables[0].Rows[j]["value"] = sValue;
                        j++;
                        sValue = string.Empty;
                    }
                    catch (Exception ex)
                    {
                        oUtilities.WriteToFile(string.Format("Exception occured in CommitDataInMainDbString while modifying rows, Exception {0}", ex.Message));
                    }
                }

                // The changes collected in oDsUpdate are written back to the complete database.
                this.oSQLiteDatabaseComp.UpdateViaDataSet();
            }
            catch (Exception ex)
            {
                oUtilities.WriteToFile(string.Format("Exception occured in CommitDataInMainDbString, Exception {0}", this, ex.Message));
            }
        }

        #endregion

        #region Alert and Detection Update

        /// <summary>
        /// Merges the daily string table into oCollection as comma-split lists, with a union
        /// without duplicates per key. A row failure makes the return false, but sFail stays empty
        /// in every case. The handle's ds is not cleared afterwards.
        /// </summary>
        public bool InsertStringIncUpdateSafe(cEnums.eDbType sTableName, out String sFail, ref Dictionary<int, List<String>> oCollection)
        {
            bool bReturn = true;
            sFail = string.Empty;
            try
            {
                if (oCollection == null)
                {
                    oCollection = new Dictionary<int, List<String>>();
                }
                int nRowCount = 0;
                oSQLiteDailyUpdate.ds = oSQLiteDailyUpdate.SelectData("select * from " + sTableName + ";");
                nRowCount = oSQLiteDailyUpdate.ds.Tables[0].Rows.Count;

                if (nRowCount > 0)
                {
                    for (int nRow = 0; nRow < nRowCount; nRow++)
                    {
                        try
                        {
                            // Convert.ToInt32 throws on a key that is not numeric. The catch below
                            // then skips only that row.
                            int nKey = Convert.ToInt32(oSQLiteDailyUpdate.ds.Tables[0].Rows[nRow]["key"]);
                            if (!oCollection.ContainsKey(nKey))
                            {
                                oCollection.Add(nKey, this.StringToListValue(oSQLiteDailyUpdate.ds.Tables[0].Rows[nRow]["value"].ToString()));
                            }
                            else
                            {
                                oCollection[nKey] = ((List<string>)oCollection[nKey]).Concat(this.StringToListValue(oSQLiteDailyUpdate.ds.Tables[0].Rows[nRow]["value"].ToString())).Distinct().ToList();
                            }
                        }
                        catch (Exception ex)
                        {
                            oUtilities.WriteToFile(string.Format("Exception occured while Decompiling Safe list, error : {0}", ex.Message));
                            bReturn = false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                oUtilities.WriteToFile(string.Format("Exception occured while Safe list install, error : {0}", ex.Message));
                bReturn = false;
            }
            return bReturn;
        }
        /// <summary>
        /// Insert String collection from database. Returns success or fail. Put error report to sFail variable.
        /// </summary>
        /// <param name="sTableName">Table Name of Database.</param>
        public bool InsertStringIncUpdate(cEnums.eDbType sTableName, out String sFail, ref Dictionary<int, List<string>> oCollection, ref Dictionary<int, List<string>> oSafeCollection)
        {
            bool bReturn = true;
            sFail = string.Empty;
            try
            {
                if (oCollection == null)
                {
                    oCollection = new Dictionary<int, List<String>>();
                }

                if (oSafeCollection == null)
                {
                    oSafeCollection = new Dictionary<int, List<String>>();
                }

                int nRowCount = 0;
                oSQLiteDailyUpdate.ds = oSQLiteDailyUpdate.SelectData("select * from " + sTableName + ";");
                nRowCount = oSQLiteDailyUpdate.ds.Tables[0].Rows.Count;

                if (nRowCount > 0)
                {
                    for (int nRow = 0; nRow < nRowCount; nRow++)
                    {
                        try
                        {
                            int nKey = Convert.ToInt32(oSQLiteDailyUpdate.ds.Tables[0].Rows[nRow]["key"]);

                            // For safe list.
                            #region For safe list
                            if (oSafeCollection.ContainsKey(nKey))
                            {
                                // Strings now arriving as detections are removed from that key's
                                // safe list. Except also collapses repeats inside the safe list.
                                oSafeCollection[nKey] = ((List<string>)oSafeCollection[nKey]).Except(this.StringToListValue(oSQLiteDailyUpdate.ds.Tables[0].Rows[nRow]["value"].ToString())).ToList();
                            }
                            #endregion

                            // For normal List.
                            #region For Black List
                            if (oCollection.ContainsKey(nKey))
                            {
                                // The row's strings are merged into the black list by union
                                // without duplicates, or added as a new key.
                                oCollection[nKey] = ((List<string>)oCollection[nKey]).Concat(this.StringToListValue(oSQLiteDailyUpdate.ds.Tables[0].Rows[nRow]["value"].ToString())).Distinct().ToList();
                            }
                            else
                            {
                                oCollection.Add(nKey, this.StringToListValue(oSQLiteDailyUpdate.ds.Tables[0].Rows[nRow]["value"].ToString()));
                            }
                            #endregion
                        }
                        catch (Exception ex)
                        {
                            oUtilities.WriteToFile(string.Format("Exception occured while Decompiling Safe/Black List Database, error : {0}", ex.Message));
                            bReturn = false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                oUtilities.WriteToFile(string.Format("Exception occured while Safe/Black list Update Install, Error : {0}", ex.Message));
                bReturn = false;
            }
            return bReturn;
        }

        /// <summary>
        /// Load CRC safe into ref collection.
        /// </summary>
        /// <param name="sTable">Database table</param>
        /// <param name="oSafeCollection">Reference collection to be populped.</param>
        public void LoadSafeTableDataCRC(cEnums.eDbType sTable, ref Dictionary<Int32, List<UInt64>> oSafeCollection)
        {
            try
            {
                if (oSafeCollection == null)
                {
                    oSafeCollection = new Dictionary<int, List<ulong>>();
                }
                int nRowCount = 0;
                this.oSQLiteDatabaseComp.ds = this.oSQLiteDatabaseComp.SelectData("Select * from " + sTable + ";");
                nRowCount = this.oSQLiteDatabaseComp.ds.Tables[0].Rows.Count;
                for (int i = 0; i < nRowCount; i++)
                {
                    try
                    {
                        // Dictionary.Add throws on a key that is already present, whether it came
                        // from an earlier row or was in the collection before the call. The row is
                        // then logged and skipped, and the first value for that key is kept.
                        oSafeCollection.Add(Convert.ToInt32(this.oSQLiteDatabaseComp.ds.Tables[0].Rows[i]["key"]), cUpdateInstall.ByteArrayToList((byte[])this.oSQLiteDatabaseComp.ds.Tables[0].Rows[i]["value"]));
                    }
                    catch (Exception ex)
                    {
                        oUtilities.WriteToFile(string.Format("Exception occured in LoadSafeTableData, error : {0}", ex.Message));
                    }
                }
            }
            catch (Exception ex)
            {
                oUtilities.WriteToFile(string.Format("Exception occured in LoadSafeTableData, error : {0}", ex.Message));
            }
        }

        /// <summary>
        /// Loads Data into HashSet or List
        /// </summary>
        /// <typeparam name="T">Record type</typeparam>
        /// <param name="sTable">Table name</param>
        /// <param name="oSafeCollection">Collection Value</param>
        public void LoadSafeTableDataT<T>(cEnums.eDbType sTable, ref Dictionary<Int32, List<T>> oSafeCollection)
        {
            try
            {
                if (oSafeCollection == null)
                {
                    oSafeCollection = new Dictionary<Int32, List<T>>();
                }
                int nRowCount = 0;
                this.oSQLiteDatabaseComp.ds = this.oSQLiteDatabaseComp.SelectData("Select * from " + sTable + ";");
                nRowCount = this.oSQLiteDatabaseComp.ds.Tables[0].Rows.Count;
                for (int i = 0; i < nRowCount; i++)
                {
                    try
                    {
                        List<T> oRecords = null;
                        if (typeof(T) == typeof(UInt64))
                        {
                            // Convert.ChangeType returns the list itself when the list's type is
                            // already List<T>, which holds for UInt64 here.
                            oRecords = (List<T>)Convert.ChangeType(cUpdateInstall.ByteArrayToList((byte[])this.oSQLiteDatabaseComp.ds.Tables[0].Rows[i]["value"]), typeof(List<T>));
                        }
                        else
                        {
                            // For T of String the list from StringToListValue is already
                            // List<String>. For any other T, ChangeType throws, and the row is
                            // logged and skipped.
                            oRecords = (List<T>)Convert.ChangeType(StringToListValue(this.oSQLiteDatabaseComp.ds.Tables[0].Rows[i]["value"].ToString()), typeof(List<T>));
                        }
                        // As in the other loaders, a key that is already present makes Add throw,
                        // and the row is skipped.
                        oSafeCollection.Add(Convert.ToInt32(this.oSQLiteDatabaseComp.ds.Tables[0].Rows[i]["key"]), oRecords);
                    }
                    catch (Exception ex)
                    {
                        oUtilities.WriteToFile(string.Format("Exception occured in LoadSafeTableDataT, error : {0}", ex.Message));
                    }
                }
            }
            catch (Exception ex)
            {
                oUtilities.WriteToFile(string.Format("Exception occured in LoadSafeTableDataT, error : {0}", ex.Message));
            }
        }

        /// <summary>
        /// Loads safe table into provided reference.
        /// </summary>
        /// <param name="sTable"></param>
        /// <param name="oSafeCollection"></param>
        public void LoadSafeTableDataString(cEnums.eDbType sTable, ref Dictionary<Int32, List<String>> oSafeCollection)
        {
            try
            {
                if (oSafeCollection == null)
                {
                    oSafeCollection = new Dictionary<int, List<String>>();
                }
                int nRowCount = 0;
                this.oSQLiteDatabaseComp.ds = this.oSQLiteDatabaseComp.SelectData("Select * from " + sTable + ";");
                nRowCount = this.oSQLiteDatabaseComp.ds.Tables[0].Rows.Count;
                for (int i = 0; i < nRowCount; i++)
                {
                    try
                    {
                        oSafeCollection.Add(Convert.ToInt32(this.oSQLiteDatabaseComp.ds.Tables[0].Rows[i]["key"]), this.StringToListValue(this.oSQLiteDatabaseComp.ds.Tables[0].Rows[i]["value"].ToString()));
                    }
                    catch (Exception ex)
                    {
                        oUtilities.WriteToFile(string.Format("Exception occured in LoadSafeTableData, error : {0}", ex.Message));
                    }
                }
            }
            catch (Exception ex)
            {
                oUtilities.WriteToFile(string.Format("Exception occured in LoadSafeTableData, error : {0}", ex.Message));
            }
        }
        #endregion

        #region Spyware Master
        /// <summary>
        /// Installing full database to comp db including spyware master.
        /// </summary>
        /// <param name="sTableName">Table name to be installed.</param>
        /// <param name="sFail">fail report</param>
        /// <returns></returns>
        public bool InsertSpywareMaster(cEnums.eDbType sTableName, out String sFail)
        {
            bool bReturn = true;
            sFail = string.Empty;
            try
            {
                this.oSQLiteDailyUpdate.ds = this.oSQLiteDailyUpdate.SelectData("Select * from " + sTableName);
                List<Int32> oKey = new List<Int32>(oSQLiteDailyUpdate.ds.Tables[0].Rows.Count);

                // The complete database's table is loaded into ds first, so NewRow below produces
                // rows with that table's columns.
                this.oSQLiteDatabaseComp.ds = this.oSQLiteDatabaseComp.SelectData("Select * from " + sTableName + ";");

                for (int i = 0; i < this.oSQLiteDailyUpdate.ds.Tables[0].Rows.Count; i++)
                {
                    try
                    {
                        // Each TypeID is remembered so that the older copies can be deleted before
                        // the new rows are saved.
                        oKey.Add(Convert.ToInt32(this.oSQLiteDailyUpdate.ds.Tables[0].Rows[i]["TypeID"]));
                        DataRow oRow = this.oSQLiteDatabaseComp.ds.Tables[0].NewRow();
                        oRow[0] = this.oSQLiteDailyUpdate.ds.Tables[0].Rows[i]["TypeID"];
                        oRow[1] = this.oSQLiteDailyUpdate.ds.Tables[0].Rows[i]["TypeName"];
                        oRow[2] = this.oSQLiteDailyUpdate.ds.Tables[0].Rows[i]["Status"];
                        oRow[3] = this.oSQLiteDailyUpdate.ds.Tables[0].Rows[i]["DateCreated"];
                        oRow[4] = this.oSQLiteDailyUpdate.ds.Tables[0].Rows[i]["Info"];
                        this.oSQLiteDatabaseComp.ds.Tables[0].Rows.Add(oRow);
                    }
                    catch (Exception ex)
                    {
                        oUtilities.WriteToFile(string.Format("Exception occured while Decompiling Safe CRC virus Database, error : {0}", ex.Message));
                        // A failed row records its error in sFail but leaves the return value
                        // true. Later rows are still copied.
                        sFail = ex.ToString();
                    }
                }

                // Rows whose TypeID is among the incoming ones are deleted from the complete
                // database before the merged dataset is written.
                this.oSQLiteDatabaseComp.deleteData("delete from " + sTableName + " where TypeID in (" + String.Join(",", oKey.Select(x => x.ToString()).ToArray()) + ");");
                this.oSQLiteDatabaseComp.oConnection = new System.Data.SQLite.SQLiteConnection(this.oSQLiteDatabaseComp.DatabaseConnection);
                this.oSQLiteDatabaseComp.FillBlankDataSet("select * from " + sTableName + ";");
                // ds, holding the loaded rows and the newly added ones, is merged into the dataset
                // just filled, and UpdateViaDataSet then writes the result.
                this.oSQLiteDatabaseComp.oDsUpdate.Merge(this.oSQLiteDatabaseComp.ds);
                this.oSQLiteDatabaseComp.UpdateViaDataSet();
            }
            catch (Exception ex)
            {
                oUtilities.WriteToFile(string.Format("Exception occured while Installing update to complete database, Error : {0}", ex.Message));
                bReturn = false;
                sFail = ex.ToString();
            }
            return bReturn;
        }
        #endregion

        #region Database Properties Install.
        /// <summary>
        /// Installs the database properties to complete database.
        /// </summary>
        /// <param name="sFail">returns error report if any.</param>
        /// <returns>returns true if installation is successfull</returns>
        public bool InsertDatabaseDetail(out String sFail)
        {
            bool bReturn = false;
            try
            {
                // The daily rows are sorted by DownloadDate with the newest first, and only that
                // one row is kept. If the table is empty, Rows[0] below throws, and the catch
                // returns false with the error text in sFail.
                this.oSQLiteDailyUpdate.ds = this.oSQLiteDailyUpdate.SelectData("Select * from DatabaseProperties Order By DownloadDate DESC Limit 1");
                oUtilities.WriteToFile(this.oSQLiteDailyUpdate.ds.Tables[0].Rows.Count.ToString());
                oUtilities.WriteToFile(this.oSQLiteDailyUpdate.ds.Tables[0].Rows[0]["UpdateVersion"].ToString());
                // Convert.ToInt32 throws on a version that is not numeric, and the insert is then
                // skipped.
                int nVersion = Convert.ToInt32(this.oSQLiteDailyUpdate.ds.Tables[0].Rows[0]["UpdateVersion"]);
                // Any single quote in the date is doubled so that it stays inside the SQL literal.
                // UpdateSize and IsCompleteDatabase are both written as 0, and the statement runs
                // through deleteData.
                this.oSQLiteDatabaseComp.deleteData("insert into DatabaseProperties (DownLoadDate, UpdateVersion, UpdateSize, IsCompleteDatabase) values ('" + this.oSQLiteDailyUpdate.ds.Tables[0].Rows[0]["DownLoadDate"].ToString().Replace("'", "''") + "', " + nVersion + ", 0, 0)");
                bReturn = true;
                sFail = "";
            }
            catch (Exception ex)
            {
                oUtilities.WriteToFile(string.Format("Exception occured while Database properties update for complete Install, Exception : {0}", ex.Message));
                sFail = ex.ToString();
            }
            return bReturn;
        }
        #endregion

        #region string to array and string to list

        /// <summary>
        /// Converts byte array to list of unsigned longs.
        /// </summary>
        /// <param name="bArray"></param>
        /// <returns></returns>
        public static List<ulong> ByteArrayToList(byte[] bArray)
        {
            CUtils oUtil = new CUtils();
            // Every 8 bytes become one ulong, read as Int64 in the machine's byte order and then
            // cast, so negative longs map to large unsigned values. The capacity is the count of
            // whole 8-byte groups.
            List<ulong> ilist = new List<ulong>(bArray.Length / sizeof(ulong));
            try
            {
                for (int i = 0; i < bArray.Length; i += sizeof(ulong))
                {
                    // If the length is not a multiple of 8, ToInt64 throws at the last partial
                    // group. A 20-byte blob gives 2 values, then throws at offset 16; the error is
                    // logged and the 2 values are returned.
                    ilist.Add((ulong)BitConverter.ToInt64(bArray, i));
                }
            }
            catch (Exception ex)
            {
                oUtil.WriteToFile(string.Format("Exception occured while Converting Byte array to hash table. Error: {0}", ex.Message));
            }
            return ilist;
        }

        /// <summary>
        /// Converts byte array to generic.
        /// </summary>
        /// <typeparam name="T">Type to be converted.</typeparam>
        /// <param name="bArray"></param>
        /// <returns></returns>
        public static ICollection<T> GenByteArrayToList<T>(byte[] bArray)
        {
            CUtils oUtil = new CUtils();
            ICollection<T> ilist = null;
            try
            {
                switch (cGlobal.LOAD_CONFIGURATION)
                {
                    // With BEST_APPLICATION_PERFORMANCE a HashSet is used, so repeated values
                    // collapse and no order is kept. Any other setting uses a List that keeps
                    // repeats and is sorted afterwards.
                    case cEnums.eLoadConfiguration.BEST_APPLICATION_PERFORMANCE:
                        ilist = new HashSet<T>();
                        break;
                    default:
                        ilist = new List<T>(bArray.Length / sizeof(UInt64));
                        break;
                }
                for (int i = 0; i < bArray.Length; i += sizeof(ulong))
                {
                    // ChangeType throws if the ulong cannot become T, for example when it is too
                    // large for a narrower type. The catch then returns the items added so far,
                    // unsorted.
                    ilist.Add((T)Convert.ChangeType((UInt64)BitConverter.ToInt64(bArray, i), typeof(T)));
                }
                // Only the List form is sorted, because a HashSet has no order to sort.
                if (ilist.GetType() == typeof(List<T>))
                {
                    (ilist as List<T>).Sort();
                }
            }
            catch (Exception ex)
            {
                oUtil.WriteToFile(string.Format("Exception occured while Converting Byte array to hash table. Error: {0}", ex.Message));
            }
            return ilist;
        }

        /// <summary>
        /// Converts string to list.
        /// </summary>
        /// <param name="sInput">Input string.</param>
        /// <returns>returns List<string></returns>
        public List<string> StringToListValue(string sInput)
        {
            List<string> oList = new List<string>();
            try
            {
                // All is used only to visit every piece, because the lambda always returns true.
                // Empty pieces are kept, so "a,,b" gives three entries.
                Regex.Split(sInput, ",").All(s =>
                {
                    oList.Add(oUtilities.EncryptString(s.ToString()));
                    return true;
                });
            }
            catch (Exception ex)
            {
                oUtilities.WriteToFile(string.Format("Exception occured while converting string to list. Error : {0}", ex.Message));
            }
            return oList;
        }

        /// <summary>
        /// Splits string at comma and returns list.
        /// </summary>
        /// <param name="sValue">String to be converted.</param>
        /// <returns></returns>
        public static ICollection<T> StringToList<T>(string sValue)
        {
            CUtils oUtility = new CUtils();
            ICollection<T> iList = null;
            try
            {
                switch (cGlobal.LOAD_CONFIGURATION)
                {
                    case cEnums.eLoadConfiguration.BEST_APPLICATION_PERFORMANCE:
                        iList = new HashSet<T>();
                        break;
                    default:
                        iList = new List<T>();
                        break;
                }
                Regex.Split(sValue, ",").All(s =>
                {
                    // Convert.ChangeType from string to T throws for a T that cannot parse the
                    // text. The error is logged, and the items added so far are returned.
                    iList.Add((T)Convert.ChangeType(oUtility.EncryptString(s), typeof(T)));
                    return true;
                });

                // Only a List is sorted, using T's default comparer.
                if (iList.GetType() == typeof(List<T>))
                {
                    (iList as List<T>).Sort();
                }
            }
            catch (Exception ex)
            {
                oUtility.WriteToFile(string.Format("Exception occured while converting string to list. Error : {0}", ex.Message));
            }
            return iList;
        }
        #endregion

        #region Safe Addon database creation
        /// <summary>
        /// Creates Safe addon database in the daily update. Newly installing.
        /// </summary>
        /// <param name="sSafeAddonDbPath">safe addon database path.</param>
        /// <returns>returns bool value.</returns>
        public bool CreateSafeAddonDatabase(string sSafeAddonDbPath)
        {
            bool bReturn = false;
            try
            {
                // The copy runs only when the table exists in the daily database and holds at
                // least one row. Otherwise the add-on database is left untouched.
                if (oSQLiteDailyUpdate.doesTableExist(cEnums.eDbType.AddonSafelist.DescriptionValueOf()) && oSQLiteDailyUpdate.getCount(cEnums.eDbType.AddonSafelist.DescriptionValueOf(), "*") > 0)
                {
                    cSQliteFunction oSQLiteDatabaseAddon = new cSQliteFunction();
                    oSQLiteDatabaseAddon = new cSQliteFunction(string.Format("Data Source = {0}", sSafeAddonDbPath));
                    // The addon database's table is cleared and takes the daily database's rows,
                    // which are then cleared from the daily database.
                    oSQLiteDatabaseAddon.deleteData(string.Format("DELETE FROM {0};", cEnums.eDbType.AddonSafelist.DescriptionValueOf()));
                    // One command attaches the add-on file to the daily connection, copies every
                    // row across with INSERT ... SELECT, and detaches it. This needs both tables
                    // to have matching column layouts, because SELECT * maps columns by position.
                    using (SQLiteCommand oCopyCommand = new SQLiteCommand(string.Format("ATTACH DATABASE @AddonPath AS ADDON; INSERT INTO ADDON.{0} SELECT * FROM {0}; DETACH DATABASE ADDON;", cEnums.eDbType.AddonSafelist.DescriptionValueOf()), oSQLiteDailyUpdate.DatabaseConnection))
                    {
                        // The path is bound as a parameter, so quotes in it need no escaping
                        // inside the ATTACH statement.
                        oCopyCommand.Parameters.AddWithValue("@AddonPath", sSafeAddonDbPath);
                        oCopyCommand.Connection.Open();
                        oCopyCommand.ExecuteNonQuery();
                        oCopyCommand.Connection.Close();
                    }
                    // The daily rows are deleted only after the copy has run. If the copy throws,
                    // this step is skipped and the method returns false.
                    oSQLiteDailyUpdate.deleteData(string.Format("DELETE FROM {0};", cEnums.eDbType.AddonSafelist.DescriptionValueOf()));
                }
                bReturn = true;
            }
            catch (Exception ex)
            {
                oUtilities.WriteToFile(string.Format("Exception occured while Creating safe addon database, Error : {0}", ex.Message));
            }
            return bReturn;
        }
        #endregion

        #region Create Database
        /// <summary>
        /// This function creates unhacher database table in complete database.
        /// </summary>
        /// <param name="oDbTypeTable">Enumeration value.</param>
        public bool CreateTableInCompDB<T>(cEnums.eDbType oDbTypeTable)
        {
            bool bReturn = false;
            try
            {
                if (this.oSQLiteDatabaseComp.doesTableExist(oDbTypeTable.ToString()))
                {
                    this.oSQLiteDatabaseComp.deleteData(string.Format("DROP TABLE {0};", oDbTypeTable.ToString()));
                }
                // The key column is declared INTEGER when T is String, and VARCHAR (8, 8) for any
                // other T. The value column is always a non-null BLOB.
                this.oSQLiteDatabaseComp.deleteData(string.Format("CREATE TABLE IF NOT EXISTS {0} (key {1} PRIMARY KEY NOT NULL, value BLOB NOT NULL);", oDbTypeTable.ToString(), (typeof(T) == typeof(String)) ? "INTEGER" : "VARCHAR (8, 8)"));
                bReturn = true;
            }
            catch(Exception)
            {
                bReturn = false;
            }
            return bReturn;
        }

        /// <summary>
        /// This function deletes the table.
        /// </summary>
        /// <param name="oDbTypeTable">Database table type</param>
        /// <returns>returns true if the statement is executed</returns>
        public bool DeleteTableInCompDB<T>(String oDbTypeTable)
        {
            bool bReturn = false;
            try
            {
                if (this.oSQLiteDatabaseComp.doesTableExist(oDbTypeTable.ToString()))
                {
                    this.oSQLiteDatabaseComp.deleteData(string.Format("DROP TABLE {0};", oDbTypeTable.ToString()));
                }
                bReturn = true;
            }
            catch (Exception ex)
            {
                bReturn = false;
                oUtilities.WriteToFile(string.Format("Exception occured while deleting table, Exception {0}", ex.Message));
            }
            return bReturn;
        }

        /// <summary>
        /// This function inserts Daily yara rule updates into Compdb
        /// </summary>
        /// <param name="oDetails"></param>
        /// <param name="filePath"></param>
        /// <param name="sFail"></param>
        /// <returns></returns>
        public bool InsertYARARulesIntoCompDB(cUpdateDetails oDetails, String filePath, out String sFail)
        {
            bool bReturn = true;
            sFail = string.Empty;
            try
            {
                this.oSQLiteDatabaseComp.insertYARARules(oDetails.UpdateVersion, filePath);
            }
            catch (Exception ex)
            {
                oUtilities.WriteToFile(string.Format("Exception occured while Installing update to complete database, Error : {0}", ex.Message));
                bReturn = false;
                sFail = ex.ToString();
            }
            return bReturn;
        }
        #endregion

        #region fetch yara rules
        /// <summary>
        /// Returns the first row's rule blob from the YARARules table and puts its version in
        /// nVersion. It returns null with version 0 when the table is missing or empty, or when the
        /// read fails.
        /// </summary>
        public byte[] getYARARulesFromDB(out Int32 nVersion)
        {
            byte[] bReturn = null;
            nVersion = 0;
            try
            {
                DataSet ds = oSQLiteDatabaseComp.SelectData("SELECT Version, BinaryContent FROM YARARules");
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    // Column 0 is Version and column 1 is BinaryContent, in the order the SELECT
                    // names them. If the blob cast throws, nVersion keeps the value already read,
                    // but null is returned and the global version is not set.
                    nVersion = Convert.ToInt32(ds.Tables[0].Rows[0][0]);
                    bReturn = (byte[])ds.Tables[0].Rows[0][1];
                    // The global YARA version is updated only after a row has been read
                    // successfully.
                    cGlobal.DATABASE_YARA_VERSION = nVersion;
                }
            }
            catch (Exception ex)
            {
                oUtilities.WriteToFile(string.Format("Exceptin Occured in function getYARARulesFromDB, Exception : {0}", ex.Message));
            }

            return bReturn;
        }
        #endregion
    }
}
