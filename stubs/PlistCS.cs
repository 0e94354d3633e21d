// Stands in for PlistCS, the single-file property-list library that the Safari code calls
// (Plist.readPlist and Plist.writeBinary over Dictionary<string, object> and List<object>).
// Reading and writing are done by the served package plist-cil (Claunia.PropertyList).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Claunia.PropertyList;

namespace PlistCS
{
    public static class Plist
    {
        /// <summary>
        /// Reads an XML or binary property list: dictionaries become Dictionary&lt;string, object&gt;,
        /// arrays List&lt;object&gt;, numbers bool / long / double, dates DateTime, data byte[].
        /// </summary>
        public static object readPlist(string path)
        {
            return ToObject(PropertyListParser.Parse(path));
        }

        /// <summary>
        /// Writes the value as a binary property list to the file.
        /// </summary>
        public static void writeBinary(object value, string path)
        {
            // Written whole, so a shorter list leaves nothing of the old file behind.
            MemoryStream oStream = new MemoryStream();
            PropertyListParser.SaveAsBinary(ToNSObject(value), oStream);
            File.WriteAllBytes(path, oStream.ToArray());
        }

        private static object ToObject(NSObject oValue)
        {
            if (oValue is NSDictionary)
            {
                Dictionary<string, object> oDict = new Dictionary<string, object>();
                foreach (KeyValuePair<string, NSObject> kvp in (NSDictionary)oValue)
                    oDict[kvp.Key] = ToObject(kvp.Value);
                return oDict;
            }
            if (oValue is NSArray)
            {
                List<object> oList = new List<object>();
                foreach (NSObject oItem in (NSArray)oValue)
                    oList.Add(ToObject(oItem));
                return oList;
            }
            if (oValue is NSNumber)
            {
                NSNumber oNumber = (NSNumber)oValue;
                if (oNumber.isBoolean())
                    return oNumber.ToBool();
                if (oNumber.isInteger())
                    return oNumber.ToLong();
                return oNumber.ToDouble();
            }
            if (oValue is NSDate)
                return ((NSDate)oValue).Date;
            if (oValue is NSData)
                return ((NSData)oValue).Bytes;
            return oValue == null ? null : oValue.ToString();
        }

        private static NSObject ToNSObject(object oValue)
        {
            if (oValue is IDictionary)
            {
                NSDictionary oDict = new NSDictionary();
                foreach (DictionaryEntry oEntry in (IDictionary)oValue)
                    oDict.Add(Convert.ToString(oEntry.Key), ToNSObject(oEntry.Value));
                return oDict;
            }
            if (oValue is IList && !(oValue is byte[]))
            {
                List<NSObject> oItems = new List<NSObject>();
                foreach (object oItem in (IList)oValue)
                    oItems.Add(ToNSObject(oItem));
                return new NSArray(oItems.ToArray());
            }
            return NSObject.Wrap(oValue);
        }
    }
}
