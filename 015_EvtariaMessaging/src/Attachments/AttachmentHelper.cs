/*
 * Builds a multipart MIME package from the attachments listed in an XML message and turns it into
 * one of three forms: file parameters on an outgoing POST request, item elements inside the XML
 * message, or a managed MimeMessage. GetMimeAttachments is the first step for all three. It
 * resolves relative file paths against AttachmentsFolder and writes the resolved list back into
 * the XML, can add the message body as a text part, and picks a related or mixed content type
 * depending on whether a SMIL part exists. Going the other way, SaveMimePartsRecursive writes a
 * parsed message's parts to disk, and FindFirstTextPart with TextDecodeMimeBody finds and decodes
 * readable text.
 */
using System;
using System.Reflection;
using System.Text;
using System.Runtime.InteropServices;

using Evtaria.Common.Text;
using Evtaria.Common.Conversion;
using Evtaria.Xml;
using Evtaria.Web;
using Evtaria.Messaging.Mime;

using ComMMTools;

namespace Evtaria.Messaging.Attachments
{
    /// <summary>
    /// The only state is the attachments folder. It must be set whenever relative attachment paths
    /// occur, since it is prefixed to them, and before SaveMimePartsRecursive can write anything.
    /// </summary>
    public class AttachmentHelper
    {
        private const bool SEPARATE_MM7_DIME_ATTACHMENTS = true;

        /// <summary>
        /// Base folder used both to resolve relative attachment paths and as the root
        /// SaveMimePartsRecursive writes under; a trailing backslash is optional in both places.
        /// </summary>
        private string m_strAttachmentsFolder;
        public string AttachmentsFolder
        {
            get
            {
                return m_strAttachmentsFolder;
            }
            set
            {
                m_strAttachmentsFolder = value;
            }
        }

        public AttachmentHelper()
        {
        }

        public AttachmentHelper(string strAttachmentsFolder)
        {
            this.m_strAttachmentsFolder = strAttachmentsFolder;
        }

        /// <summary>
        /// Adds each generated part to the request as a separate file parameter rather than posting
        /// the multipart text. With bAddSmilStartAsParameter, a Start parameter names the SMIL part
        /// as cid: followed by its ID without brackets; when there is no SMIL part the value is
        /// just cid:.
        /// </summary>
        public void AddFileAttachmentsToPostRequest(CPostWebRequest postWebRequest, CXMLMessage xmlMessage, string strAttContentID, bool bAddSmilStartAsParameter, bool bAddMsgBodyAsAttachment)
        {
            //construct the multi part message based on attachment
            ComMimeMessage cStorMime = GetMimeAttachments(xmlMessage, strAttContentID, bAddMsgBodyAsAttachment);
            if (bAddSmilStartAsParameter)
                postWebRequest.AddParameter("Start", "cid:" + GetSmilContentID(cStorMime, true));
            for (int i = 0; i < cStorMime.GetPartsCount(); i++)
            {
                string strBody = cStorMime.GetPartBody(i);
                string strHeader = cStorMime.GetPartHeader(i);
                string strContentType = cStorMime.GetHeaderParameter(strHeader, "Content-Type");
                // Reduces the Content-Type header to its first attribute, which is what the
                // request receives as the part's content type.
                strContentType = cStorMime.GetParameterFirstAttribute(strContentType);
                string strContentID = cStorMime.GetHeaderParameter(strHeader, "Content-ID");
                // Quotes are stripped because the body part added by GetMimeAttachments writes its
                // Content-ID as "<mmbody.txt>".
                strContentID = strContentID.Replace("\"", "");
                string strContentLocation = cStorMime.GetHeaderParameter(strHeader, "Content-Location");
                string strTransferEncoding = cStorMime.GetHeaderParameter(strHeader, "Transfer-Encoding");
                // Without a Content-Location the bracket-less Content-ID serves as the file name,
                // e.g. <a.jpg> gives a.jpg.
                if (strContentLocation == "")
                {
                    strContentLocation = strContentID;
                    strContentLocation = strContentLocation.Replace("<", "");
                    strContentLocation = strContentLocation.Replace(">", "");
                }
                // Base64 parts are decoded and sent as raw bytes; any other encoding passes the
                // body text as it is. The comparison ignores case and surrounding spaces.
                if (strTransferEncoding.Trim().ToUpper() == "BASE64")
                {
                    byte[] byteBuffer = Convert.FromBase64String(strBody);
                    postWebRequest.AddFileParameter(strContentID, strContentLocation, strContentType, byteBuffer);
                }
                else
                    postWebRequest.AddFileParameter(strContentID, strContentLocation, strContentType, strBody);
            }
        }

