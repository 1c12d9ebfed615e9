/*
 * Server control that collects client script statements in its Text property. It renders them
 * inside a script element whose language and type come from the ScriptLanguage value given at
 * construction. Text is kept in ViewState, and AddJSWindowAlert appends alert calls one after
 * another.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;


namespace Evtaria.Web.UI.Controls
{
    [
    DefaultProperty("Text"),
    ToolboxData("<{0}:WebControlScripting runat=server></{0}:WebControlScripting>")
    ]
    public class WebControlScripting : WebControl
    {
        #region constants

        /// <summary>
        /// {0} is filled with the enum member name, so javascript gives language="javascript"
        /// type="text/javascript".
        /// </summary>
        public const string HTML_TEMPLATE = "<script language=\"{0}\" type=\"text/{0}\">{1}</script>"; 
	
        #endregion

        #region declarations

        public enum ScriptLanguage
        {
            javascript,
            vbscript
        }

        #endregion

        #region attributes

        private ScriptLanguage m_Language; 

		#endregion

        #region methods

        [
        Bindable(true),
        Category("Appearance"),
        DefaultValue(""),
        Localizable(true)
        ]
        public string Text
        {
            get
            {
                String s = (String)ViewState["Text"];
                return ((s == null) ? String.Empty : s);
            }

            set
            {
                ViewState["Text"] = value;
            }
        }


        // COMMAND: Constructor
        public WebControlScripting(WebControlScripting.ScriptLanguage language)
        {
            m_Language = language;
        }
        public WebControlScripting(WebControlScripting.ScriptLanguage language, string strText)
        {
            // Text starts empty here, so the appended result is just strText.
            Text += strText;
            m_Language = language;
        }

        public void AddJSWindowAlert(string strMessage)
        {
            // The message is JavaScript-string encoded so quotes and line breaks cannot end the
            // string literal; each appended call ends with a semicolon.
            Text += string.Format("alert('{0}');", HttpUtility.JavaScriptStringEncode(strMessage));
        }

        public override void RenderControl(System.Web.UI.HtmlTextWriter writer)
        {
            // Render the script text enclosed in a script block.
            base.RenderControl(writer);
            // The script element is written after whatever the base control renders, not inside
            // it.
            writer.WriteLine(string.Format(HTML_TEMPLATE, m_Language.ToString(), Text)); 
        } 

        #endregion

     }
}
