using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml;

namespace AdvancedSystemProtector.AspManager
{
    /// <summary>
    /// A SOAP 1.1 client of the program's web services (document/literal, wrapped), in place of
    /// SoapHttpClientProtocol: under Mono that class swaps the process's configuration system for
    /// the web one, after which no app setting of the program can be read.
    /// </summary>
    public class cSoapClient
    {
        public const string NAMESPACE = "http://tempuri.org/";
        private const string SOAP_NAMESPACE = "http://schemas.xmlsoap.org/soap/envelope/";

        public string Url { get; set; }
        public IWebProxy Proxy { get; set; }
        public int Timeout { get; set; } = 100000;

        /// <summary>
        /// Calls the operation with its parameters given as name, value pairs, and returns the
        /// values of the answer's elements in order (the result first).
        /// </summary>
        protected object[] Invoke(string sOperation, params object[] aNamesAndValues)
        {
            HttpWebRequest oRequest = (HttpWebRequest)WebRequest.Create(Url);
            oRequest.Method = "POST";
            oRequest.ContentType = "text/xml; charset=utf-8";
            oRequest.Headers.Add("SOAPAction", "\"" + NAMESPACE + sOperation + "\"");
            oRequest.Timeout = Timeout;
            if (Proxy != null)
                oRequest.Proxy = Proxy;

            using (XmlWriter oWriter = XmlWriter.Create(oRequest.GetRequestStream(), new XmlWriterSettings { Encoding = new UTF8Encoding(false) }))
            {
                oWriter.WriteStartElement("soap", "Envelope", SOAP_NAMESPACE);
                oWriter.WriteStartElement("Body", SOAP_NAMESPACE);
                oWriter.WriteStartElement(sOperation, NAMESPACE);
                for (int i = 0; i < aNamesAndValues.Length; i += 2)
                {
                    object oValue = aNamesAndValues[i + 1];
                    oWriter.WriteStartElement((string)aNamesAndValues[i]);
                    if (oValue is byte[])
                        oWriter.WriteBase64((byte[])oValue, 0, ((byte[])oValue).Length);
                    else if (oValue is bool)
                        oWriter.WriteString(XmlConvert.ToString((bool)oValue));
                    else
                        oWriter.WriteString(Convert.ToString(oValue));
                    oWriter.WriteEndElement();
                }
                oWriter.WriteEndDocument();
            }

            XmlDocument oAnswer = new XmlDocument();
            oAnswer.XmlResolver = null;
            using (WebResponse oResponse = oRequest.GetResponse())
            using (Stream oStream = oResponse.GetResponseStream())
            {
                oAnswer.Load(oStream);
            }
            XmlNodeList lResults = oAnswer.GetElementsByTagName(sOperation + "Response", NAMESPACE)[0].ChildNodes;
            object[] aResults = new object[lResults.Count];
            for (int i = 0; i < lResults.Count; i++)
            {
                aResults[i] = i == 0 ? (object)XmlConvert.ToBoolean(lResults[i].InnerText) : lResults[i].InnerText;
            }
            return aResults;
        }

        /// <summary>
        /// Calls the operation on a pool thread and hands its answer, or its failure, to the
        /// completed event.
        /// </summary>
        protected void InvokeAsync(string sOperation, Action<object[], Exception> oCompleted, params object[] aNamesAndValues)
        {
            ThreadPool.QueueUserWorkItem(delegate
            {
                object[] aResults = null;
                Exception oError = null;
                try
                {
                    aResults = Invoke(sOperation, aNamesAndValues);
                }
                catch (Exception ex)
                {
                    oError = ex;
                }
                oCompleted(aResults, oError);
            });
        }
    }

    /// <summary>
    /// Result of an asynchronous call: the service's answer and its error text.
    /// </summary>
    public class cAspManagerCompletedEventArgs : AsyncCompletedEventArgs
    {
        private readonly object[] results;

        public cAspManagerCompletedEventArgs(object[] aResults, Exception oError) : base(oError, false, null)
        {
            results = aResults;
        }

        public bool Result { get { RaiseExceptionIfNecessary(); return (bool)results[0]; } }

        public string sError { get { RaiseExceptionIfNecessary(); return (string)results[1]; } }
    }
}
