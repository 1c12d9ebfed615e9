using Evtaria.Common;

namespace Evtaria.Web.UI.Controls.DropDownAccountSelector
{
    /// <summary>
    /// None is 0, the value an unassigned field holds, distinct from AllTeams and PublicTeams.
    /// </summary>
    public enum ExtraInfoTypes
    {
        None = 0,

        /// <summary>
        /// English: Verifies that the user either has no service team at all or can see all existing teams due to a particular role assigned to him.
        /// </summary>
        AllTeams = 1,

        PublicTeams = 2,
    }
}
