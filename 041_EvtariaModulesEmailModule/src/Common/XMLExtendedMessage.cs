/*
 * Wraps an XML message and exposes its mm_message header attributes and body as typed properties,
 * and turns its attachment entries into file paths on disk. Getters read a node through
 * GetNodeValue, fall back to the per-instance defaults when the node is missing or unparsable, and
 * cache the result in a SettableValue field. Setters write the node, or remove it on null, and
 * then overwrite that cache. Body and Subject are decoded from hex when the UCS2 bit is set in
 * msg_options. Each field is filled on its first read, so later changes made to XMLMessage by
 * other means don't show through these properties.
 */
using Evtaria.Common.Definitions;
using Evtaria.Common.Unicode;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Xml;

namespace Evtaria.Modules.EmailModule.Common
{
    #region Class XMLExtendedMessage

    public class XMLExtendedMessage
    {
        #region Classes

        /// <summary>
        /// Holds a cached value plus a flag, so a value that was read as null counts as read and
        /// isn't fetched again. The implicit conversion from T always sets IsSet, which is how the
        /// Get and Set helpers mark a field as filled.
        /// </summary>
        private class SettableValue<T>
        {
            public bool IsSet { get; set; }
            public T Value { get; set; }

            public SettableValue()
            {
            }

            public SettableValue(T value)
            {
                Value = value;
                IsSet = true;
            }

            /// <summary>
            /// Lets the helpers return a cached field directly as its value type. A null wrapper
            /// would throw here, so callers assign the field before returning it.
            /// </summary>
            public static implicit operator T(SettableValue<T> value) => value.Value;
            public static implicit operator SettableValue<T>(T value) => new SettableValue<T>(value);
        }

        /// <summary>
        /// Thrown by the Body and Subject getters when hex decoding fails. The decoder's exception
        /// is kept as InnerException.
        /// </summary>
        [Serializable]
        public class UnicodeDecodeException : Exception, ISerializable
        {
            #region Constructors

            public UnicodeDecodeException(string strMessage, Exception ex)
                : base(strMessage, ex)
            {
            }

            // This ctor is deinfed in Exception as protected
            protected UnicodeDecodeException(SerializationInfo info, StreamingContext context)
                : base(info, context)
            {
            }

            #endregion
        }

        #endregion

        #region Variables
        /// <summary>
        /// A null field means the node hasn't been read or written through this instance yet. The
        /// first getter call replaces it with a wrapper whose IsSet is true.
        /// </summary>
        private SettableValue<string> m_strReference = null;
        private SettableValue<int?> m_iIndex = null;
        private SettableValue<int?> m_iSessionId = null;
        private SettableValue<DateTime?> m_dtTimeStamp = null;
        private SettableValue<int?> m_iMessageOptions = null;
        private SettableValue<int?> m_iResponsePriority = null;
        private SettableValue<int?> m_iPriority = null;
        private SettableValue<string> m_strFrom = null;
        private SettableValue<string> m_strTo = null;
        private SettableValue<string> m_strBody = null;
        private SettableValue<string> m_strSubject = null;
        #endregion
        #region Properties
        public Xml.CXMLMessage XMLMessage { get; set; }

        /// <summary>
        /// Returned by the string getters when the node is absent or its read throws. It is not
        /// used when the node exists but is empty.
        /// </summary>
        public string DefaultStringValue { get; set; }
        /// <summary>
        /// Returned by GetInt when the node is absent or isn't a valid Int32, e.g. "12a" yields
        /// this value.
        /// </summary>
        public int? DefaultIntValue { get; set; }
        /// <summary>
        /// Returned by GetDateTime when the node is absent or DateTime.TryParse rejects its text.
        /// </summary>
        public DateTime? DefaultDateTimeValue { get; set; }

        public object Tag { get; set; }

        public string StringReference
        {
            get { return GetString("mm_message/mm_header/@strref", ref m_strReference); }
            set { SetValue("mm_message/mm_header/@strref", value, ref m_strReference); }
        }

