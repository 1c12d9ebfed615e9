/*
 * Exception for service-level failures in the connector that can carry a service status string
 * alongside the message and inner exception.
 */
using System;
using System.Reflection;

namespace Evtaria.Modules.SnmpConnector.Exceptions
{
	public sealed class ServiceException : ModuleException
	{
		#region ctor

		public ServiceException()
		{
			// Source is set to the reflected name of the running constructor, not to the name of
			// the method that threw.
			Source = MethodBase.GetCurrentMethod().Name;
		}

		public ServiceException(string strMessage)
			: base(strMessage)
		{
			Source = MethodBase.GetCurrentMethod().Name;
		}

		public ServiceException(string strMessage, Exception innerException)
			: base(strMessage, innerException)
		{
		}

		/// <summary>
		/// Only this overload fills ServiceStatus; the other constructors leave it null.
		/// </summary>
		public ServiceException(string strMessage, string strServiceStatus, Exception innerException)
			: base(strMessage, innerException)
		{
			ServiceStatus = strServiceStatus;
			Source = MethodBase.GetCurrentMethod().Name;
		}

		public string ServiceStatus { get; private set; }

		#endregion
	}
}
