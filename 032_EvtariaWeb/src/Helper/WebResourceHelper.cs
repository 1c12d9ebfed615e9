/*
 * Builds URLs for resources embedded in the calling assembly and writes stylesheet and script
 * include tags into the current page header. One shared instance from GetInstance is reused, and
 * its lazily read configuration supplies a folder of GIF files that Internet Explorer 6 and older
 * get in place of embedded images. The public methods use HttpContext.Current.Handler as a Page,
 * so they work during a page request. A name relative to the caller's control namespace is
 * qualified, turned into a WebResource.axd URL by the page's ClientScriptManager, and the Register
 * methods skip URLs already in the header.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI.HtmlControls;
using System.Reflection;
using System.Web.UI;
using System.IO;

namespace Evtaria.Web.Helper
{
    public class WebResourceHelper
    {
		#region member definitions

        const string STYLESHEET_INCLUDE_TEMPLATE = "<style type=\"text/css\" media=\"screen, tv, projection\">@import \"{0}\";</style>";
        const string SCRIPT_INCLUDE_TEMPLATE = "<script language=\"javascript\" type=\"text/javascript\" src=\"{0}\"></script>";

        /// <summary>
        /// Created on the first GetInstance call and shared by all later callers; the Register
        /// methods also go through it for their duplicate check.
        /// </summary>
        static WebResourceHelper m_Instance = null;

        SharedWebConfig m_webConfig = null;

		#endregion

        #region static methods

        public static WebResourceHelper GetInstance()
        {
            if (m_Instance == null) {
                m_Instance = new WebResourceHelper();
            }

            return m_Instance;
        }

		#endregion        

        #region properties

        public SharedWebConfig WebConfig {
            get {
                if (m_webConfig == null) {
                    // Read lazily from the named configuration section and kept for the life of
                    // the instance once it is non-null; callers treat null as having no IE6 image
                    // folder.
                    m_webConfig = (SharedWebConfig)System.Web.HttpContext.Current.GetConfig("SharedWebConfig/IE6ResourcesImagesFolder");
                }

                return m_webConfig;
            }
        } 

		#endregion

        #region methods

        /// <summary>
        /// GetCallingAssembly is taken here so that the assembly searched is the one whose code
        /// called this method, not this helper's own.
        /// </summary>
        public string GetWebResourceUrl(string strResourceFQDN)
        {
            return GetWebResourceUrl(strResourceFQDN, System.Reflection.Assembly.GetCallingAssembly());
        }

        public string GetWebResourceUrl(string strResourceFQDN, Assembly callingAssembly)
        {
            string strNamespace = "";
            Type type = null;
            // The first type whose direct base class has one of these names supplies the namespace
            // prefix. For example, a control in namespace Evtaria.Web.UI turns "Images.arrow.gif"
            // into "Evtaria.Web.UI.Images.arrow.gif"; types deriving from these only indirectly
            // are not matched.
            string[] ws = { "WebControl", "BaseDataBoundControl", "Table" };
            
            foreach (Type tType in callingAssembly.GetTypes()) {

                if (tType.BaseType != null &&
                    Array.IndexOf(ws, tType.BaseType.Name) != -1) {
                        strNamespace = tType.Namespace;
                        type = tType;
                        break;
                }

            }

            System.Web.UI.Page page = (System.Web.UI.Page)System.Web.HttpContext.Current.Handler;

            if (page != null &&
                type != null && 
                strNamespace.Length > 0) {
                    return GetWebResourceUrl(type, strNamespace + "." + strResourceFQDN, page, callingAssembly);
            }

            // A visible placeholder URL is returned when there is no page or no matching control
            // type, rather than throwing.
            return "http://WebResourceUrlCouldNotBeCreated";
        }

        // Internal overload that builds the resource URL for the given type and page.
        private string GetWebResourceUrl(Type type, string strResourceFQDN, System.Web.UI.Page page, Assembly callingAssembly)
        {
            // Ampersands in the final WebResource.axd URL are escaped as &amp; so the URL can go
            // straight into HTML attributes such as the include templates.
            System.Web.HttpContext httpContext = System.Web.HttpContext.Current;

            // IE 6 and older get GIF images from the configured images folder instead of web resources.
            string strBrowserType = httpContext.Request.Browser.Type;
            if ((strBrowserType.Contains("IE") && httpContext.Request.Browser.MajorVersion <= 6)) {
                // Trace for "Evtaria.Web.UI.Images.arrow.gif" with namespace "Evtaria.Web.UI": the
                // trail is ".Images.arrow.gif", the leading dot is dropped, the dots become
                // slashes to give "Images/arrow.gif", and the cut after the first slash leaves
                // "arrow.gif".
                foreach (Type tType in callingAssembly.GetTypes()) {
                    if ((tType != null) && (tType.Namespace != null)) {
                        if (strResourceFQDN.Contains(tType.Namespace)) {
                            string strFilenameTrail = strResourceFQDN.Replace(tType.Namespace, "");
                            if (strFilenameTrail.EndsWith(".gif")) {
                                // Turn the remaining resource name into a file name.
                                if (strFilenameTrail.StartsWith(".")) {
                                    strFilenameTrail = strFilenameTrail.Remove(0, 1);
                                }
                                strFilenameTrail = strFilenameTrail.Replace(".gif", "");
                                strFilenameTrail = strFilenameTrail.Replace(".", "/");
                                strFilenameTrail += ".gif";
                                // Only the part after the first slash is kept, so the first
                                // segment past the namespace is dropped; a name with no further
                                // dots, such as ".arrow.gif", keeps "arrow.gif" whole.
                                if (strFilenameTrail.Contains("/")) {
                                    strFilenameTrail = strFilenameTrail.Substring(strFilenameTrail.IndexOf("/") + 1);
                                }

                                if (WebConfig == null) {
                                    break;
                                }

                                // Combine the images folder with the actual filename.
                                string strImageUrlAbsolute = Path.Combine(WebConfig.ResourcesImagesFolder, strFilenameTrail).Replace("\\", "/");

                                if (File.Exists(page.Server.MapPath(strImageUrlAbsolute))) {
                                    // If the ResourcesImagesFolder content also has this file, we can use it as a resource for IE6.
                                    return strImageUrlAbsolute;
                                }

                                // The first namespace that yields a GIF name ends the search
                                // whether or not the file exists, so a missing file falls back to
                                // the embedded resource URL.
                                break;
                            }
                        }
                    }
                }
            }

            // default return value is a "normal" internal .NET resource URL
            return page.ClientScript.GetWebResourceUrl(type, strResourceFQDN).Replace("&", "&amp;");
        }

        public bool IsExternalFileIncluded(string strFileUrl)
        {
            System.Web.UI.Page page = (System.Web.UI.Page)System.Web.HttpContext.Current.Handler;

            if (page == null) {
                return false;
            }

            if (page.Header == null) {
                return false;
            }

            // Only header children whose exact type is LiteralControl are checked, which is what
            // the Register methods add. The URL must appear wrapped in double quotes, as both
            // templates write it.
            foreach (Control control in page.Header.Controls) {
                if (control.GetType() == typeof(LiteralControl)) {
                    LiteralControl literalControl = control as LiteralControl;

                    if (literalControl.Text.Contains("\"" + strFileUrl + "\"")) {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Throws when a plain file URL does not map to an existing file, and returns silently
        /// outside a page request.
        /// </summary>
        public void ValidateExternalFileOnDisk(string strFileUrl)
        {
            System.Web.UI.Page page = (System.Web.UI.Page)System.Web.HttpContext.Current.Handler;

            if (page == null) {
                return;
            }

            // WebResource.axd URLs are generated by ASP.NET and have no file on disk; URLs inside
            // the IE6 images folder are skipped as well.
            if (strFileUrl.Contains("WebResource.axd?")) {
                return;
            }

            if (WebConfig != null &&
                WebConfig.ResourcesImagesFolder != null &&
                strFileUrl.Contains(WebConfig.ResourcesImagesFolder)) {
                return;
            }

            string strFile = page.Server.MapPath(strFileUrl);

            if (!File.Exists(strFile)) {
                throw new System.Exception("Following file could not be opened on disk: " + strFile + "! Maybe its Url has a typing error: " + strFileUrl + ".");
            }
       }

        /// <summary>
        /// Leaves strExternalFileUrl unchanged when it already is a WebResource.axd URL or points
        /// to an existing file. Otherwise, including when it is null or empty, it is replaced with
        /// the embedded resource URL for strRessourceName; that name must already be fully
        /// qualified, since no namespace is prefixed.
        /// </summary>
        public void UpdateFileUrlForInclude(ref string strExternalFileUrl, Type type, string strRessourceName)
        {
            System.Web.UI.Page page = (System.Web.UI.Page)System.Web.HttpContext.Current.Handler;
            
            if (page == null) {
                return;
            }
            
            if (!string.IsNullOrEmpty(strExternalFileUrl)) {

                if (strExternalFileUrl.Contains("WebResource.axd?")) {
                    return;
                }

                // Remove file version argument from file path.
                int nStart = strExternalFileUrl.IndexOf("?v=");
                if (nStart != -1) {
                    // The trimmed URL stays in the ref argument even when the file exists, for
                    // example "scripts/menu.js?v=12" comes back as "scripts/menu.js".
                    strExternalFileUrl = strExternalFileUrl.Substring(0, nStart);
                }

                if (File.Exists(page.Server.MapPath(strExternalFileUrl))) {
                    return;
                }
            }

            // GetCallingAssembly here gives the assembly that called UpdateFileUrlForInclude,
            // which the IE6 branch searches for namespaces.
            strExternalFileUrl = GetWebResourceUrl(type, strRessourceName, page, System.Reflection.Assembly.GetCallingAssembly());
        }

        /// <summary>
        /// Unlike the overload above, a "?v=" suffix is not removed before the disk check, and the
        /// fallback qualifies a namespace-relative name through the public GetWebResourceUrl.
        /// </summary>
        public void UpdateFileUrlForInclude(ref string strExternalFileUrl, string strResourceFQDN)
        {
            System.Web.UI.Page page = (System.Web.UI.Page)System.Web.HttpContext.Current.Handler;

            if (page == null) {
                return;
            }

            if (!string.IsNullOrEmpty(strExternalFileUrl)) {

                if (strExternalFileUrl.Contains("WebResource.axd?")) {
                    return;
                }
                
                if (File.Exists(page.Server.MapPath(strExternalFileUrl))) {
                    return;
                }
            }

            strExternalFileUrl = GetWebResourceUrl(strResourceFQDN, System.Reflection.Assembly.GetCallingAssembly());
        }

        public void RegisterStyleSheetInclude(string strResourceUrl, bool bOnlyIfNotAlradyIncluded)
        {
            System.Web.UI.Page page = (System.Web.UI.Page)System.Web.HttpContext.Current.Handler;

            if (page == null) {
                return;
            }

            bool bInclude = false;

            // bInclude ends up false only for a URL that is already in the header while
            // bOnlyIfNotAlradyIncluded is set.
            if (bOnlyIfNotAlradyIncluded && !GetInstance().IsExternalFileIncluded(strResourceUrl)) {
                bInclude = true;
            }
            else if (!bOnlyIfNotAlradyIncluded) {
                bInclude = true;
            }

            if (bInclude) {
                string strInclude = string.Format(STYLESHEET_INCLUDE_TEMPLATE, strResourceUrl);
                // Added as a LiteralControl so that later IsExternalFileIncluded calls can find
                // it.
                page.Header.Controls.Add(new LiteralControl(strInclude));
            }
        }

        public void RegisterStyleSheetInclude(string strResourceFQDN)
        {
            // Resolves the name relative to the caller's control namespace and never adds the same
            // URL twice.
            string strResourceUrl = GetWebResourceUrl(strResourceFQDN, System.Reflection.Assembly.GetCallingAssembly());
            RegisterStyleSheetInclude(strResourceUrl, true);
        }

        public void RegisterClientScriptInclude(string strResourceUrl, bool bOnlyIfNotAlradyIncluded)
        {
            System.Web.UI.Page page = (System.Web.UI.Page)System.Web.HttpContext.Current.Handler;

            if (page == null) {
                return;
            }

            bool bInclude = false;

            // Same duplicate rule as for stylesheets.
            if (bOnlyIfNotAlradyIncluded && !GetInstance().IsExternalFileIncluded(strResourceUrl)) {
                bInclude = true;
            }
            else if (!bOnlyIfNotAlradyIncluded) {
                bInclude = true;
            }

            if (bInclude) {
                string strInclude = string.Format(SCRIPT_INCLUDE_TEMPLATE, strResourceUrl);
                page.Header.Controls.Add(new LiteralControl(strInclude));
            }
        }

        public void RegisterClientScriptInclude(string strResourceFQDN)
        {
            // Same as the stylesheet shortcut: the name is qualified from the caller's assembly
            // and duplicates are skipped.
            string strResourceUrl = GetWebResourceUrl(strResourceFQDN, System.Reflection.Assembly.GetCallingAssembly());
            RegisterClientScriptInclude(strResourceUrl, true);
        }

        #endregion
    }
}
