using System;
using System.Data;
using System.Data.OleDb;
using System.Text.RegularExpressions;

/// <summary>
/// Wraps a single OLE DB connection to an Access database file. Reads fill the public ds field.
/// Inserts, updates and raw statements open the connection only for the duration of one execute.
/// The remaining methods are string rewriting helpers that swap path fragments for the placeholder
/// tokens declared below, or the reverse.
/// </summary>
public class OleDbFunction
{
    #region OLEDB VARIABLES DECLARATION
    /// <summary>
    /// Shared by every query method on this instance. Write methods open and close it around a
    /// single ExecuteNonQuery. Select methods leave opening to DataAdapter.Fill, which opens a
    /// closed connection and closes it again after filling.
    /// </summary>
    private OleDbConnection con;
    /// <summary>
    /// Replaced with a fresh command on every call, so it only ever holds the most recent query and
    /// its parameters.
    /// </summary>
    private OleDbCommand cmd;
    //Declare Dataset
    public DataSet ds;
    //Declare Data Adapter
    private OleDbDataAdapter dbAdapter;
    /// <summary>
    /// Placeholder tokens shared by two methods: checkEnvironmentVar inserts them as replacement
    /// text, and AccessEnvironmentVar searches for them. Changing a value here changes what both
    /// methods produce and accept.
    /// </summary>
    private string envToken01 = "%ENV_TOKEN_01%",
        envToken02 = "%ENV_TOKEN_02%",
        envToken03 = "%ENV_TOKEN_03%",
        envToken04 = "%ENV_TOKEN_04%",
        envToken05 = "%ENV_TOKEN_05%",
        envToken06 = "%ENV_TOKEN_06%",
        envToken07 = "%ENV_TOKEN_07%",
        envToken08 = "%ENV_TOKEN_08%",
        envToken09 = "%ENV_TOKEN_09%",
        envToken10 = "%ENV_TOKEN_10%",
        envToken11 = "%ENV_TOKEN_11%",
        envToken12 = "%ENV_TOKEN_12%",
        envToken13 = "%ENV_TOKEN_13%",
        envToken14 = "%ENV_TOKEN_14%",
        envToken15 = "%ENV_TOKEN_15%",
        envToken16 = "%ENV_TOKEN_16%",
        envToken17 = "%ENV_TOKEN_17%",
        envToken18 = "%ENV_TOKEN_18%",
        envToken19 = "%ENV_TOKEN_19%",
        envToken20 = "%ENV_TOKEN_20%",
        envToken21 = "%ENV_TOKEN_21%",
        envToken22 = "%ENV_TOKEN_22%",
        envToken23 = "%ENV_TOKEN_23%",
        envToken24 = "%ENV_TOKEN_24%",
        envToken25 = "%ENV_TOKEN_25%",
        envToken26 = "%ENV_TOKEN_26%",
        envToken27 = "%ENV_TOKEN_27%",
        envToken28 = "%ENV_TOKEN_28%",
        envToken29 = "%ENV_TOKEN_29%",
        envToken30 = "%ENV_TOKEN_30%",
        envToken31 = "%ENV_TOKEN_31%",
        envToken32 = "%ENV_TOKEN_32%",
        envToken33 = "%ENV_TOKEN_33%",
        envToken34 = "%ENV_TOKEN_34%",
        envToken35 = "%ENV_TOKEN_35%",
        envToken36 = "%ENV_TOKEN_36%",
        envToken37 = "%ENV_TOKEN_37%",
        envToken38 = "%ENV_TOKEN_38%",
        envToken39 = "%ENV_TOKEN_39%",
        envToken40 = "%ENV_TOKEN_40%";
    #endregion

    /// <summary>
    /// The numeric values are the byte codes that the type arrays of insertData, updateData and the
    /// parameterised OledbSelectData compare against: 1 binds VarChar, 2 binds Double, 3 binds
    /// Date. Any other code adds no parameter for that position.
    /// </summary>
    public enum DataType { String = 1, Number = 2, DateTime = 3 };

    /// <summary>
    /// Creates the connection, command and adapter objects with no connection string attached.
    /// </summary>
    public OleDbFunction()
    {
        //Constructor to Create a connection object to Connect with our Access Database.
        con = new OleDbConnection();
        cmd = new OleDbCommand();
        dbAdapter = new OleDbDataAdapter();
    }

