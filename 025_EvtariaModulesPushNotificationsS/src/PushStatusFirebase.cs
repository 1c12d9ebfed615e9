/*
 * Records the outcome of one Firebase push. It extends PushStatus with the Firebase, messaging and
 * HTTP codes taken from a FirebaseException, copies the message index and XML from the push data,
 * and formats the codes into one line.
 */
using System.Net;
using System.Text;
using FirebaseAdmin;
using FirebaseAdmin.Messaging;

namespace Evtaria.Modules.PushNotifications.Services.Firebase
{
    public class PushStatusFirebase : PushStatus
    {
        public ErrorCode? FirebaseErrorCode { get; set; }
        public MessagingErrorCode? MessagingErrorCode { get; set; }
        public HttpStatusCode? HttpStatusCode { get; set; }

        public PushStatusFirebase() { }

        public PushStatusFirebase(PushData pushData) : base(pushData)
        {
            this.MessageIndex = pushData.MessageIndex;
            this.XMLMessage = pushData.XMLMessage;
        }

        /// <summary>
        /// HttpStatusCode stays null when the exception has no HTTP response. MessagingErrorCode is
        /// filled only when the exception is a FirebaseMessagingException.
        /// </summary>
        public PushStatusFirebase(PushData pushData, FirebaseException ex) : base(pushData)
        {
            this.MessageIndex = pushData.MessageIndex;
            this.XMLMessage = pushData.XMLMessage;

            this.FirebaseErrorCode = ex.ErrorCode;
            this.HttpStatusCode = ex.HttpResponse?.StatusCode;
            // The inherited numeric ErrorCode holds the integer value of the Firebase ErrorCode
            // enum.
            this.ErrorCode = (int)ex.ErrorCode;
            this.Description = $"{ex.ErrorCode}: {ex.Message}";

            if (ex is FirebaseMessagingException messagingException)
            {
                this.MessagingErrorCode = messagingException.MessagingErrorCode;
            }
        }

        /// <summary>
        /// Optional parts are appended only when set. A status with just an HTTP code gives "Error
        /// Code: &lt;code&gt;, Http Status: NotFound".
        /// </summary>
        public string ErrorCodesToString()
        {
            var sb = new StringBuilder(
                $"Error Code: {this.ErrorCode}"
            );

            if (this.HttpStatusCode.HasValue)
            {
                sb.Append(
                    $", Http Status: {this.HttpStatusCode}"
                );
            }

            if (this.FirebaseErrorCode.HasValue)
            {
                sb.Append(
                    $", Firebase Error Code: {this.FirebaseErrorCode}"
                );
            }


            if (this.MessagingErrorCode.HasValue)
            {
                sb.Append(
                    $", Messaging Error Code: {this.MessagingErrorCode}"
                );
            }

            return sb.ToString();
        }
    }
}
