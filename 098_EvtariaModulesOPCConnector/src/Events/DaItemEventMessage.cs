/*
 * Turns a data access item value result into an inbound connector event message. Both
 * CreateMessage overloads go through CreateBaseMessage, which fills the timestamp and item
 * parameters, and then set the event name: DA_ValueChange for values from a subscription,
 * DA_InitialRead for a read without handles. GetTranslatedValue flattens the value to text and is
 * shared by message building and ToString. The latest result handled is kept for ToString.
 */
using System;
using Opc.Da;
using Opc.Xml.Da;
using Evtaria.Modules.OPCConnector.OpcInterfaces.Da;
using Evtaria.Common.Logging;
using System.Text;
using Evtaria.Xml;

namespace Evtaria.Modules.OPCConnector.Events
{
    public class DaItemEventMessage : OpcEventMessage 
    {
        /// <summary>
        /// Assigned by CreateBaseMessage and read by ToString.
        /// </summary>
        public ItemValueResult ItemResultValue { get; private set; }

        public DaItemEventMessage(CTraceLogger logger) : base(logger) {}

        /// <summary>
        /// Arrays are joined element by element with the separator, a scalar is converted directly,
        /// and a null value yields an empty string; an array of three elements with ";" gives the
        /// three converted elements separated by two semicolons.
        /// </summary>
        public static string GetTranslatedValue(ItemValueResult itemValueResult, string strSeparator)
        {
            StringBuilder oValue = new StringBuilder();

            if (itemValueResult.Value != null)
            {
                if (itemValueResult.Value.GetType().IsArray)
                {
                    Array arrValues = (Array)itemValueResult.Value;
                    for (int i = 0; i < arrValues.Length; i++)
                    {
                        object objValue = arrValues.GetValue(i);
                        // The separator goes before every element except the first, so no trailing
                        // separator is left.
                        if (i > 0) oValue.Append(strSeparator);
                        oValue.Append(Opc.Convert.ToString(objValue));
                    }
                }
                else
                {
                    oValue.Append(Opc.Convert.ToString(itemValueResult.Value));
                }
            }

            return oValue.ToString();
        }

        /// <summary>
        /// Used for values arriving from a subscription; the event name is set after the base
        /// message is built.
        /// </summary>
        public virtual CXMLMessage CreateMessage(object subscriptionHandle, object requestHandle, ItemValueResult value, string strFrom)
        {
            CXMLMessage message = CreateBaseMessage(subscriptionHandle, requestHandle, value, strFrom);
            message.PutNode("mm_message/mm_event/@name", "DA_ValueChange");

            return message;
        }

        /// <summary>
        /// Used for a one-off read, so both handles are passed as null; the event name is
        /// DA_InitialRead.
        /// </summary>
        public virtual CXMLMessage CreateMessage(ItemValueResult value, string strFrom)
        {
            CXMLMessage message = CreateBaseMessage(null, null, value, strFrom);
            message.PutNode("mm_message/mm_event/@name", "DA_InitialRead");

            return message;
        }

        protected virtual CXMLMessage CreateBaseMessage(object subscriptionHandle, object requestHandle, ItemValueResult itemResultValue, string strFrom)
        {
            ItemResultValue = itemResultValue;

            CXMLMessage message = CXMLMessage.CreateEventMessage("", "", "ConnectorEvent", "NewConnectorEvent", 0, "", "", "");

            DateTime timestamp;
            // Falls back to the current UTC time when the server gave no timestamp; a supplied
            // timestamp is passed on without conversion.
            if (itemResultValue.TimestampSpecified)
                timestamp = itemResultValue.Timestamp;
            else
                timestamp = DateTime.UtcNow;

            message.PutNode("mm_message/mm_header/@subtype", "inbound");
            message.SetTimestamp(timestamp);

            string strItemName = GetStringValue(itemResultValue.ItemName);
            string strItemPath = GetStringValue(itemResultValue.ItemPath);

            // Name is the text after the last slash, kept whole when there is no slash or the
            // slash is the final character; "Plant/Line1/Temp" gives "Temp", while "Plant/Line1/"
            // stays as it is.
            string strName = strItemName;
            int nPos = strName.LastIndexOf("/");
            if (nPos != -1)
            {
                if (nPos != (strName.Length - 1))
                {
                    strName = strName.Substring(nPos + 1);
                }
            }

            XmlEventParameterCollection parameters = new XmlEventParameterCollection();
            parameters.SetParamIfNotEmpty("Name", strName);
            parameters.SetParamIfNotEmpty("ItemName", strItemName);
            parameters.SetParamIfNotEmpty("ItemPath", strItemPath);
            parameters.SetParamIfNotEmpty("Key", GetStringValue(itemResultValue.Key));

            // DateTime values keep their type through the nullable overload; everything else,
            // arrays included, is flattened with semicolons.
            if (itemResultValue != null && itemResultValue.Value != null && itemResultValue.Value.GetType() == typeof(System.DateTime))
            {
                parameters.SetParamIfHasValue("Value", (DateTime?)itemResultValue.Value);
            }
            else
            {
                string strValue = GetTranslatedValue(itemResultValue, ";");
                parameters.SetParamIfNotEmpty("Value", strValue);
            }

            parameters.SetParamIfNotEmpty("ServerHandle", GetStringValue(itemResultValue.ServerHandle));
            parameters.SetParamIfNotEmpty("DiagnosticInfo", GetStringValue(itemResultValue.DiagnosticInfo));
            parameters.SetParamIfNotEmpty("ClientHandle", GetStringValue(itemResultValue.ClientHandle));

            // Quality is written whole and also split into limit, quality and vendor bits, the
            // first two as integers, but only when the server marked it as specified.
            if (itemResultValue.QualitySpecified == true && itemResultValue.Quality != null)
            {
                parameters.SetParamIfNotEmpty("Quality", itemResultValue.Quality.ToString());
                parameters.SetParamIfNotEmpty("Quality.LimitBits", ((int)itemResultValue.Quality.LimitBits).ToString());
                parameters.SetParamIfNotEmpty("Quality.QualityBits", ((int)itemResultValue.Quality.QualityBits).ToString());
                parameters.SetParamIfNotEmpty("Quality.VendorBits", itemResultValue.Quality.VendorBits.ToString());
            }

            // Result code details are added only when a result identifier is present.
            if (itemResultValue.ResultID != null)
            {
                parameters.SetParamIfNotEmpty("ResultID.Code", itemResultValue.ResultID.Code.ToString());
                parameters.SetParamIfNotEmpty("ResultID.Name", itemResultValue.ResultID.Name.ToString());
                parameters.SetParamIfNotEmpty("ResultID.Failed", itemResultValue.ResultID.Failed().ToString());
                parameters.SetParamIfNotEmpty("ResultID.Succeeded", itemResultValue.ResultID.Succeeded().ToString());
            }

            message.PutEventParameters(parameters, true);

            return message;
        }

        /// <summary>
        /// Maps null to an empty string instead of calling ToString on it.
        /// </summary>
        private string GetStringValue(object objValue)
        {
            if (objValue == null) return ""; else return objValue.ToString();
        }

        public override string ToString()
        {
            // Relies on ItemResultValue set by an earlier CreateBaseMessage call.
            return String.Format("Item Name: {0}; Item Path: {1}; Value: {2};", ItemResultValue.ItemName, ItemResultValue.ItemPath, GetTranslatedValue(ItemResultValue, ";"));
        }
    }
}
