/*
 * Holds one alert history record as a set of optional values, where each backing field may be null
 * to mean no value was supplied. Value-type members are exposed through non-nullable properties
 * whose getters return a default (Guid.Empty, DateTime.MinValue or 0) when nothing is stored. Most
 * of them are paired with read-only Specified properties that tell a caller whether that default
 * is real. Several string members, and ResolutionState, are paired instead with UseExisting flags
 * that read true while the field is null and clear it when set to true. No member validates values
 * or links one field to another, so properties can be assigned in any order.
 */
using System;

namespace Evtaria.Modules.MOMConnector.Alerts
{
    /// <summary>
    /// A new instance starts with every field null, so every Specified property reads false and
    /// every UseExisting flag reads true until values are assigned.
    /// </summary>
    public class AlertHistoryEntry
    {
        /// <summary>
        /// Backing fields are nullable so that null can mean no value supplied; the public
        /// properties below turn that null into a default value or a flag.
        /// </summary>
        private System.Nullable<System.Guid> m_AlertHistoryId;
        private System.Nullable<System.Guid> m_AlertId;
        private string m_Comment;
        private System.Nullable<System.Guid> m_ConnectorId;
        private string m_Context;
        private string m_CustomField1;
        private string m_CustomField2;
        private string m_CustomField3;
        private string m_CustomField4;
        private string m_CustomField5;
        private string m_CustomField6;
        private string m_CustomField7;
        private string m_CustomField8;
        private string m_CustomField9;
        private string m_CustomField10;
        private string m_ModifiedBy;
        private string m_OwnerName;
        /// <summary>
        /// Kept nullable so that an explicit 0 can be told apart from no value, which the
        /// ResolutionState getter alone cannot show.
        /// </summary>
        private System.Nullable<byte> m_ResolutionState;
        private string m_TicketId;
        private System.Nullable<System.DateTime> m_TimeAdded;
        private System.Nullable<System.DateTime> m_TimeModified;
        /// <summary>
        /// Offsets are stored beside their DateTime fields but kept separate; nothing in this class
        /// combines an offset with its time.
        /// </summary>
        private System.Nullable<int> m_TimeModifiedOffset;
        private System.Nullable<System.DateTime> m_TimeResolutionStateLastModified;
        private System.Nullable<int> m_TimeResolutionStateLastModifiedOffset;

        public System.Guid AlertHistoryId
        {
            get
            {
                // A stored value is unwrapped; otherwise Guid.Empty is returned, so an explicit
                // Guid.Empty and no value read the same here and only AlertHistoryIdSpecified
                // tells them apart.
                if (m_AlertHistoryId != null)
                {
                    return ((System.Guid)(m_AlertHistoryId));
                }
                else
                {
                    return System.Guid.Empty;
                }
            }
            // Assigning always stores a value, and no public member sets this field back to null
            // afterwards.
            set
            {
                m_AlertHistoryId = value;
            }
        }

        /// <summary>
        /// Read-only: it reports whether the setter has been called and offers no way to clear the
        /// value.
        /// </summary>
        public bool AlertHistoryIdSpecified
        {
            get
            {
                return (m_AlertHistoryId != null);
            }
        }

        /// <summary>
        /// Same value-or-default pattern as AlertHistoryId, with AlertIdSpecified reporting whether
        /// a value was stored.
        /// </summary>
        public System.Guid AlertId
        {
            get
            {
                if (m_AlertId != null)
                {
                    return ((System.Guid)(m_AlertId));
                }
                else
                {
                    return System.Guid.Empty;
                }
            }
            set
            {
                m_AlertId = value;
            }
        }

        public bool AlertIdSpecified
        {
            get
            {
                return (m_AlertId != null);
            }
        }

        public string Comment
        {
            get
            {
                return m_Comment;
            }
            set
            {
                m_Comment = value;
            }
        }

        /// <summary>
        /// True exactly while Comment is null, so assigning Comment = null also turns this flag on.
        /// </summary>
        public bool CommentUseExisting
        {
            get
            {
                return (m_Comment == null);
            }
            set
            {
                // Only true has an effect, discarding the stored comment; false is ignored, so
                // after Comment = "a", CommentUseExisting = true, CommentUseExisting = false,
                // Comment stays null rather than returning to "a".
                if (value)
                {
                    m_Comment = null;
                }
            }
        }

        /// <summary>
        /// Unlike the other value-type members, this is exposed as a nullable Guid directly, so
        /// callers see null themselves and no separate Specified property exists.
        /// </summary>
        public System.Nullable<System.Guid> ConnectorId
        {
            get
            {
                return m_ConnectorId;
            }
            set
            {
                m_ConnectorId = value;
            }
        }

