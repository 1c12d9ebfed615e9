/*
 * A menu tied to one MenuAreas section, which is set at construction and cannot be changed from
 * outside.
 */
using Evtaria.Common;
using Evtaria.Database;
using Evtaria.DataAccess.EA.Database;

namespace Evtaria.Web.UI.Menu
{
	public class MenuArea : MenuBase
    {
		public MenuAreas Section { get; private set; }

		public MenuArea(MenuAreas section)            
        {
			Section = section;
		}		
	}
}
