using System;
using System.ComponentModel;
using System.Configuration;
using System.Web.Services;
using System.Web.Services.Protocols;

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
    [WebServiceBinding(Name = "cAspManagerSoap", Namespace = cAspManager.NAMESPACE)]
    public class cAspManager : SoapHttpClientProtocol
    {
        public const string NAMESPACE = "http://tempuri.org/";

        public event EventHandler<GetLogXmlIP_SLCompletedEventArgs> GetLogXmlIP_SLCompleted;
        public event EventHandler<GetActivationDetailsCompletedEventArgs> GetActivationDetailsCompleted;
        public event EventHandler<GetLogAV_SLCompletedEventArgs> GetLogAV_SLCompleted;
        public event EventHandler<ReportFalsePostiveCompletedEventArgs> ReportFalsePostiveCompleted;
        public event EventHandler<SubmitSamplesCompletedEventArgs> SubmitSamplesCompleted;

        public cAspManager()
        {
            Url = ConfigurationManager.AppSettings["ASP_MANAGER_URL"];
        }

        [SoapDocumentMethod(NAMESPACE + "GetLogXmlIP_SL", RequestNamespace = NAMESPACE, ResponseNamespace = NAMESPACE)]
        public bool GetLogXmlIP_SL(string sLog, string sKey, bool bTrial, string sWindowsDetails, bool bSilent, ref string sError)
        {
            object[] results = Invoke("GetLogXmlIP_SL", new object[] { sLog, sKey, bTrial, sWindowsDetails, bSilent, sError });
            sError = (string)results[1];
            return (bool)results[0];
        }

        public void GetLogXmlIP_SLAsync(string sLog, string sKey, bool bTrial, string sWindowsDetails, bool bSilent, string sError)
        {
            InvokeAsync("GetLogXmlIP_SL", new object[] { sLog, sKey, bTrial, sWindowsDetails, bSilent, sError },
                e => GetLogXmlIP_SLCompleted?.Invoke(this, new GetLogXmlIP_SLCompletedEventArgs((InvokeCompletedEventArgs)e)), null);
        }

        [SoapDocumentMethod(NAMESPACE + "GetLogAV_SL", RequestNamespace = NAMESPACE, ResponseNamespace = NAMESPACE)]
        public bool GetLogAV_SL(string sLog, string sKey, bool bTrial, string sWindowsDetails, bool bSilent, ref string sError)
        {
            object[] results = Invoke("GetLogAV_SL", new object[] { sLog, sKey, bTrial, sWindowsDetails, bSilent, sError });
            sError = (string)results[1];
            return (bool)results[0];
        }

        public void GetLogAV_SLAsync(string sLog, string sKey, bool bTrial, string sWindowsDetails, bool bSilent, string sError)
        {
            InvokeAsync("GetLogAV_SL", new object[] { sLog, sKey, bTrial, sWindowsDetails, bSilent, sError },
                e => GetLogAV_SLCompleted?.Invoke(this, new GetLogAV_SLCompletedEventArgs((InvokeCompletedEventArgs)e)), null);
        }

        [SoapDocumentMethod(NAMESPACE + "GetActivationDetails", RequestNamespace = NAMESPACE, ResponseNamespace = NAMESPACE)]
        public bool GetActivationDetails(string sDetails, string sKey, bool bSilent, ref string sError)
        {
            object[] results = Invoke("GetActivationDetails", new object[] { sDetails, sKey, bSilent, sError });
            sError = (string)results[1];
            return (bool)results[0];
        }

        public void GetActivationDetailsAsync(string sDetails, string sKey, bool bSilent, string sError)
        {
            InvokeAsync("GetActivationDetails", new object[] { sDetails, sKey, bSilent, sError },
                e => GetActivationDetailsCompleted?.Invoke(this, new GetActivationDetailsCompletedEventArgs((InvokeCompletedEventArgs)e)), null);
        }

        [SoapDocumentMethod(NAMESPACE + "ReportFalsePostive", RequestNamespace = NAMESPACE, ResponseNamespace = NAMESPACE)]
        public bool ReportFalsePostive(string sReport, string sKey, bool bSilent, out string sError)
        {
            object[] results = Invoke("ReportFalsePostive", new object[] { sReport, sKey, bSilent });
            sError = (string)results[1];
            return (bool)results[0];
        }

        [SoapDocumentMethod(NAMESPACE + "SubmitSamples", RequestNamespace = NAMESPACE, ResponseNamespace = NAMESPACE)]
        public bool SubmitSamples(string sDetails, string sKey, byte[] FileInBytes, string sFileName, bool bSilent, out string sError)
        {
            object[] results = Invoke("SubmitSamples", new object[] { sDetails, sKey, FileInBytes, sFileName, bSilent });
            sError = (string)results[1];
            return (bool)results[0];
        }

        [SoapDocumentMethod(NAMESPACE + "SendFeedback", RequestNamespace = NAMESPACE, ResponseNamespace = NAMESPACE)]
        public bool SendFeedback(string sFeedback, string sKey, out string sError)
        {
            object[] results = Invoke("SendFeedback", new object[] { sFeedback, sKey });
            sError = (string)results[1];
            return (bool)results[0];
        }
    }

    /// <summary>
    /// Result of an asynchronous call: the service's answer and its error text.
    /// </summary>
    public class cAspManagerCompletedEventArgs : AsyncCompletedEventArgs
    {
        private readonly object[] results;

        public cAspManagerCompletedEventArgs(InvokeCompletedEventArgs e) : base(e.Error, e.Cancelled, e.UserState)
        {
            results = e.Results;
        }

        public bool Result { get { RaiseExceptionIfNecessary(); return (bool)results[0]; } }

        public string sError { get { RaiseExceptionIfNecessary(); return (string)results[1]; } }
    }

    public class GetLogXmlIP_SLCompletedEventArgs : cAspManagerCompletedEventArgs
    {
        public GetLogXmlIP_SLCompletedEventArgs(InvokeCompletedEventArgs e) : base(e) { }
    }

    public class GetLogXmlIPCompletedEventArgs : cAspManagerCompletedEventArgs
    {
        public GetLogXmlIPCompletedEventArgs(InvokeCompletedEventArgs e) : base(e) { }
    }

    public class GetLogAV_SLCompletedEventArgs : cAspManagerCompletedEventArgs
    {
        public GetLogAV_SLCompletedEventArgs(InvokeCompletedEventArgs e) : base(e) { }
    }

    public class GetActivationDetailsCompletedEventArgs : cAspManagerCompletedEventArgs
    {
        public GetActivationDetailsCompletedEventArgs(InvokeCompletedEventArgs e) : base(e) { }
    }

    public class ReportFalsePostiveCompletedEventArgs : cAspManagerCompletedEventArgs
    {
        public ReportFalsePostiveCompletedEventArgs(InvokeCompletedEventArgs e) : base(e) { }
    }

    public class SubmitSamplesCompletedEventArgs : cAspManagerCompletedEventArgs
    {
        public SubmitSamplesCompletedEventArgs(InvokeCompletedEventArgs e) : base(e) { }
    }
}
