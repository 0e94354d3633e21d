/*
 * Sends scan progress and state changes to a window handle through two native calls in
 * Communication.dll, but only while a process named by ScanEngine.cGlobal.POWER_BUNDLE_EXE is
 * running. Both public wrappers replace a zero handle with the global main window handle before
 * calling. When the process is absent, they skip the call and return the no-error code, so that
 * result does not show whether anything was sent. The progress wrapper trims its three strings to
 * 255 characters and copies them into StringBuilder buffers for marshaling. It logs any exception
 * to a file through the shared static utility instance and does not rethrow it.
 */
using System;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;
using System.Diagnostics;

namespace HomeClientExports
{
    using ScanEngine.Utils;

    public class HomeClient
    {
        #region DLLs
        //RPC DLL defines
        public const string RPC_COMMUNICATION_DLL_PATH = "Communication.dll";
        #endregion DLLs
        /// <summary>
        /// Shared by every call; only the progress wrapper's exception handler uses it, to write a
        /// log line.
        /// </summary>
        private static CUtils utils = new CUtils();

        #region Enums
        // This enum defines all the functions of this library, that we want to be available as remote procedure calls
        public enum RPC_HOME_SERVER_FN_IDENTIFIER
        {
            RPC_HOME_SERVER_FN_ON_SET_PROGRESS = 1,
            RPC_HOME_SERVER_FN_ON_SET_STATE = 2,
            RPC_HOME_SERVER_FN_GET_TOPWINDOWHANDLE = 3,
            RPC_HOME_SERVER_FN_SIZE = 4
        }

        /// <summary>
        /// The wrappers produce only RPC_ERR_NO_ERROR themselves; any other code comes back from
        /// the native call.
        /// </summary>
        public enum RPC_ERR_CODES
        {
            RPC_ERR_NO_ERROR = 0,
            RPC_ERR_SRV_NOT_AVAILABLE = 1,
            RPC_ERR_CLIENT_NOT_AVAILABLE = 2,
            RPC_ERR_BAD_DATA = 3,
            RPC_ERR_ERROR = 4,
            RPC_ERR_ALREADY_RUN_BYUSER = 5,
            //--don't define further RPC ERRORS beyond
        }

        /// <summary>
        /// Each member is the previous one plus one, so the values run in sequence from 0, e.g.
        /// SCANNING is 7 and ENABLE_STOP_SCANNING is 34. Inserting a member mid-list shifts every
        /// later number that the native side receives.
        /// </summary>
        public enum RPC_STATES
        {
            RPC_STATE_NO_INITIALIZED = 0,

            RPC_STATE_INITIALIZED = RPC_STATE_NO_INITIALIZED + 1,
            RPC_STATE_STOPPED = RPC_STATE_INITIALIZED + 1,
            RPC_STATE_NOT_SCANNED = RPC_STATE_STOPPED + 1,
            RPC_STATE_ERR_NOT_ABLE_TO_SCAN = RPC_STATE_NOT_SCANNED + 1, //Unable to proceed scanning
            RPC_STATE_PREPARING_TO_START_SCAN = RPC_STATE_ERR_NOT_ABLE_TO_SCAN + 1, //	Preparing for scan - occurs while Threats found in last scan are being processed
            RPC_STATE_SCAN_STARTED = RPC_STATE_PREPARING_TO_START_SCAN + 1,
            RPC_STATE_SCANNING = RPC_STATE_SCAN_STARTED + 1,//SCANNING
            RPC_STATE_SCAN_SKIPPED = RPC_STATE_SCANNING + 1, // Unable to proceed scanning because of any unapplied changes
            RPC_STATE_DISABLE_STOP_SCANNING = RPC_STATE_SCAN_SKIPPED + 1,//  // Temporarily disable the stop scanning button
            RPC_STATE_SCANNED = RPC_STATE_DISABLE_STOP_SCANNING + 1, //SCANNED
            RPC_STATE_NOT_CLEANED = RPC_STATE_SCANNED + 1,
            RPC_STATE_ERR_NOT_ABLE_TO_CLEAN = RPC_STATE_NOT_CLEANED + 1,	//Unable to proceed cleaning
            RPC_STATE_CLEANING_STARTED = RPC_STATE_ERR_NOT_ABLE_TO_CLEAN + 1,
            RPC_STATE_CLEAN_SKIPPED = RPC_STATE_CLEANING_STARTED + 1, // Unable to proceed cleaning because of any unapplied changes
            RPC_STATE_CLEANNING = RPC_STATE_CLEAN_SKIPPED + 1, //CLEANNING
            RPC_STATE_DISABLE_STOP_CLEANING = RPC_STATE_CLEANNING + 1, // Temporarily disable the stop cleaning button
            RPC_STATE_ENABLE_CLEANING = RPC_STATE_DISABLE_STOP_CLEANING + 1, //Enable cleaning after trying out trial mode disabled support tool
            RPC_STATE_CLEANED = RPC_STATE_ENABLE_CLEANING + 1,// CLEANED
            RPC_STATE_OPTIMIZATION_NOT_NEEDED = RPC_STATE_CLEANED + 1,
            RPC_STATE_TRIALLIMITS = RPC_STATE_OPTIMIZATION_NOT_NEEDED + 1,
            RPC_STATE_APPLICATION_BUSY = RPC_STATE_TRIALLIMITS + 1,
            RPC_STATE_SET_SCHEDULE_STARTED = RPC_STATE_APPLICATION_BUSY + 1,
            RPC_STATE_SET_SCHEDULE_COMPLETED = RPC_STATE_SET_SCHEDULE_STARTED + 1,

