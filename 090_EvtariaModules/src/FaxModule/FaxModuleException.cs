/*
 * Fax-specific ModuleException, thrown for example when a fax document gets an empty recipient or
 * path.
 */
using System;

namespace Evtaria.Modules.FaxModule
{
	public class FaxModuleException : ModuleException
	{
		public FaxModuleException(string message) : base(message)
		{
		}

		public FaxModuleException(string message, Exception innerException) : base(message, innerException)
		{
		}
	}
}
