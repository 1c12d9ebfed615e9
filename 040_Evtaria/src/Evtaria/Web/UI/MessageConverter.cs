/*
 * Converts message delivery status codes and attachment lists into display values for web pages.
 * Three switch methods map the same lower-case status strings to an enum value, an image URL and a
 * localized tooltip, and GetMessageStatusImage combines the latter two into an Image control.
 * Attachment strings are semicolon-separated paths or URLs. GetAttachmentsList renders them as an
 * HTML list of links, while FormatAttachmentUrl turns one entry into a public URL, a link under
 * the virtual attachments path, the raw path, or a FileHandler.ashx request. Some of these links
 * are built from the current HTTP request.
 */
using System;
using System.Collections.Generic;
using Evtaria.DataAccess.EA.Database;
using System.Web.UI.WebControls;
using Evtaria.Common.Definitions;
using Evtaria.Web.Security.EnterpriseAlert;
using Evtaria.Xml;
using Evtaria.Xml.Xsl;
using System.IO;
using System.Xml;
using System.IO.Compression;
using System.Web;
using ICSharpCode.SharpZipLib.Zip;
using MailMessage = System.Net.Mail.MailMessage;
using SmtpClient = System.Net.Mail.SmtpClient;
using Attachment = System.Net.Mail.Attachment;

namespace Evtaria.Web.UI
{
    public class MessageConverter : BaseConverter
    {
        public MessageConverter()
        {
        }

        /// <summary>
        /// Any string not listed, including null, reaches the default label shared with "none".
        /// </summary>
        public MessageStatuses GetMessageStatus(string strLastStatus)
        {
            switch (strLastStatus)
            {
                default:
                case "none":
                    return MessageStatuses.none;
                case "failed":
                    return MessageStatuses.failed;
                case "failed_final":
                    return MessageStatuses.failed_final;
                case "transmitted":
                    return MessageStatuses.transmitted;
                case "delivered":
                    return MessageStatuses.delivered;
                case "notdelivered":
                    return MessageStatuses.notdelivered;
                case "delivered_read":
                    return MessageStatuses.delivered_read;
                case "buffered":
                    return MessageStatuses.buffered;
                case "rejected":
                    return MessageStatuses.rejected;
                case "stored":
                    return MessageStatuses.stored;
                case "flood_protected":
                    return MessageStatuses.floodProtected;
            }
        }

        /// <summary>
        /// "failed" and "failed_final" share one image, "rejected" takes the software-error image,
        /// and unlisted values get the unknown image.
        /// </summary>
        public string GetMessageStatusImageUrl(string strLastStatus)
        {
            /*Inbound status images form provider*/
            switch (strLastStatus)
            {
                default:
                case "none":
                    return "~/images/Ticket_Messages/mail_unknown.png";
                case "failed":
                    return "~/images/Ticket_Messages/mail_error.png";
                case "failed_final":
                    return "~/images/Ticket_Messages/mail_error.png";
                case "transmitted":
                    return "~/images/Ticket_Messages/mail_ok.png";
                case "delivered":
                    return "~/images/Ticket_Messages/mail_preferences.png";
                case "notdelivered":
                    return "~/images/Ticket_Messages/mail_forbidden.png";
                case "delivered_read":
                    return "~/images/Ticket_Messages/eye.png";
                case "buffered":
                    return "~/images/Ticket_Messages/mailbox_full.png";
                case "rejected":
                    return GetImageUrlForSoftwareError();
                case "stored":
                    return "~/images/Ticket_Messages/mail_server.png";
                case "flood_protected":
                    return "~/images/Ticket_Messages/mail_protect.png";
            }
        }

        public Image GetMessageStatusImage(string strLastStatus)
        {
            // Tooltip and image come from the same status string; "accepted" has a tooltip case
            // but falls to the unknown image.
            return new Image() { ToolTip = GetMessageStatusFromStringTable(strLastStatus), ImageUrl = GetMessageStatusImageUrl(strLastStatus) };         
        }
        
