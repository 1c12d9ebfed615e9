/*
 * Minimal view of a user that exposes only its UserStatus.
 */
using Evtaria.Common.Definitions;

namespace Evtaria.Web.UI.EnterpriseAlert
{
    public interface IStatusUser
    {
        UserStatus Status { get; }
    }
}
