using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

using Evtaria.Models;

namespace Evtaria.Web.UI.Alerts
{
    /// <summary>
    /// serializable class that contains entity information used in Alert Command
    /// </summary>
    [DataContract, Serializable]
    public class AlertEntityInfo
    {
        #region Public Properties

        /// <summary>
        /// Numeric id of the entity; 0 when the source entity has no ID.
        /// </summary>
        [DataMember]
        public int Id { set; get; }
        
        /// <summary>
        /// <see cref="Entity.DisplayName"/>
        /// </summary>
        [DataMember]
        public string DisplayName { set; get; }

        /// <summary>
        /// <see cref="Entity.Count"/>
        /// </summary>
        [DataMember]
        public int? Count { set; get; }

        /// <summary>
        /// Localized string for Count value.
        /// Example: "23 items"
        /// </summary>
        [DataMember]
        public string CountText { set; get; }

        /// <summary>
        /// Integer value of the entity's type enum, stored as int so the record serializes without
        /// the enum type.
        /// </summary>
        [DataMember]
        public int EntityType { set; get; }

        #endregion // Public Properties

        #region Public Methods

        /// <summary>
        /// Converts an Entity model object to a list of AlertEntityInfo objects.
        /// </summary>
        /// <param name="listEntities">A list of entities</param>
        /// <returns>A list of AlertEntityInfo objects</returns>
        public static List<AlertEntityInfo> FromEntities(List<Entity> listEntities)
        {
            // A null input list yields null rather than an empty list, so callers must check for
            // null.
            if (listEntities == null)
            {
                return null;
            }
            List<AlertEntityInfo> listAlertEntityInfos = new List<AlertEntityInfo>();
            foreach (Entity entity in listEntities)
            {
                // Each entity maps one-to-one, so the result keeps the input order and length; a
                // null element would fail inside FromEntity.
                listAlertEntityInfos.Add(FromEntity(entity));
            }

            return listAlertEntityInfos;
        }

        /// <summary>
        /// Converts an Entity model object to an AlertEntityInfo.
        /// </summary>
        /// <param name="entity">An entity</param>
        /// <returns>An AlertEntityInfo object</returns>
        public static AlertEntityInfo FromEntity(Entity entity)
        {
            AlertEntityInfo info = new AlertEntityInfo();
            // A missing ID becomes 0, so 0 cannot be told apart from an entity whose ID really is
            // 0.
            info.Id = entity.ID ?? 0;
            // Falls back to Name when DisplayName is null or empty, then limits the result to 50
            // characters.
            info.DisplayName = StringFormatter.ToMaxLengthStringCutRear(
                string.IsNullOrEmpty(entity.DisplayName) ? entity.Name : entity.DisplayName, 50);
            info.Count = entity.Count;
            // Formatted even when Count is null, in which case the placeholder is filled with an
            // empty value.
            info.CountText = string.Format(Resources.StringTable.ALERT_CENTER_COUNT_FORMAT, entity.Count);
            info.EntityType = (int)entity.Type;

            return info;
        }

        #endregion // Public Methods
    }
}
