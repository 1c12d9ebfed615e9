/*
 * Gives callers an IOMiClient without naming its concrete type: each GetOMiClient call passes the
 * base URL, credentials and language unchanged to a new OMiWsClient.
 */
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using Evtaria.Modules.HpConnector.Connectors.OMi;

namespace Evtaria.Modules.HpConnector.Connectors.OMi
{
    public class OMiClientBuilder
    {
        public static IOMiClient GetOMiClient(string strBaseUrl, string strUsername, string strPassword, string strLanguage)
        {
            return new OMiWsClient(strBaseUrl, strUsername, strPassword, strLanguage);
        }
    }
}
