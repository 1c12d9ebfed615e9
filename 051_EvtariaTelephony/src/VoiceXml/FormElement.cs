/*
 * Runs a form's children in the form's own variable scope. When a VoiceXmlEventException escapes,
 * it records the event in args.EventsToThrow and runs the catch child whose event name matches.
 * Events with no matching catch are rethrown.
 */
using Evtaria.Common;
using System;
using System.Linq;

namespace Evtaria.Telephony.VoiceXml
{
    public class FormElement : CommonElement
    {
        public override string RunAndReturnNext(RunInfoArgs args, System.Collections.Specialized.NameValueCollection colLocalVars)
        {
            try
            {
                // Passes m_localVars as the caller scope, so the form's children never receive the
                // caller's colLocalVars.
                return base.RunAndReturnNext(args, m_localVars);
            }
            catch (VoiceXmlEventException eventException)
            {
                var catchElements = CommonElement.GetCommonElementsByType<CatchElement>(this.SubElements);
                if (catchElements != null)
                {
                    // Two catch children for the same event make SingleOrDefault throw
                    // InvalidOperationException.
                    var catchElement = catchElements.SingleOrDefault(e => e.EventName == eventException.EventName);
                    if (catchElement != null)
                    {
                        args.EventsToThrow.Add(eventException);
                        // The catch runs against the caller's scope, not the form's own.
                        return catchElement.RunAndReturnNext(args, colLocalVars);
                    }
                }
                throw;
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
