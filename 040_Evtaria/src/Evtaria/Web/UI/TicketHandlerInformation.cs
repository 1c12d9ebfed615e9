/*
 * Reads per-priority minimum delivered and accepted percentages from a dictionary of global
 * configuration items, then applies them to the ticket counts of a group. PriorityConditions holds
 * six thresholds, one delivered and one accepted value for each of Low, Major and Critical. Each
 * threshold stays -1 until Parse finds its key, and the two Get methods select the pair for a
 * given priority. GroupTicketStatusInformation's priority constructor gets a PriorityConditions
 * from a TicketConverter and copies the two thresholds for its priority. The full constructor
 * chains to it and then stores the counts, from which the properties derive rounded-up percentages
 * and minimum ticket counts.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Evtaria.Common;
using Evtaria.Common.Definitions.EnterpriseAlert;

using Evtaria.AppLogic;
using Evtaria.Configuration.Items;
using Evtaria.Messaging;
using Evtaria.Models.Mobile;
using System.Web.UI.WebControls.WebParts;

namespace Evtaria.Web.UI
{
    /// <summary>
    /// Conditions for setting the message status
    /// </summary>
    public class PriorityConditions
    {
        public int DeliveredOnLow { get { return m_nDeliveredOnLow; } }
        public int AcceptedOnLow { get { return m_nAcceptedOnLow; } }

        public int DeliveredOnMajor { get { return m_nDeliveredOnMajor; } }
        public int AcceptedOnMajor { get { return m_nAcceptedOnMajor; } }

        public int DeliveredOnCritical { get { return m_nDeliveredOnCritical; } }
        public int AcceptedOnCritical { get { return m_nAcceptedOnCritical; } }

        /// <summary>
        /// Maps a priority to its delivered-percentage threshold. Any value other than Low, Major
        /// or Critical falls through to new int(), which is 0, not the -1 "unset" marker, so
        /// callers see a zero minimum for it.
        /// </summary>
        public int GetMinDeliveredOn(TicketPriorities ticketPriority)
        {
            switch (ticketPriority)
            {
                case TicketPriorities.Low:
                    return m_nDeliveredOnLow;

                case TicketPriorities.Major:
                    return m_nDeliveredOnMajor;

                case TicketPriorities.Critical:
                    return m_nDeliveredOnCritical;
            }

            return new int();
        }

        /// <summary>
        /// Same mapping for the accepted-percentage threshold, with the same fallback to 0 for an
        /// unlisted priority.
        /// </summary>
        public int GetMinAcceptedOn(TicketPriorities ticketPriority)
        {
            switch (ticketPriority)
            {
                case TicketPriorities.Low:
                    return m_nAcceptedOnLow;

                case TicketPriorities.Major:
                    return m_nAcceptedOnMajor;

                case TicketPriorities.Critical:
                    return m_nAcceptedOnCritical;
            }

            return new int();
        }

        /// <summary>
        /// Returns false for a null dictionary or when any present value fails Convert.ToInt32, for
        /// example "abc" or a number beyond int range. Keys are processed in order, so fields
        /// converted before a failing one keep their new values. An absent key leaves its field
        /// unchanged, which is -1 on a fresh instance.
        /// </summary>
        public bool Parse(Dictionary<string, ConfigItemGlobal> globalItems)
        {
            if (globalItems == null)
            {
                return false;
            }

            // Reused holder for each raw value. A null Value converts to 0 under Convert.ToInt32,
            // so it sets the threshold rather than leaving it at -1.
            string sValue = "0";
            try
            {
                if (globalItems.ContainsKey(CONFIGURATION_KEY_DELIVERED_ON_LOW))
                {
                    sValue = globalItems[CONFIGURATION_KEY_DELIVERED_ON_LOW].Value;
                    m_nDeliveredOnLow = Convert.ToInt32(sValue);
                }

                if (globalItems.ContainsKey(CONFIGURATION_KEY_ACCEPTED_ON_LOW))
                {
                    sValue = globalItems[CONFIGURATION_KEY_ACCEPTED_ON_LOW].Value;
                    m_nAcceptedOnLow = Convert.ToInt32(sValue);
                }

                if (globalItems.ContainsKey(CONFIGURATION_KEY_DELIVERED_ON_MAJOR))
                {
                    sValue = globalItems[CONFIGURATION_KEY_DELIVERED_ON_MAJOR].Value;
                    m_nDeliveredOnMajor = Convert.ToInt32(sValue);
                }

                if (globalItems.ContainsKey(CONFIGURATION_KEY_ACCEPTED_ON_MAJOR))
                {
                    sValue = globalItems[CONFIGURATION_KEY_ACCEPTED_ON_MAJOR].Value;
                    m_nAcceptedOnMajor = Convert.ToInt32(sValue);
                }

                if (globalItems.ContainsKey(CONFIGURATION_KEY_DELIVERED_ON_CRITICAL))
                {
                    sValue = globalItems[CONFIGURATION_KEY_DELIVERED_ON_CRITICAL].Value;
                    m_nDeliveredOnCritical = Convert.ToInt32(sValue);
                }

                if (globalItems.ContainsKey(CONFIGURATION_KEY_ACCEPTED_ON_CRITICAL))
                {
                    sValue = globalItems[CONFIGURATION_KEY_ACCEPTED_ON_CRITICAL].Value;
                    m_nAcceptedOnCritical = Convert.ToInt32(sValue);
                }

                return true;
            }
            catch (Exception)
            {
            }

            return false;
        }

        /// <summary>
        /// Keys Parse looks up in the global items dictionary; a threshold is read only when its
        /// name matches under that dictionary's key comparer.
        /// </summary>
        public const string CONFIGURATION_KEY_DELIVERED_ON_LOW = "MinPercentDeliveredOnLow";
        public const string CONFIGURATION_KEY_ACCEPTED_ON_LOW = "MinPercentAcceptedOnLow";

        public const string CONFIGURATION_KEY_DELIVERED_ON_MAJOR = "MinPercentDeliveredOnMajor";
        public const string CONFIGURATION_KEY_ACCEPTED_ON_MAJOR = "MinPercentAcceptedOnMajor";

        public const string CONFIGURATION_KEY_DELIVERED_ON_CRITICAL = "MinPercentDeliveredOnCritical";
        public const string CONFIGURATION_KEY_ACCEPTED_ON_CRITICAL = "MinPercentAcceptedOnCritical";


        /// <summary>
        /// -1 means "no threshold configured". GroupTicketStatusInformation treats any negative
        /// threshold this way, and MinDelivered and MinAccepted then return -1.
        /// </summary>
        private int m_nDeliveredOnLow = -1;
        private int m_nAcceptedOnLow = -1;

        private int m_nDeliveredOnMajor = -1;
        private int m_nAcceptedOnMajor = -1;

        private int m_nDeliveredOnCritical = -1;
        private int m_nAcceptedOnCritical = -1;

    }

    /// <summary>
    /// Ticket status information
    /// </summary>
    public class GroupTicketStatusInformation
    {
        /// <summary>
        /// Chains to the priority constructor first, so the thresholds are loaded before the counts
        /// are stored. The priority-only constructor does not assign Priority, so Priority stays at
        /// the enum's default value unless it is set here or through the setter.
        /// </summary>
        public GroupTicketStatusInformation(TicketPriorities priority, int nAll, int nDelivered, int nAccepted, int nNotAccepted, int nFailed)
            : this(priority)
        {
            Priority = priority;
            All = nAll;
            Delivered = nDelivered;
            Accepted = nAccepted;
            NotAccepted = nNotAccepted;
            Failed = nFailed;
        }

        /// <summary>
        /// Creates a new TicketConverter on every construction to fetch the conditions. If
        /// GetPriorityConditions returns null, both thresholds keep their -1 initial values.
        /// </summary>
        public GroupTicketStatusInformation(TicketPriorities priority)
        {
            TicketConverter converter = new TicketConverter();
            PriorityConditions cond = converter.GetPriorityConditions();

            if (cond != null)
            {
                m_nMinPercentDelivered = cond.GetMinDeliveredOn(priority);
                m_nMinPercentAccepted = cond.GetMinAcceptedOn(priority);
            }
        }

        public TicketPriorities Priority
        {
            get
            {
                return m_Priority;
            }
            set
            {
                m_Priority = value;
            }
        }

        public int All
        {
            get
            {
                return m_nAll;
            }
            set
            {
                m_nAll = value;
            }
        }

        public int Delivered
        {
            get
            {
                return m_nDelivered;
            }
            set
            {
                m_nDelivered = value;
            }
        }

        public int Accepted
        {
            get
            {
                return m_nAccepted;
            }
            set
            {
                m_nAccepted = value;
            }
        }

        public int NotAccepted
        {
            get
            {
                return m_nNotAccepted;
            }
            set
            {
                m_nNotAccepted = value;
            }
        }

        public int Failed
        {
            get
            {
                return m_nFailed;
            }
            set
            {
                m_nFailed = value;
            }
        }

        public int MinPercentDelivered
        {
            get
            {
                return m_nMinPercentDelivered;
            }
        }

        public int MinPercentAccepted
        {
            get
            {
                return m_nMinPercentAccepted;
            }
        }

        /// <summary>
        /// Converts the delivered percentage into a ticket count, rounded up. For example, 75% of
        /// All = 10 gives 7.5, which becomes 8. The double cast keeps the fraction that integer
        /// division would drop.
        /// </summary>
        public int MinDelivered
        {
            get
            {
                if (MinPercentDelivered >= 0)
                {
                    return (int)Math.Ceiling((double)MinPercentDelivered * All / 100);
                }

                return -1;
            }
        }

        /// <summary>
        /// Same calculation for accepted tickets. For example, 50% of All = 3 gives 1.5, which
        /// becomes 2. A negative threshold yields -1.
        /// </summary>
        public int MinAccepted
        {
            get
            {
                if (MinPercentAccepted >= 0)
                {
                    return (int)Math.Ceiling((double)MinPercentAccepted * All / 100);
                }

                return -1;
            }
        }

        /// <summary>
        /// Share of All that was delivered, rounded up to a whole percent. For example, 1 of 3
        /// gives 33.33, which becomes 34. If All is zero, or still -1 because it was never
        /// assigned, the result is 0 and the division is avoided.
        /// </summary>
        public int PercentDelivered
        {
            get
            {
                if (All > 0)
                {
                    return (int)Math.Ceiling(Delivered * 100.0 / All);
                }

                return 0;
            }
        }

        /// <summary>
        /// Accepted share of All, rounded up, or 0 when All is not positive.
        /// </summary>
        public int PercentAccepted
        {
            get
            {
                if (All > 0)
                {
                    return (int)Math.Ceiling(Accepted * 100.0 / All);
                }

                return 0;
            }
        }

        /// <summary>
        /// Failed share of All, rounded up, or 0 when All is not positive. Because every percentage
        /// is rounded up, the four shares can add up to more than 100.
        /// </summary>
        public int PercentFailed
        {
            get
            {
                if (All > 0)
                {
                    return (int)Math.Ceiling(Failed * 100.0 / All);
                }

                return 0;
            }
        }

        /// <summary>
        /// Not-accepted share of All, rounded up, or 0 when All is not positive.
        /// </summary>
        public int PercentNotAccepted
        {
            get
            {
                if (All > 0)
                {
                    return (int)Math.Ceiling(NotAccepted * 100.0 / All);
                }

                return 0;
            }
        }

        /// <summary>
        /// Counts start at -1 until they are assigned through the full constructor or the setters.
        /// </summary>
        private TicketPriorities m_Priority;
        private int m_nAll = -1;
        private int m_nDelivered = -1;
        private int m_nAccepted = -1;
        private int m_nNotAccepted = -1;
        private int m_nFailed = -1;

        /// <summary>
        /// Percent thresholds copied from PriorityConditions for this group's priority. They are -1
        /// when no conditions were available.
        /// </summary>
        private int m_nMinPercentDelivered = -1;
        private int m_nMinPercentAccepted = -1;


    }
}
