/*
 * Holds the shared HTTP method and content-type constants and builds the Basic Authorization
 * header value for derived clients.
 */
using System;
using System.Linq;

namespace Evtaria.Modules.HPOOConnector.Net
{
    public class BaseClient
    {
        public const string CONTENT_TYPE_JSON = "application/json";
        public const string REQUEST_METHOD_GET = "GET";
        public const string REQUEST_METHOD_POST = "POST";

        protected static string CreateBasicAuthenticationHeader(string strUsername, string strPassword)
        {
            string credentials = string.Format("{0}:{1}", strUsername, strPassword);
            // Characters above 0x7F become '?' (0x3F) before Base64 encoding, so "user:pä" is
            // encoded as "user:p?".
            byte[] toBase64 = credentials.Select(c => (c <= 0x7f) ? ((byte)c) : ((byte)0x3F)).ToArray<byte>();
            string base64 = Convert.ToBase64String(toBase64);
            return string.Format("Basic {0}", base64);
        }
    }
}
