using System.Configuration;
using System.Web.Services;
using System.Web.Services.Protocols;

namespace AdvancedSystemProtector.keyManager
{
    /// <summary>
    /// Client of the key-manager web service, told of a key once it is activated. Its address is
    /// the KEY_MANAGER_URL setting.
    /// </summary>
    [WebServiceBinding(Name = "ServiceSoap", Namespace = AspManager.cAspManager.NAMESPACE)]
    public class Service : SoapHttpClientProtocol
    {
        public Service()
        {
            Url = ConfigurationManager.AppSettings["KEY_MANAGER_URL"];
        }

        [SoapDocumentMethod(AspManager.cAspManager.NAMESPACE + "InsertSecureKeyInformation", RequestNamespace = AspManager.cAspManager.NAMESPACE, ResponseNamespace = AspManager.cAspManager.NAMESPACE)]
        public bool InsertSecureKeyInformation(string sValue1, string sValue2, byte bIsExpired, string sKey, int nDaysLeft, string sValue3)
        {
            return (bool)Invoke("InsertSecureKeyInformation", new object[] { sValue1, sValue2, bIsExpired, sKey, nDaysLeft, sValue3 })[0];
        }
    }
}
