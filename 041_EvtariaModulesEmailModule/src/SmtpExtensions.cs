/*
 * Extension methods that build System.Net.Mail attachments, add them to an AttachmentCollection
 * and return the attachment added. One copies file path, content ID, inline flag, file name and
 * MIME type from an XMLExtendedMessageAttachment. The other encodes text into an in-memory stream
 * and attaches it as text/plain.
 */
using System.Text;
using System.Net.Mail;
using Evtaria.Modules.EmailModule.Common;
using System.Net.Mime;
using System.IO;

namespace Evtaria.Modules.EmailModule
{
	internal static class SmtpExtensions
	{
		public static Attachment AddAttachment(this AttachmentCollection attachments, XMLExtendedMessageAttachment attachment)
		{
			Attachment att = new Attachment(attachment.FilePath);
			if (!string.IsNullOrEmpty(attachment.ContentID))
			{
				att.ContentId = attachment.ContentID;
			}
			if (att.ContentDisposition != null)
			{
				// Disposition and content-type settings are best effort: exceptions are caught,
				// and the attachment is still added with whatever values were already set.
				try
				{
					att.ContentDisposition.Inline = attachment.Inline;
					// The file name and the content type's Name are set only for attachments that
					// are not inline.
					if (!attachment.Inline)
					{
						att.ContentDisposition.FileName = attachment.FileName;
					}
				}
				catch
				{
				}
			}

			try
			{
				if (!string.IsNullOrEmpty(attachment.Attachment.MimeType))
				{
					if (att.ContentType == null)
					{
						att.ContentType = new ContentType();
					}
					att.ContentType.MediaType = attachment.Attachment.MimeType;
					if (!attachment.Inline)
					{
						att.ContentType.Name = attachment.Attachment.Name;
					}
				}
			}
			catch
			{
			}
			attachments.Add(att);
			return att;
		}

		public static Attachment AddAttachment(this AttachmentCollection attachments, string name, string text, Encoding encoding)
		{
			// the stream is owned and disposed by the attachment
			MemoryStream ms = new MemoryStream();
			byte[] bBytes = encoding.GetBytes(text);

			ms.Write(bBytes, 0, bBytes.Length);
			// Rewinding lets the attachment read the text from the start instead of from the end
			// of what was written.
			ms.Position = 0;

			// CharSet comes from the encoding's BodyName, for example "utf-8" for UTF-8.
			ContentType ct = new ContentType()
			{
				Name = name,
				CharSet = encoding.BodyName,
				MediaType = "text/plain"
			};

			Attachment att = new Attachment(ms, ct);
			attachments.Add(att);
			return att;
		}
	}
}
