using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Evtaria.DataAccess.EA.Database;
using Evtaria.Web.UI.Controls.InlineScript;

namespace Evtaria.Web.UI
{
    /// <summary>
    /// Represents the CompositionControl, which is a custom ASP.NET control
    /// used in EAP to forumlate content for Policies.
    /// </summary>
    [DefaultProperty("Text"), ToolboxData("<{0}:CompositionControl runat=server></{0}:CompositionControl>")]
    public class CompositionControl : CompositeControl, IPostBackEventHandler, IPostBackDataHandler
    {
        #region Fields

        /// <summary>
        /// The unique identifier with which the list of CompositionControls
        /// in a HttpContext will be added to the Items collection on _load_
        /// </summary>
        private const string COMPOSITION_CONTROLS = "CompositionControls";

        /// <summary>
        /// Handles the internal viewstate
        /// </summary>
        private State m_state;

        private bool m_bEnabled = true;

        private string m_strJavascriptId = null;

        private ICompositionHTMLManager m_HTMLManager = null;

        #endregion

        #region Constructors

        /// <summary>
        /// Creates a new CompositionControl
        /// </summary>
        public CompositionControl()
        {
            // The State wrapper is built over this control's ViewState in the constructor, so
            // every property that reads State works from the first access on, before any lifecycle
            // event has run.
            m_state = new State(ViewState, this);           
        }

        #endregion

        #region Events

        /// <summary>
        /// This event is raised during the PostBack handling phase, when the user has clicked on
        /// a CompositionParameter on the current CompositionControl.
        /// </summary>
        public event CompositionParameterClickDelegate ParameterClick = null;

        /// <summary>
        /// This event is raised, when the contents of this CompositionControl have been changed.
        /// </summary>
        public event EventHandler ContentChanged = null;

        #endregion

        #region Properties
        /// <summary>
        /// gets/sets the width of the control - 
        /// The value that is set here is determines the width that is set to the "Container" Div (<see cref="Container"/>)
        /// </summary>
        public Unit Width { get; set; }

        /// <summary>
        /// gets/sets the height of the control - 
        /// The value that is set here is determines the height that is set to the "Container" Div (<see cref="Container"/>)
        /// </summary>
        public Unit Height { get; set; }

        /// <summary>
        /// gets/sets the css class of the Container
        /// </summary>
        public string CssClassContainer { get; set; }

        /// <summary>
        /// gets/sets the css class of the watermark object
        /// </summary>
        public string CssClassWatermark { get; set; }

        /// <summary>
        /// gets/sets the css class of the container if the watermark is visible
        /// </summary>
        public string CssClassContainerWithWatermark { get; set; }

        /// <summary>
        /// gets/sets the placeholder text of the container
        /// </summary>
        public string PlaceHolderText { get; set; }

        /// <summary>
        /// gets/sets the watermark text
        /// </summary>
        public string WatermarkText { get; set; }

        /// <summary>
        /// enables/disables multiline
        /// </summary>
        public bool MultiLine { get; set; }

        /// <summary>
        /// Signifies, whether the control is editable or not
        /// </summary>
        public bool ReadOnly { get; set; }

        /// <summary>
        /// Signifies, whether the data in this control has been changed (in the view state) compared to the
        /// current posted variable.
        /// </summary>
        public bool DataChanged { get; set; }

        /// <summary>
        /// A state manager with which this CompositionControl's properties will be saved to the ViewState object.
        /// </summary>
        protected State State
        {
            get
            {
                return m_state;
            }
        }

        /// <summary>
        /// Signifies, whether the data of this control's composition will be saved to the HTTPViewState and the Session object (false),
        /// or whether they will be saved to the ViewState in this control.
        /// </summary>
        public bool ViewStateMode { get; set; }
        
        /// <summary>
        /// Gets the javascript id with which javascript functions interact with this control
        /// </summary>
        public string JavascriptId
        {
            get
            {
                // The id is derived from ClientID and cached, so it is only filled in once the
                // control sits on a Page; before that the getter returns null and tries again on
                // the next call.
                if (Page != null && m_strJavascriptId == null)
                {
                    // For a ClientID of "ctl00_Body_Comp1" this yields "ctl00_Body_Comp1_class",
                    // the client-side variable name declared in OnPreRender.
                    m_strJavascriptId = ClientID + "_class";                    
                }

                return m_strJavascriptId;
            }
        }

        /// <summary>
        /// Manages the way the control serializes and displays its parameters.
        /// </summary>
        public PolicyCompositionOptions CompositionOptions { get; set; }

