/*
 * Extension helpers that build configuration descriptors in code and that read, write and delete
 * members of a list parameter. Descriptors are name-keyed dictionaries of ConfigItemBase; the Add
 * and AddSubList overloads create items and pass them to the single-item Add, which keys each item
 * by its Name. Member values are stored as strings in MemberValues, so the typed setters encode
 * bools as "1"/"0" and ints as digits, and the typed getters decode them.
 */
using Evtaria.Configuration.Items;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Evtaria.Configuration
{
    public static class ConfigurationExtensions
    {

        /// <summary>
        /// Keys the entry by configItem.Name; Dictionary.Add throws ArgumentException when that
        /// name is already present, so each name can be described only once.
        /// </summary>
        public static void Add(this Dictionary<string, ConfigItemBase> descriptor, ConfigItemBase configItem)
        {
            descriptor.Add(configItem.Name, configItem);
        }

        public static ConfigItemBase Add(this Dictionary<string, ConfigItemBase> descriptor,
            string name,
            string display,
            string description,
            ConfigItemBase.ValueTypes type = ConfigItemBase.ValueTypes.String,
            WebShowFormat.ShowFormats showFormat = WebShowFormat.ShowFormats.Normal,
            string defaultValue = "")
        {
            // The description text is copied unchanged into DescriptionWithMarkup. The new item is
            // returned so the caller can set further properties such as limits or Values.
            var configItem = new ConfigItemBase()
            {
                Name = name,
                Display = display,
                Description = description,
                DescriptionWithMarkup = description,
                ValueType = type,
                ShowFormat = showFormat,
                DefaultValue = defaultValue
            };
            descriptor.Add(configItem);
            return configItem;
        }

        /// <summary>
        /// Adds a sublist param to tis descriptor. This is required for creating Members that have this list.
        /// </summary>
        public static ConfigItemBase AddSubList(this Dictionary<string, ConfigItemBase> descriptor,
            string name,
            string display,
            string description,
            Dictionary<string, ConfigItemBase> sublistDescriptor)
        {
            // ValueType is fixed to List, and sublistDescriptor becomes the item's ListDescriptor,
            // which describes the fields of each member; no DefaultValue is set.
            var configItem = new ConfigItemBase()
            {
                Name = name,
                Display = display,
                Description = description,
                DescriptionWithMarkup = description,
                ValueType = ConfigItemBase.ValueTypes.List,
                ShowFormat = WebShowFormat.ShowFormats.Normal,
                ListDescriptor = sublistDescriptor

            };
            descriptor.Add(configItem);
            return configItem;
        }

        public static void SetMemberValue(this ConfigItemListMember member, string name, string value)
        {
            // The indexer replaces any existing entry under the same name, including a sublist
            // entry.
            member.MemberValues[name] = new ConfigItemListMember.ListMemberValue { Value = value };
        }

        public static void SetMemberValue(this ConfigItemListMember member, string name, bool value)
        {
            SetMemberValue(member, name, value ? "1" : "0");
        }

        public static void SetMemberValue(this ConfigItemListMember member, string name, int value)
        {
            SetMemberValue(member, name, value.ToString());
        }


        public static void SetMemberSublist(this ConfigItemListMember member, ConfigItemList configItemList)
        {
            // Keyed by the list's own Name, so that name must match the key later passed to
            // GetMemberSublist.
            member.MemberValues[configItemList.Name] = new ConfigItemListMember.ListMemberValueSubList { SubList = configItemList };
        }

        public static ConfigItemList GetMemberSublist(this ConfigItemListMember member, string name)
        {
            if (!member.MemberValues.ContainsKey(name))
            {
                return null;
            }

            // The as cast gives null when the entry is a plain value rather than a sublist, so a
            // missing name and a non-list entry both return null.
            var sublist = member.MemberValues[name] as ConfigItemListMember.ListMemberValueSubList;
            return sublist?.SubList;
        }



        public static string GetMemberValue(this ConfigItemListMember member, string name)
        {
            if (member.MemberValues.TryGetValue(name, out var value))
            {
                return value?.Value;
            }

            return null;
        }

        /// <summary>
        /// Returns -1 both for a missing entry and for text that int.TryParse rejects; for example
        /// "42" gives 42 and "4x" gives -1.
        /// </summary>
        public static int GetMemberValueInt(this ConfigItemListMember member, string name)
        {
            string value = GetMemberValue(member, name);
            if (value == null)
            {
                return -1;
            }

            if (int.TryParse(value, out var intValue))
            {
                return intValue;
            }

            return -1;
        }

        public static bool GetMemberValueBool(this ConfigItemListMember member, string name)
        {
            // Only the exact string "0" reads as false; a missing entry (null), "1" and any other
            // text all read as true.
            string value = GetMemberValue(member, name);
            return value != "0";
        }


        /// <summary>
        /// Deletes all members with the corresponding service id
        /// within the configItemList.
        /// 
        /// Returns the number of deleted entries.
        /// </summary>
        /// <param name="configItemList"></param>
        /// <param name="serviceIds"></param>
        /// <returns></returns>
        public static int DeleteMembersByServiceId(this ConfigItemList configItemList, IEnumerable<Guid> serviceIds)
        {
            // Makes one delete call per id and counts the calls that removed something, so each id
            // removes at most one member and a repeated id removes a further match. An empty
            // sequence returns 0.
            int deletedCount = 0;
            foreach (var serviceId in serviceIds)
            {
                if (DeleteMemberByServiceId(configItemList, serviceId))
                {
                    deletedCount++;
                }
            }

            return deletedCount;
        }

        /// <summary>
        /// Delete all list entries with the provided serviceId.
        /// </summary>
        /// <param name="configItemList"></param>
        /// <param name="serviceId"></param>
        /// <returns></returns>
        public static bool DeleteMemberByServiceId(this ConfigItemList configItemList, Guid serviceId)
        {
            // Removes at most one member, the first in Members.Values whose ServiceId matches.
            // Returns false when nothing matches, otherwise whatever Remove reports for that
            // member's ID key.
            var firstMemberWithServiceId = configItemList.Members.Values.FirstOrDefault(m => m.ServiceId == serviceId);
            if (firstMemberWithServiceId is null)
            {
                return false;
            }

            return configItemList.Members.Remove(firstMemberWithServiceId.ID);
        }
    }
}
