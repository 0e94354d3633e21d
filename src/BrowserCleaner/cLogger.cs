/*
 * Appends one timestamped line per call to a text log file, with fields for area, class, function
 * and message separated by pipes. The two context-taking WriteLog overloads store the class and
 * function names in fields and then pass the message to the single-argument overload, so those
 * names persist and label later calls until changed. Each write opens the file for append, writes
 * and closes it, so no file stays open between calls. Logging is on after construction; when it is
 * off, every overload returns true without writing, and any exception becomes a false return.
 */
using System;
using System.IO;

namespace BrowserCleaner
{
    public class cLogger : IDisposable
    {
        #region Declarations
        // Member variables  
        private string _logFileName;
        private string _area;
        private string _className;
        private string _functionName;
        private bool _flagLogging;
        private StreamWriter _sw;
        #endregion

        #region Properties
        /// <summary>
        /// Must be set before writing; when it is null, opening the file throws and WriteLog
        /// returns false.
        /// </summary>
        public string LogFileName { get { return _logFileName; } set { _logFileName = value; } }
        public bool Logging { get { return _flagLogging; } set { _flagLogging = value; } }
        public string Area { get { return _area; } set { _area = value; } }
        public string ClassName { get { return _className; } set { _className = value; } }
        public string FunctionName { get { return _functionName; } set { _functionName = value; } }
        #endregion

        #region Constructors

        public cLogger()
        {
            // Initialize variables that control the logging process  
            try
            {
                _flagLogging = true;
            }
            catch { }
        }

        #endregion

        #region Destructor
        ~cLogger()
        {
            this.Dispose(false);
        }
        #endregion

        #region 
        public bool WriteLog(string sFunctionName, string sMessage) 
        {
            bool ret = true;
            try
            {
                if (_flagLogging)
                {
                    // The stored function name stays in place, so later single-argument WriteLog
                    // calls are labelled with it too.
                    this._functionName = sFunctionName;    
                    ret = this.WriteLog(sMessage);
                }
            }
            catch { ret = false; }
            return ret;
        }
        public bool WriteLog(string sClassName, string sFunctionName, string sMessage)
        {
            bool ret = true;
            try
            {
                if (_flagLogging)
                {
                    this._className = sClassName;
                    this._functionName = sFunctionName;
                    ret = this.WriteLog(sMessage);
                }
            }
            catch { ret = false; }
            return ret;
        }
        public bool WriteLog(string sMessage)
        {
            bool ret = true;
            try
            {
                if (_flagLogging)
                {
                    // Add a line to the log. We'll start by finding out where
                    // we should log to and making sure that the directory exists
                    String sLogFile = _logFileName;
                    // Find out the log directory.
                    String sLogDir = System.IO.Path.GetDirectoryName(_logFileName);
                    // Make sure that it exists.
                    if (!string.IsNullOrEmpty(sLogDir) && !System.IO.Directory.Exists(sLogDir))
                    {
                        System.IO.Directory.CreateDirectory(sLogDir);
                    }
                    string sLogEntry = string.Empty;

                    // Because WriteLine adds its own line terminator after the explicit NewLine,
                    // each entry is followed by an empty line.
                    sLogEntry = System.DateTime.Now + "  |  " + _area + "  |  " + _className + "  |  " + _functionName + "  | " + sMessage + System.Environment.NewLine;
                    _sw = File.AppendText(sLogFile);
                    _sw.WriteLine(sLogEntry);
                    _sw.Close();
                }
            }
            catch { ret = false; }
            return ret;


        }
        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            // _sw is kept after Close, so this usually disposes a writer that WriteLog has already
            // closed, which a StreamWriter accepts without error.
            if (_sw != null)
            {
                _sw.Dispose();
                _sw = null;
            }
        }
        #endregion
    }
}
