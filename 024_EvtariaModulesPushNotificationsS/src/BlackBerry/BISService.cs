/*
 * Sends one push notification through the BlackBerry BIS push service as a PAP multipart message,
 * retrying up to the configured attempt count. Push trims the text and reads the user's unread
 * count. For BB10 tokens it chooses a JSON payload and port 100, and otherwise an XML payload and
 * the configured device port. It then builds the payload bytes and Basic credentials once. Each
 * loop attempt opens a fresh HTTP request and reads the response through ReadResponse. An attempt
 * succeeds only when that parse reports success and the status is 200 or 202. The URL,
 * credentials, port and attempt limit all come from the BISServiceSettings given to the
 * constructor.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using Evtaria.Modules.PushNotifications.Data;
using Evtaria.Modules.PushNotifications.Protocols.GCM;
using Evtaria.Modules.PushNotifications.Protocols.PAP;

namespace Evtaria.Modules.PushNotifications.Services.BlackBerry
{
    public class BISService : BBService
    {
        #region Fields
        public const string APPLICATION_ID = "YOUR_APPLICATION_ID";
        public const string APPLICATION_PASSWORD = "YOUR_APPLICATION_PASSWORD";
        public const int PUSH_PORT = 38267;
        public const string PUSH_REGISTRATION_URL = "http://cp1131.pushapi.na.blackberry.com";
        public const int PUSH_TEXT_MAX_LENGTH = 1000;
        public const string PUSH_URL = "https://cp1131.pushapi.na.blackberry.com/mss/PD_pushRequest";

        /// <summary>
        /// Set only by the constructor, which rejects null; every Push reads URL, credentials, port
        /// and attempt limit from it.
        /// </summary>
        private readonly BISServiceSettings _settings;
        #endregion

        #region Constructors
        /// <exception cref="ArgumentNullException">Push service settings are null-</exception>
        public BISService(BISServiceSettings settings)
        {
            if (settings == null)
            {
                throw new ArgumentNullException(nameof(settings), "BIS push service settings are null.");
            }

            _settings = settings;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Returns false only for null input. A failed delivery still returns true, with the
        /// outcome carried in the PushResult passed to HandlePushResult.
        /// </summary>
        public override bool Push(PushData pushData)
        {
            Logger.LogDebug("BB BIS PUSH START");

            if (pushData == null)
            {
                return false;
            }

            // Remove keeps the first PUSH_TEXT_MAX_LENGTH characters, so a 1500-character text
            // becomes 1000 characters plus "...", 1003 in total. This changes the caller's
            // PushData.
            if (!string.IsNullOrEmpty(pushData.MessageText) && pushData.MessageText.Length > PUSH_TEXT_MAX_LENGTH)
            {
                pushData.MessageText = string.Format("{0}...", pushData.MessageText.Remove(PUSH_TEXT_MAX_LENGTH));
            }

            // This is not inside a try, so an exception here propagates out of Push and no
            // PushResult is handled.
            pushData.UnreadTicketCount = DataManager.GetUnreadPushCount(pushData.Username, "BB");

            Logger.LogInfoFormat("Sending BlackBerry BIS Push Notification");
            Logger.LogInfoFormat("MessageIndex: {0}", pushData.MessageIndex);
            Logger.LogDebugFormat("Destination: {0}", pushData.DeviceToken);
            Logger.LogDebugFormat("User: {0}", pushData.Username);
            Logger.LogDebugFormat("Subject: {0} | Message: {1}", pushData.MessageSubject, pushData.MessageText);
            Logger.LogDebugFormat("Unread alert count: {0}", pushData.UnreadTicketCount);

            PAPMessage message = new PAPMessage();

            // Kept so that each attempt can choose destination port 100 for BB10 instead of the
            // configured DevicePort.
            bool isBB10Push = false;

            if (IsBB10Token(pushData.DeviceToken))
            {
                isBB10Push = true;
                // The prefix is stripped into a local only; unlike the BES path, the caller's
                // DeviceToken keeps its prefix.
                string deviceToken = pushData.DeviceToken.Replace(BB10_DEVICE_TOKEN_PREFIX, string.Empty);
                message.Recipients.Add(deviceToken);
                message.Content = new PAPMessageContent("application/json", MessageContentHelper.CreateGcmContent(pushData, MAX_SUBJECT_LENGTH, MAX_TEXT_LENGTH));
            }
            else
            {
                message.Recipients.Add(pushData.DeviceToken);
                message.Content = new PAPMessageContent(MessageContentHelper.CreateXmlContent(pushData));
            }

            message.SourceReference = _settings.ApplicationId;
            // Confirmed quality of service, with a deliver-before time one day after the current
            // UTC time.
            message.QualityOfService = PAPQualityOfService.Confirmed;
            message.DeliverBeforeTimestamp = DateTime.UtcNow.AddDays(1);

            // Computed once before the loop from ApplicationId and ApplicationPassword and reused
            // for every attempt.
            string authCode = Convert.ToBase64String(Encoding.Default.GetBytes(string.Format("{0}:{1}", _settings.ApplicationId, _settings.ApplicationPassword)));
            string payloadString = message.BuildPayloadString();

            Logger.LogDebugFormat("Push Content:{0}{1}", Environment.NewLine, payloadString);

            // The payload string and its bytes are also built once, so every retry sends an
            // identical message, boundary included.
            byte[] data = Encoding.UTF8.GetBytes(payloadString);

            bool success = false;
            int attemptCount = 0;

            PushResult result = new PushResult() { MessageIndex = pushData.MessageIndex };

            // The do-while makes at least one attempt even when MaxPushAttempts is zero or
            // negative. With MaxPushAttempts 3 and every attempt failing, attempts run with
            // attemptCount 0, 1 and 2, and the loop ends when it reaches 3.
            do
            {
                if (attemptCount > 0)
                {
                    Logger.LogInfo("Retrying...");
                }

                // These locals are per attempt, but result is shared across attempts, so its code,
                // message and Error keep whatever the latest attempt wrote.
                string responseCode = string.Empty;
                string responseMessage = string.Empty;
                Stream stream = null;
                HttpWebRequest request = null;
                HttpWebResponse response = null;

                try
                {
                    request = WebRequest.Create(this._settings.PushUrl) as HttpWebRequest;
                    request.Method = "POST";
                    request.ProtocolVersion = HttpVersion.Version11;
                    // The boundary in the content type is the message's own Boundary, matching the
                    // payload string that BuildPayloadString produced from the same message.
                    request.ContentType = string.Format("multipart/related; type=\"application/xml\"; boundary={0}", message.Boundary);
                    request.Headers.Add("X-Wap-Application-Id", "/");
                    // The header value is the port number as text; BB10 pushes always send "100".
                    request.Headers.Add("X-Rim-Push-Dest-Port", isBB10Push ? "100" : _settings.DevicePort.ToString());
                    request.Headers.Add("Authorization", string.Format("Basic {0}", authCode));
                    request.KeepAlive = true;
                    request.ContentLength = data.Length;

                    stream = request.GetRequestStream();
                    stream.Write(data, 0, data.Length);

                    if (request != null)
                    {
                        response = (HttpWebResponse)request.GetResponse();

                        // ReadResponse reports the parsed code and description plus its own
                        // success flag. Code and message are copied into result only when it
                        // returns true.
                        if (ReadResponse(response, out responseCode, out responseMessage, out success))
                        {
                            result.ResponseCode = responseCode;
                            result.ResponseMessage = responseMessage;
                        }

                        // Both conditions are required: a 200 or 202 status still counts as
                        // failure unless ReadResponse also set success.
                        success = success && (response.StatusCode == HttpStatusCode.OK || response.StatusCode == HttpStatusCode.Accepted);
                    }
                }
                catch (WebException ex)
                {
                    // Closing the error response releases its connection before the next retry.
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
                finally
                {
                    if (response != null)
                    {
                        response.Close();
                    }

                    if (stream != null)
                    {
                        stream.Close();
                        stream.Dispose();
                    }

                    // Counted in finally, so attempts that threw an exception use up the limit
                    // just like rejected ones.
                    attemptCount += 1;

                    Logger.LogInfoFormat("Success: {0}", success);

                    if (!success)
                    {
                        Logger.LogErrorFormat("Code: {0}", result.ResponseCode);
                        Logger.LogErrorFormat("Response: {0}", result.ResponseMessage);

                        if (!string.IsNullOrEmpty(result.Error))
                        {
                            Logger.LogErrorFormat("Error: {0}", result.Error);
                        }
                    }
                    else
                    {
                        Logger.LogDebugFormat("Code: {0}", result.ResponseCode);
                        Logger.LogDebugFormat("Response: {0}", result.ResponseMessage);
                    }
                }

            } while (!success && attemptCount < this._settings.MaxPushAttempts);

            // Once attempts are exhausted, the last server code and message are overwritten.
            // ResponseCode becomes the enum name "InternalServerError", not the number 500, and
            // the message is the max-attempts text formatted with the limit.
            if (!success)
            {
                result.ResponseCode = HttpStatusCode.InternalServerError.ToString();
                result.ResponseMessage = string.Format(StringTable.ERROR_MAX_ATTEMPTS, _settings.MaxPushAttempts);
                Logger.LogError(string.Format(StringTable.ERROR_MAX_ATTEMPTS, _settings.MaxPushAttempts));
            }

            Logger.LogDebug("BB BIS PUSH END");

            result.Success = success;
            HandlePushResult(result);

            return true;
        }
        #endregion
    }
}
