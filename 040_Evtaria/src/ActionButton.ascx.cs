/*
 * Renders a clickable panel as a button. Its label, inline style, click script and color class are
 * exposed as properties. Color and postback mode live in ViewState, while text, style and onclick
 * are held on the child controls. In OnPreRender the panel's onclick is set to one of two things:
 * a generated postback call carrying the panel's client ID, or the client script. On postback,
 * RaisePostBackEvent raises Click only when the argument equals that ID. Postback mode requires a
 * ScriptManager on the page.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

public partial class ActionButton : System.Web.UI.UserControl, System.Web.UI.IPostBackEventHandler
{
    [System.ComponentModel.Bindable(true, System.ComponentModel.BindingDirection.OneWay)]
    [System.Web.UI.PersistenceMode(System.Web.UI.PersistenceMode.Attribute)]
    public string OnClientClick
    {
        get
        {
            return ActionButtonPanel.Attributes["onclick"];
        }
        set
        {
            ActionButtonPanel.Attributes["onclick"] = value;
        }
    }

    [System.ComponentModel.Bindable(true, System.ComponentModel.BindingDirection.OneWay)]
    [System.ComponentModel.DefaultValue("This is the button text.")]
    [System.Web.UI.PersistenceMode(System.Web.UI.PersistenceMode.Attribute)]
    public string Text
    {
        get
        {
            return ActionButtonText.Text;
        }
        set
        {
            ActionButtonText.Text = value;
        }
    }

    /// <summary>
    /// Define the color of the background.
    /// </summary>
    [System.ComponentModel.Bindable(true, System.ComponentModel.BindingDirection.OneWay)]
    [System.Web.UI.PersistenceMode(System.Web.UI.PersistenceMode.Attribute)]
    public TileControlColors ButtonColor
    {
        // An unset ViewState entry converts to 0, so before any assignment the getter returns the
        // enum member with value 0.
        get { return (TileControlColors)Convert.ToInt32(ViewState["TileColor"]); }
        set 
        {
            // Stored as an int so the getter can convert it back; the CSS class is updated at the
            // same time.
            ViewState["TileColor"] = (int)value;
            SetTileColor(value);
        }
    }

    /// <summary>
    /// Keeps only the first class of the panel's CssClass and appends the color's enum name, so
    /// "tile X" set to color Y becomes "tile Y". The CssClass must hold at least one class name, or
    /// indexing the split result fails.
    /// </summary>
    private void SetTileColor(TileControlColors color)
    {
        string[] ssplittest = ActionButtonPanel.CssClass.Split(new char[]{' '}, StringSplitOptions.RemoveEmptyEntries);
        ActionButtonPanel.CssClass = string.Format("{0} {1}", ssplittest[0], color.ToString());
    }

    [System.ComponentModel.DefaultValue(false)]
    public bool PostBackBehaviour
    {
        // An unset entry converts to false, so client-script mode is the default.
        get { return Convert.ToBoolean(ViewState["PostBackBehaviour"]); }
        set { ViewState["PostBackBehaviour"] = value; }
    }
    
    public string Style
    {
        get { return ActionButtonPanel.Attributes["style"]; }
        set { ActionButtonPanel.Attributes["style"] = value; }
    }

    public System.Web.UI.CssStyleCollection CssStyle
    {
        get { return ActionButtonPanel.Attributes.CssStyle; }
    }

    protected override void OnPreRender(EventArgs e)
    {
        if (PostBackBehaviour)
        {
            // The postback argument is the panel's ClientID, which RaisePostBackEvent later
            // compares against.
            ActionButtonPanel.Attributes.Add("onclick", Page.ClientScript.GetPostBackEventReference(this, ActionButtonPanel.ClientID));
            // Registered as a full postback control, so a click inside an UpdatePanel reloads the
            // whole page instead of refreshing the panel.
            ScriptManager.GetCurrent(Page).RegisterPostBackControl(this);
        }
        else
        {
            ActionButtonPanel.Attributes.Add("onclick", OnClientClick);
        }
        base.OnPreRender(e);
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
        // Arguments from any other source are ignored; only the reference built in OnPreRender
        // matches.
        if (eventArgument == ActionButtonPanel.ClientID)
        {
            OnClick(new EventArgs());
        }
    }
    #endregion
}
