/*
 * Models SIP messages as objects whose attributed properties stand for header lines, and converts
 * between those objects and raw bytes in both directions. For parsing, SplitHeaderAndBody cuts raw
 * data at the first blank line. SIPRequest.Parse then reads the request line to pick a request
 * type, and SetHeaderFieldsFromString uses reflection over SIPHeaderFieldAttribute properties to
 * fill them, leaving unmatched lines in HeaderFields. Serialization runs the other way:
 * GetHeaderAsString turns the same properties plus HeaderFields into lines sorted by index,
 * SIPRequest prepends its request line, and ToStream adds the blank line and the body. NewLine and
 * UseCompactSIPHeaders are instance state set while parsing and read again while writing.
 * SIPRequestACK builds acknowledgements by copying dialog headers from a request and picking a
 * target endpoint from routes, contacts or a default.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Reflection;
using System.Net;
using System.IO;

namespace Evtaria.Messaging.SIP.Messages
{
    /// <summary>
    /// This class is a general offer to all supported SIP messages.
    /// </summary>
    public class SIPMessage
    {
        /// <summary>
        /// Sets the values a fresh message serializes with: CRLF line endings, Encoding.Default for
        /// header text, an empty body, an empty Via array and a Timestamp of -1, which
        /// GetHeaderAsString treats as unset and omits. These are literal values, not copies of the
        /// static DefaultNewLine or DefaultHeaderTextEncoding.
        /// </summary>
        public SIPMessage()
        {
            HeaderFields = new List<SIPHeaderField>();

            NewLine = "\r\n";
            HeaderTextEncoding = Encoding.Default;
            Body = new byte[0];

            this.Via = new Via[] { };
            Timestamp = -1;
        }

        /// <summary>
        /// Terminator written after each header line and once more before the body;
        /// SetHeaderFieldsFromString replaces it with the line ending it detects in parsed text.
        /// </summary>
        public string NewLine { get; set; }

        /// <summary>
        /// Used by ToStream to turn the header text and the separating blank line into bytes; the
        /// body bytes are written unchanged.
        /// </summary>
        public Encoding HeaderTextEncoding { get; set; }

        /// <summary>
        /// Passed to SIPHeaderField.ToString when lines are written. During parsing its current
        /// value also makes FindAndRemoveSingleHeaderField prefer a compact-named line over a
        /// full-named one, and it is recomputed at the end of each parse.
        /// </summary>
        public bool UseCompactSIPHeaders { get; set; }

        /// <summary>
        /// Header lines that matched no attributed property in the last parse; GetHeaderAsString
        /// writes them together with the property headers, placed by the Index they got from their
        /// original position.
        /// </summary>
        public List<SIPHeaderField> HeaderFields { get; private set; }

        /// <summary>
        /// Replaces the header state from header text that excludes the start line. Every line
        /// becomes a SIPHeaderField numbered by position, each attributed property then claims its
        /// fields by full or compact name, and whatever is left goes to HeaderFields. Single-valued
        /// properties whose header is absent keep their current values, while string properties and
        /// array properties are always reassigned.
        /// </summary>
        public void SetHeaderFieldsFromString(string strHeaders)
        {
            // Cleared before the empty check, so empty input still discards extra headers from an
            // earlier parse.
            HeaderFields.Clear();

            strHeaders = strHeaders.Trim(' ', '\t');
            if (string.IsNullOrEmpty(strHeaders)) return;

            // CRLF is tested first because CRLF text also contains \n and \r; testing \n first
            // would leave a trailing \r on every line. If no terminator occurs, NewLine keeps its
            // previous value and the whole text becomes a single header.
            foreach (string newLine in new string[] { "\r\n", "\n", "\r"})
                if (strHeaders.IndexOf(newLine) >= 0)
                { NewLine = newLine; break; }
            

            // Blank lines are dropped, and Index records each line's position (0, 1, 2, ...) so
            // unmatched headers can later be written back near where they appeared.
            string[] headers = strHeaders.Split(new string[] { NewLine }, StringSplitOptions.RemoveEmptyEntries);
            List<SIPHeaderField> l = new List<SIPHeaderField>();
            uint nIndex = 0;
            foreach (string header in headers)
            { SIPHeaderField field = new SIPHeaderField(header); field.Index = nIndex++; l.Add(field); }
            // l keeps every parsed field for the compact-form check at the end, while this copy is
            // consumed as properties claim fields, so no line is assigned to two properties.
            List<SIPHeaderField> listHeaderFields = new List<SIPHeaderField>(l);

            // Only public properties carrying SIPHeaderFieldAttribute take part, and the first
            // such attribute supplies the name and the mandatory flag.
            foreach (PropertyInfo propertyInfo in GetType().GetProperties())
            {
                object[] attrs = propertyInfo.GetCustomAttributes(typeof(SIPHeaderFieldAttribute), true);
                if (attrs.Length == 0) continue;

                SIPHeaderFieldAttribute att = attrs[0] as SIPHeaderFieldAttribute;

                string strHeaderName = att.Name;

                // Single header objects are created through their parameterless constructor; the
                // instance supplies the header name when the attribute has none and parses the one
                // matching line. With no match the property keeps its current value, and two lines
                // with the same name form raise an exception.
                if (typeof(SIPHeaderFieldBase).IsAssignableFrom(propertyInfo.PropertyType))
                {
                    SIPHeaderFieldBase headerBase = Activator.CreateInstance(propertyInfo.PropertyType) as SIPHeaderFieldBase;

                    if (string.IsNullOrEmpty(strHeaderName))
                        strHeaderName = headerBase.Name;
                    SIPHeaderField headerField = FindAndRemoveSingleHeaderField(listHeaderFields, strHeaderName, att.Mandatory);

                    if (headerField != null)
                    {  headerBase.Parse(headerField);  propertyInfo.SetValue(this, headerBase, null);  }

                    continue;
                }

                // Plain scalar properties need an explicit name because there is no header object
                // to supply a default.
                if (!propertyInfo.PropertyType.IsArray)
                {
                    if (string.IsNullOrEmpty(strHeaderName))
                        throw new ApplicationException(string.Format("Header Field Name of property {0} with SIPHeaderFieldAttribute must not be empty", propertyInfo.Name));
                    
                    object propValue = null;
                    if (propertyInfo.PropertyType == typeof(string))
                    {
                        // All same-named lines are joined with commas, so two Supported lines "a"
                        // and "b" give "a,b", with full-form lines ahead of compact-form ones. The
                        // returned list is never null, so an absent header sets the property to an
                        // empty string.
                        List <SIPHeaderField> headerFields = FindAndRemoveHeaderFields(listHeaderFields, strHeaderName, att.Mandatory);
                        
                        if (headerFields != null)
                        {
                            string values = "";
                            foreach (SIPHeaderField headerField in headerFields)
                            {
                                if (values.Length > 0)
                                    values += ",";
                                values += headerField.Value;
                            } 
                            
                            propValue = values;
                        }
                        
                    }
                    else if (propertyInfo.PropertyType.IsValueType)
                    {
                        if (propertyInfo.PropertyType == typeof(bool))
                        {
                            SIPHeaderField headerField = FindAndRemoveSingleHeaderField(listHeaderFields, strHeaderName, att.Mandatory);
                            if (headerField != null)
                            {
                                bool value = false;
                                // An unparsable value yields false.
                                bool.TryParse(headerField.Value, out value);
                                propValue = value;
                            }
                        }
                        else
                        { 
                            SIPHeaderField headerField = FindAndRemoveSingleHeaderField(listHeaderFields, strHeaderName, att.Mandatory);
                            if (headerField != null)
                            {
                                int value = -1;
                                // TryParse writes 0 to value when parsing fails, replacing the -1,
                                // so a non-numeric value such as "abc" stores 0.
                                int.TryParse(headerField.Value, out value);
                                propValue = value;
                            }
                        }
                    }
                    else
                        throw new ApplicationException(string.Format("Type {0} of Header Field property {1} is unsuported", propertyInfo.PropertyType.ToString(), propertyInfo.Name));

                    // A null propValue means a single-valued header was absent, so the property
                    // keeps its earlier value, such as the 70 that the SIPRequest constructor
                    // gives MaxForwards.
                    if (propValue != null)
                        propertyInfo.SetValue(this, propValue, null);

                    continue;
                }

                // Array properties: the element type decides between header objects and plain
                // strings or integers.
                Type itemType = propertyInfo.PropertyType.GetElementType();
                if (typeof(SIPHeaderFieldBase).IsAssignableFrom(itemType))
                {
                    // Existing elements are kept and parsed ones are appended after them, so
                    // parsing into a message that already has Via entries extends that array
                    // instead of replacing it.
                    Array arrayProp = (Array)propertyInfo.GetValue(this, null);
                    List<SIPHeaderFieldBase> l2 = new List<SIPHeaderFieldBase>();
                    if (arrayProp != null)
                        foreach (SIPHeaderFieldBase headerBase in arrayProp)
                            l2.Add(headerBase);

                    // This instance does two jobs: it supplies the default header name and then
                    // receives the first parsed line. Setting it to null afterwards forces a new
                    // instance for every further line, so array elements are distinct objects.
                    SIPHeaderFieldBase headerBase2 = Activator.CreateInstance(itemType) as SIPHeaderFieldBase;
                    if (string.IsNullOrEmpty(strHeaderName))
                        strHeaderName = headerBase2.Name;

                    List<SIPHeaderField> listHeaderFieldsFound = FindAndRemoveHeaderFields(listHeaderFields, strHeaderName, att.Mandatory);
                    if (listHeaderFieldsFound != null)
                        foreach (SIPHeaderField headerField in listHeaderFieldsFound)
                        {
                            if (headerBase2 == null)
                                headerBase2 = Activator.CreateInstance(itemType) as SIPHeaderFieldBase;

                            headerBase2.Parse(headerField);
                            l2.Add(headerBase2);
                            headerBase2 = null;
                        }

                    // A typed array is built because the setter needs the property's own array
                    // type, such as Via[], rather than SIPHeaderFieldBase[]; it is assigned even
                    // when no line matched.
                    arrayProp = Array.CreateInstance(itemType, l2.Count);
                    for (int i = 0; i < l2.Count; i++)
                        arrayProp.SetValue(l2[i], i);

                    propertyInfo.SetValue(this, arrayProp, null);

                    continue;
                }

                if (string.IsNullOrEmpty(strHeaderName))
                    throw new ApplicationException(string.Format("Header Field Name of property {0} with SIPHeaderFieldAttribute must not be empty", propertyInfo.Name));

                // Matched values are appended to whatever array the property already holds.
                List<SIPHeaderField> listHeaderFields2 = FindAndRemoveHeaderFields(listHeaderFields, strHeaderName, att.Mandatory);
                if (listHeaderFields2 != null)
                {
                    object arrProps = null;
                    if (itemType == typeof(string))
                    {
                        string[] arr = propertyInfo.GetValue(this, null) as string[];
                        if (arr == null)
                            arr = new string[0];
                        List<string> lst = new List<string>(arr);

                        foreach (SIPHeaderField headerField in listHeaderFields2)
                            lst.Add(headerField.Value);

                        arrProps = lst.ToArray();
                    }
                    else if (itemType.IsValueType)
                    {
                        // Value-type arrays are read as int[], and each line adds one element; a
                        // non-numeric value is stored as 0 because TryParse overwrites the -1.
                        int[] arr = propertyInfo.GetValue(this, null) as int[];
                        if (arr == null)
                            arr = new int[0];
                        List<int> lst = new List<int>(arr);

                        foreach (SIPHeaderField headerField in listHeaderFields2)
                        {
                            int value = -1;
                            int.TryParse(headerField.Value, out value);
                            lst.Add(value);
                        }

                        arrProps = lst.ToArray();
                    }
                    else
                        throw new ApplicationException(string.Format("Type {0} of Header Field property {1} is unsuported", propertyInfo.PropertyType.ToString(), propertyInfo.Name));

                    propertyInfo.SetValue(this, arrProps, null);
                }
            }

            // Leftover lines are grouped: each pass takes the first remaining name together with
            // every other line of that name or its compact form, so same-named extras sit next to
            // each other in HeaderFields. Each pass removes at least that first line, so the loop
            // ends.
            while (listHeaderFields.Count > 0)
            {
                List<SIPHeaderField> list = FindAndRemoveHeaderFields(listHeaderFields, listHeaderFields.First().Name, false);
                HeaderFields.AddRange(list);
            }

            // Compact output is chosen when every mapped mandatory header that has a compact name
            // appeared in compact form. If no such header exists, All over an empty sequence
            // returns true, so compact output is switched on.
            UseCompactSIPHeaders = l.Where(h => h.Mandatory && !string.IsNullOrEmpty(h.HeaderNameCompact)).All(h => h.IsNameInCompactForm);
        }

        /// <summary>
        /// Removes and returns every field whose name equals strName, case-insensitively under the
        /// current culture, followed by those using its compact name when COMPACT_FORMS has one.
        /// Full-form matches come first whatever their line order, and each returned field gets
        /// bMandatory. When nothing matches, the result is an empty list, never null.
        /// </summary>
        private List<SIPHeaderField> FindAndRemoveHeaderFields(List<SIPHeaderField> listHeaderFields, string strName, bool bMandatory)
        {
            List<SIPHeaderField> listHeaders = listHeaderFields.Where(h => h.Name.Equals(strName, StringComparison.CurrentCultureIgnoreCase)).ToList();
            listHeaderFields.RemoveAll(h => listHeaders.Contains(h));

            string strCompactName = null;
            if (SIPHeaderField.COMPACT_FORMS.ContainsKey(strName))
            {
                strCompactName = SIPHeaderField.COMPACT_FORMS[strName];
                List<SIPHeaderField> listHeadersCompact = listHeaderFields.Where(h => h.Name.Equals(strCompactName, StringComparison.CurrentCultureIgnoreCase)).ToList();
                listHeaderFields.RemoveAll(h => listHeadersCompact.Contains(h));
                listHeaders.AddRange(listHeadersCompact);
            }

            listHeaders.ForEach(h => h.Mandatory = bMandatory);

            return listHeaders;
        }

        /// <summary>
        /// Handles headers that may occur once: two lines with the same full name, or two with the
        /// same compact name, raise ApplicationException. When both a full and a compact line
        /// exist, both are removed but only one is returned: the compact one if
        /// UseCompactSIPHeaders is already true, otherwise the full one. The flag still holds its
        /// value from before this parse.
        /// </summary>
        private SIPHeaderField FindAndRemoveSingleHeaderField(List<SIPHeaderField> listHeaderFields, string strName, bool bMandatory)
        {
            SIPHeaderField headerField = null;
            try { headerField = listHeaderFields.SingleOrDefault(h => h.Name.Equals(strName, StringComparison.CurrentCultureIgnoreCase)); }
            catch (InvalidOperationException) { throw new ApplicationException(string.Format("Header Field {0} is a single value field, but the message contains more than one items.", strName)); }
            if (headerField != null)
                listHeaderFields.Remove(headerField);

            string strCompactName = null;
            if (SIPHeaderField.COMPACT_FORMS.ContainsKey(strName))
            {
                strCompactName = SIPHeaderField.COMPACT_FORMS[strName];
                SIPHeaderField headerFieldCompact = null;
                try { headerFieldCompact = listHeaderFields.SingleOrDefault(h => h.Name.Equals(strCompactName, StringComparison.CurrentCultureIgnoreCase)); }
                catch (InvalidOperationException) { throw new ApplicationException(string.Format("Header Field {0} is a single value field, but the message contains more than one items in the compact form ({1}).", strName, strCompactName)); }
                if (headerFieldCompact != null)
                {
                    listHeaderFields.Remove(headerFieldCompact);

                    if (UseCompactSIPHeaders || headerField == null)
                        headerField = headerFieldCompact;
                }
            }

            if (headerField != null)
                headerField.Mandatory = bMandatory;

            return headerField;
        }

        /// <summary>
        /// Builds every header line after any start line, each ended by NewLine. Property headers
        /// take the attribute's Order as Index, extra HeaderFields keep their Index from parsing,
        /// and lines are emitted in ascending Index.
        /// </summary>
        public virtual string GetHeaderAsString()
        {
            StringBuilder sb = new StringBuilder();

            // Content-Length is refreshed from the body before every serialization, so a parsed
            // Content-Length value never survives. Body must be non-null here.
            ContentLenght = Body.Length;

            List<SIPHeaderField> allHeaderFields = new List<SIPHeaderField>();

            foreach (PropertyInfo propertyInfo in GetType().GetProperties())
            {
                object[] attrs = propertyInfo.GetCustomAttributes(typeof(SIPHeaderFieldAttribute), true);
                if (attrs.Length == 0) continue;

                SIPHeaderFieldAttribute att = attrs[0] as SIPHeaderFieldAttribute;

                string strHeaderName = att.Name;

                // Header objects are rendered through GetHeaderField; a null property contributes
                // nothing, so the mandatory check below never sees it.
                if (typeof(SIPHeaderFieldBase).IsAssignableFrom(propertyInfo.PropertyType))
                {
                    SIPHeaderFieldBase headerBase = propertyInfo.GetValue(this, null) as SIPHeaderFieldBase;
                    if (headerBase != null)
                    {
                        SIPHeaderField headerField = headerBase.GetHeaderField();
                        headerField.Index = att.Order;
                        headerField.Mandatory = att.Mandatory;
                        allHeaderFields.Add(headerField);
                    }
                    continue;
                }

                // Arrays of header objects add one line per element, all sharing the attribute's
                // Order, so they are written together in array order. Arrays of any other element
                // type are skipped and produce no lines.
                if (propertyInfo.PropertyType.IsArray)
                {
                    Type itemType = propertyInfo.PropertyType.GetElementType();
                    if (typeof(SIPHeaderFieldBase).IsAssignableFrom(itemType))
                    {
                        Array arrayProp = (Array)propertyInfo.GetValue(this, null);
                        if (arrayProp != null)
                            foreach (object o in arrayProp)
                                if (o is SIPHeaderFieldBase)
                                {
                                    SIPHeaderField headerField = (o as SIPHeaderFieldBase).GetHeaderField();
                                    headerField.Index = att.Order;
                                    headerField.Mandatory = att.Mandatory;
                                    allHeaderFields.Add(headerField);
                                }
                    }

                    continue;
                }

                string strValue = "";
                if (propertyInfo.PropertyType == typeof(string))
                    strValue = propertyInfo.GetValue(this, null) as string;
                else if (propertyInfo.PropertyType.IsValueType)
                {
                    object propValue = propertyInfo.GetValue(this, null);
                    if (propValue != null)
                    {
                        strValue = propValue.ToString();
                        // An empty value makes the loop below skip the line, or throw if the
                        // header is mandatory; an int property holding 0 still writes "0".
                        if (strValue == "-1") //if a value has "-1" it is probably not set
                            strValue = "";
                    }
                }
                else
                    throw new ApplicationException(string.Format("Type {0} of Header Field property {1} is unsuported", propertyInfo.PropertyType.ToString(), propertyInfo.Name));

                if (string.IsNullOrEmpty(strHeaderName))
                    throw new ApplicationException(string.Format("Header Field Name of property {0} with SIPHeaderFieldAttribute must not be empty", propertyInfo.Name));

                SIPHeaderField headerField2 = new SIPHeaderField(strHeaderName, strValue);
                headerField2.Index = att.Order;
                headerField2.Mandatory = att.Mandatory;
                allHeaderFields.Add(headerField2);
            }

            // Extra headers are added after property headers, so where Indexes are equal they are
            // written after them; a leftover line parsed at position 3 lands next to To (Order 3).
            foreach(SIPHeaderField field in HeaderFields)
                allHeaderFields.Add(field);

            // Each pass writes every field whose Index equals nCurrentSequence, in list order, and
            // meanwhile finds the smallest larger Index for the next pass. Via (1), Record-Route
            // (2), To (3), From (4), Call-ID (5) and CSeq (6) therefore come out in that order,
            // with Content-Length (uint.MaxValue) last. Each field is counted once when its Index
            // is reached, so the loop ends when nHeaders reaches zero.
            int nHeaders = allHeaderFields.Count;
            uint nCurrentSequence = 0;
            uint nNextSequence = uint.MaxValue;
            while (nHeaders > 0)
            {
                foreach (SIPHeaderField field in allHeaderFields)
                {
                    if (field.Index == nCurrentSequence)
                    {
                        // Empty values are dropped unless the field is mandatory; in both cases
                        // the field counts as handled.
                        if (!string.IsNullOrEmpty(field.Value))
                            AppendHeaderFieldToString(sb, field);
                        else if (field.Mandatory)
                            throw new ApplicationException(string.Format("Header field {0} is mandatory but no value was specified", field.Name));

                        nHeaders--;
                    }
                    else if (field.Index > nCurrentSequence && field.Index < nNextSequence)
                        nNextSequence = field.Index;
                }

                nCurrentSequence = nNextSequence;
                nNextSequence = uint.MaxValue;
            }

            return sb.ToString();
        }

        /// <summary>
        /// RemoveEmptyParameters is called on the field itself before it is rendered. CR or LF at
        /// either end of the rendered text is trimmed so that NewLine is the only terminator.
        /// </summary>
        protected void AppendHeaderFieldToString(StringBuilder strResult, SIPHeaderField headerField)
        {
            if (headerField == null) return;

            headerField.RemoveEmptyParameters();

            string strEntry = headerField.ToString(UseCompactSIPHeaders).Trim('\r', '\n');
            strResult.Append(strEntry);
            strResult.Append(NewLine);
        }

        /// <summary>
        /// Order fixes output position: 1 puts Via first after the start line. Order 2 is shared
        /// with Record-Route and, in requests, with Max-Forwards and Route; To, From, Call-ID and
        /// CSeq follow at 3 to 6.
        /// </summary>
        [SIPHeaderFieldAttribute("Via", 1, true)]
        public Via[] Via { get; set; }

        [SIPHeaderFieldAttribute("To", 3, true)]
        public To To { get; set; }

        [SIPHeaderFieldAttribute("From", 4, true)]
        public From From { get; set; }

        [SIPHeaderFieldAttribute("Call-ID", 5, true)]
        public CallID CallID { get; set; }

        [SIPHeaderFieldAttribute("CSeq", 6, true)]
        public CSeq CSeq { get; set; }

        /// <summary>
        /// uint.MaxValue - 1 places User-Agent among the last lines, just before Content-Length;
        /// Content-Type shares this Order.
        /// </summary>
        [SIPHeaderFieldAttribute("User-Agent", uint.MaxValue - 1, false)]
        public string UserAgent { get; set; }

        /// <summary>
        /// The default -1 means unset and is not written.
        /// </summary>
        [SIPHeaderFieldAttribute("Timestamp", false)]
        public int Timestamp { get; set; }

        [SIPHeaderFieldAttribute("Date", false)]
        public string Date { get; set; }

        [SIPHeaderFieldAttribute("Content-Disposition", false)]
        public string ContentDisposition { get; set; }

        [SIPHeaderFieldAttribute("Content-Encoding", false)]
        public string ContentEncoding { get; set; }

        [SIPHeaderFieldAttribute("Content-Language", false)]
        public string ContentLanguage { get; set; }

        /// <summary>
        /// Written last and mandatory; GetHeaderAsString overwrites it with Body.Length, and 0 is
        /// still written because only -1 counts as unset.
        /// </summary>
        [SIPHeaderFieldAttribute("Content-Length", uint.MaxValue, true)]
        public int ContentLenght { get; set; }

        [SIPHeaderFieldAttribute("Content-Type", uint.MaxValue - 1, false)]
        public string ContentType { get; set; }

        [SIPHeaderFieldAttribute("MIME-Version", false)]
        public string MIMEVersion { get; set; }

        [SIPHeaderFieldAttribute("Require", false)]
        public string Require { get; set; }

        [SIPHeaderFieldAttribute("Supported", false)]
        public string Supported { get; set; }

        [SIPHeaderFieldAttribute("Record-Route", 2, false)]
        public SIPRecordRoute[] RecordRoutes { get; set; }

        /// <summary>
        /// Raw body bytes, written after the blank line with no text encoding applied.
        /// </summary>
        public byte[] Body { get; set; }

        /// <summary>
        /// Serializes the whole message: start line and headers from GetHeaderAsString, a blank
        /// line, then the body.
        /// </summary>
        public byte[] ToBytes()
        {
            MemoryStream streamSipMessage = new MemoryStream();
            ToStream(streamSipMessage);
            return streamSipMessage.ToArray();
        }

        /// <summary>
        /// Writes caller-supplied header text instead of generating it, followed by the first
        /// nBodyLength bytes of bytesBody.
        /// </summary>
        public byte[] ToBytes(string strHeader, byte[] bytesBody, int nBodyLength)
        {
            MemoryStream streamSipMessage = new MemoryStream();
            ToStream(streamSipMessage, strHeader, bytesBody, nBodyLength);
            return streamSipMessage.ToArray();
        }

        /// <summary>
        /// Decodes the serialized bytes, body included, with Encoding.Default whatever
        /// HeaderTextEncoding is; the overload below takes the encoding from the caller.
        /// </summary>
        public override string ToString()
        {
            return Encoding.Default.GetString(ToBytes());
        }

        public string ToString(System.Text.Encoding encoding)
        {
            return encoding.GetString(ToBytes());
        }

        protected void ToStream(Stream streamSipMessage)
        {
            string strHeader = GetHeaderAsString();

            ToStream(streamSipMessage, strHeader, Body, Body.Length);
        }

        /// <summary>
        /// strHeader is expected to end with NewLine, as GetHeaderAsString output does when it
        /// holds at least one line, so the extra NewLine forms the empty separator line. No body
        /// bytes are written when bytesBody is null or nBodyLength is zero or less.
        /// </summary>
        public void ToStream(Stream streamSipMessage, string strHeader, byte[] bytesBody, int nBodyLength)
        {
            byte[] bytesHeader = HeaderTextEncoding.GetBytes(strHeader);
            streamSipMessage.Write(bytesHeader, 0, bytesHeader.Length);

            byte[] bytesNewLine = HeaderTextEncoding.GetBytes(NewLine);
            streamSipMessage.Write(bytesNewLine, 0, bytesNewLine.Length);

            if (bytesBody != null && nBodyLength > 0)
                streamSipMessage.Write(bytesBody, 0, nBodyLength);
        }

        //static members
        public static Encoding DefaultHeaderTextEncoding { get; set; }
        /// <summary>
        /// These two statics drive only static parsing in SplitHeaderAndBody and in
        /// SIPRequest.Parse and IsRequest, where they locate the blank line and split off the
        /// request line; instances use their own NewLine and HeaderTextEncoding.
        /// </summary>
        public static string DefaultNewLine { get; set; }

        static SIPMessage()
        {
            DefaultHeaderTextEncoding = Encoding.Default;
            DefaultNewLine = "\r\n";
        }

        /// <summary>
        /// Splits at the first pair of DefaultNewLine: the header text is decoded from the bytes
        /// before the pair and the body is the bytes after it. For the 9-byte input "A\r\n\r\nBCDE"
        /// the match completes at i = 4, nBodyIndex = 4 - 4 + 1 = 1, the header is "A" and the body
        /// is the 4 bytes from offset 5. Without a separator the whole input becomes the header and
        /// the body is empty; strHeaders is never null on return.
        /// </summary>
        public static void SplitHeaderAndBody(byte[] byteData, out string strHeaders, out byte[] byteBody)
        {
            strHeaders = null;
            byteBody = null;

            byte[] byteNewLines = DefaultHeaderTextEncoding.GetBytes(DefaultNewLine + DefaultNewLine);

            int nMatch = 0;
            int nBodyIndex = 0;
            // nMatch counts how many separator bytes in a row have matched so far; a mismatch
            // resets it to zero.
            for (int i = 0; i <= byteData.Length - byteNewLines.Length; i++)
            {
                if (byteData[i] == byteNewLines[nMatch])
                {
                    nMatch++;
                    if (nMatch == byteNewLines.Length)
                    {
                        nBodyIndex = i - byteNewLines.Length + 1;
                        break;
                    }
                }
                else
                    nMatch = 0;
            }

            // A separator starting at offset 0 also leaves nBodyIndex at 0, so such input takes
            // the no-separator branch.
            if (nBodyIndex > 0)
            {
                strHeaders = DefaultHeaderTextEncoding.GetString(byteData, 0, nBodyIndex);
                // Steps past the separator so it belongs to neither part.
                nBodyIndex += byteNewLines.Length;
                byteBody = new byte[byteData.Length - nBodyIndex];
                Array.Copy(byteData, nBodyIndex, byteBody, 0, byteBody.Length);
            }
            else
            {
                strHeaders = DefaultHeaderTextEncoding.GetString(byteData);
                byteBody = new byte[] { };
            }
        }

    }

    /// <summary>
    /// Request message: adds the request line (method, URI, version) and request-only headers to
    /// SIPMessage, and turns raw data into a subclass chosen by method.
    /// </summary>
    public class SIPRequest : SIPMessage
    {
        public string Method { get; set; }

        public SIPUri Uri { get; set; }

        public string SipVersion { get; set; }

        /// <summary>
        /// Prepends "Method Uri SipVersion" and NewLine; a BYE with SipVersion "SIP/2.0" starts
        /// with "BYE &lt;uri&gt; SIP/2.0", using the URI's string form.
        /// </summary>
        public override string GetHeaderAsString()
        {
            return string.Format("{0} {1} {2}{3}", Method, Uri, SipVersion, NewLine) + base.GetHeaderAsString();
        }

        /// <summary>
        /// Not a header and never serialized: the network endpoint associated with the request, set
        /// by callers, FillRequest and CreateACK.
        /// </summary>
        public IPEndPoint RemoteEndPoint { get; set; }

        /// <summary>
        /// Mandatory at Order 2; the constructor's 70 is written unless replaced, and a value of -1
        /// would count as unset and fail the mandatory check.
        /// </summary>
        [SIPHeaderFieldAttribute("Max-Forwards", 2, true)]
        public int MaxForwards { get; set; }

        [SIPHeaderFieldAttribute("Authorization", false)]
        public string Authorization { get; set; }

        [SIPHeaderFieldAttribute("Proxy-Authorization", false)]
        public string ProxyAuthorization { get; set; }

        [SIPHeaderFieldAttribute("Proxy-Require", false)]
        public string ProxyRequire { get; set; }

        /// <summary>
        /// Shares Order 2 with Record-Route and Max-Forwards; among equal Orders, lines follow the
        /// order in which reflection returns the properties.
        /// </summary>
        [SIPHeaderFieldAttribute("Route", 2, false)]
        public SIPRoute[] Routes { get; set; }

        /// <summary>
        /// The parameterless form leaves Method null; Parse fills it in later from the request
        /// line.
        /// </summary>
        public SIPRequest()
        {
            SipVersion = "SIP/2.0";
            MaxForwards = 70;
        }

        public SIPRequest(string strMethod)
            : this()
        {
            Method = strMethod;
        }

        /// <summary>
        /// Returns null when the data yields no header text, as with an empty array.
        /// </summary>
        public static SIPRequest Parse(byte[] byteData)
        {
            string header;
            byte[] body;
            SIPMessage.SplitHeaderAndBody(byteData, out header, out body);

            if (string.IsNullOrEmpty(header)) return null;

            return Parse(header, body);
        }

        /// <summary>
        /// Splits off only the first line, using DefaultNewLine; the rest goes to
        /// SetHeaderFieldsFromString, which detects its own line ending. Returns null for an
        /// unrecognized method or a request line with fewer than two tokens. Exceptions from URI or
        /// header parsing reach the caller, unlike in IsRequest. The body is attached as given and
        /// is not checked against Content-Length.
        /// </summary>
        public static SIPRequest Parse(string strHeader, byte[] byteBody)
        {
            string[] lines = strHeader.Split(new string[] { SIPMessage.DefaultNewLine }, 2, StringSplitOptions.RemoveEmptyEntries);
            if (lines.Length < 1)
                return null;

            string method = null;
            try { method = GetSIPMethodFromRequestLine(lines[0]); }
            catch (Exception) { return null; }

            SIPRequest request = GetSIPRequestByMethod(method);
            if (request == null) return null;

            request.ParseRequestLine(lines[0]);
            if (lines.Length > 1)
                request.SetHeaderFieldsFromString(lines[1]);

            request.Body = byteBody;

            return request;
        }

        /// <summary>
        /// Runs the same checks as Parse up to and including the request line but skips header
        /// parsing; any exception along the way yields false.
        /// </summary>
        public static bool IsRequest(byte[] byteData)
        {
            string header;
            byte[] body;
            SIPMessage.SplitHeaderAndBody(byteData, out header, out body);

            if (string.IsNullOrEmpty(header)) return false;

            string[] lines = header.Split(new string[] { SIPMessage.DefaultNewLine }, 2, StringSplitOptions.RemoveEmptyEntries);
            if (lines.Length < 1)
                return false;

            string method = null;
            try { method = GetSIPMethodFromRequestLine(lines[0]); }
            catch (Exception) { return false; }

            SIPRequest request = GetSIPRequestByMethod(method);
            if (request == null) return false;

            try { request.ParseRequestLine(lines[0]); return true; }
            catch { return false; }
        }

        /// <summary>
        /// Maps a method name, compared in upper case, to a new instance of its request class.
        /// MESSAGE, PRACK and UPDATE get a plain SIPRequest, and any other method yields null.
        /// ParseRequestLine then overwrites Method with the token's original casing.
        /// </summary>
        private static SIPRequest GetSIPRequestByMethod(string strMethod)
        {
            strMethod = strMethod.ToUpper();

            switch (strMethod)
            {
                case "INVITE":
                    return new SIPRequestInvite();
                case "BYE":
                    return new SIPRequestBye();
                case "ACK":
                    return new SIPRequestACK();
                case "INFO":
                    return new SIPRequestInfo();
                case "OPTIONS":
                    return new SIPRequestOptions();
                case "REGISTER":
                    return new SIPRequestRegister();
                case "CANCEL":
                    return new SIPRequestCancel();
                case "NOTIFY":
                    return new SIPRequestNotify();
                case "PUBLISH":
                    return new SIPRequestPublish();
                case "REFER":
                    return new SIPRequestRefer();
                case "SUBSCRIBE":
                    return new SIPRequestSubscribe();
                case "MESSAGE":
                    return new SIPRequest();
                case "PRACK":
                    return new SIPRequest();
                case "UPDATE":
                    return new SIPRequest();
                default:
                    return null;
            }
        }

        /// <summary>
        /// Needs at least two space-separated tokens: "INVITE" alone throws, which callers turn
        /// into null or false. Only the first token is returned.
        /// </summary>
        private static string GetSIPMethodFromRequestLine(string strRequestLine)
        {
            string[] parameters = strRequestLine.Split(new char[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (parameters.Length < 2)
                throw new ArgumentException("Invalid SIP Request Line");
            return parameters[0];
        }

        /// <summary>
        /// The split yields at most three tokens, so the third holds everything after the second
        /// space. SipVersion is reset to SIP/2.0 first, so a two-token line leaves the default
        /// rather than an earlier value.
        /// </summary>
        private void ParseRequestLine(string strRequestLine)
        {
            SipVersion = "SIP/2.0";
            string[] parameters = strRequestLine.Split(new char[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (parameters.Length < 2)
                throw new ArgumentException("Invalid SIP Request Line");

            Method = parameters[0];
            Uri = SIPUri.Parse(parameters[1]);
            if (parameters.Length == 3)
                SipVersion = parameters[2];
        }

        /// <summary>
        /// Copies dialog identity into another request. From and To are rebuilt with the same
        /// address and tag, and CSeq keeps the sequence number but takes the target's Method.
        /// Call-ID, URI, Via and RemoteEndPoint are assigned directly. This request's From, To and
        /// CSeq must be non-null, and request.Method must be set beforehand for CSeq to carry it.
        /// </summary>
        public void FillRequest(SIPRequest request)
        {
            request.CallID = this.CallID;
            request.From = new From() { UserAddress = this.From.UserAddress, Tag = this.From.Tag };
            request.To = new To() { UserAddress = this.To.UserAddress, Tag = this.To.Tag };
            request.CSeq = new CSeq() { Method = request.Method, Sequence = this.CSeq.Sequence };
            request.Uri = this.Uri;
            request.Via = this.Via;
            request.RemoteEndPoint = this.RemoteEndPoint;
        }

    }

    #region sip requests

    public class SIPRequestACK : SIPRequest
    {
        public SIPRequestACK()
            : base("ACK")
        { }

        /// <summary>
        /// Optional here and written at Order 7, right after CSeq.
        /// </summary>
        [SIPHeaderFieldAttribute("Contact", 7, false)]
        public Contact Contact { get; set; }

        /// <summary>
        /// Creates and Acknowledgement for a non success sip response (flow: request, response -> ACK).
        /// epDefault is used as return address of the ACK unless a record route gives another one.
        /// </summary>
        public static SIPRequestACK CreateACK(SIPRequest request, IPEndPoint epDefault)
        {
            // Call-ID and a copy of CSeq made through its copy constructor come from request,
            // while From takes the address and tag of request's To, and To takes those of
            // request's From.
            SIPRequestACK ackRequest = new SIPRequestACK()
            {
                CallID = request.CallID,
                From = new From(),
                To = new To(),
                CSeq = new CSeq(request.CSeq),
            };
            ackRequest.From.Tag = request.To.Tag;
            ackRequest.From.UserAddress = request.To.UserAddress;
            ackRequest.To.Tag = request.From.Tag;
            ackRequest.To.UserAddress = request.From.UserAddress;
            // Only the topmost Via is carried, so request must have at least one Via.
            ackRequest.Via = new Via[] { request.Via[0] };
            ackRequest.CSeq.Method = "ACK";

            // null means no target yet; each routing step below fills it only if the steps before
            // left it null.
            ackRequest.RemoteEndPoint = null;

            // The first Record-Route entry is the next hop. With loose routing the request URI
            // stays that of request; otherwise the route URI becomes the request URI. Route copies
            // the Record-Route entries in their given order. If the route address gives no
            // endpoint, no Route headers are set.
            if (request.RecordRoutes != null && request.RecordRoutes.Length != 0)
            {
                SIPRoute recordRoute = request.RecordRoutes.First();
                ackRequest.RemoteEndPoint = GetEndPointByUri(epDefault, recordRoute.Uri);
                if (ackRequest.RemoteEndPoint != null)
                {
                    if (recordRoute.LooseRouting)
                        ackRequest.Uri = request.Uri;
                    else
                        ackRequest.Uri = recordRoute.Uri;

                    ackRequest.Routes = request.RecordRoutes.Select(r => new SIPRoute(r)).ToArray();
                }
            }

            // Fallback: target epDefault with the original request URI.
            if (ackRequest.RemoteEndPoint == null)
            {
                ackRequest.RemoteEndPoint = epDefault;
                ackRequest.Uri = request.Uri;
            }
            return ackRequest;
        }

        /// <summary>
        /// Creates and Acknowledgement for a success sip response (flow: request, response -> ACK).
        /// The return address is taken from the record routes or the contact of the response, else epDefault is used.
        /// </summary>
        public static SIPRequestACK CreateACK(SIPRequest request, SIPResponse response, IPEndPoint epDefault)
        {
            // From and To come from the response rather than the request, while Call-ID and CSeq
            // come from the request.
            SIPRequestACK ackRequest = new SIPRequestACK()
            {
                CallID = request.CallID,
                From = response.From,
                To = response.To,
                CSeq = new CSeq(request.CSeq),
            };

            ackRequest.Via = new Via[] { request.Via[0] };
            ackRequest.CSeq.Method = "ACK";

            ackRequest.RemoteEndPoint = null;

            // Here the last Record-Route entry is the next hop and Route is the Record-Route list
            // reversed, the opposite of the other overload. With loose routing the request URI is
            // the response's first Contact address if one exists, otherwise the original request
            // URI.
            if (response.RecordRoutes != null && response.RecordRoutes.Length != 0)
            {
                SIPRoute recordRoute = response.RecordRoutes.Last();
                ackRequest.RemoteEndPoint = GetEndPointByUri(epDefault, recordRoute.Uri);
                if (ackRequest.RemoteEndPoint != null)
                {
                    if (recordRoute.LooseRouting)
                    {
                        if (response.Contact != null && response.Contact.Length != 0)
                            ackRequest.Uri = response.Contact[0].UserAddress.Address;
                        else
                            ackRequest.Uri = request.Uri;
                    }
                    else
                        ackRequest.Uri = recordRoute.Uri;

                    ackRequest.Routes = response.RecordRoutes.AsEnumerable().Reverse().Select(r => new SIPRoute(r)).ToArray();
                }
            }

            // If no route produced an endpoint, the response's first Contact address is tried as
            // both the target and the request URI.
            if (ackRequest.RemoteEndPoint == null && response.Contact != null && response.Contact.Length != 0)
            {
                ackRequest.RemoteEndPoint = GetEndPointByUri(epDefault, response.Contact[0].UserAddress.Address);
                if (ackRequest.RemoteEndPoint != null)
                    ackRequest.Uri = response.Contact[0].UserAddress.Address;
            }

            // Last fallback: epDefault with the original request URI.
            if (ackRequest.RemoteEndPoint == null)
            {
                ackRequest.RemoteEndPoint = epDefault;
                ackRequest.Uri = request.Uri;
            }
            return ackRequest;
        }

        /// <summary>
        /// A port of zero or less is replaced by 5060 by assigning uri.Port. An empty host, or a
        /// host and port equal to epDefault's, yields epDefault. Otherwise the host must be an IP
        /// literal, and a name that IPAddress.Parse rejects gives null, so callers move on to their
        /// next option. For epDefault A:5060 and a URI with host A and port 0, epDefault itself is
        /// returned; epDefault must be non-null when the URI has a host.
        /// </summary>
        internal static IPEndPoint GetEndPointByUri(IPEndPoint epDefault, SIPUri uri)
        {
            if (uri.Port <= 0) uri.Port = 5060;

            if (!string.IsNullOrEmpty(uri.HostorIP))
            {
                if (uri.HostorIP != epDefault.Address.ToString() || uri.Port != epDefault.Port)
                { try { return new IPEndPoint(IPAddress.Parse(uri.HostorIP), uri.Port); } catch (Exception) { return null; } }
            }
            return epDefault;
        }
    }

    public class SIPRequestBye : SIPRequest
    {
        public SIPRequestBye()
            : base("BYE")
        { }

        /// <summary>
        /// Mandatory for BYE and written at Order 7.
        /// </summary>
        [SIPHeaderFieldAttribute("Contact", 7, true)]
        public Evtaria.Messaging.SIP.Messages.Contact Contact { get; set; }

        /// <summary>
        /// When absent in parsed text, these optional string headers become empty strings, and
        /// empty values are not written.
        /// </summary>
        [SIPHeaderFieldAttribute("Accept", false)]
        public string Accept { get; set; }

        [SIPHeaderFieldAttribute("Accept-Encoding", false)]
        public string AcceptEncoding { get; set; }

        [SIPHeaderFieldAttribute("Accept-Language", false)]
        public string AcceptLanguage { get; set; }

        [SIPHeaderFieldAttribute("Allow", false)]
        public string Allow { get; set; }
    }

    public class SIPRequestCancel : SIPRequest
    {
        /// <summary>
        /// Adds only the method name; all headers come from SIPRequest and SIPMessage.
        /// </summary>
        public SIPRequestCancel()
            : base("CANCEL")
        { }
    }

    #endregion

}
