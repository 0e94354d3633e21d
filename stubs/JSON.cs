// Stands in for the single-file public JSON class that the Chrome code calls (JSON.JsonDecode and
// JSON.JsonEncode over Hashtable and ArrayList, numbers as double). The parsing and writing are
// done by the framework's JavaScriptSerializer (System.Web.Extensions).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web.Script.Serialization;

public static class JSON
{
    /// <summary>
    /// Objects become Hashtables, arrays ArrayLists and numbers doubles; null when the text is
    /// not JSON.
    /// </summary>
    public static object JsonDecode(string json)
    {
        try
        {
            return ToTables(new JavaScriptSerializer { MaxJsonLength = int.MaxValue }.DeserializeObject(json));
        }
        catch (ArgumentException)
        {
            return null;
        }
    }

    /// <summary>
    /// The JSON text of a Hashtable / ArrayList tree; null when it cannot be written.
    /// </summary>
    public static string JsonEncode(object json)
    {
        try
        {
            return new JavaScriptSerializer { MaxJsonLength = int.MaxValue }.Serialize(json);
        }
        catch (InvalidOperationException)
        {
            return null;
        }
    }

    private static object ToTables(object oValue)
    {
        IDictionary<string, object> oObject = oValue as IDictionary<string, object>;
        if (oObject != null)
        {
            Hashtable oTable = new Hashtable();
            foreach (KeyValuePair<string, object> kvp in oObject)
                oTable[kvp.Key] = ToTables(kvp.Value);
            return oTable;
        }
        if (oValue is object[])
        {
            ArrayList oList = new ArrayList();
            foreach (object oItem in (object[])oValue)
                oList.Add(ToTables(oItem));
            return oList;
        }
        if (oValue is int || oValue is long || oValue is decimal)
            return Convert.ToDouble(oValue);
        return oValue;
    }
}
