using System.Collections.Generic;
using System.Web.UI.WebControls;
using Evtaria.Xml.Xsl;

namespace Evtaria.Web.UI
{
	/// <summary>
	/// The controls that ConditionControl creates for one condition, kept so that a postback can be
	/// mapped back to the condition.
	/// </summary>
	public class ConditionItem
	{
		public XslCondition Condition { get; set; }
		public TableCell Cell { get; set; }
		public HiddenField SelectedField { get; set; }
		public LinkButton Link { get; set; }

		/// <summary>
		/// Set when the selection was changed on the server: IsSelected then replaces what the
		/// page posted.
		/// </summary>
		public bool SelectionChanged { get; set; }
		public bool IsSelected { get; set; }
	}

	/// <summary>
	/// The controls that ConditionControl creates for one visible condition group, with the items of
	/// the conditions that it holds.
	/// </summary>
	public class ConditionItemGroup
	{
		private List<ConditionItem> m_items = new List<ConditionItem>();

		public XslConditionGroup ConditionGroup { get; set; }
		public TableCell Cell { get; set; }
		public HiddenField SelectedField { get; set; }
		public List<ConditionItem> Items { get { return m_items; } }

		/// <summary>
		/// As for a condition: IsSelected replaces the posted selection when SelectionChanged is
		/// set.
		/// </summary>
		public bool SelectionChanged { get; set; }
		public bool IsSelected { get; set; }
	}
}
