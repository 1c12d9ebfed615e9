/*
 * Defines an exception type for security errors that derives from WebUIException and passes each
 * constructor's arguments to the base, plus a self-check that round-trips a default instance
 * through binary serialization.
 */
using System;
using System.Runtime.Serialization;
using Evtaria.Web.UI;

namespace Evtaria.Web.Security
{
    [Serializable]
    public class SecurityException : WebUIException
    {
        /// <summary>
        /// Defaults to MMErrors.SecurityError, the value Test expects to read back after
        /// deserialization.
        /// </summary>
        public SecurityException()
            : base(MMErrors.SecurityError) { }

        public SecurityException(Exception innerException)
            : base(MMErrors.SecurityError, innerException) { }

        public SecurityException(string strMessage)
            : base(strMessage) { }

        public SecurityException(MMErrors errorType)
            : base(errorType) { }

        public SecurityException(string strMessage, Exception innerException)
            : base(strMessage, innerException) { }

        /// <summary>
        /// Deserialization constructor that BinaryFormatter calls when rebuilding the object in
        /// Test.
        /// </summary>
        protected SecurityException(SerializationInfo info, StreamingContext context)
            : base(info, context) { }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
        }

        public static void Test()
        {
            SecurityException e = new SecurityException();
            using (System.IO.Stream strm = new System.IO.MemoryStream())
            {
                System.Runtime.Serialization.Formatters.Binary.BinaryFormatter f =
                    new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                f.Serialize(strm, e);
                // Rewinds so Deserialize reads the bytes just written rather than starting at the
                // end.
                strm.Position = 0;
                e = (SecurityException)f.Deserialize(strm);
            }
            if (e.ErrorType != MMErrors.SecurityError)
                throw new Exception("ErrorType not equal");
        }
    }
}
