/*
 * Carries the caller's identity, access scope and global-admin flag into data queries;
 * QueryListParameters adds paging values, and EntityFilter names one entity by type and id.
 */
using System;
using System.Linq.Expressions;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.DataAccess.EA.Database;
using Evtaria.Models.Profiles;

namespace Evtaria.DataAccess.EA
{
    public class EntityFilter
    {
        public EntityTypes Type { get; set; }
        public int Id { get; set; }
    }

    public class QueryParameters
    {
        public QueryParameters(UserInfo userInfo, Models.AccessControl.ScopeTypes scope, bool isGSA)
        {
            Scope = scope;
            User = userInfo;
            IsGlobalAdmin = isGSA;
        }

        public QueryParameters(QueryParameters queryParams) : this(queryParams.User, queryParams.Scope, queryParams.IsGlobalAdmin) { }

        public Models.AccessControl.ScopeTypes Scope { get; set; }
        public UserInfo User { get; set; }
        /// <summary>
        /// 0 when User is null or is not a UserBasicInfo.
        /// </summary>
        public int UserId => (User as UserBasicInfo)?.Id ?? 0;
        public bool IsGlobalAdmin { get; set; }
    }

    public class QueryListParameters : QueryParameters
    {
        public QueryListParameters(UserInfo userInfo, Models.AccessControl.ScopeTypes scope, bool isGSA) : base(userInfo, scope, isGSA)
        {
        }

        /// <summary>
        /// Copies user, scope and admin flag only; Skip and Take start null.
        /// </summary>
        public QueryListParameters(QueryListParameters queryParams) : base(queryParams) { }

        public int? Skip { get; set; }
        public int? Take { get; set; }
    }
}
