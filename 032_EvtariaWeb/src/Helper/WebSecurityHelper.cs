/*
 * Provides a shared instance whose one method returns the file name of the requested page, taken
 * as the last backslash-separated segment of its physical path.
 */
using System;
using System.Web;

namespace Evtaria.Web.Helper
{
    public class WebSecurityHelper
    {
        #region static methods

        private static WebSecurityHelper m_Instance = null;

        public static WebSecurityHelper GetInstance()
        {
            if (m_Instance == null) {
                m_Instance = new WebSecurityHelper();
            }

            return m_Instance;
        }

		#endregion

        #region methods

        public string GetPageSecurityToken()
        {
            string strPageName = "";

            // Context.Request.PhysicalPath
            // =  c:\webaps\<physical_web_folder>\<Web_Folder_Session-ID#>\<page_name>.aspx
            string[] wsUrlArray = HttpContext.Current.Request.PhysicalPath.Split(new string[] { "\\" }, StringSplitOptions.RemoveEmptyEntries);

            // For "c:\webapps\site\Default.aspx" this gives "Default.aspx"; an empty path yields
            // no segments and leaves the empty string.
            if (wsUrlArray.Length > 0) {
                // Last entry is page name.
                strPageName = wsUrlArray[wsUrlArray.Length - 1];
            }

            return strPageName;
        } 

		#endregion
    }
}
