/*
 * Holds the user name, password and provider name for an unregister-provider command; the
 * constructor sets them once and outside code can only read them.
 */
namespace RemoteCLI.CommandParameters
{
    class UnregisterEventProvider
    {

        public string UserName
        {
            get;
            private set;
        }
        public string Password
        {
            get;
            private set;
        }
        public string Provider
        {
            get;
            private set;
        }

        /// <summary>
        /// Stores the three arguments as given, with no check for null or empty values.
        /// </summary>
        public UnregisterEventProvider(string strUserName, string strPassword, string strProvider)
        {
            UserName = strUserName;
            Password = strPassword;
            Provider = strProvider;
        }
    }
}
