/*
 * Builds the localized email templates for one culture; ApplicationSettings.CustomSettings creates
 * and caches one instance per culture name. The constructor merges up to two XML files under one
 * uiContentConfig root: a theme file, then a site-wide file, each taken in its culture-specific
 * form or, failing that, its neutral form. It then reads the same XPath attributes and text for
 * each of the eleven email keys into an EmailTemplate in Emails. Theme content is appended first,
 * so where both files define an email, SelectSingleNode returns the theme's entry.
 */
using System.Collections.Generic;
using System.Web;
using System.Xml;
using System.IO;

namespace Evtaria.Web.UI
{
    public class CustomSettingsInfo
    {
        public const string EMAIL_SMARTPHONE_REGISTRATION_WP = "smartphoneRegistrationWP";
        public const string EMAIL_SMARTPHONE_REGISTRATION_BB = "smartphoneRegistrationBB";
        public const string EMAIL_SMARTPHONE_REGISTRATION_IOS = "smartphoneRegistrationiOS";
        public const string EMAIL_SMARTPHONE_REGISTRATION_ANDROID = "smartphoneRegistrationAndroid";
        public const string EMAIL_FORGOT_PWD = "forgotPwd";
        public const string EMAIL_LICENSE_EXPIRED = "LicenseExpired";
        public const string EMAIL_LICENSE_NONE = "LicenseNone";
        public const string EMAIL_LICENSE_LIMITED = "LicenseLimited";
        public const string EMAIL_LICENSE_UNLIMITED = "LicenseUnlimited";
        public const string EMAIL_LICENSE_WRONG_HARDWARE = "LicenseWrongHardware";
        public const string EMAIL_LICENSE_WRONG_VERSION = "LicenseWrongVersion";

        /// <summary>
        /// Keyed by the EMAIL_ constants; filled only by the constructor, with one entry per key.
        /// </summary>
        private Dictionary<string, EmailTemplate> m_dictEmails = new Dictionary<string, EmailTemplate>();
        public Dictionary<string, EmailTemplate> Emails { get { return m_dictEmails; } }

        private string GetText(XmlDocument doc, string strPath)
        {
            return GetText(doc, strPath, false);
        }

        /// <summary>
        /// Missing nodes yield an empty string rather than null. With bGetInnerXML, markup and
        /// entities are kept as written; if reading InnerXml fails, the node's plain text is used
        /// instead.
        /// </summary>
        private string GetText(XmlDocument doc, string strPath, bool bGetInnerXML)
        {
            XmlNode node = doc.SelectSingleNode(strPath);
            if (node != null)
            {
                if (bGetInnerXML)
                {
                    try
                    {
                        if (node.InnerXml == null)
                            bGetInnerXML = false;
                        else
                            return node.InnerXml;
                    }
                    catch
                    {
                        bGetInnerXML = false;
                    }
                }

                if (node.InnerText == null)
                {
                    if (node.Value != null)
                        return node.Value;
                    else
                        return string.Empty;
                }
                else
                    return node.InnerText;
            }
            else
                return string.Empty;
        }

        /// <summary>
        /// Gets inner XML as string
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="strPath"></param>
        private string GetXmlText(XmlDocument doc, string strPath)
        {
            XmlNode node = doc.SelectSingleNode(strPath);
            if (node != null)
            {
                if (node.InnerText == null)
                {
                    if (node.Value != null)
                        return node.Value;
                    else
                        return string.Empty;
                }
                else
                    return node.InnerXml;
            }
            else
                return string.Empty;
        }
        /// <summary>
        /// The comparison is exact and case-sensitive. For example, enabled="true" gives true,
        /// while "True" or "1" give false; the default applies only when the node is absent.
        /// </summary>
        private bool GetBool(XmlDocument doc, string strPath, bool bDefaultValue)
        {
            XmlNode node = doc.SelectSingleNode(strPath);
            if (node != null)
            {
                if (node.InnerText == null)
                {
                    if (node.Value != null)
                        return node.Value.Equals("true");
                    else
                        return bDefaultValue;
                }
                else
                    return node.InnerText.Equals("true");
            }
            else
                return bDefaultValue;
        }

        /// <summary>
        /// MapPath turns the virtual path into a physical one. A missing file returns null, but
        /// errors from Load on a present file are not caught here. Only the root's child nodes are
        /// returned, not the root element or its attributes.
        /// </summary>
        private List<XmlNode> GetFileContent(string strFilename)
        {
            strFilename = HttpContext.Current.Server.MapPath(strFilename);
            if (File.Exists(strFilename))
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(strFilename);
                List<XmlNode> l = new List<XmlNode>();
                foreach (XmlNode child in doc.DocumentElement.ChildNodes)
                {
                    XmlNode newChild = child.CloneNode(true);
                    l.Add(newChild);
                }
                return l;
            }
            else
                return null;
        }

