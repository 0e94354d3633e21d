using System;

namespace AdvancedSystemProtector.AspManager
{
    /// <summary>
    /// Holds the one web-service client that cServiceManager's send methods share.
    /// </summary>
    public static class cAspManagerHolder
    {
        public static cAspManager oAspManager;
    }

    /// <summary>
    /// Client of the program's web service (logs, activation details, false-positive reports,
    /// samples and feedback). Its address is the ASP_MANAGER_URL setting.
    /// </summary>
    public class cAspManager : cSoapClient
    {
        public event EventHandler<GetLogXmlIP_SLCompletedEventArgs> GetLogXmlIP_SLCompleted;
        public event EventHandler<GetActivationDetailsCompletedEventArgs> GetActivationDetailsCompleted;
        public event EventHandler<GetLogAV_SLCompletedEventArgs> GetLogAV_SLCompleted;
        public event EventHandler<ReportFalsePostiveCompletedEventArgs> ReportFalsePostiveCompleted;
        public event EventHandler<SubmitSamplesCompletedEventArgs> SubmitSamplesCompleted;

        public cAspManager()
        {
            Url = ScanEngine.cGlobal.AppSettings["ASP_MANAGER_URL"];
        }

        public void GetLogXmlIP_SLAsync(string sLog, string sKey, bool bTrial, string sWindowsDetails, bool bSilent, string sError)
        {
            InvokeAsync("GetLogXmlIP_SL", (r, ex) => GetLogXmlIP_SLCompleted?.Invoke(this, new GetLogXmlIP_SLCompletedEventArgs(r, ex)),
                "sLog", sLog, "sKey", sKey, "bTrial", bTrial, "sWindowsDetails", sWindowsDetails, "bSilent", bSilent, "sError", sError);
        }

        public void GetLogAV_SLAsync(string sLog, string sKey, bool bTrial, string sWindowsDetails, bool bSilent, string sError)
        {
            InvokeAsync("GetLogAV_SL", (r, ex) => GetLogAV_SLCompleted?.Invoke(this, new GetLogAV_SLCompletedEventArgs(r, ex)),
                "sLog", sLog, "sKey", sKey, "bTrial", bTrial, "sWindowsDetails", sWindowsDetails, "bSilent", bSilent, "sError", sError);
        }

        public void GetActivationDetailsAsync(string sDetails, string sKey, bool bSilent, string sError)
        {
            InvokeAsync("GetActivationDetails", (r, ex) => GetActivationDetailsCompleted?.Invoke(this, new GetActivationDetailsCompletedEventArgs(r, ex)),
                "sDetails", sDetails, "sKey", sKey, "bSilent", bSilent, "sError", sError);
        }

        public bool ReportFalsePostive(string sReport, string sKey, bool bSilent, out string sError)
        {
            object[] results = Invoke("ReportFalsePostive", "sReport", sReport, "sKey", sKey, "bSilent", bSilent);
            sError = (string)results[1];
            return (bool)results[0];
        }

        public bool SubmitSamples(string sDetails, string sKey, byte[] FileInBytes, string sFileName, bool bSilent, out string sError)
        {
            object[] results = Invoke("SubmitSamples", "sDetails", sDetails, "sKey", sKey, "FileInBytes", FileInBytes, "sFileName", sFileName, "bSilent", bSilent);
            sError = (string)results[1];
            return (bool)results[0];
        }

        public bool SendFeedback(string sFeedback, string sKey, out string sError)
        {
            object[] results = Invoke("SendFeedback", "sFeedback", sFeedback, "sKey", sKey);
            sError = (string)results[1];
            return (bool)results[0];
        }
    }

    public class GetLogXmlIP_SLCompletedEventArgs : cAspManagerCompletedEventArgs
    {
        public GetLogXmlIP_SLCompletedEventArgs(object[] aResults, Exception oError) : base(aResults, oError) { }
    }

    public class GetLogXmlIPCompletedEventArgs : cAspManagerCompletedEventArgs
    {
        public GetLogXmlIPCompletedEventArgs(object[] aResults, Exception oError) : base(aResults, oError) { }
    }

    public class GetLogAV_SLCompletedEventArgs : cAspManagerCompletedEventArgs
    {
        public GetLogAV_SLCompletedEventArgs(object[] aResults, Exception oError) : base(aResults, oError) { }
    }

    public class GetActivationDetailsCompletedEventArgs : cAspManagerCompletedEventArgs
    {
        public GetActivationDetailsCompletedEventArgs(object[] aResults, Exception oError) : base(aResults, oError) { }
    }

    public class ReportFalsePostiveCompletedEventArgs : cAspManagerCompletedEventArgs
    {
        public ReportFalsePostiveCompletedEventArgs(object[] aResults, Exception oError) : base(aResults, oError) { }
    }

    public class SubmitSamplesCompletedEventArgs : cAspManagerCompletedEventArgs
    {
        public SubmitSamplesCompletedEventArgs(object[] aResults, Exception oError) : base(aResults, oError) { }
    }
}
