/*
 * Shows, edits and saves one component's configuration as an ASP.NET web control, picking a screen
 * per request from the action parameter and from which menu or image button was pressed. A
 * constructor or Init stores the page; the Init overloads that take a component also create a
 * ConfigManager. Scripts and styles are then registered and the control tree is built once into
 * m_CurrentControl, which RenderContents outputs. The screens are a summary of list tables and
 * global settings, the edit form of one list member, and an other-value popup. Saves read posted
 * fields by item name, validate them through CheckValidityOfValue, write them through
 * UpdateConfiguration and report status in m_InfoMessage.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using Evtaria.Common.Text;
using Evtaria.Common.Unicode;
using Evtaria.Configuration.Components;
using Evtaria.Configuration.Items;
using Evtaria.Web.Helper;
using Evtaria.Web.UI.Controls.CheckBoxList;
using Evtaria.Web.UI.Controls.DropDownMenu;
using Evtaria.Web.UI.Controls.MessageMasterTable;
using Evtaria.Web.Security;
using Evtaria.Xml;

namespace Evtaria.Web.UI.Controls.ConfigurationControl
{
  /// <summary>
  /// Web control for displaying, editing and saving configuration settings of a module.
  ///
  /// Before the configuration can be edited it must be initialized.
  /// </summary>
  [DefaultProperty("Text"),
    ToolboxData("<{0}:ConfigControl runat=server></{0}:ConfigControl>")]
  public class ConfigControl : WebControl
  {

    /// <summary>
    /// Called from ConfigItemValueForEdit for ConfigItemGlobal items only, after an empty value has
    /// been replaced by the default. The item is passed by ref, so a handler may substitute the
    /// metadata object from which the edit control is then built.
    /// </summary>
    public delegate void BeforeDisplayingGlobalSettingsHandler(string strValue, ref ConfigItemBase item);

    /// <summary>
    /// Called by UpdateGlobalSettings once per processed item, after the posted value has been
    /// converted. A handler may change the value by ref; setting it to null leaves the stored value
    /// unchanged and excludes the item from validation.
    /// </summary>
    public delegate void BeforeSavingGlobalSettingsHandler(string strItemName, ref string strItemValue);

    /// <summary>
    /// Receives the full dictionary of global items, but only after every checked value was valid
    /// and ConfigManager.UpdateConfiguration returned true.
    /// </summary>
    public delegate void AfterSaveGlobalSettingsHandler(Dictionary<string, ConfigItemGlobal> globalItems);

    /// <summary>
    /// Raised by UpdateMemberSettings after a successful write for the edited member, whether it is
    /// new (posted id -1) or existing. It is not raised when validation or the write fails, nor for
    /// the in-memory updates made during sub-list add and delete.
    /// </summary>
    public delegate void AfterAddNewListMemberHandler(ConfigItemListMember listMember);

    /// <summary>
    /// Raised by GetGlobalSettings with the finished global table, only when that table holds at
    /// least one item row besides its header, so a handler can adjust the table's menu controls.
    /// </summary>
    public delegate void GlobalTableDDMenuControlsBoundHandler(MMTable mmConfigTable);

    /// <summary>
    /// Names of the query and form keys this control writes into links, hidden fields and popup
    /// URLs and later reads back through GetRequestParameter; renaming a key breaks the round trip
    /// between rendering and postback.
    /// </summary>
    protected class RequestParameters
    {

      public const string ID = "id";
      public const string ACTION = "action";
      public const string VALUE = "value";
      public const string LIST = "list";
      public const string MAXLENGTH = "maxlength";
      public const string COMPONENT = "component";
      public const string NAME = "name";

      private RequestParameters()
      {
      }

    }

    /// <summary>
    /// Values of the action key. Some double as button name prefixes: the delete and save-global
    /// menu buttons are found by SearchPressedMenuButton as the value plus an underscore plus the
    /// component name.
    /// </summary>
    protected class ControlAction
    {

      /// <summary>
      /// Null, so a request without any action parameter, where GetRequestParameter returns null,
      /// compares equal to it and leads to the summary screen.
      /// </summary>
      public const string INITIAL_SCREEN = null;
      public const string SAVE_GLOBAL_SETTINGS = "saveGlobal";
      public const string CANCEL = "chancel";
      public const string EDIT_ITEM = "edit";
      public const string ADD_ITEM = "add";
      public const string DELETE_ITEM = "delete";
      public const string SAVE = "saveItem";
      public const string ACTIVATE = "activate";
      public const string OTHER_VALUE_WND = "otherValueWnd";

      private ControlAction()
      {
      }

    }

    /// <summary>
    /// Written as the initial value attribute of password text boxes unless the posted id is -1.
    /// When UpdateMemberSettings receives exactly this text, or an empty one, for a password item,
    /// it keeps the member's stored value instead.
    /// </summary>
    protected const string DEFAULT_PWD = "B45A534B";

    /// <summary>
    /// Embedded script resources registered with ClientScriptManager.RegisterClientScriptResource
    /// on every request except the popup one; the names must equal the manifest resource names in
    /// the assembly of this type.
    /// </summary>
    protected const string RESSOURCE_SCRIPT_OTHERVALUE_WND = "Evtaria.Web.UI.Controls.ConfigurationControl.scripts.OtherValueWindow.js";
    protected const string RESSOURCE_SCRIPT_CHECK_CHECKBOXES = "Evtaria.Web.UI.Controls.ConfigurationControl.scripts.CheckCheckboxes.js";
    protected const string RESOURCE_SCRIPT_MOVE_ELEMENTS = "Evtaria.Web.UI.Controls.ConfigurationControl.scripts.MoveElements.js";
    protected const string RESOURCE_SCRIPT_WEBSHOW_CLIENT = "Evtaria.Web.UI.Controls.ConfigurationControl.scripts.WebShowClientManagement.js";
    protected const string RESOURCE_SCRIPT_WATERMARK = "Evtaria.Web.UI.Controls.ConfigurationControl.scripts.ConfigTextBoxWatermarkExtender.js";

    protected const string RESSOURCE_HTML_OTHERVALUE_WND = "Evtaria.Web.UI.Controls.ConfigurationControl.scripts.OtherValueWindow.html";
    protected const string RESSOURCE_STYLESHEET = "Evtaria.Web.UI.Controls.ConfigurationControl.styles.Configuration.css";

    /// <summary>
    /// Each image resource name is passed to WebResourceHelper.UpdateFileUrlForInclude together
    /// with its m_strImageUrl field by ref, both in the matching property setter and again in
    /// AddFileIncludesToPage.
    /// </summary>
    protected const string RESSOURCE_IMAGE_SAVEAS = "Evtaria.Web.UI.Controls.ConfigurationControl.images.save.gif";
    protected const string RESSOURCE_IMAGE_EDIT = "Evtaria.Web.UI.Controls.ConfigurationControl.images.edit.gif";
    protected const string RESOURCE_IMAGE_UP = "Evtaria.Web.UI.Controls.ConfigurationControl.images.navup.gif";
    protected const string RESOURCE_IMAGE_DOWN = "Evtaria.Web.UI.Controls.ConfigurationControl.images.navdown.gif";
    private const string RESSOURCE_IMAGE_OK = "Evtaria.Web.UI.Controls.ConfigurationControl.images.check2.gif";
    private const string RESSOURCE_IMAGE_ERROR = "Evtaria.Web.UI.Controls.ConfigurationControl.images.dotred.gif";
    private const string RESSOURCE_IMAGE_WARNING = "Evtaria.Web.UI.Controls.ConfigurationControl.images.warning.gif";
    private const string RESSOURCE_IMAGE_ACTIVE = "Evtaria.Web.UI.Controls.ConfigurationControl.images.lightbulb_on.gif";
    private const string RESSOURCE_IMAGE_INACTIVE = "Evtaria.Web.UI.Controls.ConfigurationControl.images.lightbulb_off.gif";
    private const string RESSOURCE_IMAGE_ADD = "Evtaria.Web.UI.Controls.ConfigurationControl.images.add2.png";
    private const string RESSOURCE_IMAGE_DELETE = "Evtaria.Web.UI.Controls.ConfigurationControl.images.delete2.png";

    private const string CSS_CLASS_OTHERVALUE_TEXTBOX = "textboxOtherValue";
    private const string CSS_CLASS_OTHERVALUE_DESCRIPTION = "labelOtherValueDescription";
    /// <summary>
    /// CSS class given to the checkbox list that edits Flags items.
    /// </summary>
    private const string CSS_CLASS_CHECKBOXLIST = "CheckBoxList";
    private const string CSS_CLASS_CONFIG_TEXTBOX = "ConfigTextbox";
    private const string CSS_CLASS_CONFIG_TEXTBOX_WATERMARK = "ConfigTextbox_Watermark";
    private const string CSS_CLASS_CONFIG_TEXTBOX_WATERMARK_SPAN = "ConfigTextboxWatermarkSpan";

    private const string PAGE_OTHER_VALUE_PAGE = "Blank.aspx?control=ConfigControl";

    /// <summary>
    /// Row checkbox IDs are built as this prefix plus _component_list_memberId, for instance
    /// chkItem_Mail_Servers_3. DeleteMembers strips the same prefix from posted form keys to
    /// recover the member id, so both places must keep this format.
    /// </summary>
    protected const string CHECKBOXES_BASE_NAME = "chkItem";

    /// <summary>
    /// Select-all checkbox name per list; GetListSettings passes it, together with the row checkbox
    /// prefix, to the client function CheckCheckboxes.
    /// </summary>
    protected const string CHECKBOXES_SELECT_ALL_BASE_NAME = "chkSelectAll";

    /// <summary>
    /// Row ID pattern for each rendered config item; item name Port yields
    /// ID_CONFIGITEM_TABLE_ROW_Port. The rendered IDs are posted back in the hidden field below,
    /// and the save and checkmark code rebuilds this ID from the item name to decide whether the
    /// item had been on screen.
    /// </summary>
    protected const string ID_CONFIGITEM_TABLE_ROW = "ID_CONFIGITEM_TABLE_ROW_{0}";
    /// <summary>
    /// ID of the hidden field that carries the semicolon-joined row IDs; GetRequestParameter reads
    /// it back by this exact key.
    /// </summary>
    protected const string ID_CONFIGITEMS_HIDDEN_FIELD = "ID_CONFIGITEMS_HIDDEN_FIELD";

    /// <summary>
    /// Status the host page reads through the InfoMessage property; ErrorType separates timeouts,
    /// missing licences and inactive modules from other errors. The parameterless and two-argument
    /// constructors leave ErrorType at General, its first enum member, and the parameterless one
    /// leaves MessageType at Info.
    /// </summary>
    public class CInfoMessage
    {
      public enum EMessageType
      {
        Info,
        Warn,
        Error,
        None
      };

      public enum EErrorType
      {
        General,
        ConfigTimeout,
        ModuleNotLicensed,
        ModuleInactive
      };

      private string m_strMessageText;
      private EMessageType m_MessageType;

      private EErrorType m_ErrorType;

      public string MessageText
      {
        get { return m_strMessageText; }
        set { m_strMessageText = value; }
      }

      public EMessageType MessageType
      {
        get { return m_MessageType; }
        set { m_MessageType = value; }
      }

      public CInfoMessage()
      {
      }

      public CInfoMessage(string strMessageText, EMessageType messageType)
      {
        m_strMessageText = strMessageText;
        m_MessageType = messageType;
      }

      public CInfoMessage(string strMessageText, EMessageType messageType, EErrorType errorType)
      {
        m_strMessageText = strMessageText;
        m_MessageType = messageType;
        m_ErrorType = errorType;
      }

      public EErrorType ErrorType
      {
        get { return m_ErrorType; }
        set { m_ErrorType = value; }
      }

    }

    protected ConfigControl.BeforeDisplayingGlobalSettingsHandler m_BeforeDisplayingGlobalSettings = null;

    public ConfigControl.BeforeDisplayingGlobalSettingsHandler BeforeDisplayingGlobalSettings
    {
      get { return m_BeforeDisplayingGlobalSettings; }
      set { m_BeforeDisplayingGlobalSettings = value; }
    }

    protected ConfigControl.BeforeSavingGlobalSettingsHandler m_BeforeSavingGlobalSettings = null;

    public ConfigControl.BeforeSavingGlobalSettingsHandler BeforeSavingGlobalSettings
    {
      get { return m_BeforeSavingGlobalSettings; }
      set { m_BeforeSavingGlobalSettings = value; }
    }

    protected ConfigControl.AfterSaveGlobalSettingsHandler m_AfterSaveGlobalSettings = null;

    public ConfigControl.AfterSaveGlobalSettingsHandler AfterSaveGlobalSettings
    {
      get { return m_AfterSaveGlobalSettings; }
      set { m_AfterSaveGlobalSettings = value; }
    }

    protected ConfigControl.AfterAddNewListMemberHandler m_AfterAddNewListMemberHandler = null;

    public ConfigControl.AfterAddNewListMemberHandler AfterAddNewListMember
    {
      get { return m_AfterAddNewListMemberHandler; }
      set { m_AfterAddNewListMemberHandler = value; }
    }

    protected ConfigControl.GlobalTableDDMenuControlsBoundHandler m_GlobalTableDDMenuControlsBound = null;

    public ConfigControl.GlobalTableDDMenuControlsBoundHandler GlobalTableDDMenuControlsBound
    {
      get { return m_GlobalTableDDMenuControlsBound; }
      set { m_GlobalTableDDMenuControlsBound = value; }
    }

    /// <summary>
    /// Characters refused in String and Email values that have no predefined values and are not
    /// passwords; CheckValidityOfValue also joins them with spaces for its error text.
    /// </summary>
    protected readonly char[] UNSUPPORTED_CONFIG_VALUE_CHARACTERS = new char[] { '"', '&' };

    /// <summary>
    /// Length at which a plain text box becomes a four-row multi-line box: with 50, a 50-character
    /// value gets a text area and a 49-character value a single line. A negative value turns the
    /// switch off, and password items never switch.
    /// </summary>
    protected int m_nUseTextAreaOnTextLength = 50;

    public int UseTextAreaOnTextLength
    {
      get { return this.m_nUseTextAreaOnTextLength; }
      set { this.m_nUseTextAreaOnTextLength = value; }
    }

    protected string m_strComponentDisplayName = "";

    /// <summary>
    /// Gets the component display name.
    /// </summary>
    /// <value>The component display name.</value>
    public string ComponentDisplayName
    {
      get
      {
        // Falls back in a set order: explicit display name, manager display name, explicit
        // component name, manager component name. If all are empty, the last line returns
        // m_strComponentName, which may itself be empty.
        if (!string.IsNullOrEmpty(m_strComponentDisplayName))
        {
          return m_strComponentDisplayName;
        }
        if (m_ConfigManager != null && !string.IsNullOrEmpty(m_ConfigManager.ComponentDisplayName))
        {
          return m_ConfigManager.ComponentDisplayName;
        }
        if (!string.IsNullOrEmpty(m_strComponentName))
        {
          return m_strComponentName;
        }
        if (m_ConfigManager != null && !string.IsNullOrEmpty(m_ConfigManager.ComponentName))
        {
          return m_ConfigManager.ComponentName;
        }
        return m_strComponentName;
      }
    }

    /// <summary>
    /// Title of the global settings table, assigned in GetGlobalSettings.
    /// </summary>
    protected string m_strLabelGlobalSettings = StringTable.LABEL_GLOBAL_SETTINGS;

    public string LabelGlobalSettings
    {
      get { return m_strLabelGlobalSettings; }
      set
      {
        m_strLabelGlobalSettings = value;
      }
    }

    private string m_strInfoTextSummaryConfiguration = null;

    public string InfoTextSummaryConfiguration
    {
      get
      {
        // A null field means the text is formatted from StringTable with the current
        // ComponentDisplayName on each read, and assigning null restores that.
        // InitialScreenControl uses it only when no other message has been set.
        if (m_strInfoTextSummaryConfiguration != null)
        {
          return m_strInfoTextSummaryConfiguration;
        }
        else
        {
          return string.Format(StringTable.INFO_TEXT_CURRENT_CONFIGURATION, this.ComponentDisplayName);
        }
      }

      set { m_strInfoTextSummaryConfiguration = value; }
    }

    private string m_strInfoTextDetailedConfiguration = null;

    public string InfoTextDetailedConfiguration
    {
      get
      {
        // Same scheme as the summary text; GetListMemberSettings uses it as the default message of
        // the member edit screen.
        if (m_strInfoTextDetailedConfiguration != null)
        {
          return m_strInfoTextDetailedConfiguration;
        }
        else
        {
          return string.Format(StringTable.INFO_TEXT_CURRENT_CONFIGURATION_DETAILED, this.ComponentDisplayName);
        }
      }

      set { m_strInfoTextDetailedConfiguration = value; }
    }

    /// <summary>
    /// Applied by EnsureMMTableDesign as the Back menu text only when it is not empty.
    /// </summary>
    public string MenuTextBack { get; set; }

    private bool m_bMenuBackVisible = true;
    public bool MenuBackVisible
    {
      get
      {
        return m_bMenuBackVisible;
      }
      set
      {
        m_bMenuBackVisible = value;
      }
    }

    private string m_strImageUrlSaveAs;
    public string ImageUrlSaveAs
    {
      get
      {
        return m_strImageUrlSaveAs;
      }

      set
      {
        // Throws InvalidOperationException when no page has been stored yet, so these image
        // setters work only after a constructor or Init has assigned the page.
        this.CheckState();

        m_strImageUrlSaveAs = value;
        // The assigned URL and the embedded resource name go together to UpdateFileUrlForInclude,
        // which receives the field by ref and may replace its content.
        WebResourceHelper.GetInstance().UpdateFileUrlForInclude(ref m_strImageUrlSaveAs, this.GetType(), RESSOURCE_IMAGE_SAVEAS);
      }
    }

    private string m_strImageUrlEdit;
    public string ImageUrlEdit
    {
      get
      {
        return m_strImageUrlEdit;
      }

      set
      {
        this.CheckState();

        m_strImageUrlEdit = value;
        WebResourceHelper.GetInstance().UpdateFileUrlForInclude(ref m_strImageUrlEdit, this.GetType(), RESSOURCE_IMAGE_EDIT);
      }
    }

    /// <summary>
    /// Unlike the other image fields, this one is resolved when the control is constructed, and its
    /// setter neither checks state nor consults the resource helper; GetPopUpOtherValue uses it for
    /// the close menu item.
    /// </summary>
    private string m_strImageUrlClose = WebResourceHelper.GetInstance().GetWebResourceUrl("images.close.gif");
    public string ImageUrlClose
    {
      get
      {
        return m_strImageUrlClose;
      }

      set
      {
        m_strImageUrlClose = value;
      }
    }

    private string m_strImageUrlUp;
    public string ImageUrlUp
    {
      get
      {
        return m_strImageUrlUp;
      }

      set
      {
        this.CheckState();

        m_strImageUrlUp = value;
        WebResourceHelper.GetInstance().UpdateFileUrlForInclude(ref m_strImageUrlUp, this.GetType(), RESOURCE_IMAGE_UP);
      }
    }

    private string m_strImageUrlDown;
    public string ImageUrlDown
    {
      get
      {
        return m_strImageUrlDown;
      }

      set
      {
        this.CheckState();

        m_strImageUrlDown = value;
        WebResourceHelper.GetInstance().UpdateFileUrlForInclude(ref m_strImageUrlDown, this.GetType(), RESOURCE_IMAGE_DOWN);
      }
    }

    private string m_strImageUrlWarning;
    public string ImageUrlWarning
    {
      get
      {
        return m_strImageUrlWarning;
      }

      set
      {
        this.CheckState();

        m_strImageUrlWarning = value;
        WebResourceHelper.GetInstance().UpdateFileUrlForInclude(ref m_strImageUrlWarning, this.GetType(), RESSOURCE_IMAGE_WARNING);
      }
    }

    private string m_strImageUrlError;
    public string ImageUrlError
    {
      get
      {
        return m_strImageUrlError;
      }

      set
      {
        this.CheckState();

        m_strImageUrlError = value;
        WebResourceHelper.GetInstance().UpdateFileUrlForInclude(ref m_strImageUrlError, this.GetType(), RESSOURCE_IMAGE_ERROR);
      }
    }

    private string m_strImageUrlOK;
    public string ImageUrlOK
    {
      get
      {
        return m_strImageUrlOK;
      }

      set
      {
        this.CheckState();

        m_strImageUrlOK = value;
        WebResourceHelper.GetInstance().UpdateFileUrlForInclude(ref m_strImageUrlOK, this.GetType(), RESSOURCE_IMAGE_OK);
      }
    }

    private string m_strImageUrlActive;
    public string ImageUrlActive
    {
      get
      {
        return m_strImageUrlActive;
      }

      set
      {
        this.CheckState();

        m_strImageUrlActive = value;
        WebResourceHelper.GetInstance().UpdateFileUrlForInclude(ref m_strImageUrlActive, this.GetType(), RESSOURCE_IMAGE_ACTIVE);
      }
    }

    private string m_strImageUrlInactive;
    public string ImageUrlInactive
    {
      get
      {
        return m_strImageUrlInactive;
      }

      set
      {
        this.CheckState();

        m_strImageUrlInactive = value;
        WebResourceHelper.GetInstance().UpdateFileUrlForInclude(ref m_strImageUrlInactive, this.GetType(), RESSOURCE_IMAGE_INACTIVE);
      }
    }

    private string m_strImageUrlAdd;
    public string ImageUrlAdd
    {
      get
      {
        return m_strImageUrlAdd;
      }

      set
      {
        this.CheckState();

        m_strImageUrlAdd = value;
        WebResourceHelper.GetInstance().UpdateFileUrlForInclude(ref m_strImageUrlAdd, this.GetType(), RESSOURCE_IMAGE_ADD);
      }
    }

    private string m_strImageUrlDelete;
    public string ImageUrlDelete
    {
      get
      {
        return m_strImageUrlDelete;
      }

      set
      {
        this.CheckState();

        m_strImageUrlDelete = value;
        WebResourceHelper.GetInstance().UpdateFileUrlForInclude(ref m_strImageUrlDelete, this.GetType(), RESSOURCE_IMAGE_DELETE);
      }
    }

    /// <summary>
    /// Menu image URLs are copied onto each MMTable by EnsureMMTableDesign only when non-empty, so
    /// the empty default keeps the table's own image.
    /// </summary>
    private string m_strMenuImageUrlRefresh = "";
    public string MenuImageUrlRefresh
    {
      get
      {
        return m_strMenuImageUrlRefresh;
      }

      set
      {
        m_strMenuImageUrlRefresh = value;
      }
    }

    private string m_strMenuImageUrlSave = "";
    public string MenuImageUrlSave
    {
      get
      {
        return m_strMenuImageUrlSave;
      }

      set
      {
        m_strMenuImageUrlSave = value;
      }
    }

    private string m_strMenuImageUrlDelete = "";
    public string MenuImageUrlDelete
    {
      get
      {
        return m_strMenuImageUrlDelete;
      }

      set
      {
        m_strMenuImageUrlDelete = value;
      }
    }

    private string m_strMenuImageUrlAdd = "";
    public string MenuImageUrlAdd
    {
      get
      {
        return m_strMenuImageUrlAdd;
      }

      set
      {
        m_strMenuImageUrlAdd = value;
      }
    }

    private string m_strMenuImageUrlBack = "";
    public string MenuImageUrlBack
    {
      get
      {
        return m_strMenuImageUrlBack;
      }

      set
      {
        m_strMenuImageUrlBack = value;
      }
    }

    private string m_strMenuImageUrlNavLeft = "";
    public string MenuImageUrlNavLeft
    {
      get
      {
        return m_strMenuImageUrlNavLeft;
      }

      set
      {
        m_strMenuImageUrlNavLeft = value;
      }
    }

    private string m_strMenuImageUrlNavLeft2 = "";
    public string MenuImageUrlNavLeft2
    {
      get
      {
        return m_strMenuImageUrlNavLeft2;
      }

      set
      {
        m_strMenuImageUrlNavLeft2 = value;
      }
    }

    private string m_strMenuImageUrlNavRight = "";
    public string MenuImageUrlNavRight
    {
      get
      {
        return m_strMenuImageUrlNavRight;
      }

      set
      {
        m_strMenuImageUrlNavRight = value;
      }
    }

    private string m_strMenuImageUrlNavRight2 = "";
    public string MenuImageUrlNavRight2
    {
      get
      {
        return m_strMenuImageUrlNavRight2;
      }

      set
      {
        m_strMenuImageUrlNavRight2 = value;
      }
    }

    /// <summary>
    /// Resolved against the embedded stylesheet in AddFileIncludesToPage and then imported into the
    /// page header.
    /// </summary>
    private string m_strConfigurationStyleSheet;

    public string ConfigurationStyleSheet
    {
      get { return m_strConfigurationStyleSheet; }

      set { m_strConfigurationStyleSheet = value; }
    }

    /// <summary>
    /// These style sheet and CSS class settings are copied onto the MMTables the control builds:
    /// the list class goes to list tables, the global class to the global table and the edit class
    /// to the member edit table.
    /// </summary>
    private string m_strMMTableStyleSheet;

    public string MMTableStyleSheet
    {
      get { return m_strMMTableStyleSheet; }

      set { m_strMMTableStyleSheet = value; }
    }

    private string m_strMMTableListCssClass;

    public string MMTableListCssClass
    {
      get { return m_strMMTableListCssClass; }

      set { m_strMMTableListCssClass = value; }
    }

    private string m_strMMTableGlobalCssClass;

    public string MMTableGlobalCssClass
    {
      get { return m_strMMTableGlobalCssClass; }

      set { m_strMMTableGlobalCssClass = value; }
    }

    private string m_strMMTableListMemberViewCssClass;

    public string MMTableListMemberViewCssClass
    {
      get { return m_strMMTableListMemberViewCssClass; }

      set { m_strMMTableListMemberViewCssClass = value; }
    }

    private string m_strMMTableListMemberEditCssClass;

    public string MMTableListMemberEditCssClass
    {
      get { return m_strMMTableListMemberEditCssClass; }

      set { m_strMMTableListMemberEditCssClass = value; }
    }

    private string m_strAdditionalMenuCssID = "";

    public string AdditionalMenuID
    {
      get { return m_strAdditionalMenuCssID; }

      set { m_strAdditionalMenuCssID = value; }
    }

    private bool m_bIncludeDescriptionHeaderTableStyleSheet = true;

    public bool IncludeDescriptionHeaderTableStyleSheet
    {
      get { return m_bIncludeDescriptionHeaderTableStyleSheet; }

      set { m_bIncludeDescriptionHeaderTableStyleSheet = value; }
    }

    /// <summary>
    /// When non-empty, applied as SkinID to the MMTable menus and the popup menus, followed by
    /// ApplyStyleSheetSkin with the current page.
    /// </summary>
    private string m_strMenuSkinID = "";

    public string MenuSkinID
    {
      get { return m_strMenuSkinID; }

      set { m_strMenuSkinID = value; }
    }

    private string m_strCssClassOtherValueWindow = "DataSelectorTable";

    public string CssClassOtherValueWindow
    {
      get { return m_strCssClassOtherValueWindow; }

      set { m_strCssClassOtherValueWindow = value; }
    }

    /// <summary>
    /// The textbox and watermark classes are handed to each ConfigTextboxWatermarkExtender created
    /// for sub-list cells in the list overload of ConfigItemValueForEdit.
    /// </summary>
    private string m_strCssClassConfigTextbox = "ConfigTextbox";

    public string CssClassConfigTextbox
    {
      get { return m_strCssClassConfigTextbox; }

      set { m_strCssClassConfigTextbox = value; }
    }

    private string m_strCssClassConfigTextboxWatermark = "ConfigTextbox_Watermark";

    public string CssClassConfigTextboxWatermark
    {
      get { return m_strCssClassConfigTextboxWatermark; }

      set { m_strCssClassConfigTextboxWatermark = value; }
    }

    private string m_strCssClassConfigTextboxWatermarkSpan = "ConfigTextboxWatermarkSpan";

    public string CssClassConfigTextboxWatermarkSpan
    {
      get { return m_strCssClassConfigTextboxWatermarkSpan; }

      set { m_strCssClassConfigTextboxWatermarkSpan = value; }
    }

    /// <summary>
    /// When true, ConfigItemDisplay shows the mandatory asterisk for an item that is hidden by
    /// default but made mandatory by its first WebShowFormat only if the item has no predefined
    /// values.
    /// </summary>
    public bool CorrectMandatoryDependency { get; set; }

    /// <summary>
    /// When true, UpdateMemberSettings replaces a blank posted Integer value with the item's
    /// DefaultValue, provided that default is not empty; global settings are not affected.
    /// </summary>
    public bool CorrectEmptyIntegerValues { get; set; }

    protected ISecurityIdentity User
    {
      get
      {
        // Every permission check in this class goes through this property, so an identity that is
        // not an ISecurityIdentity raises SecurityException instead of being treated as lacking a
        // permission.
        if (HttpContext.Current.User.Identity is ISecurityIdentity)
        {
          return (ISecurityIdentity)HttpContext.Current.User.Identity;
        }
        throw new SecurityException();
      }
    }

    /// <summary>
    /// Created only by the Init overload that takes a message queue; the page-only constructor and
    /// the parameterless Init leave it null. Dispose calls Exit on it when present.
    /// </summary>
    protected ConfigManager m_ConfigManager = null;
    public ConfigManager ConfigManager
    {
      get { return m_ConfigManager; }
    }

    /// <summary>
    /// When true, UpdateGlobalSettings also processes items whose rows were not listed in the
    /// posted hidden field, and it writes items whose ShowFormat is Unvisible.
    /// </summary>
    public bool SaveInvisibleItems { get; set; }

    /// <summary>
    /// Reset to null at the start of the component Init overloads. The screens fill in their
    /// default info text only while it is still null, so an error or warning set earlier in the
    /// same request is the one the host sees.
    /// </summary>
    protected CInfoMessage m_InfoMessage = null;
    public CInfoMessage InfoMessage
    {
      get { return m_InfoMessage; }
    }

    /// <summary>
    /// Base URL of the other-value popup. ConfigItemValueForEdit appends action, id, maxlength and
    /// a page security token, joining with ? or &amp; depending on whether the URL already contains
    /// a question mark.
    /// </summary>
    private string m_strOtherValuePage = "Blank.aspx?control=ConfigControl";
    public string OtherValuePage
    {
      get
      {
        return m_strOtherValuePage;
      }
      set
      {
        m_strOtherValuePage = value;
      }
    }

    /// <summary>
    /// When set, list tables show exactly these keys as columns, in the dictionary's enumeration
    /// order and only where the list descriptor has them, regardless of ShowOnSummaryPage. A
    /// positive value is the column weight; zero or less falls back to the item's Size, then to 36.
    /// </summary>
    private Dictionary<string, int> m_dictItemsOnSummaryPage = null;
    public Dictionary<string, int> ItemsOnSummaryPage
    {
      get
      {
        return this.m_dictItemsOnSummaryPage;
      }

      set
      {
        this.m_dictItemsOnSummaryPage = value;
      }
    }

    /// <summary>
    /// Null means every visible global item gets a row and may be saved. Otherwise only the named
    /// items are added to the table and read back on save, although items outside the list still
    /// have their row IDs put into the hidden field.
    /// </summary>
    private List<string> m_listItemsOnGlobalSettings = null;
    public List<string> ItemsOnGlobalSettings
    {
      get
      {
        return this.m_listItemsOnGlobalSettings;
      }

      set
      {
        this.m_listItemsOnGlobalSettings = value;
      }
    }

    /// <summary>
    /// When false, String, Email and XML values containing characters outside the code page checked
    /// by UnicodeHelper are refused.
    /// </summary>
    protected bool m_bUnicodeService = true;

    /// <summary>
    /// Backing field for the overridden Page property; CheckState tests this field, not the base
    /// class page.
    /// </summary>
    private System.Web.UI.Page m_Page = null;

    public override System.Web.UI.Page Page
    {
      get
      {
        return m_Page;
      }

      set
      {
        this.m_Page = value;
      }
    }

    /// <summary>
    /// When true, GetConfigControl skips the licence and activation checks entirely.
    /// </summary>
    private bool m_bIgnoreLicenseAndloadComponent = false;
    public bool IgnoreLicenseAndloadComponent
    {
      get { return m_bIgnoreLicenseAndloadComponent; }
      set { m_bIgnoreLicenseAndloadComponent = value; }
    }

    public bool UnicodeService
    {
      get { return m_bUnicodeService; }
      set { m_bUnicodeService = value; }
    }

    /// <summary>
    /// Created in AddFileIncludesToPage only on popup requests; it stays null otherwise.
    /// </summary>
    private DDMenuControl m_DDMenu = null;

    public DDMenuControl DDMenu
    {
      get { return m_DDMenu; }
    }

    /// <summary>
    /// Control tree built once during construction or Init. RenderContents renders it; it is null
    /// when GetConfigControl returned null after an error, and nothing is rendered then.
    /// </summary>
    private Control m_CurrentControl = null;

    public Control CurrentControl
    {
      get { return m_CurrentControl; }
    }

    /// <summary>
    /// Consulted by GetListMemberSettings for a new member when the manager has no member under id
    /// -1; it is cleared after that single use.
    /// </summary>
    private ConfigItemListMember m_tempListMember = null;

    /// <summary>
    /// Set only by the queue-taking Init. It is embedded in button names, checkbox IDs and link
    /// parameters and compared with the posted component key, which keeps several of these controls
    /// on one page apart.
    /// </summary>
    protected string m_strComponentName = "";

    /// <summary>
    /// Leaves the control without page or manager; Page must be assigned and Init called before
    /// rendering, or CheckState throws.
    /// </summary>
    public ConfigControl()
      : base()
    {
    }

    public ConfigControl(System.Web.UI.Page page, string strMessageQueue, string strComponentName, bool bServerSide)
      : this()
    {
      // Uses ConfigManager.REQUEST_TIMEOUT through the four-argument Init.
      this.Init(page, strMessageQueue, strComponentName, bServerSide);
    }

    /// <summary>
    /// reimplementation before Init method
    /// </summary>
    /// <param name="page">current page</param>
    public ConfigControl(System.Web.UI.Page page)
      : this()
    {
      // This path stores the page and builds the screen without creating a ConfigManager and with
      // an empty component name. Only the popup action skips the licence lookup here, and
      // GetPopUpOtherValue needs no manager.
      if (page == null)
      {
        throw new ArgumentNullException("page must not be null");
      }

      this.m_Page = page;
      this.AddFileIncludesToPage();
      this.m_CurrentControl = this.GetConfigControl();
    }

    public void Init()
    {
      // Expects Page to have been assigned beforehand; like the page-only constructor, it creates
      // no ConfigManager.
      if (this.m_Page == null)
      {
        throw new ArgumentNullException("page must not be null");
      }

      this.AddFileIncludesToPage();
      this.m_CurrentControl = this.GetConfigControl();
    }

    public void Init(System.Web.UI.Page page, string strComponentName, bool bServerSide)
    {
      // Delegates with the manager's default request timeout.
      Init(page, strComponentName, bServerSide, ConfigManager.REQUEST_TIMEOUT);
    }

    public void Init(System.Web.UI.Page page, string strComponentName, bool bServerSide, TimeSpan requestTimeout)
    {
      // Clears any message left from an earlier Init before resolving the component's
      // configuration queue.
      m_InfoMessage = null;
      if (page == null)
      {
        throw new ArgumentNullException("page must not be null");
      }

      this.m_Page = page;

      ComponentManager cm = ComponentManager.GetInstance();
      if (cm == null)
      {
        // Without a component manager nothing can be resolved, so the control renders an empty
        // literal and the host reads the error from InfoMessage.
        m_InfoMessage = new CInfoMessage(ComponentManager.InstanceNullError, CInfoMessage.EMessageType.Error);
        this.m_CurrentControl = new LiteralControl("");
        return;
      }

      string strConfigQueue = cm.GetConfigMessageQueue(strComponentName);
      // A null queue is reported as a licence problem when the component is not licensed;
      // otherwise it is reported with the manager's LastError.
      if (strConfigQueue == null)
      {
        if (!cm.IsComponentLicensed(strComponentName, false))
        {
          m_InfoMessage = new CInfoMessage(string.Format(StringTable.INFO_TEXT_COMPONENT_NOT_LICENSED, strComponentName),
                                           CInfoMessage.EMessageType.Error, CInfoMessage.EErrorType.ModuleNotLicensed);
        }
        else
        {
          m_InfoMessage = new CInfoMessage(cm.LastError, CInfoMessage.EMessageType.Error);
        }
        this.m_CurrentControl = new LiteralControl("");
        return;
      }

      // Continues with the resolved queue name.
      Init(page, strConfigQueue, strComponentName, bServerSide, requestTimeout);
    }

    public void Init(System.Web.UI.Page page, string strMessageQueue, string strComponentName, bool bServerSide)
    {
      Init(page, strMessageQueue, strComponentName, bServerSide, ConfigManager.REQUEST_TIMEOUT);
    }

    public void Init(System.Web.UI.Page page, string strMessageQueue, string strComponentName, bool bServerSide, TimeSpan requestTimeout)
    {
      m_InfoMessage = null;
      if (page == null)
      {
        throw new ArgumentNullException("page must not be null");
      }

      this.m_Page = page;
      // A new ConfigManager is created on every call, and its timeout is assigned before its Init
      // runs.
      m_ConfigManager = new ConfigManager();
      m_ConfigManager.RequestTimeout = requestTimeout;

      if (!m_ConfigManager.Init(strMessageQueue, bServerSide))
      {
        // On failure the control shows an empty literal, the component name stays unchanged, and
        // no scripts or styles are registered.
        m_InfoMessage = new CInfoMessage(m_ConfigManager.LastError, CInfoMessage.EMessageType.Error);
        this.m_CurrentControl = new LiteralControl("");
        return;
      }

      // Must be set before the includes and GetConfigControl run, since both build names,
      // permission checks and links from it.
      this.m_strComponentName = strComponentName;

    this.AddFileIncludesToPage();
    this.m_CurrentControl = GetConfigControl();
      // Copied after the screen has been built; during GetConfigControl, the ComponentDisplayName
      // getter still reaches the manager's name through its fallback chain.
      this.m_strComponentDisplayName = this.m_ConfigManager.ComponentDisplayName;
    }

    /// <summary>
    /// Registers page resources before the screen is built. Popup requests get a title, an onsubmit
    /// statement calling opener.SaveOtherValue with the JavaScript-encoded id, and a DDMenuControl;
    /// all other requests get the five client script resources.
    /// </summary>
    protected virtual void AddFileIncludesToPage()
    {
      // insert style sheet
      WebResourceHelper.GetInstance().UpdateFileUrlForInclude(ref m_strImageUrlSaveAs, this.GetType(), RESSOURCE_IMAGE_SAVEAS);
      WebResourceHelper.GetInstance().UpdateFileUrlForInclude(ref m_strImageUrlEdit, this.GetType(), RESSOURCE_IMAGE_EDIT);
      WebResourceHelper.GetInstance().UpdateFileUrlForInclude(ref m_strImageUrlUp, this.GetType(), RESOURCE_IMAGE_UP);
      WebResourceHelper.GetInstance().UpdateFileUrlForInclude(ref m_strImageUrlDown, this.GetType(), RESOURCE_IMAGE_DOWN);
      WebResourceHelper.GetInstance().UpdateFileUrlForInclude(ref m_strImageUrlWarning, this.GetType(), RESSOURCE_IMAGE_WARNING);
      WebResourceHelper.GetInstance().UpdateFileUrlForInclude(ref m_strImageUrlOK, this.GetType(), RESSOURCE_IMAGE_OK);
      WebResourceHelper.GetInstance().UpdateFileUrlForInclude(ref m_strImageUrlError, this.GetType(), RESSOURCE_IMAGE_ERROR);
      WebResourceHelper.GetInstance().UpdateFileUrlForInclude(ref m_strImageUrlActive, this.GetType(), RESSOURCE_IMAGE_ACTIVE);
      WebResourceHelper.GetInstance().UpdateFileUrlForInclude(ref m_strImageUrlInactive, this.GetType(), RESSOURCE_IMAGE_INACTIVE);
      WebResourceHelper.GetInstance().UpdateFileUrlForInclude(ref m_strImageUrlAdd, this.GetType(), RESSOURCE_IMAGE_ADD);
      WebResourceHelper.GetInstance().UpdateFileUrlForInclude(ref m_strImageUrlDelete, this.GetType(), RESSOURCE_IMAGE_DELETE);

      // The stylesheet field is resolved like the images, then imported only if the helper does
      // not report the file as already included, which avoids a second import of a known file.
      WebResourceHelper.GetInstance().UpdateFileUrlForInclude(ref m_strConfigurationStyleSheet, this.GetType(), RESSOURCE_STYLESHEET);
      if (!WebResourceHelper.GetInstance().IsExternalFileIncluded(m_strConfigurationStyleSheet))
      {
        string strInclStyleSheet =
          "<style type=\"text/css\" media=\"screen, tv, projection\">" +
          "@import \"" + m_strConfigurationStyleSheet + "\";" +
          "</style>";
        // The import goes into Page.Header, so the hosting page needs a server-side head element.
        this.m_Page.Header.Controls.Add(new LiteralControl(strInclStyleSheet));
      }

      if (GetRequestParameter(RequestParameters.ACTION) == ControlAction.OTHER_VALUE_WND)
      {
        this.m_Page.Header.Title = StringTable.POPUP_OTHER_VALUE_WND_TITLE;
        // HttpUtility.JavaScriptStringEncode escapes quotes and backslashes in the requested id,
        // so it stays inside the single-quoted script argument.
        this.Page.ClientScript.RegisterOnSubmitStatement(this.GetType(), "onSubmit1", string.Format("opener.SaveOtherValue('{0}')", HttpUtility.JavaScriptStringEncode(GetRequestParameter(RequestParameters.ID))));

        this.m_DDMenu = new DDMenuControl(this.m_Page, false);
        if (!string.IsNullOrEmpty(this.MenuSkinID))
        {
          this.m_DDMenu.SkinID = this.MenuSkinID;
          this.m_DDMenu.ApplyStyleSheetSkin(this.Page);
        }
      }
      else
      {
        this.Page.ClientScript.RegisterClientScriptResource(this.GetType(), RESSOURCE_SCRIPT_OTHERVALUE_WND);
        this.Page.ClientScript.RegisterClientScriptResource(this.GetType(), RESSOURCE_SCRIPT_CHECK_CHECKBOXES);
        this.Page.ClientScript.RegisterClientScriptResource(this.GetType(), RESOURCE_SCRIPT_MOVE_ELEMENTS);
        this.Page.ClientScript.RegisterClientScriptResource(this.GetType(), RESOURCE_SCRIPT_WEBSHOW_CLIENT);
        this.Page.ClientScript.RegisterClientScriptResource(this.GetType(), RESOURCE_SCRIPT_WATERMARK);
      }
    }

    public override void Dispose()
    {
      // Exit is called only on a manager that Init actually created.
      if (m_ConfigManager != null)
      {
        m_ConfigManager.Exit();
      }
      base.Dispose();
    }

    protected string GetRequestParameter(string strParamName)
    {
      // GET requests read Request.Params, which merges query string, form, cookies and server
      // variables. Other request types read only Request.Form, so on a postback a parameter that
      // is only in the URL is not seen; GetConfigControl therefore reads the sub-list action from
      // Request.Params directly.
      if (HttpContext.Current.Request.RequestType == "GET")
      {
        return HttpContext.Current.Request.Params[strParamName];
      }
      else
      {
        return HttpContext.Current.Request.Form[strParamName];
      }
    }

    protected int GetRequestParameterInt(string strParamName)
    {
      try
      {
        // Convert.ToInt32 turns a missing parameter into 0, and any parse failure is swallowed
        // into 0 as well, so only an explicit value such as -1 separates the new-member case from
        // a missing id.
        return Convert.ToInt32(GetRequestParameter(strParamName));
      }
      catch (Exception)
      {
      }

      return 0;
    }

    protected string GetFullParamNameFromRequest(string strParamPraefix)
    {
      // Returns the first key, in collection order, of the GET parameters or the posted form that
      // starts with the prefix, or null when none does; null keys are skipped.
      NameValueCollection nvcParams = null;
      if (HttpContext.Current.Request.RequestType == "GET")
      {
        nvcParams = HttpContext.Current.Request.Params;
      }
      else
      {
        nvcParams = HttpContext.Current.Request.Form;
      }

      foreach (string strParamKey in nvcParams.AllKeys)
      {
        if (strParamKey != null && strParamKey.StartsWith(strParamPraefix))
        {
          return strParamKey;
        }
      }

      return null;
    }

    /// <summary>
    /// Renders the contents of a server control to a provided HtmlTextWriter object,
    /// which writes the content to be rendered on the client.
    /// </summary>
    /// <param name="output"></param>
    protected override void RenderContents(HtmlTextWriter output)
    {
      // Rendering without a stored page throws InvalidOperationException.
      CheckState();

      if (m_CurrentControl != null)
      {
        m_CurrentControl.RenderControl(output);
      }
    }

    public void CheckState()
    {
      if (this.m_Page == null)
      {
        throw new InvalidOperationException("The control is not initialized. Invoke Init() to initialize the control.");
      }
    }

    private Control GetConfigControl()
    {
      // The screen is chosen from this request's action parameter.
      string strAction = GetRequestParameter(RequestParameters.ACTION);
      return GetConfigControl(strAction);
    }

    protected virtual Control GetConfigControl(string strAction)
    {
      // The licence and activation checks run unless disabled, and never for the popup action.
      // Failures here return null, so the control renders nothing and InfoMessage carries the
      // reason.
      if (this.m_bIgnoreLicenseAndloadComponent == false && strAction != ControlAction.OTHER_VALUE_WND)
      {
        ComponentManager cm = ComponentManager.GetInstance();
        if (cm == null)
        {
          m_InfoMessage = new CInfoMessage(ComponentManager.InstanceNullError, CInfoMessage.EMessageType.Error);
          return null;
        }
        // The component manager's request timeout is set to one minute before the licence lookups
        // below.
        cm.RequestTimeout = new TimeSpan(0, 1, 0);

        Dictionary<string, ComponentInformation> dictRunnings = cm.GetLicensedComponents(false);
        if (dictRunnings == null)
        {
          m_InfoMessage = new CInfoMessage(cm.LastError, CInfoMessage.EMessageType.Error);
          return null;
        }

        if (!dictRunnings.ContainsKey(m_strComponentName))
        {
          m_InfoMessage = new CInfoMessage(string.Format(StringTable.INFO_TEXT_COMPONENT_NOT_LICENSED, m_strComponentName),
                                           CInfoMessage.EMessageType.Error, CInfoMessage.EErrorType.ModuleNotLicensed);
          return null;
        }

        ComponentInformation module = (ComponentInformation)dictRunnings[m_strComponentName];
        // An inactive component can be activated from this screen; the activation link adds
        // action=activate and the component name.
        if (!module.LoadComponent)
        {
          // Activation is attempted only when this request asks for it and names this component,
          // and it requires edit permission.
          if (strAction == ControlAction.ACTIVATE && GetRequestParameter(RequestParameters.COMPONENT) == m_strComponentName)
          {
            if (!this.User.DefaultItemPermissions.IsEditPermissionGranted())
            {
              throw new SecurityException();
            }
            if (cm.SetComponentState(m_strComponentName, true))
            {
              // After a successful state change, the licence list is fetched again with true, and
              // the module entry is replaced by the fresh one.
              dictRunnings = cm.GetLicensedComponents(true);
              if (dictRunnings == null)
              {
                m_InfoMessage = new CInfoMessage(cm.LastError, CInfoMessage.EMessageType.Error);
                return null;
              }
              module = (ComponentInformation)dictRunnings[m_strComponentName];

              m_InfoMessage = new CInfoMessage(string.Format(StringTable.INFO_TEXT_COMPONENT_ACTIVATED, module.DisplayName),
                                              CInfoMessage.EMessageType.Info);
            }
            else
            {
              m_InfoMessage = new CInfoMessage(string.Format(StringTable.INFO_TEXT_COMPONENT_ACTIVATION_FAILED, module.DisplayName, cm.LastError),
                                              CInfoMessage.EMessageType.Error);
            }
          }

          // The possibly refreshed module is checked again. If it still does not load, the screen
          // becomes a panel with an activation link, and a warning is set unless activation
          // already produced a message.
          if (!module.LoadComponent)
          {
            if (m_InfoMessage == null)
            {
              m_InfoMessage = new CInfoMessage(string.Format(StringTable.INFO_TEXT_COMPONENT_NOT_ACTIVE, module.DisplayName),
                                              CInfoMessage.EMessageType.Warn, CInfoMessage.EErrorType.ModuleInactive);
            }
            Panel panel = new Panel();
            Label labelActivateComponent = new Label();
            labelActivateComponent.Text = string.Format(StringTable.LABEL_ACTIVATE_COMPONENT, module.DisplayName);
            HyperLink hyperLinkActivateComponent = new HyperLink();
            hyperLinkActivateComponent.Text = StringTable.LINK_ACTIVATE_COMPONENT;
            // Example: on /admin/config.aspx for component Mail, the link is
            // /admin/config.aspx?component=Mail&action=activate.
            hyperLinkActivateComponent.NavigateUrl = Page.Request.Url.AbsolutePath + "?component=" + this.m_strComponentName + "&action=" + ControlAction.ACTIVATE;
            panel.Controls.Add(labelActivateComponent);
            panel.Controls.Add(hyperLinkActivateComponent);
            panel.Controls.Add(new LiteralControl("<br /><br />"));

            return panel;
          }
        }
      }

      // An activation request that got past the checks above shows the summary screen.
      if (strAction == ControlAction.ACTIVATE)
      {
        strAction = ControlAction.INITIAL_SCREEN;
      }
      else
      {
        if (strAction == ControlAction.INITIAL_SCREEN)
        {
          // member page action may not come from url, but from tabpostback-hidden fields
          string strAction2 = null;
          // Without an action, an add or delete button inside a sub-list of the member edit form
          // may have been pressed. If one was handled, the action from Request.Params, for example
          // edit or add taken from the URL of the posting page, replaces null, so the edit form is
          // rebuilt instead of the summary.
          if (HandleConfigParamSubListActions(out strAction2))
          {
            if (strAction2 != null)
            {
              strAction = HttpContext.Current.Request.Params[RequestParameters.ACTION];
            }
          }
        }
      }

      // display otherValue-Window
      if (strAction == ControlAction.OTHER_VALUE_WND)
      {
        // The popup checks edit permission against the page security token that
        // ConfigItemValueForEdit added to the popup URL, not against the default item permissions.
        string strSecToken = WebIOHelper.GetInstance().GetRequestParamString(RequestParam.ReqParams.PAGE_SECURITY_TOKEN);


        if (this.User.GetPermissionsForWebItem(strSecToken).IsEditPermissionGranted())
        {
          return GetPopUpOtherValue();
        }
        throw new SecurityException();
      }

      // display editing page of item
      else if (strAction == ControlAction.EDIT_ITEM)
      {
        if (!this.User.DefaultItemPermissions.IsEditPermissionGranted())
        {
          throw new SecurityException();
        }
        // A request for another component yields an empty literal, so only the control whose
        // component matches the posted component key shows the editor.
        if (GetRequestParameter(RequestParameters.COMPONENT) != m_strComponentName)
        {
          return new LiteralControl("");
        }
        // The member id comes from the id parameter; a missing or invalid id becomes 0.
        return GetListMemberSettings(GetRequestParameter(RequestParameters.LIST), GetRequestParameterInt(RequestParameters.ID), false, false);
      }

      // display editing page of new item
      else if (strAction == ControlAction.ADD_ITEM)
      {
        if (!this.User.DefaultItemPermissions.IsAddPermissionGranted())
        {
          throw new SecurityException();
        }
        if (GetRequestParameter(RequestParameters.COMPONENT) != m_strComponentName)
        {
          return new LiteralControl("");
        }
        // Id -1 marks a new member throughout GetListMemberSettings and UpdateMemberSettings.
        return GetListMemberSettings(GetRequestParameter(RequestParameters.LIST), -1, false, false);
      }

      // delete item
      string strPressedDeleteButtonPostbackID = WebIOHelper.GetInstance().SearchPressedMenuButton(ControlAction.DELETE_ITEM + "_" + m_strComponentName);
      // These button checks run for any action other than popup, edit and add; the pressed menu
      // button is found by its name prefix plus the component name.
      if (strPressedDeleteButtonPostbackID != "")
      {
        if (!this.User.DefaultItemPermissions.IsDeletePermissionGranted())
        {
          throw new SecurityException();
        }
        // After deleting, the summary is rebuilt without checkmarks.
        DeleteMembers(strPressedDeleteButtonPostbackID);
        return InitialScreenControl(false);
      }

      // save global settings
      string strPressedSaveGlobalSettingsPostbackID = WebIOHelper.GetInstance().SearchPressedMenuButton(ControlAction.SAVE_GLOBAL_SETTINGS + "_" + m_strComponentName);
      if (strPressedSaveGlobalSettingsPostbackID != "")
      {
        if (!this.User.DefaultItemPermissions.IsEditPermissionGranted())
        {
          throw new SecurityException();
        }
        // A successful save shows the plain summary; a failed one redraws it with validity icons
        // next to each global item.
        if (UpdateGlobalSettings(strPressedSaveGlobalSettingsPostbackID))
        {
          return InitialScreenControl(false);
        }
        else
        {
          return InitialScreenControl(true);
        }
      }

      // save item
      if (Page.Request.Form["saveItem"] == "saveItem")
      {
        // the posted id decides what is saved: -1 adds a new member, any other edits one
        if (GetRequestParameterInt(RequestParameters.ID) == -1)
        {
          if (!this.User.DefaultItemPermissions.IsAddPermissionGranted())
          {
            throw new SecurityException();
          }
        }
        else
        {
          if (!this.User.DefaultItemPermissions.IsEditPermissionGranted())
          {
            throw new SecurityException();
          }
        }
        // The member edit table's save button is named saveItem, and the component, list and id
        // values come back from the hidden fields that GetListMemberSettings registered.
        if (GetRequestParameter(RequestParameters.COMPONENT) != m_strComponentName)
        {
          return new LiteralControl("");
        }
        // On success, Response.Redirect with endResponse true ends the request, so the code below
        // is not reached. On failure the edit form is rebuilt with validity icons.
        if (UpdateMemberSettings())
        {
          // redirect to summary page, so that the action parameter is removed from the url
          Page.Response.Redirect(Page.Request.Url.AbsolutePath, true);
        }
        else
        {
          return GetListMemberSettings(GetRequestParameter(RequestParameters.LIST), GetRequestParameterInt(RequestParameters.ID), true, false);
        }
      }

      // initialize screen
      if (strAction == ControlAction.INITIAL_SCREEN)
      {
        // Even the summary requires read permission.
        if (!this.User.DefaultItemPermissions.IsReadPermissionGranted())
        {
          throw new SecurityException();
        }
        return InitialScreenControl(false);
      }

      // Reached for an action value this control does not handle.
      return new LiteralControl("No action applied to the config control.");
    }

    protected bool HandleConfigParamSubListActions(out string strSubListAction)
    {
      // Applies a pressed sub-list add or delete button to the member being edited, in memory
      // only, and pulls posted sub-list values into that member. Returns false when the request
      // names no list, the list is unknown, or a positive member id is not found; otherwise true,
      // with the out value set to add or delete when a button was handled.
      strSubListAction = null;
      int nListMemberId = GetRequestParameterInt(RequestParameters.ID);
      string strListName = GetRequestParameter(RequestParameters.LIST);
      if (string.IsNullOrEmpty(strListName))
      {
        return false;
      }

      ConfigItemList itemListMeta = this.m_ConfigManager.GetConfigItemList(this.m_strComponentName, strListName, false);
      if (itemListMeta == null)
      {
        return false;
      }

      ConfigItemListMember itemListMemberToEdit = this.m_ConfigManager.GetConfigItemListMember(this.m_strComponentName, strListName, nListMemberId, false);
      // With no stored member, an id of 0 or -1 means a new member: a fresh one with id -1 is
      // inserted into the list object returned by the manager, where UpdateMemberSettings and
      // GetListMemberSettings look it up again under -1.
      if (itemListMemberToEdit == null)
      {
        if (nListMemberId > 0)
        {
          return false;
        }

        itemListMemberToEdit = new ConfigItemListMember(itemListMeta);
        itemListMemberToEdit.ID = -1;
        itemListMeta.Members.Add(-1, itemListMemberToEdit);
      }

      // The buttons are the image buttons built in the list overload of ConfigItemValueForEdit,
      // named add_component_sublist and delete_component_sublist_memberId.
      string strAddButtonId = WebIOHelper.GetInstance().SearchParamInForm("add_" + m_strComponentName);
      string strDeleteButtonId = WebIOHelper.GetInstance().SearchParamInForm("delete_" + m_strComponentName);
      ConfigItemListMember tempItemListMemberForNewValue = null;

      if (!string.IsNullOrEmpty(strAddButtonId) || !string.IsNullOrEmpty(strDeleteButtonId))
      {
        // Splitting on both separators handles the .x and .y suffixes that image buttons post. For
        // example, delete_Mail_Recipients_3.x gives delete, Mail, Recipients, 3 and x, so index 2
        // is the sub-list and index 3 the member id, provided neither name contains an underscore
        // or dot.
        string[] astrParts = (!string.IsNullOrEmpty(strAddButtonId)) ? strAddButtonId.Split(new char[] { '_', '.' }) : strDeleteButtonId.Split(new char[] { '_', '.' });
        if (astrParts.Length > 2)
        {
          string strSubListName = astrParts[2];

          int nSubListMemberId = -1;
          if (!string.IsNullOrEmpty(strDeleteButtonId) && astrParts.Length > 3 && int.TryParse(astrParts[3], out nSubListMemberId))
          {
            itemListMemberToEdit.GetValueAsConfigItemList(strSubListName).Members.Remove(nSubListMemberId);
            strSubListAction = "delete";

            // With false, UpdateMemberSettings copies the posted values into the member and
            // validates them without writing the configuration or setting a message.
            UpdateMemberSettings(false);
          }
          else if (!string.IsNullOrEmpty(strAddButtonId))
          {
            ConfigItemList itemSubListMember = itemListMemberToEdit.GetValueAsConfigItemList(strSubListName);
            // Key 0 holds the row of a value still being added; an existing one is reused, so
            // repeated add clicks keep a single pending row.
            if (itemSubListMember.Members.ContainsKey(0))
            {
              tempItemListMemberForNewValue = itemSubListMember.Members[0];
            }
            else
            {
              tempItemListMemberForNewValue = new ConfigItemListMember(itemSubListMember);
              itemSubListMember.Members.Add(0, tempItemListMemberForNewValue);
            }

            strSubListAction = "add";

            UpdateMemberSettings(false);
          }
        }
      }

      // Each sub-list is rebuilt. Posted values named list_memberId_field, the IDs given to the
      // sub-list edit controls, are copied into the members, and then the stored members and the
      // pending new row are renumbered from 1 in their former order.
      foreach (ConfigItemBase itemMeta in itemListMeta.ListDescriptor.Values)
      {
        if (itemMeta.ValueType == ConfigItemBase.ValueTypes.List)
        {
          ConfigItemList itemSubList = itemListMemberToEdit.GetValueAsConfigItemList(itemMeta.Name);
          int nTempSubMemberId = 1;
          List<ConfigItemListMember> listMembersToCopy = new List<ConfigItemListMember>(itemSubList.Members.Values);
          itemSubList.Members.Clear();
          foreach (ConfigItemListMember memberToCopy in listMembersToCopy)
          {
            foreach (ConfigItemBase subItemMeta in itemSubList.ListDescriptor.Values)
            {
              string strSubMemberSubValue = GetRequestParameter(itemMeta.Name + "_" + memberToCopy.ID.ToString() + "_" + subItemMeta.Name);
              if (strSubMemberSubValue != null)
              {
                memberToCopy.SetValue(subItemMeta.Name, strSubMemberSubValue);
              }
            }

            // Members are kept only if they have a positive id or are the pending new row; a
            // leftover key-0 row from an earlier request is dropped when no add button was
            // pressed.
            if (memberToCopy.ID > 0 || memberToCopy == tempItemListMemberForNewValue)
            {
              string strResultText;
              // The new row is validated first. If it fails, an error message is set and the row
              // keeps its id, so it stays the pending row under that key; otherwise it joins the
              // numbering. Example: members 2 and 5 plus a valid new row become 1, 2 and 3.
              if (memberToCopy.ID <= 0 && !CheckValidityOfValue(itemSubList.ListDescriptor.Values, memberToCopy, out strResultText))
              {
                m_InfoMessage = new CInfoMessage(StringTable.ERROR_INVALID_VALUES, CInfoMessage.EMessageType.Error);
              }
              else
              {
                memberToCopy.ID = nTempSubMemberId++;
              }
              itemSubList.Members.Add(memberToCopy.ID, memberToCopy);
            }
          }
        }
      }

      return true;
    }

    protected Control InitialScreenControl(bool bShowCheckMarks)
    {
      // Builds the summary with the list tables first and the global table second. If the lists
      // cannot be loaded, the empty panel is returned and the global table is not attempted. The
      // lists are requested with the negation of bShowCheckMarks, so the redraw after a failed
      // save passes false; the global items are always requested with false.
      Panel wholePage = new Panel();
      wholePage.Style.Add(HtmlTextWriterStyle.Width, "100%");

      Control controlListSettings = GetListsSettings(!bShowCheckMarks);

      if (controlListSettings != null)
      {
        wholePage.Controls.Add(controlListSettings);
      }
      else
      {
        return wholePage;
      }

      // A null result, from an error or from a table with no item rows, simply omits the global
      // section.
      Control controlGlobalSettings = GetGlobalSettings(bShowCheckMarks, false);
      if (controlGlobalSettings != null)
      {
        wholePage.Controls.Add(controlGlobalSettings);
        wholePage.Controls.Add(new LiteralControl("<br />"));
      }

      if (m_InfoMessage == null)
      {
        m_InfoMessage = new CInfoMessage(InfoTextSummaryConfiguration,
                                         CInfoMessage.EMessageType.Info);
      }

      return wholePage;
    }

    protected Control GetListsSettings(bool bRequestConfig)
    {
      Panel peListOfLists = new Panel();
      peListOfLists.Style.Add(HtmlTextWriterStyle.Width, "100%");

      // On a failed load the manager's error becomes the message, tagged ConfigTimeout when the
      // manager reports a timeout, and null stops InitialScreenControl. Lists with ShowFormat
      // Unvisible are skipped, and each shown list is followed by two line breaks.
      Dictionary<string, ConfigItemList> dictConfigItemLists = m_ConfigManager.GetConfigItemLists(m_strComponentName, bRequestConfig);
      if (dictConfigItemLists == null)
      {
        m_InfoMessage = new CInfoMessage(m_ConfigManager.LastError,
                                         CInfoMessage.EMessageType.Error);
        if (this.m_ConfigManager.LastErrorType == ConfigManager.ErrorType.Timeout)
        {
          this.m_InfoMessage.ErrorType = ConfigControl.CInfoMessage.EErrorType.ConfigTimeout;
        }
        return null;
      }

      foreach (string strConfigItemKey in dictConfigItemLists.Keys)
      {
        ConfigItemList itemList = (ConfigItemList)dictConfigItemLists[strConfigItemKey];
        if (itemList.ShowFormat != WebShowFormat.ShowFormats.Unvisible)
        {
          Control listControl = GetListSettings(itemList);
          if (listControl != null)
          {
            peListOfLists.Controls.Add(listControl);
            peListOfLists.Controls.Add(new LiteralControl("<br />"));
            peListOfLists.Controls.Add(new LiteralControl("<br />"));
          }
        }
      }

      return peListOfLists;
    }

    protected void EnsureMMTableDesign(ref MMTable table)
    {
      // Copies the menu skin, Back visibility and text, and any non-empty menu image URLs onto a
      // table; empty settings leave the table's own values in place.
      if (!string.IsNullOrEmpty(this.MenuSkinID))
      {
        table.MenuAdditionalControls.SkinID = this.MenuSkinID;
        table.MenuAdditionalControls.ApplyStyleSheetSkin(this.Page);
      }

      table.MenuItemBack.IsVisible = this.MenuBackVisible;
      if (!string.IsNullOrEmpty(this.MenuTextBack))
      {
        table.MenuItemBack.Name = this.MenuTextBack;
      }

      if (!string.IsNullOrEmpty(this.MenuImageUrlDelete))
      {
        table.ImageUrlDelete = this.MenuImageUrlDelete;
      }

      if (!string.IsNullOrEmpty(this.MenuImageUrlSave))
      {
        table.ImageUrlSave = this.MenuImageUrlSave;
      }

      if (!string.IsNullOrEmpty(this.MenuImageUrlRefresh))
      {
        table.ImageUrlRefresh = this.MenuImageUrlRefresh;
      }

      if (!string.IsNullOrEmpty(this.MenuImageUrlAdd))
      {
        table.ImageUrlAdd = this.MenuImageUrlAdd;
      }

      if (!string.IsNullOrEmpty(this.MenuImageUrlBack))
      {
        table.ImageUrlBack = this.MenuImageUrlBack;
      }

      if (!string.IsNullOrEmpty(this.MenuImageUrlNavLeft))
      {
        table.ImageUrlNavLeft = this.MenuImageUrlNavLeft;
      }

      if (!string.IsNullOrEmpty(this.MenuImageUrlNavLeft2))
      {
        table.ImageUrlNavLeft2 = this.MenuImageUrlNavLeft2;
      }

      if (!string.IsNullOrEmpty(this.MenuImageUrlNavRight))
      {
        table.ImageUrlNavRight = this.MenuImageUrlNavRight;
      }

      if (!string.IsNullOrEmpty(this.MenuImageUrlNavRight2))
      {
        table.ImageUrlNavRight2 = this.MenuImageUrlNavRight2;
      }
    }

    /// <summary>
    /// Set by GetListSettings to each list table as it is built, so after the summary it refers to
    /// the last list.
    /// </summary>
    public MMTable CurrentConfigTable { get; set; }
    protected Control GetListSettings(ConfigItemList configItemList)
    {
      MMTable listTable = new MMTable();

      // The overridable hook runs first, so the settings assigned below take precedence over any
      // of the same ones the hook sets.
      this.InitListTable(listTable);

      this.CurrentConfigTable = listTable;
      listTable.MenuSkinID = this.MenuSkinID;
      listTable.IncludeDescriptionHeaderStyleSheet = this.IncludeDescriptionHeaderTableStyleSheet;
      listTable.StyleSheet = this.m_strMMTableStyleSheet;
      listTable.CssClass = this.m_strMMTableListCssClass;
      listTable.AdditionalMenuID = this.m_strAdditionalMenuCssID;
      listTable.Page = this.m_Page;

      listTable.TableControlsToAppend = MMTable.TableControls.NoControls;

      EnsureMMTableDesign(ref listTable);

      // Add and Delete buttons are appended only for users holding the matching permission.
      if (this.User.DefaultItemPermissions.IsAddPermissionGranted())
      {
        listTable.TableControlsToAppend |= MMTable.TableControls.AddButton;
      }
      if (this.User.DefaultItemPermissions.IsDeletePermissionGranted())
      {
        listTable.TableControlsToAppend |= MMTable.TableControls.DeleteButton;
      }

      listTable.CellPadding = 0;
      listTable.CellSpacing = 0;
      listTable.Width = new Unit("100%");

      listTable.DescriptionHeader.IsActive = true;
      listTable.DescriptionHeader.PagingInfos = DescriptionHeader.PagingInformations.None;
      listTable.DescriptionHeader.Title = configItemList.Display;
      listTable.DescriptionHeader.Tooltip = ConfigItemBase.GetWebFormattedDescription(configItemList.DescriptionWithMarkup);
      listTable.DescriptionHeader.TooltipHeader = configItemList.Display;

      // An Unvisible list gets only its header, with no add parameters, delete name or rows.
      if (configItemList.ShowFormat == WebShowFormat.ShowFormats.Unvisible)
      {
        return listTable;
      }

      // Example for component Mail and list Servers: action=add&id=-1&list=Servers&component=Mail.
      listTable.ParamsOnAdd = RequestParameters.ACTION + "=" + ControlAction.ADD_ITEM + "&" + RequestParameters.ID + "=-1&" +
                              RequestParameters.LIST + "=" + configItemList.Name + "&"
                              + RequestParameters.COMPONENT + "=" + m_strComponentName;
      // Named delete_component_list; GetConfigControl finds it by the delete_component prefix, and
      // DeleteMembers recovers the list name from the rest.
      listTable.DeleteButtonName = ControlAction.DELETE_ITEM + "_" + m_strComponentName + "_" + configItemList.Name;

      string checkBoxSelectAllName = CHECKBOXES_SELECT_ALL_BASE_NAME + "_" + m_strComponentName + "_" + configItemList.Name;
      listTable.SelectAllOnClickHandler = string.Format("CheckCheckboxes('{0}', '{1}')",
                                                        checkBoxSelectAllName, CHECKBOXES_BASE_NAME + "_" + m_strComponentName+ "_" + configItemList.Name);
      listTable.CheckBoxSelectAllName = checkBoxSelectAllName;

      // Header and rows choose their columns by the same rules, so each data cell lines up with
      // its header cell; a change to one selection must be mirrored in the other.
      AddHeaderToListTable(listTable, configItemList.ListDescriptor);
      foreach (int nMemberID in configItemList.Members.Keys)
      {
        ConfigItemListMember memberMeta = (ConfigItemListMember)configItemList.Members[nMemberID];
        AddRowToListTable(listTable, configItemList, memberMeta);
      }

      return listTable;
    }

    /// <summary>
    /// Empty hook for subclasses to adjust a list table before this class configures it.
    /// </summary>
    protected virtual void InitListTable(MMTable mmTableConfig)
    {
    }

    protected virtual void AddRowToListTable(MMTable mmTableConfig,
                                             ConfigItemList configItemList, ConfigItemListMember configListMember)
    {
      // Builds one data row: a checkbox for deletion, one cell per shown column, and an edit link.
      // The checkbox is disabled without delete permission; without edit permission the link is
      // omitted, but its cell is still added so the column count stays the same.
      Dictionary<string, ConfigItemBase> listDescriptor = configItemList.ListDescriptor;
      TableRow trData = new TableRow();

      TableCell tcCheck = new TableCell();
      CheckBox cbCheckMark = new CheckBox();
      // Example ID for member 3 of list Servers in component Mail: chkItem_Mail_Servers_3.
      cbCheckMark.ID = CHECKBOXES_BASE_NAME + "_" + m_strComponentName + "_" + configItemList.Name + "_" + configListMember.ID.ToString();
      if (!this.User.DefaultItemPermissions.IsDeletePermissionGranted())
      {
        cbCheckMark.Enabled = false;
      }
      tcCheck.CssClass = "Check";
      tcCheck.Controls.Add(cbCheckMark);
      trData.Cells.Add(tcCheck);

      // Columns follow ItemsOnSummaryPage when it is set, otherwise the ShowOnSummaryPage flag of
      // each descriptor item.
      if (m_dictItemsOnSummaryPage != null)
      {
        foreach (string strKey in m_dictItemsOnSummaryPage.Keys)
        {
          if (listDescriptor.ContainsKey(strKey))
          {
            ConfigItemBase itemMeta = (ConfigItemBase)listDescriptor[strKey];
            if (itemMeta != null)
            {
              string strValue = configListMember.GetValue(itemMeta.Name);

              TableCell tcData = new TableCell();
              tcData.Controls.Add(ConfigItemValueForShow(strValue, itemMeta, 0, false));
              trData.Cells.Add(tcData);
            }
          }
        }
      }
      else
      {
        foreach (string strKey in listDescriptor.Keys)
        {
          ConfigItemBase itemMeta = (ConfigItemBase)listDescriptor[strKey];
          if ((itemMeta.ShowFormat & WebShowFormat.ShowFormats.ShowOnSummaryPage) == WebShowFormat.ShowFormats.ShowOnSummaryPage)
          {
            string strValue = configListMember.GetValue(itemMeta.Name);

            TableCell tcData = new TableCell();
            tcData.Controls.Add(ConfigItemValueForShow(strValue, itemMeta, 0, false));
            tcData.Style.Add("text-indent", "4px");
            trData.Cells.Add(tcData);
          }
        }
      }

      TableCell tcEdit = new TableCell();
      if (this.User.DefaultItemPermissions.IsEditPermissionGranted())
      {
        HyperLink hlEdit = new HyperLink();
        hlEdit.ImageUrl = m_strImageUrlEdit;
        // The link opens the edit screen with action=edit plus the member id, list and component.
        hlEdit.NavigateUrl = Page.Request.Url.AbsolutePath + "?" + RequestParameters.ACTION + "=" + ControlAction.EDIT_ITEM + "&" +
                                                                  RequestParameters.ID + "=" + configListMember.ID.ToString() + "&" +
                                                                  RequestParameters.LIST + "=" + configItemList.Name + "&"
                            + RequestParameters.COMPONENT + "=" + m_strComponentName;
        hlEdit.Text = StringTable.LABEL_BTN_EDIT;
        tcEdit.Controls.Add(hlEdit);
      }
      trData.Cells.Add(tcEdit);

      mmTableConfig.AddRow(trData, true, true);
    }

    protected virtual void AddHeaderToListTable(MMTable mmTableConfig, Dictionary<string, ConfigItemBase> listDescriptor)
    {
      // The first cell, above the checkboxes, is 30 pixels wide through its style, so its Width
      // stays empty and it is left out of the percentage scaling below.
      TableRow rowHead = new TableRow();
      rowHead.CssClass = "TableHeader";
      TableCell headCell = new TableCell();
      headCell.Style.Add(HtmlTextWriterStyle.Width, "30px");
      rowHead.Cells.Add(headCell);

      double dblOverallWidth = 0;

      if (m_dictItemsOnSummaryPage != null)
      {
        foreach (string strKey in m_dictItemsOnSummaryPage.Keys)
        {
          if (listDescriptor.ContainsKey(strKey))
          {
            ConfigItemBase itemMeta = (ConfigItemBase)listDescriptor[strKey];
            if (itemMeta != null)
            {
              TableCell tcTitle = new TableCell();
              Label labelTitle = new Label();
              labelTitle.Text = itemMeta.Display;
              labelTitle.ToolTip = ConfigItemBase.GetWebFormattedDescription(itemMeta.DescriptionWithMarkup);

              labelTitle.Attributes.Add("lang", itemMeta.Display);

              tcTitle.Controls.Add(labelTitle);
              // Column weight: the configured value when positive, else the item's Size when
              // positive, else 36.
              tcTitle.Width = new Unit((m_dictItemsOnSummaryPage[strKey] > 0) ? m_dictItemsOnSummaryPage[strKey] : ((itemMeta.Size > 0) ? itemMeta.Size : 36));
              rowHead.Cells.Add(tcTitle);
              dblOverallWidth = dblOverallWidth + tcTitle.Width.Value;
            }
          }
        }
      }
      else
      {
        foreach (string strKey in listDescriptor.Keys)
        {
          ConfigItemBase itemMeta = (ConfigItemBase)listDescriptor[strKey];
          if ((itemMeta.ShowFormat & WebShowFormat.ShowFormats.ShowOnSummaryPage) == WebShowFormat.ShowFormats.ShowOnSummaryPage)
          {
            TableCell tcTitle = new TableCell();
            Label labelTitle = new Label();
            labelTitle.Text = itemMeta.Display;
            labelTitle.ToolTip = ConfigItemBase.GetWebFormattedDescription(itemMeta.DescriptionWithMarkup);

            labelTitle.Attributes.Add("lang", itemMeta.Display);

            tcTitle.Controls.Add(labelTitle);
            tcTitle.Width = new Unit((itemMeta.Size > 0) ? itemMeta.Size : 36);
            rowHead.Cells.Add(tcTitle);
            dblOverallWidth = dblOverallWidth + tcTitle.Width.Value;
          }
        }
      }

      // Weights are turned into rounded percentages of their sum. Example: weights 100, 50 and 36
      // sum to 186 and give 54%, 27% and 19%.
      foreach (TableCell tc in rowHead.Cells)
      {
        if (tc.Width.Value > 0 && dblOverallWidth > 0)
        {
          double dblOrig = tc.Width.Value;
          double d = dblOrig * 100 / dblOverallWidth;
          tc.Width = new Unit(string.Format("{0}%", Math.Round(d)));
        }
      }

      TableCell tcEdit = new TableCell();
      // The edit column keeps one unit and is added after scaling, so it takes no share of the
      // percentages.
      tcEdit.Width = new Unit(1);
      rowHead.Cells.Add(tcEdit);

      mmTableConfig.AddRow(rowHead, true);
    }

    protected Control ConfigItemValueForShow(string strRawValue, ConfigItemBase itemMeta,
                                             int nLenghtPerLine, bool bCutLength)
    {
      // Produces the read-only display of a value for summary rows; null is treated as empty.
      if (strRawValue == null)
        strRawValue = "";

      if (itemMeta.ValueType == ConfigItemBase.ValueTypes.Boolean)
      {
        System.Web.UI.WebControls.Image image = new Image();
        // Booleans show the active image for the text 1 and the inactive image for anything else,
        // with the item description as tooltip.
        if (strRawValue == "1")
        {
          image.ImageUrl = m_strImageUrlActive;
          image.AlternateText = StringTable.LABEL_ENABLED;
        }
        else
        {
          image.ImageUrl = m_strImageUrlInactive;
          image.AlternateText = StringTable.LABEL_DISABLED;
        }
        image.ToolTip = itemMeta.Description;
        return image;
      }

      // The value is HTML-encoded before any further processing, and the Label renders that text
      // as given.
      strRawValue = HttpContext.Current.Server.HtmlEncode(strRawValue);
      string outputText = strRawValue;
      // Callers in this class pass 0, which leaves the text unwrapped.
      if (nLenghtPerLine > 0)
      {
        outputText = StringHelper.FormatText(strRawValue,
                                             nLenghtPerLine, 1, bCutLength);
      }

      if ((itemMeta.ApplicableShowFormat & WebShowFormat.ShowFormats.Password) ==
          WebShowFormat.ShowFormats.Password)
      {
        // Passwords become one asterisk per character of the encoded text, so a&b, encoded as
        // a&amp;b, shows seven asterisks.
        outputText = new string('*', outputText.Length);
      }

      // For a ListRef item the value is a member id in the list named by the ref attribute; the
      // display becomes that member's name when one is found, otherwise the id itself is shown.
      if (itemMeta.ValueType == ConfigItemBase.ValueTypes.ListRef)
      {
        string refListName = itemMeta.Attributes["ref"];
        int refListMemberId = 0;
        if (int.TryParse(strRawValue, out refListMemberId))
        {
          ConfigItemListMember referenceListMember = m_ConfigManager.GetConfigItemListMember(this.m_strComponentName, refListName, refListMemberId, false);
          if (referenceListMember != null)
          {
            string strListMemberName = ComponentManager.FindListMemberName(referenceListMember);
            if (!string.IsNullOrEmpty(strListMemberName))
            {
              outputText = strListMemberName;
            }
          }
        }
      }


      // If a predefined value entry starts with the shown text followed by space, dash, space, the
      // rest of that entry is shown instead: with entry 1 - Daily and value 1, the cell reads
      // Daily.
      foreach (string strValueTextPair in itemMeta.Values)
      {
        if (strValueTextPair.StartsWith(outputText + " - "))
        {
          outputText = strValueTextPair.Replace(outputText + " - ", "");
          break;
        }
      }
      Label s = new Label();
      s.Text = outputText;
      return s;
    }

    /// <summary>
    /// Set whenever the global table is built, even when GetGlobalSettings later returns null for
    /// it.
    /// </summary>
    public MMTable CurrentGlobalConfigTable { get; private set; }

    protected Control GetGlobalSettings(bool bShowCheckMarks, bool bRequestConfig)
    {
      // settings
      MMTable table = new MMTable();
      this.CurrentGlobalConfigTable = table;

      table.MenuSkinID = this.MenuSkinID;
      table.IncludeDescriptionHeaderStyleSheet = this.IncludeDescriptionHeaderTableStyleSheet;
      table.StyleSheet = this.m_strMMTableStyleSheet;
      table.CssClass = this.m_strMMTableGlobalCssClass;
      table.AdditionalMenuID = this.m_strAdditionalMenuCssID;
      table.Page = this.m_Page;

      // Back and Save buttons are always added, and Refresh only with edit permission; the save
      // action itself still demands edit permission and throws SecurityException otherwise.
      table.TableControlsToAppend = MMTable.TableControls.BackButton | MMTable.TableControls.SaveButton;

      EnsureMMTableDesign(ref table);

      if (this.User.DefaultItemPermissions.IsEditPermissionGranted())
      {
        table.TableControlsToAppend |= MMTable.TableControls.RefreshButton;
      }

      table.CellPadding = 0;
      table.CellSpacing = 0;
      table.Width = new Unit("100%");

      table.DescriptionHeader.IsActive = true;
      table.DescriptionHeader.PagingInfos = DescriptionHeader.PagingInformations.None;
      table.DescriptionHeader.Title = m_strLabelGlobalSettings;

      // Named saveGlobal_component, which GetConfigControl searches for and UpdateGlobalSettings
      // strips again.
      table.SaveButtonName = ControlAction.SAVE_GLOBAL_SETTINGS + "_" + m_strComponentName;
      // AbsoluteUri keeps the query string, so a refresh reloads the same screen.
      table.UrlOnRefresh = this.Page.Request.Url.AbsoluteUri;

      TableRow rowHead = new TableRow();
      rowHead.CssClass = "TableHeader";
      TableCell headCell = new TableCell();
      headCell.Text = StringTable.LABEL_PROPERTY;
      headCell.Style.Add(HtmlTextWriterStyle.Width, "43%");
      rowHead.Cells.Add(headCell);
      headCell = new TableCell();
      headCell.Text = StringTable.LABEL_VALUE;
      headCell.Style.Add(HtmlTextWriterStyle.Width, "57%");
      rowHead.Cells.Add(headCell);

      table.AddRow(rowHead, true);

      // On a failed load the error becomes the message and null is returned; a timeout is tagged
      // ConfigTimeout.
      Dictionary<string, ConfigItemGlobal> dictConfigItems = m_ConfigManager.GetConfigGlobalItems(m_strComponentName, bRequestConfig);
      if (dictConfigItems == null)
      {
        m_InfoMessage = new CInfoMessage(m_ConfigManager.LastError, CInfoMessage.EMessageType.Error);
        if(this.m_ConfigManager.LastErrorType == ConfigManager.ErrorType.Timeout)
        {
          this.m_InfoMessage.ErrorType = ConfigControl.CInfoMessage.EErrorType.ConfigTimeout;
        }
        return null;
      }

      Dictionary<string, string> dictUIElementIDsMapping = new Dictionary<string, string>();
      Dictionary<string, bool> dictJSMethodsForShowFormat = new Dictionary<string, bool>();
      List<string> configItemRowIDs = new List<string>();
      foreach (string strKey in dictConfigItems.Keys)
      {
        ConfigItemGlobal itemMeta = (ConfigItemGlobal)dictConfigItems[strKey];
        string configItemUIElementID = "";

        ConfigItemClientManager.UIElementClientActions uiActions = ConfigItemClientManager.UIElementClientActions.None;
        // An item on whose value other items depend gets the PublishConfigValue action, so its
        // edit control reports changes to the client script.
        if (ConfigItemBase.IsConfigParamValueDependency(ConfigItemBase.ConvertToDictToArray(dictConfigItems), itemMeta))
        {
          uiActions = ConfigItemClientManager.UIElementClientActions.PublishConfigValue;
        }

        // A row is built for every item, including invisible ones, but it is added below only when
        // the item is visible or has WebShowFormats.
        TableRow row = SingleConfigItemRow(itemMeta, itemMeta.Value, false, bShowCheckMarks, false, uiActions, out configItemUIElementID);

        if (itemMeta.ShowFormat != WebShowFormat.ShowFormats.Unvisible || itemMeta.WebShowFormats.Length > 0)
        {
          // The row ID is recorded for the hidden field before the ItemsOnGlobalSettings filter is
          // applied.
          row.ID = string.Format(ID_CONFIGITEM_TABLE_ROW, configItemUIElementID);
          configItemRowIDs.Add(row.ID);
          if (m_listItemsOnGlobalSettings == null || m_listItemsOnGlobalSettings.Contains(strKey))
          {
            table.AddRow(row, true, true);
          }

          // publish config item value
          if ((uiActions & ConfigItemClientManager.UIElementClientActions.PublishConfigValue) == ConfigItemClientManager.UIElementClientActions.PublishConfigValue)
          {
            dictUIElementIDsMapping.Add(itemMeta.Name, configItemUIElementID);
          }

          // Each WebShowFormat yields a client constructor call keyed by its code;
          // IncludeStartupShowFormatScript registers the collected calls and the published element
          // IDs after the loop.
          JSHelper jsHelper = new JSHelper();
          foreach (WebShowFormat wsfTemp in itemMeta.WebShowFormats)
          {
            string strJSMethodForShowFormat = jsHelper.GetJSCodeContructor(itemMeta.ShowFormat, row.ID, wsfTemp);

            dictJSMethodsForShowFormat.Add(strJSMethodForShowFormat, false);
          }
        }
      }

      ConfigItemClientManager.IncludeStartupShowFormatScript(this.m_Page, dictJSMethodsForShowFormat, dictUIElementIDsMapping);

      // A table holding only the header row means no item was added, and the caller then omits the
      // global section.
      if (table.Rows.Count == 1)
      {
        return null;
      }

      if(this.m_GlobalTableDDMenuControlsBound != null)
      {
        this.m_GlobalTableDDMenuControlsBound(table);
      }

      return new PlaceHolder
      {
        // it is important that hidden field is located behind table in order to comply with postback-action on page
        Controls =
          {
            table,
            this.GetHiddenFieldForReallyDisplayedConfigItems(configItemRowIDs)
          }
      };
    }

    public MMTable CurrentListMemberSettingsTable { get; private set; }
    protected virtual Control GetListMemberSettings(string strListName, int nMemberID, bool bShowCheckMarks, bool bRequestConfig)
    {
      // Builds the edit form for one list member, or for a new member when nMemberID is -1, inside
      // a one-column outer table followed by the hidden field listing the displayed rows.
      Table tableOverall = new Table();
      tableOverall.CellPadding = 0;
      tableOverall.CellSpacing = 0;
      tableOverall.Width = new Unit(100, UnitType.Percentage);

      TableRow trTemp = null;
      // ReSharper disable NotAccessedVariable
      int nTemp = -1;
      // ReSharper restore NotAccessedVariable

      MMTable table = new MMTable();
      this.CurrentListMemberSettingsTable = table;
      table.IncludeDescriptionHeaderStyleSheet = this.IncludeDescriptionHeaderTableStyleSheet;
      table.StyleSheet = this.m_strMMTableStyleSheet;
      table.CssClass = this.m_strMMTableListMemberEditCssClass;
      table.AdditionalMenuID = this.m_strAdditionalMenuCssID;

      table.Page = this.m_Page;

      table.TableControlsToAppend = MMTable.TableControls.BackButton | MMTable.TableControls.SaveButton;
      table.CellPadding = 0;
      table.CellSpacing = 0;
      table.Width = new Unit("100%");

      table.DescriptionHeader.IsActive = true;
      table.DescriptionHeader.PagingInfos = DescriptionHeader.PagingInformations.None;
      table.DescriptionHeader.Title = StringTable.LABEL_CONFIG_ITEM_DETAILS;

      // The save button is named saveItem, matching the literal form test in GetConfigControl.
      table.SaveButtonName = "saveItem";

      // These hidden fields carry component, list and member id into the save postback, where
      // GetRequestParameter reads them from the form.
      Page.ClientScript.RegisterHiddenField(RequestParameters.COMPONENT, m_strComponentName);
      Page.ClientScript.RegisterHiddenField(RequestParameters.LIST, strListName);
      Page.ClientScript.RegisterHiddenField(RequestParameters.ID, Convert.ToString(nMemberID));

      // Back leads to the page path without query string, which shows the summary.
      table.UrlOnBack = Page.Request.Url.AbsolutePath;

      EnsureMMTableDesign(ref table);

      trTemp = new TableRow();
      trTemp.CssClass = "TableHeader";
      TableCell thTemp = new TableCell();
      thTemp.Text = StringTable.LABEL_PROPERTY;
      thTemp.Style.Add(HtmlTextWriterStyle.Width, "43%");
      trTemp.Cells.Add(thTemp);
      thTemp = new TableCell();
      thTemp.Text = StringTable.LABEL_VALUE;
      thTemp.Style.Add(HtmlTextWriterStyle.Width, "57%");
      trTemp.Cells.Add(thTemp);
      table.AddRow(trTemp, true);

      ConfigItemList configItemList = m_ConfigManager.GetConfigItemList(m_strComponentName, strListName, bRequestConfig);
      if (configItemList == null)
      {
        m_InfoMessage = new CInfoMessage(m_ConfigManager.LastError, CInfoMessage.EMessageType.Error);
        if(this.m_ConfigManager.LastErrorType == ConfigManager.ErrorType.Timeout)
        {
          this.m_InfoMessage.ErrorType = ConfigControl.CInfoMessage.EErrorType.ConfigTimeout;
        }
        return null;
      }

      bool bTempItemsSavedFromPreviousEdit = false;
      ConfigItemListMember configListMemberToEdit = null;
      // Existing members are fetched with the caller's request flag. A new member is first looked
      // up under id -1, where HandleConfigParamSubListActions and UpdateMemberSettings place it,
      // and then taken from m_tempListMember; in both cases the new-member flag is set, which
      // hides ReadOnly items from the form.
      if (nMemberID > -1)
      {
        configListMemberToEdit = m_ConfigManager.GetConfigItemListMember(m_strComponentName, strListName, nMemberID, bRequestConfig);
      }
      else
      {
        // see if the list member is a temp list member
        configListMemberToEdit = m_ConfigManager.GetConfigItemListMember(m_strComponentName, strListName, nMemberID, false);

        // check if a temp list member was saved from last request
        if (configListMemberToEdit == null)
        {
          configListMemberToEdit = this.m_tempListMember;
          this.m_tempListMember = null;
        }
        bTempItemsSavedFromPreviousEdit = true;
      }

      Dictionary<string, string> dictUIElementIDsMapping = new Dictionary<string, string>();
      Dictionary<string, bool> dictJSMethodsForShowFormat = new Dictionary<string, bool>();
      List<string> configItemRowIDs = new List<string>();
      foreach (string strKey in configItemList.ListDescriptor.Keys)
      {
        ConfigItemBase itemMeta = (ConfigItemBase)configItemList.ListDescriptor[strKey];
        string strValue = "";
        ConfigItemList configSubList = null;
        string configItemUIElementID = "";
        ConfigItemClientManager.UIElementClientActions uiActions = ConfigItemClientManager.UIElementClientActions.None;
        if (ConfigItemBase.IsConfigParamValueDependency(ConfigItemBase.ConvertToDictToArray(configItemList.ListDescriptor), itemMeta))
        {
          uiActions = ConfigItemClientManager.UIElementClientActions.PublishConfigValue;
        }

        // List-typed items take their sub-list from the member, or parse an empty one from the
        // item's XML definition when there is no member.
        if (itemMeta.ValueType == ConfigItemBase.ValueTypes.List)
        {
          if (configListMemberToEdit != null)
          {
            configSubList = configListMemberToEdit.GetValueAsConfigItemList(itemMeta.Name);
          }
          else
          {
            configSubList = new ConfigItemList(true);
            configSubList.Parse(null, itemMeta.XmlElementParam);
          }
        }
        else
        {
          if (configListMemberToEdit != null)
          {
            strValue = configListMemberToEdit.GetValue(itemMeta.Name);
          }
        }

        if (itemMeta.ShowFormat != WebShowFormat.ShowFormats.Unvisible || itemMeta.WebShowFormats.Length > 0)
        {
          trTemp = null;
          // For a new member, ReadOnly items get no row, while ReadOnlyOnModify items stay
          // editable because the new-member flag is passed on.
          if (!bTempItemsSavedFromPreviousEdit || (itemMeta.ShowFormat & WebShowFormat.ShowFormats.ReadOnly) != WebShowFormat.ShowFormats.ReadOnly)
          {
            if (itemMeta.ValueType == ConfigItemBase.ValueTypes.List)
            {
              // Default values fill empty values only when there is no member at all.
              trTemp = SingleConfigItemRowForValueList(itemMeta, configSubList, (configListMemberToEdit == null), bShowCheckMarks, bTempItemsSavedFromPreviousEdit, uiActions, out configItemUIElementID);
            }
            else
            {
              trTemp = SingleConfigItemRow(itemMeta, strValue, (configListMemberToEdit == null), bShowCheckMarks, bTempItemsSavedFromPreviousEdit, uiActions, out configItemUIElementID);
            }

            trTemp.ID = string.Format(ID_CONFIGITEM_TABLE_ROW, configItemUIElementID);
            configItemRowIDs.Add(trTemp.ID);
            table.AddRow(trTemp, true, true);
          }

          // publish config item value
          if ((uiActions & ConfigItemClientManager.UIElementClientActions.PublishConfigValue) == ConfigItemClientManager.UIElementClientActions.PublishConfigValue)
          {
            dictUIElementIDsMapping.Add(itemMeta.Name, configItemUIElementID);
          }

          if (trTemp != null)
          {
            JSHelper jsHelper = new JSHelper();
            foreach (WebShowFormat wsfTemp in itemMeta.WebShowFormats)
            {
              string strJSMethodForShowFormat = jsHelper.GetJSCodeContructor(itemMeta.ShowFormat, trTemp.ID, wsfTemp);

              dictJSMethodsForShowFormat.Add(strJSMethodForShowFormat, false);
            }
          }
        }
      }

      ConfigItemClientManager.IncludeStartupShowFormatScript(this.m_Page, dictJSMethodsForShowFormat, dictUIElementIDsMapping);

      // The default detailed text is used only when nothing else was reported during this request.
      if (m_InfoMessage == null)
      {
        m_InfoMessage = new CInfoMessage(InfoTextDetailedConfiguration,
                                         CInfoMessage.EMessageType.Info);
      }

      trTemp = new TableRow();
      trTemp.Cells.Add(new TableCell());
      nTemp = trTemp.Cells.Count - 1;
      trTemp.Cells[nTemp].Controls.Add(table);
      tableOverall.Rows.Add(trTemp);

      trTemp = new TableRow();
      trTemp.Cells.Add(new TableCell());
      nTemp = trTemp.Cells.Count - 1;
      trTemp.Cells[nTemp].Controls.Add(new LiteralControl("<br />"));
      tableOverall.Rows.Add(trTemp);

      return new PlaceHolder
      {
        // it is important that hidden field is located behind table in order to comply with postback-action on page
        Controls =
          {
            tableOverall,
            this.GetHiddenFieldForReallyDisplayedConfigItems(configItemRowIDs)
          }
      };
    }

    /// <summary>
    /// Example content: ID_CONFIGITEM_TABLE_ROW_Host;ID_CONFIGITEM_TABLE_ROW_Port; with a trailing
    /// separator that the readers drop through RemoveEmptyEntries.
    /// </summary>
    private HiddenField GetHiddenFieldForReallyDisplayedConfigItems(List<string> listConfigItemRowIDs)
    {
      string strHiddenFieldContent = "";
      foreach (string strConfigItemRowID in listConfigItemRowIDs)
      {
        strHiddenFieldContent += strConfigItemRowID;
        strHiddenFieldContent += ";";
      }

      return new HiddenField() { ID = ID_CONFIGITEMS_HIDDEN_FIELD, Value = strHiddenFieldContent };
    }

    protected TableRow SingleConfigItemRow(ConfigItemBase configItemMeta, string strConfigItemValue, bool bUseDefaultValueOnEmpty, bool bShowCheckMarks, bool bIsNewMember,
                                           ConfigItemClientManager.UIElementClientActions actions, out string strConfigItemUIElementID)
    {
      strConfigItemUIElementID = "";

      // Returns a two-cell row, the name with an optional mandatory asterisk followed by the edit
      // control; the out value is the ID of the edit control, from which the caller derives the
      // row ID.
      TableRow trTemp = new TableRow();
      TableCell tcTemp = new TableCell();
      tcTemp.Style.Add(HtmlTextWriterStyle.Height, "20px");
      tcTemp.Text = configItemMeta.Display;
      tcTemp.Controls.Add(ConfigItemDisplay(configItemMeta, strConfigItemValue));
      trTemp.Cells.Add(tcTemp);
      tcTemp = new TableCell();
      tcTemp.Controls.Add(ConfigItemValueForEdit(strConfigItemValue, configItemMeta, bUseDefaultValueOnEmpty,
                                                 bShowCheckMarks, bIsNewMember, actions, out strConfigItemUIElementID));
      trTemp.Cells.Add(tcTemp);

      return trTemp;
    }

    protected TableRow SingleConfigItemRowForValueList(ConfigItemBase configItemMeta, ConfigItemList configItemValueList, bool bUseDefaultValueOnEmpty, bool bShowCheckMarks, bool bIsNewMember,
                                           ConfigItemClientManager.UIElementClientActions actions, out string strConfigItemUIElementID)
    {
      strConfigItemUIElementID = "";

      // Same layout as SingleConfigItemRow, aligned to the top for the taller sub-list table; the
      // display cell gets no value, so the mandatory check treats it as empty.
      TableRow trTemp = new TableRow();
      TableCell tcTemp = new TableCell();
      tcTemp.Style.Add(HtmlTextWriterStyle.Height, "20px");
      tcTemp.Style.Add(HtmlTextWriterStyle.VerticalAlign, "top");
      tcTemp.Style.Add(HtmlTextWriterStyle.PaddingTop, "5px");
      tcTemp.Text = configItemMeta.Display;
      tcTemp.Controls.Add(ConfigItemDisplay(configItemMeta, null));
      trTemp.Cells.Add(tcTemp);
      tcTemp = new TableCell();
      tcTemp.Controls.Add(ConfigItemValueForEdit(configItemValueList, configItemMeta, bUseDefaultValueOnEmpty, bShowCheckMarks, bIsNewMember, actions, out strConfigItemUIElementID));
      trTemp.Cells.Add(tcTemp);

      return trTemp;
    }

    protected Control ConfigItemDisplay(ConfigItemBase configItemMeta, string strConfigItemValue)
    {
      // Shows the item name with its description as tooltip, plus a bold red asterisk when the
      // item must be filled in.
      PlaceHolder ph = new PlaceHolder();

      Label labelConfigItemName = new Label();
      labelConfigItemName.Text = configItemMeta.Display;
      labelConfigItemName.ToolTip = configItemMeta.Description;

      labelConfigItemName.Attributes.Add("lang", configItemMeta.Display);

      ph.Controls.Add(labelConfigItemName);

      string strFontColor = "#353535";
      string strRequestAction = GetRequestParameter(RequestParameters.ACTION);
      // The asterisk appears in three cases: the item is hidden by default but mandatory through
      // its first WebShowFormat; it is mandatory and has no predefined values; or it is mandatory
      // with predefined values, no default, and either the add action or an empty value. Example:
      // a mandatory drop-down without default shows it when adding, not when editing a member that
      // has a value.
      bool bShowMandatorySymbol = false;
      if (!this.CorrectMandatoryDependency)
      {
        bShowMandatorySymbol = bShowMandatorySymbol || (configItemMeta.ShowFormat == WebShowFormat.ShowFormats.Unvisible && configItemMeta.WebShowFormats.Length > 0 && (configItemMeta.WebShowFormats[0].Visibility & WebShowFormat.ShowFormats.Mandatory) == WebShowFormat.ShowFormats.Mandatory);
      }
      else
      {
        bShowMandatorySymbol = bShowMandatorySymbol || (configItemMeta.ShowFormat == WebShowFormat.ShowFormats.Unvisible && configItemMeta.WebShowFormats.Length > 0 && (configItemMeta.WebShowFormats[0].Visibility & WebShowFormat.ShowFormats.Mandatory) == WebShowFormat.ShowFormats.Mandatory && configItemMeta.Values.Length == 0);
        // just mandatory because for controls that can nothing display, a check is not that important
      }
      bShowMandatorySymbol = bShowMandatorySymbol || (((configItemMeta.ShowFormat & WebShowFormat.ShowFormats.Mandatory) == WebShowFormat.ShowFormats.Mandatory) && configItemMeta.Values.Length == 0);
      bShowMandatorySymbol = bShowMandatorySymbol || ((configItemMeta.ShowFormat & WebShowFormat.ShowFormats.Mandatory) == WebShowFormat.ShowFormats.Mandatory && configItemMeta.Values.Length > 0 &&
                                                configItemMeta.DefaultValue.Length == 0 && (strRequestAction == ControlAction.ADD_ITEM || string.IsNullOrEmpty(strConfigItemValue)));
      // Booleans never get the asterisk, since they are always saved as 0 or 1.
      if (bShowMandatorySymbol && configItemMeta.ValueType != ConfigItemBase.ValueTypes.Boolean)
      {
        strFontColor = "#000000";
        labelConfigItemName.Style.Add(HtmlTextWriterStyle.FontWeight, "bold");
        // asterisk added to the end of the name instead of within the stylesheet (could not be parsed correctly by Netscape)
        Label labelAsterisk = new Label();
        labelAsterisk.Text = " *";
        labelAsterisk.Style.Add(HtmlTextWriterStyle.FontWeight, "bold");
        labelAsterisk.Style.Add(HtmlTextWriterStyle.Color, "#EA1730");
        ph.Controls.Add(labelAsterisk);
      }

      labelConfigItemName.Style.Add(HtmlTextWriterStyle.Color, strFontColor);

      return ph;
    }

    /// <summary>
    /// Decides how entries shaped like a - b are read: false when the second part of some entry
    /// equals the default value, meaning values sit second, otherwise true. Example: entries Daily
    /// - 1 and Weekly - 2 with default 1 give false; with default Daily or an empty default they
    /// give true. Entries without the separator are ignored.
    /// </summary>
    protected bool IsValueOnFirstPosition(string[] astrValuesAndInfos, string strDefaultValue)
    {
      strDefaultValue.Trim();

      foreach (string strValueAndInfo in astrValuesAndInfos)
      {
        if (strValueAndInfo.IndexOf(" - ") >= 0)
        {
          string[] astrTemp = strValueAndInfo.Split(new string[] { " - " }, StringSplitOptions.None);
          if (astrTemp[1] == strDefaultValue)
          {
            return false;
          }
        }
      }

      return true;
    }

    protected string GetQualifiedConfigValue(ConfigItemBase configItem, string strValueAndInfo)
    {
      // ShowAll items keep the whole entry. Otherwise the entry is split on space, dash, space and
      // the part chosen by IsValueOnFirstPosition is returned, while an entry without the
      // separator is returned whole. Example: Daily - 1 with default 1 yields 1.
      if ((configItem.ShowFormat & WebShowFormat.ShowFormats.ShowAll) == WebShowFormat.ShowFormats.ShowAll)
      {
        return strValueAndInfo;
      }

      string strValue = null;
      bool bValueOnFirstPosition = IsValueOnFirstPosition(configItem.Values, configItem.DefaultValue);
      string[] astrTemp = strValueAndInfo.Split(new string[] { " - " }, StringSplitOptions.None);
      if (bValueOnFirstPosition || astrTemp.Length < 2)
      {
        strValue = astrTemp[0];
      }
      else
      {
        strValue = astrTemp[1];
      }

      return strValue;
    }

    protected WebControl ConfigItemValueForEdit(string strValue, ConfigItemBase itemMeta, bool bUseDefaultValueOnEmpty, bool bShowCheckMarks, bool bIsNewMember,
                                                ConfigItemClientManager.UIElementClientActions actions, out string strConfigItemUIElementID)
    {
      // Builds the edit control for one scalar item in a one-row table, chosen by value type and
      // show format: checkbox, ordered list pair, checkbox list, list box, read-only label or text
      // box. A second cell with a validity icon follows when checkmarks are requested. The out
      // value is the ID of the control carrying the value.
      strConfigItemUIElementID = "";

      if (strValue == null)
        strValue = "";

      // The default replaces only an empty value, and only when the caller asks for it.
      if (bUseDefaultValueOnEmpty &&
          strValue == "")
      {
        strValue = itemMeta.DefaultValue;
      }

      strValue.Trim();

      // The display hook runs only for global items and may replace itemMeta before anything is
      // built from it.
      if (itemMeta is ConfigItemGlobal)
      {
        if (this.m_BeforeDisplayingGlobalSettings != null)
        {
          this.m_BeforeDisplayingGlobalSettings(strValue, ref itemMeta);
        }
      }

      Table tableOut = new Table();
      tableOut.CellSpacing = 0;
      tableOut.CellPadding = 0;

      TableRow trOut = new TableRow();
      TableCell tdOut = new TableCell();
      trOut.Cells.Add(tdOut);
      tableOut.Rows.Add(trOut);

      // Read-only when the item is ReadOnly, or ReadOnlyOnModify while an existing member is
      // edited.
      bool bShowReadOnlyText = (((itemMeta.ShowFormat & WebShowFormat.ShowFormats.ReadOnly) == WebShowFormat.ShowFormats.ReadOnly) || (((itemMeta.ShowFormat & WebShowFormat.ShowFormats.ReadOnlyOnModify) == WebShowFormat.ShowFormats.ReadOnlyOnModify) && !bIsNewMember));

      string[] astrIdsOfVisibleConfigItems;
      if (itemMeta.ValueType == ConfigItemBase.ValueTypes.Boolean)
      {
        CheckBox checkBoxEdit = new CheckBox();
        checkBoxEdit.Enabled = !bShowReadOnlyText;
        // Checked only for the stored text 1.
        checkBoxEdit.Checked = (strValue == "1");
        checkBoxEdit.Text = "";
        checkBoxEdit.ID = strConfigItemUIElementID = itemMeta.Name;
        if ((actions & ConfigItemClientManager.UIElementClientActions.PublishConfigValue) ==
            ConfigItemClientManager.UIElementClientActions.PublishConfigValue)
        {
          // For items other items depend on, each click reports the new value to the client
          // script.
          checkBoxEdit.InputAttributes.Add("onclick", ConfigItemClientManager.GetJSMethod_ConfigItemValueChanged(checkBoxEdit.ID, itemMeta.Name));
        }
        
        tdOut.Controls.Add(checkBoxEdit);
      }
      else if (itemMeta.ValueType == ConfigItemBase.ValueTypes.OrderedList)
      {

        // Ordered lists render two list boxes with the same entries in value order: a visible
        // single-select box whose ID is the name plus 1, and a hidden multi-select box whose ID is
        // the name and whose entries are all selected, so all of its values are posted under the
        // item name.
        ListBox lbItemDDLChosen = new ListBox();
        lbItemDDLChosen.Rows = (itemMeta.Values.Length == 0) ? 1 : itemMeta.Values.Length;
        lbItemDDLChosen.SelectionMode = ListSelectionMode.Single;
        ListBox lbItemDDLAvailable = new ListBox();
        lbItemDDLAvailable.Rows = (itemMeta.Values.Length == 0) ? 1 : itemMeta.Values.Length;
        lbItemDDLAvailable.SelectionMode = ListSelectionMode.Multiple;
        
        foreach (string strValueAndInfo in itemMeta.Values)
        {
          string strValue2 = GetQualifiedConfigValue(itemMeta, strValueAndInfo);

          ListItem lt1 = new ListItem(strValueAndInfo, strValue2);
          lbItemDDLChosen.Items.Add(lt1);

          lt1 = new ListItem(strValueAndInfo, strValue2);
          lt1.Selected = true;
          lbItemDDLAvailable.Items.Add(lt1);
        }

        lbItemDDLChosen.Enabled = !bShowReadOnlyText;
        lbItemDDLChosen.ID = strConfigItemUIElementID = itemMeta.Name + "1";

        lbItemDDLAvailable.Enabled = !bShowReadOnlyText;
        // The second assignment wins, so the out ID is the hidden box. Its multi-select post
        // arrives comma-joined, for example a,b,c, which UpdateGlobalSettings passes through
        // ConvertToOrderedList to get a;b;c;.
        lbItemDDLAvailable.ID = strConfigItemUIElementID = itemMeta.Name;
        lbItemDDLAvailable.Style.Add(HtmlTextWriterStyle.Display, "none");

        HyperLink hlUp = new HyperLink();
        hlUp.ImageUrl = m_strImageUrlUp;
        // The arrow links call the client functions OnClickMoveUp and OnClickMoveDown with the
        // item name.
        hlUp.NavigateUrl = string.Format("javascript:OnClickMoveUp('{0}')", itemMeta.Name);
        LiteralControl lcContainerBreak = new LiteralControl();
        lcContainerBreak.Text = "<br /><br /><br />";
        HyperLink hlDown = new HyperLink();
        hlDown.ImageUrl = m_strImageUrlDown;
        hlDown.NavigateUrl = string.Format("javascript:OnClickMoveDown('{0}')", itemMeta.Name);

        Table tableHelper = new Table();
        tableHelper.CellPadding = 0;
        tableHelper.CellSpacing = 0;
        tableHelper.BorderWidth = 0;
        TableRow rowHelper = new TableRow();
        rowHelper.BorderWidth = 0;
        rowHelper.HorizontalAlign = HorizontalAlign.Left;
        TableCell cellHelper = new TableCell();
        cellHelper.BorderWidth = 0;
        cellHelper.HorizontalAlign = HorizontalAlign.Left;
        
        // size of containers
        lbItemDDLChosen.Height = Unit.Pixel(78);

        // insert cell containing chosen and not chosen items container
        cellHelper.Controls.Add(lbItemDDLChosen);
        cellHelper.Controls.Add(lbItemDDLAvailable);
        rowHelper.Cells.Add(cellHelper);
        // insert cell containing up- and down-arrow container
        cellHelper = new TableCell();
        cellHelper.Controls.Add(hlUp);
        cellHelper.Controls.Add(lcContainerBreak);
        cellHelper.Controls.Add(hlDown);
        rowHelper.Cells.Add(cellHelper);

        tableHelper.Rows.Add(rowHelper);
        tdOut.Controls.Add(tableHelper);
      }
      else if (itemMeta.ValueType == ConfigItemBase.ValueTypes.Flags &&
               (itemMeta.ApplicableShowFormat & WebShowFormat.ShowFormats.Password) == 0)
      {
        // Flags items without password format become a scrolling checkbox list with the item name
        // as ID.
        WebControlCheckBoxList webCheckBoxList = new WebControlCheckBoxList();
        webCheckBoxList.ID = strConfigItemUIElementID = itemMeta.Name;
        webCheckBoxList.ScrollBars = ScrollBars.Vertical;
        webCheckBoxList.CssClass = CSS_CLASS_CHECKBOXLIST;

        tdOut.Controls.Add(webCheckBoxList);
        int nIntervalSumme = 0;
        // The stored value is the OR of the chosen flags; a non-numeric value counts as 0 and
        // leaves every box unchecked.
        if (!int.TryParse(strValue, out nIntervalSumme))
        {
          nIntervalSumme = 0;
        }

        foreach (string strValueAndInfo in itemMeta.Values)
        {
          string strIntervalToCheck = GetQualifiedConfigValue(itemMeta, strValueAndInfo);
          strIntervalToCheck = strIntervalToCheck.Trim();
          if (strIntervalToCheck != string.Empty)
          {
            int nIntervalToCheck = 0;
            if (int.TryParse(strIntervalToCheck, out nIntervalToCheck))
            {
              // A box is checked when all bits of its flag are set: for stored value 5 and flags
              // 1, 2 and 4, boxes 1 and 4 are checked. Entries whose qualified value is empty or
              // not an integer get no box.
              webCheckBoxList.AddCheckBox(strIntervalToCheck, strValueAndInfo, strValueAndInfo, (((nIntervalSumme & nIntervalToCheck)) == nIntervalToCheck));
            }
          }
        }
      }
      else if (itemMeta.Values.Length > 0 && (itemMeta.ApplicableShowFormat & WebShowFormat.ShowFormats.Password) == 0)
      {
        // Items with predefined values become a list box. Flags items that reach this branch,
        // those with password format, get a five-row multi-select box; all others get a one-row
        // box.
        ListBox ddlItemEdit = new ListBox();
        if (itemMeta.ValueType == ConfigItemBase.ValueTypes.Flags)
        {
          ddlItemEdit.Rows = 5;
          ddlItemEdit.SelectionMode = ListSelectionMode.Multiple;
        }
        else
        {
          ddlItemEdit.Rows = 1;
          // A blank first entry is offered when the value is empty or the item is not mandatory,
          // so an optional item can be cleared.
          if (strValue == string.Empty || (itemMeta.ApplicableShowFormat & WebShowFormat.ShowFormats.Mandatory) == 0)
          {
            ddlItemEdit.Items.Add("");
          }
        }
        foreach (string strValueAndInfo in itemMeta.Values)
        {
          string strValueToAdd = GetQualifiedConfigValue(itemMeta, strValueAndInfo);

          strValueToAdd = strValueToAdd.Trim();
          if (strValueToAdd == string.Empty)
          {
            continue;
          }

          ListItem ltItemTemp = new ListItem(strValueAndInfo, strValueToAdd);
          ddlItemEdit.Items.Add(ltItemTemp);

          if (itemMeta.ValueType == ConfigItemBase.ValueTypes.Flags)
          {
            try
            {
              int nIntervalToCheck = Convert.ToInt32(strValueToAdd);
              int nIntervalSumme = Convert.ToInt32(strValue);
              // Selected when all bits of the entry are set in the stored value; a non-numeric
              // value leaves the entry unselected.
              ltItemTemp.Selected = (nIntervalSumme & nIntervalToCheck) == nIntervalToCheck;
            }
            catch (Exception)
            {
            }
          }
        }

        if (itemMeta.ValueType != ConfigItemBase.ValueTypes.Flags)
        {
          // If the stored value is not among the entries and the item allows other values, it is
          // appended as its own entry and selected, so the current value stays visible.
          ddlItemEdit.SelectedValue = strValue;
          if (ddlItemEdit.SelectedValue != strValue && (itemMeta.ShowFormat & WebShowFormat.ShowFormats.AllowOtherValue) == WebShowFormat.ShowFormats.AllowOtherValue)
          {
            ListItem ltItemTemp = new ListItem(strValue, strValue);
            ddlItemEdit.Items.Add(ltItemTemp);
            ddlItemEdit.SelectedValue = strValue;
          }
        }

        ddlItemEdit.Enabled = !bShowReadOnlyText;
        ddlItemEdit.ID = strConfigItemUIElementID = itemMeta.Name;
        strConfigItemUIElementID = ddlItemEdit.ID;
        tdOut.Controls.Add(ddlItemEdit);

        if ((actions & ConfigItemClientManager.UIElementClientActions.PublishConfigValue) ==
            ConfigItemClientManager.UIElementClientActions.PublishConfigValue)
        {
          ddlItemEdit.Attributes.Add("onchange", ConfigItemClientManager.GetJSMethod_ConfigItemValueChanged(ddlItemEdit.ID, itemMeta.Name));
        }

        if (!bShowReadOnlyText &&
            (itemMeta.ShowFormat & WebShowFormat.ShowFormats.AllowOtherValue) ==
            WebShowFormat.ShowFormats.AllowOtherValue)
        {
          // The other-value link needs edit permission and an editable item that allows other
          // values.
          if (this.User.DefaultItemPermissions.IsEditPermissionGranted())
          {
            HyperLink hlOtherValueWnd = new HyperLink();
            hlOtherValueWnd.ImageUrl = m_strImageUrlEdit;

            string strOtherValueJSCmd = m_strOtherValuePage;
            if (strOtherValueJSCmd.IndexOf('?') >= 0)
            {
              strOtherValueJSCmd += "&";
            }
            else
            {
              strOtherValueJSCmd += "?";
            }

            // Example with the default page, item Host and Maxlength 64:
            // Blank.aspx?control=ConfigControl&action=otherValueWnd&id=Host&maxlength=64, to which
            // the page security token parameter is then added.
            strOtherValueJSCmd += RequestParameters.ACTION + "=" + ControlAction.OTHER_VALUE_WND + "&";
            strOtherValueJSCmd += RequestParameters.ID + "=" + itemMeta.Name + "&";
            strOtherValueJSCmd += RequestParameters.MAXLENGTH + "=" + Convert.ToString(itemMeta.Maxlength);

            strOtherValueJSCmd = WebIOHelper.GetInstance().
                                  AddRequestParamToExistingUrl(RequestParam.ReqParams.PAGE_SECURITY_TOKEN,
                                                    WebSecurityHelper.GetInstance().GetPageSecurityToken(),
                                                    strOtherValueJSCmd);

            // The link runs the client function OtherValueWindow with that URL and the item name.
            hlOtherValueWnd.NavigateUrl = string.Format("javascript:OtherValueWindow('{0}', '{1}')", strOtherValueJSCmd, itemMeta.Name);
            hlOtherValueWnd.Text = StringTable.TOOLTIP_OTHER_VALUE_BUTTON;
            hlOtherValueWnd.Style.Add(HtmlTextWriterStyle.PaddingLeft, "5px");
            hlOtherValueWnd.Style.Add(HtmlTextWriterStyle.PaddingBottom, "2px");
            hlOtherValueWnd.Style.Add(HtmlTextWriterStyle.VerticalAlign, "middle");
            hlOtherValueWnd.ToolTip = StringTable.TOOLTIP_OTHER_VALUE_BUTTON;

            tdOut.Controls.Add(hlOtherValueWnd);
          }
        }
      }
      else if (bShowReadOnlyText)
      {
        Label s = new Label();
        s.ID = strConfigItemUIElementID = itemMeta.Name;
        // Read-only passwords always show five asterisks, whatever their length; other read-only
        // values are HTML-encoded.
        if ((itemMeta.ApplicableShowFormat & WebShowFormat.ShowFormats.Password) ==
            WebShowFormat.ShowFormats.Password)
        {
          s.Text = "*****";
        }
        else
        {
          s.Text = HttpContext.Current.Server.HtmlEncode(strValue);
        }

        tdOut.Controls.Add(s);
      }
      else
      {
        TextBox tbEdit = new TextBox();
        if ((itemMeta.ApplicableShowFormat & WebShowFormat.ShowFormats.Password) ==
            WebShowFormat.ShowFormats.Password)
        {
          // A password-mode TextBox does not render its Text. So for any request whose id is not
          // -1, including global settings where the id is absent and reads as 0, the value
          // attribute is preset to DEFAULT_PWD and cleared on focus.
          tbEdit.TextMode = TextBoxMode.Password;
          if (GetRequestParameterInt(RequestParameters.ID) != -1)
          {
            tbEdit.Attributes.Add("value", DEFAULT_PWD);
            tbEdit.Attributes.Add("onfocus", "this.value=''");
          }
        }
        // Only the ReadOnly flag disables the box here; ReadOnlyOnModify on existing members was
        // already handled by the label branch.
        tbEdit.Enabled = ((itemMeta.ShowFormat & WebShowFormat.ShowFormats.ReadOnly) == 0);
        tbEdit.ID = strConfigItemUIElementID = itemMeta.Name;
        tbEdit.Text = strValue;
        tbEdit.MaxLength = itemMeta.Maxlength;
        // Switches to a four-row text area once the value reaches the threshold length configured
        // in m_nUseTextAreaOnTextLength.
        if (m_nUseTextAreaOnTextLength >= 0 && strValue.Length >= m_nUseTextAreaOnTextLength &&
            (itemMeta.ApplicableShowFormat & WebShowFormat.ShowFormats.Password) == 0)
        {
          tbEdit.TextMode = TextBoxMode.MultiLine;
          tbEdit.Rows = 4;
        }


        if ((actions & ConfigItemClientManager.UIElementClientActions.PublishConfigValue) ==
            ConfigItemClientManager.UIElementClientActions.PublishConfigValue)
        {
          // Every key release reports the value to the client script when other items depend on
          // this one.
          tbEdit.Attributes.Add("onkeyup", ConfigItemClientManager.GetJSMethod_ConfigItemValueChanged(tbEdit.ID, itemMeta.Name));
        }

        tdOut.Controls.Add(tbEdit);
      }

      astrIdsOfVisibleConfigItems = null;
      // On postback the hidden field names the rows that were on screen in the previous response.
      if (this.Page.IsPostBack)
      {
        string strIdsOfVisibleConfigItems = GetRequestParameter(ID_CONFIGITEMS_HIDDEN_FIELD);
        if (strIdsOfVisibleConfigItems != null)
        {
          astrIdsOfVisibleConfigItems = strIdsOfVisibleConfigItems.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
        }
      }

      // An item counts as shown only if its row ID, built from the item name, is in that list; on
      // a first request none is.
      bool bConfigItemWasVisible = astrIdsOfVisibleConfigItems != null && 
        Array.IndexOf(astrIdsOfVisibleConfigItems, string.Format(ID_CONFIGITEM_TABLE_ROW, itemMeta.Name)) != -1;

      // create cell for checkmark images
      if (bShowCheckMarks && !bShowReadOnlyText && itemMeta.ValueType != ConfigItemBase.ValueTypes.Boolean)
      {
        tdOut = new TableCell();
        trOut.Cells.Add(tdOut);

        Image iTemp = new Image();
        string strResultText = StringTable.VALIDITY_OK;
        // Only values that were on screen are validated, so other items always show the OK icon;
        // the result text becomes the tooltip either way.
        if (bConfigItemWasVisible && !CheckValidityOfValue(itemMeta, strValue, out strResultText))
        {
          iTemp.ImageUrl = m_strImageUrlWarning;
          iTemp.AlternateText = StringTable.LABEL_INVALID;
          iTemp.ToolTip = strResultText;
        }
        else
        {
          iTemp.ImageUrl = m_strImageUrlOK;
          iTemp.AlternateText = StringTable.LABEL_VALID;
          iTemp.ToolTip = strResultText;
        }
        iTemp.Style.Add(HtmlTextWriterStyle.PaddingLeft, "5px");
        tdOut.Controls.Add(iTemp);
      }

      return tableOut;
    }

    protected Control ConfigItemValueForEdit(ConfigItemList configItemValueList, ConfigItemBase itemMeta, bool bUseDefaultValueOnEmpty, bool bShowCheckMarks, bool bIsNewMember,
                                             ConfigItemClientManager.UIElementClientActions actions, out string strConfigItemUIElementID)
    {
      // Builds the editor for a List-typed item: one row per sub-list member with an edit cell per
      // descriptor field, then a delete or add image button and, when requested, a validity icon
      // per row. The outer table takes the item name as ID, which is also returned.
      strConfigItemUIElementID = itemMeta.Name;

      Table tableOut = new Table();
      tableOut.ID = strConfigItemUIElementID;
      tableOut.CellSpacing = 0;
      tableOut.CellPadding = 0;

      bool bShowReadOnlyText = (((itemMeta.ShowFormat & WebShowFormat.ShowFormats.ReadOnly) == WebShowFormat.ShowFormats.ReadOnly) || (((itemMeta.ShowFormat & WebShowFormat.ShowFormats.ReadOnlyOnModify) == WebShowFormat.ShowFormats.ReadOnlyOnModify) && !bIsNewMember));

      if (itemMeta.ValueType == ConfigItemBase.ValueTypes.List)
      {
        List<ConfigItemListMember> listMembers = new List<ConfigItemListMember>(configItemValueList.Members.Values);

        // show an empty line for adding an item
        bool bAddNewEmptyRow = false;
        // Editable lists end with a row for adding. A stored key-0 member, the pending row from an
        // earlier add click, is moved to the end and flagged for validation; otherwise an empty
        // member is appended.
        if (!bShowReadOnlyText)
        {
          ConfigItemListMember emptyTempMember = (configItemValueList.Members.ContainsKey(0)) ? configItemValueList.Members[0] : null;
          if (emptyTempMember == null)
          {
            listMembers.Add(new ConfigItemListMember(configItemValueList));
          }
          else
          {
            listMembers.Remove(emptyTempMember);
            listMembers.Add(emptyTempMember);
            bAddNewEmptyRow = true;
          }
        }

        foreach (ConfigItemListMember member in listMembers)
        {
          TableRow tableRow = new TableRow();
          tableOut.Rows.Add(tableRow);

          TableCell tableCell = new TableCell();
          tableRow.Cells.Add(tableCell);

          Table tableValueList = new Table();
          tableValueList.CellSpacing = 0;
          tableValueList.CellPadding = 0;
          tableCell.Controls.Add(tableValueList);

          TableRow listTableRow = new TableRow();
          tableValueList.Rows.Add(listTableRow);

          bool bAllValuesValid = true;
          string strResultText = StringTable.VALIDITY_OK;
          foreach (ConfigItemBase subItemMeta in configItemValueList.ListDescriptor.Values)
          {
            TableCell listTableCell = new TableCell();

            // Integer division spreads the width evenly: three fields get 33% each.
            listTableCell.Width = new Unit(100 / configItemValueList.ListDescriptor.Values.Count, UnitType.Percentage);
            listTableCell.Style[HtmlTextWriterStyle.PaddingRight] = "6px";

            listTableRow.Cells.Add(listTableCell);

            // On stored members, ReadOnlyOnModify fields show as encoded labels instead of
            // editors.
            if (member.ID > 0 && (subItemMeta.ShowFormat & WebShowFormat.ShowFormats.ReadOnlyOnModify) > 0)
            {
              Label labelTemp = new Label();
              labelTemp.ToolTip = ConfigItemBase.GetWebFormattedDescription(subItemMeta.DescriptionWithMarkup);
              labelTemp.Text = HttpContext.Current.Server.HtmlEncode(member.GetValue(subItemMeta.Name));
              listTableCell.Controls.Add(labelTemp);
            }
            else
            {
              string subConfigItemUIElementID;
              // The field editor comes from the scalar overload without checkmarks and with the
              // new-member flag for ids 0 or below; the input control is then taken out of its
              // wrapping table by its ID.
              WebControl subEditControl = ConfigItemValueForEdit(member.GetValue(subItemMeta.Name), subItemMeta, bUseDefaultValueOnEmpty,
                                           false, (member.ID <= 0), actions, out subConfigItemUIElementID);

              subEditControl = Evtaria.Web.Helper.WebControlHelper.FindControl(subEditControl, subConfigItemUIElementID) as WebControl;

              // force width on 100%
              subEditControl.Style.Remove(HtmlTextWriterStyle.Width);
              subEditControl.Style.Add(HtmlTextWriterStyle.Width, "100%");

              listTableCell.Controls.Add(subEditControl);
              // Renamed to list_memberId_field, for example Recipients_2_Address, the key under
              // which HandleConfigParamSubListActions reads the posted sub-values.
              subEditControl.ID = itemMeta.Name + "_" + member.ID.ToString() + "_" + subConfigItemUIElementID;

              // add watermark CSS behavior
              subEditControl.CssClass = CssClassConfigTextbox;

              // Each editor gets a watermark extender showing the field's display name,
              // initialised with the current page.
              ConfigTextboxWatermarkExtender watermark = new ConfigTextboxWatermarkExtender();
              watermark.ID = "watermark_" + subEditControl.ID;
              watermark.WatermarkText = subItemMeta.Display;
              watermark.CssTextbox = this.CssClassConfigTextbox;
              watermark.CssTextboxWatermark = this.CssClassConfigTextboxWatermark;
              watermark.CssWatermarkSpan = this.CssClassConfigTextboxWatermarkSpan;
              watermark.EnableViewState = false; // so that control will search in RequestForm for textbox id
              watermark.TargetTextboxControl = subEditControl as TextBox;
              listTableCell.Controls.Add(watermark);

              watermark.Init(this.Page);

              // Validation covers stored members when checkmarks are requested and the pending new
              // row after an add click; the first failing field's message is kept for the row's
              // tooltip.
              if ((bShowCheckMarks && member.ID > 0) ||
                  (bAddNewEmptyRow && member.ID == 0))
              {
                if (!bShowReadOnlyText && itemMeta.ValueType != ConfigItemBase.ValueTypes.Boolean)
                {
                  string strSubResultText = "";
                  if (bAllValuesValid && !CheckValidityOfValue(subItemMeta, member.GetValue(subItemMeta.Name),
                                                               out strSubResultText, true))
                  {
                    strResultText = strSubResultText;
                    bAllValuesValid = false;
                  }
                }
              }

            }
          }

          // trash or add button
          tableCell = new TableCell();
          tableRow.Cells.Add(tableCell);

          ImageButton iButton = new ImageButton();
          tableCell.Controls.Add(iButton);
          iButton.Style.Add(HtmlTextWriterStyle.PaddingLeft, "2px");
          // Stored members get delete_component_list_id buttons and the empty or pending row an
          // add_component_list button, the names HandleConfigParamSubListActions parses.
          if (member.ID > 0)
          {
            iButton.ID = "delete_" + m_strComponentName + "_" + itemMeta.Name + "_" + member.ID.ToString();
            iButton.ImageUrl = this.ImageUrlDelete;
          }
          else
          {
            iButton.ID = "add_" + m_strComponentName + "_" + itemMeta.Name;
            iButton.ImageUrl = this.ImageUrlAdd;
          }

          // The icon cell appears under the same condition as the validation above.
          if ((bShowCheckMarks && member.ID > 0) || (bAddNewEmptyRow && member.ID == 0))
          {
            if (!bShowReadOnlyText)
            {
              tableCell = new TableCell();
              tableRow.Cells.Add(tableCell);

              Image iTemp = new Image();
              if (!bAllValuesValid)
              {
                iTemp.ImageUrl = m_strImageUrlWarning;
                iTemp.AlternateText = StringTable.LABEL_INVALID;
                iTemp.ToolTip = strResultText;
              }
              else
              {
                iTemp.ImageUrl = m_strImageUrlOK;
                iTemp.AlternateText = StringTable.LABEL_VALID;
                iTemp.ToolTip = strResultText;
              }
              iTemp.Style.Add(HtmlTextWriterStyle.PaddingLeft, "2px");
              tableCell.Controls.Add(iTemp);
            }
          }
        }
      }

      return tableOut;
    }

    protected Control GetPopUpOtherValue()
    {
      // Builds the popup for typing a value outside an item's predefined choices: a description, a
      // text box named after the requested id, and a menu to save through the opener window or to
      // close.
      Table tableOut = new Table();
      tableOut.CssClass = this.CssClassOtherValueWindow;
      TableRow trOut = null;

      int nIndexTemp = 0;
      string strDelimiter = ":&nbsp;&nbsp;&nbsp;";
      string strOnClick = "";

      string strNameOrig = GetRequestParameter(RequestParameters.ID);
      string strValue = "";

      Evtaria.Web.Helper.WebResourceHelper.GetInstance().UpdateFileUrlForInclude(ref m_strImageUrlSaveAs, this.GetType(), RESSOURCE_IMAGE_SAVEAS);

      TextBox tbOut = new TextBox();
      tbOut.CssClass = ConfigControl.CSS_CLASS_OTHERVALUE_TEXTBOX;
      tbOut.TextMode = TextBoxMode.SingleLine;
      tbOut.Style.Add(HtmlTextWriterStyle.Width, "270px");
      // The length limit comes from the maxlength parameter; a missing one reads as 0, which
      // leaves the text box unlimited.
      tbOut.MaxLength = GetRequestParameterInt(RequestParameters.MAXLENGTH);
      tbOut.Attributes["name"] = strNameOrig;
      // Leaving the box and the save menu item call functions of the opener page with the
      // JavaScript-encoded item id.
      tbOut.Attributes["onblur"] = string.Format("opener.OtherValueWndOnBlur('{0}');", HttpUtility.JavaScriptStringEncode(strNameOrig));
      tbOut.ID = strNameOrig;
      tbOut.Text = strValue;

      strOnClick = string.Format("JavaScript:opener.SaveOtherValue('{0}');", HttpUtility.JavaScriptStringEncode(strNameOrig));

      Label labelDescription = new Label();
      labelDescription.Text = StringTable.POPUP_OTHER_VALUE_DESCRIPTION + strDelimiter;
      labelDescription.CssClass = ConfigControl.CSS_CLASS_OTHERVALUE_DESCRIPTION;
      labelDescription.Font.Bold = true;

      string strClosePath = this.ImageUrlClose;

      DDMenuControl ddMenuBottomLeftMenu = new DDMenuControl(false);
      ddMenuBottomLeftMenu.CssID = "menuMessagebox";
      ddMenuBottomLeftMenu.StyleSheetMain = "../styles/ddmenuMessagebox.css";
      ddMenuBottomLeftMenu.StyleSheetIE = "../styles/ddmenuPageIE.css";
      ddMenuBottomLeftMenu.StyleSheetNonIE = "../styles/ddmenuPageNonIE.css";
      ddMenuBottomLeftMenu.Align = DDMenuControl.MenuAlign.Left;
      if (!string.IsNullOrEmpty(this.MenuSkinID))
      {
        ddMenuBottomLeftMenu.SkinID = this.MenuSkinID;
        ddMenuBottomLeftMenu.ApplyStyleSheetSkin(this.Page);
      }

      ddMenuBottomLeftMenu.MenuItems.Add(new DDMenuItem(StringTable.POPUP_OTHER_VALUE_SAVE,
                                                        strOnClick, m_strImageUrlSaveAs));
      ddMenuBottomLeftMenu.MenuItems.Add(new DDMenuItem(StringTable.POPUP_OTHER_VALUE_CLOSE,
                                              "JavaScript:window.close();", strClosePath));

      trOut = new TableRow();
      trOut.Cells.Add(new TableCell());
      nIndexTemp = trOut.Cells.Count - 1;
      trOut.Cells[nIndexTemp].Controls.Add(labelDescription);
      tableOut.Rows.Add(trOut);
      trOut = new TableRow();
      trOut.Cells.Add(new TableCell());
      nIndexTemp = trOut.Cells.Count - 1;
      trOut.Cells[nIndexTemp].Controls.Add(tbOut);
      tableOut.Rows.Add(trOut);

      trOut = new TableRow();
      trOut.Cells.Add(new TableCell());
      nIndexTemp = trOut.Cells.Count - 1;
      trOut.Cells[nIndexTemp].Controls.Add(new LiteralControl("<br />"));
      trOut.Cells[nIndexTemp].Controls.Add(ddMenuBottomLeftMenu);
      tableOut.Rows.Add(trOut);

      // Registering the action as a hidden field makes the popup's own postback, which reads
      // parameters from the form, reach the popup branch again.
      Page.ClientScript.RegisterHiddenField(RequestParameters.ACTION, ControlAction.OTHER_VALUE_WND);

      return tableOut;
    }

    protected bool UpdateGlobalSettings(string strSaveGlobalButton)
    {
      // Example: button saveGlobal_Mail leaves Mail, which must start with this control's
      // component name; any other name returns true without saving.
      strSaveGlobalButton = strSaveGlobalButton.Replace(ControlAction.SAVE_GLOBAL_SETTINGS + "_", "");
      if (!strSaveGlobalButton.StartsWith(m_strComponentName))
      {
        // wrong tab selected, DDMenu button could not be pressed
        return true;
      }

      bool bAllValuesValid = true;

      // Posted values are assigned to the item objects in this dictionary, and UpdateConfiguration
      // is later called with only the component name.
      Dictionary<string, ConfigItemGlobal> globalItems = m_ConfigManager.GetConfigGlobalItems(m_strComponentName, false);  // bRequestConfig false
      if (globalItems == null)
      {
        m_InfoMessage = new CInfoMessage(m_ConfigManager.LastError, CInfoMessage.EMessageType.Error);
        if(this.m_ConfigManager.LastErrorType == ConfigManager.ErrorType.Timeout)
        {
          this.m_InfoMessage.ErrorType = ConfigControl.CInfoMessage.EErrorType.ConfigTimeout;
        }
        return false;
      }

      // Row IDs of the items that were on screen in the previous response.
      string[] idsOfVisibleConfigItems = GetRequestParameter(ID_CONFIGITEMS_HIDDEN_FIELD).Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
      foreach (ConfigItemGlobal itemMeta in globalItems.Values)
      {
        bool configItemWasVisible = Array.IndexOf(idsOfVisibleConfigItems, string.Format(ID_CONFIGITEM_TABLE_ROW, itemMeta.Name)) != -1;
        // An item is processed when its row was shown or SaveInvisibleItems is set; ReadOnly items
        // are never read from the request.
        if (configItemWasVisible || this.SaveInvisibleItems)
        {
          if ((itemMeta.ShowFormat & WebShowFormat.ShowFormats.ReadOnly) == 0)
          {
            string strValue = null;
            // Values are read only for items allowed by ItemsOnGlobalSettings, and for Unvisible
            // items only with SaveInvisibleItems. Otherwise the value stays null, and the item
            // keeps its stored value unless the saving hook supplies one.
            bool bWriteIntoGlobalVariables = (this.ItemsOnGlobalSettings == null || this.ItemsOnGlobalSettings.Contains(itemMeta.Name));
            if (!this.SaveInvisibleItems && itemMeta.ShowFormat == WebShowFormat.ShowFormats.Unvisible)
            {
              bWriteIntoGlobalVariables = false;
            }
            if (bWriteIntoGlobalVariables)
            {
              if (itemMeta.ValueType == ConfigItemBase.ValueTypes.Flags)
              {
                // The checked box IDs are combined by ConvertToFlags, so IDs 1 and 4 give 5; when
                // none are reported the value stays null and the item is left unchanged.
                string[] checkedCheckBoxIDs = WebControlCheckBoxList.GetCheckedCheckBoxIDs(itemMeta.Name, HttpContext.Current.Request.Form);

                if (checkedCheckBoxIDs != null)
                {
                  strValue = ConvertToFlags(checkedCheckBoxIDs);
                }
              }
              else
              {
                strValue = GetRequestParameter(itemMeta.Name);
                if (itemMeta.ValueType == ConfigItemBase.ValueTypes.Boolean)
                {
                  // A browser posts a checkbox only when it is checked, so presence means 1 and
                  // absence 0.
                  strValue = (strValue != null) ? "1" : "0";
                }
              }
            }

            if (strValue != null)
            {
              if (itemMeta.ValueType == ConfigItemBase.ValueTypes.OrderedList)
              {
                strValue = ConvertToOrderedList(strValue);
              }

              // An empty password keeps the stored one.
              if ((itemMeta.ApplicableShowFormat & WebShowFormat.ShowFormats.Password) ==
                  WebShowFormat.ShowFormats.Password && strValue == "")
              {
                strValue = globalItems[itemMeta.Name].Value;
              }
            }

            // let consuming client take over or modify value before writing
            if (this.m_BeforeSavingGlobalSettings != null)
            {
              this.m_BeforeSavingGlobalSettings(itemMeta.Name, ref strValue);

              // value assignment could have changed, so confirm this
              bWriteIntoGlobalVariables = (strValue != null);
            }

            // finally write value into global variables
            if (strValue != null)
            {
              // Only a non-null value overwrites the item.
              globalItems[itemMeta.Name].Value = strValue;
            }

            // confirm validity of value can only be true if written value was confirmed in global variables before !!!
            if (bWriteIntoGlobalVariables)
            {
              string strResultText;
              // Validation stops at the first invalid value because of the short-circuit, although
              // later values are still assigned to their items.
              bAllValuesValid = bAllValuesValid && CheckValidityOfValue(itemMeta, strValue, out strResultText);
            }
          }
        }
      }

      if (bAllValuesValid)
      {
        // The configuration is written only when every checked value was valid; a failed write
        // keeps the user on the form with the manager's error.
        if (m_ConfigManager.UpdateConfiguration(m_strComponentName, false))
        {
          if (this.m_AfterSaveGlobalSettings != null)
          {
            this.m_AfterSaveGlobalSettings(globalItems);
          }
        }
        else
        {
          m_InfoMessage = new CInfoMessage(m_ConfigManager.LastError, CInfoMessage.EMessageType.Error);
          if(this.m_ConfigManager.LastErrorType == ConfigManager.ErrorType.Timeout)
          {
            this.m_InfoMessage.ErrorType = ConfigControl.CInfoMessage.EErrorType.ConfigTimeout;
          }
          return false;         // writing failed, stay in config mode to try again
        }
      }
      else
      {
        // Invalid values set the generic error, and the caller redraws the summary with validity
        // icons.
        m_InfoMessage = new CInfoMessage(StringTable.ERROR_INVALID_VALUES, CInfoMessage.EMessageType.Error);
      }

      return bAllValuesValid;
    }

    protected bool DeleteMembers(string strDeleteButtonID)
    {
      // Strips delete_ and checks the component as UpdateGlobalSettings does, then strips the
      // component and its underscore to get the list name.
      strDeleteButtonID = strDeleteButtonID.Replace(ControlAction.DELETE_ITEM + "_", "");
      if (!strDeleteButtonID.StartsWith(m_strComponentName))
      {
        // wrong tab selected, DDMenu button could not be pressed
        return true;
      }

      strDeleteButtonID = strDeleteButtonID.Replace(m_strComponentName + "_", "");
      string strDeleteFromItemList = strDeleteButtonID;
      // A two-character trailing suffix after a dot is cut off: Servers.x becomes Servers.
      if (strDeleteFromItemList[strDeleteFromItemList.Length - 2] == '.')
      {
        strDeleteFromItemList = strDeleteFromItemList.Substring(0, strDeleteFromItemList.Length - 2);
      }
      ConfigItemList configItemList = m_ConfigManager.GetConfigItemList(m_strComponentName, strDeleteFromItemList, false);
      if (configItemList == null)
      {
        m_InfoMessage = new CInfoMessage(m_ConfigManager.LastError, CInfoMessage.EMessageType.Error);
        if(this.m_ConfigManager.LastErrorType == ConfigManager.ErrorType.Timeout)
        {
          this.m_InfoMessage.ErrorType = ConfigControl.CInfoMessage.EErrorType.ConfigTimeout;
        }
        return false;
      }

      bool bMemberDeleted = false;

      /*
         *  Die Liste der Elemente wird ueber ALLE moeglichen Keys in Request.Form gesucht.
         *  Wir gehen davon aus, dass die Anzahl der URL-Parameter erheblich groesser ist, als
         *  die Anzahl der Configliste-Eintraege im Config, so dass es effektiv ist, wenn
         *  die die Anzahl der gefundenen Configliste-Eintraege moeglichst oft verglichen
         *  wird. Bei einer Suche ueber die Configliste-Eintraege wuerde fuer JEDEN dieser
         *  Eintraege die sehr hohe Anzahl von URL-Parametern durchlaufen werden muessen.
     */
      foreach (string strKey in HttpContext.Current.Request.Form.AllKeys)
      {
        strKey.Trim();
        // Every posted row checkbox of this list is deleted; unchecked boxes are not posted.
        // Example: chkItem_Mail_Servers_3 yields member 3. A key of a list whose name merely
        // starts with this one, such as Servers2, keeps its prefix through Replace, fails to parse
        // and is skipped.
        if (strKey.StartsWith(CHECKBOXES_BASE_NAME + "_" + m_strComponentName + "_" + strDeleteFromItemList))
        {
          string strMemberID = strKey.Replace(CHECKBOXES_BASE_NAME + "_" + m_strComponentName + "_" + strDeleteFromItemList + "_", "");
          int nMemberID = 0;
          try
          {
            nMemberID = int.Parse(strMemberID);
          }
          catch (Exception)
          {
            continue;
          }

          configItemList.Members.Remove(nMemberID);
          bMemberDeleted = true;
        }
      }
      // The configuration is written only if at least one member was removed; with nothing checked
      // the method returns true without a write.
      if (bMemberDeleted)
      {
        if (!m_ConfigManager.UpdateConfiguration(m_strComponentName, false))
        {
          m_InfoMessage = new CInfoMessage(m_ConfigManager.LastError, CInfoMessage.EMessageType.Error);
          if(this.m_ConfigManager.LastErrorType == ConfigManager.ErrorType.Timeout)
          {
            this.m_InfoMessage.ErrorType = ConfigControl.CInfoMessage.EErrorType.ConfigTimeout;
          }
          return false;
        }
      }

      return true;
    }

    protected bool UpdateMemberSettings()
    {
      // Validates and writes.
      return UpdateMemberSettings(true);
    }

    protected bool UpdateMemberSettings(bool bValidateAndUpdateConfig)
    {
      // Copies posted values into the list member named by the list and id form fields and
      // validates them; with bValidateAndUpdateConfig true it also writes the configuration and
      // raises AfterAddNewListMember. A post for another component returns true untouched.
      if (GetRequestParameter(RequestParameters.COMPONENT) != m_strComponentName)
      {
        return true;
      }

      string strListName = GetRequestParameter(RequestParameters.LIST);

      int nMemberID = GetRequestParameterInt(RequestParameters.ID);
      bool bAllValuesValid = true;

      ConfigItemList configItemList = m_ConfigManager.GetConfigItemList(m_strComponentName, strListName, false);
      if (configItemList == null)
      {
        m_InfoMessage = new CInfoMessage(m_ConfigManager.LastError, CInfoMessage.EMessageType.Error);
        if(this.m_ConfigManager.LastErrorType == ConfigManager.ErrorType.Timeout)
        {
          this.m_InfoMessage.ErrorType = ConfigControl.CInfoMessage.EErrorType.ConfigTimeout;
        }
        return false;
      }

      ConfigItemListMember configListMemberToEdit = null;
      // Id -1 is the new member. It is reused if a sub-list action already created it; otherwise
      // it is created and inserted under -1 into the list object from the manager before the
      // write.
      if (nMemberID == -1)    // new member
      {
        if (configItemList.Members.ContainsKey(nMemberID))
        {
          configListMemberToEdit = (ConfigItemListMember)configItemList.Members[nMemberID];
        }
        else
        {
          configListMemberToEdit = new ConfigItemListMember(configItemList);
          configItemList.Members.Add(-1, configListMemberToEdit);
        }
      }
      else
      {
        configListMemberToEdit = m_ConfigManager.GetConfigItemListMember(m_strComponentName, strListName, nMemberID, false);
        if (configListMemberToEdit == null)
        {
          m_InfoMessage = new CInfoMessage(m_ConfigManager.LastError, CInfoMessage.EMessageType.Error);
          if(this.m_ConfigManager.LastErrorType == ConfigManager.ErrorType.Timeout)
          {
            this.m_InfoMessage.ErrorType = ConfigControl.CInfoMessage.EErrorType.ConfigTimeout;
          }
          return false;
        }
      }

      string[] idsOfVisibleConfigItems = GetRequestParameter(ID_CONFIGITEMS_HIDDEN_FIELD).Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
      foreach (ConfigItemBase itemMeta in configItemList.ListDescriptor.Values)
      {
        string strValue;

        if (itemMeta.ValueType == ConfigItemBase.ValueTypes.List)
        {
          // List-typed items are not read from the form here; their sub-list, already updated by
          // HandleConfigParamSubListActions, is validated as a whole.
          ConfigItemList configSubList = configListMemberToEdit.GetValueAsConfigItemList(itemMeta.Name);
          string strResultText;
          bAllValuesValid = bAllValuesValid && CheckValidityOfValue(configSubList, out strResultText);
        }
        else
        {
          bool configItemWasVisible = Array.IndexOf(idsOfVisibleConfigItems, string.Format(ID_CONFIGITEM_TABLE_ROW, itemMeta.Name)) != -1;
          // Fields that were not on screen keep their value, a missing one gets the default or an
          // empty string, and none of them is validated.
          if (!configItemWasVisible)
          {
            if (configListMemberToEdit.GetValue(itemMeta.Name) == null)
            {
              if (itemMeta.DefaultValue == null)
              {
                configListMemberToEdit.SetValue(itemMeta.Name, "");
              }
              else
              {
                configListMemberToEdit.SetValue(itemMeta.Name, itemMeta.DefaultValue);
              }
            }
            continue;
          }

          strValue = GetRequestParameter(itemMeta.Name);
          if (itemMeta.ValueType == ConfigItemBase.ValueTypes.Boolean)
          {
            // Presence means 1 only for booleans that can be shown; a hidden boolean without
            // WebShowFormats keeps the raw posted value.
            if ((itemMeta.ShowFormat != WebShowFormat.ShowFormats.Unvisible) || (itemMeta.WebShowFormats.Length > 0))
            {
              strValue = (strValue != null) ? "1" : "0";
            }
          }

          if (strValue != null)
          {
            if (itemMeta.ValueType == ConfigItemBase.ValueTypes.Flags)
            {
              // Multi-select posts arrive comma-joined, so 1,4 becomes 5.
              strValue = ConvertToFlags(strValue);
            }

            if ((itemMeta.ApplicableShowFormat & WebShowFormat.ShowFormats.Password) ==
              WebShowFormat.ShowFormats.Password)
            {
              // An empty password or the unchanged DEFAULT_PWD text keeps the stored password.
              if (strValue == "" ||
                  strValue.Equals(DEFAULT_PWD) == true)
              {
                strValue = configListMemberToEdit.GetValue(itemMeta.Name);
              }
            }

            if (this.CorrectEmptyIntegerValues && itemMeta.ValueType == ConfigItemBase.ValueTypes.Integer)
            {
              if (strValue == null)
              {
                strValue = "";
              }

              strValue = strValue.Trim();
              if (string.IsNullOrEmpty(strValue) && !string.IsNullOrEmpty(itemMeta.DefaultValue))
              {
                strValue = itemMeta.DefaultValue;
              }
            }
            configListMemberToEdit.SetValue(itemMeta.Name, strValue);
          }
          else if (configListMemberToEdit.GetValue(itemMeta.Name) == null)
          {
            // Nothing posted and nothing stored: the default or an empty string is stored.
            if (itemMeta.DefaultValue == null)
            {
              configListMemberToEdit.SetValue(itemMeta.Name, "");
            }
            else
            {
              configListMemberToEdit.SetValue(itemMeta.Name, itemMeta.DefaultValue);
            }
          }

          if ((itemMeta.ShowFormat & WebShowFormat.ShowFormats.ReadOnly) == 0)
          {
            // ReadOnlyOnModify fields are validated with the stored value, since on an existing
            // member such a field is shown as a label and not posted.
            if ((itemMeta.ShowFormat & WebShowFormat.ShowFormats.ReadOnlyOnModify) == WebShowFormat.ShowFormats.ReadOnlyOnModify)
            {
              strValue = configListMemberToEdit.GetValue(itemMeta.Name);
            }
            string strResultText;
            bAllValuesValid = bAllValuesValid && CheckValidityOfValue(itemMeta, strValue, out strResultText);
          }
        }
      }

      // The sub-list path stops here and returns validity without writing or setting messages.
      if (!bValidateAndUpdateConfig)
      {
        return bAllValuesValid;
      }

      if (bAllValuesValid)
      {
        if (!m_ConfigManager.UpdateConfiguration(m_strComponentName, false))
        {
          m_InfoMessage = new CInfoMessage(m_ConfigManager.LastError, CInfoMessage.EMessageType.Error);
          if(this.m_ConfigManager.LastErrorType == ConfigManager.ErrorType.Timeout)
          {
            this.m_InfoMessage.ErrorType = ConfigControl.CInfoMessage.EErrorType.ConfigTimeout;
          }
          return false;
        }else
        {
          if (this.m_AfterAddNewListMemberHandler != null)
          {
            this.m_AfterAddNewListMemberHandler(configListMemberToEdit);
          }
        }
      }
      else
      {
        // Invalid values leave the member in memory with the posted values and set the generic
        // error; the edit form is then redrawn with icons.
        m_InfoMessage = new CInfoMessage(StringTable.ERROR_INVALID_VALUES, CInfoMessage.EMessageType.Error);
      }

      return bAllValuesValid;
    }

    protected string ConvertToFlags(string strValue)
    {
      // Empty entries are dropped before combining.
      string[] astrInterVals = strValue.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
      return ConvertToFlags(astrInterVals);
    }

    protected string ConvertToFlags(string[] astrValues)
    {
      // ORs every entry that parses as an integer and skips the rest: 1, x and 4 give 5, and no
      // entries give 0.
      int nSumme = 0;
      foreach (string strInterval in astrValues)
      {
        try
        {
          int nInterval = int.Parse(strInterval);
          nSumme = nSumme | nInterval;
        }
        catch (FormatException)
        {
        }
      }

      return Convert.ToString(nSumme);
    }

    protected string ConvertToOrderedList(string strStringList)
    {
      // at the moment, just semicola as separator will be allowed, change delimiter
      strStringList = strStringList.Replace(",", ";");
      // A separator is always appended: a,b becomes a;b; and an empty string becomes a single
      // semicolon.
      strStringList = strStringList + ";";
      return strStringList;
    }

    protected bool CheckValidityOfValue(ConfigItemList configSubList, out string strResultText)
    {
      // Checks every member of the sub-list, stopping at the first invalid one, whose message is
      // returned.
      strResultText = StringTable.VALIDITY_OK;

      foreach (ConfigItemListMember member in configSubList.Members.Values)
      {
        if (!CheckValidityOfValue(configSubList.ListDescriptor.Values, member, out strResultText))
        {
          return false;
        }
      }

      // everything is okay
      return true;
    }

    protected bool CheckValidityOfValue(IEnumerable<ConfigItemBase> configSubListDescriptor, ConfigItemListMember member, out string strResultText)
    {
      // Stops at the first field that fails and returns its message.
      strResultText = StringTable.VALIDITY_OK;

      foreach (ConfigItemBase subItemMeta in configSubListDescriptor)
      {
        if (!CheckValidityOfValue(subItemMeta, member.GetValue(subItemMeta.Name), out strResultText))
        {
          return false; // invalid value
        }
      }

      // everything is okay
      return true;
    }

    protected bool CheckValidityOfValue(ConfigItemBase itemMeta, string strValue, out string strResultText)
    {
      // Messages without the field name.
      return CheckValidityOfValue(itemMeta, strValue, out strResultText, false);
    }

    protected bool CheckValidityOfValue(ConfigItemBase itemMeta, string strValue, out string strResultText, bool bResultTextWithFieldName)
    {
      // Returns whether a value fits the item's type and constraints and puts a StringTable
      // message into strResultText; with bResultTextWithFieldName the message names the field.
      // Null is checked as an empty string.
      if (strValue == null)
      {
        strValue = "";
      }

      strResultText = StringTable.VALIDITY_OK;

      if (itemMeta.ValueType == ConfigItemBase.ValueTypes.Boolean)
      {
        // Booleans accept only 0 and 1, even when empty, since this test comes before the empty
        // check.
        if (strValue == "0" || strValue == "1")
        {
          return true;
        }
        strResultText = bResultTextWithFieldName ?
          string.Format(StringTable.VALIDITY_FIELD_OUT_OF_RANGE, itemMeta.Display) :
          StringTable.VALIDITY_OUT_OF_RANGE;
        return false;
      }

      if (strValue == "")
      {
        // An empty value fails only for mandatory items, including those hidden by default but
        // mandatory through their first WebShowFormat; otherwise it passes every type check.
        if ((((itemMeta.ShowFormat & WebShowFormat.ShowFormats.Mandatory) == WebShowFormat.ShowFormats.Mandatory) ||
                       (itemMeta.ShowFormat == WebShowFormat.ShowFormats.Unvisible && itemMeta.WebShowFormats.Length > 0 && (itemMeta.WebShowFormats[0].Visibility & WebShowFormat.ShowFormats.Mandatory) == WebShowFormat.ShowFormats.Mandatory)))
        {
          strResultText = bResultTextWithFieldName ?
            string.Format(StringTable.VALIDITY_FIELD_EMPTY, itemMeta.Display) :
            StringTable.VALIDITY_EMPTY;
          return false;
        }
        return true;
      }

      if (itemMeta.ValueType == ConfigItemBase.ValueTypes.DateTime)
      {
        DateTime dtTemp;
        // DateTime.TryParse uses the current culture; the message shows yyyy-MM-dd HH:mm:ss as the
        // expected form.
        if (!DateTime.TryParse(strValue, out dtTemp))
        {
          strResultText = bResultTextWithFieldName ?
            string.Format(StringTable.VALIDITY_FIELD_NOT_A_DATE_TIME, itemMeta.Display, "yyyy-MM-dd HH:mm:ss") :
            string.Format(StringTable.VALIDITY_NOT_A_DATE_TIME, "yyyy-MM-dd HH:mm:ss");
          return false;
        }
        return true;
      }

      if (itemMeta.ValueType == ConfigItemBase.ValueTypes.Double ||
          itemMeta.ValueType == ConfigItemBase.ValueTypes.Double)
      {
        double dTemp;
        // A dot is replaced by the current culture's currency decimal separator before parsing, so
        // 1.5 reads as one and a half under a culture whose separator is a comma. Below MinValue
        // gives the minimum message; above MaxValue gives the min-max message.
        if (!double.TryParse(strValue.Replace(".", CultureInfo.CurrentCulture.NumberFormat.CurrencyDecimalSeparator), out dTemp))
        {
          strResultText = bResultTextWithFieldName ?
            string.Format(StringTable.VALIDITY_FIELD_NOT_A_NUMBER, itemMeta.Display):
            StringTable.VALIDITY_NOT_A_NUMBER;
          return false;
        }
        if (dTemp < itemMeta.MinValue)
        {
          strResultText = bResultTextWithFieldName ?
            string.Format(StringTable.VALIDITY_FIELD_OUT_OF_RANGE_MIN, itemMeta.Display, itemMeta.MinValue) :
            string.Format(StringTable.VALIDITY_OUT_OF_RANGE_MIN, itemMeta.MinValue);
          return false;
        }
        if (dTemp > itemMeta.MaxValue)
        {
          strResultText = bResultTextWithFieldName ?
            string.Format(StringTable.VALIDITY_FIELD_OUT_OF_RANGE_MINMAX, itemMeta.Display, itemMeta.MinValue, itemMeta.MaxValue) :
            string.Format(StringTable.VALIDITY_OUT_OF_RANGE_MINMAX, itemMeta.MinValue, itemMeta.MaxValue);
          return false;
        }
        return true;
      }

      if (itemMeta.ValueType == ConfigItemBase.ValueTypes.Integer)
      {
        try
        {
          // long.MaxValue has 19 digits, so values of up to 18 characters are parsed whole and
          // compared with the limits; for example -5 with MinValue 0 fails with the minimum
          // message.
          int nMaxRezLength = long.MaxValue.ToString().Length - 1;
          if (strValue.Length > nMaxRezLength)
          {
            // Longer strings pass only if the item's range covers all of long; they are then
            // checked in leading 18-character chunks, and a parse exception reports the value as
            // not a number.
            if (!(itemMeta.MaxValue >= long.MaxValue && itemMeta.MinValue <= long.MinValue))
            {
              strResultText = bResultTextWithFieldName ?
                    string.Format(StringTable.VALIDITY_FIELD_OUT_OF_RANGE_MINMAX, itemMeta.Display, itemMeta.MinValue, itemMeta.MaxValue) :
                    string.Format(StringTable.VALIDITY_OUT_OF_RANGE_MINMAX, itemMeta.MinValue, itemMeta.MaxValue);
              return false;
            }
            while (strValue.Length > nMaxRezLength)
            {
              // as the minimum and maximum values are specified as LONG, we need to check if the overall range of LONG is actually chosen
              // therefore we will use the maximum allowed resolution of LONG (first 18 digits) and compare wheter all characters in string 'strValue' are numbers ('TryParse()')
              long.Parse(strValue.Substring(0, nMaxRezLength));
              strValue = strValue.Substring(nMaxRezLength);
            }
          }
          else
          {
            long nTemp = long.Parse(strValue);
            if (nTemp < itemMeta.MinValue)
            {
              strResultText = bResultTextWithFieldName ?
                    string.Format(StringTable.VALIDITY_FIELD_OUT_OF_RANGE_MIN, itemMeta.Display, itemMeta.MinValue) :
                    string.Format(StringTable.VALIDITY_OUT_OF_RANGE_MIN, itemMeta.MinValue);
              return false;
            }
            if (nTemp > itemMeta.MaxValue)
            {
              strResultText = bResultTextWithFieldName ?
                    string.Format(StringTable.VALIDITY_FIELD_OUT_OF_RANGE_MINMAX, itemMeta.Display, itemMeta.MinValue, itemMeta.MaxValue) :
                    string.Format(StringTable.VALIDITY_OUT_OF_RANGE_MINMAX, itemMeta.MinValue, itemMeta.MaxValue);
              return false;
            }
          }
        }
        catch (Exception)
        {
          // Any parse failure, including overflow and a lone minus sign, reports the value as not
          // a number.
          strResultText = bResultTextWithFieldName ?
            string.Format(StringTable.VALIDITY_FIELD_NOT_A_NUMBER, itemMeta.Display) :
            StringTable.VALIDITY_NOT_A_NUMBER;
          return false;
        }
        return true;
      }

      if (itemMeta.ValueType == ConfigItemBase.ValueTypes.String ||
          itemMeta.ValueType == ConfigItemBase.ValueTypes.Email ||
          itemMeta.ValueType == ConfigItemBase.ValueTypes.XML)
      {
        if (strValue == "")
        {
          return true;
        }

        // Double quotes and ampersands are refused only for free-text items: not when predefined
        // values exist, not for XML and not for passwords.
        if (itemMeta.Values == null || itemMeta.Values.Length == 0)
        {
          if (itemMeta.ValueType != ConfigItemBase.ValueTypes.XML &&
              (itemMeta.ApplicableShowFormat & WebShowFormat.ShowFormats.Password) == 0)
          {
            if (strValue.IndexOfAny(this.UNSUPPORTED_CONFIG_VALUE_CHARACTERS) >= 0)
            {
              string strVisibleUnsupportedCharTemp = "";
              foreach (char chTemp in this.UNSUPPORTED_CONFIG_VALUE_CHARACTERS)
              {
                if (strVisibleUnsupportedCharTemp.Length > 0)
                {
                  strVisibleUnsupportedCharTemp += " ";
                }
                strVisibleUnsupportedCharTemp += chTemp.ToString();
              }

              strResultText = bResultTextWithFieldName ?
                string.Format(StringTable.VALIDITY_FIELD_UNSUPPORTED_CHARACTERS, itemMeta.Display, strVisibleUnsupportedCharTemp) :
                string.Format(StringTable.VALIDITY_UNSUPPORTED_CHARACTERS, strVisibleUnsupportedCharTemp);
              return false;
            }
          }
        }

        // With UnicodeService false, text with characters outside the code page is refused.
        if (!this.UnicodeService)
        {
          UnicodeHelper uHelp = new UnicodeHelper();
          if (uHelp.ContainsStringNonCodepageChars(strValue))
          {
            strResultText = bResultTextWithFieldName ?
              string.Format(StringTable.VALIDITY_FIELD_UNSUPPORTED_UNICODE_CHARACTERS, itemMeta.Display) :
              StringTable.VALIDITY_UNSUPPORTED_UNICODE_CHARACTERS;
            return false;
          }
        }

        if (itemMeta.ValueType == ConfigItemBase.ValueTypes.String)
        {
          // A positive Maxlength caps the length: with 10, an 11-character string fails.
          if (itemMeta.Maxlength > 0 && strValue.Length > itemMeta.Maxlength)
          {
            strResultText = bResultTextWithFieldName ?
              string.Format(StringTable.VALIDITY_FIELD_LENGTH_EXCITED, itemMeta.Display, itemMeta.Maxlength) :
              string.Format(StringTable.VALIDITY_LENGTH_EXCITED, itemMeta.Maxlength);
            return false;
          }
          return true;
        }

        if (itemMeta.ValueType == ConfigItemBase.ValueTypes.Email)
        {
          // verify valid email format
          int nPosAt = strValue.IndexOf('@');
          int nTemp1 = 0;
          int nTemp2 = 0;
          // Only the position of the first at sign is checked, which must have at least one
          // character before and after it: a@b passes, while @b and a@ fail.
          if (nPosAt > 0)
          {
            nTemp1 = strValue.Substring(0, nPosAt).Length;
          }
          if (nPosAt > 0 && strValue.Length - 1 > nPosAt)
          {
            nTemp2 = strValue.Substring(nPosAt + 1).Length;
          }
          if (nTemp1 > 0 && nTemp2 > 0)
          {
            return true;
          }
          strResultText = bResultTextWithFieldName ?
            string.Format(StringTable.VALIDITY_FIELD_EMAIL_FORMAT_INCORRECT, itemMeta.Display) :
            StringTable.VALIDITY_EMAIL_FORMAT_INCORRECT;
          return false;
        }

        if (itemMeta.ValueType == ConfigItemBase.ValueTypes.XML)
        {
          CXMLMessage xmlMessage = new CXMLMessage();
          // XML values are valid when CXMLMessage accepts them through SetXml.
          if (!xmlMessage.SetXml(strValue))
          {
            strResultText = bResultTextWithFieldName ?
              string.Format(StringTable.VALIDITY_FIELD_XML_FORMAT_INCORRECT, itemMeta.Display) :
              StringTable.VALIDITY_XML_FORMAT_INCORRECT;
            return false;
          }

          return true;
        }
      }

      // Non-empty Flags, OrderedList and ListRef values are accepted without further checks.
      if (itemMeta.ValueType == ConfigItemBase.ValueTypes.Flags)
      {
        return true;
      }

      if (itemMeta.ValueType == ConfigItemBase.ValueTypes.OrderedList)
      {
        return true;
      }

      if (itemMeta.ValueType == ConfigItemBase.ValueTypes.ListRef)
      {
        return true;
      }

      // Any value type not handled above is reported invalid, with the OK text left in
      // strResultText.
      return false;
    }

  }
}
