/*
 * Holds a menu's lookup tables: definitions and user items keyed by int, two maps linking MenuItem
 * objects and definitions in each direction, and a list of sections. It only creates empty
 * collections and hands out the live references. Callers fill them and must keep the two
 * cross-maps consistent, because nothing here checks that they agree.
 */
using System.Collections.Generic;
using Evtaria.Database;
using Evtaria.DataAccess.EA.Database;

namespace Evtaria.Web.UI.Menu
{
	public class MenuBase
	{
		Dictionary<int, MenuItemDefinition> m_dictEntries = new Dictionary<int, MenuItemDefinition>();
		Dictionary<int, MenuUserItem> m_dictUserItems = new Dictionary<int, MenuUserItem>();
		Dictionary<MenuItem, MenuItemDefinition> m_dictEntriesForUserItems = new Dictionary<MenuItem, MenuItemDefinition>();
		/// <summary>
		/// One definition can map to several MenuItems, while EntriesForUserItems maps each
		/// MenuItem back to a single definition.
		/// </summary>
		Dictionary<MenuItemDefinition, List<MenuItem>> m_dictUserItemsForEntries = new Dictionary<MenuItemDefinition, List<MenuItem>>();
		List<MenuSection> m_listSections = new List<MenuSection>();
		
		public Dictionary<int, MenuItemDefinition> Entries 
		{ 
			get 
			{ 
				return(m_dictEntries); 
			}
		}
		public Dictionary<int, MenuUserItem> UserItems
		{ 
			get 
			{ 
				return(m_dictUserItems); 
			} 
		}
		public Dictionary<MenuItem, MenuItemDefinition> EntriesForUserItems
		{ 
			get 
			{ 
				return(m_dictEntriesForUserItems); 
			}
		}
		public Dictionary<MenuItemDefinition, List<MenuItem>> UserItemsForEntries
		{ 
			get 
			{ 
				return(m_dictUserItemsForEntries); 
			} 
		}
		public List<MenuSection> Sections
		{
			get
			{
				return (m_listSections);
			}
		}								
	}
}
