using System;

namespace Evtaria.Common.Definitions.EnterpriseAlert
{
	/// <summary>
	/// EA item status definition.
	/// </summary>
	[Flags]
	public enum SubscriptionUserStatus
	{
		/// <summary>
		/// Each member is a single bit, so a status can combine several, such as Online |
		/// Synchronized = 0x9. Test with HasFlag or a mask rather than equality.
		/// </summary>
		None = 0x0,

		/// <summary>
		/// Subscription is active and user is logged in.
		/// </summary>
		Online = 0x1,

		/// <summary>
		/// Alerting is disabled by the administrator of the destination.
		/// </summary>
		AlertingUnavailable = 0x2,

		/// <summary>
		/// User is marked inactive in EA.
		/// </summary>
		Inactive = 0x4,

		/// <summary>
		/// User is synchronized from Active Directory.
		/// </summary>
		Synchronized = 0x8,

		/// <summary>
		/// This subscription is for internal use only.
		/// </summary>
		Internal = 0x10
    }

	/// <summary>
	/// Flags about user's subscription.
	/// </summary>
	[Flags]
	public enum SubscriptionOptions
	{
		/// <summary>
		/// Zero means no option is set. Any new option must take the next unused power of two.
		/// </summary>
		None = 0x0,

		/// <summary>
		/// Subscription Id does not match user Id. Status: Internal
		/// </summary>
		SubscribedByOtherUser = 0x1
    }
}
