/*
 * Parses a conference container whose catch children are CatchConferenceEventElement instances,
 * and also reads its waitLoop child nodes. At run time it does not run its children directly;
 * instead it hands a callback to the parser actions. Whenever the host invokes that callback with
 * a conference event, the catch element for that event copies the event's user and participant
 * data into the variables it names, then runs its own children. RunAndReturnNext returns null
 * straight after registering the callback, so the caller moves on to the next step.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Xml;

namespace Evtaria.Telephony.VoiceXml
{

    public class ConferenceElement : CommonElement
    {
        /// <summary>
        /// Filled once in Parse from the parsed children. Event lookup at run time searches only
        /// this list.
        /// </summary>
        private List<CatchConferenceEventElement> CatchConferenceEventElements { get; set; }

        public List<WaitLoop> WaitLoops { get; set; }

        public ConferenceElement()
            : base()
        {
            this.CatchConferenceEventElements = new List<CatchConferenceEventElement>();
            this.WaitLoops = new List<WaitLoop>();
        }
        
        /// <summary>
        /// Passes CatchConferenceEventElement as the preferred type, so CatchElement.Create builds
        /// conference catch children.
        /// </summary>
        public override void Parse(XmlNode node)
        {
            Parse(node, typeof(CatchConferenceEventElement));

            try
            {
                IEnumerable<CatchConferenceEventElement> catchConferenceEventElements = CommonElement.GetCommonElementsByType<CatchConferenceEventElement>(this.SubElements);
                if (catchConferenceEventElements != null)
                    this.CatchConferenceEventElements.AddRange(catchConferenceEventElements);

                // waitLoop nodes are read directly from the XML, on top of the generic child
                // parsing above. They share this element's variable scope through the ref
                // argument.
                foreach (XmlNode subElement in node.ChildNodes)
                {
                    if (subElement.Name.Equals("waitLoop", System.StringComparison.CurrentCultureIgnoreCase))
                    {
                        var waitLoop = new WaitLoop();
                        waitLoop.Parse(subElement, ref m_localVars);

                        this.WaitLoops.Add(waitLoop);
                    }
                }
            }
            catch (System.Exception)
            {
                throw;
            }
        }
        
        private void ConferenceEventHandler(RunInfoArgs riArgs, NameValueCollection colLocalVars, CatchConferenceEventTypes eventType, CatchConferenceEventArgs args)
        {
            // SingleOrDefault throws InvalidOperationException if two catch elements share an
            // event type.
            var catchConferenceEventElement = CatchConferenceEventElements.SingleOrDefault(c => c.EventType == eventType);
            if (catchConferenceEventElement == null) 
            { 
                var catchEvents = CommonElement.GetCommonElementsByType<CatchElement>(this.SubElements);
                if (catchEvents != null)
                {
                    var catchElement = catchEvents.SingleOrDefault(e => e.EventName.ToString() == eventType.ToString());
                }
             
            }
            // When no conference catch matches the event type, the null-conditional call makes the
            // event a no-op.
            catchConferenceEventElement?.Run(riArgs, colLocalVars, args);
        }

        public override string RunAndReturnNext(RunInfoArgs riArgs, NameValueCollection colLocalVars)
        {
            // The closure captures riArgs and the caller's variable collection, so every later
            // event runs against that same scope.
            ConferenceEventCallbackDelegate ceHandlerDelegate = new ConferenceEventCallbackDelegate(
                (eventType, args) =>
                {
                    ConferenceEventHandler(riArgs, colLocalVars, eventType, args);
                });
            riArgs.ParserActions.OnActionConference(ceHandlerDelegate);
            return null;
        }
    }

    public class CatchConferenceEventArgs
    {
        public int UserID {get;set;}
        public string UserName { get; set; }
        public int Participants { get; set; }
    }

    /// <summary>
    /// The values of UserID, UserName and Participants are variable names, not data. Run stores the
    /// event's values under these names.
    /// </summary>
    public class CatchConferenceEventElement : CommonElement, ICatchElement
    {
        public CatchConferenceEventTypes EventType {get;set;}
        public string UserID {get;set;}
        public string UserName { get; set; }
        public string Participants { get; set; }
        
        public override void Parse(XmlNode node)
        {
            base.Parse(node);

            try
            {
                // This Enum.Parse overload is case-sensitive, and a missing attribute throws
                // NullReferenceException. Both failures surface as VoiceXmlParseException.
                EventType = (CatchConferenceEventTypes) Enum.Parse(typeof (CatchConferenceEventTypes), node.Attributes["event"].Value);
            }
            catch (Exception )
            {
                throw new VoiceXmlParseException("A catch element has no valid event attribute which is required in this implementation.");
            }
            try
            {
                // Optional: a missing attribute is swallowed and leaves the property null.
                this.UserID = node.Attributes["userId"].Value;
            }
            catch 
            {
            }
            try
            {
                this.UserName = node.Attributes["userName"].Value;
            }
            catch
            {
            }
            try
            {
                this.Participants = node.Attributes["participants"].Value;
            }
            catch
            {
            }
        }
        
        /// <summary>
        /// When args is null the variables are left unchanged and only the children run. Any
        /// next-target the children return is not passed on.
        /// </summary>
        internal void Run(RunInfoArgs riArgs, NameValueCollection colLocalVars, CatchConferenceEventArgs args)
        {
            if (args != null)
            {
                colLocalVars.Set(this.UserName, args.UserName);
                // UserID and Participants are ints and are stored as their string form.
                colLocalVars.Set(this.UserID, args.UserID.ToString());
                colLocalVars.Set(this.Participants, args.Participants.ToString());
            }

            base.RunAndReturnNext(riArgs, colLocalVars);
        }

        /// <summary>
        /// True when the name parses to a CatchConferenceEventTypes member through TryParseToEnum.
        /// </summary>
        public bool IsEventNameSupported(string strEventName)
        {
            return Evtaria.Common.Conversion.EnumHelper.TryParseToEnum<CatchConferenceEventTypes>(strEventName).HasValue;
        }
    }
}
