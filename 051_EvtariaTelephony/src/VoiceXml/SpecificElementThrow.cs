using System;
using System.Xml;
using System.Collections.Specialized;

namespace Evtaria.Telephony.VoiceXml
{
	/// <summary>
	/// Specifies the thworow command. This command is used to throw an event described
	/// in voice xml data to the caller's event handler routine.
	/// THis is mainly used to simulate voice xml events. The event handler is not parsed
	/// here so this class is only a wrapper for event name.
	/// The only thing to check is wether or not the exception should be catched somewhere
	/// and if so than to what voice xml error event they will be mapped.
	/// Some known exceptions in voicexml are VoiceXmlInterpretException and its derived classes
	/// or VoiceXmlStoreAndForwardMessageException. 
	/// </summary>
	public class SpecificElementThrow : SpecificElement
	{
        #region Constructors 
        public SpecificElementThrow() 
			: base(SpecificElement.Types.THROW)
		{
		}
        #endregion

        #region Public Properties 
        public string EventName { get; private set; }
        #endregion

        #region Override Methods 
        public override void Parse(XmlNode node, NameValueCollection variableScope)
		{
            // Required attribute; without it the read throws. Does not call base.Parse.
            EventName = node.Attributes["event"].InnerText;
        }

		/// <summary>
		/// Run command analyses wether an exception should be thrown or not. 
		/// </summary>
		/// <param name="args">Info arguments including argument array with event information.</param>
		/// <param name="colLocalVars">Local variable collection of the current subroutine.</param>
        public override void Run(RunInfoArgs args, NameValueCollection colLocalVars)
        {
            // Only pending exceptions that match the event name are rethrown. The first match
            // wins, and if nothing matches the element does nothing.
            foreach (object oEvt in args.EventsToThrow)
            {
                if (oEvt is System.Exception)
                {
                    Exception ex = (Exception)oEvt;
                    if (VoiceXmlParserInterpreter.IsExceptionEventMatch(new string[] { EventName }, ex))
                    {
                        throw ex;
                    }
                }
            }
        }
        #endregion
    }
}
