using System;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Evtaria.DataAccess.EA.Database;
using Evtaria.Web.UI.Controls.InlineScript;
using Evtaria.Web.UI.Policies;
using System.Drawing;

namespace Evtaria.Web.UI
{
    /// <summary>
    /// Represents a webcontrol that visualizes a <see cref="CompositionParameter"/>
    /// </summary>
    [DefaultProperty("Text")]
    [ToolboxData("<{0}:CompositionParameterControl runat=server></{0}:CompositionParameterControl>")]
    public class CompositionParameterControl : WebControl
    {
        #region Properties
        /// <summary>
        /// gets/sets the css class of file compositions
        /// </summary>
        public string CssClassParameterFile { get; set; }
        /// <summary>
        /// gets/sets the css class of compositions
        /// </summary>
        public string CssClassParameter { get; set; }
        /// <summary>
        /// gets/sets the css class of compositions text
        /// </summary>
        public string CssClassParameterText { get; set; }
        /// <summary>
        /// gets/sets the css class of link compositions
        /// </summary>
        public string CssClassParameterLink { get; set; }
        /// <summary>
        /// gets/sets the font family
        /// </summary>
        public string FontFamily { get; set; }
        /// <summary>
        /// gets/sets the font size
        /// </summary>
        public float FontSize { get; set; }

        /// <summary>
        /// Private member of <see cref="TextSizeCalc"/>
        /// </summary>
        TextSizeCalculator m_textSizeCalculator = null;

        /// <summary>
        /// gets the text size calculator for this parameter control
        /// </summary>
        protected TextSizeCalculator TextSizeCalc
        {
            get
            {
                // The calculator is only created once FontFamily is set, and it is cached from
                // then on; changing the font later has no effect on it.
                if (m_textSizeCalculator == null && FontFamily != null)
                {
                    m_textSizeCalculator = new TextSizeCalculator(FontFamily, FontSize);
                }

                return m_textSizeCalculator;
            }
        }

        /// <summary>
        /// Private member of <see cref="JavascriptId"/>
        /// </summary>
        private string m_strJavascriptId = null;

        /// <summary>
        /// gets the javascript id
        /// </summary>
        public string JavascriptId
        {
            get
            {
                // The id is always taken from the parent, so every parameter calls into its
                // parent's client-side object.
                return ParentCompositionControl.JavascriptId;
            }
        }

        /// <summary>
        /// gets/sets the text margin
        /// </summary>
        public int TextMargin { get; set; }

        /// <summary>
        /// gets/sets the parent composition control
        /// </summary>
        public CompositionControl ParentCompositionControl { get; private set; }

        /// <summary>
        /// gets/sets the composition parameter
        /// </summary>
        public CompositionParameter Parameter { get; private set; }

        /// <summary>
        /// gets/sets the event provider
        /// </summary>
        public EventProvider Provider { get; private set; }

        /// <summary>
        /// gets/sets a value, whether the control is enabled
        /// </summary>
        public bool Enabled { get; set; }
        #endregion

        #region Constructors

