/*
 * Wraps a System.Data.SQLite connection for the scan engine's databases. The CreateConnection and
 * CreateConnectionString overloads build a string with a file path, Version=3, pooling and the New
 * and Compress flags, and the query helpers run text or parameterized SQL against the shared
 * m_sqliteConnection. Parameterized helpers take parallel arrays of names, type codes 1 (string),
 * 2 (number) and 3 (date), and string values, and bind each one as '@' plus the name, so the
 * caller's SQL must use those placeholders. A separate path, FillBlankDataSet followed by
 * UpdateViaDataSet, works on oConnection and keeps its adapter and DataSet in public fields
 * between the two calls. Many helpers log failures through CUtils.WriteToFile and return an empty
 * or zero result, while getCount, getMax with a where clause, getSpywareMax, updateData and
 * deleteData let exceptions reach the caller.
 */
using System;
using System.IO;
using System.Data;
using System.Data.SQLite;
namespace ScanEngine.Data
{
	public class cSQliteFunction
	{
		/// <summary>
		/// The values match the raw type codes 1, 2 and 3 that the parameter loops compare against,
		/// though those loops test the bytes directly rather than this enum.
		/// </summary>
		public enum DataType : int
		{
			String = 0x1,
			Number = 0x2,
			DateTime = 0x3
		}

		/// <summary>
		/// This is the connection that nearly every helper uses. The constructors, CreateConnection
		/// and the DatabaseConnection setter replace it or re-point it.
		/// </summary>
		private SQLiteConnection m_sqliteConnection;

		/// <summary>
		/// Most helpers overwrite this field with a fresh command. IsFieldExists reads its
		/// CommandType, so it has to stay non-null, which the constructors ensure.
		/// </summary>
		private SQLiteCommand m_sqliteCmd;

		private SQLiteCommand m_sqlConfigureCmd;

		/// <summary>
		/// SelectData, getCount, getSpywareMax and getDateTime assign a new DataSet here. A DataSet
		/// that was returned earlier keeps its rows, and the field holds only the newest one.
		/// </summary>
		public DataSet ds;

		private SQLiteDataAdapter m_sqlDa;

		/// <summary>
		/// getSpywareMax never returns less than this floor. 0x186A0 is 100000.
		/// </summary>
		public uint uiMinId;

		private string m_strUserName;

		private string m_strPassword;

		private bool m_bCompressDatabase;

		private bool m_bCreateNew;

		/// <summary>
		/// Only FillBlankDataSet and UpdateViaDataSet use this connection. The constructors create
		/// it with no connection string, so a caller has to set one before FillBlankDataSet, for
		/// example from CreateConnectionString.
		/// </summary>
		public SQLiteConnection oConnection;

		public SQLiteCommand oCommand;

		/// <summary>
		/// Built on oAdatpter so that the adapter's Update can generate INSERT, UPDATE and DELETE
		/// commands from the SELECT. The selected columns need a primary key or unique column for
		/// that to work.
		/// </summary>
		public SQLiteCommandBuilder oCommandBuilder;

		public SQLiteDataAdapter oAdatpter;

		public DataSet oDsUpdate;

		ScanEngine.Utils.CUtils m_cUtility;

		/// <summary>
		/// Defaults both compression and create-new to true. The connection ends up with an empty
		/// connection string, so CreateConnection or DatabaseConnectionString must be called before
		/// any query.
		/// </summary>
		public cSQliteFunction()
		{
			this.m_sqliteConnection = new SQLiteConnection();
			this.m_sqliteCmd = new SQLiteCommand();
			this.m_sqlConfigureCmd = new SQLiteCommand();
			this.m_sqlDa = new SQLiteDataAdapter();
			this.uiMinId = 0x186A0;
			this.oConnection = new SQLiteConnection();
			this.m_cUtility = new ScanEngine.Utils.CUtils();
			m_strUserName = @"<db-user>";
			m_strPassword = @"<db-password>";

			m_bCompressDatabase = true;
			m_bCreateNew = true;

			string connectionString = string.Empty;
			this.m_sqliteConnection = new SQLiteConnection(connectionString);
		}

		/// <summary>
		/// Here m_bCompressDatabase and m_bCreateNew keep their default of false and the user name
		/// and password stay null. The shorter CreateConnection overloads called after this
		/// constructor therefore produce New=False;Compress=False.
		/// </summary>
		public cSQliteFunction(string connectionString)
		{
			this.m_sqliteConnection = new SQLiteConnection();
			this.m_sqliteCmd = new SQLiteCommand();
			this.m_sqlConfigureCmd = new SQLiteCommand();
			this.m_sqlDa = new SQLiteDataAdapter();
			this.uiMinId = 0x186A0;
			this.oConnection = new SQLiteConnection();
			this.m_cUtility = new ScanEngine.Utils.CUtils();
			this.m_sqliteConnection = new SQLiteConnection(connectionString);
		}
		public string DatabaseConnectionString
		{
			get
			{
				return this.m_sqliteConnection.ConnectionString;
			}
			set
			{
				this.m_sqliteConnection.ConnectionString = value;
			}
		}
		public SQLiteConnection DatabaseConnection
		{
			get
			{
				return this.m_sqliteConnection;
			}
			set
			{
				this.m_sqliteConnection = value;
			}
		}
		public bool IsCompressed
		{
			get
			{
				return this.m_bCompressDatabase;
			}
			set
			{
				this.m_bCompressDatabase = value;
			}
		}

