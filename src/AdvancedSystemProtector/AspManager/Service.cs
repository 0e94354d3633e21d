using AdvancedSystemProtector.AspManager;

namespace AdvancedSystemProtector.keyManager
{
    /// <summary>
    /// Client of the key-manager web service, told of a key once it is activated. Its address is
    /// the KEY_MANAGER_URL setting.
    /// </summary>
    public class Service : cSoapClient
    {
        public Service()
        {
            Url = ScanEngine.cGlobal.AppSettings["KEY_MANAGER_URL"];
        }

        public bool InsertSecureKeyInformation(string sValue1, string sValue2, byte bIsExpired, string sKey, int nDaysLeft, string sValue3)
        {
            return (bool)Invoke("InsertSecureKeyInformation", "sValue1", sValue1, "sValue2", sValue2, "bIsExpired", bIsExpired, "sKey", sKey, "nDaysLeft", nDaysLeft, "sValue3", sValue3)[0];
        }
    }
}
