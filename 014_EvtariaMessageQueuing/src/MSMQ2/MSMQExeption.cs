/*
 * Exception type for MSMQ failures, with constructors for a default message, a custom message, or
 * a message plus an inner exception.
 */
using System;

namespace Evtaria.MessageQueuing.MSMQ2
{
    public class MSMQExeption : Exception
    {
        private const string strMessage = "Generally MSMQ Exception.";

        public MSMQExeption() : base(strMessage)
        {

        }

        public MSMQExeption(string strMessage) : base(strMessage)
        {

        }

        public MSMQExeption(string strMessage, Exception inner) : base(strMessage, inner)
        {

        }
    }
}
