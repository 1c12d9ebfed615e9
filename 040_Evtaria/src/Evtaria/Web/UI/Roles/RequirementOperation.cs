/*
 * How requirements combine: And (0, the default) or Or (1).
 */
namespace Evtaria.Web.UI.Roles
{
    public enum RequirementOperation
    {
        And = 0,
        Or = 1,
    }
}
