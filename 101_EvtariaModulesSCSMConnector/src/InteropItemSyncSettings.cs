
/*
 * Holds per-service incident mapping settings: display names and GUIDs for the status set when a
 * ticket is acknowledged or resolved, and for the resolution classification.
 * SCSMConnectorMainModule offers the display-name choices, putting a placeholder in any list that
 * would otherwise be empty, and translates between names and GUIDs before configuration is
 * applied.
 */
namespace Evtaria.Modules.SCSMConnector
{
    public class InteropItemSyncSettings
    {
        /// <summary>
        /// All six values start as empty strings, so a getter returns null only if a setter was
        /// given null.
        /// </summary>
        private string m_strIncidentStatusForTicketAcknowledged = "";
        private string m_strIncidentStatusForTicketAcknowledgedGUID = "";
        private string m_strIncidentStatusForTicketResolved = "";
        private string m_strIncidentStatusForTicketResolvedGUID = "";

        private string m_strIncidentResolutionClassificationDisplayName = "";
        private string m_strIncidentResolutionClassificationGUID = "";

        [ConfigurationParam]
        public string IncidentStatusForTicketAcknowledged
        {
            get
            {
                return m_strIncidentStatusForTicketAcknowledged;
            }
            set
            {
                // The placeholder that AddSpecialConfigInformation offers when no real values are
                // known is ignored here, so choosing it leaves the previously stored name in
                // place; the same check guards the other two display-name setters.
                if (value != StringTable.PARAM_ResolutionClassificationDisplayName_ITEM_CONNECTFIRST)
                {
                    m_strIncidentStatusForTicketAcknowledged = value;
                }
            }
        }

        [ConfigurationParam]
        public string IncidentStatusForTicketAcknowledgedGUID
        {
            get
            {
                return m_strIncidentStatusForTicketAcknowledgedGUID;
            }
            // GUID setters store any string as given, without checking its format or skipping the
            // placeholder.
            set
            {
                m_strIncidentStatusForTicketAcknowledgedGUID = value;
            }
        }

        [ConfigurationParam]
        public string IncidentStatusForTicketResolved
        {
            get
            {
                return m_strIncidentStatusForTicketResolved;
            }
            set
            {
                if (value != StringTable.PARAM_ResolutionClassificationDisplayName_ITEM_CONNECTFIRST)
                {
                    m_strIncidentStatusForTicketResolved = value;
                }
            }
        }

        [ConfigurationParam]
        public string IncidentStatusForTicketResolvedGUID
        {
            get
            {
                return m_strIncidentStatusForTicketResolvedGUID;
            }
            set
            {
                m_strIncidentStatusForTicketResolvedGUID = value;
            }
        }

        /// <summary>
        /// This setter compares against the same placeholder constant as the two status setters,
        /// because one constant fills all three empty lists.
        /// </summary>
        [ConfigurationParam]
        public string IncidentResolutionClassificationDisplayName
        {
            get
            {
                return m_strIncidentResolutionClassificationDisplayName;
            }

            set
            {
                if (value != StringTable.PARAM_ResolutionClassificationDisplayName_ITEM_CONNECTFIRST)
                {
                    m_strIncidentResolutionClassificationDisplayName = value;
                }
            }
        }

        [ConfigurationParam]
        public string IncidentResolutionClassificationGUID
        {
            get
            {
                return m_strIncidentResolutionClassificationGUID;
            }

            set
            {
                m_strIncidentResolutionClassificationGUID = value;
            }
        }
    }
}
