/*
 * Shows a gallery of loaded modules for one configuration type, filtered by a tag and a search
 * text. Both filters are kept in session under keys that end with the configuration type, so each
 * type keeps its own filters. The markup calls GetModules, GetModuleTags and GetTilePosition while
 * it binds. Selecting a tag or changing the search stores the new filter and then rebinds the
 * title overview and search box through DataBindConfigGalleryInfos. The first bind happens in
 * OnPageInit on the initial request, and PreRender registers the client start-up script.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Evtaria.Models.Modules;
using Evtaria.Web.UI.Controls;
using Evtaria.Web.UI.Modules;

public partial class pages_ConfigGallery : Evtaria.Web.UI.BasePageSlim
{
    protected UpdatePanel ConfigGalleryUpdatePanel;
    protected TextBox SearchBox;
    protected AjaxControlToolkit.TextBoxWatermarkExtender SearchBox_Watermark;
    protected Evtaria.Web.UI.TableTitleControl m_titleOverview;

    #region properties
    public ConfigurationTypes ConfigType
    {
        get
        {
            ConfigurationTypes type = ConfigurationTypes.NotificationChannel;
            Evtaria.Common.Conversion.EnumHelper.TryParseToEnum<ConfigurationTypes>(Request.QueryString["ConfigType"], out type, true);


            return type;
        }
    }

    /// <summary>
    /// Counts tiles during one bind. DataBindConfigGalleryInfos resets it to 0, and GetTilePosition
    /// advances it.
    /// </summary>
    private int m_tileCounter;

    private string LastSearchText
    {
        get
        {
            // Returns null when nothing is stored under this type's key or when the stored value
            // is not a string.
            return Session[GetSessionStringForSearch()] as string;
        }
        set
        {
            Session[GetSessionStringForSearch()] = value;
        }
    }

    private string SelectedTag
    {
        get
        {
            return Session[GetSessionStringForTag()] as string;
        }
        set
        {
            Session[GetSessionStringForTag()] = value;
        }
    }
    #endregion properties

    public string GetContinueText()
    {
        return ConfigUIManager.GetContinueText();
    }
    public string GetInvalidBagde()
    {
        return ConfigUIManager.GetInvalidBadge();
    }
    public string GetInvalidText()
    {
        return ConfigUIManager.GetInvalidText();
    }

    public string GetSessionStringForTag()
    {
        // The configuration type is appended to the key, for example "ConfigGallery.SelectedTag"
        // followed by the type name, so filters of different types do not overwrite each other.
        return @"ConfigGallery.SelectedTag" + ConfigType.ToString();
    }

    public string GetSessionStringForSearch()
    {
        return @"ConfigGallery.SearchText" + ConfigType.ToString();
    }

    /// <summary>
    /// Keeps a module only if all Visible option bits are set, it carries the selected tag, and its
    /// DisplayName contains the search text, ignoring case. An empty tag or search text disables
    /// that filter. The result is sorted by DisplayName, and then Distinct with
    /// ModuleUIInfoComparer keeps the first of any equal modules.
    /// </summary>
    public List<ModuleUIInfo> GetModules()
    {
        string tag = SelectedTag;
        string searchText = LastSearchText;
        List<ModuleUIInfo> modules = ModuleManager.GetLoadedModules(ConfigType);

        List<ModuleUIInfo> result = new List<ModuleUIInfo>();
        foreach (ModuleUIInfo m in modules)
        {
            //We do not want to have invisible modules
            if((m.Options & ModuleUIOptions.Visible) != ModuleUIOptions.Visible)
                continue;

            if (!string.IsNullOrEmpty(tag) && !m.Tags.Contains(tag))
                continue;

            if (!string.IsNullOrEmpty(searchText) && m.DisplayName.IndexOf(searchText,StringComparison.OrdinalIgnoreCase) < 0)
                continue;

            result.Add(m);
        }

        result = result.OrderBy(m => m.DisplayName).Distinct(new Evtaria.Web.UI.Modules.ModuleUIInfoComparer()).ToList();
        return result;
    }

    public List<string> GetModuleTags()
    {
        // Tags are collected from all loaded modules of the type, including invisible ones. They
        // are then sorted and de-duplicated.
        List<ModuleUIInfo> modules = ModuleManager.GetLoadedModules(ConfigType);

        List<string> tags = new List<string>();
        foreach (ModuleUIInfo m in modules)
        {
            tags.AddRange(m.Tags);
        }
        tags = tags.OrderBy(t => t).Distinct().ToList();
        return tags;
    }

    public string GetNewItemWizardText()
    {
        return ConfigUIManager.GetCreateItemText(this.ConfigType);
    }

    public int GetTilePosition()
    {
        m_tileCounter++;
        // Yields positions 1, 2, 0, 1, 2, 0… for successive tiles. For example, the third tile
        // gets 3 % 3 = 0.
        return m_tileCounter % 3;
    }

    public string GetUpgradeText()
    {
        return ConfigUIManager.GetUpgradeText();
    }
    protected void Overview_TagSelected(string selectTag)
    {
        // The tag is stored in session before rebinding, so it also applies to later requests.
        SelectedTag = selectTag;

        RefreshPage();
    }

    protected void SearchBox_TextChanged(object sender, EventArgs e)
    {
        // The text is stored before rebinding, and DataBindConfigGalleryInfos writes the stored
        // value back into SearchBox.
        LastSearchText = SearchBox.Text;
        RefreshPage();
    }

    private void DataBindConfigGalleryInfos()
    {
        // Must be reset before the markup binds the tiles; otherwise positions would continue from
        // the previous bind.
        m_tileCounter = 0; //nessesary for correct tilte positions 

        string[] tags = GetModuleTags().ToArray();
        m_titleOverview.TagList = tags;
        m_titleOverview.SelectedTag = SelectedTag;

        SearchBox.Text = LastSearchText;

        m_titleOverview.DataBind();
    }

    private void RefreshPage()
    {
        DataBindConfigGalleryInfos();
    }

    protected void Page_PreInit(object sender, EventArgs e)
    {
        // Public access switches to the standalone layout. ASP.NET allows MasterPageFile to be set
        // only up to PreInit, which is why this is done here.
        if (IsPublicAccess)
            this.MasterPageFile = "~/pages/StandaloneLayout.master";
    }

    protected override void OnPageInit(EventArgs e)
    {
        // Only the first request binds here; postbacks rebind through the tag and search handlers.
        // The header link is disabled unless the page is opened for public access.
        if (!IsPostBack)
        {

            MasterLayout master = this.Master as MasterLayout;
            if (master != null)
                master.HeaderLinkDisabled = !IsPublicAccess;

            DataBindConfigGalleryInfos();
        }
    }

    protected override void OnPageLoad(object sender, EventArgs e)
    {
        // Ignore
    }

    protected override void OnPagePreRender(EventArgs e)
    {
        // The leading semicolon keeps the call separate from any preceding script. The final true
        // makes ASP.NET wrap the code in script tags.
        ScriptManager.RegisterStartupScript(this,
                                        GetType(),
                                        @"initConfigGalleryAction", 
                                        @";$(document).ready(function () {configGallery.initConfigGalleryAction();});",
                                        true);

    }
}
