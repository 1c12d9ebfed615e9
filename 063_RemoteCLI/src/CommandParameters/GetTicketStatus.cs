namespace RemoteCLI.CommandParameters
{
    /// <summary>
    /// Arguments of the alert status query.
    /// </summary>
    class GetTicketStatus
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

        public GetTicketStatus(string strUserName, string strPassword, int nAlertID)
        {
            UserName = strUserName;
            Password = strPassword;
            AlertID = nAlertID;
        }
    }
}
