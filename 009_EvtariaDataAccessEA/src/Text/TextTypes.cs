/*
 * Text kinds numbered implicitly from None at zero to Queue at three.
 */
using System.Collections.Generic;

namespace Evtaria.DataAccess.EA.Text
{
	public enum TextTypes
	{
		None,
		Service,
		EventProviderParameter,
		Queue
	}
}
