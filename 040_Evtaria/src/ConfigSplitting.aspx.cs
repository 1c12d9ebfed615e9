/*
 * Builds a generic configuration control for the internal splitting manager, places it in the page
 * and shows a page header. The header is the control's own info message when it carries one;
 * otherwise it is a fixed splitting info text. Load failures follow the same pattern as other
 * configuration pages: database errors become "not responding", other errors become an internal
 * error shown as an error header, security exceptions propagate, and a thread abort ends the load
 * quietly.
 */
using System;
using System.Data.Odbc;

using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using Evtaria.Common;
using Evtaria.Configuration;
using Evtaria.Configuration.Items;
using Evtaria.DataAccess;
using Evtaria.Database;
using Evtaria.Models;
using Evtaria.Web.UI;
using Evtaria.Web.UI.Controls.MessageMasterTable;
using Evtaria.Web.UI.Modules;

using EvtariaControl = Evtaria.Web.UI.Controls.ConfigurationControl;
using Evtaria.Web.UI.Roles;

public partial class ConfigSplitting : ConfigurationPage
{
	#region Variables

	protected System.Web.UI.WebControls.PlaceHolder m_phPageHeader;
	protected System.Web.UI.WebControls.PlaceHolder m_phConfiguration;

	const bool SERVER_SIDE = false;

	#endregion

	#region Life cycle

	protected override void OnConfigPageLoad(object sender, EventArgs e)
	{
		try
		{
			try
			{
				EvtariaControl.ConfigControl configControl = new EvtariaControl.ConfigControl(Page);
				configControl.MMTableListCssClass = CSS_CLASS_TABLE_OVERVIEW;
				configControl.MMTableGlobalCssClass = CSS_CLASS_TABLE_GLOBAL;
				configControl.MMTableListMemberViewCssClass = CSS_CLASS_TABLE_SECONDARY_VIEW_DYN;
				configControl.MMTableListMemberEditCssClass = CSS_CLASS_TABLE_SECONDARY_EDIT_DYN;
				configControl.AdditionalMenuID = CSS_ID_ADDITIONAL_MENU2;
				configControl.UnicodeService = false;
				configControl.UseTextAreaOnTextLength = 30;
				configControl.LabelGlobalSettings = Resources.StringTable.LABEL_SPLITTER_SETTINGS;

				PageIconPath = "~/images/cut_big.png";

				// The title is built before Init from the label set above, not from anything the
				// control resolves.
				Header.Title = String.Format(Resources.StringTable.PAGE_TITLE_CONFIG, configControl.LabelGlobalSettings);

				EnsureConfigControlDesign(ref configControl);

				// The control is bound to its service by this fixed name rather than by a module
				// lookup.
				configControl.Init(Page, "Internal Splitting Manager", false);

				AddConfigControl(m_phConfiguration, configControl);

				// A missing info message, or one of type None, falls back to the standard
				// splitting header text.
				if (configControl.InfoMessage != null && configControl.InfoMessage.MessageType != EvtariaControl.ConfigControl.CInfoMessage.EMessageType.None)
				{
					DisplayConfigMessage(m_phPageHeader, configControl);
				}
				else
				{
					DisplaySiteHeader(m_phPageHeader,
							Resources.UserMessages.HEADER_TEXT_CONFIG_SPLITTING, PageHeaderInfoType.Info);
				}
			}
			catch (OdbcException omex)
			{
				// Database connection errors are reported as the message server not responding.
				throw new WebUIException(WebUIException.MMErrors.MessageMasterNotResponding, omex);
			}
			catch (Evtaria.Web.Security.SecurityException se)
			{
				// Security exceptions are rethrown at both levels so they leave the page rather
				// than becoming an error header.
				throw se;
			}
			catch (System.Threading.ThreadAbortException)
			{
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
			// Any wrapped failure is shown as an error header in place of the info text.
			DisplaySiteHeader(m_phPageHeader, wuiex.Message, PageHeaderInfoType.Error);
		}
	}

	#endregion

}
