/*
 * Adds to MMTICKETMESSAGE a typed TicketMessageStatus view of its STATUS text.
 */
using System;

using Evtaria.Common.Definitions.EnterpriseAlert.Constants;

namespace Evtaria.DataAccess.EA.Database
{
    public partial class MMTICKETMESSAGE
    {
        private TicketMessageStatus? m_messageStatus;
        public TicketMessageStatus MessageStatus
        {
            get
            {
                if (!m_messageStatus.HasValue)
                {
                    // Parses case-insensitively on first read and caches the result; null or
                    // unmatched text yields Unknown, and later STATUS changes are not read again.
                    try { m_messageStatus = (TicketMessageStatus)Enum.Parse(typeof(TicketMessageStatus), this.STATUS, true); }
                    catch (Exception) { m_messageStatus = TicketMessageStatus.Unknown; }
                }
                return m_messageStatus.Value;
            }
        }




    }
}
