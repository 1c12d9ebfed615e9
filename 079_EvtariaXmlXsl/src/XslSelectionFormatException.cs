/*
 * Thrown by XslSelection.Parse when a select string's operation or arguments cannot be parsed.
 */
using System;

namespace Evtaria.Xml.Xsl
{
    public class XslSelectionFormatException : Exception
    {
        public XslSelectionFormatException()
            : base()
        {
        }

        public XslSelectionFormatException(string message)
            : base(message)
        {
        }
    }
}
