using System;
using System.IO;
using System.Data;
using System.Data.SQLite;
using System.Collections.Generic;

namespace BrowserCleaner
{
    public class cTableField
    {
        private string m_Name;
        private string m_Type;
        private string m_Constraint;

        public string Name { get { return m_Name; } set { m_Name = value; } }
        public string Type { get { return m_Type; } set { m_Type = value; } }
        public string Constraint { get { return m_Constraint; } set { m_Constraint = value; } }
    }

    public class cTableFieldList : IDisposable
    {
        public List<cTableField> FieldList;

        /// <summary>
        /// Initializes a new instance of the <see cref="cTableFieldList"/> class.
        /// Constructor
        /// </summary>
        public cTableFieldList()
        {
            FieldList = new List<cTableField>();
        }

        /// <summary>
        /// Releases unmanaged and -optionally- managed resources.
        /// Implement IDisposable. Do not make this method virtual.
        /// A derived class should not be able to override this method.
        /// </summary>
        public void Dispose()
        {
            if (FieldList != null)
            {
                FieldList.Clear();
                FieldList = null;
            }
        }
    }

    public class cData : IDisposable
    {
        private SQLiteConnection m_objSQLiteConnection;
        private SQLiteCommand m_objSQLitecommand;
        private string m_sDefaultConnectionString;
        private string m_sDefaultDatabaseName;
        private string m_sDefaultDatabasePath;
        private string m_sDefaultUserName;
        private string m_sDefaultPassword;
        private SQLiteTransaction m_SQLiteTransaction;
        private SQLiteCommandBuilder m_SQLiteCmdBldr;
        private SQLiteDataAdapter m_SQLiteDataAdapter;
        private string m_sConnectionString;
        private string m_sUserName;
        private string m_sPassword;
        private string m_sDatabaseName;
        private string m_sDatabasePath;

        /// <summary>
        /// Sets the default connection settings.
        /// </summary>
        public void InitializeConnection()
        {
            m_sDefaultConnectionString = string.Empty;
            m_sDefaultDatabaseName = string.Empty;
            m_sDefaultDatabasePath = string.Empty;
            m_sDefaultUserName = string.Empty;
            m_sDefaultPassword = string.Empty;
        }

        public string ConnectionString { get { return m_sConnectionString; } set { m_sConnectionString = value; } }

        public string UserName { get { return m_sUserName; } set { m_sUserName = value; } }

        public string Password { get { return m_sPassword; } set { m_sPassword = value; } }

        public string DatabasePath
        {
            get { return m_sDatabasePath; }
            set
            {
                m_sDatabasePath = value;
                // Adds a trailing backslash so the name can be appended directly. A null or empty
                // value throws here, because the last character is read before any check.
                if (m_sDatabasePath[m_sDatabasePath.Length - 1].ToString() != "\\")
                {
                    m_sDatabasePath = m_sDatabasePath + "\\";
                } //if(m_sDatabasePath...
            }
        }

        public string DatabaseName { get { return m_sDatabaseName; } set { m_sDatabaseName = value; } }

        public cData()
        {
            m_sDefaultConnectionString = string.Empty;
            m_sDefaultDatabaseName = string.Empty;
            m_sDefaultDatabasePath = string.Empty;
            m_sDefaultUserName = string.Empty;
            m_sDefaultPassword = string.Empty;

            try
            {
                InitializeConnection();
                m_sConnectionString = m_sDefaultConnectionString;
                m_sDatabaseName = m_sDefaultDatabaseName;
                m_sDatabasePath = m_sDefaultDatabasePath;
                m_sUserName = m_sDefaultUserName;
                m_sPassword = m_sDefaultPassword;
                m_objSQLiteConnection = new SQLiteConnection();
                m_objSQLitecommand = m_objSQLiteConnection.CreateCommand();
            }
            catch (Exception)
            {
            }
        }

        public SQLiteConnection oSQLiteConnection { get { return m_objSQLiteConnection; } set { m_objSQLiteConnection = value; } }

        public SQLiteTransaction oSQLiteTransaction { get { return m_SQLiteTransaction; } set { m_SQLiteTransaction = value; } }

