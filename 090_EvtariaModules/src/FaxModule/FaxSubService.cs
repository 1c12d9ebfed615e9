using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Evtaria.Common.Definitions;
using Evtaria.Common.IO;
using Evtaria.Common.Timer;
using Evtaria.Xml;
using FAXCOMEXLib;

namespace Evtaria.Modules.FaxModule
{
	/// <summary>
	/// One fax line: a user message to it becomes a fax document sent through the fax server, whose
	/// status is followed until the fax is sent or has failed, and reported. Faxes received by the
	/// server for this line's CSID are handed on as inbound messages.
	/// </summary>
	public class FaxSubService : SubService
	{
		/// <summary>A submitted fax whose status is followed.</summary>
		private class SentFax
		{
			public CXMLMessage Message;
			public FaxDocument Document;
			public bool BodyIgnored;
		}

		private FaxServer m_faxServer;
		private CallbackTimer m_timerCheck;
		private readonly List<SentFax> m_listSentFaxes = new List<SentFax>();
		private readonly object m_lockFaxServer = new object();

		#region Configuration Parameters

		/// <summary>The fax server's name; empty for this machine's.</summary>
		[ConfigurationParam]
		public string ServerName { get; set; } = "";

		/// <summary>The station id of the received faxes this service hands on; empty for all.</summary>
		[ConfigurationParam]
		public string CSID { get; set; } = "";

		/// <summary>Milliseconds between two looks at the sent faxes' status and the received faxes.</summary>
		[ConfigurationParam]
		public int StatusCheckInterval { get; set; } = 5000;

		/// <summary>A local cover page file put before each fax, with the message's subject; empty for none.</summary>
		[ConfigurationParam]
		public string CoverPage { get; set; } = "";

		#endregion

		private static FaxModuleMain FaxMain
		{
			get { return FaxModuleMain.MainModule; }
		}

		protected override void Start()
		{
			try
			{
				lock (m_lockFaxServer)
				{
					m_faxServer = new FaxServer(ServerName);
				}
			}
			catch (Exception e)
			{
				throw new FaxModuleException(string.Format(StringTable.LOG_ERROR_SERVICE_START, e.Message), e);
			}
			m_timerCheck = new CallbackTimer(CheckFaxes, this, StatusCheckInterval, StatusCheckInterval);
			m_timerCheck.Start();
		}

		protected override void Stop()
		{
			try
			{
				if (m_timerCheck != null)
				{
					m_timerCheck.Stop();
				}
				lock (m_lockFaxServer)
				{
					if (m_faxServer != null)
					{
						m_faxServer.Dispose();
						m_faxServer = null;
					}
				}
			}
			catch (Exception e)
			{
				throw new FaxModuleException(string.Format(StringTable.LOG_ERROR_SERVICE_STOP, e.Message), e);
			}
		}

		protected override void HandleMessage(CXMLMessage xmlMessage)
		{
			try
			{
				lock (m_lockFaxServer)
				{
					if (m_faxServer == null)
					{
						throw new FaxModuleException(StringTable.STATUS_ERROR_UNKNOWN);
					}

					string strNumber = xmlMessage.GetNodeValue("mm_message/mm_header/@to") ?? string.Empty;
					string strBody = xmlMessage.GetNodeValue("mm_message/mm_body") ?? string.Empty;
					bool bBodyIgnored;
					string strDocument = GetDocument(xmlMessage, strBody, out bBodyIgnored);

					FaxDocument document = new FaxDocument(strNumber, xmlMessage.GetNodeValue("mm_message/mm_header/@username_to") ?? string.Empty, strDocument);
					if (!string.IsNullOrEmpty(CoverPage))
					{
						document.AddCoverPage(FAX_COVERPAGE_TYPE_ENUM.fcptLOCAL, CoverPage, string.Empty, xmlMessage.GetNodeValue("mm_message/mm_header/@subject") ?? string.Empty);
					}
					string strJobId = document.SendFax(m_faxServer);
					Logger.LogInfoFormat(StringTable.LOG_OK_FAX_SENT_TO_FAX_SERVER, Name, ServerName, strDocument,
						xmlMessage.GetNodeValue("mm_message/mm_header/@index"), strNumber, strJobId);

					var sentFax = new SentFax { Message = xmlMessage, Document = document, BodyIgnored = bBodyIgnored };
					if (!Report(sentFax))
					{
						FaxMain.SendStatusMessage(xmlMessage, "buffered", 0, document.FaxDocumentStatus.GetStatusDescription(bBodyIgnored));
						m_listSentFaxes.Add(sentFax);
					}
				}
			}
			catch (Exception e)
			{
				FaxMain.HandleException(e, ExceptionLevel.Error, ExceptionFlags.None, this);
				FaxMain.SendStatusMessage(xmlMessage, "failed", -1, new FaxDocumentStatus(e.Message).ToString());
			}
		}

