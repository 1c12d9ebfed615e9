/*
 * Extends DropDownList so that options can be grouped under optgroup elements and a
 * selection-change event can be raised on demand. AddGroupItem puts each item both into its
 * labelled ListItemGroup and into the normal Items collection. RenderContents writes each group's
 * items inside its optgroup, removes them from Items as it goes, and then writes the ungrouped
 * items that remain. FireEventHandlers passes RaisePostBackEvent to WebIOHelper.RaiseEventHandler;
 * that method reloads the posted value and raises SelectionChanged.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.OleDb;
using System.ComponentModel;
using System.Collections.Generic;
using Evtaria.Web.Helper;

namespace Evtaria.Web.UI.Controls.EnhancedAspNetControls
{
    [ToolboxData("<{0}:WebControlDropDownList runat=server></{0}:WebControlDropDownList>")]
    public class WebControlDropDownList : DropDownList
    {
        private const String TAG_NAME_LISTITEM = "option";

        /// <summary>
        /// Groups are keyed by label, so items added with the same label extend one group, and
        /// groups render in dictionary enumeration order, not sorted.
        /// </summary>
        private Dictionary<string, ListItemGroup> m_dictItemGroups;

        public Dictionary<string, ListItemGroup> ItemGroups
        {
            get { return m_dictItemGroups; }
        }

        public WebControlDropDownList()
        {
            m_dictItemGroups = new Dictionary<string, ListItemGroup>();
        }

        #region SelectionChanged Eventhandler

        [Category("Action")]
        // Define the event.
        public event EventHandler SelectionChanged;

        public void FireEventHandlers()
        {
            //Raise the event but first make sure the dll using the control has wired it's event handlers. 
            WebIOHelper.GetInstance().RaiseEventHandler(ID, new WebIOHelper.EventRaiseDelegate(RaisePostBackEvent));
        }

        private void RaisePostBackEvent(string strEventArguement)
        {
            // Stays empty when no form key matches UniqueID, and LoadPostData is still called with
            // the empty key.
            string strPostKey = "";
            // Takes the form key that equals this control's UniqueID, the name it posts under.
            foreach (string strKey in HttpContext.Current.Request.Form.AllKeys)
            {
                if (strKey == UniqueID)
                {
                    strPostKey = strKey;
                    break;
                }
            }
            // Updates the selection from the posted form before the event fires, so handlers see
            // the new value.
            LoadPostData(strPostKey, HttpContext.Current.Request.Form);
            // The event is invoked without a null check, so it needs at least one subscriber here
            // or a NullReferenceException follows.
            SelectionChanged(this, new EventArgs());
        }

        #endregion

        public void AddGroupItem(string strItemGroupLabel, string strItemText)
        {
            // The text is used as the value too.
            AddGroupItem(strItemGroupLabel, strItemText, strItemText, false);
        }

        public void AddGroupItem(string strItemGroupLabel, string strItemText, string strItemValue)
        {
            AddGroupItem(strItemGroupLabel, strItemText, strItemValue, false);
        }

        public void AddGroupItem(string strItemGroupLabel, string strItemText, string strItemValue, bool bItemSelected)
        {
            ListItem li = new ListItem(strItemText, strItemValue);
            li.Selected = bItemSelected;
            AddGroupItem(strItemGroupLabel, li);
        }

        public void AddGroupItem(string strItemGroupLabel, ListItem listItem)
        {
            // The first item for a new label creates its group, and later items reuse that group.
            if (m_dictItemGroups.ContainsKey(strItemGroupLabel) == false)
            {
                m_dictItemGroups.Add(strItemGroupLabel, new ListItemGroup(strItemGroupLabel));
            }
            m_dictItemGroups[strItemGroupLabel].Items.Add(listItem);
            // The same ListItem instance goes into the group and into Items, and RenderContents
            // looks it up in Items by value.
            Items.Add(listItem);
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            //no groups -> default render
            if (m_dictItemGroups.Count == 0)
            {
                base.RenderContents(writer);
                return;
            }

            //render groups and mark all list items as rendered
            bool bAlreadySelected = false;
            foreach (ListItemGroup group in m_dictItemGroups.Values)
            {
                group.RenderBeginTag(writer);
                foreach (ListItem _li in group.Items)
                {
                    // Renders the instance found in Items by value and falls back to the group's
                    // own copy; with duplicate values, the first match in Items is the one
                    // rendered and removed.
                    ListItem li = Items.FindByValue(_li.Value);
                    if (li == null)
                    {
                        li = _li;
                    }
                    // A drop-down allows one selected option, so a second selected item, whether
                    // in a group or among the remaining items, throws during rendering.
                    if (bAlreadySelected && li.Selected)
                        throw new HttpException("Multiselect in DropDownList is not allowed");
                    bAlreadySelected |= li.Selected;

                    RenderListItem(writer, li);
                    // Removing grouped items means the later loop writes only ungrouped ones, and
                    // Items no longer holds grouped items after rendering; a second render still
                    // writes the groups from their own copies.
                    Items.Remove(li);
                }
                group.RenderEndTag(writer);
            }

            //render other items
            foreach (ListItem li in Items)
            {
                if (bAlreadySelected && li.Selected)
                    throw new HttpException("Multiselect in DropDownList is not allowed");
                bAlreadySelected |= li.Selected;

                RenderListItem(writer, li);
            }
        }

        private void RenderListItem(HtmlTextWriter writer, ListItem li)
        {
            writer.WriteBeginTag(TAG_NAME_LISTITEM);

            // An empty value leaves out the attribute, so the browser submits the option text
            // instead.
            if (li.Value != String.Empty)
            {
                writer.WriteAttribute("value", li.Value, true);
            }

            if (li.Selected == true)
            {
                writer.WriteAttribute("selected", "selected", false);
            }

            // Attributes set on the ListItem are written into the option tag.
            li.Attributes.Render(writer);

            writer.Write(HtmlTextWriter.TagRightChar);

            // Text is HTML-encoded, so markup in item text is shown as text.
            writer.WriteEncodedText(li.Text);

            writer.WriteEndTag(TAG_NAME_LISTITEM);
            writer.WriteLine();
        }
    }
}