        public SQLiteDataAdapter oSQLiteDataAdapter { get { return m_SQLiteDataAdapter; } set { m_SQLiteDataAdapter = value; } }

        public SQLiteCommandBuilder oSQLiteCommandBuilder { get { return m_SQLiteCmdBldr; } set { m_SQLiteCmdBldr = value; } }

        public SQLiteCommand oSQLitecommand { get { return m_objSQLitecommand; } set { m_objSQLitecommand = value; } }

        /// <summary>
        /// Determines whether [is table exists] [the specified S table name].
        /// Method to check if table exists
        /// </summary>
        /// <param name="sTableName">Name of the s table.</param>
        /// <returns>
        ///   <c>true</c> if [is table exists] [the specified S table name]; otherwise, <c>false</c>.
        /// </returns>
        public bool IsTableExists(string sTableName)
        {
            bool bRetVal = false;
            // The shared command is reused by other callers, so its text is saved here and put
            // back afterwards. That way this check does not disturb a query already set up on it.
            string sCmdText = m_objSQLitecommand.CommandText;
            SQLiteParameter oParam = null;

            try
            {
                // The name is bound as a parameter rather than concatenated, so quotes in a table
                // name cannot change the query.
                m_objSQLitecommand.CommandText = "SELECT tbl_name FROM sqlite_master WHERE type = 'table' AND tbl_name = @sTableName";
                oParam = m_objSQLitecommand.Parameters.AddWithValue("@sTableName", sTableName);
                object objValue = m_objSQLitecommand.ExecuteScalar();
                // The returned name must match exactly as well as be non-null. A lookup error of
                // any kind counts as "not found".
                if ((objValue != null) && (objValue.ToString() == sTableName))
                {
                    bRetVal = true;
                }//if((nRetVal...
            }
            catch (Exception)
            {
                bRetVal = false;
            }

            // The parameter is removed even after a failure, so a later command on the same object
            // does not carry a stray @sTableName.
            if (oParam != null)
            {
                m_objSQLitecommand.Parameters.Remove(oParam);
            }
            m_objSQLitecommand.CommandText = sCmdText;
            return bRetVal;
        }

        /// <summary>
        /// Determines whether [is field exists] [the specified S table name].
        /// Method to check if the field exsits.
        /// </summary>
        /// <param name="sTableName">Name of the s table.</param>
        /// <param name="sFieldName">Name of the s field.</param>
        /// <returns>
        ///   <c>true</c> if [is field exists] [the specified S table name]; otherwise, <c>false</c>.
        /// </returns>
        public bool IsFieldExists(string sTableName, string sFieldName)
        {

            bool bRetVal = false;
            CommandType oCmdType = m_objSQLitecommand.CommandType;

            try
            {
                // Double quotes inside the name are doubled so it stays one quoted identifier. For
                // example, a"b becomes "a""b". Unlike IsTableExists, the command text is not
                // restored afterwards; only CommandType is.
                m_objSQLitecommand.CommandText = "SELECT * FROM \"" + sTableName.Replace("\"", "\"\"") + "\"";
                m_objSQLitecommand.CommandType = CommandType.Text;

                SQLiteDataAdapter oDataAdapter = new SQLiteDataAdapter(m_objSQLitecommand);
                DataTable oTable = new DataTable();

                // FillSchema reads only the column layout, not the rows, so this check stays cheap
                // on large tables. A missing table throws and falls through to false.
                oDataAdapter.FillSchema(oTable, SchemaType.Source);
                oDataAdapter.Dispose();
                if ((oTable != null) && (oTable.Columns != null))
                {
                    // DataColumnCollection.Contains matches column names without regard to case.
                    if (oTable.Columns.Contains(sFieldName) == true)
                    {
                        bRetVal = true;
                    }//if(oTable.Columns...
                }//if((oTable...


                oTable.Dispose();
                oTable = null;
            }
            catch (Exception)
            {
            }

            m_objSQLitecommand.CommandType = oCmdType;
            return bRetVal;
        }

