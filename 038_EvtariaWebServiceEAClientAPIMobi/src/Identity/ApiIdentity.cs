using System.Security.Claims;

namespace Evtaria.WebService.EAClientAPI.Mobile.Identity
{
	/// <summary>
	/// The identity that <see cref="OverrideIdentityAttribute"/> gives every request: the profile
	/// named by the setting "mapi:OverrideIdentityID".
	/// </summary>
	public class ApiIdentity : ClaimsIdentity
	{
		public ApiIdentity()
			: base(new[] { new Claim("sub", ApplicationSettings.OverrideIdentityID.ToString()) }, "Override")
		{
			Id = ApplicationSettings.OverrideIdentityID;
		}

		public int Id { get; private set; }
	}
}
