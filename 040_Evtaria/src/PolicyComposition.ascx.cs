/*
 * A user control that edits a policy's alert message as three composition controls: subject, body
 * and attachments. The provider and policy IDs live in view state through State, and the Provider
 * and Policy properties load those entities again from the IDs on demand. InitComposition parses
 * the policy's XSL transform into content parts, builds the expandable list of event parameters
 * with a hidden span and a client script entry for each one, and then hands the content to the
 * three controls. Page_Init, SetCompositionDetails and Page_PreRender each call InitComposition at
 * different points of the page cycle. SaveTo writes the edited content back into an XslDocument or
 * a PolicyXSLMetaData, and SaveAttachments stores uploaded files in the database.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Xml;

using Evtaria;
using Evtaria.Common.ModuleSettings;
using Evtaria.Models.Mobile;
using Evtaria.DataAccess.EA;
using Evtaria.DataAccess.EA.Database;
using Evtaria.DataAccess.EA.Policies;
using Evtaria.Xml;
using Evtaria.Xml.Xsl;
using Evtaria.Web.UI;
using Evtaria.Web.UI.Controls;
using Evtaria.Web.UI.Controls.InlineScript;
using Evtaria.Web.UI.Modules;
using Evtaria.Web.UI.Policies;
using System.IO;
using AjaxCtlTk = AjaxControlToolkit;
using EAPortal.WebRoot.controls.policy;

public partial class controls_PolicyComposition : System.Web.UI.UserControl
{
  #region Constant Members
  /// <summary>
  /// The event provider icon and both parameter icons share one relative path, while the message
  /// provider icon uses an application-relative "~" path.
  /// </summary>
  private const string IMAGE_ITEM_EVENT_PROVIDER     = "../images/Alarm/document_pulse.png";
  private const string IMAGE_ITEM_MESSAGE_PROVIDER   = "~/images/alarm/mail_yellow_reset.png";
  private const string IMAGE_ITEM_EVENT_PARAM        = "../images/Alarm/document_pulse.png";
  private const string IMAGE_ITEM_MESSAGE_PARAM      = "../images/Alarm/document_pulse.png";
  private const string SESSION_KEY_UPLOADED_FILE_CONTENT = "SESSION_KEY_UPLOADED_FILE_CONTENT";
  #endregion

  #region Member
  /// <summary>
  /// Wraps this control's ViewState. It is created in the constructor, so the ID properties work
  /// from the first lifecycle event onward.
  /// </summary>
  private State m_state;
  /// <summary>
  /// Set to 6 when the text size calculator is first created, and added to each measured parameter
  /// width for the "paramwidth" attribute.
  /// </summary>
  private int m_iParameterMargin;
  /// <summary>
  /// Created lazily in InitComposition and released in Dispose.
  /// </summary>
  private TextSizeCalculator m_textSizeCalc;
  /// <summary>
  /// Holds the parsed transform of the current Policy, and is null when there is no policy.
  /// </summary>
  private XslDocument m_xslDoc;
  /// <summary>
  /// Records the last lifecycle handler that ran, so SetCompositionDetails can tell whether it is
  /// being called during Init.
  /// </summary>
  private PageCycleStages m_pageCycleStage;
  #endregion

  #region Private Enums
  enum PageCycleStages
  {
    None,
    Init,
    Load,
    PreRender
  }
  #endregion


  #region Control General Methods
  protected State State
  {
    get
    {
      return m_state;
    }
  }

  private PageCycleStages PageCycleStage
  {
    get
    {
      return m_pageCycleStage;
    }
    set
    {
      m_pageCycleStage = value;
    }
  }
  #endregion

  #region Private Properties
  private const string EVENT_PROVIDER_ID = "ProviderID";
  private const string EVENT_TYPE_ID = "EventTypeID";
  private const string POLICY_ID = "Policy";

  /// <summary>
  /// Kept in view state under "ProviderID". The getter returns -1 when nothing is stored, and -1
  /// also stands for no provider.
  /// </summary>
  public int EventProviderID
  {
    get
    {
      return State.GetInt(EVENT_PROVIDER_ID, -1);
    }
    set
    {
      State.SetValue(EVENT_PROVIDER_ID, value, -1);
    }
  }

  public int EventTypeID
  {
    get
    {
      return State.GetInt(EVENT_TYPE_ID, -1);
    }
    set
    {
      State.SetValue(EVENT_TYPE_ID, value, -1);
    }
  }

  public int PolicyID
  {
    get
    {
      return State.GetInt(POLICY_ID, -1);
    }
    set
    {
      State.SetValue(POLICY_ID, value, -1);
    }
  }

  /// <summary>
  /// A plain field, so it is not persisted and reads false on each new request until the setter
  /// runs again.
  /// </summary>
  bool m_bReadonly;
  public bool ReadOnly
  {
    get
    {
      return m_bReadonly;
    }
    // Besides the flag, the setter toggles Enabled on the three composition controls, the file
    // uploader and the parameter expander.
    set
    {
      m_bReadonly = value;
      m_compSubject.Enabled = !m_bReadonly;
      m_compBody.Enabled = !m_bReadonly;
      m_compAttachments.Enabled = !m_bReadonly;
      m_ajaxFileUploader.Enabled = !m_bReadonly;
      m_expParam.Enabled = !m_bReadonly;
    }
  }

  Evtaria.DataAccess.EA.Database.EventProvider m_eventProvider;
  /// <summary>
  /// Caches the provider in m_eventProvider. For example, if the cached provider has ID 5 and view
  /// state now holds 7, the next read fetches provider 7.
  /// </summary>
  protected Evtaria.DataAccess.EA.Database.EventProvider Provider
  {
    get
    {
      int nEventProviderId = EventProviderID;
      // Refetched when nothing is cached yet or when the cached provider's ID no longer matches
      // the ID in view state. A value of -1 means no provider, and the cache is then
      // returned as is.
      if ((m_eventProvider == null && EventProviderID != -1) ||
          (nEventProviderId > -1 && m_eventProvider != null && m_eventProvider.ID != nEventProviderId))
      {
        m_eventProvider = Evtaria.Web.UI.Policies.EventProviderManager.GetEventProviderByID(nEventProviderId);
      }

      return m_eventProvider;
    }
    // The ID written here is what Page_PreRender checks with IsItemDirty.
    private set
    {
      m_eventProvider = value;
      if (value == null)
      {
        EventProviderID = -1;
      }
      else
      {
        EventProviderID = value.ID;
      }
    }
  }

  Evtaria.DataAccess.EA.Database.Policy m_policy;
  /// <summary>
  /// Unlike Provider, this fetches only while the cache is null. A PolicyID that changes while a
  /// policy is cached does not reload it, so changes should go through the private setter.
  /// </summary>
  public Evtaria.DataAccess.EA.Database.Policy Policy
  {
    get
    {
      if (m_policy == null && PolicyID != -1)
      {
        m_policy = PolicyDataManager.GetPolicyByID(PolicyID);
      }

      return m_policy;
    }
    private set
    {
      m_policy = value;
      if (m_policy == null)
      {
        PolicyID = -1;
      }
      else
      {
        PolicyID = m_policy.ID;
      }
    }
  }

  AlertSettings m_alertSettings;
  /// <summary>
  /// Created once per instance on first access.
  /// </summary>
  public AlertSettings AlertSettings
  {
    get
    {
      if (m_alertSettings == null)
      {
        m_alertSettings = new AlertSettings(false);
      }

      return m_alertSettings;
    }
  }

  /// <summary>
  /// Uses the default-language label followed by the settings language in parentheses when no
  /// language is selected or no configured language matches. For example, a selected "de" with a
  /// configured language of code "DE" and name "German" gives "German (DE)", because the code
  /// comparison ignores case.
  /// </summary>
  public string AlertLanguageDisplayString
  {
    get
    {
      string langString = Resources.StringTable.ALERT_POLICY_GENERAL_DEFAULT_LANGUAGE + " (" + AlertSettings.AlertingLanguage + ")";
      if (String.IsNullOrEmpty(SelectedLanguage))
        return langString;

      AlertingLanguage al = AlertSettings.AlertingLanguages.FirstOrDefault(l => l.Code.Equals(SelectedLanguage, StringComparison.InvariantCultureIgnoreCase));
      return al != null ? al.Name + " (" + al.Code + ")" : langString;
    }
  }

  public string SelectedLanguage
  {
    get
    {
      // PolicyXsl is consulted only while nothing is stored under this key. A missing policy or
      // language stores an empty string.
      if (State["selectedLanguage"] == null)
      {
        State["selectedLanguage"] = PolicyXsl?.AlertingLanguage ?? string.Empty;
      }
      return (string)State["selectedLanguage"];
    }
    set
    {
      State["selectedLanguage"] = value;
    }
  }

  PolicyXSLMetaData m_policyXsl;
  /// <summary>
  /// Built from Policy once and cached. It stays null while Policy is null.
  /// </summary>
  public PolicyXSLMetaData PolicyXsl
  {
    get
    {
      if (m_policyXsl == null && Policy != null)
      {
        m_policyXsl = PolicyXSLMetaData.FromPolicy(Policy);
      }

      return m_policyXsl;
    }
  }

  /// <summary>
  /// Not stored in view state, so it holds only what was set during the current request. This
  /// value, not the options argument of InitComposition, is what the three composition controls
  /// receive.
  /// </summary>
  public PolicyCompositionOptions CompositionOptions { get; set; }

  public string TableTitleText
  {
    get
    {
      // Falls back to the message-content header resource when the stored title is null or empty.
      string sTableTitleText = (string)State["TableTitleText"] ?? string.Empty;
      if (string.IsNullOrEmpty(sTableTitleText))
        sTableTitleText = Resources.StringTable.ALERT_POLICY_HEADER_MESSAGE_CONTENT;
      return sTableTitleText;
    }
    set
    {
      State["TableTitleText"] = value;
    }
  }
  #endregion

  #region Events
  /// <summary>
  /// Raised when a parameter is clicked in any of the three composition controls.
  /// </summary>
  public event CompositionParameterClickDelegate CompositionParameterClick;
  #endregion

  #region Page Life Cycle
  /// <summary>
  /// Starts at -1 for every control instance and is updated only after SetCompositionDetails
  /// rebuilds the composition.
  /// </summary>
  int nCurrentProviderID = -1;
  public controls_PolicyComposition()
  {
    m_state = new State(ViewState, this);
  }

  /// <summary>
  /// The stage is set before InitComposition, so SetCompositionDetails calls made by the parent
  /// during Init always rebuild with content. ASP.NET has not restored view state at this point, so
  /// Policy and Provider resolve only if their IDs were already set in this request.
  /// </summary>
  protected void Page_Init(object sender, EventArgs e)
  {
    PageCycleStage = PageCycleStages.Init;

    m_lblAttachmentHeader.Text = m_lblAttachmentHeader.Text ?? "";

    InitComposition(true);
  }

  /// <summary>
  /// Uses no options and -1 as the event type ID.
  /// </summary>
  public void SetCompositionDetails(Evtaria.DataAccess.EA.Database.EventProvider provider, Evtaria.DataAccess.EA.Database.Policy policy)
  {
    SetCompositionDetails(provider, policy, PolicyCompositionOptions.None, -1);
  }

  /// <summary>
  /// Writes all four values, then rebuilds with content from the policy XSL. It does so during
  /// Init, or on a postback where the provider ID differs from nCurrentProviderID. For example, on
  /// a postback after Load with provider 4 and nCurrentProviderID still -1, it rebuilds and records
  /// 4. On a first request after Init it does not rebuild here; Page_PreRender handles changed IDs
  /// instead.
  /// </summary>
  public void SetCompositionDetails(Evtaria.DataAccess.EA.Database.EventProvider provider, Evtaria.DataAccess.EA.Database.Policy policy, PolicyCompositionOptions options, int nEventTypeID)
  {
    Provider = provider;
    Policy = policy;
    CompositionOptions = options;
    EventTypeID = nEventTypeID;

    if (PageCycleStage == PageCycleStages.Init || (IsPostBack && nCurrentProviderID != EventProviderID))
    {
      InitComposition(true);
      nCurrentProviderID = EventProviderID;
    }
  }

  public void SetCompositionDetails(EventProvider provider, Policy policy, CompositionContent content)
  {
    SetCompositionDetails(provider, policy, content, PolicyCompositionOptions.None);
  }

  /// <summary>
  /// Skips parsing the XSL and passes the given content straight on. Here options only decides
  /// whether policy-match parameters are listed. CompositionOptions and EventTypeID are left as
  /// they were.
  /// </summary>
  public void SetCompositionDetails(EventProvider provider, Policy policy, CompositionContent content, PolicyCompositionOptions options)
  {
    Provider = provider;
    Policy = policy;

    InitComposition(Policy, content, Provider, options);
  }

  protected void Page_Load(object sender, EventArgs e)
  {
    PageCycleStage = PageCycleStages.Load;

    // Applied on every load, because the title is read from view state.
    TableTitleControl3.Text = TableTitleText;
  }

  protected void Page_PreRender(object sender, EventArgs e)
  {
    PageCycleStage = PageCycleStages.PreRender;

    // When the provider or policy ID changed in this request, it rebuilds the parameter list and
    // control providers without passing new content, so the controls keep the content they already
    // hold.
    if (State.IsItemDirty(EVENT_PROVIDER_ID) || State.IsItemDirty(POLICY_ID))
    {
      InitComposition(false);
    }
  }

  public override void Dispose()
  {
    if (m_textSizeCalc != null)
    {
      m_textSizeCalc.Dispose();
    }

    base.Dispose();
  }
  #endregion

  #region Composition Rendering
  /// <summary>
  /// Parses Policy.Transform into a new XslDocument on every call, replacing m_xslDoc even when
  /// bSetContent is false.
  /// </summary>
  private void InitComposition(bool bSetContent)
  {
    string strPolicyXslTransform = "";
    if (Policy != null)
    {
      strPolicyXslTransform = Policy.Transform;

      m_xslDoc = new XslDocument();
      m_xslDoc.LoadFromString(strPolicyXslTransform);
    }
    else
    {
      m_xslDoc = null;
    }

    InitComposition(Policy, m_xslDoc, Provider, CompositionOptions, bSetContent);
  }

  /// <summary>
  /// With bSetContent it reads the body, subject and attachment parts from fixed XPaths under
  /// mm_message. A null document gives empty lists. Attachment paths are read against the physical
  /// attachments directory. Without bSetContent the content stays null, and the controls keep what
  /// they already hold.
  /// </summary>
  private void InitComposition(Evtaria.DataAccess.EA.Database.Policy policy, XslDocument xslDocument, Evtaria.DataAccess.EA.Database.EventProvider provider, PolicyCompositionOptions options, bool bSetContent)
  {
    CompositionContent content = null;
    if (bSetContent)
    {
      CompositionXMLManager xmlMgr = new CompositionXMLManager();

      content = new CompositionContent();
      content.BodyContent = xslDocument != null ? xmlMgr.ParseFromXML(xslDocument, "xsl:stylesheet/xsl:template/mm_message/mm_body", true) :
                                                   new List<CompositionContentPart>();

      content.SubjectContent = xslDocument != null ? xmlMgr.ParseFromXML(xslDocument, "xsl:stylesheet/xsl:template/mm_message/mm_header/xsl:attribute[@name=\"subject\"]", false) :
                                                          new List<CompositionContentPart>();

      content.AttachmentsContent = xslDocument != null ? xmlMgr.ParseFromXMLWithFilePaths(xslDocument, "xsl:stylesheet/xsl:template/mm_message/mm_attachments/item[@name=\"attachments\"]/value", false, Server.MapPath(ApplicationSettings.VirtualAttachmentsPath)) :
                                                         new List<CompositionContentPart>();
      // The hidden language field is filled only when content is loaded, so later rebuilds leave a
      // client-side choice in place.
      this.languageSelection.Value = this.SelectedLanguage;
    }

    InitComposition(policy, content, provider, options);
  }

  /// <summary>
  /// Builds the parameter expander, the hidden parameter spans and the client script, then
  /// configures the three composition controls. Both containers are cleared first, so repeated
  /// calls in one request do not duplicate items.
  /// </summary>
  private void InitComposition(Evtaria.DataAccess.EA.Database.Policy policy, CompositionContent content, Evtaria.DataAccess.EA.Database.EventProvider provider, PolicyCompositionOptions options)
  {
    if (m_textSizeCalc == null)
    {
      // The widths measured with this calculator are written out as pixel values.
      m_textSizeCalc = new TextSizeCalculator("Tahoma", 11.0f);
      m_iParameterMargin = 6;
    }

    StringBuilder sbParmInfoScript = new StringBuilder();
    // Declares a client array that receives the client ID of each parameter span, in the same
    // order as the expander items.
    sbParmInfoScript.AppendLine("var m_parmInfos = new Array();");

    m_expParam.Items.Clear();
    m_phCompParameterInfo.Controls.Clear();

    if (provider != null)
    {
      List<EventParameter> eventParameters = EventParameterManager.GetVisibleEventParametersForProvider(provider, EventTypeID);
      // A bit-flag test, so AddPolicyMatchesParams takes effect together with any other option
      // bits.
      if ((options & PolicyCompositionOptions.AddPolicyMatchesParams) == PolicyCompositionOptions.AddPolicyMatchesParams)
      {
        eventParameters.AddRange(EventParameterManager.GetPolicyMatchesParams(provider));
      }

      if (eventParameters.Count > 0)
      {
        ExpanderItem itemParameters;
        // Message box providers get a different group title and icon. Every other provider type
        // uses the event parameter title.
        if (provider.ProviderType == Evtaria.Common.Definitions.EnterpriseAlert.EventProviderTypes.EA_MESSAGE_BOX)
        {
          itemParameters = new ExpanderItem(Resources.StringTable.ALERT_POLICY_MESSAGE_PARAMETERS, "", true, IMAGE_ITEM_MESSAGE_PROVIDER);
        }
        else
        {
          itemParameters = new ExpanderItem(Resources.StringTable.ALERT_POLICY_EVENT_PARAMETERS, "", true, IMAGE_ITEM_EVENT_PROVIDER);
        }
        m_expParam.Items.Add(itemParameters);
        for (int i = 0; i < eventParameters.Count; i++)
        {
          EventParameter curParameter = eventParameters[i];
          // The item value, the client click argument and the span ID all use the list index. For
          // example, i = 2 gives "SelectCompParameter(2, 1);" and span "parmInfo_2", which is the
          // third entry pushed into m_parmInfos.
          ExpanderItem itemParam = new ExpanderItem(curParameter.ParameterDisplayName, i.ToString(),
                                                    true, IMAGE_ITEM_EVENT_PARAM);
          itemParam.OnClientClick = string.Format("SelectCompParameter({0}, 1);", i.ToString());
          itemParameters.Items.Add(itemParam);

          HtmlGenericControl parmInfo = new HtmlGenericControl("span");
          parmInfo.ID = "parmInfo_" + i.ToString();
          parmInfo.Attributes.Add("xpathattr", curParameter.ParameterXPath);
          parmInfo.Attributes.Add("outertag", "span");
          parmInfo.Attributes.Add("identifyingattr", "isparam");
          parmInfo.Attributes.Add("uniqueidtag", "uniqueid");
          parmInfo.Attributes.Add("displayname", curParameter.ParameterDisplayName);
          var fParameterWidth = m_textSizeCalc.MeasureString(curParameter.ParameterDisplayName);
          // The measured width is truncated and then has the margin added. For example, a width of
          // 52.7 gives a "paramtextwidth" of 52px and a "paramwidth" of 58px.
          parmInfo.Attributes.Add("paramwidth", ((int)fParameterWidth.Width + m_iParameterMargin).ToString() + "px");
          parmInfo.Attributes.Add("paramtextwidth", ((int)fParameterWidth.Width).ToString() + "px");

          m_phCompParameterInfo.Controls.Add(parmInfo);

          sbParmInfoScript.AppendFormat("m_parmInfos.push('{0}');", parmInfo.ClientID);
        }
      }
    }

    // If the expander has already built its children, it must rebuild them to show the items that
    // were just replaced.
    if (m_expParam.ChildControlsCreated)
    {
      m_expParam.RecreateChildControls();
    }

    sbParmInfoScript.AppendFormat("CompositionField.set_CssClassParameter('{0}');", "compositionParameter");
    sbParmInfoScript.AppendFormat("CompositionField.set_CssClassParameterLink('{0}');", "compositionParameterLink");
    sbParmInfoScript.AppendFormat("CompositionField.set_CssClassParameterText('{0}');", "compositionParameterText");

    // Added after the spans, so the script's client IDs refer to controls already in the
    // placeholder.
    AjaxInlineScript ajaxInfoScript = new AjaxInlineScript();
    ajaxInfoScript.ID = "m_parameterInfo";
    ajaxInfoScript.Script = sbParmInfoScript.ToString();
    m_phCompParameterInfo.Controls.Add(ajaxInfoScript);

    ICompositionHTMLManager htmlManager = new CompositionHTMLManager();

    // The subject and attachments ignore new lines, and the body keeps them.
    InitCompositionControl(m_compSubject, provider, true, htmlManager, CompositionOptions, content == null ? null : content.SubjectContent);
    InitCompositionControl(m_compBody, provider, false, htmlManager, CompositionOptions, content == null ? null : content.BodyContent);
    InitCompositionControl(m_compAttachments, provider, true, htmlManager, CompositionOptions, content == null ? null : content.AttachmentsContent);
  }

  /// <summary>
  /// Assigns content only when the control has none, whether null or empty, so content the control
  /// already holds is not overwritten by a later rebuild.
  /// </summary>
  private void InitCompositionControl(CompositionControl control, EventProvider provider, bool bIgnoreNewLines, ICompositionHTMLManager htmlManager, PolicyCompositionOptions options, List<CompositionContentPart> content)
  {
    control.IgnoreNewLines = bIgnoreNewLines;
    control.HTMLManager = htmlManager;
    control.CompositionOptions = options;

    EventProvider curProvider = control.Provider;
    control.Provider = provider;

    if (content != null && (control.CompositionContent == null || !control.CompositionContent.Any()))
    {
      control.CompositionContent = content;
    }
  }
  #endregion

  #region Page Events
  protected void m_ajaxFileUploader_PostTimedOut(object sender, EventArgs e)
  {

  }

  /// <summary>
  /// Saves the posted file under the physical attachments directory. When a path comes back, it
  /// appends a file parameter part to the attachments content, which must already be a non-null
  /// list.
  /// </summary>
  protected void m_ajaxFileUploader_FilePosted(object sender, AjaxFileUploader.FilePostedEventArgs e)
  {
    string destinationPath = m_ajaxFileUploader.SaveTo(e.PostedFile, Server.MapPath(ApplicationSettings.VirtualAttachmentsPath));

    if (destinationPath != null)
    {

      CompositionContentPart part = new CompositionContentPart(new CompositionParameter()
      {
        ParameterType = CompositionParameterTypes.File,
        FilePath = destinationPath
      }, CompositionContentPartTypes.Parameter);

      m_compAttachments.CompositionContent.Add(part);
    }
  }
  #endregion

  #region Server Validation Event Handlers
  protected void m_validatorUploadTimeout_ServerValidate(object source, ServerValidateEventArgs args)
  {

  }

  protected void m_validatorAttachments_ServerValidate(object source, ServerValidateEventArgs args)
  {

  }

  protected void m_validatorBody_ServerValidate(object source, ServerValidateEventArgs args)
  {

  }

  protected void m_validatorSubject_ServerValidate(object source, ServerValidateEventArgs args)
  {

  }
  #endregion

  #region Extern
  protected void m_btPost_OnClick(object sender, EventArgs e)
  {

  }
  #endregion

  #region Document Management
  /// <summary>
  /// Runs only the "Composition" validation group, then reports Page.IsValid.
  /// </summary>
  public bool Validate()
  {
    Page.Validate("Composition");
    if (!Page.IsValid)
    {
      return false;
    }
    return true;
  }

  public void SaveTo(XslDocument xslDocument)
  {
    SetCompositionFields(xslDocument);
  }

  /// <summary>
  /// Serializes each control's content into the metadata. The language is taken from the hidden
  /// field itself, not from SelectedLanguage.
  /// </summary>
  public void SaveTo(PolicyXSLMetaData policyXsl)
  {
    CompositionXMLManager xmlMgr = new CompositionXMLManager();

    policyXsl.SubjectXml = xmlMgr.GetXMLString(m_compSubject.CompositionContent);
    policyXsl.BodyXml = xmlMgr.GetXMLString(m_compBody.CompositionContent);
    policyXsl.AttachmentsXml = xmlMgr.GetXMLString(m_compAttachments.CompositionContent);
    policyXsl.AlertingLanguage = this.languageSelection.Value;
  }

  /// <summary>
  /// Stores each attached file in the database for the given policy. Only parameter parts that are
  /// not XPath parameters and that have a file path count. A file is inserted only if it exists on
  /// disk and its virtual path is not stored yet. Nothing happens when the content or the module
  /// settings are null.
  /// </summary>
  public void SaveAttachments(int nPolicyId)
  {
    if (m_compAttachments.CompositionContent != null)
    {
      ModuleSettings settings = ComponentManagerProxy.Instance.GetModuleSettings();

      if (settings != null)
      {
        var loadedFiles = from part in m_compAttachments.CompositionContent
                          where part.Type == CompositionContentPartTypes.Parameter &&
                                part.Parameter.ParameterType != CompositionParameterTypes.XPathParameter &&
                                !string.IsNullOrEmpty(part.Parameter.FilePath)
                          select part;

        List<CompositionContentPart> relevantFiles = loadedFiles.Select(p => p).ToList();

        if (relevantFiles.Count > 0)
        {
          using (MMEADataContext dataContext = BaseDataManager.GetDataContext())
          {
            foreach (CompositionContentPart file in relevantFiles)
            {
              string rootDir = settings.AttachmentDirectory;
              // For example, with FilePath "/att/a.pdf" and root "Root", virtualPath becomes
              // "\att\a.pdf", realPath "att\a.pdf" and physicalPath "Root\att\a.pdf". The virtual
              // path with its leading backslash is what is looked up and stored.
              string virtualPath = file.Parameter.FilePath.Replace("/", @"\");

              string realPath = virtualPath;

              // The length check keeps a lone "\" unchanged instead of reducing it to an empty
              // string.
              if (realPath.StartsWith(@"\") && realPath.Length > 1)
              {
                realPath = realPath.Substring(1);
              }

              if (!rootDir.EndsWith(@"\"))
              {
                rootDir += @"\";
              }

              string physicalPath = rootDir + realPath;

              if (File.Exists(physicalPath) && !FileContentsDataManager.AttachmentExists(dataContext, virtualPath))
              {

                byte[] attachment = File.ReadAllBytes(physicalPath);
                FileContentsDataManager.InsertAttachment(dataContext, attachment, physicalPath, virtualPath, FileContentTypes.AttachmentPolicy, nPolicyId);
                // Changes are submitted once per inserted file rather than once at the end.
                dataContext.SubmitChanges();
              }
            }
          }
        }
      }
    }
  }

  /// <summary>
  /// Writes the three contents into the XSL. The subject and body nodes are created if they are
  /// missing. When attachment content is empty, the attachments value node is removed instead of
  /// being written empty. A null document is ignored.
  /// </summary>
  private void SetCompositionFields(XslDocument xslDocument)
  {
    if (xslDocument == null)
    {
      return;
    }

    CompositionXMLManager xmlMgr = new CompositionXMLManager();

    System.Xml.XmlNamespaceManager nsManager = xslDocument.XmlNamespaceManager;
    string strNamespaceWrite = nsManager.LookupNamespace("xml");
    string strNamespaceXSL = nsManager.LookupNamespace("xsl");

    EnsureNode(xslDocument, "xsl:stylesheet/xsl:template/mm_message/mm_header/xsl:attribute[@name=\"subject\"]");
    string xmlSubjContent = xmlMgr.GetXMLString(m_compSubject.CompositionContent);
    xslDocument.PutRawXml("xsl:stylesheet/xsl:template/mm_message/mm_header/xsl:attribute[@name=\"subject\"]", xmlSubjContent);

    XmlNode nodeXslBody = EnsureNode(xslDocument, "xsl:stylesheet/xsl:template/mm_message/mm_body");
    // Looks for an xml:space attribute in the "xml" namespace and adds xml:space="preserve" only
    // when it is absent.
    if(nodeXslBody.Attributes.GetNamedItem("space", strNamespaceWrite) == null)
    {
      xslDocument.AddAttributeRecursive("xsl:stylesheet/xsl:template/mm_message/mm_body", "xml:space", "preserve");
    }
    
    string xmlBodyContent = xmlMgr.GetXMLString(m_compBody.CompositionContent);
    xslDocument.PutRawXml("xsl:stylesheet/xsl:template/mm_message/mm_body", xmlBodyContent);

    string xmlAttachContent = xmlMgr.GetXMLString(m_compAttachments.CompositionContent);
    if (xmlAttachContent.Length > 0)
    {
      // EnsureNode has already tried AddNode, so this recursive add runs only when that first
      // attempt still left no node.
      if (EnsureNode(xslDocument, "xsl:stylesheet/xsl:template/mm_message/mm_attachments/item[@name=\"attachments\"]/value") == null)
      {
        xslDocument.AddNodeRecursive("xsl:stylesheet/xsl:template/mm_message/mm_attachments/item[@name=\"attachments\"]/value");
      }
      xslDocument.PutRawXml("xsl:stylesheet/xsl:template/mm_message/mm_attachments/item[@name=\"attachments\"]/value", xmlAttachContent);
    }
    else
    {
      if (xslDocument.HasNode("xsl:stylesheet/xsl:template/mm_message/mm_attachments/item[@name=\"attachments\"]/value"))
      {
        xslDocument.RemoveNode("xsl:stylesheet/xsl:template/mm_message/mm_attachments/item[@name=\"attachments\"]/value");
      }
    }
  }

  /// <summary>
  /// Returns the node at the XPath, creating it with AddNode if it is missing. It returns null when
  /// the second lookup also finds nothing.
  /// </summary>
  private XmlNode EnsureNode(XslDocument xslDocument, string strXPath)
  {
    XmlNode ret = xslDocument.XmlDocument.SelectSingleNode(strXPath, xslDocument.XmlNamespaceManager);
    if (ret == null)
    {
      xslDocument.AddNode(strXPath);
      ret = xslDocument.XmlDocument.SelectSingleNode(strXPath, xslDocument.XmlNamespaceManager);
    }
    return ret;
  }
  #endregion

  #region Event Handlers
  /// <summary>
  /// The three parameter click handlers forward to the single public event.
  /// </summary>
  protected void m_compAttachments_ParameterClick(object sender, CompositionParameterClickEventArgs e)
  {
    OnCompositionParameterClick(e);
  }

  protected void m_compBody_ParameterClick(object sender, CompositionParameterClickEventArgs e)
  {
    OnCompositionParameterClick(e);
  }

  protected void m_compSubject_ParameterClick(object sender, CompositionParameterClickEventArgs e)
  {
    OnCompositionParameterClick(e);
  }

  private void OnCompositionParameterClick(CompositionParameterClickEventArgs e)
  {
    // With no subscribers the click is dropped.
    if (CompositionParameterClick != null)
    {
      CompositionParameterClick(this, e);
    }
  }

  /// <summary>
  /// Keeps the client's choice in view state through SelectedLanguage.
  /// </summary>
  protected void languageSelection_ValueChanged(object sender, EventArgs e)
  {
    this.SelectedLanguage = ((HiddenField)sender).Value;
  }

  #endregion
}
