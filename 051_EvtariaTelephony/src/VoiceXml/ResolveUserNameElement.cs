using System;
using System.Xml;
using System.Collections.Specialized;
using System.Collections.Generic;

namespace Evtaria.Telephony.VoiceXml
{
    /// <summary>
    /// Specifies a resolveusername element that is run by interpreter. This command contains the
    /// <see cref="VoiceXmlParserInterpreter.OnActionResolveUserName"/> action which is run by
    /// interpreter if the first one is emitted via voicexml data.
    /// </summary>
    public class ResolveUserNameElement : SpecificElement
    {
        /// <summary>
        /// Constructor. Simply calls the base constructor. Sets the element type to <see cref="SpecificElement.Types.RESOLVEUSERNAME"/>.
        /// </summary>
        public ResolveUserNameElement()
            : base(SpecificElement.Types.RESOLVEUSERNAME)
        { }

        /// <summary>
        /// The property that is used to contain the UserID.
        /// </summary>
        public int? UserID { get; set; }

        /// <summary>
        /// The property that is used to contain the number.
        /// </summary>
        public string Number { get; set; }

        /// <summary>
        /// The property used to contaion the output.
        /// </summary>
        public string ResultVar { get; set; }

        /// <summary>
        /// Specifies the parser implementation for ResolveUserName command. Parser reads the configuration
        /// information from XML and initializes this class accordingly.
        /// </summary>
        /// <param name="node">XML-Code of this object instance.</param>
        /// <param name="variableScope">Variable scope is used to keep track of variables in voice xml.</param>
        public override void Parse(XmlNode node, NameValueCollection variableScope)
        {            
            // The number attribute is optional; it stays null when the attribute is missing.
            this.Number = node.Attributes["number"]?.InnerText;

            string userid = node.Attributes["id"]?.InnerText;
            if (userid != null)
            {
                // If an id attribute is present but cannot be read as a number, UserID becomes 0
                // instead of null, so it still counts as given in the check below.
                this.UserID = 0;

                int tmp;
                if (Int32.TryParse(userid, out tmp))
                {
                    this.UserID = tmp;
                }
            }

            this.ResultVar = node.Attributes["resultVar"]?.InnerText;

            // Needs a number or an id, plus a non-empty resultVar. An empty number string still
            // passes this check.
            if ((this.Number == null && this.UserID == null) || String.IsNullOrEmpty(this.ResultVar))
            {
                throw new VoiceXmlParseException("An resolveusername object need a number or id and a resultVar attribute.");
            }
        }

        /// <summary>
        /// Is calling the ResolveUserName action.
        /// </summary>
        /// <param name="args">The three-in-one run info argument.</param>
        /// <param name="colLocalVars">Local variables of the current subroutine.</param>
        public override void Run(RunInfoArgs args, NameValueCollection colLocalVars)
        {
            // A missing id is passed as 0. The lookup result is stored only in the local scope.
            colLocalVars[this.ResultVar] = args.ParserActions.OnActionResolveUserName(this.Number, this.UserID.GetValueOrDefault());
        }
	}
}
