/*
 * Stores per-user dashboard options and each user's list of dashboard shortcuts in the menu
 * tables. A bit-flag value on the user's SubscriptionUsers or ProfilesExtensions row records
 * whether the user has their own shortcuts. Without the CustomShortcuts flag, the user sees the
 * shared children of the menu item whose definition is Start.aspx, which are the rows with a null
 * EntityID. The first edit through RemoveFromDashboard, AppendToDashboard or a Move method copies
 * those shared children into rows owned by the user and sets the flag; later edits change only
 * those copies. Edits run under one static lock in a single data context and return the user's
 * list after the change, and ResetShortcuts deletes the copies and sets the options back to None.
 */
using Evtaria.DataAccess.EA.Database;
using Evtaria.Models.Profiles;
using Evtaria.Common.Definitions.EnterpriseAlert;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Evtaria.DataAccess.EA.Menu
{
    /// <summary>
    /// Each public overload opens its own context through GetDataContext and disposes it
    /// afterwards. The overloads that take an MMEADataContext let a caller run several steps in one
    /// context, as ResetShortcuts and PerformDashboardDataChange do.
    /// </summary>
    public class MenuDataManager : BaseDataManager
    {
        #region Declarations, Constructor

        /// <summary>
        /// Name of the menu item definition whose menu item is the parent of all dashboard
        /// shortcuts; GetShortcutMenuItem matches this name exactly.
        /// </summary>
        private const string START_SHORTCUTS = "Start.aspx";

        #endregion

        #region Public methods

        public static DashboardOptions GetDashboardOptions(UserInfo userInfo)
        {
            using (var context = GetDataContext())
                return GetDashboardOptions(context, userInfo);
        }

        public static DashboardOptions GetDashboardOptions(MMEADataContext context, UserInfo userInfo)
        {
            int? dashboardOptions;
            // Any entity type other than SubscriptionUser is read from ProfilesExtensions.
            // FirstOrDefault yields null when no row matches or the column is null, and the value
            // then goes to ConvertEnum with None as the fallback.
            if (userInfo.EntityType == EntityTypes.SubscriptionUser)
            {
                dashboardOptions = (from s in context.SubscriptionUsers
                                    where s.ID == userInfo.Id
                                    select s.DashboardOptions)
                                   .FirstOrDefault();
            }
            else
            {
                dashboardOptions = (from s in context.ProfilesExtensions
                                    where s.ID == userInfo.Id
                                    select s.DashboardOptions)
                                   .FirstOrDefault();
            }

            return Common.Conversion.EnumHelper.ConvertEnum(dashboardOptions, DashboardOptions.None);
        }

        public static void UpdateDashboardOptions(UserInfo userInfo, DashboardOptions dashboardOptions)
        {
            using (var context = GetDataContext())
                UpdateDashboardOptions(context, userInfo, dashboardOptions);
        }

        /// <summary>
        /// Options are written as their integer value. A SubscriptionUser without a row is left
        /// unchanged, while a User without a ProfilesExtensions row gets one inserted. Other entity
        /// types are not written, although GetDashboardOptions reads them from ProfilesExtensions.
        /// </summary>
        internal static void UpdateDashboardOptions(MMEADataContext context, UserInfo userInfo, DashboardOptions dashboardOptions)
        {
            if (userInfo.EntityType == EntityTypes.SubscriptionUser)
            {
                var service = (from s in context.SubscriptionUsers
                               where s.ID == userInfo.Id
                               select s).FirstOrDefault();
                if (service != null)
                {
                    service.DashboardOptions = (int)dashboardOptions;
                    context.SubmitChanges();
                }
            }
            else if (userInfo.EntityType == EntityTypes.User)
            {
                var service = (from p in context.ProfilesExtensions
                               where p.ID == userInfo.Id
                               select p).FirstOrDefault();
                if (service != null)
                {
                    service.DashboardOptions = (int)dashboardOptions;
                    context.SubmitChanges();
                    // Returning here means the insert below runs only for users who have no
                    // extension row yet.
                    return;
                }

                var profilesExtension = new ProfilesExtension()
                { 
                    ID = userInfo.Id,
                    DashboardOptions = (int)dashboardOptions  
                };

                context.ProfilesExtensions.InsertOnSubmit(profilesExtension);
                context.SubmitChanges();
            }
        }

        public static List<MenuItemDefinition> GetMenuItemDefinitions()
        {
            // ToList runs the query before the using block disposes the context.
            using (var context = GetDataContext())
                return context.MenuItemDefinitions.ToList();
        }

        public static List<MenuItem> GetMenuItems()
        {
            // Only rows with a null EntityID, the shared items that belong to no user.
            using (var context = GetDataContext())
                return (from m in context.MenuItems
                        where m.EntityID == null
                        select m).ToList();
        }

        public static bool HasCustomShortcuts(UserInfo userInfo)
        {
            using (var context = GetDataContext())
                return HasCustomShortcuts(context, userInfo);
        }

        internal static bool HasCustomShortcuts(MMEADataContext context, UserInfo userInfo)
        {
            // Bit test that is true only when the CustomShortcuts bit is set, whatever other flags
            // are also set.
            return ((GetDashboardOptions(context, userInfo) & DashboardOptions.CustomShortcuts) == DashboardOptions.CustomShortcuts);
        }

        public static List<MenuItem> GetEntityDefinedMenuItems(int nMenuItemId, int nEntityId)
        {
            using (var context = GetDataContext())
                return GetEntityDefinedMenuItems(context, nMenuItemId, nEntityId);
        }

        public static MenuItem GetShortcutMenuItem(UserInfo userInfo)
        {
            using (var context = GetDataContext())
                return GetShortcutMenuItem(context, userInfo);
        }

        internal static MenuItem GetShortcutMenuItem(MMEADataContext context, UserInfo userInfo)
        {
            // Joins items to their definitions and takes the first item whose definition is named
            // Start.aspx. The query has no EntityID or user filter, so every user gets the same
            // parent item.
            return (from d in context.MenuItemDefinitions
                    join m in context.MenuItems on d.ID equals m.MenuDefinitionID
                    where d.Name == START_SHORTCUTS
                    select m).FirstOrDefault();
                    
        }

        internal static List<MenuItem> GetEntityDefinedMenuItems(MMEADataContext context, int nMenuItemId, int nEntityId)
        {
            // Ordered by MenuOrder so that list positions match display order, which the Move
            // methods and AppendToDashboard's next-order calculation rely on.
            return (from m in context.MenuItems
                    where m.ParentID == nMenuItemId && m.EntityID == nEntityId
                    orderby m.MenuOrder
                    select m).ToList();
        }

        public static void ResetShortcuts(UserInfo userInfo)
        {
            using (var context = GetDataContext())
            {
                // The lock is held across the lookup, the deletes and the option update, so a
                // dashboard edit in this process that takes the same lock cannot clone or change
                // items while they are being removed.
                lock(m_menuEditLock)
                {
                    var parentMenuItem = GetShortcutMenuItem(context, userInfo);
                    if (parentMenuItem == null)
                        return;

                    var entityDefinedMenuItems = GetEntityDefinedMenuItems(context, parentMenuItem.ID, userInfo.Id);

                    foreach (var entityDefinedMenuItem in entityDefinedMenuItems)
                        context.MenuItems.DeleteOnSubmit(entityDefinedMenuItem);
                        
                    // Setting None clears every option bit, not only CustomShortcuts. When a row
                    // exists this call submits and flushes the deletes too; the SubmitChanges
                    // below flushes them when this call writes nothing, for example for a
                    // SubscriptionUser without a row.
                    UpdateDashboardOptions(context, userInfo, DashboardOptions.None);
                    context.SubmitChanges();
                }
            }
        }

        /// <summary>
        /// An edit step run inside PerformDashboardDataChange. It receives the shared context, the
        /// item being acted on and the user's ordered list, changes the list in place and submits
        /// its own changes.
        /// </summary>
        private delegate void PerformDashboardDataChangeDelegate(MMEADataContext context, MenuItem menuItem, List<MenuItem> userDefinedItems);

        /// <summary>
        /// The lock is static, so it serializes all dashboard edits across users within this
        /// process; it does not coordinate other processes.
        /// </summary>
        private static object m_menuEditLock = new object();

        /// <summary>
        /// Looks up the item by nMenuItemId and makes sure the user owns a copy of the shortcuts
        /// under nParentMenuItemId. It then runs the action and returns the list the action
        /// changed. When nMenuItemId matches no row, it returns null without running the action.
        /// </summary>
        private static List<MenuItem> PerformDashboardDataChange(PerformDashboardDataChangeDelegate action, int nParentMenuItemId, int nMenuItemId, UserInfo userInfo)
        {
            using (var context = GetDataContext())
            {
                lock (m_menuEditLock)
                {
                    var menuItem = (from m in context.MenuItems
                                    where m.ID == nMenuItemId
                                    select m).FirstOrDefault();
                    if (menuItem == null)
                        return null;

                    // If user has custom shortcuts: Modify own menu items

                    var dashboardOptions = GetDashboardOptions(context, userInfo);

                    List<MenuItem> userDefinedItems;
                    if ((dashboardOptions & DashboardOptions.CustomShortcuts) != DashboardOptions.CustomShortcuts)
                    {
                        // No custom shortcuts: Copy shortcuts and set custom shortcuts flag

                        userDefinedItems = CloneMenuItems(context, nParentMenuItemId, userInfo.Id);
                        // OR-ing the flag keeps any other option bits. The flag is set even if the
                        // action then changes nothing, so any call that gets this far switches the
                        // user to their own copies.
                        UpdateDashboardOptions(context, userInfo, dashboardOptions | DashboardOptions.CustomShortcuts);
                    }
                    else
                        userDefinedItems = GetUserDefinedShortcutMenuItems(context, userInfo, nParentMenuItemId, dashboardOptions);

                    // The actions match copies by MenuDefinitionID because cloned rows get new IDs
                    // but keep the definition of the item they came from.
                    action(context, menuItem, userDefinedItems);

                    return userDefinedItems;
                }
            }
        }

        public static List<MenuItem> GetUserDefinedShortcutMenuItems(UserInfo userInfo)
        {
            using (var context = GetDataContext())
            { 
                // The parent is looked up through the overload that opens its own context; this
                // method returns null when no Start.aspx item exists.
                var parentMenuItem = GetShortcutMenuItem(userInfo);
                if (parentMenuItem == null)
                    return null;

                return GetUserDefinedShortcutMenuItems(context, userInfo, parentMenuItem.ID);
            }
        }

        /// <summary>
        /// When options is null it is read from the database. PerformDashboardDataChange passes the
        /// options it has already loaded, so no second read is made.
        /// </summary>
        private static List<MenuItem> GetUserDefinedShortcutMenuItems(MMEADataContext context, UserInfo userInfo, int nParentMenuItemId, DashboardOptions? options = null)
        {
            var listMenuItems = new List<MenuItem>();
    
            if (options == null)
                options = GetDashboardOptions(context, userInfo);

            // Without the flag the shared children of the Start.aspx item are returned, in collection
            // order rather than by MenuOrder, and nParentMenuItemId is not used.
            if ((options & DashboardOptions.CustomShortcuts) != DashboardOptions.CustomShortcuts)
                listMenuItems = GetShortcutMenuItem(context, userInfo).MenuItems.Where(m => m.EntityID == null).ToList();
            else
                listMenuItems = GetEntityDefinedMenuItems(context, nParentMenuItemId, userInfo.Id);

            return listMenuItems;
        }

        /// <summary>
        /// Renumbers from 1 in list order: [A, B, C] gets 1, 2, 3, and after B is removed A keeps 1
        /// and C becomes 2. The context tracks these items, so the next SubmitChanges writes the
        /// new orders.
        /// </summary>
        private static void SetMenuOrder(List<MenuItem> listMenuItems)
        {
            for (int i = 0; i < listMenuItems.Count; i++)
                listMenuItems[i].MenuOrder = i + 1;
        }

        public static List<MenuItem> RemoveFromDashboard(int nParentMenuItemId, int nMenuItemId, UserInfo userInfo)
        {
            return PerformDashboardDataChange(delegate(MMEADataContext context, MenuItem menuItem, List<MenuItem> userDefinedItems)
            {
                // Remove menu item from dashboard
                var userItem = userDefinedItems.FirstOrDefault(m => m.MenuDefinitionID == menuItem.MenuDefinitionID);
                // Deletes the user's copy, drops it from the returned list and closes the gap in
                // MenuOrder. An item the user does not have changes nothing beyond the cloning
                // already done by PerformDashboardDataChange.
                if (userItem != null)
                {
                    context.MenuItems.DeleteOnSubmit(userItem);
                    userDefinedItems.Remove(userItem);
                    SetMenuOrder(userDefinedItems);
                    context.SubmitChanges();
                }

                return;
            }, nParentMenuItemId, nMenuItemId, userInfo);
        }

        public static List<MenuItem> AppendToDashboard(int nParentMenuItemId, int nMenuItemId, UserInfo userInfo)
        {
            return PerformDashboardDataChange(delegate(MMEADataContext context, MenuItem menuItem, List<MenuItem> userDefinedItems)
            {
                // An item whose definition is already on the dashboard is not added a second time.
                if (userDefinedItems.FirstOrDefault(m => m.MenuDefinitionID == menuItem.MenuDefinitionID) != null)
                    return;

                // The list is ordered by MenuOrder, so the last entry holds the highest value:
                // orders 1, 2, 3 give 4, and an empty list gives 1.
                int newMenuOrder = 1;
                if (userDefinedItems.Count > 0)
                    newMenuOrder = userDefinedItems[userDefinedItems.Count - 1].MenuOrder + 1;

                // The copy belongs to the user. Its ParentID and MenuOrder are then replaced so
                // that it sits at the end under the dashboard parent.
                var newMenuItem = CloneMenuItem(menuItem, userInfo.Id);

                newMenuItem.ParentID = nParentMenuItemId;
                newMenuItem.MenuOrder = newMenuOrder;

                context.MenuItems.InsertOnSubmit(newMenuItem);
                context.SubmitChanges();
                // The new row is added after submitting so that the returned list includes it.
                userDefinedItems.Add(newMenuItem);

                return;
            }, nParentMenuItemId, nMenuItemId, userInfo);
        }

        public static List<MenuItem> MoveLeft(int nParentMenuItemId, int nMenuItemId, UserInfo userInfo)
        {
            return PerformDashboardDataChange(delegate(MMEADataContext context, MenuItem menuItem, List<MenuItem> userDefinedItems)
            {
                var userItem = userDefinedItems.FirstOrDefault(m => m.MenuDefinitionID == menuItem.MenuDefinitionID);
                if (userItem != null)
                {
                    int nOldIndex = userDefinedItems.IndexOf(userItem);
                    // An item at index 0 is already first and cannot move left.
                    if (nOldIndex <= 0)
                        return;

                    // Removes the item and inserts it one place earlier: in [A, B, C], moving C
                    // from index 2 gives [A, C, B], renumbered 1, 2, 3.
                    userDefinedItems.Remove(userItem);
                    userDefinedItems.Insert(nOldIndex - 1, userItem);
                    SetMenuOrder(userDefinedItems);
                    context.SubmitChanges();
                }

                return;
            }, nParentMenuItemId, nMenuItemId, userInfo);
        }

        public static List<MenuItem> MoveRight(int nParentMenuItemId, int nMenuItemId, UserInfo userInfo)
        {
            return PerformDashboardDataChange(delegate(MMEADataContext context, MenuItem menuItem, List<MenuItem> userDefinedItems)
            {
                var userItem = userDefinedItems.FirstOrDefault(m => m.MenuDefinitionID == menuItem.MenuDefinitionID);
                if (userItem != null)
                {
                    int nOldIndex = userDefinedItems.IndexOf(userItem);
                    // The last item cannot move right.
                    if (nOldIndex >= userDefinedItems.Count - 1)
                        return;

                    // In [A, B, C], moving A from index 0: removing gives [B, C], and inserting at
                    // 1 gives [B, A, C].
                    userDefinedItems.Remove(userItem);
                    userDefinedItems.Insert(nOldIndex + 1, userItem);
                    SetMenuOrder(userDefinedItems);
                    context.SubmitChanges();
                }

                return;
            }, nParentMenuItemId, nMenuItemId, userInfo);
        }

        public static List<MenuItem> MoveToIndex(int nParentMenuItemId, int nMenuItemId, int nOldIndex, int nNewIndex, UserInfo userInfo)
        {
            return PerformDashboardDataChange(delegate(MMEADataContext context, MenuItem menuItem, List<MenuItem> userDefinedItems)
            {
                var userItem = userDefinedItems.FirstOrDefault(m => m.MenuDefinitionID == menuItem.MenuDefinitionID);
                if (userItem != null)
                {
                    // The caller's indices are used only to compute an offset, which is applied to
                    // the item's actual position. nOldIndex 3 and nNewIndex 1 give -2, so an item
                    // found at index 3 moves to index 1.
                    int nIndexDistance = nNewIndex - nOldIndex;
                    if (nIndexDistance == 0)
                        return;

                    int nIndex = userDefinedItems.IndexOf(userItem);
                    // Targets outside 0..Count-1 are ignored. After Remove the list has Count-1
                    // entries, so inserting at Count-1 appends. For example, moving D in [A, B, C,
                    // D] by -2 gives [A, D, B, C].
                    if (nIndex + nIndexDistance < 0 || nIndex + nIndexDistance > userDefinedItems.Count - 1)
                        return;

                    userDefinedItems.Remove(userItem);
                    userDefinedItems.Insert(nIndex + nIndexDistance, userItem);
                    SetMenuOrder(userDefinedItems);
                    context.SubmitChanges();
                }
                return;
            }, nParentMenuItemId, nMenuItemId, userInfo);
        }

        /// <summary>
        /// Copies one item for the given entity and clears MenuSectionID, whereas CloneMenuItems
        /// keeps it. This method inserts nothing into the context.
        /// </summary>
        private static MenuItem CloneMenuItem(MenuItem menuItem, int nAssignToEntityId)
        {
            return new MenuItem()
            {
                Enabled = menuItem.Enabled,
                EntityID = nAssignToEntityId,
                Icon = menuItem.Icon,
                MenuDefinitionID = menuItem.MenuDefinitionID,
                MenuOrder = menuItem.MenuOrder,
                MenuSectionID = null,
                Options = menuItem.Options,
                ParentID = menuItem.ParentID,
                Text = menuItem.Text
            };
        }

        public static List<MenuItem> CloneMenuItems(int nMenuItemId, int nAssignToEntityId)
        {
            using (var context = GetDataContext())
                return CloneMenuItems(context, nMenuItemId, nAssignToEntityId);
        }

        /// <summary>
        /// Copies every shared child of nMenuItemId for the entity, keeping ParentID, MenuOrder and
        /// section, and submits them all at once. It then re-reads the entity's children under the
        /// same parent.
        /// </summary>
        internal static List<MenuItem> CloneMenuItems(MMEADataContext context, int nMenuItemId, int nAssignToEntityId)
        {
            var menuItems = (from m in context.MenuItems
                             where m.ParentID == nMenuItemId && m.EntityID == null
                             orderby m.MenuOrder
                             select m).ToList();

            foreach (var menuItem in menuItems)
            {
                var newMenuItem = new MenuItem()
                {
                    Enabled = menuItem.Enabled,
                    EntityID = nAssignToEntityId,
                    Icon = menuItem.Icon,
                    MenuDefinitionID = menuItem.MenuDefinitionID,
                    MenuOrder = menuItem.MenuOrder,
                    MenuSectionID = menuItem.MenuSectionID,
                    Options = menuItem.Options,
                    ParentID = menuItem.ParentID,
                    Text = menuItem.Text
                };

                context.MenuItems.InsertOnSubmit(newMenuItem);
            }

            context.SubmitChanges();

            // The re-read returns any items the entity already had under this parent together with
            // the new copies, ordered by MenuOrder. With no shared children it returns only the
            // existing ones.
            return (from m in context.MenuItems
                    where m.ParentID == nMenuItemId && m.EntityID == nAssignToEntityId
                    orderby m.MenuOrder
                    select m).ToList();
        }

        public static List<MenuSection> GetMenuSections()
        {
            // Returns all sections, read into a list before the context is disposed.
            using (var context = GetDataContext())
                return context.MenuSections.ToList();
        }

        #endregion
    }
}
