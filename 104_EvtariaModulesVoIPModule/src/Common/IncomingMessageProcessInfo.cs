/*
 * Pairs a handler method with the message part it processes. It also holds an argument list, which
 * starts empty and is filled by the caller before the method is invoked.
 */
using System.Collections.Generic;
using System.Reflection;

namespace Evtaria.Modules.VoIPModule.Common
{
    public class IncomingMessageProcessInfo
    {
        public enum MessageParts { BODY, VXML, ATTACHMENTS };

        public MethodInfo Method { get; private set; }
        public List<object> Arguments { get; private set; }
        public MessageParts MessagePart { get; private set; }

        public IncomingMessageProcessInfo(MethodInfo handler, MessageParts messagePart)
        {
            this.Method = handler;
            this.Arguments = new List<object>();
            this.MessagePart = messagePart;
        }
    }
}
