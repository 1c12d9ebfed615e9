/*
 * A VoiceXML element that, when run, only calls OnActionCallConnectAccept on the parser actions.
 */
using System.Collections.Specialized;

namespace Evtaria.Telephony.VoiceXml
{
    //=============================================================================================
    /// <summary>
    /// Accepts a call started with the CallConnectElement.
    /// </summary>
    //=============================================================================================
    public class CallConnectAcceptElement : SpecificElement
    {
        /// <summary>
        /// Registers under the CALLCONNECT element type of SpecificElement.
        /// </summary>
        public CallConnectAcceptElement()
            : base(SpecificElement.Types.CALLCONNECT)
        {

        }

        public override void Run(RunInfoArgs args, NameValueCollection colLocalVars)
        {
            args.ParserActions.OnActionCallConnectAccept();
        }
    }
}
