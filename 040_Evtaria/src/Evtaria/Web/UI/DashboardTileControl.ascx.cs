/*
 * Renders a clickable dashboard tile. The count, top and bottom texts, CSS class and colour are
 * kept in ViewState and copied into the child labels and panel as soon as they are set; the icon
 * URL goes straight to the image. OnPreRender picks one of two click paths. With PostBackBehaviour
 * on, the panel's onclick posts back with the panel's client ID as argument, and
 * RaisePostBackEvent turns that postback into OnClick. Otherwise the panel runs the OnClientClick
 * script. OnClick raises Click if it has subscribers, and otherwise redirects to NavigateUrl.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Evtaria.Web.UI
{
public class DashboardTileControl : System.Web.UI.UserControl, IPostBackEventHandler
{
	protected Panel m_panelTile;
	protected Label m_textCount;
	protected Label m_textTop;
	protected Image m_imageIcon;
	protected Label m_textBottom;
	protected Label Label1;
	protected Panel ActionButtonPanel;
	protected Literal ActionButtonText;

	/// <summary>
	/// Handed to Click handlers as plain EventArgs, because Click is an EventHandler, so a
	/// subscriber must cast to read Tag and NavigateUrl.
	/// </summary>
	public class ClickedEventArgs : EventArgs
	{
		public string Tag{get; set;}
		public string NavigateUrl{get; set;}
	}

	[System.ComponentModel.Bindable(true,System.ComponentModel.BindingDirection.OneWay)]
	[PersistenceModeAttribute(PersistenceMode.Attribute)]
	public string Tag
	{
		// Unlike the other tile values, Tag is a plain auto-property and not ViewState, so it
		// holds only what is assigned during the current request, markup included.
		get;
    set;
	}

	[System.ComponentModel.Bindable(true, System.ComponentModel.BindingDirection.OneWay)]
	[PersistenceModeAttribute(PersistenceMode.Attribute)]
	public string OnClientClick
	{
		get
		{
			// The script is stored directly as the panel's onclick attribute, so OnPreRender's
			// postback script replaces it when PostBackBehaviour is on.
			return m_panelTile.Attributes["onclick"];
		}
		set
		{
			m_panelTile.Attributes["onclick"] = value;
		}
	}

	[System.ComponentModel.Bindable(true, System.ComponentModel.BindingDirection.OneWay)]
	[PersistenceModeAttribute(PersistenceMode.Attribute)]
	public string NavigateUrl
	{		
		get
		{
			return this.ViewState["NavigateUrl"] as string;
		}
		set
		{
			this.ViewState["NavigateUrl"] = value;
		}
	}

	[System.ComponentModel.Bindable(true, System.ComponentModel.BindingDirection.OneWay)]
	[PersistenceModeAttribute(PersistenceMode.Attribute)]
	public string Count
	{
		get
		{
			return this.ViewState["Count"] as string;
		}
		set
		{
			this.ViewState["Count"] = value;
			// The setter writes ViewState and the label together, while the getter reads only
			// ViewState.
			m_textCount.Text = value;
		}
	}

	[System.ComponentModel.Bindable(true, System.ComponentModel.BindingDirection.OneWay)]
	[PersistenceModeAttribute(PersistenceMode.Attribute)]
	public string TileCssClass
	{
		get
		{
			return this.ViewState["CssClass"] as string;
		}
		set
		{
			this.ViewState["CssClass"] = value;
			// SetTileStyle joins the new class with the current TileColor, so the panel class
			// stays "style colour" whichever of the two is set last.
			SetTileStyle(value);
		}
	}

	[System.ComponentModel.Bindable(true, System.ComponentModel.BindingDirection.OneWay)]
	[PersistenceModeAttribute(PersistenceMode.Attribute)]
	public string TextTop
	{
		get
		{
			return this.ViewState["TextTop"] as string;
		}
		set
		{
			this.ViewState["TextTop"] = value;
			m_textTop.Text = value;
		}
	}

	[System.ComponentModel.Bindable(true, System.ComponentModel.BindingDirection.OneWay)]
	[PersistenceModeAttribute(PersistenceMode.Attribute)]		
  [System.ComponentModel.DefaultValue("This is the bottom text.")]
	public string TextBottom
	{
		get
		{
			return this.ViewState["TextBottom"] as string;
		}
		set
		{
			this.ViewState["TextBottom"] = value;
			m_textBottom.Text = value;
		}
	}

	[System.ComponentModel.Bindable(true, System.ComponentModel.BindingDirection.OneWay)]
	[PersistenceModeAttribute(PersistenceMode.Attribute)]
  [System.ComponentModel.DefaultValue("")]
	public string IconUrl
	{
		get
		{
			return m_imageIcon.ImageUrl;
		}
		set
		{
			m_imageIcon.ImageUrl = value;
		}
	}

	[System.ComponentModel.Bindable(true, System.ComponentModel.BindingDirection.OneWay)]
	[PersistenceModeAttribute(PersistenceMode.Attribute)]
  public TileControlColors TileColor
	{
		get
		{
			// With nothing stored, Convert.ToInt32(null) gives 0, so the getter returns the enum
			// member whose value is 0; Position likewise reads as 0 and PostBackBehaviour as
			// false.
			return (TileControlColors)Convert.ToInt32(this.ViewState["TileColor"]);
		}
		set
		{
			this.ViewState["TileColor"] = (int)value;
			SetTileColor(value);
		}
	}

	[System.ComponentModel.Bindable(true, System.ComponentModel.BindingDirection.OneWay)]
	[PersistenceModeAttribute(PersistenceMode.Attribute)]	
	public int Position
	{
		get
		{
			return Convert.ToInt32(this.ViewState["Position"]);
		}
		set
		{
			this.ViewState["Position"] = value;
		}
	}

	[System.ComponentModel.DefaultValue(false)]
	public bool PostBackBehaviour
	{
		get
		{
			return Convert.ToBoolean(this.ViewState["PostBackBehaviour"]);
		}
		set
		{
			this.ViewState["PostBackBehaviour"] = value;
		}
	}

	private void SetTileColor(TileControlColors color)
	{
		// For example, TileCssClass "tile" yields "tile " followed by the colour member's name;
		// with no class set, the result starts with a space.
		m_panelTile.CssClass = string.Format("{0} {1}", TileCssClass, color.ToString());
	}

	private void SetTileStyle(string style)
	{
		m_panelTile.CssClass = string.Format("{0} {1}",style, TileColor.ToString());
	}

	public event EventHandler Click;

	protected virtual void OnClick(ClickedEventArgs e)
	{
		if (Click != null)
			Click(this, e);
		else
		{
			// With no Click subscriber, a null or empty NavigateUrl makes the click do nothing.
			if (!string.IsNullOrEmpty(NavigateUrl))
			{
				try
				{
					UrlManager.Redirect(NavigateUrl);
				}
				catch (System.Threading.ThreadAbortException)
				{
					// do nothing, this is the default
				}
			}
		}
	}

  protected override void OnPreRender(EventArgs e)
  {
    if (PostBackBehaviour)
    {
      // The postback argument is the panel's ClientID, which RaisePostBackEvent checks before
      // raising OnClick.
      m_panelTile.Attributes.Add("onclick", this.Page.ClientScript.GetPostBackEventReference((Control)this, m_panelTile.ClientID));
      // Makes the tile's postbacks partial-page postbacks; GetCurrent's result is used directly,
      // so the page needs a ScriptManager when PostBackBehaviour is on.
      System.Web.UI.ScriptManager.GetCurrent(this.Page).RegisterAsyncPostBackControl(this);
    }
    else
    {
      m_panelTile.Attributes.Add("onclick", OnClientClick);
    }
    base.OnPreRender(e);
  }

  public void RaisePostBackEvent(string eventArgument)
  {
    // A postback with any other argument is ignored.
    if (eventArgument == m_panelTile.ClientID)
    {
      OnClick(new ClickedEventArgs() { NavigateUrl = NavigateUrl, Tag = Tag });
    }
  }
    
}
}