            RPC_STATE_APPLICATION_LAUNCHED_SUCCESSFUL = RPC_STATE_SET_SCHEDULE_COMPLETED + 1,
            RPC_STATE_APPLICATION_LOOKS_HANGED = RPC_STATE_APPLICATION_LAUNCHED_SUCCESSFUL + 1,
            RPC_STATE_APPLICATION_UNAVAILABLE = RPC_STATE_APPLICATION_LOOKS_HANGED + 1,
            RPC_STATE_UPDATE_STRINGS = RPC_STATE_APPLICATION_UNAVAILABLE + 1,

            RPC_STATE_DB_DOWNLOADING_UPDATES = RPC_STATE_UPDATE_STRINGS + 1,
            RPC_STATE_DB_INSTALLING_UPDATES = RPC_STATE_DB_DOWNLOADING_UPDATES + 1,
            RPC_STATE_DB_GENERATING_DEFINITIONS = RPC_STATE_DB_INSTALLING_UPDATES + 1,
            RPC_STATE_DB_UPDATE_FAILED = RPC_STATE_DB_GENERATING_DEFINITIONS + 1, // Update failed (Update failed from server)

            RPC_STATE_APPLICATION_EXITED_WHILE_SCAN = RPC_STATE_DB_UPDATE_FAILED + 1,
            RPC_STATE_APPLICATION_EXITED_SAFELY = RPC_STATE_APPLICATION_EXITED_WHILE_SCAN + 1,

            // user interactive state
            RPC_STATE_ENABLE_STOP_SCANNING = RPC_STATE_APPLICATION_EXITED_SAFELY + 1, // Enable the stop scanning button to be active
        }

        /// <summary>
        /// Values run 0, 1, 2 and go to the native state call as the exit code.
        /// </summary>
        public enum EXIT_CODES
        {
            EXIT_CODE_OK = 0,
            EXIT_CODE_ERROR = EXIT_CODE_OK + 1,
            EXIT_CODE_RESTART_NEEDED = EXIT_CODE_ERROR + 1
        }

        /// <summary>
        /// Bits are combined with OR and passed as Int32; e.g. PATH | PERC gives 0x000A, which is
        /// 10.
        /// </summary>
        [Flags]
        public enum RPC_PROGRESS_TYPE
        {
            RPC_PROGRESS_UPDATE_ALL = 0x0001,
            RPC_PROGRESS_PATH = 0x0002,
            RPC_PROGRESS_COUNT = 0x0004,
            RPC_PROGRESS_PERC = 0x0008,
            RPC_PROGRESS_TITLE = 0x0010
        }
        #endregion Enums

        /// <summary>
        /// The three StringBuilder arguments are marshaled as writable character buffers, with the
        /// character width set by CharSet.Auto.
        /// </summary>
        [DllImport(RPC_COMMUNICATION_DLL_PATH, CharSet = CharSet.Auto)]
        private static extern UInt64 RpcSetProgress(UInt32 hwnd, Int32 nProgressType, StringBuilder szProgressTitle, StringBuilder szItemName, StringBuilder szErrorDesc, Int32 nErrorCount, Int32 nPercCompleted, Int32 nStatus);

