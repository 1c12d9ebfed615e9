/*
 * Gives an event provider its link to the message master: XML message exchange, info messages,
 * logon, event raising, event and ticket status lookups, ticket updates, attachment folders and a
 * database connection string.
 */
using Evtaria.Web.MessageQueuing;
using Evtaria.Xml;
using Evtaria.Common.Logging;

namespace Evtaria.Web.WebRequestHandler.EnterpriseAlert
{
    public interface IMessageMasterProxyEA
    {
        void SendAndReceiveMessage(CXMLMessage xmlRequest, out CXMLMessage xmlResponse);
        void SendAndReceiveMessages(CXMLMessage xmlRequest, HandleReceivedMessageDelegate delegateHandleReceivedMessage, out CXMLMessage[] aXMLMessagesReceived);
        void SendMessage(CXMLMessage xmlRequest);
        void SendInfoMessage(object sender, string strSource, string strInfoType, string strIdentifier, string strDescription, int nErrorCode);

        CTraceLogger Logger
        {
            get;
        }

        string AttachmentFolder
        {
            get;
        }

        string GetServiceFrom();
        string GetServiceFrom(IEAEventProvider eventProvider);
        string GetOppositeService(IEAEventProvider eventProvider);

        void Logon(string strUsername, string strPassword);

        /// <summary>
        /// Event and ticket calls return the typed result classes of this namespace rather than a
        /// CXMLMessage.
        /// </summary>
        EAEventRaiseResult RaiseEvent(IEAEventProvider eventProvider, EAEvent eaEvent);
        EAEventStatus GetEventStatus(int nEventID);
        EATicketStatus GetTicketStatus(int nTicketID);
        void UpdateTicket(IEAEventProvider eventProvider, int nTicketID, string strNewTicketStatus, string strDescription);

        string GetAttachmentFolderPath();
        /// <summary>
        /// Returns a string and also passes back, through the out parameter, a relative path for
        /// the new subfolder.
        /// </summary>
        string CreateAttachmentsSubFolder(out string strAttFolderRelPath);

        string DBConnectionString
        {
            get;
        }
    }
}
