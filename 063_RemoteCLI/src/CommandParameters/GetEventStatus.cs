namespace RemoteCLI.CommandParameters
{
    /// <summary>
    /// Arguments of the event status query: the event is named by its id, or else by its external
    /// id and provider.
    /// </summary>
    class GetEventStatus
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

        public GetEventStatus(string strUserName, string strPassword, int nEventID, string strExternalID, string strProvider)
        {
            UserName = strUserName;
            Password = strPassword;
            EventID = nEventID;
            ExternalID = strExternalID;
            Provider = strProvider;
        }
    }
}
