using System.Collections.Generic;

namespace Evtaria.Web.UI.Policies
{
	/// <summary>
	/// The parameters of one event provider that a policy can select: the XPath of each, with its
	/// display name.
	/// </summary>
	public class EventParameterSelectionGroup
	{
		private List<KeyValuePair<string, string>> m_parameters = new List<KeyValuePair<string, string>>();

		public int ProviderID { get; set; }

		public string Name { get; set; }

		public List<KeyValuePair<string, string>> Parameters { get { return m_parameters; } }
	}
}