        public int? Index
        {
            get { return GetInt("mm_message/mm_header/@index", ref m_iIndex); }
            set { SetValue("mm_message/mm_header/@index", value, ref m_iIndex); }
        }

        public int? SessionId
        {
            get { return GetInt("mm_message/mm_header/@sessionid", ref m_iSessionId); }
            set { SetValue("mm_message/mm_header/@sessionid", value, ref m_iSessionId); }
        }

        public DateTime? TimeStamp
        {
            get { return GetDateTime("mm_message/mm_header/@timestamp", ref m_dtTimeStamp); }
            set { SetValue("mm_message/mm_header/@timestamp", value, ref m_dtTimeStamp); }
        }

        public int? MessageOptions
        {
            get { return GetInt("mm_message/mm_header/@msg_options", ref m_iMessageOptions); }
            set { SetValue("mm_message/mm_header/@msg_options", value, ref m_iMessageOptions); }
        }

        /// <summary>
        /// Converts the raw msg_options number through EnumHelper and passes NONE as the fallback
        /// value.
        /// </summary>
        public Xml.XMLMessageOptions XmlMessageOptions
        {
            get
            {
                return Evtaria.Common.Conversion.EnumHelper.ConvertEnum<Evtaria.Xml.XMLMessageOptions>(
                    this.MessageOptions,
                    Evtaria.Xml.XMLMessageOptions.NONE
                );
            }
        }

        /// <summary>
        /// True only when every bit of the UCS2 flag is present in msg_options. A missing option
        /// value (with a null DefaultIntValue) yields false, so Body and Subject are then returned
        /// undecoded.
        /// </summary>
        public bool MessageOptionsWithUnicode
        {
            get
            {
                if (MessageOptions.HasValue)
                {
                    return ((MessageOptions.Value & (int)Xml.XMLMessageOptions.UCS2) == (int)Xml.XMLMessageOptions.UCS2);
                }
                else
                {
                    return false;
                }
            }
        }

        public int? ResponsePriority
        {
            get { return GetInt("mm_message/mm_header/@response_priority", ref m_iResponsePriority); }
            set { SetValue("mm_message/mm_header/@response_priority", value, ref m_iResponsePriority); }
        }

        /// <summary>
        /// A missing priority attribute with a null DefaultIntValue maps to Low. With a non-null
        /// default such as 0, the default is cast instead.
        /// </summary>
        public Xml.XMLMessagePriorities.MessagePriority Priority
        {
            get
            {
                int? iTemp = GetInt("mm_message/mm_header/@priority", ref m_iPriority);
                if (!iTemp.HasValue) return Xml.XMLMessagePriorities.MessagePriority.Low;
                // The cast to the enum doesn't check that the number names a member, so a number
                // with no named member comes back as that raw enum value.
                try { return (Xml.XMLMessagePriorities.MessagePriority)iTemp.Value; }
                catch { }
                return Xml.XMLMessagePriorities.MessagePriority.Low;
            }
            set
            {
                SetValue("mm_message/mm_header/@priority", (int)value, ref m_iPriority);
            }
        }

        /// <summary>
        /// Reads and updates a single bit inside msg_options, leaving the other option bits
        /// untouched.
        /// </summary>
        public bool DeliveryNotification
        {
            get
            {
                int? iOptions = this.MessageOptions;
                if (!iOptions.HasValue) return false;

                if ((iOptions.Value & (int)Xml.XMLMessageOptions.NOTIFICATION) == (int)Xml.XMLMessageOptions.NOTIFICATION) return true;
                else return false;
            }
            set
            {
                // When msg_options is absent, the bits start from 0. Setting true then stores just
                // the NOTIFICATION value, and setting false stores 0.
                int iOptions = 0;
                if (this.MessageOptions.HasValue)
                    iOptions = this.MessageOptions.Value;
                if (value) iOptions |= (int)Xml.XMLMessageOptions.NOTIFICATION;
                else iOptions &= ~(int)Xml.XMLMessageOptions.NOTIFICATION;
                // Going through the MessageOptions setter writes the attribute and refreshes its
                // cache. MessageOptionsWithUnicode and XmlMessageOptions therefore see the change
                // at once.
                this.MessageOptions = iOptions;
            }
        }