        /// <summary>
        /// Replaces the XML attachment list with one item per generated part, carrying the part
        /// headers as attributes and the still-encoded body as value. The package ID comes from the
        /// header index attribute, e.g. index 7 gives an ID beginning MMSContentAttachment-7@.
        /// </summary>
        public void ConvertAttachmentsToXMLElements(ref CXMLMessage xmlMessage)
        {
            string strAttContentID = string.Format("MMSContentAttachment-{0}@evtaria.com", xmlMessage.GetNodeValue("mm_message/mm_header/@index"));
            ComMimeMessage cStorMime = GetMimeAttachments(xmlMessage, strAttContentID, false);
            // Removal must come after GetMimeAttachments, which has already read the attachments
            // item that is deleted here along with all other items.
            xmlMessage.RemoveNode("mm_message/mm_attachments/item");
            // The value element starts empty; the body is set by PutNode afterwards instead of
            // being formatted into the template, and every attribute is escaped with
            // SecurityElement.Escape.
            const string xmlBaseItem = "<item name=\"{0}\" Content-ID=\"{1}\" Content-Type=\"{2}\" Content-Location=\"{3}\" Transfer-Encoding=\"{4}\"><value></value></item>";
            for (int i = 0; i < cStorMime.GetPartsCount(); i++)
            {
                string strBody = cStorMime.GetPartBody(i);
                string strHeader = cStorMime.GetPartHeader(i);
                string strContentType = cStorMime.GetHeaderParameter(strHeader, "Content-Type");
                strContentType = cStorMime.GetParameterFirstAttribute(strContentType);
                string strContentID = cStorMime.GetHeaderParameter(strHeader, "Content-ID");
                strContentID = strContentID.Replace("\"", "");
                string strContentLocation = cStorMime.GetHeaderParameter(strHeader, "Content-Location");
                string strTransferEncoding = cStorMime.GetHeaderParameter(strHeader, "Transfer-Encoding");

                // Unlike the POST path, brackets are stripped from the Content-ID itself, and the
                // item name falls back to that ID when Content-Location is empty.
                string strContentName = strContentLocation;
                strContentID = strContentID.Replace("<", "");
                strContentID = strContentID.Replace(">", "");
                if(strContentName == "")
                    strContentName = strContentID;
                string strItemTemp = string.Format(xmlBaseItem, System.Security.SecurityElement.Escape(strContentName), System.Security.SecurityElement.Escape(strContentID), System.Security.SecurityElement.Escape(strContentType), System.Security.SecurityElement.Escape(strContentLocation), System.Security.SecurityElement.Escape(strTransferEncoding));
                xmlMessage.AddRawXml("mm_message/mm_attachments", strItemTemp);
                // The XPath literal uses double quotes normally and single quotes when the name
                // contains a double quote, so the predicate stays well formed.
                xmlMessage.PutNode(string.Format(strContentName.IndexOf('"') < 0 ? "mm_message/mm_attachments/item[@name=\"{0}\"]/value" : "mm_message/mm_attachments/item[@name='{0}']/value", strContentName), strBody);
            }
        }

        /// <summary>
        /// Type and start are left to GetMimeAttachments, binary parts keep their Base64 text, and
        /// the empty separator means the boundary is read back from the generated header.
        /// </summary>
        public MimeMessage CreateMimeMessageFromAttachments(CXMLMessage xmlMessage, string strAttachmentContenId, bool bAddBodyAsAttachment)
        {
            return CreateMimeMessageFromAttachments(xmlMessage, strAttachmentContenId, bAddBodyAsAttachment, null, null, "", System.Net.Mime.TransferEncoding.Base64);
        }

