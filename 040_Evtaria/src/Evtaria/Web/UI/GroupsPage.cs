/*
 * Declares, on an abstract tabbed page base, one action value and two task values.
 */
namespace Evtaria.Web.UI
{

    public abstract class GroupsPage : TabbedBasePage
    {
        public enum Actions
        {
            AccountSelection,
        }

        public enum Tasks
        {
            AddGroupMember,
            AddGroupManager,
        }
    }
}
