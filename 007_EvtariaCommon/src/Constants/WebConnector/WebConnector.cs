/*
 * Groups web connector identifiers as string constants in two classes; each value equals its
 * constant's name, a WS_ or HTTP_ prefix followed by a message or event kind.
 */
namespace Evtaria.Common.Constants.WebConnector
{
    public class EnterpriseAlert 
    {
        public const string WS_EVENT = "WS_EVENT";
        public const string HTTP_EVENT = "HTTP_EVENT";
    }

    public class Xsp
    {
        public const string WS_SMS = "WS_SMS";
        public const string WS_MMS = "WS_MMS";
        public const string WS_SMAP = "WS_SMAP";
        public const string WS_MM7 = "WS_MM7";
        public const string WS_RAW = "WS_RAW";

        public const string HTTP_SMS = "HTTP_SMS";
        public const string HTTP_MMS = "HTTP_MMS";
        public const string HTTP_MM7 = "HTTP_MM7";
    }
}
