using System;
using System.Xml;
using System.Collections.Specialized;

namespace Evtaria.Telephony.VoiceXml
{
	/// <summary>
	/// Specifies a prompt element that is run by interpreter. This command contains the 
	/// <see cref="VoiceXmlParserInterpreter.OnActionPrompt"/> action which is run by
	/// interpreter, if the first one is emitted by voice xml data. 
	/// </summary>
	public class SpecificElementPrompt : SpecificElement
	{
		#region Constructors 
		/// <summary>
		/// Constructor. Simply calls the base constructor. Sets the element type to <see cref="SpecificElement.Types.PROMPT"/>.
		/// </summary>
		public SpecificElementPrompt() 
			: base(SpecificElement.Types.PROMPT)
		{
		}
		#endregion

		#region Public Properties 
		/// <summary>
		/// Null when the element gives no language information.
		/// </summary>
		public string Language { get; set; }
		#endregion

		#region Override Methods 
		/// <summary>
		/// Specifies the parser implementation for prompt command. Parser reads the configuration
		/// information from XML and initializes this class accordingly.  
		/// </summary>
		/// <param name="node">XML-Code of this object instance.</param>
		/// <param name="variableScope">Variable scope is used to keep track of variables in voice xml.</param>
		public override void Parse(XmlNode node, NameValueCollection variableScope)
		{
			base.Parse (node, variableScope);
			
            base.ParseVariablesInDataParts(node);

            this.Language = VoiceXmlParserInterpreter.ParseLanguageInformation(node);
        }

        /// <summary>
        /// Is calling the speech recognition action via delegate from main class.
        /// </summary>
        /// <param name="args">Action arguments including (all) variabls and form items</param>
        public override void Run(RunInfoArgs args, NameValueCollection colLocalVars)
        {
            // oldspeechLang holds the language actually used, which is the element's own language
            // when it differs from the global one.
            string oldspeechLang = args.GlobalLanguage;
            if (args.GlobalLanguage != this.Language)
            {
                oldspeechLang = this.Language;
            }

            // prompt could contan filepath to directory which should be performed
            // so if xml File contains a foldernamed path as description this function will return the object's input file.
            string[] strRes = base.ResolveVariablesInDataPartsToStringArray(args.GlobalVars, colLocalVars);
            string strInputFile = "";
            foreach (string res in strRes)
            {
                // Paths and names ending in "wav" are played as sound. Any text collected before
                // them is spoken first, so the original order is kept.
                if (SpecificElement.IsFilePath(res) || res.EndsWith("wav"))
                {
                    if (strInputFile.Length > 0)
                    {
                        args.ParserActions.OnActionPrompt(strInputFile, VoiceXmlParserInterpreter.GetLanguageToUse(args.GlobalLanguage, oldspeechLang), args.ParserActions.CustomActionArgument);
                        strInputFile = "";
                    }

                    args.ParserActions.OnActionPlaySound(res, args.ParserActions.CustomActionArgument);
                }
                else
                {
                    // Text parts are gathered into one prompt call. Any "$(name)" inside them is
                    // resolved here as well.
                    strInputFile += ResolveVariablesInAttributeValue(res, args.GlobalVars, colLocalVars);
                }
            }

            // Text left after the last sound is spoken at the end.
            if (strInputFile.Length > 0)
            {
                args.ParserActions.OnActionPrompt(strInputFile, VoiceXmlParserInterpreter.GetLanguageToUse(args.GlobalLanguage, oldspeechLang), args.ParserActions.CustomActionArgument);
            }
        }
		#endregion

		#region Public Methods 
		/// <summary>
		/// Gets a string representation of any prompt item set by action method. Method is usually called by
		/// main action processing method <see cref="VoiceXmlReceivedEventArgs.RunAction"/> which
		/// is emitting all prompt messages of all form items.
		/// </summary>
        /// <param name="globalVars">List of variables set in global data.</param>
        /// <param name="localVars">List of variables set locally to this element's parent.</param>
		/// <returns>String that is used by parser in action to playback message.</returns>
		public string GetText(NameValueCollection globalVars, NameValueCollection localVars)
		{
            return base.ResolveVariablesInDataPartsToString(globalVars, localVars);
        }

        /// <summary>
        /// Returns the first prompt in the array, or null.
        /// </summary>
        public static SpecificElementPrompt GetElementFromArray(object[] arrayElements)
        {
            return (SpecificElementPrompt)SpecificElement.GetSpecificElementByType(arrayElements, SpecificElement.Types.PROMPT);
        }
		#endregion
	}
}
