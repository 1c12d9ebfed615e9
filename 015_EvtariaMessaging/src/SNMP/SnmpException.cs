/*
 * Defines the SNMP exceptions. One is general and carries an integer error code that defaults to
 * 0. The other is a format error that carries a SnmpFormatError and, if a caller sets it, the
 * SnmpObject read before the failure.
 */
using System;
using Evtaria.Xml;

namespace Evtaria.Messaging.SNMP
{
    public class SnmpException : Exception
    {
        public int ErrorCode
        {
            get;
            set;
        }

        public SnmpException(string message, Exception inner)
            : base(message, inner)
        {
            ErrorCode = 0;
        }

        public SnmpException(string message, Exception inner, int errorCode)
            : base(message, inner)
        {
            ErrorCode = errorCode;
        }
    }

    public class SnmpFormatException : FormatException
    {
        public SnmpObject AlreadyReadData
        {
            get;
            set;
        }

        public SnmpFormatError ErrorCode
        {
            get;
            private set;
        }

        [Obsolete]
        public SnmpFormatException(String message)
            : base(message)
        {
            // With no code given, the obsolete constructor uses OtherError, so ErrorCode still
            // holds a defined category.
            ErrorCode = Messaging.SNMP. SnmpFormatError.OtherError;
        }

        public SnmpFormatException(String message, Messaging.SNMP.SnmpFormatError errorCode)
            : base(message)
        {
            ErrorCode = errorCode;
        }
    }
}
