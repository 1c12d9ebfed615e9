using System.Xml;
using System.Collections.Specialized;

namespace Evtaria.Telephony.VoiceXml
{
    /// <summary>
    /// Specification of the WaitLoopStart element. Start command for a wait loop. At least one wait loop must be defined.
    /// </summary>
    public class WaitLoopStartElement : SpecificElement
    {
        /// <summary>
        /// Construct the wait loop start element.
        /// </summary>
        public WaitLoopStartElement()
            : base(SpecificElement.Types.WAITLOOPSTART)
        {
        }

        /// <summary>
        /// Property containing the id of this start element.
        /// </summary>
        public string ID { get; set; }

        /// <summary>
        /// Attributes are parsed here.
        /// </summary>
        public override void Parse(XmlNode node, NameValueCollection variableScope)
        {
            // id is optional. Without it, a null ID is passed to the start action.
            if (node.Attributes["id"] != null)
            {
                this.ID = node.Attributes["id"].Value;
            }
        }

        /// <summary>
        /// Run the WaitLoopStart element and pass command to the custom action handler.
        /// </summary>
        /// <param name="args">Three-in-one argument.</param>
        /// <param name="colLocalVars">Currently known context variables.</param>
        public override void Run(RunInfoArgs args, NameValueCollection colLocalVars)
        {
            args.ParserActions.OnActionWaitLoopStart(this.ID);   
        }
    }

    /// <summary>
    /// Specification of the WaitLoopStop element. Stops wait loop prompting.
    /// </summary>
    public class WaitLoopStopElement : SpecificElement
    {
        /// <summary>
        /// Construct the wait loop stop element.
        /// </summary>
        public WaitLoopStopElement()
            : base(SpecificElement.Types.WAITLOOPSTOP)
        {
        }

        /// <summary>
        /// Run the WaitLoopStop element and pass command to the custom action handler.
        /// </summary>
        /// <param name="args">Three-in-one argument.</param>
        /// <param name="colLocalVars">Currently known context variables.</param>
        public override void Run(RunInfoArgs args, NameValueCollection colLocalVars)
        {
            // Takes no id, so it does not pick out which wait loop to stop.
            args.ParserActions.OnActionWaitLoopStop();
        }
    }
}
