using System;
using System.Collections.Generic;
using System.Linq;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.DataAccess.EA.Database;

namespace Evtaria.DataAccess.EA
{
	/// <summary>
	/// Queries users, subscription users and teams as SystemObjectInfo, by name or full name. The
	/// queries are deferred and run on the context passed in.
	/// </summary>
	public class SystemObjectDataManager : BaseDataManager
	{
		public static IQueryable<SystemObjectInfo> QueryUsers(MMEADataContext context)
		{
			return from p in context.MMPROFILEs
				   select new SystemObjectInfo
				   {
					   ID = p.ID,
					   Name = p.PROFNAME,
					   FullName = p.ADRNAME,
					   DisplayName = (p.ADRNAME == null || p.ADRNAME == "") ? p.PROFNAME : p.ADRNAME,
					   SystemType = EntityTypes.User
				   };
		}

		public static IQueryable<SystemObjectInfo> QueryUsers(MMEADataContext context, string strSearchText, SearchTypes searchType)
		{
			return Filter(QueryUsers(context), new[] { strSearchText }, searchType);
		}

		public static IQueryable<SystemObjectInfo> QueryUsers(MMEADataContext context, string[] names, SearchTypes searchType)
		{
			return Filter(QueryUsers(context), names, searchType);
		}

		public static IQueryable<SystemObjectInfo> QuerySubscriptionUsers(MMEADataContext context)
		{
			return from s in context.SubscriptionUsers
				   select new SystemObjectInfo
				   {
					   ID = s.ID,
					   Name = s.UserName,
					   FullName = s.Name,
					   DisplayName = (s.Name == null || s.Name == "") ? s.UserName : s.Name,
					   SystemType = EntityTypes.SubscriptionUser
				   };
		}

		public static IQueryable<SystemObjectInfo> QuerySubscriptionUsers(MMEADataContext context, string strSearchText, SearchTypes searchType)
		{
			return Filter(QuerySubscriptionUsers(context), new[] { strSearchText }, searchType);
		}

		public static IQueryable<SystemObjectInfo> QuerySubscriptionUsers(MMEADataContext context, string[] names, SearchTypes searchType)
		{
			return Filter(QuerySubscriptionUsers(context), names, searchType);
		}

		public static IQueryable<SystemObjectInfo> QueryTeams(MMEADataContext context)
		{
			return from t in context.MMESCGROUPs
				   select new SystemObjectInfo
				   {
					   ID = t.ID,
					   Name = t.ESCGROUP,
					   FullName = t.ESCGROUP,
					   DisplayName = t.ESCGROUP,
					   SystemType = EntityTypes.Team
				   };
		}

		public static IQueryable<SystemObjectInfo> QueryTeams(MMEADataContext context, string strSearchText, SearchTypes searchType)
		{
			return Filter(QueryTeams(context), new[] { strSearchText }, searchType);
		}

		public static IQueryable<SystemObjectInfo> QueryTeams(MMEADataContext context, string[] names, SearchTypes searchType)
		{
			return Filter(QueryTeams(context), names, searchType);
		}

		public static IQueryable<SystemObjectInfo> OrderUsers(IQueryable<SystemObjectInfo> query)
		{
			return query.OrderBy(s => s.FullName).ThenBy(s => s.Name);
		}

		public static IQueryable<SystemObjectInfo> OrderSubscriptionUsers(IQueryable<SystemObjectInfo> query)
		{
			return query.OrderBy(s => s.FullName).ThenBy(s => s.Name);
		}

		public static IQueryable<SystemObjectInfo> OrderTeams(IQueryable<SystemObjectInfo> query)
		{
			return query.OrderBy(s => s.Name);
		}

		/// <summary>
		/// The names a search text stands for: the text itself and, for a shown name of the form
		/// "Full Name (name)", the name in brackets.
		/// </summary>
		public static string[] GetNamesToSearch(string strSearchText)
		{
			if (string.IsNullOrEmpty(strSearchText))
				return new string[0];

			var names = new List<string> { strSearchText };
			int nOpen = strSearchText.LastIndexOf(" (", StringComparison.Ordinal);
			if (nOpen > 0 && strSearchText.EndsWith(")"))
			{
				names.Add(strSearchText.Substring(0, nOpen));
				names.Add(strSearchText.Substring(nOpen + 2, strSearchText.Length - nOpen - 3));
			}
			return names.ToArray();
		}

		/// <summary>
		/// Objects that share a full name are shown as "Full Name (name)", so the entries of a
		/// list stay apart; all others keep their display name.
		/// </summary>
		public static void SetNameForDuplicateFullNames(List<SystemObjectInfo> objects)
		{
			foreach (var group in objects.Where(o => !string.IsNullOrEmpty(o.FullName)).GroupBy(o => o.FullName).Where(g => g.Count() > 1))
			{
				foreach (SystemObjectInfo obj in group)
					obj.DisplayName = string.Format("{0} ({1})", obj.FullName, obj.Name);
			}
		}

		/// <summary>
		/// Whether an object of the type (user, subscription user or team) has this name or
		/// full name.
		/// </summary>
		public static bool ObjectExists(string strName, EntityTypes type)
		{
			using (var context = GetDataContext())
			{
				switch (type)
				{
					case EntityTypes.Team:
						return QueryTeams(context, strName, SearchTypes.Equals).Any();
					case EntityTypes.SubscriptionUser:
						return QuerySubscriptionUsers(context, strName, SearchTypes.Equals).Any();
					default:
						return QueryUsers(context, strName, SearchTypes.Equals).Any();
				}
			}
		}

		public static bool NameExists(string strName)
		{
			return NameExists(strName, Evtaria.Xml.UserMessages.RecipientTypes.SubscriptionFeed, 0);
		}

		/// <summary>
		/// Whether another object of the recipient type has this name: a feed for
		/// SubscriptionFeed, else a user, subscription user or team. The object with the given
		/// ID is left out.
		/// </summary>
		public static bool NameExists(string strName, Evtaria.Xml.UserMessages.RecipientTypes type, int nExcludedID)
		{
			using (var context = GetDataContext())
			{
				if (type == Evtaria.Xml.UserMessages.RecipientTypes.SubscriptionFeed)
					return context.SubscriptionTags.Any(t => t.Name == strName && t.ID != nExcludedID);
				return QueryUsers(context, strName, SearchTypes.Equals).Concat(QuerySubscriptionUsers(context, strName, SearchTypes.Equals))
					.Concat(QueryTeams(context, strName, SearchTypes.Equals)).Any(o => o.ID != nExcludedID);
			}
		}

		private static IQueryable<SystemObjectInfo> Filter(IQueryable<SystemObjectInfo> query, string[] names, SearchTypes searchType)
		{
			if (names == null || names.Length == 0 || names.All(string.IsNullOrEmpty))
				return searchType == SearchTypes.Equals ? query.Where(q => false) : query;

			switch (searchType)
			{
				case SearchTypes.Equals:
					return query.Where(q => names.Contains(q.Name) || names.Contains(q.FullName));
				case SearchTypes.StartsWith:
					string strPrefix = names[0];
					return query.Where(q => q.Name.StartsWith(strPrefix) || q.FullName.StartsWith(strPrefix));
				default:
					string strText = names[0];
					return query.Where(q => q.Name.Contains(strText) || q.FullName.Contains(strText));
			}
		}
	}
}
