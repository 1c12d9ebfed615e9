/*
 * Turns any exception into one that can be serialized together with its whole inner chain, and
 * checks that property recursively. AsSerializable returns serializable exceptions unchanged and
 * rebuilds an AggregateException around converted inner exceptions. Any other unserializable
 * exception is replaced by a CommonException that copies its message, stack trace, source, help
 * link, HResult and Data.
 */
using System;
using System.Linq;

using Evtaria.Common.Serialization;

namespace Evtaria.Common.Exceptions
{
    public static class ExceptionExtensions
    {
        public static Exception AsSerializable(this Exception ex)
        {
            if (ex == null)
                return null;

            if (ex.IsSerializable())
                return ex;

            var ae = ex as AggregateException;
            if (ae != null)
            {
                // A null InnerException or InnerExceptions yields null, which compares unequal to
                // false, so a missing value counts as serializable.
                if (ae.InnerException?.IsSerializable() != false && ae.InnerExceptions?.All(i => i.IsSerializable()) != false)
                    return ae;

                if (ae.InnerExceptions?.Any() == true)
                    return new AggregateException(ae.Message, ae.InnerExceptions.Select(e => e.AsSerializable()));

                return new AggregateException(ae.Message, ae.InnerException.AsSerializable()); // Caution: can cause StackoverflowException if too many inner exceptions
            }

            var t = ex.GetType();
            // The original type name goes into the message because the replacement CommonException
            // no longer has that type.
            var msg = new System.Text.StringBuilder(ex.Message ?? "No Message");
            msg.Append(Environment.NewLine);

            if (SerializationExtensions.IsSerializable(t, true))
                msg.AppendFormat("Type: {0}", t);
            else
                msg.AppendFormat("Non-Serializable Type: {0}", t);

            return new CommonException(msg.ToString(), ex.InnerException.AsSerializable(), ex.StackTrace, ex.Source,
                ex.HelpLink, ex.HResult, ex.Data);
        }

        public static bool IsSerializable(this Exception ex)
        {
            if (ex == null)
                throw new ArgumentNullException(nameof(ex));

            // An exception is serializable only if its own type passes and every inner exception
            // does too, including all AggregateException children.
            if (!SerializationExtensions.IsSerializable(ex.GetType(), true))
                return false;
            if (ex.InnerException?.IsSerializable() == false)
                return false;

            var ae = ex as AggregateException;
            if (ae != null && ae.InnerExceptions?.All(i => i.IsSerializable()) == false)
                return false;

            return true;
        }
    }
}
