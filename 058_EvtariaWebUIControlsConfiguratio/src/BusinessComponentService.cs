/*
 * Models one service of a BusinessComponent as a parameter set plus a list of configuration list
 * members, and derives its protocols, media type and send and receive addresses from those
 * members. Its identity is the original value of its Name parameter: Equals compares that,
 * GetHashCode combines it, or the first member's Id, with the parent's name, and Update uses it to
 * find the stored list members in the parent. Update writes edits back in two passes. It first
 * syncs grouped parameters to each group's default item, then pushes members into the matching
 * source lists of the parent's components.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Evtaria.Configuration.Items;
using Evtaria.Common.Definitions;

namespace Evtaria.Web.UI.Controls.ConfigurationControl
{
    public class BusinessComponentService : BusinessConfigurationBase
    {
        /// <summary>
        /// These members carry this service's addresses, media types and protocols. The setter
        /// swaps the whole list, so every derived property then reads the new one.
        /// </summary>
        private List<ConfigurationList.ConfigurationListMember> m_configurationListMembers = new List<ConfigurationList.ConfigurationListMember>();
        private string m_strName;
        /// <summary>
        /// Extra media type bits set through the MediaType setter. It is null until set, and is
        /// ORed on top of the bits the members contribute.
        /// </summary>
        private MediaType.MediaTypes? m_mediaType;
        private BusinessComponent m_parentComponent;

        public override string Name
        {
            get
            {
                // base.Name reads the first item of the Name parameter and yields an empty string
                // when there is none. So a service without that parameter, or with an empty value,
                // falls back to the name given at construction or last set.
                return string.IsNullOrEmpty(base.Name) ? m_strName : base.Name;
            }

            set
            {
                // The name is kept in this field as well because the base setter only writes into
                // existing Name items and does nothing when the parameter hasn't been added.
                m_strName = value;
                base.Name = value;
            }
        }

        public string OriginalName
        {
            get
            {
                // Returns the OriginalValue of the first Name item, or an empty string when there
                // is no such item. Equals, GetHashCode and Update key on this value rather than on
                // Name.
                ConfigItemGlobal parameter = GetParameter(this.ParameterNameName);

                if (parameter != null)
                {
                    return parameter.OriginalValue;
                }
                return string.Empty;
            }
        }


        public List<string> Protocols
        {
            get
            {
                // Builds a fresh list on each read, with one entry per member that has link
                // metadata, in member order. Duplicate protocol names are kept.
                List<string> protocolNames = new List<string>();
                foreach (ConfigurationList.ConfigurationListMember configurationListMember in ConfigurationListMembers)
                {
                    if (configurationListMember.CommLinkMetaData != null)
                        protocolNames.Add(configurationListMember.CommLinkMetaData.ProtocolName);
                }
                return protocolNames;
            }
        }

        public MediaType.MediaTypes MediaType
        {
            get
            {
                // Starts at 0, ORs in each member's MediaType, then ORs in the stored value. With
                // no members and nothing set, the result is 0. The setter can only add bits; it
                // cannot clear bits that come from members.
                MediaType.MediaTypes mediaType = 0;
                foreach (ConfigurationList.ConfigurationListMember configurationListMember in ConfigurationListMembers)
                {
                    mediaType |= configurationListMember.MediaType;
                }

                if (m_mediaType != null)
                {
                    mediaType |= (MediaType.MediaTypes)m_mediaType;
                }

                return mediaType;
            }

            set
            {
                m_mediaType = value;
            }
        }

        public string SendAddress
        {
            get
            {
                //we have to treat HttpXmsc differently - the protocol Http knows containers SERVER and CLIENT
                if (ParentComponent.Name.Equals(BusinessComponentNames.HTTPXMSC))
                {
                    // For HttpXmsc the direction comes from which component owns the member's
                    // list. The first counted member under an HttpClient list gives the send
                    // address, and null is returned when there is none.
                    foreach (ConfigurationList.ConfigurationListMember member in ConfigurationListMembers)
                    {
                        if (member.IsNewListMember == false || member.IsModified == true) //do not return source values of new list members that weren't modified
                        {
                            if (member.ParentConfigurationList.ParentComponent.Name.Equals("HttpClient"))
                            {
                                return member.Address;
                            }
                        }
                    }
                    return null;
                }
                else
                {
                    // For other components, the first counted member in list order whose list is
                    // flagged for sending wins, and null is returned when none qualifies.
                    foreach (ConfigurationList.ConfigurationListMember member in ConfigurationListMembers)
                    {
                        if (member.IsNewListMember == false || member.IsModified == true) //do not return source values of new list members that weren't modified
                        {
                            // This is a bitwise test, so a list whose MessageProcessing has both
                            // Sending and Receiving set supplies the same first counted member's
                            // Address to both SendAddress and ReceiveAddress.
                            if ((member.ParentConfigurationList.ConfigItemList.MessageProcessing & Evtaria.Common.Definitions.EnterpriseAlert.MessageProcessingType.Sending) == Evtaria.Common.Definitions.EnterpriseAlert.MessageProcessingType.Sending)
                            {
                                return member.Address;
                            }
                        }
                    }
                    return null;
                }
            }
        }

        public string ReceiveAddress
        {
            get
            {
                //we have to treat HttpXmsc differently - the protocol Http knows containers SERVER and CLIENT
                if (ParentComponent.Name.Equals(BusinessComponentNames.HTTPXMSC))
                {
                    foreach (ConfigurationList.ConfigurationListMember member in ConfigurationListMembers)
                    {
                        if (member.IsNewListMember == false || member.IsModified == true) //do not return source values of new list members that weren't modified
                        {
                            // Mirrors SendAddress: here the HttpServer list supplies the receive
                            // address.
                            if (member.ParentConfigurationList.ParentComponent.Name.Equals("HttpServer"))
                            {
                                //Http Listener
                                return member.Address;
                            }
                        }
                    }
                    return null;
                }
                else
                {
                    foreach (ConfigurationList.ConfigurationListMember member in ConfigurationListMembers)
                    {
                        if (member.IsNewListMember == false || member.IsModified == true) //do not return source values of new list members that weren't modified
                        {
                            if ((member.ParentConfigurationList.ConfigItemList.MessageProcessing & Evtaria.Common.Definitions.EnterpriseAlert.MessageProcessingType.Receiving) == Evtaria.Common.Definitions.EnterpriseAlert.MessageProcessingType.Receiving)
                            {
                                return member.Address;
                            }
                        }
                    }
                    return null;
                }
            }
        }

        public BusinessComponent ParentComponent
        {
            get { return m_parentComponent; }
        }

        public override int GetHashCode()
        {
            string sKeyValue;
            // The key is the parent name plus the first member's Id, unless the Id is -1 or there
            // are no members. For example, parent SMPP with Id 5 gives "SMPP.5", while a service
            // with no members gives "SMPP." followed by OriginalName.
            if (ConfigurationListMembers.Count > 0 && ConfigurationListMembers[0].Id != -1) //Member is not virtual
                sKeyValue = string.Format("{0}.{1}", ParentComponent.Name, ConfigurationListMembers[0].Id);
            else
                sKeyValue = string.Format("{0}.{1}", ParentComponent.Name, OriginalName);
            return Math.Abs(sKeyValue.GetHashCode());
        }

        public override bool Equals(Object obj)
        {
            if (obj == this)
                return true;

            if (obj is BusinessComponentService)
            {
                // Only OriginalName is compared. The parent and the members are not, so services
                // of different components that share an original name count as equal.
                if ((obj as BusinessComponentService).OriginalName.Equals(this.OriginalName))
                    return true;
            }
            return false;
        }

        public List<ConfigurationList.ConfigurationListMember> ConfigurationListMembers
        {
            get { return m_configurationListMembers; }
            set { m_configurationListMembers = value; }
        }

        public bool ContainsModifiedConfigurationListMembers
        {
            get
            {
                // Returns false for an empty list and stops at the first modified member.
                bool bRetVal = false;

                foreach (ConfigurationList.ConfigurationListMember member in ConfigurationListMembers)
                {
                    if (member.IsModified)
                    {
                        bRetVal = true;
                        break;
                    }
                }
                return bRetVal;
            }
        }

        public bool ContainsNewConfigurationListMembersOnly
        {
            get
            {
                // The flag is set at the first member that isn't new. With no members it stays
                // false, so the property returns true.
                bool bModified = false;

                foreach (ConfigurationList.ConfigurationListMember member in ConfigurationListMembers)
                {
                    if (!member.IsNewListMember)
                    {
                        bModified = true;
                        break;
                    }
                }
                return (!bModified);
            }
        }

		public BusinessComponentService(BusinessComponent parentComponent, string strName)
        {
            m_parentComponent = parentComponent;
            // Name is set through the property, so it lands in m_strName and also in the Name
            // parameter if that parameter has already been added.
            this.Name = strName;
        }

        /// <summary>
        /// In the first pass, within each group, every non-default item of a multi-item parameter
        /// is given the default item's value when the rules below allow it. In the second pass, for
        /// each component of the parent, this service's stored list members are matched to source
        /// lists by full name and handed to UpdateListMembers when they qualify.
        /// </summary>
        public void Update()
        {
            //update single parameter
            foreach (BusinessComponentGroup group in Groups)
            {
                // Each key is paired with the ConfigItemParams entry at the same position. So
                // group.Keys and GroupSource.ConfigItemParams must list parameters in the same
                // order, and ConfigItemParams needs at least as many entries as there are keys.
                int iConfigItemIndex = 0; //the index position of the source parameter within the SourceComponentList
                foreach (string keyName in group.Keys)
                {
                    ConfigItemGlobalList configItemList = group[keyName]; //source global parameters
                    BusinessComponent.SourceBusinessComponentParameter sourceParam = group.GroupSource.ConfigItemParams[iConfigItemIndex]; //source parameter definition
                    if (configItemList.Count > 1)
                    {
                        //if more than one global parameter
                        foreach (ConfigItemGlobal configItem in configItemList)
                        {
                            if (configItem != configItemList.DefaultConfigItem)
                            {
                                ConfigurationList.ConfigurationListMember currentMember = null;
                                // Finds the first source member whose Values contain this item.
                                // currentMember stays null when no member holds the item, which
                                // blocks the update unless all source parameters are required.
                                foreach (ConfigurationList.ConfigurationListMember member in group.SourceListMembers)
                                {
                                    if (member.Values.Contains(configItem))
                                    {
                                        currentMember = member;
                                        break;
                                    }
                                }
                                bool bUpdate = false;
                                // RequireAllSourceParameters overrides the member state. Otherwise
                                // an existing member is updated, and a new member is updated only
                                // once modified, so untouched new rows keep their own values.
                                if (sourceParam.RequireAllSourceParameters)
                                {
                                    bUpdate = true;
                                }
                                else if (currentMember != null && !currentMember.IsNewListMember)
                                {
                                    bUpdate = true;
                                }
                                else if (currentMember != null && currentMember.IsNewListMember && currentMember.IsModified)
                                {
                                    //if new and actual member of list
                                    bUpdate = true;
                                }

                                if (bUpdate)
                                {
                                    // DefaultConfigItem.Value is read at the moment of each copy,
                                    // so every non-default item ends up with the value the default
                                    // holds now.
                                    configItem.Value = configItemList.DefaultConfigItem.Value;
                                }
                            }
                        }
                    }
                    iConfigItemIndex++;
                }
            }

            //update ConfigurationLists
            foreach (Component component in ParentComponent.Components)
            {
                if (Name != null)
                {
                    // The lookup uses OriginalName, not Name, and gives the same result for every
                    // component. Each key is the full name of a source list, and each value is the
                    // member to write into it.
                    Dictionary<string, ConfigurationList.ConfigurationListMember> configItemsLists = ParentComponent.ConfigItemSettingsLists[OriginalName];
                    foreach (string keyName in configItemsLists.Keys)
                    {
                        ConfigurationList.ConfigurationListMember member = configItemsLists[keyName];

                        Component.SourceComponentList sourceComponentlList = null;
                        foreach (Component.SourceComponentList sourceList in component.SourceLists)
                        {
                            // Full names are compared ignoring case, with invariant culture. The
                            // first matching source list of this component is used, and keys with
                            // no match are skipped.
                            if (keyName.Equals(sourceList.FullName, StringComparison.InvariantCultureIgnoreCase))
                            {
                                sourceComponentlList = sourceList;
                                break;
                            }
                        }

                        if (sourceComponentlList != null)
                        {
                            // A write happens when the member is modified, has no parent list, or
                            // is new and either the parent's first source parameter requires all
                            // sources or this service has exactly one member. The
                            // SourceGroups[0].ConfigItemParams[0] lookup only runs when the member
                            // is new and the earlier tests failed, and in that case the group and
                            // the parameter must exist.
                            if (member.IsModified || member.ParentConfigurationList == null || (member.IsNew && ParentComponent.SourceGroups[0].ConfigItemParams[0].RequireAllSourceParameters) || (member.IsNew && ConfigurationListMembers.Count == 1))
                            {
                                // member.Values is copied element by element into a
                                // ConfigItemGlobal array. An element of another type throws
                                // InvalidCastException in GetArray.
                                component.UpdateListMembers(sourceComponentlList.Name, GetArray<ConfigItemGlobal>((ICollection)member.Values));
                            }
                        }
                    }
                }
            }
        }

        #region Overridden Properties

        /// <summary>
        /// Status value; falls back to the active state if no status is set
        /// </summary>
        public override string Status
        {
            get
            {
                // Active itself defaults to true when there is no Active parameter, so a service
                // with neither Status nor Active shows the active status.
                return string.IsNullOrEmpty(base.Status) ? (Active ? ComponentStringTable.COMPONENT_STATUS_ACTIVE : ComponentStringTable.COMPONENT_STATUS_INACTIVE) : base.Status;
            }
        }

        public override bool IsNew
        {
            // True when every member is new, which includes a service with no members.
            get { return ContainsNewConfigurationListMembersOnly; }
        }

        #endregion
    }
}
