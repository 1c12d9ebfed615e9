/*
 * Handles alert payloads that carry WorkspaceId, AlertRuleName and SearchQuery tokens. The
 * parameter list is flattened but not consumed. The title and text are instead built straight from
 * top-level tokens, the category is always null and the severity is always Major.
 */
namespace Evtaria.Web.Services.EventParsing.Reader {
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;

    using Newtonsoft.Json.Linq;

    using Evtaria.Web.Services.EventParsing.Extensions;
    using Models;

    public class OmsEventReader : BaseEventReader, ITypeReader<JsonEvent> {
        /// <summary>
        /// Inside this class, this nested class hides the shared Reader.PropertyNames, so the names
        /// below refer to these constants.
        /// </summary>
        private static class PropertyNames {
            public const string AlertRuleName = "AlertRuleName";
            public const string Description = "Description";
            public const string ResultCount = "ResultCount";
            public const string SearchQuery = "SearchQuery";
            public const string WorkspaceId = "WorkspaceId";
        }

        public TypeReaderTypes Type {
            get {
                return TypeReaderTypes.Specialized;
            }
        }

        public bool CanRead(JObject jObject) {
            return jObject != null
                && jObject.ExistsToken(PropertyNames.WorkspaceId)
                && jObject.ExistsToken(PropertyNames.AlertRuleName)
                && jObject.ExistsToken(PropertyNames.SearchQuery);
        }

        protected override string ReadCategory(JObject jObject, ref IList<JsonEventParameter> parameters) {
            return null;
        }

        protected override IList<JsonEventParameter> ReadParameters(JObject jObject) {
            if (jObject == null) {
                return null;
            }

            var eventParameters = jObject.ToEventParameters();

            return eventParameters?.ToList();
        }

        protected override Severities ReadSeverity(JObject jObject, ref IList<JsonEventParameter> parameters) {
            return Severities.Major;
        }

        /// <summary>
        /// Each part is followed by a blank line. For Description "Disk full" and ResultCount "3",
        /// the result is "Disk full", blank line, "Results: 3", blank line. If both are blank, an
        /// empty string is returned, not null.
        /// </summary>
        protected override string ReadText(JObject jObject, ref IList<JsonEventParameter> parameters) {
            var description = jObject?.GetToken(PropertyNames.Description)?.ToValueString();
            var resultCount = jObject?.GetToken(PropertyNames.ResultCount)?.ToValueString();

            var sbMessage = new StringBuilder();

            if (!string.IsNullOrWhiteSpace(description)) {
                sbMessage.AppendLine(description);
                sbMessage.AppendLine();
            }

            if (!string.IsNullOrWhiteSpace(resultCount)) {
                sbMessage.AppendLine("Results: " + resultCount);
                sbMessage.AppendLine();
            }

            return sbMessage.ToString();
        }

        protected override string ReadTitle(JObject jObject, ref IList<JsonEventParameter> parameters) {
            var alertRuleName = jObject?.GetToken(PropertyNames.AlertRuleName)?.ToValueString();
            var resultCount = jObject?.GetToken(PropertyNames.ResultCount)?.ToValueString();

            // A StringBuilder built from null starts out empty. A missing rule name therefore
            // gives "" or just the count suffix.
            var sb = new StringBuilder(alertRuleName);

            int iResultCount;
            // The count is shown only if it parses as a positive int. For example, "CPU high" with
            // "5" gives "CPU high (5)", while "0" or "abc" leaves just "CPU high". The original
            // string is appended, not the parsed number.
            if(!string.IsNullOrWhiteSpace(resultCount) && int.TryParse(resultCount, out iResultCount) && iResultCount > 0) {
                sb.Append(" (" + resultCount + ")");
            }
            
            return sb.ToString();
        }
    }
}
