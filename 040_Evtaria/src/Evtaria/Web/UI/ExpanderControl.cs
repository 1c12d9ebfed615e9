using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace Evtaria.Web.UI
{
	/// <summary>
	/// One entry of an ExpanderControl: a text with an image, which runs its client script when
	/// clicked; an entry with items is a group that shows them below it.
	/// </summary>
	public class ExpanderItem
	{
		private List<ExpanderItem> m_items = new List<ExpanderItem>();

		public ExpanderItem(string strText, string strValue, bool bExpanded, string strImageUrl)
		{
			Text = strText;
			Value = strValue;
			Expanded = bExpanded;
			ImageUrl = strImageUrl;
		}

		public string Text { get; set; }
		public string Value { get; set; }
		public bool Expanded { get; set; }
		public string ImageUrl { get; set; }
		public string OnClientClick { get; set; }
		public List<ExpanderItem> Items { get { return m_items; } }
	}

	/// <summary>
	/// A list of entries that can be grouped, such as the parameters a composition can insert.
	/// </summary>
	[ToolboxData("<{0}:ExpanderControl runat=server></{0}:ExpanderControl>")]
	public class ExpanderControl : CompositeControl
	{
		private List<ExpanderItem> m_items = new List<ExpanderItem>();

		public List<ExpanderItem> Items { get { return m_items; } }

		public new bool ChildControlsCreated
		{
			get { return base.ChildControlsCreated; }
		}

		public new void RecreateChildControls()
		{
			base.RecreateChildControls();
		}

		protected override void CreateChildControls()
		{
			Controls.Clear();
			foreach (ExpanderItem item in m_items)
				Controls.Add(CreateItemControl(item));
		}

		private Control CreateItemControl(ExpanderItem item)
		{
			HtmlGenericControl div = new HtmlGenericControl("div");
			if (!string.IsNullOrEmpty(item.ImageUrl))
				div.Controls.Add(new Image { ImageUrl = item.ImageUrl, EnableViewState = false });

			if (Enabled && !string.IsNullOrEmpty(item.OnClientClick))
			{
				HyperLink link = new HyperLink { Text = item.Text, NavigateUrl = "#", EnableViewState = false };
				link.Attributes.Add("onclick", item.OnClientClick + " return false;");
				div.Controls.Add(link);
			}
			else
			{
				div.Controls.Add(new Label { Text = item.Text, EnableViewState = false });
			}

			if (item.Items.Count > 0)
			{
				HtmlGenericControl divItems = new HtmlGenericControl("div");
				if (!item.Expanded)
					divItems.Style.Add("display", "none");
				foreach (ExpanderItem child in item.Items)
					divItems.Controls.Add(CreateItemControl(child));
				div.Controls.Add(divItems);
			}
			return div;
		}
	}
}
