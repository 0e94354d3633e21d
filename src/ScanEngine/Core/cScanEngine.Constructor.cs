/*
 * Builds a cScanEngine with its helper components, empty found-item maps and default scan
 * settings. It then wires the quarantine helper's events to this engine's Raise_EV_ handlers and
 * registers a database notification handler. The key collections become HashSets when
 * cGlobal.LOAD_CONFIGURATION is BEST_APPLICATION_PERFORMANCE and Lists otherwise. Default
 * exclusion and quick-scan lists are filled and sorted inside a try block, and any exception there
 * is logged rather than thrown. InitializeScanParams afterwards feeds command-line arguments to
 * ParseCommandLineArgument one at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using ScanEngine.Data;
using ScanEngine.Utils;

namespace ScanEngine.Core
{
	//=============================================================================
	public partial class cScanEngine
	{
		//=============================================================================
		public cScanEngine()
		{
			m_BuildDatabase = new cLoadDatabase();
			m_Utils = new CUtils();
			m_FileCacheManager = new cFileCacheManager();
			m_XceedZip = new cXceedZip();
			m_UnrarWrapper = new cUnrarWrapper();
			m_Serializer = new cSerializer();
			m_DeleteEngine = new cGoogleSpeechRecognizingEngine();
			m_QuarantineSpyware = new cQuarantineSpyware();
			m_SqliteFunction = new cSQliteFunction();
			m_SpyDatabaseManager = new cSpyDatabaseManager();
			// Each found-item map starts empty, so later lookups and adds never meet null. Four
			// are keyed by UInt64 and four by string.
			m_DMd5FoundItems = new Dictionary<UInt64, List<cFoundItems>>();
			m_DFilePathsFoundItems = new Dictionary<UInt64, List<cFoundItems>>();
			m_DFileSignatureFoundItems = new Dictionary<UInt64, List<cFoundItems>>();
			m_DFoldersFoundItems = new Dictionary<UInt64, List<cFoundItems>>();
			m_DCookiesFoundItems = new Dictionary<string, List<cFoundItems>>();
			m_DRegistryFoundItems = new Dictionary<string, List<cFoundItems>>();
			m_DFixFilePathFoundItems = new Dictionary<string, List<cFoundItems>>();
			m_DFinalResultList = new Dictionary<string, List<cFoundItems>>();
			// String settings start empty rather than null. The archive password is overwritten
			// inside the try block below, so it stays empty if setup fails before that step.
			m_DatabaseArchivePassword = string.Empty;
			m_ScanType = cEnums.eScanType.DeepScan;
			m_ExtentionIncluded = string.Empty;
			m_ExtentionExcluded = string.Empty;
			m_QuarantineDeleteItemName = string.Empty;
			this.m_ExcludedFiles = new List<string>();
			this.m_ExcludedFolders = new List<string>();
			this.m_QuickScanFolders = new List<string>();
			this.oFoundItemsByName = new Dictionary<string, cSkippedFilePath>();

			try
			{
				// A HashSet hashes its membership checks and drops duplicate entries, while a List
				// checks linearly and keeps duplicates. Code using these fields must work with
				// either type.
				if (cGlobal.LOAD_CONFIGURATION.Equals(cEnums.eLoadConfiguration.BEST_APPLICATION_PERFORMANCE) == true)
				{
					m_FilePathKeys = new HashSet<cMalwareInfo<UInt64>>();
					m_Md5Keys = new HashSet<cMalwareInfo<UInt64>>();
					m_FileSignatureKeys = new HashSet<cMalwareInfo<UInt64>>();
					m_FolderKeys = new HashSet<cMalwareInfo<UInt64>>();
					m_CookieKeys = new HashSet<cMalwareInfo<string>>();
					m_RegistryKeys = new HashSet<cMalwareInfo<string>>();
				}
				else
				{
					m_FilePathKeys = new List<cMalwareInfo<UInt64>>();
					m_Md5Keys = new List<cMalwareInfo<UInt64>>();
					m_FileSignatureKeys = new List<cMalwareInfo<UInt64>>();
					m_FolderKeys = new List<cMalwareInfo<UInt64>>();
					m_CookieKeys = new List<cMalwareInfo<string>>();
					m_RegistryKeys = new List<cMalwareInfo<string>>();
				}

				// The quarantine helper is created above, before these subscriptions; subscribing
				// with += on a null field would throw. The handlers are attached once per engine
				// instance.
				m_QuarantineSpyware.oAskForConfirmationEvent +=
					new cQuarantineSpyware.delAskForConfirmation(Raise_EV_AskForConfirmation);
				m_QuarantineSpyware.oShowQuarantineProgressEvent +=
					new cQuarantineSpyware.delShowQuarantineProgress(Raise_EV_QProgressUpdate);
				m_QuarantineSpyware.oShowQuarantineProgressFinishedEvent +=
					new cQuarantineSpyware.delShowQuarantineProgressFinished(Raise_EV_ShowQuarantineProgressFinished);
				m_QuarantineSpyware.oShowQuarantineRestoreInitEvent +=
					new cQuarantineSpyware.delShowQuarantineRestoreInit(Raise_EV_ShowQuarantineRestoreInit);
				m_QuarantineSpyware.oShowQuarantineRestoreProgressEvent +=
					new cQuarantineSpyware.delShowQuarantineRestoreProgress(Raise_EV_ShowQuarantineRestoreProgress);
				m_QuarantineSpyware.oShowQuarantineRestoreFinishedEvent +=
					new cQuarantineSpyware.delShowQuarantineRestoreFinished(Raise_EV_ShowQuarantineRestoreFinished);
				m_QuarantineSpyware.oShowQuarantineDeleteInitEvent +=
					new cQuarantineSpyware.delShowQuarantineDeleteInit(Raise_EV_ShowQuarantineDeleteInit);
				m_QuarantineSpyware.oShowQuarantineDeleteProgressEvent +=
					new cQuarantineSpyware.delShowQuarantineDeleteProgress(Raise_EV_ShowQuarantineDeleteProgress);
				m_QuarantineSpyware.oShowQuarantineDeleteFinishedEvent +=
					new cQuarantineSpyware.delShowQuarantineDeleteFinished(Raise_EV_ShowQuarantineDeleteFinished);
				m_QuarantineSpyware.oAskForCompressedDelConfirmationEvent +=
					new cQuarantineSpyware.delAskForCompressedDelConfirmation(
						Raise_EV_AskForCompressedDelConfirmation);

				// The key is built from the same digit string passed as both arguments.
				// Encoding.Unicode must match the encoding the stored value was encrypted with, or
				// decryption yields the wrong text.
				this.m_DatabaseArchivePassword = cXORCipher.DecryptString(
					"eDQmEAEXs1WozBXclouPOg==",
					cXORCipher.GenerateEncryptionKey("" + 282599721 + 281910097, "" + 282599721 + 281910097),
					Encoding.Unicode);

				m_SpyDatabaseManager.RegisterNotificationHandler(
					new cSpyDatabaseManager.delNotification(HandleSpyDatabaseNotification));

				// The lists are passed by ref, so the helper may add to them or replace them. They
				// are sorted afterwards, so later code can rely on ordered entries.
				m_Utils.FillDefaultExclusionDirectoryList(ref m_ExcludedFolders);
				m_Utils.FillDefaultExclusionFileList(ref m_ExcludedFiles);
				m_Utils.FillDefaultQuickScanDirectoryList(ref m_QuickScanFolders);

				m_ExcludedFolders.Sort();
				m_ExcludedFiles.Sort();
				m_QuickScanFolders.Sort();
			}
			catch (Exception ex)
			{
				// m_Utils is created before the try block, so logging works here. The constructor
				// does not rethrow. An engine built after a failure may hold null key collections
				// or unfilled lists.
				m_Utils.WriteToFile(
					cXORCipher.DecryptString(
						"c0Yn17HvyBQM7rZQhszOifFrTxOxVx+AvHl2pSvTm5Y=",
						cXORCipher.GenerateEncryptionKey(
							"" + 1917557411 + 1918719683, "" + 1917557411 + 1918719683),
						Encoding.Unicode) + ex.Message);
			}
		}

		//=============================================================================
		public bool InitializeScanParams(string[] args)
		{
			// Each argument is parsed with the full argument list as context. The first false
			// stops parsing and fails the whole call. For example, with args {a, b}, if a parses
			// and b fails, the method returns false after two calls. An empty array returns true.
			for (int index = 0; index < args.Length; index++)
			{
				if (ParseCommandLineArgument(args[index], args.ToList<string>()) == false)
				{
					return false;
				}
			}

			return true;
		}
	}
}
