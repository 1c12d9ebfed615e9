/*
 * A parameter whose value is a collection of members keyed by integer id; ListDescriptor describes
 * the fields that each member carries.
 */
using System;
using System.Collections.Generic;


namespace Evtaria.Configuration.Items
{
    [Serializable]
    public partial class ConfigItemList : ConfigItemBase, IConfigItemMeta, IConfigItemList
    {
        public Dictionary<int, ConfigItemListMember> Members
        {
            get; private set;
        }

        public Common.Definitions.EnterpriseAlert.MessageProcessingType MessageProcessing
        {
            get; set;
        } = Common.Definitions.EnterpriseAlert.MessageProcessingType.Sending | Common.Definitions.EnterpriseAlert.MessageProcessingType.Receiving;

        public bool LoadBalancing { get; set; }

        public bool IsSubList { get; private set; }

        public ConfigItemList() : this(false)
        {
        }

        /// <summary>
        /// Both collections start empty so callers never meet null, and IsSubList is fixed here;
        /// the parameterless constructor makes a top-level list.
        /// </summary>
        public ConfigItemList(bool bIsSubList)
        {
            ListDescriptor = new Dictionary<string, ConfigItemBase>();
            Members = new Dictionary<int, ConfigItemListMember>();
            IsSubList = bIsSubList;
        }
    }
}
