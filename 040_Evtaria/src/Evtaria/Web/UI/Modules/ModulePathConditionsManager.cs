/*
 * Rewrites the condition items of an XslConditionsBuilder in two directions for the
 * modules-and-connections display. ConvertForModulesAndConnectionsDisplay replaces the module or
 * service path in each condition on the provider's enterprise alert source parameter with a
 * service set id, module set id or path. It also collapses a linked group made only of such
 * conditions into one condition. ConvertFromModulesAndConnectionsDisplay turns those set ids back
 * into concrete service addresses, splitting a set with several addresses into an or-group. Both
 * skip header items, switch between the StringIfEqual and AnyString comparison types, and use two
 * instance flags so that a conversion cannot start while another is running on the same manager.
 */
using Evtaria.DataAccess.EA.Database;
using Evtaria.Web.UI.Policies;
using Evtaria.Xml.Xsl;
using System.Collections.Generic;

namespace Evtaria.Web.UI.Modules
{
    /// <summary>
    /// State is only the two in-progress flags, so the re-entry guard covers only calls made on the
    /// same manager object.
    /// </summary>
    public class ModulePathConditionsManager
    {
        /// <summary>
        /// Set at the start of ConvertForModulesAndConnectionsDisplay and cleared on each of its
        /// returns.
        /// </summary>
        private bool m_bIsConvertForModulesAndConnectionsDisplay = false;
        private bool m_bIsConvertFromModulesAndConnectionsDisplay = false;

        /// <summary>
        /// True while either conversion runs; both Convert methods return at once when it is set,
        /// so a nested call does nothing.
        /// </summary>
        public bool IsConvertingXsl
        {
            get { return (m_bIsConvertForModulesAndConnectionsDisplay || m_bIsConvertFromModulesAndConnectionsDisplay); }
        }

        /// <summary>
        /// Compares the condition's left operand with the XPath of the provider's enterprise alert
        /// source parameter; gives false when the provider has no such parameter.
        /// </summary>
        public static bool IsModuleOrServiceParameter(EventProvider provider, XslCondition condition)
        {
            EventParameter parameterMMServerAlertId = EventParameterManager.GetEnterpriseAlertSourceParameter(provider);
            if (parameterMMServerAlertId == null)
                return false;

            return (condition.Element1 == parameterMMServerAlertId.ParameterXPath);
        }
            