        /// <summary>
        /// Context has no UseExisting companion; a null here is passed through unchanged.
        /// </summary>
        public string Context
        {
            get
            {
                return m_Context;
            }
            set
            {
                m_Context = value;
            }
        }

        public string CustomField1
        {
            get
            {
                return m_CustomField1;
            }
            set
            {
                m_CustomField1 = value;
            }
        }

        /// <summary>
        /// Behaves like CommentUseExisting for CustomField1; among the custom fields only
        /// CustomField1 to CustomField5 carry such a flag.
        /// </summary>
        public bool CustomField1UseExisting
        {
            get
            {
                return (m_CustomField1 == null);
            }
            set
            {
                if (value)
                {
                    m_CustomField1 = null;
                }
            }
        }

        public string CustomField2
        {
            get
            {
                return m_CustomField2;
            }
            set
            {
                m_CustomField2 = value;
            }
        }

        public bool CustomField2UseExisting
        {
            get
            {
                return (m_CustomField2 == null);
            }
            set
            {
                if (value)
                {
                    m_CustomField2 = null;
                }
            }
        }

        public string CustomField3
        {
            get
            {
                return m_CustomField3;
            }
            set
            {
                m_CustomField3 = value;
            }
        }

        public bool CustomField3UseExisting
        {
            get
            {
                return (m_CustomField3 == null);
            }
            set
            {
                if (value)
                {
                    m_CustomField3 = null;
                }
            }
        }

        public string CustomField4
        {
            get
            {
                return m_CustomField4;
            }
            set
            {
                m_CustomField4 = value;
            }
        }

        public bool CustomField4UseExisting
        {
            get
            {
                return (m_CustomField4 == null);
            }
            set
            {
                if (value)
                {
                    m_CustomField4 = null;
                }
            }
        }

        public string CustomField5
        {
            get
            {
                return m_CustomField5;
            }
            set
            {
                m_CustomField5 = value;
            }
        }

        public bool CustomField5UseExisting
        {
            get
            {
                return (m_CustomField5 == null);
            }
            set
            {
                if (value)
                {
                    m_CustomField5 = null;
                }
            }
        }

        /// <summary>
        /// CustomField6 to CustomField10 are plain pass-through strings with no UseExisting flag,
        /// so only the raw value, null or not, is available.
        /// </summary>
        public string CustomField6
        {
            get
            {
                return m_CustomField6;
            }
            set
            {
                m_CustomField6 = value;
            }
        }

        public string CustomField7
        {
            get
            {
                return m_CustomField7;
            }
            set
            {
                m_CustomField7 = value;
            }
        }

        public string CustomField8
        {
            get
            {
                return m_CustomField8;
            }
            set
            {
                m_CustomField8 = value;
            }
        }

        public string CustomField9
        {
            get
            {
                return m_CustomField9;
            }
            set
            {
                m_CustomField9 = value;
            }
        }

        public string CustomField10
        {
            get
            {
                return m_CustomField10;
            }
            set
            {
                m_CustomField10 = value;
            }
        }

        public string ModifiedBy
        {
            get
            {
                return m_ModifiedBy;
            }
            set
            {
                m_ModifiedBy = value;
            }
        }

        /// <summary>
        /// Reads true whenever ModifiedBy is null; setting true clears ModifiedBy and setting false
        /// leaves it untouched.
        /// </summary>
        public bool ModifiedByUseExisting
        {
            get
            {
                return (m_ModifiedBy == null);
            }
            set
            {
                if (value)
                {
                    m_ModifiedBy = null;
                }
            }
        }

        public string OwnerName
        {
            get
            {
                return m_OwnerName;
            }
            set
            {
                m_OwnerName = value;
            }
        }

        /// <summary>
        /// Same clear-only flag behaviour as the other UseExisting properties, applied to
        /// OwnerName.
        /// </summary>
        public bool OwnerNameUseExisting
        {
            get
            {
                return (m_OwnerName == null);
            }
            set
            {
                if (value)
                {
                    m_OwnerName = null;
                }
            }
        }

        public byte ResolutionState
        {
            get
            {
                if (m_ResolutionState != null)
                {
                    return ((byte)(m_ResolutionState));
                }
                else
                {
                    // Unset reads as 0, the same as a stored 0: a new entry gives 0 with
                    // ResolutionStateUseExisting true, while after ResolutionState = 0 it gives 0
                    // with the flag false.
                    return 0;
                }
            }
            set
            {
                m_ResolutionState = value;
            }
        }

