/*
 * Describes one attachment whose Value holds either a file path or Base64 content, depending on
 * Format. The path constructor builds a path-based attachment named after the file, with an empty
 * MIME type and content ID and no flags.
 */
using System.IO;

namespace Evtaria.Xml
{
    public class XmlAttachment
    {
        public enum XmlAttachmentFormats
        {
            Path,
            Base64
        };

        [System.Flags]
        public enum XmlAttachmentFlags
        {
            None = 0,
            /// <summary>
            /// A bit value, so it can be tested with HasFlag or a bitwise AND.
            /// </summary>
            IsMessageBody = 1
        };

        public string Name { get; set; }
        public XmlAttachmentFormats Format { get; set; }
        public string Value { get; set; }
        public string MimeType { get; set; }
        public string ContentID { get; set; }
        public XmlAttachmentFlags Flags { get; set; }

        public XmlAttachment()
        {
        }

        public XmlAttachment(string strPath)
        {
            // Keeps only the last path segment, so a value such as docs/report.pdf gives the name
            // report.pdf.
            Name = Path.GetFileName(strPath);
            ContentID = "";
            Format = XmlAttachmentFormats.Path;
            Value = strPath;
            MimeType = "";
            Flags = XmlAttachmentFlags.None;
        }
    }
}