        /// <summary>
        /// Copies the generated package's top-level headers and boundary into a managed MimeMessage
        /// and turns each part into a sub-part whose body is bytes. Passing
        /// TransferEncoding.Unknown as binaryAttachmentEncoding turns Base64 parts into decoded
        /// bytes marked binary; any other value keeps the encoded text.
        /// </summary>
        public MimeMessage CreateMimeMessageFromAttachments(CXMLMessage xmlMessage, string strAttachmentContenId, bool bAddBodyAsAttachment, string strContentType, string strStart, string strSeparator, System.Net.Mime.TransferEncoding binaryAttachmentEncoding)
        {
            MimeMessage retMsg = new MimeMessage();
            ComMimeMessage attMsg = GetMimeAttachments(xmlMessage, strAttachmentContenId, bAddBodyAsAttachment, strContentType, strStart, strSeparator, false);
            string strHeader = attMsg.GetHeader();
            retMsg.SetHeadersFromString(strHeader);
            // For a null or empty separator, the boundary is taken from the generated Content-Type
            // header, so the managed message splits on the same boundary the parts were built
            // with.
            if (String.IsNullOrEmpty(strSeparator))
            {
                string strTempContentType = attMsg.GetHeaderParameter(attMsg.GetHeader(), "Content-Type");
                strSeparator = attMsg.GetParameterAttribute(strTempContentType, "boundary");
            }
            retMsg.Boundary = strSeparator;

            for (int i = 0; i < attMsg.GetPartsCount(); i++)
            {
                string strPartHeaders = attMsg.GetPartHeader(i);
                string strBody = attMsg.GetPartBody(i);

                MimeMessage partMime = new MimeMessage();
                partMime.SetHeadersFromString(strPartHeaders);
                // Hyphens are removed so header values can match enum member names
                // case-insensitively, e.g. quoted-printable becomes quotedprintable; Unknown is
                // the fallback for anything unmatched.
                string strEncoding = partMime.GetHeaderValue("Transfer-Encoding");
                strEncoding = strEncoding.Replace("-", "");
                System.Net.Mime.TransferEncoding te = (System.Net.Mime.TransferEncoding)EnumHelper.ParseToEnum(typeof(System.Net.Mime.TransferEncoding), strEncoding, true, System.Net.Mime.TransferEncoding.Unknown);

                byte[] bytes = null;
                if (te == System.Net.Mime.TransferEncoding.Base64 && binaryAttachmentEncoding == System.Net.Mime.TransferEncoding.Unknown)
                {
                    bytes = Convert.FromBase64String(strBody);
                    partMime.SetHeaderValue("Transfer-Encoding", "binary");
                }
                else
                {
                    // Every other body is turned into bytes with the system default code page.
                    bytes = Encoding.Default.GetBytes(strBody);
                }
                partMime.Body = bytes; 

                retMsg.SubParts.Add(partMime);
            }

            return retMsg;
        }

        //default variations
        public ComMimeMessage GetMimeAttachments(CXMLMessage xmlMessage, string strAttachmentContenId, bool bAddBodyAsAttachment)
        {
            // Null type and start let GetMimeAttachments choose them, the separator is passed as
            // an empty string, and binary content is not preserved.
            return GetMimeAttachments(xmlMessage, strAttachmentContenId, bAddBodyAsAttachment, null, null, "", false);
        }

