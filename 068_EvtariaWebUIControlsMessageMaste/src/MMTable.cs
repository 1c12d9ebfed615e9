/*
 * Builds an ASP.NET table that pages, sorts and batch-selects records, adding footer controls and
 * a drop-down action menu around rows that callers supply. A page passes itself to the
 * constructor, or lets OnInit run, so InitPage can create the additional menu, put script and
 * style includes into the page head and read the "page" request value into Paging. Callers then
 * add a header through AddSortHeader and data rows through AddRow. At render time RenderControl
 * can first draw the description header and register the auto-refresh startup scripts.
 * RenderContents then appends footer rows in one of two layouts, chosen by the static OldXspStyle
 * flag, and RenderAdditionalControls fills and draws the menu. Static settings are shared by every
 * instance, sort and paging state travel in request parameters, and the selected tag lives in
 * session state keyed by the table ID.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;
using System.Collections.Generic;

using Evtaria.Database;
using Evtaria.Web.UI.Controls.DropDownMenu;
using Evtaria.Web.Helper;
using Evtaria.Web.Http;

namespace Evtaria.Web.UI.Controls.MessageMasterTable
{
	/// <summary>
	/// Table subclass whose footer and menu are built lazily at render time from
	/// TableControlsToAppend, so flags and URLs may be changed freely until rendering starts.
	/// </summary>
	[DefaultProperty("Text")]
	[ToolboxData("<{0}:MMTable runat=server></{0}:MMTable>")]	
	public class MMTable : Table
	{
		#region Public Constants
		/// <summary>
		/// Query fragment that UrlOnAdd and the inline add links append to the current path to form
		/// the create link when no explicit add URL is set.
		/// </summary>
		public const string GET_PARAM_ON_ADD		= "action=add";
		/// <summary>
		/// Request key that AddSortHeader writes a header cell's orderID into, and that OrderBy
		/// reads back on the following request.
		/// </summary>
		public const string GET_PARAM_KEY_ON_SORT	= "sort";
		/// <summary>
		/// Request key for sort direction: OrderAsc is true only when its value is exactly "true",
		/// and AddSortHeader toggles it by adding or removing the key.
		/// </summary>
		public const string GET_PARAM_KEY_SORT_ASC	= "asc";
		/// <summary>
		/// Header cells carrying a non-empty value under this attribute become sort links in
		/// AddSortHeader; cells without it stay plain text.
		/// </summary>
		public const string TABLECELL_ATTRIBUTE_ORDERID = "orderID";
		/// <summary>
		/// Default IDs for the delete, save and send controls; the delete ID is also the form key
		/// that AddTableControls checks to tell whether a delete was posted.
		/// </summary>
		public const string BUTTON_DELETE_NAME = "DeleteButton";
		public const string BUTTON_SAVE_NAME   = "SaveButton";
		public const string BUTTON_SEND_NAME   = "SendButton";
		#endregion

		#region Static Members
		/// <summary>
		/// Static, so one setting governs every table in the application: it picks the footer
		/// layout in RenderContents and decides which items CreateAdditionalMenu puts in the menu.
		/// </summary>
		private static bool g_bOldXspStyle							= true;
		/// <summary>
		/// Interval passed to the client reload scripts; the AutoRefreshInterval setter never lets
		/// it drop below 1000.
		/// </summary>
		private static int g_nAutoRefreshInterval					= 5000;
		/// <summary>
		/// Only read by the instance field initializer, so a change affects tables constructed
		/// afterwards and not existing ones.
		/// </summary>
		private static string g_strAdditionalMenuID                 = "";
		#endregion

		#region Enums
		/// <summary>
		/// Bit flags combined with |; every check in this class masks with &amp; and compares
		/// against the single flag.
		/// </summary>
		[Flags]
		public enum TableControls
		{
			NoControls				= 0,
			CheckboxSelectAll		= 1 << 0,
			DeleteButton			= 1 << 1,
			AddButton				= 1 << 2,
			RefreshButton			= 1 << 3,
			SaveButton				= 1 << 4,
			BackButton				= 1 << 5,
			SendButton				= 1 << 6,
			CloseButton				= 1 << 7,
			MenuAdditionalControls	= 1 << 8,
			/// <summary>
			/// All covers only the eight button and checkbox bits; MenuAdditionalControls and the
			/// later bits must be added separately.
			/// </summary>
			All						= CheckboxSelectAll | DeleteButton | AddButton | RefreshButton | SaveButton | BackButton | SendButton | CloseButton,
			Menu = 1 << 9,
			Pager = 1 << 10,
			ShowOnlyAdditionalMenu = 1 << 11,
			Title = 1 << 12,
		};
		#endregion

		#region Properties
		/// <summary>
		/// Static switch between the older two-row footer with inline buttons and the newer
		/// single-cell footer that moves most buttons into the menu.
		/// </summary>
		public static bool OldXspStyle
		{
			get { return g_bOldXspStyle; }
			set { g_bOldXspStyle = value; }
		}

		/// <summary>
		/// Shared by all tables; the value reaches the page only through the InitReloadTimer and
		/// InitCheckbox scripts built in RenderControl.
		/// </summary>
		public static int AutoRefreshInterval 
		{
			get { return g_nAutoRefreshInterval; }
			set 
			{
				g_nAutoRefreshInterval = value;
				// Clamp: setting 500 stores 1000, while setting 7000 stores 7000 unchanged.
				if (g_nAutoRefreshInterval < 1000) g_nAutoRefreshInterval = 1000;
			}
		}

		/// <summary>
		/// Using that the delete all checkbox can be dis- or enabled
		/// </summary>
		public bool EnableDeleteAll
		{
			// Copied to the Enabled property of the select-all checkbox in both footer layouts, so
			// a false value renders it disabled rather than hiding it.
			get { return this.m_bEnableDeleteAll; }
			set { this.m_bEnableDeleteAll = value; }
		}

		/// <summary>
		/// Default menu CSS id, copied into each instance when it is constructed.
		/// </summary>
		public static string DefaultAdditionalMenuID 
		{
			get { return g_strAdditionalMenuID; }
			set { g_strAdditionalMenuID = value; }
		}

		/// <summary>
		/// The css class for the select all checkbox
		/// </summary>
		public string CssClassSelectAll
		{
			get { return m_strCssClassSelectAll; }
			set { m_strCssClassSelectAll = value; }
		}

		#endregion
		#region Members
		/// <summary>
		/// if set to false the select all checkbox will be disabled
		/// </summary>
		private bool     m_bEnableDeleteAll      = true;
		/// <summary>
		/// css class for the select all checkbox
		/// </summary>
		private string   m_strCssClassSelectAll  = "Check";

		/// <summary>
		/// Each standard menu item is created once per table and reused; the MenuItem properties
		/// refresh its image, URL or ID on every read, and RenderAdditionalControls compares menu
		/// entries against these same instances.
		/// </summary>
		private DDMenuItem m_menuItemAdd			= new DDMenuItem();
		private DDMenuItem m_menuItemDelete			= new DDMenuItem();
		private DDMenuItem m_menuItemRefresh		= new DDMenuItem();
		private DDMenuItem m_menuItemSave			= new DDMenuItem();
		private DDMenuItem m_menuItemSend			= new DDMenuItem();
		private DDMenuItem m_menuItemBack			= new DDMenuItem();
		private DDMenuItem m_menuItemClose			= new DDMenuItem();

		/// <summary>
		/// Used only while UrlOnAdd has not yet produced a value; once UrlOnAdd has cached a URL,
		/// later changes here no longer affect it.
		/// </summary>
		private string m_strParamsOnAdd               = GET_PARAM_ON_ADD;
		private string m_strParamsOnAddAdditional     = String.Empty;
		private string m_strParamsOnNavigate    = String.Empty;
		private string m_strParamsOnRefresh    = String.Empty;

		private string m_strDeleteButtonName		= BUTTON_DELETE_NAME;
		private string m_strSaveButtonName			= BUTTON_SAVE_NAME;
		private string m_strSendButtonName			= BUTTON_SEND_NAME;

		/// <summary>
		/// Default client handler for the select-all checkbox, used only while no row has been
		/// added with its own checkbox.
		/// </summary>
		private string m_strSelectAllOnClickHandler	= CHECKBOX_SELECTALL_ONCLICK_HANDLER;
		private string m_strCheckBoxSelectAllName	= CHECKBOX_SELECTALL_NAME;
		private string m_strStyleSheet				= string.Empty;

		private bool   m_bIncludeDescriptionHeaderStyleSheet = true;
		
		private	long	m_lLastPageIndex			= -1;
		private string m_strUrlOnRefresh            = String.Empty;
		private string m_strUrlOnBack               = "javascript:history.back()";
		private string m_strUrlOnClose              = "javascript:self.close()";
		private string m_strUrlOnAdd                = String.Empty;
		private string m_strMessageOnEmptyTable     = String.Empty;

		/// <summary>
		/// Starts as no controls; RenderEmptyTableInformation narrows it in place, which also
		/// changes what the menu shows later in the same render.
		/// </summary>
		private TableControls m_ControlsToAppend    = 0;

		/// <summary>
		/// Created on first use by the Paging property; PageIndex and LastPageIndex read and write
		/// through it.
		/// </summary>
		private DataPaging m_paging = null;

		private DescriptionHeader m_DescriptionHeader = null;

		/// <summary>
		/// Stays null until InitPage runs with a page available; until then AddAdditionalMenuItem
		/// drops items and RenderAdditionalControls renders nothing.
		/// </summary>
		private DDMenuControl m_menuAdditionalControls = null;

		/// <summary>
		/// Turns true as soon as AddRow inserts a row checkbox, which switches the select-all
		/// checkbox to the CheckDiffCheckboxes handler scoped to this instance's name.
		/// </summary>
		private bool   m_bIndividualCheckBoxName	  = false;
		/// <summary>
		/// Filled in the constructor with this instance's hash code; it forms the middle part of
		/// every row checkbox ID and of the scoped select-all ID.
		/// </summary>
		private string m_strIndividualCheckBoxName    = string.Empty;

		const string CSS_CLASS_TD_EMPTYINFO					= "EmptyTable";
		/// <summary>
		/// Copied from the static default at construction; the AdditionalMenuID setter also pushes
		/// a new value to an existing menu.
		/// </summary>
		private string   m_strAdditionalMenuID                = g_strAdditionalMenuID;  //css id for the DDMenu at additional controls
		private string   m_strCssClassEmptyTableCell          = CSS_CLASS_TD_EMPTYINFO; //css class for the table cell of the empty info

		#region Image Urls
		/// <summary>
		/// Image URLs start null; both the setters and AddFileIncludesToPage pass each field by ref
		/// to UpdateFileUrlForInclude with its embedded resource name, so the helper may replace
		/// the stored value.
		/// </summary>
		private string	m_strImageUrlAdd = null;
		private string	m_strImageUrlDelete = null;
		private string	m_strImageUrlSave = null;
		private string	m_strImageUrlBack = null;
		private string	m_strImageUrlClose = null;
		private string	m_strImageUrlNavLeft = null;
		private string	m_strImageUrlNavLeft2 = null;
		private string	m_strImageUrlNavRight = null;
		private string	m_strImageUrlNavRight2 = null;
		private string	m_strImageUrlRefresh = null;
		private string	m_strImageUrlSend = null;
		#endregion
		#region Ressource files
		/// <summary>
		/// Embedded resource names handed to WebResourceHelper to resolve the image URLs.
		/// </summary>
		private const string RESSOURCE_IMAGE_ADD					= "Evtaria.Web.UI.Controls.MessageMasterTable.images.add.gif";
		private const string RESSOURCE_IMAGE_DEL					= "Evtaria.Web.UI.Controls.MessageMasterTable.images.delete.gif";
		private const string RESSOURCE_IMAGE_SAVE					= "Evtaria.Web.UI.Controls.MessageMasterTable.images.save.gif";
		private const string RESSOURCE_IMAGE_BACK					= "Evtaria.Web.UI.Controls.MessageMasterTable.images.back.gif";
		private const string RESSOURCE_IMAGE_CLOSE					= "Evtaria.Web.UI.Controls.MessageMasterTable.images.close.gif";
		private const string RESSOURCE_IMAGE_NAVLEFT				= "Evtaria.Web.UI.Controls.MessageMasterTable.images.navleft.gif";
		private const string RESSOURCE_IMAGE_NAVLEFT2				= "Evtaria.Web.UI.Controls.MessageMasterTable.images.navleft2.gif";
		private const string RESSOURCE_IMAGE_NAVRIGHT				= "Evtaria.Web.UI.Controls.MessageMasterTable.images.navright.gif";
		private const string RESSOURCE_IMAGE_NAVRIGHT2				= "Evtaria.Web.UI.Controls.MessageMasterTable.images.navright2.gif";
		private const string RESSOURCE_IMAGE_REFRESH				= "Evtaria.Web.UI.Controls.MessageMasterTable.images.refresh.gif";
		private const string RESSOURCE_IMAGE_SEND					= "Evtaria.Web.UI.Controls.MessageMasterTable.images.mail_forward.gif";

		/// <summary>
		/// The style sheet resource is only considered when CssClass is empty, which is not the
		/// case by default because the constructor sets the standard class.
		/// </summary>
		private const string RESSOURCE_STYLESHEET					= "Evtaria.Web.UI.Controls.MessageMasterTable.styles.MessageMasterTable.css";
		private const string RESSOURCE_SCRIPT						= "Evtaria.Web.UI.Controls.MessageMasterTable.scripts.JScript.js";
		#endregion
			
		/// <summary>
		/// Assigned to CssClass in the constructor; because of this, AddFileIncludesToPage skips
		/// the style sheet include unless a caller clears CssClass before InitPage runs.
		/// </summary>
		private const string CSS_STANDARD_CLASS						= "StandardTableStyle";
		private const string CHECKBOX_SELECTALL_NAME				= "chk_SelectAll";
		private const string CHECKBOX_SELECTALL_ONCLICK_HANDLER		= "CheckCheckboxes()";
		/// <summary>
		/// Row checkbox IDs take the form base_hash_recordID: with hash 12345 and record "42" the
		/// ID is "chkItem_12345_42", and GetIDFromIndividualCheckBox returns 42 from it.
		/// </summary>
		private const string CHECKBOXES_BASE_NAME					= "chkItem";
		private const string CHECKBOXES_SELECT_ALL_BASE_NAME		= "chkSelectAll";

		/// <summary>
		/// Client element IDs refreshed together; each pass through the auto-refresh branch of
		/// RenderControl inserts the table's ClientID and the header's content ID in front of the
		/// IDs the caller added.
		/// </summary>
		private List<string> m_listIDsToAutoRefresh = new List<string>();
		private bool   m_bIsAutoRefreshEnabled                      = false;
		private bool   m_bPostOnPagingNavigation                    = false;

		#region Properties
		/// <summary>
		/// Reassigns the item's image and URL on every read, starting again from UrlOnAdd, so
		/// ParamsOnAddAdditional is appended once per read rather than accumulating.
		/// </summary>
		public DDMenuItem MenuItemAdd
		{
			get 
			{
				this.m_menuItemAdd.ImageUrl   = ImageUrlAdd;
				this.m_menuItemAdd.NavigateURL = UrlOnAdd;
				if (!String.IsNullOrEmpty(m_strParamsOnAddAdditional))
					m_menuItemAdd.NavigateURL = WebIOHelper.GetInstance().AddRequestParameterToURI(m_menuItemAdd.NavigateURL, m_strParamsOnAddAdditional);
				return this.m_menuItemAdd;
			}
		}

		/// <summary>
		/// The ID comes from DeleteButtonName, and the constructor marks the item as a postback
		/// button, so it posts the form rather than navigating.
		/// </summary>
		public DDMenuItem MenuItemDelete
		{
			get
			{
				this.m_menuItemDelete.ImageUrl = ImageUrlDelete;
				this.m_menuItemDelete.ID       = DeleteButtonName;

				return this.m_menuItemDelete;
			}
		}
		
		/// <summary>
		/// Rebuilt from UrlOnRefresh, which defaults to the current path and query, with
		/// ParamsOnRefresh appended when set.
		/// </summary>
		public DDMenuItem MenuItemRefresh
		{
			get
			{
				this.m_menuItemRefresh.ImageUrl    = ImageUrlRefresh;
				this.m_menuItemRefresh.NavigateURL = UrlOnRefresh;
				if (!String.IsNullOrEmpty(this.m_strParamsOnRefresh))
					this.m_menuItemRefresh.NavigateURL = WebIOHelper.GetInstance().AddRequestParameterToURI(this.m_menuItemRefresh.NavigateURL, this.m_strParamsOnRefresh);

				return this.m_menuItemRefresh;
			}
		}

		public DDMenuItem MenuItemSave
		{
			get
			{
				this.m_menuItemSave.ImageUrl = ImageUrlSave;
				this.m_menuItemSave.ID       = SaveButtonName;

				return this.m_menuItemSave;
			}
		}

		public DDMenuItem MenuItemSend
		{
			get
			{
				this.m_menuItemSend.ImageUrl = ImageUrlSend;
				this.m_menuItemSend.ID       = SendButtonName;

				return this.m_menuItemSend;
			}
		}

		/// <summary>
		/// Back and Close navigate to javascript: URLs by default, so they act in the browser
		/// without a server round trip.
		/// </summary>
		public DDMenuItem MenuItemBack
		{
			get
			{
				this.m_menuItemBack.ImageUrl    = ImageUrlBack;
				this.m_menuItemBack.NavigateURL = UrlOnBack;

				return this.m_menuItemBack;
			}
		}

		public DDMenuItem MenuItemClose
		{
			get
			{
				this.m_menuItemClose.ImageUrl    = ImageUrlClose;
				this.m_menuItemClose.NavigateURL = UrlOnClose;

				return this.m_menuItemClose;
			}
		}
		
		/// <summary>
		/// Some more MenuItems, customizable
		/// </summary>
		public DDMenuControl AdditionalMenu
		{
			// Same object as MenuAdditionalControls; null until InitPage has run.
			get { return m_menuAdditionalControls; }
		}

		/// <summary>
		/// Parameters added to the create link (default: "action=add")
		/// </summary>
		public string ParamsOnAdd
		{
			get { return this.m_strParamsOnAdd; }
			set { this.m_strParamsOnAdd = value; }
		}

		/// <summary>
		/// The additional parameters which will pe added to the standard url after PARAM_ON_ADD (needs ? and & ticks by itself)
		/// </summary>
		public string ParamsOnAddAdditional
		{
			get { return this.m_strParamsOnAddAdditional; }
			set { this.m_strParamsOnAddAdditional = value; }
		}

		/// <summary>
		/// The additional parameters which will pe added to the standard url for navigate left, right... (needs ? and & ticks by itself)
		/// </summary>
		public string ParamsOnNavigate
		{
			get { return this.m_strParamsOnNavigate; }
			set { this.m_strParamsOnNavigate = value; }
		}

		/// <summary>
		/// The additional parameters which will be added to the refresh url (needs ? and & ticks by itself)
		/// </summary>
		public string ParamsOnRefresh
		{
			get { return this.m_strParamsOnRefresh; }
			set { this.m_strParamsOnRefresh = value; }
		}

		/// <summary>
		/// Used as the ID of the old-style delete ImageButton and of MenuItemDelete; after a
		/// postback AddTableControls reads the form under this ID to detect a delete.
		/// </summary>
		public string DeleteButtonName
		{
			get { return this.m_strDeleteButtonName; }
			set { this.m_strDeleteButtonName = value; }
		}

		public string SaveButtonName
		{
			get { return this.m_strSaveButtonName; }
			set { this.m_strSaveButtonName = value; }
		}

		public string SendButtonName
		{
			get { return this.m_strSendButtonName; }
			set { this.m_strSendButtonName = value; }
		}

		public string SelectAllOnClickHandler
		{
			get { return this.m_strSelectAllOnClickHandler; }
			set { this.m_strSelectAllOnClickHandler = value; }
		}

		public string CheckBoxSelectAllName
		{
			get { return this.m_strCheckBoxSelectAllName; }
			set { this.m_strCheckBoxSelectAllName = value; }
		}

		/// <summary>
		/// Passed by ref to UpdateFileUrlForInclude in AddFileIncludesToPage, so the stored value
		/// can be replaced by the resolved style sheet URL.
		/// </summary>
		public string StyleSheet
		{
			get { return this.m_strStyleSheet; }
			set { this.m_strStyleSheet = value; }
		}

		/// <summary>
		/// Atribute to reset the select all checkbox at page may reload cause dose not want to reset with the 'SelectAll'...function
		/// </summary>
		public bool ResetSelectAll
		{ get; set; }

		/// <summary>
		/// Read only inside AddFileIncludesToPage, which runs during InitPage; the two-argument
		/// constructor sets it before assigning Page for this reason, and setting it after InitPage
		/// has no effect.
		/// </summary>
		public bool IncludeDescriptionHeaderStyleSheet
		{
			get { return this.m_bIncludeDescriptionHeaderStyleSheet; }
			set { this.m_bIncludeDescriptionHeaderStyleSheet = value; }
		}

		public TableControls TableControlsToAppend
		{
			get { return this.m_ControlsToAppend; }
			set { this.m_ControlsToAppend = value; }
		}

		/// <summary>
		/// Falls back to the current HTTP handler when it is a Page, so the table can build URLs
		/// and read the request before it has been added to a page's control tree.
		/// </summary>
		public override Page Page
		{
			get
			{
				if (base.Page != null)
					return base.Page;

				if (System.Web.HttpContext.Current != null && System.Web.HttpContext.Current.CurrentHandler != null && System.Web.HttpContext.Current.CurrentHandler is Page)
					return System.Web.HttpContext.Current.CurrentHandler as Page;

				return null;
			}
			// The value is not stored on the control: it becomes HttpContext.Handler only when no
			// handler is set, and InitPage then resolves the page through the getter above.
			set
			{
				if (HttpContext.Current != null && HttpContext.Current.Handler == null)
					HttpContext.Current.Handler = value;

				InitPage();
			}
		}

		/// <summary>
		/// Reads Request.Params, so the value may come from the query string, the form, cookies or
		/// server variables; null when absent.
		/// </summary>
		public string OrderBy
		{
			get
			{
				return this.Page.Request.Params[MMTable.GET_PARAM_KEY_ON_SORT];
			}
		}

		/// <summary>
		/// Any value other than exactly "true", including a missing key, means descending.
		/// </summary>
		public bool OrderAsc
		{
			get
			{
				return (this.Page.Request.Params[MMTable.GET_PARAM_KEY_SORT_ASC]=="true");
			}
		}

		/// <summary>
		/// Delegates to Paging, creating it on first use; SavePageIndex sets it from the request
		/// during InitPage.
		/// </summary>
		public long PageIndex
		{
			get { return this.Paging.PageIndex; }
			set { this.Paging.PageIndex = value; }
		}
			
		public long LastPageIndex
		{
			get
			{ 
				return Paging.LastPageIndex;
			}
			set
			{
				Paging.LastPageIndex = value;
			}
		}

		/// <summary>
		/// Created on first access, so this property never returns null.
		/// </summary>
		public DataPaging Paging
		{
			get
			{
				if (m_paging == null)
					m_paging = new DataPaging();
				return m_paging;
			}
		}

		/// <summary>
		/// Created on first access, so every null check on DescriptionHeader in this class sees a
		/// non-null object.
		/// </summary>
		public DescriptionHeader  DescriptionHeader
		{
			get
			{
				if (m_DescriptionHeader == null)
					m_DescriptionHeader = new DescriptionHeader();
				return m_DescriptionHeader;
			}
		}

		/// <summary>
		/// Each image setter stores the value and then lets UpdateFileUrlForInclude map it against
		/// the matching embedded resource.
		/// </summary>
		public string ImageUrlAdd
		{
			get { return this.m_strImageUrlAdd; }
			set 
			{
				this.m_strImageUrlAdd = value;
				WebResourceHelper.GetInstance().UpdateFileUrlForInclude(ref m_strImageUrlAdd, this.GetType(), RESSOURCE_IMAGE_ADD);
			}
		}

		public string ImageUrlDelete
		{
			get { return this.m_strImageUrlDelete; }
			set 
			{ 
				this.m_strImageUrlDelete = value;
				WebResourceHelper.GetInstance().UpdateFileUrlForInclude(ref m_strImageUrlDelete, this.GetType(), RESSOURCE_IMAGE_DEL);
			}
		}

		public string ImageUrlSave
		{
			get { return this.m_strImageUrlSave; }
			set 
			{ 
				this.m_strImageUrlSave=value; 
				WebResourceHelper.GetInstance().UpdateFileUrlForInclude(ref m_strImageUrlSave, this.GetType(), RESSOURCE_IMAGE_SAVE);
			}
		}

		public string ImageUrlBack
		{
			get { return this.m_strImageUrlBack; }
			set 
			{ 
				this.m_strImageUrlBack = value;
				WebResourceHelper.GetInstance().UpdateFileUrlForInclude(ref m_strImageUrlBack, this.GetType(), RESSOURCE_IMAGE_BACK);
			}
		}

		public string ImageUrlClose
		{
			get { return this.m_strImageUrlClose; }
			set 
			{ 
				this.m_strImageUrlClose = value;
				WebResourceHelper.GetInstance().UpdateFileUrlForInclude(ref m_strImageUrlClose, this.GetType(), RESSOURCE_IMAGE_CLOSE);
			}
		}

		public string ImageUrlNavLeft
		{
			get { return this.m_strImageUrlNavLeft; }
			set 
			{
				this.m_strImageUrlNavLeft = value;
				WebResourceHelper.GetInstance().UpdateFileUrlForInclude(ref m_strImageUrlNavLeft, this.GetType(), RESSOURCE_IMAGE_NAVLEFT);
			}
		}

		public string ImageUrlNavLeft2
		{
			get { return this.m_strImageUrlNavLeft2; }
			set 
			{
				this.m_strImageUrlNavLeft2 = value;
				WebResourceHelper.GetInstance().UpdateFileUrlForInclude(ref m_strImageUrlNavLeft2, this.GetType(), RESSOURCE_IMAGE_NAVLEFT2);
			}
		}

		public string ImageUrlNavRight
		{
			get { return this.m_strImageUrlNavRight; }
			set 
			{ 
				this.m_strImageUrlNavRight = value;
				WebResourceHelper.GetInstance().UpdateFileUrlForInclude(ref m_strImageUrlNavRight, this.GetType(), RESSOURCE_IMAGE_NAVRIGHT);
			}
		}

		public string ImageUrlNavRight2
		{
			get { return this.m_strImageUrlNavRight2; }
			set 
			{ 
				this.m_strImageUrlNavRight2 = value;
				WebResourceHelper.GetInstance().UpdateFileUrlForInclude(ref m_strImageUrlNavRight2, this.GetType(), RESSOURCE_IMAGE_NAVRIGHT2);
			}
		}

		public string ImageUrlRefresh
		{
			get { return this.m_strImageUrlRefresh; }
			set 
			{ 
				this.m_strImageUrlRefresh = value;
				WebResourceHelper.GetInstance().UpdateFileUrlForInclude(ref m_strImageUrlRefresh, this.GetType(), RESSOURCE_IMAGE_REFRESH);
			}
		}

		public string ImageUrlSend
		{
			get { return this.m_strImageUrlSend; }
			set 
			{ 
				this.m_strImageUrlSend = value;
				WebResourceHelper.GetInstance().UpdateFileUrlForInclude(ref m_strImageUrlSend, this.GetType(), RESSOURCE_IMAGE_SEND);
			}
		}

		/// <summary>
		/// When the field is empty and a page is available, the first read stores the current path
		/// and query, e.g. "/list.aspx?page=2", and later reads return that stored value.
		/// </summary>
		public string UrlOnRefresh
		{
			get
			{ 
				if ((this.m_strUrlOnRefresh == null || this.m_strUrlOnRefresh == "") && this.Page != null) 
					this.m_strUrlOnRefresh = Page.Request.Url.PathAndQuery;

				return this.m_strUrlOnRefresh; 
			}
			set { this.m_strUrlOnRefresh = value; }
		}

		public string UrlOnBack
		{
			get { return this.m_strUrlOnBack; }
			set { this.m_strUrlOnBack = value; }
		}

		public string UrlOnClose
		{
			get { return this.m_strUrlOnClose; }
			set { this.m_strUrlOnClose = value; }
		}

		/// <summary>
		/// When empty, the first read with a page available builds the add URL from the current
		/// absolute path, which drops the request's query string, plus ParamsOnAdd, then keeps it
		/// in the field.
		/// </summary>
		public string UrlOnAdd
		{
			get
			{ 
				if ((this.m_strUrlOnAdd == null || this.m_strUrlOnAdd == "") && this.Page != null) 
					this.m_strUrlOnAdd = WebIOHelper.GetInstance().AddRequestParameterToURI(Page.Request.Url.AbsolutePath, this.m_strParamsOnAdd);

				return this.m_strUrlOnAdd; 
			}
			set { this.m_strUrlOnAdd = value; }
		}

		/// <summary>
		/// While non-empty, a table with fewer than two rows is replaced at render time by a single
		/// cell holding this message; the empty default leaves such a table unchanged.
		/// </summary>
		public string MessageOnEmptyTable
		{
			get { return this.m_strMessageOnEmptyTable; }
			set 
			{
				this.m_strMessageOnEmptyTable = value;
			}
		}

		public DDMenuControl MenuAdditionalControls
		{
			get { return this.m_menuAdditionalControls; }
		}

		/// <summary>
		/// Read only once, when InitPage creates the additional menu, so it must be set before
		/// InitPage runs.
		/// </summary>
		public string MenuSkinID
		{ get; set; }

		/// <summary> 
		/// String for the css id of the menu under the table
		/// </summary>
		public string AdditionalMenuID
		{
			// Updates the live menu when it already exists, so the id can be changed before or
			// after InitPage.
			get{ return m_strAdditionalMenuID ;}
			set {
				m_strAdditionalMenuID = value;
				if(m_menuAdditionalControls != null)
					m_menuAdditionalControls.CssID = m_strAdditionalMenuID;
			}
		}

		/// <summary>
		/// Sets the class name for the table cell of the empty info
		/// </summary>
		public string CssClassEmptyTableCell
		{
			get { return this.m_strCssClassEmptyTableCell; }
			set { this.m_strCssClassEmptyTableCell = value; }
		}

		/// <summary>
		/// Property to set footer row of mmtable with css class, default css "Table_FooterRow"
		/// </summary>
		public string CssClassFooterRow
		{ get; set; }

		/// <summary>
		/// Passed to the description header and decides whether the InitReloadTimer startup script
		/// is registered, so refreshing starts at page load only when this is true.
		/// </summary>
		public bool IsAutoRefreshEnabled
		{
			get { return this.m_bIsAutoRefreshEnabled; }
			set { this.m_bIsAutoRefreshEnabled = value; }
		}
		/// <summary>
		/// Callers add client element IDs to be refreshed alongside the table; RenderControl puts
		/// the table's own IDs at the front of this list.
		/// </summary>
		public List<string> ElementIDsToAutoRefresh
		{
			get { return this.m_listIDsToAutoRefresh; }
		}

		/// <summary>
		/// When true, every paging link URL is wrapped through GetCompiledRequestUrl with
		/// "MMTablePost", so navigation posts instead of following a plain link.
		/// </summary>
		public bool PostOnPagingNavigation
		{
			get { return m_bPostOnPagingNavigation; }
			set { m_bPostOnPagingNavigation = value; }
		}

		/// <summary>
		/// When true, RenderControl leaves out the additional menu and the caller must call
		/// RenderAdditionalControls itself.
		/// </summary>
		public bool UseMessageMasterTableContainer
		{ get; set; }

		/// <summary>
		/// List that contains a list of tags or strings that can be used in the table
		/// </summary>
		public List<string> Tags
		{ get; set; }

		public bool IgnoreTagInUri
		{ get; set; }
		/// <summary>
		/// the selected tag that can be used to separate a table
		/// </summary>
		public string SelectedTag
		{
			// The local starts empty, so the session value is what this getter returns; the key is
			// "mmTable_" + ID + "_SelectedTag", so tables sharing an ID share the tag, and a
			// missing entry yields an empty string.
			get 
			{
				string _strSelectedTag = string.Empty;
				if (string.IsNullOrEmpty(_strSelectedTag))
					_strSelectedTag = HttpContext.Current.Session["mmTable_" + this.ID + "_SelectedTag"] == null ? string.Empty : HttpContext.Current.Session["mmTable_" + this.ID + "_SelectedTag"] as string;
				else
					HttpContext.Current.Session["mmTable_" + this.ID + "_SelectedTag"] = _strSelectedTag;
				return _strSelectedTag;
			}
			set
			{
				// Needs a current HttpContext with session state; ResetSelectedTag stores null
				// here, which the getter turns back into an empty string.
				HttpContext.Current.Session["mmTable_" + this.ID + "_SelectedTag"] = value;
			}
		}

		/// <summary>
		/// Honoured only by the newer footer layout, which strips the MMTABLE_TAG request parameter
		/// from its paging links when this is true.
		/// </summary>
		public bool ResetSelectedTagOnPaging
		{ get; set; }

		/// <summary>
		/// ResetPageIndex if a query needs to be locked 
		/// </summary>
		public bool ResetPageIndex
		{ get; set; }
		#endregion

		/// <summary>
		/// Gives the instance its checkbox name part, loads the menu item captions from
		/// StringTable, marks save, delete and send as postback items and applies the standard CSS
		/// class.
		/// </summary>
		public MMTable() : base()
		{
			m_strIndividualCheckBoxName   = this.GetHashCode().ToString();	//the names of the checkboxes have to be unique - use the hashcode of an instance of this class

			this.m_menuItemAdd.Name		= StringTable.PAGE_TABLECONTROLS_BTN_ADD;
			this.m_menuItemDelete.Name	= StringTable.PAGE_TABLECONTROLS_BTN_DELETE;
			this.m_menuItemRefresh.Name	= StringTable.PAGE_TABLECONTROLS_BTN_REFRESH;
			this.m_menuItemSave.Name	= StringTable.PAGE_TABLECONTROLS_BTN_SAVE;
			this.m_menuItemSend.Name	= StringTable.PAGE_TABLECONTROLS_BTN_SEND;
			this.m_menuItemBack.Name	= StringTable.PAGE_TABLECONTROLS_BTN_BACK;
			this.m_menuItemClose.Name	= StringTable.PAGE_TABLECONTROLS_BTN_CLOSE;

			this.m_menuItemSave.IsPostbackButton   = true;
			this.m_menuItemDelete.IsPostbackButton = true;
			this.m_menuItemSend.IsPostbackButton   = true;

			CssClass = CSS_STANDARD_CLASS;
		}

		/// <summary>
		/// Assigning Page runs InitPage at once, so menu creation, head includes and page index
		/// reading happen during construction rather than in OnInit.
		/// </summary>
		public MMTable(Page page) : this()		//sets the Page property and all strings for buttons are announced (and a few others)
		{
			if (page == null)
				throw new ArgumentNullException("page must not be null");
			this.Page = page;
		}

		/// <summary>
		/// Sets the style sheet flag before assigning Page, because the Page setter runs InitPage,
		/// which reads that flag.
		/// </summary>
		public MMTable(System.Web.UI.Page page, bool bIncludeDescriptionHeaderStyleSheet) : this()
		{
			if (page == null)
				throw new ArgumentNullException("page must not be null");

			this.m_bIncludeDescriptionHeaderStyleSheet = bIncludeDescriptionHeaderStyleSheet;
			this.Page = page;
		}

		/// <summary>
		/// Adds a header row, using sorting tags when available, activate text format for each cell
		/// </summary>
		/// <param name="tr">row to add</param>
		/// <param name="bFormatCells">if true, the css class of first "TableCellFirst", Last "TableCellLast", other "TableCellMiddle" will apply</param>
		/// <param name="bFormatRow">if true, the css class of Row TableRowEven or TableRowOdd</param>
		public void AddSortHeader(TableRow tr, bool bFormatCells, bool bFormatRow)
		{
			// Each cell with an orderID gets a link to the current URL with sort set to that ID,
			// and the direction flipped: on "?asc=true" the link drops asc (descending), otherwise
			// it adds asc=true. Because the cell then has a child control, TableCell renders the
			// link in place of its plain Text.
			foreach (TableCell cell in tr.Cells)
			{
				string strOrderID = cell.Attributes[TABLECELL_ATTRIBUTE_ORDERID];
				if (strOrderID != null && strOrderID != "")
				{
					HyperLink hl = new HyperLink();
					hl.Text = cell.Text;
					hl.NavigateUrl = WebIOHelper.GetInstance().AddRequestParameterToURI(Page.Request.Url.PathAndQuery, MMTable.GET_PARAM_KEY_ON_SORT, strOrderID);
					if(this.OrderAsc)
						hl.NavigateUrl = WebIOHelper.GetInstance().RemoveRequestParameterFromURI(hl.NavigateUrl, MMTable.GET_PARAM_KEY_SORT_ASC);
					else
						hl.NavigateUrl = WebIOHelper.GetInstance().AddRequestParameterToURI(hl.NavigateUrl, MMTable.GET_PARAM_KEY_SORT_ASC, "true");

					cell.Controls.Add(hl);
				}
			}

			// The header goes through the same AddRow path as data rows, so when it is the first
			// row it receives the even-row class.
			this.AddRow(tr, bFormatCells, bFormatRow);
		}

		/// <summary>
		/// Adds a html row with two css properties "TableRowOdd" and "TableRowEven", also a function for each cell "TableCellFirst", "TableCellMiddle" and "TableCellLast" 
		/// </summary>
		public void AddRow(TableRow tr, bool bFormatCells, bool bFormatRow)
		{
			// Parity uses the row count before the new row is added: the first row gets
			// TableRowEven, the second TableRowOdd, and so on; the class replaces any class the
			// row already had.
			if (bFormatCells) AddTableCellFormat(tr);
			if (bFormatRow) 
			{
				if (this.Rows.Count%2 == 0)
					tr.CssClass = "TableRowEven";
				else
					tr.CssClass = "TableRowOdd";
			}
			
			Rows.Add(tr);
		}

		/// <summary>
		/// Shorthand that adds the row checkbox in its enabled state.
		/// </summary>
		public void AddRow(TableRow tr, bool bFormatCells, bool bFormatRow, string strCheckBoxID)
		{
			AddRow(tr, bFormatCells, bFormatRow, strCheckBoxID, true);
		}

		public void AddRow(TableRow tr, bool bFormatCells, bool bFormatRow, string strCheckBoxID, bool bCheckboxEnabled)
		{
			// An empty ID adds no checkbox. Otherwise a 30px checkbox cell is inserted at position
			// 0 before formatting, so that cell receives the first-cell class and the row gains
			// one column.
			if (strCheckBoxID.Length > 0)
			{
				TableCell tc = new TableCell();
				CheckBox chk = new CheckBox();
				chk.ID = CHECKBOXES_BASE_NAME + "_" + m_strIndividualCheckBoxName + "_" + strCheckBoxID;
				chk.Enabled = bCheckboxEnabled;
				tc.Controls.Add(chk);
				tc.Style.Add(HtmlTextWriterStyle.Width, "30px");
				tr.Cells.AddAt(0, tc);

				// Remembers that rows carry per-instance checkbox IDs, so the footer wires the
				// select-all box to only this table's checkboxes.
				m_bIndividualCheckBoxName = true;
			}

			if (bFormatCells) AddTableCellFormat(tr);
			if (bFormatRow) 
			{
				if (this.Rows.Count%2 == 0)
					tr.CssClass = "TableRowEven";
				else
					tr.CssClass = "TableRowOdd";
			}
			
			Rows.Add(tr);
		}

		/// <summary>
		/// Takes the text after the last underscore, so a prefixed client name such as
		/// "ctl00$chkItem_123_42" still yields 42. It returns -1 when the name is null, lacks
		/// "chkItem", has no underscore, or its tail is not a 32-bit integer, for example empty or
		/// too large.
		/// </summary>
		public static int GetIDFromIndividualCheckBox(string strControlName)
		{
			if (strControlName == null || strControlName.IndexOf(CHECKBOXES_BASE_NAME) == -1)
				return -1;

			int nIDSeperator = strControlName.LastIndexOf('_');
			if (nIDSeperator == -1)
				return -1;

			string strID = strControlName.Substring(nIDSeperator+1);
			try
			{
				return Convert.ToInt32(strID);
			}
			catch
			{
				return -1;
			}
		}

		public void AddRow(TableRow tr, bool bFormatCells)
		{
			AddRow(tr, bFormatCells, false);
		}

		public void AddRow(TableRow tr)
		{
			AddRow(tr, false, false);
		}

		/// <summary>
		/// Applies the default first, middle and last cell classes.
		/// </summary>
		public static void AddTableCellFormat(TableRow tr)
		{
			AddTableCellFormat(tr, "TableCellFirst", "TableCellMiddle", "TableCellLast");
		}

		/// <summary>
		/// Unlike AddRow, appends to any existing row class with a space and numbers rows from 0
		/// across the whole table: rows 0, 2 and 4 get TableRowEven.
		/// </summary>
		public static void AddAlternatingRowStyle(Table table)
		{
			int i = 0;
			foreach(TableRow tr in table.Rows)
			{
				if (!String.IsNullOrEmpty(tr.CssClass))
					tr.CssClass += " ";
				if (i%2 == 0) tr.CssClass += "TableRowEven";
				else          tr.CssClass += "TableRowOdd";
				i++;
			}
		}

		/// <summary>
		/// The first cell gets the first class and every other cell the middle class, appended
		/// after any existing class; then the last cell's whole class is replaced. Three unstyled
		/// cells end as First, Middle, Last, while a single cell keeps only the last class. A row
		/// with no cells makes the final index -1 and throws.
		/// </summary>
		public static void AddTableCellFormat(TableRow tr, string strCssCellFirst, string strCssCellMiddle, string strCssCellLast)
		{
			for (int i = 0; i < tr.Cells.Count; i++)
			{
				TableCell tc = tr.Cells[i];
				if (!String.IsNullOrEmpty(tc.CssClass))
					tc.CssClass += " ";
				if (i == 0) tc.CssClass += strCssCellFirst;
				else        tc.CssClass += strCssCellMiddle;
			}
			tr.Cells[tr.Cells.Count-1].CssClass = strCssCellLast;
		}

		/// <summary>
		/// Performs the eventually belated initialisation
		/// </summary>
		protected void InitPage()
		{
			// Without a page nothing can be built yet, so InitPage can be called again later,
			// through OnInit or the Page setter.
			if (this.Page == null)
				return;

			// The menu doubles as an "already initialised" marker: includes and page index reading
			// run only on the call that creates it.
			if (m_menuAdditionalControls == null)
			{
				this.m_menuAdditionalControls				= new DDMenuControl(Page, false);
				// A table without an ID yields the menu ID "_additionalMenu".
				m_menuAdditionalControls.ID					= (this.ID ?? "") + "_additionalMenu";
				this.m_menuAdditionalControls.CssID			= this.m_strAdditionalMenuID;
				this.m_menuAdditionalControls.Align			= DDMenuControl.MenuAlign.Left;
				m_menuAdditionalControls.SkinID = this.MenuSkinID;

				this.AddFileIncludesToPage();
				this.SavePageIndex();
			}
		}

		/// <summary>
		/// Every exception from base.OnInit or InitPage is swallowed here, so a failed
		/// initialisation, for example with no server-side head, leaves the table without a menu or
		/// includes instead of failing the page.
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			try
			{
				base.OnInit(e);
				this.InitPage();
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Footer rows are appended at render time after all data rows, so they are sized from the
		/// final first row and count; a second render would append them again.
		/// </summary>
		protected override void RenderContents(HtmlTextWriter output)
		{
			if (MMTable.g_bOldXspStyle) AddTableControlsOldXspStyle();
			else                        AddTableControls();

			base.RenderContents(output);
		}

		/// <summary>
		/// Renders in order: description header and scripts when the header is active, then the
		/// table itself, then the additional menu unless the container flag is set.
		/// </summary>
		public override void RenderControl(HtmlTextWriter writer)
		{
			if (DescriptionHeader.IsActive)
			{
				this.DescriptionHeader.ToWebControl(this.Paging, this.ID, this.IsAutoRefreshEnabled, Tags, SelectedTag).RenderControl(writer);

				if(DescriptionHeader.RenderAutoRefresh)
				{
					// Auto refresh finds the table again by ID on later requests, so an empty ID
					// throws before any script is registered.
					if (this.ID == null || this.ID.Length == 0)
						throw new Exception("When using auto refresh, that table needs a non-empty, unique id over multiple requests!");

					// Places the table's ClientID and the header content ID first, ahead of any
					// IDs the caller added; both branches produce the same ordering.
					if (this.ElementIDsToAutoRefresh.Count > 0)
						this.ElementIDsToAutoRefresh.InsertRange(0, new string[]{ this.ClientID, DescriptionHeader.AutoRefreshContentID });
					else
						this.ElementIDsToAutoRefresh.AddRange(new string[]{ this.ClientID, DescriptionHeader.AutoRefreshContentID });
					// The reload and checkbox scripts receive identical arguments and differ only
					// in the client function they call.
					string strReloadScript = WebIOHelper.GetInstance().GetCompiledRequestUrl(
						"InitReloadTimer", 
						new object[] {
							DescriptionHeader.AutoRefreshCheckboxID, 
							AutoRefreshInterval,
							DescriptionHeader.AutoRefreshProgressID, 
							DescriptionHeader.AutoRefreshControlInfoID,
							DescriptionHeader.AutoRefreshCounterID,
							this.ElementIDsToAutoRefresh.ToArray() },
						false);

					string strCheckBoxScript = WebIOHelper.GetInstance().GetCompiledRequestUrl(
						"InitCheckbox", 
						new object[] {
							DescriptionHeader.AutoRefreshCheckboxID, 
							AutoRefreshInterval,
							DescriptionHeader.AutoRefreshProgressID, 
							DescriptionHeader.AutoRefreshControlInfoID,
							DescriptionHeader.AutoRefreshCounterID,
							this.ElementIDsToAutoRefresh.ToArray() },
						false);
					
					// Registered whenever auto refresh is rendered; each script uses its own hash
					// code as the registration key, so an identical script is registered only once
					// per page.
					string strErrorHandlerScript = String.Format("InitErrorStrings('{0}', '{1}');", StringTable.ERROR_AUTOREFRESH_DOMDOC, StringTable.ERROR_AUTOREFRESH_PARSING);
					this.Page.ClientScript.RegisterStartupScript(strErrorHandlerScript.GetType(), strErrorHandlerScript.GetHashCode().ToString(), strErrorHandlerScript, true);

					//if auto refresh was enabled, the handler will do it now
					if (this.IsAutoRefreshEnabled)
						this.Page.ClientScript.RegisterStartupScript(strReloadScript.GetType(), strReloadScript.GetHashCode().ToString(), strReloadScript, true);

					//to get the event to handle all the events
					this.Page.ClientScript.RegisterStartupScript(strCheckBoxScript.GetType(), strCheckBoxScript.GetHashCode().ToString(), strCheckBoxScript, true);
				}
			}

			base.RenderControl(writer);

			// With the container flag set, the caller is expected to render the menu through
			// RenderAdditionalControls elsewhere.
			if (!UseMessageMasterTableContainer)
				RenderAdditionalControls(writer);
		}
		#endregion

		#region Methods
		/// <summary>
		/// Adds a script tag to Page.Header unless the helper reports that file already included,
		/// so several tables on one page share one include; Page.Header must exist, otherwise
		/// accessing it throws.
		/// </summary>
		protected void AddFileIncludesToPage()
		{
			string strInclude = "";
			//Scripts
			string strScript = "";
			WebResourceHelper.GetInstance().UpdateFileUrlForInclude(ref strScript, this.GetType(), RESSOURCE_SCRIPT);
			if (!WebResourceHelper.GetInstance().IsExternalFileIncluded(strScript))
			{
				strInclude =
					"<script language=\"javascript\" type=\"text/javascript\" src=\"" + strScript + "\"></script>";
				Page.Header.Controls.Add(new LiteralControl(strInclude));
			}

			//StyleSheet - Only include anything if the user has not set some css class
			if (CssClass.Length == 0)
			{
				WebResourceHelper.GetInstance().UpdateFileUrlForInclude(ref m_strStyleSheet, this.GetType(), RESSOURCE_STYLESHEET);
				if (!WebResourceHelper.GetInstance().IsExternalFileIncluded(m_strStyleSheet))
				{
					strInclude =
						"<style type=\"text/css\" media=\"screen, tv, projection\">@import \"" + m_strStyleSheet + "\";</style>";
					Page.Header.Controls.Add(new LiteralControl(strInclude));
				}
			}

			// Images - No head include necessary, but map filenames to urls
			WebResourceHelper.GetInstance().UpdateFileUrlForInclude(ref m_strImageUrlAdd, this.GetType(), RESSOURCE_IMAGE_ADD);
			WebResourceHelper.GetInstance().UpdateFileUrlForInclude(ref m_strImageUrlDelete, this.GetType(), RESSOURCE_IMAGE_DEL);
			WebResourceHelper.GetInstance().UpdateFileUrlForInclude(ref m_strImageUrlSave, this.GetType(), RESSOURCE_IMAGE_SAVE);
			WebResourceHelper.GetInstance().UpdateFileUrlForInclude(ref m_strImageUrlBack, this.GetType(), RESSOURCE_IMAGE_BACK);
			WebResourceHelper.GetInstance().UpdateFileUrlForInclude(ref m_strImageUrlClose, this.GetType(), RESSOURCE_IMAGE_CLOSE);
			WebResourceHelper.GetInstance().UpdateFileUrlForInclude(ref m_strImageUrlNavLeft, this.GetType(), RESSOURCE_IMAGE_NAVLEFT);
			WebResourceHelper.GetInstance().UpdateFileUrlForInclude(ref m_strImageUrlNavLeft2, this.GetType(), RESSOURCE_IMAGE_NAVLEFT2);
			WebResourceHelper.GetInstance().UpdateFileUrlForInclude(ref m_strImageUrlNavRight, this.GetType(), RESSOURCE_IMAGE_NAVRIGHT);
			WebResourceHelper.GetInstance().UpdateFileUrlForInclude(ref m_strImageUrlNavRight2, this.GetType(), RESSOURCE_IMAGE_NAVRIGHT2);
			WebResourceHelper.GetInstance().UpdateFileUrlForInclude(ref m_strImageUrlRefresh, this.GetType(), RESSOURCE_IMAGE_REFRESH);
			WebResourceHelper.GetInstance().UpdateFileUrlForInclude(ref m_strImageUrlSend, this.GetType(), RESSOURCE_IMAGE_SEND);

			// Registers the title style sheet through the helper by resource name instead of
			// writing a tag into the head directly.
			if (this.IncludeDescriptionHeaderStyleSheet)
				WebResourceHelper.GetInstance().RegisterStyleSheetInclude("styles.TableTitle.css");
		}

		/// <summary>
		/// "?page=3" sets PageIndex to 3. "?page=abc" or a value beyond int range returns false and
		/// leaves PageIndex unchanged. A missing parameter, or ResetPageIndex set to true, sets it
		/// to 0 and returns true.
		/// </summary>
		protected bool SavePageIndex()
		{
			if (Page.Request.Params["page"] != null && !this.ResetPageIndex)
			{
				try
				{
					this.PageIndex = int.Parse(Page.Request.Params["page"].ToString());
				}
				catch(Exception)
				{
					return false;
				}
			}
			else this.PageIndex = 0;

			return true;
		}

		/// <summary>
		/// Stores null in the session entry, which SelectedTag then reads back as an empty string.
		/// </summary>
		public void ResetSelectedTag()
		{
			this.SelectedTag = null;
		}

		/// <summary>
		/// Removes every row, header included, and shows only the message cell, so the table loses
		/// its column layout when empty.
		/// </summary>
		protected void RenderEmptyTableInformation()
		{
			this.Rows.Clear();

			//Add header description
			TableRow tr = new TableRow();
			int nIndex = 0;
			tr.Cells.Add(new TableCell());
			nIndex = tr.Cells.Count - 1;
			tr.Cells[nIndex].CssClass = m_strCssClassEmptyTableCell;
			tr.Cells[nIndex].Controls.Add(new LiteralControl(m_strMessageOnEmptyTable));

			//Delete all hidden controls, which should not be generated instead of showing that the list is empty
			this.m_ControlsToAppend &= (MMTable.TableControls.AddButton | TableControls.RefreshButton | TableControls.BackButton | TableControls.CloseButton);

			// Only the old layout places a link next to the message, and only one: Add when that
			// flag is set, otherwise Refresh.
			if (MMTable.g_bOldXspStyle)
			{
				if ((this.m_ControlsToAppend & MMTable.TableControls.AddButton) == MMTable.TableControls.AddButton)
				{
					tr.Cells[nIndex].Controls.Add(new LiteralControl("&nbsp;&nbsp;"));

					HyperLink hlAdd = new HyperLink();
					hlAdd.ImageUrl = this.m_strImageUrlAdd;
					// Reads the raw field rather than UrlOnAdd, so ParamsOnAddAdditional is not
					// appended to this link.
					if (this.m_strUrlOnAdd == null || this.m_strUrlOnAdd == "")
						hlAdd.NavigateUrl = WebIOHelper.GetInstance().AddRequestParameterToURI(Page.Request.Url.AbsolutePath, this.m_strParamsOnAdd);
					else
						hlAdd.NavigateUrl = this.m_strUrlOnAdd;

					hlAdd.Text = StringTable.PAGE_TABLECONTROLS_BTN_ADD;
					tr.Cells[nIndex].Controls.Add(hlAdd);
				}
				else if ((m_ControlsToAppend & MMTable.TableControls.RefreshButton) == MMTable.TableControls.RefreshButton)
				{
					tr.Cells[nIndex].Controls.Add(new LiteralControl("&nbsp;&nbsp;"));

					HyperLink hlRefresh				= new HyperLink();
					hlRefresh.ImageUrl				= this.m_strImageUrlRefresh;
					// Reads the raw field rather than UrlOnRefresh, so ParamsOnRefresh is not
					// appended here, unlike in the old footer and the menu item.
					if (this.m_strUrlOnRefresh == null || this.m_strUrlOnRefresh == "")
						hlRefresh.NavigateUrl			= Page.Request.Url.PathAndQuery;
					else
						hlRefresh.NavigateUrl			= this.m_strUrlOnRefresh;
					hlRefresh.Text					= StringTable.PAGE_TABLECONTROLS_BTN_REFRESH;
					tr.Cells[nIndex].Controls.Add(hlRefresh);
				}
			}

			//Add Row
			this.Rows.Add(tr);
		}

		protected void AddTableControls()
		{
			TableRow tr = null;
			HyperLink hl = null;

			// Column count for the footer span: first-row cells spanning 1, 2 and 1 give 4, and an
			// unset ColumnSpan of 0 counts as 1.
			int listHeaderLen = 1;

			//To fill the complete length or the row use the value of cell count
			if (Rows.Count > 0)
			{
				listHeaderLen = 0;
				foreach(TableCell tc in Rows[0].Cells)
					listHeaderLen += tc.ColumnSpan > 0 ? tc.ColumnSpan : 1;
			}

			// With no data rows, only a header or nothing at all, the empty message is shown when
			// set, and no footer is built in either case.
			if(this.Rows.Count < 2)
			{
				if (this.m_strMessageOnEmptyTable.Length > 0)
				{
					this.RenderEmptyTableInformation();
				}
				return;
			}

			// Starting at row 1 to skip the header, attaches CheckAll() to the first checkbox
			// found in each row; the inner break leaves the control loop and the flag then leaves
			// the cell loop.
			if(DescriptionHeader != null && DescriptionHeader.UseStandardPostbackAutoRefresh)
			{
				// find checkboxes and add the click-event to call CheckAll
				for(int i = 1; i < Rows.Count; i++)
				{
					TableRow row = Rows[i];
					bool bCheckboxfound = false;
					foreach (object obj in row.Cells)
					{
						foreach (Control control in ((TableCell)obj).Controls)
							if (control is CheckBox)
							{
								(control as CheckBox).Attributes.Add("onclick", "CheckAll();");
								bCheckboxfound = true;
								break;
							}

						if(bCheckboxfound)
							break;
					}
				}
			}

			tr = new TableRow();
			// One footer cell spanning the full width holds both the select-all box and the paging
			// links.
			tr.CssClass = string.IsNullOrEmpty(this.CssClassFooterRow) ? "Table_FooterRow" : this.CssClassFooterRow;
			TableCell tdLeft = new TableCell();
			tdLeft.ColumnSpan = listHeaderLen;
			tr.Cells.Add(tdLeft);

			if ((m_ControlsToAppend & MMTable.TableControls.CheckboxSelectAll) == MMTable.TableControls.CheckboxSelectAll)
			{
				CheckBox chkSelectAll	= new CheckBox();
				chkSelectAll.ID = m_strCheckBoxSelectAllName;

				// With per-row checkboxes the select-all ID becomes "chkSelectAll_<hash>" and its
				// click handler receives the row checkbox prefix, so it toggles only this table's
				// rows.
				if (m_bIndividualCheckBoxName)
				{
					string strOnClickAttribute = CHECKBOXES_SELECT_ALL_BASE_NAME + "_" + m_strIndividualCheckBoxName ;
					chkSelectAll.ID = strOnClickAttribute;
					chkSelectAll.Attributes.Add("onClick", String.Format("CheckDiffCheckboxes('{0}', '{1}')", strOnClickAttribute, CHECKBOXES_BASE_NAME + "_" + m_strIndividualCheckBoxName));
				}
				else
				{
					chkSelectAll.ID = m_strCheckBoxSelectAllName;
					chkSelectAll.Attributes.Add("onClick", this.m_strSelectAllOnClickHandler);
				}

				chkSelectAll.Text    = StringTable.PAGE_TABLECONTROLS_CHK_DELETEALL;
				chkSelectAll.CssClass = this.CssClassSelectAll;
				chkSelectAll.Enabled = EnableDeleteAll;

				// Restores the select-all state after a postback: unchecked when the delete item's
				// ID was posted as its own value, otherwise checked only if its posted value is
				// "on".
				if (this.DescriptionHeader != null && this.DescriptionHeader.UseStandardPostbackAutoRefresh)
				{
					string strOnSelectAllValue	= HttpFormHelper.GetFormValue(chkSelectAll.ID, chkSelectAll.ID);
					chkSelectAll.Checked		=	this.Page.Request.Form[MenuItemDelete.ID] == MenuItemDelete.ID ? false : (strOnSelectAllValue != null && strOnSelectAllValue.Equals("on"));
				}

				// ResetSelectAll overrides any restored state and always renders the box
				// unchecked.
				if (this.ResetSelectAll)
				{
					chkSelectAll.Checked	= false;
				}

				tdLeft.Controls.Add(chkSelectAll);
			}

			// Because this panel is added unconditionally, tdLeft always holds at least one
			// control by the end, so the footer row is appended whenever rendering gets this far.
			Panel panelControlRowPageControl = new Panel();
			panelControlRowPageControl.CssClass = "pageControl";
			tdLeft.Controls.Add(panelControlRowPageControl);
			// First and previous links need 0 < PageIndex <= LastPageIndex. With PageIndex 2 and
			// last 5 the footer shows first (0), previous (1), next (3) and last (5); an index of
			// 7 against last 5 shows no links.
			if (PageIndex > 0 && PageIndex <= LastPageIndex)
			{
				hl							= new HyperLink();
				hl.ImageUrl					= m_strImageUrlNavLeft2;
				// Each link starts from the current path and query with page replaced, then gets
				// ParamsOnNavigate, optionally loses the tag parameter and is optionally wrapped
				// to post.
				hl.NavigateUrl              = WebIOHelper.GetInstance().AddRequestParameterToURI(Page.Request.Url.PathAndQuery, "page", "0");
				hl.NavigateUrl              = WebIOHelper.GetInstance().AddRequestParameterToURI(hl.NavigateUrl, m_strParamsOnNavigate);
				if (ResetSelectedTagOnPaging)
					hl.NavigateUrl = WebIOHelper.GetInstance().RemoveRequestParameterFromURI(hl.NavigateUrl, RequestParam.ReqParams.MMTABLE_TAG.ToString());
				if (PostOnPagingNavigation)
					hl.NavigateUrl = WebIOHelper.GetInstance().GetCompiledRequestUrl("MMTablePost", new object[] { hl.NavigateUrl });
				hl.Text						= StringTable.PAGE_TABLECONTROLS_BTN_FIRSTPAGE;
				panelControlRowPageControl.Controls.Add(hl);
			}

			if (PageIndex > 0 && PageIndex <= LastPageIndex)
			{
				// The link target is one page below the current index.
				long lNext					= PageIndex-1;
				hl							= new HyperLink();
				hl.ImageUrl					= m_strImageUrlNavLeft;
				hl.NavigateUrl              = WebIOHelper.GetInstance().AddRequestParameterToURI(Page.Request.Url.PathAndQuery, "page", lNext.ToString());
				hl.NavigateUrl              = WebIOHelper.GetInstance().AddRequestParameterToURI(hl.NavigateUrl, m_strParamsOnNavigate);
				if (ResetSelectedTagOnPaging)
					hl.NavigateUrl = WebIOHelper.GetInstance().RemoveRequestParameterFromURI(hl.NavigateUrl, RequestParam.ReqParams.MMTABLE_TAG.ToString());
				if (PostOnPagingNavigation)
					hl.NavigateUrl = WebIOHelper.GetInstance().GetCompiledRequestUrl("MMTablePost", new object[] { hl.NavigateUrl });
				hl.Text						= StringTable.PAGE_TABLECONTROLS_BTN_PREVIOUS;
				panelControlRowPageControl.Controls.Add(hl);
			}

			// Next and last links appear only while a higher page exists; this test has no lower
			// bound, so it does not require PageIndex to be positive.
			if (PageIndex+1 <= LastPageIndex)
			{
				long lPrev					= PageIndex+1;
				hl                          = new HyperLink();
				hl.CssClass                = "leftSpace";
				hl.ImageUrl					= m_strImageUrlNavRight;
				hl.NavigateUrl              = WebIOHelper.GetInstance().AddRequestParameterToURI(Page.Request.Url.PathAndQuery, "page", lPrev.ToString());
				hl.NavigateUrl              = WebIOHelper.GetInstance().AddRequestParameterToURI(hl.NavigateUrl, m_strParamsOnNavigate);
				if (ResetSelectedTagOnPaging)
					hl.NavigateUrl = WebIOHelper.GetInstance().RemoveRequestParameterFromURI(hl.NavigateUrl, RequestParam.ReqParams.MMTABLE_TAG.ToString());
				if (PostOnPagingNavigation)
					hl.NavigateUrl = WebIOHelper.GetInstance().GetCompiledRequestUrl("MMTablePost", new object[] { hl.NavigateUrl });
				hl.Text						= StringTable.PAGE_TABLECONTROLS_BTN_NEXT;
				panelControlRowPageControl.Controls.Add(hl);
			}

			if (PageIndex+1 <= LastPageIndex)
			{
				hl							= new HyperLink();
				hl.ImageUrl					= m_strImageUrlNavRight2;
				// The last-page link targets LastPageIndex itself.
				hl.NavigateUrl              = WebIOHelper.GetInstance().AddRequestParameterToURI(Page.Request.Url.PathAndQuery, "page", LastPageIndex.ToString());
				hl.NavigateUrl              = WebIOHelper.GetInstance().AddRequestParameterToURI(hl.NavigateUrl, m_strParamsOnNavigate);
				if (ResetSelectedTagOnPaging)
					hl.NavigateUrl = WebIOHelper.GetInstance().RemoveRequestParameterFromURI(hl.NavigateUrl, RequestParam.ReqParams.MMTABLE_TAG.ToString());
				if (PostOnPagingNavigation)
					hl.NavigateUrl = WebIOHelper.GetInstance().GetCompiledRequestUrl("MMTablePost", new object[] { hl.NavigateUrl });
				hl.Text						= StringTable.PAGE_TABLECONTROLS_BTN_LASTPAGE;
				panelControlRowPageControl.Controls.Add(hl);
			}

			// Add it to the table if it has more values than the allways given table cell (with checkbox)
			if(tdLeft.Controls.Count > 0)
				Rows.Add(tr);
		}

		protected void AddTableControlsOldXspStyle()
		{
			TableRow tr = null;
			TableRow trGotoPage = null;
			HyperLink hl = null;
			int listHeaderLen = 1;
			//To fill the complete length or the row use the value of cell count
			if (Rows.Count > 0)
				listHeaderLen = Rows[0].Cells.Count;

			if(this.Rows.Count < 2)
			{
				if(this.m_strMessageOnEmptyTable.Length > 0)
				{
					this.RenderEmptyTableInformation();
				}
				return;
			}

			// Splits the width into a left and right cell: 5 columns give spans 2 and 3, and 1
			// column gives spans 1 and 0 after clamping the half to at least 1.
			int colHalfSpan = Math.Abs(listHeaderLen / 2);
			if (colHalfSpan < 1) colHalfSpan = 1;

			tr						= new TableRow();
			tr.Cells.Add(new TableCell());
			tr.Cells.Add(new TableCell());
			tr.Cells[0].ColumnSpan	= colHalfSpan;
			tr.Cells[0].Attributes.Add("align", "left");
			tr.Cells[1].ColumnSpan	= listHeaderLen - colHalfSpan;
			tr.Cells[1].Attributes.Add("align", "right");
			tr.Style.Add(HtmlTextWriterStyle.PaddingTop, "7px");

			// Second footer row, used for controls that move down when the left or right cell of
			// the first row is already taken.
			trGotoPage						= new TableRow();
			trGotoPage.Cells.Add(new TableCell());
			trGotoPage.Cells.Add(new TableCell());
			trGotoPage.Cells[0].ColumnSpan	= colHalfSpan;
			trGotoPage.Cells[0].Attributes.Add("align", "left");
			trGotoPage.Cells[1].ColumnSpan	= listHeaderLen - colHalfSpan;
			trGotoPage.Cells[1].Attributes.Add("align", "right");

			if((m_ControlsToAppend & MMTable.TableControls.CheckboxSelectAll) == MMTable.TableControls.CheckboxSelectAll)
			{
				CheckBox chkSelectAll	= new CheckBox();
				chkSelectAll.ID = m_strCheckBoxSelectAllName;

				if (m_bIndividualCheckBoxName)
				{
					string strOnClickAttribute = CHECKBOXES_SELECT_ALL_BASE_NAME + "_" + m_strIndividualCheckBoxName ;
					chkSelectAll.ID = strOnClickAttribute;
					chkSelectAll.Attributes.Add("onClick", String.Format("CheckDiffCheckboxes('{0}', '{1}')", strOnClickAttribute, CHECKBOXES_BASE_NAME + "_" + m_strIndividualCheckBoxName));
				}
				else
				{
					chkSelectAll.ID = m_strCheckBoxSelectAllName;
					chkSelectAll.Attributes.Add("onClick", this.m_strSelectAllOnClickHandler);
				}

				chkSelectAll.Text    = StringTable.PAGE_TABLECONTROLS_CHK_DELETEALL;
				chkSelectAll.Enabled = EnableDeleteAll;
				chkSelectAll.CssClass = this.CssClassSelectAll;
				tr.Cells[0].Controls.Add(chkSelectAll);
			}

			// If the select-all box occupies the first row's left cell, the delete button moves to
			// the left cell of the second row.
			TableRow currentRow = tr;
			if(tr.Cells[0].Controls.Count > 0)
				currentRow = trGotoPage;

			if((m_ControlsToAppend & MMTable.TableControls.DeleteButton) == MMTable.TableControls.DeleteButton)
			{
				ImageButton imbDelete				= new ImageButton();
				imbDelete.ImageUrl					= m_strImageUrlDelete;
				imbDelete.AlternateText				= StringTable.PAGE_TABLECONTROLS_BTN_DELETE;
				imbDelete.ID						= m_strDeleteButtonName;
				imbDelete.EnableViewState			= false;
				currentRow.Cells[0].Controls.Add(imbDelete);
			}

			// The Add link always goes into the first row's right cell, using the raw add URL
			// field or the path plus ParamsOnAdd.
			if((m_ControlsToAppend & MMTable.TableControls.AddButton) == MMTable.TableControls.AddButton)
			{
				hl								= new HyperLink();
				hl.ImageUrl						= m_strImageUrlAdd;
				if (this.m_strUrlOnAdd == null || this.m_strUrlOnAdd == "")
					hl.NavigateUrl				= WebIOHelper.GetInstance().AddRequestParameterToURI(Page.Request.Url.AbsolutePath, this.m_strParamsOnAdd);
				else
					hl.NavigateUrl				= this.m_strUrlOnAdd;
				hl.Text							= StringTable.PAGE_TABLECONTROLS_BTN_ADD;
				tr.Cells[1].Controls.Add(hl);
			}

			// When the Add link occupies the first row's right cell, the paging links move to the
			// second row's right cell; otherwise they share the first row with the other controls.
			currentRow = tr;
			if(tr.Cells[1].Controls.Count > 0 && (m_ControlsToAppend & MMTable.TableControls.AddButton) == MMTable.TableControls.AddButton)
				currentRow = trGotoPage;
			
			// Unlike the newer layout, first and previous are shown for any PageIndex above 0 with
			// no upper bound check, and ResetSelectedTagOnPaging is not applied.
			if (PageIndex > 0)
			{
				hl							= new HyperLink();
				hl.ImageUrl					= m_strImageUrlNavLeft2;
				hl.NavigateUrl              = WebIOHelper.GetInstance().AddRequestParameterToURI(Page.Request.Url.PathAndQuery, "page", "0");
				hl.NavigateUrl              = WebIOHelper.GetInstance().AddRequestParameterToURI(hl.NavigateUrl, m_strParamsOnNavigate);
				if (PostOnPagingNavigation)
					hl.NavigateUrl = WebIOHelper.GetInstance().GetCompiledRequestUrl("MMTablePost", new object[] { hl.NavigateUrl });
				hl.Text						= StringTable.PAGE_TABLECONTROLS_BTN_FIRSTPAGE;
				hl.Style.Add(HtmlTextWriterStyle.PaddingRight, "5px");
				currentRow.Cells[1].Controls.Add(hl);
			}

			if (PageIndex > 0)
			{
				long lNext					= PageIndex-1;
				hl							= new HyperLink();
				hl.ImageUrl					= m_strImageUrlNavLeft;
				hl.NavigateUrl              = WebIOHelper.GetInstance().AddRequestParameterToURI(Page.Request.Url.PathAndQuery, "page", lNext.ToString());
				hl.NavigateUrl              = WebIOHelper.GetInstance().AddRequestParameterToURI(hl.NavigateUrl, m_strParamsOnNavigate);
				if (PostOnPagingNavigation)
					hl.NavigateUrl = WebIOHelper.GetInstance().GetCompiledRequestUrl("MMTablePost", new object[] { hl.NavigateUrl });
				hl.Text						= StringTable.PAGE_TABLECONTROLS_BTN_PREVIOUS;
				hl.Style.Add(HtmlTextWriterStyle.PaddingRight, "5px");
				currentRow.Cells[1].Controls.Add(hl);
			}

			if (PageIndex+1 <= LastPageIndex)
			{
				long lPrev					= PageIndex+1;
				hl							= new HyperLink();
				hl.ImageUrl					= m_strImageUrlNavRight;
				hl.NavigateUrl              = WebIOHelper.GetInstance().AddRequestParameterToURI(Page.Request.Url.PathAndQuery, "page", lPrev.ToString());
				hl.NavigateUrl              = WebIOHelper.GetInstance().AddRequestParameterToURI(hl.NavigateUrl, m_strParamsOnNavigate);
				if (PostOnPagingNavigation)
					hl.NavigateUrl = WebIOHelper.GetInstance().GetCompiledRequestUrl("MMTablePost", new object[] { hl.NavigateUrl });
				hl.Text						= StringTable.PAGE_TABLECONTROLS_BTN_NEXT;
				hl.Style.Add(HtmlTextWriterStyle.PaddingRight, "5px");
				currentRow.Cells[1].Controls.Add(hl);
			}

			if (PageIndex+1 <= LastPageIndex)
			{
				hl							= new HyperLink();
				hl.ImageUrl					= m_strImageUrlNavRight2;
				hl.NavigateUrl              = WebIOHelper.GetInstance().AddRequestParameterToURI(Page.Request.Url.PathAndQuery, "page", LastPageIndex.ToString());
				hl.NavigateUrl              = WebIOHelper.GetInstance().AddRequestParameterToURI(hl.NavigateUrl, m_strParamsOnNavigate);
				if (PostOnPagingNavigation)
					hl.NavigateUrl = WebIOHelper.GetInstance().GetCompiledRequestUrl("MMTablePost", new object[] { hl.NavigateUrl });
				hl.Text						= StringTable.PAGE_TABLECONTROLS_BTN_LASTPAGE;
				hl.Style.Add(HtmlTextWriterStyle.PaddingRight, "5px");
				currentRow.Cells[1].Controls.Add(hl);
			}

			// The inline refresh link needs both the Refresh and Delete flags; with Refresh alone
			// the old layout shows no refresh control, because CreateAdditionalMenu also skips it
			// in this style.
			if((m_ControlsToAppend & MMTable.TableControls.RefreshButton)   == MMTable.TableControls.RefreshButton
				&& (m_ControlsToAppend & MMTable.TableControls.DeleteButton)  == MMTable.TableControls.DeleteButton)
			{
				hl								= new HyperLink();
				hl.ImageUrl						= m_strImageUrlRefresh;
				if (this.m_strUrlOnRefresh == null || this.m_strUrlOnRefresh == "")
					hl.NavigateUrl				= Page.Request.Url.PathAndQuery;
				else
					hl.NavigateUrl				= this.m_strUrlOnRefresh;
				if(!String.IsNullOrEmpty(ParamsOnRefresh))
					hl.NavigateUrl = WebIOHelper.GetInstance().AddRequestParameterToURI(hl.NavigateUrl, this.m_strParamsOnRefresh);
				hl.Text							= StringTable.PAGE_TABLECONTROLS_BTN_REFRESH;
				currentRow.Cells[1].Controls.Add(hl);
			}

			// Each footer row is added only when one of its cells received content, with the first
			// row always placed above the second.
			if(tr.Cells[0].Controls.Count > 0 || tr.Cells[1].Controls.Count > 0)
				Rows.Add(tr);
			if(trGotoPage.Cells[0].Controls.Count > 0 || trGotoPage.Cells[1].Controls.Count > 0)
				Rows.Add(trGotoPage);
		}

		/// <summary>
		/// Renders the additional menu.
		/// </summary>
		/// <param name="output"></param>
		public void RenderAdditionalControls(HtmlTextWriter output)
		{
			//Check wether there are any controls to show
			if ((int) m_ControlsToAppend == 0)
			{
				// With no flags set, the menu renders only when it exists and holds none of the
				// seven standard items, so caller-added items still show. The comparisons read the
				// MenuItem properties, which refresh those items' image, URL and ID as a side
				// effect.
				if (m_menuAdditionalControls != null)
				{
					int nCount = 0;
					foreach ( DDMenuItem ddMenuItem in this.m_menuAdditionalControls.MenuItems)
					{
						if ( ddMenuItem == MenuItemAdd 
							|| ddMenuItem == MenuItemBack 
							|| ddMenuItem == MenuItemClose 
							|| ddMenuItem == MenuItemDelete 
							|| ddMenuItem == MenuItemRefresh 
							|| ddMenuItem == MenuItemSave 
							|| ddMenuItem == MenuItemSend)
						nCount++;
					}
					if (nCount > 0)
						return;
				}
				else
					return;
			}

			// Without an initialised menu there is nothing to render.
			if (m_menuAdditionalControls == null)
				return;

			//Only if this would lead in a rendered menu add to the ddmenucontrol
			this.CreateAdditionalMenu();

			// The line break is written only when the menu has items, but the menu control itself
			// is rendered either way.
			if (this.m_menuAdditionalControls.MenuItems.Count > 0)
				new LiteralControl("<br />").RenderControl(output);
			
			this.m_menuAdditionalControls.RenderControl(output);
		}

		/// <summary>
		/// Creates a menu containing the hyperlinks which should apppear at the bottom of the table
		/// </summary>
		public void AddAdditionalMenuItem(DDMenuItem item)
		{
			// Items are dropped silently before InitPage has created the menu, and an item already
			// in the menu is not added twice, so repeated renders do not duplicate entries.
			if (this.m_menuAdditionalControls != null)
			{
				if(!this.m_menuAdditionalControls.MenuItems.Contains(item))
					this.m_menuAdditionalControls.MenuItems.Add(item);
			}
		}

		/// <summary>
		/// Appends the standard items selected by the flags after any caller-added items, in a
		/// fixed order: Delete, Add, Back, Refresh, Save, Close, Send.
		/// </summary>
		public void CreateAdditionalMenu()
		{
			//This controls will not appear in Xsp-style
			if (!g_bOldXspStyle)
			{
				// Delete and Add are added only in the newer style, because the old layout draws
				// them inside the table footer.
				if ((this.m_ControlsToAppend & MMTable.TableControls.DeleteButton) == MMTable.TableControls.DeleteButton)
					AddAdditionalMenuItem(MenuItemDelete);

				if ((this.m_ControlsToAppend & MMTable.TableControls.AddButton) == MMTable.TableControls.AddButton)
				    AddAdditionalMenuItem(MenuItemAdd);
			}

			if((m_ControlsToAppend & MMTable.TableControls.BackButton) == MMTable.TableControls.BackButton)
				AddAdditionalMenuItem(MenuItemBack);

			// Refresh follows the same rule: in the old style it appears only as the inline footer
			// link.
			if (!g_bOldXspStyle && (m_ControlsToAppend & MMTable.TableControls.RefreshButton) == MMTable.TableControls.RefreshButton)
			    AddAdditionalMenuItem(MenuItemRefresh);

			// Save, Close and Send, like Back, are added to the menu in both styles, because
			// neither footer layout draws them.
			if((m_ControlsToAppend & MMTable.TableControls.SaveButton) == MMTable.TableControls.SaveButton)
			    AddAdditionalMenuItem(MenuItemSave);

			if((m_ControlsToAppend & MMTable.TableControls.CloseButton) == MMTable.TableControls.CloseButton)
			    AddAdditionalMenuItem(MenuItemClose);

			if ((m_ControlsToAppend & MMTable.TableControls.SendButton) == MMTable.TableControls.SendButton)
			    AddAdditionalMenuItem(MenuItemSend);
		}

		#endregion

	}
}//Namespace
