using System.Xml;
using System.Collections.Specialized;

namespace Evtaria.Telephony.VoiceXml
{
	/// <summary>
	/// This element is used to declare variables inside a dialog. Since she is running singlng the
	/// variables are set on parsing see method <see cref="Parse"/> 
	/// method used to parse varaible commands.
    /// Declares a new <b>single</b> variable that can only be used in current scope.
	/// </summary>
	public class SpecificElementVar : SpecificElement
	{
		public SpecificElementVar() 
			: base(SpecificElement.Types.VAR)
		{
		}

        public string Name { get; private set; }
        public string Expression { get; private set; }

        public override void Parse(XmlNode node, NameValueCollection variableScope)
		{
			base.Parse (node, variableScope);

			this.Name = node.Attributes["name"].Value;
			this.Expression = node.Attributes["expr"] != null ? node.Attributes["expr"].Value : null;
			// The variable is declared during parsing, with the expression text stored as the
			// value. Add keeps earlier values, so declaring a name twice gives it several values.
			variableScope.Add(this.Name, this.Expression);
		}
	}
}
