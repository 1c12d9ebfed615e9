namespace RemoteCLI.CommandParameters
{
    /// <summary>
    /// Arguments of the reset command: the event is named by its id, or else by its external id.
    /// </summary>
    class Reset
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
        public int EventID
        {
            get;
            private set;
        }
        public string ExternalID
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

        public Reset(string strUserName, string strPassword, int nEventID, string strExternalID, string strProvider, string strDescription)
        {
            UserName = strUserName;
            Password = strPassword;
            EventID = nEventID;
            ExternalID = strExternalID;
            Provider = strProvider;
            Description = strDescription;
        }
    }
}
