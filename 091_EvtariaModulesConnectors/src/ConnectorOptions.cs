using System;

namespace Evtaria.Modules.Connectors
{
	/// <summary>
	/// Reflects additional connector options.
	/// </summary>
	[Flags]
	public enum ConnectorOptions
	{
		/// <summary>
		/// No specific options.
		/// </summary>
		None = 0,

		/// <summary>
		/// Connector constructs a <see cref="Evtaria.Models.Events.EventParameterCollection"/> itself
		/// based on the received message.
		/// </summary>
		/// <remarks>
		/// This is enforced for SCOM Alert connectors, which allow setting up additionally entered properties
		/// as event parameters.
		/// 
		/// The connector fills the additionally entered properties of that specific alert as parameters into
		/// the <see cref="Evtaria.Models.Events.EventParameterCollection"/>.
		/// </remarks>
		DynamicEventParameters = 0x01,
		/// <summary>
		/// Connector takes the responses to the alerts it raised back to its system.
		/// </summary>
		AcceptsResponseBack = 0x02,
	}
}
