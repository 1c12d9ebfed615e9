/*
 * Option codes for REST API clients and event parameters; only the client options are [Flags].
 */
using System;

namespace Evtaria.Models.RestAPI
{
	[Flags]
    public enum RestAPIClientOptions
    {
        None = 0,
        OutboundWebHookEnabled = 1
    }

    public enum RestAPIEventParameterOptions
    {
        None = 0,
        IsExternalID = 1
    }
}
