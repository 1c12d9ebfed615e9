/*
 * Turns Entity objects into small DataContract records holding an ID, a shortened display name, a
 * count with its formatted text, and the entity type. FromEntities maps a whole list through
 * FromEntity.
 */
using Evtaria.Common.Definitions;
using Evtaria.Models;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Evtaria.Web.UI.MaintenanceWindows
{
    [Serializable()]
    [DataContract]
    public class MaintenanceEntityInfo
    {
        [DataMember]
        public int ID
        {
            get;
            set;
        }
        [DataMember]
        public string DisplayName
        {
            get;
            set;
        }
        [DataMember]
        public int? Count
        {
            get;
            set;
        }
        [DataMember]
        public string CountText
        {
            get;
            set;
        }
        [DataMember]
        public Evtaria.Common.Definitions.EnterpriseAlert.EntityTypes EntityType
        {
            get;
            set;
        }

        public static MaintenanceEntityInfo FromEntity(Entity entity)
        {
            MaintenanceEntityInfo info = new MaintenanceEntityInfo();
            // A missing entity ID becomes 0.
            info.ID = (entity.ID ?? 0);
            // Falls back to Name when DisplayName is null or empty, and passes the result through
            // StringFormatter with a limit of 50.
            info.DisplayName = StringFormatter.ToMaxLengthStringCutRear(
                String.IsNullOrEmpty(entity.DisplayName) ? entity.Name : entity.DisplayName, 50);
            info.Count = entity.Count;
            // String.Format writes a null Count as an empty string.
            info.CountText = String.Format(Resources.StringTable.MAINTENANCE_WINDOWS_POLICY_COUNT_FORMAT, entity.Count);
            info.EntityType = entity.Type;
            return info;
        }

        public static List<MaintenanceEntityInfo> FromEntities(List<Entity> listEntities)
        {
            // A null list gives null, not an empty list. An empty list gives an empty one, and
            // other lists keep their order.
            if (listEntities == null)
            {
                return null;
            }
            List<MaintenanceEntityInfo> list = new List<MaintenanceEntityInfo>();
            foreach (Entity entity in listEntities)
            {
                list.Add(MaintenanceEntityInfo.FromEntity(entity));
            }
            return list;
        }
    }
}
