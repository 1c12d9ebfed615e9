/*
 * Renders a tile panel with an HTML-encoded name and description, an icon and a free tag, and
 * makes the whole panel clickable. Name, description, tag and postback mode are kept in ViewState;
 * the icon URL and click script sit on the child controls. OnPreRender sets the panel's onclick in
 * one of two ways. It is either an asynchronous postback carrying the panel's client ID, which
 * RaisePostBackEvent turns into Click, or the client script. Postback is the default here when the
 * mode was never set.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

public partial class ActionTileControl : System.Web.UI.UserControl, System.Web.UI.IPostBackEventHandler
{
    [System.ComponentModel.Bindable(true, System.ComponentModel.BindingDirection.OneWay)]
    [System.Web.UI.PersistenceMode(System.Web.UI.PersistenceMode.Attribute)]
    public string OnClientClick
    {
        get
        {
            return ActionTilePanel.Attributes["onclick"];
        }
        set
        {
            ActionTilePanel.Attributes["onclick"] = value;
        }
    }

    [System.ComponentModel.Bindable(true, System.ComponentModel.BindingDirection.OneWay)]
    [System.ComponentModel.DefaultValue("This is the top text.")]
    [System.Web.UI.PersistenceMode(System.Web.UI.PersistenceMode.Attribute)]
    public string ActionName
    {
        get
        {
            return ViewState["ActionName"] as string;
        }
        set
        {
            // Stores the encoded form, so the getter returns "A&amp;B" after "A&B" is assigned,
            // not the original input; the label then shows the markup as literal text.
            ViewState["ActionName"] = HttpUtility.HtmlEncode(value);
            m_actionName.Text = HttpUtility.HtmlEncode(value);
        }
    }

    [System.ComponentModel.Bindable(true, System.ComponentModel.BindingDirection.OneWay)]
    [System.ComponentModel.DefaultValue("This is the smaler text below top text.")]
    [System.Web.UI.PersistenceMode(System.Web.UI.PersistenceMode.Attribute)]
    public string ActionDescription
    {
        get
        {
            return ViewState["ActionDescription"] as string;

        }
        set
        {
            // Same encoding as ActionName, so the getter also returns the encoded text.
            ViewState["ActionDescription"] = HttpUtility.HtmlEncode(value);
            m_actionDescription.Text = HttpUtility.HtmlEncode(value);
        }
    }

    [System.ComponentModel.Bindable(true, System.ComponentModel.BindingDirection.OneWay)]
    [System.Web.UI.PersistenceMode(System.Web.UI.PersistenceMode.Attribute)]
    public string ActionTag
    {
        get
        {
            // Stored unencoded and not rendered by this control.
            return ViewState["ActionTag"] as string;

        }
        set
        {
            ViewState["ActionTag"] = value;
        }
    }

    [System.ComponentModel.Bindable(true, System.ComponentModel.BindingDirection.OneWay)]
    [System.ComponentModel.DefaultValue("")]
    [System.Web.UI.PersistenceMode(System.Web.UI.PersistenceMode.Attribute)]
    public string IconUrl
    {
        get { return m_imageIcon.ImageUrl; }
        set { m_imageIcon.ImageUrl = value; }
    }

    [System.ComponentModel.DefaultValue(true)]
    public bool PostBackBehaviour
    {
        // When never set, the declared default of true applies.
        get { return ViewState["PostBackBehaviour"] == null || Convert.ToBoolean(ViewState["PostBackBehaviour"]); }
        set
        {
            ViewState["PostBackBehaviour"] = value;
        }
    }

    protected override void OnPreRender(EventArgs e)
    {
        // Here the base runs before the onclick attribute is set.
        base.OnPreRender(e);

        if (PostBackBehaviour)
        {
            // The ClientID passed as the argument is what RaisePostBackEvent matches.
            ActionTilePanel.Attributes.Add("onclick", Page.ClientScript.GetPostBackEventReference(this, ActionTilePanel.ClientID));
            // Asynchronous registration lets a click inside an UpdatePanel refresh only the panel;
            // a ScriptManager must be on the page, or GetCurrent returns null.
            ScriptManager.GetCurrent(Page).RegisterAsyncPostBackControl(this);
        }
        else
        {
            ActionTilePanel.Attributes.Add("onclick", OnClientClick);
        }
    }

    #region events 
    public event EventHandler Click;

    protected virtual void OnClick(EventArgs e)
    {
        if (Click != null)
        {
            Click(this, e);
        }
    }

    public void RaisePostBackEvent(string eventArgument)
    {
        // Only the ClientID-carrying reference from OnPreRender raises Click.
        if (eventArgument == ActionTilePanel.ClientID)
        {
            OnClick(new EventArgs());
        }
    }
    #endregion
}
