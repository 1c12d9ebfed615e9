using Evtaria.Modules.PushNotifications.Services;
using Newtonsoft.Json;

namespace Evtaria.Modules.PushNotifications.Protocols.GCM
{
	/// <summary>
	/// The push data of the second Android app, which also reads the push type.
	/// </summary>
	public class AndroidPushInfo : GCMPayloadData
	{
		[JsonProperty("type")]
		public int Type { get; set; }

		public static new AndroidPushInfo FromPushData(PushData pushData, int nMaxSubjectLength, int nMaxTextLength)
		{
			var pushInfo = Fill(new AndroidPushInfo(), pushData, nMaxSubjectLength, nMaxTextLength);
			pushInfo.Type = (int)pushData.PushType;
			return pushInfo;
		}
	}
}
