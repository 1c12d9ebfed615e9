using System;
using System.Runtime.Serialization;

namespace Evtaria.Common.Exceptions
{
    /// <summary>
    /// Gilt als basis für alle Applikationsexceptions.
    /// Arbeitet mit einer seriellisierten Fremdexception oder generiert eine neue.
    /// </summary>
    [Serializable]
    public class CommonException : Exception
    {
        #region Felder

        /// <summary>
        ///     StackTrace wird ausgelesen um bei überladenen Excpetionkonstruktoren oder besonderer Anwendung der Exception
        ///     richtigen Trace zu bekommen.
        /// </summary>
        private readonly string _StackTrace;

        #endregion

        #region Konstruktor & Destcturotren

        /// <summary>
        ///     Allgemeiner Konstruktor.
        /// </summary>
        public CommonException() { }

        /// <summary>
        ///     Allgemeiner Konstruktor.
        /// </summary>
        /// <param name="strMessage">Eigentliche Message</param>
        public CommonException(string strMessage)
            : base(strMessage) { }

        /// <summary>
        ///     Allgemeiner Konstruktor.
        /// </summary>
        /// <param name="strMessage">Eigentliche Message.</param>
        /// <param name="innterException">An die Basisexception zu übergebende Exception.</param>
        public CommonException(string strMessage, Exception innterException)
            : base(strMessage, innterException) { }

        /// <param name="info">Serialzation Information.</param>
        /// <param name="context">Deserialisierungskontext</param>
        /// <summary>
        ///     Liest die Serialisierten Fremdexceptiondaten aus
        /// </summary>
        protected CommonException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // GetString throws when the key is absent, so this reads only streams written by
            // GetObjectData below; a stored null makes StackTrace fall back to the base trace.
            _StackTrace = info.GetString("StackTrace");
        }
        #endregion

        #region Public Methoden

        /// <summary>
        /// Der Base-GetObjectData wird aufgerufen, per Default werde StackTrace wegserialisiert.
        /// Daher mit AddValue wegspeichern.
        /// </summary>
        /// <param name="info">
        /// The <see cref="T:System.Runtime.Serialization.SerializationInfo" /> that holds the serialized
        /// object data about the exception being thrown.
        /// 
        /// </param>
        /// <param name="context">
        /// The <see cref="T:System.Runtime.Serialization.StreamingContext" /> that contains contextual information
        /// about the source or destination.
        /// 
        /// </param>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            // The key must match the one read in the deserialization constructor and differ from
            // the names the base call just added, since AddValue rejects a duplicate name.
            info.AddValue("StackTrace", _StackTrace);
        }

        internal CommonException(string message, Exception innerException, string stackTrace, string source, string helpLink,
            int hResult, System.Collections.IDictionary data)
            : base(message, innerException)
        {
            Source = source;
            HelpLink = helpLink;
            // Replaces the default code the base constructor assigned.
            HResult = hResult;
            // Lets StackTrace report the wrapped exception's original trace instead of this
            // object's own.
            _StackTrace = stackTrace;
            // A null dictionary leaves Data empty; entries are copied one by one into this
            // exception's own Data.
            if (data != null)
                foreach (var key in data.Keys)
                    Data.Add(key, data[key]);
        }

        /// <summary>
        ///     Stack-Trace der Originalexception.
        /// </summary>
        public override string StackTrace => _StackTrace ?? base.StackTrace;

        #endregion
    }
}
