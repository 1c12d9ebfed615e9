/*
 * Serves the maintenance window calendar. It reads windows through MaintenanceWindowDataManager,
 * stamps each one with the actions the calling user may perform, and checks those actions before
 * moves, item additions, deletes and saves. Saving can turn a window into a series: the recurrence
 * helpers step through a daily, weekly or monthly pattern from a starting window and store one
 * copy per occurrence, and ModifyRecurringWindows rebuilds or trims an existing series. After a
 * change, the affected time range is compared with the current UTC time, and a reload command is
 * sent if the range covers now. Callers pass the user id, scope and GSA flag on every call, and
 * the class keeps no state between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.DataAccess.EA.Maintenance;
using Evtaria.DataAccess.EA.Tenants;
using Evtaria.Models.AccessControl;
using Evtaria.Models.MaintenanceWindows;
using Evtaria.Models.Tenants;
using Evtaria.Web.UI.Controls.ConfigurationControl;
using Evtaria.Web.UI.Roles;

namespace Evtaria.Web.UI.MaintenanceWindows
{
   public static class MaintenanceWindowManager
   {
      /// <summary>
      /// Wraps the filtered entities from the data layer into MaintenanceEntityInfo objects; the
      /// scope, GSA flag and search text are passed through unchanged.
      /// </summary>
      public static List<MaintenanceEntityInfo> GetFilterItems(int userId, ScopeTypes scope, bool isGSA, EntityTypes type, string strSearch)
      {
         return MaintenanceEntityInfo.FromEntities(
            MaintenanceWindowDataManager.GetFilterEntities(userId, scope, isGSA, type, strSearch));
      }

      /// <summary>
      /// Sets ActionsAllowed for this caller on each window in the range before returning the same
      /// sequence.
      /// </summary>
      public static IEnumerable<MaintenanceWindowInfo> GetMaintenanceWindows(int userId, ScopeTypes scope, bool isGSA, DateTime dateStart, DateTime dateEnd)
      {
         IEnumerable<MaintenanceWindowInfo> windows = MaintenanceWindowDataManager.GetMaintenanceWindows(userId, scope, isGSA, dateStart, dateEnd);
         foreach (MaintenanceWindowInfo window in windows)
            UpdateAllowedWindowActions(userId, scope, isGSA, window);

         return windows;
      }



      /// <summary>
      /// Loads one window and stamps its ActionsAllowed. The change methods below, except
      /// CreateMaintenanceWindow, re-read the window through here so their permission check uses
      /// current data. A null window passes through unchanged.
      /// </summary>
      public static MaintenanceWindowInfo GetMaintenanceWindow(int userId, ScopeTypes scope, bool isGSA, int nWindowID)
      {
         MaintenanceWindowInfo window = MaintenanceWindowDataManager.GetMaintenanceWindow(userId, scope, isGSA, nWindowID);
         UpdateAllowedWindowActions(userId, scope, isGSA, window);
         return window;
      }

      /// <summary>
      /// Decides what the caller may do with a window owned by window.ProfileID and writes one of
      /// four levels to ActionsAllowed: full (as owner), create-level (move, edit recurrence,
      /// delete), read-level (add items) or none. The first matching branch of the else-if chain
      /// wins, so reordering branches changes results. For non-owners it also rewrites the
      /// tag-derived policy list.
      /// </summary>
      static void UpdateAllowedWindowActions(int userId, ScopeTypes scope, bool isGSA, MaintenanceWindowInfo window)
      {
         if (window == null)
            return;

         bool createAllowed = false;
         bool readAllowed = false;
         // An owner skips every role and tenant lookup below.
         bool ownerIsCurrentUser = userId == window.ProfileID;

         if (!ownerIsCurrentUser)
         {
            // The owner's scope for viewing maintenance windows is compared with the caller's
            // scope in the branches below.
            ScopeTypes ownerScope = RoleManager.GetUserScope(window.ProfileID, PermissionTypes.ViewMaintenanceWindows);
            bool ownerIsGlobalAdmin = RoleManager.IsGlobalAdmin(window.ProfileID);

            // When both owner and caller have ANY_POSITIVE_SCOPE, the caller is treated like the
            // owner.
            if (ownerScope == RoleManager.ANY_POSITIVE_SCOPE && scope == RoleManager.ANY_POSITIVE_SCOPE)
            {
               ownerIsCurrentUser = true;
            }
            else if (scope == ScopeTypes.Self)
            {
               // A Self-scoped caller gets read-level access to other owners' windows when the
               // branch above did not apply.
               readAllowed = true;
            }
            else if (ownerScope == RoleManager.ANY_POSITIVE_SCOPE)
            {
               createAllowed = true;
            }
            else if (ownerIsGlobalAdmin && isGSA)
            {
               if (ownerScope == RoleManager.ANY_POSITIVE_SCOPE && scope == RoleManager.ANY_POSITIVE_SCOPE)
               {
                  ownerIsCurrentUser = true;
               }
               else if (ownerScope == RoleManager.ANY_POSITIVE_SCOPE)
               {
                  readAllowed = true;
               }
               else if (scope == ScopeTypes.System)
               {
                  createAllowed = true;
               }
            }
            else if (ownerIsGlobalAdmin)
            {
               if (ownerScope == RoleManager.ANY_POSITIVE_SCOPE)
               {
                  readAllowed = true;
               }
            }
            else if (isGSA)
            {
               if (scope == ScopeTypes.System)
               {
                  createAllowed = true;
               }
            }
            else if (ownerScope == ScopeTypes.Tenant || scope == ScopeTypes.Tenant)
            {
               // Tenants are compared as sets of tenant IDs. All() on an empty list is true, so a
               // caller with no tenants passes the subset tests on the caller side.
               List<TenantInfo> ownerTenants = TenantDataManager.GetTenantsOfUser(window.ProfileID);
               List<TenantInfo> userTenants = TenantDataManager.GetTenantsOfUser(userId);

               if (ownerScope == ScopeTypes.Tenant && scope == ScopeTypes.Tenant)
               {
                  // Equal counts plus every owner tenant found among the caller's tenants means
                  // the same set, giving owner-level access. Example: owner {1,2}, caller {2,1}.
                  if (ownerTenants.Count == userTenants.Count && ownerTenants.All(ot => userTenants.Any(ut => ut.ID == ot.ID)))
                  {
                     ownerIsCurrentUser = true;
                  }
                  else if (userTenants.All(ot => ownerTenants.Any(ut => ut.ID == ot.ID)))
                  {
                     // The caller's tenants all lie within the owner's tenants, giving read-level
                     // access. Example: owner {1,2,3}, caller {1}.
                     readAllowed = true;
                  }
                  else if (ownerTenants.All(ot => userTenants.Any(ut => ut.ID == ot.ID)))
                  {
                     // The owner's tenants all lie within the caller's tenants, giving
                     // create-level access. Example: owner {1}, caller {1,2}.
                     createAllowed = true;
                  }
               }
               else if (ownerScope == ScopeTypes.Tenant)
               {
                  if (userTenants.All(ot => ownerTenants.Any(ut => ut.ID == ot.ID)))
                  {
                     readAllowed = true;
                  }
               }
               else if (scope == ScopeTypes.Tenant)
               {
                  if (ownerTenants.All(ot => userTenants.Any(ut => ut.ID == ot.ID)))
                  {
                     createAllowed = true;
                  }
               }
            }
         }

         // The flags are checked in the order owner, create, read. Read-level yields only
         // AddItems, so such a caller can add items but cannot move or delete the window.
         window.ActionsAllowed = ownerIsCurrentUser
                                    ? MaintenanceWindowActions.None | MaintenanceWindowActions.Move | MaintenanceWindowActions.EditRecurrence | MaintenanceWindowActions.Delete | MaintenanceWindowActions.Delete | MaintenanceWindowActions.AddItems
                                    : createAllowed
                                    ? MaintenanceWindowActions.None | MaintenanceWindowActions.Move | MaintenanceWindowActions.EditRecurrence | MaintenanceWindowActions.Delete | MaintenanceWindowActions.Delete
                                    : readAllowed
                                    ? MaintenanceWindowActions.None | MaintenanceWindowActions.AddItems
                                    : MaintenanceWindowActions.None;

         // For non-owners, tags are hidden and each policy brought in through a tag is shown as
         // its own non-deletable entry with ID 0 and the tag name in its label. For example,
         // policy "Backup" reached through tag "DB" becomes "Backup (Tag: DB)".
         if (!ownerIsCurrentUser && window.TagPolicies != null)
         {
            window.Tags.Clear();
            // Direct policies that share an ItemID with a tag policy are removed first, so each
            // item appears once, in its tag-labelled form.
            window.Policies.RemoveAll(p =>
               window.TagPolicies.Select(tp => tp.ItemID).Contains(p.ItemID));

            foreach (MaintenanceWindowPolicyInfo tp in window.TagPolicies)
            {
               // If several tag policies carry the same ItemID, only the first one is added.
               if (!window.Policies.Any(p => p.ItemID == tp.ItemID))
               {
                  window.Policies.Add(new MaintenanceWindowPolicyInfo() { ID = 0, Deletable = false, ItemID = tp.ItemID, ItemName = tp.ItemName + " (Tag: " + tp.Tag.ItemName + ")", MaintenanceWindowID = window.ID });
               }
            }
         }
      }

      /// <summary>
      /// Creates a window for the caller without checking ActionsAllowed. Entity types other than
      /// Tag or Policy map to item type None, and nItemID is passed as given. The reload check uses
      /// the supplied range, which is compared with UTC now.
      /// </summary>
      public static void CreateMaintenanceWindow(int userId, ScopeTypes scope, bool isGSA, DateTime dateStart, DateTime dateEnd, EntityTypes type, int? nItemID)
      {
         MaintenanceWindowItemType itemType = MaintenanceWindowItemType.None;
         if (type == EntityTypes.Tag)
            itemType = MaintenanceWindowItemType.Tag;
         else if (type == EntityTypes.Policy)
            itemType = MaintenanceWindowItemType.Policy;

         MaintenanceWindowDataManager.CreateMaintenanceWindow(userId, scope, isGSA, dateStart, dateEnd, itemType, nItemID);
         CheckAndSendReloadCommand(dateStart, dateEnd);
      }

      public static void MoveMaintenanceWindow(int userId, ScopeTypes scope, bool isGSA, int windowID, DateTime dateStart, DateTime dateEnd, bool bMoveAllRecurringItems)
      {
         // Unknown IDs and callers without Move make this call a no-op.
         MaintenanceWindowInfo window = GetMaintenanceWindow(userId, scope, isGSA, windowID);

         if (window != null && (window.ActionsAllowed & MaintenanceWindowActions.Move) == MaintenanceWindowActions.Move)
         {
            MaintenanceWindowDataManager.MoveMaintenanceWindow(windowID, dateStart, dateEnd, bMoveAllRecurringItems);
            // Both the old stored range and the new range are checked, so a window moving into or
            // out of the current time triggers a reload.
            CheckAndSendReloadCommand(window.Start, window.End, dateStart, dateEnd);
         }
      }

      /// <summary>
      /// Adds the item to the window if the caller holds AddItems. Otherwise the item goes into a
      /// new window owned by the caller with the same start and end, and the shared window is left
      /// untouched. Type None also takes that second path.
      /// </summary>
      public static void AddItemToMaintenanceWindow(int userId, ScopeTypes scope, bool isGSA, int windowID, EntityTypes type, int itemID, bool saveAllRecurringItems)
      {
         MaintenanceWindowItemType itemType = MaintenanceWindowItemType.None;
         if (type == EntityTypes.Tag)
            itemType = MaintenanceWindowItemType.Tag;
         else if (type == EntityTypes.Policy)
            itemType = MaintenanceWindowItemType.Policy;

         MaintenanceWindowInfo window = GetMaintenanceWindow(userId, scope, isGSA, windowID);
         if (window != null)
         {
            if (type != EntityTypes.None && (window.ActionsAllowed & MaintenanceWindowActions.AddItems) == MaintenanceWindowActions.AddItems)
            {
               MaintenanceWindowDataManager.AddItemToMaintenanceWindow(windowID, itemType, itemID, saveAllRecurringItems);

               // The ID overload re-reads the stored range after the item has been added.
               CheckAndSendReloadCommand(windowID);
            }
            else
            {
               CreateMaintenanceWindow(userId, scope, isGSA, window.Start, window.End, type, itemID);
            }
         }
      }

      public static void DeleteMaintenanceWindow(int userId, ScopeTypes scope, bool isGSA, int windowID)
      {
         MaintenanceWindowInfo window = GetMaintenanceWindow(userId, scope, isGSA, windowID);

         if (window != null && (window.ActionsAllowed & MaintenanceWindowActions.Delete) == MaintenanceWindowActions.Delete)
         {
            MaintenanceWindowDataManager.DeleteMaintenanceWindow(windowID);

            CheckAndSendReloadCommand(window.Start, window.End);
         }
      }

      /// <summary>
      /// Permission is checked on windowID, but the delete targets every window of recurrenceID.
      /// </summary>
      public static void DeleteMaintenanceWindowRecurring(int userId, ScopeTypes scope, bool isGSA, int windowID, int recurrenceID)
      {
         MaintenanceWindowInfo window = GetMaintenanceWindow(userId, scope, isGSA, windowID);

         if (window != null && (window.ActionsAllowed & MaintenanceWindowActions.Delete) == MaintenanceWindowActions.Delete)
         {
            List<DataAccess.EA.Database.MaintenanceWindow> dbWindows = MaintenanceWindowDataManager.DeleteMaintenanceWindowRecurring(recurrenceID);

            if (dbWindows != null && dbWindows.Count() > 0)
            {
               // Sorting by Start lets the reload check span from the earliest start to the end of
               // the latest-starting deleted window.
               dbWindows = dbWindows.OrderBy(w => w.Start).ToList();

               DataAccess.EA.Database.MaintenanceWindow windowMin = dbWindows.FirstOrDefault();
               DataAccess.EA.Database.MaintenanceWindow windowMax = dbWindows.LastOrDefault();
               if (windowMin != null && windowMax != null)
               {
                  CheckAndSendReloadCommand(windowMin.Start, windowMax.End);
               }
            }
         }
      }

      /// <summary>
      /// Saves edits to one window or, when bSaveAllRecurringItems is set, to its whole series.
      /// Single-window saves need Move, and series saves need EditRecurrence.
      /// </summary>
      public static void SaveMaintenanceWindow(int userId, ScopeTypes scope, bool isGSA, MaintenanceWindowInfo windowInfo, 
                                               bool bSaveAllRecurringItems, Web.UI.DateTimeManager dtManager)
      {
         if (!bSaveAllRecurringItems)
         {
            MaintenanceWindowInfo current = GetMaintenanceWindow(userId, scope, isGSA, windowInfo.ID);

            if (current == null || (current.ActionsAllowed & MaintenanceWindowActions.Move) != MaintenanceWindowActions.Move)
               return;

            // A standalone window (no series ID, not flagged as an edited copy) is saved first and
            // then re-read, so that recurrence generation starts from the stored values.
            if (!windowInfo.RecurrenceID.HasValue && !windowInfo.MaintenanceWindowOptions.HasFlag(MaintenanceWindowOptions.EditedRecurringItem))
            {
               MaintenanceWindowDataManager.SaveMaintenanceWindowSettings(current, windowInfo, false);

               windowInfo = GetMaintenanceWindow(userId, scope, isGSA, windowInfo.ID);
               if (windowInfo != null)
               {
                  // Stored times are converted to display time because CreateRecurringWindows
                  // steps in display time and converts each copy back with ToNextValidUtcTime and
                  // ToPrevValidUtcTime.
                  windowInfo.Start = dtManager.ToDisplayTime(windowInfo.Start);
                  windowInfo.End = dtManager.ToDisplayTime(windowInfo.End);
               }
               if (windowInfo != null && windowInfo.Recurrence != null && windowInfo.Recurrence.Type != RecurrenceType.None)
               {
                  CreateRecurringWindows(windowInfo, dtManager);
               }
            }
            else if (windowInfo.RecurrenceID.HasValue)
            {
               // For a series member with a changed recurrence, a new pattern rebuilds the series
               // through ModifyRecurringWindows. Type None instead deletes the other copies and
               // clears the edited flag on this window.
               if (!current.Recurrence.Equals(windowInfo.Recurrence))
               {
                  if (windowInfo.Recurrence.Type != RecurrenceType.None)
                  {
                     ModifyRecurringWindows(userId, scope, isGSA, windowInfo, dtManager);
                  }
                  else
                  {
                     DeleteRecurringWindows(windowInfo);
                     windowInfo.Options &= ~(int)MaintenanceWindowOptions.EditedRecurringItem;
                  }
               }
               else
               {
                  // Only removals are detected here: a current policy or tag whose ID is missing
                  // from windowInfo. Added items alone do not set the flag.
                  bool policiesModified = false;
                  foreach (MaintenanceWindowPolicyInfo policy in current.Policies)
                  {
                     if (!windowInfo.Policies.Any(p => p.ID == policy.ID))
                     {
                        policiesModified = true;
                        break;
                     }
                  }
                  if (!policiesModified)
                  {
                     foreach (MaintenanceWindowTagInfo tag in current.Tags)
                     {
                        if (!windowInfo.Tags.Any(t => t.ID == tag.ID))
                        {
                           policiesModified = true;
                           break;
                        }
                     }
                  }

                  // A renamed or reduced copy is marked EditedRecurringItem.
                  // ModifyRecurringWindows then leaves it out when choosing a template and when
                  // trimming by end date.
                  if (!windowInfo.Name.Equals(current.Name) || policiesModified)
                  {
                     windowInfo.Options |= (int)MaintenanceWindowOptions.EditedRecurringItem;
                  }
               }

               MaintenanceWindowDataManager.SaveMaintenanceWindowSettings(current, windowInfo, false);
            }
         }
         else
         {
            // Series edits need EditRecurrence rather than Move.
            MaintenanceWindowInfo current = GetMaintenanceWindow(userId, scope, isGSA, windowInfo.ID);

            if (current == null || (current.ActionsAllowed & MaintenanceWindowActions.EditRecurrence) != MaintenanceWindowActions.EditRecurrence)
               return;

            ModifyRecurringWindows(userId, scope, isGSA, windowInfo, dtManager);
         }

         // The reload check uses the stored range of the saved window.
         if (windowInfo != null)
            CheckAndSendReloadCommand(windowInfo.ID);
      }

      /// <summary>
      /// Keeps one window of the series and deletes all the others. The kept window is the one
      /// whose ID equals windowInfo.RecurrenceID, or else the first window returned. The series is
      /// looked up by windowInfo.ID.
      /// </summary>
      static void DeleteRecurringWindows(MaintenanceWindowInfo windowInfo)
      {
         IEnumerable<MaintenanceWindowInfoBase> dbWindows = MaintenanceWindowDataManager.GetRecurringMaintenanceWindows(windowInfo.ID);
         MaintenanceWindowInfoBase firstWindow = dbWindows.FirstOrDefault(w => w.ID == windowInfo.RecurrenceID);
         if (firstWindow == null)
            firstWindow = dbWindows.FirstOrDefault();

         MaintenanceWindowDataManager.DeleteMaintenanceWindows(dbWindows.Where(w => w.ID != firstWindow.ID).Select(w => w.ID));
      }

      /// <summary>
      /// Stores one copy of windowInfo for each future occurrence, with Start and End in display
      /// time. Nothing happens unless Interval and at least one of EndTimes or EndDate are set.
      /// repeatTimes, when given, overrides EndTimes; a value of 0 leaves only EndDate to drive the
      /// loop.
      /// </summary>
      static void CreateRecurringWindows(MaintenanceWindowInfo windowInfo, Web.UI.DateTimeManager dtManager, int? repeatTimes = null)
      {
         MaintenanceWindowRecurrence recurrence = windowInfo.Recurrence;
         if (recurrence == null || recurrence.Type == RecurrenceType.None)
            return;

         if ((!recurrence.EndTimes.HasValue && !recurrence.EndDate.HasValue) || !recurrence.Interval.HasValue)
            return;

         if (!repeatTimes.HasValue)
         {
            if (recurrence.EndTimes.HasValue)
               repeatTimes = recurrence.EndTimes.Value;
         }

         DateTime dateStart = windowInfo.Start;
         DateTime dateEnd = windowInfo.End;
         int countTimes = 0;
         // countWeek counts occurrences within the current block of weeks, and the first window
         // counts when its weekday is selected.
         int countWeek = (recurrence.WeekDays.HasValue && IsWeekDayInRecurrenceWeekDays(windowInfo.Start.DayOfWeek, recurrence.WeekDays.Value)) ? 1 : 0;
         int weekDaysNumberSelected = recurrence.WeekDays.HasValue ? GetNumberSelectedWeekDays(recurrence.WeekDays.Value) : 1;

         // The loop runs while either limit holds, but the EndDate check inside stops it once an
         // occurrence falls after EndDate, even if the count has not been reached.
         while ((repeatTimes.HasValue && countTimes < repeatTimes.Value) || (recurrence.EndDate.HasValue && dateStart.Date < recurrence.EndDate.Value.Date))
         {
            CalculateNextRecurringDateTimes(ref dateStart, ref dateEnd, recurrence);
            countTimes++;

            if (recurrence.EndDate.HasValue && dateStart.Date > recurrence.EndDate.Value.Date)
               break;

            // Start is moved to the next valid UTC time and End to the previous one, each
            // converted separately.
            MaintenanceWindowDataManager.CopyMaintenanceWindow(windowInfo, dtManager.ToNextValidUtcTime(dateStart), dtManager.ToPrevValidUtcTime(dateEnd), true);

            // After the last selected day of a block, the cursor jumps from the original start to
            // one day before the next active block, so the next search finds that block's first
            // day. Example: start Monday, days Mon+Wed, interval 2. After Wednesday, countWeek is
            // 2 and skipDays is 1*7*2-1 = 13, so the cursor lands on Sunday and the next search
            // yields the Monday two weeks after the start.
            if (recurrence.Type == RecurrenceType.Weekly)
            {
               countWeek++;
               if (countWeek % weekDaysNumberSelected == 0)
               {
                  double skipDays = (Math.Floor(((double)countWeek) / weekDaysNumberSelected) * 7 * recurrence.Interval.Value) - 1;
                  dateStart = windowInfo.Start.AddDays(skipDays);
                  dateEnd = windowInfo.End.AddDays(skipDays);
               }
            }
         }
      }

      /// <summary>
      /// Applies a series-wide edit. The first window (ID equal to RecurrenceID, or else the first
      /// returned) supplies the original recurrence and is the window checked for EditRecurrence.
      /// Its settings are saved from windowInfo before the series is regenerated or trimmed.
      /// </summary>
      static void ModifyRecurringWindows(int userId, ScopeTypes scope, bool isGSA, MaintenanceWindowInfo windowInfo, Web.UI.DateTimeManager dtManager)
      {
         if (!windowInfo.RecurrenceID.HasValue)
            return;

         IEnumerable<MaintenanceWindowInfoBase> dbWindows = MaintenanceWindowDataManager.GetRecurringMaintenanceWindows(windowInfo.RecurrenceID.Value);
         MaintenanceWindowInfoBase firstWindow = dbWindows.FirstOrDefault(w => w.ID == windowInfo.RecurrenceID);
         if (firstWindow == null)
            firstWindow = dbWindows.FirstOrDefault();
         
         MaintenanceWindowRecurrence originalRecurrence = firstWindow.Recurrence;
         MaintenanceWindowInfo current = GetMaintenanceWindow(userId, scope, isGSA, firstWindow.ID);
         if (current == null || (current.ActionsAllowed & MaintenanceWindowActions.EditRecurrence) != MaintenanceWindowActions.EditRecurrence)
            return;

         // firstWindow is replaced with the saved entity, so later ID comparisons use the saved
         // row.
         firstWindow = MaintenanceWindowDataManager.SaveMaintenanceWindowSettings(current, windowInfo, true);

         // When the pattern itself changes (type, interval, weekdays, month day or relative month), every
         // copy except the first is deleted. Only the end limit can be carried over.
         if (windowInfo.Recurrence.Type != originalRecurrence.Type ||
            windowInfo.Recurrence.Interval != originalRecurrence.Interval ||
            windowInfo.Recurrence.WeekDays != originalRecurrence.WeekDays ||
            windowInfo.Recurrence.MonthDay != originalRecurrence.MonthDay ||
            windowInfo.Recurrence.MonthRelative != originalRecurrence.MonthRelative ||
            windowInfo.Recurrence.MonthRelativeDay != originalRecurrence.MonthRelativeDay)
         {
            MaintenanceWindowDataManager.DeleteMaintenanceWindows(dbWindows.Where(w => w.ID != firstWindow.ID).Select(w => w.ID));
            dbWindows = new MaintenanceWindowInfoBase[] { firstWindow };
         }

         // Regeneration happens only when the recurrence differs and its type is not None.
         if (!windowInfo.Recurrence.Equals(originalRecurrence) && windowInfo.Recurrence.Type != RecurrenceType.None)
         {
            // repeatTimes is the number of occurrences still missing: EndTimes minus the existing
            // copies. Example: EndTimes 10 with a series of 4 windows (the first plus 3 copies)
            // gives 10 - 3 = 7. Without EndTimes it is 0, so EndDate alone limits generation.
            // Negative values are clamped to 0 below.
            int repeatTimes = windowInfo.Recurrence.EndTimes.HasValue
               ? windowInfo.Recurrence.EndTimes.Value - (dbWindows.Count() - 1)
               : 0;
            IEnumerable<MaintenanceWindowInfoBase> dbWindowsUnmodifed = dbWindows.Where(w => (w.Options & (int)MaintenanceWindowOptions.EditedRecurringItem) == 0);
            if (dbWindowsUnmodifed.Count() > 0)
            {
               // Generation continues from the last unedited window, converted to display time as
               // CreateRecurringWindows expects. Edited copies are never used as the template.
               MaintenanceWindowInfo newWindowInfo = GetMaintenanceWindow(userId, scope, isGSA, dbWindowsUnmodifed.Last().ID);
               newWindowInfo.Start = dtManager.ToDisplayTime(newWindowInfo.Start);
               newWindowInfo.End = dtManager.ToDisplayTime(newWindowInfo.End);
               CreateRecurringWindows(newWindowInfo, dtManager, repeatTimes < 0 ? 0 : repeatTimes);
            }

            // Trimming works on the copies loaded before generation, excluding the first window.
            // With EndTimes, copies beyond the first EndTimes, in the order the data manager
            // returned them, are deleted. With EndDate, only unedited copies starting after that
            // date are deleted.
            dbWindows = dbWindows.Where(w => w.ID != firstWindow.ID);
            if (windowInfo.Recurrence.EndTimes.HasValue && dbWindows.Count() > windowInfo.Recurrence.EndTimes.Value)
            {
               MaintenanceWindowDataManager.DeleteMaintenanceWindows(dbWindows.Skip(windowInfo.Recurrence.EndTimes.Value).Select(w => w.ID));
            }
            else if (windowInfo.Recurrence.EndDate.HasValue)
            {
               MaintenanceWindowDataManager.DeleteMaintenanceWindows(dbWindows.Where(w => (w.Options & (int)MaintenanceWindowOptions.EditedRecurringItem) == 0 &&
                  w.Start.Date > windowInfo.Recurrence.EndDate.Value.Date).Select(w => w.ID));
            }
         }
         else if (windowInfo.Recurrence.Type == RecurrenceType.None)
         {
            // Type None turns the first window into a standalone window: recurrence, series ID and
            // edited flag are cleared and the window is saved again.
            windowInfo.Recurrence = null;
            windowInfo.RecurrenceID = null;
            windowInfo.Options &= ~(int)MaintenanceWindowOptions.EditedRecurringItem;
            MaintenanceWindowDataManager.SaveMaintenanceWindowSettings(current, windowInfo, false);
         }
      }

      /// <summary>
      /// Advances dateStart and dateEnd to the next occurrence, shifting both by the same amount so
      /// the window length is kept. Daily adds Interval days; any other type leaves the dates
      /// unchanged here.
      /// </summary>
      static void CalculateNextRecurringDateTimes(ref DateTime dateStart, ref DateTime dateEnd, MaintenanceWindowRecurrence recurrence)
      {
         if (recurrence.Type == RecurrenceType.Daily)
         {
            dateStart = dateStart.AddDays(recurrence.Interval.Value);
            dateEnd = dateEnd.AddDays(recurrence.Interval.Value);
         }
         else if (recurrence.Type == RecurrenceType.Weekly)
         {
            CalculateNextWeekRecurringDateTimes(ref dateStart, ref dateEnd, recurrence);
         }
         else if (recurrence.Type == RecurrenceType.Monthly)
         {
            CalculateNextMonthRecurringDateTimes(ref dateStart, ref dateEnd, recurrence);
         }
      }

      /// <summary>
      /// Scans forward day by day, up to 7*Interval days, for the next selected weekday in an
      /// active week. countDays starts at the start's DayOfWeek (Sunday = 0), so weeks run Sunday
      /// to Saturday and countDays/7 counts the week boundaries crossed. Example, interval 1, start
      /// Wednesday, days Mon+Wed: Thursday to Saturday are not selected, Sunday reaches countDays
      /// 7, and Monday reaches 8 and is selected. dateEnd then moves 8-3 = 5 days and dateStart
      /// becomes Monday. If no day matches, both dates stay unchanged.
      /// </summary>
      static void CalculateNextWeekRecurringDateTimes(ref DateTime dateStart, ref DateTime dateEnd, MaintenanceWindowRecurrence recurrence)
      {
         if (recurrence.Type == RecurrenceType.Weekly)
         {
            if (recurrence.WeekDays.HasValue)
            {
               int countDays = (int)dateStart.DayOfWeek;
               for (DateTime dateVal = dateStart.AddDays(1); dateVal <= dateStart.AddDays(7 * recurrence.Interval.Value); dateVal = dateVal.AddDays(1))
               {
                  countDays++;
                  double skipWeeks = Math.Floor(((double)(countDays / 7)));
                  if (skipWeeks > 0)
                  {
                     if (recurrence.Interval.Value - skipWeeks >= 2)
                        dateVal = dateVal.AddDays((7 * (recurrence.Interval.Value - skipWeeks)) - 1);
                  }
                  // Only weeks whose index is a multiple of Interval qualify, so with Interval 2
                  // the week after the start is skipped.
                  if (skipWeeks % recurrence.Interval.Value == 0)
                  {
                     if (IsWeekDayInRecurrenceWeekDays(dateVal.DayOfWeek, recurrence.WeekDays.Value))
                     {
                        dateEnd = dateEnd.AddDays(countDays - (int)dateStart.DayOfWeek);
                        dateStart = dateVal;
                        break;
                     }
                  }
               }
            }
         }
      }

      /// <summary>
      /// Finds the next monthly occurrence, either on a fixed MonthDay or on a relative weekday of
      /// the month. It keeps the start's time of day and shifts dateEnd by the same whole number of
      /// days.
      /// </summary>
      static void CalculateNextMonthRecurringDateTimes(ref DateTime dateStart, ref DateTime dateEnd, MaintenanceWindowRecurrence recurrence)
      {
         if (recurrence.Type == RecurrenceType.Monthly)
         {
            if (recurrence.MonthDay.HasValue)
            {
               // Every month has days below 29, so adding Interval months keeps the same day.
               if (recurrence.MonthDay.Value < 29)
               {
                  if(dateStart.Day == recurrence.MonthDay.Value && dateEnd.Day < 29)
                  {
                     dateStart = dateStart.AddMonths(recurrence.Interval.Value);
                     dateEnd = dateEnd.AddMonths(recurrence.Interval.Value);
                     return;
                  }
               }

               DateTime dateMonthValue = new DateTime(dateStart.Year, dateStart.Month, 1);
               int daysInMonths = dateMonthValue.AddMonths(1).AddDays(-1).Day;
               // Moves to month + Interval when the start is already on or past MonthDay, or on
               // the last day of its month; otherwise the occurrence lies later in the same month.
               // The year is carried forward when the month passes 12.
               if (dateStart.Day >= recurrence.MonthDay.Value || dateStart.Day == daysInMonths)
               {
                  int monthNewValue = dateStart.Year;
                  int yearNewValue = dateStart.Month + recurrence.Interval.Value;
                  if (yearNewValue > 12)
                  {
                     yearNewValue -= 12;
                     monthNewValue++;
                  }
                  dateMonthValue = new DateTime(monthNewValue, yearNewValue, 1);
                  daysInMonths = dateMonthValue.AddMonths(1).AddDays(-1).Day;
               }
               // MonthDay is clamped to the month length. Example, MonthDay 31, interval 1: Jan 31
               // becomes Feb 28 in a non-leap year, and from Feb 28, the last day of its month,
               // the next occurrence is Mar 31.
               DateTime newDateVal = dateMonthValue.AddDays((recurrence.MonthDay.Value > daysInMonths ? daysInMonths : recurrence.MonthDay.Value) - 1);
               newDateVal = newDateVal.Add(dateStart.TimeOfDay);
               dateEnd = dateEnd.AddDays((newDateVal - dateStart).Days);
               dateStart = newDateVal;
            }
            else if (recurrence.MonthRelative.HasValue && recurrence.MonthRelativeDay.HasValue)
            {
               // Relative mode always jumps Interval months, then finds the first matching weekday
               // and adds whole weeks.
               int yearValue = dateStart.Year;
               int monthValue = dateStart.Month + recurrence.Interval.Value;
               if (monthValue > 12)
               {
                  monthValue -= 12;
                  yearValue++;
               }
               DateTime dateMonthValue = new DateTime(yearValue, monthValue, 1);
               int daysInMonth = dateMonthValue.AddMonths(1).AddDays(-1).Day;
               // dayOffset is the number of days from the 1st to the first wanted weekday,
               // computed from the integer values of MonthRelativeDay and DayOfWeek. Example: the
               // 1st is a Thursday (4) and the target value is 2, so -2 + 7 = 5, which is the 6th.
               int dayOffset = (int)recurrence.MonthRelativeDay.Value - (int)dateMonthValue.DayOfWeek;
               if (dayOffset < 0)
                  dayOffset += 7;
               int weekOffset = 7 * (int)recurrence.MonthRelative.Value;
               // If the chosen week runs past the end of the month, one week is taken off.
               // Continuing the example in a 30-day month with a MonthRelative value of 4: 28 + 5
               // = 33 ≥ 30, so the offset becomes 21 + 5 = 26, which is the 27th.
               if (weekOffset + dayOffset >= daysInMonth)
                  weekOffset -= 7;
               DateTime newDateVal = dateMonthValue.AddDays(dayOffset + weekOffset);
               newDateVal = newDateVal.Add(dateStart.TimeOfDay);
               dateEnd = dateEnd.AddDays((newDateVal - dateStart).Days);
               dateStart = newDateVal;
            }
         }
      }

      /// <summary>
      /// Maps System.DayOfWeek onto the matching RecurrenceWeekDays flag and returns true only when
      /// that flag is set.
      /// </summary>
      static bool IsWeekDayInRecurrenceWeekDays(System.DayOfWeek dayOfWeek, RecurrenceWeekDays weekDays)
      {
         if ((dayOfWeek == System.DayOfWeek.Monday && (weekDays & RecurrenceWeekDays.Monday) == RecurrenceWeekDays.Monday) ||
            (dayOfWeek == System.DayOfWeek.Tuesday && (weekDays & RecurrenceWeekDays.Tuesday) == RecurrenceWeekDays.Tuesday) ||
            (dayOfWeek == System.DayOfWeek.Wednesday && (weekDays & RecurrenceWeekDays.Wednesday) == RecurrenceWeekDays.Wednesday) ||
            (dayOfWeek == System.DayOfWeek.Thursday && (weekDays & RecurrenceWeekDays.Thursday) == RecurrenceWeekDays.Thursday) ||
            (dayOfWeek == System.DayOfWeek.Friday && (weekDays & RecurrenceWeekDays.Friday) == RecurrenceWeekDays.Friday) ||
            (dayOfWeek == System.DayOfWeek.Saturday && (weekDays & RecurrenceWeekDays.Saturday) == RecurrenceWeekDays.Saturday) ||
            (dayOfWeek == System.DayOfWeek.Sunday && (weekDays & RecurrenceWeekDays.Sunday) == RecurrenceWeekDays.Sunday))
         {
            return true; 
         }

         return false;
      }

      /// <summary>
      /// Counts the set day flags, giving 0 when none is set.
      /// </summary>
      static int GetNumberSelectedWeekDays(RecurrenceWeekDays weekDays)
      {
         int count = 0;
         
         if ((weekDays & RecurrenceWeekDays.Monday) != 0) count++;
         if ((weekDays & RecurrenceWeekDays.Tuesday) != 0) count++;
         if ((weekDays & RecurrenceWeekDays.Wednesday) != 0) count++;
         if ((weekDays & RecurrenceWeekDays.Thursday) != 0) count++;
         if ((weekDays & RecurrenceWeekDays.Friday) != 0) count++;
         if ((weekDays & RecurrenceWeekDays.Saturday) != 0) count++;
         if ((weekDays & RecurrenceWeekDays.Sunday) != 0) count++;
         
         return count;
      }

      /// <summary>
      /// Conditional method which checks whether is necessary to renew the maintenance windows settings on the mmserver.
      /// Only in the case, when the current server time is inside the given time range.
      /// </summary>
      public static void CheckAndSendReloadCommand(int nWindowID)
      {
         // Reads the stored range, so this overload is meant to run after the change is saved;
         // unknown IDs do nothing.
         MaintenanceWindowInfoBase window = MaintenanceWindowDataManager.GetMaintenanceWindow(nWindowID);
         if (window != null)
         {
            CheckAndSendReloadCommand(window.Start, window.End);
         }
      }

      /// <summary>
      /// Times are compared with DateTime.UtcNow, so both must be UTC, and both ends are inclusive.
      /// </summary>
      public static void CheckAndSendReloadCommand(DateTime dateStart, DateTime dateEnd)
      {
         DateTime now = DateTime.UtcNow;
         if (dateStart <= now && dateEnd >= now)
         {
            SendReloadMaintenanceWindowsCommand();
         }
      }

      /// <summary>
      /// Compares the window's stored range with a new range, for use before the stored range is
      /// overwritten.
      /// </summary>
      public static void CheckAndSendReloadCommand(int nWindowID, DateTime dateStart, DateTime dateEnd)
      {
         MaintenanceWindowInfoBase window = MaintenanceWindowDataManager.GetMaintenanceWindow(nWindowID);
         if (window == null)
            return;
         
         CheckAndSendReloadCommand(window.Start, window.End, dateStart, dateEnd);
      }

      /// <summary>
      /// Reloads if the current time lies in either the previous or the new range.
      /// </summary>
      public static void CheckAndSendReloadCommand(DateTime dateStartPrev, DateTime dateEndPrev, DateTime dateStart, DateTime dateEnd)
      {
         DateTime now = DateTime.UtcNow;
         if ((dateStart <= now && dateEnd >= now) || (dateStartPrev <= now && dateEndPrev >= now))
         {
            SendReloadMaintenanceWindowsCommand();
         }
      }

      /// <summary>
      /// Sends the policy refresh command, then initializes a ConfigManager with the named
      /// configuration. A failed Init throws ApplicationException carrying LastError, after the
      /// refresh has already been sent, and the using block disposes the manager in both cases.
      /// </summary>
      public static void SendReloadMaintenanceWindowsCommand()
      {
         using (ConfigManager mm = new ConfigManager())
         {
            PolicyManager.SendRefreshPoliciesCommand(null);

            if (!mm.Init("mmserver-cfg", true))
            {
               throw new ApplicationException(mm.LastError);
            }
         }
      }
   }
}
