/*
 * Hosts the scripting-host configuration control on a configuration page and moves its table and
 * menu actions into a client-side action bar. Page_Init creates the button list and registers the
 * initActionBar startup script. OnConfigPageLoad then builds and configures the control, places it
 * in the page and turns load failures into an error header. Page_PreRender inspects the control's
 * tables and menu items, hides those menu items with the "Hidden" class, collects the matching
 * buttons, URLs and IDs, and emits updateActionBar with the button names. DownloadUrl,
 * TestCodeUrl, UploadID and SaveID are filled only during PreRender, so before it they return
 * empty strings.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Odbc;
using System.Linq;

using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using Evtaria.Common;
using Evtaria.Configuration.Items;
using Evtaria.Web.UI;
using Evtaria.Web.UI.Controls.ConfigurationControl.ScriptingHost;
using Evtaria.Web.UI.Controls.MessageMasterTable;
using Evtaria.Web.UI.Modules;
using Evtaria.Web.UI.Roles;
using Evtaria.Common.IO;
using Evtaria.Models.Modules;

public partial class ConfigScript : ConfigurationPage
{
	#region Properties

	protected override PermissionRequirement[] RequiredPermissions { get { return PermissionRequirements.EditScriptingHost; } }

	#endregion


	#region Variables

	protected System.Web.UI.WebControls.PlaceHolder m_phPageHeader;
	protected System.Web.UI.WebControls.PlaceHolder m_phConfiguration;

	const bool SERVER_SIDE = true;
	private ConfigControlScriptingHost m_configControl;

	/// <summary>
	/// Static, so it is shared by every page instance and request; -1 marks "not looked up yet".
	/// </summary>
	private static int _ModuleId = -1;

	#endregion

	#region Life cycle

	/// <summary>
	/// Builds each list member's details link; a member with ServiceId 7 gets serviceId=7 plus the
	/// Script config type and the module id. ModuleId is read on every call, so the first call may
	/// trigger the module lookup.
	/// </summary>
	private Func<ConfigItemListMember, string> GetConfigUrl =
		member => string.Format("~/pages/ConfigDetails.aspx?ConfigType={0}&moduleid={1}&serviceId={2}",
								(int) ConfigurationTypes.Script,
								ModuleId,
								member.ServiceId);
	private string m_strDownloadUrl = "";
	private string m_strTestCodeUrl = "";
	private string m_strUploadID = "";
	private string m_strSaveID = "";

	public ConfigScript()
	{
		PageIconPath = "~/images/Modules/code_colored_big.png";
	}

	public static int ModuleId
	{
		get
		{
			// Any value of zero or less, including the initial -1, causes a lookup; once positive,
			// the cached id is reused by all later requests, but a lookup that returns zero or
			// less is repeated on each access.
			if (_ModuleId <= 0)
			{
				_ModuleId = ModuleManager.GetLicensedModule("ScriptingHost", "mmscriptinghost").Id;
			}

			return _ModuleId;
		}
	}

	protected override void OnConfigPageLoad(object sender, EventArgs e)
	{
		try
		{
			try
			{
				m_configControl = new ConfigControlScriptingHost();
				m_configControl.MMTableListCssClass = CSS_CLASS_TABLE_OVERVIEW;
				m_configControl.MMTableGlobalCssClass = CSS_CLASS_TABLE_GLOBAL;
				m_configControl.MMTableListMemberViewCssClass = CSS_CLASS_TABLE_SECONDARY_VIEW_DYN;
				m_configControl.MMTableListMemberEditCssClass = CSS_CLASS_TABLE_SECONDARY_EDIT_DYN;
				m_configControl.IncludeDescriptionHeaderTableStyleSheet = false;
				m_configControl.AdditionalMenuID = CSS_ID_ADDITIONAL_MENU2;
				m_configControl.Page = Page;
				m_configControl.MenuTextBack = Resources.StringTable.ACTION_BACK_ALL_SCRIPTS;
				m_configControl.MenuBackVisible = false;
				m_configControl.DefaultEmptyOverviewListText = Resources.StringTable.PAGE_HEADER_NO_SCRIPTS;

				// The ref parameter is typed as the base ConfigControl, so the derived field is
				// copied into a local of that exact type before being passed.
				Evtaria.Web.UI.Controls.ConfigurationControl.ConfigControl configControl = m_configControl;
				EnsureConfigControlDesign(ref configControl);

				// Passing GetConfigUrl lets the control link each list member to the details page
				// for this module.
				m_configControl.Init(Page, this.GetConfigUrl);

				AddConfigControl(m_phConfiguration, m_configControl);
				DisplayConfigMessage(m_phPageHeader, m_configControl);

				// Read after Init, so the title uses the component name the control resolved
				// during initialisation.
				Header.Title = String.Format(Resources.StringTable.PAGE_TITLE_CONFIG,
											 m_configControl.ComponentDisplayName);
			}
			catch (OdbcException omex)
			{
				// Database connection errors are reported as the message server not responding.
				throw new WebUIException(WebUIException.MMErrors.MessageMasterNotResponding, omex);
			}
			catch (FileOperationException foe)
			{
				// Rethrown so the catch-all below does not wrap it as an internal error.
				throw foe;
			}
			catch (Evtaria.Web.Security.SecurityException se)
			{
				// Security exceptions are rethrown at both levels so they leave the page instead
				// of becoming an error header.
				throw se;
			}
			catch (System.Threading.ThreadAbortException)
			{
				// A thread abort, as raised when a response is ended, ends the load without being
				// reported as an internal error.
				return;
			}
			catch (Exception ex)
			{
				throw new WebUIException(WebUIException.MMErrors.InternalError, ex);
			}
		}
		catch (Evtaria.Web.Security.SecurityException se)
		{
			throw se;
		}
		catch (WebUIException wuiex)
		{
			// Every wrapped failure ends here and is shown as an error header; the control may not
			// have been added to the page.
			DisplaySiteHeader(m_phPageHeader, wuiex.Message, PageHeaderInfoType.Error);
		}
	}

	/// <summary>
	/// Runs before load and PreRender, so the button list exists before PreRender adds to it.
	/// </summary>
	protected override void Page_Init(object sender, EventArgs e)
	{
		InitActionBar();
	}

	public string DownloadUrl
	{
		get { return m_strDownloadUrl; }
	}

	public string TestCodeUrl
	{
		get { return m_strTestCodeUrl; }
	}

	public string UploadID
	{
		get { return m_strUploadID; }
	}

	public string SaveID
	{
		get { return m_strSaveID; }
	}

	protected override void Page_PreRender(object sender, EventArgs e)
	{
		base.Page_PreRender(sender, e);

		// The field stays null when the control's construction fails, and then only an empty
		// action bar is emitted.
		if (m_configControl != null)
		{
			// The four tables are checked independently; when several carry the same button it is
			// added more than once, since the list is not deduplicated.
			if (m_configControl.CurrentTable != null)
			{
				AddActionsForTable(m_configControl.CurrentTable);
			}

			if (m_configControl.CurrentGlobalConfigTable != null)
			{
				AddActionsForTable(m_configControl.CurrentGlobalConfigTable);
			}

			if (m_configControl.CurrentConfigTable != null)
			{
				AddActionsForTable(m_configControl.CurrentConfigTable);
			}
			if (m_configControl.CurrentListMemberSettingsTable != null)
			{
				AddActionsForTable(m_configControl.CurrentListMemberSettingsTable);
			}

			// The menu item is hidden rather than removed so it stays in the page, and its URL is
			// exposed through DownloadUrl for the action bar.
			if (m_configControl.MenuItemDownload != null)
			{
				m_strDownloadUrl = m_configControl.MenuItemDownload.NavigateURL;
				CurrentButtons.Add(ActionBarButtons.DownloadScriptFile);
				m_configControl.MenuItemDownload.CssClass = "Hidden";
			}
			if (m_configControl.MenuItemSendTestMessage != null)
			{
				CurrentButtons.Add(ActionBarButtons.SendTestMessage);
				m_configControl.MenuItemSendTestMessage.CssClass = "Hidden";
			}
			if (m_configControl.MenuItemTestCode != null)
			{
				m_strTestCodeUrl = m_configControl.MenuItemTestCode.NavigateURL;
				CurrentButtons.Add(ActionBarButtons.TestCode);
				m_configControl.MenuItemTestCode.CssClass = "Hidden";
			}
			// Only the ID is recorded here; no action bar button is added for uploads.
			if (m_configControl.MenuItemUpload != null)
			{
				m_strUploadID = m_configControl.MenuItemUpload.ID;
			}
		}

		UpdateActionBar();
	}

	/// <summary>
	/// Tests each flag in the table's TableControlsToAppend bitmask; for each set flag it hides the
	/// table's own menu item and adds the matching button. With several saving tables, SaveID keeps
	/// the ID from the last one processed.
	/// </summary>
	private void AddActionsForTable(MMTable table)
	{
		if ((table.TableControlsToAppend & MMTable.TableControls.AddButton) == MMTable.TableControls.AddButton)
		{
			table.MenuItemAdd.CssClass = "Hidden";
			CurrentButtons.Add(ActionBarButtons.Add);
		}

		if ((table.TableControlsToAppend & MMTable.TableControls.DeleteButton) == MMTable.TableControls.DeleteButton)
		{
			table.MenuItemDelete.CssClass = "Hidden";
			CurrentButtons.Add(ActionBarButtons.Delete);
		}

		if ((table.TableControlsToAppend & MMTable.TableControls.SaveButton) == MMTable.TableControls.SaveButton)
		{
			table.MenuItemSave.CssClass = "Hidden";
			m_strSaveID = table.MenuItemSave.ID;
			CurrentButtons.Add(ActionBarButtons.Save);
		}

		if ((table.TableControlsToAppend & MMTable.TableControls.RefreshButton) == MMTable.TableControls.RefreshButton)
		{
			table.MenuItemRefresh.CssClass = "Hidden";
			CurrentButtons.Add(ActionBarButtons.Refresh);
		}
	}

	#endregion

	#region Action Bar

	/// <summary>
	/// Names reach the client as strings via ToString, so renaming a member changes what the client
	/// script receives.
	/// </summary>
	protected enum ActionBarButtons
	{
		Cancel,
		Previous,
		Next,
		Save,
		SaveClose,
		Refresh,
		Add,
		AddLimit,
		Delete,
		DeleteThis,
		Copy,
		NotificationProfile,
		CreatePolicyFromEvent,
		Back,
		CreateNew,
		TestCode,
		DownloadScriptFile,
		UploadScriptFile,
		SelectConnection,
		SendTestMessage,
	}

	protected List<ActionBarButtons> CurrentButtons { get; set; }

	private void SetActionBar(ActionBarButtons button, bool bHideOtherButtons)
	{
		SetActionBar(new List<ActionBarButtons> { button }, bHideOtherButtons);
	}

	/// <summary>
	/// When bHideOtherButtons is true, the buttons collected so far are dropped before the given
	/// ones are appended.
	/// </summary>
	private void SetActionBar(List<ActionBarButtons> buttons, bool bHideOtherButtons)
	{
		if (bHideOtherButtons)
		{
			CurrentButtons.Clear();
		}

		CurrentButtons.AddRange(buttons);
	}

	private void InitActionBar()
	{
		// A new list for every request, since the page instance is per request.
		CurrentButtons = new List<ActionBarButtons>();

		// The leading semicolon keeps the call separate from any script emitted before it.
		ScriptManager.RegisterStartupScript(this, GetType(), "initActionBar", ";initActionBar();", true);
	}

	private void UpdateActionBar()
	{
		var strActions = string.Empty;

		// If the list was never created, an empty array is sent.
		if (CurrentButtons != null)
		{
			// For buttons Add and Save this yields "'Add', 'Save'", and the emitted script is
			// ";updateActionBar(['Add', 'Save']);".
			strActions = string.Join(", ",
				CurrentButtons.Select(s => string.Format("'{0}'", s.ToString())).ToArray()
			);
		}

		ScriptManager.RegisterStartupScript(this, GetType(), "updateActionBar",
			string.Format(";updateActionBar([{0}]);", strActions), true);
	}

	#endregion

}
