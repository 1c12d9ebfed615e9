// Stands in for the Windows fax service's extended COM library (fxscomex.dll, used through its
// interop assembly Interop.FAXCOMEXLib), which only Windows has, and for the fax device behind it.
// A plain stand-in: a fax server is a folder, $TMP/FaxServerStandIn/<server name> (or the folder
// that FAXSERVER_STANDIN names, with the server name below it; "" is localhost), shared by every
// process that connects to the same name.
//   Outbox/  the outgoing queue: a submitted job is <job id>.xml beside a copy of its document.
//            A job is pending when submitted and transmitting from then on; two seconds after its
//            submission it is sent: it moves to Sent/, the outgoing archive. A number without a
//            digit can't be dialled: the job fails there with a bad address and stays queued.
//   Sent/    the outgoing archive.
//   Inbox/   the incoming archive: each file put there is a received fax (a TIFF); its name
//            without the extension is the message id and the sender's station id (TSID).
// Job ids are hexadecimal; the submission answers them in decimal.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace FAXCOMEXLib
{
    [Flags]
    public enum FAX_JOB_STATUS_ENUM
    {
        fjsPENDING = 0x1,
        fjsINPROGRESS = 0x2,
        fjsFAILED = 0x8,
        fjsPAUSED = 0x10,
        fjsNOLINE = 0x20,
        fjsRETRYING = 0x40,
        fjsRETRIES_EXCEEDED = 0x80,
        fjsCOMPLETED = 0x100,
        fjsCANCELED = 0x200,
        fjsCANCELING = 0x400,
        fjsROUTING = 0x800
    }

    // Not flags: the library numbers its extended states in sequence.
    public enum FAX_JOB_EXTENDED_STATUS_ENUM
    {
        fjesNONE = 0,
        fjesDISCONNECTED = 1,
        fjesINITIALIZING = 2,
        fjesDIALING = 3,
        fjesTRANSMITTING = 4,
        fjesANSWERED = 5,
        fjesLINE_UNAVAILABLE = 7,
        fjesBUSY = 8,
        fjesNO_ANSWER = 9,
        fjesBAD_ADDRESS = 10,
        fjesNO_DIAL_TONE = 11,
        fjesFATAL_ERROR = 12,
        fjesCALL_DELAYED = 13,
        fjesCALL_BLACKLISTED = 14,
        fjesHANDLED = 17,
        fjesCALL_COMPLETED = 18,
        fjesCALL_ABORTED = 19
    }

    public interface FaxServer
    {
        void Connect(string bstrServerName);
        void Disconnect();
        FaxFolders Folders { get; }
    }

    public class FaxServerClass : FaxServer
    {
        internal static readonly TimeSpan TransmissionTime = TimeSpan.FromSeconds(2);
        private FaxFolders m_folders;

        internal string Root { get; private set; }

        public void Connect(string bstrServerName)
        {
            string strBase = Environment.GetEnvironmentVariable("FAXSERVER_STANDIN");
            if (string.IsNullOrEmpty(strBase))
                strBase = Path.Combine(Path.GetTempPath(), "FaxServerStandIn");
            Root = Path.Combine(strBase, string.IsNullOrEmpty(bstrServerName) ? "localhost" : bstrServerName);
            foreach (string strFolder in new[] { "Outbox", "Sent", "Inbox" })
                Directory.CreateDirectory(Path.Combine(Root, strFolder));
            m_folders = new FaxFolders(this);
        }

        public void Disconnect()
        {
            m_folders = null;
        }

        public FaxFolders Folders
        {
            get
            {
                if (m_folders == null)
                    throw new InvalidOperationException("The fax server is not connected.");
                return m_folders;
            }
        }

        internal string Folder(string strName)
        {
            return Path.Combine(Root, strName);
        }

        /// <summary>Queues one job per recipient and answers their ids.</summary>
        internal string[] Submit(FaxDocumentClass document)
        {
            if (string.IsNullOrEmpty(document.Body) || !File.Exists(document.Body))
                throw new FileNotFoundException("The fax document was not found.", document.Body);
            var ids = new List<string>();
            foreach (FaxRecipient recipient in document.Recipients)
            {
                long nId = DateTime.UtcNow.Ticks + ids.Count;
                string strId = nId.ToString("x");
                string strDocument = strId + Path.GetExtension(document.Body);
                File.Copy(document.Body, Path.Combine(Folder("Outbox"), strDocument));
                new XElement("job",
                    new XElement("id", strId), new XElement("submissionId", strId), new XElement("submitted", DateTime.UtcNow.ToString("o")),
                    new XElement("recipientNumber", recipient.FaxNumber), new XElement("recipientName", recipient.Name),
                    new XElement("document", strDocument), new XElement("subject", document.Subject), new XElement("note", document.Note),
                    new XElement("coverPage", document.CoverPage), new XElement("coverPageType", document.CoverPageType),
                    new XElement("status", FAX_JOB_STATUS_ENUM.fjsPENDING), new XElement("extendedStatus", FAX_JOB_EXTENDED_STATUS_ENUM.fjesNONE))
                    .Save(Path.Combine(Folder("Outbox"), strId + ".xml"));
                ids.Add(nId.ToString());
            }
            return ids.ToArray();
        }

        /// <summary>Moves each queued job on as the time since its submission says, and answers the jobs still queued.</summary>
        internal List<FaxOutgoingJob> Transmit()
        {
            var jobs = new List<FaxOutgoingJob>();
            foreach (string strFile in Directory.GetFiles(Folder("Outbox"), "*.xml").OrderBy(f => f))
            {
                XElement job = XElement.Load(strFile);
                var status = (FAX_JOB_STATUS_ENUM)Enum.Parse(typeof(FAX_JOB_STATUS_ENUM), (string)job.Element("status"));
                if (status != FAX_JOB_STATUS_ENUM.fjsFAILED)
                {
                    bool bDone = DateTime.UtcNow - DateTime.Parse((string)job.Element("submitted")).ToUniversalTime() >= TransmissionTime;
                    if (bDone && ((string)job.Element("recipientNumber")).Any(char.IsDigit))
                    {
                        job.Element("status").Value = FAX_JOB_STATUS_ENUM.fjsCOMPLETED.ToString();
                        job.Element("extendedStatus").Value = FAX_JOB_EXTENDED_STATUS_ENUM.fjesCALL_COMPLETED.ToString();
                        job.Save(Path.Combine(Folder("Sent"), Path.GetFileName(strFile)));
                        string strDocument = (string)job.Element("document");
                        File.Move(Path.Combine(Folder("Outbox"), strDocument), Path.Combine(Folder("Sent"), strDocument));
                        File.Delete(strFile);
                        continue;
                    }
                    job.Element("status").Value = (bDone ? FAX_JOB_STATUS_ENUM.fjsFAILED : FAX_JOB_STATUS_ENUM.fjsINPROGRESS).ToString();
                    job.Element("extendedStatus").Value = (bDone ? FAX_JOB_EXTENDED_STATUS_ENUM.fjesBAD_ADDRESS : FAX_JOB_EXTENDED_STATUS_ENUM.fjesTRANSMITTING).ToString();
                    job.Save(strFile);
                }
                jobs.Add(new FaxOutgoingJob(job));
            }
            return jobs;
        }
    }

    public class FaxFolders
    {
        internal FaxFolders(FaxServerClass server)
        {
            IncomingArchive = new FaxIncomingArchive(server);
            OutgoingQueue = new FaxOutgoingQueue(server);
            OutgoingArchive = new FaxOutgoingArchive(server);
        }

        public FaxIncomingArchive IncomingArchive { get; private set; }
        public FaxOutgoingQueue OutgoingQueue { get; private set; }
        public FaxOutgoingArchive OutgoingArchive { get; private set; }
    }

    public class FaxOutgoingQueue
    {
        private readonly FaxServerClass m_server;

        internal FaxOutgoingQueue(FaxServerClass server)
        {
            m_server = server;
        }

        public FaxOutgoingJobs GetJobs()
        {
            return new FaxOutgoingJobs(m_server.Transmit());
        }
    }

    public class FaxOutgoingJobs : IEnumerable
    {
        private readonly List<FaxOutgoingJob> m_jobs;

        internal FaxOutgoingJobs(List<FaxOutgoingJob> jobs)
        {
            m_jobs = jobs;
        }

        public IEnumerator GetEnumerator()
        {
            return m_jobs.GetEnumerator();
        }
    }

    public class FaxOutgoingJob
    {
        internal FaxOutgoingJob(XElement job)
        {
            Id = (string)job.Element("id");
            SubmissionId = (string)job.Element("submissionId");
            Status = (FAX_JOB_STATUS_ENUM)Enum.Parse(typeof(FAX_JOB_STATUS_ENUM), (string)job.Element("status"));
            ExtendedStatusCode = (FAX_JOB_EXTENDED_STATUS_ENUM)Enum.Parse(typeof(FAX_JOB_EXTENDED_STATUS_ENUM), (string)job.Element("extendedStatus"));
            ExtendedStatus = "";
        }

        public string Id { get; private set; }
        public string SubmissionId { get; private set; }
        public FAX_JOB_STATUS_ENUM Status { get; private set; }
        public FAX_JOB_EXTENDED_STATUS_ENUM ExtendedStatusCode { get; private set; }
        public string ExtendedStatus { get; private set; }
    }

    public interface IFaxOutgoingMessage
    {
        string Id { get; }
        string SubmissionId { get; }
    }

    public class FaxOutgoingMessage : IFaxOutgoingMessage
    {
        internal FaxOutgoingMessage(XElement job)
        {
            Id = (string)job.Element("id");
            SubmissionId = (string)job.Element("submissionId");
        }

        public string Id { get; private set; }
        public string SubmissionId { get; private set; }
    }

    public class FaxOutgoingArchive
    {
        private readonly FaxServerClass m_server;

        internal FaxOutgoingArchive(FaxServerClass server)
        {
            m_server = server;
        }

        public FaxOutgoingMessage GetMessage(string bstrMessageId)
        {
            string strFile = Path.Combine(m_server.Folder("Sent"), bstrMessageId + ".xml");
            if (!File.Exists(strFile))
                throw new ArgumentException("The fax message " + bstrMessageId + " was not found.");
            return new FaxOutgoingMessage(XElement.Load(strFile));
        }

        public FaxOutgoingMessageIterator GetMessages(int lPrefetchSize)
        {
            return new FaxOutgoingMessageIterator(Directory.GetFiles(m_server.Folder("Sent"), "*.xml").OrderBy(f => f)
                .Select(f => (IFaxOutgoingMessage)new FaxOutgoingMessage(XElement.Load(f))).ToList());
        }
    }

    public class FaxOutgoingMessageIterator : FaxIterator<IFaxOutgoingMessage>
    {
        internal FaxOutgoingMessageIterator(List<IFaxOutgoingMessage> messages) : base(messages)
        {
        }
    }

    public interface IFaxIncomingMessage
    {
        string Id { get; }
        string CSID { get; }
        string TSID { get; }
        string DeviceName { get; }
        void CopyTiff(string bstrTiffPath);
        void Delete();
    }

    public class FaxIncomingArchive
    {
        private readonly FaxServerClass m_server;

        internal FaxIncomingArchive(FaxServerClass server)
        {
            m_server = server;
        }

        public FaxIncomingMessageIterator GetMessages(int lPrefetchSize)
        {
            return new FaxIncomingMessageIterator(Directory.GetFiles(m_server.Folder("Inbox")).OrderBy(f => f)
                .Select(f => (IFaxIncomingMessage)new FaxIncomingMessage(m_server, f)).ToList());
        }
    }

    public class FaxIncomingMessage : IFaxIncomingMessage
    {
        private readonly string m_strFile;

        internal FaxIncomingMessage(FaxServerClass server, string strFile)
        {
            m_strFile = strFile;
            Id = TSID = Path.GetFileNameWithoutExtension(strFile);
            CSID = Path.GetFileName(server.Root);
            DeviceName = "Fax device";
        }

        public string Id { get; private set; }
        public string CSID { get; private set; }
        public string TSID { get; private set; }
        public string DeviceName { get; private set; }

        public void CopyTiff(string bstrTiffPath)
        {
            File.Copy(m_strFile, bstrTiffPath, true);
        }

        public void Delete()
        {
            File.Delete(m_strFile);
        }
    }

    public class FaxIncomingMessageIterator : FaxIterator<IFaxIncomingMessage>
    {
        internal FaxIncomingMessageIterator(List<IFaxIncomingMessage> messages) : base(messages)
        {
        }
    }

    public abstract class FaxIterator<T>
    {
        private readonly List<T> m_messages;
        private int m_nPosition;

        internal FaxIterator(List<T> messages)
        {
            m_messages = messages;
        }

        public bool AtEOF
        {
            get { return m_nPosition >= m_messages.Count; }
        }

        public T Message
        {
            get { return m_messages[m_nPosition]; }
        }

        public void MoveFirst()
        {
            m_nPosition = 0;
        }

        public void MoveNext()
        {
            m_nPosition++;
        }
    }
}