        /// <summary>
        /// Reads the semicolon-separated attachments value and a type attribute (path when missing)
        /// and loads them into a ComMimeMessage. It can then add the body as a UTF-8 text part and
        /// generates the multipart message, with the package ID in angle brackets as the message ID
        /// and without brackets as Content-Location. When the type is not mime, it also writes the
        /// resolved paths back into the XML.
        /// </summary>
        public ComMimeMessage GetMimeAttachments(CXMLMessage xmlMessage, string strAttachmentContenId, bool bAddBodyAsAttachment,
            string strContentType, string strStart, string strSeparator, bool bPreserveBinary)
        {
            string strAttachmentContenIdInternal = strAttachmentContenId;
            strAttachmentContenId = "<" + strAttachmentContenId + ">";
            string strAttachments = xmlMessage.GetNodeValue("mm_message/mm_attachments/item[@name=\"attachments\"]/value");
            string strAttachmentsType = xmlMessage.GetNodeValue("mm_message/mm_attachments/item/@type");

            ComMimeMessage cStorMime;
            cStorMime = new ComMimeMessage();

            if (!String.IsNullOrEmpty(strAttachments))
            {
                if (strAttachmentsType == null)
                    strAttachmentsType = "path";
                // Case-insensitive: any value other than mime, including the default path, goes
                // through path resolution.
                if (strAttachmentsType.ToLower() != "mime")
                {
                    string strTemp = "";
                    strAttachments = strAttachments.Trim(new char[] { ' ', '\r', '\t', '\n' });
                    foreach (string s in strAttachments.Split(new char[] { ';' }, System.StringSplitOptions.RemoveEmptyEntries))
                    {
                        string s1 = s.Trim(new char[] { ' ', '\r', '\t', '\n' });
                        // An entry counts as relative when it has no colon and does not start with
                        // a double backslash. With folder C:\att, both img\a.jpg and \img\a.jpg
                        // become C:\att\img\a.jpg, while D:\x.jpg is kept.
                        if (s1.IndexOf(':') < 0 && s1.IndexOf("\\\\") != 0)
                        {
                            if (s1.StartsWith("\\"))
                                s1 = s1.Substring(1);
                            if (!m_strAttachmentsFolder.EndsWith("\\"))
                                s1 = "\\" + s1;
                            s1 = m_strAttachmentsFolder + s1;
                        }
                        // Empty entries were dropped by the split and the rest are rejoined with
                        // single semicolons, so a;;b; becomes a;b before resolution.
                        if (strTemp.Length > 0)
                            strTemp += ";";
                        strTemp = strTemp + s1;
                    }
                    // Later readers of the XML see the same absolute paths that were loaded.
                    xmlMessage.PutNode("mm_message/mm_attachments/item[@name=\"attachments\"]/value", strTemp);
                    strAttachments = strTemp;
                }

                cStorMime.AddAttachments(strAttachments, strAttachmentsType, bPreserveBinary);
            }
            // The body is added after the attachments, so it becomes the last part, and only when
            // the body node is non-empty.
            if (bAddBodyAsAttachment)
            {
                string strBody = xmlMessage.GetNodeValue("mm_message/mm_body");
                if (strBody != null && strBody.Length > 0)
                {
                    string strBodyHeader = "Content-Type: text/plain; name=\"mmbody.txt\"; charset=\"utf-8\"\r\nContent-ID: \"<mmbody.txt>\"\r\nContent-Location: mmbody.txt";

                    // AddBodyPartFromHex takes the content as hex text: each UTF-8 byte becomes
                    // two uppercase digits, e.g. Hi gives 4869.
                    byte[] bytes = Encoding.UTF8.GetBytes(strBody);
                    string hexStr = "";
                    foreach (byte b in bytes)
                        hexStr += b.ToString("X2");
                    cStorMime.AddBodyPartFromHex(hexStr, strBodyHeader);
                }
            }
            // Clears the message-level headers before the package's own Content-Location is added
            // and the message is generated.
            cStorMime.ClearHeaders();

            string smilCID = "";
            // The default boundary is tied to the header index, e.g. index 7 gives
            // ----=_Separator_Attachments_7.
            string boundry = string.Format("----=_Separator_Attachments_{0}", xmlMessage.GetNodeValue("mm_message/mm_header/@index"));
            string strDefContentType = "application/vnd.wap.multipart.mixed";
            // A SMIL part makes the package multipart.related with that part as start. Without one
            // it is multipart.mixed, with an empty start unless the caller passed one.
            smilCID = GetSmilContentID(cStorMime, true);
            if (smilCID != "")
                strDefContentType = "application/vnd.wap.multipart.related";

            // Only null triggers a default; an empty string from the caller is kept as given.
            if (strContentType == null)
                strContentType = strDefContentType;
            if (strStart == null)
                strStart = smilCID;
            if (strSeparator == null)
                strSeparator = boundry;

            cStorMime.AddHeader("Content-Location", strAttachmentContenIdInternal, false);
            // The bracketed package ID is passed here, while the Content-Location above gets the
            // bare one.
            cStorMime.GenerateMessage(strContentType, strSeparator, false, "", strStart, strAttachmentContenId);

            return cStorMime;
        }

        /// <summary>
        /// Returns the Content-ID of the first part whose content type is exactly application/smil,
        /// or an empty string when there is none; the match is case-sensitive. With
        /// bRemoveBrackets, &lt;s.smil&gt; becomes s.smil.
        /// </summary>
        public string GetSmilContentID(ComMimeMessage mimeAttachments, bool bRemoveBrackets)
        {
            for (int i = 0; i < mimeAttachments.GetPartsCount(); i++)
            {
                string partHeader = mimeAttachments.GetPartHeader(i);
                string contentType = mimeAttachments.GetPartContentType(i);
                string contentID = mimeAttachments.GetPartParameterFirstAttribute(i, "Content-ID");

                if (contentType == "application/smil")
                {
                    if (bRemoveBrackets)
                    {
                        contentID = contentID.Replace("<", "");
                        contentID = contentID.Replace(">", "");
                    }
                    return contentID;
                }
            }
            return "";
        }

