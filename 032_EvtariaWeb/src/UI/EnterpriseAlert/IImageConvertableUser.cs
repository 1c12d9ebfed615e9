/*
 * User that can be drawn as an icon: name, role icon base name and presence state, plus Image
 * controls or image URLs at a chosen IconSize, with or without a shadow.
 */
using System.Web.UI.WebControls;
using Evtaria.Common.Definitions.EnterpriseAlert;

namespace Evtaria.Web.UI.EnterpriseAlert
{
    public interface IImageConvertableUser
    {
        string Name { get; }
        string RoleIconBaseName { get; }
        UserPresenceStates PresenceState { get; }

        Image GetUserImage(IconSize iconSize);
        Image GetUserImage(IconSize iconSize, bool bShadow);

        string GetUserImageUrl(IconSize iconSize);
        string GetUserImageUrl(IconSize iconSize, bool bShadow);
    }
}
