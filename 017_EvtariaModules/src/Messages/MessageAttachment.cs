/*
 * Holds one attachment's name, raw bytes, MIME type, content id and flags.
 */
using System;

namespace Evtaria.Modules.Messages
{
	public class MessageAttachment
	{
		public String Name { get; set; }
		public Byte[] Content { get; set; }
		public String MimeType { get; set; }
		public String ContentID { get; set; }
		public MessageAttachmentFlags Flags { get; set; }
	}
}