        public string From
        {
            get { return GetString("mm_message/mm_header/@from", ref m_strFrom); }
            set { SetValue("mm_message/mm_header/@from", value, ref m_strFrom); }
        }

        public string To
        {
            get { return GetString("mm_message/mm_header/@to", ref m_strTo); }
            set { SetValue("mm_message/mm_header/@to", value, ref m_strTo); }
        }

        //PRQA S 3400 5
        public List<string> ToList
        {
            // Splits the To attribute on ';', e.g. " a@x; b@y;" is trimmed to "a@x; b@y;" and
            // gives ["a@x", " b@y"], because single entries aren't trimmed.
            get { return GetAddressList(this.To); }
        }

        public string Body
        {
            get
            {
                // Uses its own cache check instead of GetString(..., ref) so that the decoded text
                // is what gets cached, not the raw hex.
                if (m_strBody == null || m_strBody != null && !m_strBody.IsSet)
                {
                    string strTempBody = GetString("mm_message/mm_body");
                    if (MessageOptionsWithUnicode)
                    {
                        try
                        {
                            if (strTempBody != null)
                            {
                                // A missing body that falls back to DefaultStringValue is also run
                                // through the decoder when UCS2 is set.
                                strTempBody = (new UnicodeHelper()).UnicodeHexToText(strTempBody);
                            }
                        }
                        catch (Exception ex)
                        {
                            throw new UnicodeDecodeException("Error decoding body.", ex);
                        }
                    }

                    // Caches the result even when it is null, so the node isn't read or decoded
                    // again.
                    m_strBody = strTempBody;
                }

                return m_strBody;
            }
            set
            {
                // Writes the value as given, with no hex encoding. The cached plain text is what
                // later reads return.
                SetValue("mm_message/mm_body", value, ref m_strBody);
            }
        }

        public string Subject
        {
            get
            {
                if (m_strSubject == null || m_strSubject != null && !m_strSubject.IsSet)
                {
                    string strTempSubject = GetString("mm_message/mm_header/@subject");
                    if (MessageOptionsWithUnicode)
                    {
                        // The subject may carry a "hex:" prefix, which is stripped before
                        // decoding. A subject without the prefix is decoded as it stands.
                        if (strTempSubject != null && strTempSubject.StartsWith("hex:"))
                        {
                            strTempSubject = strTempSubject.Substring("hex:".Length);
                        }
                        try
                        {
                            if (strTempSubject != null)
                            {
                                // Any decoder failure is wrapped in UnicodeDecodeException, so
                                // callers catch one type for both Body and Subject.
                                strTempSubject = (new UnicodeHelper()).UnicodeHexToText(strTempSubject);
                            }
                        }
                        catch (Exception ex)
                        {
                            throw new UnicodeDecodeException("Error decoding body.", ex);
                        }
                    }
                    m_strSubject = strTempSubject;
                }

                return m_strSubject;
            }
            set
            {
                SetValue("mm_message/mm_header/@subject", value, ref m_strSubject);
            }
        }

        public IEnumerable<Xml.XmlAttachment> XmlAttachments
        {
            // Reads attachment entries straight from XMLMessage with no caching, so XMLMessage
            // must be non-null here.
            get { return XMLMessage.GetAttachments(); }
        }

        public string[] Attachments
        {
            get
            {
                // Reads the value of the item named "attachments". This is separate from the
                // entries returned by XmlAttachments.
                string strAttachments = GetNodeValue("mm_message/mm_attachments/item[@name=\"attachments\"]/value");
                if (strAttachments == null) return new string[] { };

                // Trims spaces, CR, LF and tabs at both ends, then splits on ';' and drops empty
                // parts. For example "  a.pdf;;b.doc\r\n" yields ["a.pdf", "b.doc"]. A missing
                // node gives an empty array.
                strAttachments = strAttachments.Trim(" \r\n\t".ToCharArray());
                return strAttachments.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            }
        }
        #endregion
        #region Constructors

