// Stands in for the core of PushSharpOld (PushSharp 2's notification and channel types, which
// NuGet doesn't serve here): what a broker, its services and its logger hand around.
using System;

namespace PushSharpOld.Core
{
    public interface INotification
    {
        object Tag { get; set; }
    }

    public abstract class Notification : INotification
    {
        public object Tag { get; set; }
    }

    public interface IPushChannel
    {
    }

    public class NotificationRequeueEventArgs : EventArgs
    {
        public NotificationRequeueEventArgs(INotification notification, Exception cause)
        {
            Notification = notification;
            RequeueCause = cause;
        }

        public INotification Notification { get; private set; }

        public Exception RequeueCause { get; private set; }
    }

    public enum LogLevel
    {
        None,
        Error,
        Warning,
        Info,
        Debug
    }

    public interface ILogger
    {
        void Debug(string format, params object[] objs);

        void Info(string format, params object[] objs);

        void Warning(string format, params object[] objs);

        void Error(string format, params object[] objs);
    }
}
