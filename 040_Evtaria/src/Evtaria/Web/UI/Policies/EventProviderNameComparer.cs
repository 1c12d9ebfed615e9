/*
 * Orders event providers by their Name with a plain string comparison.
 */
using System.Collections.Generic;
using Evtaria.DataAccess.EA.Database;

namespace Evtaria.Web.UI.Policies
{
    public class EventProviderNameComparer : IComparer<EventProvider>
    {
        public int Compare(EventProvider left, EventProvider right)
        {
            var leftName = left.Name;
            var rightName = right.Name;

            // string.Compare here is culture-sensitive and case-sensitive, and a null name sorts
            // before any non-null one.
            return string.Compare(leftName, rightName);
        }
    }
}
