/*
 * Loads one stored message, either an event row or an inbound-message row, through typed table
 * adapters and turns it into a SystemMessage for display pages. GetInboundSystemMessage is the
 * entry point that picks which of the two loaders to use. GetHeader then chooses the page header
 * from the loaded message: a null result counts as "not found" and a message without parsed XML
 * counts as invalid. ResolveParameters works separately on a caller-owned parameter dictionary. It
 * looks up the event provider for the sending service and rewrites values and keys in place for
 * display.
 */
using System;
using System.Collections.Generic;
using Evtaria.Common;
using EAPortal.Data.MMEATableAdapters;
using Evtaria.Common.Text;

namespace Evtaria.Web.UI
{
    #region EventManager

    /// <summary>
    /// Every public member shown is static.
    /// </summary>
    public class EventManager: BaseManager
    {
        const int MAX_MODULEADDRESS_LENGTH_DETAIL = 80;

        /// <summary>
        /// Gets the event message.
        /// </summary>
        /// <param name="iEventID">The event ID.</param>
        /// <param name="bUseEventID">if set to <c>true</c> [b use event ID].</param>
        /// <returns></returns>
        public static SystemMessage GetEventMessage(int iEventID, bool bUseEventID)
        {
            // The adapter is disposed at the end of the using block on both the found path and the
            // not-found path.
            using (EAEventsTableAdapter ataEvent = new EAEventsTableAdapter())
            {
                EAPortal.Data.MMEA.EAEventsDataTable dtEvent;
                // bUseEventID selects between two adapter queries, GetDataByEventID and
                // GetDataByID, which are given the same number; the column each one filters on is
                // defined by the adapter.
                if (bUseEventID)
                {
                    dtEvent = ataEvent.GetDataByEventID(iEventID);
                }
                else
                {
                    dtEvent = ataEvent.GetDataByID(iEventID);
                }
                // Only the first row is used when the query returns several; an empty result falls
                // through to return null.
                if (dtEvent.Count > 0)
                {
                    EAPortal.Data.MMEA.EAEventsRow rowEvent = dtEvent[0];
                    SystemMessage message = new SystemMessage()
                    {
                        MessageType = SystemMessageTypes.Event,
                        EventType = rowEvent.EventName,
                        StatusDescription = rowEvent.StatusText,
                        Status = rowEvent.Status,
                        MsgData = rowEvent.MsgData,
                        ServiceFrom = rowEvent.ServiceFrom,
                        ServiceTo = rowEvent.ServiceTo,
                        TimeStamp = rowEvent.Timestamp,
                        MsgIndex = rowEvent.EventID,
                        ServerID = rowEvent.ServerID
                    };

                    // Typed DataSet row properties throw when the column holds DBNull, so
                    // ReferenceID is read only after the null check and otherwise keeps
                    // SystemMessage's default.
                    if (!rowEvent.IsReferenceIDNull()) message.ReferenceID = rowEvent.ReferenceID;

                    // InitFields and ParseParameters run only after all properties are set. The
                    // inbound loader calls InitFields alone, without ParseParameters.
                    message.InitFields();
                    message.ParseParameters();

                    return message;
                }
            }
            return null;
        }

        public static SystemMessage GetInboundMessage(int iMessageID)
        {
            // Same pattern as GetEventMessage, but against the inbound table, looked up by
            // MSGINDEX. The sender and recipient are passed through
            // ModulePathManager.GetServiceOrModuleDisplay rather than stored raw.
            using (MMINBOUNDTableAdapter ataMessage = new MMINBOUNDTableAdapter())
            {
                EAPortal.Data.MMEA.MMINBOUNDDataTable dtInbound = ataMessage.GetDataByMSGINDEX(iMessageID);
                if (dtInbound.Count > 0)
                {
                    EAPortal.Data.MMEA.MMINBOUNDRow rowInbound = dtInbound[0];
                    SystemMessage message = new SystemMessage
                    {
                        MessageType = SystemMessageTypes.InboundMessage,
                        MsgData = rowInbound.MSGDATA,
                        ServiceFrom = Web.UI.Modules.ModulePathManager.GetServiceOrModuleDisplay(rowInbound.SERVICEFROM),
                        ServiceTo = Web.UI.Modules.ModulePathManager.GetServiceOrModuleDisplay(rowInbound.SERVICETO),
                        TimeStamp = rowInbound.MSGTIMESTAMP,
                        MsgIndex = rowInbound.MSGINDEX,
                        ServerID = rowInbound.SERVERID
                    };

                    if (!rowInbound.IsREFERENCEIDNull()) message.ReferenceID = rowInbound.REFERENCEID;

                    message.InitFields();

                    return message;
                }
            }
            return null;
        }

