/*
 * Saves scan-engine data collections to disk and loads them back, using binary or XML formats. The
 * binary methods use BinaryFormatter and write files under the database directory. Each file is
 * named from an eDbType value plus a suffix from Utilities.GetXORString. The HashSet and
 * ICollection overloads encrypt the bytes with DES, while the List and Dictionary overloads write
 * them unencrypted. SerializeDataFromDB fills a collection through cLoadDatabase and passes it to
 * the encrypted writer; DeserializeData reads that form back and reshapes it to whatever
 * cGlobal.LOAD_CONFIGURATION requires. Errors are logged through CUtils.WriteToFile and returned
 * as false or an empty string, not thrown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using ScanEngine.Core;

namespace ScanEngine.Utils
{
    /// <summary>
    /// include a reference to System.Xml.Serialization
    /// Provide a general purpose serializer/deserializer for custom objects
    /// </summary>
    public class cSerializer
    {
        /// <summary>
        /// Provides DatabasePath for most binary file names and the LoadData calls that fill
        /// collections from the database; each cSerializer creates its own instance.
        /// </summary>
        private cLoadDatabase m_oLoadDatabase = new cLoadDatabase();
        /// <summary>
        /// Handles error and progress logging, and supplies the database and user log paths used by
        /// the dictionary readers and the XML methods.
        /// </summary>
        private CUtils scanUtil = new CUtils();

        /// <summary>
        /// Serialize data
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="oHashSet"></param>
        /// <param name="enumDbType"></param>
        public bool SerializeData<T>(ref List<T> oHashSet, cEnums.eDbType enumDbType)
        {
            // Writes the list unencrypted to DatabasePath combined with the eDbType name and a
            // suffix. FileMode.Create replaces any existing file of that name. Returns true only
            // after Serialize completes; any exception, such as a missing directory or an element
            // type that cannot be serialized, is logged and yields false.
            var bResult = default(bool);
            try
            {
                using (Stream fStream = File.Open(Path.Combine(m_oLoadDatabase.DatabasePath,
                        enumDbType + Utilities.GetXORString("UQQVHDFBQPTSVIEXG")),
                    FileMode.Create, FileAccess.Write, FileShare.ReadWrite))
                {
                    var bFormatter = new BinaryFormatter();
                    // BinaryFormatter records the runtime type of the whole List<T>, so a reader
                    // must cast the result back to a type that list is compatible with.
                    bFormatter.Serialize(fStream, oHashSet);
                    bResult = true;
                }
            }
            catch (Exception ex)
            {
                scanUtil.WriteToFile(Utilities.GetXORString("YQHZORCBF]RS]Q") + ex.Message);
                bResult = false;
            }

            return bResult;
        }

        /// <summary>
        /// Secure Serialize data
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="oHashSet"></param>
        /// <param name="enumDbType"></param>
        public bool SerializeData<T>(ref HashSet<T> oHashSet, cEnums.eDbType enumDbType)
        {
            // Same flow as the List overload, but the bytes pass through a DES CryptoStream. Key
            // and IV are both the ASCII bytes of cGlobal.ENCRYPT_KEY, so that string must encode
            // to exactly 8 bytes; otherwise the Key setter throws and the method logs the error
            // and returns false.
            var bResult = default(bool);
            try
            {
                var oDES = new DESCryptoServiceProvider();
                oDES.Key = Encoding.ASCII.GetBytes(cGlobal.ENCRYPT_KEY);
                oDES.IV = Encoding.ASCII.GetBytes(cGlobal.ENCRYPT_KEY);

                using (Stream fStream = File.Open(Path.Combine(m_oLoadDatabase.DatabasePath,
                        enumDbType + Utilities.GetXORString("VJIQFBCQFBLSBTRD")),
                    FileMode.Create, FileAccess.Write, FileShare.ReadWrite))
                {
                    // The CryptoStream is disposed before the file stream, which writes the final
                    // padded block into the still-open file; reversing the nesting would lose that
                    // block.
                    using (var cStream = new CryptoStream(fStream, oDES.CreateEncryptor(),
                        CryptoStreamMode.Write))
                    {
                        var bFormatter = new BinaryFormatter();
                        bFormatter.Serialize(cStream, oHashSet);
                        bResult = true;
                    }
                }

                // Clear releases the provider's key material; an exception earlier in the try
                // skips this call.
                oDES.Clear();
            }
            catch (Exception ex)
            {
                scanUtil.WriteToFile(Utilities.GetXORString("AXA|CTYBK}GOGPS`K~ISIR") + ex.Message);
                bResult = false;
            }

            return bResult;
        }

        /// <summary>
        /// Secure Serialize data
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="oHashSet"></param>
        /// <param name="enumDbType"></param>
        public bool SerializeData<T>(ref ICollection<T> oHashSet, cEnums.eDbType enumDbType)
        {
            // This is the overload that SerializeDataFromDB and DeserializeData reach, because
            // their variables have the static type ICollection<T>, and a ref argument must match
            // the parameter type exactly. A variable typed HashSet<T> goes to the HashSet overload
            // instead. Encryption is the same as in that overload; only the file-name suffix
            // differs.
            var bResult = default(bool);
            try
            {
                var oDES = new DESCryptoServiceProvider();
                oDES.Key = Encoding.ASCII.GetBytes(cGlobal.ENCRYPT_KEY);
                oDES.IV = Encoding.ASCII.GetBytes(cGlobal.ENCRYPT_KEY);

                using (Stream fStream = File.Open(Path.Combine(m_oLoadDatabase.DatabasePath,
                        enumDbType + Utilities.GetXORString("]YYQ\\^OGRPOUQ")),
                    FileMode.Create, FileAccess.Write, FileShare.ReadWrite))
                {
                    using (var cStream = new CryptoStream(fStream, oDES.CreateEncryptor(),
                        CryptoStreamMode.Write))
                    {
                        var bFormatter = new BinaryFormatter();
                        bFormatter.Serialize(cStream, oHashSet);
                        bResult = true;
                    }
                }

                oDES.Clear();
            }
            catch (Exception ex)
            {
                scanUtil.WriteToFile(Utilities.GetXORString("^XBDXGHFAHG]CGCKU{A~S") + ex.Message);
                bResult = false;
            }

            return bResult;
        }

        /// <summary>
        /// Serialize Malware Data from Database and save it on file
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="enumDbType"></param>
        public bool SerializeDataFromDB<T>(cEnums.eDbType enumDbType)
        {
            ICollection<cMalwareInfo<T>> oSafe_Collection = null;
            // Under BEST_APPLICATION_PERFORMANCE the container is a HashSet, so duplicate entries
            // collapse by cMalwareInfo equality; under any other configuration it is a List that
            // keeps them all.
            if (cGlobal.LOAD_CONFIGURATION == cEnums.eLoadConfiguration.BEST_APPLICATION_PERFORMANCE)
            {
                oSafe_Collection = new HashSet<cMalwareInfo<T>>();
            }
            else
            {
                oSafe_Collection = new List<cMalwareInfo<T>>();
            }

            // The return value reports only whether LoadData succeeded; the result of the
            // following SerializeData call is not checked.
            if (m_oLoadDatabase.LoadData(ref oSafe_Collection, enumDbType))
            {
                // Resolves to the encrypted ICollection overload, so the database contents are
                // written in DES-encrypted form.
                SerializeData(ref oSafe_Collection, enumDbType);
                return true;
            }
            else
            {
                return false;
            }
        }

        public bool SerializeDataFromDB<T>(cEnums.eDbType enumDbType,
            ref Dictionary<int, List<T>> oSafe_Collection)
        {
            // Same flow as the single-argument version, except that oSafe_Collection is also
            // passed by ref to LoadData; only oData is written to disk here.
            ICollection<cMalwareInfo<T>> oData = null;
            if (cGlobal.LOAD_CONFIGURATION == cEnums.eLoadConfiguration.BEST_APPLICATION_PERFORMANCE)
            {
                oData = new HashSet<cMalwareInfo<T>>();
            }
            else
            {
                oData = new List<cMalwareInfo<T>>();
            }

            if (m_oLoadDatabase.LoadData<T>(ref oData, enumDbType, ref oSafe_Collection))
            {
                SerializeData(ref oData, enumDbType);
                return true;
            }
            else
            {
                return false;
            }
        }

        //Serialize Data into File
        public bool SerializeData<TKey, TValue>(ref Dictionary<TKey, TValue> oDictionary,
            cEnums.eDbType enumDbType)
        {
            // Writes the dictionary unencrypted. It passes the same literal to GetXORString as the
            // dictionary DeserializeData does, but it takes its directory from
            // cLoadDatabase.DatabasePath while the reader uses CUtils.GetDatabasePath().
            var bResult = default(bool);
            try
            {
                using (Stream fStream = File.Open(Path.Combine(m_oLoadDatabase.DatabasePath,
                        enumDbType + Utilities.GetXORString("QPLXOTSJ\\TICQPUIXG")),
                    FileMode.Create, FileAccess.Write, FileShare.ReadWrite))
                {
                    var bFormatter = new BinaryFormatter();
                    bFormatter.Serialize(fStream, oDictionary);
                    bResult = true;
                }
            }
            catch (Exception ex)
            {
                scanUtil.WriteToFile(Utilities.GetXORString("AXA|CTYBK}GOGPS`K~ISIR") + ex.Message);
                bResult = false;
            }

            return bResult;
        }

        /*
         Deserialize the collection containers
         */
        public bool DeserializeData<T>(ref ICollection<T> oHashSet,
            cEnums.eDbType enumDbType,
            bool m_isDatabaseNew)
        {
            // Reads an encrypted collection file, looking first in the database directory and then
            // in the application base directory. If the file is in neither, the method returns
            // false at once and skips the GC and final log call at the end.
            var bResult = default(bool);
            var isSizeIncreased = default(bool);
            try
            {
                var FileName = Path.Combine(
                    m_oLoadDatabase.DatabasePath,
                    enumDbType + Utilities.GetXORString("AXA|CTX~R"));
                if (!File.Exists(FileName))
                {
                    FileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
                        enumDbType + Utilities.GetXORString("AXA|CTX~R"));
                    if (!File.Exists(FileName))
                    {
                        return false;
                    }
                }

                // When the caller marks the database as new, the found file is deleted and nothing
                // is read, so the method returns false while oHashSet keeps its prior value.
                if (m_isDatabaseNew)
                {
                    File.Delete(FileName);
                }
                else
                {
                    var oDES = new DESCryptoServiceProvider();
                    oDES.Key = Encoding.ASCII.GetBytes(cGlobal.ENCRYPT_KEY);
                    oDES.IV = Encoding.ASCII.GetBytes(cGlobal.ENCRYPT_KEY);
                    using (Stream fStream = File.Open(FileName, FileMode.Open, FileAccess.Read,
                        FileShare.ReadWrite))
                    {
                        lock (fStream)
                        {
                            using (var cStream = new CryptoStream(fStream, oDES.CreateDecryptor(),
                                CryptoStreamMode.Read))
                            {
                                var bFormatter = new BinaryFormatter();
                                // The cast accepts any stored collection that implements
                                // ICollection<T>, such as a List or HashSet from the writers; any
                                // other stored type throws InvalidCastException, which the catch
                                // below logs as false.
                                var oTemp = (ICollection<T>)bFormatter.Deserialize(cStream);
                                if (cGlobal.LOAD_CONFIGURATION.Equals(cEnums.eLoadConfiguration
                                        .BEST_APPLICATION_PERFORMANCE))
                                {
                                    // Under BEST_APPLICATION_PERFORMANCE a stored List is rebuilt
                                    // as a HashSet, which collapses duplicates by T's equality: a
                                    // list of 5 items with two equal ones becomes a set of 4.
                                    // isSizeIncreased then triggers a rewrite, so the file holds
                                    // the new shape on the next load.
                                    if (oTemp.GetType().Equals(typeof(List<T>)))
                                    {
                                        oHashSet = new HashSet<T>(oTemp);
                                        oTemp.Clear();
                                        oTemp = null;
                                        isSizeIncreased = true;
                                    }
                                    else
                                    {
                                        oHashSet = oTemp;
                                    }
                                }
                                else
                                {
                                    // Under any other configuration a stored HashSet is converted
                                    // to a List in the set's enumeration order and marked for
                                    // rewriting, mirroring the branch above.
                                    if (oTemp.GetType().Equals(typeof(HashSet<T>)))
                                    {
                                        oHashSet = new List<T>(oTemp);
                                        oTemp.Clear();
                                        oTemp = null;
                                        isSizeIncreased = true;
                                    }
                                    else
                                    {
                                        oHashSet = oTemp;
                                    }
                                }
                            }
                        }

                        fStream.Dispose();
                    }

                    bResult = true;
                    oDES.Clear();
                    // The rewrite goes through the encrypted ICollection overload. If it fails,
                    // the failure is only logged, and bResult stays true because the data was
                    // loaded.
                    if (isSizeIncreased)
                    {
                        SerializeData(ref oHashSet, enumDbType);
                    }
                }
            }
            catch (Exception ex)
            {
                scanUtil.WriteToFile(String.Format(Utilities.GetXORString(
                    "WafjQ1@HMa320oWp{3Dpc2|S0K\\cQGWu{ab^Ob]c]MXzos3_|41PPimmy]0Rlj~iWvQH-W=LxT4v^N=eE[8]eN0ZADM<z5B<MJfrkf8<Xkf8fnf]ueGL_zh@9Oxu{2:H6zxHmzt]KQv0Kso7a:VI<RM6hN`1z>l!78?}ecc{e|1ylyB<W76SkLO940LcE4qCzm{nC5eT3YV0"),
                    this, ex.Message));
                bResult = false;
            }


            // Runs after both the success and the caught-failure paths, then logs a line naming
            // this instance and the eDbType.
            GC.Collect();
            scanUtil.WriteToFile(String.Format(Utilities.GetXORString("WafjQ1ADIa322:W{2=Ms|usIP9}efo|jIZ0nQ"), this,
                Utilities.GetXORString("Ub{`ecNKYASZN") + enumDbType));
            return bResult;
        }

        /// <summary>
        /// Load data from a Serialized Container
        /// Container could be list, Hash tboundaries
        /// </summary>
        /// <typeparam name="TKey"></typeparam>
        /// <typeparam name="TValue"></typeparam>
        /// <param name="oDictionary"></param>
        /// <param name="enumDbType"></param>
        /// <returns></returns>
        public bool DeserializeData<TKey, TValue>(ref Dictionary<TKey, TValue> oDictionary,
            cEnums.eDbType enumDbType)
        {
            // Reads the unencrypted dictionary file from CUtils.GetDatabasePath(). A missing file
            // returns false without logging. oDictionary is replaced only when both
            // deserialization and the cast succeed; otherwise it keeps its previous value.
            var bResult = default(bool);
            try
            {
                var FileName = Path.Combine(scanUtil.GetDatabasePath(),
                    enumDbType + Utilities.GetXORString("QPLXOTSJ\\TICQPUIXG"));
                if (File.Exists(FileName))
                {
                    using (Stream fStream = File.Open(FileName, FileMode.Open, FileAccess.Read,
                        FileShare.ReadWrite))
                    {
                        var bFormatter = new BinaryFormatter();
                        oDictionary = (Dictionary<TKey, TValue>)bFormatter.Deserialize(fStream);
                    }

                    bResult = true;
                }
                else
                {
                    bResult = false;
                }
            }
            catch (Exception ex)
            {
                scanUtil.WriteToFile(String.Format(Utilities.GetXORString(
                        "WafjQ1@HMa320oWp{3Dpc2|S0K\\cQGWu{ab^Ob]c]MXzos3_|41PPimmy]0Rlj~iWvQH-W=LxT4v^N=eE[8]eN0ZADM<z5B<Cw[2Lzra`[h>nB=j5F3Ye83eEw?<5D=bktCv=fAAGswN@uJM^mIsh76MroV_y6?u617m?DUoGsRPBopCM_X\\2Ll3Qfkk_9fc8ohctbKH]{Rlj~iWvQH-W=LxT4v^N=eE[8]eN0ZADM<z5B<WpS|L1b_^oRf<e0FGu@M^mIsh76MroV_y6?u617m?DUoGsRPBopCM_X\\2Ll3Qfkk_b{k~u0Iie~GrtdJtcNmam]NNAz[Cw[2Lzra`>kR:i4lnwlc3b}5aZvqsW~1_BKe[o:IZ?i0:a;7tyF7s:~rzoL:Mlb85fiGX_R2Ll3@?B{m|7;Aam{DjC_T><9Ao?[?e05lrD_9h|u2]<m15OL9m727tF^K[V\\~h837S\\mtr=jf6G\\wj^mGGdBRZZT8xY`Ur^ZVlrE]~f`E9JO^xrf5?01dB::{n;:EMxg8`4YxnnLT[Q\\R~zkm{QRXX4Z]YJv\\oSOO7KM2K?gt3fpd~m{2dqr6wkg9Fz{jV<D|O;7r4>762?jh@wqd34;K0E}{uFmF~vdREgZVA4"),
                    this, ex.Message));
                bResult = false;
            }

            return bResult;
        }


        /// <summary>
        /// Load data from a Serialized Container
        /// Container could be list, Hash tboundaries
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="oDictionary"></param>
        /// <param name="enumDbType"></param>
        /// <returns></returns>
        public bool DeserializeDatatest<T>(ref List<T> oDictionary,
            cEnums.eDbType enumDbType)
        {
            // Same as the dictionary reader but casts to List<T> and uses its own suffix literal.
            // A file that holds any other type throws InvalidCastException, which is logged and
            // returns false.
            var bResult = default(bool);
            try
            {
                var FileName = Path.Combine(scanUtil.GetDatabasePath(),
                    enumDbType + Utilities.GetXORString("QPLXOTSJ^WLPPMKNG"));
                if (File.Exists(FileName))
                {
                    using (Stream fStream = File.Open(FileName, FileMode.Open, FileAccess.Read,
                        FileShare.ReadWrite))
                    {
                        var bFormatter = new BinaryFormatter();
                        oDictionary = (List<T>)bFormatter.Deserialize(fStream);
                    }

                    bResult = true;
                }
                else
                {
                    bResult = false;
                }
            }
            catch (Exception ex)
            {
                scanUtil.WriteToFile(String.Format(Utilities.GetXORString(
                        "WafjQ1@HMa320oWp{3Dpc2|S0K\\cQGWu{ab^Ob]c]MXzos3_|41PPimmy]0Rlj~iWvQH-W=LxT4v^N=eE[8]eN0ZADM<z5B<Cw[2Lzra`[h>nB=j5F3Ye83eEw?<5D=bktCv=fAAGswN@uJM^mIsh76MroV_y6?u617m?DUoGsRPBopCM_X\\2Ll3Qfkk_9fc8ohctbKH]{Rlj~iWvQH-W=LxT4v^N=eE[8]eN0ZADM<z5B<WpS|L1b_^oRf<e0FGu@M^mIsh76MroV_y6?u617m?DUoGsRPBopCM_X\\2Ll3Qfkk_bQI=Z;6_l9qWr3R9h?Q3cC5y=o074}xD4EJ{>pHFAOjJO;a4;f4:DJrEBsIFe8~M`\\6GYy8d{0xq{byzt99>9i=zislijJxsp{|F=RBD~Sk[zxsu={f7D~{d=BoFdUIFY;K@6t{>XlvDsnU{xkFdau8YlLLe`>k2`671Cz2huv=5:{ut:u2dmbe1:58u:PYju[pql~14NWv2Uhn;rNy}wztfAhoPY"),
                    this, ex.Message));
                bResult = false;
            }

            return bResult;
        }

        /*
         * Unlike a Binary Serializer, XML persists only public properties and field data, and does not include assembly or type information 
         * XML also requires a parameterless constructor on the target type in order to perform deserialization.
         */

        /// <summary>
        /// Serialize object to XML
        /// </summary>
        /// <typeparam name="TKey"></typeparam>
        /// <typeparam name="TValue"></typeparam>
        /// <param name="oSerialzeObject"></param>
        /// <param name="sFileName"></param>
        /// <returns></returns>
        public bool SerializeToXML<TKey, TValue>(Dictionary<TKey, TValue> oSerialzeObject, string sFileName)
        {
            // XmlSerializer rejects types that implement IDictionary, so the Dictionary is first
            // passed to the SerializableDictionary constructor and that object is serialized
            // instead.
            return SerializeToXML(new SerializableDictionary<TKey, TValue>(oSerialzeObject), sFileName);
        }

        public bool SerializeToXML<TKey, TValue>(SerializableDictionary<TKey, TValue> oSerialzeObject, string sFileName)
        {
            // Resolves the path the same way as DeserializeFromXML, so both map a name to the same
            // file. A name without a fixed marker substring (case-sensitive Contains) is placed
            // under the user app-data log folder, and a name with no extension gets a fixed suffix
            // appended. For example, "settings" becomes the log folder, then "settings", then that
            // suffix.
            var bResult = default(bool);
            try
            {
                var sTempPath = sFileName;
                if (!sTempPath.Contains(Utilities.GetXORString("RIT`jspc`q=<Gu}sd<Gu^]}c`yR")))
                {
                    sTempPath = Path.Combine(scanUtil.getUserAppDataLogPath(), sFileName);
                }

                if (string.IsNullOrEmpty(Path.GetExtension(sTempPath)))
                {
                    sTempPath = sTempPath + Utilities.GetXORString("EHFNO\\]PVKHLBI");
                }

                XmlSerializer xSerializer = new XmlSerializer(typeof(SerializableDictionary<TKey, TValue>));
                // StreamWriter replaces any existing content, and Close flushes the XML before
                // bResult is set to true.
                TextWriter sWriter = new StreamWriter(sTempPath);
                xSerializer.Serialize(sWriter, oSerialzeObject);
                sWriter.Close();
                sWriter.Dispose();
                bResult = true;
            }
            catch (Exception ex)
            {
                scanUtil.WriteToFile(String.Format(Utilities.GetXORString(
                        "^XE[Gl|ISDdjAHy{`gs;< `nb<M<i\\YJ|Iy7I!\"r75azmm0:}M7lc5QQhpqmP14OSf[[tQONJW>cX?P0W53ww|i0:zmhkZ:5l}G]obCS=1bQUuIM_V}ua\":\"[e0Aa_j05G]|cg@{oE<Zh`czg9mxnK~I7gw}|Vj~H2w5/oUKyuzmF{jsz\\46>XSm`plW_kXh<]Feg;11Oz{fe?]anm<5~jL1bAJR<jysj_~>mzDAp\\?:ElKGA{wsaza_ai]WP@4%w}WUdeboGW|]f>\"t1Fp~1sS3{vOKR4QRO;jL~\\Qk~"),
                    this, ex.Message));
            }

            return bResult;
        }

        /// <summary>
        /// Deserialize object from XML
        /// </summary>
        /// <typeparam name="TKey"></typeparam>
        /// <typeparam name="TValue"></typeparam>
        /// <param name="oSerialzeObject"></param>
        /// <param name="sFileName"></param>
        /// <returns></returns>
        public bool DeserializeFromXML<TKey, TValue>(ref Dictionary<TKey, TValue> oSerialzeObject, string sFileName)
        {
            // Reads into a SerializableDictionary, then copies its entries into a new Dictionary
            // through the Dictionary constructor. If the read fails, oSerialzeObject is left
            // unchanged and false is returned.
            SerializableDictionary<TKey, TValue> oTemp = null;
            if (DeserializeFromXML(ref oTemp, sFileName))
            {
                oSerialzeObject = new Dictionary<TKey, TValue>(oTemp);
                return true;
            }
            else
            {
                return false;
            }
        }

        public bool DeserializeFromXML<TKey, TValue>(ref SerializableDictionary<TKey, TValue> oDictObject,
            string sFileName)
        {
            // Uses the same marker and suffix literals as SerializeToXML. A missing file makes
            // StreamReader throw FileNotFoundException, which is logged and returns false.
            var bResult = default(bool);
            try
            {
                var sTempPath = sFileName;
                if (!sTempPath.Contains(Utilities.GetXORString("RIT`jspc`q=<Gu}sd<Gu^]}c`yR")))
                {
                    sTempPath = Path.Combine(scanUtil.getUserAppDataLogPath(), sFileName);
                }

                if (string.IsNullOrEmpty(Path.GetExtension(sTempPath)))
                {
                    sTempPath = sTempPath + Utilities.GetXORString("EHFNO\\]PVKHLBI");
                }

                // With CheckCharacters off, the reader does not reject characters outside the XML
                // character range, so text containing them still deserializes.
                var readerSettings = new XmlReaderSettings { CheckCharacters = false };
                using (var sReader = new StreamReader(sTempPath))
                {
                    using (var xmlReader = XmlReader.Create(sReader, readerSettings))
                    {
                        var xSerializer =
                            new XmlSerializer(typeof(SerializableDictionary<TKey, TValue>));
                        oDictObject = (SerializableDictionary<TKey, TValue>)xSerializer.Deserialize(xmlReader);
                    }
                }

                bResult = true;
            }
            catch (Exception ex)
            {
                scanUtil.WriteToFile(String.Format(Utilities.GetXORString(
                    "`k`m}HMcWqnpsAdtk?@tl~dae`GB;IhdcSNjpK9{M]z}Iy^e]miyn?FmVo<vvfCALSbaoQiOYVy85k{jxicH?aOo>lQ<gqVLhzwl>o2EL}Gzw`}_I=BeUaL?Y0{GO_H4i=^YoP]5elZE4Z\\Yl|QPO<kdXd}I7gvpl]uy|Kw`wX=QCLKT;2=|p^EHpty=G[>go9Lo_483\\ojuk-VOm9]:ib67SxS4YtwfBZ[sjEqrdw"), this,
                    ex.Message));
            }

            return bResult;
        }

        /// <summary>
        /// Deserializes an object from an XML string.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="sXml"></param>
        /// <returns></returns>
        private static T DeserializeObjectFromXMLString<T>(string sXml)
        {
            // This helper does no logging; malformed XML or a type mismatch surfaces as an
            // exception to the caller.
            var readerSettings = new XmlReaderSettings { CheckCharacters = false };
            using (var sReader = new StringReader(sXml))
            {
                using (var xmlReader = XmlReader.Create(sReader, readerSettings))
                {
                    var xSerializer = new XmlSerializer(typeof(T));
                    return (T)xSerializer.Deserialize(xmlReader);
                }
            }
        }

        /// <summary>
        /// Serializes an arbitray object to an XML file.  Note for deserialization of an 
        /// element type you need to also pass that type on deserialize so XmlSerializer
        /// can create the right type.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="oSerialzeObject"></param>
        /// <param name="sFileName"></param>
        /// <returns></returns>
        public bool SerializeObjectToXML<T>(T oSerialzeObject, string sFileName)
        {
            // Resolves the path like SerializeToXML but with different marker and suffix literals.
            // DeserializeObjectFromXML uses these same two literals, so it resolves a name to the
            // same file this method writes.
            var bResult = default(bool);
            try
            {
                var sTempPath = sFileName;
                if (!sTempPath.Contains(Utilities.GetXORString("RIT`jspc`q=<Gu}sd<Gu^_y~p{<")))
                {
                    sTempPath = Path.Combine(scanUtil.getUserAppDataLogPath(), sFileName);
                }

                if (string.IsNullOrEmpty(Path.GetExtension(sTempPath)))
                {
                    sTempPath = sTempPath + Utilities.GetXORString("EHFNO\\^XZGRSCW");
                }

                XmlSerializer serializer = new XmlSerializer(typeof(T));
                using (StreamWriter SWriter = new StreamWriter(sTempPath))
                {
                    // With indentation and attribute newlines off, the XML is written compactly
                    // without added line breaks.
                    var sWriter = new XmlWriterSettings();
                    sWriter.Indent = false;
                    sWriter.NewLineOnAttributes = false;
                    using (var oWriter = XmlWriter.Create(SWriter, sWriter))
                    {
                        serializer.Serialize(oWriter, oSerialzeObject);
                    }
                }

                bResult = true;
            }
            catch (Exception ex)
            {
                scanUtil.WriteToFile(String.Format(Utilities.GetXORString(
                    "WafjQ1BSW50aemovl|5sh\\x:t04?cGXo?yc3ANTw34P>RON46l2\\ddafjlw[HNliA3zIE~Ui=E2rECyYfHNE1TOkPVXL0PMmf{~]BmMUiLDd{`pT>0eR:><A773o_=<JTo969;RSmMkn~IlDHA@iLuaA?TZP{Z>d<WIvfNcBtfM;AH>`qGe:cgw?ea46q3t9Uo[|=5O800L}rvhmc4Hdkvp<d{[2lv`7?77J>O2b;?K9in=W^py`FPHozKWC<^"), this,
                    ex.Message));
            }

            return bResult;
        }


        /// <summary>
        /// Serializes an object to an XML string.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="oSerialzeObject"></param>
        /// <param name="addTopAttrib"></param>
        /// <returns></returns>
        public string SerializeObjectToXML<T>(T oSerialzeObject, bool addTopAttrib = true)
        {
            // Returns the XML text, or an empty string on any failure. When addTopAttrib is true,
            // the XML declaration and the default xsi/xsd namespace attributes are kept; because
            // StringWriter reports UTF-16, the declaration names that encoding. When it is false,
            // the declaration is omitted, and the empty-prefix namespace entry stops XmlSerializer
            // from adding those namespace attributes to the root.
            var sResult = string.Empty;
            try
            {
                var xSerializer = new XmlSerializer(typeof(T));
                using (StringWriter SWriter = new StringWriter())
                {
                    var settings = new XmlWriterSettings();
                    settings.Indent = false;
                    settings.NewLineOnAttributes = false;
                    settings.OmitXmlDeclaration = !addTopAttrib;
                    using (var oWriter = XmlWriter.Create(SWriter, settings))
                    {
                        if (!addTopAttrib)
                        {
                            XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
                            ns.Add("", "");

                            xSerializer.Serialize(oWriter, oSerialzeObject, ns);
                        }
                        else
                        {
                            xSerializer.Serialize(oWriter, oSerialzeObject);
                        }

                        sResult = SWriter.ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                scanUtil.WriteToFile(String.Format(Utilities.GetXORString(
                    "`k`m}HSbTWQgZdSD4@kdT3l}q?9:3\\gk{SuF\\xuWty]SboUqo^lijn5Sp77e3m\\Rq1f5OUVjYk2SS[4\\3e7eruv5;MsdV|jyHQh^kprXLUri6}D;H==7=[1r65CYsyje|D6:B[LJCj]SMM\\wxlvrsAEl?I0UBwXLXI[5y]c=H6[gYo]RL|Sw7]ViR}iuZ?C8hG?zSjR1^M?Xw5v6~_x[pdfGnh{Bq`opmgZgd:0RoDbxrjDUf`ox35O0cfzgj<swNgHyUf0jebfzX}HTRAj?WwdtYH\\^SIt}~dTseepl:OixOY=guy;BJ2fckpeGQ9ve`z8nol>W8_bxrn_y?7V]T:kRVW0C4VATxb?jq`q4qz{A7b;9? 4KM"), this,
                    ex.Message));
            }

            return sResult;
        }


        /// <summary>
        /// Deserializes an object from file and returns a reference.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="oDictObject"></param>
        /// <param name="sFileName"></param>
        /// <returns></returns>
        public bool DeserializeObjectFromXML<T>(ref T oDictObject, string sFileName)
        {
            // Mirrors the file overload of SerializeObjectToXML, using the same path rules.
            // oDictObject is assigned only when deserialization completes; on any exception it
            // keeps its prior value and false is returned.
            var bResult = default(bool);
            try
            {
                var sTempPath = sFileName;
                if (!sTempPath.Contains(Utilities.GetXORString("RIT`jspc`q=<Gu}sd<Gu^_y~p{<")))
                {
                    sTempPath = Path.Combine(scanUtil.getUserAppDataLogPath(), sFileName);
                }

                if (string.IsNullOrEmpty(Path.GetExtension(sTempPath)))
                {
                    sTempPath = sTempPath + Utilities.GetXORString("EHFNO\\^XZGRSCW");
                }

                var readerSettings = new XmlReaderSettings { CheckCharacters = false };
                using (var sReader = new StreamReader(sTempPath))
                {
                    using (var xmlReader = XmlReader.Create(sReader, readerSettings))
                    {
                        var xSerializer = new XmlSerializer(typeof(T));
                        oDictObject = (T)xSerializer.Deserialize(xmlReader);
                    }
                }

                bResult = true;
            }
            catch (Exception ex)
            {
                scanUtil.WriteToFile(String.Format(Utilities.GetXORString(
                        "WafjQ1@HMa320oWp{3Dpc2|S0K\\cQGWu{ab^Ob]c]MXzos3_|41PPimmy]0Rlj~iWvQH-W=LxT4v^N=eE[8]eN0ZADM<z5B<Cw[2Lzra`[h>nB=j5F3Ye83eEw?<5D=bktCv=fAAGswN@uJM^mIsh76MroV_y6?u617m?DUoGsRPBopCM_X\\2Ll3Qfkk_be_hfnvKmp0MoU4Bzvz]Gzcsr:{k7<=O^IE>9c<L@Nn6YCN;\\THuJK3\\NVxY>l3[t]w`U<:vqJ<=g:r44>mF{to6m=yyCtXl;{D7mElp8`]Xo03{VU>idfayb;c`<yZrh7z8XaVcNk]Q8_Dt4E]V`KRl^::>eKv_kyy=LfFn<EwLjI4?5>oH<6eEZfj}hK]8s><fl=gbs`\\VH^xuyr^7YrKt<LkO80O||3FjwTT8g2^7KBtl}:FnL<eo~elMY/qYrLImEC:"), this,
                    ex.Message));
            }

            return bResult;
        }
    }
}
