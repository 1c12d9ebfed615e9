/*
 * Extends RoleInfo with UI fields: an icon, a URL, the allowed actions and flags for custom and
 * default roles.
 */
using System.Collections.Generic;
using Evtaria.Models.AccessControl;

namespace Evtaria.Web.UI.Roles
{
    public class RoleData : RoleInfo
    {
        public string Icon { get; set; }
        public string Url { get; set; }
        public RoleActions AllowedActions { get; set; }
        /// <summary>
        /// Derived from Type on every read, so it cannot drift from the role type.
        /// </summary>
        public bool IsCustom { get { return Type == RoleTypes.Custom; } }
        public bool IsDefaultRole { get; set; }

        /// <summary>
        /// Copies the role fields and sets DefaultRole from the Options flag. A default role gets
        /// the icon "fingerprint_default" and any other role gets "fingerprint". Icon and
        /// IsDefaultRole are computed here; Url and AllowedActions are left at their defaults.
        /// </summary>
        public static RoleData CreateFromRole(RoleInfo role)
        {
            bool isDefault = role.Options.HasFlag(RoleOptions.DefaultRole);
            return new RoleData
                {
                    ID = role.ID,
                    Name = role.Name,
                    MemberCount = role.MemberCount,
                    Enabled = role.Enabled,
                    Icon = "fingerprint" + (isDefault ? "_default" : ""),
                    Type = role.Type,
                    IsDefaultRole = isDefault,
                    Options = role.Options
                };
        }

        /// <summary>
        /// Maps each role in order. A null sequence throws in the foreach.
        /// </summary>
        public static List<RoleData> CreateFromRole(IEnumerable<RoleInfo> roles)
        {
            var datas = new List<RoleData>();
            foreach (var role in roles)
            {
                datas.Add(CreateFromRole(role));
            }
            return datas;
        }
    }
}
