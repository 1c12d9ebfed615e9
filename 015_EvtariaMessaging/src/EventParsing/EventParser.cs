/*
 * Turns raw event text into a JsonEvent by trying JSON, XML and line-based plain text in that
 * order, unless the caller already knows the media type. JSON objects go through the readers in
 * EventReader, grouped as Specialized, Default and Simple and enabled by JsonReaderTypes; the
 * first reader that succeeds supplies the event. XML is converted to JSON and fed into the same
 * readers. JSON arrays merge the parameters of their readable object elements. ParseEvent reports
 * the detected kind back through its ref argument.
 */
using Evtaria.Messaging.EventParsing.Extensions;
using Evtaria.Messaging.EventParsing.Models;
using Evtaria.Messaging.EventParsing.Reader;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace Evtaria.Messaging.EventParsing
{
	/// <summary>
	/// Provides a method to parse a string representing an event.
	/// </summary>
	public sealed class EventParser
	{
		/// <summary>
		/// A missing content type maps to None, and ParseEvent treats None and Plain alike by
		/// detecting the format itself.
		/// </summary>
		public enum ParserMediaTypes
		{
			None,
			Plain,
			Xml,
			Json
		}

		#region Properties
		/// <summary>
		/// These flags are tested with HasFlag in EventFromJson, and clearing one skips that whole
		/// reader group.
		/// </summary>
		public TypeReaderTypes JsonReaderTypes { get; set; } = TypeReaderTypes.All;

		/// <summary>
		/// Within a group, readers are tried in this list order, so the first one whose CanRead and
		/// Read both succeed wins.
		/// </summary>
		private List<ITypeReader<JsonEvent>> EventReader { get; set; } = new List<ITypeReader<JsonEvent>> { new OmsEventReader(), new AzureVmEventReader(), new DefaultEventReader(), new TfsEventReader(), new JsonFromXMLReader(), new SimpleEventReader() };

		/// <summary>
		/// Protocols included into the string.
		/// </summary>
		private static string[] ProtocolStrings { get; } = new string[] { "http", "https", "mailto", "ftp" };
		#endregion


		public static ParserMediaTypes GetParserMediaTypeFromRequestContentType(string contentType)
		{
			// Matching is a case-insensitive substring search, so "application/xml; charset=utf-8"
			// gives Xml, while "application/problem+json" has no "/json" and falls to Plain.
			string mediaTypeValue = contentType?.ToLower();
			if (string.IsNullOrEmpty(mediaTypeValue))
				return ParserMediaTypes.None;
			if (mediaTypeValue.Contains("/xml"))
				return ParserMediaTypes.Xml;
			if (mediaTypeValue.Contains("/json"))
				return ParserMediaTypes.Json;
			return ParserMediaTypes.Plain;

		}


		/// <summary>
		/// Parses a <see cref="string"/> representing an event.
		/// </summary>
		/// <param name="eventText">
		/// The <see cref="string"/> to be parsed to an event.
		/// </param>
		/// <returns>
		/// The parsed <see cref="JsonEvent"/> object.
		/// <para>
		/// -Or-
		/// </para>
		/// <c>null</c> if any of:
		/// <para>-<paramref name="eventText"/> is <c>null</c>.-Or-</para>
		/// <para>-<paramref name="eventText"/> contains nothing but zero or more white spaces.-Or-</para>
		/// <para>-<paramref name="eventText"/> has an ivalid syntax.</para>
		/// </returns>
		public JsonEvent ParseEvent(string eventText, ref ParserMediaTypes mediaType)
		{
			if (string.IsNullOrWhiteSpace(eventText))
				return null;

			// An explicit Json or Xml type gets no fallback, and parse exceptions reach the
			// caller; only the auto-detect path below swallows them.
			if (mediaType == ParserMediaTypes.Json)
				return EventFromJson(eventText);
			else if (mediaType == ParserMediaTypes.Xml)
				return EventFromXml(eventText);
			else
			{
				JsonEvent jsonEvent = null;
				try
				{
					jsonEvent = EventFromJson(eventText);
					// If an array result still carries the JArray as RawJson, no element produced
					// an event, so it is not accepted as JSON and detection moves on to XML.
					if (jsonEvent != null && !(jsonEvent.RawJson is JArray))
					{
						mediaType = ParserMediaTypes.Json;
						return jsonEvent;
					}
				}
				catch { }

				// Text that is not JSON, where Substring or JObject.Parse throws, lands here; if
				// XDocument.Parse throws, the text goes on to plain-text parsing.
				try
				{
					jsonEvent = EventFromXml(eventText);
					if (jsonEvent != null)
					{
						mediaType = ParserMediaTypes.Xml;
						return jsonEvent;
					}
				}
				catch { }

				// EventFromString yields an event for any non-blank text, which the check at the
				// top guarantees, so this is the last resort.
				jsonEvent = EventFromString(eventText);
				if (jsonEvent != null)
				{
					mediaType = ParserMediaTypes.Plain;
					return jsonEvent;
				}
			}
			return null;

		}


		public JsonEvent EventFromJson(string inputString)
		{
			if (string.IsNullOrWhiteSpace(inputString))
				return null;
			try
			{
				int startIx = -1;
				int endIx = -1;
				bool isArray = false;

				// These are the outermost spans: the first opening and the last closing character
				// of each kind. With neither present, startIx stays -1 and Substring throws.
				int objStart = inputString.IndexOf('{');
				int objEnd = inputString.LastIndexOf('}');
				int arrayStart = inputString.IndexOf('[');
				int arrayEnd = inputString.LastIndexOf(']');
				// Chooses the object when its opening brace comes first or its closing brace last;
				// with "[ERROR] {a:1}" the object span is used.
				if (objStart < 0 || objEnd < 0)
				{
					startIx = arrayStart;
					endIx = arrayEnd;
					isArray = true;
				}
				else if (arrayStart < 0 || arrayEnd < 0)
				{
					startIx = objStart;
					endIx = objEnd;
				}
				else if (objStart < arrayStart || objEnd > arrayEnd)
				{
					startIx = objStart;
					endIx = objEnd;
				}
				else
				{
					// This branch is reached when the array starts first and ends last, as in
					// "[{"a":1}]", so the objects are read as array elements.
					startIx = arrayStart;
					endIx = arrayEnd;
					isArray = true;
				}

				// Leading and trailing text around the chosen span, such as a log prefix, is cut
				// off before parsing.
				var jsonSubString = inputString.Substring(startIx, (endIx - startIx) + 1);

				if (isArray)
				{
					var jArray = JArray.Parse(jsonSubString);
					return EventFromJsonArray(jArray);
				}
				var jObject = JObject.Parse(jsonSubString);
				return EventFromJson(jObject);

			}
			catch
			{
				throw;
			}
		}

		public JsonEvent EventFromXml(string inputString)
		{
			var result = string.Empty;
			try
			{
				XDocument xml = XDocument.Parse(inputString);
				// If no element with this name exists anywhere in the document, one holding the
				// root's local name is inserted as the root's first child.
				var subjList = xml.Descendants("X_Evtaria_Subject");

				if (subjList == null || !subjList.Any())
					xml.Root.AddFirst(new XElement("X_Evtaria_Subject", xml.Root.Name.LocalName));

				// SerializeXNode puts everything under a property named after the root, including
				// its namespace prefix, so the lookup key is rebuilt as prefix:name or as the bare
				// local name.
				JObject jObject = JObject.Parse(JsonConvert.SerializeXNode(xml));
				var rootPrefix = xml.Root.GetPrefixOfNamespace(xml.Root.Name.Namespace);
				var root = jObject[string.IsNullOrEmpty(rootPrefix) ? xml.Root.Name.LocalName : rootPrefix + ":" + xml.Root.Name.LocalName];

				// Only an object root goes through the JSON readers; any other value is rendered
				// as a string and parsed line by line.
				if (root is JObject eventObject)
					return EventFromJson(eventObject);
				else
				{
					result = root.ToString();
					return EventFromString(result);
				}
			}
			catch
			{
				throw;
			}
		}

		public JsonEvent EventFromJson(JObject jObject)
		{
			// Groups run from Specialized to Simple, and a group answers only if one of its
			// readers both accepts and reads the object; null means every enabled group failed.
			if (JsonReaderTypes.HasFlag(TypeReaderTypes.Specialized))
			{
				if (ReadEvent(jObject, EventReader.Where(r => r.Type == TypeReaderTypes.Specialized && r.CanRead(jObject)), out var jsonEvent))
					return jsonEvent;
			}

			if (JsonReaderTypes.HasFlag(TypeReaderTypes.Default))
			{
				if (ReadEvent(jObject, EventReader.Where(r => r.Type == TypeReaderTypes.Default && r.CanRead(jObject)), out var eventJson))
					return eventJson;
			}

			if (JsonReaderTypes.HasFlag(TypeReaderTypes.Simple))
			{
				if (ReadEvent(jObject, EventReader.Where(r => r.Type == TypeReaderTypes.Simple && r.CanRead(jObject)), out var jEvent))
					return jEvent;
			}
			return null;
		}

		public JsonEvent EventFromJsonArray(JArray jArray)
		{
			// This event is returned with an empty parameter list when no element yields an event,
			// and ParseEvent relies on its JArray RawJson to spot that case.
			var se = new JsonEvent() { RawJson = jArray };
			var parameters = new List<JsonEventParameter>();
			bool includeBaseEvent = true;
			// Only object elements are visited, so numbers, strings and nested arrays are ignored,
			// and an element whose parsing throws is skipped.
			foreach (var child in jArray.Children<JObject>())
			{
				try
				{
					var tempEvent = EventFromJson(child);
					if (tempEvent != null && tempEvent.Parameters != null)
					{
						// The first readable element supplies title, text, severity, category and
						// RawJson, and later elements only add parameters; for [A, B] the result
						// is A's event holding A's and B's parameters.
						if (includeBaseEvent)
						{
							se = tempEvent;
							includeBaseEvent = false;
						}
						parameters.AddRange(tempEvent.Parameters);
					}
				}
				catch
				{
				}
			}
			// The base event's own list is replaced by the merged one, which already begins with
			// that event's parameters.
			se.Parameters = parameters;
			return se;
		}

		private bool ReadEvent(JObject jObject, IEnumerable<ITypeReader<JsonEvent>> readers, out JsonEvent target)
		{
			target = null;

			// The lazy Where filter is materialised once, so CanRead is not evaluated again by Any
			// and by the loop.
			var rds = readers as ITypeReader<JsonEvent>[] ?? readers.ToArray();

			if (jObject == null || !rds.Any())
				return false;

			foreach (var reader in rds)
			{
				try
				{
					if (reader.Read(jObject, out target))
					{
						// The raw object is attached here, so every successful reader result
						// carries it.
						target.RawJson = jObject;
						return true;
					}
				}
				catch
				{
				}
			}
			return false;
		}

		public JsonEvent EventFromString(string inputString)
		{
			if (string.IsNullOrWhiteSpace(inputString))
				return null;

			// Normalising \r and \n to \r\n first lets a single split handle all three line-ending
			// styles, and empty lines are dropped.
			inputString = inputString.Replace("\r\n", "\n").Replace("\r", "\n").Replace("\n", "\r\n"); // line endings are always 
																									   // converted to \r\n
			var eventLines = inputString.Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);

			int cntTexts = 1;
			int cntOrder = 0;
			List<JsonEventParameter> paramList = new List<JsonEventParameter>();
			List<JsonEventParameter> textParams = new List<JsonEventParameter>();
			char[] splitCharArray = new char[] { ':', '\t', '=' };
			StringBuilder includedUrl = new StringBuilder();

			foreach (var line in eventLines)
			{
				if (string.IsNullOrWhiteSpace(line))
					continue;

				string trimmedLine = line.Trim();

				string[] arr = trimmedLine.Split(splitCharArray, 2);
				if (arr.Length < 2)
				{
					// Lines without a separator collect into a text block, which later becomes one
					// "Text NN" parameter.
					includedUrl.AppendLine(trimmedLine);
				}
				else
				{
					//Text entries at the end
					if (includedUrl.Length > 0)
					{
						// A key-value line closes the pending text block, and the "00" format
						// names the blocks Text 01, Text 02 and so on.
						textParams.Add(new JsonEventParameter() { Name = $"Text {cntTexts:00}", Value = includedUrl.ToString().Trim(), Type = JsonEventParameterTypes.String });
						cntTexts++;
						includedUrl.Clear();
					}

					string wantedKey = arr[0].Trim();

					if (string.IsNullOrWhiteSpace(wantedKey))
					{
						includedUrl.AppendLine(trimmedLine);
					}
					else if (ProtocolStrings.Contains(wantedKey.ToLower()) && trimmedLine.StartsWith(wantedKey + ":", StringComparison.OrdinalIgnoreCase))
					{
						includedUrl.AppendLine(trimmedLine);
					}
					else
					{
						// Tabs inside the value become spaces, and the key's position among
						// key-value lines is recorded in Order.
						string wantedValue = arr[1].Replace('\t', ' ').Trim();

						paramList.Add(new JsonEventParameter() { Name = wantedKey, Value = wantedValue, Type = JsonEventParameterTypes.String, Order = cntOrder++ });
					}
				}
			}

			//Text entries at the end
			if (includedUrl.Length > 0)
			{
				textParams.Add(new JsonEventParameter() { Name = $"Text {cntTexts:00}", Value = includedUrl.ToString().Trim(), Type = JsonEventParameterTypes.String, Order = cntOrder++ });
			}
			// Text blocks are ordered after every key-value parameter, so "Host:
			// a\nhello\nState=up" gives Host 0, State 1 and Text 01 = "hello" at 2.
			if (textParams.Any())
			{
				foreach (var param in textParams)
				{
					param.Order = cntOrder++;
					paramList.Add(param);
				}
			}

			// Text keeps the whole normalised input, not just the lines that became text blocks.
			return new JsonEvent() { Text = inputString.Trim(), Parameters = paramList };
		}
	}
}
