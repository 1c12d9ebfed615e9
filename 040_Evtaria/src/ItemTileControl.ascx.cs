using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using Resources;
using Evtaria.Common;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.Common.Security;
using Evtaria.Database;
using Evtaria.DataAccess;
using Evtaria.DataAccess.EA.Events;
using Evtaria.Web;
using Evtaria.Web.UI;
using Evtaria.Web.UI.Controls;
using Evtaria.Web.UI.Controls.ExtendedComposite;
using Evtaria.Web.UI.Policies;

/// <summary>
/// Implements a user control to show images from database and/or according information like text under the image.
/// </summary>
[Themeable(true)]
public partial class ItemTileControl : UserControl, IPostBackEventHandler
{
    #region Constants

    /// <summary>
    /// The leading spaces let these be appended to an existing class list.
    /// </summary>
    private readonly string CSS_STYLE_CLICKABLE = " clickable";
    private readonly string CSS_STYLE_DRAGGABLE = " draggable";

    #endregion

    #region Properties

    /// <summary>
    /// Defines additional attributes for the item panel.
    /// To be used for custom functionalities.
    /// Attribute assignment occurs in OnPreRender via ItemTilePanel.Attributes dictionary.
    /// Make sure, this will happen after attribute assignment of this dictionary.
    /// </summary>
    Dictionary<string, string> m_dictAdditionalAttributes = new Dictionary<string, string>();

    public Dictionary<string, string> AdditionalAttributes
    {
        get { return m_dictAdditionalAttributes; }
        set { m_dictAdditionalAttributes = value; }
    }

    /// <summary>
    /// Allows client side
    /// </summary>
    [Bindable(true, BindingDirection.OneWay)]
    [PersistenceMode(PersistenceMode.Attribute)]
    public String OnClientClick { get; set; }

    /// <summary>
    /// Text below the image (and the icon if there is one specified).
    /// </summary>
    [Bindable(true, BindingDirection.OneWay), DefaultValue("This is the top text."), PersistenceMode(PersistenceMode.Attribute)]
    public string DisplayName
    {
        get { return ViewState["DisplayName"] as string; }
        set
        {
            ViewState["DisplayName"] = value;
            // With SingleLineDisplayName, the text is formatted by StringFormatter.GetDisplayText;
            // otherwise it is HTML-encoded. Set SingleLineDisplayName before DisplayName, because
            // the label is filled only when this setter runs.
            ItemDisplayName.Text = (SingleLineDisplayName) ? StringFormatter.GetDisplayText(value) : HttpUtility.HtmlEncode(value);
        }
    }

    /// <summary>
    /// Optional other line of text.
    /// </summary>
    [Bindable(true, BindingDirection.OneWay), DefaultValue("This is the smaler text below top text."), PersistenceMode(PersistenceMode.Attribute)]
    public string DescriptionText
    {
        get { return ViewState["DescriptionText"] as string; }
        set
        {
            // View state keeps the encoded text, so the getter returns HTML-encoded text, not the
            // raw value.
            ViewState["DescriptionText"] = HttpUtility.HtmlEncode(value);
            ItemDescriptionText.Text = HttpUtility.HtmlEncode(value);
        }
    }

    /// <summary>
    /// An optional icon shown in the top right corner of the image tile. Can be useed to visualise event providers.
    /// </summary>
    [Bindable(true, BindingDirection.OneWay), DefaultValue(""), PersistenceMode(PersistenceMode.Attribute)]
    public string IconUrl
    {
        get { return ItemImageIcon.ImageUrl; }
        set { ItemImageIcon.ImageUrl = value; }
    }

    [DefaultValue(true)]
    public bool PostBackBehaviour
    {
        // An unset view state entry falls back to the declared default of true.
        get { return ViewState["PostBackBehaviour"] == null || Convert.ToBoolean(ViewState["PostBackBehaviour"]); }
        set { ViewState["PostBackBehaviour"] = value; }
    }

    [DefaultValue(false)]
    public bool SingleLineDisplayName
    {
        get { return Convert.ToBoolean(ViewState["SingleLineDisplayName"]); }
        set { ViewState["SingleLineDisplayName"] = value; }
    }

    public enum ActionModes
    {
        /// <summary>
        /// No behaviour attached to this control.
        /// </summary>
        None,
        /// <summary>
        /// The item can be clicked, raising the click event, if PostBackBehaviour is set to true.
        /// </summary>
        Clickable,
        /// <summary>
        /// The items can be dragged by click&hold and moving the mouse pointer.
        /// </summary>
        Draggable
    };

    /// <summary>
    /// Specifies behaviour of item.
    /// </summary>
    [DefaultValue(ActionModes.None)]
    public ActionModes Mode { get; set; }

    public bool IsClickable
    {
        get { return Mode == ActionModes.Clickable; }
    }

    public bool IsDraggable
    {
        get { return Mode == ActionModes.Draggable; }
    }

