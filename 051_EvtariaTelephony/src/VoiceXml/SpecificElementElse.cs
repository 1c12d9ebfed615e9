namespace Evtaria.Telephony.VoiceXml
{
	/// <summary>
	/// Specifies the else voicexml command element. If else subelement has been found
	/// via conditional if element, the first else element is processed.
	/// </summary>
	public class SpecificElementElse : SpecificElement
	{
		/// <summary>
		/// Carries no data. Branch selection happens elsewhere.
		/// </summary>
		public SpecificElementElse() 
			: base(SpecificElement.Types.ELSE)
		{
		}
	}
}
