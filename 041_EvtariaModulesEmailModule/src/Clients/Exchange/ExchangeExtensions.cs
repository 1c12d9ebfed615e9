/*
 * Extension methods that add file attachments to an EWS AttachmentCollection. One takes a
 * described file, with inline flag, content id and MIME type. The other encodes a string into a
 * memory stream as a text/plain part. Content-type building is wrapped in empty catch blocks, so
 * an unusable value leaves the attachment with its earlier content type instead of failing the
 * message.
 */
using System.Net.Mime;
using System.Text;
using System.Web;
using Microsoft.Exchange.WebServices.Data;
using Evtaria.Modules.EmailModule.Common;

namespace Evtaria.Modules.EmailModule.Clients.Exchange
{
	static class ExchangeExtensions
	{
		public static FileAttachment AddAttachment(this AttachmentCollection attachments, XMLExtendedMessageAttachment attachment)
		{
			FileAttachment att = attachments.AddFileAttachment(attachment.FilePath);
			try
			{
				if(attachment.Inline)
					{
					att.IsInline = attachment.Inline;
					}
			}
			catch
			{
			}

			if(!string.IsNullOrEmpty(attachment.ContentID))
				{
				att.ContentId = attachment.ContentID;
				}

			try
			{
				if(!string.IsNullOrEmpty(attachment.Attachment.MimeType))
					{
					ContentType contentType = new ContentType();
					contentType.MediaType = attachment.Attachment.MimeType;
					// The name parameter goes into the content type only for regular attachments;
					// inline parts are referenced by ContentId instead.
					if(!attachment.Inline)
						{
						contentType.Name = attachment.Attachment.Name;
						}
					att.ContentType = contentType.ToString();
					}
			}
			catch
			{
			}
			return att;
		}
		public static FileAttachment AddAttachment(this AttachmentCollection attachments, string name, string text, Encoding encoding)
		{
			System.IO.MemoryStream s = new System.IO.MemoryStream();
				{
				byte[] b = encoding.GetBytes(text);
				s.Write(b, 0, b.Length);
				// Rewound so the attachment content starts at the first encoded byte.
				s.Position = 0;
				FileAttachment att = attachments.AddFileAttachment("Text.txt", s);
				// Set before the detailed header is built, so the attachment is still text/plain
				// if that step throws.
				att.ContentType = "text/plain";
				try
					{
					ContentType contentType = new ContentType();
					contentType.Name = name;
					// The charset comes from the encoding's BodyName, so a reader can decode the
					// bytes written above.
					contentType.CharSet = encoding.BodyName;
					contentType.MediaType = "text/plain";
					att.ContentType = contentType.ToString();
					}
				catch
				{
				}
				return att;
				}
		}
	}
}
