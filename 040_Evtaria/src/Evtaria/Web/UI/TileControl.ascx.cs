/*
 * Renders a clickable tile whose properties write straight into its child panels, labels and
 * image, or into ViewState where a value must survive postbacks. The tile's CSS class is built
 * from TileCssClass and TileColor, and each setter rebuilds it from the other's stored value, so
 * setting them in either order gives "class colour". During OnPreRender the tile's onclick is
 * chosen: a server postback reference when PostBackBehaviour is set, otherwise the client script
 * from OnClientClick. A postback reaches RaisePostBackEvent, which calls OnClick; that raises
 * Click or, with no subscribers, redirects to NavigateUrl.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Evtaria.Web.UI
{
    public class TileControl : System.Web.UI.UserControl, IPostBackEventHandler
    {
        protected Panel PanelTile;
        protected Panel PanelTop;
        protected Label m_textTop;
        protected Label m_subTextTop;
        protected Panel PanelBottomIcon;
        protected System.Web.UI.WebControls.Image m_imageIcon;
        protected Panel PanelBottomText;
        protected Label m_textBottom;

        #region Properties

        [Bindable(true), PersistenceMode(PersistenceMode.Attribute)]
        public string OnClientClick
        {
            // OnClientClick shares the panel's onclick attribute, so OnPreRender reads it back
            // from here and then overwrites it.
            get { return this.PanelTile.Attributes["onclick"]; }
            set { this.PanelTile.Attributes["onclick"] = value; }
        }

        [Bindable(true), PersistenceMode(PersistenceMode.Attribute)]
        public int TileId
        {
            // An unset entry is null, which Convert.ToInt32 turns into 0.
            get { return Convert.ToInt32(this.ViewState["TileId"]); }
            set
            {
                this.ViewState["TileId"] = value;
                this.PanelTile.Attributes.Add("tileid", value.ToString());
                // The control's ID becomes the number, so the ClientID that RaisePostBackEvent
                // compares against follows TileId.
                this.ID = value.ToString();
            }
        }

        [Bindable(true), DefaultValue("This is the top text."), PersistenceMode(PersistenceMode.Attribute)]
        public string TextTop
        {
            get { return this.m_textTop.Text; }
            // The value is HTML-encoded on the way in, so the getter returns the encoded form
            // rather than the string that was set.
            set { this.m_textTop.Text = HttpUtility.HtmlEncode(value); }
        }

        [Bindable(true), DefaultValue("This is the smaler text below top text."), PersistenceMode(PersistenceMode.Attribute)]
        public string TextSubTop
        {
            get { return this.m_subTextTop.Text; }
            set
            {
                this.m_subTextTop.Text = HttpUtility.HtmlEncode(value);
                // The sub-text label is hidden whenever the value is null or empty.
                this.m_subTextTop.Visible = !string.IsNullOrEmpty(value);
            }
        }

        [Bindable(true), DefaultValue("This is the smaler text below top text."), PersistenceMode(PersistenceMode.Attribute)]
        public string TextSubTopHtml
        {
            get { return this.m_subTextTop.Text; }
            set
            {
                // This writes to the same label as TextSubTop but without encoding, so the value
                // can carry markup.
                this.m_subTextTop.Text = value;
                this.m_subTextTop.Visible = !string.IsNullOrEmpty(value);
            }
        }

        [Bindable(true), DefaultValue("This is the bottom text."), PersistenceMode(PersistenceMode.Attribute)]
        public string TextBottom
        {
            get { return this.m_textBottom.Text; }
            set
            {
                // Assigned as given, without encoding.
                this.m_textBottom.Text = value;
            }
        }

        [Bindable(true), DefaultValue(false), PersistenceMode(PersistenceMode.Attribute)]
        public bool IconEnabled
        {
            get { return this.PanelBottomIcon.Visible; }
            set
            {
                PanelBottomIcon.Visible = value;
                // The bottom text panel switches between the WithIcon and WithoutIcon classes so
                // its layout matches whether the icon panel is shown.
                if (value == true)
                {
                    this.PanelBottomText.CssClass = "BottomPanel WithIcon";
                }
                else
                {
                    this.PanelBottomText.CssClass = "BottomPanel WithoutIcon";
                }
            }
        }

        [Bindable(true), DefaultValue(""), PersistenceMode(PersistenceMode.Attribute)]
        public string IconUrl
        {
            get { return this.m_imageIcon.ImageUrl; }
            set { this.m_imageIcon.ImageUrl = value; }
        }

        [Bindable(true), PersistenceMode(PersistenceMode.Attribute)]
        public TileControlColors TileColor
        {
            // An unset entry gives 0, so the colour falls back to the enum value 0.
            get { return (TileControlColors)Convert.ToInt32(this.ViewState["TileColor"]); }
            set
            {
                this.ViewState["TileColor"] = (int)value;
                // SetTileColor reads TileCssClass from ViewState; with no class stored yet the
                // result starts with a space, e.g. " Blue".
                this.SetTileColor(value);
            }
        }

        [Bindable(true), PersistenceMode(PersistenceMode.Attribute)]
        public string TileCssClass
        {
            get { return this.ViewState["CssClass"] as string; }
            set
            {
                this.ViewState["CssClass"] = value;
                // SetTileStyle pairs the new class with the stored colour, e.g. "Tile" with Blue
                // gives "Tile Blue".
                this.SetTileStyle(value);
            }
        }

        [Bindable(true), PersistenceMode(PersistenceMode.Attribute)]
        public int Position
        {
            get { return Convert.ToInt32(ViewState["Position"]); }
            set
            {
                ViewState["Position"] = value;
                PanelTile.Attributes.Add("position", value.ToString());
            }
        }

        [Bindable(true), PersistenceMode(PersistenceMode.Attribute)]
        public string NavigateUrl
        {
            get { return this.ViewState["NavigateUrl"] as string; }
            set
            {
                // Read only on click: it is passed in ClickedEventArgs and used for the redirect
                // when Click has no handlers.
                this.ViewState["NavigateUrl"] = value;
            }
        }

        [DefaultValue(false)]
        public bool PostBackBehaviour
        {
            // False when unset, in which case OnPreRender uses OnClientClick instead of a server
            // postback.
            get { return Convert.ToBoolean(this.ViewState["PostBackBehaviour"]); }
            set
            {
                this.ViewState["PostBackBehaviour"] = value;
            }
        }

        [Bindable(true), DefaultValue(""), PersistenceMode(PersistenceMode.Attribute)]
        public string Tooltip 
        {
            get { return PanelTile.ToolTip; }
            set { PanelTile.ToolTip = value; }
        }

        [Bindable(true), PersistenceMode(PersistenceMode.Attribute)]
        public int TileInfoPanelID
        {
            // Write-only: the value exists only as the tileInfoPanelID attribute on the rendered
            // panel.
            set { this.PanelTile.Attributes.Add("tileInfoPanelID", value.ToString()); }
        }

        [Bindable(true), DefaultValue(""), PersistenceMode(PersistenceMode.Attribute)]
        public string DataItemID
        {
            get { return this.PanelTile.Attributes["dataItemId"]; }
            set { this.PanelTile.Attributes["dataItemId"] = value; }
        }

        #endregion

        #region Methodes

        /// <summary>
        /// Both helpers assign the panel's whole CssClass, replacing any class set on it elsewhere.
        /// </summary>
        private void SetTileColor(TileControlColors color)
        {
            this.PanelTile.CssClass = string.Format("{0} {1}", TileCssClass, color.ToString());
        }

        private void SetTileStyle(string style)
        {
            this.PanelTile.CssClass = string.Format("{0} {1}", style, TileColor.ToString());
        }

        #endregion

        #region Events and EventHandler

        /// <summary>
        /// Declared as a plain EventHandler, so subscribers receive ClickedEventArgs typed as
        /// EventArgs and must cast to read TileId or NavigateUrl.
        /// </summary>
        public event EventHandler Click;

        /// <summary>
        /// Subscribers take precedence: when any handler is attached, NavigateUrl only travels in
        /// the event args and no redirect happens.
        /// </summary>
        protected virtual void OnClick(ClickedEventArgs e)
        {
            if (Click != null)
            {
                Click(this, e);
            }
            else
            {
                if (!string.IsNullOrEmpty(NavigateUrl))
                {
                    try
                    {
                        UrlManager.Redirect(NavigateUrl);
                    }
                    catch (System.Threading.ThreadAbortException) 
                    { 
                    }
                }
            }
        }

        #region IPostBackEventHandler Members

        protected override void OnPreRender(EventArgs e)
        {
            // Runs on every request, so the onclick attribute is rebuilt before each render.
            if (PostBackBehaviour)
            {
                // The postback argument is the panel's ClientID, which RaisePostBackEvent checks
                // for; this replaces any OnClientClick script.
                this.PanelTile.Attributes.Add("onclick", this.Page.ClientScript.GetPostBackEventReference(this, this.PanelTile.ClientID));
                // The result of GetCurrent is used without a check, so the page must contain a
                // ScriptManager when PostBackBehaviour is on.
                ScriptManager.GetCurrent(this.Page).RegisterAsyncPostBackControl(this);
            }
            else
            {
                // %ID% is replaced with TileId, e.g. "open(%ID%)" with TileId 7 becomes "open(7)";
                // a null script stays null.
                string onclick = this.OnClientClick == null ? null : this.OnClientClick.Replace("%ID%", this.TileId.ToString());
                this.PanelTile.Attributes.Add("onclick", onclick);
            }

            base.OnPreRender(e);
        }

        public void RaisePostBackEvent(string eventArgument)
        {
            // Only an argument equal to this tile's panel ClientID raises OnClick; any other
            // argument is ignored.
            if (eventArgument == this.PanelTile.ClientID)
            {
                this.OnClick(new ClickedEventArgs() { TileId = this.TileId, NavigateUrl = this.NavigateUrl });
            }
        }

        public class ClickedEventArgs : EventArgs
        {
            public int TileId { get; set; }
            public string NavigateUrl { get; set; }
        }

        #endregion

        #endregion
    }
}
