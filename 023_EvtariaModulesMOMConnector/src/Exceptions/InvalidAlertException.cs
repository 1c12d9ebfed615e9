using System;

namespace Evtaria.Modules.MOMConnector.Exceptions
{
    /// <summary>
    /// Exception caused by an alert
    /// </summary>
    public class AlertException : Exception
    {
        /// <summary>
        /// Ctor
        /// </summary>
        public AlertException()
        {
        }

        /// <summary>
        /// Ctor
        /// </summary>
        public AlertException(string strMessage) : base(strMessage)
        {
        }
    }

    /// <summary>
    /// Exception caused by an Alert by a invalid alert
    /// </summary>
    public class InvalidAlertException : AlertException
    {
        /// <summary>
        /// Ctor
        /// </summary>
        public InvalidAlertException()
        {
        }

        /// <summary>
        /// Ctor
        /// </summary>
        public InvalidAlertException(string strMessage) : base(strMessage)
        {
        }
    }
}