        public static SystemMessage GetInboundSystemMessage(int? iEventID, bool bInboundSource, bool bUseEventID)
        {
            // A null ID and an ID of 0 are both treated as "no message" and return null without
            // touching the database.
            if (iEventID.HasValue && iEventID.Value != 0)
            {
                // bInboundSource routes to the inbound table; otherwise bUseEventID is passed on
                // to choose the event query.
                if (bInboundSource)
                {
                    return GetInboundMessage(iEventID.Value);
                }
                else
                {
                    return GetEventMessage(iEventID.Value, bUseEventID);
                }
            }
            return null;
        }

        /// <summary>
        /// Gets the header.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="bTriggering">if set to <c>true</c> [b triggering].</param>
        /// <returns></returns>
        public static Header GetHeader(SystemMessage message, bool bTriggering)
        {
            // For a missing message the header text is the same in both modes; only the
            // non-triggering header is marked as an error.
            if (message == null)
            {

                if (bTriggering)
                {
                    return new Header(Resources.StringTable.PAGE_HEADER_TRIGGER_EVENT_NOT_FOUND);
                }
                return new Header(Resources.StringTable.PAGE_HEADER_TRIGGER_EVENT_NOT_FOUND, HeaderTypes.Error);
            }
            else if (message != null && message.MsgDataXMLMessage == null)
            {
                // A message that loaded but whose MsgDataXMLMessage is null gets the invalid-event
                // error header, whatever bTriggering is.
                return new Header(Resources.StringTable.PAGE_HEADER_EVENT_INVALID, HeaderTypes.Error);
            }

            if (bTriggering)
            {
                return new Header(Resources.StringTable.PAGE_HEADER_TRIGGER_EVENT_FOUND);
            }
            return new Header(Resources.StringTable.PAGE_HEADER_EVENT_FOUND);
        }

