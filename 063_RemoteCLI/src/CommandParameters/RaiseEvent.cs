using System.Collections.Generic;

namespace RemoteCLI.CommandParameters
{
    /// <summary>
    /// Arguments of the raise command: the custom parameters become the event's parameters, the
    /// attachment is a file path.
    /// </summary>
    class RaiseEvent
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
        public Dictionary<string, string> EventParameters
        {
            get;
            private set;
        }
        public string Attachment
        {
            get;
            private set;
        }
        public string ExternalID
        {
            get;
            private set;
        }

        public RaiseEvent(string strUserName, string strPassword, string strProvider, Dictionary<string, string> dictEventParameters, string strAttachment, string strExternalID)
        {
            UserName = strUserName;
            Password = strPassword;
            Provider = strProvider;
            EventParameters = dictEventParameters;
            Attachment = strAttachment;
            ExternalID = strExternalID;
        }
    }
}