        public string SaveMimePartsRecursive(ComMimeMessage mimeMessage, string strAttachmentFolderRelPath)
        {
            return SaveMimePartsRecursive(mimeMessage, strAttachmentFolderRelPath, -1);
        }

        /// <summary>
        /// Writes every non-multipart part into AttachmentsFolder plus the relative path. It
        /// returns the written paths relative to AttachmentsFolder, joined by semicolons, or an
        /// empty string when no folder is set. Multipart parts are reparsed and walked recursively
        /// into the same folder; the ignored index applies only at the top level.
        /// </summary>
        public string SaveMimePartsRecursive(ComMimeMessage mimeMessage, string strAttachmentFolderRelPath, int nPartIndexToIgnore)
        {
            if (m_strAttachmentsFolder == null)
                return "";
            string strFullAttachmentsFolder = m_strAttachmentsFolder;
            // The trailing backslash is removed because the relative path is appended directly and
            // supplies the separator, e.g. C:\att\ plus \in gives C:\att\in.
            if (strFullAttachmentsFolder.EndsWith("\\"))
                strFullAttachmentsFolder = strFullAttachmentsFolder.Substring(0, strFullAttachmentsFolder.Length - 1);
            strFullAttachmentsFolder += strAttachmentFolderRelPath;

            int nPartsCount = mimeMessage.GetPartsCount();
            string str1 = "";
            for (int i = 0; i < nPartsCount; i++)
            {
                if (i != nPartIndexToIgnore)
                {
                    if (mimeMessage.GetPartContentType(i).IndexOf("multipart") >= 0)
                    {
                        #region multipart part
                        ComMimeMessage cmm = new ComMimeMessage();
                        string hdr = mimeMessage.GetPartHeader(i);
                        string body = mimeMessage.GetPartBody(i);
                        // Header and body are rejoined with a blank line so the part parses as a
                        // message of its own; parts whose Parse result is not positive are
                        // skipped.
                        cmm.SetMimeMessage(hdr + "\r\n\r\n" + body);
                        if (cmm.Parse() > 0)
                        {
                            string ret = SaveMimePartsRecursive(cmm, strAttachmentFolderRelPath);
                            if (ret.Length > 0)
                            {
                                if (str1.Length > 0)
                                    str1 += ";";
                                str1 += ret;
                            }
                        }
                        #endregion
                    }
                    else
                    {
                        string strFileFullPath = "";
                        if (mimeMessage.WritePartToFile2(i, strFullAttachmentsFolder, "", ref strFileFullPath))
                        {
                            // Keeps what follows the full folder and prefixes the relative path.
                            // For example, C:\att\in\a.jpg with relative path \in gives \in\a.jpg;
                            // paths not longer than the folder are left out.
                            if (strFileFullPath.Length > strFullAttachmentsFolder.Length)
                            {
                                string str2 = strAttachmentFolderRelPath + strFileFullPath.Substring(strFullAttachmentsFolder.Length);
                                if (str2.Length > 0)
                                {
                                    if (str1.Length > 0)
                                        str1 += ";";
                                    str1 += str2;
                                }
                            }
                        }
                    }
                }
            }
            return str1;
        }

