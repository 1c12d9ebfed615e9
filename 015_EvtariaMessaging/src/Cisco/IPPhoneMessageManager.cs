/*
 * Renders messages for Cisco IP phones. A message's XML runs through a loaded XSLT template, and
 * URL placeholders in the output are then substituted. LoadTemplateFile must be called before any
 * Create method, and each Create method sets metadata or content and then calls
 * CreateIPPhoneMessage. That method rebuilds the instance's placeholder collection from the
 * message index, recipient user ID and device name, so calls on one instance must not overlap.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Security;
using System.Text;
using System.Xml;
using System.Xml.Xsl;
using Evtaria.Common;



namespace Evtaria.Messaging.Cisco
{
    
    public class IPPhoneMessageManager
    {
        /// <summary>
        /// Rebuilt on every CreateIPPhoneMessage call; its keys are the %...% tokens that
        /// ReplacePlaceHolder swaps into the transformed text.
        /// </summary>
        private NameValueCollection m_colPlaceHolders = new NameValueCollection();
        private XslCompiledTransform m_XSLTransform = new XslCompiledTransform();


        // -------------------------------------------------------------------

        public const string URI_PARAM_DEVICENAME = "device";
        public const string URI_PARAM_ACTION = "action";
        public const string URI_PARAM_USER_ID = "user";
        public const string URI_PARAM_REASON = "reason";

        /// <summary>
        /// Prefix for every generated URL. It is joined as is, so a trailing slash here gives a
        /// double slash before the path.
        /// </summary>
        public string EAClientAPIBaseURI { get; set; }

        // -------------------------------------------------------------------

        public void LoadTemplateFile(string strPath)
        {
            try
            {
                m_XSLTransform.Load(strPath);
            }
            catch(XsltException ex)
            {
                // When loading fails because of a nested error, that error's message is added to
                // the new exception's message; otherwise the original exception is rethrown
                // unchanged.
                if(ex.InnerException != null)
                    throw new XsltException(ex.Message + " " + ex.InnerException.Message, ex);
                throw;
            }
        }

        public string CreateReasonInputForm(Xml.CXMLMessage xmlMessage, string strAction, string strDeviceName)
        {
            // Turns the action into a leading capital and lower case, e.g. "ACKNOWLEDGE" becomes
            // "Acknowledge"; an empty string throws IndexOutOfRangeException.
            strAction = strAction[0].ToString().ToUpper() + strAction.Substring(1).ToLower();
            xmlMessage.PutMetaItem("EANotificationType", "ReasonInput");
            xmlMessage.PutMetaItem("EATicketReplyActions", strAction);

            return CreateIPPhoneMessage(xmlMessage, strDeviceName);
        }

        public string CreateActionPendingMessage(Xml.CXMLMessage xmlMessage, string strPendingAlertNotificationStatus, string strDeviceName)
        {
            xmlMessage.PutMetaItem("EANotificationType", "TicketStatusUpdatePending");
            xmlMessage.PutMetaItem("EATicketMessageStatus", strPendingAlertNotificationStatus);
            
            return CreateIPPhoneMessage(xmlMessage, strDeviceName);
        }

        /// <summary>
        /// Only the subject and body are set here before the shared rendering path runs.
        /// </summary>
        public string CreateBasicNotification(string strSubject, string strText, string strDeviceName)
        {
            Xml.CXMLMessage pageMessage = Xml.CXMLMessage.CreateUserMessage();
            pageMessage.PutNode("mm_message/mm_header/@subject", strSubject);
            pageMessage.PutNode("mm_message/mm_body", strText);

            return CreateIPPhoneMessage(pageMessage, strDeviceName);
        }


        public string CreateIPPhoneMessage(Xml.CXMLMessage xmlMessage, string strDeviceName)
        {
            InitPlaceHolders(xmlMessage, strDeviceName);

            MemoryStream storageXML = new MemoryStream();
            MemoryStream storageTransform = new MemoryStream();
            
            StreamWriter srWriter = new StreamWriter(storageXML);
            srWriter.Write(xmlMessage.GetXml());
            srWriter.Flush();
            // The stream must be rewound, or XmlReader would start at the end of the written text.
            storageXML.Position = 0;
            XmlReader readerXML = XmlReader.Create(storageXML);
            XmlWriter writerTransform = XmlWriter.Create(storageTransform, m_XSLTransform.OutputSettings);
            
            try
            {
                m_XSLTransform.Transform(readerXML, writerTransform);
            }
            catch(Exception ex)
            {
                throw new ApplicationException(string.Format("TODO {0}", ex.Message), ex);
            }
            finally
            {
                srWriter.Close();
                readerXML.Close();
                writerTransform.Close();
            }
            
            // The XmlWriter was closed in the finally block, which flushes its output into the
            // stream; the stream is rewound and then decoded with Encoding.Default.
            StreamReader srTransform = new StreamReader(storageTransform, Encoding.Default);
            storageTransform.Position = 0;
            string strResult = srTransform.ReadToEnd();
            srTransform.Close();

            return ReplacePlaceHolder(strResult);
        }
        
        // -------------------------

        private void InitPlaceHolders(Xml.CXMLMessage xmlNotification, string strDeviceName)
        {
            NameValueCollection colMetaItems = xmlNotification.GetMetaItems();

            m_colPlaceHolders.Clear();

            string strMsgIndex = xmlNotification.GetNodeValue("mm_message/mm_header/@index");
            string strUserID = xmlNotification.GetNodeValue("mm_message/mm_header/@userid_to");
            string strAlertUniqueID = colMetaItems["EAUniqueTicketID"];
            

            InitPlaceHolders(strMsgIndex, strUserID, strAlertUniqueID, strDeviceName);
        }

        private void InitPlaceHolders(string strMsgIndex, string strUserID, string strAlertUniqueID, string strDeviceName)
        {
            // Example: index "42" and device "D1" give EAClientAPIBaseURI + "/42?device=D1".
            m_colPlaceHolders["%URL_TO_GET_MSG_CONTENT%"] = CreateControllerGetURI(strMsgIndex, strDeviceName);
            m_colPlaceHolders["%URL_TO_ACKNOWLEDGE%"] = CreateControllerActionURI("acknowledge", strUserID, strMsgIndex, strDeviceName);
            m_colPlaceHolders["%URL_TO_DECLINE%"] = CreateControllerActionURI("decline", strUserID, strMsgIndex, strDeviceName);
            m_colPlaceHolders["%URL_TO_CLOSE%"] = CreateControllerActionURI("close", strUserID, strMsgIndex, strDeviceName);

            // Example: index "42", action "acknowledge" and device "D1" give
            // "/addreason/42?device=D1&action=acknowledge" after the base URI.
            m_colPlaceHolders["%URL_TO_ACKNOWLEDGE_WITH_REASON%"] = CreateReasonInputURI(strMsgIndex, "acknowledge", strDeviceName);
            m_colPlaceHolders["%URL_TO_DECLINE_WITH_REASON%"] = CreateReasonInputURI(strMsgIndex, "decline", strDeviceName);
            m_colPlaceHolders["%URL_TO_CLOSE_WITH_REASON%"] = CreateReasonInputURI(strMsgIndex, "close", strDeviceName);
        }


        private string ReplacePlaceHolder(string strText)
        {
            foreach(string strKey in m_colPlaceHolders.Keys)
            {
                string strValue = m_colPlaceHolders[strKey] ?? string.Empty;
                // Values are XML-escaped because they are inserted into XML text. For example, "&"
                // in a query string becomes "&amp;".
                strValue = SecurityElement.Escape(strValue);

                strText = strText.Replace(strKey, strValue);
            }
            return strText;
        }


        private string CreateControllerActionURI(string strAction, string strUserID, string strMsgIndex, string strDeviceName)
        {
            // Action, user ID and index are all required; if any is missing, the placeholder
            // becomes an empty string. A null device name is not checked and becomes an empty
            // value.
            if (string.IsNullOrEmpty(strAction)
                || string.IsNullOrEmpty(strUserID)
                || string.IsNullOrEmpty(strMsgIndex))
            {
                return string.Empty;
            }

            // Example: action "acknowledge", index "42", device "D1" and user "u1" give
            // "/acknowledge/42?device=D1&user=u1&reason=", which ends in an empty reason
            // parameter.
            return EAClientAPIBaseURI + string.Format("/{0}/{1}?{2}={3}&{4}={5}&{6}=", strAction, strMsgIndex, 
                                                      URI_PARAM_DEVICENAME, strDeviceName, 
                                                      URI_PARAM_USER_ID, strUserID, 
                                                      URI_PARAM_REASON);
        }

        private string CreateReasonInputURI(string strMsgIndex, string strAction, string strDeviceName)
        {
            if (string.IsNullOrEmpty(strMsgIndex) || string.IsNullOrEmpty(strAction)) return string.Empty;
            return EAClientAPIBaseURI + string.Format("/addreason/{0}?{1}={2}&{3}={4}", strMsgIndex, URI_PARAM_DEVICENAME, strDeviceName, URI_PARAM_ACTION, strAction);
        }

        private string CreateControllerGetURI(string strId, string strDeviceName)
        {
            if (string.IsNullOrEmpty(strId)) return string.Empty;
            return EAClientAPIBaseURI + string.Format("/{0}?{1}={2}", strId, URI_PARAM_DEVICENAME, strDeviceName);
        }
    }
}
