using System.Collections.Generic;
using Evtaria.DataAccess.EA.Database;

namespace Evtaria.Web.UI.Policies
{
	/// <summary>
	/// Orders providers by the position of their names in a list; names not in the list come
	/// last, by name.
	/// </summary>
	public class EventProviderListComparer : IComparer<EventProvider>
	{
		private readonly List<string> m_listOrder;

		public EventProviderListComparer(List<string> listOrder)
		{
			m_listOrder = listOrder;
		}

		public int Compare(EventProvider left, EventProvider right)
		{
			int nLeft = m_listOrder.IndexOf(left.Name);
			int nRight = m_listOrder.IndexOf(right.Name);
			if (nLeft < 0 && nRight < 0)
				return string.Compare(left.Name, right.Name);
			if (nLeft < 0)
				return 1;
			if (nRight < 0)
				return -1;
			return nLeft.CompareTo(nRight);
		}
	}
}
