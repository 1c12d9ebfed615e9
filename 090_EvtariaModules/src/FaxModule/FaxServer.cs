/*
 * Wraps one connection to a Windows Fax Service server, opened in the constructor and closed by
 * Dispose, so a caller must construct the object before any query and dispose it afterward. Every
 * query reads one of three server folders: the outgoing queue, the outgoing archive or the
 * incoming archive. GetFaxDocumentStatus resolves an id through GetOutgoingFax and turns the found
 * job or message, or any exception, into a FaxDocumentStatus. The description methods build one
 * text line per item for listing.
 */
using System;
using System.Collections.Generic;
using System.Text;
using FAXCOMEXLib;

namespace Evtaria.Modules.FaxModule
{
    public class FaxServer : IDisposable
    {
        private FAXCOMEXLib.FaxServer m_faxServer = null;

        public FAXCOMEXLib.FaxServer Server
        {
            get { return m_faxServer; }
        }
        /// <summary>
        /// Set only after Connect returns, so Dispose disconnects only a connection that was
        /// actually opened.
        /// </summary>
        private Boolean m_bConnected = false;

        public FaxServer(string serverName)
        {
            m_faxServer = new FaxServerClass();
            // If Connect throws, the constructor fails before the flag is set.
            m_faxServer.Connect(serverName);
            this.m_bConnected = true;
        }

        public FaxDocumentStatus GetFaxDocumentStatus(string id)
        {
            try
            {
                // The result is either a queued job or an archived message, and its runtime type
                // decides how the status is built.
                object o = GetOutgoingFax(id);

                if (o is FAXCOMEXLib.FaxOutgoingJob)
                {
                    FAXCOMEXLib.FaxOutgoingJob job = (FAXCOMEXLib.FaxOutgoingJob)o;
                    return new FaxDocumentStatus(job.Status, job.ExtendedStatusCode, job.ExtendedStatus, "");
                }
                else if (o is FAXCOMEXLib.FaxOutgoingMessage)
                {
                    // An archived message has left the queue, so it is reported as completed with
                    // no extended status.
                    return new FaxDocumentStatus(FaxDocumentStatus.STATUS_ENUM.OK, FAXCOMEXLib.FAX_JOB_STATUS_ENUM.fjsCOMPLETED, FAXCOMEXLib.FAX_JOB_EXTENDED_STATUS_ENUM.fjesNONE, "", "");
                }
                else
                {
                    throw new System.ApplicationException("Object type not known");
                }
            }
            catch (Exception ex)
            {
                // Any failure, including an unknown object type or a failed lookup, becomes an
                // ERROR status with fjsFAILED instead of an exception; the inner exception's
                // message is appended when one exists.
                string error = String.Format(StringTable.STATUS_ERROR_RETRIEVE_MESSAGE, ex.Message);
                if (ex.InnerException != null) error += String.Format(StringTable.STATUS_ERROR_RETRIEVE_MESSAGE_INNER, ex.InnerException.Message);
                return new FaxDocumentStatus(FaxDocumentStatus.STATUS_ENUM.ERROR, FAX_JOB_STATUS_ENUM.fjsFAILED, FAX_JOB_EXTENDED_STATUS_ENUM.fjesNONE, "", error);
            }

        }

        public List<FAXCOMEXLib.IFaxIncomingMessage> GetIncomingFaxes()
        {
            return GetIncomingFaxes(null);
        }

        public List<FAXCOMEXLib.IFaxIncomingMessage> GetIncomingFaxes(string CSID)
        {
            List<FAXCOMEXLib.IFaxIncomingMessage> list = new List<FAXCOMEXLib.IFaxIncomingMessage>();

            FAXCOMEXLib.FaxIncomingMessageIterator msgIter = m_faxServer.Folders.IncomingArchive.GetMessages(1000000);
            // The iterator must be positioned with MoveFirst before Message is read; the loop then
            // advances with MoveNext until AtEOF.
            msgIter.MoveFirst();
            while (!msgIter.AtEOF)
            {
                FAXCOMEXLib.IFaxIncomingMessage msg = msgIter.Message;
                // A null CSID returns every incoming archived message; otherwise only messages
                // whose CSID matches exactly are kept.
                if(CSID == null || (CSID != null && msg.CSID == CSID))
                    list.Add(msg);
                msgIter.MoveNext();
            }

            return list;

        }

        public object GetOutgoingFax(string id)
        {
            // The queue is searched first, so an id still in progress is returned as a job;
            // otherwise the archive lookup's result, or its exception, goes to the caller.
            foreach (FAXCOMEXLib.FaxOutgoingJob job in m_faxServer.Folders.OutgoingQueue.GetJobs())
            {
                if (job.Id == id) return job;
            }
            return m_faxServer.Folders.OutgoingArchive.GetMessage(id);
        }

        public FAXCOMEXLib.FaxOutgoingJobs GetOutgoingQueueFaxes()
        {
            return m_faxServer.Folders.OutgoingQueue.GetJobs();
        }

        public FAXCOMEXLib.FaxOutgoingMessageIterator GetAllOutgoingArchivedFaxes()
        {
            return m_faxServer.Folders.OutgoingArchive.GetMessages(1000000);
        }

        public List<string> GetAllIncomingArchivedMessageDescriptions()
        {
            List<string> list = new List<string>();

            FAXCOMEXLib.FaxIncomingMessageIterator msgIter = m_faxServer.Folders.IncomingArchive.GetMessages(1000000);
            msgIter.MoveFirst();
            while (!msgIter.AtEOF)
            {
                FAXCOMEXLib.IFaxIncomingMessage msg = msgIter.Message;
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat("Type: archived incoming fax");
                sb.AppendFormat("ID {0}; ", msg.Id);
                sb.AppendFormat("CSID {0}; ", msg.CSID);
                sb.AppendFormat("DeviceName {0}; ", msg.DeviceName);
                list.Add(sb.ToString());
                msgIter.MoveNext();
            }
            return list;
        }

        public List<string> GetAllOutgoingMessageDescriptions()
        {
            List<string> list = new List<string>();

            // Queued jobs are listed before archived messages, and each line carries the item's Id
            // and submission id.
            foreach (FAXCOMEXLib.FaxOutgoingJob job in this.GetOutgoingQueueFaxes())
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat("Type: job");
                sb.AppendFormat("ID {0}; ", job.Id);
                sb.AppendFormat("Submission ID {0}; ", job.SubmissionId);
                list.Add(sb.ToString());
            }

            FAXCOMEXLib.FaxOutgoingMessageIterator faxIter = this.GetAllOutgoingArchivedFaxes();
            faxIter.MoveFirst();
            while (!faxIter.AtEOF)
            {
                FAXCOMEXLib.IFaxOutgoingMessage faxMsg = faxIter.Message;
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat("Type: archived fax");
                sb.AppendFormat("ID {0}; ", faxMsg.Id);
                sb.AppendFormat("Submission ID {0}; ", faxMsg.SubmissionId);
                list.Add(sb.ToString());
                faxIter.MoveNext();
            }
            return list;
        }

        public void Dispose()
        {
            if (m_bConnected)
            {
                // Runs only when the constructor's Connect succeeded.
                m_faxServer.Disconnect();
            }
        }
    }
}
