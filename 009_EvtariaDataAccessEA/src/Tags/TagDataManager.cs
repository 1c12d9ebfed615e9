using System.Collections.Generic;
using System.Linq;
using Evtaria.Common.Text;
using Evtaria.DataAccess.EA.Database;
using Evtaria.Models.AccessControl;
using Evtaria.Models.Tags;
using static Evtaria.DataAccess.EA.Teams.ServiceTeamDataManager;
using Evtaria.DataAccess.EA.Policies;

namespace Evtaria.DataAccess.EA.Tags
{
	public class TagDataManager : BaseDataManager
	{
		/// <summary>
		/// Gets the tags.
		/// </summary>
		/// <returns></returns>
		internal static IEnumerable<Tag> GetTags(TagTypes type)
		{
            using (var context = GetDataContext())
			{
                // The list copy runs the query before the context is disposed; returning the query
                // itself would fail on first enumeration.
                IEnumerable<Tag> tags = context.Tags.Where(t => t.Type == (int)type);
                return new List<Tag>(tags);
			}
		}

        /// <summary>
		/// Check if tag exists
		/// </summary>
		/// <param name="strTag"></param>
		/// <returns></returns>
		public static bool TagExists(string strTag, TagTypes type)
		{
			using (MMEADataContext context = GetDataContext())
			{
				return context.Tags.Where(t => t.Type == (int)type && t.Name.Equals(strTag)).Any();
			}
		}

		/// <summary>
		/// Returns an unexecuted query bound to the caller's context, so the caller must enumerate
		/// it before disposing that context.
		/// </summary>
		internal static IQueryable<Tag> GetTags(MMEADataContext dataContext, TagTypes type)
        {
            if(dataContext == null)
            {
                throw new System.ArgumentNullException("Can't get tags. The data context is null.");
            }

            return dataContext.Tags.Where(t => t.Type == (int)type);
        }

        internal static int InsertTag(string strName, TagTypes type)
        {
            return InsertTag(strName, type, 0);
        }

		/// <summary>
		/// Inserts the tag.
		/// </summary>
		/// <param name="strName">Name of the tag.</param>
		/// <param name="type">Type of the tag.</param>
		/// <param name="nOptions">Options of the tag.</param>
		/// <returns></returns>
		internal static int InsertTag(string strName, TagTypes type, int nOptions)
		{
            if(string.IsNullOrEmpty(strName))
            {
                // An empty name is rejected too, even though the exception type suggests only
                // null.
                throw new System.ArgumentNullException("Can't insert tag. The tag name is null or empty.");
            }

			using (MMEADataContext context = GetDataContext())
			{
				// The name is trimmed but not cut to 50 characters here, unlike GetOrCreateTag.
				var tag = new Tag
				{
					Name = strName.Trim(),
					Type = (int)type,
                    Options = nOptions
				};
				context.Tags.InsertOnSubmit(tag);
				context.SubmitChanges();
				// ID is filled in by SubmitChanges, so it must be read after the submit.
				return tag.ID;
			}
		}

		/// <summary>
		/// Nothing is submitted here; a new tag exists in the database only once the caller submits
		/// this context.
		/// </summary>
		internal static Tag GetOrCreateTag(MMEADataContext context, string strTagName, TagTypes type)
		{
			if (string.IsNullOrEmpty(strTagName))
			{
				throw new System.ArgumentNullException("strTagName");
			}

			// Trim and truncate before the lookup so an existing tag matches, e.g. "  ops " finds
			// the tag "ops".
			strTagName = strTagName.Trim();
			//Only supporting up to 50 chars
			if (strTagName.Length > 50)
			{
				strTagName = Common.Text.StringHelper.SafeSubstring(strTagName, 0, 50);
			}

			// A tag inserted earlier on this context but not yet submitted is not found by this
			// query, so two calls with one new name before submit queue two inserts.
			Tag tag = context.Tags.Where(t => t.Type == (int)type && t.Name.Equals(strTagName)).FirstOrDefault();
			if (tag == null)
			{
				tag = new Tag
				{
					Name = strTagName,
					Type = (int)type,
                    Options = 0
				};
				context.Tags.InsertOnSubmit(tag);
			}

			return tag;
		}

		/// <summary>
		/// Deletes a tag.
		/// </summary>
		/// <param name="context">The database context.</param>
		/// <param name="iTagID">The id of the tag to be deleted.</param>
		internal static void DeleteTag(MMEADataContext context, int iTagID)
		{
            // A missing ID is ignored; the delete happens only when the caller submits the
            // context.
            Tag tag = context.Tags.Where(q => q.ID == iTagID).FirstOrDefault();
			if (tag != null)
			{
				context.Tags.DeleteOnSubmit(tag);
			}
		}


		/// <summary>
		/// Gets the tag names used in teams or policies.
		/// </summary>
		/// <returns></returns>
		public static string[] GetTagNamesUsedInTeamsOrPolicies(int userId, ScopeTypes scopeTeams, ScopeTypes scopePolicies, bool isGSA, string prefix, int? take)
		{
			// The query runs with 180 passed as the last argument to ExecuteNonTableLocking.
			return ExecuteNonTableLocking(context =>
			{
                //get tags assigned to teams
                IQueryable<Tag> tags = GetTeamsQuery(context, userId, scopeTeams, isGSA).SelectMany(t => t.TeamTags)
                    .Select(tt => tt.Tag);

                //union tags assigned to the policies
				tags = tags.Union(
                        PolicyDataManager.GetPoliciesQuery(context, userId, scopePolicies, isGSA).SelectMany(p => p.PolicyTags)
                            .Select(pt => pt.Tag));

                //apply prefix, if available
				if (!string.IsNullOrEmpty(prefix))
				{
                    // Prefix matching ignores case, e.g. prefix "DB" matches "db-primary".
                    tags = tags.Where(t => t.Name.ToLower().StartsWith(prefix.ToLower()));
				}

                //order by name
                IQueryable<string> tagNames = tags.Select(t => t.Name).Distinct().OrderBy(n => n);

                //apply take, if set
				if (take.HasValue)
				{
					// Take is applied after the ordering and distinct step, so the number of names
					// returned is at most take.
					tagNames = tagNames.Take(take.Value);
				}

				return tagNames.ToArray<string>();
			}, 180);
		}

		/// <summary>
		/// Trims the tags.
		/// </summary>
		/// <param name="tags">The tags.</param>
		/// <returns></returns>
		public static List<string> TrimTags(IEnumerable<string> tags)
		{
			var filteredTags = new List<string>();
			// A null sequence throws; blank or whitespace-only entries are dropped, and duplicates
			// are kept.
			foreach (string tag in tags)
			{
				if (!string.IsNullOrWhiteSpace(tag))
				{
					filteredTags.Add(tag.Trim());
				}
			}
			return filteredTags;
		}
	}
}