        //PRQA S 4690 1
        public XMLExtendedMessage(Xml.CXMLMessage message)
            : this(message, null, null, null)
        {
        }

        /// <summary>
        /// Only stores the message and defaults; nothing is read from the XML until a property is
        /// used. The short constructor passes nulls, so missing nodes then read as null.
        /// </summary>
        public XMLExtendedMessage(Xml.CXMLMessage message, string strDefaultStringValue, int? iDefaultIntValue, DateTime? dtDefaultDateTimeValue)
        {
            this.XMLMessage = message;

            this.DefaultStringValue = strDefaultStringValue;
            this.DefaultIntValue = iDefaultIntValue;
            this.DefaultDateTimeValue = dtDefaultDateTimeValue;
        }

        #endregion
        #region Private methods

        /// <summary>
        /// Any exception from the underlying lookup is turned into null, so a failing lookup looks
        /// exactly like a missing node to every getter.
        /// </summary>
        private string GetNodeValue(string strXPath)
        {
            try
            {
                return XMLMessage.GetNodeValue(strXPath);
            }
            catch (Exception)
            {
                return null;
            }
        }

        private string GetString(string strXPath)
        {
            string strReturn = GetNodeValue(strXPath);
            if (strReturn == null) return DefaultStringValue;
            else return strReturn;
        }

        /// <summary>
        /// Queries the XML only when the cache is unset. The implicit conversion then stores the
        /// result with IsSet true, even if it is a null default.
        /// </summary>
        private string GetString(string strXPath, ref SettableValue<string> refValue)
        {
            if (refValue == null || refValue != null && !refValue.IsSet)
            {
                refValue = GetString(strXPath);
            }

            return refValue;
        }

        private int? GetInt(string strXPath)
        {
            string strReturn = GetNodeValue(strXPath);
            if (strReturn == null) return DefaultIntValue;

            int iReturn;
            // Int32.TryParse uses the current culture and accepts surrounding whitespace. Text
            // such as "3.5" fails and yields DefaultIntValue.
            bool bResult = Int32.TryParse(strReturn, out iReturn);
            if (!bResult) return DefaultIntValue;
            else return iReturn;
        }

        private int? GetInt(string strXPath, ref SettableValue<int?> refValue)
        {
            if (refValue == null || refValue != null && !refValue.IsSet)
            {
                refValue = GetInt(strXPath);
            }

            return refValue;
        }

        private DateTime? GetDateTime(string strXPath)
        {
            string strReturn = GetNodeValue(strXPath);
            if (strReturn == null) return DefaultDateTimeValue;

            DateTime iReturn;
            // DateTime.TryParse depends on the current culture, so the same timestamp text can
            // parse differently on differently configured machines.
            bool bResult = DateTime.TryParse(strReturn, out iReturn);
            if (!bResult) return DefaultDateTimeValue;
            else return iReturn;
        }

        private DateTime? GetDateTime(string strXPath, ref SettableValue<DateTime?> refValue)
        {
            if (refValue == null || refValue != null && !refValue.IsSet)
            {
                refValue = GetDateTime(strXPath);
            }
            return refValue;
        }
        //PRQA S 3400 1
        private List<string> GetAddressList(string strAddress)
        {
            // Returns a fresh list every time, so callers may modify it without affecting the
            // message.
            List<string> returnValue = new List<string>();
            if (strAddress != null)
            {
                strAddress = strAddress.Trim();
            }

            // Null, empty or whitespace-only addresses give an empty list rather than null.
            if (string.IsNullOrEmpty(strAddress)) { return returnValue; }

            string[] addresses = strAddress.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);

            returnValue.AddRange(addresses);

            return returnValue;
        }

        private void SetValue(string strXPath, string strValue)
        {
            // A null value removes the node instead of writing an empty one. Passing "" writes an
            // empty node, which later reads return as "", not as the default.
            if (strValue == null)
            {
                SetNullValue(strXPath);
            }
            else
            {
                XMLMessage.PutNode(strXPath, strValue);
            }
        }