        /// <summary>
        /// Walks every non-header item once, rewriting matching single conditions in place and
        /// replacing qualifying groups by one new condition; does nothing without a provider or
        /// alert source parameter.
        /// </summary>
        public void ConvertForModulesAndConnectionsDisplay(XslConditionsBuilder conditionsBuilder)
        {
            if (IsConvertingXsl)
                return;

            // The flag is raised before the early returns below, so each of those returns must
            // clear it again.
            m_bIsConvertForModulesAndConnectionsDisplay = true;

            EventProvider provider = conditionsBuilder.Provider;
            if (provider == null)
            {
                m_bIsConvertForModulesAndConnectionsDisplay = false;
                return;
            }

            EventParameter parameterMMServerAlertId = EventParameterManager.GetEnterpriseAlertSourceParameter(provider);
            if (parameterMMServerAlertId == null)
            {
                m_bIsConvertForModulesAndConnectionsDisplay = false;
                return;
            }

            List<object> listHeaderItems = conditionsBuilder.HeaderItems;
            List<object> listItems = conditionsBuilder.GetAllXslConditionItems();
            for (int i = 0; i < listItems.Count; i++)
            {
                object item = listItems [i];
                // Items that are also in HeaderItems are skipped and keep their original paths.
                if (listHeaderItems.IndexOf(item) == -1)
                {
                    if (item is XslConditionGroup)
                    {
                        XslConditionGroup itemGroup = item as XslConditionGroup;
                        // Groups whose link type is None are never merged.
                        if (itemGroup.ConditionsLinkType != XslConditionGroup.LinkType.None)
                        {
                            List<int> conditionIdsToRemove = new List<int>();
                            XslCondition firstConditionInGroup = null;
                            bool bCanMergeGroup = true;
                            // An empty group cannot be merged, which also guarantees
                            // firstConditionInGroup is set whenever the loop finishes with
                            // bCanMergeGroup still true.
                            if (itemGroup.Count == 0)
                                bCanMergeGroup = false;
                            else
                            {
                                foreach (object subItem in itemGroup)
                                {
                                    if (!(subItem is XslCondition))
                                    {
                                        bCanMergeGroup = false;
                                        break;
                                    }
                                    else
                                    {
                                        XslCondition subItemCondition = subItem as XslCondition;
                                        // The ID is recorded before the XPath check, but the list
                                        // is only used when every sub-item passes, so partial
                                        // lists from a failed group are discarded.
                                        conditionIdsToRemove.Add(subItemCondition.ID);
                                        if (subItemCondition.Element1 != parameterMMServerAlertId.ParameterXPath)
                                        {
                                            bCanMergeGroup = false;
                                            break;
                                        }
                                        else if (firstConditionInGroup == null)
                                            firstConditionInGroup = subItemCondition;
                                    }
                                }
                            }
                            // Merging keeps Element1, Type and Element2 of the first sub-condition
                            // only. Example: an or-group holding two alert-source conditions with
                            // paths "/A/x" and "/A/y" becomes one condition built from "/A/x".
                            if (bCanMergeGroup && firstConditionInGroup != null)
                            {
                                XslCondition condition = new XslCondition();
                                condition.Element1 = firstConditionInGroup.Element1;
                                condition.Type = firstConditionInGroup.Type;
                                // The new condition gets an ID from the parent group and is
                                // attached to that same parent, which is where the merged group
                                // lives.
                                condition.ID = itemGroup.Group.GetFreeConditionID();
                                condition.Group = itemGroup.Group;

                                ModulePathInfo path = ModulePathManager.GetModulePathInfo(firstConditionInGroup.Element2);
                                // ServiceIdSetIdOrPath falls back to the original path when the
                                // path cannot be resolved, so the value only changes for
                                // resolvable modules and services.
                                condition.Element2 = path.ServiceIdSetIdOrPath;
                                SetConditionTypeForModulesAndConnectionsDisplay(path, condition);

                                // The merged condition is inserted at index i before the old
                                // sub-conditions are removed by their recorded IDs.
                                conditionsBuilder.InsertCondition(itemGroup.Group, condition, i);
                                itemGroup.Group.RemoveConditions(conditionIdsToRemove.ToArray(), true);
                            }
                        }
                    }
                    else if (item is XslCondition)
                    {
                        XslCondition itemCondition = item as XslCondition;
                        // Only conditions on the alert source parameter are converted; other
                        // single conditions are left unchanged.
                        if (itemCondition.Element1 == parameterMMServerAlertId.ParameterXPath)
                        {
                            ModulePathInfo path = ModulePathManager.GetModulePathInfo(itemCondition.Element2);
                            itemCondition.Element2 = path.ServiceIdSetIdOrPath;
                            SetConditionTypeForModulesAndConnectionsDisplay(path, itemCondition);
                        }
                    }
                }
            }

            m_bIsConvertForModulesAndConnectionsDisplay = false;
        }

        /// <summary>
        /// Turns exact string comparisons into their AnyString forms for resolvable paths; invalid
        /// paths and other comparison types keep their type.
        /// </summary>
        private static void SetConditionTypeForModulesAndConnectionsDisplay(ModulePathInfo path, XslCondition condition)
        {
            if (path.IsInvalid)
                return;

            if (condition.Type == XslCondition.ConditionType.StringIfEqual)
                condition.Type = XslCondition.ConditionType.AnyStringEqual;
            else if (condition.Type == XslCondition.ConditionType.StringIfEqualNot)
                condition.Type = XslCondition.ConditionType.AnyStringNotEqual;
        }