    /// <summary>
    /// Constructor to initialize connection Object to be connected with the passing fileName through Parameters
    /// </summary>
    /// <param name="fileName"> fileName with path of Access Database</param>
    public OleDbFunction(string fileName)
    {
        // The connection string is the Jet 4.0 provider plus the given path appended exactly as
        // passed, with no quoting or validation.
        cmd = new OleDbCommand();
        dbAdapter = new OleDbDataAdapter();
        //Constructor to Create a connection object to Connect with our Access Database.
        con = new OleDbConnection("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + fileName);
    }

    /// <summary>
    /// Function to get the max value of clmn inCurrent Table
    /// </summary>
    /// <param name="sTableName">name of current Table</param>
    /// <param name="sFieldName">name of clmn for which max value required</param>
    /// <returns>Maxvalue</returns>
    public uint getMax(string sTableName, string sFieldName)
    {
        // A new DataSet is assigned to the public ds field, so any caller holding the field sees
        // this query's result until the Clear below.
        ds = new DataSet();
        string sQuery;
        uint iMax = 0;

        // Table and column names are concatenated into the SQL text because OLE DB parameters
        // cannot stand for identifiers. Both arguments must therefore already be valid Access
        // names, for example getMax("Orders", "Id") gives "select max(Id) from Orders".
        sQuery = "select max(" + sFieldName + ") from " + sTableName;

        cmd = new OleDbCommand(sQuery, con);
        dbAdapter = new OleDbDataAdapter(cmd);

        // Fill opens the connection if it is closed, runs the query, and closes it again.
        dbAdapter.Fill(ds);

        // MAX over an empty table still returns one row holding NULL, so the DBNull test is what
        // detects an empty table; the row-count test covers a result with no rows at all.
        if ((ds.Tables[0].Rows.Count > 0) && (ds.Tables[0].Rows[0][0] != System.DBNull.Value))
        {
            // Convert.ToUInt32 rounds a fractional value to the nearest even integer, so 2.5 gives
            // 2 and 3.5 gives 4. It throws OverflowException for negatives or values above
            // uint.MaxValue.
            iMax = Convert.ToUInt32(ds.Tables[0].Rows[0][0]);
        }
        else
        {
            // Fallback when no maximum exists: an empty table or all-NULL column returns 10000,
            // while a maximum of 42 returns 42.
            iMax = 10000;
        }

        // Empties the result tables after the value has been read, so ds holds no rows once this
        // method returns.
        ds.Clear();

        return iMax;
    }

    /// <summary>
    /// Function to insert data into Access Table
    /// </summary>
    /// <param name="sTableName">Name of table for Insertion</param>
    /// <param name="sFieldName">Array of string for clmn's name</param>
    /// <param name="sFieldType">Array of byte for clmn's type</param>
    /// <param name="sFieldValue">Array of string for clmn's value</param>
    /// <returns> Integer i value that signifies the value inserted successfully in rows</returns>
    public uint insertData(string sTableName, string[] sFieldName, byte[] sFieldType, string[] sFieldValue)
    {
        int retval = 0;
        string sQuery = "";
        string sClmnName = "";
        string sParm = "";

        // Builds the column list and an equal number of ? placeholders, with no trailing comma.
        // The loop length comes from sFieldValue, so sFieldName and sFieldType must each have at
        // least that many entries. For example, names {A,B} give "A,B" and "?,?".
        for (int i = 0; i < sFieldValue.Length; i++)
        {
            if (i != (sFieldValue.Length - 1))
            {
                sClmnName = sClmnName + Convert.ToString(sFieldName[i]) + ",";
                sParm = sParm + "?,";
            }
            else
            {
                sClmnName = sClmnName + Convert.ToString(sFieldName[i]);
                sParm = sParm + "?";
            }
        }

        // An empty value array leaves sParm empty, so the method returns 0 without building a
        // command or touching the database.
        if ((sParm != "") && (sParm != null) && (sTableName != ""))
        {
            // For table T with columns A and B this yields "insert into T(A,B) VALUES(?,?)".
            sQuery = "insert into " + sTableName + "(" + sClmnName + ") VALUES(" + sParm + ")";
            cmd = con.CreateCommand();
            cmd.CommandText = sQuery;

            // OLE DB binds parameters by position, not by the "@name" given, so parameters must be
            // added in the same order as the placeholders built above.
            for (byte i = 0; i < sFieldValue.Length; i++)
            {
                // The byte code is compared as text, so code 1 matches "1". String values bind as
                // VarChar with size 5000.
                if ((Convert.ToString(sFieldType[i])) == "1")//"String"
                {
                    cmd.Parameters.Add("@" + sFieldName[i], OleDbType.VarChar, 5000).Value = Convert.ToString(sFieldValue[i]);
                }
                else if ((Convert.ToString(sFieldType[i]) == "2"))//"Double"
                {
                    cmd.Parameters.Add("@" + sFieldName[i], OleDbType.Double).Value = Convert.ToDouble(sFieldValue[i]);
                }
                else if ((Convert.ToString(sFieldType[i]) == "3"))//"DateTime"
                {
                    cmd.Parameters.Add("@" + sFieldName[i], OleDbType.Date).Value = Convert.ToDateTime(sFieldValue[i]);
                }
            }

            // Open sits outside the try, so a failed open throws without reaching Close; once
            // open, the finally closes the connection even if the insert throws.
            con.Open();
            try
            {
                retval = cmd.ExecuteNonQuery();
            }
            finally
            {
                con.Close();
            }
            // ExecuteNonQuery returns the number of rows inserted, normally 1 for a single-row
            // insert, and it is returned as uint.
            return (uint)retval;
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// Function to Update Access Table
    /// </summary>
    /// <param name="sTableName">Name of table for Updation</param>
    /// <param name="aFieldNames">Array of string for clmn's name</param>
    /// <param name="aFieldTypes">Array of byte for clmn's type</param>
    /// <param name="aFieldValues">Array of string for clmn's value</param>
    /// <param name="sWhere">condition for update</param>
    /// <param name="aWhereFieldNames">array for where clmn name</param>
    /// <param name="aWhereFieldTypes">array for where clmn type</param>
    /// <param name="aWhereFieldValues">array for where clmn value</param>
    /// <returns>Integer retval value that signifies the value updated successfully in rows</returns>
    public uint updateData(
        string sTableName, string[] aFieldNames, byte[] aFieldTypes, string[] aFieldValues,
       string sWhere, string[] aWhereFieldNames, byte[] aWhereFieldTypes, string[] aWhereFieldValues)
    {
        int retval = 0;
        string sQuery = "";
        string sClmnName = "";
        // Builds "name=?" pairs separated by commas; for names {A,B} this gives "A=?,B=?". The
        // loop length is taken from aFieldValues, so the name and type arrays must be at least
        // that long.
        for (byte i = 0; i < aFieldValues.Length; i++)
        {
            if (i != (aFieldValues.Length - 1))
            {
                sClmnName = sClmnName + aFieldNames[i] + "=?,";
            }
            else
            {
                sClmnName = sClmnName + aFieldNames[i] + "=?";
            }
        }

        // sWhere is appended verbatim and its own ? placeholders come after the SET ones. For
        // example, "Update T set A=?,B=? where Id=?" needs parameters bound in the order A, B, Id,
        // which is the order the two loops below add them.
        sQuery = "Update " + sTableName + " set " + sClmnName + " where " + sWhere;
        cmd = con.CreateCommand();
        cmd.CommandText = sQuery;

        // SET values are converted from strings here, so a bad number or date throws before the
        // connection opens.
        for (byte i = 0; i < aFieldValues.Length; i++)
        {
            if (aFieldTypes[i] == 1)
            {
                cmd.Parameters.Add("@" + aFieldNames[i], OleDbType.VarChar, 5000).Value = Convert.ToString(aFieldValues[i]);
            }
            else if (aFieldTypes[i] == 2)
            {
                cmd.Parameters.Add("@" + aFieldNames[i], OleDbType.Double).Value = Convert.ToDouble(aFieldValues[i]);
            }
            else if (aFieldTypes[i] == 3)
            {
                cmd.Parameters.Add("@" + aFieldNames[i], OleDbType.Date).Value = Convert.ToDateTime(aFieldValues[i]);
            }
        }

        // WHERE values are added as the raw string with only the declared OleDbType. No Convert
        // call is made, so any conversion happens when the command executes.
        for (byte i = 0; i < aWhereFieldValues.Length; i++)
        {
            if (aWhereFieldTypes[i] == 1)
            {
                cmd.Parameters.Add("@" + aWhereFieldNames[i], OleDbType.VarChar, 5000).Value = aWhereFieldValues[i];
            }
            else if (aWhereFieldTypes[i] == 2)
            {
                cmd.Parameters.Add("@" + aWhereFieldNames[i], OleDbType.Double).Value = aWhereFieldValues[i];
            }
            else if (aWhereFieldTypes[i] == 3)
            {
                cmd.Parameters.Add("@" + aWhereFieldNames[i], OleDbType.Date).Value = aWhereFieldValues[i];
            }
        }
        // The table-name check comes after the command is built, so conversion errors in the SET
        // values can still throw even when sTableName is empty.
        if (sTableName != "")
        {
            // The connection is open only for this single statement; the finally closes it on
            // success or failure.
            con.Open();
            try
            {
                retval = cmd.ExecuteNonQuery();
            }
            finally
            {
                con.Close();
            }
            // Returns the number of rows matched by the update as reported by ExecuteNonQuery.
            return (uint)retval;
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// Function to Delete data from Access Table
    /// </summary>
    /// <param name="sQuery">Actual query for Deletion as a whole</param>
    /// <returns>Integer DelCountVal value that signifies the value deleted successfully in rows</returns>
    public uint deleteData(string sQuery)
    {
        // Runs whatever SQL text is passed, not only DELETE statements; an empty string returns 0
        // without touching the database.
        if (sQuery != "")
        {
            cmd = con.CreateCommand();
            cmd.CommandText = sQuery;
            // Open comes before the try, so if it throws there is nothing to close.
            con.Open();

            // Executes DML and DDL(Create/Alter/Drop) statements and 
            // returns the Number of Records Effected.
            int DelCount = 0;
            try
            {
                DelCount = cmd.ExecuteNonQuery();
            }
            finally
            {
                con.Close();
            }
            // The affected-row count from ExecuteNonQuery is returned as uint.
            return (uint)DelCount;
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// Function to Return the records in the form of Dataset
    /// </summary>
    /// <param name="sSqlQuery">Actual Select Query passed</param>
    /// <returns>DataSet ds filled with records</returns>
    public DataSet OledbSelectData(string sSqlQuery)
    {
        // The new set also becomes the public ds field. Later calls assign another new DataSet to
        // ds, so they do not clear the set returned here.
        ds = new DataSet();
        ds.Clear();
        // The query text is used exactly as given, with no parameters.
        cmd = new OleDbCommand(sSqlQuery, con);
        OleDbDataAdapter objDbAdapter = new OleDbDataAdapter(cmd);
        // Fill opens and closes the connection itself; the result lands in a table named "Table"
        // at index 0.
        objDbAdapter.Fill(ds);
        return ds;
    }

    /// <summary>
    /// Function to Return the records in the form of Dataset
    /// </summary>
    /// <param name="sQuery">Actual Select Query passed</param>
    /// <param name="sWhere">condition </param>
    /// <param name="sFieldName">array of string for clmns name</param>
    /// <param name="byFieldType">array of byte for clmns type</param>
    /// <param name="sFieldValue">array of string for clmns value</param>
    /// <returns>DataSet ds filled with records</returns>
    public DataSet OledbSelectData(string sQuery, string sWhere, string[] sFieldName, byte[] byFieldType, string[] sFieldValue)
    {
        // Like the first overload, this replaces the public ds field before anything else runs.
        ds = new DataSet();
        ds.Clear();
        string sSqlQuery = "";

        // The three arrays must have equal lengths. Otherwise no query runs and an empty DataSet
        // with zero tables is returned, so reading Tables[0] from it would throw.
        if (sFieldName.Length == byFieldType.Length && byFieldType.Length == sFieldValue.Length)
        {
            // For example, sQuery "select * from T" and sWhere "Id=?" give "select * from T where
            // Id=?"; the caller's placeholders in sWhere are filled in array order below.
            sSqlQuery = sQuery + " where  " + sWhere;
            cmd = new OleDbCommand(sSqlQuery, con);
            // Values bind positionally in array order, so each ? in sWhere must correspond to the
            // entry at the same index.
            for (byte i = 0; i < sFieldValue.Length; i++)
            {
                if (byFieldType[i] == 1)
                {
                    cmd.Parameters.Add("@" + sFieldName[i], OleDbType.VarChar, 5000).Value = Convert.ToString(sFieldValue[i]);
                }
                else if (byFieldType[i] == 2)
                {
                    cmd.Parameters.Add("@" + sFieldName[i], OleDbType.Double).Value = Convert.ToDouble(sFieldValue[i]);
                }
                else if (byFieldType[i] == 3)
                {
                    cmd.Parameters.Add("@" + sFieldName[i], OleDbType.Date).Value = Convert.ToDateTime(sFieldValue[i]);
                }
            }
            // Fill opens and closes the shared connection and loads the parameterised result into
            // ds.
            dbAdapter = new OleDbDataAdapter(cmd);
            dbAdapter.Fill(ds);
            return ds;
        }
        else
        {
            return ds;
        }
    }

    /// <summary>
    /// This function will replace any path with %env%
    /// </summary>
    /// <param name="val">Path value</param>
    /// <returns>Replace path with %env%</returns>
    public string checkEnvironmentVar(string val)
    {
        // tempValue keeps the input for the empty-string test, while tempValue1 accumulates the
        // rewritten text.
        string tempValue = val;
        string tempValue1 = val;
        try
        {
            // Empty input skips all rewriting. A null input passes this test, then Regex.Replace
            // throws ArgumentNullException, which the catch turns into a null return.
            if (tempValue != "")
            {
                // Each search string is a regular expression matched case-insensitively, and each
                // replacement is one of the token fields. The steps run in sequence, so text
                // produced by an earlier step is visible to later patterns, and reordering them
                // can change the result.
                tempValue1 = Regex.Replace(tempValue1, "ENV_PATH_01", envToken19.ToUpper(), RegexOptions.IgnoreCase);
                tempValue1 = Regex.Replace(tempValue1, "ENV_PATH_02", envToken20.ToUpper(), RegexOptions.IgnoreCase);
                tempValue1 = Regex.Replace(tempValue1, "ENV_PATH_03", envToken21.ToUpper(), RegexOptions.IgnoreCase);
                tempValue1 = Regex.Replace(tempValue1, "ENV_PATH_04", envToken22.ToUpper(), RegexOptions.IgnoreCase);
                tempValue1 = Regex.Replace(tempValue1, "ENV_PATH_05", envToken03, RegexOptions.IgnoreCase);
                tempValue1 = Regex.Replace(tempValue1, "ENV_PATH_06", envToken04, RegexOptions.IgnoreCase);
                tempValue1 = Regex.Replace(tempValue1, "ENV_PATH_07", envToken04, RegexOptions.IgnoreCase);
                tempValue1 = Regex.Replace(tempValue1, "ENV_PATH_08", envToken12, RegexOptions.IgnoreCase);
                tempValue1 = Regex.Replace(tempValue1, "ENV_PATH_09", envToken13, RegexOptions.IgnoreCase);
                tempValue1 = Regex.Replace(tempValue1, "ENV_PATH_10", envToken17, RegexOptions.IgnoreCase);
                tempValue1 = Regex.Replace(tempValue1, "ENV_PATH_11", envToken16, RegexOptions.IgnoreCase);
                tempValue1 = Regex.Replace(tempValue1, "ENV_PATH_12", envToken17, RegexOptions.IgnoreCase);
                tempValue1 = Regex.Replace(tempValue1, "ENV_PATH_13", envToken05, RegexOptions.IgnoreCase);
                tempValue1 = Regex.Replace(tempValue1, "ENV_PATH_14", envToken14, RegexOptions.IgnoreCase);
                tempValue1 = Regex.Replace(tempValue1, "ENV_PATH_15", envToken15, RegexOptions.IgnoreCase);
                tempValue1 = Regex.Replace(tempValue1, "ENV_PATH_16", envToken18, RegexOptions.IgnoreCase);
                tempValue1 = Regex.Replace(tempValue1, "ENV_PATH_17", envToken18, RegexOptions.IgnoreCase);
                tempValue1 = Regex.Replace(tempValue1, "ENV_PATH_18", envToken13, RegexOptions.IgnoreCase);
                tempValue1 = Regex.Replace(tempValue1, "ENV_PATH_19", envToken01, RegexOptions.IgnoreCase);
                tempValue1 = Regex.Replace(tempValue1, "ENV_PATH_20", envToken02, RegexOptions.IgnoreCase);
                tempValue1 = Regex.Replace(tempValue1, "ENV_PATH_21", envToken12, RegexOptions.IgnoreCase);
                tempValue1 = Regex.Replace(tempValue1, "ENV_PATH_22", envToken13, RegexOptions.IgnoreCase);
                // Lowering the pattern makes no difference here because RegexOptions.IgnoreCase is
                // set.
                tempValue1 = Regex.Replace(tempValue1, "ENV_PATH_23".ToLower(), envToken09, RegexOptions.IgnoreCase);
                tempValue1 = Regex.Replace(tempValue1, "ENV_PATH_24", envToken04, RegexOptions.IgnoreCase);
                tempValue1 = Regex.Replace(tempValue1, "ENV_PATH_25", envToken17, RegexOptions.IgnoreCase);
                tempValue1 = Regex.Replace(tempValue1, "ENV_PATH_26", envToken16, RegexOptions.IgnoreCase);
                tempValue1 = Regex.Replace(tempValue1, "ENV_PATH_27", envToken03, RegexOptions.IgnoreCase);
                // These two steps insert literal text rather than a token field.
                tempValue1 = Regex.Replace(tempValue1, "ENV_PATH_28", "ENV_PATH_VALUE_01", RegexOptions.IgnoreCase);
                tempValue1 = Regex.Replace(tempValue1, "ENV_PATH_29", "ENV_PATH_VALUE_02", RegexOptions.IgnoreCase);
                tempValue1 = Regex.Replace(tempValue1, "ENV_PATH_30", envToken18, RegexOptions.IgnoreCase);
                tempValue1 = Regex.Replace(tempValue1, "ENV_PATH_31", envToken05, RegexOptions.IgnoreCase);
                tempValue1 = Regex.Replace(tempValue1, "ENV_PATH_32", envToken23, RegexOptions.IgnoreCase);
                tempValue1 = Regex.Replace(tempValue1, "ENV_PATH_33", envToken23, RegexOptions.IgnoreCase);
                tempValue1 = Regex.Replace(tempValue1, "ENV_PATH_34", envToken24, RegexOptions.IgnoreCase);
                tempValue1 = Regex.Replace(tempValue1, "ENV_PATH_35", envToken24, RegexOptions.IgnoreCase);
                tempValue1 = Regex.Replace(tempValue1, "ENV_PATH_36", envToken07, RegexOptions.IgnoreCase);
            }
            else
            {
                tempValue1 = tempValue;
            }
            // This is an ordinal, case-sensitive String.Replace, not a regex. It runs for empty
            // input too, where it has nothing to match.
            tempValue1 = tempValue1.Replace("ENV_FINAL_SEARCH", "ENV_FINAL_REPLACEMENT");
         return tempValue1;
        }
        catch (Exception ex)
        {
            // Any exception from the rewriting is swallowed, and whatever tempValue1 held at that
            // point is returned, possibly only partly rewritten or null.
            return tempValue1;
        }
    }

    /// <summary>
    /// This function will replace %env% according to logedin user name (Current user)
    /// </summary>
    /// <param name="val">path with %env%</param>
    /// <returns>Return the original path</returns>
    public string checkAccessConst(string val)
    {
        // Replacement values local to this method; several patterns below share the same value.
        string accessValue01 = "ACCESS_VALUE_01";
        string accessValue02 = "ACCESS_VALUE_02";
        string accessValue03 = "ACCESS_VALUE_03";
        string accessValue04 = "ACCESS_VALUE_04";
        string accessValue05 = "ACCESS_VALUE_05";
        string accessValue06 = "ACCESS_VALUE_06";
        string accessValue07 = "ACCESS_VALUE_07";
        string accessValue08 = "ACCESS_VALUE_08";
        string accessValue09 = "ACCESS_VALUE_09";
        string accessValue10 = "ACCESS_VALUE_10";
        string accessValue11 = "ACCESS_VALUE_11";
        string accessValue12 = "ACCESS_VALUE_12";
        string accessValue13 = "ACCESS_VALUE_13";
        string accessValue14 = "ACCESS_VALUE_14";
        string accessValue15 = "ACCESS_VALUE_15";
        string accessValue16 = "ACCESS_VALUE_16";
        string accessValue17 = "ACCESS_VALUE_17";
        string accessValue18 = "ACCESS_VALUE_18";
        string accessValue19 = "ACCESS_VALUE_19";
        string accessValue20 = "ACCESS_VALUE_20";
        string accessValue21 = "ACCESS_VALUE_21";
        string accessValue22 = "ACCESS_VALUE_22";
        string accessValue23 = "ACCESS_VALUE_23";
        string accessValue24 = "ACCESS_VALUE_24";
        string accessValue25 = "ACCESS_VALUE_25";
        string accessValue26 = "ACCESS_VALUE_26";
        string accessValue27 = "ACCESS_VALUE_27";
        string accessValue28 = "ACCESS_VALUE_28";
        string accessValue29 = "ACCESS_VALUE_29";
        string accessValue30 = "ACCESS_VALUE_30";
        string accessValue31 = "ACCESS_VALUE_31";
        string accessValue32 = "ACCESS_VALUE_32";
        string accessValue33 = "ACCESS_VALUE_33";
        // str_accessString keeps the input for the empty test, while str_replacedString is
        // rewritten step by step.
        string str_accessString = val;
        string str_replacedString = val;
        // Empty input skips the rewriting. There is no try block, so a null input throws
        // NullReferenceException at the first ToUpper.
        if (str_accessString != "")
        {
            // Each step re-cases the whole string before a case-sensitive Regex.Replace, so the
            // casing applied at each step decides which patterns can match. The first four steps
            // work on uppercased text and insert uppercased values.
            str_replacedString = Regex.Replace(str_replacedString.ToUpper(), "ACCESS_PATTERN_01", accessValue17.ToUpper());
            str_replacedString = Regex.Replace(str_replacedString.ToUpper(), "ACCESS_PATTERN_02", accessValue18.ToUpper());
            str_replacedString = Regex.Replace(str_replacedString.ToUpper(), "ACCESS_PATTERN_03", accessValue19.ToUpper());
            str_replacedString = Regex.Replace(str_replacedString.ToUpper(), "ACCESS_PATTERN_04", accessValue20.ToUpper());
            // From here on, each step lowercases the entire string first, so any case produced by
            // an earlier step is lost before the next match.
            str_replacedString = Regex.Replace(str_replacedString.ToLower(), "ACCESS_PATTERN_05", accessValue04.ToLower());
            str_replacedString = Regex.Replace(str_replacedString.ToLower(), "ACCESS_PATTERN_06", accessValue03.ToLower());
            str_replacedString = Regex.Replace(str_replacedString.ToLower(), "ACCESS_PATTERN_07", accessValue05.ToLower());
            str_replacedString = Regex.Replace(str_replacedString.ToLower(), "ACCESS_PATTERN_08", accessValue05.ToLower());
            str_replacedString = Regex.Replace(str_replacedString.ToLower(), "ACCESS_PATTERN_09", accessValue05.ToLower());
            str_replacedString = Regex.Replace(str_replacedString.ToLower(), "ACCESS_PATTERN_10", accessValue05.ToLower());
            str_replacedString = Regex.Replace(str_replacedString.ToLower(), "ACCESS_PATTERN_11", accessValue06.ToLower());
            str_replacedString = Regex.Replace(str_replacedString.ToLower(), "ACCESS_PATTERN_12", accessValue06.ToLower());
            str_replacedString = Regex.Replace(str_replacedString.ToLower(), "ACCESS_PATTERN_13", accessValue06.ToLower());
            str_replacedString = Regex.Replace(str_replacedString.ToLower(), "ACCESS_PATTERN_14", accessValue07.ToLower());
            str_replacedString = Regex.Replace(str_replacedString.ToLower(), "ACCESS_PATTERN_15", accessValue07.ToLower());
            str_replacedString = Regex.Replace(str_replacedString.ToLower(), "ACCESS_PATTERN_16", accessValue08.ToLower());
            str_replacedString = Regex.Replace(str_replacedString.ToLower(), "ACCESS_PATTERN_17", accessValue14.ToLower());
            // IndexOf with a string argument uses a culture-sensitive comparison on the lowered
            // text. The two replacements inside run only when that text is absent.
            if (str_replacedString.ToLower().IndexOf("ACCESS_CONDITION_01") == -1)
            {
                str_replacedString = Regex.Replace(str_replacedString.ToLower(), "ACCESS_PATTERN_18", accessValue09.ToLower());
                str_replacedString = Regex.Replace(str_replacedString.ToLower(), "ACCESS_PATTERN_19", accessValue13.ToLower());
            }
            str_replacedString = Regex.Replace(str_replacedString.ToLower(), "ACCESS_PATTERN_20", accessValue01.ToLower());
            str_replacedString = Regex.Replace(str_replacedString.ToLower(), "ACCESS_PATTERN_21", accessValue10.ToLower());
            str_replacedString = Regex.Replace(str_replacedString.ToLower(), "ACCESS_PATTERN_22", accessValue11.ToLower());
            str_replacedString = Regex.Replace(str_replacedString.ToLower(), "ACCESS_PATTERN_23", accessValue12.ToLower());
            str_replacedString = Regex.Replace(str_replacedString.ToLower(), "ACCESS_PATTERN_24", accessValue12.ToLower());
            str_replacedString = Regex.Replace(str_replacedString.ToLower(), "ACCESS_PATTERN_25", accessValue16.ToLower());
            str_replacedString = Regex.Replace(str_replacedString.ToLower(), "ACCESS_PATTERN_26", accessValue15.ToLower());
            // The uppercase text inserted here is lowered again by the ToLower at the start of the
            // next step.
            str_replacedString = Regex.Replace(str_replacedString.ToLower(), "ACCESS_PATTERN_27", accessValue02.ToUpper());
            // As above, this conditional replacement is skipped whenever the lowered string
            // already contains the condition text.
            if (str_replacedString.ToLower().IndexOf("ACCESS_CONDITION_02") == -1)
            {
                str_replacedString = Regex.Replace(str_replacedString.ToLower(), "ACCESS_PATTERN_28", accessValue02.ToUpper());
            }
            str_replacedString = Regex.Replace(str_replacedString.ToLower(), "ACCESS_PATTERN_29", accessValue21.ToLower());
            str_replacedString = Regex.Replace(str_replacedString.ToLower(), "ACCESS_PATTERN_30", accessValue22.ToLower());
            str_replacedString = Regex.Replace(str_replacedString.ToLower(), "ACCESS_PATTERN_31", accessValue23.ToLower());
            str_replacedString = Regex.Replace(str_replacedString.ToLower(), "ACCESS_PATTERN_32", accessValue24.ToLower());
            str_replacedString = Regex.Replace(str_replacedString.ToLower(), "ACCESS_PATTERN_33", accessValue24.ToLower());
            str_replacedString = Regex.Replace(str_replacedString.ToLower(), "ACCESS_PATTERN_34", accessValue25.ToLower());
            str_replacedString = Regex.Replace(str_replacedString.ToLower(), "ACCESS_PATTERN_35", accessValue25.ToLower());
            str_replacedString = Regex.Replace(str_replacedString.ToLower(), "ACCESS_PATTERN_36", accessValue26.ToLower());
            str_replacedString = Regex.Replace(str_replacedString.ToLower(), "ACCESS_PATTERN_37", accessValue26.ToLower());
            str_replacedString = Regex.Replace(str_replacedString.ToLower(), "ACCESS_PATTERN_38", accessValue27.ToLower());
            str_replacedString = Regex.Replace(str_replacedString.ToLower(), "ACCESS_PATTERN_39", accessValue27.ToLower());
            str_replacedString = Regex.Replace(str_replacedString.ToLower(), "ACCESS_PATTERN_40", accessValue28.ToLower());
            str_replacedString = Regex.Replace(str_replacedString.ToLower(), "ACCESS_PATTERN_41", accessValue29.ToLower());
            str_replacedString = Regex.Replace(str_replacedString.ToLower(), "ACCESS_PATTERN_42", accessValue30.ToLower());
            str_replacedString = Regex.Replace(str_replacedString.ToLower(), "ACCESS_PATTERN_43", accessValue31.ToLower());
            str_replacedString = Regex.Replace(str_replacedString.ToLower(), "ACCESS_PATTERN_44", accessValue32.ToLower());
            // The value is inserted uppercased, and because the next step does not re-case the
            // string, this is the only inserted text whose uppercase survives to the result.
            str_replacedString = Regex.Replace(str_replacedString.ToLower(), "ACCESS_PATTERN_45", accessValue33.ToUpper());
            // Matches against the string exactly as left by the previous step, with no case
            // folding.
            str_replacedString = Regex.Replace(str_replacedString, "ACCESS_PATTERN_46", accessValue05);
        }
        else
        {
            str_replacedString = str_accessString;
        }
        // A final ordinal, case-sensitive replace that runs even for empty input.
        str_replacedString = str_replacedString.Replace("ACCESS_FINAL_SEARCH", "ACCESS_FINAL_REPLACEMENT");
        return str_replacedString;
    }

    /// <summary>
    /// Replaces the environment tokens in a path with their values
    /// </summary>
    /// <param name="val">path with environment tokens</param>
    /// <returns>Path with the tokens replaced</returns>
    public string AccessEnvironmentVar(string val)
    {
        // tempValue keeps the input for the empty test, while tempValue1 is rewritten.
        string tempValue = val;
        string tempValue1 = val;
        // Empty input is returned unchanged apart from the final replaces. A null input throws
        // NullReferenceException at the first ToLower, since nothing catches it.
        if (tempValue != "")
        {
            // Each step lowercases the whole string and then does an ordinal Replace of the
            // lowered token. Matching is therefore case-insensitive in effect, but text inserted
            // by one step is lowercased by the next, so only the last step's replacement keeps its
            // case.
            tempValue1 = tempValue1.ToLower().Replace(envToken19.ToLower(), "ENV_VALUE_01");
            tempValue1 = tempValue1.ToLower().Replace(envToken20.ToLower(), "ENV_VALUE_02");
            tempValue1 = tempValue1.ToLower().Replace(envToken21.ToLower(), "ENV_VALUE_03");
            tempValue1 = tempValue1.ToLower().Replace(envToken22.ToLower(), "ENV_VALUE_04");
            tempValue1 = tempValue1.ToLower().Replace(envToken08.ToLower(), "ENV_VALUE_05");
            tempValue1 = tempValue1.ToLower().Replace(envToken09.ToLower(), "ENV_VALUE_06");
            tempValue1 = tempValue1.ToLower().Replace("%ENV_NAME_01%".ToLower(), "ENV_VALUE_07");
            tempValue1 = tempValue1.ToLower().Replace(envToken10.ToLower(), "ENV_VALUE_08");
            tempValue1 = tempValue1.ToLower().Replace(envToken18.ToLower(), "ENV_VALUE_09");
            tempValue1 = tempValue1.ToLower().Replace(envToken04.ToLower(), "ENV_VALUE_10");
            // The replacement inside runs only when the lowered string does not contain the
            // condition text.
            if (tempValue1.ToLower().IndexOf("ENV_CONDITION_01") == -1)
            {
                tempValue1 = tempValue1.ToLower().Replace(envToken04.ToUpper(), "ENV_VALUE_11");
            }
            // Unlike the neighbouring String.Replace calls, this step treats the search text as a
            // regular expression; the same holds for the other Regex.Replace steps.
            tempValue1 = Regex.Replace(tempValue1.ToLower(), "%ENV_NAME_02%".ToLower(), "ENV_VALUE_12");
            tempValue1 = tempValue1.ToLower().Replace(envToken11.ToLower(), "ENV_VALUE_13");
            tempValue1 = tempValue1.ToLower().Replace(envToken27.ToLower(), "ENV_VALUE_14");
            tempValue1 = Regex.Replace(tempValue1.ToLower(), "%ENV_NAME_03%".ToLower(), "ENV_VALUE_15");
            tempValue1 = tempValue1.ToLower().Replace("%ENV_NAME_04%".ToLower(), "ENV_VALUE_16");
            tempValue1 = tempValue1.ToLower().Replace("%ENV_NAME_05%".ToLower(), "ENV_VALUE_17");
            tempValue1 = tempValue1.ToLower().Replace("%ENV_NAME_06%".ToLower(), "ENV_VALUE_18");
            tempValue1 = tempValue1.ToLower().Replace(envToken02.ToLower(), "ENV_VALUE_19");
            tempValue1 = Regex.Replace(tempValue1.ToLower(), "%ENV_NAME_07%".ToLower(), "ENV_VALUE_20");
            tempValue1 = tempValue1.ToLower().Replace(envToken15.ToLower(), "ENV_VALUE_21");
            tempValue1 = Regex.Replace(tempValue1.ToLower(), "%ENV_NAME_08%".ToLower(), "ENV_VALUE_22");
            tempValue1 = tempValue1.ToLower().Replace(envToken13.ToLower(), "ENV_VALUE_23");
            tempValue1 = tempValue1.ToLower().Replace(envToken12.ToLower(), "ENV_VALUE_24");
            tempValue1 = tempValue1.ToLower().Replace(envToken25.ToLower(), "ENV_VALUE_25");
            tempValue1 = tempValue1.ToLower().Replace(envToken26.ToLower(), "ENV_VALUE_26");
            tempValue1 = tempValue1.ToLower().Replace(envToken17.ToLower(), "ENV_VALUE_27");
            tempValue1 = Regex.Replace(tempValue1.ToLower(), "%ENV_NAME_09%".ToLower(), "ENV_VALUE_28");
            tempValue1 = tempValue1.ToLower().Replace(envToken16.ToLower(), "ENV_VALUE_29");
            tempValue1 = tempValue1.ToLower().Replace("%ENV_NAME_10%".ToLower(), "ENV_VALUE_30");
            tempValue1 = tempValue1.ToLower().Replace(envToken06.ToLower(), "ENV_VALUE_31");
            tempValue1 = tempValue1.ToLower().Replace(envToken05.ToLower(), "ENV_VALUE_32");
            tempValue1 = tempValue1.ToLower().Replace(envToken07.ToLower(), "ENV_VALUE_33");
            tempValue1 = tempValue1.ToLower().Replace(envToken07.ToLower(), "ENV_VALUE_34");
            tempValue1 = tempValue1.ToLower().Replace(envToken07.ToLower(), "ENV_VALUE_35");
            tempValue1 = tempValue1.ToLower().Replace(envToken28.ToLower(), "ENV_VALUE_36");
            tempValue1 = tempValue1.ToLower().Replace(envToken29.ToLower(), "ENV_VALUE_37");
            tempValue1 = tempValue1.ToLower().Replace(envToken30.ToLower(), "ENV_VALUE_38");
            tempValue1 = tempValue1.ToLower().Replace(envToken31.ToLower(), "ENV_VALUE_39");
            tempValue1 = tempValue1.ToLower().Replace(envToken31.ToLower(), "ENV_VALUE_40");
            tempValue1 = tempValue1.ToLower().Replace(envToken32.ToLower(), "ENV_VALUE_41");
            tempValue1 = tempValue1.ToLower().Replace(envToken32.ToLower(), "ENV_VALUE_42");
            tempValue1 = tempValue1.ToLower().Replace(envToken33.ToLower(), "ENV_VALUE_43");
            tempValue1 = tempValue1.ToLower().Replace(envToken33.ToLower(), "ENV_VALUE_44");
            tempValue1 = tempValue1.ToLower().Replace(envToken34.ToLower(), "ENV_VALUE_45");
            tempValue1 = tempValue1.ToLower().Replace(envToken34.ToLower(), "ENV_VALUE_46");
            tempValue1 = tempValue1.ToLower().Replace(envToken35.ToLower(), "ENV_VALUE_47");
            tempValue1 = tempValue1.ToLower().Replace(envToken36.ToLower(), "ENV_VALUE_48");
            tempValue1 = tempValue1.ToLower().Replace(envToken37.ToLower(), "ENV_VALUE_49");
            tempValue1 = tempValue1.ToLower().Replace(envToken38.ToLower(), "ENV_VALUE_50");
            tempValue1 = tempValue1.ToLower().Replace(envToken39.ToLower(), "ENV_VALUE_51");
            tempValue1 = tempValue1.ToLower().Replace(envToken40.ToLower(), "ENV_VALUE_52");
        }
        else
        {
            tempValue1 = tempValue;
        }
        // These two final replaces are ordinal and case-sensitive, and they run against text that
        // the steps above have already lowercased, apart from the last inserted value.
        tempValue1 = tempValue1.Replace("ENV_FINAL_SEARCH_01", "ENV_FINAL_REPLACEMENT_01");
        tempValue1 = tempValue1.Replace("ENV_FINAL_SEARCH_02", "ENV_FINAL_REPLACEMENT_02");
        return tempValue1;
    }

    /// <summary>
    /// Check whether that path should not be deleted
    /// </summary>
    /// <param name="value">Path value</param>
    /// <returns>True or False</returns>
    public bool deleteEnv(string value)
    {
        // Exact values, compared without regard to case, that make the method return true.
        string[] val = { "DELETE_ENV_01", "DELETE_ENV_02", "DELETE_ENV_03", "ENV_VALUE_24", "DELETE_ENV_05", "cmd.exe" };
        bool check = false;
        for (int i = 0; i < val.Length; i++)
        {
            // Both sides are lowered with the current culture and compared for exact equality. A
            // path that merely contains an entry does not match, and a null argument throws
            // NullReferenceException.
            if (value.ToLower() == val[i].ToLower()) { check = true; break; }
        }
        // True when the value equals a list entry, so "CMD.EXE" gives true; a value such as
        // "c:\cmd.exe" gives false.
        return check;
    }
}
