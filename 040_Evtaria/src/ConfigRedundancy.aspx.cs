/*
 * Shows the server instances kept in the Instances table, lets a user with high-availability
 * rights edit one global set of high-availability option flags, and offers resume or delete
 * buttons per instance. OnInit reads the stored flag bitmask from the first instance row, and on
 * the first request maps it onto the mode drop-down, failback checkbox and suspension drop-down.
 * GetHAOptions rebuilds the bitmask from those controls, and SaveGlobalSettings writes it to every
 * row. PerformActionPageLoad rebuilds the instance table, and its row buttons post back to
 * btResumeImage_Click or btDeleteImage_Click. CurrentButtons gathers action bar buttons during the
 * request, and PreRender passes them to client script.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Collections.Generic;
using Evtaria.Configuration;
using Evtaria.Models.AccessControl;
using Evtaria.Web;
using Evtaria.Web.UI;
using Evtaria.Web.UI.Controls.MessageMasterTable;
using Evtaria.Web.UI.Roles;
using Evtaria.Web.UI.Controls.DropDownMenu;
using Evtaria.Web.UI.License;
using System.Linq;

using System.Xml.Linq;
using System.Data.SqlClient;
using System.Xml.Xsl;
using Evtaria.Web.UI.Controls.TabControl;
using System.Data.Odbc;
using Evtaria.Xml.Xsl;
using System.Security;
using Evtaria.Web.Helper;
using Evtaria.Common;
using System.Data;
using EAPortal;
using Dt = EAPortal.Data.MMEA;
using Da = EAPortal.Data.MMEATableAdapters;

public class pages_ConfigRedundancy : BasePage
{
	#region Controls

	protected PlaceHolder m_phPageHeader;
	protected MultiView m_MultiView;
	protected View m_View1;
	protected MMTable m_mmTableInstances;
	protected MMTable m_mmTableHeader;
	protected Label Label5;
	protected Label Label8;
	protected HtmlTableCell m_tdHAMode;
	protected Label Label1;
	/// <summary>
	/// SelectedIndex is cast to and from HAModeIndexes, so the item order in the markup must match
	/// that enum's values.
	/// </summary>
	protected DropDownList m_drpHAMode;
	protected HtmlTableRow m_trFailback;
	protected Label Label2;
	protected CheckBox m_chkFailbackEnabled;
	protected HtmlTableRow m_trPassiveConn;
	protected HtmlTableCell m_tdSuspend;
	protected Label m_lblOnSuspend;
	/// <summary>
	/// SelectedIndex is compared with OnSuspensionIndexes, so item 0 must mean dropping channels
	/// and item 1 keeping them alive.
	/// </summary>
	protected DropDownList m_ddOnSuspend;
	protected PlaceHolder m_phMenu;
	protected View m_View2;
	protected MMTable m_mmTablePropsHeader;
	protected Label m_lblHostName;
	protected TextBox m_txtHostName;
	protected CustomValidator m_validateHostname;
	protected CustomValidator m_validateUniqueHostname;
	protected Button m_btnSubmit;
	protected PlaceHolder m_phDetailedView;

	#endregion

	#region Constants

	private const string BUTTON_SAVE_SERVER_INSTANCE = "BUTTON_SAVE_SERVER_INSTANCE";
	private const string COOKIE_KEY_BACK_URL = "COOKIE_KEY_BACK_URL";
	/// <summary>
	/// Used as the ID of the hidden Save menu item, and looked up in the posted form to decide
	/// whether this request saves the global settings.
	/// </summary>
	private const string ID_SAVE_BUTTON = "SAVE_ME";

	/// <summary>
	/// One-based position of the row being built, shown in the order column; PerformActionPageLoad
	/// resets it to 1 before the rows and adds one after each row.
	/// </summary>
	private int m_iOperationalOrder = 1;

	#endregion

	#region Constructor

	public pages_ConfigRedundancy()
		: base()
	{
		PageIconPath = "~/images/Redundancy32.png";
	}

	#endregion

	#region Enums

	/// <summary>
	/// UpdateActionBar sends each member's name to the client as a quoted string, so renaming a
	/// member changes what the client script receives.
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
		UploadScriptFile
	}

	#endregion

	#region Redundant information

	/// <summary>
	/// Enum that defines the High Availability mode.
	/// </summary>
	private enum HAModeIndexes
	{
		/// <summary>
		/// A list with no selection reports SelectedIndex -1, which matches this value and adds no
		/// mode bit in GetHAOptions.
		/// </summary>
		None = -1,
		ActivePassive = 0,
		ActivePassiveChannelCluster = 1,
		ActiveActive = 2
	}

	/// <summary>
	/// Enum that defines different options.
	/// </summary>
	private enum HAOptions
	{
		/// <summary>
		/// Values are powers of two, combined with | and tested with &amp;; they are stored as an
		/// int in the Options column. Example: active-passive with failback and dropped channels is
		/// 4|2|1 = 7, while channel-cluster mode with failback off and channels kept is 0.
		/// </summary>
		None							    = 0,
		SuspendDisconnectAll				= 1,
		AliveInstanceByPriority             = 2,
        UnmanagedMode                       = 4,		
		ActiveActive						= 8
	}

	/// <summary>
	/// Enum that defines what happens if a server gets suspended.
	/// </summary>
	private enum OnSuspensionIndexes
	{
		None = -1,
		DropChannels = 0,
		KeepChannelsAlive = 1
	}

	/// <summary>
	/// Bitmask read from the database by LoadGlobalSettings; SetControlOptions reads this property
	/// for the failback and suspension bits.
	/// </summary>
	private HAOptions KernelOption
	{
		get;
		set;
	}

	protected override PermissionRequirement[] RequiredPermissions
	{
		get { return PermissionRequirements.EditHighAvailability; }
	}

	#endregion

	#region Event Handlers

	/// <summary>
	/// LoadGlobalSettings runs on every request, so KernelOption is always filled. It writes the
	/// controls only on the first request, so a postback keeps the values the user posted.
	/// </summary>
	protected override void OnInit(EventArgs e)
	{
		base.OnInit(e);
		LoadGlobalSettings();
	}

	protected override void Page_Init(object sender, EventArgs e)
	{
		if(LicenseRestrictions.GetLicenseRestrictions().IsHighAvailabilityDisabled)
		{
			RedirectForInsufficientLicense();
		}

		// The validator markup holds an empty title attribute; filling it with the localized
		// message gives the error icon a tooltip. If the markup lacks that exact text, Replace
		// leaves it unchanged.
		m_validateHostname.Text = m_validateHostname.Text.Replace("title=\"\"", "title=\"" + Resources.StringTable.VALIDITY_EMPTY + "\"");
		m_validateUniqueHostname.Text = m_validateUniqueHostname.Text.Replace("title=\"\"", "title=\"" + Resources.StringTable.ERROR_SERVER_INSTANCE_EXISTS + "\"");

		m_mmTableHeader.DescriptionHeader.IsActive = true;
		m_mmTableHeader.DescriptionHeader.PagingInfos = DescriptionHeader.PagingInformations.None;
		m_mmTableHeader.DescriptionHeader.Title = Resources.StringTable.TABLE_TITLE_GLOBAL_SETTINGS;

        // Creates a fresh CurrentButtons list for this request; anything that adds buttons must
        // run after this.
        InitActionBar();
	}

	protected override void Page_PreRender(object sender, EventArgs e)
	{
		base.Page_PreRender(sender, e);

		// Visibility is worked out from the current control values, not from KernelOption. After a
		// postback the rows therefore follow the mode just selected, even before it is saved.
		SetControlOptionsVisibility(GetHAOptions());

		// Valid validators are hidden, so only failing ones render their message.
		if(m_validateUniqueHostname.IsValid)
			m_validateUniqueHostname.Visible = false;

		if(m_validateHostname.IsValid)
			m_validateHostname.Visible = false;

		// Runs last so that every button added during load and event handling reaches the client.
		UpdateActionBar();
	}

	protected override void OnInitComplete(EventArgs e)
	{
		base.OnInitComplete(e);
		// Adds Save to CurrentButtons, so it relies on InitActionBar having created the list; with
		// a null list the Add would throw.
		AddGlobalSettingsMenu();
	}

	protected override void OnActionPageLoad(object sender, EventArgs e)
	{
		try
		{
			PerformActionPageLoad();

			// The instance table is rebuilt first. Saving happens only when the form search for
			// the hidden Save item's ID returns something other than an empty string.
			if(WebIOHelper.GetInstance().SearchValueInForm(ID_SAVE_BUTTON) != "")
			{
				SaveGlobalSettings();
				DisplaySiteHeader(m_phPageHeader, Resources.UserMessages.HEADER_REDUNDANCY_GLOBAL_SETTINGS_SAVED, PageHeaderInfoType.StatusOK);
			}
          
		}
		catch (Evtaria.Web.Security.SecurityException se)
		{
			throw se;
		}
	}

	/// <summary>
	/// Passing null makes the overload take the selected IDs from the posted checkboxes.
	/// </summary>
	protected override void OnActionDelete()
	{
		OnActionDelete(null);
	}

	/// <summary>
	/// With null, IDs come from posted form keys that contain CHECKBOX_TABLEITEM_NAME; otherwise
	/// the given list is used as is. Security exceptions re-run the page load and return. ODBC
	/// failures become DatabaseDeleteFailed, and other failures become DatabaseReadFailed. Every
	/// WebUIException message is stored in the session as an error before the table is rebuilt.
	/// </summary>
	protected void OnActionDelete(List<int> itemsToDelete)
	{		
		try
		{
			try
			{
				List<int> toDelete;
				if(itemsToDelete == null)
				{
					toDelete = new List<int>();
					
					foreach(string s in this.Request.Form.AllKeys)
					{
						if(s.IndexOf(CHECKBOX_TABLEITEM_NAME) != -1)
						{
							int iID = -1;
							// The ID is read from the key by splitting on a space; -1 means no
							// number was found, and the key is skipped.
							if((iID = WebIOHelper.GetInstance().GetSeperatedIntFromString(s, " ")) != -1)
							{							
								toDelete.Add(iID);
							}
						}
					}				
				}
				else
				{
					toDelete = itemsToDelete;
				}


				// With nothing selected, the table is rebuilt with its design step and the method
				// returns without a message or a delete.
				if(toDelete.Count == 0)
				{
					PerformActionPageLoad();
					return;
				}

				using(Da.InstancesTableAdapter ad = new Da.InstancesTableAdapter())
				{
					// All selected IDs are deleted in a single call.
					ad.DeleteInstances(toDelete.ToArray());
				}

				// Kept in the session rather than written into m_phPageHeader.
				SaveMessageInSession(Resources.UserMessages.OK_DATA_DELETED_SERVER_INSTANCE, PageHeaderInfoType.StatusOK);
			}
			catch (Evtaria.Web.Security.SecurityException)
			{
				OnActionPageLoad(this, new EventArgs());
				return;
			}
			catch (WebUIException we)
			{
				throw we;
			}
			catch (OdbcException oe)
			{
				throw new WebUIException(WebUIException.MMErrors.DatabaseDeleteFailed, oe);
			}
			catch (Exception ex)
			{
				throw new WebUIException(WebUIException.MMErrors.DatabaseReadFailed, ex);			
			}
		}
		catch (WebUIException mmex)
		{
			SaveMessageInSession(mmex.Message, PageHeaderInfoType.Error);
		}

		// Reached after a successful delete or a reported WebUIException; true skips
		// EnsureMMTableDesign, since the table was already designed earlier in the request.
		PerformActionPageLoad(true);		
	}

	/// <summary>
	/// Mode bits are checked in order: UnmanagedMode wins over ActiveActive, so 12 (4|8) selects
	/// active-passive, and neither bit selects channel cluster. Example: stored 3 (1|2) gives mode
	/// index 1, failback checked and DropChannels.
	/// </summary>
	private void SetControlOptions(HAOptions kernelOption)
	{
		//Check for the HA mode
		if((kernelOption & HAOptions.UnmanagedMode) == HAOptions.UnmanagedMode)
		{
			m_drpHAMode.SelectedIndex = (int)HAModeIndexes.ActivePassive;
		}
		else if((kernelOption & HAOptions.ActiveActive) == HAOptions.ActiveActive)
		{
			m_drpHAMode.SelectedIndex = (int)HAModeIndexes.ActiveActive;
		}
		else
		{
          
			m_drpHAMode.SelectedIndex = (int)HAModeIndexes.ActivePassiveChannelCluster;
		}

		m_chkFailbackEnabled.Checked = (KernelOption & HAOptions.AliveInstanceByPriority) == HAOptions.AliveInstanceByPriority;

		//Check for suspension
		if((KernelOption & HAOptions.SuspendDisconnectAll) == HAOptions.SuspendDisconnectAll)
		{
			m_ddOnSuspend.SelectedIndex = (int)OnSuspensionIndexes.DropChannels;
		}
		else
		{
			m_ddOnSuspend.SelectedIndex = (int)OnSuspensionIndexes.KeepChannelsAlive;
		}
	}

	private void SetControlOptionsVisibility(HAOptions kernelOption)
	{
		// Both rows are hidden in active-active mode because GetHAOptions ignores their controls
		// in that mode.
		m_trFailback.Visible = !((kernelOption & HAOptions.ActiveActive) == HAOptions.ActiveActive);
		m_trPassiveConn.Visible = !((kernelOption & HAOptions.ActiveActive) == HAOptions.ActiveActive);
	}

	/// <summary>
	/// Reverses SetControlOptions. Example: active-passive with failback checked and DropChannels
	/// gives 4|2|1 = 7. Active-active with the same hidden controls gives 8. On reload, that 8
	/// shows failback unchecked and KeepChannelsAlive.
	/// </summary>
	private HAOptions GetHAOptions()
	{
		HAOptions option = HAOptions.None;

		if(m_drpHAMode.SelectedIndex == (int)HAModeIndexes.ActivePassive)
		{
			option |= HAOptions.UnmanagedMode;
		}
		else if(m_drpHAMode.SelectedIndex == (int)HAModeIndexes.ActivePassiveChannelCluster)
		{
			// OR-ing None changes nothing; channel-cluster mode is stored as the absence of both
			// mode bits.
			option |= HAOptions.None;
		}
		else if(m_drpHAMode.SelectedIndex == (int)HAModeIndexes.ActiveActive)
		{
			option |= HAOptions.ActiveActive;
		}

		// The failback and suspension bits are added only outside active-active mode, so saving
		// active-active clears them whatever the hidden controls hold.
		if((option & HAOptions.ActiveActive) != HAOptions.ActiveActive)
		{
			if(m_chkFailbackEnabled.Checked)
			{
				option |= HAOptions.AliveInstanceByPriority;
			}

			//Check for suspension
			if(m_ddOnSuspend.SelectedIndex == (int)OnSuspensionIndexes.DropChannels)
			{
				option |= HAOptions.SuspendDisconnectAll;
			}
		}

		return option;
	}      

	#endregion

	#region Database

	/// <summary>
	/// Only the first row's Options value is used. An empty table, a null value or an exception
	/// while reading leaves KernelOption at None.
	/// </summary>
	private void LoadGlobalSettings()
	{
		KernelOption = HAOptions.None;
		
		using(EAPortal.Data.MMEATableAdapters.InstancesTableAdapter da = new EAPortal.Data.MMEATableAdapters.InstancesTableAdapter())
		{
			var tbRec = da.GetData();
			
			//TB always have at least one record after installation
			if(tbRec.Rows.Count > 0)
			{
				var row = tbRec[0]; 

				if(!row.IsOptionsNull())
				{
					try
					{
						KernelOption = (HAOptions)row.Options;
					}
					catch
					{

					}
				}
			}
		}

		// On postback, the posted control values are kept instead of being reset from the
		// database.
		if(!IsPostBack)
		{
			SetControlOptions(KernelOption);
		}
	}

	private void SaveGlobalSettings()
	{
		// Computed once and written to every instance row, so all rows hold the same value and
		// LoadGlobalSettings can read just the first.
		HAOptions haOption = GetHAOptions();

		using(EAPortal.Data.MMEATableAdapters.InstancesTableAdapter da = new EAPortal.Data.MMEATableAdapters.InstancesTableAdapter())
		{
			EAPortal.Data.MMEA.InstancesDataTable dt = da.GetData();

			foreach(EAPortal.Data.MMEA.InstancesRow row in dt)
			{
				if(!row.IsLastAliveTimestampNull())
				{
					row.LastAliveTimestamp = FormatDateForDb(row.LastAliveTimestamp);
				}

				row.Options = (int)haOption;

				// The database write for each row is UpdateOptions, called with only the option
				// value and the row ID.
				da.UpdateOptions((Int32)haOption, row.ID);
			}
		}
	}

	/// <summary>
	/// Removes the Millisecond component. Example: 12:00:05.437 becomes 12:00:05.000. Ticks finer
	/// than a millisecond stay, because only whole milliseconds are subtracted.
	/// </summary>
	public DateTime FormatDateForDb(DateTime dateTime)
	{
		if(dateTime.Millisecond > 0)
		{
            dateTime = dateTime.Subtract(new TimeSpan(0,0,0,0, dateTime.Millisecond));
		}

		return dateTime;
	}

	#endregion

	#region Refresh Data

	private void PerformActionPageLoad()
	{
		PerformActionPageLoad(false);
	}

    /// <summary>
    /// Switches to the overview view, configures and clears the instance table, then adds one
    /// header row and one row per instance in GetData order. True skips EnsureMMTableDesign; the
    /// rebuild callers after a delete or resume pass it. Any failure is turned into a
    /// WebUIException, and the catch at the end of this method handles it.
    /// </summary>
    private void PerformActionPageLoad(bool bReload)
    {
        m_MultiView.ActiveViewIndex = 0;

        try
        {
            try
            {

                m_mmTableInstances.CssClass = CSS_CLASS_TABLE_OVERVIEW;
                m_mmTableInstances.DescriptionHeader.IsActive = true;
                m_mmTableInstances.DescriptionHeader.Title = Resources.StringTable.TABLE_TITLE_REDUNDANCY_OVERVIEW;
                m_mmTableInstances.TableControlsToAppend = MMTable.TableControls.ShowOnlyAdditionalMenu;
                m_mmTableInstances.AdditionalMenuID = CSS_ID_ADDITIONAL_MENU2;
                m_mmTableInstances.Rows.Clear();

                if (!bReload)
                {
                    EnsureMMTableDesign(m_mmTableInstances, true);
                }
                m_mmTableInstances.ImageUrlAdd = "../images/server_add.png";
                m_mmTableInstances.ImageUrlDelete = "../images/server_delete.png";

                m_mmTableInstances.DescriptionHeader.IsActive = false;
                m_mmTableInstances.DescriptionHeader.PagingVisible = false;

                using (EAPortal.Data.MMEATableAdapters.InstancesTableAdapter ad = new EAPortal.Data.MMEATableAdapters.InstancesTableAdapter())
                {
                    // The count is parsed through its string form into the long the paging control
                    // takes.
                    m_mmTableInstances.Paging.TotalRecordCount = long.Parse(ad.GetCount().ToString());
                }

                using (EAPortal.Data.MMEATableAdapters.InstancesTableAdapter ad = new EAPortal.Data.MMEATableAdapters.InstancesTableAdapter())
                {
                   EAPortal.Data.MMEA.InstancesDataTable dt = ad.GetData();
                    m_mmTableInstances.Paging.RecordCount = dt.Count;

                    if (m_mmTableInstances.Paging.RecordCount == 0)
                    {
                        // Caught by the general handler below and reported as DatabaseReadFailed.
                        throw new Exception("Error: There should always be at least server instance in the database of message master.");
                    }

                    AddTableHeader();

                    m_iOperationalOrder = 1;

                    foreach (var row in dt)
                    {
                        AddTableRow(row);
                        m_iOperationalOrder++;
                    }
                }

                m_mmTableInstances.MenuItemRefresh.CssClass = "Hidden";
                // The table's own refresh item is hidden by CSS, and Refresh is offered through
                // the action bar instead.
                CurrentButtons.Add(ActionBarButtons.Refresh);

                DisplaySiteHeader(m_phPageHeader, Resources.UserMessages.HEADER_TEXT_SERVERS, PageHeaderInfoType.Info);
            }
            catch (WebUIException we)
            {
                throw we;
            }
            catch (OdbcException oe)
            {
                throw new WebUIException(WebUIException.MMErrors.DatabaseGeneric, oe);
            }
            catch (Exception ex)
            {
                throw new WebUIException(WebUIException.MMErrors.DatabaseReadFailed, ex);
            }
        }
        catch (WebUIException mmex)
        {
            // On failure the instance table is taken out of the view and the error text is shown
            // in the header instead.
            m_View1.Controls.Remove(m_mmTableInstances);
            DisplaySiteHeader(m_phPageHeader, mmex.Message, PageHeaderInfoType.Error);
        }
    }

	private void PerformActionAdd()
	{
		// Switches to the properties view and labels the host name field for a new server
		// instance.
		string PROPERTY_LABEL_APPENDIX = FundamentalBasePage.PROPERTY_LABEL_APPENDIX;

		m_MultiView.ActiveViewIndex = 1;

		m_mmTablePropsHeader.DescriptionHeader.IsActive = true;
		m_mmTablePropsHeader.DescriptionHeader.PagingInfos = DescriptionHeader.PagingInformations.None;
		m_mmTablePropsHeader.DescriptionHeader.Title = Resources.StringTable.TABLE_TITLE_SERVER_PROPERTIES;

		m_lblHostName.Text = Resources.StringTable.SERVER_PROPERTY_HOSTNAME + PROPERTY_LABEL_APPENDIX;
	}

    /// <summary>
    /// Maps the status strings stored for an instance to a category, display text, tooltip and
    /// icon. Every listed status falls in exactly one of running, suspended or stopped, and
    /// resuming counts as suspended. An unknown or null string falls to default: not suspended, not
    /// running, stopped, and GetStatus returns it unchanged.
    /// </summary>
    private class KernelStatus
    {
        public const string ALIVE = "Alive";
        public const string MANUALALIVE = "ManualAlive";
        public const string STARTING = "Starting";
        public const string RESUMING = "Resuming";
        public const string MANUALRESUMING = "ManualResuming";
        public const string STOPPING = "Stopping";
        public const string STOPPED = "Stopped";
        public const string SUSPENDING = "Suspending";
        public const string SUSPENDED = "Suspended";
        public const string INVALID = "Invalid";
        public const string ERROR = "Error";

        public static bool IsSuspended(String strStatus)
        {
            switch (strStatus)
            {
                case RESUMING: return true;
                case MANUALRESUMING: return true;
                case SUSPENDING: return true;
                case SUSPENDED: return true;
                default: return false;
            }
        }

        public static bool IsStopped(String strStatus)
        {
            switch (strStatus)
            {
                case ALIVE: return false;
                case MANUALALIVE: return false;
                case STARTING: return false;
                case RESUMING: return false;
                case MANUALRESUMING: return false;
                case STOPPING: return true;
                case STOPPED: return true;
                case SUSPENDING: return false;
                case SUSPENDED: return false;
                case INVALID: return true;
                case ERROR: return true;
                default: return true;
            }
        }

        public static bool IsRunning(String strStatus)
        {
            switch (strStatus)
            {
                case ALIVE: return true;
                case MANUALALIVE: return true;
                case STARTING: return true;
                default: return false;
            }
        }

        public static String GetStatus(String strStatus)
        {
            switch (strStatus)
            {
                case ALIVE: return Resources.StringTable.SERVER_STATUS_ALIVE;
                case MANUALALIVE: return Resources.StringTable.SERVER_STATUS_MANUALALIVE;
                case STARTING: return Resources.StringTable.SERVER_STATUS_STARTING;
                case RESUMING: return Resources.StringTable.SERVER_STATUS_RESUMING;
                case MANUALRESUMING: return Resources.StringTable.SERVER_STATUS_MANUALRESUMING;
                case STOPPING: return Resources.StringTable.SERVER_STATUS_STOPPING;
                case STOPPED: return Resources.StringTable.SERVER_STATUS_STOPPED;
                case SUSPENDING: return Resources.StringTable.SERVER_STATUS_SUSPENDING;
                case SUSPENDED: return Resources.StringTable.SERVER_STATUS_SUSPENDED;
                case INVALID: return Resources.StringTable.SERVER_STATUS_INVALID;
                case ERROR: return Resources.StringTable.SERVER_STATUS_ERROR;
                default: return strStatus;
            }
        }

        public static String GetServerStatusToolTip(String strStatus)
        {
            String strStopped = Resources.StringTable.SERVER_STATUS_STOPPED;
            String strRunning = Resources.StringTable.SERVER_STATUS_RUNNING;
            String strSuspended = Resources.StringTable.SERVER_STATUS_SUSPENDED;

            switch (strStatus)
            {
                case ALIVE: return strRunning;
                case MANUALALIVE: return strRunning;
                case STARTING: return strRunning;
                case RESUMING: return strSuspended;
                case MANUALRESUMING: return strSuspended;
                case STOPPING: return strStopped;
                case STOPPED: return strStopped;
                case SUSPENDING: return strSuspended;
                case SUSPENDED: return strSuspended;
                case INVALID: return strStopped;
                case ERROR: return strStopped;
                default: return strStopped;
            }
        }

        public static String GetServerStatusUrl(String strStatus)
        {
            String strStopped = "../images/server_stop.png";
            String strRunning = "../images/server_play.png";
            String strSuspended = "../images/server_pause.png";

            switch (strStatus)
            {
                case ALIVE: return strRunning;
                case MANUALALIVE: return strRunning;
                case STARTING: return strRunning;
                case RESUMING: return strSuspended;
                case MANUALRESUMING: return strSuspended;
                case STOPPING: return strStopped;
                case STOPPED: return strStopped;
                case SUSPENDING: return strSuspended;
                case SUSPENDED: return strSuspended;
                case INVALID: return strStopped;
                case ERROR: return strStopped;
                default: return strStopped;
            }
        }
    }

    /// <summary>
    /// Builds seven cells in the same order and widths as AddTableHeader: icon, host name, IP
    /// address, last active, order, status and actions. The icon image is the same for every
    /// status, and only its tooltip reflects the status.
    /// </summary>
    private void AddTableRow(Dt.InstancesRow row)
    {
        const String IMAGE_URL_ICON = "../images/Menu/server_dark_16x16.png";
        TableRow tr = new TableRow();
        int cellIndex = 0;

        tr.Cells.Add(new TableCell());
        cellIndex = tr.Cells.Count - 1;
        {
            Image iStatusImage = new Image();
            iStatusImage.ToolTip = KernelStatus.GetServerStatusToolTip(row.Status);
            iStatusImage.ImageUrl = IMAGE_URL_ICON;

            tr.Cells[cellIndex].Controls.Add(iStatusImage);
            tr.Cells[cellIndex].Style.Add(HtmlTextWriterStyle.Width, "30px");
        }

        tr.Cells.Add(new TableCell());
        cellIndex = tr.Cells.Count - 1;
        tr.Cells[cellIndex].Text = row.HostName;
        tr.Cells[cellIndex].Style.Add(HtmlTextWriterStyle.Width, "200px");

		string strIPAddress = string.Empty;
		try
		{
			// A DNS lookup runs for each row on every table build. When the lookup returns
			// addresses, the cell shows the last one in AddressList. Any exception leaves the cell
			// empty.
			System.Net.IPHostEntry hostEntry = System.Net.Dns.GetHostEntry(row.HostName);
			strIPAddress = hostEntry.ToString();

			foreach(System.Net.IPAddress address in hostEntry.AddressList)
			{
				strIPAddress = address.ToString();				
			}			
		}
		catch
		{
		}

		tr.Cells.Add(new TableCell());
		cellIndex = tr.Cells.Count - 1;
		tr.Cells[cellIndex].Text = strIPAddress;
		tr.Cells[cellIndex].Style.Add(HtmlTextWriterStyle.Width, "195px");

		tr.Cells.Add(new TableCell());
		cellIndex = tr.Cells.Count - 1;
        // Only the Text assignment depends on the null check; the width style below is applied in
        // both cases.
        if (!row.IsLastAliveTimestampNull())
        tr.Cells[cellIndex].Text = DateTimeManager.GetDateTimeDisplayString(row.LastAliveTimestamp);
        tr.Cells[cellIndex].Style.Add(HtmlTextWriterStyle.Width, "185px");

        // operational order
        tr.Cells.Add(new TableCell());
        cellIndex = tr.Cells.Count - 1;
        tr.Cells[cellIndex].Text = m_iOperationalOrder.ToString();
        tr.Cells[cellIndex].Style.Add(HtmlTextWriterStyle.Width, "70px");


        tr.Cells.Add(new TableCell());
        cellIndex = tr.Cells.Count - 1;
        // Shows the three-way running, suspended or stopped text from the tooltip mapping, not the
        // detailed GetStatus text.
        tr.Cells[cellIndex].Text = KernelStatus.GetServerStatusToolTip(row.Status);
        tr.Cells[cellIndex].Style.Add(HtmlTextWriterStyle.Width, "75px");

		tr.Cells.Add(new TableCell());
		cellIndex = tr.Cells.Count - 1;

		// Without the permission, or for a running instance, the action cell stays empty.
		// Suspended instances get a resume button and stopped ones a delete button.
		if(ValidatePermission(PermissionTypes.EditHighAvailability, RoleManager.ANY_POSITIVE_SCOPE))
		{
			// Resume URL only enabled when KernelStatus is suspended
			if(KernelStatus.IsSuspended(row.Status))
			{
				String RESUME_URL = "../images/media_play_green.png";

				{
					ImageButton btResumeImage = new ImageButton();
					// Built from the row ID, so each button ID is distinct and the same on every
					// build. The table must be rebuilt with these IDs on postback for a click to
					// reach its handler.
					btResumeImage.ID = ("Resume" + row.ID.ToString());
					btResumeImage.ImageUrl = RESUME_URL;
					btResumeImage.ToolTip = Resources.StringTable.REDUNDANCY_RESUME;
					btResumeImage.CommandArgument = row.ID.ToString();
					btResumeImage.Click += new ImageClickEventHandler(btResumeImage_Click);
					tr.Cells[cellIndex].Controls.Add(btResumeImage);
				}
			}
			else if(KernelStatus.IsStopped(row.Status))
			{
				ImageButton btDeleteImage = new ImageButton();
				btDeleteImage.ID = ("Delete" + row.ID.ToString());
				btDeleteImage.ImageUrl = ("../images/delete2.png");				
				btDeleteImage.ToolTip = (Resources.StringTable.PAGE_ACTION_REMOVE);
				btDeleteImage.CommandArgument = (row.ID.ToString());
				btDeleteImage.Click += new ImageClickEventHandler(btDeleteImage_Click);
				tr.Cells[cellIndex].Controls.Add(btDeleteImage);
			}
		}

		tr.Cells[cellIndex].HorizontalAlign = System.Web.UI.WebControls.HorizontalAlign.Right;
		tr.Cells[cellIndex].Style.Add(HtmlTextWriterStyle.PaddingRight, "5px");

		m_mmTableInstances.AddRow(tr, true, true);
	}

	private void btDeleteImage_Click(object sender, ImageClickEventArgs e)
	{
		ImageButton ibtn = sender as ImageButton;

		if(ibtn != null && ibtn.CommandArgument.Length > 0)
		{
			// CommandArgument holds the row ID set in AddTableRow; passing a one-item list makes
			// OnActionDelete skip the form scan.
			int iID = int.Parse((ibtn.CommandArgument));
			List<int> lstID = new List<int>();
			lstID.Add(iID);

			OnActionDelete(lstID);
		}
	}

	private void btResumeImage_Click(object sender, ImageClickEventArgs e)
	{
		ImageButton ibtn = sender as ImageButton;

		if(ibtn != null && ibtn.CommandArgument.Length > 0)
		{
			int iID = int.Parse((ibtn.CommandArgument));

			using(EAPortal.Data.MMEATableAdapters.InstancesTableAdapter ad = new EAPortal.Data.MMEATableAdapters.InstancesTableAdapter())
			{
				var tbInst = ad.GetDataByID(iID);

				if(tbInst.Count > 0)
				{
					var recInst = tbInst[0];

                    // Marks the instance as manually resuming; the table is then rebuilt so the
                    // new status shows. If no row matches the ID, nothing is changed and no
                    // message is shown.
                    ad.UpdateStatus(KernelStatus.MANUALRESUMING, recInst.ID);  

					PerformActionPageLoad(true);

					DisplaySiteHeader(m_phPageHeader, Resources.UserMessages.HEADER_REDUNDANCY_INSTANCE_RESUMED, PageHeaderInfoType.StatusOK);
				}
			}
		}
	}

	/// <summary>
	/// Header cells must stay aligned with AddTableRow's cells. The last cell is left empty above
	/// the action buttons.
	/// </summary>
	private void AddTableHeader()
	{
		int iIndex;

		TableRow trHeader = null;

		trHeader = new TableRow();
		trHeader.CssClass = CSS_CLASS_TABLE_ROW_HEADER;

		trHeader.Cells.Add(new TableCell());
		iIndex = trHeader.Cells.Count - 1;
		trHeader.Cells[iIndex].Style.Add(HtmlTextWriterStyle.Width, "30px");

		trHeader.Cells.Add(new TableCell());
		iIndex = trHeader.Cells.Count - 1;
		trHeader.Cells[iIndex].Text = Resources.StringTable.TABLEHEADERS_NODE_NAME;
		trHeader.Cells[iIndex].Style.Add(HtmlTextWriterStyle.Width, "200px");

		trHeader.Cells.Add(new TableCell());
		iIndex = trHeader.Cells.Count - 1;
		trHeader.Cells[iIndex].Text = Resources.StringTable.PAGE_TABLEHEADERS_IPADDRESS;
		trHeader.Cells[iIndex].Style.Add(HtmlTextWriterStyle.Width, "195px");

		trHeader.Cells.Add(new TableCell());
		iIndex = trHeader.Cells.Count - 1;
		trHeader.Cells[iIndex].Text = Resources.StringTable.PAGE_TABLEHEADERS_LAST_ACTIVE;
		trHeader.Cells[iIndex].Style.Add(HtmlTextWriterStyle.Width, "185px");

		trHeader.Cells.Add(new TableCell());
		iIndex = trHeader.Cells.Count - 1;
		trHeader.Cells[iIndex].Text = Resources.StringTable.PAGE_TABLEHEADERS_INDEX;
		trHeader.Cells[iIndex].Style.Add(HtmlTextWriterStyle.Width, "70px");

		trHeader.Cells.Add(new TableCell());
		iIndex = trHeader.Cells.Count - 1;
		trHeader.Cells[iIndex].Text = Resources.StringTable.REDUNDANCY_STATUS;
		trHeader.Cells[iIndex].Style.Add(HtmlTextWriterStyle.Width, "75px");

		trHeader.Cells.Add(new TableCell());
		iIndex = trHeader.Cells.Count - 1;

		trHeader.Cells[iIndex].HorizontalAlign = System.Web.UI.WebControls.HorizontalAlign.Right;
		trHeader.Cells[iIndex].Style.Add(HtmlTextWriterStyle.PaddingRight, "5px");


		m_mmTableInstances.AddRow(trHeader, true);   
	}

	private void DisplaySingleUser(Dt.InstancesRow row)
	{
		string PROPERTY_LABEL_APPENDIX = FundamentalBasePage.PROPERTY_LABEL_APPENDIX;

		PageIconPath = "../images/Redundancy32.png";

		m_MultiView.ActiveViewIndex = 1;

		m_mmTablePropsHeader.DescriptionHeader.IsActive = true;
		m_mmTablePropsHeader.DescriptionHeader.PagingInfos = DescriptionHeader.PagingInformations.None;
		m_mmTablePropsHeader.DescriptionHeader.Title = Resources.StringTable.TABLE_TITLE_USER_PROPERTIES;

		m_lblHostName.Text = Resources.StringTable.PROFILE_PROPERTY_NAME + PROPERTY_LABEL_APPENDIX;

		// Fills the property view's host name box from the given row.
		m_txtHostName.Text = (row.HostName);
	}

	private void AddGlobalSettingsMenu()
	{
		// The menu is always added to m_phMenu, and its CssID matches the instance table's
		// AdditionalMenuID.
		DDMenuControl modContextMenu = new DDMenuControl(false);
		modContextMenu.CssID = CSS_ID_ADDITIONAL_MENU2;
		modContextMenu.StyleSheetMain = "../styles/ddmenuMessagebox" + CSS;
		modContextMenu.StyleSheetIE = "../styles/ddmenuPageIE" + CSS;
		modContextMenu.StyleSheetNonIE = "../styles/ddmenuPageNonIE" + CSS;
		modContextMenu.Align = DDMenuControl.MenuAlign.Right;

		if(ValidatePermission(PermissionTypes.EditHighAvailability, RoleManager.ANY_POSITIVE_SCOPE))
		{
			modContextMenu.SkinID = SKINID_MENU_MAIN2;
			modContextMenu.ApplyStyleSheetSkin(this.Page);

			// The item is hidden by CSS and offered through the action bar. Its ID is what
			// OnActionPageLoad looks for in the posted form.
			DDMenuItem modSaveClick = new DDMenuItem(Resources.StringTable.PAGE_SAVE, "../images/floppy_disk.png", ID_SAVE_BUTTON, true);
			modSaveClick.CssClass = "Hidden";
			modContextMenu.MenuItems.Add(modSaveClick);

			CurrentButtons.Add(ActionBarButtons.Save);
		}

		m_phMenu.Controls.Add(modContextMenu);
	}
    
	protected void m_validateHostname_ServerValidate(object source, ServerValidateEventArgs args)
	{
		// A host name that is empty after trimming fails; otherwise IsValid stays at the
		// validator's default.
		if(m_txtHostName.Text.Trim().Length == 0)
		{
			args.IsValid = false;
		}
	}

	protected void m_validateUniqueHostname_ServerValidate(object source, ServerValidateEventArgs args)
	{
		string strHostName = m_txtHostName.Text.Trim();

		// Empty names are skipped and left to the emptiness validator. A trimmed name matching any
		// stored instance fails.
		if(strHostName.Length > 0)
		{
			using(EAPortal.Data.MMEATableAdapters.InstancesTableAdapter ad = new EAPortal.Data.MMEATableAdapters.InstancesTableAdapter())
			{
				var tbInstance = ad.GetDataByHostname(strHostName);

				if(tbInstance.Count > 0)
				{
					args.IsValid = false;
				}
			}
		}
	}

    #endregion

    #region ActionBar

    public const int MAX_DISPLAY_HOSTNAME_LENGTH = 185;
    public const int MAX_HOSTNAME_LENGTH = 255;
    /// <summary>
    /// Per-request list of action bar buttons; it stays null until InitActionBar runs. Duplicate
    /// entries are not removed.
    /// </summary>
    protected List<ActionBarButtons> CurrentButtons
    {
        get;
        set;
    }

    private void SetActionBar(ActionBarButtons button, bool bHideOtherButtons)
    {
        SetActionBar(new List<ActionBarButtons> { button }, bHideOtherButtons);
    }

    /// <summary>
    /// true replaces the current buttons, and false appends to them.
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
        CurrentButtons = new List<ActionBarButtons>();
        // Registered under a fixed key, so the initActionBar call is emitted once per page.
        ScriptManager.RegisterStartupScript(this, this.GetType(), "initActionBar", ";initActionBar();", true);
    }

    /// <summary>
    /// Example: CurrentButtons holding Save and Refresh produces ";updateActionBar(['Save',
    /// 'Refresh']);". A null list sends an empty array.
    /// </summary>
    private void UpdateActionBar()
    {
        string strSelectedButtons = string.Empty;

        if (CurrentButtons != null)
        {
            strSelectedButtons = string.Join(", ",
                CurrentButtons.Select(s => string.Format("'{0}'", s.ToString())).ToArray());
        }

        ScriptManager.RegisterStartupScript(this, this.GetType(), "updateActionBar",
           string.Format(";updateActionBar([{0}]);", strSelectedButtons), true);
    }
    #endregion

    /// <summary>
    /// No server work happens here; the visibility of the failback and suspension rows is
    /// recomputed in Page_PreRender.
    /// </summary>
    protected void m_drpHAMode_SelectedIndexChanged(object sender, EventArgs e)
    {

    }
}
