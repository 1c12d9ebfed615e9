using Evtaria.Messaging.SIP.Messages;
using Evtaria.Common.Logging;
using Evtaria.Common;

namespace Evtaria.Messaging.SIP.Transactions
{
    /// <summary>
    /// SIP transaction states: RFC 3261 section 17.
    /// </summary>
    public enum SIPTransactionStates
    {
        /// <summary>
        ///  Trying state is a procedural state of non-INVITE transactions.
        /// </summary>
        Trying,

        /// <summary>
        ///  Calling state is a procedural state of INVITE transactions.
        /// </summary>
        Calling,

        /// <summary>
        /// Defined in RFC 3261.
        /// </summary>
        Proceeding,

        /// <summary>
        /// Defined in RFC 3261.
        /// </summary>
        Completed,

        /// <summary>
        /// Defined in RFC 3261.
        /// </summary>
        Confirmed,

        /// <summary>
        /// Defined in RFC 3261.
        /// </summary>
        Terminated
    }
}
