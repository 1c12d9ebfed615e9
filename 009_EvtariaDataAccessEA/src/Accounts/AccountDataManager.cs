/*
 * Looks up accounts of four kinds (profiles, service teams, feeds and schedules) by name and
 * merges them into one list of AccountInfo summaries. Each public method opens one data context
 * and hands it to all four per-kind queries, so every search runs in that single context. The
 * queries are chained in a fixed order: profiles, then teams, feeds and schedules.
 */
using Evtaria.DataAccess.EA.Database;
using System.Collections.Generic;
using System.Linq;

namespace Evtaria.DataAccess.EA.Accounts
{
  public class AccountInfo
  {
    public int ID { get; set; }
    public AccountTypes AccountType { get; set; }
    public int? ItemType { get; set; }
    public string Name { get; set; }
    public string FullName { get; set; }

    /// <summary>
    /// Joins the numeric value of AccountType with ID, so an AccountType of 2 and an ID of 15 give
    /// "2_15". Equal IDs from different account kinds therefore still give different keys.
    /// </summary>
    public string UniqueID
    {
      get
      {
        return string.Format("{0}_{1}", (int)AccountType, ID);
      }
    }

    string m_strDisplayName = null;
    /// <summary>
    /// A value that has been set takes priority. While the stored value is null, the getter falls
    /// back to FullName, or to Name when FullName is null or empty. Setting null brings the
    /// fallback back.
    /// </summary>
    public string DisplayName
    {
      get
      {
        if (null==m_strDisplayName)
        {
          if (string.IsNullOrEmpty(FullName))
          {
            return Name;
          }
          return FullName;
        }

        return m_strDisplayName;
      }

      set
      {
        m_strDisplayName = value;
      }
    }


    public override string ToString()
    {
      // A null FullName prints as empty parentheses, for example "7:jdoe ()".
      return string.Format("{0}:{1} ({2})", ID, Name, FullName==null ? "" : FullName);
    }
  }

  public class AccountDataManager : BaseDataManager
  {
    public static List<AccountInfo> GetBasicMatchingInfos(string strName)
    {
      using (MMEADataContext context = GetDataContext())
      {
        // ToList runs inside the using block, so the concatenated results are read before the
        // context is disposed.
        return Profiles.ProfileDataManager.GetBasicMatchingProfileInfos(context, strName)
                .Concat(Teams.ServiceTeamDataManager.GetBasicMatchingTeamInfos(context, strName))
                .Concat(Feeds.FeedDataManager.GetBasicMatchingFeedInfos(context, strName))
                .Concat (Schedules.ScheduleDataManager.GetBasicMatchingScheduleInfos(context,strName))
                .ToList();
      }
    }

    public static bool Exists (string strName)
    {
      using (MMEADataContext context = GetDataContext ())
      {
                // Returns true when any of the four kinds has at least one match for the name.
                return Profiles.ProfileDataManager.GetBasicMatchingProfileInfos(context, strName)
                .Concat(Teams.ServiceTeamDataManager.GetBasicMatchingTeamInfos(context, strName))
                .Concat(Feeds.FeedDataManager.GetBasicMatchingFeedInfos(context, strName))
                .Concat(Schedules.ScheduleDataManager.GetBasicMatchingScheduleInfos(context, strName))
                .Any ();
      }
    }

    public static List<AccountInfo> GetBasicInfosStartingWith(string strName, int? nSkip = default, int? nTake = default)
    {
      using (MMEADataContext context = GetDataContext())
      {
                // nSkip and nTake go unchanged to each of the four sources. They are not applied
                // to the combined list, so paging happens per kind.
                return Profiles.ProfileDataManager.GetBasicProfileInfosStartingWith(context, strName, nSkip, nTake)
                .Concat(Teams.ServiceTeamDataManager.GetBasicTeamInfosStartingWith(context, strName, nSkip, nTake))
                .Concat(Feeds.FeedDataManager.GetBasicFeedInfosStartingWith(context, strName, nSkip, nTake))
                .Concat(Schedules.ScheduleDataManager.GetBasicScheduleInfosStartingWith(context, strName, nSkip, nTake))
        .ToList();
      }
    }
  }
}
