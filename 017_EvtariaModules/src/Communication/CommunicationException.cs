/*
 * Wraps a message and optional inner exception in a distinct exception type, passing each straight
 * to the matching base Exception constructor.
 */
using System;

namespace Evtaria.Modules.Communication
{
    public class CommunicationException : Exception
    {

        public CommunicationException()
            : base()
        {
        }

        public CommunicationException(string strMessage)
            : base(strMessage)
        {
        }

        public CommunicationException(string strMessage, Exception inner)
            : base(strMessage, inner)
        {
        }

    }
}
