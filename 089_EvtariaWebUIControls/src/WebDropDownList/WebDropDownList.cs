using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Evtaria.Web.UI.Controls.WebDropDownList
{
	[ToolboxData("<{0}:WebControlDropDownList runat=server></{0}:WebControlDropDownList>")]
	public class WebDropDownList : DropDownList
	{
		const string TAG_NAME_LISTITEM = "option";

		string m_dataGroupTextField = string.Empty;
		string m_dataGroupValueField = string.Empty;
		Dictionary<string, ListItemGroup> m_dictItemGroups;

		[Bindable(true),
		  Category("Data"),
		  DefaultValue(""),
		  Localizable(false)
		]
		public string DataGroupTextField
		{
			get { return m_dataGroupTextField; }
			set { m_dataGroupTextField = value; }
		}

		[Bindable(true),
		Category("Data"),
		DefaultValue(""),
		Localizable(false)
		]
		public string DataGroupValueField
		{
			get { return m_dataGroupValueField; }
			set { m_dataGroupValueField = value; }
		}

		/// <summary>
		/// Keyed by group label; groups render in dictionary order.
		/// </summary>
		public Dictionary<string, ListItemGroup> ItemGroups
		{
			get { return m_dictItemGroups; }
		}

		

		public WebDropDownList()
			: base()
		{
			m_dictItemGroups = new Dictionary<string, ListItemGroup>();
		}

		public delegate void EventRaiseDelegate(string strEventArg);

		[Category("Action")]
		public event EventHandler SelectionChanged;
		/// <summary>
		/// Comment from the developer:
		/// I dont know for sure WHY this is needed, but when it isnt done at base.OnTextChanged, 
		/// the list is not modified.
		/// This seems extremely strange, but it works. And besides that, the listitem collection
		/// should not be handled this way.
		/// Why is "the list is not modified", because there is anohter problem in our asp.net webapplication 
		/// with different asp controls and custom web controls. When the callback of a asp dropdownlist is 
		/// used the selected items should be updated on the other aspnet webcontrols. But these controls
		/// copies the propert selection states from they current listitems. So when they are modified at other 
		/// points, this process doesnt work. On the other hand, it is a standard behavior when the selection
		/// is changed, that it is updated in the "all" controls which where part of the submit. To reimplement 
		/// the approach in the old implementation without this "second" list management i would spend many days.
		/// So therefore i add the list without asp callback methods. So this is an intended bypass. 
		/// </summary>
		public void FireEventHandlers()
		{
			RaiseEventHandler(this.ID, RaisePostBackEvent);
		}

		/// <summary>
		/// Only runs on a POST that carries __EVENTARGUMENT; the argument is passed on to the
		/// overload below.
		/// </summary>
		public void RaiseEventHandler(string strControlID, EventRaiseDelegate eventHanlderToCall)
		{
			if (HttpContext.Current.Request.HttpMethod == "POST" &&
				System.Array.IndexOf(HttpContext.Current.Request.Form.AllKeys, "__EVENTARGUMENT") != -1)
			{
				string strEventArgument = HttpContext.Current.Request.Form["__EVENTARGUMENT"].ToString();
				RaiseEventHandler(strControlID, strEventArgument, eventHanlderToCall);
			}
		}

		public void RaiseEventHandler(string strControlID, string strEventArg, EventRaiseDelegate eventHanlderToCall)
		{

			if (HttpContext.Current.Request.HttpMethod == "POST" &&
				System.Array.IndexOf(HttpContext.Current.Request.Form.AllKeys, "__EVENTTARGET") != -1)
			{
				// Contains matching means any control whose ID includes this one's ID also fires
				// the handler.
				if (HttpContext.Current.Request.Form["__EVENTTARGET"].ToString().Contains(strControlID))
				{
					eventHanlderToCall(strEventArg);
				}
			}
		}

		private void RaisePostBackEvent(string strEventArguement)
		{
			string strControlID = "";
			// The form key that equals this control's UniqueID, the name it posts under, is taken
			// as the post data key; with no match LoadPostData gets an empty key.
			foreach (string key in HttpContext.Current.Request.Form.AllKeys)
			{
				if (key == this.UniqueID)
				{
					strControlID = key;
					break;
				}
			}
			LoadPostData(strControlID, HttpContext.Current.Request.Form);

			if (SelectionChanged != null)
			{
				SelectionChanged(this, new EventArgs());
			}
		}
		public void AddGroupItem(string strItemGroupLabel, string strItemText)
		{
			AddGroupItem(strItemGroupLabel, strItemText, strItemText, false);
		}
		public void AddGroupItem(string strItemGroupLabel, string strItemText, string strItemValue)
		{
			AddGroupItem(strItemGroupLabel, strItemText, strItemValue, false);
		}
		public void AddGroupItem(string strItemGroupLabel, string strItemText, string strItemValue, bool bItemSelected)
		{
			ListItem liItem = new ListItem(strItemText, strItemValue);
			liItem.Selected = bItemSelected;
			AddGroupItem(strItemGroupLabel, liItem);
		}
		/// <summary>
		/// The item is kept both in its group and in Items, so selection and post data still go
		/// through the base list.
		/// </summary>
		public void AddGroupItem(string strItemGroupLabel, System.Web.UI.WebControls.ListItem listItem)
		{
			if (!m_dictItemGroups.ContainsKey(strItemGroupLabel))
			{
				m_dictItemGroups.Add(strItemGroupLabel, new ListItemGroup(strItemGroupLabel));
			}
		
			// Adding to an existing label reuses that group, so items are grouped by label text.
			m_dictItemGroups[strItemGroupLabel].Items.Add(listItem);
			Items.Add(listItem);
		}

		protected override void RenderContents(HtmlTextWriter writer)
		{
			// Without groups the base DropDownList renders the plain options.
			if (m_dictItemGroups.Count == 0)
			{
				base.RenderContents(writer);
				return;
			}


			bool bMultipleSelectedItems = false;
			foreach (ListItemGroup group in m_dictItemGroups.Values )
			{
				group.RenderBeginTag(writer);

				foreach (System.Web.UI.WebControls.ListItem li in group.Items)
				{
					// The instance in Items is preferred because post data sets Selected on that
					// one, not on the group's copy.
					System.Web.UI.WebControls.ListItem webcontrolsLi = Items.FindByValue(li.Value);
					if (webcontrolsLi == null)
					{
						webcontrolsLi = li;
					}
					// A second selected option throws, whether it sits in a group or among the
					// ungrouped items.
					if (bMultipleSelectedItems && webcontrolsLi.Selected )
					{
						throw new HttpException("Multiselect in DropDownList is not allowed");
					}
					bMultipleSelectedItems |= webcontrolsLi.Selected;
					
					RenderListItem(writer, webcontrolsLi);
					// Rendered grouped items are taken out of Items so the loop below writes only
					// the ungrouped ones; this changes Items for the rest of the request.
					Items.Remove(webcontrolsLi);
				}

				group.RenderEndTag(writer);
			}

			foreach (System.Web.UI.WebControls.ListItem li in Items)
			{
				if (bMultipleSelectedItems && li.Selected)
				{
					throw new HttpException("Multiselect in DropDownList is not allowed");
				}
				bMultipleSelectedItems |= li.Selected;
				
				RenderListItem(writer, li);
			}
		}

		private void RenderListItem(HtmlTextWriter writer, System.Web.UI.WebControls.ListItem li)
		{

			writer.WriteBeginTag(TAG_NAME_LISTITEM);
			// An option with an empty value gets no value attribute, so the browser submits its
			// text.
			if (li.Value != string.Empty)
			{
				writer.WriteAttribute("value", li.Value, true);
			}
			if (li.Selected)
			{
				writer.WriteAttribute("selected", "selected", false);
			}

			li.Attributes.Render(writer);

			writer.Write(HtmlTextWriter.TagRightChar);
			writer.WriteEncodedText(li.Text);
			writer.WriteEndTag(TAG_NAME_LISTITEM);
			writer.WriteLine();
		}
	}
}