        /// <summary>
        /// Recognizes one code the other two switches lack, "accepted"; "rejected" is shown with
        /// the software-error text.
        /// </summary>
        public string GetMessageStatusFromStringTable(string strLastStatus)
        {
            /*Inbound status images form provider*/
            switch (strLastStatus)
            {
                default:
                case "none":
                    return Resources.StringTable.MESSAGE_STATUS_UNKNOWN;
                case "accepted":
                    return Resources.StringTable.MESSAGE_STATUS_ACCEPTED;
                case "failed":
                    return Resources.StringTable.MESSAGE_STATUS_FAILED;
                case "failed_final":
                    return Resources.StringTable.MESSAGE_STATUS_FAILED;
                case "transmitted":
                    return Resources.StringTable.MESSAGE_STATUS_TRANSMITTED;
                case "delivered":
                    return Resources.StringTable.MESSAGE_STATUS_DELIVERED;
                case "notdelivered":
                    return Resources.StringTable.MESSAGE_STATUS_NOT_DELIVERED;
                case "delivered_read":
                    return Resources.StringTable.MESSAGE_STATUS_DELIVERED_READ;
                case "buffered":
                    return Resources.StringTable.MESSAGE_STATUS_BUFFERED;
                case "rejected":
                    return Resources.StringTable.STATUS_SOFTWARE_ERROR;
                case "stored":
                    return Resources.StringTable.MESSAGE_STATUS_STORED;
                case "flood_protected":
                    return Resources.StringTable.MESSAGE_STATUS_FLOOD_PROTECTED;
            }
        }
        /// <summary>
        /// Builds a ul element, one li per non-empty semicolon-separated entry, and returns its
        /// OuterXml. A null input throws at the first IndexOf.
        /// </summary>
        public string GetAttachmentsList(string strAttachments)
        {
            //create XML document
            XmlDocument document = new XmlDocument();
            XmlElement ul = document.CreateElement("ul");

            XmlElement element = null;
            XmlElement link = null;
            // If the string contains "Content-Type:" or ".mime", no links are built; a single item
            // with a fixed message replaces the whole list.
            if ((strAttachments.IndexOf("Content-Type:", StringComparison.CurrentCultureIgnoreCase) != -1)
                || (strAttachments.IndexOf(".mime", StringComparison.CurrentCultureIgnoreCase) != -1))
            {
                element = document.CreateElement("li");
                element.InnerText = Resources.StringTable.MESSAGE_ATTACHMENTS_MIME;
                ul.AppendChild(element);
            }
            else
            {
                foreach (string strAtt in strAttachments.Split(';'))
                {
                    if (string.IsNullOrEmpty(strAtt)) continue;

                    string strFileName = "";
                    string strFilePath = "";
                    // A separator at index 0 counts as none: "\x.pdf" is kept whole here, and
                    // TrimStart later reduces the name to "x.pdf" with an empty directory.
                    int i = strAtt.LastIndexOfAny(new char[] { Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar });
                    if (i > 0)
                    {
                        // Substring keeps the leading separator, so strDirectory below is
                        // everything before it, and TrimStart then removes the separator from the
                        // name.
                        strFileName = strAtt.Substring(i);
                    }
                    else
                    {
                        strFileName = strAtt;
                    }
                    // Example: "reports\a b.pdf" gives strFileName "\a b.pdf", strDirectory
                    // "reports" and finally the file name "a b.pdf".
                    string strDirectory = strAtt.Replace(strFileName, "");
                    strDirectory = strDirectory.Trim('\\').Replace("\\", "/");
                    strFileName = strFileName.TrimStart('\\', '/');
                    if (strAtt.IndexOf("http://", StringComparison.CurrentCultureIgnoreCase) != -1)
                    {
                        strFilePath = strAtt;
                    }
                    else if (File.Exists(strAtt))
                    {
                        strFilePath = strAtt;
                    }
                    else
                    {
                        // Other entries are mapped under VirtualAttachmentsPath on the request's
                        // host, always with the "http" scheme. UrlEncode turns spaces into "+",
                        // which is replaced by "%20", so "a b.pdf" becomes "a%20b.pdf".
                        strFilePath = ApplicationSettings.VirtualAttachmentsPath;
                        if (!strAtt.StartsWith("\\") && !strAtt.StartsWith("/"))
                        {
                            strFilePath += "/";
                        }
                        //replace our url and the windows directory start in mmea.config VirtualAttachmentPath
                        strFilePath += "/" + strDirectory + "/" + HttpContext.Current.Server.UrlEncode(strFileName).Replace("+","%20");
                        strFilePath = "http://" + HttpContext.Current.Request.Url.DnsSafeHost + strFilePath;
                    }

                    element = document.CreateElement("li");
                    link = document.CreateElement("a");
                    link.SetAttribute("class", "AttachmentLink");
                    link.SetAttribute("href", strFilePath);
                    link.SetAttribute("target", "_blank");
                    // The link text is the bare file name; InnerText escapes it in the output
                    // markup.
                    link.InnerText = strFileName;
                    element.AppendChild(link);
                    ul.AppendChild(element);
                }
            }
            return ul.OuterXml;
        }

