/*
 * The general proxy contract for web request handlers: the same XML messaging, logon, logger and
 * attachment folder members as the EA variant, with service lookups keyed by an
 * IWebRequestHandler, but no event, ticket or database members.
 */
using Evtaria.Common.Logging;
using Evtaria.Web.MessageQueuing;
using Evtaria.Xml;

namespace Evtaria.Web.WebRequestHandler
{
    public interface IMessageMasterProxy
    {
        /// <summary>
        /// Sends one request and hands back a single reply through the out parameter.
        /// </summary>
        void SendAndReceiveMessage(CXMLMessage xmlRequest, out CXMLMessage xmlResponse);
        void SendAndReceiveMessages(CXMLMessage xmlRequest, HandleReceivedMessageDelegate delegateHandleReceivedMessage, out CXMLMessage[] aXMLMessagesReceived);
        void SendMessage(CXMLMessage xmlRequest);
        void SendInfoMessage(object sender, string strSource, string strInfoType, string strIdentifier, string strDescription, int nErrorCode);

        string GetServiceFrom();
        string GetServiceFrom(IWebRequestHandler webRequestHandler);
        string GetOppositeService(IWebRequestHandler webRequestHandler);

        void Logon(string strUsername, string strPassword);

        CTraceLogger Logger
        {
            get;
        }

        string AttachmentFolder
        {
            get;
        }

        string GetAttachmentFolderPath();
        string CreateAttachmentsSubFolder(out string strAttFolderRelPath);
    }
}
