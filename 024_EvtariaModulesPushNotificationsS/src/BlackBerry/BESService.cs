/*
 * Sends one push notification to a BlackBerry device by HTTP POST to a BES/MDS server, and parses
 * that server's XML response-result. Push looks up the user's unread count and picks a JSON
 * payload for BB10 tokens or an XML payload otherwise. It builds the push URL from MdsAdress,
 * DeviceToken and DevicePort, and adds Basic credentials only when BESAuthenticationRequired is
 * set. There is a single attempt: any exception is logged and stored in the PushResult, which goes
 * to HandlePushResult on every path past the null check.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Xml;
using Evtaria.Modules.PushNotifications.Data;

namespace Evtaria.Modules.PushNotifications.Services.BlackBerry
{
    public class BESService : BBService
    {
        public static readonly string DATE_FORMAT = "yyyy-MM-dd HH:mm:ss";
        public static readonly int MAX_PUSH_ATTEMPTS = 3;

        public bool BESAuthenticationRequired { get; set; }

        public string BESPassword { get; set; }

        public string BESUsername { get; set; }

        public int DevicePort { get; set; }

        public string MdsAdress { get; set; }

        /// <summary>
        /// PushDevice is inherited; setting it here labels this service as the BES variant.
        /// </summary>
        public BESService()
        {
            PushDevice = "Blackberry (BES)";
        }

        /// <summary>
        /// Returns false only for null input. Otherwise it returns true even when delivery failed,
        /// so callers must read the outcome from the PushResult handed to HandlePushResult.
        /// </summary>
        public override bool Push(PushData pushData)
        {
            if (pushData == null)
            {
                return false;
            }

            bool success = false;
            PushResult result = new PushResult() { MessageIndex = pushData.MessageIndex };

            try
            {
                // This runs inside the outer try, so a failure to read the count is caught, logged
                // and recorded like a send failure.
                pushData.UnreadTicketCount = DataManager.GetUnreadPushCount(pushData.Username, "BB");

                byte[] byteArray;
                Stream stream = null;
                HttpWebRequest request = null;
                HttpWebResponse response = null;
                try
                {
                    if (IsBB10Token(pushData.DeviceToken))
                    {
                        // Overwrites the caller's DeviceToken with the prefix stripped, so the
                        // bare token is what goes into the DESTINATION query value below.
                        pushData.DeviceToken = pushData.DeviceToken.Replace(BB10_DEVICE_TOKEN_PREFIX, string.Empty);
                        byteArray = Encoding.UTF8.GetBytes(MessageContentHelper.CreateGcmContent(pushData, MAX_SUBJECT_LENGTH, MAX_TEXT_LENGTH));
                    }
                    else
                    {
                        byteArray = Encoding.UTF8.GetBytes(MessageContentHelper.CreateXmlContent(pushData));
                    }

                    string requestUri = String.Format("http://{0}/push?DESTINATION={1}&PORT={2}&REQUESTURI=/", this.MdsAdress, pushData.DeviceToken, this.DevicePort);
                    if (this.MdsAdress.StartsWith("http", StringComparison.InvariantCultureIgnoreCase))
                    {
                        requestUri = requestUri.Substring(7);
                    }

                    request = (HttpWebRequest)WebRequest.Create(requestUri);
                    request.Method = "POST";

                    if (BESAuthenticationRequired)
                    {
                        // The Basic value is Base64 of "username:password" encoded as ASCII; a
                        // null name or password becomes an empty string in the concatenation.
                        string credentialsBase64 = Convert.ToBase64String((new ASCIIEncoding()).GetBytes(BESUsername + ":" + BESPassword));
                        request.Headers.Add("Authorization", "Basic " + credentialsBase64);
                    }

                    request.Headers.Add("X-Rim-Push-Id", pushData.PushId);
                    request.Headers.Add("X-Rim-Push-Description", pushData.PushDescription);
                    // ContentLength is set before GetRequestStream and equals the encoded byte
                    // count, not the character count.
                    request.ContentLength = byteArray.Length;

                    stream = request.GetRequestStream();
                    stream.Write(byteArray, 0, byteArray.Length);

                    if (request != null)
                    {
                        response = (HttpWebResponse)request.GetResponse();
                        // Only 200 OK and 202 Accepted count as success; any other status that
                        // does not throw leaves success false.
                        success = response.StatusCode == HttpStatusCode.OK || response.StatusCode == HttpStatusCode.Accepted;
                    }
                }
                finally
                {
                    // Runs even if GetResponse threw, in which case response is still null and
                    // only the stream is closed.
                    if (response != null)
                    {
                        response.Close();
                    }

                    if (stream != null)
                    {
                        stream.Close();
                        stream.Dispose();
                    }
                }
            }
            catch (WebException ex)
            {
                // A WebException for an HTTP error status carries its own response, which is
                // closed here so the connection is not left open.
                if (ex.Response != null)
                {
                    ex.Response.Close();
                }

                Logger.LogError(Logger.FormatExceptionLogString(ex, true, 3));
                result.Error = ex.Message;
            }
            catch (Exception ex)
            {
                Logger.LogError(Logger.FormatExceptionLogString(ex, true, 3));
                result.Error = ex.Message;
            }

            // success is still false if any exception was thrown, since it is only assigned after
            // GetResponse returns.
            result.Success = success;
            HandlePushResult(result);

            return true;
        }

        /// <summary>
        /// Treats the response as a string, loads it as XML and reads the code and desc attributes
        /// found through the //response-result path. Returns false for null, non-string or empty
        /// input and for XML that fails to load. Only the two strings are filled; bSuccess stays
        /// false on every path.
        /// </summary>
        public bool ReadResponse(object objResponseData,
                                    out string strResponseCode,
                                    out string strResponseDescription,
                                    out bool bSuccess)
        {
            strResponseCode = string.Empty;
            strResponseDescription = string.Empty;
            bSuccess = false;

            if (objResponseData == null)
            {
                return false;
            }

            string strResponseXML = objResponseData as string;
            if (string.IsNullOrEmpty(strResponseXML))
            {
                return false;
            }

            try
            {
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(strResponseXML);

                strResponseCode = XmlHelper.GetAttributeValue(doc, "//response-result", "code");
                strResponseDescription = XmlHelper.GetAttributeValue(doc, "//response-result", "desc");

                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
