/*
 * Builds one log line from a message and a real-time exception by chaining overloads from the most
 * specific type to the most general. Each overload appends ' | Key='value'' segments for its own
 * fields, then casts the exception to its base type so overload resolution picks the next overload
 * at compile time. The chain ends at the Exception overload. A null exception adds nothing at any
 * level.
 */
using System;
using Microsoft.Rtc.Signaling;

namespace Evtaria.Modules.OcsModule.Exceptions
{
    internal static class ExceptionManager
    {
        /// <summary>
        /// Ends the chain and returns the message built so far. The exception's own Message and
        /// stack trace are not added here.
        /// </summary>
        internal static String GetExceptionInformation(String strMessage, Exception ex)
        {
            return strMessage;
        }

        internal static String GetExceptionInformation(String strMessage, RealTimeException ex)
        {
            return ExceptionManager.GetExceptionInformation(strMessage, (Exception)ex);
        }

        /// <summary>
        /// Response data and diagnostic information are added independently. When both exist, the
        /// result looks like "msg | ResponseCode='…' Response='…' | ErrorCode='…' Source='…'
        /// Reason='…'".
        /// </summary>
        internal static String GetExceptionInformation(String strMessage, FailureResponseException ex)
        {
            if (ex != null)
            {
                if (ex.ResponseData != null)
                {
                    strMessage = String.Format("{0} | ResponseCode='{1}' Response='{2}'", strMessage,ex.ResponseData.ResponseCode,ex.ResponseData.ResponseText);
                }

                if (ex.DiagnosticInformation != null)
                {
                    strMessage = String.Format("{0} | ErrorCode='{1}' Source='{2}' Reason='{3}'", strMessage, ex.DiagnosticInformation.ErrorCode, ex.DiagnosticInformation.Source,ex.DiagnosticInformation.Reason);
                }
            }
            return ExceptionManager.GetExceptionInformation(strMessage, (RealTimeException)ex);
        }

        /// <summary>
        /// Adds the authentication details, then moves on to the FailureResponseException overload.
        /// That one adds the response and diagnostic segments before the chain reaches
        /// RealTimeException.
        /// </summary>
        internal static String GetExceptionInformation(String strMessage, AuthenticationException ex)
        {
            if (ex != null)
            {
                strMessage = String.Format("{0} | FailureReason='{1}' SupportedProtocols='{2}'", strMessage, ex.FailureReason,ex.SupportedAuthenticationProtocols);
            }
            return ExceptionManager.GetExceptionInformation(strMessage, (FailureResponseException)ex);
        }

        internal static String GetExceptionInformation(String strMessage, OperationFailureException ex)
        {
            if (ex != null)
            {
                strMessage = String.Format("{0} | FailureReason='{1}'", strMessage, ex.FailureReason);
            }
            return ExceptionManager.GetExceptionInformation(strMessage, (RealTimeException)ex);
        }

        internal static String GetExceptionInformation(String strMessage, OperationTimeoutException ex)
        {
            return ExceptionManager.GetExceptionInformation(strMessage, (RealTimeException)ex);
        }

        internal static String GetExceptionInformation(String strMessage, RegisterException ex)
        {
            if (ex != null)
            {
                // Exactly one segment is added: the response code and text when ResponseData
                // exists, otherwise the deregister reason.
                strMessage =
                    ex.ResponseData != null
                        ? String.Format("{0} | ResponseCode='{1}' Response='{2}'", strMessage,
                            ex.ResponseData.ResponseCode,
                            ex.ResponseData.ResponseText)
                        : String.Format("{0} | DeregisterReason='{1}'", strMessage, ex.DeregisterReason);
            }
            return ExceptionManager.GetExceptionInformation(strMessage, (RealTimeException)ex);
        }

        internal static String GetExceptionInformation(String strMessage, PublishSubscribeException ex)
        {
            if (ex != null)
            {
                // Nothing is added when the fault code is null or empty, so no empty FaultCode=''
                // segment appears.
                if (!String.IsNullOrEmpty(ex.FaultCode))
                {
                    strMessage = String.Format("{0} | FaultCode='{1}'", strMessage, ex.FaultCode);
                }
            }
            return ExceptionManager.GetExceptionInformation(strMessage, (RealTimeException)ex);
        }

        internal static String GetExceptionInformation(String strMessage, ConnectionFailureException ex)
        {
            return ExceptionManager.GetExceptionInformation(strMessage, (RealTimeException)ex);
        }
    }
}
