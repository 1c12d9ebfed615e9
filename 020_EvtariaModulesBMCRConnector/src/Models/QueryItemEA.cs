/*
 * Carries one query-list entry as an EAEvent whose parameters come from a dictionary the caller
 * fills. When the parameter collection is built, AddParameterValues first adds the base
 * parameters. It then turns each non-null dictionary value into a string according to its runtime
 * type: DateTime values become UTC, float and double use invariant culture, booleans become 1 or
 * 0, and integers and the listed incident enums go through ToString. Values of any other type are
 * left out.
 */
using Evtaria.Modules.BMCRConnector.Events;
using Evtaria.Xml;
using System;
using System.Collections.Generic;
using System.Globalization;
using XmlItemParameterTypes = Evtaria.Xml.XmlEventParameterTypes;
using XmlItemParameterCollection = Evtaria.Xml.XmlEventParameterCollection;

namespace Evtaria.Modules.BMCRConnector.Models
{
    /// <summary>
    /// To be used in a QueryList.
    /// </summary>
    class QueryItemEA : EAEvent
    {

        /// <summary>
        /// Overriden. An unique ID for the event.
        /// You can overwrite the property to return a specific value.
        /// </summary>
        public override string EventId { get; set; }

        /// <summary>
        /// Key/values that are added to the Event/parameter collection.
        /// </summary>
        public Dictionary<string, object> DictParams { get; set; }

        /// <summary>
        /// Gets the date/time of the event, UTC.
        /// </summary>
        public override DateTime? UtcTimestamp
        {
            get
            {
                return base.UtcTimestamp;
            }
        }

        /// <summary>
        /// Adds all key/values from DictParams to the Event/parameter collection.
        /// </summary>
        protected override void AddParameterValues(XmlItemParameterCollection parameters)
        {
            base.AddParameterValues(parameters);

            // DictParams must be assigned before parameters are built, because enumerating a null
            // dictionary throws NullReferenceException.
            foreach (var parameter in DictParams)
            {
                if (parameter.Value != null)
                {
                    // GetType on a boxed nullable returns the underlying type. So a DateTime? that
                    // holds a value reports DateTime, and the nullable comparisons below match the
                    // same values as the plain ones.
                    Type parameterType = parameter.Value.GetType();
                    
                    // This test sits outside the else-if chain, and a DateTime fails every test in
                    // that chain, so it is set only once. ToUniversalTime converts Local and
                    // Unspecified kinds from local time and leaves Utc values as they are.
                    if (parameterType == typeof(DateTime) || parameterType == typeof(DateTime?))
                        parameters.SetParamIfHasValue<DateTime>(parameter.Key, ((DateTime?)parameter.Value).Value.ToUniversalTime());
                                       
                    if (parameterType == typeof(string))
                        parameters.SetParamIfNotEmpty(parameter.Key, (string)parameter.Value);
                    else if (parameterType == typeof(Guid) || parameterType == typeof(Guid?))
                    {
                        Guid? val = (Guid?)parameter.Value;
                        // Guid.Empty is treated as no value, and its key is not added.
                        if (val.Value != Guid.Empty)
                            parameters.SetParamIfNotEmpty(parameter.Key, val.Value.ToString());
                    }
                    else if (parameterType == typeof(float) || parameterType == typeof(float?))
                    {
                        float? val = (float?)parameter.Value;
                        // Invariant culture keeps the decimal point fixed, so 2.5f becomes "2.5"
                        // even under a culture that writes "2,5".
                        parameters.SetParamIfNotEmpty(parameter.Key, val.Value.ToString(CultureInfo.InvariantCulture));
                    }
                    else if (parameterType == typeof(double) || parameterType == typeof(double?))
                    {
                        double? val = (double?)parameter.Value;
                        parameters.SetParamIfNotEmpty(parameter.Key, val.Value.ToString(CultureInfo.InvariantCulture));
                    }
                    else if (parameterType == typeof(bool) || parameterType == typeof(bool?))
                    {
                        bool? val = (bool?)parameter.Value;
                        parameters.SetParamIfNotEmpty(parameter.Key, val == true ? "1" : "0");
                    }
                    else if (parameterType == typeof(int) || parameterType == typeof(int?) || parameterType == typeof(long) || parameterType == typeof(long?) 
                        || parameterType == typeof(Evtaria.Modules.BMCRConnector.Standard_IncidentInterface.StatusType)
                        || parameterType == typeof(Evtaria.Modules.BMCRConnector.Standard_IncidentInterface.PriorityType)
                        || parameterType == typeof(Evtaria.Modules.BMCRConnector.Standard_IncidentInterface.Reported_SourceType)
                        || parameterType == typeof(Evtaria.Modules.BMCRConnector.Standard_IncidentInterface.UrgencyType)
                        || parameterType == typeof(Evtaria.Modules.BMCRConnector.Standard_IncidentInterface.Contact_SensitivityType)
                        || parameterType == typeof(Evtaria.Modules.BMCRConnector.Standard_IncidentInterface.Status_ReasonType)
                        || parameterType == typeof(Evtaria.Modules.BMCRConnector.Standard_IncidentInterface.Service_TypeType)
                        || parameterType == typeof(Evtaria.Modules.BMCRConnector.Standard_IncidentInterface.VIPType)
                        || parameterType == typeof(Evtaria.Modules.BMCRConnector.Standard_IncidentInterface.ImpactType))
                    {
                        // For the enums, this yields the member name, such as High for
                        // PriorityType.High or Item1ExtensiveWidespread rather than the XML text
                        // "1-Extensive/Widespread". An int 42 gives "42".
                        string val = parameter.Value.ToString();
                        parameters.SetParamIfNotEmpty(parameter.Key, val);
                    }
                }
            }
        }


    }
}
