using System.Xml;
using System.Collections.Specialized;

namespace Evtaria.Telephony.VoiceXml
{
	/// <summary>
	/// Specifies the send of status message command. This command is extended by the
    /// SendStatusMessageAction property delegare that have been set by its derived class.
    /// </summary>
    /// <example>
    /// Evtaria.Telephony.Common.SendCommand sendCommand = new ...
    /// this.m_parser.SendStatusMessageAction = this.SendMessageAction;
    /// 
    /// and in method SendMessageAction you can specify what should be done by the interpreter when
    /// this element is encountered by parsed voice data.
    /// 
    /// void SendMessageAction(string, string, string)
    /// {
    ///     sendCommand.Status // has its new value
    ///     sendCommand.Description // is containing the description of status message.
    /// }
    /// </example>
	public class SpecificElementSendStatusMessage : SpecificElement
    {
        #region Constructors 
        /// <summary>
        /// Constructor. Simply calls the base constructor. Sets the element type to <see cref="SpecificElement.Types.SENDSTATUSMESSAGE"/>.
        /// </summary>
        public SpecificElementSendStatusMessage() 
			: base(SpecificElement.Types.SENDSTATUSMESSAGE)
		{
		}
        #endregion

        #region Public Properties 
        /// <summary>
		/// Status is containing the status value that is used by using this element.
		/// </summary>
		public string Status { get; private set; }

		/// <summary>
		/// Description is just another property that is used to describe the status message.
		/// </summary>
		public string Description { get; private set; }
        #endregion

        #region Overriden Methods 
        /// <summary>
        /// Specifies the parser implementation for status message command. Parser reads the configuration
        /// information from XML and initializes this class accordingly.  
        /// </summary>
        /// <param name="node">XML-Code of this object instance.</param>
        /// <param name="variableScope">Variable scope is used to keep track of variables in voice xml.</param>
        public override void Parse(XmlNode node, NameValueCollection variableScope)
		{
			base.Parse (node, variableScope);

			// The status is the element's full inner text, taken as written. Variables are not
			// resolved.
			this.Status = node.InnerText;
			XmlAttribute attr = node.Attributes["description"];
			if(attr != null)
			{
				// Description stays null when the attribute is absent.
				this.Description = attr.Value;
			}
        }

		/// <summary>
		/// Is running the <see cref="VoiceXmlParserInterpreter.SendStatusMessageActionDelegate"/>
		/// and applying event arguments by using the extension command class. 
		/// </summary>
		/// <param name="args">Further RunInfoArgs object that is extended by boolean value if this ienstance is calling the run method.</param>
		/// <param name="colLocalVars">Local variables that are containing all variables given by calling form item</param>
		public override void Run(RunInfoArgs args, NameValueCollection colLocalVars)
		{
			// run status message action 
			args.ParserActions.OnActionSendStatusMessage(this.Status, this.Description, args.ParserActions.CustomActionArgument);
        }
        #endregion

        #region Methods 
        /// <summary>
        /// Returns the first status message element in the array, or null.
        /// </summary>
        public static SpecificElementSendStatusMessage GetElementFromArray(object[] arrayElements)
        {
            return (SpecificElementSendStatusMessage)SpecificElement.GetSpecificElementByType(arrayElements, SpecificElement.Types.SENDSTATUSMESSAGE);
        }
		#endregion
	}
}
