/*
 * Pairs a permission type with the scope it applies in. ToString gives text such as "Type: X;
 * Scope: Y" for display or logs.
 */
using System;
using Evtaria.Models.AccessControl;

namespace Evtaria.Web.UI.Roles
{
    public class PermissionRequirement
    {
        public PermissionTypes Type { get; set; }
        public ScopeTypes Scope { get; set; }

        public PermissionRequirement() {}

        public PermissionRequirement(PermissionTypes type, ScopeTypes scope)
        {
            Type = type;
            Scope = scope;
        }

        public override string ToString()
        {
            return String.Format("Type: {0}; Scope: {1}", Type, Scope);
        }
    }
}
