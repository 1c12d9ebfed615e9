using System.Collections.Generic;

namespace Evtaria.WebService.EAClientAPI.Mobile.Identity
{
	/// <summary>
	/// The claim types <see cref="UserService"/> reads, each list checked till the first match.
	/// </summary>
	public class UserServiceOptions
	{
		public IEnumerable<string> ClaimsForADDistinguishedName { get; set; }

		public IEnumerable<string> ClaimsForADObjectGuid { get; set; }

		public IEnumerable<string> ClaimsForEmail { get; set; }

		public IEnumerable<string> ClaimsForProfileID { get; set; }

		public IEnumerable<string> ClaimsForProfileName { get; set; }
	}
}