        /// <summary>
        /// Writes first, then updates the cache. If PutNode throws, the cached value stays as it
        /// was.
        /// </summary>
        private void SetValue(string strXPath, string strValue, ref SettableValue<string> refValue)
        {
            this.SetValue(strXPath, strValue);
            refValue = strValue;
        }

        private void SetValue(string strXPath, int? iValue)
        {
            if (!iValue.HasValue)
            {
                SetNullValue(strXPath);
            }
            else
            {
                // Written with the current culture's integer formatting, which GetInt parses back.
                XMLMessage.PutNode(strXPath, iValue.Value.ToString());
            }
        }

        private void SetValue(string strXPath, int? iValue, ref SettableValue<int?> refValue)
        {
            this.SetValue(strXPath, iValue);
            refValue = iValue;
        }

        private void SetValue(string strXPath, DateTime? dtValue)
        {
            if (!dtValue.HasValue) SetNullValue(strXPath);
            else XMLMessage.PutNode(strXPath, dtValue.Value);
        }

        private void SetValue(string strXPath, DateTime? dtValue, ref SettableValue<DateTime?> refValue)
        {
            this.SetValue(strXPath, dtValue);
            refValue = dtValue;
        }

        private void SetNullValue(string strXPath)
        {
            // Removing only when present makes setting null repeatedly harmless.
            if (XMLMessage.HasNode(strXPath))
            {
                XMLMessage.RemoveNode(strXPath);
            }
        }

        #endregion
        #region CXMLMessage extension methods


        public List<XMLExtendedMessageAttachment> GetXmlAttachments(string strBaseAttachmentFolder)
        {
            //PRQA S 3385 4
            string strRemainingContent;
            // Uses no existence filter, no validation and no extension filter. Names of missing
            // files are dropped, since the remaining-content output is discarded.
            return GetXmlAttachments(strBaseAttachmentFolder, false, false, out strRemainingContent);
        }