		public bool CreateNew
		{
			get
			{
				return this.m_bCreateNew;
			}
			set
			{
				this.m_bCreateNew = value;
			}
		}

		/// <summary>
		/// Each shorter overload fills in the missing arguments and forwards to the six-argument
		/// version. This one takes its folder from cGlobal.DATABASE_PATH.
		/// </summary>
		public void CreateConnection(string databaseName, bool IsCompressed, bool CreateNew)
		{
			this.CreateConnection(ScanEngine.cGlobal.DATABASE_PATH, databaseName, IsCompressed, CreateNew, m_strUserName, m_strPassword);
		}

		public void CreateConnection(string DatabasePath, string databaseName, bool IsCompressed, bool CreateNew)
		{
			this.CreateConnection(DatabasePath, databaseName, IsCompressed, CreateNew, m_strUserName, m_strPassword);
		}

		public void CreateConnection(string DatabasePath, string databaseName)
		{
			this.CreateConnection(DatabasePath, databaseName, m_bCompressDatabase, m_bCreateNew, m_strUserName, m_strPassword);
		}

		/// <summary>
		/// Splits at the last backslash only. "C:\data\scan.db" gives path "C:\data" and name
		/// "scan.db", while a plain "scan.db" is placed under cGlobal.DATABASE_PATH. The stored
		/// compress and create-new flags are used.
		/// </summary>
		public void CreateConnection(string DatabaseFullPath)
		{
			string DatabasePath = string.Empty;
			string DatabaseName = string.Empty;

			if (DatabaseFullPath.Contains("\\"))
			{
				DatabasePath = DatabaseFullPath.Substring(0, DatabaseFullPath.LastIndexOf("\\"));
				DatabaseName = DatabaseFullPath.Substring(DatabaseFullPath.LastIndexOf("\\") + 1);
			}
			else
			{
				DatabasePath = ScanEngine.cGlobal.DATABASE_PATH;
				DatabaseName = DatabaseFullPath;
			}
			this.CreateConnection(DatabasePath, DatabaseName, m_bCompressDatabase, m_bCreateNew, m_strUserName, m_strPassword);
		}

		/// <summary>
		/// Booleans format as True or False. For example, path "C:\db", name "a.db", CreateNew true
		/// and IsCompressed false give "Data
		/// Source=C:\db\a.db;Version=3;Pooling=True;New=True;Compress=False;".
		/// </summary>
		public void CreateConnection(string DatabasePath, string databaseName, bool IsCompressed, bool CreateNew, string sUserName, string sPassword)
		{
			string connectionString = string.Format(@"Data Source={0};Version=3;Pooling=True;New={1};Compress={2};", Path.Combine(DatabasePath, databaseName), CreateNew, IsCompressed);
			// When there is no connection yet, a new one is created with this string and left
			// closed.
			if (this.m_sqliteConnection == null)
			{
				this.m_sqliteConnection = new SQLiteConnection(connectionString);
				return;
			}
			// ADO.NET allows ConnectionString to change only while the connection is closed, so an
			// open connection is closed first.
			if (this.m_sqliteConnection.State == ConnectionState.Open)
			{
				this.m_sqliteConnection.Close();
			}
			this.m_sqliteConnection.ConnectionString = connectionString;
		}

		/// <summary>
		/// These overloads build the same string as CreateConnection but do not touch any
		/// connection, so the result can be given to oConnection or to another SQLiteConnection.
		/// </summary>
		public string CreateConnectionString(string databaseName, bool IsCompressed, bool CreateNew)
		{
			return this.CreateConnectionString(ScanEngine.cGlobal.DATABASE_PATH, databaseName, IsCompressed, CreateNew, m_strUserName, m_strPassword);
		}

		public string CreateConnectionString(string DatabasePath, string databaseName, bool IsCompressed, bool CreateNew)
		{
			return this.CreateConnectionString(DatabasePath, databaseName, IsCompressed, CreateNew, m_strUserName, m_strPassword);
		}

		public string CreateConnectionString(string DatabasePath, string databaseName)
		{
			return this.CreateConnectionString(DatabasePath, databaseName, m_bCompressDatabase, m_bCreateNew, m_strUserName, m_strPassword);
		}

