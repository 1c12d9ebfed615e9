/*
 * Extension methods that build and merge lists of event parameters for a provider. Parameters are
 * matched by name ignoring case, so the AddIfNotExists overloads skip duplicates and report
 * whether, or how many, entries were added; the list and matching-field overloads funnel into the
 * single-parameter form. Matching fields are converted with ToEventParameter only after
 * ContainsMessagingParameter has rejected XPaths that the provider's media type cannot supply.
 * Parameters created here are flagged as not in the database.
 */
using Evtaria.Common.Definitions;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.DataAccess.EA.Database;
using Evtaria.Xml.Xsl;
using Evtaria.Web.UI.EnterpriseAlert.EventFilter;
using System.Collections.Generic;
using System.Linq;
using System;
using Newtonsoft.Json;

namespace Evtaria.Web.UI.Policies
{
    public static class EventParameterExtensions
    {
        /// <summary>
        /// Whether a condition on the parameter is shown: not for a parameter marked invisible,
        /// nor for a condition whose evaluation hides the parameter.
        /// </summary>
        public static bool IsVisible(this EventParameter parameter, XslCondition condition)
        {
            if ((parameter.ParameterOptions & EventParameterOptions.Invisible) == EventParameterOptions.Invisible)
                return false;
            // EvaluationTypeCausingInvisibility acts as a bit mask of condition types. With a mask
            // of 6 and a condition type of 4, 4 & 6 is nonzero, so the condition is hidden. A
            // missing mask or a null condition leaves it visible.
            return !parameter.EvaluationTypeCausingInvisibility.HasValue || condition == null
                || ((int)condition.Type & parameter.EvaluationTypeCausingInvisibility.Value) == 0;
        }

        public static Boolean AddIfNotExists(this List<EventParameter> parameters, EventParameter parameter)
        {
            // Uses the current culture ignoring case, so "Host" and "HOST" count as the same
            // parameter.
            if (parameters.Any(p => p.Name.Equals(parameter.Name, StringComparison.CurrentCultureIgnoreCase)))
            {
                return false;
            }

            parameters.Add(parameter);
            return true;
        }

        public static Boolean AddIfNotExists(this List<EventParameter> parameters, EventProvider eventProvider, MatchingField userMessageParameter)
        {
            // A field whose XPath this provider's media type cannot fill is rejected and reported
            // as false, the same result as a duplicate.
            if (eventProvider.ContainsMessagingParameter(userMessageParameter.XPath) == false)
            {
                return false;
            }


            return parameters.AddIfNotExists(userMessageParameter.ToEventParameter(eventProvider.ID));
        }

        public static Boolean AddVirtualParameterIfNotExists(this List<EventParameter> parameters, EventProvider eventProvider, String name, String displayNameKey, XslCondition.ConditionType forbiddenEvaluations, String xPath = null, EventParameterOptions options = EventParameterOptions.None, String description = null)
        {
            if (parameters.Any(p => p.Name.Equals(name, StringComparison.CurrentCultureIgnoreCase)))
            {
                return false;
            }

            // Picks an ID below every existing one and never above -1. Existing IDs {5, -3} give
            // min(-1, -4) = -4, {5, 2} give min(-1, 1) = -1, and an empty list gives -1.
            Int32 nextQueryId = parameters.Any() ? Math.Min(-1, parameters.Min(p => p.ID) - 1) :  -1;
            // Without an explicit XPath, the value is read from the mm_event param whose name
            // attribute equals name. Description falls back to an empty string.
            EventParameter parameter = new EventParameter { ID = nextQueryId, ProviderID = eventProvider.ID, Name = name, DisplayName = displayNameKey, ParameterDisplayName = StringFormatter.ResolveName(displayNameKey), XPath = string.IsNullOrWhiteSpace(xPath) ? string.Format("mm_message/mm_event/param[@name=\"{0}\"]/value", name) : xPath, Description = description ?? string.Empty, ParameterOptions = options, ParameterForbiddenEvaluations = (int)forbiddenEvaluations, IsInDatabase = false};

            parameters.Add(parameter);
            return true;
        }

