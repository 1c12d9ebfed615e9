/*
 * Builds the gateway's HTTP GET requests for sending an SMS and for querying a sent message's
 * status, then hands them to the base MakeGetRequest. The Raw variants pass a request line plus a
 * separate host and port. SendMessage and QueryMessageStatus build a full http URL and also a
 * second copy for logging, in which the password is shown as **** and the other values are not
 * URL-encoded. SendMessage can also reformat hex text for the gateway's Unicode mode.
 */
using System.Text;

namespace Evtaria.Modules.SMSFinder
{
    public class SMSFinderHttpSender : HttpSender<SMSFinderModuleMain, SMSFinderSubService>
    {
        public HttpRequestResponse SendMessageRaw(string strURLorIP, int iPort, string strUsername, string strPassword, string strTo, string strMessageText)
        {
            // The recipient is encoded with UrlPathEncode rather than the default method and is
            // wrapped in double quotes.
            string strGetRequest = string.Format("GET /sendmsg?user={0}&passwd={1}&cat=1&to=\"{2}\"&text={3}^M^J", 
                EncodeUrl(strUsername), 
                EncodeUrl(strPassword),
                EncodeUrl(UrlEncodeMethod.UrlPathEncode, strTo),
                EncodeUrl(strMessageText));

            return MakeGetRequest(strURLorIP, iPort, strGetRequest);
        }

        public HttpRequestResponse QueryMessageStatusRaw(string strURLorIP, int iPort, string strUsername, string strPassword, string strAPIMessageId)
        {
            // The message id is inserted as given, without URL encoding.
            string strGetRequest = string.Format("GET /querymsg?user={0}&passwd={1}&apimsgid={2}^M^J", 
                EncodeUrl(strUsername), 
                EncodeUrl(strPassword),
                strAPIMessageId);

            return MakeGetRequest(strURLorIP, iPort, strGetRequest);
        }

        /// <summary>
        /// Returns true when every character is a hex digit in either case; an empty string also
        /// returns true.
        /// </summary>
        private bool IsOnlyUnicodeHex(string strUnicodeHex)
        {
            foreach (char chr in strUnicodeHex)
            {
                if((chr >= '0' && chr <= '9') || (chr >= 'a' && chr <= 'f') || (chr >= 'A' && chr <= 'F'))
                {
                    continue;
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        public HttpRequestResponse SendMessage(string strURLorIP, int iPort, string strUsername, string strPassword, string strTo, string strMessageText, bool bUnicode)
        {
            // Unicode mode needs all three conditions: the caller asks for it, the
            // UnicodeTransmissionDisabled app setting is not "1", and the text is whole groups of
            // four hex digits. For example, "00480069" qualifies and "0048006" does not (length
            // 7). An empty text also qualifies, because both tests pass.
            bool bReallyUnicode = bUnicode &&
                !(System.Configuration.ConfigurationManager.AppSettings["UnicodeTransmissionDisabled"] == "1") &&
                (strMessageText.Length % 4 == 0 && IsOnlyUnicodeHex(strMessageText));

            if (bReallyUnicode)
            {
                StringBuilder sb = new StringBuilder();
                // Groups of four hex digits are joined with semicolons, so "00480069" becomes
                // "0048;0069".
                for (int i = 0; i < strMessageText.Length; i += 4)
                {
                    if (i > 0)
                    {
                        sb.Append(";");
                    }
                    sb.Append(strMessageText.Substring(i, 4));
                }
                strMessageText = sb.ToString();
            }
            string strUrlFinal = "http://{0}:{1}/sendmsg?user={2}&passwd={3}&cat=1&to=\"{4}\"&text={5}"; 
            
            string strUrl = string.Format(strUrlFinal, 
                strURLorIP, 
                iPort, 
                EncodeUrl(strUsername),
                EncodeUrl(strPassword),
                EncodeUrl(UrlEncodeMethod.UrlPathEncode, strTo),
                EncodedMessageText(strMessageText));

            string strUrlLoggingFormat = string.Format(strUrlFinal,
                strURLorIP,
                iPort,                
                strUsername,
                "****",
                strTo,
                strMessageText);

            // enc=2 is added to both the real and the logged URL, so the log shows the same
            // request that was sent.
            if (bReallyUnicode)
            {
                strUrl += "&enc=2";
                strUrlLoggingFormat += "&enc=2";
            }
            return MakeGetRequest(strUrl, strUrlLoggingFormat);
        }

        public HttpRequestResponse QueryMessageStatus(string strURLorIP, int iPort, string strUsername, string strPassword, string strAPIMessageId)
        {
            // As in the raw variant, the message id goes into the URL unencoded.
            string strUrlFinal = "http://{0}:{1}/querymsg?user={2}&passwd={3}&apimsgid={4}";

            string strUrl = string.Format(strUrlFinal,
                strURLorIP,
                iPort,
                EncodeUrl(strUsername),
                EncodeUrl(strPassword),
                strAPIMessageId);

            string strUrlLoggingFormat = string.Format(strUrlFinal,
                strURLorIP,
                iPort,
                strUsername,
                "****",
                strAPIMessageId);

            return MakeGetRequest(strUrl, strUrlLoggingFormat);
        }

        public SMSFinderHttpSender(SMSFinderSubService subService)
            : base(subService)
        {
        }
    }
}
