/*
 * Defines the module exception that the SNMP connector sub service raises when initialization or
 * shutdown fails with a non-SNMP exception; the constructors that take a message also set Source.
 */
using System;
using System.Reflection;
using Evtaria.Modules;

namespace Evtaria.Modules.SnmpConnector.Exceptions
{
	/// <summary>
	/// ConnectorException module exception thrown only by the ConnectorSubService class.
	/// </summary>
	public sealed class ConnectorException : ModuleException
	{
		public ConnectorException()
		{
		}

		public ConnectorException(string strMessage) : base(strMessage)
		{
			// GetCurrentMethod here returns this constructor, so Source is set to ".ctor".
			Source = (MethodBase.GetCurrentMethod()).Name;
		}

		public ConnectorException(string strMessage, Exception innerException) : base(strMessage, innerException)
		{
			Source = (MethodBase.GetCurrentMethod()).Name;
		}
	}
}
