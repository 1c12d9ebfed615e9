// Stands in for the fax document of the Windows fax service's extended COM library (see
// FaxServer.cs): a document file, its recipients and cover page, submitted to a connected server.
using System.Collections;
using System.Collections.Generic;

namespace FAXCOMEXLib
{
    public enum FAX_COVERPAGE_TYPE_ENUM
    {
        fcptNONE = 0,
        fcptLOCAL = 1
    }

    public interface FaxDocument
    {
        FaxSender Sender { get; }
        string Body { get; set; }
        FaxRecipients Recipients { get; }
        FAX_COVERPAGE_TYPE_ENUM CoverPageType { get; set; }
        string CoverPage { get; set; }
        string Note { get; set; }
        string Subject { get; set; }
        object ConnectedSubmit(FaxServer pFaxServer);
    }

    public class FaxDocumentClass : FaxDocument
    {
        public FaxSender Sender { get; } = new FaxSender();
        public string Body { get; set; }
        public FaxRecipients Recipients { get; } = new FaxRecipients();
        public FAX_COVERPAGE_TYPE_ENUM CoverPageType { get; set; }
        public string CoverPage { get; set; }
        public string Note { get; set; }
        public string Subject { get; set; }

        /// <summary>Answers the ids of the jobs queued, one a recipient.</summary>
        public object ConnectedSubmit(FaxServer pFaxServer)
        {
            return ((FaxServerClass)pFaxServer).Submit(this);
        }
    }

    public class FaxSender
    {
        /// <summary>The stand-in server keeps no default sender, so nothing is loaded.</summary>
        public void LoadDefaultSender()
        {
        }
    }

    public class FaxRecipient
    {
        public string FaxNumber { get; internal set; }
        public string Name { get; internal set; }
    }

    public class FaxRecipients : IEnumerable
    {
        private readonly List<FaxRecipient> m_recipients = new List<FaxRecipient>();

        public FaxRecipient Add(string bstrFaxNumber, string bstrRecipientName)
        {
            var recipient = new FaxRecipient { FaxNumber = bstrFaxNumber, Name = bstrRecipientName };
            m_recipients.Add(recipient);
            return recipient;
        }

        public IEnumerator GetEnumerator()
        {
            return m_recipients.GetEnumerator();
        }
    }
}
