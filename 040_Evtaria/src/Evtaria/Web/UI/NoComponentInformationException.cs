namespace Evtaria.Web.UI
{
    /// <summary>
    /// Exception when the component manager gives no information about the components asked for.
    /// </summary>
    public class NoComponentInformationException : System.Exception
    {
        /// <param name="strMessage">Detailed error message.</param>
        public NoComponentInformationException(System.String strMessage)
            : base(strMessage)
        { }
    }
}
