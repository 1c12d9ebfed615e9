/*
 * A ModuleException subtype, constructed either without arguments or with a message passed to the
 * base.
 */
using System.ServiceModel;

namespace Evtaria.Modules
{
	public class LicenseRestrictionException : ModuleException
	{
		public LicenseRestrictionException()
		{
		}

		public LicenseRestrictionException(string strMessage) : base(strMessage)
		{
		}
	}
}
