/*
 * Shows the callout beneath a tile, either a repeater of alert messages from AlertInfo, a status
 * text or an empty-state panel, with an arrow image coloured by TileColor and shifted under the
 * tile by TilePosition. BindUserMessages picks which of the three panels is visible; it runs on
 * OnLoad and whenever AlertInfo or ShowStatusInformation is set. OnPreRender reapplies the arrow
 * and, when ShowStatusInformation is true, forces the status panel even if messages were bound.
 * The helper methods forward to CalloutMessageManager, passing along this panel's AlertInfo or
 * DateTimeManager.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;

using Evtaria.Common.Definitions;
using Evtaria.Models.Callouts;
using Evtaria.Web.UI.Callouts;

namespace Evtaria.Web.UI
{
    public class TileInfoPanel : BaseUserControl
    {
        protected System.Web.UI.WebControls.Image ArrowImage;
        protected Panel StatusPanel;
        protected Label LabelStatusInformation;
        protected Panel ItemsPanel;
        protected Repeater RepeaterUsersInfo;
        protected Panel NoItemPanel;

        #region Properties
        /// <summary>
        /// Kept in a field, not ViewState, so it is gone on the next request and must be set again
        /// on each postback for the messages to reappear.
        /// </summary>
        private CalloutAlertInfo m_alertInfo;
        [Bindable(true), PersistenceMode(PersistenceMode.Attribute)]
        public CalloutAlertInfo AlertInfo
        {
            get
            {
                return this.m_alertInfo;
            }
            set
            {
                this.m_alertInfo = value;
                // Setting it rebinds at once, so the repeater reflects the new messages without
                // waiting for OnLoad.
                this.BindUserMessages();
            }
        }
        
        [Bindable(true), PersistenceMode(PersistenceMode.Attribute)]
        public TileControlColors TileColor
        {
            get
            {
                if (this.ViewState["TileColor"] == null)
                {
                    // Blue when never set.
                    return TileControlColors.Blue;
                }
                return (TileControlColors)this.ViewState["TileColor"];
            }
            set 
            {
                this.ViewState["TileColor"] = value;
                this.SetArrowImage();
            }
        }

        [Bindable(true), PersistenceMode(PersistenceMode.Attribute)]
        public int TilePosition
        {
            get
            {
                if (this.ViewState["TilePosition"] == null)
                {
                    // 0 when never set, which SetArrowPosition places under the first tile.
                    return 0;
                }
                return (int)this.ViewState["TilePosition"];
            }
            set 
            {
                this.ViewState["TilePosition"] = value;
                this.SetArrowPosition();
            }
        }

        [Bindable(true), PersistenceMode(PersistenceMode.Attribute)]
        public string StatusInformation
        {
            get
            {
                return this.ViewState["StatusInformation"] as string ?? string.Empty;
            }
            set 
            {
                this.ViewState["StatusInformation"] = value;
                // The label gets the text now and again in OnPreRender from ViewState, so it still
                // shows the stored text after a postback.
                this.LabelStatusInformation.Text = value;
            }
        }

        [Bindable(true), PersistenceMode(PersistenceMode.Attribute)]
        public bool ShowStatusInformation
        {
            get 
            {
                if (this.ViewState["ShowStatusInformation"] == null)
                {
                    return false;
                }
                return (bool)this.ViewState["ShowStatusInformation"];
            }
            set
            {
                this.ViewState["ShowStatusInformation"] = value;
                // Rebinding lets the status panel take the empty-state panel's place when there
                // are no messages.
                this.BindUserMessages();
            }
        }

        [Bindable(true), PersistenceMode(PersistenceMode.Attribute)]
        public int DataID { get; set; }

        #endregion

        #region Methodes
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Binding after base.OnLoad uses whatever values were set in markup or before the load
            // phase.
            this.BindUserMessages();
        }
        protected override void OnPreRender(EventArgs e)
        {
            this.SetArrowPosition();
            this.SetArrowImage();
            // Status wins at render time: the items panel is hidden even when AlertInfo holds
            // messages.
            if (ShowStatusInformation)
            {
                this.StatusPanel.Visible = true;
                this.ItemsPanel.Visible = false;
                this.NoItemPanel.Visible = false;
                this.LabelStatusInformation.Text = this.StatusInformation;
            }

            base.OnPreRender(e);
        }
        public void SetArrowImage()
        {
            this.ArrowImage.ImageUrl = CalloutMessageManager.GetTileArrowImageUrl(this.TileColor);
        }
        public void SetArrowPosition()
        {
            // Each step moves the arrow 157px: position n gets 58 + 157 × n pixels, e.g. 2 gives
            // 372px; values outside 0 to 4 remove the margin entirely.
            switch (this.TilePosition)
            {
                default:
                    this.ArrowImage.Style.Remove(HtmlTextWriterStyle.MarginLeft);
                    break;
                case 0:
                    this.ArrowImage.Style.Add(HtmlTextWriterStyle.MarginLeft, "58px");
                    break;
                case 1:
                    this.ArrowImage.Style.Add(HtmlTextWriterStyle.MarginLeft, "215px");
                    break;
                case 2:
                    this.ArrowImage.Style.Add(HtmlTextWriterStyle.MarginLeft, "372px");
                    break;
                case 3:
                    this.ArrowImage.Style.Add(HtmlTextWriterStyle.MarginLeft, "529px");
                    break;
                case 4:
                    this.ArrowImage.Style.Add(HtmlTextWriterStyle.MarginLeft, "686px");
                    break;
            }
        }
        private void BindUserMessages()
        {
            // Messages are shown only when AlertInfo, its message list and at least one message
            // all exist; otherwise ShowStatusInformation chooses between the status and
            // empty-state panels.
            if(this.AlertInfo != null && this.AlertInfo.AlertMessages != null && this.AlertInfo.AlertMessages.Count > 0)
            {
                this.ItemsPanel.Visible = true;
                this.NoItemPanel.Visible = false;
                this.StatusPanel.Visible = false;

                // The repeater is bound to the list CalloutMessageManager merges from AlertInfo,
                // not to AlertMessages directly.
                this.RepeaterUsersInfo.DataSource = this.MergeUserMessages();
                this.RepeaterUsersInfo.DataBind();
            }
            else
            {
                if(this.ShowStatusInformation)
                {
                    this.StatusPanel.Visible = true;
                    this.ItemsPanel.Visible = false;
                    this.NoItemPanel.Visible = false;
                }
                else
                {
                    this.StatusPanel.Visible = false;
                    this.ItemsPanel.Visible = false;
                    this.NoItemPanel.Visible = true;
                }
            }
        }
        private List<CalloutAlertMessageInfo> MergeUserMessages()
        {
            return CalloutMessageManager.MergeUserMessages(this.AlertInfo);
        }
        #endregion

        #region Helper
        /// <summary>
        /// The colour lookup needs this panel's AlertInfo as context, and time formatting uses the
        /// control's DateTimeManager.
        /// </summary>
        public string GetUserStatusColor(CalloutAlertMessageInfo messageInfo)
        {
            return CalloutMessageManager.GetUserStatusColor(this.AlertInfo, messageInfo);
        }
        public string GetUserRoleImage(int? nSecurityLevel, int? nUserID)
        {
            return CalloutMessageManager.GetUserRoleImage(nSecurityLevel, nUserID);
        }
        public string GetFormatedTime(DateTime? replyTime)
        {
            return CalloutMessageManager.GetFormatedTime(this.DateTimeManager, replyTime);
        }
        #endregion
    }
}