        /// <summary>
        /// Rewrites dictParameters in place for display. Values are trimmed or converted per
        /// provider parameter, null values are removed, and keys are renamed to display names. Keys
        /// the provider does not define are left untouched. sourceParameters supplies each
        /// parameter's declared type.
        /// </summary>
        public static void ResolveParameters(string strServiceFrom, string serviceGuid, Dictionary<string, string> dictParameters, Evtaria.Xml.XmlEventParameterCollection sourceParameters)
        {
            // The user's date formatter is created once, up front; when it is null, DateTime
            // parameters keep their raw text.
            Evtaria.Web.UI.DateTimeManager dt = Evtaria.Web.UI.DateTimeManager.CreateForUser();
            string strModule = Evtaria.Xml.CXMLMessage.GetModuleName(strServiceFrom);
            string strService = Evtaria.Xml.CXMLMessage.GetServiceName(strServiceFrom);
            string strMQ = Evtaria.Xml.CXMLMessage.GetMQName(strServiceFrom);

            // check for OPC wrappers
            if (string.IsNullOrEmpty(strModule) && strServiceFrom.StartsWith("//q:"))
            {
                // This runs when the address carries no module name but starts with "//q:". Each
                // registered component whose ModulePath occurs in the address (case-insensitive)
                // sets strModule. Later matches overwrite earlier ones, so the last match in
                // enumeration order wins.
                foreach (var component in Web.UI.Modules.ComponentManagerProxy.Instance.GetAllComponents().Values)
                {
                    if (strServiceFrom.IndexOf(component.ModulePath, StringComparison.InvariantCultureIgnoreCase) != -1)
                    {
                        strModule = component.Name;
                    }
                }
            }

            // When no provider matches, nothing is changed and the method returns.
            DataAccess.EA.Database.EventProvider provider = Policies.EventProviderManager.GetEventProviderByModuleService(strService, serviceGuid, strModule, strMQ, false);
            if (provider != null)
            {
                if (provider.Name.Equals("MOM Connector"))
                {
                    // For the provider named "MOM Connector", the Context entry is HTML-decoded
                    // before the per-parameter loop, even if Context is not one of the provider's
                    // parameters.
                    if (dictParameters.ContainsKey("Context"))
                    {
                        dictParameters["Context"] = System.Web.HttpUtility.HtmlDecode(dictParameters["Context"]);
                    }
                }

                // Only parameters the provider defines are visited, and the dictionary is searched
                // by param.Name, the internal name.
                List<DataAccess.EA.Database.EventParameter> parameters = Policies.EventParameterManager.GetEventParametersForProvider(provider, null, false);
                foreach (DataAccess.EA.Database.EventParameter param in parameters)
                {
                    string strParamName = param.Name;
                    if (dictParameters.ContainsKey(strParamName))
                    {
                        string strValue = dictParameters[strParamName];
                        // A present key with a null value is dropped entirely, so it is neither
                        // converted nor renamed.
                        if (strValue == null)
                        {
                            dictParameters.Remove(strParamName);
                        }
                        else
                        {
                            // The trimmed value is written back only when a conversion below
                            // succeeds or the key is renamed; otherwise the original untrimmed
                            // value stays in the dictionary.
                            strValue = strValue.Trim();
                            Evtaria.Xml.XmlEventParameter sourceParameter = sourceParameters[param.Name];
                            if (sourceParameter != null)
                            {
                                if (sourceParameter.Type == Evtaria.Xml.XmlEventParameterTypes.DateTime)
                                {
                                    if (dt != null)
                                    {
                                        DateTime date;
                                        // DateTime parameters must match exactly "yyyy-MM-dd
                                        // HH:mm:ss". The text is read as UTC and handed to the
                                        // user's DateTimeManager for display; text in any other
                                        // format is left as it was.
                                        if (DateTime.TryParseExact(strValue, "yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AdjustToUniversal | System.Globalization.DateTimeStyles.AssumeUniversal, out date))
                                        {
                                            strValue = dt.GetDateTimeDisplayString(date);
                                            dictParameters[strParamName] = strValue;
                                        }
                                    }
                                }
                            }
                            if (param.Name.Equals("ActiveTime"))
                            {
                                // ActiveTime is converted only for the provider named
                                // "OPCConnector". The value is read as a count of DateTime ticks
                                // and shown as short date plus short time in the thread's current
                                // culture; non-numeric text is left unchanged.
                                if (provider.Name.Equals("OPCConnector"))
                                {
                                    long longTime;
                                    if (Int64.TryParse(strValue, out longTime))
                                    {
                                        DateTime converted = new DateTime(longTime);
                                        strValue = converted.ToShortDateString() + " " + converted.ToShortTimeString();
                                        dictParameters[strParamName] = strValue;
                                    }
                                }
                            }
                            else if (param.Name.Equals("AlertParams"))
                            {
                                // AlertParams is HTML-decoded only for the "MOM Connector"
                                // provider.
                                if (provider.Name.Equals("MOM Connector"))
                                {
                                    strValue = System.Web.HttpUtility.HtmlDecode(strValue);
                                    dictParameters[strParamName] = strValue;
                                }
                            }

                            string strDisplayName = param.ParameterDisplayName;
                            // A rename happens when a display name exists and differs from the
                            // internal name. The internal key is removed first, and the display
                            // key is added only if it is not already present. An existing
                            // display-name entry therefore keeps its value, and the converted
                            // value is discarded.
                            if (!string.IsNullOrEmpty(strDisplayName) && !strParamName.Equals(strDisplayName))
                            {
                                dictParameters.Remove(strParamName);
                                if (!dictParameters.ContainsKey(strDisplayName))
                                {
                                    dictParameters.Add(strDisplayName, strValue);
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    #endregion // EventManager
}
