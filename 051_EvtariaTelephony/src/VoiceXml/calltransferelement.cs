/*
 * A VoiceXML element that, when run, only calls OnActionCallTransfer on the parser actions. It
 * registers under the CALLCONNECT element type.
 */
using System.Collections.Specialized;

namespace Evtaria.Telephony.VoiceXml
{
    //=============================================================================================
    /// <summary>
    /// Tranfer a call.
    /// </summary>
    //=============================================================================================
    public class CallTransferElement : SpecificElement
    {
        public CallTransferElement()
            : base(SpecificElement.Types.CALLCONNECT)
        {

        }

        public override void Run(RunInfoArgs args, NameValueCollection colLocalVars)
        {
            args.ParserActions.OnActionCallTransfer();
        }
    }
}
