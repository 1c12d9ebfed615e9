/*
 * Turns an OMi event_type into an OMiEvent. Create copies the top-level fields directly and
 * converts each time to UTC. It then flattens each nested element that is present, such as the
 * assigned group and user, the control transfer, match info, servers, related CI and node hints,
 * into underscore-named properties. Next it clears two ID values that equal a fixed string and
 * gathers the custom attributes into a NameValueCollection, which is created even when empty. The
 * private AppendArrayItem overloads build ';'-separated strings from ints, longs, dates or
 * strings.
 */
using System;
using Evtaria.Modules.HpConnector.Connectors.OMi;

namespace Evtaria.Modules.HpConnector.Connectors.OMi
{
    public class OMiEventFactory
    {
        /// <summary>
        /// Returns a new OMiEvent on each call; eventType must be non-null, since its members are
        /// read without a check.
        /// </summary>
        public static OMiEvent Create(event_type eventType)
        {
            // The source times are plain DateTime values passed through ToUniversalTime, so every
            // nullable time property gets a value here; a DateTime of kind Unspecified is treated
            // as local time by that conversion.
            var e = new OMiEvent()
            {
                #region Parsed OMi attribute/element properties
                Application = eventType.application, 
                Category = eventType.category, 
                CloseKeyPattern = eventType.close_key_pattern, 
                ControlTransferred = eventType.control_transferred, 
                Description = eventType.description, 
                DuplicateCount = eventType.duplicate_count, 
                EtiHint = eventType.eti_hint, 
                Id = eventType.id, 
                InstructionAvailable = eventType.instruction_available, 
                Key = eventType.key, 
                Object = eventType.@object, 
                OriginalData = eventType.original_data, 
                OriginalId = eventType.original_id, 
                Priority = eventType.priority, 
                ReceivedOnCiDowntime = eventType.received_on_ci_downtime, 
                Severity = eventType.severity, 
                SkipDuplicateSuppression = eventType.skip_duplicate_suppression, 
                Solution = eventType.solution, 
                State = eventType.state, 
                SubCategory = eventType.sub_category, 
                TimeChanged = eventType.time_changed.ToUniversalTime(), 
                TimeChangedLabel = eventType.time_changed_label, 
                TimeCreated = eventType.time_created.ToUniversalTime(), 
                TimeCreatedLabel = eventType.time_created_label, 
                TimeFirstReceived = eventType.time_first_received.ToUniversalTime(), 
                TimeFirstReceivedLabel = eventType.time_first_received_label, 
                TimeReceived = eventType.time_received.ToUniversalTime(), 
                TimeReceivedLabel = eventType.time_received_label, 
                TimeStateChanged = eventType.time_state_changed.ToUniversalTime(), 
                TimeStateChangedLabel = eventType.time_state_changed_label, 
                Title = eventType.title, 
                Type = eventType.type1, 
                #endregion
            };

            #region Flatten complex OMi properties (those inclusing nested properties)

            // Each nested element is optional; when it is null, its flattened properties stay
            // null.
            if (eventType.assigned_group != null)
            {
                e.AssignedGroup_Id = eventType.assigned_group.id;
                e.AssignedGroup_Name = eventType.assigned_group.name;
            }

            if (eventType.assigned_user != null)
            {
                e.AssignedUser_Id = eventType.assigned_user.id;
                e.AssignedUser_LoginName = eventType.assigned_user.login_name;
                e.AssignedUser_UserName = eventType.assigned_user.user_name;
            }

            if (eventType.control_transferred_to != null)
            {
                e.ControlTransferredTo_DisplayLabel = eventType.control_transferred_to.display_label;
                e.ControlTransferredTo_ExternalId = eventType.control_transferred_to.external_id;
                e.ControlTransferredTo_InitiatedBy = eventType.control_transferred_to.initiated_by;
                e.ControlTransferredTo_Name = eventType.control_transferred_to.name;
                e.ControlTransferredTo_RuleName = eventType.control_transferred_to.rule_name;
                e.ControlTransferredTo_State = eventType.control_transferred_to.state;
            }

            if (eventType.match_info != null)
            {
                e.MatchInfo_ConditionName = eventType.match_info.condition_name;
                e.MatchInfo_PolicyName = eventType.match_info.policy_name;
                e.MatchInfo_PolicyType = eventType.match_info.policy_type;
            }

            if (eventType.originating_server != null)
            {
                e.OriginatingServer_DnsName = eventType.originating_server.dns_name;
                e.OriginatingServer_IpAddress = eventType.originating_server.ip_address;
            }

            if (eventType.sending_server != null)
            {
                e.SendingServer_DnsName = eventType.sending_server.dns_name;
                e.SendingServer_IpAddress = eventType.sending_server.ip_address;
            }

            // related_ci and its configuration_item must both be present; if either is missing,
            // both RelatedCi properties stay null.
            if (eventType.related_ci != null && eventType.related_ci.configuration_item != null)
            {
                e.RelatedCi_ConfigurationItem_DisplayLabel = eventType.related_ci.configuration_item.display_label;
                e.RelatedCi_ConfigurationItem_Name = eventType.related_ci.configuration_item.name;
            }

            // The null-conditional check covers a missing node_hints as well as a missing node
            // inside it.
            if (eventType.node_hints?.node != null)
            {
                e.NodeHints_Node_DnsName = eventType.node_hints.node.dns_name;
                e.NodeHints_Node_IpAddress = eventType.node_hints.node.ip_address;
            }
            #endregion

            //null'ify the empty GUIDs
            if (e.AssignedGroup_Id == "00000000-0000-0000-ffff-ffffffffffff") e.AssignedGroup_Id = null;
            // Uses exact string equality, so an ID is cleared only if it matches the literal
            // character for character, case included.
            if (e.AssignedUser_Id == "00000000-0000-0000-ffff-ffffffffffff") e.AssignedUser_Id = null;

            //Compile list of custom attributes
            e.CustomAttributes = new System.Collections.Specialized.NameValueCollection();

            // A null list, a null array and an empty array all leave CustomAttributes empty but
            // non-null, which ConvertToXml relies on.
            if (eventType.custom_attribute_list != null && eventType.custom_attribute_list.custom_attribute != null && eventType.custom_attribute_list.custom_attribute.Length > 0)
            {
                foreach (var ca in eventType.custom_attribute_list.custom_attribute)
                {
                    // Attributes whose names are null, empty or only whitespace are dropped.
                    if (string.IsNullOrWhiteSpace(ca.name))
                        continue;

                    // Setting through the indexer replaces any earlier value, so with duplicate
                    // names the last one wins: (Team, a) then (Team, b) leave Team = b. A null
                    // value is stored as an empty string.
                    e.CustomAttributes[ca.name] = ca.value == null ? "" : ca.value;
                } //for loop

            } //if

            return e;
        }

        /// <summary>
        /// The int, long and DateTime overloads turn the value into text and hand it to the string
        /// overload.
        /// </summary>
        private static string AppendArrayItem(string strProp, int nValue)
        {
            return AppendArrayItem(strProp, nValue.ToString());
        }

        private static string AppendArrayItem(string strProp, long nValue)
        {
            return AppendArrayItem(strProp, nValue.ToString());
        }

        private static string AppendArrayItem(string strProp, DateTime dtValue)
        {
            // The date is written as year-month-day with 24-hour time and seconds, and with no
            // time zone marker.
            return AppendArrayItem(strProp, dtValue.ToString("yyyy-MM-dd HH:mm:ss"));
        }

        /// <summary>
        /// Appends strValue to a ';'-separated list, putting a ';' first only when the list is not
        /// empty: ("a;b", "c") gives "a;b;c" and (null, "c") gives "c". A null strValue adds
        /// nothing after the separator, so ("a", null) gives "a;".
        /// </summary>
        private static string AppendArrayItem(string strProp, string strValue)
        {
            if (strProp == null) strProp = "";
            if (strProp.Length > 0) strProp += ";";
            strProp += strValue;
            return strProp;
        }
    }
}
