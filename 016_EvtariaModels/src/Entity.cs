/*
 * Describes a named item of an entity type, such as a user, team, schedule, feed or cloud team,
 * for data-contract transfer. It also maps alert and recipient types onto those entity types.
 * Equality is keyed on ID plus Type when ID is set, and on UniqueID otherwise. DisplayName falls
 * back to Name until it is set.
 */
using System;
using System.Linq;

using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.Common;
using Evtaria.Xml.UserMessages;
using System.Runtime.Serialization;

namespace Evtaria.Models
{
    [Serializable]
    [DataContract]
    public class Entity
    {
        public const int ID_ALL_TEAMS = -2;

        [DataMember]
        public EntityTypes Type { get; set; }

        [DataMember]
        public int? ID { get; set; }

        [DataMember]
        public int? UniqueID { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public bool Deleted { get; set; }

        private string m_strDisplayName = null;
        [DataMember]
        public string DisplayName
        {
            // Only null falls back. With no display name set and Name "Ops" this gives "Ops", but
            // an empty string set explicitly is returned as is.
            get { return ((this.m_strDisplayName == null) && (this.Name != null)) ? this.Name : this.m_strDisplayName; }
            set { this.m_strDisplayName = value; }
        }

        [DataMember]
        public int? Count { get; set; }

        [DataMember]
        public string Icon { get; set; }

        /// <summary>
        /// Description and ReferenceID carry no DataMember, so a data-contract serializer leaves
        /// them out.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// is the unique reference id from the channel connector per entry.
        /// For example the DOMifyCloudCode must be stored here to be unique.
        /// This ID is used when sending response messages back to the channel connector and was missing by now.
        /// </summary>
        public string ReferenceID {get;set;}

        public override string ToString()
        {
            // A null Count prints as 0. An entity of type User with no ID, Name "a" and no display
            // name gives "User-(null): a (a - 0)".
            return String.Format("{0}-{1}: {2} ({3} - {4})", this.Type, (ID == null ? "(null)" : this.ID.ToString()), this.Name, this.DisplayName, this.Count == null ? 0 : this.Count.Value);
        }

        /// <summary>
        /// The check depends on this instance. If its ID is set, ID and Type must both match. If
        /// not, only UniqueID is compared, even when the other entity has an ID. With neither set
        /// the result is false, even for the same instance.
        /// </summary>
        public override bool Equals(object obj)
        {
            var e2 = obj as Entity;
            if (e2 == null)
                return false;

            if (ID != null)
                return ((this.ID == e2.ID) && (this.Type == e2.Type));

            if (UniqueID != null)
                return (this.UniqueID == e2.UniqueID);

            return false;
        }

        #region Converting Types

        /// <summary>
        /// SubscriptionUser maps to User and Group maps to Team. Any type not listed gives None.
        /// </summary>
        public static EntityTypes AlertTypeToEntityType(AlertTypes type)
        {
            switch (type)
            {
                case AlertTypes.User:
                case AlertTypes.SubscriptionUser:
                    return EntityTypes.User;
                case AlertTypes.STeam:
                    return EntityTypes.Schedule;
                case AlertTypes.Team:
                case AlertTypes.Group:
                    return EntityTypes.Team;
                case AlertTypes.Feed:
                    return EntityTypes.Feed;
                case AlertTypes.CloudTeam:
                    return EntityTypes.CloudTeam;
                default:
                    break;
            }
            return EntityTypes.None;
        }

        /// <summary>
        /// Counterpart of AlertTypeToEntityType for recipient types. SuperEscalationChain takes the
        /// Schedule slot and EscalationChain the Team slot, and unlisted types give None.
        /// </summary>
        public static EntityTypes RecipientTypesToEntityType(RecipientTypes type)
        {
            switch (type)
            {
                case RecipientTypes.User:
                case RecipientTypes.SubscriptionUser:
                    return EntityTypes.User;
                case RecipientTypes.SuperEscalationChain:
                    return EntityTypes.Schedule;
                case RecipientTypes.EscalationChain:
                case RecipientTypes.Group:
                    return EntityTypes.Team;
                case RecipientTypes.SubscriptionFeed :
                    return EntityTypes.Feed;
                case RecipientTypes.CloudTeam :
                    return EntityTypes.CloudTeam;
                default:
                    break;
            }
            return EntityTypes.None;
        }

        #endregion
    }
}