        /// <summary>
        /// Depth-first search for the first part whose content type contains text, descending into
        /// multipart parts in order. It returns false with both outputs null when none is found,
        /// and the ignored index applies only at the top level.
        /// </summary>
        public bool FindFirstTextPart(ComMimeMessage mimeMessage, int nPartIndexToIgnore, out string strHeader, out string strBody)
        {
            strHeader = null;
            strBody = null;
            int nPartsCount = mimeMessage.GetPartsCount();
            for (int i = 0; i < nPartsCount; i++)
            {
                if (i != nPartIndexToIgnore)
                {
                    string strContentType = mimeMessage.GetPartContentType(i);
                    if (strContentType.IndexOf("multipart") >= 0)
                    {
                        #region multipart part
                        ComMimeMessage cmm = new ComMimeMessage();
                        string hdr = mimeMessage.GetPartHeader(i);
                        string body = mimeMessage.GetPartBody(i);
                        cmm.SetMimeMessage(hdr + "\r\n\r\n" + body);
                        if (cmm.Parse() > 0)
                        {
                            if (FindFirstTextPart(cmm, -1, out strHeader, out strBody))
                            {
                                return true;
                            }
                        }
                        #endregion
                    }
                    else if (strContentType.IndexOf("text") >= 0)
                    {
                        strHeader = mimeMessage.GetPartHeader(i);
                        strBody = mimeMessage.GetPartBody(i);
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the encoding named by the Content-Type charset attribute, or null when there is
        /// none so callers can pick a fallback; an unknown charset name makes Encoding.GetEncoding
        /// throw.
        /// </summary>
        public Encoding GetTextEncoding(ComMimeMessage mimeMessage, string strMimeHeader)
        {
            string strContentType = mimeMessage.GetHeaderParameter(strMimeHeader, "Content-Type");
            mimeMessage.GetParameterFirstAttribute(strContentType);
            string charset = mimeMessage.GetParameterAttribute(strContentType, "charset");
            if (String.IsNullOrEmpty(charset))
                return null;
            return Encoding.GetEncoding(charset);
        }

        /// <summary>
        /// Reads Transfer-Encoding, falling back to Content-Transfer-Encoding, ignoring case and
        /// surrounding spaces. Missing, 8bit and binary all give Unknown, meaning no decoding, and
        /// unrecognized values throw ApplicationException.
        /// </summary>
        public System.Net.Mime.TransferEncoding GetTransferEncoding(ComMimeMessage mimeMessage, string strMimeHeader)
        {
            string strTransferEncoding = mimeMessage.GetHeaderParameter(strMimeHeader, "Transfer-Encoding");
            if (String.IsNullOrEmpty(strTransferEncoding))
                strTransferEncoding = mimeMessage.GetHeaderParameter(strMimeHeader, "Content-Transfer-Encoding");
            if (String.IsNullOrEmpty(strTransferEncoding))
                return System.Net.Mime.TransferEncoding.Unknown;
            if (strTransferEncoding.Trim().ToLower() == "base64")
                return System.Net.Mime.TransferEncoding.Base64;
            else if (strTransferEncoding.Trim().ToLower() == "quoted-printable")
                return System.Net.Mime.TransferEncoding.QuotedPrintable;
            else if (strTransferEncoding.Trim().ToLower() == "7bit")
                return System.Net.Mime.TransferEncoding.SevenBit;
            else if (strTransferEncoding.Trim().ToLower() == "8bit" || strTransferEncoding.Trim().ToLower() == "binary")
                return System.Net.Mime.TransferEncoding.Unknown;
            else
                throw new ApplicationException(string.Format("Transfer-Encoding {0} is not supported", strTransferEncoding));
        }

        /// <summary>
        /// Decodes Base64 and quoted-printable bodies with the part's charset or the default code
        /// page. Other bodies are re-read through the charset by round-tripping them as
        /// default-code-page bytes. Unsupported transfer encodings throw before the try block;
        /// later failures are wrapped in ApplicationException.
        /// </summary>
        public string TextDecodeMimeBody(ComMimeMessage mimeMessage, string strHeader, string strBody)
        {
            System.Net.Mime.TransferEncoding transferEncoding = GetTransferEncoding(mimeMessage, strHeader);
            Encoding encoding = null;
            try
            {
                encoding = GetTextEncoding(mimeMessage, strHeader);
                byte[] bytes = null;
                if (transferEncoding == System.Net.Mime.TransferEncoding.Base64)
                {
                    bytes = Convert.FromBase64String(strBody);
                    if (encoding != null)
                        strBody = encoding.GetString(bytes);
                    else
                        strBody = Encoding.Default.GetString(bytes);
                }
                else if (transferEncoding == System.Net.Mime.TransferEncoding.QuotedPrintable)
                {
                    if (encoding == null)
                        encoding = Encoding.Default;
                    strBody = StringHelper.DecodeQuotedPrintable(strBody, encoding);
                }
                else 
                {
                    // With no charset the body is returned unchanged; with one, e.g. UTF-8 bytes
                    // held as default-code-page characters come back as proper UTF-8 text.
                    if(encoding != null)
                        strBody = encoding.GetString(Encoding.Default.GetBytes(strBody));
                }
                return strBody;
            }
            catch (Exception ex)
            {
                throw new ApplicationException("Cannot decode mime text part: " + ex.Message, ex);
            }
        }
    }
}