        /// <summary>
        /// Returns and checks the attachments of a message
        /// </summary>
        /// <param name="strBaseAttachmentFolder">file system folder from which relative attachments reside</param>
        /// <param name="strRemainingContent">returns file names of unavailable attachments</param>
        /// <param name="bValidateAttachments">true if the method should check for errors in file-not-found and extesions not supported</param>
        /// <param name="bExistingFilesOnly">true if this method must NOT return the filenames of nonexistent files</param>
        /// <param name="supportedExtensions">list of supported filetypes (ex: ".txt", ".rtx", ".doc"). if null (default) all formats are checked</param>
        public List<XMLExtendedMessageAttachment> GetXmlAttachments(
            string strBaseAttachmentFolder,
            bool bExistingFilesOnly,
            bool bValidateAttachments,
            out string strRemainingContent,
            params string[] supportedExtensions)
        {
            // file system attachments
            StringBuilder sb = new StringBuilder();
            // Collects files that exist. Missing names go to sb when bExistingFilesOnly is false;
            // otherwise they are dropped or make the method throw.
            List<XMLExtendedMessageAttachment> foundSystemAttachments = new List<XMLExtendedMessageAttachment>();

            foreach (Xml.XmlAttachment attachment in this.XmlAttachments)
            {
                String fileName = attachment.Value;

                // check if the extension
                if (supportedExtensions != null && supportedExtensions.Length > 0)
                {
                    // if file extensions are speciffied
                    bool bSupportedExtension = false;
                    foreach (string strSupportedExtension in supportedExtensions)
                    {
                        // Case-insensitive suffix match, e.g. "Report.PDF" matches ".pdf". The
                        // first matching extension ends the loop.
                        if (fileName.EndsWith(strSupportedExtension, StringComparison.InvariantCultureIgnoreCase))
                        {
                            bSupportedExtension = true;
                            break;
                        }
                    }
                    // check if format not supported
                    if (!bSupportedExtension)
                    {
                        if (bValidateAttachments)
                        {
                            // With validation on, the first unsupported name stops the whole call,
                            // and no partial list is returned.
                            throw new ArgumentException(string.Format(StringTable.GENERAL_ERR_ATTACHMENT_NOT_SUPPORTED, fileName));
                        }
                        else
                        {
                            continue;
                        }
                    }
                }

                // check if the file exists

                // check wether the file name is absolute or relative
                String strAbsoluteFileNamePattern = @"^([A-Za-z]:\\|\\\\|http://).*";

                string finalFilePath = String.Empty;
                if (Regex.IsMatch(fileName, strAbsoluteFileNamePattern))
                {
                    // absolute file patch
                    finalFilePath = fileName;
                }
                else
                {
                    // relative file path
                    string strRelativeFilePath = Regex.Replace(fileName, @"^\\", "");
                    // The leading backslash is removed first because Path.Combine returns a rooted
                    // second argument unchanged. For example "\sub\a.pdf" with base "D:\att"
                    // becomes "D:\att\sub\a.pdf" instead of "\sub\a.pdf".
                    finalFilePath = Path.Combine(strBaseAttachmentFolder, strRelativeFilePath);
                }

                // file exists / not exists logic
                bool bExists = false;
                // Any exception while checking leaves bExists false, so an unreadable or malformed
                // path is handled like a missing file.
                try { bExists = System.IO.File.Exists(finalFilePath); }
                catch { }

                // When only existing files are wanted, a missing file throws with validation on
                // and is skipped silently otherwise. It is never added to the remaining content.
                if (bExistingFilesOnly && !bExists)
                {
                    if (bValidateAttachments)
                    {
                        throw new ArgumentException(string.Format(StringTable.GENERAL_ERR_ATTACHMENT_NOT_FOUND, fileName));
                    }
                }
                else if (!bExists)
                {
                    // Names are appended with no separator, e.g. missing "a.txt" and "b.txt" give
                    // "a.txtb.txt".
                    sb.Append(fileName);
                }
                else
                {
                    XMLExtendedMessageAttachment systemAtt = new XMLExtendedMessageAttachment()
                    {
                        Attachment = attachment,
                        FilePath = finalFilePath,
                    };
                    // Fills in a missing MIME type from the resolved file name's extension. This
                    // changes the attachment object owned by the message, and a lookup failure
                    // leaves the MIME type empty.
                    if (string.IsNullOrEmpty(attachment.MimeType) && !string.IsNullOrEmpty(systemAtt.FileName))
                    {
                        try
                        {
                            attachment.MimeType = MimeMapping.GetMimeMapping(systemAtt.FileName);
                        }
                        catch { }
                    }
                    foundSystemAttachments.Add(systemAtt);
                }
            }

            // An empty string here means no missing files were recorded.
            strRemainingContent = sb.ToString();
            return foundSystemAttachments;
        }

        // the protocol module have no access to EnAddrBAse so they define their own attachment url scheme for internal attahment
        /// <summary>
        /// Return path names withc accept http:\\ or file://
        /// </summary>
        /// <param name="strBaseAttachmentFolder">Base url for local attachments accessible on the same computer as the processes.</param>
        /// <returns>all the available file names in a message</returns>
        public string[] GetAttachments(string strBaseAttachmentFolder)
        {
            //PRQA S 3385 4
            string strRemainingContent;
            // Same defaults as the short GetXmlAttachments overload, applied to the semicolon list
            // from Attachments.
            return GetAttachments(strBaseAttachmentFolder, false, false, out strRemainingContent);
        }

