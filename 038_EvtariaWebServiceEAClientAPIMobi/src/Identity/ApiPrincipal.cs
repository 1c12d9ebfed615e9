using System.Security.Claims;
using System.Security.Principal;
using Evtaria.Models.Profiles;

namespace Evtaria.WebService.EAClientAPI.Mobile.Identity
{
	/// <summary>
	/// The signed-in identity together with the profile it was resolved to.
	/// </summary>
	public class ApiPrincipal : ClaimsPrincipal
	{
		public ApiPrincipal(IIdentity identity, UserInfo user)
			: base(identity)
		{
			User = user;
		}

		public UserInfo User { get; private set; }
	}
}
