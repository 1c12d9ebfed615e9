/*
 * Extends the base membership provider with EnterpriseAlert user data. It parses strings into a
 * UserPresenceStates value and a media-chain array. It produces Image controls for a user and for
 * a user's status and role at a given IconSize, and lists or finds IImageConvertableUser objects.
 */
using System.Web.UI.WebControls;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.Common.Definitions;
using Evtaria.Web.UI.EnterpriseAlert;
using Evtaria.Web.UI;

namespace Evtaria.Web.Security.EnterpriseAlert
{
    public interface IMembershipProvider : Evtaria.Web.Security.IMembershipProvider
    {
        UserPresenceStates GetUserPresenceState(string strPresenceState);
        string[] GetUserMediaChain(string strMediaChain);        

        Image GetUserImage(IImageConvertableUser user, IconSize iconSize, bool bShadow);        
        IImageConvertableUser[] GetAllMMUsers();
        IImageConvertableUser GetMMUserByName(string strName);
        Image GetUserStatusImage(IStatusUser user, IImageConvertableUser userImgRole, IconSize iconSize, bool bSwapIcons, bool bShadow);
    }
}
