using System;

namespace Evtaria.Common.Definitions.EnterpriseAlert
{
	/// <summary>
	/// Values are bit flags that can be combined. Stored or transmitted values depend on these
	/// exact numbers, so existing members must not be renumbered.
	/// </summary>
	[Flags]
	public enum TeamOptions
	{
		None = 0x0,

		/// <summary>
		///	Given at query time only, meaning this team was synced just recently. So it should be selected as next sync entry.
		/// </summary>
		AD_NewSynchronizedGroup = 0x1,

		/// <summary>
		///	Seen by WS-Base before only. Only then for LDAP sync
		/// </summary>
		AD_UpdateSynchronizedGroup = 0x2,

		/// <summary>
		/// These options are independent bits; a team with broadcast and rotation set holds 0x18.
		/// </summary>
		AD_Synchronized = 0x4,
		DefaultBehavior_Broadcast = 0x8,
		RotateMemberOrderOnEscalation = 0x10,
		HideUserNameInWhosOnCall = 0x20,
		HideTeamManagersInWhosOnCall = 0x40,

		/// <summary>
		/// Location: SyncDestinationsCache, UpdateTeamMembersInfo
		/// It will not update TeamName (DB) if this flag is set.
		/// </summary>
		AD_SyncedTeamNameEdited = 0x80,

		/// <summary>
		/// Location: SyncDestinationsCache, UpdateTeamMembersInfo
		/// It will not update TeamDescription (DB) if this flag is set.
		/// </summary>
		AD_SyncedTeamDescriptionEdited = 0x100
	}
}