		/// <summary>
		/// Uses the same last-backslash split as CreateConnection(string). Example: "D:\x\rules.db"
		/// gives "D:\x" and "rules.db".
		/// </summary>
		public string CreateConnectionString(string DatabaseFullPath)
		{
			string DatabasePath = string.Empty;
			string DatabaseName = string.Empty;

			if (DatabaseFullPath.Contains(@"\"))
			{
				DatabasePath = DatabaseFullPath.Substring(0, DatabaseFullPath.LastIndexOf(@"\"));
				DatabaseName = DatabaseFullPath.Substring(DatabaseFullPath.LastIndexOf(@"\") + 1);
			}
			else
			{
				DatabasePath = ScanEngine.cGlobal.DATABASE_PATH;
				DatabaseName = DatabaseFullPath;
			}
			return this.CreateConnectionString(DatabasePath, DatabaseName, m_bCompressDatabase, m_bCreateNew, m_strUserName, m_strPassword);
		}

		public string CreateConnectionString(string DatabasePath, string databaseName, bool IsCompressed, bool CreateNew, string sUserName, string sPassword)
		{
			return string.Format(@"Data Source={0};Version=3;Pooling=True;New={1};Compress={2};", Path.Combine(DatabasePath, databaseName), CreateNew, IsCompressed);
		}

		/// <summary>
		/// Fills oDsUpdate from sQuery through oConnection, and the adapter opens and closes that
		/// connection itself. The adapter and command builder stay in fields so that rows the
		/// caller edits in oDsUpdate.Tables[0] can later be written back by UpdateViaDataSet.
		/// </summary>
		public void FillBlankDataSet(string sQuery)
		{
			try
			{
				this.oDsUpdate = new DataSet();
				this.oCommand = new SQLiteCommand(sQuery, this.oConnection);
				this.oAdatpter = new SQLiteDataAdapter(this.oCommand);
				this.oCommandBuilder = new SQLiteCommandBuilder(this.oAdatpter);
				this.oAdatpter.Fill(this.oDsUpdate);
			}
			catch (Exception exp)
			{
				this.m_cUtility.WriteToFile("cSQlitefunction|FillBlankDataSet: " + exp.Message);
			}
		}

		/// <summary>
		/// Returns false without touching the database when FillBlankDataSet has not produced a
		/// DataSet or its first table holds no rows. It returns true only after the commit, and any
		/// exception is logged and gives false.
		/// </summary>
		public bool UpdateViaDataSet()
		{
			bool bRetValue = false;

			try
			{
				if (this.oDsUpdate == null)
				{
					return false;
				}
				if (this.oDsUpdate.Tables[0].Rows.Count == 0)
				{
					return false;
				}
				// oConnection must be closed at this point, because opening an already open
				// connection throws and the catch below turns that into false.
				this.oConnection.Open();

				// The adapter's generated commands run on the same connection, so all changes to
				// the first table are committed together. oDsUpdate is disposed afterwards, and a
				// second update needs a new FillBlankDataSet.
				using (SQLiteTransaction myTrans = this.oConnection.BeginTransaction())
				{
					this.oAdatpter.Update(this.oDsUpdate.Tables[0]);
					myTrans.Commit();
					this.oDsUpdate.Dispose();
					bRetValue = true;
				}
				this.oConnection.Close();
			}
			catch (Exception exp)
			{
				this.m_cUtility.WriteToFile("cSQlitefunction|UpdateViaDataSet: " + exp.Message);
			}

			return bRetValue;
		}

		/// <summary>
		/// The adapter opens m_sqliteConnection for the fill if it is closed and restores its prior
		/// state. On error the exception is logged and the same empty DataSet is returned, so a
		/// caller that reads Tables[0] should check the table count first.
		/// </summary>
		public DataSet SelectData(string sSqlQuery)
		{
			this.ds = new DataSet();
			try
			{
				this.ds.Clear();
				SQLiteDataAdapter _sqlda = new SQLiteDataAdapter();
				this.m_sqliteCmd = new SQLiteCommand(sSqlQuery, this.m_sqliteConnection);
				SQLiteDataAdapter m_sqlDa = new SQLiteDataAdapter(this.m_sqliteCmd);
				m_sqlDa.Fill(this.ds);
				this.m_sqliteCmd.Dispose();
				return this.ds;
			}
			catch (Exception exp)
			{
				this.m_cUtility.WriteToFile(string.Format("DB Data Select: {0} \n{1}", sSqlQuery, exp));
				return this.ds;
			}
		}

		/// <summary>
		/// Opens the connection only if it is closed and leaves it open, because the returned
		/// reader needs it. The caller must dispose the reader, since the other helpers close the
		/// connection when they start. Returns null on failure.
		/// </summary>
		public SQLiteDataReader SelectDataReader(string sSqlQuery)
		{
			SQLiteDataReader dr = null;
			try
			{
				this.m_sqliteCmd = new SQLiteCommand(sSqlQuery, this.m_sqliteConnection);

				if (this.m_sqliteConnection.State == ConnectionState.Closed)
				{
					this.m_sqliteConnection.Open();
				}

				dr = this.m_sqliteCmd.ExecuteReader();
				return dr;
			}
			catch (Exception exp)
			{
				this.m_cUtility.WriteToFile(string.Format("DB Data Select: {0} \n{1}", sSqlQuery, exp));
				return dr;
			}
		}

		public DataSet SelectData(string sSqlQuery, string sWhere, string[] sFieldName, byte[] byFieldType, string[] sFieldValue)
		{
			this.ds = new DataSet();

			this.ds.Clear();

			string qry = "";
			try
			{
				if (sFieldName.Length == byFieldType.Length && byFieldType.Length == sFieldValue.Length)
				{
					qry = sSqlQuery + " " + sWhere;

					this.m_sqliteCmd = new SQLiteCommand(qry, this.m_sqliteConnection);

					//add parametes
					for (byte i = 0; i < sFieldValue.Length; i++)
					{
						// A type code outside 1 to 3 adds no parameter, so any placeholder that
						// refers to it has no value.
						if (byFieldType[i] == 1)
						{
							this.m_sqliteCmd.Parameters.Add("@" + sFieldName[i], DbType.AnsiStringFixedLength, 4000).Value = Convert.ToString(sFieldValue[i]);
						}
						else if (byFieldType[i] == 2)
						{
							// The parameter is declared as Double, but the value goes through
							// Convert.ToInt32. "12" binds 12, while "12.5" throws a
							// FormatException, which is logged and returns an empty DataSet.
							this.m_sqliteCmd.Parameters.Add("@" + sFieldName[i], DbType.Double).Value = Convert.ToInt32(sFieldValue[i]);
						}
						else if (byFieldType[i] == 3)
						{
							this.m_sqliteCmd.Parameters.Add("@" + sFieldName[i], DbType.DateTime).Value = Convert.ToDateTime(sFieldValue[i]);
						}
					}

					this.m_sqlDa = new SQLiteDataAdapter(this.m_sqliteCmd);
					this.m_sqlDa.Fill(this.ds);

					return this.ds;
				}
				else
				{
					return this.ds;
				}
			}
			catch (Exception exp)
			{
				this.m_cUtility.WriteToFile(string.Format("DB Data Select: {0}\n{1}\n{2}", sSqlQuery, sWhere, exp));
				return this.ds;
			}
		}

		/// <summary>
		/// Aliasing COUNT as RECORDCOUNT lets the value be read by name. COUNT skips NULLs in
		/// sFieldName, so passing "*" counts every row. There is no try block, so an unknown table
		/// or column throws to the caller.
		/// </summary>
		public uint getCount(string sTableName, string sFieldName)
		{
			this.ds = new DataSet();
			uint iCount = 0u;

			using (SQLiteDataAdapter sqlData = new SQLiteDataAdapter(new SQLiteCommand("SELECT COUNT(" + sFieldName + ") AS RECORDCOUNT " + "FROM " + sTableName, this.m_sqliteConnection)))
			{
				sqlData.Fill(this.ds);
				if (this.ds.Tables[0].Rows.Count > 0)
				{
					iCount = Convert.ToUInt32(this.ds.Tables[0].Rows[0]["RECORDCOUNT"]);
				}
			}
			this.ds.Clear();
			return iCount;
		}

		/// <summary>
		/// sWhere must include the WHERE keyword itself. Example: ("Files", "Id", "WHERE Status =
		/// 1") runs "SELECT count(Id) FROM Files WHERE Status = 1".
		/// </summary>
		public uint getCount(string sTableName, string sFieldName, string sWhere)
		{
			string qry = "";

			qry = "SELECT count(" + sFieldName + ") " + "FROM " + sTableName;

			if (sWhere != string.Empty)
			{
				qry = qry + " " + sWhere;
			}
			this.m_sqliteCmd = new SQLiteCommand(qry, this.m_sqliteConnection);
			
			
			// The same pattern is used throughout: close the connection if it is open, reopen it,
			// run the command, then close again, so each call starts from a freshly opened
			// connection.
			if (this.m_sqliteConnection.State == ConnectionState.Open)
			{
				this.m_sqliteConnection.Close();
			}
			this.m_sqliteConnection.Open();
			uint getCount = Convert.ToUInt32(this.m_sqliteCmd.ExecuteScalar());
			this.m_sqliteConnection.Close();
			return getCount;
		}

		/// <summary>
		/// Convert.ToUInt32 gives 0 when the query returns no row and throws when the result is
		/// NULL, negative or non-numeric text. Those failures are logged and also return 0, so a 0
		/// result cannot be told apart from an error.
		/// </summary>
		public uint getScalar(string Command)
		{
			uint iCount = 0u;
			try
			{
				this.m_sqliteCmd = new SQLiteCommand(Command, this.m_sqliteConnection);
				if (this.m_sqliteConnection.State == ConnectionState.Open)
				{
					this.m_sqliteConnection.Close();
				}
				this.m_sqliteConnection.Open();
				iCount = Convert.ToUInt32(this.m_sqliteCmd.ExecuteScalar());
				this.m_sqliteConnection.Close();
				this.m_sqliteCmd.Dispose();
				return iCount;
			}
			catch (Exception exp)
			{
				this.m_cUtility.WriteToFile(string.Format("DB GetScaler: {0}\n{1}", Command, exp.Message));
				if (this.m_sqliteConnection.State == ConnectionState.Open)
				{
					this.m_sqliteConnection.Close();
				}
				return iCount;
			}
		}

		/// <summary>
		/// A NULL or missing result comes back as an empty string, since Convert.ToString maps both
		/// null and DBNull to "". Errors are logged and also give "".
		/// </summary>
		public string getScalarString(string Command)
		{
			string strRetVal = string.Empty;
			try
			{
				this.m_sqliteCmd = new SQLiteCommand(Command, this.m_sqliteConnection);
				if (this.m_sqliteConnection.State == ConnectionState.Open)
				{
					this.m_sqliteConnection.Close();
				}
				this.m_sqliteConnection.Open();
				strRetVal = Convert.ToString(this.m_sqliteCmd.ExecuteScalar());
				this.m_sqliteConnection.Close();
				this.m_sqliteCmd.Dispose();
				return strRetVal;
			}
			catch (Exception exp)
			{
				if (this.m_sqliteConnection.State == ConnectionState.Open)
				{
					this.m_sqliteConnection.Close();
				}
				this.m_cUtility.WriteToFile(string.Format("DB GetScalarString: {0}\n{1}", Command, exp.Message));
				return strRetVal;
			}
		}

		/// <summary>
		/// On an empty table max() is NULL, and converting that DBNull throws. The error is logged
		/// and 0 is returned, so an empty table gives 0 along with a log entry.
		/// </summary>
		public uint getMax(string sTableName, string sFieldName)
		{
			uint iMaxId = 0u;
			try
			{
				string qry = "SELECT max(" + sFieldName + ") " + "from " + sTableName;
				this.m_sqliteCmd = new SQLiteCommand(qry, this.m_sqliteConnection);
				if (this.m_sqliteConnection.State == ConnectionState.Open)
				{
					this.m_sqliteConnection.Close();
				}
				this.m_sqliteConnection.Open();
				iMaxId = Convert.ToUInt32(this.m_sqliteCmd.ExecuteScalar());
				this.m_sqliteConnection.Close();
				return iMaxId;
			}
			catch (Exception exp)
			{
				if (this.m_sqliteConnection.State == ConnectionState.Open)
				{
					this.m_sqliteConnection.Close();
				}
				this.m_cUtility.WriteToFile(string.Format("DB GetMax: {0}\n{1}", sTableName, exp.Message));
				return iMaxId;
			}
		}

		public uint getMax(string sTableName, string sFieldName, string sWhere)
		{
			// With no matching row max() is NULL; ifnull makes that 0, which callers read as none.
			string qry = "SELECT ifnull(max(" + sFieldName + "), 0) " + "FROM " + sTableName;
			// sWhere must supply its own WHERE keyword. A null sWhere passes this test and only
			// adds a trailing space.
			if (sWhere != "")
			{
				qry = qry + " " + sWhere;
			}
			this.m_sqliteCmd = new SQLiteCommand(qry, this.m_sqliteConnection);
			if (this.m_sqliteConnection.State == ConnectionState.Open)
			{
				this.m_sqliteConnection.Close();
			}
			this.m_sqliteConnection.Open();
			uint getCount = Convert.ToUInt32(this.m_sqliteCmd.ExecuteScalar());
			this.m_sqliteConnection.Close();
			return getCount;
		}

		/// <summary>
		/// Worked cases: a stored max of 500 is raised to uiMinId, 100000, while a max of 150000 is
		/// returned unchanged. An empty table gives a NULL max, which takes the else branch and
		/// returns 200000.
		/// </summary>
		public uint getSpywareMax(string sTableName, string sFieldName)
		{
			this.ds = new DataSet();

			string qry;
			uint iMaxId = 0u;

			qry = "SELECT max(" + sFieldName + ") AS SPYWAREMAX " + "FROM " + sTableName;

			// This is the max id value
			this.m_sqliteCmd = new SQLiteCommand(qry, this.m_sqliteConnection);
			this.m_sqlDa = new SQLiteDataAdapter(this.m_sqliteCmd);
			this.m_sqlDa.Fill(this.ds);

			// A max() query always returns exactly one row, so row 0 exists and only its value can
			// be NULL.
			if (!(this.ds.Tables[0].Rows[0]["SPYWAREMAX"] is DBNull))
			{
				iMaxId = Convert.ToUInt32(this.ds.Tables[0].Rows[0]["SPYWAREMAX"]);

				if (iMaxId < this.uiMinId)
				{
					iMaxId = this.uiMinId;
				}
			}
			else
			{
				iMaxId = 200000;
			}

			this.ds.Clear();
			return iMaxId;
		}

		public uint insertData(string sTableName, string[] sFieldName, byte[] sFieldType, string[] sFieldValue)
		{
			try
			{
				string qry = "";

				string fieldNames = "";
				string paramNames = "";

				for (int i = 0; i < sFieldValue.Length; i++)
				{
					if (i != sFieldValue.Length - 1)
					{
						fieldNames = fieldNames + Convert.ToString(sFieldName[i]) + ", ";
						paramNames = paramNames + "@" + Convert.ToString(sFieldName[i]) + ",";
					}
					else
					{
						fieldNames = fieldNames + Convert.ToString(sFieldName[i]);
						paramNames = paramNames + "@" + Convert.ToString(sFieldName[i]);
					}
				}

				//if parameters recieved are not null and not empty then
				if (paramNames != "" && paramNames != null && sTableName != "")
				{
					qry = "INSERT INTO " + sTableName + " (" + fieldNames + ") " + "VALUES (" + paramNames + ") ";

					this.m_sqliteCmd = this.m_sqliteConnection.CreateCommand();

					//give the query to command object
					this.m_sqliteCmd.CommandText = qry;

					//create parameters and assign values to the parameters
					for (byte i = 0; i < sFieldValue.Length; i++)
					{
						// Comparing the byte's decimal text with "1" is the same as comparing the
						// byte with 1.
						if (Convert.ToString(sFieldType[i]) == "1")
						{
							this.m_sqliteCmd.Parameters.Add("@" + Convert.ToString(sFieldName[i]), DbType.AnsiStringFixedLength, 5000).Value = Convert.ToString(sFieldValue[i]);
						}
						else if (Convert.ToString(sFieldType[i]) == "2")
						{
							// For numeric fields, an empty string stores NULL and "true" or
							// "false" in any case store 1 or 0. Any other text must parse as Int32
							// or the insert is abandoned and logged.
							if (sFieldValue[i].ToString() != string.Empty)
							{
								if (sFieldValue[i].ToString().ToLower() == "true")
									this.m_sqliteCmd.Parameters.Add("@" + Convert.ToString(sFieldName[i]), DbType.Double).Value = 1;
								else if (sFieldValue[i].ToString().ToLower() == "false")
									this.m_sqliteCmd.Parameters.Add("@" + Convert.ToString(sFieldName[i]), DbType.Double).Value = 0;
								else
									this.m_sqliteCmd.Parameters.Add("@" + Convert.ToString(sFieldName[i]), DbType.Double).Value = Convert.ToInt32(sFieldValue[i]);
							}
							else
							{
								this.m_sqliteCmd.Parameters.Add("@" + Convert.ToString(sFieldName[i]), DbType.Double).Value = DBNull.Value;
							}
						}
						else if (Convert.ToString(sFieldType[i]) == "3")
						{
							this.m_sqliteCmd.Parameters.Add("@" + Convert.ToString(sFieldName[i]), DbType.DateTime).Value = Convert.ToDateTime(sFieldValue[i]);
						}
					}
					if (this.m_sqliteConnection.State == ConnectionState.Open)
					{
						this.m_sqliteConnection.Close();
					}
					this.m_sqliteConnection.Open();
					int x = this.m_sqliteCmd.ExecuteNonQuery();
					this.m_sqliteConnection.Close();
					this.m_sqliteCmd.Dispose();
					return (uint)x;
				}
				else //parameters recieved are null or empty so return zero
				{
					return 0u;
				}
			}
			catch (Exception exp)
			{
				this.m_cUtility.WriteToFile(string.Format("DB InserData: {0}\n{1}", sTableName, exp.ToString()));
				this.m_sqliteConnection.Close();
				if (this.m_sqliteCmd != null)
				{
					this.m_sqliteCmd.Dispose();
				}
				return 0u;
			}
		}

		/// <summary>
		/// Reads the Data Source value from the connection string. When that file does not exist it
		/// returns false before Open, which would otherwise create a new empty database file there.
		/// </summary>
		public bool doesTableExist(string tableName)
		{
			bool retValue = false;

			try
			{
				string strConn = this.m_sqliteConnection.ConnectionString.ToLower();

				if (strConn.IndexOf(@"data source=") != -1)
				{
					strConn = strConn.Substring(strConn.IndexOf(@"data source=") + @"data source=".Length);
					// This assumes a ';' follows the path, which is what the builder strings above
					// always produce. Without one, Substring throws, the error is logged, and
					// false is returned.
					strConn = strConn.Substring(0, strConn.IndexOf(@";"));

					if (File.Exists(strConn) == false)
					{
						return false;
					}
				}

				using (SQLiteCommand cmd = new SQLiteCommand(this.m_sqliteConnection))
				{
					if (this.m_sqliteConnection.State == ConnectionState.Open)
					{
						this.m_sqliteConnection.Close();
					}
					this.m_sqliteConnection.Open();
					// Looks the name up in sqlite_master with a bound parameter, and any returned
					// row means the table exists.
					cmd.CommandText = "SELECT name FROM sqlite_master WHERE type='table' AND name=@tableName;";
					cmd.Parameters.AddWithValue("@tableName", tableName.ToLower());

					SQLiteDataReader reader = cmd.ExecuteReader();
					if (reader.HasRows)
					{
						retValue = true;
					}
					else
					{
						retValue = false;
					}
					reader.Dispose();
					this.m_sqliteConnection.Close();
					cmd.Dispose();
				}
			}
			catch (Exception exp)
			{
				this.m_cUtility.WriteToFile(string.Format("DB doesTableExist: {0}\n{1}", tableName, exp.Message));
				retValue = false;
			}

			return retValue;
		}

		public uint updateData(string sTableName, string[] aFieldNames, byte[] aFieldTypes, string[] aFieldValues, string sWhere, string[] aWhereFieldNames, byte[] aWhereFieldTypes, string[] aWhereFieldValues)
		{
			string qry = "";

			string sFields = "";

			for (byte i = 0; i < aFieldValues.Length; i++)
			{
				if (i != aFieldValues.Length - 1)
				{
					sFields = sFields + aFieldNames[i] + " = @" + aFieldNames[i] + ",";
				}
				else
				{
					sFields = sFields + aFieldNames[i] + " = @" + aFieldNames[i];
				}
			}

			qry = "UPDATE " + sTableName + " " + "SET " + sFields + " " + sWhere;

			this.m_sqliteCmd = this.m_sqliteConnection.CreateCommand();

			//give the query to command object
			this.m_sqliteCmd.CommandText = qry;

			//create parameters and assign values to the parameters
			for (byte i = 0; i < aFieldValues.Length; i++)
			{
				if (aFieldTypes[i] == 1)
				{
					this.m_sqliteCmd.Parameters.Add("@" + aFieldNames[i], DbType.AnsiStringFixedLength).Value = Convert.ToString(aFieldValues[i]);
				}
				else if (aFieldTypes[i] == 2)
				{
					// Numeric SET values follow the same rules as in insertData: "true" or "false"
					// become 1 or 0 and other text is parsed as Int32. There is no empty-string
					// case here, so an empty value throws.
					if (aFieldValues[i].ToString().ToLower() == "true")
						this.m_sqliteCmd.Parameters.Add("@" + Convert.ToString(aFieldNames[i]), DbType.Double).Value = 1;
					else if (aFieldValues[i].ToString().ToLower() == "false")
						this.m_sqliteCmd.Parameters.Add("@" + Convert.ToString(aFieldNames[i]), DbType.Double).Value = 0;
					else
						this.m_sqliteCmd.Parameters.Add("@" + Convert.ToString(aFieldNames[i]), DbType.Double).Value = Convert.ToInt32(aFieldValues[i]);
				}
				else if (aFieldTypes[i] == 3)
				{
					this.m_sqliteCmd.Parameters.Add("@" + aFieldNames[i], DbType.DateTime).Value = Convert.ToDateTime(aFieldValues[i]);
				}
			}

			// Where values are bound as the raw strings under the declared DbType, with no Int32
			// or DateTime conversion, unlike the SET values above.
			for (byte i = 0; i < aWhereFieldValues.Length; i++)
			{
				if (aWhereFieldTypes[i] == 1)
				{
					this.m_sqliteCmd.Parameters.Add("@" + aWhereFieldNames[i], DbType.AnsiStringFixedLength).Value = aWhereFieldValues[i];
				}
				else if (aWhereFieldTypes[i] == 2)
				{
					this.m_sqliteCmd.Parameters.Add("@" + aWhereFieldNames[i], DbType.Double).Value = aWhereFieldValues[i];
				}
				else if (aWhereFieldTypes[i] == 3)
				{
					this.m_sqliteCmd.Parameters.Add("@" + aWhereFieldNames[i], DbType.DateTime).Value = aWhereFieldValues[i];
				}
			}

			//if query recieved as parameter is not null or empty then
			if (sTableName != "")
			{
				if (this.m_sqliteConnection.State != ConnectionState.Closed)
				{
					this.m_sqliteConnection.Close();
				}

				this.m_sqliteConnection.Open();
				int x = this.m_sqliteCmd.ExecuteNonQuery();
				this.m_sqliteConnection.Close();

				return (uint)x;
			}
			else //query recieved as parameter is null or empty then
			{
				return 0u;
			}
		}

		/// <summary>
		/// The statement is "DELETE FROM", the table and sWhere. An empty sWhere removes every row
		/// in the table. Parameters are converted the same way as in the parameterized SelectData.
		/// </summary>
		public uint deleteData(string sTableName, string sWhere, string[] aFieldNames, byte[] aFieldTypes, string[] aFieldValues)
		{
			string qry = "";
			qry = "DELETE FROM " + sTableName + " " + sWhere;
			this.m_sqliteCmd = this.m_sqliteConnection.CreateCommand();

			//give the query to command object
			this.m_sqliteCmd.CommandText = qry;

			//create parameters and assign values to the parameters
			for (byte i = 0; i < aFieldValues.Length; i++)
			{
				if (aFieldTypes[i] == 1)
				{
					this.m_sqliteCmd.Parameters.Add("@" + Convert.ToString(aFieldNames[i]), DbType.AnsiStringFixedLength, 4000).Value = Convert.ToString(aFieldValues[i]);
				}
				else if (aFieldTypes[i] == 2)
				{
					this.m_sqliteCmd.Parameters.Add("@" + Convert.ToString(aFieldNames[i]), DbType.Double).Value = Convert.ToInt32(aFieldValues[i]);
				}
				else if (aFieldTypes[i] == 3)
				{
					this.m_sqliteCmd.Parameters.Add("@" + Convert.ToString(aFieldNames[i]), DbType.DateTime).Value = Convert.ToDateTime(aFieldValues[i]);
				}
			}

			//if query recieved as parameter is not null or empty then
			if (sTableName != "")
			{
				if (this.m_sqliteConnection.State != ConnectionState.Closed)
				{
					this.m_sqliteConnection.Close();
				}
				this.m_sqliteConnection.Open();
				int x = this.m_sqliteCmd.ExecuteNonQuery();
				this.m_sqliteConnection.Close();
				return (uint)x;
			}
			else //query recieved as parameter is null or empty then
			{
				return 0u;
			}
		}

        /// <summary>
        /// Check the field present or not
        /// </summary>
        /// <param name="sTableName">Table Name</param>
        /// <param name="sFieldName">Field Name</param>
        /// <returns>True if present, otherwise False</returns>
        public bool IsFieldExists(string sTableName, string sFieldName)
        {
            // Column presence comes from the schema the adapter builds while filling dtTable from
            // select *, which also loads every row of the table. Any error, including an unknown
            // table, returns false without logging.
            bool retVal = false;
            CommandType enCmdType = this.m_sqliteCmd.CommandType;

            try
            {
                if (this.m_sqliteConnection.State != ConnectionState.Closed)
                    this.m_sqliteConnection.Close();
                this.m_sqliteConnection.Open();

                SQLiteDataAdapter sqltable = new SQLiteDataAdapter("select * from " + sTableName, m_sqliteConnection);
                DataTable dtTable = new DataTable();
                sqltable.Fill(dtTable);
                sqltable.Dispose();

                // DataColumnCollection.Contains ignores case, so "ID" matches a column named "Id".
                if (dtTable != null)
                    if (dtTable.Columns != null)
                        if (dtTable.Columns.Contains(sFieldName))
                            retVal = true;

                dtTable.Dispose();
                dtTable = null;
            }
            catch (Exception)
            {
                return false;
            }

            this.m_sqliteCmd.CommandType = enCmdType;

            return retVal;
        }

		/// <summary>
		/// Runs any non-query statement as written and returns the number of affected rows. An
		/// empty string returns 0 without touching the connection.
		/// </summary>
		public uint deleteData(string sQuery)
		{
			if (sQuery != "")
			{
				this.m_sqliteCmd = this.m_sqliteConnection.CreateCommand();

				//give the query to command object
				this.m_sqliteCmd.CommandText = sQuery;

				if (this.m_sqliteConnection.State != ConnectionState.Closed)
				{
					this.m_sqliteConnection.Close();
				}
				this.m_sqliteConnection.Open();
				int x = this.m_sqliteCmd.ExecuteNonQuery();
				this.m_sqliteConnection.Close();
				this.m_sqliteCmd.Dispose();
				return (uint)x;
			}
			else //query recieved as parameter is null or empty then
			{
				return 0u;
			}
		}

		/// <summary>
		/// SQLite returns local time as "YYYY-MM-DD HH:MM:SS", which Convert.ToDateTime parses. If
		/// SelectData fails, its empty DataSet makes the Tables[0] lookup throw.
		/// </summary>
		public DateTime getDateTime()
		{
			this.ds = SelectData("SELECT datetime('now','localtime') as DateTime ");
			return Convert.ToDateTime(this.ds.Tables[0].Rows[0]["DateTime"]);
		}

		public DateTime getDateTime(byte byDateFormat)
		{
			try
			{
				// The byte is written as decimal digits after '%', so 5 produces
				// STRFTIME('%5','now'). 'now' is evaluated without the localtime modifier. Only a
				// SQLiteException falls back to DateTime.Now.
				this.ds = SelectData("SELECT STRFTIME(" + "'" + "%" + byDateFormat + "'," + "'now'" + ") AS DATETIME");
				return Convert.ToDateTime(this.ds.Tables[0].Rows[0]["DATETIME"]);
			}
			catch (SQLiteException)
			{
				return DateTime.Now;
			}
		}

		/// <summary>
		/// Reads the whole file into memory as the blob value. The length is cast to int, and an
		/// unreadable file is logged and gives null.
		/// </summary>
		public byte[] GetYARABlobData(string filePath)
		{
			try
			{
				FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read);
				BinaryReader br = new BinaryReader(fs);
				byte[] s = br.ReadBytes((int)fs.Length);
				br.Close();
				fs.Close();
				return s;
			}
			catch (Exception exp)
			{
				this.m_cUtility.WriteToFile(string.Format("YARA Blob Create: {0}", exp.Message));
			}

			return null;
		}

		public uint insertYARARules(int nVersion, string filePath)
		{
			int noOfRowsAffected = 0;
			try
			{
				if  (this.m_sqliteConnection.State != ConnectionState.Closed)
				{
					this.m_sqliteConnection.Close();
				}
				this.m_sqliteConnection.Open();
                // The SQL text comes from QueryStore.SP_YARARULESINSERT and must declare
                // @V_VERSION and @V_DATA. Despite the name, the command runs as plain text, and
                // the connection opened above is left open afterwards.
                using (var cmd = new SQLiteCommand(ScanEngine.Data.QueryStore.SP_YARARULESINSERT, this.m_sqliteConnection))
                {
                    cmd.Parameters.Add("@V_VERSION", DbType.Int32).Value = nVersion;
                    // When GetYARABlobData returns null, the blob parameter value is null.
                    cmd.Parameters.Add("@V_DATA", DbType.Binary).Value = GetYARABlobData(filePath);

                    cmd.CommandType = CommandType.Text;
                    cmd.ExecuteNonQuery();
                    return (uint)noOfRowsAffected;
                }
			}
			catch (Exception exp)
			{
				this.m_cUtility.WriteToFile(string.Format("Yara Insert: {0}", exp.Message));
			}

			return (uint)noOfRowsAffected;
		}
	}
}
