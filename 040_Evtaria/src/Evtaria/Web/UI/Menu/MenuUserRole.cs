using System.Collections.Generic;
using System.Web;

namespace Evtaria.Web.UI.Menu
{
    public class MenuUserRole : MenuBase
    {
        //All pages used in this "user role" that have state info / or may get state info
        Dictionary<string, MenuPage> m_dictPages = new Dictionary<string, MenuPage>();
        /// <summary>
        /// Keyed by string, so adding a second page under an existing key throws rather than
        /// replacing it.
        /// </summary>
        public Dictionary<string, MenuPage> Pages { get { return m_dictPages; } }

        //Menu item definitions used for this "user role"
        Dictionary<string, Evtaria.DataAccess.EA.Database.MenuItemDefinition> m_dictUsedDefinitions = new Dictionary<string, Evtaria.DataAccess.EA.Database.MenuItemDefinition>();
        public Dictionary<string, Evtaria.DataAccess.EA.Database.MenuItemDefinition> UsedDefinitions { get { return m_dictUsedDefinitions; } }

        //Sections for this role
        private Dictionary<MenuAreas, MenuArea> m_dictSections = new Dictionary<MenuAreas, MenuArea>();
        public Dictionary<MenuAreas, MenuArea> Sections { get { return this.m_dictSections; } }

        private List<Evtaria.DataAccess.EA.Database.MenuSection> m_listSections = new List<Evtaria.DataAccess.EA.Database.MenuSection>();
        public List<Evtaria.DataAccess.EA.Database.MenuSection> MenuSections { get { return this.m_listSections; } }

        /// <summary>
        /// Keyed by the user item ID, so each ID may appear only once per role.
        /// </summary>
        Dictionary<int, Menu.MenuUserItem> m_dictUserItemsById = new Dictionary<int, MenuUserItem>();
        public Dictionary<int, MenuUserItem> UserItemsById { get { return this.m_dictUserItemsById; } }

        public MenuUserRole()
        {

        }
    }
}
