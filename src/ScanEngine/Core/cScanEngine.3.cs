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
			lICmNpGbW6 = new cLoadDatabase();
			nQBm5eHl2C = new CUtils();
			nBTmz84iLb = new cFileCacheManager();
			i8A2uPL0yI = new cXceedZip();
			x9f2vPQGky = new cUnrarWrapper();
			bZQ2b84eYk = new cSerializer();
			Jp92J4IRjc = new cGoogleSpeechRecognizingEngine();
			l0c26wV1y6 = new cQuarantineSpyware();
			gUq2RhqF9x = new cSQliteFunction();
			QUl2ADrDBH = new cSpyDatabaseManager();
			d4X2ZJW37q = new Dictionary<UInt64, List<cFoundItems>>();
			CZx2IJmGAX = new Dictionary<UInt64, List<cFoundItems>>();
			PBA2CbmYKB = new Dictionary<UInt64, List<cFoundItems>>();
			up921Tf2W6 = new Dictionary<UInt64, List<cFoundItems>>();
			aYq2XPwnCe = new Dictionary<string, List<cFoundItems>>();
			CXG2wMEOAy = new Dictionary<string, List<cFoundItems>>();
			Xwk2xgvAVe = new Dictionary<string, List<cFoundItems>>();
			gpF2oJpb7e = new Dictionary<string, List<cFoundItems>>();
			MZ82GLaEsF = string.Empty;
			// This default stays in effect when no argument changes the scan type.
			m_ScanType = cEnums.eScanType.DeepScan;
			oMsjLQpay2 = string.Empty;
			lu8jDF0V8W = string.Empty;
			iEmj2dqr6R = string.Empty;
			this.gZFjO3h7KF = new List<string>();
			this.t0LjgU0yXs = new List<string>();
			this.hlijpO3IkO = new List<string>();
			this.oFoundItemsByName = new Dictionary<string, cSkippedFilePath>();

			// A failure anywhere in this block is only logged, and the constructor still returns.
			// Steps after the failing one are skipped, so the exclusion and quick-scan lists may
			// stay empty or unsorted.
			try
			{
				// HashSet membership checks use each element's hash and equality, while List
				// searches linearly. The choice depends only on the load configuration.
				if (cGlobal.LOAD_CONFIGURATION.Equals(cEnums.eLoadConfiguration.BEST_APPLICATION_PERFORMANCE) == true)
				{
					CdR2sQ2q2c = new HashSet<cMalwareInfo<UInt64>>();
					D7R2K8q7ZC = new HashSet<cMalwareInfo<UInt64>>();
					DRT24apeTB = new HashSet<cMalwareInfo<UInt64>>();
					GMO2FcJEpJ = new HashSet<cMalwareInfo<UInt64>>();
					PI52EMc7NT = new HashSet<cMalwareInfo<string>>();
					APL28bmlqe = new HashSet<cMalwareInfo<string>>();
				}
				else
				{
					CdR2sQ2q2c = new List<cMalwareInfo<UInt64>>();
					D7R2K8q7ZC = new List<cMalwareInfo<UInt64>>();
					DRT24apeTB = new List<cMalwareInfo<UInt64>>();
					GMO2FcJEpJ = new List<cMalwareInfo<UInt64>>();
					PI52EMc7NT = new List<cMalwareInfo<string>>();
					APL28bmlqe = new List<cMalwareInfo<string>>();
				}

				l0c26wV1y6.oAskForConfirmationEvent +=
					new cQuarantineSpyware.delAskForConfirmation(Raise_EV_AskForConfirmation);
				l0c26wV1y6.oShowQuarantineProgressEvent +=
					new cQuarantineSpyware.delShowQuarantineProgress(Raise_EV_QProgressUpdate);
				l0c26wV1y6.oShowQuarantineProgressFinishedEvent +=
					new cQuarantineSpyware.delShowQuarantineProgressFinished(Raise_EV_ShowQuarantineProgressFinished);
				l0c26wV1y6.oShowQuarantineRestoreInitEvent +=
					new cQuarantineSpyware.delShowQuarantineRestoreInit(Raise_EV_ShowQuarantineRestoreInit);
				l0c26wV1y6.oShowQuarantineRestoreProgressEvent +=
					new cQuarantineSpyware.delShowQuarantineRestoreProgress(Raise_EV_ShowQuarantineRestoreProgress);
				l0c26wV1y6.oShowQuarantineRestoreFinishedEvent +=
					new cQuarantineSpyware.delShowQuarantineRestoreFinished(Raise_EV_ShowQuarantineRestoreFinished);
				l0c26wV1y6.oShowQuarantineDeleteInitEvent +=
					new cQuarantineSpyware.delShowQuarantineDeleteInit(Raise_EV_ShowQuarantineDeleteInit);
				l0c26wV1y6.oShowQuarantineDeleteProgressEvent +=
					new cQuarantineSpyware.delShowQuarantineDeleteProgress(Raise_EV_ShowQuarantineDeleteProgress);
				l0c26wV1y6.oShowQuarantineDeleteFinishedEvent +=
					new cQuarantineSpyware.delShowQuarantineDeleteFinished(Raise_EV_ShowQuarantineDeleteFinished);
				l0c26wV1y6.oAskForCompressedDelConfirmationEvent +=
					new cQuarantineSpyware.delAskForCompressedDelConfirmation(
						Raise_EV_AskForCompressedDelConfirmation);

				// The "" + a + b concatenates the two numbers as text rather than adding them,
				// giving the key seed "282599721281910097". The same seed is used for both
				// arguments.
				this.MZ82GLaEsF = cXORCipher.DecryptString(
					"eDQmEAEXs1WozBXclouPOg==",
					cXORCipher.GenerateEncryptionKey("" + 282599721 + 281910097, "" + 282599721 + 281910097),
					Encoding.Unicode);

				QUl2ADrDBH.RegisterNotificationHandler(
					new cSpyDatabaseManager.delNotification(HandleSpyDatabaseNotification));

				nQBm5eHl2C.FillDefaultExclusionDirectoryList(ref t0LjgU0yXs);
				nQBm5eHl2C.FillDefaultExclusionFileList(ref gZFjO3h7KF);
				nQBm5eHl2C.FillDefaultQuickScanDirectoryList(ref hlijpO3IkO);

				// These lists are sorted with the default culture-sensitive string comparer. Any
				// binary search over them must use that same comparer.
				t0LjgU0yXs.Sort();
				gZFjO3h7KF.Sort();
				hlijpO3IkO.Sort();
			}
			catch (Exception ex)
			{
				// Only the exception message is appended to the log line; the stack trace is not
				// kept.
				nQBm5eHl2C.WriteToFile(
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
			// Each argument is checked together with the full list, and the first rejected
			// argument stops the loop. An empty array returns true, and a null array throws.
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
