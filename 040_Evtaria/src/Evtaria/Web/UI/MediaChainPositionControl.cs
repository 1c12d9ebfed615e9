/*
 * Renders a chain-position picker for one contact medium. When editable, it shows a drop-down of
 * positions 1 to PositionCount, optionally followed by a "not used" entry with value 0. When
 * read-only, it shows a label instead. The drop-down is built once on first access and cached.
 * CreateChildControls decides which child to show, and is rerun if InitialSelectedValue changes
 * after creation. OnPreRender then wires the drop-down into client-side script arrays and the
 * medium's edit text box.
 */
using System;
using System.Collections.Generic;
using System.Web.UI.WebControls;
using System.Web.UI;
using System.Web;
using System.Security.Principal;
using System.Web.Security;

namespace Evtaria.Web.UI
{
    public class MediaChainPositionControl : System.Web.UI.WebControls.WebControl
    {
        private DropDownList m_drpList = null;
        private bool m_bChildControlsCreated = false;
        private string m_InitialSelectedValue = null;
        private string m_strSelectedValue = null;
        public MediaChainPositionControl()            
        {
            AddItemNotUsed = true;
        }

        public bool ReadOnly
        {
            get;
            set;
        }

        public bool AddItemNotUsed
        {
            get;
            set;
        }

        public DropDownList DropDown
        {
            get
            {
                if (m_drpList == null)
                {
                    DropDownList List = new DropDownList();
                    // The ID is fixed on first access, so ID and ContactMedia must already be set.
                    // For example, ID "pos" with ContactMedia "e/mail" gives "pos_email_drp".
                    List.ID = this.ID + "_" + this.ContactMedia.Replace("/", "") + "_drp";
                    List.CssClass = this.CssClass;
                    // PositionCount 3 yields values "1", "2" and "3"; zero or a negative count
                    // yields no numbered items.
                    for (int i = 1; i < this.PositionCount + 1; i++)
                    {
                        ListItem item = new ListItem();
                        item.Value = i.ToString();
                        item.Value = i.ToString();
                        List.Items.Add(item);
                    }
                    if (AddItemNotUsed)
                    {
                        ListItem item = new ListItem();
                        item.Value = "0";
                        item.Text = Resources.StringTable.MEDIA_TYPE_NOT_USED;
                        // The "not used" entry is preselected only when no initial value was
                        // given.
                        if (m_InitialSelectedValue == null)
                        {
                            item.Selected = true;
                        }
                        List.Items.Add(item);
                    }
                    List.Attributes.Add("onchange", "ChangePosition(this);");
                    m_drpList = List;
                }
                return m_drpList;
            }
        }

        public string InitialSelectedValue
        {
            get
            {
                return m_InitialSelectedValue;
            }
            set
            {
                m_InitialSelectedValue = value;
                // Because the drop-down is cached, rebuilding re-adds the same list with the new
                // selection applied.
                if (m_bChildControlsCreated)
                {
                    CreateChildControls();
                }
            }
        }

        public string SelectedValue
        {
            get
            {
                // The getter checks three sources in order: a value set through the setter, then
                // "0" when read-only, then the drop-down's current selection. The setter is
                // ignored while ReadOnly is true.
                if (m_strSelectedValue != null)
                {
                    return m_strSelectedValue;
                }
                if (ReadOnly)
                {
                    return "0";
                }
                else
                {
                    return DropDown.SelectedValue;
                }
            }
            set
            {
                if (!ReadOnly)
                {
                    m_strSelectedValue=value;
                }
            }
        }

        public int PositionCount
        {
            get;
            set;
        }

        public string MediaType
        {
            get;
            set;
        }

        public string ContactMedia
        {
            get;
            set;
        }

        public MediaChainMediaTypeInfo MediaInfo
        {
            get;
            set;
        }

        public void DoEnsureChildControls()
        {
            this.EnsureChildControls();
        }

        protected override void CreateChildControls()
        {
            Controls.Clear();
            if (!ReadOnly)
            {
                // The lookup keeps an initial value that matches no item from being applied, so
                // the list keeps whatever selection it already has.
                if (m_InitialSelectedValue != null && DropDown.Items.FindByValue(m_InitialSelectedValue) != null)
                {
                    DropDown.SelectedValue = m_InitialSelectedValue;
                }
                Controls.Add(DropDown);
            }
            else
            {
                // In read-only mode no drop-down is created, so OnPreRender registers no script
                // for this instance.
                Label ReadOny = new Label();
                ReadOny.Text = Resources.StringTable.MEDIA_CHAIN_POS_READONLY;
                ReadOny.ToolTip = Resources.StringTable.MEDIA_TYPE_NOT_LOADED_OR_LICENSED;
                Controls.Add(ReadOny);
            }
            base.CreateChildControls();
            m_bChildControlsCreated = true;
        }

        protected override void OnPreRender(EventArgs e)
        {
            // The script is emitted only if the drop-down was actually built, which happens in
            // editable mode.
            if (!ReadOnly && m_drpList != null)
            {
                if (MediaInfo.EditControl != null && MediaInfo.EditControl is TextBox)
                {
                    // Backslashes are doubled before quotes are escaped, so the escapes added for
                    // quotes are not doubled again. For example, it's becomes it\'s, which keeps
                    // the text a valid single-quoted JavaScript string.
                    string strTextbox =
                        string.Format("ChangeUnused(document.getElementById('{0}'), this, '{1}', event);",
                                        m_drpList.ClientID, (MediaInfo.EditControl as TextBox).Text.Replace("\\", "\\\\").Replace("'", "\\'"));
                    (MediaInfo.EditControl as TextBox).Attributes.Add("onkeyup", strTextbox);
                }
                // The key includes a fresh Guid hash, so each instance registers its own startup
                // script rather than sharing one key.
                ScriptManager.RegisterStartupScript(this, typeof(MediaChainPositionControl),
                                                          "AddMediaChainControls_" + Guid.NewGuid().GetHashCode(),
                                                          string.Format("<script type='text/JavaScript' language='Javascript'>arrControls.push(document.getElementById('{0}'));arrCurrentValue.push(document.getElementById('{0}').value);</script>",
                                                                         m_drpList.ClientID),
                                                          false);

            }
            base.OnPreRender(e);
        }

    }
}
