/*
 * Defines an exception type derived from CommonApplicationException that carries a severity level,
 * flags and an optional replacement service status. Every constructor sets the level to Warning
 * and the flags to None.
 */
namespace Evtaria.Modules
{
    using System;

    using Evtaria.Common.Exceptions;

    public class ModuleException : CommonApplicationException
    {
        #region constructor

        public ModuleException()
            : base()
        {
            ExceptionLevel = ExceptionLevel.Warning;
            ExceptionFlags = ExceptionFlags.None;
        }

        public ModuleException(string strMessage)
            : base(strMessage)
        {
            ExceptionLevel = ExceptionLevel.Warning;
            ExceptionFlags = ExceptionFlags.None;
        }

        public ModuleException(string strMessage, Exception innterException)
            : base(strMessage, innterException)
        {
            ExceptionLevel = ExceptionLevel.Warning;
            ExceptionFlags = ExceptionFlags.None;
        }

        #endregion

        public ExceptionFlags ExceptionFlags { get; set; }
        public ExceptionLevel ExceptionLevel { get; set; }
        /// <summary>
        /// Stays null unless a caller assigns it after construction.
        /// </summary>
        public ServiceStatus NewServiceStatus { get; set; }
    }
}
