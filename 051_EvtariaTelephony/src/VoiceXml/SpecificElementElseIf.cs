using System.Xml;
using System.Collections.Specialized;

namespace Evtaria.Telephony.VoiceXml
{
	/// <summary>
	/// Specifies the else if voicexml command element. If else subelement has been found
	/// via conditional if element, the first else element is processed.
	/// </summary>
	public class SpecificElementElseIf : SpecificElement
	{
		public string Condition { get; private set; }

        public SpecificElementElseIf() 
			: base(SpecificElement.Types.ELSEIF)
		{
		}

		/// <summary>
		/// Does not call base.Parse. The cond attribute is required, and reading it throws if it is
		/// missing.
		/// </summary>
		public override void Parse(XmlNode node, NameValueCollection variableScope)
		{
			this.Condition = node.Attributes["cond"].Value;
        }
	}
}
