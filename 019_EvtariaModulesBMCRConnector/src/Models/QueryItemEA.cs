/*
 * Builds an event whose parameters come from a dictionary that the caller fills. When parameters
 * are added, AddParameterValues first writes the base class parameters, then turns each non-null
 * dictionary value into a parameter according to its run-time type. DictParams must be set before
 * that point, because the loop reads it directly and a null dictionary throws.
 */
using Evtaria.Modules.BMCRConnector.Events;
using Evtaria.Xml;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Evtaria.Modules.BMCRConnector.Models
{
    internal class QueryItemEA : EAEvent
    {
        /// <summary>
        /// The event id. This parameter MUST be set before sending!
        /// </summary>
        public override string EventId
        {
            get;
            set;
        }

        /// <summary>
        /// Keys become parameter names. Null values are skipped, and a value of any type not tested
        /// in AddParameterValues produces no parameter.
        /// </summary>
        public Dictionary<string, object> DictParams { get; set; }

        public override DateTime? UtcTimestamp
        {
            get
            {
                return base.UtcTimestamp;
            }
        }

        protected override void AddParameterValues(XmlEventParameterCollection parameters)
        {
            // Base parameters go in first; dictionary entries follow them.
            base.AddParameterValues(parameters);

            foreach (KeyValuePair<string, object> kvp in DictParams)
            {
                if (kvp.Value != null)
                {
                    // GetType on a boxed nullable returns the underlying type, so a DateTime?
                    // value arrives here as DateTime.
                    Type paramType = kvp.Value.GetType();
                    #region DateTime

                    if (paramType == typeof(DateTime) || paramType == typeof(DateTime?))
                    {
                        // Times are sent in UTC: a local 10:00 at UTC+2 becomes 08:00.
                        parameters.SetParamIfHasValue<DateTime>(kvp.Key, (((DateTime?)kvp.Value).Value.ToUniversalTime()));
                    }

                    #endregion

                    // This chain is separate from the DateTime test above. A DateTime matches none
                    // of its branches, so it is set only once.
                    if (paramType == typeof(string))
                    {
                        parameters.SetParamIfNotEmpty(kvp.Key, (string)kvp.Value);
                    }
                    else if (paramType == typeof(Guid) || paramType == typeof(Guid?)) // Shares the same branch for nulalble types, no real code redundancy here
                    {
                        Guid? g = (Guid?)kvp.Value;
                        // Guid.Empty is left out entirely; any other Guid is sent in its default
                        // string form.
                        if (g.Value != Guid.Empty)
                        {
                            parameters.SetParamIfNotEmpty(kvp.Key, g.Value.ToString());
                        }
                    }
                    else if (paramType == typeof(float) || paramType == typeof(float?)) // Shares the same branch for nulalble types, no real code redundancy here
                    {
                        float? f = (float?)kvp.Value;
                        // Invariant culture keeps a dot as the decimal separator, so 2.5f gives
                        // "2.5" under any locale.
                        parameters.SetParamIfNotEmpty(kvp.Key, f.Value.ToString(CultureInfo.InvariantCulture));
                    }
                    else if (paramType == typeof(double) || paramType == typeof(double?)) // Shares the same branch for nulalble types, no real code redundancy here
                    {
                        double? d = (double?)kvp.Value;
                        parameters.SetParamIfNotEmpty(kvp.Key, d.Value.ToString(CultureInfo.InvariantCulture));
                    }
                    else if (paramType == typeof(bool) || paramType == typeof(bool?)) // Shares the same branch for nulalble types, no real code redundancy here
                    {
                        bool? b = (bool?)kvp.Value;
                        // Booleans are sent as digits: true gives "1" and false gives "0".
                        int val = (b == true) ? 1 : 0;
                        parameters.SetParamIfNotEmpty(kvp.Key, val.ToString());
                    }
                    else if (paramType == typeof(int) || paramType == typeof(int?) ||
                             paramType == typeof(long) || paramType == typeof(long?) ||
                             paramType == typeof(Evtaria.Modules.BMCRConnector.IncidentInterface.StatusType) ||
                             paramType == typeof(Evtaria.Modules.BMCRConnector.IncidentInterface.Status_ReasonType) ||
                             paramType == typeof(Evtaria.Modules.BMCRConnector.IncidentInterface.PriorityType) ||
                             paramType == typeof(Evtaria.Modules.BMCRConnector.IncidentInterface.ImpactType) ||
                             paramType == typeof(Evtaria.Modules.BMCRConnector.IncidentInterface.Incident_Association_TypeType) ||
                             paramType == typeof(Evtaria.Modules.BMCRConnector.IncidentInterface.Service_TypeType) ||
                             paramType == typeof(Evtaria.Modules.BMCRConnector.IncidentInterface.UrgencyType) ||
                             paramType == typeof(Evtaria.Modules.BMCRConnector.IncidentInterface.VIPType)
                            )
                    {
                        // Ints and longs go out as plain digits. Enums go out as member names, not
                        // XML text, so ImpactType.Item1ExtensiveWidespread gives
                        // "Item1ExtensiveWidespread".
                        string str = kvp.Value.ToString();
                        parameters.SetParamIfNotEmpty(kvp.Key, str);

                    }
                }
            }
        }
    }
}
