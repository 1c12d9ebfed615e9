/*
 * Captures one reading of a channel's state: a status code, an optional string-table message key
 * with format arguments, an optional exception, and a UTC timestamp taken when the object is
 * built. Every property has a private setter, so callers receive a snapshot rather than a live
 * status.
 */
using System;

namespace Evtaria.Modules.Channels
{
    /// <summary>
    /// Lifecycle values stay below 1000, and health values use separate thousands bands.
    /// </summary>
    public enum ChannelStatusCodes
    {
        Unknown = 0,
        Starting = 2,
        Stopping = 3,
        Stopped = 4,

        OK = 1000, // everything is normal (only OK is really important, all the single values are more or less for reporting/diagnosting)
        Warning = 2000, // channel is working, maybe worth looking and fixing soon
        Error = 3000 // channel is not working properly
    }

    public class ChannelStatus
    {
        /// <summary>
        /// Chains to the main constructor with no exception. Omitting the format arguments yields
        /// an empty params array, not null.
        /// </summary>
        public ChannelStatus(ChannelStatusCodes statusCode, string messageStringTableKey = null, params object[] formatParameters) :
            this(statusCode, null, messageStringTableKey, formatParameters)
        {
        }

        public ChannelStatus(ChannelStatusCodes statusCode, Exception ex, string strMessageStringTableKey = null, params object[] formatParameters)
        {
            StatusCode = statusCode;
            MessageStringTableKey = strMessageStringTableKey;
            MessageFormatParameters = formatParameters;
            LastException = ex;
            Timestamp = DateTime.UtcNow;
        }

        public ChannelStatusCodes StatusCode
        {
            get;
            private set;
        }

        public string MessageStringTableKey
        {
            get;
            private set;
        }

        public object[] MessageFormatParameters
        {
            get;
            private set;
        }

        public Exception LastException
        {
            get;
            private set;
        }

        public DateTime Timestamp
        {
            get;
            private set;
        }

        private int m_nErrorCode;
        /// <summary>
        /// Reads as -1 whenever the status is Error and the stored code is zero, and caches that
        /// -1. For example, new ChannelStatus(Error).ErrorCode is -1, while an OK status reads 0.
        /// </summary>
        public int ErrorCode
        {
            get
            {
                if (m_nErrorCode == default(int) && StatusCode == ChannelStatusCodes.Error)
                {
                    m_nErrorCode = -1;
                }

                return m_nErrorCode;
            }
            private set
            {
                m_nErrorCode = value;
            }
        }
    }
}