        /// <summary>
        /// A module set gets exact comparisons back, while a service set gets AnyString
        /// comparisons; any other object leaves the type unchanged.
        /// </summary>
        private static void SetConditionTypeFromModulesAndConnectionsDisplay(object objModuleOrService, XslCondition condition)
        {
            if (objModuleOrService is ModuleSet)
            {
                if (condition.Type == XslCondition.ConditionType.AnyStringEqual)
                    condition.Type = XslCondition.ConditionType.StringIfEqual;
                else if (condition.Type == XslCondition.ConditionType.AnyStringNotEqual)
                    condition.Type = XslCondition.ConditionType.StringIfEqualNot;
            }
            else if (objModuleOrService is ModuleServiceSet)
            {
                if (condition.Type == XslCondition.ConditionType.StringIfEqual)
                    condition.Type = XslCondition.ConditionType.AnyStringEqual;
                else if (condition.Type == XslCondition.ConditionType.StringIfEqualNot)
                    condition.Type = XslCondition.ConditionType.AnyStringNotEqual;
            }
        }
            
        /// <summary>
        /// Reverses ConvertForModulesAndConnectionsDisplay for single conditions whose Element2
        /// names a module set or service set, with the same flag handling and early exits.
        /// </summary>
        public void ConvertFromModulesAndConnectionsDisplay(XslConditionsBuilder conditionsBuilder)
        {
            if (IsConvertingXsl)
                return;

            m_bIsConvertFromModulesAndConnectionsDisplay = true;

            EventProvider provider = conditionsBuilder.Provider;
            if (provider == null)
            {
                m_bIsConvertFromModulesAndConnectionsDisplay = false;
                return;
            }

            EventParameter parameterMMServerAlertId = EventParameterManager.GetEnterpriseAlertSourceParameter(provider);
            if (parameterMMServerAlertId == null)
            {
                m_bIsConvertFromModulesAndConnectionsDisplay = false;
                return;
            }

            List<object> listHeaderItems = conditionsBuilder.HeaderItems;
            List<object> listItems = conditionsBuilder.GetAllXslConditionItems();
            for (int i = 0; i < listItems.Count; i++)
            {
                object item = listItems [i];
                if (listHeaderItems.IndexOf(item) == -1)
                {
                    if (item is XslCondition)
                    {
                        XslCondition itemCondition = item as XslCondition;
                        if (itemCondition.Element1 == parameterMMServerAlertId.ParameterXPath)
                        {
                            // A null result means Element2 is not a set id, and the condition is
                            // left as it is.
                            object objModuleOrService = ModuleSetManager.GetModuleOrServiceSet(itemCondition.Element2);
                            if (objModuleOrService != null)
                            {
                                List<Evtaria.Xml.ModuleServiceAddress> listAddresses = null;
                                if (objModuleOrService is ModuleSet)
                                    listAddresses = ((ModuleSet) objModuleOrService).Addresses;
                                else if (objModuleOrService is ModuleServiceSet)
                                    listAddresses = ((ModuleServiceSet) objModuleOrService).Addresses;
                                else
                                    continue;

                                // A set without addresses is skipped, so the condition keeps the
                                // set id as its value.
                                if (listAddresses.Count == 0)
                                    continue;

                                // The type is adjusted before any split, so conditions created
                                // below copy the adjusted type.
                                SetConditionTypeFromModulesAndConnectionsDisplay(objModuleOrService, itemCondition);

                                // Example: a service set with addresses A and B removes this
                                // condition and inserts an or-group at its former index. That
                                // group holds two conditions with the same Element1 and Type, and
                                // with Element2 set to A.ToString() and to B.ToString().
                                if (listAddresses.Count > 1)
                                {
                                    XslConditionGroup group = itemCondition.Group;
                                    // The index is read before the removal so that the new group
                                    // takes the removed condition's place.
                                    int iConditionIndex = group.IndexOf(itemCondition);
                                    conditionsBuilder.RemoveCondition(group, new int[]{itemCondition.ID});

                                    XslConditionGroup subGroup = conditionsBuilder.InsertGroup(iConditionIndex, group, XslConditionGroup.LinkType.or);
                                    foreach (Evtaria.Xml.ModuleServiceAddress address in listAddresses)
                                        conditionsBuilder.AddCondition(subGroup, itemCondition.Element1, itemCondition.Type, address.ToString());
                                }
                                else
                                    itemCondition.Element2 = listAddresses[0].ToString();
                            }
                        }
                    }
                }
            }

            // Cleared only at the end of a full pass; the early returns above clear it themselves.
            m_bIsConvertFromModulesAndConnectionsDisplay = false;
        }
    }
}
