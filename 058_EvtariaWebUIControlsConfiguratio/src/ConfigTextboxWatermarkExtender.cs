/*
 * Attaches a client-side watermark to one TextBox. During OnInit, when a target TextBox is set and
 * the page has a ScriptManager, Init wires the box's focus and blur events to a JavaScript object.
 * It also registers a startup script that creates that object from the CSS classes and the
 * watermark text. The five properties have to be set before OnInit runs, because their values are
 * read into the script at that point. The script calls a client-side
 * ConfigTextBoxWatermarkExtender constructor, which has to exist on the page.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Evtaria.Web.UI.Controls.ConfigurationControl
{
    /// <summary>
    /// the ConfigTextboxWatermarkExtender class basically is a copy of the AjaxControlToolkit::TextboxWatermarkExtender
    /// please refer to "http://ajaxcontroltoolkit.codeplex.com/"
    /// </summary>
    public class ConfigTextboxWatermarkExtender : Control
    {
        #region Properties

        private TextBox m_TargetTextboxControl;
        public TextBox TargetTextboxControl
        {
            get { return m_TargetTextboxControl; }
            set { m_TargetTextboxControl = value; }
        }

        private string m_strCssTextbox;
        public string CssTextbox
        {
            get { return m_strCssTextbox; }
            set { m_strCssTextbox = value; }
        }

        private string m_strCssTextboxWatermark;
        public string CssTextboxWatermark
        {
            get { return m_strCssTextboxWatermark; }
            set { m_strCssTextboxWatermark = value; }
        }

        private string m_strCssWatermarkSpan;
        public string CssWatermarkSpan
        {
            get { return m_strCssWatermarkSpan; }
            set { m_strCssWatermarkSpan = value; }
        }

        private string m_strWatermarkText;
        public string WatermarkText
        {
            get { return m_strWatermarkText; }
            set { m_strWatermarkText = value; }
        }
        #endregion

        protected override void OnInit(EventArgs e)
        {
            // Without a target or a ScriptManager nothing is wired up, and the box behaves as a
            // plain TextBox; base.OnInit still runs on both paths.
            if (TargetTextboxControl == null || System.Web.UI.ScriptManager.GetCurrent(this.Page) == null)
            {
                base.OnInit(e);
                return;
            }
            Init(this);
            base.OnInit(e);
        }
        public void Init(System.Web.UI.Control parent)
        {
            TextBox targetTextBox = TargetTextboxControl;
            if (targetTextBox != null)
            {
                string script;
                // The JavaScript variable name comes from the target's ClientID, so each box gets
                // its own global object, and the same name is the startup script's key. For
                // example, ClientID "ctl00_Name" gives "m_watermark_ctl00_Name".
                string variableName = "m_watermark_" + targetTextBox.ClientID;
                // client startup script
                targetTextBox.Attributes.Add("onblur", string.Format("{0}.onFieldBlur();", variableName));
                targetTextBox.Attributes.Add("onfocus", string.Format("{0}.onFieldFocus();", variableName));
                // The values go into single-quoted JavaScript literals, so they are JavaScript-encoded
                // first.
                script = string.Format("var {0} = new ConfigTextBoxWatermarkExtender('{0}', document.getElementById('{1}'), '{2}', '{3}', '{4}', '{5}');",
                    variableName, targetTextBox.ClientID,
                    System.Web.HttpUtility.JavaScriptStringEncode(CssTextbox),
                    System.Web.HttpUtility.JavaScriptStringEncode(CssTextboxWatermark),
                    System.Web.HttpUtility.JavaScriptStringEncode(WatermarkText),
                    System.Web.HttpUtility.JavaScriptStringEncode(CssWatermarkSpan));
                // The last argument, true, makes ScriptManager wrap the code in script tags.
                System.Web.UI.ScriptManager.RegisterStartupScript(parent, GetType(), variableName, script, true);
            }
        }
    }
}
