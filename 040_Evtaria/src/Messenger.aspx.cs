/*
 * Runs a page for sending either an alert, which creates a ticket, or a plain message to a
 * recipient picked in an account selector, over a chosen notification channel. Two views share one
 * multi-view, and each has its own recipient selector and channel popup. The Selected* properties
 * read whichever of these belongs to the active view. Page_Init checks permissions and builds both
 * channel lists and their options, Page_Load rebuilds the options on postback, and Page_PreRender
 * publishes the action bar buttons to the client through a startup script. RaisePostBackEvent maps
 * a clicked button id to a submit method, which validates the form, builds a CXMLMessage in
 * CreateMessage and hands it to ConfigManager. Selection changes copy some recipients from one
 * selector to the other and narrow the channels to the media types routable for the tenants that
 * the user and the recipient share.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Threading;
using Evtaria.Xml;
using Evtaria.Models.AccessControl;
using Evtaria.Xml.UserMessages;
using Evtaria.Common.Conversion;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.DataAccess.EA.Tenants;
using Evtaria.Web.Helper;
using Evtaria.Web.UI;
using Evtaria.Web.UI.Controls.ConfigurationControl;
using Evtaria.Web.UI.Controls.PopupSelection;
using Evtaria.Web.UI.Roles;
using static Evtaria.Xml.Meta.EnterpriseAlert;
using Evtaria.Net.Jalrolio;
using Xml = Evtaria.Xml;
using Common = Evtaria.Common;
using Roles = Evtaria.Web.UI.Roles;
using AccountTreeListItem = Evtaria.Web.UI.Controls.DropDownAccountSelector.TreeListItem;

public partial class pages_Messenger : BasePage, IPostBackEventHandler
{
    /// <summary>
    /// Icons for the three fixed alert channel items. Each item's value and Tag is the bare string
    /// "FF", "FM" or "CB", and SelectedServiceTo returns that string as the route.
    /// </summary>
    const string IMAGE_CHANNEL_FF = "../images/Media/user_find.png";
    const string IMAGE_CHANNEL_FM = "../images/Media/user_star.png";
    const string IMAGE_CHANNEL_CB = "../images/Media/channel_broadcast.png";

    /// <summary>
    /// Values of m_popupAlertWorkflowType. SelectedRecipientType uses them to turn a team or
    /// schedule recipient into a recipient type, and CreateAndSendAlert adds an alerting-times meta
    /// item when "OnCall" is chosen.
    /// </summary>
    const string VALUE_PROCEDURE_ESCALATION = "Escalation";
    const string VALUE_PROCEDURE_BROADCAST = "Broadcast";
    const string VALUE_PROCEDURE_USER = "User";
    const string VALUE_PROCEDURE_ONCALL = "OnCall";

    /// <summary>
    /// Values of AccountTreeListItem.Type that SelectedRecipientType switches on. "param" has no
    /// case of its own there, so a param item falls through to the default branch.
    /// </summary>
    const string VALUE_DESTINATION_TYPE_USER = "user";
    const string VALUE_DESTINATION_TYPE_TEAM = "team";
    const string VALUE_DESTINATION_TYPE_SCHEDULE = "schedule";
    const string VALUE_DESTINATION_TYPE_FEED = "feed";
    const string VALUE_DESTINATION_TYPE_PARAM = "param";       

    /// <summary>
    /// Returns no requirements. The page does its own access check against AccessMessenger and the
    /// license at the start of Page_Init.
    /// </summary>
    protected override PermissionRequirement[] RequiredPermissions
    {
        get
        {
            return new PermissionRequirement[] { };
        }
    }

    /// <summary>
    /// Used both as m_multiView.ActiveViewIndex and as a tab index: Alert is 0 and Message is 1,
    /// matching HideTab(0), HideTab(1) and NavigateTo(1) in Page_Init.
    /// </summary>
    private enum MessengerViews
    {
        Alert,
        Message
    }

    /// <summary>
    /// Created on first use. Only SendMessage uses it, and that method calls Init before every
    /// send.
    /// </summary>
    ConfigManager m_ConfigManager;
    private ConfigManager ConfigManager
    {
        get
        {
            if(m_ConfigManager == null)
            {
                m_ConfigManager = new ConfigManager();
            }

            return m_ConfigManager;
        }
    }

    /// <summary>
    /// Combines the active view's recipient item with the workflow type choice. Example: a
    /// "schedule" item with "Broadcast" gives SuperGroup, while "OnCall", "Escalation" or no choice
    /// gives SuperEscalationChain. A "user" or "feed" item ignores the workflow type. With no
    /// recipient the result is Unknown. The message view also reads the alert workflow popup here.
    /// </summary>
    Xml.UserMessages.RecipientTypes SelectedRecipientType
    {
        get
        {
            Xml.UserMessages.RecipientTypes eRecipientType = Xml.UserMessages.RecipientTypes.Unknown;

			AccountTreeListItem itemRecipient = SelectedRecipient;
			if (itemRecipient == null) { return Xml.UserMessages.RecipientTypes.Unknown; }

			string strRecipientType = itemRecipient.Type;

			switch (strRecipientType)
            {
                case VALUE_DESTINATION_TYPE_USER:
                    {
						eRecipientType = Xml.UserMessages.RecipientTypes.User;
                    }
                    break;
                case VALUE_DESTINATION_TYPE_TEAM:                    
                    {
                        switch (m_popupAlertWorkflowType.SelectedValue)
                        {
                            case VALUE_PROCEDURE_ESCALATION: { eRecipientType = Xml.UserMessages.RecipientTypes.EscalationChain; } break;
                            case VALUE_PROCEDURE_BROADCAST: { eRecipientType = Xml.UserMessages.RecipientTypes.Group; } break;
                            case VALUE_PROCEDURE_ONCALL: { eRecipientType = Xml.UserMessages.RecipientTypes.EscalationChain; } break;
                            default: { eRecipientType = Xml.UserMessages.RecipientTypes.EscalationChain; } break;
                        }
                    }
                    break;
                case VALUE_DESTINATION_TYPE_SCHEDULE:
                    {
                        switch (m_popupAlertWorkflowType.SelectedValue)
                        {
                            case VALUE_PROCEDURE_ESCALATION: { eRecipientType = Xml.UserMessages.RecipientTypes.SuperEscalationChain; } break;
                            case VALUE_PROCEDURE_BROADCAST: { eRecipientType = Xml.UserMessages.RecipientTypes.SuperGroup; } break;
                            case VALUE_PROCEDURE_ONCALL: { eRecipientType = Xml.UserMessages.RecipientTypes.SuperEscalationChain; } break;
                            default: { eRecipientType = Xml.UserMessages.RecipientTypes.SuperEscalationChain; } break;
                        }
                    }
                    break;
                case VALUE_DESTINATION_TYPE_FEED:
                    {
                        eRecipientType = Xml.UserMessages.RecipientTypes.SubscriptionFeed;
                    }
                    break;
                // Any other item type, such as "param", gets a team-like mapping only if a
                // workflow type is set, and is Unknown otherwise. That makes InitAlertOptions
                // disable the priority controls.
                default:
                    {
                        switch (m_popupAlertWorkflowType.SelectedValue)
                        {
                            case VALUE_PROCEDURE_ESCALATION: { eRecipientType = Xml.UserMessages.RecipientTypes.EscalationChain; } break;
                            case VALUE_PROCEDURE_BROADCAST: { eRecipientType = Xml.UserMessages.RecipientTypes.Group; } break;
                            case VALUE_PROCEDURE_ONCALL: { eRecipientType = Xml.UserMessages.RecipientTypes.EscalationChain; } break;
                            default: { eRecipientType = Xml.UserMessages.RecipientTypes.Unknown; } break;
                        }
                    }
                    break;
            }

            return eRecipientType;
        }
    }

    /// <summary>
    /// Returns null when neither view index matches or the active selector has nothing selected.
    /// Every Selected* property that depends on the recipient goes through here.
    /// </summary>
    AccountTreeListItem SelectedRecipient
    {
        get
        {
            AccountTreeListItem itemSelected = null;

            if(m_multiView.ActiveViewIndex == (int) MessengerViews.Alert)
            {
                itemSelected = m_accountSelectorAlert.SelectedItem;
            }
            else if( m_multiView.ActiveViewIndex == (int) MessengerViews.Message )
            {
                itemSelected = m_accountSelectorMessage.SelectedItem;
            }            

            return itemSelected;
        }
    }

    string SelectedRecipientString
    {
        get
        {
            string strSelectedRecipient = "";

            AccountTreeListItem tlItemRecipient = SelectedRecipient;

            if (tlItemRecipient != null)
            {
                strSelectedRecipient = tlItemRecipient.Value;
            }

            return strSelectedRecipient;
        }
    }

	/// <summary>
	/// SubmitMessage compares this raw item value with "FF" and "FM" to choose between the FX path
	/// and the simple-message path.
	/// </summary>
	string SelectedNotificationChannelValue
	{
		get
		{
			string strTo = "";

			if (m_multiView.ActiveViewIndex == (int)MessengerViews.Alert)
			{
				if (m_popupAlertNotificationChannels.SelectedItem != null)
				{
					strTo = m_popupAlertNotificationChannels.SelectedItem.Value;
				}
			}
			else if (m_multiView.ActiveViewIndex == (int)MessengerViews.Message)
			{
				if (m_popupMessageNotificationChannels.SelectedItem != null)
				{
					strTo = m_popupMessageNotificationChannels.SelectedItem.Value;
				}
			}

			return strTo;
		}
	}

	protected string SelectedServiceTo
	{
		get
		{
			string strServiceTo = "";

			TreeListItem tlItemNotificationChannel = SelectedNotificationChannel;

			if (tlItemNotificationChannel != null)
			{
				if (tlItemNotificationChannel.Tag is String)
				{
					strServiceTo = (String)tlItemNotificationChannel.Tag;
				}
				else if ((tlItemNotificationChannel.Tag is Common.Definitions.MediaType))
				{
					Common.Definitions.MediaType mediaType = tlItemNotificationChannel.Tag as Common.Definitions.MediaType;

					if(mediaType.Type == Common.Definitions.MediaType.MediaTypes.Push)
					{
						strServiceTo = "/Routing/Push/FF";
					}
					else if(mediaType.Type == Common.Definitions.MediaType.MediaTypes.PushIP)
					{
						strServiceTo = "/Routing/PushIP/FF";
					}
					else
					{
						List<Evtaria.Web.UI.MediaChannel> availableChannels = MediaChannelManager.GetMediaChannelsForMediaType(mediaType.Type, false, false);

						Evtaria.Web.UI.MediaChannel selectedChannel = null;

						if (availableChannels.Count > 0)
						{
							selectedChannel = availableChannels[0];
						}

						if (selectedChannel != null)
						{
							strServiceTo = selectedChannel.Route;
						}
					}
				}
				else if ((tlItemNotificationChannel.Tag is Evtaria.Web.UI.MediaChannel))
				{
					strServiceTo = (tlItemNotificationChannel.Tag as Evtaria.Web.UI.MediaChannel).Route;
				}
			}

			return strServiceTo;
		}
	}

    /// <summary>
    /// Channel item of the active view, or null. SelectedServiceTo and SelectedMediaType both
    /// interpret its Tag.
    /// </summary>
    protected TreeListItem SelectedNotificationChannel
    {
        get
        {
            TreeListItem itemSelected = null;

            if (m_multiView.ActiveViewIndex == (int)MessengerViews.Alert)
            {
                itemSelected = m_popupAlertNotificationChannels.SelectedItem;
            }
            else if (m_multiView.ActiveViewIndex == (int)MessengerViews.Message)
            {
                itemSelected = m_popupMessageNotificationChannels.SelectedItem;
            }

            return itemSelected;
        }
    }

	/// <summary>
	/// Unknown when nothing is selected or the Tag is a string (FF/FM/CB) or null.
	/// InitMessageOptions relies on this to hide all of the message checkboxes for those items.
	/// </summary>
	protected Common.Definitions.MediaType.MediaTypes SelectedMediaType
	{
		get
		{
			Common.Definitions.MediaType.MediaTypes eType = Common.Definitions.MediaType.MediaTypes.Unknown;

			TreeListItem tlItemNotificationChannel = SelectedNotificationChannel;

			if (tlItemNotificationChannel != null)
			{
				if (tlItemNotificationChannel.Tag is Common.Definitions.MediaType)
				{
					eType = (tlItemNotificationChannel.Tag as Common.Definitions.MediaType).Type;
				}
				else if ((tlItemNotificationChannel.Tag is Evtaria.Web.UI.MediaChannel))
				{
					eType = (tlItemNotificationChannel.Tag as Evtaria.Web.UI.MediaChannel).MediaType;
				}
			}

			return eType;
		}
	}

	/// <summary>
	/// Only the message view contributes flags, so an alert always starts from NONE. A checkbox
	/// counts only while it is visible. A box left checked under an earlier media type is dropped
	/// once InitMessageOptions hides it.
	/// </summary>
	XMLMessageOptions SelectedOptions
    {
        get
        {
            XMLMessageOptions eOptions = XMLMessageOptions.NONE;

            if (m_multiView.ActiveViewIndex == (int) MessengerViews.Message)
            {
                if(m_chkDeliveryNotification.Visible && m_chkDeliveryNotification.Checked)
                {
                    eOptions |= XMLMessageOptions.NOTIFICATION;
                }
                if (m_chkFlashSMS.Visible && m_chkFlashSMS.Checked)
                {
                    eOptions |= XMLMessageOptions.DIRECTDISPLAY;
                }
				if (m_chkRead.Visible && m_chkRead.Checked)
				{
					eOptions |= XMLMessageOptions.READNOTIFICATION;
				}
			}

            return eOptions;
        }
    }

    /// <summary>
    /// The popup values are the integer priorities that InitAlertOptions writes, so "1" would be
    /// cast straight back to TicketPriorities. Low is returned outside the alert view and when the
    /// value is null or not numeric.
    /// </summary>
    TicketPriorities SelectedAlertPriority
    {
        get
        {
            TicketPriorities ePriority = TicketPriorities.Low;

            if (m_multiView.ActiveViewIndex == (int)MessengerViews.Alert)
            {
                String strSelectedPriority = m_popupAlertWorkflow.SelectedValue;

                Int32 nTicketPriority;

                if(strSelectedPriority != null)
                {
                    if (Int32.TryParse(strSelectedPriority, out nTicketPriority))
                    {
                        ePriority = (TicketPriorities)nTicketPriority;
                    }
                }                
            }

            return ePriority;
        }
    }

    /// <summary>
    /// Access is checked before anything else, with either AccessMessenger permission or a license
    /// that allows ticketing required.
    /// </summary>
    protected override void Page_Init(object sender, EventArgs e)
	{
		if (!Roles.RoleManager.ValidatePermissions(MMIdentity.UserInfo, Roles.PermissionRequirements.AccessMessenger, RequirementOperation.Or) || Evtaria.Web.UI.License.LicenseRestrictions.GetLicenseRestrictions().IsTicketingDisabled)
        {
            RedirectForInsufficientPermissions();
        }

        base.Page_Init(sender, e);

		m_scriptManagerProxy.Scripts.Add(new ScriptReference("../scripts/controls/popupControl" + JS));
		m_scriptManagerProxy.Scripts.Add(new ScriptReference("../scripts/common/common" + JS));
		m_scriptManagerProxy.Scripts.Add(new ScriptReference("../scripts/AjaxFileUploader" + JS));
		m_scriptManagerProxy.Scripts.Add(new ScriptReference("../scripts/controls/CompositionControl" + JS));

        //Check suspended server
        String detailMsg;
        // A suspended server stops initialisation here, leaving both channel lists unbuilt.
        // Page_Load and Page_PreRender check ServerSuspended and return early for the same reason.
        if (CheckIfServerSuspended(Resources.StringTable.HEADER_TEXT_CONFIG_SUSPENDED_MESSENGER, out detailMsg)) 
        {
            m_header.SetHeader(detailMsg, HeaderTypes.Warning);
            return;
        }

        // Attachments start empty on every init. m_ajaxFileUploader_FilePosted appends to this
        // list, and ClearMessageFields resets it after a send.
        m_compAttachments.CompositionContent = new List<CompositionContentPart>();

        // Both channel lists are built before the options, because InitMessageOptions reads the
        // selected channel item through SelectedMediaType.
        InitAlertChannels(true, true);

        // Index 0 is the FF item here, since FF is included.
        m_popupAlertNotificationChannels.SelectedIndex = 0;

        // Index 0 of the message list is FM, because that list has no FF item.
        InitMessengerChannels(false);
        m_popupMessageNotificationChannels.SelectedIndex = 0;

        // Tabs the user may not use are hidden. The m_tabAlert and m_tabMessage visibility checks
        // that follow decide which option sets get built.
        if (!ValidatePermissions(MMIdentity.UserInfo, Roles.PermissionRequirements.RaiseAlerts))
        {
            m_tabHeader.HideTab(0);            
        }

        if (m_tabAlert.Visible)
        {
            InitAlertOptions();
        }

        if (!ValidatePermissions(MMIdentity.UserInfo, Roles.PermissionRequirements.SendMessage))
        {
            m_tabHeader.HideTab(1);
        }
        
        if (m_tabMessage.Visible)
        {
            InitMessageOptions();            
        }

        if (m_tabAlert.Visible)
        {
            // On the first request, the SelectedMessageType query value picks the starting tab: 0
            // for alert and 1 for message, each only if the matching permission is held. Any other
            // value leaves the default tab.
            if(!IsPostBack)
            {
                Int32 nSelectedItemINQS = WebIOHelper.GetInstance().GetRequestParamInt(RequestParam.ReqParams.SelectedMessageType);

                // if no QS parameter set
                if(nSelectedItemINQS == 0)
                {
                    if (ValidatePermissions(MMIdentity.UserInfo, Roles.PermissionRequirements.RaiseAlerts))
                    {
                        m_tabHeader.NavigateTo(nSelectedItemINQS);
                    }
                }
                else if(nSelectedItemINQS == 1)
                {
                    if (ValidatePermissions(MMIdentity.UserInfo, Roles.PermissionRequirements.SendMessage))
                    {
                        m_tabHeader.NavigateTo(nSelectedItemINQS);
                    }
                }
            }
        }
        else
        {
            // Without the alert tab, the page goes straight to the message tab.
            m_tabHeader.NavigateTo(1);
        }        
    }
    
    protected override void Page_Load(object sender, EventArgs e)
	{		
	    base.Page_Load(sender, e);

        if (ServerSuspended)
        {
			m_divContent.Visible = false;
			m_divContentNone.Visible = true;
            return;
        }

		// On postback, the options and the voice call item layout are reapplied for the current
		// selections. InitMessengerChannels adds no items to a list that already has them, so here
		// it only resets visibility according to whether the message recipient is a custom
		// address.
		if (this.Page.IsPostBack)
		{
			if (m_tabAlert.Visible)
			{
				InitAlertOptions();
			}
			
			InitMessageOptions();

			bool isCustomAddress = IsCustomAddress(m_accountSelectorMessage.SelectedItem);
			InitMessengerChannels(isCustomAddress);
		}
	}

    protected void Page_LoadComplete(object sender, EventArgs e)
    {
    }

    protected override void Page_PreRender(object sender, EventArgs e)
	{
		if (ServerSuspended)
		{
			return;
		}

		// If no message channel is selected, for example because the chosen item was hidden, the
		// first item is selected again and the checkboxes are refreshed for it.
		if (m_popupMessageNotificationChannels.SelectedValues.Length == 0)
		{
			m_popupMessageNotificationChannels.SelectedIndex = 0;
			InitMessageOptions();
		}
		
		base.Page_PreRender(sender, e);

        // The action bar is rebuilt on every render for the tab now shown.
        ShowActionBar(m_tabHeader.SelectedIndex);
    }

    /// <summary>
    /// Rebuilds the alert channel list, limited to media types routable for the tenants that the
    /// current user and the selected entity share. Example: user tenants {1,2} and entity tenants
    /// {2,3} give {2}. A side resolves to null when that side is a global admin. It does nothing
    /// when the recipient has no positive ItemId or its Type does not parse to an EntityTypes
    /// value.
    /// </summary>
    private void ReInitAlertChannels()
    {
		int? entityId = SelectedRecipient?.ItemId;

		if(entityId.HasValue && entityId.Value > 0)
		{
			Common.Definitions.EnterpriseAlert.EntityTypes entityType = EnumHelper.ParseToEnum<Common.Definitions.EnterpriseAlert.EntityTypes>(SelectedRecipient.Type, true, Common.Definitions.EnterpriseAlert.EntityTypes.None);

			if(entityType != Common.Definitions.EnterpriseAlert.EntityTypes.None)
			{
				var tenantIdsUser = MMIdentity.IsGlobalAdmin ? null : TenantDataManager.GetTenantIdsOfEntity(MMIdentity.ID, Common.Definitions.EnterpriseAlert.EntityTypes.User);
				// The entity side is unrestricted only for a User entity that is itself a global
				// admin.
				var tenantIdsEntity = entityType == Common.Definitions.EnterpriseAlert.EntityTypes.User && Roles.RoleManager.IsGlobalAdmin(entityId.Value) ? null : TenantDataManager.GetTenantIdsOfEntity(entityId.Value, entityType);

				// A null side sets no limit, so the other list is used alone. When both sides are
				// null, the result stays null and the media types are not narrowed.
				var tenantIds = (tenantIdsUser == null || tenantIdsEntity == null) ? (tenantIdsUser ?? tenantIdsEntity) : tenantIdsUser.Intersect(tenantIdsEntity);

				var availableMediaTypes = tenantIds != null ? Evtaria.Web.UI.RoutingManager.GetAvailableMediaTypesByRoutes(tenantIds.ToArray()) : null as Common.Definitions.MediaType.MediaTypes?;

				// The current choice is read before InitAlertChannels clears the list, then
				// written back so that the rebuild keeps the selected channel value.
				String strTo = m_popupAlertNotificationChannels.SelectedValue;

				InitAlertChannels(true, true, availableMediaTypes);

				if (!String.IsNullOrEmpty(strTo))
				{
					m_popupAlertNotificationChannels.SelectedValue = strTo;
				}
			}
		}
	}

    /// <summary>
    /// Clears and refills the alert list in a fixed order: FF if requested, FM, CB if requested,
    /// then one item per media type from GetAvailableMediaTypeInfos. A VTS type becomes a parent
    /// item holding one child per voice route. This parent is given a null Tag, unlike in the
    /// message list.
    /// </summary>
    private void InitAlertChannels(bool bIncludeFF, bool bIncludeCB, Common.Definitions.MediaType.MediaTypes? mediaTypesAllowed = null)
    {
        m_popupAlertNotificationChannels.Items.Clear();

        TreeListItem itemtlChannel;

        if (bIncludeFF)
        {
            TreeListItem itemFF = new TreeListItem(Resources.StringTable.MEDIA_TYPE_FF_ABBR, "FF", true, IMAGE_CHANNEL_FF);
            itemFF.SelectedText = Resources.StringTable.MEDIA_TYPE_FF_ABBR;
            itemFF.Tag = "FF";
			itemFF.ImageToolTip = Resources.StringTable.MEDIA_TYPE_FF;
            m_popupAlertNotificationChannels.Items.Add(itemFF);
        }

        // FM
        itemtlChannel = new TreeListItem(Resources.StringTable.MEDIA_TYPE_FM_ABBR, "FM", true, IMAGE_CHANNEL_FM);
        itemtlChannel.SelectedText = Resources.StringTable.MEDIA_TYPE_FM_ABBR;
        itemtlChannel.Tag = "FM";
		itemtlChannel.ImageToolTip = Resources.StringTable.MEDIA_TYPE_FM;
		m_popupAlertNotificationChannels.Items.Add(itemtlChannel);

        if (bIncludeCB)
        {
            // CB
            itemtlChannel = new TreeListItem(Resources.StringTable.MEDIA_TYPE_CB_ABBR, "CB", true, IMAGE_CHANNEL_CB);
            itemtlChannel.SelectedText = Resources.StringTable.MEDIA_TYPE_CB_ABBR;
            itemtlChannel.Tag = "CB";
			itemtlChannel.ImageToolTip = Resources.StringTable.MEDIA_TYPE_CB;
			m_popupAlertNotificationChannels.Items.Add(itemtlChannel);
        }        		
		
		// Read the available media types and initialize a channel item for each of them
		foreach (Common.Definitions.MediaType item in MediaChannelManager.GetAvailableMediaTypeInfos(mediaTypesAllowed))
		{
			if(item.Type == Common.Definitions.MediaType.MediaTypes.VTS)     //If is voice call, init treeitems for all voice call routes
			{
				m_popupAlertNotificationChannels.Items.Add(InitVoiceCallItem(null));
			}
			else
			{
				// The item value is item.ToString() and the Tag is the MediaType object.
				// SelectedServiceTo and SelectedMediaType read the Tag, not the value.
				TreeListItem mediaItem = new TreeListItem(MediaChannelManager.GetMediaTypeNameFromStringTable(item.Type), item.ToString(), true, MediaChannelManager.GetMediaTypeImage(item.Type).ImageUrl);
				mediaItem.Tag = item;
				m_popupAlertNotificationChannels.Items.Add(mediaItem);
			}
		}
	}

	/// <summary>
	/// True only for a Param-type item with a non-empty value. Such an item is a typed-in address,
	/// so InitMessengerChannels hides FM and makes the voice call parent itself selectable.
	/// </summary>
	public bool IsCustomAddress(AccountTreeListItem selectedItem)
	{
		return !String.IsNullOrEmpty(selectedItem?.Value) && selectedItem.ItemType == AccountTreeListItem.AccountType.Param;
	}

	/// <summary>
	/// Unlike the alert version, this method clears the message list only when the recipient's
	/// entity type parses. In every other case InitMessengerChannels keeps the existing items and
	/// only reapplies the custom-address layout. The previous selection is restored afterwards when
	/// it is non-empty.
	/// </summary>
	private void ReInitMessengerChannels()
	{
		var selectedItem = m_accountSelectorMessage.SelectedItem;
		bool isCustomAddress = IsCustomAddress(selectedItem);

		String strTo = m_popupMessageNotificationChannels.SelectedValue;
		Common.Definitions.MediaType.MediaTypes? mediaTypesAllowed = null;

		int? entityId = selectedItem?.ItemId;
		// For a null ItemId this comparison is false, so a missing recipient skips the tenant
		// lookup.
		if(entityId > 0)
		{
			Common.Definitions.EnterpriseAlert.EntityTypes entityType = EnumHelper.ParseToEnum<Common.Definitions.EnterpriseAlert.EntityTypes>(selectedItem.Type, true, Common.Definitions.EnterpriseAlert.EntityTypes.None);

			if(entityType != Common.Definitions.EnterpriseAlert.EntityTypes.None)
			{
				var tenantIdsUser = MMIdentity.IsGlobalAdmin ? null : TenantDataManager.GetTenantIdsOfEntity(MMIdentity.ID, Common.Definitions.EnterpriseAlert.EntityTypes.User);
				var tenantIdsEntity = entityType == Common.Definitions.EnterpriseAlert.EntityTypes.User && Roles.RoleManager.IsGlobalAdmin(entityId.Value) ? null : TenantDataManager.GetTenantIdsOfEntity(entityId.Value, entityType);

				var tenantIds = (tenantIdsUser == null || tenantIdsEntity == null) ? (tenantIdsUser ?? tenantIdsEntity) : tenantIdsUser.Intersect(tenantIdsEntity);

				mediaTypesAllowed = tenantIds != null ? Evtaria.Web.UI.RoutingManager.GetAvailableMediaTypesByRoutes(tenantIds.ToArray()) : null;

				m_popupMessageNotificationChannels.Items.Clear();
			}
		}

		InitMessengerChannels(isCustomAddress, mediaTypesAllowed);

		if (!String.IsNullOrEmpty(strTo))
		{
			m_popupMessageNotificationChannels.SelectedValue = strTo;
		}
	}

	/// <summary>
	/// Adds items only when the list is empty, with FM first and then the media types. Each call
	/// then reshapes every voice call parent: for a custom address, the parent becomes selectable
	/// and expanded and its route children are hidden. Otherwise the parent is only expandable and
	/// the children show. Example: with a custom address, picking the parent gives
	/// SelectedMediaType VTS, and SelectedServiceTo takes the route of the first VTS channel.
	/// </summary>
	private void InitMessengerChannels(bool isCustomAddress, Common.Definitions.MediaType.MediaTypes? mediaTypesAllowed = null)
	{
		if (m_popupMessageNotificationChannels.Items.Count == 0)
		{
			TreeListItem itemtlChannel = null;

			// FM
			itemtlChannel = new TreeListItem(Resources.StringTable.MEDIA_TYPE_FM_ABBR, "FM", true, IMAGE_CHANNEL_FM);
			itemtlChannel.SelectedText = Resources.StringTable.MEDIA_TYPE_FM_ABBR;
			itemtlChannel.Tag = "FM";
			itemtlChannel.ImageToolTip = Resources.StringTable.MEDIA_TYPE_FM;
			m_popupMessageNotificationChannels.Items.Add(itemtlChannel);

			foreach (Common.Definitions.MediaType item in MediaChannelManager.GetAvailableMediaTypeInfos(mediaTypesAllowed))
			{
				if (item.Type == Common.Definitions.MediaType.MediaTypes.VTS)     //If is voice call, init treeitems for all voice call routes
				{
					m_popupMessageNotificationChannels.Items.Add(InitVoiceCallItem(item));
				}
				else
				{
					TreeListItem mediaItem = new TreeListItem(MediaChannelManager.GetMediaTypeNameFromStringTable(item.Type), item.ToString(), true, MediaChannelManager.GetMediaTypeImage(item.Type).ImageUrl);
					mediaItem.Tag = item;
					m_popupMessageNotificationChannels.Items.Add(mediaItem);
				}
			}
		}

		foreach (TreeListItem tlItem in m_popupMessageNotificationChannels.Items)
		{
			if (tlItem.Tag != null && tlItem.Tag is Common.Definitions.MediaType && (tlItem.Tag as Common.Definitions.MediaType).Type == Common.Definitions.MediaType.MediaTypes.VTS)     //If is voice call, init treeitems for all voice call routes
			{
				tlItem.Expandable = !isCustomAddress;
				tlItem.Expanded = isCustomAddress;
				tlItem.Selectable = isCustomAddress;

				foreach (TreeListItem tlChildItem in tlItem.Items)
				{
					tlChildItem.Visible = !isCustomAddress;
				}
			}
		}

		// Items[0] is the FM item built above, which is hidden for a custom address.
		m_popupMessageNotificationChannels.Items[0].Visible = !isCustomAddress;
	}

	/// <summary>
	/// Builds the voice call parent, whose value is "VTS", with one child per voice channel whose
	/// value is the channel route and whose Tag is the channel. The parent's Tag is the argument: a
	/// MediaType from the message list, or null from the alert list. The parent starts collapsed
	/// and not selectable.
	/// </summary>
	private TreeListItem InitVoiceCallItem(Common.Definitions.MediaType mediaType)
	{
		string voiceCallName = MediaChannelManager.GetMediaTypeNameFromStringTable(Common.Definitions.MediaType.MediaTypes.VTS);
		string voiceCallValue = Common.Definitions.MediaType.MediaTypes.VTS.ToString();
		string voiceCallImage = MediaChannelManager.GetMediaTypeImage(Common.Definitions.MediaType.MediaTypes.VTS).ImageUrl;
		TreeListItem tlItemVoice = new TreeListItem(voiceCallName, voiceCallValue, true, voiceCallImage);

		foreach (Evtaria.Web.UI.MediaChannel channel in MediaChannelManager.GetMediaChannelsForMediaType(Common.Definitions.MediaType.MediaTypes.VTS, true, false))
		{
			TreeListItem tlItemChannel = new TreeListItem(channel.MediaChannelDisplay, channel.Route, true, voiceCallImage);
			tlItemChannel.Tag = channel;
			tlItemVoice.Items.Add(tlItemChannel);
		}

		tlItemVoice.Tag = mediaType;
		tlItemVoice.Expandable = true;
		tlItemVoice.Expanded = false;
		tlItemVoice.Selectable = false;

		return tlItemVoice;
	}

	/// <summary>
	/// Rebuilds the priority choices from the recipient type. Both popups are enabled only for a
	/// known recipient that is not a subscription feed. For a feed, both selections are cleared.
	/// For Unknown, the old items stay but the popups are disabled. A nothing-selected priority
	/// finally falls back to Critical.
	/// </summary>
	private void InitAlertOptions()
    {
        Xml.UserMessages.RecipientTypes eRecipientType = SelectedRecipientType;

        bool bRecepientSelected = eRecipientType != Xml.UserMessages.RecipientTypes.Unknown;
        m_popupAlertWorkflow.Enabled = bRecepientSelected && eRecipientType != Xml.UserMessages.RecipientTypes.SubscriptionFeed;
        m_popupAlertWorkflowType.Enabled = bRecepientSelected && eRecipientType != Xml.UserMessages.RecipientTypes.SubscriptionFeed;

        if (bRecepientSelected && eRecipientType != Xml.UserMessages.RecipientTypes.SubscriptionFeed)
		{
			// The workflow type only applies to group and escalation recipients, so for a user
			// recipient it is disabled and cleared. For a team recipient with no choice yet, the
			// first entry is selected.
			m_popupAlertWorkflowType.Enabled = IsRecipientTypeTeam(eRecipientType);

			if(!m_popupAlertWorkflowType.Enabled)
			{
				m_popupAlertWorkflowType.SelectedValue = "";
			}
			else if (m_popupAlertWorkflowType.SelectedIndex == -1)
            {
                m_popupAlertWorkflowType.SelectedIndex = 0;
            }

            m_popupAlertWorkflow.Items.Clear();

            TicketConverter ticketConverter = new TicketConverter();
            // User and escalation recipients get the Critical, Major and Low choices. Group
            // recipients get the broadcast-labelled set instead, whose Major value
            // CreateAndSendAlert later rewrites.
            if (IsRecipientTypeUser(eRecipientType) || IsRecipientTypeEscalation(eRecipientType))
            {
                m_popupAlertWorkflow.Items.Add(new TreeListItem(Resources.StringTable.TICKET_PRIORITY_CRITICAL, ((int)TicketPriorities.Critical).ToString(), true, ticketConverter.GetTicketPriorityImage(TicketPriorities.Critical).ImageUrl));
                m_popupAlertWorkflow.Items.Add(new TreeListItem(Resources.StringTable.TICKET_PRIORITY_MAJOR, ((int)TicketPriorities.Major).ToString(), true, ticketConverter.GetTicketPriorityImage(TicketPriorities.Major).ImageUrl));
                m_popupAlertWorkflow.Items.Add(new TreeListItem(Resources.StringTable.TICKET_PRIORITY_LOW, ((int)TicketPriorities.Low).ToString(), true, ticketConverter.GetTicketPriorityImage(TicketPriorities.Low).ImageUrl));
            }
            else if (IsRecipientTypeBroadcast(eRecipientType))
            {
                m_popupAlertWorkflow.Items.Add(new TreeListItem(Resources.StringTable.TICKET_PRIORITY_MAJOR_BROADCAST, ((int)TicketPriorities.Major).ToString(), true, ticketConverter.GetTicketPriorityImage(TicketPriorities.Critical).ImageUrl));
                m_popupAlertWorkflow.Items.Add(new TreeListItem(Resources.StringTable.TICKET_PRIORITY_CRITICAL_BROADCAST, ((int)TicketPriorities.Critical).ToString(), true, ticketConverter.GetTicketPriorityImage(TicketPriorities.Major).ImageUrl));                
                m_popupAlertWorkflow.Items.Add(new TreeListItem(Resources.StringTable.TICKET_PRIORITY_LOW_BROADCAST, ((int)TicketPriorities.Low).ToString(), true, ticketConverter.GetTicketPriorityImage(TicketPriorities.Low).ImageUrl));
            }
        }
        else if (eRecipientType == Xml.UserMessages.RecipientTypes.SubscriptionFeed)
		{
			m_popupAlertWorkflow.SelectedValue = "";
			m_popupAlertWorkflowType.SelectedValue = "";
		}

        // Item child controls are recreated only if they already exist, so the rebuilt item list
        // is what renders in this response.
        if (m_popupAlertWorkflow.ChildControlsCreated)
        {
            m_popupAlertWorkflow.RecreateItemChildControls();
        }

        if (m_popupAlertWorkflowType.ChildControlsCreated)
        {
            m_popupAlertWorkflowType.RecreateItemChildControls();
        }
		
		if (m_popupAlertWorkflow.SelectedIndex == -1)
		{
			m_popupAlertWorkflow.SelectedValue = ((int)TicketPriorities.Critical).ToString();
		}
	}    

	/// <summary>
	/// Sets checkbox visibility by media type: delivery notification for Sms, Email and VTS, flash
	/// for Sms, and read notification for Email. Unknown, meaning FF, FM or nothing selected, hides
	/// all three. SelectedOptions ignores any hidden box.
	/// </summary>
	private void InitMessageOptions()
	{
        Common.Definitions.MediaType.MediaTypes eMediaType = SelectedMediaType;

        bool bValue = (eMediaType == Common.Definitions.MediaType.MediaTypes.Sms || eMediaType == Common.Definitions.MediaType.MediaTypes.Email || eMediaType == Common.Definitions.MediaType.MediaTypes.VTS);
        m_chkDeliveryNotification.Visible = bValue;

        bValue = (eMediaType == Common.Definitions.MediaType.MediaTypes.Sms);
        m_chkFlashSMS.Visible = bValue;

		bValue = (eMediaType == Common.Definitions.MediaType.MediaTypes.Email);
		m_chkRead.Visible = bValue;
	}

    /// <summary>
    /// These four helpers group recipient types for InitAlertOptions. Escalation, Broadcast and
    /// Team each cover both the plain and the Super variant.
    /// </summary>
    private bool IsRecipientTypeEscalation(Xml.UserMessages.RecipientTypes recipientType)
    {
        switch (recipientType)
        {
            case Xml.UserMessages.RecipientTypes.EscalationChain: return true;
            case Xml.UserMessages.RecipientTypes.SuperEscalationChain: return true;
        }
        return false;
    }

    private bool IsRecipientTypeBroadcast(Xml.UserMessages.RecipientTypes recipientType)
    {
        switch (recipientType)
        {
            case Xml.UserMessages.RecipientTypes.SuperGroup: return true;
            case Xml.UserMessages.RecipientTypes.Group: return true;
        }
        return false;
    }

    private bool IsRecipientTypeUser(Xml.UserMessages.RecipientTypes recipientType)
    {
        switch (recipientType)
        {
            // SubscriptionFeed is counted as a user type here, but InitAlertOptions handles feeds
            // before this test is reached.
            case Xml.UserMessages.RecipientTypes.SubscriptionFeed: return true;
            case Xml.UserMessages.RecipientTypes.SubscriptionUser: return true;
            case Xml.UserMessages.RecipientTypes.User: return true;
        }
        return false;
    }

    private bool IsRecipientTypeTeam(Xml.UserMessages.RecipientTypes recipientType)
    {
        switch (recipientType)
        {
            case Xml.UserMessages.RecipientTypes.SuperGroup: return true;
            case Xml.UserMessages.RecipientTypes.Group: return true;
            case Xml.UserMessages.RecipientTypes.SuperEscalationChain: return true;
            case Xml.UserMessages.RecipientTypes.EscalationChain: return true;
        }
        return false;
    }

	/// <summary>
	/// A different message channel can change which checkboxes apply, so the options are refreshed.
	/// </summary>
	protected void m_popupMessageNotificationChannels_PostBackRaised(object sender, EventArgs e)
	{
		InitMessageOptions();
	}

	/// <summary>
	/// Copies a User or Team selection across to the alert selector, then re-filters the message
	/// channels for the new recipient. The options are refreshed even when the selection is null.
	/// </summary>
	protected void m_accountSelectorMessage_SelectionChanged(object sender, EventArgs e)
    {
        AccountTreeListItem itemSelected = m_accountSelectorMessage.SelectedItem;
        if (itemSelected != null)
        {
            AccountTreeListItem.AccountType aType = itemSelected.ItemType;

            if (aType == AccountTreeListItem.AccountType.User || aType == AccountTreeListItem.AccountType.Team)
            {
                m_accountSelectorAlert.SelectedItem = itemSelected;
            }

			ReInitMessengerChannels();
		}

		InitMessageOptions();
	}

    protected void m_accountSelectorMessage_SelectionInvalid(object sender, EventArgs e)
    {
        // The resource text is used as a format string with ";" as its argument, wrapped in a red
        // span and shown as an error header.
        HeaderControl1.SetHeader(String.Format("<span style=\"color:#ff0000;\">" + Resources.UserMessages.ERROR_MESSENGER_ADDRESS_INVALID_CHARS + "</span>", ";"), HeaderTypes.Error);
    }

    /// <summary>
    /// Copies the alert recipient to the message selector only when it resolves to User, Group or
    /// EscalationChain. Schedule (Super*) and feed recipients stay on the alert side.
    /// InitAlertOptions runs before ReInitAlertChannels, so the priority choices reflect the new
    /// recipient before the channels are narrowed.
    /// </summary>
    protected void m_accountSelectorAlert_SelectionChanged(object sender, EventArgs e)
    {
        if (m_accountSelectorAlert.SelectedItem != null)
        {
            Xml.UserMessages.RecipientTypes eRecipientType = SelectedRecipientType;
            switch (eRecipientType)
            {
                case Xml.UserMessages.RecipientTypes.User:
                case Xml.UserMessages.RecipientTypes.Group:
                case Xml.UserMessages.RecipientTypes.EscalationChain:
                    {
                        m_accountSelectorMessage.SelectedItem = m_accountSelectorAlert.SelectedItem;
                    }
                    break;
                default:
                    break;
            }
        }

        InitAlertOptions();

		ReInitAlertChannels();
    }

    #region Navigation Tabs

    protected void m_tabHeader_ValidationFailure(object sender, EventArgs e)
	{
	}

	/// <summary>
	/// Carries the channel choice across tabs. Alert to message maps FF to the first message item,
	/// because the message list has no FF. FM stays FM unless the recipient is a custom address,
	/// where FM is hidden. Message to alert maps a custom address's voice call to the FF voice
	/// call route. Any other value is copied as is.
	/// </summary>
	protected void m_tabHeader_NavigatedEvent(object sender, TabHeader.NavigationEventArgs args)
	{
		if (args.NavigationIndex == (int)MessengerViews.Alert)
		{
			// The target list is rebuilt for the current recipient first, so the carried selection
			// is applied to the narrowed list.
			ReInitAlertChannels();

			TreeListItem messageNotificationItemSelected = m_popupMessageNotificationChannels.SelectedItem;

			//If the message notification channel is a voice call, use the FF voice call channel
			if (m_accountSelectorMessage.SelectedItemType == AccountTreeListItem.AccountType.Param && messageNotificationItemSelected.Tag != null && messageNotificationItemSelected.Tag is Common.Definitions.MediaType && (messageNotificationItemSelected.Tag as Common.Definitions.MediaType).Type == Common.Definitions.MediaType.MediaTypes.VTS)
            {
				m_popupAlertNotificationChannels.SelectedValue = MediaChannelManager.GetMediaChannel("FF", Common.Definitions.MediaType.MediaTypes.VTS).Route;
			}
			else
			{
				m_popupAlertNotificationChannels.SelectedValue = m_popupMessageNotificationChannels.SelectedValue;
            }
		}
		else if (args.NavigationIndex == (int)MessengerViews.Message)
		{
			// Rebuilt first for the same reason, and because the custom-address layout decides
			// whether FM is visible.
			ReInitMessengerChannels();

			if (m_popupAlertNotificationChannels.SelectedValue.Equals("FF"))
			{
				m_popupMessageNotificationChannels.SelectedIndex = 0;
			}
			else if (m_popupAlertNotificationChannels.SelectedValue.Equals("FM"))
			{
				if (m_accountSelectorMessage.SelectedItemType != AccountTreeListItem.AccountType.Param)
				{
					m_popupMessageNotificationChannels.SelectedValue = m_popupAlertNotificationChannels.SelectedValue;
				}
				else
				{
					m_popupMessageNotificationChannels.SelectedIndex = 0;
				}
			}
			else
			{
				m_popupMessageNotificationChannels.SelectedValue = m_popupAlertNotificationChannels.SelectedValue;
			}
		}

		// Runs for either direction, so the priority and workflow popups match the alert recipient
		// after any tab change.
		InitAlertOptions();
	}

	protected void m_tabHeader_NavigateToEvent(object sender, TabHeader.NavigateToEventArgs args)
	{
	}

	#endregion

    /// <summary>
    /// Checks the permission again at submit time, separately from tab visibility. Both alerts and
    /// messages use the "ValidateMessage" validation group. If CreateAndSendAlert throws, the
    /// success header and the field clearing are skipped.
    /// </summary>
    private bool SubmitAlert()
    {
        if (!ValidatePermissions(MMIdentity.UserInfo, Roles.PermissionRequirements.RaiseAlerts))
        {
            RedirectForInsufficientPermissions();
            return false;
        }

        this.Page.Validate("ValidateMessage");
        if (!this.Page.IsValid)
        {
            m_tabHeader.CurrentHeader.SetHeader(BuildValidationErrorMessageString(), HeaderTypes.Error, Resources.StringTable.ERROR_VALIDATION_HEADER_TITLE);
            return false;
        }

        CreateAndSendAlert();

		m_tabHeader.CurrentHeader.SetHeader(Resources.StringTable.MESSENGER_ALERT_SENT, HeaderTypes.OK);

        ClearMessageFields();
        return true;
    }

    /// <summary>
    /// After a successful submit, this waits MessengerSubmitAndTrackDelay milliseconds on the
    /// request thread when that value is positive. It then redirects to the alert center with
    /// selectedTab set to 1.
    /// </summary>
    protected void OnSubmitAlertTrackClicked()
    {
        if (SubmitAlert())
        {
            if (MessengerSubmitAndTrackDelay > 0)
            {
                Thread.Sleep(MessengerSubmitAndTrackDelay);
            }
            UrlManager.Redirect(WebIOHelper.GetInstance().AddRequestParamToExistingUrl(RequestParam.ReqParams.selectedTab, (1).ToString(), "~/pages/AlertCenter.aspx"));
        }
    }

    protected void OnSubmitAlertClicked()
    {
        SubmitAlert();
    }

    private bool SubmitMessage()
    {
        if (!ValidatePermissions(MMIdentity.UserInfo, Roles.PermissionRequirements.SendMessage))
        {
            RedirectForInsufficientPermissions();
            return false;
        }

        this.Page.Validate("ValidateMessage");

        if (!this.Page.IsValid)
        {
            m_tabHeader.CurrentHeader.SetHeader(BuildValidationErrorMessageString(), HeaderTypes.Error, Resources.StringTable.ERROR_VALIDATION_HEADER_TITLE);
            return false;
        }


		// "FF" and "FM" go through CreateAndSendFXMessage, which writes no sender. Every other
		// channel value, whether a media type or a voice route, goes through
		// CreateAndSendSimpleMessage.
		String strMediaType = SelectedNotificationChannelValue;

		if(strMediaType == "FF" || strMediaType == "FM")
		{
			CreateAndSendFXMessage(strMediaType);
		}
		else
		{
			CreateAndSendSimpleMessage();
		}

		m_tabHeader.CurrentHeader.SetHeader(Resources.StringTable.MESSENGER_MESSAGE_SENT, HeaderTypes.OK);

        ClearMessageFields();
        return true;
    }

    protected void OnSubmitMessageClicked()
    {
        SubmitMessage();
    }

    /// <summary>
    /// Same delay rule as the alert path, then a redirect to the message journal with
    /// SelectedMessageType set to the Message view index, 1.
    /// </summary>
    protected void OnSubmitMessageTrackClicked()
    {
        if (SubmitMessage())
        {
            if (MessengerSubmitAndTrackDelay > 0)
            {
                Thread.Sleep(MessengerSubmitAndTrackDelay);
            }
            UrlManager.Redirect(WebIOHelper.GetInstance().AddRequestParameterToURI("JournalMessages.aspx", RequestParam.ReqParams.SelectedMessageType.ToString(), ((Int32)MessengerViews.Message).ToString()));
        }
    }

    #region Composition Control Events

    protected void m_compAttachments_ParameterClick(object sender, CompositionParameterClickEventArgs e)
    {
    }

    protected void m_compBody_ParameterClick(object sender, CompositionParameterClickEventArgs e)
    {
    }

    protected void m_compSubject_ParameterClick(object sender, CompositionParameterClickEventArgs e)
    {
    }

    #endregion

    #region AjaxFileUploader Events

    protected void m_ajaxFileUploader_PostTimedOut(object sender, EventArgs e)
    {
    }

	/// <summary>
	/// Saves the upload under the attachments path and appends it as a File parameter part. A null
	/// path from SaveTo adds nothing. The list lives until ClearMessageFields or Page_Init replaces
	/// it.
	/// </summary>
	protected void m_ajaxFileUploader_FilePosted(object sender, AjaxFileUploader.FilePostedEventArgs e)
	{
		String filePath = m_ajaxFileUploader.SaveTo(e.PostedFile, Server.MapPath(ApplicationSettings.VirtualAttachmentsPath));

		if (filePath != null)
		{
			var param = new CompositionParameter
			{
				ParameterType = CompositionParameterTypes.File,
				FilePath = filePath
			};

			var part = new CompositionContentPart(param, CompositionContentPartTypes.Parameter);

			m_compAttachments.CompositionContent.Add(part);
		}
	}

	#endregion    

	/// <summary>
	/// Unlike String.IsNullOrEmpty, this also treats a value of only whitespace as empty.
	/// </summary>
	private bool IsNullOrEmpty(String strValue)
	{
		if (strValue == null) { return true; }

		strValue = strValue.Trim();
		if (strValue.Length == 0) { return true; }

		return false;
	}

	/// <summary>
	/// Only ever sets IsValid to false. A non-blank selection leaves the validator's default result
	/// unchanged.
	/// </summary>
	protected void m_validateAlertAccount_ServerValidate(object source, ServerValidateEventArgs args)
	{
		if (IsNullOrEmpty(m_accountSelectorAlert.SelectedValue))
		{
			args.IsValid = false;
		}
	}

	protected void m_validateMessageAccount_ServerValidate(object source, ServerValidateEventArgs args)
	{
		if (IsNullOrEmpty(m_accountSelectorMessage.SelectedValue))
		{
			args.IsValid = false;
		}
	}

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

	/// <summary>
	/// The body is required only when there are no attachments. A blank body with at least one
	/// attachment passes.
	/// </summary>
	protected void m_validatorRequiredMessageBody_ServerValidate(object source, ServerValidateEventArgs args)
	{
		if (m_txtBody.Text.Trim().Length == 0)
		{
			if (m_compAttachments.CompositionContent == null || m_compAttachments.CompositionContent.Count == 0)
			{
				args.IsValid = false;
			}
		}
	}

	#region Manipulate Fields
	private void ClearMessageFields()
    {
        m_txtBody.Text = "";
        m_txtSubject.Text = "";
        m_compAttachments.CompositionContent = new List<CompositionContentPart>();
    }

    /// <summary>
    /// Alert flags are SelectedOptions, which is NONE in the alert view, plus CREATEALERTTICKET.
    /// For Group or SuperGroup recipients, a Major choice is sent as Critical with the two
    /// broadcast options and an ack total of "1". Example: a group recipient with the Major
    /// broadcast label gives priority Critical and two extra meta items. Critical and Low are sent
    /// unchanged.
    /// </summary>
    private void CreateAndSendAlert()
    {
		XMLMessageOptions options = SelectedOptions | XMLMessageOptions.CREATEALERTTICKET;

		TicketPriorities priority = SelectedAlertPriority;

		RecipientTypes eRecipientType = SelectedRecipientType;

		EABroadcastOptions broadcastOptions = EABroadcastOptions.None;
		if(eRecipientType == RecipientTypes.SuperGroup ||  eRecipientType == RecipientTypes.Group )
		{
			if(priority == TicketPriorities.Major)
			{
				priority = TicketPriorities.Critical;
				broadcastOptions = EABroadcastOptions.FirstUserAckAcksAlert | EABroadcastOptions.UseTotalNumbersForMinDeliveriesAndAcks;
			}
		}

        // The ticket priority is cast to MessagePriority by its numeric value.
        CXMLMessage message = this.CreateMessage(options, (Xml.XMLMessagePriorities.MessagePriority)priority);
        
        // Stores the numeric recipient type, which overrides how the @to value set in
        // CreateMessage is read.
        message.PutNode("mm_message/mm_header/@usertype_to", ((Int32)eRecipientType).ToString());

		if (broadcastOptions != EABroadcastOptions.None)
		{
			message.AddNodeRecursive("mm_message/mm_meta/item[@name=\"EABroadcastOptions\"]/value", ((int)broadcastOptions).ToString());
			message.AddNodeRecursive("mm_message/mm_meta/item[@name=\"EABroadcastAckTotalNumber\"]/value", "1");
		}

		//add from user
		message.PutNode("mm_message/mm_header/@from", User.MMIdentity.AddressMobile);

		//add notify managers
		message.AddNodeRecursive("mm_message/mm_meta/item[@name=\"EANotifyManagers\"]/value", Convert.ToString(Convert.ToInt32(WebConfigTicketNotifyManagers)));

		//add notify team member
		message.AddNodeRecursive("mm_message/mm_meta/item[@name=\"EANotifyEscMembers\"]/value", Convert.ToString(Convert.ToInt32(WebConfigTicketNotifyEscMembers)));

		//add re-iterate setting
		message.AddNodeRecursive("mm_message/mm_meta/item[@name=\"EAReIterateTicket\"]/value", Convert.ToString(Convert.ToInt32(WebConfigTicketReInitiate)));

		// Only the "OnCall" workflow type adds an alerting-times meta item. "Escalation" and
		// "Broadcast" are expressed through @usertype_to alone.
		if(m_popupAlertWorkflowType.SelectedValue == VALUE_PROCEDURE_ONCALL)
		{
			message.AddNodeRecursive("mm_message/mm_meta/item[@name=\"EAAlertingTimes\"]/value", ((int) EAAlertingTimes.OnCall).ToString());
		}

        SendMessage(message);
    }

    /// <summary>
    /// Sent at Low priority. The sender is the user's own address for the selected media type when
    /// TakeUserAddressAsSenderID is set, and "" otherwise.
    /// </summary>
    private void CreateAndSendSimpleMessage()
    {
        XMLMessageOptions options = SelectedOptions;
        Xml.XMLMessagePriorities.MessagePriority priority = Xml.XMLMessagePriorities.MessagePriority.Low;
        CXMLMessage message = CreateMessage(options, priority);

        string strSenderID = "";

        if (TakeUserAddressAsSenderID)
        {
            Common.Definitions.MediaType.MediaTypes eMediaType = SelectedMediaType;
            strSenderID = this.User.MMIdentity.GetUserAddressByMediaType(eMediaType);
        }

        message.PutNode("mm_message/mm_header/@from", strSenderID);

        SendMessage(message);
    }

	private void CreateAndSendFXMessage(string strMediaType)
	{
		XMLMessageOptions options = SelectedOptions;
		Xml.XMLMessagePriorities.MessagePriority priority = Xml.XMLMessagePriorities.MessagePriority.Low;
		CXMLMessage message = CreateMessage(options, priority);
		SendMessage(message);
	}

	/// <summary>
	/// Fills the header shared by all three send paths: direction "outbound", route, recipient, the
	/// fixed "/WebPortal" service_from, user name, flags and priority as integer text. A subject or
	/// body equal to its watermark text is sent as empty. The attachments node is added only when
	/// the composition XML is non-empty.
	/// </summary>
	private CXMLMessage CreateMessage(XMLMessageOptions options, Xml.XMLMessagePriorities.MessagePriority priority)
    {
        CXMLMessage message = CXMLMessage.CreateUserMessage();

        message.SetNodeValue("mm_message/mm_header/@subtype", "outbound");

        String strServiceTo = this.SelectedServiceTo;
        message.AddNode("mm_message/mm_header/@service_to", strServiceTo);

		message.PutNode("mm_message/mm_header/@to", SelectedRecipientString);

        message.PutNode("mm_message/mm_header/@service_from", String.Format("/{0}", "WebPortal"));
        message.PutNode("mm_message/mm_header/@username", User.MMIdentity.Name);
        message.PutNode("mm_message/mm_header/@msg_options", Convert.ToString((Int32)options));
        message.PutNode("mm_message/mm_header/@priority", Convert.ToString((Int32)priority));

        String strSubject = m_txtSubject.Text;
        if (strSubject.Equals(Resources.StringTable.MESSENGER_WATERMARK_SUBJECT))
        {
            strSubject = String.Empty;
        }
        message.PutNode("mm_message/mm_header/@subject", strSubject);


        String strBody = m_txtBody.Text;
        if (strBody.Equals(Resources.StringTable.MESSENGER_WATERMARK_MESSAGE))
        {
            strBody = String.Empty;
        }
        message.PutNode("mm_message/mm_body", strBody);        

        CompositionXMLManager compositionMgr = new CompositionXMLManager();
        string strAttachments = compositionMgr.GetXMLString(m_compAttachments.CompositionContent);

        if (strAttachments.Length > 0)
        {
            message.AddNodeRecursive("mm_message/mm_attachments/item[@name=\"attachments\"]/value", strAttachments);
        }

        return message;
    }

    /// <summary>
    /// Initialises ConfigManager with "mmserver-cfg" on every send. A failure in either step throws
    /// a WebUIException carrying ConfigManager.LastError, which skips the caller's success header.
    /// </summary>
    private void SendMessage(CXMLMessage message)
    {
        if (!this.ConfigManager.Init("mmserver-cfg", false))
        {
            throw new WebUIException(WebUIException.MMErrors.SecurityError, new System.Exception(this.ConfigManager.LastError));
        }

        if (!this.ConfigManager.SendMessage(message))
        {
            throw new WebUIException(WebUIException.MMErrors.SecurityError, new System.Exception(this.ConfigManager.LastError));
        }
    }
    #endregion

    #region Action Bar

    /// <summary>
    /// All used action bar buttons.
    /// </summary>
    public enum ActionBarButtons
    {
        SubmitAlert,
        SubmitAlertAndTrack,
        SubmitMessage,
        SubmitMessageAndTrack
    }
    /// <summary>
    /// Filled by ShowActionBar on each render and sent to the client by UpdateActionBar. The enum
    /// names are the ids that come back through RaisePostBackEvent.
    /// </summary>
    protected List<ActionBarButtons> CurrentButtons { get; set; }
       
    /// <summary>
    /// This method is called automatically. If a page is using an UpdatePanelContent, the PostBackEvent will be raised to recreate the event handling.
    /// </summary>
    /// <param name="strButtonId"></param>
    public void RaisePostBackEvent(String strButtonId)
    {
        ActionBarButtons eActionBarButtons;
        // Ids that do not parse to ActionBarButtons are ignored.
        if (!EnumTryParse(strButtonId, out eActionBarButtons))
        {
            return;
        }

        switch (eActionBarButtons)
        {
            case ActionBarButtons.SubmitAlert:
                {
                    OnSubmitAlertClicked();
                }
                break;
            case ActionBarButtons.SubmitAlertAndTrack:
                {
                    OnSubmitAlertTrackClicked();
                }
                break;
            case ActionBarButtons.SubmitMessage:
                {
                    OnSubmitMessageClicked();
                }
                break;
            case ActionBarButtons.SubmitMessageAndTrack:
                {
                    OnSubmitMessageTrackClicked();
                }
                break;
            default:
                {
                    // do nothing
                }
                break;
        }
    }

    /// <summary>
    /// Each tab always gets its submit button. The track button is added only when the user may
    /// view alerts (or messages), since tracking redirects to those pages. An index other than 0 or
    /// 1 yields an empty bar.
    /// </summary>
    protected void ShowActionBar(int nTabIndex)
    {
        InitActionBar();

        List<ActionBarButtons> lButtons = new List<ActionBarButtons>();
        switch (nTabIndex)
        {
            case (Int32)MessengerViews.Alert:
                {
                    lButtons.Add(ActionBarButtons.SubmitAlert);

                    if(ValidatePermissions(MMIdentity.UserInfo, new PermissionRequirement()
                    {
                        Type = PermissionTypes.ViewAlert,
                        Scope = ScopeTypes.Yes
                    }))
                    {
                        lButtons.Add(ActionBarButtons.SubmitAlertAndTrack);
                    }                    
                }
                break;
            case (Int32)MessengerViews.Message:
                {
                    lButtons.Add(ActionBarButtons.SubmitMessage);

                    if (ValidatePermissions(MMIdentity.UserInfo, new PermissionRequirement()
                    {
                        Type = PermissionTypes.ViewMessage,
                        Scope = ScopeTypes.Yes
                    }))
                    {
                        lButtons.Add(ActionBarButtons.SubmitMessageAndTrack);
                    }
                }
                break;
        }

        // Replaces the whole list with the buttons for this tab.
        SetActionBar(lButtons, true);

        //for AJAX and no-AJAX
        UpdateActionBar();

    }

    /// <summary>
    /// Single-button form. With bHideOtherButtons false, the button is appended to the current
    /// list, even if it is already present.
    /// </summary>
    private void SetActionBar(ActionBarButtons button, Boolean bHideOtherButtons)
    {
        SetActionBar(new List<ActionBarButtons> { button }, bHideOtherButtons);
    }

    private void SetActionBar(List<ActionBarButtons> buttons, Boolean bHideOtherButtons)
    {
        // if no list is given
        if (CurrentButtons == null)
        {
            CurrentButtons = new List<ActionBarButtons>();
        }

        if (bHideOtherButtons)
        {
            CurrentButtons.Clear();
        }
        CurrentButtons.AddRange(buttons);
    }

    private void RemoveActionBarButton(ActionBarButtons button)
    {
        if (CurrentButtons == null)
        {
            return;
        }

        // Removes every occurrence of the button. A list that was never created is left alone.
        CurrentButtons.RemoveAll(b => { return b == button; });
    }

    private void InitActionBar()
    {
        // The client-side init call is registered before the update call that ShowActionBar
        // registers next.
        ScriptManager.RegisterStartupScript(this, this.GetType(), "initActionBar", ";initActionBar();", true);
    }

    private void UpdateActionBar()
    {
        // Example: [SubmitAlert, SubmitAlertAndTrack] becomes ";updateActionBar(['SubmitAlert',
        // 'SubmitAlertAndTrack']);". A null list gives an empty array.
        String strButtonIds = String.Empty;

        if (CurrentButtons != null)
        {
            strButtonIds = String.Join(", ", CurrentButtons.Select(s => String.Format("'{0}'", s.ToString())).ToArray());
        }

        ScriptManager.RegisterStartupScript(this, this.GetType(), "updateActionBar", String.Format(";updateActionBar([{0}]);", strButtonIds), true);
    }
    #endregion //Action Bar
}