        /// <summary>
        /// This value-type member has a UseExisting flag instead of a Specified property, so unlike
        /// the id and time members it can be reset to null by setting the flag to true.
        /// </summary>
        public bool ResolutionStateUseExisting
        {
            get
            {
                return (m_ResolutionState == null);
            }
            set
            {
                if (value)
                {
                    m_ResolutionState = null;
                }
            }
        }

        public string TicketId
        {
            get
            {
                return m_TicketId;
            }
            set
            {
                m_TicketId = value;
            }
        }

        /// <summary>
        /// Reads true while TicketId is null; setting true clears the ticket id, setting false
        /// changes nothing.
        /// </summary>
        public bool TicketIdUseExisting
        {
            get
            {
                return (m_TicketId == null);
            }
            set
            {
                if (value)
                {
                    m_TicketId = null;
                }
            }
        }

        public System.DateTime TimeAdded
        {
            get
            {
                if (m_TimeAdded != null)
                {
                    return ((System.DateTime)(m_TimeAdded));
                }
                else
                {
                    // DateTime.MinValue is returned when nothing is stored, so check
                    // TimeAddedSpecified before treating the result as a real time.
                    return System.DateTime.MinValue;
                }
            }
            set
            {
                m_TimeAdded = value;
            }
        }

        /// <summary>
        /// Read-only; once TimeAdded has been assigned this stays true, since no member clears the
        /// field.
        /// </summary>
        public bool TimeAddedSpecified
        {
            get
            {
                return (m_TimeAdded != null);
            }
        }

        public System.DateTime TimeModified
        {
            get
            {
                if (m_TimeModified != null)
                {
                    return ((System.DateTime)(m_TimeModified));
                }
                else
                {
                    // Same fallback as TimeAdded: with nothing stored the result is
                    // DateTime.MinValue and TimeModifiedSpecified reads false.
                    return System.DateTime.MinValue;
                }
            }
            set
            {
                m_TimeModified = value;
            }
        }

        public bool TimeModifiedSpecified
        {
            get
            {
                return (m_TimeModified != null);
            }
        }

        /// <summary>
        /// Nothing here ties this to TimeModified, so either can be specified without the other.
        /// </summary>
        public int TimeModifiedOffset
        {
            get
            {
                if (m_TimeModifiedOffset != null)
                {
                    return ((int)(m_TimeModifiedOffset));
                }
                else
                {
                    // Unset reads as 0, the same as a stored 0; TimeModifiedOffsetSpecified tells
                    // the two apart.
                    return 0;
                }
            }
            set
            {
                m_TimeModifiedOffset = value;
            }
        }

        public bool TimeModifiedOffsetSpecified
        {
            get
            {
                return (m_TimeModifiedOffset != null);
            }
        }

        /// <summary>
        /// Follows the same value-or-MinValue pattern as TimeAdded, with its own Specified property
        /// below.
        /// </summary>
        public System.DateTime TimeResolutionStateLastModified
        {
            get
            {
                if (m_TimeResolutionStateLastModified != null)
                {
                    return ((System.DateTime)(m_TimeResolutionStateLastModified));
                }
                else
                {
                    return System.DateTime.MinValue;
                }
            }
            set
            {
                m_TimeResolutionStateLastModified = value;
            }
        }

        /// <summary>
        /// Once set, no member of this class can make it report false again.
        /// </summary>
        public bool TimeResolutionStateLastModifiedSpecified
        {
            get
            {
                return (m_TimeResolutionStateLastModified != null);
            }
        }

        public int TimeResolutionStateLastModifiedOffset
        {
            get
            {
                if (m_TimeResolutionStateLastModifiedOffset != null)
                {
                    return ((int)(m_TimeResolutionStateLastModifiedOffset));
                }
                else
                {
                    // Returns 0 when unset; pair it with
                    // TimeResolutionStateLastModifiedOffsetSpecified to know whether 0 was
                    // actually stored.
                    return 0;
                }
            }
            set
            {
                m_TimeResolutionStateLastModifiedOffset = value;
            }
        }

        /// <summary>
        /// Independent of TimeResolutionStateLastModifiedSpecified; the offset and the time can
        /// each be specified or absent on their own.
        /// </summary>
        public bool TimeResolutionStateLastModifiedOffsetSpecified
        {
            get
            {
                return (m_TimeResolutionStateLastModifiedOffset != null);
            }
        }
    }
}