        /// <summary>
        /// Signifies, whether files containing string parameters should be parsed or not, whether
        /// csv files should be considered or not.
        /// </summary>
        public bool ParseFiles { get; set; }

        /// <summary>
        /// gets/sets a value, whether the control is enabled or not
        /// </summary>
        public bool Enabled
        {
            get
            {
                return m_bEnabled;
            }
            set
            {
                m_bEnabled = value;
            }
        }

        /// <summary>
        /// gets/sets the HTML Manager that is used to display Compositions -
        /// If there is no HTMLManager set to a page when the compositions are first loaded,
        /// an instance of <see cref="CompositionHTMLManager"/> is created and passed to the control.
        /// </summary>
        public ICompositionHTMLManager HTMLManager { get; set; }

        /// <summary>
        /// gets/sets the EventProvider that is used to display event names and paths as labels in the compositionparameters.
        /// If this is not set by the programmer, the XPath selections are being displayed.
        /// </summary>
        public EventProvider Provider
        {
            get; 
            set;
        }

        /// <summary>
        /// gets/sets the Composition - This list might contain <see cref="CompositionParameter"/>, 
        /// which will be displayed according to the current HTML Manager
        /// </summary>
        public List<CompositionContentPart> CompositionContent
        {
            get
            {
                // We can't use the _State_ property here, since it only gets reset when the page refreshes. If 
                // you switch between views, within a single page refresh, the compositions will stay the same, but
                // the State object will be redirecting the main viewstate to another object, which has been reinstatiated.
                if (ViewStateMode)
                {
                    return ViewState[VIEWSTATE_CONTENT] as List<CompositionContentPart>;
                }
                else
                {
                    return State[VIEWSTATE_CONTENT] as List<CompositionContentPart>;
                }
                
            }
            set
            {
                if (ViewStateMode)
                {
                    ViewState[VIEWSTATE_CONTENT] = value;
                }
                else
                {
                    State[VIEWSTATE_CONTENT] = value;
                }
            }
        }

        /// <summary>
        /// gets a list of parameters that are in the composition
        /// </summary>
        public List<CompositionParameter> Parameters
        {
            get
            {
                List<CompositionParameter> listParams;

                // When no content is stored yet this gives an empty list rather than null, so
                // callers such as RaisePostBackEvent can always enumerate it.
                if (CompositionContent == null)
                {
                    listParams = new List<CompositionParameter>();
                }
                else
                {
                    // Only parts of type Parameter are kept, in their order within the
                    // composition; text parts are skipped.
                    listParams = CompositionContent.Where(c => c.Type == CompositionContentPartTypes.Parameter).Select(c => c.Parameter).ToList();
                }

                return listParams;
            }
        }

        /// <summary>
        /// The Context for this CompositionControl can be used to return a list of all CompositionControls which are
        /// being displayed on the HTTPContext's current connection with a user.
        /// </summary>
        public static List<CompositionControl> ControlsOnPage
        {
            get
            {
                // Outside a web request there is no context, and callers then receive null rather
                // than an empty list.
                if (HttpContext.Current == null)
                {
                    return null;
                }

                if (HttpContext.Current.Items.Contains(COMPOSITION_CONTROLS))
                {
                    return HttpContext.Current.Items[COMPOSITION_CONTROLS] as List<CompositionControl>;
                }
                else
                {
                    // Before any control has registered in OnLoad, a fresh empty list is returned;
                    // adding to it does not register anything in the request.
                    return new List<CompositionControl>();
                }
            }
        }

        private bool m_bIsValid = true;

        /// <summary>
        /// Signifies, whether the control's data that has been posted to the server during the last PostBack handling
        /// was valid or whether it has been found to be corrupt.
        /// </summary>
        public bool IsValid
        {
            get
            {
                return m_bIsValid;
            }
            private set
            {
                m_bIsValid = value;
            }
        }

        /// <summary>
        /// Gets/sets whether the user has entered a new line or not
        /// </summary>
        public bool IgnoreNewLines { get; set; }

        #endregion

        #region Public methods

        /// <summary>
        /// Calls ReCreateChildControls, if the child controls have already been cerated - 
        /// This is useful, since not for all controls in the composition, ChildControls are recreated.
        /// Do not call this unless you're sure, that the control has been rendered properly, or you'll see
        /// an error.
        /// </summary>
        public void RecreateChildControlsIfCreated()
        {
            if (ChildControlsCreated)
            {
                RecreateChildControls();
            }
        }
        #endregion

