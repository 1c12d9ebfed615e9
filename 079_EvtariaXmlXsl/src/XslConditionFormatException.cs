/*
 * Exception thrown when a condition string's first or second element cannot be extracted during
 * parsing.
 */
using System;

namespace Evtaria.Xml.Xsl
{
    public class XslConditionFormatException : Exception
    {
        public XslConditionFormatException()
            : base()
        {
        }

        public XslConditionFormatException(String message) 
            : base(message)
        {
        }
    }
}
