using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Evtaria.Models.AccessControl;
using Evtaria.Web.UI.Menu;
using Evtaria.Web.UI.Roles;
using Xunit;

namespace BackEnd.Tests.Portal
{
    /// <summary>
    /// The menu shows a page only to a user whose role grants what the page's entry asks for: the
    /// permission at one of the scopes it names, or one of several permissions where the entry
    /// asks for either. Grants are the rows of a role as the database holds them: a permission and
    /// one scope.
    /// </summary>
    public class MenuPermissionTests
    {
        private static PermissionInfo Grant(PermissionTypes permission, ScopeTypes scope)
        {
            return new PermissionInfo { PermissionID = (int)permission, Scope = (int)scope };
        }

        /// <summary>
        /// The menu's own table of what each page asks for, checked the way the menu checks it.
        /// </summary>
        private static IEnumerable<KeyValuePair<string, object>> Requirements()
        {
            var table = (IEnumerable)typeof(MenuManager).GetField("MenuPermissionRequirements", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            foreach (object requirement in table)
                yield return new KeyValuePair<string, object>((string)requirement.GetType().GetProperty("Page").GetValue(requirement), requirement);
        }

        private static bool Shown(string strPage, params PermissionInfo[] grants)
        {
            object requirement = Requirements().Single(r => r.Key == strPage).Value;
            var required = (PermissionRequirement[])requirement.GetType().GetProperty("RequiredPermissions").GetValue(requirement);
            var operation = (RequirementOperation)requirement.GetType().GetProperty("Operation").GetValue(requirement);
            return RoleManager.ValidatePermissions(grants, required, operation);
        }

        [Fact]
        public void APageIsShownForItsPermissionAtAScopeItNames()
        {
            Assert.True(Shown("AlertCenter.aspx", Grant(PermissionTypes.ViewAlert, ScopeTypes.Tenant)));
            Assert.True(Shown("Users.aspx", Grant(PermissionTypes.EditUser, ScopeTypes.Owner)));
            Assert.True(Shown("Tenants.aspx", Grant(PermissionTypes.EditTenants, ScopeTypes.System)));
            // an administrator's System grant holds every tenant
            Assert.True(Shown("AlertCenter.aspx", Grant(PermissionTypes.ViewAlert, ScopeTypes.System)));

            // another permission, no scope, or a scope the entry does not name hide it
            Assert.False(Shown("AlertCenter.aspx", Grant(PermissionTypes.ViewPolicy, ScopeTypes.Tenant)));
            Assert.False(Shown("AlertCenter.aspx", Grant(PermissionTypes.ViewAlert, ScopeTypes.No)));
            Assert.False(Shown("AlertCenter.aspx"));
            Assert.False(Shown("Tenants.aspx", Grant(PermissionTypes.EditTenants, ScopeTypes.Tenant)));
        }

        [Fact]
        public void AnEntryAskingForEitherPermissionIsShownForOneOfThem()
        {
            Assert.True(Shown("ConfigAD.aspx", Grant(PermissionTypes.ImportAD, ScopeTypes.System)));
            Assert.True(Shown("ConfigAD.aspx", Grant(PermissionTypes.EditADMappings, ScopeTypes.System)));
            Assert.False(Shown("ConfigAD.aspx", Grant(PermissionTypes.ViewSystemLog, ScopeTypes.System)));

            Assert.True(Shown("PostShiftReport.aspx", Grant(PermissionTypes.SubscribePostSiftReport, ScopeTypes.Self)));
        }

        [Fact]
        public void EveryEntryAsksForAScopeARoleCanHold()
        {
            foreach (var entry in Requirements())
            {
                var required = (PermissionRequirement[])entry.Value.GetType().GetProperty("RequiredPermissions").GetValue(entry.Value);
                foreach (PermissionRequirement requirement in required)
                    Assert.True((requirement.Scope & RoleManager.ANY_POSITIVE_SCOPE) != 0, entry.Key + " asks for " + requirement.Scope);
            }
        }
    }
}