        /// <summary>
        /// Creates a new parameter control with any event provider and composition control.
        /// </summary>
        /// <param name="parameter"></param>
        public CompositionParameterControl(CompositionParameter parameter, EventProvider eventProvider, CompositionControl parentCompositionControl, bool bEnabled)
        {
            if (null == parameter)
            {
                throw new ArgumentNullException("parameter");
            }

            // You can, but you probably shouldn't pass null as an EventProvider here.

            if (null == parentCompositionControl)
            {
                throw new ArgumentNullException("parentCompositionControl");
            }

            Parameter = parameter;
            Provider = eventProvider;
            ParentCompositionControl = parentCompositionControl;
            Enabled = bEnabled;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Creates the child controls of the composition
        /// </summary>
        protected override void CreateChildControls()
        {
            Controls.Clear();

            HtmlGenericControl outer = new HtmlGenericControl(CompositionParameter.OUTER_TAG);
            // These attributes are what CompositionParameter.Parse reads back from the cleaned
            // markup, so their names must stay in step with the constants used there.
            outer.Attributes.Add(CompositionParameter.IDENTIFYING_ATTRIBUTE, "1");
            outer.Attributes.Add(CompositionParameter.UNIQUE_ID_ATTRIBUTE, Parameter.UniqueID);
            outer.Attributes.Add(CompositionParameter.XPATH_ATTRIBUTE, Parameter.XPath);
            outer.Attributes.Add("contentEditable", "false");
            
            // display: inline-block does not work for older Trident versions.  This hack uses inline-block for Trident 7 or higher
            // and uses display:inline for everyone else.  This does not effect the display in the Composition Editor Control
            // since the div the InnerHTML is set to always has display: inline used on its styles.
            // In the Composition Editor, the cursor no longer treats the Composition Parameter control as selected text after
            // being clicked meaning no more accidental Parameter deletions.
            int? majorTridentVersion = ClientBrowser.MajorTridentVersion;
            int requiredVersion = 7;

            // A null Trident version compares as false, so browsers that are not Trident get
            // display:inline.
            if (majorTridentVersion >= requiredVersion)
            {
                outer.Style.Add("display", "inline-block");
            }
            else
            {
                outer.Style.Add("display", "inline");
            }
            
            EventParameter dbparam = null;

            string strDisplayedXPath = string.Empty;

            if (Parameter.ParameterType == CompositionParameterTypes.XPathParameter)
            {
                strDisplayedXPath = Parameter.XPath;

                if (Provider != null)
                {
                    // We do not really return the parameter here, rather, we use this pretty common dummy parameter
                    // that is not part of the db just to retrieve the display name later. 
                    dbparam = EventParameterManager.GetEventParameterByXPath(Parameter.XPath, Provider, ParentCompositionControl.CompositionOptions);

                    // Could be embeded in the message or merely a static text in the policy
                    if (dbparam != null)
                    {
                        strDisplayedXPath = dbparam.ParameterDisplayName;
                    }
                }
            }
            else if (Parameter.ParameterType == CompositionParameterTypes.File)
            {
                strDisplayedXPath = Parameter.FilePathDisplay;
            }
            else if (Parameter.ParameterType == CompositionParameterTypes.Placeholder)
            {
                strDisplayedXPath = Parameter.PlaceholderDisplayName;
            }

            bool bLink = ((dbparam != null) && Enabled);

            // Css
            if (bLink)
            {
                if (!string.IsNullOrEmpty(CssClassParameterLink))
                {
                    outer.Attributes.Add("class", CssClassParameterLink);
                }
            }
            else if (Parameter.ParameterType == CompositionParameterTypes.File)
            {
                if (!string.IsNullOrEmpty(CssClassParameterFile))
                {
                    outer.Attributes.Add("class", CssClassParameterFile);
                }
            }
            else if (!string.IsNullOrEmpty(CssClassParameter))
            {
                outer.Attributes.Add("class", CssClassParameter);
            }

            // TextSizeCalc is null when FontFamily is unset, so this line needs a FontFamily. The
            // outer width is the measured text width plus TextMargin: text measuring 83.7 with a
            // margin of 4 gives "87px".
            SizeF stringSize = TextSizeCalc.MeasureString(strDisplayedXPath);
            outer.Style.Add(HtmlTextWriterStyle.Width, ((int)stringSize.Width + TextMargin).ToString() + "px");

            HtmlGenericControl inner = new HtmlGenericControl("span");
            if (!string.IsNullOrEmpty(CssClassParameterText))
            {
                inner.Attributes.Add("class", CssClassParameterText);
            }

            // This adds an HTML attribute named display, not a CSS style.
            inner.Attributes.Add("display", "inline");
            inner.Attributes.Add("contentEditable", "false");
            inner.Style.Add(HtmlTextWriterStyle.Width, ((int)stringSize.Width).ToString() + "px");
            
            inner.InnerText = strDisplayedXPath;

            if (Enabled)
            {
                // The postback argument is the parameter's UniqueID, which RaisePostBackEvent on
                // the parent uses to look the parameter up.
                string strPostBackScript = Page.ClientScript.GetPostBackEventReference(ParentCompositionControl, Parameter.UniqueID);
                
                inner.Attributes.Add("onmousedown", string.Format("{0}.onparammousedown();", JavascriptId));
                inner.Attributes.Add("onmousemove", string.Format("{0}.onparammousemove();", JavascriptId));

                if (bLink)
                {
                    // Only link parameters post back on mouse-up; the client object decides
                    // whether to run the callback, which first prepares the postback.
                    inner.Attributes.Add("onmouseup", string.Format("var func = function() {{ CompositionField.preparePostback(); {0} }}; {1}.onparammouseup(func);", strPostBackScript, JavascriptId));
                }

                inner.Attributes.Add("onfocus", string.Format("{0}.onparamfocus();", JavascriptId));
            }

            outer.Controls.Add(inner);

            Controls.Add(outer);

            ClearChildViewState();

            base.CreateChildControls();

            ChildControlsCreated = true;
        }

        /// <summary>
        /// Dispose resources
        /// </summary>
        public override void Dispose()
        {
            // The calculator is disposed only if it was ever created.
            if (m_textSizeCalculator != null)
            {
                m_textSizeCalculator.Dispose();
            }

            base.Dispose();
        }
        #endregion
    }
}
