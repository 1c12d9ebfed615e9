using System.Linq;
using Evtaria.Models.CloudTeams;

namespace Evtaria.Modules.ChannelHost.CloudBridge
{
	/// <summary>
	/// Pairs a received team alert with its count of required acknowledgements, which stays zero
	/// until assigned.
	/// </summary>
	internal class CloudTeamAlertInfoEx
	{
		/// <summary>
		/// The CloudTeamAlert received from the API
		/// </summary>
		public CloudTeamAlertInfo CloudTeamAlert { get; set; }

		/// <summary>
		/// The number of JALROLIO alerts where acknowledgement is required
		/// </summary>
		public int RequiredAcknowledgements{ get; set; } = 0;
	}
}
