using System;
using Evtaria.Common.ExceptionHandling;
using System.Xml.Serialization;
using System.Xml.Schema;

namespace Evtaria.Modules.OPCConnector
{
    /// <summary>
    /// The OpcConnector will throw this exception if there was a problem acknowleding the alert
    /// </summary>
    public class OpcConnectorAcknowledgException : ModuleException
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public OpcConnectorAcknowledgException()
            : base()
        {
        }

        /// <summary>
        /// Creates a new OpcConnectorAcknowledgException with the given message
        /// </summary>
        /// <param name="strMessage">The message.</param>
        public OpcConnectorAcknowledgException(string strMessage)
            : base(strMessage, null)
        {
        }

        /// <summary>
        /// Creates a new OpcConnectorAcknowledgException with the given inner exception and a
        /// custom message
        /// </summary>
        /// <param name="strMessage">The custom message.
        /// It will be displayed in front of the inner exception message with the
        /// separator : (colon)</param>
        /// <param name="innterException">The inner exception.</param>
        public OpcConnectorAcknowledgException(string strMessage, Exception innterException)
            : base(strMessage, innterException)
        {
            // GetCurrentMethod inside a constructor returns the constructor itself, so Source
            // becomes ".ctor". Only this overload sets Source. The other constructors leave it as
            // the base sets it.
            this.Source = System.Reflection.MethodBase.GetCurrentMethod().Name;
        }
    }
}