        /// <summary>
        /// Formats the attachment URL.
        /// </summary>
        /// <param name="strAtt">The attached file, can be relative to webpath or an unc server path</param>
        /// <returns></returns>
        public static string FormatAttachmentUrl(string strAtt)
        {
            // Null yields an empty string; any other input is trimmed before use.
            if (strAtt == null) return "";

            string strTrimmedStredAttachment = strAtt.Trim();
            string strFilename = "";
            string strDownloadLink = "";

            // Extract filename
            int i = strTrimmedStredAttachment.LastIndexOfAny(new char[] { Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar });
            if (i > 0)
            {
                // Unlike GetAttachmentsList, this excludes the separator from the file name.
                strFilename = strTrimmedStredAttachment.Substring(i + 1);
            }
            else
            {
                strFilename = strTrimmedStredAttachment;
            }
            
            Uri uri = null;
            // Only entries beginning with "http" or "ftp" are tried as URIs.
            if (strTrimmedStredAttachment.StartsWith("http") || strTrimmedStredAttachment.StartsWith("ftp"))
                Uri.TryCreate(strTrimmedStredAttachment, UriKind.RelativeOrAbsolute, out uri);
            if (uri != null)
            {
                // AbsoluteUri throws for a relative Uri, which TryCreate can produce with
                // RelativeOrAbsolute. The empty catch leaves the link empty, so the file-path
                // branches below take over.
                try
                {
                    strDownloadLink = uri.AbsoluteUri;
                }
                catch { }
            }
            if (String.IsNullOrEmpty(strDownloadLink))
            {
                // An existing file gets a web link only if its path lies inside the physical
                // folder that VirtualAttachmentsPath maps to. Otherwise, or without an
                // HttpContext, the raw path is returned.
                if (File.Exists(strTrimmedStredAttachment))
                {
                    if (HttpContext.Current != null && HttpContext.Current.Server != null)
                    {

                        var rootPath = HttpContext.Current.Server.MapPath(ApplicationSettings.VirtualAttachmentsPath);
                        rootPath = rootPath.Replace("\\", "/");
                        var path = strTrimmedStredAttachment.Replace("\\", "/").Trim();

                        // Both paths use forward slashes, so the case-insensitive containment test
                        // works with either separator style.
                        if (path.IndexOf(rootPath, StringComparison.InvariantCultureIgnoreCase) != -1)
                        {
                            var relPath = path.Substring(path.IndexOf(rootPath, StringComparison.InvariantCultureIgnoreCase) + rootPath.Length);

                            HttpRequest request = HttpContext.Current.Request;
                            // The part after the mapped root is appended to the virtual path,
                            // prefixed with the request's scheme, host and port.
                            strDownloadLink = string.Format("{0}://{1}:{2}", request.Url.Scheme, request.Url.Host, request.Url.Port) + ApplicationSettings.VirtualAttachmentsPath + relPath;
                        }
                    }

                    if (string.IsNullOrEmpty(strDownloadLink))
                        strDownloadLink = strTrimmedStredAttachment;
                }
                else
                {
                    // Paths not found on disk go through FileHandler.ashx with a leading slash
                    // added; for example, "docs/x.pdf" becomes
                    // "FileHandler.ashx?path=%2fdocs%2fx.pdf".
                    if (!strTrimmedStredAttachment.StartsWith("\\") && !strTrimmedStredAttachment.StartsWith("/"))
                    {
                        strTrimmedStredAttachment = "/" + strTrimmedStredAttachment;
                    }

                    strDownloadLink = "FileHandler.ashx?path=" + HttpUtility.UrlEncode(strTrimmedStredAttachment);
                }
            }
            return strDownloadLink;
        }

        /// <summary>
        /// A lazy iterator: nothing is split or formatted until the result is enumerated, so
        /// FormatAttachmentUrl sees the HttpContext current at that time. Empty entries are
        /// skipped, and a null input throws on enumeration, not at the call.
        /// </summary>
        public IEnumerable<string> GetListAttachments(string strAttachments)
        {
            string[] arrAtt = strAttachments.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string attItem in arrAtt)
            {
                string attFormatted = FormatAttachmentUrl(attItem);
                yield return attFormatted;
            }
        }

        /// <summary>
        /// GetMessageStatusImageUrl uses this for the "rejected" status.
        /// </summary>
        public string GetImageUrlForSoftwareError()
        {
            return "~/images/Ticket_Messages/application_error.png";
        }
    }
}
