/*
 * Extends RoleDetails with edit flags and a view of its permissions grouped by section.
 * CreateFromRoleDetails copies a details object field by field, then hands the copy to
 * RoleManager.SetPermissionNames.
 */
using System.Collections.Generic;
using System.Linq;
using Evtaria.Models.AccessControl;

namespace Evtaria.Web.UI.Roles
{
    public class RoleDetailsData : RoleDetails
    {
        private List<PermissionSectionInfo> _permissionSections;

        public bool CanEdit { get; set; }
        public bool CanEditMemberships { get; set; }
        public bool IsCustom { get { return Type == RoleTypes.Custom; } }
        /// <summary>
        /// Built on first read and then cached: one section for each distinct Section value, with
        /// its permission IDs sorted by Order. For example, permissions (A, order 2, ID 7), (B, 1,
        /// 4) and (A, 1, 9) give A = [9, 7] and B = [4]. When Permissions is null, the field is
        /// returned as is. Later changes to Permissions are not reflected once the cache is built,
        /// unless the setter replaces it.
        /// </summary>
        public List<PermissionSectionInfo> PermissionSections
        {
            get
            {
                if (_permissionSections == null && Permissions != null)
                {
                    _permissionSections = new List<PermissionSectionInfo>();
                    foreach (var sect in Permissions.Select(p => p.Section).Distinct())
                    {
                        var psect = new PermissionSectionInfo
                            {
                                SectionType = sect,
                                SectionName = sect.ToString(),
                                PermissionIDs = Permissions.Where(p => p.Section == sect).OrderBy(p => p.Order).Select(p => p.PermissionID).ToList()
                            };
                        _permissionSections.Add(psect);
                    }
                }
                return _permissionSections;
            }
            set
            {
                _permissionSections = value;
            }
        }

        /// <summary>
        /// SetPermissionNames runs on the finished copy, so it receives the copied Permissions
        /// list.
        /// </summary>
        public static RoleDetailsData CreateFromRoleDetails(RoleDetails details)
        {
            var data = new RoleDetailsData
                {
                    ID = details.ID,
                    Name = details.Name,
                    Description = details.Description,
                    Type = details.Type,
                    Enabled = details.Enabled,
                    Options = details.Options,
                    Members = details.Members,
                    MemberCount = details.MemberCount,
                    Permissions = details.Permissions
                };
            RoleManager.SetPermissionNames(data);
            return data;
        }

        /// <summary>
        /// Converts each item in order. A null sequence throws in the foreach.
        /// </summary>
        public static List<RoleDetailsData> CreateFromRoleDetails(IEnumerable<RoleDetails> details)
        {
            var list = new List<RoleDetailsData>();
            foreach (var role in details)
            {
                list.Add(CreateFromRoleDetails(role));
            }
            return list;
        }
    }
}
