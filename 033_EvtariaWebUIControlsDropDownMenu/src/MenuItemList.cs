/*
 * Holds an ordered list of DDMenuItem objects along with display settings for the menu level they
 * form, and finds an item by name by searching each item and then its SubItems list, going down
 * recursively.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.UI;
using Evtaria.Web.UI;

namespace Evtaria.Web.UI.Controls.DropDownMenu
{
	public class MenuItemList : System.Collections.CollectionBase
	{
		public MenuItemList()
		{
		}

		public const string CSS_ID_ROOTLIST = "evtaria";
		private string m_strCssClass = "";
		private string m_strCssID = "";
		private bool m_bShowBackgroundImage = true;
		private int m_nWidth = WIDTH_MENU_UNDEFINED;


		public string CssClass
		{
			get
			{
				return this.m_strCssClass;
			}
			set
			{
				this.m_strCssClass = value;
			}
		}

		public string CssID
		{
			get
			{
				return this.m_strCssID;
			}
			set
			{
				this.m_strCssID = value;
			}
		}
		public bool ShowBackgroundImage
		{
			get
			{
				return this.m_bShowBackgroundImage;
			}
			set
			{
				this.m_bShowBackgroundImage = value;
			}
		}


		public DDMenuItem this[int index]
		{
			get
			{
				return (DDMenuItem) this.List[index];
			}
			set
			{
				this.List[index] = value;
			}
		}

		/// <summary>
		/// Width starts at this value and keeps it until a caller sets a width.
		/// </summary>
		public const int WIDTH_MENU_UNDEFINED = -1;

		public int Width
		{
			get
			{
				return this.m_nWidth;
			}
			set
			{
				this.m_nWidth = value;
			}
		}

		public int Add(DDMenuItem menuItem)
		{
			return List.Add(menuItem);
		}

		public void Insert(int index, DDMenuItem menuItem)
		{
			List.Insert(index, menuItem);
		}

		public void Remove(DDMenuItem menuItem)
		{
			List.Remove(menuItem);
		}

		public bool Contains(DDMenuItem menuItem)
		{
			return List.Contains(menuItem);
		}

		public int IndexOf(DDMenuItem menuItem)
		{
			return List.IndexOf(menuItem);
		}

		/// <summary>
		/// Searches depth-first: an item is checked before its sub-items, and an earlier sibling's
		/// whole subtree comes before later siblings, so the first match in that order is returned.
		/// </summary>
		public DDMenuItem GetMenuItemByName(string strName)
		{
			foreach (DDMenuItem menuItem in this)
			{
				if (menuItem.Name == strName)
					return menuItem;

				// Assumes every item's SubItems is non-null.
				DDMenuItem menuItemTemp = menuItem.SubItems.GetMenuItemByName(strName);

				if (menuItemTemp != null)
					return menuItemTemp;

			}
			// Reached when nothing at this level or below matches, including when the list is
			// empty.
			return null;
		}
	}
}
