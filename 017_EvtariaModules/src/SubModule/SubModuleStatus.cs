/*
 * Health code and optional description that a sub-module reports; Serializable so it can be passed
 * by value.
 */
using System;

namespace Evtaria.Modules.SubModule
{
	[Serializable]
	public class SubModuleStatus
	{
		public ServiceHealths StatusCode { get; set; }
		public string Description { get; set; }

		public SubModuleStatus()
		{
		}

		public SubModuleStatus(ServiceHealths statusCode, string description = null)
		{
			StatusCode = statusCode;
			Description = description;
		}
	}
}