        /// <summary>
        /// Determines whether [is database exists].
        /// Method to check if the database file exists.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if [is database exists]; otherwise, <c>false</c>.
        /// </returns>
        public bool IsDatabaseExists()
        {
            // Path.Combine throws if the path or name is null. That failure is reported as false
            // rather than passed on.
            bool bRetVal = true;
            try
            {
                string sDatabaseFilePathName = Path.Combine(m_sDatabasePath, m_sDatabaseName);
                bRetVal = IsDatabaseExists(sDatabaseFilePathName);
            }
            catch (Exception)
            {
                bRetVal = false;
            }
            return bRetVal;
        }

        /// <summary>
        /// Determines whether [is database exists] [the specified s database file path name].
        /// </summary>
        /// <param name="sDatabaseFilePathName">Name of the s database file path.</param>
        /// <returns>
        ///   <c>true</c> if [is database exists] [the specified s database file path name]; otherwise, <c>false</c>.
        /// </returns>
        public bool IsDatabaseExists(string sDatabaseFilePathName)
        {
            bool bRetVal = true;
            try
            {
                if (File.Exists(sDatabaseFilePathName))
                {
                    bRetVal = true;
                }
                else
                {
                    bRetVal = false;
                }
            }
            catch (Exception)
            {
                bRetVal = false;
            }
            return bRetVal;
        }

        /// <summary>
        /// Creates the database.
        /// Method to create database file.
        /// </summary>
        /// <returns></returns>
        public bool CreateDatabase()
        {
            bool bRetVal = true;
            try
            {
                // The path always ends in a backslash when set through DatabasePath, so Combine
                // just appends the file name.
                string sDatabaseFilePathName = Path.Combine(m_sDatabasePath, m_sDatabaseName);
                bRetVal = CreateDatabase(sDatabaseFilePathName, m_sUserName, m_sPassword);
            }
            catch (Exception)
            {
                bRetVal = false;
            }

            return bRetVal;
        }

        /// <summary>
        /// Creates the database.
        /// Method to create databse file.
        /// </summary>
        /// <param name="sDataSource">The s data source.</param>
        /// <param name="sUserName">Name of the s user.</param>
        /// <param name="sPassword">The s password.</param>
        /// <returns></returns>
        public bool CreateDatabase(string sDataSource, string sUserName, string sPassword)
        {
            bool bRetVal = true;

            try
            {
                // m_sConnectionString is a suffix appended after the data source. Any extra
                // settings it holds must therefore begin with ';'.
                string sTemplConnectionString = "Data Source=" + sDataSource + m_sConnectionString;
                // The folder is created first because opening a SQLite file in a missing directory
                // fails. If sDataSource has no directory part, dir is null or empty and no folder
                // is created.
                string dir = Path.GetDirectoryName(sDataSource);
                if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
                    Directory.CreateDirectory(dir);

                if (string.IsNullOrEmpty(sUserName) == false)
                {
                    sTemplConnectionString = sTemplConnectionString + ";User Id=" + sUserName;
                }//if(string.IsNullOrEmpty(sUserName...)

                if (string.IsNullOrEmpty(sPassword) == false)
                {
                    sTemplConnectionString = sTemplConnectionString + ";Password=" + sPassword;
                }//if(string.IsNullOrEmpty(sPassword...

                if (m_objSQLiteConnection == null)
                {
                    m_objSQLiteConnection = new SQLiteConnection();
                    m_objSQLitecommand = m_objSQLiteConnection.CreateCommand();
                }//if(m_objSQLiteConnection...

                m_objSQLiteConnection.ConnectionString = sTemplConnectionString;
                // Opening the connection creates an empty file when none exists. It is closed at
                // once because only the file is wanted here.
                m_objSQLiteConnection.Open();
                m_objSQLiteConnection.Close();
            }
            catch (Exception)
            {
                bRetVal = false;

                // On failure the shared connection is disposed and set to null, but the command
                // created from it is left in place. OpenDatabase rebuilds both only when the
                // connection is null.
                if (m_objSQLiteConnection != null)
                {
                    m_objSQLiteConnection.Dispose();
                }
                m_objSQLiteConnection = null;
            }//try..catch..

            return bRetVal;
        }

