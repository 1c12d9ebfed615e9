namespace RemoteCLI.CommandParameters
{
    /// <summary>
    /// Arguments of the register command: the event parameter names are given as one list separated
    /// by ';' or ','.
    /// </summary>
    class RegisterEventProvider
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
        public string Description
        {
            get;
            private set;
        }
        public string ParameterDefinitions
        {
            get;
            private set;
        }
        public string ResponseURI
        {
            get;
            private set;
        }

        public RegisterEventProvider(string strUserName, string strPassword, string strProvider, string strDescription, string strParameterDefinitions, string strResponseURI)
        {
            UserName = strUserName;
            Password = strPassword;
            Provider = strProvider;
            Description = strDescription;
            ParameterDefinitions = strParameterDefinitions;
            ResponseURI = strResponseURI;
        }
    }
}
