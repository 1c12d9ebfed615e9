/*
 * Pairs a method found by reflection with the message part it handles. The caller fills the
 * argument list after construction.
 */
using System.Collections.Generic;
using System.Reflection;

namespace Evtaria.Modules.OcsModule.Common
{
    public enum MessagePart
    {
        Body = 0,
        VoiceXml = 1,
        Attachments = 2
    }
    
    public class IncomingMessageProcessInfo
    {
        public IncomingMessageProcessInfo(MethodInfo handler, MessagePart messagePart)
        {
            Method = handler;
            // The list starts empty and can't be swapped from outside, only added to.
            Arguments = new List<object>();

            this.MessagePart = messagePart;
        }

        public List<object> Arguments { get; private set; }
        public MessagePart MessagePart { get; private set; }
        public MethodInfo Method { get; private set; }
    }
}
