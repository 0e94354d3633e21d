/*
 * Removes scan results and manages an ignore list for the partial class cScanEngine.
 * RemoveSpywares and RemoveOptionalSpywares choose quarantine or delete mode from m_bQuarantineOn
 * and m_bDeleteOn, get a yes or no through m_AskForConfirmationEvent or the console, set
 * m_CurrentAction, and hand m_DFinalResultList (or a filtered copy) to m_QuarantineSpyware or
 * m_DeleteEngine. The four ignore-list methods each open a SQLite connection under the
 * application-data path through m_SqliteFunction before touching rows, and key entries by the
 * lowercased item passed through m_Utils.EncryptString plus the integer value of eIgnoreListType.
 * GetSpywareDetails fills a cFoundItems from the in-memory m_SpywareInfo list, marks names found
 * in m_IgnoredSpywareNames as Skipped and counts hits per name in oFoundItemsByName. Most methods
 * catch exceptions, log ex.Message through m_Utils.WriteToFile and return a default result.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Microsoft.Win32;
using ScanDll;

using ScanEngine.Data;
using ScanEngine.Utils;

#endregion

namespace ScanEngine.Core
{
    public partial class cScanEngine
    {
        /// <summary>
        /// Two modes are handled. The first flag quarantines through m_QuarantineSpyware, and the else-if
        /// flag deletes through m_DeleteEngine. If neither flag is set, nothing happens. Any exception
        /// is only logged and is never rethrown to the caller.
        /// </summary>
        public void RemoveSpywares(Boolean nShowConfirm = true)
        {
            #region TRY

            try
            {
                // Quarantine mode is tested first, so when both m_bQuarantineOn and m_bDeleteOn
                // are set only the quarantine path runs.
                if (m_bQuarantineOn)
                {
                    // An empty m_DFinalResultList skips the prompt entirely and only writes a
                    // resource message to the console.
                    if (m_DFinalResultList.Count > 0)
                    {
                        bool blnRemSpyware = false;

                        // In quarantine mode nShowConfirm is not consulted: an attached handler is
                        // always asked, and with no handler the removal goes ahead unasked.
                        if (m_AskForConfirmationEvent != null)
                        {
                            blnRemSpyware = m_AskForConfirmationEvent(cResourceManager.LoadString(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(unchecked(-(-633246214)) ^ 631798386)));
                        }
                        else
                        {
                            blnRemSpyware = true;
                        }

                        if (blnRemSpyware)
                        {
                            // Resets AbortQuarantine before starting, so a value left over from an
                            // earlier run does not carry into this pass.
                            if (m_QuarantineSpyware.AbortQuarantine) m_QuarantineSpyware.AbortQuarantine = false;

                            string sQuarantineLocation = Path.Combine(m_Utils.GetCompanyName(), m_Utils.GetProductName());
                            // The quarantine folder is QuarantineFolderName under the per-user
                            // application-data path returned by m_Utils.
                            m_QuarantineSpyware.QuarantineLocation = Path.Combine(m_Utils.getAppDataApplicationPath(), QuarantineFolderName);

                            // m_CurrentAction is set before QuarantineItem is called, so it
                            // already reads Quarantine_In_Progress for the whole call.
                            m_CurrentAction = cEnums.eCurrentAction.Quarantine_In_Progress;
                            // The full result list goes by ref together with m_NumberOfItemsFound
                            // and true; RemoveOptionalSpywares makes the same call with a filtered
                            // list and false.
                            m_QuarantineSpyware.QuarantineItem<string>(ref m_DFinalResultList, m_NumberOfItemsFound, true);
                        }
                        else
                        {
                            Console.WriteLine(cResourceManager.LoadString(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-143137302 ^ -144611560)));
                        }
                    }
                    else
                    {
                        Console.WriteLine(cResourceManager.LoadString(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(unchecked(1228123787 + -1736513045) ^ -509186932)));
                    }
                }
                else if (m_bDeleteOn)
                {
                    if (m_DFinalResultList.Count > 0)
                    {
                        bool blnRemSpyware = false;

                        if (m_AskForConfirmationEvent != null)
                        {
                            // Only delete mode honours nShowConfirm: passing false skips the
                            // handler and treats the answer as yes.
                            if (nShowConfirm)
                            {
                                blnRemSpyware = m_AskForConfirmationEvent(cResourceManager.LoadString(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(1775149886 >> 3 ^ 221199601)));
                            }
                            else
                            {
                                blnRemSpyware = true;
                            }

                        }
                        else
                        {
                            // With no handler, the prompt goes to the console and only a reply
                            // equal, after ToLower, to the fixed string from wsAvs8oy8sv counts as
                            // yes; any other reply cancels.
                            Console.WriteLine(cResourceManager.LoadString(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(1001459858 ^ 1000863748)));
                            // If console input has ended, ReadLine returns null and the ToLower
                            // call throws, which lands in the catch block and is only logged.
                            blnRemSpyware = Console.ReadLine().ToLower().Equals(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(unchecked(-(-2101130803)) ^ 2099956679));
                        }

                        if (blnRemSpyware)
                        {
                            // A run already active in m_DeleteEngine is stopped with
                            // StopProcessing(false) before the new one is started.
                            if (m_DeleteEngine.IsQuarantineAlreadyInProgress()) m_DeleteEngine.StopProcessing(false);

                            string sQuarantineLocation = Path.Combine(m_Utils.GetCompanyName(), m_Utils.GetProductName());

                            // These three handlers are registered before QuarantineItem so the
                            // delete engine can call back into this class while it works.
                            m_DeleteEngine.ShowPopupMsg(new clsScanFiles.delShowPopupMsg(ShowPopupMsg));
                            m_DeleteEngine.ShowDoSNotification(new clsScanFiles.delShowDoSNotification(ShowDoSNotification));
                            m_DeleteEngine.BlockedFilesNotification(new clsScanFiles.delBlockedFilesNotification(BlockedFilesNotification));

                            m_CurrentAction = cEnums.eCurrentAction.Delete_In_Progress;
                            // Delete mode passes the same ref list and count but without the
                            // boolean argument the quarantine engine takes.
                            m_DeleteEngine.QuarantineItem<string>(ref m_DFinalResultList, m_NumberOfItemsFound);
                        }
                        else
                        {
                            Console.WriteLine(cResourceManager.LoadString(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-1589789659 ^ -1590995809)));
                        }
                    }
                    else
                    {
                        Console.WriteLine(cResourceManager.LoadString(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(unchecked(133423639 + -1083585825) ^ -951494644)));
                    }
                }
            }
            catch (Exception ex)
            {
                // Only ex.Message is formatted into the log line; the exception type and stack
                // trace are not written.
                m_Utils.WriteToFile(String.Format(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(1169195065 << 5 ^ -1241059330), ex.Message));
            }

            #endregion
        }

        /// <summary>
        /// Follows the same flow as RemoveSpywares, but has no nShowConfirm parameter and no
        /// try/catch, so any exception reaches the caller. Only quarantine mode filters by threat
        /// level; delete mode still passes the whole m_DFinalResultList.
        /// </summary>
        public void RemoveOptionalSpywares()
        {
            if (m_bQuarantineOn)
            {
                if (m_DFinalResultList.Count > 0)
                {
                    bool blnRemSpyware = false;

                    // An attached handler is always asked here; without one, quarantine proceeds
                    // without asking.
                    if (m_AskForConfirmationEvent != null)
                    {
                        blnRemSpyware = m_AskForConfirmationEvent(cResourceManager.LoadString(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(1587279458 ^ -1592509176 ^ -6741218)));
                    }
                    else
                    {
                        blnRemSpyware = true;
                    }

                    if (blnRemSpyware)
                    {
                        if (m_QuarantineSpyware.AbortQuarantine) m_QuarantineSpyware.AbortQuarantine = false;

                        string sQuarantineLocation = Path.Combine(m_Utils.GetCompanyName(), m_Utils.GetProductName());
                        m_QuarantineSpyware.QuarantineLocation = Path.Combine(m_Utils.getAppDataApplicationPath(), QuarantineFolderName);

                        // Exclude all PUA (Potentially Unwanted Applications) (Threat Level = 3)...
                        var objQuarantineList = m_DFinalResultList.ToDictionary(x => x.Key, x => x.Value).Where(x => x
                            .Value.Any(y => y.ThreatLevel != 3)).ToDictionary(x => x
                            .Key, x => x.Value.Where(y => y.ThreatLevel != 3).ToList());

                        // The filtered copy keeps only keys with at least one item whose
                        // ThreatLevel is not 3, each holding just those items: a key with levels
                        // [3, 2, 3] keeps [2], and a key with [3, 3] is dropped.
                        // m_DFinalResultList itself is not passed on.
                        m_CurrentAction = cEnums.eCurrentAction.Quarantine_In_Progress;
                        // The third argument is false here, where RemoveSpywares passes true.
                        m_QuarantineSpyware.QuarantineItem<string>(ref objQuarantineList, m_NumberOfItemsFound, false);
                    }
                    else
                    {
                        Console.WriteLine(cResourceManager.LoadString(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(~1794437737 ^ -1793224860)));
                    }
                }
                else
                {
                    Console.WriteLine(cResourceManager.LoadString(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(726665166 ^ 725938996)));
                }
            }
            else if (m_bDeleteOn)
            {
                if (m_DFinalResultList.Count > 0)
                {
                    bool blnRemSpyware = false;

                    if (m_AskForConfirmationEvent != null)
                    {
                        blnRemSpyware = m_AskForConfirmationEvent(cResourceManager.LoadString(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(282599721 ^ 281987519)));
                    }
                    else
                    {
                        // Console fallback works as in RemoveSpywares: only a lowercased reply
                        // equal to the fixed string counts as yes.
                        Console.WriteLine(cResourceManager.LoadString(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-1823571260 ^ -1822922158)));
                        blnRemSpyware = Console.ReadLine().ToLower().Equals(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(unchecked(-(-1580277072)) ^ 1579638948));
                    }

                    if (blnRemSpyware)
                    {
                        // Any active delete run is stopped before starting, exactly as in
                        // RemoveSpywares.
                        if (m_DeleteEngine.IsQuarantineAlreadyInProgress()) m_DeleteEngine.StopProcessing(false);

                        string sQuarantineLocation = Path.Combine(m_Utils.GetCompanyName(), m_Utils.GetProductName());

                        m_DeleteEngine.ShowPopupMsg(new clsScanFiles.delShowPopupMsg(ShowPopupMsg));
                        m_DeleteEngine.ShowDoSNotification(new clsScanFiles.delShowDoSNotification(ShowDoSNotification));
                        m_DeleteEngine.BlockedFilesNotification(new clsScanFiles.delBlockedFilesNotification(BlockedFilesNotification));

                        m_CurrentAction = cEnums.eCurrentAction.Delete_In_Progress;
                        // The unfiltered list is used, so threat-level-3 items are included in
                        // delete mode.
                        m_DeleteEngine.QuarantineItem<string>(ref m_DFinalResultList, m_NumberOfItemsFound);
                    }
                    else
                    {
                        Console.WriteLine(cResourceManager.LoadString(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(unchecked(-(-1390859064)) ^ 1391475586)));
                    }
                }
                else
                {
                    Console.WriteLine(cResourceManager.LoadString(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-947374559 >> 4 ^ -60000360)));
                }
            }
        }

        #region AddToIgnoreList()

        /// <summary>
        /// Splits m_IgnoreList on ';' and, per item, optionally checks that the path exists, splits
        /// a notes part off Spyware entries, and inserts a row unless one with the same encrypted
        /// lowercase value and type exists. Returns true once every item is handled, false on the
        /// first failed path check or on any exception; items inserted earlier in the call stay in
        /// the table.
        /// </summary>
        public Boolean AddToIgnoreList(string m_IgnoreList, cEnums.eIgnoreListType oIgnoreListType, Boolean bValidatePath, out Boolean SkippedAsDuplicate)
        {
            // The out parameter is set first because every return path, including the early false
            // returns and the catch, must leave it assigned.
            SkippedAsDuplicate = false;

            #region TRY

            try
            {
                m_SqliteFunction.CreateConnection(m_Utils.getAppDataApplicationPath(), XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(346932815 ^ 347655033), false, true);
                // A fixed delete statement runs on every call, before any item is examined.
                m_SqliteFunction.deleteData(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(617416278 ^ 618393464));

                // A trailing ';' yields an empty last item that is processed like any other:
                // "a;b;" gives ["a", "b", ""].
                string[] arrIgnoreList_Items = m_IgnoreList.Split(new char[] { ';' });

                for (int inx = 0; inx < arrIgnoreList_Items.Length; inx++)
                {
                    string strNotes = string.Empty;

                    switch (oIgnoreListType)
                    {
                        case cEnums.eIgnoreListType.Files:
                            // With bValidatePath, a missing file reports the item through the
                            // updating event and ends the whole call with false, leaving the rest
                            // of the items unprocessed.
                            if (bValidatePath && !File.Exists(arrIgnoreList_Items[inx]))
                            {
                                if (m_AddtoIgnoreList_UpdatingEvent != null) m_AddtoIgnoreList_UpdatingEvent(String.Format(cResourceManager.LoadString(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(unchecked(1238742306 + 537940473) ^ 1777397137)), arrIgnoreList_Items[inx]));
                                return false;
                            }
                            break;
                        case cEnums.eIgnoreListType.Folder:
                            // The same early exit applies to folders, checked with
                            // Directory.Exists instead.
                            if (bValidatePath && !Directory.Exists(arrIgnoreList_Items[inx]))
                            {
                                if (m_AddtoIgnoreList_UpdatingEvent != null) m_AddtoIgnoreList_UpdatingEvent(String.Format(cResourceManager.LoadString(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(unchecked(133423639 + -1083585825) ^ -951368120)), arrIgnoreList_Items[inx]));
                                return false;
                            }
                            break;
                        case cEnums.eIgnoreListType.Spyware:
                            // For Spyware entries, the first marker found splits the item: the
                            // notes start one character after the marker's position and the item
                            // keeps only the text before it. The second marker is tried only when
                            // the first is absent.
                            if (arrIgnoreList_Items[inx].Contains(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-935234755 ^ -933904525)))
                            {
                                strNotes = arrIgnoreList_Items[inx].Substring(arrIgnoreList_Items[inx].IndexOf(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(~-508358283 ^ 509092548)) + 1);
                                arrIgnoreList_Items[inx] = arrIgnoreList_Items[inx].Substring(0, arrIgnoreList_Items[inx].IndexOf(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-647640398 ^ -646904068)));
                            }
                            else if (arrIgnoreList_Items[inx].Contains(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-489891836 ^ -489116484)))
                            {
                                strNotes = arrIgnoreList_Items[inx].Substring(arrIgnoreList_Items[inx].IndexOf(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(617416278 ^ 618230510)) + 1);
                                arrIgnoreList_Items[inx] = arrIgnoreList_Items[inx].Substring(0, arrIgnoreList_Items[inx].IndexOf(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(18510073 << 6 ^ 1183337208)));
                            }
                            break;
                    }     // switch ends...

                    // Looks for an existing row matching both the encrypted lowercase item and the
                    // enum's integer value, so the same text under another list type is not a
                    // duplicate.
                    DataSet foRecords = m_SqliteFunction.SelectData(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-489891836 ^ -489016592), XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(485440102 << 2 ^ 1940521640), new string[] { XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-306299006 ^ -307541380), XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(unchecked(1228123787 + -1736513045) ^ -509316336) },
                                                        new byte[] { 1, 2 }, new string[] { m_Utils.EncryptString(arrIgnoreList_Items[inx].ToLower()), ((int)oIgnoreListType).ToString() });

                    // A row is inserted only when no match exists; the third value is strNotes,
                    // which stays empty for Files and Folder.
                    if (foRecords.Tables[0].Rows.Count == 0)
                    {
                        m_SqliteFunction.insertData(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(unchecked(-1978374031 + -1302963062) ^ 1014901019), new string[] { XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(unchecked(-(-855518059)) ^ 854285973), XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-1734293339 >> 6 ^ -25925564), XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-143137302 ^ -144634216) },
                                            new byte[] { 1, 2, 1 }, new string[] { m_Utils.EncryptString(arrIgnoreList_Items[inx].ToLower()), ((int)oIgnoreListType).ToString(), strNotes });
                    }
                    else
                    {
                        // The flag is never set back to false, so one duplicate among several
                        // items leaves it true for the whole call.
                        SkippedAsDuplicate = true;
                    }

                    foRecords.Dispose();
                }     // for loop ends...

                // The reported count is the number of split items, which includes duplicates that
                // were skipped and empty items.
                if (m_AddtoIgnoreList_UpdatingEvent != null) m_AddtoIgnoreList_UpdatingEvent(String.Format(cResourceManager.LoadString(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(1660683570 ^ 1659563708)), arrIgnoreList_Items.Length));
                return true;
            }
            catch (Exception ex)
            {
                if (m_AddtoIgnoreList_UpdatingEvent != null) m_AddtoIgnoreList_UpdatingEvent(cResourceManager.LoadString(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(unchecked(-(-1580277072)) ^ 1579544412)));
                // The log line carries the raw m_IgnoreList and the list type as well as the
                // message, so the failing input can be traced.
                m_Utils.WriteToFile(String.Format(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(unchecked(1228123787 + -1736513045) ^ -509316146), m_IgnoreList, oIgnoreListType.ToString(), ex.Message));
                return false;
            }

            #endregion
        }

        #endregion

        /// <summary>
        /// Returns the stored values for one list type; the result is an empty list, never null,
        /// when the table is missing or an error occurs.
        /// </summary>
        public List<string> GetFromIgnoreList(cEnums.eIgnoreListType oIgnoreListType)
        {
            var arrResult = new List<string>();

            #region TRY

            try
            {
                // The condition is a fixed string followed by the enum's integer value, e.g. a
                // type whose value is 2 ends the condition with "2".
                string strCondition = String.Concat(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-1589789659 ^ -1590996935), (int)oIgnoreListType);

                m_SqliteFunction.CreateConnection(m_Utils.getAppDataApplicationPath(), XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(778145615 ^ 779387513), false, true);
                // Checking for the table first lets a store that has no table yet return an empty
                // list without throwing.
                if (m_SqliteFunction.doesTableExist(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(unchecked(2104156342 - 1691511769) ^ 411867453)))
                {
                    DataSet foRecords = m_SqliteFunction.SelectData(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(unchecked(1844225447 + -424252461) ^ 1421212994) + strCondition);

                    for (int i = 0; i < foRecords.Tables[0].Rows.Count; i++)
                    {
                        // Each stored value is passed through m_Utils.EncryptString, the same call
                        // AddToIgnoreList applied before storing, and then lowercased.
                        arrResult.Add((m_Utils.EncryptString(foRecords.Tables[0].Rows[i][XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(~-647876804 ^ 646489405)].ToString())).ToLower());
                    }
                    foRecords.Dispose();
                }
            }
            catch (Exception ex)
            {
                m_Utils.WriteToFile(String.Format(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(977708571 ^ 978340449), ex.Message));
            }

            #endregion

            return arrResult;
        }

        /// <summary>
        /// Returns the selected rows with their first column passed through m_Utils.EncryptString.
        /// When the table is missing or the call fails before the select, the result is a DataSet
        /// with no tables, so callers should check Tables.Count before reading Tables[0].
        /// </summary>
        public DataSet GetDataSetFromIgnoreList(cEnums.eIgnoreListType oIgnoreListType)
        {
            DataSet foResultData = new DataSet();

            #region TRY

            try
            {
                string strCondition = String.Concat(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(unchecked(1613019778 + -2031841031) ^ -417355929), (int)oIgnoreListType);

                m_SqliteFunction.CreateConnection(m_Utils.getAppDataApplicationPath(), XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(1879566589 ^ 1880286667), false, true);
                if (m_SqliteFunction.doesTableExist(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-61837380 >> 1 ^ -29566402)))
                {
                    foResultData = m_SqliteFunction.SelectData(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(571960971 ^ 570524255) + strCondition);
                    for (int i = 0; i < foResultData.Tables[0].Rows.Count; i++)
                    {
                        // Only column 0 is rewritten in place; the other columns are returned
                        // exactly as stored. An exception partway through returns the set with
                        // only some rows rewritten.
                        foResultData.Tables[0].Rows[i][0] = m_Utils.EncryptString(foResultData.Tables[0].Rows[i][0].ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                m_Utils.WriteToFile(String.Format(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(2012977717 ^ 2012051023), ex.Message));
            }

            #endregion

            return foResultData;
        }

        /// <summary>
        /// Deletes named entries when RemoveItemList is given, or, after confirmation, every entry
        /// of the type when it is null. Returns true whenever no exception is thrown, even when the
        /// table is missing, nothing matched or the user declined.
        /// </summary>
        public Boolean RemoveFromIgnoreList(string[] RemoveItemList, cEnums.eIgnoreListType oIgnoreListType)
        {
            Boolean blnIsRemoved = false;
            uint uiAffectedRecords = 0;

            #region TRY
            try
            {
                string strCondition = string.Empty;
                StringBuilder SelectedRecords = new StringBuilder();

                // For All no type condition is added, so deletes span every list type.
                if (oIgnoreListType != cEnums.eIgnoreListType.All)
                {
                    strCondition = String.Concat(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(2012977717 ^ 2012051205), (int)oIgnoreListType);
                }

                // The last CreateConnection argument is false here, while the other ignore-list
                // methods pass true.
                m_SqliteFunction.CreateConnection(m_Utils.getAppDataApplicationPath(), XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(148781699 ^ -558019577 ^ -696878158), false, false);
                if (m_SqliteFunction.doesTableExist(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(617416278 ^ 618261430)))
                {
                    if (RemoveItemList != null)
                    {
                        for (int i = 0; i < RemoveItemList.Length; i++)
                        {
                            // Each item is lowercased, passed through EncryptString and wrapped
                            // between two fixed strings, so the values match what AddToIgnoreList
                            // stored.
                            SelectedRecords.Append(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(902838147 ^ 902138083) + (m_Utils.EncryptString(RemoveItemList[i].ToLower())) + XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(127743187 ^ 126418419));
                        }

                        // The final character of the built text is dropped before the delete: for
                        // items a and b the text ends after the wrapper of b, minus its last
                        // character.
                        if (SelectedRecords.ToString().EndsWith(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-935234755 ^ -935233079)))
                        {
                            SelectedRecords.Remove(SelectedRecords.Length - 1, 1);
                            // deleteData returns the number of affected rows, which is reported
                            // through the updating event.
                            uiAffectedRecords = m_SqliteFunction.deleteData(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(369914581 ^ 370843549) + SelectedRecords.ToString() + XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(650310000 << 2 ^ -1692587922) + strCondition);
                        }

                        if (m_RemoveFromIgnoreList_UpdatingEvent != null) m_RemoveFromIgnoreList_UpdatingEvent(String.Format(cResourceManager.LoadString(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(994106873 >> 1 ^ 498500420)), uiAffectedRecords));
                    }
                    else
                    {
                        // With a null list, the delete of the whole selection runs only if
                        // m_AskForConfirmationEvent returns true.
                        if (m_AskForConfirmationEvent(cResourceManager.LoadString(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(unchecked(-1978374031 + -1302963062) ^ 1014769931))))
                        {
                            // One fixed substring of strCondition is replaced by another before it
                            // is appended to this statement; for type All strCondition is empty
                            // and the replace changes nothing.
                            uiAffectedRecords = m_SqliteFunction.deleteData(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-2124743473 ^ -2125720851) + strCondition.Replace(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(1084490941 >> 1 ^ 541361690), XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(1696011591 ^ 1694628639)));
                            if (m_RemoveFromIgnoreList_UpdatingEvent != null) m_RemoveFromIgnoreList_UpdatingEvent(String.Format(cResourceManager.LoadString(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(778145615 ^ 779576055)), uiAffectedRecords));
                        }
                        else
                        {
                            if (m_RemoveFromIgnoreList_UpdatingEvent != null) m_RemoveFromIgnoreList_UpdatingEvent(cResourceManager.LoadString(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(1262551795 ^ 1264053397)));
                        }
                    }
                }

                // Reached also when the table does not exist, so true does not mean any row was
                // removed.
                blnIsRemoved = true;
            }
            catch (Exception ex)
            {
                blnIsRemoved = false;
                m_Utils.WriteToFile(String.Format(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(1056912677 ^ 1055513477), ex.Message));
            }

            #endregion

            return blnIsRemoved;
        }

        /// <summary>
        /// Connects to the database file chosen by EnumUtils.DBFileNameValueOf(oDataType) and
        /// passes the scalar result through m_Utils.EncryptString. It has no try/catch, and a null
        /// key throws at GetType.
        /// </summary>
        public string QuerySpywareName(Object key, cEnums.eDbType oDataType)
        {
            string returnData = String.Empty;

            m_SqliteFunction.CreateConnection(EnumUtils.DBFileNameValueOf(oDataType));

            // The type test is exact, so an Int32 key takes the second branch and is formatted
            // through its ToString rather than as Int64.
            if (key.GetType() == typeof(Int64))
            {
                returnData = m_SqliteFunction.getScalarString(String.Format(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(1262551795 ^ 1264053747), oDataType.ToString(), (Int64)key));
            }
            else
            {
                returnData = m_SqliteFunction.getScalarString(String.Format(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(~-655825134 ^ 654440237), oDataType.ToString(), key));
            }

            return m_Utils.EncryptString(returnData);
        }

        public void GetSpywareDetails(int NId, ref cFoundItems oFoundItem)
        {
            #region TRY

            // NId of 0 skips the lookup entirely, so oFoundItem is left unchanged with nothing
            // logged.
            UInt32 uintId = 0;

            try
            {
                uintId = (uint)NId;

                if (uintId != 0)
                {
                    // If several entries share the Id, First picks the earliest in m_SpywareInfo.
                    if (m_SpywareInfo.Count(objSpywareDetails => objSpywareDetails.Id == uintId) > 0)
                    {
                        cSpywareDetails objSpywareDetails = m_SpywareInfo.Where(oDetails => oDetails.Id == uintId).First();

                        oFoundItem.SpywareName = objSpywareDetails.SpywareName;
                        oFoundItem.ThreatLevel = objSpywareDetails.ThreatLevel;
                        oFoundItem.Category = objSpywareDetails.Category;
                        oFoundItem.SpywareId = NId;

                        // The lowercased name is looked up, and a match only sets ActionPerformed
                        // to Skipped; the item is still counted below.
                        if (m_IgnoredSpywareNames.Contains(oFoundItem.SpywareName.ToLower()))
                        {
                            oFoundItem.ActionPerformed = cEnums.eActionType.Skipped;
                        }

                        // Counting is keyed by the name as stored: three hits on one name leave
                        // FoundCount at 3 with IsbSkipped still false.
                        if (!oFoundItemsByName.ContainsKey(objSpywareDetails.SpywareName))
                        {
                            oFoundItemsByName.Add(objSpywareDetails.SpywareName, new cSkippedFilePath()
                            {
                                FoundCount = 1,
                                IsbSkipped = false
                            });
                        }
                        else
                        {
                            oFoundItemsByName[objSpywareDetails.SpywareName].FoundCount = oFoundItemsByName[objSpywareDetails.SpywareName].FoundCount + 1;
                        }
                    }
                    else
                    {
                        // An Id absent from m_SpywareInfo is logged with oFoundItem.Value_1 and
                        // the item's fields are not filled.
                        m_Utils.WriteToFile(String.Format(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(unchecked(-(-633246214)) ^ 631792258), uintId, oFoundItem.Value_1));
                    }
                }
            }
            catch (Exception ex)
            {
                m_Utils.WriteToFile(String.Format(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(unchecked(-1450252885 - -11001797) ^ -1440730018), ex.Message));
            }
              #endregion
           
        }

        /// <summary>
        /// Applies only the ignore-name check: the name must already be set on oFoundItem, nothing
        /// is read from m_SpywareInfo and nothing is counted in oFoundItemsByName. A null
        /// SpywareName throws inside the try and is only logged.
        /// </summary>
        public void GetSpywareDetails_YARA(ref cFoundItems oFoundItem)
        {
            #region TRY
            try
            {
               if (m_IgnoredSpywareNames.Contains(oFoundItem.SpywareName.ToLower() ))
                {
                    oFoundItem.ActionPerformed = cEnums.eActionType.Skipped;
                }

            }
            catch (Exception ex)
            {
                m_Utils.WriteToFile(String.Format(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(977708571 ^ 978343831), ex.Message));
            }
            #endregion
        }

    }
}
