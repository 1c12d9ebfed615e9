using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using BackEnd.Tests.Portal;
using Xunit;

namespace BackEnd.Tests.PortalPages
{
    /// <summary>
    /// A browser's session on the site of PortalSite, signed in as its administrator: pages are
    /// fetched, their forms posted back as the browser posts them (every field with its value, the
    /// event's target and argument), page methods called with JSON. Redirects are followed.
    /// </summary>
    public sealed class PortalSession : IDisposable
    {
        public const string CONTENT = "ctl00$ContentPlaceHolder_Content$";

        private readonly PortalSite m_site;

        private readonly HttpClient m_client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = true, CookieContainer = new CookieContainer() }) { Timeout = TimeSpan.FromMinutes(5) };

        /// <summary>The path the last page was answered from (after redirects).</summary>
        public string LastPath { get; private set; }

        public PortalSession(PortalSite site) : this(site, site.UserName, PortalSite.PASSWORD)
        {
        }

        /// <summary>A session signed in as another user of the site's.</summary>
        public PortalSession(PortalSite site, string strUserName, string strPassword)
        {
            m_site = site;
            Get("Login.aspx");
            Assert.Contains("\"Status\":\"OK\"", Method("Login.aspx", "CompleteLogin", string.Format("{{\"strUsername\":\"{0}\",\"strPassword\":\"{1}\"}}", strUserName, strPassword)));
        }

        public void Dispose()
        {
            m_client.Dispose();
        }

        public string Get(string strPage)
        {
            return Answer(m_client.GetAsync(m_site.BaseUrl + strPage).Result);
        }

        /// <summary>A page method's answer (its JSON).</summary>
        public string Method(string strPage, string strMethod, string strJson)
        {
            return Answer(m_client.PostAsync(m_site.BaseUrl + strPage + "/" + strMethod, new StringContent(strJson, Encoding.UTF8, "application/json")).Result);
        }

        /// <summary>
        /// Posts the page's form back as the browser does: its fields with their values, those
        /// given replacing them (names without the content prefix get it), and the event.
        /// </summary>
        public string PostBack(string strPage, string strForm, string strTarget, string strArgument, IDictionary<string, string> values = null)
        {
            Dictionary<string, string> fields = Fields(strForm);
            if (values != null)
                foreach (var value in values)
                    fields[value.Key.StartsWith("ctl00$") || value.Key.StartsWith("__") ? value.Key : CONTENT + value.Key] = value.Value;
            fields["__EVENTTARGET"] = strTarget.StartsWith("ctl00$") || strTarget.StartsWith("__") ? strTarget : CONTENT + strTarget;
            fields["__EVENTARGUMENT"] = strArgument;
            string strBody = string.Join("&", fields.Select(f => WebUtility.UrlEncode(f.Key) + "=" + WebUtility.UrlEncode(f.Value)));
            return Answer(m_client.PostAsync(m_site.BaseUrl + strPage, new StringContent(strBody, Encoding.UTF8, "application/x-www-form-urlencoded")).Result);
        }

        private string Answer(HttpResponseMessage response)
        {
            LastPath = response.RequestMessage.RequestUri.PathAndQuery;
            return response.Content.ReadAsStringAsync().Result;
        }

        private static string Attribute(string strTag, string strName)
        {
            Match m = Regex.Match(strTag, "\\s" + strName + "=\"([^\"]*)\"");
            return m.Success ? WebUtility.HtmlDecode(m.Groups[1].Value) : null;
        }

        /// <summary>The fields a browser posts with the form: inputs, chosen options, text areas.</summary>
        public static Dictionary<string, string> Fields(string strForm)
        {
            var fields = new Dictionary<string, string>();
            foreach (Match m in Regex.Matches(strForm, "<input[^>]*>"))
            {
                string strName = Attribute(m.Value, "name");
                string strType = Attribute(m.Value, "type") ?? "text";
                if (strName == null || strType == "submit" || strType == "image" || strType == "button")
                    continue;
                if ((strType == "checkbox" || strType == "radio") && !m.Value.Contains("checked"))
                    continue;
                fields[strName] = Attribute(m.Value, "value") ?? (strType == "checkbox" || strType == "radio" ? "on" : "");
            }
            foreach (Match m in Regex.Matches(strForm, "<select([^>]*)>(.*?)</select>", RegexOptions.Singleline))
            {
                string strName = Attribute(m.Groups[1].Value, "name");
                Match option = Regex.Match(m.Groups[2].Value, "<option[^>]*selected=\"selected\"[^>]*>");
                if (!option.Success && !m.Groups[1].Value.Contains("multiple"))
                    option = Regex.Match(m.Groups[2].Value, "<option[^>]*>");
                if (strName != null && option.Success)
                    fields[strName] = Attribute(option.Value, "value") ?? "";
            }
            foreach (Match m in Regex.Matches(strForm, "<textarea([^>]*)>(.*?)</textarea>", RegexOptions.Singleline))
            {
                string strName = Attribute(m.Groups[1].Value, "name");
                if (strName != null)
                    fields[strName] = Regex.Replace(WebUtility.HtmlDecode(m.Groups[2].Value), "^\r?\n", "");
            }
            return fields;
        }

        /// <summary>The page's header messages (what a page says about the last action).</summary>
        public static string Header(string strPage)
        {
            return string.Join(" | ", Regex.Matches(strPage, "<span class=\"pageHeaderText\">(.*?)</span>", RegexOptions.Singleline).Cast<Match>()
                .Select(m => Regex.Replace(Regex.Replace(m.Groups[1].Value, "<[^>]+>", " "), "\\s+", " ").Trim()).Where(s => s.Length > 0));
        }

        /// <summary>A time as the page methods' JSON writes it.</summary>
        public static string JsonDate(DateTime dtUtc)
        {
            return "\"\\/Date(" + (long)(dtUtc - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds + ")\\/\"";
        }
    }
}
