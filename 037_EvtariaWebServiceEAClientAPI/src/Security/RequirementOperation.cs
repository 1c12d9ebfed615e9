/*
 * Enum with two values, And and Or, numbered 0 and 1 by default.
 */
namespace Evtaria.WebService.EAClientAPI.Security
{
    public enum RequirementOperation
    {
        And,
        Or
    }
}