        /// <summary>
        /// Forwards to the full overload with an empty progress title.
        /// </summary>
        public static UInt64 RpcSetProgress_(UInt32 hwnd, Int32 nProgressType, string szItemName, string szErrorDesc, Int32 nErrorCount, Int32 nPercCompleted, Int32 nStatus)
        {
            return RpcSetProgress_(hwnd, nProgressType, string.Empty, szItemName, szErrorDesc, nErrorCount, nPercCompleted, nStatus);
        }

        public static UInt64 RpcSetProgress_(UInt32 hwnd, Int32 nProgressType, string szProgressTitle, string szItemName, string szErrorDesc, Int32 nErrorCount, Int32 nPercCompleted, Int32 nStatus)
        {
            try
            {
                // Zero means the caller has no handle, so the globally stored main window handle
                // is used.
                if (hwnd == 0)
                    hwnd = ScanEngine.cGlobal.MainWindowHandle;

                // A capacity of 255 matches the truncation below, so each buffer holds its text
                // without growing.
                StringBuilder sProgressTitleBuilder = new StringBuilder(255);
                StringBuilder sItemNameBuilder = new StringBuilder(255);
                StringBuilder sErrorDescBuilder = new StringBuilder(255);

                // A 300-character item name, for example, becomes its first 255 characters; a null
                // string skips the check.
                if (szItemName != null && szItemName.Length > 255)
                    szItemName = szItemName.Substring(0, 255);
                if (szProgressTitle != null && szProgressTitle.Length > 255)
                    szProgressTitle = szProgressTitle.Substring(0, 255);
                if (szErrorDesc != null && szErrorDesc.Length > 255)
                    szErrorDesc = szErrorDesc.Substring(0, 255);

                // A null or empty input becomes an empty buffer, so the native side never receives
                // a null string from these arguments.
                sProgressTitleBuilder.Append(string.IsNullOrEmpty(szProgressTitle) ? string.Empty : szProgressTitle);
                sItemNameBuilder.Append((string.IsNullOrEmpty(szItemName) ? string.Empty : szItemName));
                sErrorDescBuilder.Append(string.IsNullOrEmpty(szErrorDesc) ? string.Empty : szErrorDesc);

                // Looks up processes by name on every call; with none found, the call is skipped
                // and control falls through to the no-error return.
                if ((Process.GetProcessesByName(ScanEngine.cGlobal.POWER_BUNDLE_EXE)).Count() > 0)
                {
                    UInt64 nRetCode = RpcSetProgress(hwnd, nProgressType, sProgressTitleBuilder, sItemNameBuilder, sErrorDescBuilder, nErrorCount, nPercCompleted, nStatus);
                    sErrorDescBuilder = null;
                    sItemNameBuilder = null;
                    return nRetCode;
                }
            }
            catch (Exception e)
            {
                // Formats the item name and exception message into a log line; the exception is
                // swallowed and the method still returns no-error.
                utils.WriteToFile(string.Format(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(1580277072 ^ 1579451548), szItemName, e.Message));
            }
            // Reached when the process is absent or after a caught exception; only the native
            // call's own code reaches callers otherwise.
            return (UInt64)RPC_ERR_CODES.RPC_ERR_NO_ERROR;
        }

        [DllImport(RPC_COMMUNICATION_DLL_PATH, CharSet = CharSet.Unicode)]
        private static extern UInt64 RpcSetStateInfo(UInt32 hwnd, RPC_STATES nState, EXIT_CODES nExitCode, Int32 nRetCode);

        /// <summary>
        /// Applies the same handle substitution and process check as the progress wrapper, but
        /// without a try/catch. Failures in the process lookup or in loading the native library
        /// propagate to the caller here.
        /// </summary>
        public static UInt64 RpcSetStateInfo_(UInt32 hwnd, RPC_STATES nState, EXIT_CODES nExitCode, Int32 nRetCode)
        {
            if (hwnd == 0)
                hwnd = ScanEngine.cGlobal.MainWindowHandle;

            if ((Process.GetProcessesByName(ScanEngine.cGlobal.POWER_BUNDLE_EXE)).Count() > 0)
            {
                // Passes the enum arguments straight to the native call as their underlying
                // numbers.
                return RpcSetStateInfo(hwnd, nState, nExitCode, nRetCode);
            }
            return (UInt64)RPC_ERR_CODES.RPC_ERR_NO_ERROR;
        }
    }
}