        #region Overrides

        /// <summary>
        /// Private member of <see cref="HiddenFieldContent"/>
        /// </summary>
        private HiddenField m_hiddenFieldContent;

        /// <summary>
        /// A hidden field that contains the content of this composition control
        /// </summary>
        protected HiddenField HiddenFieldContent
        {
            get
            {
                if (m_hiddenFieldContent == null)
                {
                    m_hiddenFieldContent = new HiddenField();
                    // The hidden field's ID is the same "Content" key that is used for the view
                    // state, and its UniqueID is later stored as PostID to find the posted value.
                    m_hiddenFieldContent.ID = VIEWSTATE_CONTENT;
                }

                return m_hiddenFieldContent;
            }
        }

        /// <summary>
        /// constant field for the key for viewstate (ceated to avoid literals and magic strings/keys)
        /// </summary>
        private const string VIEWSTATE_CONTENT = "Content";

        /// <summary>
        /// Private member of <see cref="Container"/>
        /// </summary>
        private HtmlGenericControl m_container;

        /// <summary>
        /// Control object containing the visible part of this Composition that is editable
        /// </summary>
        protected HtmlGenericControl Container
        {
            get
            {
                if (m_container == null)
                {
                    m_container = new HtmlGenericControl("div");
                    // The container is rebuilt from CompositionContent on every render, so its own
                    // view state is not needed.
                    m_container.EnableViewState = false;
                    m_container.ID = "container";

                    // ReadOnly is read only when the container is first created; changing it
                    // afterwards has no effect on the contentEditable attribute.
                    if (!ReadOnly)
                    {
                        m_container.Attributes.Add("contentEditable", "true");
                    }
                }

                return m_container;
            }
        }

        /// <summary>
        /// Control object containing the watermark text
        /// </summary>
        private HtmlGenericControl m_watermark;

        /// <summary>
        /// This div control contains the watermark control
        /// </summary>
        public HtmlGenericControl WatermarkControl
        {
            get
            {
                return m_watermark;
            }
        }

        /// <summary>
        /// Signifies, whether the watermark is enabled 
        /// (only usable, when the control is enabled and there is a watermark text)
        /// </summary>
        protected bool WatermarkEnabled
        {
            get
            {
                // A watermark needs the control to be enabled and to have non-empty text; a
                // disabled control never shows one.
                return Enabled && !string.IsNullOrEmpty(WatermarkText);
            }
        }

        /// <summary>
        /// Generates a watermark control
        /// </summary>
        /// <param name="parentControl">Watermark will be added to this control</param>
        private void AddWatermark(HtmlControl parentControl)
        {
            if (WatermarkEnabled)
            {
                m_watermark = new HtmlGenericControl("span");
                m_watermark.EnableViewState = false;

                if (!string.IsNullOrEmpty(CssClassWatermark))
                {
                    m_watermark.Attributes.Add("class", CssClassWatermark);
                }

                m_watermark.ID = "watermark";
                m_watermark.Attributes.Add("name", "watermark");
                m_watermark.Attributes.Add("watermark", "1");
                // The watermark span is editable too, so the user can type straight into it; the
                // client script is given its class and text so it can recognise it.
                m_watermark.Attributes.Add("contentEditable", "true");

                Label label = new Label();
                label.Text = WatermarkText;
                m_watermark.Controls.Add(label);

                parentControl.Controls.Add(m_watermark);
            }
        }

        /// <summary>
        /// Adds the container as a child control for this control
        /// </summary>
        protected override void CreateChildControls()
        {
            // The hidden field is added first and the container only later in OnPreRender, so the
            // posted content field always comes before the editable area in the control tree.
            Controls.Clear();

            Controls.Add(HiddenFieldContent);

            if (Width != Unit.Empty)
            {
                Container.Style.Add(HtmlTextWriterStyle.Width, Width.ToString());
            }

            if (Height != Unit.Empty)
            {
                Container.Style.Add(HtmlTextWriterStyle.Height, Height.ToString());
            }

            // Single-line mode hides overflow and stops wrapping; multi-line mode lets the content
            // scroll sideways instead.
            if (!MultiLine)
            {
                Container.Style.Add("overflow", "hidden");
                Container.Style.Add("white-space", "nowrap");
            }
            else
            {
                Container.Style.Add("overflow-x", "auto");
            }

            // Child view state is thrown away because the children are rebuilt from
            // CompositionContent, and stale child state would not match the new tree.
            ClearChildViewState();

            base.CreateChildControls();

            ChildControlsCreated = true;
        }

