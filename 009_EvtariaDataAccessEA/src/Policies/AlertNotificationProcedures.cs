using System.Linq;

namespace Evtaria.DataAccess.EA.Policies
{
	/// <summary>
	/// Implicit values from 0, so insert new members only at the end.
	/// </summary>
	public enum AlertNotificationProcedures
	{
		Unknown,
		User,
		/// <summary>
		/// Notify an address like http://host.example
		/// </summary>
		Address,
		/// <summary>
		/// Notify an event is thrown to another site (and from there call an action)
		/// </summary>
		Escalation,
		/// <summary>
		/// Notify an event is thrown to all escalation chains and user groups of the scoped site
		/// </summary>
		/// <remarks>
		/// Currently there is a bug in the addressing dialog, the 'all sites' option does not contain user groups.
		/// </remarks>
		Broadcast
	}
}
