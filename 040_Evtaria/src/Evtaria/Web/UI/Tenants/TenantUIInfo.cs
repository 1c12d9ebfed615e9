/*
 * View models for tenants and their entity assignments, with extension methods that copy a
 * TenantInfo into a TenantUIInfo. A copied tenant gets its type-derived flags automatically, while
 * edit permission, allowed actions and the icon keep their defaults until the caller sets them.
 */
using Evtaria.Models.Tenants;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Evtaria.Web.UI.Tenants
{
    public class TenantUIInfo : TenantInfo
    {
        public bool CanEdit { get; set; }

        public TenantActions AllowedActions { get; set; }

        /// <summary>
        /// Computed from Type on each read, so they follow any later change of Type and need no
        /// copying.
        /// </summary>
        public bool IsCustom { get { return this.Type == TenantTypes.Custom; } }

        public bool IsDefault { get { return this.Type == TenantTypes.BuildInDefault; } }

        public string Icon { get; set; } = "office_building";
    }

    public class TenantEntityUIInfo : TenantEntityInfo
    {
        public int EntityUniqueID { get; set; }

        public string IconUrl { get; set; }

        public string EditUrl { get; set; }

        public string EntityTypeName { get; set; }

        public string Description { get; set; }

        public string DisplayName { get; set; }

        public List<TenantEntityInfo> EntityTenants { get; set; }

        public bool TenantIsRequired { get; internal set; }

        /// <summary>
        /// Lets the object show its display name wherever it is turned into text; gives null if
        /// DisplayName is unset.
        /// </summary>
        public override string ToString()
        {
            return DisplayName;
        }
    }

    public static class TenantUIInfoExtensions
    {
        /// <summary>
        /// Copies only the listed base fields, leaving CanEdit and AllowedActions at their defaults
        /// and Icon at its initializer value; a null input gives null.
        /// </summary>
        public static TenantUIInfo ToTenantUIInfo(this TenantInfo info)
        {
            if (info == null)
                return null;

            return new TenantUIInfo
            {
                ID = info.ID,
                Name = info.Name,
                Description = info.Description,
                Type = info.Type,
                Enabled = info.Enabled,
                Options = info.Options
            };
        }

        /// <summary>
        /// A null sequence gives null rather than an empty list, and null elements map to null
        /// entries.
        /// </summary>
        public static List<TenantUIInfo> ToTenantUIInfos(this IEnumerable<TenantInfo> infos)
        {
            if (infos == null)
                return null;

            return infos.Select(d => d.ToTenantUIInfo()).ToList();
        }
    }
}
