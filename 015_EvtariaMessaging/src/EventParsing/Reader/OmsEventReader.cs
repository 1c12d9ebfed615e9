/*
 * Recognises alert payloads that contain all three of WorkspaceId, AlertRuleName and SearchQuery,
 * and builds title and text straight from named tokens of the JObject. The parameter list is
 * produced from the whole object but is neither read nor changed by the other Read methods here.
 * Category is always null and severity always Major.
 */
using Evtaria.Messaging.EventParsing.Extensions;
using Evtaria.Messaging.EventParsing.Models;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Evtaria.Messaging.EventParsing.Reader
{
    public class OmsEventReader : BaseEventReader, ITypeReader<JsonEvent>
    {
        #region PropertyNames

        /// <summary>
        /// Inside this reader, PropertyNames resolves to this nested class, so these token names
        /// are the ones looked up.
        /// </summary>
        private static class PropertyNames
        {
            public const string AlertRuleName = "AlertRuleName";
            public const string Description = "Description";
            public const string ResultCount = "ResultCount";
            public const string SearchQuery = "SearchQuery";
            public const string WorkspaceId = "WorkspaceId";
        }

        #endregion

        #region ITypeReader<JsonEvent> Member

        public TypeReaderTypes Type { get { return TypeReaderTypes.Specialized; } }

        public bool CanRead(JObject jObject)
        {
            return jObject != null               &&
                   jObject.ExistsToken(PropertyNames.WorkspaceId)   &&
                   jObject.ExistsToken(PropertyNames.AlertRuleName) &&
                   jObject.ExistsToken(PropertyNames.SearchQuery);
        }

        #endregion

        #region Read... Methods

        /// <inheritdoc cref="BaseEventReader.ReadCategory(JObject, ref IList{JsonEventParameter})"/>
        protected override string ReadCategory(JObject jObject, ref IList<JsonEventParameter> parameters)
        {
            return null;
        }

        protected override IList<JsonEventParameter> ReadParameters(JObject jObject)
        {
            var parameters = jObject?.ToEventParameters();

            return parameters?.ToList();
        }

        protected override Severities ReadSeverity(JObject jObject, ref IList<JsonEventParameter> parameters)
        {
            return Severities.Major;
        }

        protected override string ReadText(JObject jObject, ref IList<JsonEventParameter> parameters)
        {
            // A missing token gives null through the null-conditional chain, and that part is then
            // left out of the text.
            var description = jObject?.GetToken(PropertyNames.Description)?.ToValueString();
            var resultCount = jObject?.GetToken(PropertyNames.ResultCount)?.ToValueString();
            
            // With Description "CPU high" and ResultCount "3" the text is "CPU high", a blank
            // line, "Results: 3" and a blank line. With neither token the result is an empty
            // string, not null.
            var text = new StringBuilder();

            if (!string.IsNullOrWhiteSpace(description))
            {
                text.AppendLine(description);
                text.AppendLine();
            }

            if (!string.IsNullOrWhiteSpace(resultCount))
            {
                text.AppendLine("Results: " + resultCount);
                text.AppendLine();
            }

            return text.ToString();
        }

        protected override string ReadTitle(JObject jObject, ref IList<JsonEventParameter> parameters)
        {
            var name = jObject?.GetToken(PropertyNames.AlertRuleName)?.ToValueString();
            var resultCount = jObject?.GetToken(PropertyNames.ResultCount)?.ToValueString();

            // A null rule name yields an empty builder, so the title is never null.
            var title = new StringBuilder(name);
            // The count is appended only when it parses as an integer above zero; e.g. name "Disk"
            // with ResultCount "5" gives "Disk (5)", while "0" or "abc" gives just "Disk".
            if (!string.IsNullOrWhiteSpace(resultCount) && 
                int.TryParse(resultCount, out int lResult) && lResult > 0)
            { 
                // The original token text is appended, not the parsed number.
                title.Append(" (" + resultCount + ")");
            }

            return title.ToString();
        }


        #endregion
    }
}
