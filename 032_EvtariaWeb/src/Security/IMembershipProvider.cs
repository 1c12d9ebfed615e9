using System.Collections.Specialized;
using System.Web.UI;
using Evtaria.Common.Definitions;
using Evtaria.Xml;
using static Evtaria.Xml.XMLMessagePriorities;

namespace Evtaria.Web.Security
{    
    /// <summary>
    /// With this interface, specific user property informations can be stored und readout. (e.g. in custom database table columns)
    /// Also conversion methods can be provided here
    /// </summary>
    public interface IMembershipProvider
    {
        /// <summary>
        /// The int overloads below turn stored numeric columns into the typed values.
        /// </summary>
        NameValueCollection GetUserProfMeta(string strProfMeta);
        UserStatus GetUserStatus(int nStatus);
        UserNotifications GetUserNotifications(int nNotifications);
        UserNewInfos GetUserNewInfos(int nNewInfos); 
        UserOptions GetUserOptions(int nUserOptions);
        MessagePriority GetUserMessagePriority(int nPriority);
        string[] GetUserInterfaces(string strInterfaces);
        
        /// <summary>
        /// Refreshes the security identity after it may has been changed in management
        /// </summary>
        void RefreshCurrentIdentity();
    }
}