    /// <summary>
    /// Defines if either this item is selected.
    /// </summary>
    public Boolean IsSelected { get; set; }

    /// <summary>
    /// ID of the item. Usefull to determine selected item during post back.
    /// </summary>
    [Bindable(true, BindingDirection.OneWay), PersistenceMode(PersistenceMode.Attribute)]
    public int ItemID
    {
        // The ID is stored as a rendered attribute; an unset value converts to 0.
        get { return Convert.ToInt32(ItemTilePanel.Attributes["itemID"]); }
        set { ItemTilePanel.Attributes["itemID"] = value.ToString(); }
    }

    /// <summary>
    /// Color of the image tile.
    /// </summary>
    [Bindable(true, BindingDirection.OneWay), DefaultValue("rgb(127,127,127)"), PersistenceMode(PersistenceMode.Attribute)]
    public string TileColor
    {
        get { return ItemImageTile.Style[HtmlTextWriterStyle.BackgroundColor]; }
        set { ItemImageTile.Style[HtmlTextWriterStyle.BackgroundColor] = value; }
    }

    #region ItemTile Color

    public void SetImageTileColor(System.Drawing.Color tileColor)
    {
        ItemImageTile.Style[HtmlTextWriterStyle.BackgroundColor] = String.Format("rgb({0},{1},{2})", tileColor.R, tileColor.G, tileColor.B);
    }

    public void SetImageTileColor(string tileColor)
    {
        ItemImageTile.Style[HtmlTextWriterStyle.BackgroundColor] = tileColor;
    }

    #endregion

    protected override void OnPreRender(EventArgs e)
    {
        SetItemControlStyle();
        ItemImageIcon.Visible = !string.IsNullOrEmpty(IconUrl);
        // The class is appended after SetItemControlStyle, because that method overwrites
        // CssClass.
        if (!string.IsNullOrEmpty(IconUrl)) ItemTilePanel.CssClass += " WithIcon";

        if (IsClickable)
        {
            // A postback takes precedence over OnClientClick; the client script is used only when
            // PostBackBehaviour is false.
            if (PostBackBehaviour)
            {
                // The panel's ClientID is the postback argument that RaisePostBackEvent checks
                // before raising Click.
                ItemTilePanel.Attributes.Add("onclick", this.Page.ClientScript.GetPostBackEventReference(this, ItemTilePanel.ClientID));
                // Throws if the page has no ScriptManager.
                ScriptManager.GetCurrent(Page).RegisterAsyncPostBackControl(this);
            }
            else if (!string.IsNullOrEmpty(OnClientClick))
            {
                ItemTilePanel.Attributes.Add("onclick", OnClientClick);
            }
        }

        // Runs after onclick is added, so a duplicate "onclick" key here replaces it.
        foreach (String key in AdditionalAttributes.Keys)
        {
            ItemTilePanel.Attributes.Add(key, AdditionalAttributes[key]);
        }

        base.OnPreRender(e);
    }

    #region Add CSS Classes

    public string CssClassItemTilePanel { get; set; }
    public string CssClassItemTilePanelClickable { get; set; }
    public string CssClassItemTilePanelDraggable { get; set; }
    public string CssClassItemImageTilePanel { get; set; }
    public string CssClassItemTextPanel { get; set; }
    public string CssClassItemDisplayName { get; set; }
    public string CssClassItemDescriptionText { get; set; }

    /// <summary>
    /// sets itemControlStyle according to property mode.
    /// </summary>
    private void SetItemControlStyle()
    {
        switch (Mode)
        {
            case ActionModes.None:
                ItemTilePanel.CssClass = CssClassItemTilePanel;
                break;
            case ActionModes.Clickable:
                ItemTilePanel.CssClass = CssClassItemTilePanelClickable;
                break;
            case ActionModes.Draggable:
                ItemTilePanel.CssClass = CssClassItemTilePanelDraggable;
                break;
        }

        ItemImageTile.CssClass = CssClassItemImageTilePanel;
        ItemTextPanel.CssClass = CssClassItemTextPanel;
        ItemDisplayName.CssClass = CssClassItemDisplayName;
        ItemDescriptionText.CssClass = CssClassItemDescriptionText;
    }

    #endregion

    #endregion

    #region Events

    public event EventHandler Click;

    /// <summary>
    /// Item tile control click event, raises the Click event.
    /// </summary>
    /// <param name="e"></param>
    protected virtual void OnClick(EventArgs e)
    {
        if (Click != null)
        {
            Click(this, e);
        }
    }

    /// <summary>
    /// Raises a post back event.
    /// </summary>
    public void RaisePostBackEvent(string eventArgument)
    {
        // Other arguments are ignored, so only a post back from this tile's own panel raises
        // Click.
        if (eventArgument == ItemTilePanel.ClientID)
        {
            OnClick(new EventArgs());
        }
    }

    #endregion
}