        /// <summary>
        /// Inserts this CompositionControl into the current <see cref="HttpContext"/>'s Items collection.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Every loaded control adds itself to a list that is shared per request in
            // HttpContext.Items, which ControlsOnPage then reads back. A control whose OnLoad runs
            // twice would appear twice.
            if (HttpContext.Current.Items[COMPOSITION_CONTROLS] == null)
            {
                HttpContext.Current.Items[COMPOSITION_CONTROLS] = new List<CompositionControl>();
            }

            (HttpContext.Current.Items[COMPOSITION_CONTROLS] as List<CompositionControl>).Add(this);
        }

        // If this id changes, the page MUST have been posted back, because every control has a new session id after
        // each Post Back
        private string PostID
        {
            get
            {
                if (ViewStateMode)
                {
                    return ViewState["PostID"] as string;
                }
                else
                {
                    return State["PostID"] as string;
                }
            }
            set
            {
                if (ViewStateMode)
                {
                    ViewState["PostID"] = value;
                }
                else
                {
                    State["PostID"] = value;
                }
            }
        }

        /// <summary>
        /// Adds the Container HTML object to the aspx rendered HTML object
        /// </summary>
        /// <param name="e">Containes arguments for the Rendering process</param>
        protected override void OnPreRender(EventArgs e)
        {
            // The hidden field's UniqueID is saved so that LoadPostData on the next request reads
            // the posted value under the name that was actually rendered, even if the tree changes
            // in between.
            PostID = HiddenFieldContent.UniqueID;

            if (Page != null)
            {
                // Registering forces LoadPostData to run on the next postback, even though the
                // control itself renders no form field under its own UniqueID.
                Page.RegisterRequiresPostBack(this);
            }

            base.OnPreRender(e);

            string strClass = CssClassContainer;

            if (HTMLManager != null)
            {
                Control container = Container;

                if (!Enabled)
                {                    
                    Container.Attributes.Add("disabled", "");
                    Container.Attributes["contentEditable"] = "false";
                }
                else
                {
                    // Content that has not been set yet is treated like empty content, so the
                    // watermark is shown for it as well.
                    if ((CompositionContent == null || CompositionContent.Count == 0) && WatermarkEnabled)
                    {                        
                        AddWatermark(Container);
                        strClass = strClass + " " + CssClassContainerWithWatermark;
                    }

                    if (!string.IsNullOrEmpty(PlaceHolderText))
                    {
                        Container.Attributes.Add("placeholder", PlaceHolderText);
                    }
                }

                // A disabled control passes true as the last argument, so the manager renders the
                // parameters as read-only.
                foreach (Control child in HTMLManager.GetHTMLControls(CompositionContent ?? new List<CompositionContentPart>(), Provider, this, IgnoreNewLines, !Enabled))
                {
                    container.Controls.Add(child);
                }

                // Trigger save view state refresh, if it is session-based-viewstate
                CompositionContent = CompositionContent;
            }

            // When there is no HTMLManager, the class is still set, but no content is rendered
            // into the container.
            Container.Attributes.Add("class", strClass);

            if (Enabled)
            {
                Container.Attributes.Add("onfocus", string.Format("{0}.onfocus(event);", JavascriptId));
                Container.Attributes.Add("onclick", string.Format("{0}.onmouseup(event);", JavascriptId));
                Container.Attributes.Add("onblur", string.Format("{0}.onblur(event);", JavascriptId));
                Container.Attributes.Add("onkeyup", string.Format("return {0}.onkeyup(event);", JavascriptId));
                // The flag passed to onkeydown is true for single-line controls, so the script can
                // stop Enter from inserting a line break.
                Container.Attributes.Add("onkeydown", string.Format("return {0}.onkeydown({1}, event);", JavascriptId, (!MultiLine).ToString().ToLower()));
                
            }
            
            Controls.Add(Container);

            string containerId = Container.ClientID;
            
            StringBuilder sb = new StringBuilder();
            // WatermarkText and the CSS classes are encoded as JavaScript strings before they are
            // placed into the quoted literals. The container's
            // ClientID is passed twice, once as {1} and once as {4}.
            sb.AppendFormat("var {0} = new CompositionField('{0}', '{1}', '{2}', '{3}', '{4}', {5}, '{6}', '{7}', '{8}');", 
                JavascriptId, Container.ClientID, HiddenFieldContent.ClientID, UniqueID, containerId, WatermarkEnabled.ToString().ToLower(),
                HttpUtility.JavaScriptStringEncode(CssClassWatermark), HttpUtility.JavaScriptStringEncode(WatermarkText),
                HttpUtility.JavaScriptStringEncode(CssClassContainerWithWatermark));
            sb.AppendLine();

            ControlScript.Script = sb.ToString();

            Controls.Add(ControlScript);
        }

