namespace Evtaria.Web.UI
{
    /// <summary>
    /// Exception when valid target cannot be got from routing url.
    /// </summary>
    public class InvalidRouteException : System.Exception
    {
        /// <summary>
        /// Empty constructor for BC.
        /// </summary>
        public InvalidRouteException()
            : base()
        { }

        /// <summary>
        /// Constructor for BC.
        /// </summary>
        /// <param name="strMessage">Detailed error message.</param>
        public InvalidRouteException(System.String strMessage)
            : base(strMessage)
        { }

        /// <summary>
        /// Constructor for BC.
        /// </summary>
        /// <param name="strMessage">Detailed error message.</param>
        /// <param name="innerException">Inner exception to chain.</param>
        public InvalidRouteException(System.String strMessage, System.Exception innerException)
            : base(strMessage, innerException)
        { }
    }
}
