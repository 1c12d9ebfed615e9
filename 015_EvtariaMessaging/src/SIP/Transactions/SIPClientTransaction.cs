/*
 * Base for client-side SIP transactions. It keeps a per-transaction CSeq counter and a buffer of
 * warnings taken from responses, with at most one warning per warning code.
 */
using System.Collections.Generic;
using System.Net;

using Evtaria.Messaging.SIP.Messages;
using Evtaria.Messaging.Transports;
using Evtaria.Messaging.SIP.Constants;

namespace Evtaria.Messaging.SIP.Transactions
{
    public class SIPClientTransaction : SIPTransaction
    {
        public List<SIPWarning> Warnings { get; private set; }

        public NetworkCredential Credential { get; set; }

        /// <summary>
        /// Each read increments SequenceNumber before returning it, so every read uses up a number.
        /// From the initial 0, the first read gives 1 and the second gives 2.
        /// </summary>
        protected int NextSequenceNumber
        {
            get
            {
                ++this.SequenceNumber;
                return this.SequenceNumber;
            }
        }

        public int SequenceNumber { get; set; }

        
        public SIPClientTransaction(Transport transport, SIPStack stack)
            : base(transport, stack)
        {
            this.SequenceNumber = 0; // RFC 3261: Initial sequence number is chosen by the client
            this.Warnings = new List<SIPWarning>();
        }

        protected void BufferNewWarnings(SIPWarning[] warnings)
        {
            foreach (SIPWarning warning in warnings)
            {
                this.BufferNewWarning(warning);
            }
        }

        /// <summary>
        /// A warning with an already buffered code replaces the older one and moves to the end. For
        /// example, codes 399, 301 and then 399 again leave 301, 399.
        /// </summary>
        protected void BufferNewWarning(SIPWarning warning)
        {
            int nWarningCode = this.Warnings.FindIndex(delegate(SIPWarning warn) { return warn.WarningCode == warning.WarningCode; });
            if (nWarningCode >= 0)
            {
                this.Warnings.RemoveAt(nWarningCode);
            }
            this.Warnings.Add(warning);
        }
    }
}