        /// <summary>
        /// Returns and checks the attachments of a message
        /// </summary>
        /// <param name="strBaseAttachmentFolder">file system folder from which relative attachments reside</param>
        /// <param name="strRemainingContent">returns file names of unavailable attachments</param>
        /// <param name="bValidateAttachments">true if the method should check for errors in file-not-found and extesions not supported</param>
        /// <param name="bExistingFilesOnly">true if this method must NOT return the filenames of nonexistent files</param>
        /// <param name="supportedExtensions">list of supported filetypes (ex: ".txt", ".rtx", ".doc"). if null (default) all formats are checked</param>
        public string[] GetAttachments(string strBaseAttachmentFolder, bool bExistingFilesOnly, bool bValidateAttachments, out string strRemainingContent, params string[] supportedExtensions)
        {
            // file system attachments
            StringBuilder sb = new StringBuilder();
            // Follows the same filter, resolve and exists steps as GetXmlAttachments, but returns
            // resolved path strings instead of attachment objects and sets no MIME type.
            List<string> foundSystemAttachments = new List<string>();

            // fetch attachments
            foreach (string fileName in this.Attachments)
            {
                // check if the extension
                if (supportedExtensions != null && supportedExtensions.Length > 0)
                {
                    // if file extensions are speciffied
                    bool bSupportedExtension = false;
                    foreach (string strSupportedExtension in supportedExtensions)
                    {
                        if (fileName.EndsWith(strSupportedExtension, StringComparison.InvariantCultureIgnoreCase))
                        {
                            bSupportedExtension = true;
                            break;
                        }
                    }
                    // check if format not supported
                    if (!bSupportedExtension)
                    {
                        if (bValidateAttachments)
                        {
                            throw new ArgumentException(string.Format(StringTable.GENERAL_ERR_ATTACHMENT_NOT_SUPPORTED, fileName));
                        }
                        else
                        {
                            continue;
                        }
                    }
                }

                // check if the file exists

                // check wether the file name is absolute or relative
                String strAbsoluteFileNamePattern = @"^([A-Za-z]:\\|\\\\|http://).*";

                string finalFilePath = String.Empty;
                if (Regex.IsMatch(fileName, strAbsoluteFileNamePattern))
                {
                    // absolute file patch
                    finalFilePath = fileName;
                }
                else
                {
                    // relative file path
                    string strRelativeFilePath = Regex.Replace(fileName, @"^\\", "");
                    // Relative names are resolved against the base folder. A null base folder
                    // makes Path.Combine throw here.
                    finalFilePath = Path.Combine(strBaseAttachmentFolder, strRelativeFilePath);
                }

                // file exists / not exists logic
                bool bExists = false;
                try { bExists = File.Exists(finalFilePath); }
                catch { }

                if (bExistingFilesOnly && !bExists)
                {
                    if (bValidateAttachments)
                    {
                        throw new ArgumentException(string.Format(StringTable.GENERAL_ERR_ATTACHMENT_NOT_FOUND, fileName));
                    }
                }
                else if (!bExists)
                {
                    sb.Append(fileName);
                }
                else
                {
                    // Stores the resolved path, not the name from the message, so callers get
                    // something they can open directly.
                    foundSystemAttachments.Add(finalFilePath);
                }
            }

            strRemainingContent = sb.ToString();

            return foundSystemAttachments.ToArray();
        }

        public XMLExtendedMessageAttachment GetAttachment(string dir, string file, bool inline)
        {
            // Returns null instead of throwing for blank input or a missing file, so callers must
            // check the result.
            if (string.IsNullOrWhiteSpace(dir) || string.IsNullOrWhiteSpace(file))
            {
                return null;
            }

            string fullPath = Path.Combine(dir, file);
            if (!File.Exists(fullPath))
            {
                return null;
            }

            // The content ID is the bare file name, e.g. dir "C:\img" and file "logo.png" give
            // "logo.png". Inline marks whether the file is embedded rather than attached.
            var att = new XMLExtendedMessageAttachment
            {
                Attachment = new Xml.XmlAttachment(fullPath)
                {
                    ContentID = Path.GetFileName(fullPath),
                },
                FilePath = fullPath,
                Inline = inline,
            };

            try
            {
                // The MIME type is guessed from the file argument's extension. On failure it stays
                // as the XmlAttachment constructor left it.
                att.Attachment.MimeType = MimeMapping.GetMimeMapping(file);
            }
            catch
            {
            }
            return att;
        }
        #endregion

