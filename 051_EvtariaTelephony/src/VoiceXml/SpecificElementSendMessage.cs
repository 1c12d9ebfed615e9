using System.Xml;
using System.Collections.Specialized;

namespace Evtaria.Telephony.VoiceXml
{
    /// <summary>
    /// Specifies the send of message command. This command is extended by the
    /// SendMessageAction property delegare that have been set by its derived class.
    /// </summary>
    /// <example>
    /// Evtaria.Telephony.Common.SendCommand sendCommand = new ...
    /// this.m_parser.SendMessageAction = this.SendMessageAction;
    /// 
    /// and in method SendMessageAction you can specify what should be done by the interpreter when
    /// this element is encountered by parsed voice data.
    /// 
    /// void SendMessageAction(string)
    /// {
    ///     sendCommand.Message // has its new value
    /// }
    /// </example>
    public class SpecificElementSendMessage : SpecificElement
    {
        #region Constructors 
        /// <summary>
        /// Constructor. Simply calls the base constructor. Sets the element type to <see cref="SpecificElement.Types.SENDMESSAGE"/>.
        /// </summary>
        public SpecificElementSendMessage() 
			: base(SpecificElement.Types.SENDMESSAGE)
		{
        }
        #endregion

        #region Public Properties 
        // aufgefangene Nachricht
        public string Message { get; private set; } = "";
        #endregion

        #region Override Methods 
        /// <summary>
        /// Specifies the parser implementation for send message command. Parser reads the configuration
        /// information from XML and initializes this class accordingly.  
        /// </summary>
        /// <param name="node">XML-Code of this object instance.</param>
        /// <param name="variableScope">Variable scope is used to keep track of variables in voice xml.</param>
        public override void Parse(XmlNode node, NameValueCollection variableScope)
		{
			base.Parse (node, variableScope);

	        // Parts are parsed for resolution at run time. Message keeps the raw inner text, which
	        // Run does not use.
	        base.ParseVariablesInDataParts(node);

            this.Message = node.InnerText;
        }

		/// <summary>
		/// Is running the <see cref="VoiceXmlParserInterpreter.SendMessageActionDelegate"/>
		/// and applying event arguments by using the extension command class. 
		/// </summary>
		/// <param name="args">Further RunInfoArgs object that is extended by boolean value if this ienstance is calling the run method.</param>
		/// <param name="colLocalVars">Local variables that are containing all variables given by calling form item</param>
		public override void Run(RunInfoArgs args, NameValueCollection colLocalVars)
		{
            // Throws if a placeholder is unassigned or if a part looks like a file path.
            string strResolvedMessage = base.ResolveVariablesInDataPartsToString(args.GlobalVars, colLocalVars);
                
			// run send message action 
			args.ParserActions.OnActionSendMessage(strResolvedMessage, args.ParserActions.CustomActionArgument);
        }
        #endregion
        #region Methods 
        /// <summary>
        /// Returns the first send message element in the array, or null.
        /// </summary>
        public static SpecificElementSendMessage GetElementFromArray(object[] arrayElements)
        {
            return (SpecificElementSendMessage)SpecificElement.GetSpecificElementByType(arrayElements, SpecificElement.Types.SENDMESSAGE);
        }
		#endregion
	}
}