        public static Int32 AddIfNotExists(this List<EventParameter> parameters, List<EventParameter> parametersToAdd)
        {
            Int32 parametersAdded = 0;
            foreach (EventParameter parameter in parametersToAdd)
            {
                // Only actual additions are counted. Duplicates within parametersToAdd are also
                // skipped, because each added parameter joins the list before the next one is
                // checked.
                if (parameters.AddIfNotExists(parameter))
                {
                    parametersAdded++;
                }
            }

            return parametersAdded;
        }

        public static Int32 AddIfNotExists(this List<EventParameter> parameters, EventProvider eventProvider, List<MatchingField> matchingFileds)
        {
            Int32 parametersAdded = 0;
            foreach (MatchingField matching in matchingFileds)
            {
                // Counts fields that pass both the media-type check and the name check.
                if (parameters.AddIfNotExists(eventProvider, matching))
                {
                    parametersAdded++;
                }
            }

            return parametersAdded;
        }

        public static EventParameter ToEventParameter(this MatchingField userMessageParameter, Int32 nProviderID)
        {
            // A null field yields null rather than throwing.
            if (userMessageParameter == null)
            {
                return null;
            }

            var returnValue = new EventParameter();
            // Uses a fixed ID of -1, unlike virtual parameters, so several converted fields can
            // share it.
            returnValue.ID = -1;
            returnValue.ProviderID = nProviderID;
            // Name comes from the trimmed display name, while DisplayName keeps the key.
            // ParameterDisplayName stays unset when the key is empty.
            returnValue.Name = userMessageParameter.DisplayName.Trim();
            returnValue.DisplayName = userMessageParameter.DisplayNameKey;

            if (!string.IsNullOrEmpty(userMessageParameter.DisplayNameKey))
            {
                returnValue.ParameterDisplayName = StringFormatter.ResolveName(userMessageParameter.DisplayNameKey);
            }

            returnValue.XPath = userMessageParameter.XPath;
            returnValue.Description = String.Empty;
            returnValue.ParameterOptions = userMessageParameter.IsVisible ? EventParameterOptions.None : EventParameterOptions.Invisible;
            // The field's invisibility value is parsed to a ConditionType and stored as the
            // integer mask that IsVisible tests.
            returnValue.EvaluationTypeCausingInvisibility = (int?)Evtaria.Common.Conversion.EnumHelper.TryParseToEnum<XslCondition.ConditionType>(userMessageParameter.EvaluationTypeCausingInvisibility);
            returnValue.ParameterForbiddenEvaluations = (int)userMessageParameter.ForbiddenEvaluations;
            returnValue.UseableForDuplicateSuppression = userMessageParameter.UseableForDuplicateSuppression;
            returnValue.IsInDatabase = false;
            return returnValue;
        }

        public static Boolean ContainsMessagingParameter(this EventProvider eventProvider, String xPath)
        {
            // Email and fax providers reject the attachment-name and subject XPaths, and pager
            // providers reject only the subject; all other XPaths and media types pass. A provider
            // matching several media types is checked against each of them.
            if (eventProvider.MatchesMediaType(MediaType.MediaTypes.Email))
            {
                if (xPath == "mm_message/mm_attachments/item/@name" || xPath == "mm_message/mm_header/@subject")
                {
                    return false;
                }
            }

            if (eventProvider.MatchesMediaType(MediaType.MediaTypes.Fax))
            {
                if (xPath == "mm_message/mm_attachments/item/@name" || xPath == "mm_message/mm_header/@subject")
                {
                    return false;
                }
            }

            if (eventProvider.MatchesMediaType(MediaType.MediaTypes.Pager))
            {
                if (xPath == "mm_message/mm_header/@subject")
                {
                    return false;
                }
            }

            return true;
        }
    }
}
