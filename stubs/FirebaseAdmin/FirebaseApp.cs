// Stands in for the Firebase Admin SDK (FirebaseAdmin), which NuGet doesn't serve here. A plain
// stand-in: Firebase Cloud Messaging is an outside service that can't be reached from here, so an
// app is created from its options and every send fails as FCM unavailable, without a request.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Google.Apis.Http;

namespace FirebaseAdmin
{
    public enum ErrorCode
    {
        InvalidArgument,
        FailedPrecondition,
        OutOfRange,
        Unauthenticated,
        PermissionDenied,
        NotFound,
        Conflict,
        Aborted,
        AlreadyExists,
        ResourceExhausted,
        Cancelled,
        DataLoss,
        Unknown,
        Internal,
        Unavailable,
        DeadlineExceeded
    }

    public class FirebaseException : Exception
    {
        public FirebaseException(ErrorCode errorCode, string message, HttpResponseMessage response = null)
            : base(message)
        {
            ErrorCode = errorCode;
            HttpResponse = response;
        }

        public ErrorCode ErrorCode { get; private set; }

        public HttpResponseMessage HttpResponse { get; private set; }
    }

    public class AppOptions
    {
        public string ProjectId { get; set; }

        public HttpClientFactory HttpClientFactory { get; set; }
    }

    public class FirebaseApp
    {
        private static readonly Dictionary<string, FirebaseApp> s_apps = new Dictionary<string, FirebaseApp>();

        private FirebaseApp(string name, AppOptions options)
        {
            Name = name;
            Options = options;
        }

        public string Name { get; private set; }

        public AppOptions Options { get; private set; }

        public static FirebaseApp Create(AppOptions options, string name)
        {
            lock (s_apps)
            {
                if (s_apps.ContainsKey(name))
                    throw new ArgumentException(string.Format("FirebaseApp named {0} already exists.", name));
                return s_apps[name] = new FirebaseApp(name, options);
            }
        }

        public void Delete()
        {
            lock (s_apps)
            {
                s_apps.Remove(Name);
            }
        }
    }
}

namespace FirebaseAdmin.Messaging
{
    public enum MessagingErrorCode
    {
        ThirdPartyAuthError,
        InvalidArgument,
        Internal,
        QuotaExceeded,
        SenderIdMismatch,
        Unavailable,
        Unregistered
    }

    public class FirebaseMessagingException : FirebaseException
    {
        public FirebaseMessagingException(ErrorCode code, string message, MessagingErrorCode? fcmCode = null, HttpResponseMessage response = null)
            : base(code, message, response)
        {
            MessagingErrorCode = fcmCode;
        }

        public MessagingErrorCode? MessagingErrorCode { get; private set; }
    }

    public class Notification
    {
        public string Title { get; set; }

        public string Body { get; set; }
    }

    public class Message
    {
        public string Token { get; set; }

        public IReadOnlyDictionary<string, string> Data { get; set; }

        public Notification Notification { get; set; }
    }

    public class FirebaseMessaging
    {
        private FirebaseMessaging(FirebaseApp app)
        {
            App = app;
        }

        public FirebaseApp App { get; private set; }

        public static FirebaseMessaging GetMessaging(FirebaseApp app)
        {
            return new FirebaseMessaging(app);
        }

        public Task<string> SendAsync(Message message)
        {
            if (string.IsNullOrEmpty(message?.Token))
                throw new ArgumentException("Message must contain a token.");

            throw new FirebaseMessagingException(ErrorCode.Unavailable, "Firebase Cloud Messaging can't be reached from here.", MessagingErrorCode.Unavailable);
        }
    }
}
