/*
 * Parses a raw MIME message from bytes into headers and either a decoded body or a tree of
 * sub-parts, writes it back out as bytes, and turns it into a System.Net.Mail MailMessage. Parse
 * finds the blank line that ends the header block. SetHeadersFromString then fills a
 * case-insensitive map of header name to header list and derives ContentType, ContentDisposition,
 * ContentID, TransferEncoding and Boundary from it. ParseBody uses those values to decode a single
 * body, or to cut the bytes at boundary lines and parse each piece recursively into SubParts.
 * NewLine and HeaderTextEncoding are shared by parsing and output, and each MimeHeader's Index
 * keeps the original header order for GetHeadersAsString.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net.Mime;
using Evtaria.Common.Text;
using System.Linq;
using System.Net.Mail;
using System.Text.RegularExpressions;
using System.IO;
using Evtaria.Common.Conversion;


namespace Evtaria.Messaging.Mime
{

    /// <summary>
    /// One node of a MIME tree: a leaf holds its decoded bytes in Body, while a multipart node
    /// holds its children in SubParts. The same class serves for the whole message and for every
    /// nested part.
    /// </summary>
    public class MimeMessage
    {
        #region ctor

        public MimeMessage()
        {
            // Keys compare without regard to case, so "content-type" and "Content-Type" share one
            // list, which holds every header of that name in the order added.
            this.Headers = new Dictionary<string, List<MimeHeader>>(StringComparer.CurrentCultureIgnoreCase);
            // CRLF is the default for messages built from scratch; SetHeadersFromString replaces
            // it with the line break it finds in parsed headers.
            this.NewLine = "\r\n";
            this.SubParts = new List<MimeMessage>();
            // Encoding.Default depends on the runtime: the system ANSI code page on .NET
            // Framework, UTF-8 on .NET Core and later.
            this.HeaderTextEncoding = Encoding.Default;
        }

        #endregion


        #region new line

        public string NewLine { get; set; }
        #endregion

        #region sub parts

        public List<MimeMessage> SubParts { get; private set; }

        /// <summary>
        /// Start and count are first clamped by CorrectStartPosAndCount, so a start outside the
        /// array becomes 0 and a count that is zero, negative or longer than the array becomes the
        /// whole array length.
        /// </summary>
        public void Parse(byte[] byteMessage, int nStartPos, int nCount)
        {
            CorrectStartPosAndCount(byteMessage.Length, ref nStartPos, ref nCount);

            // The header/body separator is two NewLines, so NewLine must already match the
            // message's line breaks; with the default CRLF, a message using bare LF yields no
            // separator and the call throws.
            byte[] arSeparator = HeaderTextEncoding.GetBytes(NewLine + NewLine);
            // nMaxPos is the last index included, for example start 10 and count 100 give 109.
            int nMaxPos = nStartPos + nCount - 1;

            int nPos = IndexOfBinary(byteMessage, arSeparator, nStartPos, nMaxPos);
            // A result of 0, a blank line at the very start of the array, is handled like no
            // separator at all and also throws.
            if (nPos > 0)
            {
                string strHeader = HeaderTextEncoding.GetString(byteMessage, nStartPos, nPos - nStartPos);
                SetHeadersFromString(strHeader);
                // Skipping the separator makes the body start on the first byte after the blank
                // line; with CRLF and the separator at 50, the body starts at 54 and runs to
                // nMaxPos.
                nPos += arSeparator.Length;

                ParseBody(byteMessage, nPos, nMaxPos - nPos + 1);
            }
            else
            {
                throw new ArgumentException("Could not parse binary message");
            }
        }

        /// <summary>
        /// Writes the headers, a blank line, and then either Body or every sub-part, each opened by
        /// a "--Boundary" line and the whole list closed by "--Boundary--". Sub-parts serialize
        /// themselves recursively. Body bytes are written as stored, with no transfer encoding
        /// applied here.
        /// </summary>
        public byte[] GetMime()
        {
            MemoryStream s = new MemoryStream();
            byte[] bytesHeader = HeaderTextEncoding.GetBytes(GetHeadersAsString());
            s.Write(bytesHeader, 0, bytesHeader.Length);

            // GetHeadersAsString already ends with one NewLine, so this second one forms the blank
            // line between headers and body.
            byte[] bytesNewLine = HeaderTextEncoding.GetBytes(NewLine);
            s.Write(bytesNewLine, 0, bytesNewLine.Length);

            if (IsMultipartMime)
            {
                if (string.IsNullOrEmpty(Boundary))
                {
                    throw new InvalidOperationException("Boundary must not be null or empty for multipart mime messages");
                }
                byte[] arSeparator = HeaderTextEncoding.GetBytes("--" + Boundary);
                byte[] arSeparatorEnd = HeaderTextEncoding.GetBytes("--" + Boundary + "--");

                foreach (MimeMessage sPart in SubParts)
                {
                    // Each part is preceded by the separator and a line break, and followed by its
                    // own line break, so the next separator starts on a fresh line.
                    s.Write(arSeparator, 0, arSeparator.Length);
                    s.Write(bytesNewLine, 0, bytesNewLine.Length);

                    byte[] bytesSubPart = sPart.GetMime();
                    s.Write(bytesSubPart, 0, bytesSubPart.Length);
                    s.Write(bytesNewLine, 0, bytesNewLine.Length);
                }
                s.Write(arSeparatorEnd, 0, arSeparatorEnd.Length);
                s.Write(bytesNewLine, 0, bytesNewLine.Length);
            }
            else
            {
                // A non-multipart message needs Body set before serializing.
                s.Write(Body, 0, Body.Length);
                s.Write(bytesNewLine, 0, bytesNewLine.Length);
            }
            return s.ToArray();
        }

        #endregion

        #region header parsing

        /// <summary>
        /// Each list keeps the headers of one name in insertion order, while MimeHeader.Index
        /// records the order across all names.
        /// </summary>
        private Dictionary<string, List<MimeHeader>> Headers { get; set; }


        public Encoding HeaderTextEncoding { get; set; }

        public ContentType ContentType { get; set; }

        public ContentDisposition ContentDisposition { get; set; }

        public string ContentID { get; set; }

        public TransferEncoding TransferEncoding { get; set; }

        public string Boundary { get; set; }

        /// <summary>
        /// True only when the media type begins with "multipart/", for example "multipart/mixed"; a
        /// null ContentType or media type counts as single-part.
        /// </summary>
        public bool IsMultipartMime
        {
            get
            {
                if (ContentType != null && ContentType.MediaType != null)
                {
                    return ContentType.MediaType.StartsWith("multipart/");
                }
                return false;
            }
        }


        /// <summary>
        /// Clears the existing headers, detects NewLine, unfolds continuation lines, splits into
        /// single headers numbered in order, and then derives the content fields. Each call
        /// replaces all earlier headers. ContentType always falls back to text/plain when missing
        /// or unparsable.
        /// </summary>
        public void SetHeadersFromString(string strHeaders)
        {
            //reset
            Headers.Clear();
            if (string.IsNullOrEmpty(strHeaders)) { return; }

            //set the new line
            string[] arNewLines = { "\r\n", "\n", "\r" };
            foreach (string strNewLine in arNewLines)
            {
                if (strHeaders.IndexOf(strNewLine) >= 0)
                {
                    NewLine = strNewLine; break;
                }
            }

            //correct the headers 
            strHeaders = UnfoldHeader(strHeaders);

            //add all headers
            string[] arHeaderLines = strHeaders.Split(new string[] { NewLine }, StringSplitOptions.RemoveEmptyEntries);

            int nIndex = 0;
            foreach (string s in arHeaderLines)
            {
                var header = new MimeHeader(s);
                // Index counts from 0 in the order of the header lines; GetHeadersAsString sorts
                // on it to keep the original sequence.
                header.Index = nIndex++;
                AddHeader(header);
            }

            //try to get the content type
            try
            {
                string strContentType = this.GetFirstHeaderValueAndAttributes("Content-Type");

                // Spaces are removed before parsing, so "text/plain; charset=utf-8" becomes
                // "text/plain;charset=utf-8". A missing header gives null, and the Replace call
                // then throws into the fallback below.
                ContentType = new ContentType(strContentType.Replace(" ", ""));
            }
            catch
            {
                // After this method ContentType is never null, which IsAttachment,
                // FindFirstPartByMediaType and GetAsMail rely on.
                ContentType = new ContentType("text/plain");
            }

            //try to get the content disposition

            try
            {
                string strContentDisp = this.GetFirstHeaderValueAndAttributes("Content-Disposition");
                // When there is no Content-Disposition header, the property keeps whatever value
                // it had before; only a parse failure sets it to null.
                if (!string.IsNullOrEmpty(strContentDisp))
                {
                    ContentDisposition = new ContentDisposition(strContentDisp);
                }
            }
            catch
            {
                ContentDisposition = null;
            }

            //try to get the content id
            ContentID = this.GetFirstHeaderValue("Content-ID");
            if (!string.IsNullOrEmpty(ContentID))
            {
                // Angle brackets are stripped, so "<part1@host>" becomes "part1@host".
                ContentID = ContentID.Replace("<", "").Replace(">", "");
            }
            //try to get the transfer encoding
            string strTransferEncoding = GetFirstHeaderValue("Content-Transfer-Encoding");
            // Content-Transfer-Encoding is preferred, and Transfer-Encoding is used only when the
            // first is missing or empty.
            if (string.IsNullOrEmpty(strTransferEncoding))
            {
                strTransferEncoding = GetFirstHeaderValue("Transfer-Encoding");
            }
            TransferEncoding = TransferEncoding.Unknown;
            if (!string.IsNullOrEmpty(strTransferEncoding))
            {
                
                //7bit => 7Bit 
                strTransferEncoding = strTransferEncoding.Replace("-", "");
                // Hyphens are removed so "quoted-printable" becomes "quotedprintable", which
                // matches QuotedPrintable when case is ignored; a value EnumHelper cannot match
                // leaves the Unknown fallback passed in.
                TransferEncoding = EnumHelper.ParseToEnum<TransferEncoding>(strTransferEncoding, true, TransferEncoding.Unknown);
            }

            //boundary

            if (IsMultipartMime)
            {
                // The boundary is read as an attribute of Content-Type, with brackets trimmed;
                // ParseBody and GetMime both depend on it. A single-part message leaves Boundary
                // unchanged.
                Boundary = GetFirstHeaderAttributeValue("Content-Type", "boundary", true);
            }
        }


        /// <summary>
        /// A line starting with a space or tab continues the previous header and is appended
        /// straight after it with no break, keeping its leading whitespace. Every other line gets
        /// NewLine in front of it. For example, "Subject: a", NewLine, " b" becomes NewLine
        /// followed by "Subject: a b". Blank lines are dropped by the split.
        /// </summary>
        private string UnfoldHeader(string strHeaders)
        {
            //fix folded lines
            string[] arHeaderLines = strHeaders.Split(new string[] { NewLine }, StringSplitOptions.RemoveEmptyEntries);
            StringBuilder sbNewHeaders = new StringBuilder();

            foreach (string s in arHeaderLines)
            {
                if (!(s.StartsWith(" ") || s.StartsWith("\t"))) { sbNewHeaders.Append(NewLine); }
                sbNewHeaders.Append(s);
            }
            return sbNewHeaders.ToString();
        }


        /// <summary>
        /// Builds the header block in Index order, one RawHeader per line, and ends it with exactly
        /// one NewLine.
        /// </summary>
        public string GetHeadersAsString()
        {
            StringBuilder sb = new StringBuilder();

            //fix the sort order of the headers
            List<MimeHeader> arHeaders2Dump = new List<MimeHeader>();
            var nPropIdx = 0;
            // The loop runs until every individual header is collected. It relies on each Index
            // being found for the loop to make progress.
            while (arHeaders2Dump.Count < Headers.Values.Sum(h => h.Count))
            {
                // Each pass scans every header for the current Index, so the work grows with the
                // header count times the highest Index; headers that share an Index are emitted
                // together.
                foreach (var headers in Headers.Values)
                {
                    foreach (var mimeHeader in headers)
                    {
                        if (mimeHeader.Index == nPropIdx)
                        {
                            arHeaders2Dump.Add(mimeHeader);
                        }
                    }
                }
                nPropIdx++;
            }

            int nIndex = 0;

            foreach (var valueList in arHeaders2Dump)
            {
                // After sorting, indexes are renumbered 0, 1, 2 and so on, closing any gaps, so
                // later calls start from a compact sequence.
                valueList.Index = nIndex++;
                // Headers with an empty Value are left out of the text but still take part in the
                // renumbering.
                if (!string.IsNullOrEmpty(valueList.Value))
                {
                    valueList.RemoveEmptyAttributes();
                    if (sb.Length > 0)
                    {
                        sb.Append(this.NewLine);
                    }
                    sb.Append(valueList.RawHeader);
                }
            }
            // Trailing breaks are trimmed and one NewLine is appended, so a message with no
            // headers yields just NewLine.
            return sb.ToString().TrimEnd('\r', '\n') + this.NewLine;
        }

        /// <summary>
        /// Plain text replacement of every occurrence in the RawHeader of all headers, whatever
        /// their name.
        /// </summary>
        public void ReplacePlaceHolderInHeaders(string strPlaceHolder, string strValue)
        {
            foreach (List<MimeHeader> dict in Headers.Values)
            {
                foreach (var valueList in dict)
                {
                    valueList.RawHeader = valueList.RawHeader.Replace(strPlaceHolder, strValue);
                }
            }
        }

        /// <summary>
        /// When the name exists, only the first header of that name is changed, and any further
        /// headers with that name stay as they are; otherwise a new "Name: value" header is
        /// appended.
        /// </summary>
        public void SetHeaderValue(string strHeaderName, string strValue)
        {
            List<MimeHeader> header = GetHeaders(strHeaderName);
            if (header != null)
            {
                header[0].Value = strValue; return;
            }
            AddHeader(string.Format("{0}: {1}", strHeaderName, strValue));
        }

        /// <summary>
        /// Returns the stored list itself, so changes made by the caller change the message's
        /// headers; the result is null when the name is absent.
        /// </summary>
        public List<MimeHeader> GetHeaders(string strHeaderName)
        {
            if (Headers.ContainsKey(strHeaderName))
            {
                return Headers[strHeaderName];
            }
            return null;
        }

        public MimeHeader GetFirstHeader(string strHeaderName)
        {
            var headers = GetHeaders(strHeaderName);

            if (headers != null)
            {
                return headers[0];
            }

            return null;
        }

        /// <summary>
        /// The list is created on first use under the header's name, so the first header added
        /// decides the key's casing; Index is not set here.
        /// </summary>
        public void AddHeader(MimeHeader header)
        {
            var headers = GetHeaders(header.Name);
            if (headers == null)
            {
                headers = new List<MimeHeader>();
                Headers[header.Name] = headers;
            }
            headers.Add(header);
        }

        public void AddHeader(string strHeaderRaw)
        {
            AddHeader(new MimeHeader(strHeaderRaw));
        }

        /// <summary>
        /// Returns the first header value
        /// </summary>
        /// <param name="strHeaderName"></param>
        /// <returns></returns>
        public string GetHeaderValue(string strHeaderName)
        {
            return GetFirstHeaderValue(strHeaderName);
        }

        /// <summary>
        /// Returns the first header value and attributes
        /// </summary>
        /// <param name="strHeaderName"></param>
        /// <returns></returns>
        public string GetFirstHeaderValueAndAttributes(string strHeaderName)
        {
            var mimeHeader = GetFirstHeader(strHeaderName);
            if (mimeHeader != null)
            {
                return mimeHeader.ValueAndAttributes;
            }
            return null;
        }
        /// <summary>
        /// Returns the first header value without attirbutes
        /// </summary>
        /// <param name="strHeaderName"></param>
        /// <returns></returns>
        public string GetFirstHeaderValue(string strHeaderName)
        {
            return GetFirstHeaderValue(strHeaderName, false);
        }

        /// <summary>
        /// Returns the first header value without attirbutes
        /// </summary>
        /// <param name="strHeaderName"></param>
        /// /// <param name="bTrimBrakets"></param>
        /// <returns></returns>
        public string GetFirstHeaderValue(string strHeaderName, bool bTrimBrakets)
        {

            var mimeHeader = this.GetFirstHeader(strHeaderName);

            if (mimeHeader != null)
            {
                return mimeHeader.GetValue(bTrimBrakets);
            }

            return null;
        }

        /// <summary>
        /// gets the first header value attribute
        /// </summary>
        /// <param name="strHeaderName"></param>
        /// <param name="strAttributeName"></param>
        /// <param name="bTrimBrakets"></param>
        /// <returns></returns>
        public string GetHeaderAttributeValue(string strHeaderName, string strAttributeName, bool bTrimBrakets)
        {
            return GetFirstHeaderAttributeValue(strHeaderName, strAttributeName, bTrimBrakets);
        }
        /// <summary>
        /// gets the first header value attribute
        /// </summary>
        /// <param name="strHeaderName"></param>
        /// <param name="strAttributeName"></param>
        /// <param name="bTrimBrakets"></param>
        /// <returns></returns>
        public string GetFirstHeaderAttributeValue(string strHeaderName, string strAttributeName, bool bTrimBrakets)
        {

            var mimeHeader = this.GetFirstHeader(strHeaderName);

            if (mimeHeader != null)
            {

                return mimeHeader.GetAttributeValue(strAttributeName, bTrimBrakets);
            }
            return null;
        }

        /// <summary>
        /// try to gget the header value.
        /// </summary>
        /// <param name="strHeaderName"></param>
        /// <param name="strHeaderValue"></param>
        /// <param name="bAllowEmptyValue"></param>
        /// <returns>true if found. false if not</returns>
        public bool TryGetHeaderValue(string strHeaderName, ref string strHeaderValue, bool bAllowEmptyValue)
        {
            return TryGetFirstHeaderValue(strHeaderName, ref strHeaderValue, bAllowEmptyValue);

        }

        /// <summary>
        /// try to gget the header value.
        /// </summary>
        /// <param name="strHeaderName"></param>
        /// <param name="strHeaderValue"></param>
        /// <param name="bAllowEmptyValue"></param>
        /// <returns>true if found. false if not</returns>
        public bool TryGetFirstHeaderValue(string strHeaderName, ref string strHeaderValue, bool bAllowEmptyValue)
        {
            var mimeHeader = this.GetFirstHeader(strHeaderName);
            if (mimeHeader != null)
            {
                string s = mimeHeader.Value;
                if (!string.IsNullOrEmpty(s))
                {
                    strHeaderValue = s; return true;
                }
                else if (bAllowEmptyValue)
                {
                    strHeaderValue = "";
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// gets all available header names.
        /// </summary>
        /// <returns></returns>
        public List<string> GetHeaderNames()
        {
            // Keys come back in the casing of the first header added under each name.
            return Headers.Keys.ToList();
        }
        /// <summary>
        /// Removes a header.
        /// </summary>
        /// <param name="name"></param>
        /// <returns>true: header was found and removed. false: no such header found</returns>
        public bool RemoveHeader(string name)
        {
            if (!Headers.ContainsKey(name))
            {
                return false;
            }
            // Removes every header of that name at once.
            Headers.Remove(name);
            return true;
        }

        #endregion

        #region body parsing

        /// <summary>
        /// gets the body (byte-data).
        /// -only for simple mime parts-
        /// </summary>
        public byte[] Body { get; set; }

        /// <summary>
        /// gets the body as string.
        /// -only for simple text mime parts-
        /// </summary>
        public string BodyAsString
        {
            // Decoded with the part's charset when that charset is known, otherwise with
            // Encoding.Default, and trimmed by DecodeToString.
            get
            {
                if (IsMultipartMime) { return null; }
                return DecodeToString(Body, ContentType, Encoding.Default);
            }
        }

        /// <summary>
        /// Decodes a single part according to TransferEncoding, or splits a multipart body at
        /// boundary lines into parsed sub-parts.
        /// </summary>
        private void ParseBody(byte[] bytesBody, int nStartPos, int nCount)
        {
            if (!IsMultipartMime)
            {
                if (TransferEncoding == TransferEncoding.QuotedPrintable)
                {
                    string s = Encoding.ASCII.GetString(bytesBody, nStartPos, nCount);
                    // Quoted-printable and base64 text is read as ASCII, and surrounding breaks
                    // and spaces are trimmed before decoding.
                    s = s.Trim('\r', '\n', ' ');
                    Body = StringHelper.DecodeQuotedPrintable(s);
                }
                else if (TransferEncoding == TransferEncoding.Base64)
                {
                    string s = Encoding.ASCII.GetString(bytesBody, nStartPos, nCount);
                    s = s.Trim('\r', '\n', ' ');
                    Exception firstEx = null;
                    // When decoding fails, the text is cut at its last "\r\n\r\n" and tried again.
                    // This drops trailing blocks set apart by a blank line, for example valid
                    // base64 followed by a blank line and a non-base64 trailer. When no earlier
                    // blank line is left, the first exception is rethrown. Only CRLF blank lines
                    // are searched here, whatever NewLine is.
                    while (true)
                    {
                        try
                        {
                            Body = Convert.FromBase64String(s); break;
                        }
                        catch (Exception ex)
                        {
                            if (firstEx == null)
                            {
                                firstEx = ex;
                            }
                            int nPos = s.LastIndexOf("\r\n\r\n");
                            if (nPos > 0)
                            {
                                s = s.Substring(0, nPos).Trim('\r', '\n', ' ');
                            }
                            else
                            {
                                throw firstEx;
                            }
                        }
                    }
                }
                else
                {
                    // Any other transfer encoding is copied byte for byte.
                    Body = new byte[nCount];
                    Array.Copy(bytesBody, nStartPos, Body, 0, nCount);
                }
            }
            else
            {
                // The separator includes NewLine, so it matches only delimiter lines; the closing
                // "--Boundary--" line is searched for separately.
                byte[] arSeparator = this.HeaderTextEncoding.GetBytes("--" + this.Boundary + NewLine);
                byte[] arSeparatorEnd = this.HeaderTextEncoding.GetBytes("--" + this.Boundary + "--");
                int nMaxPos = nStartPos + nCount - 1;
                bool bFinished = false;

                int nPos1 = IndexOfBinary(bytesBody, arSeparator, nStartPos, nMaxPos);

                // Each pass takes the bytes from just after one separator up to the next one as a
                // part. Once no further normal separator exists, the closing separator ends the
                // last part and the loop. If the closing separator is missing, the trailing piece
                // is not added. Bytes before the first separator and after the closing one are
                // ignored, and the line break before each separator stays at the end of the
                // preceding part's bytes.
                while (nPos1 >= 0 && !bFinished)
                {
                    int nPos2 = nPos1 + arSeparator.Length;
                    nPos1 = IndexOfBinary(bytesBody, arSeparator, nPos2, nMaxPos);

                    //ferig
                    if (nPos1 < 0)
                    {
                        nPos1 = IndexOfBinary(bytesBody, arSeparatorEnd, nPos2, nMaxPos);
                        bFinished = nPos1 > 0;
                    }
                    if (nPos1 > 0)
                    {
                        MimeMessage mPart = new MimeMessage();
                        // The child needs NewLine before Parse, because Parse uses it to find the
                        // part's header separator; SetHeadersFromString then detects it again from
                        // the part's own headers.
                        mPart.NewLine = NewLine;
                        // Every part must contain a blank line ending its headers, or Parse throws
                        // and the exception leaves this method.
                        mPart.Parse(bytesBody, nPos2, nPos1 - nPos2);
                        SubParts.Add(mPart);
                    }
                }
            }
        }

        /// <summary>
        /// test wheter the mime part refers to an attachment.
        /// </summary>
        public bool IsAttachment
        {
            // A part counts as an attachment when its Content-Type has a name parameter or its
            // Content-Disposition has a file name; ContentType must not be null here.
            get
            {
                if (!string.IsNullOrEmpty(ContentType.Name))
                {
                    return true;
                }
                if (ContentDisposition != null && !string.IsNullOrEmpty(ContentDisposition.FileName))
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// gets attachment parts. Works recursive
        /// - returns this part if it is an attachmetn.
        /// </summary>
        public List<MimeMessage> GetAttachmentParts()
        {
            List<MimeMessage> results = new List<MimeMessage>();

            if (!IsMultipartMime)
            {
                if (IsAttachment) { results.Add(this); }
            }
            else
            {
                foreach (var subPart in SubParts)
                {
                    results.AddRange(subPart.GetAttachmentParts());
                }
            }
            return results;
        }
        #endregion

        #region find media parts

        /// <summary>
        /// returns the first part refering to a media type.
        /// </summary>
        /// <param name="strMainType">text, image, multipart, ...</param>
        /// <param name="strSubType">plain, html, ...</param>
        /// <param name="bIsAttachment">optional paremeter. if given, it must comply to the IsAttachment property</param>
        /// <returns></returns>
        public MimeMessage FindFirstPartByMediaType(string strMainType, string strSubType, bool? bIsAttachment)
        {
            if (!IsMultipartMime)
            {
                if (!bIsAttachment.HasValue || bIsAttachment.Value == IsAttachment)
                {
                    if (string.IsNullOrEmpty(strSubType))
                    {
                        if (ContentType.MediaType.StartsWith(strMainType, StringComparison.CurrentCultureIgnoreCase))
                        {
                            return this;
                        }
                    }
                    else
                    {
                        if (ContentType.MediaType.Equals(strMainType + "/" + strSubType, StringComparison.CurrentCultureIgnoreCase))
                        {
                            return this;
                        }
                    }
                }
                return null;
            }
            foreach (var subPart in SubParts)
            {
                MimeMessage foundResult = subPart.FindFirstPartByMediaType(strMainType, strSubType, bIsAttachment);
                if (foundResult != null)
                {
                    return foundResult;
                }
            }

            return null;
        }

        #endregion

        #region mail message

        //see wikipeadia MIME
        //https://en.wikipedia.org/wiki/MIME
        public MailMessage GetAsMail(bool bPreferHTML)
        {
            MailMessage mail = new MailMessage();

            //transfer the headers
            foreach (var list in Headers.Values)
            {
                var header = list[0];
                if (!string.IsNullOrEmpty(header.Name) && !string.IsNullOrEmpty(header.ValueAndAttributes))
                {
                    mail.Headers.Add(header.Name, header.ValueAndAttributes);
                }
            }

            //populate
            mail.From = GetFirstHeaderAsMailAddress("From");
            // The MailAddress constructor throws FormatException on a malformed address, and that
            // exception leaves this method.
            mail.Sender = GetFirstHeaderAsMailAddress("Sender");
            // Mono's MailMessage takes no null Reply-To, so it is set only where the mail has one.
            MailAddress replyTo = GetFirstHeaderAsMailAddress("Reply-To");
            if (replyTo != null)
                mail.ReplyTo = replyTo;

            foreach (MailAddress mailAddr in GetHeaderAsMailAddresses("To"))
            {
                mail.To.Add(mailAddr);
            }
            foreach (MailAddress mailAddr in GetHeaderAsMailAddresses("CC"))
            {
                mail.CC.Add(mailAddr);
            }

            string strSubject = GetFirstHeaderValueAndAttributes("Subject");
            if (!string.IsNullOrEmpty(strSubject))
            {
                //- fix subject bug (missing colon after some utf-8 bytes at beginning of string...)
                strSubject = TryDecodeTextWithSignature(strSubject, strSubject);


                // MailMessage.Subject rejects CR and LF, so these are removed after decoding; a
                // subject that fails to decode stays as it was.
                strSubject = strSubject.Replace("\r", "");
                strSubject = strSubject.Replace("\n", "");
                mail.Subject = strSubject;
            }

            // The first non-empty value among X-Priority, X-MSMail-Priority and Importance is
            // parsed with Normal as the fallback; when all three are missing, the MailMessage
            // default stays.
            string strPrio = GetFirstHeaderValue("X-Priority");
            if (string.IsNullOrEmpty(strPrio))
            {
                strPrio = GetFirstHeaderValue("X-MSMail-Priority");
            }
            if (string.IsNullOrEmpty(strPrio))
            {
                strPrio = GetFirstHeaderValue("Importance");
            }
            if (!string.IsNullOrEmpty(strPrio))
            {
                mail.Priority = EnumHelper.ParseToEnum<MailPriority>(strPrio, MailPriority.Normal);
            }

            //Get the body
            MimeMessage msgBody = null;
            // Non-attachment parts are searched first, then attachments. text/plain is taken
            // unless bPreferHTML is set and a text/html part with non-empty text exists. For
            // example, with bPreferHTML and both kinds present outside attachments, HTML wins in
            // the first pass.
            foreach (bool bIsAttachment in new bool[] { false, true })
            {
                msgBody = this.FindFirstPartByMediaType("text", "plain", bIsAttachment);
                if (bPreferHTML)
                {
                    MimeMessage msgBodyHtml = FindFirstPartByMediaType("text", "html", bIsAttachment);
                    if (msgBodyHtml != null && !string.IsNullOrEmpty(msgBodyHtml.BodyAsString))
                    {
                        msgBody = msgBodyHtml;
                    }
                }
                if (msgBody != null) { break; }
            }
            // When no plain or HTML part exists, the first text part of any subtype is used,
            // non-attachments first.
            if (msgBody == null)
            {
                //one of the first text parts
                msgBody = FindFirstPartByMediaType("text", null, false);
                if (msgBody == null)
                {
                    msgBody = FindFirstPartByMediaType("text", null, true);
                }
            }
            if (msgBody != null)
            {
                // IsBodyHtml follows the media type suffix; an unknown charset name is ignored and
                // leaves the default BodyEncoding.
                mail.IsBodyHtml = msgBody.ContentType.MediaType.EndsWith("html", StringComparison.CurrentCultureIgnoreCase);
                mail.Body = msgBody.BodyAsString;
                if (msgBody.ContentType.CharSet != null)
                {
                    try
                    {
                        mail.BodyEncoding = Encoding.GetEncoding(msgBody.ContentType.CharSet);
                    }
                    catch
                    { }
                }
            }

            if (IsMultipartMime)
            {
                MimeMessage mpartMsg = null;
                if (this.ContentType.MediaType.EndsWith("alternative", StringComparison.CurrentCultureIgnoreCase))
                {
                    //we (TopMime) are the multi part Message we have to subtract the messages from
                    mpartMsg = this;
                }
                else
                {
                    //we have to find the next multipart message part in order to subtract the messages from
                    mpartMsg = this.FindFirstPartByMediaType("multipart", "alternative", false);
                }

                if (mpartMsg != null)
                {
                    // Each child becomes an AlternateView. A leaf with a non-empty Body uses its
                    // decoded bytes; any other child uses its full serialized MIME, headers
                    // included. A failure on one child is swallowed, so the remaining views are
                    // still added.
                    foreach (MimeMessage msg in mpartMsg.SubParts)
                    {
                        try
                        {
                            MemoryStream bodyStream = new MemoryStream();

                            if (msg.Body != null && msg.Body.Length > 0 && !msg.IsMultipartMime)
                            {
                                bodyStream.Write(msg.Body, 0, msg.Body.Length);
                            }
                            else
                            {
                                byte[] arMime = msg.GetMime();
                                if (arMime == null || arMime.Length == 0) { continue; }
                                bodyStream.Write(arMime, 0, arMime.Length);
                            }
                            bodyStream.Position = 0;
                            AlternateView alternateView = new AlternateView(bodyStream, msg.ContentType);
                            if (msg.TransferEncoding != TransferEncoding.Unknown)
                            {
                                alternateView.TransferEncoding = msg.TransferEncoding;
                            }

                            string contentID = msg.GetFirstHeaderValueAndAttributes("Content-ID");

                            if (!string.IsNullOrEmpty(contentID))
                            {
                                contentID = contentID.Replace("<", "").Replace(">", "");
                                if (!string.IsNullOrEmpty(contentID))
                                {
                                    alternateView.ContentId = contentID;
                                }
                            }

                            mail.AlternateViews.Add(alternateView);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }

                //now add the attachments
                foreach (MimeMessage mpart in GetAttachmentParts())
                {
                    mail.Attachments.Add(mpart.GetAsAttachment());
                }
            }

            return mail;
        }

        /// <summary>
        /// gets the attachment for the specified mime part
        /// </summary>
        public Attachment GetAsAttachment()
        {
            MemoryStream mStream = new MemoryStream();
            mStream.Write(this.Body, 0, this.Body.Length);
            mStream.Position = 0;
            Attachment att = new Attachment(mStream, new ContentType(this.ContentType.ToString()));
            if (this.TransferEncoding != TransferEncoding.Unknown)
            {
                att.TransferEncoding = this.TransferEncoding;
            }
            if (!string.IsNullOrEmpty(this.ContentID))
            {
                att.ContentId = this.ContentID;
            }

            if (this.ContentDisposition != null)
            {

                //copy content disposition
                foreach (string dispArg in this.ContentDisposition.Parameters.Keys)
                {
                    try
                    {
                        att.ContentDisposition.Parameters[dispArg] = this.ContentDisposition.Parameters[dispArg];
                    }
                    catch { }
                }
                // Attachment.Name reflects the content type's name parameter, so the disposition
                // file name is used only when that is empty.
                if (string.IsNullOrEmpty(att.Name))
                {
                    att.Name = this.ContentDisposition.FileName;
                }
            }

            // When the name is null or decoding throws, "Attachment_" followed by a new GUID is
            // used instead.
            att.Name = TryDecodeTextWithSignature(att.Name, "Attachment_" + Guid.NewGuid().ToString());


            return att;
        }

        /// <summary>
        /// tries to decode an utf-8 string. if not the default value is returned.
        /// </summary>
        /// <param name="strText"></param>
        /// <param name="strDefault"></param>
        /// <returns></returns>
        public static string TryDecodeTextWithSignature(string strText, string strDefault)
        {
            if (strText == null) { return strDefault; }
            try
            {
                return StringHelper.DecodeTextWithSignature(strText);
            }
            catch
            {
                return strDefault;
            }
        }
        /// <summary>
        /// Returns null for a missing or empty header; a malformed address makes the MailAddress
        /// constructor throw.
        /// </summary>
        public MailAddress GetFirstHeaderAsMailAddress(string strHeaderName)
        {
            string strValue = GetFirstHeaderValue(strHeaderName);
            if (string.IsNullOrEmpty(strValue)) { return null; }

            return new MailAddress(strValue);
        }

        /// <summary>
        /// A lazy iterator: nothing runs until enumerated, so a FormatException from MailAddress
        /// appears during the caller's loop. Every header of the name is read, and each
        /// comma-separated item becomes one address. For example, "Doe, J" &lt;a@x&gt;, b@y gives
        /// two items, and empty items are skipped.
        /// </summary>
        public IEnumerable<MailAddress> GetHeaderAsMailAddresses(string strHeaderName)
        {
            var mimeHeaders = GetHeaders(strHeaderName);
            if (mimeHeaders != null)
            {
                for (var index = 0; index < mimeHeaders.Count; index++)
                {
                    var mimeHeader = mimeHeaders[index];
                    string strValue = mimeHeader.Value;

                    string[] elems = null;
                    try
                    {
                        // Splits on commas that are outside double quotes, so commas inside
                        // double-quoted display names do not split the value.
                        elems = Regex.Split(strValue, @",(?=(?:[^""]*""[^""]*"")*[^""]*$)");
                    }
                    catch
                    {
                    }
                    if (elems != null && elems.Length > 0)
                    {
                        foreach (string e in elems)
                        {
                            if (!String.IsNullOrEmpty(e))
                            {
                                yield return new MailAddress(e);
                            }
                        }
                    }
                    else
                    {
                        yield return new MailAddress(strValue);
                    }
                }
            }
        }
        #endregion

        #region static methods

        /// <summary>
        /// searches for bytesSeparator from nMinPos. if nothing is found -1 is returned.
        /// </summary>
        /// <param name="bytesInput"></param>
        /// <param name="bytesSeparator"></param>
        /// <param name="nMinPos"></param>
        /// <returns></returns>
        public static int IndexOfBinary(byte[] bytesInput, byte[] bytesSeparator, int nMinPos)
        {
            // Searches up to the last byte of the array.
            return IndexOfBinary(bytesInput, bytesSeparator, nMinPos, bytesInput.Length - 1);
        }

        /// <summary>
        /// searches for bytesSeparator from nMinPos to nMaxPos. if nothing is found -1 is returned.
        /// </summary>
        /// <param name="bytesInput"></param>
        /// <param name="byteSeparator"></param>
        /// <param name="nMinPos"></param>
        /// <param name="nMaxPos"></param>
        /// <returns></returns>
        public static int IndexOfBinary(byte[] bytesInput, byte[] bytesSeparator, int nMinPos, int nMaxPos)
        {
            // The scan keeps a count of separator bytes matched so far and resets it on a
            // mismatch. When the count reaches the separator length at n, the start index n - len
            // + 1 is returned; a 4-byte separator completing at 53 gives 50.
            CorrectMinPosAndMaxPos(bytesInput.Length, ref nMinPos, ref nMaxPos);

            int nVglLen = bytesSeparator.Length;
            int nVglCounter = 0;

            for (int n = nMinPos; n <= nMaxPos; n++)
            {
                if (bytesInput[n] == bytesSeparator[nVglCounter])
                {
                    nVglCounter++;
                    if (nVglCounter == nVglLen)
                    {
                        return n - nVglLen + 1;
                    }
                }
                else
                {
                    nVglCounter = 0;
                }
            }
            return -1;
        }

        /// <summary>
        /// searches the separator reverse
        /// </summary>
        /// <param name="bytesInput"></param>
        /// <param name="bytesSeparator"></param>
        /// <param name="nMinPos"></param>
        /// <param name="nMaxPos"></param>
        /// <returns></returns>
        public static int IndexOfBinaryReverse(byte[] bytesInput, byte[] bytesSeparator, int nMinPos, int nMaxPos)
        {
            // Walks from nMaxPos down to nMinPos, comparing against the separator from its last
            // byte backward, and returns the position where the separator's first byte matched.
            CorrectMinPosAndMaxPos(bytesInput.Length, ref nMinPos, ref nMaxPos);


            int nVglCounter = bytesSeparator.Length - 1;

            for (int n = nMaxPos; n >= nMinPos; n--)
            {
                if (bytesInput[n] == bytesSeparator[nVglCounter])
                {
                    nVglCounter--;
                    if (nVglCounter == -1)
                    {
                        return n;
                    }
                }
            }
            return -1;
        }


        #endregion


        #region help methods

        /// <summary>
        /// Example with length 100: start -5 becomes 0 and count 0 becomes 100; a start equal to
        /// the length is kept.
        /// </summary>
        private static void CorrectStartPosAndCount(int nLength, ref int nStartPos, ref int nCount)
        {
            //check startPos
            if (nStartPos < 0 || nStartPos > nLength) { nStartPos = 0; }

            //check count
            if (nCount <= 0 || nCount > nLength) { nCount = nLength; }
        }

        /// <summary>
        /// A nMaxPos of 0 is treated like a negative one and widened to the end, so with length 100
        /// it becomes 99; a start past the end becomes 0.
        /// </summary>
        private static void CorrectMinPosAndMaxPos(int nLength, ref int nMinPos, ref int nMaxPos)
        {
            if (nMinPos < 0 || nMinPos > nLength) { nMinPos = 0; }
            if (nMaxPos <= 0 || nMaxPos > nLength - 1) { nMaxPos = nLength - 1; }
        }

        /// <summary>
        /// Uses the content type's charset when Encoding.GetEncoding accepts it, so "utf-8" gives
        /// UTF-8, while an unknown name falls back to encDefault. Spaces, CR, LF and tabs are
        /// trimmed from both ends.
        /// </summary>
        public static string DecodeToString(byte[] byteContent, ContentType contentType, Encoding encDefault)
        {
            Encoding enc = encDefault;
            if (!string.IsNullOrEmpty(contentType.CharSet))
            {
                try
                {
                    enc = Encoding.GetEncoding(contentType.CharSet);
                }
                catch
                { }
            }
            return enc.GetString(byteContent).Trim(' ', '\r', '\n', '\t');
        }
        #endregion
    }
}
