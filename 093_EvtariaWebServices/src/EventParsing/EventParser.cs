/*
 * Turns raw event text into a JsonEvent. ParseEvent uses the given media type, or otherwise tries
 * JSON, then XML, then plain "name: value" text. JSON and XML both end up as a JObject, which is
 * passed to reader groups in a fixed order: Specialized, then Default, then Simple. Within each
 * group, readers run in the order of the EventReader list. The first reader that succeeds supplies
 * the event, and its RawJson is set to the source object. JsonReaderTypes turns whole groups on or
 * off for every parse this instance does.
 */
namespace Evtaria.Web.Services.EventParsing
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;
    using global::System.Text;
    using global::System.Xml.Linq;
    using global::Evtaria.Web.Services.EventParsing.Models;
    using global::Evtaria.Web.Services.EventParsing.Reader;

    public sealed class EventParser
    {
        #region ParserMediaTypes

        /// <summary>
        /// None means no usable content type was given, which makes ParseEvent auto-detect just
        /// like Plain does.
        /// </summary>
        public enum ParserMediaTypes
        {
            None,
            Plain,
            Xml,
            Json
        }

        /// <summary>
        /// Matches by substring on the lowercased value. For example, "text/xml" and
        /// "application/xml" map to Xml and "application/json" maps to Json, but
        /// "application/problem+json" has no "/json" and maps to Plain. Null or empty maps to None.
        /// </summary>
        public static ParserMediaTypes GetParserMediaTypeFromRequestContentType(string contentType)
        {
            var lowerCaseContentType = contentType?.ToLower();
            if (string.IsNullOrEmpty(lowerCaseContentType))
                return ParserMediaTypes.None;
            if (lowerCaseContentType.Contains("/xml"))
                return ParserMediaTypes.Xml;

            return lowerCaseContentType.Contains("/json") ? ParserMediaTypes.Json : ParserMediaTypes.Plain;
        }

        #endregion

        #region ParseEvent

        /// <summary>
        /// An explicit Json or Xml type parses only that way, and any exception reaches the caller.
        /// Any other type runs the auto-detect chain, where failures are swallowed and mediaType is
        /// rewritten to the format that produced an event. Blank input returns null and leaves
        /// mediaType unchanged.
        /// </summary>
        public JsonEvent ParseEvent(string eventText, ref ParserMediaTypes mediaType)
        {
            if (string.IsNullOrWhiteSpace(eventText)) return null;

            if (mediaType == ParserMediaTypes.Json) return EventFromJson(eventText);

            if (mediaType == ParserMediaTypes.Xml) return EventFromXml(eventText);

            //Try to parse the inputted string as Json & check if the event is really Json.
            JsonEvent result = null;
            try
            {
                result = EventFromJson(eventText);
                // RawJson stays a JArray only when no element of a JSON array produced an event,
                // so such a result is rejected and the XML attempt runs.
                if (result != null && !(result.RawJson is Newtonsoft.Json.Linq.JArray))
                {
                    mediaType = ParserMediaTypes.Json;
                    return result;
                }
            }
            catch
            {
                //ignored
            }

            //Try to parse the inputted string as Xml
            try
            {
                result = EventFromXml(eventText);
                if (result != null)
                {
                    mediaType = ParserMediaTypes.Xml;
                    return result;
                }
            }
            catch
            {
                //ignored
            }

            //Try to parse the inputted string as plain text
            result = EventFromString(eventText);
            if (result != null)
                mediaType = ParserMediaTypes.Plain;

            return result;
        }

        #endregion

        #region Public

        #region EventParsing

        /// <summary>
        /// Cuts the JSON out of surrounding text by taking the outermost braces or brackets, then
        /// parses it as an object or an array. When neither pair occurs, startIndex stays -1 and
        /// Substring throws, which ParseEvent's auto-detect catches.
        /// </summary>
        public JsonEvent EventFromJson(string inputString)
        {
            if (string.IsNullOrWhiteSpace(inputString)) return null;
            try
            {
                var startIndex = -1;
                var lastIndex = -1;
                var isArray = false;

                // Example: for [{"a":1}], '{' is at 1 and '[' at 0, and '}' is at 7 and ']' at 8,
                // so neither object test holds and an array is parsed. For {"a":[1]}, '{' comes
                // first, so it is an object.
                var tmpStart = inputString.IndexOf('{');
                var tmpLast = inputString.LastIndexOf('}');
                var tmpArrayStart = inputString.IndexOf('[');
                var tmpArrayLast = inputString.LastIndexOf(']');

                // No '{' or '}' 
                if (tmpStart < 0 || tmpLast < 0)
                {
                    // Is Array [ ... ]
                    startIndex = tmpArrayStart;
                    lastIndex = tmpArrayLast;
                    isArray = true;
                }
                // No '[' or ']'
                else if (tmpArrayStart < 0 || tmpArrayLast < 0)
                {
                    // Is Object { ... }
                    startIndex = tmpStart;
                    lastIndex = tmpLast;
                }
                // '{' comes first or '}' comes last, so more likely an object
                else if (tmpStart < tmpArrayStart || tmpLast > tmpArrayLast)
                {
                    // Is Object { ... }
                    startIndex = tmpStart;
                    lastIndex = tmpLast;
                }
                else
                {
                    // Is Array [ ... ]
                    startIndex = tmpArrayStart;
                    lastIndex = tmpArrayLast;
                    isArray = true;
                }

                // Drops any text before the first chosen opener and after its last closer, e.g.
                // "Alert {...} end" keeps only {...}.
                var actualJsonString = inputString.Substring(startIndex, lastIndex - startIndex + 1);

                if (isArray)
                {
                    var jArray = Newtonsoft.Json.Linq.JArray.Parse(actualJsonString);
                    return EventFromJsonArray(jArray);
                }
                else
                {
                    var jObject = Newtonsoft.Json.Linq.JObject.Parse(actualJsonString);
                    return EventFromJson(jObject);
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Converts the XML document to JSON with Json.NET and hands the root element's content to
        /// the JSON readers. Parse errors are rethrown.
        /// </summary>
        public JsonEvent EventFromXml(string inputString)
        {
            var jsonString = string.Empty;
            try
            {
                var xmlEvent = XDocument.Parse(inputString);
                var subject = xmlEvent.Descendants("X_Evtaria_Subject");
                if (subject == null || !subject.Any())
                {
                    // Adds a subject element holding the root's local name, but only when no such
                    // element exists anywhere in the document. This gives readers a subject value
                    // for any XML input.
                    xmlEvent.Root.AddFirst(new XElement("X_Evtaria_Subject", xmlEvent.Root.Name.LocalName));
                }

                var rootPrefix = xmlEvent.Root.GetPrefixOfNamespace(xmlEvent.Root.Name.Namespace);
                // SerializeXNode keys the result by the root element's qualified name,
                // "prefix:name" when the root namespace has a prefix. The lookup must rebuild that
                // same key to reach the root's content.
                var jsonEventObj = Newtonsoft.Json.Linq.JObject.Parse(Newtonsoft.Json.JsonConvert.SerializeXNode(xmlEvent))[string.IsNullOrEmpty(rootPrefix) ? xmlEvent.Root.Name.LocalName : rootPrefix + ":" + xmlEvent.Root.Name.LocalName];
                if (jsonEventObj is Newtonsoft.Json.Linq.JObject jO)
                {
                    return EventFromJson(jO);
                }
                else
                {
                    // A root that serialized to a non-object value is parsed as plain text
                    // instead.
                    jsonString = jsonEventObj.ToString();
                    return EventFromString(jsonString);
                }
            }
            catch
            {
                throw;
            }
        }

        #endregion

        #region EventCreation

        /// <summary>
        /// Each group is tried only if its flag is set in JsonReaderTypes, and only with readers
        /// whose CanRead accepts the object. Returns null when every enabled group fails.
        /// </summary>
        public JsonEvent EventFromJson(Newtonsoft.Json.Linq.JObject jObject)
        {
            if (JsonReaderTypes.HasFlag(TypeReaderTypes.Specialized) && ReadEvent(jObject, EventReader.Where(r => r.Type == TypeReaderTypes.Specialized && r.CanRead(jObject)), out JsonEvent specialized)) return specialized;

            if (JsonReaderTypes.HasFlag(TypeReaderTypes.Default) && ReadEvent(jObject, EventReader.Where(r => r.Type == TypeReaderTypes.Default && r.CanRead(jObject)), out JsonEvent @default)) return @default;

            if (JsonReaderTypes.HasFlag(TypeReaderTypes.Simple) && ReadEvent(jObject, EventReader.Where(r => r.Type == TypeReaderTypes.Simple && r.CanRead(jObject)), out JsonEvent simple)) return simple;

            return null;
        }

        /// <summary>
        /// Only object elements are read, and failing elements are skipped. The first element that
        /// yields an event supplies the title, text and other fields. Parameters from every
        /// successful element are joined in array order. If no element succeeds, the result holds
        /// only the raw array and an empty parameter list.
        /// </summary>
        public JsonEvent EventFromJsonArray(Newtonsoft.Json.Linq.JArray jArray)
        {
            var evt = new JsonEvent() { RawJson = jArray };
            var params_ = new List<JsonEventParameter>();
            var startJObject = true;
            foreach (var jObject in jArray.Children<Newtonsoft.Json.Linq.JObject>())
            {
                try
                {
                    var jsonEvent = EventFromJson(jObject);

                    if (jsonEvent != null && jsonEvent.Parameters != null)
                    {
                        // Later elements contribute parameters only, never title or text.
                        if (startJObject)
                        {
                            evt = jsonEvent;
                            startJObject = false;
                        }

                        params_.AddRange(jsonEvent.Parameters);
                    }
                }
                catch
                {
                    //ignored
                }
            }

            evt.Parameters = params_;
            return evt;
        }

        /// <summary>
        /// Tries the readers in order and stops at the first one that returns true. An exception
        /// from one reader just moves on to the next. Returns false for a null object or an empty
        /// reader set.
        /// </summary>
        private bool ReadEvent(Newtonsoft.Json.Linq.JObject jObject, IEnumerable<ITypeReader<JsonEvent>> readers, out JsonEvent target)
        {
            target = null;
            // Materialises the lazy Where sequence once, so CanRead is not evaluated again by both
            // Any and the loop.
            var readerArray = readers as ITypeReader<JsonEvent>[] ?? readers.ToArray();

            if (jObject == null || !readerArray.Any())
                return false;

            foreach (var reader in readerArray)
            {
                try
                {
                    if (reader.Read(jObject, out target))
                    {
                        // Every successful reader result keeps a link to the exact JObject it came
                        // from.
                        target.RawJson = jObject;
                        return true;
                    }
                }
                catch
                {
                    //ignored
                }
            }

            return false;
        }

        /// <summary>
        /// Each line is split at the first ':', tab or '=' into a String parameter. Lines without a
        /// usable name are collected into numbered "Text NN" blocks. Never returns null for
        /// non-blank input, even if no line has a separator.
        /// </summary>
        public JsonEvent EventFromString(string inputString)
        {
            if (string.IsNullOrWhiteSpace(inputString)) return null;
            // The three replacements turn any mix of CRLF, CR and LF into CRLF, so one split
            // handles them all.
            inputString = inputString.Replace("\r\n", "\n");
            inputString = inputString.Replace("\r", "\n");
            inputString = inputString.Replace("\n", "\r\n");

            // Empty lines are dropped here, so blank lines do not end a text block.
            var tokens = inputString.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);

            var unlabeledTextCnt = 1;
            var paramOrder = 0;

            var unorderedParams = new List<JsonEventParameter>();
            var textOnlyParams = new List<JsonEventParameter>();
            var seperators = new char[] { ':', '\t', '=' };
            var unlabeledTextBuilder = new StringBuilder();
            foreach (var token in tokens)
            {
                if (string.IsNullOrWhiteSpace(token)) continue;
                var line = token.Trim();
                // Spliting each line into name and value where the seperators are :, = & tab
                var paramTuple = line.Split(seperators, 2);
                // Unlabled text, when there is no name
                if (paramTuple.Length < 2)
                {
                    // The line has no separator, e.g. "Disk full", so it joins the current
                    // unlabeled block.
                    unlabeledTextBuilder.AppendLine(line);
                    continue;
                }

                // Save the unlabeled Text on the behind
                if (unlabeledTextBuilder.Length > 0)
                {
                    // A labeled line ends the running block, which becomes "Text 01", "Text 02"
                    // and so on in order of appearance. Its Order is assigned later.
                    textOnlyParams.Add(new JsonEventParameter() { Name = $"Text {unlabeledTextCnt:00}", Value = unlabeledTextBuilder.ToString().Trim(), Type = JsonEventParameterTypes.String });
                    unlabeledTextCnt++;
                    unlabeledTextBuilder.Clear();
                    // Save text only parameter sorted by the apperance 
                }

                // A line such as ": value" or "=x" has an empty name and counts as text. Any
                // earlier block has already been flushed, so this starts a new one.
                if (string.IsNullOrWhiteSpace(paramTuple[0].Trim()))
                {
                    // Fills the text builder with unkown strings for tokens that begin with : or =
                    unlabeledTextBuilder.AppendLine(line);
                    continue;
                }

                var paramName = paramTuple[0].Trim();

                if ((ProtocolStrings.Contains(paramName.ToLower()) && line.StartsWith(paramName + ":", StringComparison.OrdinalIgnoreCase)))
                {
                    // Skip things like 'http/https with the : Separator'
                    unlabeledTextBuilder.AppendLine(line);
                    continue;
                }

                // Only the first separator split the line, so a value may still contain ':' or
                // '=', e.g. "Url: a:b" gives the value "a:b". Tabs in the value become spaces.
                var paramValue = paramTuple[1].Replace('\t', ' ').Trim();

                var jsonEventParameter = new JsonEventParameter()
                {
                    Name = paramName,
                    Value = paramValue,
                    Type = JsonEventParameterTypes.String,
                    Order = paramOrder++
                };

                unorderedParams.Add(jsonEventParameter);
            }

            // Fills in the last unlabled Text parameter
            if (unlabeledTextBuilder.Length > 0)
            {
                // Save text only parameter sorted by the apperance
                textOnlyParams.Add(new JsonEventParameter()
                {
                    Name = $"Text {unlabeledTextCnt:00}",
                    Value = unlabeledTextBuilder.ToString().Trim(),
                    Type = JsonEventParameterTypes.String,
                    Order = paramOrder++
                });
            }

            // Append textOnlyParams
            if (textOnlyParams.Any())
            {
                // Text blocks are numbered after all labeled parameters. For "Disk full",
                // "Host=web01", "more", Host gets Order 0 and the two text blocks get larger
                // numbers, in their original order.
                foreach (var item in textOnlyParams)
                {
                    item.Order = paramOrder++;
                    unorderedParams.Add(item);
                }
            }

            // Text keeps the whole normalised input, not just the unlabeled lines.
            return new JsonEvent() { Text = inputString.Trim(), Parameters = unorderedParams };
        }

        #endregion

        #region Properties

        /// <summary>
        /// Compared against the lowercased parameter name.
        /// </summary>
        private static string[] ProtocolStrings { get; } = new string[]
        {
            "http",
            "https",
            "mailto",
            "ftp"
        };


        /// <summary>
        /// Flags that choose which reader groups EventFromJson may use.
        /// </summary>
        public TypeReaderTypes JsonReaderTypes { get; set; } = TypeReaderTypes.All;

        /// <summary>
        /// The list order is the try order within each group.
        /// </summary>
        private List<ITypeReader<JsonEvent>> EventReader { get; set; } = new List<ITypeReader<JsonEvent>>()
        {
            new OmsEventReader(),
            new AzureVmEventReader(),
            new DefaultEventReader(),
            new TfsEventReader(),
            new JsonFromXMLReader(),
            new SimpleEventReader()
        };

        #endregion

        #endregion
    }
}
