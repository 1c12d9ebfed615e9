// The stand-in server's mailboxes (see Service.cs): $TMP/ExchangeStandIn/<smtp address>/<folder>/.
// A mail is a file <id>.eml in a folder: header lines (From, To, Cc, Subject, Importance,
// Content-Type text/plain or text/html, X-Read true|false, X-Attachment name|content type|content id|inline),
// an empty line, then the body; its attachments are the files in <id>.eml.files/. The time the
// file was last written is the time the mail was received. A mail put into a folder by hand needs
// no header but From, To and Subject.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace Microsoft.Exchange.WebServices.Data
{
	internal static class MailStore
	{
		internal const string AttachmentsSuffix = ".eml.files";

		internal static string Root
		{
			get { return Path.Combine(Path.GetTempPath(), "ExchangeStandIn"); }
		}

		internal static string MailboxPath(string strAddress)
		{
			return Path.Combine(Root, strAddress.Trim().ToLowerInvariant());
		}

		private static string WellKnownFolderPath(WellKnownFolderName folderName)
		{
			switch (folderName)
			{
				case WellKnownFolderName.Root:
				case WellKnownFolderName.MsgFolderRoot:
					return "";
				case WellKnownFolderName.SentItems:
					return "Sent Items";
				case WellKnownFolderName.DeletedItems:
					return "Deleted Items";
				default:
					return folderName.ToString();
			}
		}

		internal static string MailboxOf(ExchangeService service, FolderId folderId)
		{
			if (folderId.Mailbox != null)
				return folderId.Mailbox.Address.Trim().ToLowerInvariant();
			if (folderId.UniqueId != null)
				return folderId.UniqueId.Split('/')[0];
			if (service.ImpersonatedUserId != null)
				return service.ImpersonatedUserId.Id.Trim().ToLowerInvariant();
			WebCredentials credentials = service.Credentials as WebCredentials;
			NetworkCredential credential = credentials == null ? null : credentials.Credentials as NetworkCredential;
			if (credential == null || string.IsNullOrEmpty(credential.UserName))
				throw new ServiceResponseException(ServiceError.ErrorMailboxConfiguration, "No mailbox is named.");
			return credential.UserName.Trim().ToLowerInvariant();
		}

		/// <summary>
		/// The folder's directory; a well-known folder of a mailbox is made on its first use.
		/// </summary>
		internal static string FolderPath(ExchangeService service, FolderId folderId)
		{
			if (folderId.FolderName.HasValue)
			{
				string strPath = Path.Combine(MailboxPath(MailboxOf(service, folderId)), WellKnownFolderPath(folderId.FolderName.Value));
				Directory.CreateDirectory(strPath);
				return strPath;
			}
			string strFolder = Path.Combine(Root, folderId.UniqueId);
			if (!Directory.Exists(strFolder))
				throw new ServiceResponseException(ServiceError.ErrorFolderNotFound, "The specified folder could not be found in the store.");
			return strFolder;
		}

		internal static string FolderUniqueId(string strMailbox, string strDirectory)
		{
			string strRelative = strDirectory.Substring(MailboxPath(strMailbox).Length).Trim(Path.DirectorySeparatorChar);
			return strMailbox + "/" + strRelative.Replace(Path.DirectorySeparatorChar, '/');
		}

		internal static IEnumerable<EmailMessage> ReadFolder(ExchangeService service, FolderId folderId)
		{
			string strFolder = FolderPath(service, folderId);
			string strFolderId = FolderUniqueId(MailboxOf(service, folderId), strFolder);
			return Directory.GetFiles(strFolder, "*.eml").Select(f => ReadFile(service, f, strFolderId + "/" + Path.GetFileNameWithoutExtension(f))).ToList();
		}

		internal static EmailMessage Read(ExchangeService service, ItemId id)
		{
			string strFile = Path.Combine(Root, id.UniqueId + ".eml");
			if (id.UniqueId.Contains("..") || !File.Exists(strFile))
				throw new ServiceResponseException(ServiceError.ErrorItemNotFound, "The specified object was not found in the store.");
			return ReadFile(service, strFile, id.UniqueId);
		}

		internal static string ChangeKey(string strFile)
		{
			return File.GetLastWriteTimeUtc(strFile).Ticks.ToString();
		}

		private static EmailMessage ReadFile(ExchangeService service, string strFile, string strUniqueId)
		{
			EmailMessage message = new EmailMessage(service);
			message.FilePath = strFile;
			message.Id = new ItemId(strUniqueId) { ChangeKey = ChangeKey(strFile) };
			message.DateTimeReceived = File.GetLastWriteTime(strFile);
			BodyType bodyType = BodyType.Text;
			Dictionary<string, string[]> attachmentInfos = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase);
			string[] lines = File.ReadAllText(strFile).Replace("\r\n", "\n").Split('\n');
			int i = 0;
			for (; i < lines.Length && lines[i].Length > 0; i++)
			{
				int nColon = lines[i].IndexOf(':');
				if (nColon < 0)
					continue;
				string strValue = lines[i].Substring(nColon + 1).Trim();
				switch (lines[i].Substring(0, nColon).Trim().ToLowerInvariant())
				{
					case "from": message.From = ParseAddresses(strValue).FirstOrDefault(); break;
					case "to": message.ToRecipients.AddRange(ParseAddresses(strValue)); break;
					case "cc": message.CcRecipients.AddRange(ParseAddresses(strValue)); break;
					case "subject": message.Subject = strValue; break;
					case "importance": message.Importance = (Importance)Enum.Parse(typeof(Importance), strValue, true); break;
					case "content-type": bodyType = strValue.StartsWith("text/html", StringComparison.OrdinalIgnoreCase) ? BodyType.HTML : BodyType.Text; break;
					case "x-read": message.IsRead = bool.Parse(strValue); break;
					case "x-attachment":
						string[] info = strValue.Split('|');
						attachmentInfos[info[0]] = info;
						break;
				}
			}
			message.Body = new MessageBody(bodyType, string.Join("\n", lines.Skip(i + 1)));
			string strAttachments = strFile + ".files";
			if (Directory.Exists(strAttachments))
			{
				foreach (string strAttachment in Directory.GetFiles(strAttachments))
				{
					string strName = Path.GetFileName(strAttachment);
					string[] info;
					attachmentInfos.TryGetValue(strName, out info);
					message.Attachments.Add(new FileAttachment
					{
						Name = strName,
						SourcePath = strAttachment,
						ContentType = info != null && info.Length > 1 && info[1].Length > 0 ? info[1] : System.Web.MimeMapping.GetMimeMapping(strName),
						ContentId = info != null && info.Length > 2 && info[2].Length > 0 ? info[2] : null,
						IsInline = info != null && info.Length > 3 && info[3] == "inline"
					});
				}
			}
			return message;
		}

		private static IEnumerable<EmailAddress> ParseAddresses(string strValue)
		{
			foreach (string strPart in strValue.Split(new[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries))
			{
				Match match = Regex.Match(strPart, "^\\s*\"?([^\"<]*?)\"?\\s*<([^>]+)>\\s*$");
				if (match.Success)
					yield return new EmailAddress(match.Groups[1].Value, match.Groups[2].Value.Trim());
				else if (strPart.Trim().Length > 0)
					yield return new EmailAddress(null, strPart.Trim());
			}
		}

		private static void WriteFile(EmailMessage message, string strFile, bool bWithBcc)
		{
			StringBuilder text = new StringBuilder();
			if (message.From != null)
				text.Append("From: ").Append(message.From).Append('\n');
			text.Append("To: ").Append(string.Join("; ", message.ToRecipients)).Append('\n');
			if (message.CcRecipients.Count > 0)
				text.Append("Cc: ").Append(string.Join("; ", message.CcRecipients)).Append('\n');
			if (bWithBcc && message.BccRecipients.Count > 0)
				text.Append("Bcc: ").Append(string.Join("; ", message.BccRecipients)).Append('\n');
			text.Append("Subject: ").Append(message.Subject).Append('\n');
			text.Append("Importance: ").Append(message.Importance).Append('\n');
			text.Append("Content-Type: ").Append(message.Body != null && message.Body.BodyType == BodyType.HTML ? "text/html" : "text/plain").Append('\n');
			text.Append("X-Read: ").Append(message.IsRead).Append('\n');
			foreach (FileAttachment attachment in message.Attachments.OfType<FileAttachment>())
				text.Append("X-Attachment: ").Append(attachment.Name).Append('|').Append(attachment.ContentType).Append('|').Append(attachment.ContentId).Append('|').Append(attachment.IsInline ? "inline" : "").Append('\n');
			text.Append('\n').Append(message.Body == null ? "" : message.Body.Text);
			File.WriteAllText(strFile, text.ToString());
			if (message.Attachments.Count > 0)
			{
				Directory.CreateDirectory(strFile + ".files");
				foreach (FileAttachment attachment in message.Attachments.OfType<FileAttachment>())
				{
					using (FileStream stream = File.Create(Path.Combine(strFile + ".files", Path.GetFileName(attachment.Name))))
						attachment.Load(stream);
				}
			}
		}

		internal static void Update(Item item)
		{
			DateTime dtReceived = File.GetLastWriteTimeUtc(item.FilePath);
			WriteFile((EmailMessage)item, item.FilePath, true);
			// The file's time is the mail's receipt; an update keeps it a tick later, so the change
			// key changes.
			File.SetLastWriteTimeUtc(item.FilePath, dtReceived.AddTicks(1));
		}

		internal static void Delete(Item item, DeleteMode deleteMode)
		{
			string strAttachments = item.FilePath + ".files";
			if (deleteMode == DeleteMode.MoveToDeletedItems)
			{
				string strDeleted = Path.Combine(MailboxPath(item.Id.UniqueId.Split('/')[0]), "Deleted Items");
				Directory.CreateDirectory(strDeleted);
				string strTarget = Path.Combine(strDeleted, Path.GetFileName(item.FilePath));
				File.Move(item.FilePath, strTarget);
				if (Directory.Exists(strAttachments))
					Directory.Move(strAttachments, strTarget + ".files");
				return;
			}
			File.Delete(item.FilePath);
			if (Directory.Exists(strAttachments))
				Directory.Delete(strAttachments, true);
		}

		/// <summary>
		/// Puts a new mail into the Inbox of every recipient, and a copy into the sender's Sent
		/// Items if asked.
		/// </summary>
		internal static void Deliver(EmailMessage message, bool bSaveCopy)
		{
			List<string> recipients = message.ToRecipients.Concat(message.CcRecipients).Concat(message.BccRecipients)
				.Select(a => a.Address).Where(a => !string.IsNullOrWhiteSpace(a)).Distinct(StringComparer.OrdinalIgnoreCase).ToList();
			if (recipients.Count == 0)
				throw new ServiceResponseException(ServiceError.ErrorMailboxConfiguration, "At least one recipient is required.");
			string strName = DateTime.UtcNow.ToString("yyyyMMddHHmmssfff") + "-" + Guid.NewGuid().ToString("N") + ".eml";
			message.IsRead = false;
			foreach (string strRecipient in recipients)
			{
				string strInbox = Path.Combine(MailboxPath(strRecipient), "Inbox");
				Directory.CreateDirectory(strInbox);
				WriteFile(message, Path.Combine(strInbox, strName), false);
			}
			if (bSaveCopy && message.From != null)
			{
				string strSent = Path.Combine(MailboxPath(message.From.Address), "Sent Items");
				Directory.CreateDirectory(strSent);
				message.IsRead = true;
				WriteFile(message, Path.Combine(strSent, strName), true);
			}
		}

		/// <summary>
		/// The body in the type asked for: HTML's text without its tags, or text as HTML.
		/// </summary>
		internal static MessageBody ConvertBody(MessageBody body, BodyType bodyType)
		{
			if (body.BodyType == bodyType)
				return body;
			if (bodyType == BodyType.Text)
			{
				string strText = Regex.Replace(body.Text, "<(br|/p|/div)[^>]*>", "\n", RegexOptions.IgnoreCase);
				strText = Regex.Replace(strText, "<(head|style|script)[^>]*>.*?</\\1>", "", RegexOptions.IgnoreCase | RegexOptions.Singleline);
				return new MessageBody(BodyType.Text, WebUtility.HtmlDecode(Regex.Replace(strText, "<[^>]+>", "")).Trim());
			}
			return new MessageBody(BodyType.HTML, "<html><body>" + WebUtility.HtmlEncode(body.Text).Replace("\n", "<br>") + "</body></html>");
		}
	}
}
