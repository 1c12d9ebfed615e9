namespace RemoteCLI.CommandParameters
{
    /// <summary>
    /// Arguments of the close command.
    /// </summary>
    class CloseAlert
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
        public int AlertID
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

        public CloseAlert(string strUserName, string strPassword, int nAlertID, string strProvider, string strDescription)
        {
            UserName = strUserName;
            Password = strPassword;
            AlertID = nAlertID;
            Provider = strProvider;
            Description = strDescription;
        }
    }
}