        /// <summary>
        /// Opens the database.
        /// Method to open database.
        /// </summary>
        /// <returns></returns>
        public bool OpenDatabase()
        {
            bool bRetVal = true;
            try
            {
                string sDatabaseFilePathName = Path.Combine(m_sDatabasePath, m_sDatabaseName);
                bRetVal = OpenDatabase(sDatabaseFilePathName, m_sUserName, m_sPassword);
            }
            catch (Exception)
            {
                bRetVal = false;
            }

            return bRetVal;
        }

        /// <summary>
        /// Opens the database.
        /// Method to open database.
        /// </summary>
        /// <param name="sDataSource">The s data source.</param>
        /// <param name="sUserName">Name of the s user.</param>
        /// <param name="sPassword">The s password.</param>
        /// <returns></returns>
        public bool OpenDatabase(string sDataSource, string sUserName, string sPassword)
        {
            bool bRetVal = true;
            try
            {
                string sTemplConnectionString = "Data Source=" + sDataSource + m_sConnectionString;

                if (string.IsNullOrEmpty(sUserName) == false)
                {
                    sTemplConnectionString = sTemplConnectionString + ";User Id=" + sUserName;
                }//if(string.IsNullOrEmpty(sUserName...)

                if (string.IsNullOrEmpty(sPassword) == false)
                {
                    sTemplConnectionString = sTemplConnectionString + ";Password=" + sPassword;
                }//if(string.IsNullOrEmpty(sPassword...

                // Rebuilds the connection and its command after CreateDatabase or CloseDatabase
                // has nulled them. Without this, Open would throw on a null reference.
                if (m_objSQLiteConnection == null)
                {
                    m_objSQLiteConnection = new SQLiteConnection();
                    m_objSQLitecommand = m_objSQLiteConnection.CreateCommand();
                }//if(m_objSQLiteConnection...

                // The connection is left open on success. The caller must call CloseDatabase or
                // Dispose to release the file.
                m_objSQLiteConnection.ConnectionString = sTemplConnectionString;
                m_objSQLiteConnection.Open();
            }
            catch (Exception)
            {
                bRetVal = false;
            }

            return bRetVal;
        }

        /// <summary>
        /// Opens the database.
        /// Method to open database.
        /// </summary>
        /// <param name="v_oSQLiteConnection">The v_o SQ ltie connection.</param>
        /// <param name="sDataSource">The s data source.</param>
        /// <param name="sUserName">Name of the s user.</param>
        /// <param name="sPassword">The s password.</param>
        /// <returns></returns>
        public bool OpenDatabase(ref SQLiteConnection v_oSQLiteConnection, string sDataSource, string sUserName, string sPassword)
        {
            bool bRetVal = true;
            try
            {
                string sTemplConnectionString = "Data Source=" + sDataSource + m_sConnectionString;

                // When a new connection is made for the caller, the shared command is rebound to
                // it. Later calls through oSQLitecommand then run against the caller's connection,
                // not the member one.
                if (v_oSQLiteConnection == null)
                {
                    v_oSQLiteConnection = new SQLiteConnection();
                    m_objSQLitecommand = v_oSQLiteConnection.CreateCommand();
                }//if(v_oSQLiteConnection...

                if (string.IsNullOrEmpty(sUserName) == false)
                {
                    sTemplConnectionString = sTemplConnectionString + ";User Id=" + sUserName;
                }//if(string.IsNullOrEmpty(sUserName...)

                if (string.IsNullOrEmpty(sPassword) == false)
                {
                    sTemplConnectionString = sTemplConnectionString + ";Password=" + sPassword;
                }//if(string.IsNullOrEmpty(sPassword...

                v_oSQLiteConnection.ConnectionString = sTemplConnectionString;
                v_oSQLiteConnection.Open();
            }
            catch (Exception)
            {
                bRetVal = false;

                // If the connection string or Open fails, the caller's reference is disposed and
                // set to null through ref. A null passed in that fails before creation would throw
                // here instead.
                v_oSQLiteConnection.Dispose();
                v_oSQLiteConnection = null;
            }

            return bRetVal;
        }

