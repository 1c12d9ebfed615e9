using System.Collections.Specialized;

namespace Evtaria.Telephony.VoiceXml
{
	/// <summary>
	/// Specifies the disconnect command. This command is used to drop the current call.
	/// </summary>
	public class SpecificElementDisconnect : SpecificElement
	{
		#region Constructors 
        /// <summary>
        /// Constructor. Simply calls the base constructor. Sets the element type to <see cref="SpecificElement.Types.DISCONNECT"/>.
        /// </summary>
        public SpecificElementDisconnect() 
			: base(SpecificElement.Types.DISCONNECT)
		{
		}
		#endregion
	
		#region Override Methods 
		/// <summary>
		/// Runs the specific element. This command raises an exception that is caught by run method of
		/// <see cref="VoiceXmlParserInterpreter"/> class. The exception is of type 
		/// <see cref="VoiceXmlInterpretDisconnectException"/>. This command can not terminate the call just
		/// by its own. Due to the notation of voicexml it needs the custom action handler to communicate with
		/// source (telephony, voip, direct communication...) that is established at the moment the parser 
		/// object was created.  
		/// </summary>
		/// <param name="args">Further arguments that could be used to execute specific element.</param>
		/// <param name="colLocalVars">Local variables, resolved for the current form item.</param>
        public override void Run(RunInfoArgs args, NameValueCollection colLocalVars)
		{
			// Disconnect leaves through this exception. Any code after a disconnect in the same
			// run is not reached.
			throw new VoiceXmlInterpretDisconnectException();
		}
		#endregion

        #region Methods 
        /// <summary>
        /// Returns the first disconnect element in the array, or null.
        /// </summary>
        public static SpecificElementDisconnect GetElementFromArray(object[] arrayElements)
        {
            return (SpecificElementDisconnect)SpecificElement.GetSpecificElementByType(arrayElements, SpecificElement.Types.DISCONNECT);
        }
		#endregion
	}
}
