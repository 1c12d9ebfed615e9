using System;

namespace Evtaria.DataAccess.EA.Media
{
	/// <summary>
	/// Overlapping bits: UseDeviceId (3) and Custom (5) both include Readonly (1).
	/// </summary>
	[Flags()]
	public enum MediaTypeManifestOptions
	{
		None = 0,
		Readonly = 1,
		UseDeviceId = 3,
		Custom = 5,
		ForInformationalUse = 8,
		ForSms = 16,
		Checked = 32,
		// Who may change the address: the AD synchronization and the portal (Evtaria server) user.
		AD_Writable = 64,
		ES_Writable = 128,
		SyncWithADNotification = 256,
		NagNotification = 512,
		ShowAddressOnProfile = 1024,
		EditableAddressOnProfile = 2048
	}
}