        private bool GetAndMergeContent(XmlDocument doc, string strConfigFile)
        {
            List<XmlNode> l = GetFileContent(strConfigFile);
            if (l != null)
            {
                // ImportNode is needed because the nodes belong to another XmlDocument, and
                // AppendChild rejects nodes owned by a different document.
                foreach (XmlNode node in l)
                    doc.DocumentElement.AppendChild(doc.ImportNode(node, true));
                // True means the file existed, even if it had no children, so the neutral fallback
                // is then skipped.
                return true;
            }
            return false;
        }

        internal CustomSettingsInfo(string strCulture)
        {
            // Every German variant, such as "de-AT" or "de-CH", shares the "de" files; other
            // cultures use their full name.
            if (strCulture.StartsWith("de", System.StringComparison.InvariantCultureIgnoreCase))
                strCulture = "de";

            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("uiContentConfig");
            doc.AppendChild(root);

            // read for themes
            System.Web.UI.Page page = HttpContext.Current.CurrentHandler as System.Web.UI.Page;
            string themeName = page.Theme;
            if (string.IsNullOrEmpty(page.Theme))
                themeName = "Default";

            // For theme "Default" and culture "en-US", this tries
            // ~/content/Default/UIContentConfig.en-US.xml, then
            // ~/content/Default/UIContentConfig.xml. The next two lines try
            // ~/content/UIContentConfig.en-US.xml, then ~/content/UIContentConfig.xml.
            if (!GetAndMergeContent(doc, string.Format("~/content/{0}/UIContentConfig.{1}.xml", themeName, strCulture)))
                GetAndMergeContent(doc, string.Format("~/content/{0}/UIContentConfig.xml", themeName));
            if (!GetAndMergeContent(doc, string.Format("~/content/UIContentConfig.{0}.xml", strCulture)))
                GetAndMergeContent(doc, "~/content/UIContentConfig.xml");

            AddEmailTemplate(doc, EMAIL_SMARTPHONE_REGISTRATION_WP);
            AddEmailTemplate(doc, EMAIL_SMARTPHONE_REGISTRATION_BB);
            AddEmailTemplate(doc, EMAIL_SMARTPHONE_REGISTRATION_IOS);
            AddEmailTemplate(doc, EMAIL_SMARTPHONE_REGISTRATION_ANDROID);
            AddEmailTemplate(doc, EMAIL_FORGOT_PWD);
            AddEmailTemplate(doc, EMAIL_LICENSE_EXPIRED);
            AddEmailTemplate(doc, EMAIL_LICENSE_LIMITED);
            AddEmailTemplate(doc, EMAIL_LICENSE_NONE);
            AddEmailTemplate(doc, EMAIL_LICENSE_UNLIMITED);
            AddEmailTemplate(doc, EMAIL_LICENSE_WRONG_HARDWARE);
            AddEmailTemplate(doc, EMAIL_LICENSE_WRONG_VERSION);
        }

        private void AddEmailTemplate(XmlDocument doc, string strKey)
        {
            // Emails.Add throws on a repeated key, so each key may be passed only once. The body
            // is read as inner XML and trimmed of leading whitespace before HTML decoding; for
            // example, "&lt;b&gt;Hi" becomes "<b>Hi". To is always null here.
            Emails.Add(strKey, new EmailTemplate(
                        GetBool(doc, string.Format("/uiContentConfig/emails/email[@name='{0}']/@enabled", strKey), true),
                        GetText(doc, string.Format("/uiContentConfig/emails/email[@name='{0}']/@subject", strKey)),
                        System.Web.HttpUtility.HtmlDecode(
                        GetText(doc, string.Format("/uiContentConfig/emails/email[@name='{0}']/text", strKey), true).TrimStart(' ', '\r', '\n', '\t')),
                        GetText(doc, string.Format("/uiContentConfig/emails/email[@name='{0}']/@from", strKey)),
                        null,
                        GetXmlText(doc, string.Format("/uiContentConfig/emails/email[@name='{0}']/@serviceTo", strKey)))
            );
        }
    }

    /// <summary>
    /// Plain holder for one email's settings; the constructor sets every property, so the true
    /// default of m_bEnabled applies only when the constructor is bypassed.
    /// </summary>
    public class EmailTemplate
    {
        private bool m_bEnabled = true;
        public bool Enabled { get { return m_bEnabled; } set { m_bEnabled = value; } }
        public string From { get; set; }
        public string To { get; set; }
        public string Subject { get; set; }
        public string MessageText { get; set; }
        public string ServiceTo { get; set; }

        public EmailTemplate(bool bEnabled, string strSubject, string strText, string strFrom, string strTo, string strServiceTo)
        {
            Enabled = bEnabled;
            Subject = strSubject;
            MessageText = strText;
            From = strFrom;
            To = strTo;
            ServiceTo = strServiceTo;
        }
    }
}