        /// <summary>
        /// Closes the database.
        /// Method to close database.
        /// </summary>
        /// <returns></returns>
        public bool CloseDatabase()
        {
            bool bRetVal = true;
            try
            {
                // The command is disposed before the connection it belongs to. An exception on a
                // null member skips the remaining disposals, but finally still clears every field.
                m_objSQLitecommand.Dispose();
                m_objSQLiteConnection.Close();
                m_objSQLiteConnection.Dispose();

                if (m_SQLiteDataAdapter != null)
                {
                    m_SQLiteDataAdapter.Dispose();
                }//if(m_SQLiteDataAdapter...

                if (m_SQLiteCmdBldr != null)
                {
                    m_SQLiteCmdBldr.Dispose();
                }//if(m_SQLiteCmdBldr...
            }
            catch (Exception)
            {
                bRetVal = false;
            }
            finally
            {
                // All fields are nulled so that OpenDatabase recreates the connection and command.
                // Dispose also skips them, which avoids a second Close.
                m_objSQLitecommand = null;
                m_objSQLiteConnection = null;
                m_SQLiteDataAdapter = null;
                m_SQLiteCmdBldr = null;
            }//try..catch..finally..

            return bRetVal;
        }

        /// <summary>
        /// Finalizes an instance of the <see cref="cData"/> class.
        /// Destructor
        /// </summary>
        ~cData()
        {
            // Called from the finalizer with disposing false: the SQLite objects may be finalized
            // already, so they are left to their own finalizers.
            Dispose(false);
        }

        /// <summary>
        /// Method to create table.
        /// </summary>
        /// <param name="sTableName">Name of the s table.</param>
        /// <param name="oTableFieldList">The o table field list.</param>
        /// <returns></returns>
        public bool CreateTable(string sTableName, cTableFieldList oTableFieldList)
        {
            bool bRetVal = true;
            try
            {
                // The table and field names are joined in directly without quoting, so they must
                // already be valid SQL identifiers. An empty field list yields "CREATE TABLE
                // name()", which SQLite rejects, and the method returns false.
                string sCrt_Table = "CREATE TABLE " + sTableName + "(";

                foreach (var field in oTableFieldList.FieldList)
                {
                    // Every field ends with a comma, and the last one is trimmed below. For
                    // example, fields id INTEGER PRIMARY KEY and name TEXT give "CREATE TABLE t(id
                    // INTEGER PRIMARY KEY,name TEXT )".
                    sCrt_Table = sCrt_Table + field.Name + " " + field.Type + " " + field.Constraint + ",";
                }
                sCrt_Table = sCrt_Table.TrimEnd(new char[] { ',' });
                sCrt_Table += ")";

                // This runs on the shared command, so it needs an open connection from
                // OpenDatabase. Without one, ExecuteNonQuery throws and the result is false.
                oSQLitecommand.CommandText = sCrt_Table;
                oSQLitecommand.ExecuteNonQuery();
            }
            catch (Exception)
            {
                bRetVal = false;
            }

            return bRetVal;
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// Implement IDisposable. Do not make this method virtual.
        /// A derived class should not be able to override this method.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // The finalizer is suppressed because everything it would release has already been
            // released above.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        private void Dispose(bool disposing)
        {
            if (!disposing)
                return;
            // Each member is checked for null and then cleared. This makes repeated Dispose calls,
            // or Dispose after CloseDatabase, do nothing.
            if (m_objSQLitecommand != null)
            {
                m_objSQLitecommand.Dispose();
                m_objSQLitecommand = null;
            }//if(m_objSQLitecommand...

            if (m_objSQLiteConnection != null)
            {
                m_objSQLiteConnection.Close();
                m_objSQLiteConnection.Dispose();
                m_objSQLiteConnection = null;
            }//if(m_objSQLiteConnection...

            if (m_SQLiteDataAdapter != null)
            {
                m_SQLiteDataAdapter.Dispose();
                m_SQLiteDataAdapter = null;
            }

            if (m_SQLiteCmdBldr != null)
            {
                m_SQLiteCmdBldr.Dispose();
                m_SQLiteCmdBldr = null;
            }

            // Only Dispose releases the transaction; CloseDatabase leaves it in place.
            if (m_SQLiteTransaction != null)
            {
                m_SQLiteTransaction.Dispose();
                m_SQLiteTransaction = null;
            }
        }
    }
}