        /// <summary>
        /// Private member of <see cref="ControlScript"/>
        /// </summary>
        private AjaxInlineScript m_inlineScript;

        /// <summary>
        /// Ajax inline script to configure compositions
        /// </summary>
        protected AjaxInlineScript ControlScript
        {
            get
            {
                if (m_inlineScript == null)
                {
                    m_inlineScript = new AjaxInlineScript();
                    m_inlineScript.ID = "inline";
                }

                return m_inlineScript;
            }
        }
        #endregion

        #region IPostBackEventHandler Members
        /// <summary>
        /// This sends back an event from a control on this page.
        /// </summary>
        /// <param name="eventArgument">The value that links to the CompositionParameter for which
        /// the PostBack occurred</param>
        public void RaisePostBackEvent(string eventArgument)
        {
            if (ParameterClick != null)
            {
                if (!string.IsNullOrEmpty(eventArgument))
                {
                    // The event argument is the parameter's UniqueID, as registered by
                    // CompositionParameterControl. An unknown or empty id raises no event, and
                    // neither does a click when nobody is listening.
                    CompositionParameter param = Parameters.Where(c => c.UniqueID.Equals(eventArgument)).FirstOrDefault();

                    if (param != null)
                    {
                        CompositionParameterClickEventArgs args = new CompositionParameterClickEventArgs(param);
                        ParameterClick(this, args);
                    }
                }
            }
        }

        #endregion

        #region IPostBackDataHandler Members

        /// <summary>
        /// This method is called during the post back handling.
        /// Now is the time to re-create the composition this control posts to the server.
        /// </summary>
        /// <param name="postDataKey"></param>
        /// <param name="postCollection"></param>
        /// <returns></returns>
        public bool LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            // In session mode the stored content has to be loaded before CompositionContent is
            // read below, otherwise the comparison would be made against empty state.
            if (!ViewStateMode)
            {
                State.LoadViewStateFromSession();
            }

            // The old content is captured before it is overwritten by the parsed result, so the
            // two can be compared.
            List<CompositionContentPart> iContent = CompositionContent;

            // Read data from hidden field!            
            string strContent = postCollection[PostID];

            if (strContent != null)
            {
                if (HTMLManager == null)
                {
                    HTMLManager = new CompositionHTMLManager();
                }

                // The existing parameters are handed to the parser so that parameters in the
                // posted markup can be matched to them by their ids.
                List<CompositionContentPart> parsedHTML = HTMLManager.ParseFromHTML(strContent, Parameters, IgnoreNewLines);

                if (parsedHTML != null)
                {
                    // The parsed content replaces the stored one before the comparison, so
                    // CompositionContent is updated even when false is returned.
                    CompositionContent = parsedHTML;

                    if (iContent == null)
                    {
                        // Something has changed
                        DataChanged = true;
                        return true;
                    }

                    // Parts are compared in pairs by position using Equals, so the same parts in a
                    // different order also count as a change.
                    if (iContent.Count != parsedHTML.Count)
                    {
                        DataChanged = true;
                        return true;
                    }

                    for (int i = 0; i < iContent.Count; i++)
                    {
                        CompositionContentPart cpThis = iContent[i];
                        CompositionContentPart cpParsed = parsedHTML[i];

                        if (!cpThis.Equals(cpParsed))
                        {
                            DataChanged = true;
                            return true;
                        }
                    }

                    return false;
                }
                else
                {
                    // Content that cannot be parsed leaves the stored composition as it was, marks
                    // the control invalid and reports no change; IsValid is never set back to true
                    // here.
                    IsValid = false;
                }
            }

            return false;
        }

        /// <summary>
        /// This method is called during the PostBack handling, right after LoadPostData returned true.
        /// </summary>
        public void RaisePostDataChangedEvent()
        {
            // This runs only when LoadPostData has returned true, and only if a handler is
            // attached.
            if (ContentChanged != null)
            {
                ContentChanged(this, new EventArgs());
            }
        }
        #endregion
    }
}
