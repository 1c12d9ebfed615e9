using System;

namespace Evtaria.Common.IO
{
    /// <summary>
    /// A file could not be read, written or found; carries the failure it wraps.
    /// </summary>
    public class FileOperationException : Exception
    {
        public FileOperationException(Exception innerException)
            : base(innerException.Message, innerException)
        {
        }
    }
}
