/*
 * Renders and handles the configuration screens for scripting host applications inside the generic
 * configuration control: an overview list of applications, a script code editor with upload and
 * download, a page for sending a test message into an application, and a paged list of its log
 * files with view and delete. GetConfigControl is the entry point for each request; it picks a
 * screen either from the action parameter or from the name of the posted button, which joins the
 * action, this control's component name and the application name with underscores. Screens pass
 * the application name between requests through the name query parameter or a hidden field of the
 * same name. SaveFile writes script and log contents to a temporary or web folder so the browser
 * can download them, and the resulting URL goes back to the editor or is used for a redirect. Each
 * branch handled here checks the user's default item permissions first and throws
 * SecurityException when the needed right is missing.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI;
using System.Xml;
using Evtaria.Configuration.Items;
using Evtaria.Web.UI.Controls.MessageMasterTable;
using Evtaria.Xml;
using Evtaria.Common.IO;
using Evtaria.Common;
using Evtaria.Common.Definitions;
using Evtaria.Common.Logging;
using System.IO;
using Evtaria.Configuration.Components;
using Evtaria.Web.UI.Controls;
using Evtaria.Web.UI.Controls.DropDownMenu;
using Evtaria.Web.Helper;
using Evtaria.Web.Security;
using Evtaria.Configuration;

namespace Evtaria.Web.UI.Controls.ConfigurationControl.ScriptingHost
{
	public sealed class ConfigControlScriptingHost : ConfigControl
    {
		#region public properties

        /// <summary>
        /// Replaces the message the overview table shows when it has no rows; InitListTable applies
        /// it only when it is not null or empty.
        /// </summary>
        public string DefaultEmptyOverviewListText { get; set; }
		
		/// <summary>
		/// Embedded resource names passed to WebResourceHelper as the fallback image for the
		/// matching ImageUrl property.
		/// </summary>
		private const string RESSOURCE_IMAGE_VIEW = @"Evtaria.Web.UI.Controls.ConfigurationControl.images.view.gif";
		private const string RESSOURCE_IMAGE_TEST = @"Evtaria.Web.UI.Controls.ConfigurationControl.images.debug_run.gif";
		private const string RESSOURCE_IMAGE_UPLOAD = @"Evtaria.Web.UI.Controls.ConfigurationControl.images.export2.gif";
		private const string RESSOURCE_IMAGE_DOWNLOAD = @"Evtaria.Web.UI.Controls.ConfigurationControl.images.import1.gif";
		private const string RESSOURCE_IMAGE_SEND = @"Evtaria.Web.UI.Controls.ConfigurationControl.images.mail_forward.gif";
		
		#region url properties

		/// <summary>
		/// Backing field for ImageUrlEditScript; while it is null or empty the getter falls back to
		/// the inherited ImageUrlEdit.
		/// </summary>
		private string m_strImageUrlEditScript;
		
		/// <summary>
		/// Image for the per-row edit code link in the overview table.
		/// </summary>
		public string ImageUrlEditScript
		{
			get
			{
				if (string.IsNullOrEmpty(m_strImageUrlEditScript))
					return this.ImageUrlEdit;
				return m_strImageUrlEditScript;
			}
			set
			{
				// CheckState runs before the value is stored, so any state rule the base class
				// enforces for property changes applies here as well.
				this.CheckState();
				m_strImageUrlEditScript = value;
				// Passed by ref so the helper can rewrite the stored value, using
				// RESSOURCE_IMAGE_EDIT as the embedded resource for this type.
				WebResourceHelper.GetInstance().UpdateFileUrlForInclude(ref m_strImageUrlEditScript, 
							this.GetType(), RESSOURCE_IMAGE_EDIT);
			}
		}

		private string m_strImageUrlView;
		
		/// <summary>
		/// Image for the per-row view logs link in the overview table.
		/// </summary>
		public string ImageUrlView
		{
			get
			{
				return m_strImageUrlView;
			}
			set
			{
				this.CheckState();
				m_strImageUrlView = value;
				WebResourceHelper.GetInstance().UpdateFileUrlForInclude(ref m_strImageUrlView,
							this.GetType(), RESSOURCE_IMAGE_VIEW);
			}
		}

		private string m_strImageUrlTest;
		
		/// <summary>
		/// Image for the test code menu item in the code editor.
		/// </summary>
		public string ImageUrlTest
		{
			get
			{
				return m_strImageUrlTest;
			}
			set
			{
				this.CheckState();
				m_strImageUrlTest = value;
				WebResourceHelper.GetInstance().UpdateFileUrlForInclude(ref m_strImageUrlTest,
							this.GetType(), RESSOURCE_IMAGE_TEST);
			}
		}
		
		private string m_strImageUrlUpload;

		/// <summary>
		/// Image for the upload menu item in the code editor.
		/// </summary>
		public string ImageUrlUpload
		{
			get
			{
				return m_strImageUrlUpload;
			}
			set
			{
				this.CheckState();
				m_strImageUrlUpload = value;
				WebResourceHelper.GetInstance().UpdateFileUrlForInclude(ref m_strImageUrlUpload,
							this.GetType(), RESSOURCE_IMAGE_UPLOAD);
			}
		}

		private string m_strImageUrlDownload;

		/// <summary>
		/// Image for the download menu item in the code editor, which appears only when a script
		/// file copy could be saved.
		/// </summary>
		public string ImageUrlDownload
		{
			get
			{
				return m_strImageUrlDownload;
			}
			set
			{
				this.CheckState();
				m_strImageUrlDownload = value;
				WebResourceHelper.GetInstance().UpdateFileUrlForInclude(ref m_strImageUrlDownload,
							this.GetType(), RESSOURCE_IMAGE_DOWNLOAD);
			}
		}
		#endregion

		/// <summary>
		/// Web folder below the application root used by the three-argument SaveFile, which is the
		/// fallback when the temporary folder cannot be written.
		/// </summary>
		public string DownloadFolder { get; set; } = "Download";

		/// <summary>
		/// Upload folder name setting; it defaults to "Upload".
		/// </summary>
		public string UploadFolder { get; set; } = "Upload";

		private const string DEFAULT_DOWNLOAD_FOLDER_NAME = "Download";
		private const string DEFAULT_UPLOAD_FOLDER_NAME = "Upload";

		/// <summary>
		/// Name of the subfolder to upload scripts from the client to. All uploaded scripts are saved
		/// there until this property is changed or another upload is done.
		/// If no value is set the physical session id is used as sub folder name.
		/// </summary>
		public string TempSubFolder { get; set; } = "ScriptingHostTemp";

		/// <summary>
		/// Same value as the TempSubFolder default.
		/// </summary>
		private const string DEFAULT_TEMP_SUBFOLDER_NAME = "ScriptingHostTemp";
		
		#endregion


		#region private definitions
		
		/// <summary>
		/// Holds the action values and button-name prefixes that GetConfigControl, the button-name
		/// parsers and the link builders share, so the prefix written into a URL or button name
		/// matches the one read back.
		/// </summary>
		private class ControlActionScriptingHost
		{
			#region public definitions
			public const string VIEW_LOGS = "viewLogs";
			public const string VIEW_LOG = "viewLog";
			public const string DELETE_LOGS = "delLogs";
			public const string EDIT_CODE = "editCode";
			public const string UPLOAD_CODE = "uploadCode";
			public const string TEST_MSG_PAGE = "testMsg";
			public const string SEND_TEST_MSG = "sendTestMsg";
			public const string SAVE_CODE = "saveCode";
			#endregion

			/// <summary>
			/// Private constructor so the class serves only as a holder for constants.
			/// </summary>
			private ControlActionScriptingHost()
			{
			}
		}

		/// <summary>
		/// ID of the FileUpload control; UploadCodeControl reads the posted file from Request.Files
		/// under this key.
		/// </summary>
		private const string FILE_UPLOAD_ID = "FileUpload";
		/// <summary>
		/// ID of the code text area; SaveCodeControl reads the edited code back under this name.
		/// </summary>
		private const string TEXT_AREA_SCRIPTCODE_ID = "ScriptCode";
		/// <summary>
		/// Hidden field that SaveFile registers with the saved file name, so a later save posts the
		/// same name back to SaveCodeControl.
		/// </summary>
		private const string HIDDEN_SCRIPTFILE = "ScriptFile";
		/// <summary>
		/// ID of the language list box; SaveCodeControl accepts only "JavaScript" or "VBScript"
		/// from it.
		/// </summary>
		private const string LISTBOX_SCRIPTLANGUAGE = "ScriptLanguage";

        private const int MAX_LOG_ROWS_PER_PAGE = 10;

        /// <summary>
        /// ID of the editor cell that holds the file upload control.
        /// </summary>
        private const string ID_TD_FORRIGHTMENUALIGN = "MenuRightAlignTDID";

		private const string LABEL_APPENDIX = ":";

		/// <summary>
		/// Menu items are created while the editor or test message screen is built and stay null
		/// until that screen has been built in this request.
		/// </summary>
		private DDMenuItem m_menuItemUpload;
		private DDMenuItem m_menuItemTestCode;
		private DDMenuItem m_menuItemDownload;
		private DDMenuItem m_menuItemSendTestMessage;
		#endregion

		/// <summary>
		/// Sets the URL builder before calling the base Init, so the overview rows added later can
		/// call FuncGetConfigUrl. When no builder is given, the default links to the current page
		/// with action=edit plus the member id, list name, component name and the member's
		/// ApplicationName, e.g.
		/// "?action=edit&amp;id=5&amp;list=Apps&amp;component=ScriptingHost&amp;name=Orders".
		/// </summary>
		public void Init(System.Web.UI.Page page, Func<ConfigItemListMember, string> funcGetConfigUrl = null)
		{
			if (funcGetConfigUrl != null)
			{
				FuncGetConfigUrl = funcGetConfigUrl;
			}
			else
			{
				// The lambda reads m_strComponentName and Page when a row is rendered, not when
				// Init runs, so it sees their values at that later time.
				FuncGetConfigUrl = member =>
				{
					return Page.Request.Url.AbsolutePath + "?" + "action=edit" + "&" + "id=" + member.ID.ToString() + "&" +
					"list=" + member.ConfigItemList.Name + "&" +
					"component=" + this.m_strComponentName + "&" +
					"name=" + member.GetValue("ApplicationName");
				};
			}

			this.Init(page, "ScriptingHost", true);
		}

		/// <summary>
		/// Resolves the four image URLs of this class again from their embedded resources before
		/// the base class adds its own includes.
		/// </summary>
		protected override void AddFileIncludesToPage()
		{
			WebResourceHelper.GetInstance().UpdateFileUrlForInclude(ref m_strImageUrlView, this.GetType(), RESSOURCE_IMAGE_VIEW);
			WebResourceHelper.GetInstance().UpdateFileUrlForInclude(ref m_strImageUrlTest, this.GetType(), RESSOURCE_IMAGE_TEST);
			WebResourceHelper.GetInstance().UpdateFileUrlForInclude(ref m_strImageUrlUpload, this.GetType(), RESSOURCE_IMAGE_UPLOAD);
			WebResourceHelper.GetInstance().UpdateFileUrlForInclude(ref m_strImageUrlDownload, this.GetType(), RESSOURCE_IMAGE_DOWNLOAD);
			base.AddFileIncludesToPage();
		}


		#region overridden initializing methods

		/// <summary>
		/// Dispatches a request to one screen. Explicit actions come first, and each checks its
		/// permission and then returns an empty literal unless the component parameter names this
		/// control, so that several configuration controls on one page each answer only their own
		/// requests. After that, the posted form is searched for button names in the fixed order
		/// delete logs, upload, save code, save item, send test message, and the first match wins;
		/// with no match the base class handles the request.
		/// </summary>
		protected override Control GetConfigControl(string strAction)
		{
			// who handles the event?
            switch (strAction)
            {
                case ControlActionScriptingHost.EDIT_CODE:
                    // Editing script code requires the edit permission, checked before the
                    // component name is compared.
                    if (!this.User.DefaultItemPermissions.IsEditPermissionGranted())
                        throw new SecurityException();

                    if (this.GetRequestParameter("component") != this.m_strComponentName)
                        // it's not my job
                        return new LiteralControl("");

                    return this.EditCodeControl();
                case ControlActionScriptingHost.VIEW_LOGS:
                    // Listing logs needs only the read permission.
                    if (!this.User.DefaultItemPermissions.IsReadPermissionGranted())
                        throw new SecurityException();

                    if (this.GetRequestParameter("component") != this.m_strComponentName)
                        // it's not my job
                        return new LiteralControl("");

                    return this.ViewLogsControl();
                case ControlActionScriptingHost.VIEW_LOG:
                    // Viewing a single log needs only the read permission; ViewLogControl
                    // redirects to the saved file.
                    if (!this.User.DefaultItemPermissions.IsReadPermissionGranted())
                        throw new SecurityException();

                    if (this.GetRequestParameter("component") != this.m_strComponentName)
                        // it's not my job
                        return new LiteralControl("");

                    return this.ViewLogControl();
                case ControlActionScriptingHost.TEST_MSG_PAGE:
                    // Opening the test message form needs only the read permission; sending from
                    // it is handled further down.
                    if (!this.User.DefaultItemPermissions.IsReadPermissionGranted())
                        throw new SecurityException();

                    if (this.GetRequestParameter("component") != this.m_strComponentName)
                        // it's not my job
                        return new LiteralControl("");

                    return this.SendTestMessageControl();
            }

			// it's not an exlicit action, so check for additional info in request
			string strDelLogsName = this.GetFullParamNameFromRequest(ControlActionScriptingHost.DELETE_LOGS);

			// A non-null name means a delete button with the delete logs prefix was posted; after
			// deletion the log list is rebuilt, so the user stays on the same screen.
			if (strDelLogsName != null)
			{
				// delete button clicked
                if (!this.User.DefaultItemPermissions.IsDeletePermissionGranted())
                    throw new SecurityException();

                this.DeleteLogs(strDelLogsName);

				return this.ViewLogsControl();
			}

			// SearchValueInForm returns an empty string when no such form key is present, which is
			// why this and the following form checks compare with "" and not null.
			string strUploadButton = WebIOHelper.GetInstance().SearchValueInForm(ControlActionScriptingHost.UPLOAD_CODE);

			// The whole button name is passed on; UploadCodeControl strips the prefix and
			// component name to find the application.
			if (strUploadButton != "")
			{
				// upload button clicked
                if (!this.User.DefaultItemPermissions.IsEditPermissionGranted())
                    throw new SecurityException();

                return this.UploadCodeControl(strUploadButton);
			}

			string strSaveButton = WebIOHelper.GetInstance().SearchValueInForm(ControlActionScriptingHost.SAVE_CODE);

			// Saving code takes the edit permission; SaveCodeControl decides by the component part
			// of the button name whether the post belongs to this control.
			if (strSaveButton != "")
			{
				// save button clicked
                if (!this.User.DefaultItemPermissions.IsEditPermissionGranted())
                    throw new SecurityException();

                return this.SaveCodeControl(strSaveButton);
			}

			strSaveButton = this.GetFullParamNameFromRequest("saveItem");

			// The generic item settings form of the base class was posted for an application of
			// this list.
			if (strSaveButton != null)
			{
                // Add and edit need different permissions; the posted id decides which: -1 adds
                // a new member, any other edits one.
                if (GetRequestParameterInt("id") == -1)
                {
                    if (!this.User.DefaultItemPermissions.IsAddPermissionGranted())
                        throw new SecurityException();
                }
                else
                {
                    if (!this.User.DefaultItemPermissions.IsEditPermissionGranted())
                        throw new SecurityException();
                }

				// save button clicked
				bool bSuccess = this.UpdateMemberSettings();

				if (bSuccess)
				{
					// A newly added member that posted an Active value goes straight on to the
					// code editor for its ApplicationName with empty code and no language or file,
					// so the prompt item is shown in the language list.
					if (GetRequestParameterInt("id") == -1 &&
						this.GetRequestParameter("Active") != null)
					{
						// manager config created, show code editing
						return this.EditCodeControl(this.GetRequestParameter("ApplicationName"), null, "",
													null);
					}

					// Any other successful save returns to the overview list.
					return this.InitialScreenControl(false);
				}

				// build control from it
				return this.GetListMemberSettings(this.GetRequestParameter("list"),
							this.GetRequestParameterInt("id"), true, false);
			}

			strSaveButton = WebIOHelper.GetInstance().SearchValueInForm(ControlActionScriptingHost.SEND_TEST_MSG);

			// The send button is the menu item whose ID is SEND_TEST_MSG; after sending, the same
			// form is rebuilt so the result message shows above it.
			if (strSaveButton != "")
			{
				// send message
                if (!this.User.DefaultItemPermissions.IsReadPermissionGranted())
                    throw new SecurityException();

                // send test message
				this.SendTestMessage();

				// show test message page
				return this.SendTestMessageControl();
			}

			// no configuration called, go on

			return base.GetConfigControl(strAction);
		}

		/// <summary>
		/// Registers the application name as a hidden field so the settings form posts it back on
		/// save.
		/// </summary>
		protected override Control GetListMemberSettings(string strListName, int nMemberID, bool bShowCheckMarks, bool bRequestConfig)
		{
			Page.ClientScript.RegisterHiddenField("name", this.GetRequestParameter("name"));

			return base.GetListMemberSettings(strListName, nMemberID, bShowCheckMarks, bRequestConfig);
		}

		/// <summary>
		/// Only changes the empty-table message; the base configuration of the table is left as it
		/// is.
		/// </summary>
		protected override void InitListTable(MMTable mmTableConfig)
		{
			if (!string.IsNullOrEmpty(this.DefaultEmptyOverviewListText))
				mmTableConfig.MessageOnEmptyTable = this.DefaultEmptyOverviewListText;
		}

		/// <summary>
		/// Builds the link from an overview row to the member's settings form; set by Init and
		/// called for each row the current user may edit.
		/// </summary>
		private Func<ConfigItemListMember,string> FuncGetConfigUrl { get; set; }

		/// <summary>
		/// Builds one overview row: a checkbox, one cell for each descriptor item flagged
		/// ShowOnSummaryPage, then an edit code cell and a view logs cell. The two trailing cells
		/// are added even without the permission so the column count matches the header from
		/// AddHeaderToListTable.
		/// </summary>
		protected override void AddRowToListTable(MMTable mmTableConfig, ConfigItemList configItemList, ConfigItemListMember configListMember)
		{
			Dictionary<string, ConfigItemBase> listDescriptor = configItemList.ListDescriptor;
			TableRow trow = new TableRow();
			TableCell tcell = new TableCell();

			// custom made checkbox to be sure that it is identifiable with delete function
			CheckBox chkItem = new CheckBox();
			// The ID joins component name, list name and member ID, e.g.
			// "chkItem_ScriptingHost_Apps_5", so the delete handling can tell which list and
			// member a posted checkbox belongs to.
			chkItem.ID = "chkItem" + "_" + m_strComponentName
				+ "_" + configItemList.Name + "_" + configListMember.ID.ToString();
			// Users without the delete permission still see the checkbox, but disabled.
			if (!User.DefaultItemPermissions.IsDeletePermissionGranted())
				chkItem.Enabled = false;
			tcell.CssClass = "Check";

			tcell.Controls.Add(chkItem);
			trow.Cells.Add(tcell);

			foreach (string strConfigName in listDescriptor.Keys)
			{
				ConfigItemBase member = listDescriptor[strConfigName];

				// ShowFormat is a flag set; the same test is used in AddHeaderToListTable so data
				// cells line up with header cells.
				if ((member.ShowFormat & WebShowFormat.ShowFormats.ShowOnSummaryPage) != 0)
				{
					// show configuration to the admin user

					string strConfigItemValue = configListMember.GetValue(member.Name);

					tcell = new TableCell();

					// The ApplicationName column gets an activity indicator and, for editors, a
					// link to the settings form instead of plain text.
					if (strConfigName == "ApplicationName")
					{
						tcell.CssClass = "scriptingHostName";
						// Only the exact value "0" counts as inactive; any other value, including
						// a missing one, shows the active style.
						string activityIndicatorClass = configListMember.GetValue("Active") == "0" ? "inactive" : "active";

						Panel activityIndicator = new Panel
						{
							CssClass = $"gridActivityIndicator icon8 {activityIndicatorClass}"
						};

						tcell.Controls.Add(activityIndicator);

						if (User.DefaultItemPermissions.IsEditPermissionGranted())
						{
							HyperLink hyplink = new HyperLink
							{
								CssClass = "DefaultLink bold",
								Text = HttpUtility.HtmlEncode(strConfigItemValue),
								NavigateUrl = FuncGetConfigUrl(configListMember)
							};

							tcell.Controls.Add(hyplink);
						}
						else
						{
							// Users without edit permission see the value as plain display text
							// through the shared helper.
							tcell.Controls.Add(this.ConfigItemValueForShow(strConfigItemValue, member,
										20, true));
						}
					}
					else
					{
						tcell.Controls.Add(this.ConfigItemValueForShow(strConfigItemValue, member,
									20, true));
					}

					trow.Cells.Add(tcell);
				}
			}

			// insert edit script button
			tcell = new TableCell();
			if (User.DefaultItemPermissions.IsEditPermissionGranted())
			{
				HyperLink hyplink = new HyperLink();
				hyplink.ImageUrl = this.ImageUrlEditScript;
				// The application name rides in the name parameter, which EditCodeControl reads to
				// load the script.
				hyplink.NavigateUrl = Page.Request.Url.AbsolutePath + "?" +
							"action=" + ControlActionScriptingHost.EDIT_CODE + "&" +
							"name=" + configListMember.GetValue("ApplicationName") + "&" +
							"list=" + configItemList.Name + "&" +
							"component=" + this.m_strComponentName;
				hyplink.Text = StringTable.LABEL_BTN_EDIT_CODE;

				tcell.Controls.Add(hyplink);


				// make image centered
				tcell.HorizontalAlign = HorizontalAlign.Center;
			}
			// The cell is added even when empty, keeping the column under the script code header.
			trow.Cells.Add(tcell);

			// insert view logs button
			tcell = new TableCell();
			if (User.DefaultItemPermissions.IsReadPermissionGranted())
			{
				HyperLink hyplink = new HyperLink();
				hyplink.ImageUrl = this.ImageUrlView;
				// Same query layout as the edit link, but with the view logs action so
				// ViewLogsControl lists this application's log files.
				hyplink.NavigateUrl = Page.Request.Url.AbsolutePath + "?" +
							"action=" + ControlActionScriptingHost.VIEW_LOGS + "&" +
							"name=" + configListMember.GetValue("ApplicationName") + "&" +
							"list=" + configItemList.Name + "&" +
							"component=" + this.m_strComponentName;
				hyplink.Text = StringTable.LABEL_BTN_VIEW_LOGS;

				tcell.Controls.Add(hyplink);

				// make image centered
				tcell.HorizontalAlign = HorizontalAlign.Center;
			}
			trow.Cells.Add(tcell);

			// AddRow's flags are passed as for the other data rows on these screens.
			mmTableConfig.AddRow(trow, true, true);
		}

		/// <summary>
		/// Header row for the overview: a 14 pixel checkbox column, one labelled column for each
		/// item flagged ShowOnSummaryPage, then the script code and logs columns that
		/// AddRowToListTable fills.
		/// </summary>
		protected override void AddHeaderToListTable(MMTable mmTableConfig, Dictionary<string, ConfigItemBase> listDescriptor)
		{
			TableRow trow = new TableRow();

			trow.CssClass = "TableHeader";

			TableCell tcell = new TableCell();
			tcell.Width = Unit.Pixel(14);

			trow.Cells.Add(tcell);

			foreach (string strConfigName in listDescriptor.Keys)
			{
				ConfigItemBase member = listDescriptor[strConfigName];

				if ((member.ShowFormat & WebShowFormat.ShowFormats.ShowOnSummaryPage) != 0)
				{
					tcell = new TableCell();

					Label lblText = new Label();
					lblText.Text = member.Display;
					lblText.ToolTip = member.DescriptionWithMarkup;

					// The display text is also put into a lang attribute of the label.
					lblText.Attributes.Add("lang", member.Display);
					tcell.Controls.Add(lblText);

					trow.Cells.Add(tcell);
				}
			}

			TableCell tCellScriptCode = new TableCell();

			tCellScriptCode.Text = StringTable.TABLE_HEADER_SCRIPT_CODE;
			tCellScriptCode.HorizontalAlign = HorizontalAlign.Center;

			trow.Cells.Add(tCellScriptCode);

			TableCell tcellCellLogs = new TableCell();

			tcellCellLogs.Text = StringTable.TABLE_HEADER_LOGS;
			tcellCellLogs.HorizontalAlign = HorizontalAlign.Center;

			trow.Cells.Add(tcellCellLogs);

			mmTableConfig.AddRow(trow, true);
		}
		#endregion

		/// <summary>
		/// Recursive function for deleting folders and files first
		/// </summary>
		/// <param name="strDirectory">directory to delete the content from</param>
		private void DeleteDirectoryContents(string strDirectory)
		{
			// Sub-directories are emptied first, recursively; the directories themselves are not
			// removed, only the files inside them.
			foreach (string strSubDirectory in Directory.GetDirectories(strDirectory, "*.*"))
			{
				DeleteDirectoryContents(strSubDirectory);
			}

			// Any error while deleting files of a directory is swallowed, and the rest of that
			// directory's files are then skipped.
			try
			{
				foreach (string strFile in Directory.GetFiles(strDirectory, "*.*"))
				{
					File.Delete(strFile);
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Saves content to a file in the system temp folder under EAScriptingHost and returns a
		/// URL to FileHandler.ashx with the file name as the scriptfile parameter. Old files there
		/// are pruned by IOHelper.DeleteOldFiles before writing. If any step throws, the
		/// three-argument overload writes into the web DownloadFolder instead. In both paths the
		/// file name is registered as the ScriptFile hidden field.
		/// </summary>
		private string SaveFile(string fileName, string fileContent)
		{
			try
			{
				// only the name part is used, the file always stays in the folder below
				fileName = Path.GetFileName(fileName);

				// Create new File
				string strPath = Path.Combine(Path.GetTempPath(), "EAScriptingHost");

				if (Directory.Exists(strPath))
				{
					// Delete old files
					IOHelper.DeleteOldFiles(strPath, 2);
				}
				else
				{
					Directory.CreateDirectory(strPath);
				}
				// File.WriteAllText overwrites an existing file of the same name and writes UTF-8
				// without a byte order mark.
				File.WriteAllText(Path.Combine(strPath, fileName), fileContent);
				Page.ClientScript.RegisterHiddenField(HIDDEN_SCRIPTFILE, fileName);
				return Page.Request.ApplicationPath + "/pages/FileHandler.ashx?scriptfile=" + fileName;
			}
			catch
			{
                return this.SaveFile(this.DownloadFolder, fileName, fileContent);
            }
		}

		/// <summary>
		/// Writes the HTML-decoded content below strRootUrl, either in TempSubFolder or, when that
		/// is an empty string, in a folder named after the session ID. With the defaults and "a.js"
		/// the file lands in the physical path of "~/Download/ScriptingHostTemp/" and the returned
		/// URL is ApplicationPath + "/Download/ScriptingHostTemp/a.js". Returns null on failure and
		/// sets an error message only if none is set yet.
		/// </summary>
		private string SaveFile(string strRootUrl, string strFileName, string strFileContent)
		{
			// The content is HTML-decoded before writing, so "&lt;" in the posted text becomes "<"
			// in the file.
			strFileContent = Page.Server.HtmlDecode(strFileContent);

			string strDirectory = strRootUrl + "/";

			if (TempSubFolder != "")
			{
				strDirectory += TempSubFolder + "/";
			}
			else
			{
				strDirectory += HttpContext.Current.Session.SessionID + "/";
			}

			string strPhysicalPath = Page.Server.MapPath("~/" + strDirectory);

			try
			{
				// Only the last path segment of the given name is kept, so the file is always
				// written into the folder built above.
				strFileName = Path.GetFileName(strFileName);

				IOHelper.DeleteOldFiles(strPhysicalPath, 2);

				if (!Directory.Exists(strPhysicalPath))
				{
					Directory.CreateDirectory(strPhysicalPath);
				}

				// FileMode.Create truncates an existing file of the same name.
				using (FileStream fileStream = File.Open(strPhysicalPath + strFileName, FileMode.Create, FileAccess.Write, FileShare.None))
				{
					// Write Unicode binary format of the output
					using (StreamWriter writer = new StreamWriter(fileStream, new UnicodeEncoding(false, true)))
					{
						writer.Write(strFileContent);

						writer.Close();
						fileStream.Close();
					}
				}
				
				Page.ClientScript.RegisterHiddenField(HIDDEN_SCRIPTFILE, strFileName);
				return Page.Request.ApplicationPath + "/" + strDirectory + strFileName;
			}
			catch (Exception ex)
			{
                var fileOperationException = new FileOperationException(ex);
                // An earlier message is kept, so the first problem of the request is the one the
                // user sees.
                if (m_InfoMessage == null)
					m_InfoMessage = new CInfoMessage(fileOperationException.Message, CInfoMessage.EMessageType.Error);
				return null;
			}
		}

		#region item configuration


		/// <summary>
		/// Loads the stored script of the application named in the request, decodes it from its
		/// XML-escaped form and, when the stored data names a file, saves a downloadable copy. The
		/// editor then opens with the decoded code, the stored language and the copy's URL, or
		/// without a download item when no file name is stored.
		/// </summary>
		private Control EditCodeControl()
		{
			string strApplicationName = this.GetRequestParameter("name");

			ScriptingHostConfigHelper scriptConfigHelper = new ScriptingHostConfigHelper(m_ConfigManager);

			string strLanguage;
			string strFileName;
			string strCode = scriptConfigHelper.RequestScriptCode(strApplicationName, out strFileName, out strLanguage);

			// A null code means the helper failed; its LastError becomes the message and no
			// control is returned.
			if (strCode == null)
			{
				m_InfoMessage = new CInfoMessage(scriptConfigHelper.LastError, CInfoMessage.EMessageType.Error);
				return null;
			}

			strCode = CXMLMessage.DecodeXMLString(strCode);

			string strScriptFileUrl = null;

			if (!string.IsNullOrEmpty(strFileName))
			{
				strScriptFileUrl = SaveFile(strFileName, strCode);
			}

			return this.EditCodeControl(strApplicationName, strLanguage, strCode, strScriptFileUrl);
		}

		/// <summary>
		/// The upload menu item of the last editor built in this request.
		/// </summary>
		public DDMenuItem MenuItemUpload
		{
			get { return m_menuItemUpload; }
		}

		public DDMenuItem MenuItemTestCode
		{
			get { return m_menuItemTestCode; }
		}

		public DDMenuItem MenuItemDownload
		{
			get { return m_menuItemDownload; }
		}

		public DDMenuItem MenuItemSendTestMessage
		{
			get { return m_menuItemSendTestMessage; }
		}

		/// <summary>
		/// The MMTable of the screen built most recently in this request; the editor, test message
		/// and log list screens each set it.
		/// </summary>
		public MMTable CurrentTable { get; private set; }

		/// <summary>
		/// Builds the code editor: language list, code text area, file upload with an upload menu,
		/// plus test code and optional download menu items. The save button name is "saveCode_" +
		/// component + "_" + application, which SaveCodeControl splits again, and the application
		/// name is also kept in the hidden field "name".
		/// </summary>
		private Control EditCodeControl(string strAppName, string strLanguage, string strCode, string strScriptFileUrl)
		{
			Page.ClientScript.RegisterHiddenField("name", strAppName);

			Table tableEditCode = new Table();

			tableEditCode.CellPadding = 0;
			tableEditCode.CellSpacing = 0;

			tableEditCode.Width = Unit.Percentage(100);

			TableRow trow = null;
			int nID = -1;

			// The default hint naming the application is used only when no earlier step of this
			// request set a message, such as a save result or an error.
			if (m_InfoMessage == null)
				m_InfoMessage = new CInfoMessage(string.Format(StringTable.INFO_TEXT_SCRIPTINGHOST_EDIT_CODE, strAppName),
					 CInfoMessage.EMessageType.Info);

			// A multipart form is needed for the browser to send the chosen file, which
			// UploadCodeControl reads from Request.Files.
			Page.Form.Enctype = "multipart/form-data";
			Page.Form.Attributes.Add("accept-charset", "utf-8");

			MMTable mmTable = new MMTable();
			CurrentTable = mmTable;
			mmTable.IncludeDescriptionHeaderStyleSheet = IncludeDescriptionHeaderTableStyleSheet;
			mmTable.StyleSheet = MMTableStyleSheet;
			mmTable.AdditionalMenuID = AdditionalMenuID;

			mmTable.Page = Page;
			mmTable.TableControlsToAppend = MMTable.TableControls.BackButton
											| MMTable.TableControls.SaveButton;

			mmTable.CellPadding = 0;
			mmTable.CellSpacing = 0;

			mmTable.Width = Unit.Percentage(100);

			#region add test code button

			this.EnsureMMTableDesign(ref mmTable);

			mmTable.UrlOnBack = Page.Request.Url.AbsolutePath;

			mmTable.SaveButtonName = ControlActionScriptingHost.SAVE_CODE + "_" + m_strComponentName + "_" + strAppName;

			// A first row with 25 and 75 percent cells fixes the column widths for the rows below.
			trow = new TableRow();

			TableCell tcell = new TableCell();
			tcell.Width = Unit.Percentage(25);
			trow.Cells.Add(tcell);

			tcell = new TableCell();
			tcell.Width = Unit.Percentage(75);
			trow.Cells.Add(tcell);

			mmTable.AddRow(trow);

			trow = new TableRow();

			tcell = new TableCell();
			tcell.ColumnSpan = 2;
			tcell.HorizontalAlign = HorizontalAlign.Right;

			Label lblScriptLanguage = new Label();
			lblScriptLanguage.Text = StringTable.CONFIG_SCRIPTHOST_LABEL_SCRIPTLANGUANGE + ": ";
			lblScriptLanguage.Font.Bold = true;

			ListBox dropDownScriptLanguage = new ListBox();
			dropDownScriptLanguage.ID = LISTBOX_SCRIPTLANGUAGE;
			dropDownScriptLanguage.Rows = 1;

			dropDownScriptLanguage.Style.Add(HtmlTextWriterStyle.Width, "140px");

			dropDownScriptLanguage.Items.Add(new ListItem("VBScript", "VBScript"));
			dropDownScriptLanguage.Items.Add(new ListItem("JavaScript", "JavaScript"));

			// Any value other than the two supported languages, null included, leaves no item
			// selected and puts a prompt item first; its value "select language" is rejected by
			// SaveCodeControl.
			if (strLanguage == "JavaScript" || strLanguage == "VBScript")
			{
				dropDownScriptLanguage.SelectedValue = strLanguage;
			}
			else
			{
				dropDownScriptLanguage.Items.Insert(0, new ListItem(StringTable.DROPDOWN_ITEM_SCRIPTINGHOST_SELECT_LANGUAGE, "select language", true));
			}

			tcell.Controls.Add(lblScriptLanguage);
			tcell.Controls.Add(dropDownScriptLanguage);

			trow.Cells.Add(tcell);

			mmTable.AddRow(trow);

			trow = new TableRow();

			tcell = new TableCell();
			tcell.ColumnSpan = 2;
			tcell.HorizontalAlign = HorizontalAlign.Left;

			lblScriptLanguage = new Label();
			lblScriptLanguage.Text = StringTable.CONFIG_SCRIPTHOST_LABEL_SCRIPTCODE + ":";
			lblScriptLanguage.Font.Bold = true;

			tcell.Controls.Add(lblScriptLanguage);
			tcell.Controls.Add(new LiteralControl("<br />"));

			TextBox textBox = new TextBox();
			textBox.ID = TEXT_AREA_SCRIPTCODE_ID;
			textBox.Width = Unit.Percentage(99);

			textBox.TextMode = TextBoxMode.MultiLine;

			textBox.Rows = 20;

			// switch off break in code
			textBox.Wrap = false;
			// The code is set as the text area's content; a multi-line TextBox HTML-encodes it
			// when rendering, which SaveFile reverses with HtmlDecode when the posted text is
			// saved.
			textBox.Text = strCode;

			tcell.Controls.Add(textBox);

			trow.Cells.Add(tcell);

			mmTable.AddRow(trow);


			trow = new TableRow();

			tcell = new TableCell();

			Label lblUploadCode = new Label();
			lblUploadCode.Text = StringTable.CONFIG_SCRIPTHOST_LABEL_UPLOADCODE;
			lblUploadCode.Font.Bold = true;

			tcell.Style.Add(HtmlTextWriterStyle.PaddingTop, "5px");

			tcell.Controls.Add(lblUploadCode);

			trow.Cells.Add(tcell);

			mmTable.AddRow(trow);

			// file upload in next line
			trow = new TableRow();

			tcell = new TableCell();

			tcell.ID = ID_TD_FORRIGHTMENUALIGN;

			FileUpload fileUpload = new FileUpload();
			fileUpload.Style.Add(HtmlTextWriterStyle.Width, "100%");
			fileUpload.Style.Add(HtmlTextWriterStyle.PaddingBottom, "5px");
			fileUpload.Style.Add(HtmlTextWriterStyle.VerticalAlign, "bottom");

			fileUpload.ID = FILE_UPLOAD_ID;

			tcell.Controls.Add(fileUpload);

			tcell.Style.Add(HtmlTextWriterStyle.Width, "80%");


			trow.Cells.Add(tcell);


			#region add upload button

			tcell = new TableCell();

			// The menu button name follows the same pattern as the save button so
			// UploadCodeControl can recover component and application from it.
			string strUploadButton = ControlActionScriptingHost.UPLOAD_CODE + "_" + m_strComponentName + "_" + strAppName;
			DDMenuControl ddmcMenu = new DDMenuControl(Page, false);
			ddmcMenu.CssID = AdditionalMenuID;

			if (!String.IsNullOrEmpty(MenuSkinID))
			{
				ddmcMenu.SkinID = MenuSkinID;
				ddmcMenu.ApplyStyleSheetSkin(Page);
			}

			ddmcMenu.Align = DDMenuControl.MenuAlign.Right;


			// add items
			m_menuItemUpload =
				new DDMenuItem(StringTable.CONFIG_SCRIPTHOST_MENU_UPLOADCODE, m_strImageUrlUpload, strUploadButton, true);

			ddmcMenu.MenuItems.Add(m_menuItemUpload);

			tcell.Controls.Add(ddmcMenu);
			trow.Cells.Add(tcell);
			#endregion

			mmTable.AddRow(trow);


			// The test code item links to the test message page of the same component and
			// application instead of posting the form.
			m_menuItemTestCode = new DDMenuItem();
			m_menuItemTestCode.Name = StringTable.CONFIG_SCRIPTHOST_LABEL_TESTCODE;
			m_menuItemTestCode.ImageUrl = m_strImageUrlTest;
			m_menuItemTestCode.NavigateURL = Page.Request.Url.AbsolutePath + "?" + "action=" +
				   ControlActionScriptingHost.TEST_MSG_PAGE + "&";

			m_menuItemTestCode.NavigateURL += "component=" + m_strComponentName + "&";

			m_menuItemTestCode.NavigateURL += "name=" + strAppName;

			mmTable.MenuAdditionalControls.MenuItems.Add(m_menuItemTestCode);

            // Without a saved file copy there is nothing to download, so the item is left out and
            // MenuItemDownload keeps its earlier value.
            if (strScriptFileUrl != null)
            {
                m_menuItemDownload = new DDMenuItem
                {
                    Name = StringTable.CONFIG_SCRIPTHOST_MENU_DOWNLOADCODE,
                    ImageUrl = m_strImageUrlDownload,
                    NavigateURL = strScriptFileUrl
                };

                mmTable.MenuAdditionalControls.MenuItems.Add(m_menuItemDownload);
			}
			#endregion

			trow = new TableRow();

			#region add table to tablerow

			// The MMTable sits in the single cell of an outer table, followed by a row holding a
			// line break as spacing.
			trow.Cells.Add(new TableCell());
			nID = trow.Cells.Count - 1;
			trow.Cells[nID].Controls.Add(mmTable);

			#endregion
			tableEditCode.Rows.Add(trow);

			// add some distance
			trow = new TableRow();

			trow.Cells.Add(new TableCell());
			nID = trow.Cells.Count - 1;
			trow.Cells[nID].Controls.Add(new LiteralControl("<br />"));

			tableEditCode.Rows.Add(trow);

			return tableEditCode;
		}

        /// <summary>
        /// Handles the upload button. The name "uploadCode_ScriptingHost_Orders.x" becomes
        /// "ScriptingHost_Orders.x", passes the component check, and becomes "Orders.x" and then
        /// "Orders". The uploaded text is only shown in the editor and saved as a downloadable
        /// copy; it reaches the configuration only when the user saves.
        /// </summary>
        private Control UploadCodeControl(string strUploadButton)
        {
            strUploadButton = strUploadButton.Replace($"{ControlActionScriptingHost.UPLOAD_CODE}_", "");

            if (!strUploadButton.StartsWith(this.m_strComponentName))
                // not my itemlist, it's somebody else's
                return new LiteralControl("");

            strUploadButton = strUploadButton.Replace(this.m_strComponentName + "_", "");

            string strAppName = strUploadButton;

            if (strAppName.Length > 1 && strAppName[strAppName.Length - 2] == '.')
                // it is a submit button with coordinates as name started with ".", so strip last two chars (eg ".x")
                strAppName = strAppName.Substring(0, strAppName.Length - 2);

            HttpPostedFile httpPostedFile = Page.Request.Files[FILE_UPLOAD_ID];
            // With no file chosen, the stored script is shown again; that overload reads the
            // application from the name request parameter, not from the button name.
            if (httpPostedFile == null || httpPostedFile.ContentLength == 0 || httpPostedFile.FileName == null || httpPostedFile.FileName == "")
                return this.EditCodeControl();

            // StreamReader detects a byte order mark and otherwise reads the upload as UTF-8.
            StreamReader reader = new StreamReader(httpPostedFile.InputStream);

            string strCode = reader.ReadToEnd();

            FileInfo fileInfo = new FileInfo(httpPostedFile.FileName);
            string strScriptFileUrl = SaveFile(fileInfo.Name, strCode);
            string strLanguage = null;

            // The language comes from the file extension with a case-sensitive comparison, so
            // "a.JS" or any other extension gives null and the language prompt is shown.
            if (httpPostedFile.FileName.EndsWith(".js"))
            {
                strLanguage = "JavaScript";
            }
            else if (httpPostedFile.FileName.EndsWith(".vbs"))
            {
                strLanguage = "VBScript";
            }

            return this.EditCodeControl(strAppName, strLanguage, strCode, strScriptFileUrl);
        }

        /// <summary>
        /// Handles the save button, parsing the application from its name as UploadCodeControl
        /// does. The configuration is updated only when a supported language is posted; in every
        /// case a file copy is saved again under the posted ScriptFile name and the editor is
        /// rebuilt with the posted code and language, so edits are not lost after an error.
        /// </summary>
        private Control SaveCodeControl(string strSaveButton)
        {
            strSaveButton = strSaveButton.Replace($"{ControlActionScriptingHost.SAVE_CODE}_", "");

            if (!strSaveButton.StartsWith(this.m_strComponentName))
                // not my itemlist, it's somebody else's
                return new LiteralControl("");

            strSaveButton = strSaveButton.Replace(this.m_strComponentName + "_", "");

            string strAppName = strSaveButton;

            if (strAppName.Length > 1 && strAppName[strAppName.Length - 2] == '.')
                // it is a submit button with coordinates as name started with ".", so strip last two chars (eg ".x")
                strAppName = strAppName.Substring(0, strAppName.Length - 2);

            string strCode = this.GetRequestParameter(TEXT_AREA_SCRIPTCODE_ID);
            string desiredLanguage = this.GetRequestParameter(LISTBOX_SCRIPTLANGUAGE);
            string strOldFileName = this.GetRequestParameter(HIDDEN_SCRIPTFILE);

            if (desiredLanguage == "JavaScript" || desiredLanguage == "VBScript")
            {
                // now update code
                ScriptingHostConfigHelper schHelper = new ScriptingHostConfigHelper(m_ConfigManager);

                // update file name internally too
                bool bSuccess = schHelper.UpdateScriptCode(strAppName, strCode, strOldFileName, desiredLanguage);

                // check error
                if (!bSuccess)
                    m_InfoMessage = new CInfoMessage(schHelper.LastError, CInfoMessage.EMessageType.Error);
                else
                    m_InfoMessage = new CInfoMessage(StringTable.INFO_TEXT_SCRIPTINGHOST_CODE_SAVED,
                        CInfoMessage.EMessageType.Info);
            }
            else
            {
                // no language selected
                m_InfoMessage = new CInfoMessage(StringTable.ERROR_SCRIPTINGHOST_NO_LANGUAGE_SELECTED,
                    CInfoMessage.EMessageType.Error);
            }

            string strScriptFileUrl = SaveFile(strOldFileName, strCode);

            return this.EditCodeControl(strAppName, desiredLanguage, strCode, strScriptFileUrl);
        }

		#endregion

		#region send test message
		/// <summary>
		/// Builds the test message form for the application in the name parameter: sending service
		/// as a component choice plus a service name, receiving service prefilled with
		/// "ScriptingHost/" and the application name, then from, to, message, options and subject.
		/// The control IDs here are the names SendTestMessage reads back.
		/// </summary>
		private Control SendTestMessageControl()
		{
			Table tableSendTestMessage = new Table();

			tableSendTestMessage.CellPadding = 0;
			tableSendTestMessage.CellSpacing = 0;

			tableSendTestMessage.Width = Unit.Percentage(100);

			TableRow trow = null;
			int nID = -1;

			// The application name comes through WebIOHelper here rather than GetRequestParameter.
			string strApplicationName = WebIOHelper.GetInstance().GetRequestParamString(RequestParam.ReqParams.name);

			if (m_InfoMessage == null)
				m_InfoMessage = new CInfoMessage(string.Format(StringTable.INFO_TEXT_SCRIPTINGHOST_SEND_TEST_MESSAGE,
					strApplicationName),
					 CInfoMessage.EMessageType.Info);



			MMTable mmTable = new MMTable();
			CurrentTable = mmTable;
			mmTable.IncludeDescriptionHeaderStyleSheet = IncludeDescriptionHeaderTableStyleSheet;
			mmTable.StyleSheet = MMTableStyleSheet;

			mmTable.DescriptionHeader.IsActive = true;
			mmTable.DescriptionHeader.Title = StringTable.CONFIG_SCRIPTHOST_LABEL_TEST_MSG;
			mmTable.DescriptionHeader.PagingInfos = DescriptionHeader.PagingInformations.None;

			mmTable.CssClass = MMTableListMemberEditCssClass;

			mmTable.AdditionalMenuID = AdditionalMenuID;

			mmTable.TableControlsToAppend = MMTable.TableControls.BackButton;


			#region row for completion

			mmTable.CellPadding = 0;
			mmTable.CellSpacing = 0;

			mmTable.Width = Unit.Percentage(100);

			mmTable.Page = Page;

			#region MM table design
			this.EnsureMMTableDesign(ref mmTable);
			#endregion

			// The send button name equals SEND_TEST_MSG, which GetConfigControl searches for in
			// the form.
			mmTable.SendButtonName = ControlActionScriptingHost.SEND_TEST_MSG;

			mmTable.UrlOnBack = WebIOHelper.GetInstance().RemoveRequestParamsFromActualUrl(RequestParam.ReqParams.action);
			// The back link is the current URL with its action replaced by editCode, returning to
			// the editor of the same application.
			mmTable.UrlOnBack =
				   WebIOHelper.GetInstance().AddRequestParamToExistingUrl(RequestParam.ReqParams.action,
					   ControlActionScriptingHost.EDIT_CODE, mmTable.UrlOnBack);

			#region ADD HEADER

			trow = new TableRow();

			trow.CssClass = "TableHeader";

			TableCell tcell = new TableCell();

			tcell.Width = Unit.Percentage(40);
			tcell.Text = StringTable.LABEL_PROPERTY;

			trow.Cells.Add(tcell);

			tcell = new TableCell();

			tcell.Width = Unit.Percentage(60);
			tcell.Text = StringTable.LABEL_VALUE;

			trow.Cells.Add(tcell);

			mmTable.AddRow(trow, true);

			#endregion

			ComponentManager cmpManager = ComponentManager.GetInstance();
			Dictionary<string, ComponentInformation> mediaTypeComponents = null;

			// get currently running components
			mediaTypeComponents = cmpManager.GetLicensedComponents(false);

			#region service from row


			trow = new TableRow();

			tcell = new TableCell();

			tcell.Text = StringTable.SEND_TEST_MSGS_FIELD_LABEL_SERVICE_FROM;

			trow.Cells.Add(tcell);

			tcell = new TableCell();

			// With licensed components the sender component is chosen from a list; otherwise a
			// text box with the same ID lets it be typed, and SendTestMessage reads either one.
			if (mediaTypeComponents != null && mediaTypeComponents.Count > 0)
			{
				// Fill comonents combobox
				ListBox componentsComboBox = new ListBox();
				componentsComboBox.ID = "seviceFromComponent";
				componentsComboBox.Style.Add(HtmlTextWriterStyle.Width, "136px");
				componentsComboBox.Rows = 1;
				componentsComboBox.SelectionMode = ListSelectionMode.Single;

				// available mediatypes are located in an dictionary wit the key
				// combined mediatype and component name
				// a new ListItem instance has to be created for each mediatype and component combination

				foreach (ComponentInformation componentInformation in mediaTypeComponents.Values)
				{
					if (componentInformation.MediaType == MediaType.MediaTypes.Unknown)
						continue;

					string usedMediaType = componentInformation.MediaTypeAsString;

					// if the component supports more than one mediaType add the component twice in the
					// dropdown menu

					string[] usedMediaTypes = usedMediaType.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);

					// A component listing several media types, e.g. "SMS;Fax", gets one entry per
					// type with the value "Name_SMS", "Name_Fax"; SendTestMessage splits this
					// suffix off at the last underscore.
					if (usedMediaTypes.Length > 1)
					{
						foreach (string strMediaType in usedMediaTypes)
						{
							ListItem listItem =
								new ListItem(string.Format("{0} ({1})",
									componentInformation.DisplayName, strMediaType),
									componentInformation.Name + "_" + strMediaType);

							componentsComboBox.Items.Add(listItem);
						}
					}
					else
					{
						// A single media type keeps the plain component name as value, so no media
						// type part is added when sending.
						ListItem listItem =
							new ListItem(string.Format("{0} ({1})",
								componentInformation.DisplayName, usedMediaType),
								componentInformation.Name);

						componentsComboBox.Items.Add(listItem);
					}
				}

				tcell.Controls.Add(componentsComboBox);
			}
			else
			{
				// there are errors or there is no component running
				// a simple textbox will be displayed
				TextBox txtSeviceFromComponent = new TextBox();
				txtSeviceFromComponent.ID = "seviceFromComponent";
				txtSeviceFromComponent.Style.Add(HtmlTextWriterStyle.Width, "130px");

				tcell.Controls.Add(txtSeviceFromComponent);
			}

			TextBox txtSeviceFromService = new TextBox();
			txtSeviceFromService.ID = "seviceFromService";
			txtSeviceFromService.Style.Add(HtmlTextWriterStyle.Width, "127px");

			tcell.Controls.Add(new LiteralControl(" / "));
			tcell.Controls.Add(txtSeviceFromService);

			trow.Cells.Add(tcell);

			mmTable.AddRow(trow, true, true);

			#endregion

			#region service to row


			trow = new TableRow();

			tcell = new TableCell();

			tcell.Text = StringTable.SEND_TEST_MSGS_FIELD_LABEL_SERVICE_TO;

			trow.Cells.Add(tcell);

			tcell = new TableCell();
			TextBox txtSeviceTo = new TextBox();
			txtSeviceTo.ID = "seviceTo";
			// Prefilled with this application's address; SendTestMessage puts
			// "//q:mmscriptinghost/" in front of it.
			txtSeviceTo.Text = "ScriptingHost/" + strApplicationName;

			tcell.Controls.Add(txtSeviceTo);

			trow.Cells.Add(tcell);

			mmTable.AddRow(trow, true, true);

			#endregion

			#region from row

			trow = new TableRow();

			tcell = new TableCell();

			tcell.Text = StringTable.SEND_TEST_MSGS_FIELD_LABEL_FROM;

			trow.Cells.Add(tcell);

			tcell = new TableCell();

			TextBox txtFrom = new TextBox();
			txtFrom.ID = "from";

			tcell.Controls.Add(txtFrom);

			trow.Cells.Add(tcell);

			mmTable.AddRow(trow, true, true);

			#endregion

			#region to row

			trow = new TableRow();

			tcell = new TableCell();

			tcell.Text = StringTable.SEND_TEST_MSGS_FIELD_LABEL_TO;

			trow.Cells.Add(tcell);

			tcell = new TableCell();

			TextBox txtTo = new TextBox();
			txtTo.ID = "to";

			tcell.Controls.Add(txtTo);

			trow.Cells.Add(tcell);

			mmTable.AddRow(trow, true, true);

			#endregion

			#region message row

			trow = new TableRow();

			tcell = new TableCell();

			tcell.Text = StringTable.SEND_TEST_MSGS_FIELD_LABEL_MESSAGE;

			trow.Cells.Add(tcell);

			tcell = new TableCell();
			TextBox txtMessage = new TextBox();
			txtMessage.ID = "messageText";
			
			txtMessage.TextMode = TextBoxMode.MultiLine;

			txtMessage.Rows = 4;

			tcell.Controls.Add(txtMessage);

			trow.Cells.Add(tcell);

			mmTable.AddRow(trow, true, true);

			#endregion

			#region options row

			trow = new TableRow();

			tcell = new TableCell();

			tcell.Text = StringTable.SEND_TEST_MSGS_FIELD_LABEL_OPTIONS;

			trow.Cells.Add(tcell);

			tcell = new TableCell();
			TextBox txtOptions = new TextBox();

			txtOptions.ID = "options";

			tcell.Controls.Add(txtOptions);

			trow.Cells.Add(tcell);

			mmTable.AddRow(trow, true, true);

			#endregion

			#region subject row

			trow = new TableRow();

			tcell = new TableCell();

			tcell.Text = StringTable.SEND_TEST_MSGS_FIELD_LABEL_SUBJECT;

			trow.Cells.Add(tcell);

			tcell = new TableCell();
			TextBox txtSubject = new TextBox();

			txtSubject.ID = "subject";

			tcell.Controls.Add(txtSubject);

			trow.Cells.Add(tcell);

			mmTable.AddRow(trow, true, true);

			#endregion


			// The item's ID is SEND_TEST_MSG and it posts back, which is how GetConfigControl sees
			// the send request.
			m_menuItemSendTestMessage = new DDMenuItem();
			m_menuItemSendTestMessage.Name = StringTable.CONFIG_SCRIPTHOST_MENU_SENDMESSAGE;
			m_menuItemSendTestMessage.ID = ControlActionScriptingHost.SEND_TEST_MSG;
			// The image is looked up by its resource name with the "images.mail_forward.gif"
			// suffix.
			m_menuItemSendTestMessage.ImageUrl = WebResourceHelper.GetInstance().GetWebResourceUrl("images.mail_forward.gif");
			m_menuItemSendTestMessage.IsPostbackButton = true;

			mmTable.MenuAdditionalControls.MenuItems.Add(m_menuItemSendTestMessage);

			#endregion

			trow = new TableRow();

			#region add table to tablerow

			trow.Cells.Add(new TableCell());
			nID = trow.Cells.Count - 1;
			trow.Cells[nID].Controls.Add(mmTable);

			#endregion
			tableSendTestMessage.Rows.Add(trow);

			// add some distance
			trow = new TableRow();

			trow.Cells.Add(new TableCell());
			nID = trow.Cells.Count - 1;
			trow.Cells[nID].Controls.Add(new LiteralControl("<br />"));

			tableSendTestMessage.Rows.Add(trow);

			return tableSendTestMessage;
		}

		/// <summary>
		/// Sends a test message
		/// </summary>
		private bool SendTestMessage()
		{
			// Builds service_from from the chosen component, the service name and an optional
			// media type. "SmsComp_SMS" with service "Svc" gives "/SmsComp" and "/SMS", then
			// "/SmsComp/Svc/SMS"; "SmsComp" alone gives "/SmsComp/Svc".
			string strSeviceFrom = "/" + GetRequestParameter("seviceFromComponent");
			int separatorIndex = strSeviceFrom.LastIndexOf('_');
			string mediaType = "";

			// The leading "/" added above means a separator can only be found at index 1 or later,
			// so the test only separates "not found" from "found".
			if (separatorIndex > 0)
			{
				mediaType = "/" + strSeviceFrom.Substring(separatorIndex+1);
				strSeviceFrom = strSeviceFrom.Substring(0, separatorIndex);
			}

			strSeviceFrom = strSeviceFrom + "/" + GetRequestParameter("seviceFromService") + mediaType;

			string strSeviceTo = GetRequestParameter("seviceTo");

			// Whatever the user entered is placed after the fixed "//q:mmscriptinghost/" prefix.
			strSeviceTo = "//q:mmscriptinghost/" + strSeviceTo;

			string strTo = GetRequestParameter("to");

			string strFrom = GetRequestParameter("from");

			string strSubject = GetRequestParameter("subject");

			string strMessage = GetRequestParameter("messageText");

			string strOptions = GetRequestParameter("options");

			// Each form field is written into the header attributes or body of a new user message,
			// and sys_options is always set to "1".
			CXMLMessage xmlMessage = CXMLMessage.CreateUserMessage();

			xmlMessage.PutNode("mm_message/mm_header/@service_to", strSeviceTo);

			xmlMessage.PutNode("mm_message/mm_header/@service_from", strSeviceFrom);

			xmlMessage.PutNode("mm_message/mm_header/@from", strFrom);

			xmlMessage.PutNode("mm_message/mm_header/@to", strTo);

			xmlMessage.PutNode("mm_message/mm_header/@subject", strSubject);

			xmlMessage.PutNode("mm_message/mm_body", strMessage);

			xmlMessage.PutNode("mm_message/mm_header/@msg_options", strOptions);

			strOptions = Convert.ToString(1);

			xmlMessage.PutNode("mm_message/mm_header/@sys_options", strOptions);


			// The outcome is reported only through m_InfoMessage and the return value.
			if (ComponentManager.GetInstance().SendMessage(xmlMessage))
			{
				m_InfoMessage = new CInfoMessage(StringTable.INFO_TEXT_SCRIPTINGHOST_TEST_MESSAGE_SENT,
					CInfoMessage.EMessageType.Info);

				return true;
			}

			m_InfoMessage = new CInfoMessage(StringTable.ERROR_SCRIPTINGHOST_SENDING_TEST_MESSAGE,
				CInfoMessage.EMessageType.Error);

			return false;
		}
		#endregion

		#region view logs
		/// <summary>
		/// Lists the log files of the application in the name parameter, one page at a time, each
		/// with a checkbox whose ID ends in the 1-based position, a link that calls downloadLogFile
		/// with that position, the last modified time and the size. Returns null after setting an
		/// error message when the helper fails.
		/// </summary>
		private Control ViewLogsControl()
		{
			Table tableViewLogs = new Table();

			tableViewLogs.CellPadding = 0;
			tableViewLogs.CellSpacing = 0;

			tableViewLogs.Width = Unit.Percentage(100);

			TableRow trow = null;
			int nID = -1;

			string strApplicationName = this.GetRequestParameter("name");
			Page.ClientScript.RegisterHiddenField("name", strApplicationName);

			MMTable mmTable = new MMTable();
			CurrentTable = mmTable;
			mmTable.IncludeDescriptionHeaderStyleSheet = IncludeDescriptionHeaderTableStyleSheet;
			mmTable.AdditionalMenuID = AdditionalMenuID;


			mmTable.DescriptionHeader.IsActive = true;
			mmTable.DescriptionHeader.Title = StringTable.CONFIG_SCRIPTHOST_LABEL_LOGS;

			mmTable.StyleSheet = MMTableStyleSheet;

			mmTable.CssClass = MMTableListMemberViewCssClass;
            mmTable.MessageOnEmptyTable = StringTable.CONFIG_SCRIPTHOST_LABEL_LOGS_NONE;
			mmTable.Page = Page;


			mmTable.TableControlsToAppend = MMTable.TableControls.BackButton;

			// enable delete only if user has delete permission
			if (User.DefaultItemPermissions.IsDeletePermissionGranted())
				mmTable.TableControlsToAppend = mmTable.TableControlsToAppend | MMTable.TableControls.DeleteButton;

			mmTable.CellPadding = 0;
			mmTable.CellSpacing = 0;

			mmTable.Width = Unit.Percentage(100);


			// Paging links carry the component name, so on the next page GetConfigControl again
			// recognises this control as the handler.
			mmTable.ParamsOnNavigate = "component=" + m_strComponentName;

			#region buttons
			// The delete button name carries component and application, which DeleteLogs splits
			// again after GetConfigControl finds it.
			mmTable.DeleteButtonName = ControlActionScriptingHost.DELETE_LOGS + "_" + m_strComponentName + "_" + strApplicationName;

			// ADD select all checkbox

			string strSelectAllCheckboxId = "chkSelectAll" + "_" + m_strComponentName + "_" + strApplicationName;

			// The select-all handler gets the select-all ID and the shared ID prefix of the row
			// checkboxes, both escaped for a JavaScript string.
			mmTable.SelectAllOnClickHandler = string.Format("CheckCheckboxes('{0}', '{1}')",
				HttpUtility.JavaScriptStringEncode(strSelectAllCheckboxId), HttpUtility.JavaScriptStringEncode("chkItem" + "_" + m_strComponentName + "_" + strApplicationName));

			mmTable.CheckBoxSelectAllName = strSelectAllCheckboxId;

			mmTable.UrlOnBack = Page.Request.Url.AbsolutePath;
			#endregion
			#region MM table design
			this.EnsureMMTableDesign(ref mmTable);
			#endregion

			#region ADD HEADER

			trow = new TableRow();

			trow.CssClass = "TableHeader";

			TableCell tcell = new TableCell();

			tcell.Width = Unit.Pixel(19);

			trow.Cells.Add(tcell);

			tcell = new TableCell();

			tcell.Width = Unit.Pixel(325);
			tcell.Text = StringTable.TABLE_HEADER_FILE_NAME;

			trow.Cells.Add(tcell);

			tcell = new TableCell();

			tcell.Text = StringTable.TABLE_HEADER_LAST_MODIFIED;

			trow.Cells.Add(tcell);

			tcell = new TableCell();

			tcell.Text = StringTable.TABLE_HEADER_FILE_SIZE;

			trow.Cells.Add(tcell);

			mmTable.AddRow(trow, true);

			#endregion

			ScriptingHostConfigHelper scriptConfigHelper = new ScriptingHostConfigHelper(m_ConfigManager);

			List<ScriptingHostConfigHelper.LogFileInfo> lstLogFiles = scriptConfigHelper.RequestLogFileInfos(strApplicationName);

			// A null list means the helper failed, while an empty list is a valid result that
			// shows the empty-table message.
			if (lstLogFiles == null)
			{
				// there has been an error
				m_InfoMessage = new CInfoMessage(scriptConfigHelper.LastError, CInfoMessage.EMessageType.Error);
				return null;
			}

			if (lstLogFiles.Count > 0)
			{
				mmTable.Paging.TotalRecordCount = long.Parse(lstLogFiles.Count.ToString());
				// Rows left from the current page onwards, capped at the page size: with 23 files,
				// 10 per page and PageIndex 2, 23 - 20 = 3 rows are shown.
				long lRemainItems = lstLogFiles.Count - mmTable.Paging.PageIndex * mmTable.Paging.MaxRecordsPerPage;

				if (lRemainItems >= mmTable.Paging.MaxRecordsPerPage)
					mmTable.Paging.RecordCount = mmTable.Paging.MaxRecordsPerPage;
				else
					mmTable.Paging.RecordCount = lRemainItems;

				// for all items display all the row
				// recordsFrom and RecordsTo have to be decreased by 1
				// to make it compatible to List identifiers (like DataSets)
				for (nID = (int)mmTable.Paging.RecordsFrom - 1; nID < (int)mmTable.Paging.RecordsTo; nID++)
				{
					ScriptingHostConfigHelper.LogFileInfo logFileInfo = lstLogFiles[nID];
					trow = new TableRow();

					#region delete checkbox

					// custom made checkbox to be sure that it is identifiable with delete function
					tcell = new TableCell();

					CheckBox chkItem = new CheckBox();
					// The 1-based position at the end of the ID is what DeleteLogs passes to
					// DeleteLogFiles, so it must match the index the helper uses.
					chkItem.ID = "chkItem" + "_" + m_strComponentName + "_" + strApplicationName + "_" +
						 Convert.ToString(nID + 1);

					if (!User.DefaultItemPermissions.IsDeletePermissionGranted())
						chkItem.Enabled = false;

					tcell.CssClass = "Check";

					tcell.Controls.Add(chkItem);
					trow.Cells.Add(tcell);

					#endregion

					#region file name

					tcell = new TableCell();

					LinkButton lbFileName =
						new LinkButton()
						{
							Text = logFileInfo.BaseFileName,
							CssClass = "DefaultLink bold",
							OnClientClick = string.Format("return downloadLogFile('{0}', {1});",
								HttpUtility.JavaScriptStringEncode(strApplicationName), nID + 1)
						};

					tcell.Controls.Add(lbFileName);

					trow.Cells.Add(tcell);

					#endregion

					#region last modified
					tcell = new TableCell();

					// A fixed, culture-independent pattern such as "2024-01-31 13:05:00".
					tcell.Text = logFileInfo.LastModified.ToString("yyyy-MM-dd HH:mm:ss");

					trow.Cells.Add(tcell);

					#endregion

					#region file length

					tcell = new TableCell();

					double dblFileSize = logFileInfo.FileSize;

					// Divides by 1000 and prints up to three decimals: 1536 shows as "1.536 KB"
					// and 2000 as "2 KB".
					tcell.Text = (dblFileSize / 1000).ToString("0.###") + " KB";

					trow.Cells.Add(tcell);
					#endregion

					mmTable.AddRow(trow, true, true);
				}

				// The hint listing the application's log files appears only when files exist and
				// no earlier message was set.
				if (m_InfoMessage == null)
					m_InfoMessage = new CInfoMessage(string.Format(StringTable.INFO_TEXT_SCRIPTINGHOST_LOGFILES, strApplicationName),
						 CInfoMessage.EMessageType.Info);
			}

			#region add table to tablerow
			trow = new TableRow();

			trow.Cells.Add(new TableCell());
			nID = trow.Cells.Count - 1;
			trow.Cells[nID].Controls.Add(mmTable);

			#endregion
			tableViewLogs.Rows.Add(trow);

			// add some distance
			trow = new TableRow();

			trow.Cells.Add(new TableCell());
			nID = trow.Cells.Count - 1;
			trow.Cells[nID].Controls.Add(new LiteralControl("<br />"));

			tableViewLogs.Rows.Add(trow);

			return tableViewLogs;
		}

		/// <summary>
		/// Fetches the content of the log file selected by the id parameter, saves it as a file and
		/// redirects the browser to it. On a helper error it returns null with the error message;
		/// when the file cannot be saved it shows the log list again.
		/// </summary>
		private Control ViewLogControl()
		{
			string strApplicationName = this.GetRequestParameter("name");
			int nLogFileID = GetRequestParameterInt("id");

			ScriptingHostConfigHelper scriptConfigHelper = new ScriptingHostConfigHelper(m_ConfigManager);

			string strFileName;
			string strLogContent = scriptConfigHelper.RequestLogFileContent(strApplicationName, nLogFileID, out strFileName);

			if (strLogContent == null)
			{
				m_InfoMessage = new CInfoMessage(scriptConfigHelper.LastError, CInfoMessage.EMessageType.Error);
				return null;
			}

			try
			{
				// log content could maybe be a xml document
				// make it clear by encapsulating it
				XmlDocument logContentXmlDocument = new XmlDocument();
				// Wrapping in a root element lets content with several top-level elements or plain
				// text parse. When parsing succeeds, the text without markup and with entities
				// decoded is used, e.g. "&lt;a&gt;" becomes "<a>"; when it fails, the raw content
				// stays.
				logContentXmlDocument.LoadXml(string.Format("<root>{0}</root>", strLogContent));

				if (!string.IsNullOrEmpty(logContentXmlDocument.InnerText))
					strLogContent = logContentXmlDocument.InnerText;
			}
			catch
			{
				// no xml document, fine
			}

			// add a ticks on file name to make file name unique
			string strTimeStamp = DateTime.Now.Ticks.ToString() + "_" + strFileName;

			// Prefixing the current ticks gives each viewed log its own file name, so repeated
			// views do not reuse one file.
			string strLogFileUrl = SaveFile(strTimeStamp, strLogContent);
            if (strLogFileUrl == null)
                return ViewLogsControl();

            string strScript = $"dd_OpenWindow(\"{strLogFileUrl}\", \"DownloadCSVFile\");";

            Page.ClientScript.RegisterStartupScript(this.GetType(), this.GetType().GetHashCode().ToString(), strScript, true);

            // With endResponse true, Redirect ends the response, so the literal returned below is
            // reached only if that does not happen.
            Page.Response.Redirect(strLogFileUrl, true);

            return new LiteralControl("");
        }

		/// <summary>
		/// Deletes log files
		/// </summary>
		/// <param name="strDeleteLogsButton">button name containing config node path constants</param>
		/// <returns>true, if no error occured</returns>
		private bool DeleteLogs(string strDeleteLogsButton)
		{
			// Parses the delete button name like the upload and save handlers. Returns true
			// without deleting when the button belongs to another component or no matching
			// checkbox was posted; returns false after DeleteLogFiles fails, with
			// m_ConfigManager's LastError as the message.
			strDeleteLogsButton = strDeleteLogsButton.Replace($"{ControlActionScriptingHost.DELETE_LOGS}_", "");

			if (!strDeleteLogsButton.StartsWith(this.m_strComponentName))
				// not my itemlist, it's somebody else's
				return true;

			strDeleteLogsButton = strDeleteLogsButton.Replace(this.m_strComponentName + "_", "");

			string strAppName = strDeleteLogsButton;

			if (strAppName.Length > 1 && strAppName[strAppName.Length - 2] == '.')
				// it is a submit button with coordinates as name started with ".", so strip last two chars (eg ".x")
				strAppName = strAppName.Substring(0, strAppName.Length - 2);

			// look for all check boxes, which are on the page
			string strCheckBoxID;

			List<string> selected = new List<string>();

			// Browsers post checkboxes only when they are checked, so every key with the matching
			// prefix is a selection.
			foreach (string strPageConfigKey in HttpContext.Current.Request.Form.AllKeys)
			{
				// check if the sent form item is a checkbox
				strPageConfigKey.Trim();

				// Same prefix the log list builds for its row checkboxes, e.g.
				// "chkItem_ScriptingHost_Orders".
				strCheckBoxID = "chkItem" + "_" + this.m_strComponentName + "_" + strAppName;

				if (!strPageConfigKey.StartsWith(strCheckBoxID))
					// no this is no wanted check box, go on
					continue;

				// now we know this is a checkbox for config items
				// if it's checked go for it

				// get position identifier
				string strPosition = strPageConfigKey.Replace(strCheckBoxID + "_", "");

				// The remainder after the prefix is the 1-based position, e.g. "3" from
				// "chkItem_ScriptingHost_Orders_3", and is passed on as text.
				selected.Add(strPosition);
			}

			if (selected.Count == 0)
				// nothing to delete?
				return true;

			// now we have all file positions
			ScriptingHostConfigHelper scriptConfigHelper = new ScriptingHostConfigHelper(m_ConfigManager);

			if (!scriptConfigHelper.DeleteLogFiles(strAppName, selected.ToArray()))
			{
				m_InfoMessage = new CInfoMessage(m_ConfigManager.LastError, CInfoMessage.EMessageType.Error);
				return false;
			}

			// deleted!
			return true;
		}
		#endregion
	}
}