        #region Static methods

        /// <summary>
        /// Builds a new user message marked as inbound email from the given service and stamps it
        /// with the current UTC time.
        /// </summary>
        public static XMLExtendedMessage CreateInboundMessage(string strServiceFrom, string strFrom, string strTo, string strSubject, string strMessage, List<Xml.XmlAttachment> attachments)
        {
            Xml.CXMLMessage message = Xml.CXMLMessage.CreateUserMessage();
            message.PutNode("mm_message/mm_header/@subtype", "inbound");
            message.PutNode("mm_message/mm_header/@service_from", strServiceFrom);
            message.PutNode("mm_message/mm_header/@mediatype_from", MediaType.MediaTypesToString(MediaType.MediaTypes.Email));
            message.PutNode("mm_message/mm_header/@from", strFrom);
            message.PutNode("mm_message/mm_header/@to", strTo);
            message.PutNode("mm_message/mm_header/@subject", strSubject);
            message.PutNode("mm_message/mm_header/@timestamp", DateTime.UtcNow);
            message.PutNode("mm_message/mm_body", strMessage);

            if (attachments != null && attachments.Count > 0)
            {
                // Attachments are written only when the list has entries, so a null or empty list
                // adds no attachment nodes.
                message.PutAttachments(attachments);
            }

            // The wrapper uses "" and 0 as defaults, so absent string nodes read as "" and absent
            // integers as 0. An absent priority then becomes the enum value 0 rather than Low.
            return new XMLExtendedMessage(message, "", 0, null);
        }

        public Evtaria.Xml.XMLMessagePriorities.MessagePriority GetMessagePriority(SendWithHighPriority sendPriority)
        {
            // Low is the result for every case not matched below, including any other
            // SendWithHighPriority value.
            Evtaria.Xml.XMLMessagePriorities.MessagePriority messagePriority = Evtaria.Xml.XMLMessagePriorities.MessagePriority.Low;
            //If someone decided it should be send mail with high priority it overrules a high prioity response
            if (sendPriority == SendWithHighPriority.Always)
            {
                messagePriority = Evtaria.Xml.XMLMessagePriorities.MessagePriority.High;
            }
            else if (sendPriority == SendWithHighPriority.ForHighPrioritizedAlertsOnly && this.Priority == Evtaria.Xml.XMLMessagePriorities.MessagePriority.High)
            {
                messagePriority = Evtaria.Xml.XMLMessagePriorities.MessagePriority.High;
            }

            return messagePriority;
        }

        #endregion
    }

    #endregion

    #region Class XMLExtendedMessageAttachment

    /// <summary>
    /// Pairs a message attachment entry with the local path it was resolved to and an inline flag,
    /// as built by GetXmlAttachments and GetAttachment.
    /// </summary>
    public class XMLExtendedMessageAttachment
    {
        public Xml.XmlAttachment Attachment { get; set; }

        /// <summary>
        /// local file attachments contain this field
        /// </summary>
        public string FilePath { get; set; }

        public bool Inline { get; set; }

        public string FileName
        {
            get
            {
                // A null path gives "" instead of null, so callers such as the MIME lookup can
                // test with string.IsNullOrEmpty.
                if (FilePath == null)
                {
                    return "";
                }
                return Path.GetFileName(FilePath);
            }
        }

        public string ContentID
        {
            get
            {
                // A null ContentID is passed through as null. Attachment itself must be set before
                // this is read.
                string contentID = Attachment.ContentID;
                if (contentID == null)
                {
                    return contentID;
                }

                // Strips at most one leading '<' and one trailing '>', e.g. "<img1@x>" becomes
                // "img1@x". "<<a>>" becomes "<a>".
                if (contentID.StartsWith("<"))
                {
                    contentID = contentID.Remove(0, 1);
                }
                if (contentID.EndsWith(">"))
                {
                    contentID = contentID.Remove(contentID.Length - 1, 1);
                }
                return contentID;
            }
        }
    }

    #endregion
}
