/*
 * Static helpers for the connector. NewEvent builds an inbound ConnectorEvent message for an
 * external id and change type. The CollectionSet* overloads copy a value into a
 * NameValueCollection only when it carries something. GetNodeValue reads an XPath node and turns
 * any exception into null. NewEvent follows the same header, event-name and closed-status steps as
 * ConnectorEntity.ConvertToXml, but it writes no ChangeType param or severity and stores the
 * timestamp without UTC conversion. None of the setters removes a key, so a skipped value leaves
 * whatever the collection already held under that key.
 */
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.Xml;
using System;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;

namespace Evtaria.Modules.HpSmConnector
{
    class EventManager
    {
        public static CXMLMessage NewEvent(string strServiceFrom, string strId, AlertChangeType changeType, DateTime dtTimestamp)
        {
            CXMLMessage xmlNewIncidentMessage = CXMLMessage.CreateEventMessage(
                strServiceFrom,
                string.Empty,//destination service name
                "ConnectorEvent",//module name
                "NewConnectorEvent",//event name
                0,
                string.Empty,
                string.Empty,
                string.Empty
                );
            xmlNewIncidentMessage.SetNodeValue("mm_message/mm_header/@subtype", "inbound");

            xmlNewIncidentMessage.AddNodeRecursive("mm_message/mm_meta/item[@name=\"ExternalTicketID\"]/value", strId);

            // Replace and Closed produce AlertUpdate with the ExternalAlertTypeIsUpdated flag;
            // every other change type produces NewAlert with ExternalAlertTypeIsNew.
            switch (changeType)
            {
                case AlertChangeType.Replace:
                case AlertChangeType.Closed:
                    xmlNewIncidentMessage.SetNodeValue("mm_message/mm_event/@name", "AlertUpdate");
                    xmlNewIncidentMessage.AddNodeRecursive("mm_message/mm_event/param[@name=\"ExternalAlertTypeIsUpdated\"]/value", "1");
                    break;
                default:
                    xmlNewIncidentMessage.SetNodeValue("mm_message/mm_event/@name", "NewAlert");
                    xmlNewIncidentMessage.AddNodeRecursive("mm_message/mm_event/param[@name=\"ExternalAlertTypeIsNew\"]/value", "1");
                    break;
            }

            if (changeType == AlertChangeType.Closed)
            {
                xmlNewIncidentMessage.AddNodeRecursive("mm_message/mm_meta/item[@name=\"EATicketStatus\"]/value", "closed");
            }

            // The timestamp is stored as given, so a caller that wants UTC must convert it first.
            xmlNewIncidentMessage.SetTimestamp(dtTimestamp);

            return xmlNewIncidentMessage;
        }

        public static void CollectionSetItemIfNotEmpty(NameValueCollection collection, string strKey, DateTime? dtValue)
        {
            // DateTime.MinValue counts as empty alongside null, since an unset DateTime equals
            // MinValue.
            if (dtValue.HasValue && dtValue.Value != DateTime.MinValue)
            {
                // The pattern is 24-hour with no zone suffix; ':' in a custom format takes the
                // current culture's time separator.
                collection[strKey] = dtValue.Value.ToString("yyyy-MM-dd HH:mm:ss");
            }
        }

        public static void CollectionSetItemIfNotEmpty(NameValueCollection collection, string strKey, decimal? dtValue)
        {
            if (dtValue.HasValue)
            {
                // Invariant culture keeps the decimal point as '.', so 1.5 is written "1.5" even
                // where the current culture uses a comma.
                collection[strKey] = dtValue.Value.ToString(CultureInfo.InvariantCulture);
            }
        }

        public static void CollectionSetItemIfNotEmpty(NameValueCollection collection, string strKey, string strValue)
        {
            if (!string.IsNullOrEmpty(strValue))
            {
                collection[strKey] = strValue;
            }
        }

        public static void CollectionSetItemIfNotEmpty(NameValueCollection collection, string strKey, string[] values, string strSeparator)
        {
            if (values == null || values.Length == 0)
            {
                return;
            }

            // The second check catches joins that come out empty, e.g. { "" } gives "" and is
            // skipped, while { "", "" } with ";" gives ";" and is stored.
            string strValue = string.Join(strSeparator, values);
            if (!string.IsNullOrEmpty(strValue))
            {
                collection[strKey] = strValue;
            }
        }

        public static void CollectionSetItemIfNotEmpty(NameValueCollection collection, string strKey, string strValue, bool bMakeValueToLower)
        {
            if (!string.IsNullOrEmpty(strValue))
            {
                // ToLower follows the current culture's casing rules.
                collection[strKey] = bMakeValueToLower ? strValue.ToLower() : strValue;
            }
        }

        public static void CollectionSetItemIfNotNull(NameValueCollection collection, string strKey, object objValue)
        {
            if (objValue != null)
            {
                // Only null is skipped; an object whose ToString returns an empty string is still
                // stored.
                collection[strKey] = objValue.ToString();
            }
        }

        public static void CollectionSetItemIfNotNull(NameValueCollection collection, string strKey, object objValue, bool bMakeValueToLower)
        {
            if (objValue != null)
            {
                collection[strKey] = bMakeValueToLower ? objValue.ToString().ToLower() : objValue.ToString();
            }
        }

        public static void CollectionSetItemIfHasValue<T>(NameValueCollection collection, string strKey, T? objValue) where T : struct
        {
            // A T? without a value compares equal to null, so only present values are written,
            // using the underlying value's ToString.
            if (objValue != null)
            {
                collection[strKey] = objValue.Value.ToString();
            }
        }

        public static void CollectionSetItemIfHasValue<T>(NameValueCollection collection, string strKey, T? objValue, bool bMakeValueToLower) where T : struct
        {
            if (objValue != null)
            {
                collection[strKey] = bMakeValueToLower ? objValue.Value.ToString().ToLower() : objValue.Value.ToString();
            }
        }

        public static string GetNodeValue(CXMLMessage xmlMessage, string strXPath)
        {
            try
            {
                // Any exception from the lookup is swallowed and null is returned, so callers such
                // as ParseFromXml keep going and see null instead of a failure.
                return xmlMessage.GetNodeValue(strXPath);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }

}
