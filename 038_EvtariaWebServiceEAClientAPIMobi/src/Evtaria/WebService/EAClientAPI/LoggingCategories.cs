/*
 * Logging categories as distinct single-bit values, so several combine into one mask.
 */
using System.Runtime.CompilerServices;

namespace Evtaria.WebService.EAClientAPI
{
	internal enum LoggingCategories
	{
		Default			= 0,
		Auth			= 1 << 0,
		Requests		= 1 << 1,
		RequestBody		= 1 << 2,
		ResponseCaching	= 1 << 3,
	    IdentityServer  = 1 << 4,
	}

}
