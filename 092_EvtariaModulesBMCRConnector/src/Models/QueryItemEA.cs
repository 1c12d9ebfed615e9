/*
 * An event whose parameters come from a caller-filled dictionary. After the base parameters are
 * written, each non-null entry is turned into text according to its runtime type and added under
 * its key. DictParams must be assigned before parameters are built, since it is enumerated without
 * a null check.
 */
using Evtaria.Modules.BMCRConnector.Events;
using Evtaria.Modules.BMCRConnector.IncidentInterface;
using Evtaria.Xml;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Evtaria.Modules.BMCRConnector.Models
{
    class QueryItemEA : EAEvent
    {
        public override string EventId { get; set; }
        public Dictionary<string, object> DictParams { get; set; }

        public override DateTime? UtcTimestamp
        {
            // The timestamp is only read through to the base value; this class adds no setter.
            get { return base.UtcTimestamp; }
        }

        protected override void AddParameterValues(XmlEventParameterCollection parameters)
        {
            base.AddParameterValues(parameters);

            foreach (KeyValuePair<string, object> item in DictParams)
            {
                if (item.Value != null)
                {
                    Type valueType = item.Value.GetType();

                    // A boxed nullable reports its underlying type, so a DateTime value lands
                    // here. Local or unspecified times are shifted to UTC before being stored.
                    if (valueType == typeof(DateTime) || valueType == typeof(DateTime?))
                    {
                        DateTime dateValue = ((DateTime?)item.Value).Value.ToUniversalTime();
                        parameters.SetParamIfHasValue<DateTime>(item.Key, dateValue);
                    }

                    // This chain starts a new if, so a DateTime entry also runs through it. It
                    // matches no branch there and is written only once.
                    if (valueType == typeof(string))
                    {
                        parameters.SetParamIfNotEmpty(item.Key, (string)item.Value);
                    }
                    else if (valueType == typeof(Guid) || valueType == typeof(Guid?))
                    {
                        Guid guidValue = (Guid)item.Value;

                        // An empty Guid is skipped, so the key is left unset rather than written
                        // as all zeros.
                        if (guidValue != Guid.Empty)
                        {
                            parameters.SetParamIfNotEmpty(item.Key, guidValue.ToString());
                        }
                    }
                    else if (valueType == typeof(float) || valueType == typeof(float?))
                    {
                        float floatValue = (float)item.Value;
                        // Invariant culture keeps the decimal point fixed, so 2.5 is written as
                        // "2.5" on any machine locale.
                        parameters.SetParamIfNotEmpty(item.Key, floatValue.ToString(CultureInfo.InvariantCulture));
                    }
                    else if (valueType == typeof(double) || valueType == typeof(double?))
                    {
                        double doubleValue = (double)item.Value;
                        parameters.SetParamIfNotEmpty(item.Key, doubleValue.ToString(CultureInfo.InvariantCulture));
                    }
                    else if (valueType == typeof(bool) || valueType == typeof(bool?))
                    {
                        // Booleans become "1" or "0".
                        int boolVal = (bool?)item.Value == true ? 1 : 0;
                        parameters.SetParamIfNotEmpty(item.Key, boolVal.ToString());
                    }
                    else if (valueType == typeof(int) || valueType == typeof(int?) ||
                             valueType == typeof(long) || valueType == typeof(long?) ||
                             valueType == typeof(StatusType) ||
                             valueType == typeof(Status_ReasonType) ||
                             valueType == typeof(PriorityType) ||
                             valueType == typeof(Contact_SensitivityType) ||
                             valueType == typeof(ImpactType) ||
                             valueType == typeof(Reported_SourceType) ||
                             valueType == typeof(Service_TypeType) ||
                             valueType == typeof(UrgencyType) ||
                             valueType == typeof(VIPType)
                             )
                    {
                        // Enum values become their member names and integers become plain digits.
                        // Values of any type not listed in these branches are dropped silently.
                        string numValue = item.Value.ToString();
                        parameters.SetParamIfNotEmpty(item.Key, numValue);
                    }
                }
            }
        }
    }
}
