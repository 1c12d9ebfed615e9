using System;
using System.IO;
using System.Text;
using ComMMTools;
using Evtaria.Messaging.Attachments;
using Evtaria.Messaging.Mime;
using Evtaria.Xml;
using Xunit;

namespace BackEnd.Tests.Protocols
{
    public class AttachmentTests : IDisposable
    {
        private readonly string m_strFolder = Path.Combine(Path.GetTempPath(), "protocols-att-" + Guid.NewGuid().ToString("N"));

        public AttachmentTests()
        {
            Directory.CreateDirectory(m_strFolder);
            File.WriteAllBytes(Path.Combine(m_strFolder, "photo.png"), new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x00, 0xFF });
        }

        public void Dispose()
        {
            Directory.Delete(m_strFolder, true);
        }

        private static CXMLMessage MessageWithAttachment()
        {
            return new CXMLMessage("<mm_message><mm_header type=\"user\" subtype=\"outbound\" index=\"7\"/><mm_body>Grüße</mm_body>" +
                "<mm_attachments><item name=\"attachments\" type=\"path\"><value>photo.png</value></item></mm_attachments></mm_message>");
        }

        [Fact]
        public void AttachmentsAndBodyBecomeMimeParts()
        {
            AttachmentHelper helper = new AttachmentHelper(m_strFolder);

            MimeMessage mime = helper.CreateMimeMessageFromAttachments(MessageWithAttachment(), "att", true);

            Assert.Equal(2, mime.SubParts.Count);
            Assert.Equal(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x00, 0xFF }, Convert.FromBase64String(Encoding.Default.GetString(mime.SubParts[0].Body)));
            Assert.Equal("Grüße", Encoding.UTF8.GetString(mime.SubParts[1].Body));
        }

        [Fact]
        public void GeneratedMessageReadsBackIntoTheSameParts()
        {
            ComMimeMessage generated = new AttachmentHelper(m_strFolder).GetMimeAttachments(MessageWithAttachment(), "att", false, null, null, null, false);
            ComMimeMessage parsed = new ComMimeMessage();
            parsed.SetMimeMessage(generated.GetMimeMessage());

            Assert.Equal(1, parsed.Parse());
            Assert.Equal("image/png", parsed.GetPartContentType(0));
            Assert.Equal("<photo.png>", parsed.GetPartParameterFirstAttribute(0, "Content-ID"));
            Assert.Equal("----=_Separator_Attachments_7", parsed.GetParameterAttribute(parsed.GetHeaderParameter(parsed.GetHeader(), "Content-Type"), "boundary"));
        }

        [Fact]
        public void MultipartMailBecomesMailWithItsAttachment()
        {
            MimeMessage mime = new MimeMessage();
            mime.Parse(Encoding.ASCII.GetBytes("From: a@example.com\r\nTo: \"Doe, John\" <john@example.com>\r\nSubject: Report\r\n" +
                "Content-Type: multipart/mixed; boundary=\"b1\"\r\n\r\n--b1\r\nContent-Type: text/plain\r\n\r\nSee attached.\r\n" +
                "--b1\r\nContent-Type: application/octet-stream; name=\"data.bin\"\r\nContent-Disposition: attachment; filename=\"data.bin\"\r\n" +
                "Content-Transfer-Encoding: base64\r\n\r\nAQID\r\n--b1--\r\n"), 0, 0);

            System.Net.Mail.MailMessage mail = mime.GetAsMail(false);

            Assert.Equal("Doe, John", Assert.Single(mail.To).DisplayName);
            MemoryStream content = new MemoryStream();
            Assert.Single(mail.Attachments).ContentStream.CopyTo(content);
            Assert.Equal(new byte[] { 1, 2, 3 }, content.ToArray());
        }

        [Fact]
        public void EightBitTextPartNeedsNoTransferDecoding()
        {
            string strHeader = "Content-Type: text/plain; charset=us-ascii\r\nContent-Transfer-Encoding: 8bit";

            Assert.Equal("Disk full", new AttachmentHelper().TextDecodeMimeBody(new ComMimeMessage(), strHeader, "Disk full"));
        }
    }
}