		/// <summary>
		/// The document that a message is faxed as: its one attachment, of a supported type (the
		/// body is then ignored), or else its body as a text file in the attachments folder.
		/// </summary>
		private static string GetDocument(CXMLMessage xmlMessage, string strBody, out bool bBodyIgnored)
		{
			List<XmlAttachment> listAttachments = xmlMessage.GetAttachments().ToList();
			if (listAttachments.Count > 1)
			{
				throw new FaxModuleException(StringTable.LOG_ERROR_MULTIPLE_ATTACHMENTS);
			}
			if (listAttachments.Count == 1)
			{
				string strPath = listAttachments[0].Value;
				if (!Path.IsPathRooted(strPath) || !File.Exists(strPath))
				{
					strPath = Path.Combine(FaxMain.AttachmentsPath, strPath.TrimStart('\\', '/'));
				}
				if (!SupportedAttachments.IsSupported(Path.GetExtension(strPath)))
				{
					throw new FaxModuleException(StringTable.LOG_ERROR_UNSUPPORTED_ATTACHMENT_TYPE);
				}
				if (!File.Exists(strPath) || new FileInfo(strPath).Length == 0)
				{
					throw new FaxModuleException(StringTable.LOG_ERROR_NO_SENABLE_CONTENT);
				}
				bBodyIgnored = strBody.Trim().Length > 0;
				return strPath;
			}
			if (strBody.Trim().Length == 0)
			{
				throw new FaxModuleException(StringTable.LOG_ERROR_NO_ATTACHMENT);
			}
			bBodyIgnored = false;
			string strFolderRelPath;
			string strFolder = FaxMain.CreateNewAttachmentsSubFolder(FaxMain.AttachmentsPath, out strFolderRelPath);
			string strFile = Path.Combine(strFolder, "Fax" + SupportedAttachments.TXT);
			File.WriteAllText(strFile, strBody);
			return strFile;
		}

		/// <summary>
		/// Reports a sent fax whose status is final: sent ("delivered") or failed. Returns false
		/// while it is still outgoing.
		/// </summary>
		private bool Report(SentFax sentFax)
		{
			FaxDocumentStatus status = sentFax.Document.FaxDocumentStatus;
			if (status.Status == FaxDocumentStatus.STATUS_ENUM.OK)
			{
				FaxMain.SendStatusMessage(sentFax.Message, "delivered", 0, status.GetStatusDescription(sentFax.BodyIgnored));
				return true;
			}
			if (status.HasFatalError)
			{
				FaxMain.SendStatusMessage(sentFax.Message, "failed", -1, status.GetStatusDescription(sentFax.BodyIgnored));
				return true;
			}
			return false;
		}

		private void CheckFaxes(object state)
		{
			lock (m_lockFaxServer)
			{
				if (m_faxServer == null)
				{
					return;
				}
				try
				{
					foreach (SentFax sentFax in m_listSentFaxes.ToList())
					{
						sentFax.Document.RefreshStatus(m_faxServer);
						if (Report(sentFax))
						{
							m_listSentFaxes.Remove(sentFax);
						}
					}

					foreach (IFaxIncomingMessage message in m_faxServer.GetIncomingFaxes(string.IsNullOrEmpty(CSID) ? null : CSID))
					{
						if (HandOn(message))
						{
							message.Delete();
						}
					}
					SetServiceStatus(ServiceHealths.OK);
				}
				catch (Exception e)
				{
					SetServiceStatus(ServiceHealths.Error);
					FaxMain.HandleException(e, ExceptionLevel.Error, ExceptionFlags.SendInfoMessage, this);
				}
			}
		}

		/// <summary>
		/// Hands a received fax on as an inbound fax message from its sender's station id, the fax
		/// itself as its attachment.
		/// </summary>
		private bool HandOn(IFaxIncomingMessage message)
		{
			string strFolderRelPath;
			string strFolder = FaxMain.CreateNewAttachmentsSubFolder(FaxMain.AttachmentsPath, out strFolderRelPath);
			string strFileName = IOHelper.MakeFileNameValid(message.Id, '_') + ".tif";
			message.CopyTiff(Path.Combine(strFolder, strFileName));
			Logger.LogInfoFormat("Received fax {0} from {1} on {2}.", message.Id, message.TSID, message.DeviceName);

			CXMLMessage xmlMessage = CXMLMessage.CreateUserMessage();
			xmlMessage.PutNode("mm_message/mm_header/@subtype", "inbound");
			xmlMessage.PutNode("mm_message/mm_header/@mediatype_from", MediaType.MediaTypesToString(MediaType.MediaTypes.Fax));
			xmlMessage.PutNode("mm_message/mm_header/@from", message.TSID);
			xmlMessage.PutNode("mm_message/mm_header/@to", message.CSID);
			xmlMessage.PutNode("mm_message/mm_header/@service_from", FaxMain.GetServiceFrom(this));
			xmlMessage.PutNode("mm_message/mm_header/@service_from_guid", ServiceID.ToString());
			xmlMessage.PutAttachments(new[] { new XmlAttachment(strFolderRelPath + strFileName) });
			return FaxMain.SendMessage(xmlMessage);
		}
	}
}
