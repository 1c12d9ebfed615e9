/*
 * Defines a joinConference step that has no attributes of its own; at run time it only asks the
 * parser actions to join a conference.
 */
using System.Collections.Specialized;

namespace Evtaria.Telephony.VoiceXml
{
    public class JoinConferenceElement : SpecificElement
    {
        public JoinConferenceElement()
            : base(Types.JOINCONFERENCE)
        {
            
        }

        public override void Run(RunInfoArgs args, NameValueCollection colLocalVars)
        {
            args.ParserActions.OnActionJoinConference();
        }
	}
}
