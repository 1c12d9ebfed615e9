using System;
using System.Collections.Generic;
using Evtaria.Xml;

namespace Evtaria.Web.WebRequestHandler
{
    [Serializable]
    public class EALicensedProviderLicenseInfo
    {
        /// <summary>
        /// Starts as empty name, unlicensed and no restrictions, so an instance that is never
        /// filled in reads as not licensed.
        /// </summary>
        private string m_strLicenseName = "";
        private bool m_bLicensed = false;
        /// <summary>
        /// Maps a restriction key to its allowed values. The setter accepts null, so readers cannot
        /// count on a dictionary being present.
        /// </summary>
        private Dictionary<string, string[]> m_dictRestrictions = new Dictionary<string, string[]>();

        public string LicenseName
        {
            get { return m_strLicenseName; }
            set { m_strLicenseName = value; }
        }

        public bool Licensed
        {
            get { return m_bLicensed; }
            set { m_bLicensed = value; }
        }

        public Dictionary<string, string[]> LicenseRestrictions
        {
            get { return m_dictRestrictions; }
            set { m_dictRestrictions = value; }
        }
    }

    /// <summary>
    /// This class contains information about the license of one EnterpriseAlert instance.
    /// </summary>
    [Serializable]
    public class EALicenseInfo
    {
        /// <summary>
        /// Stays false until code outside this class has checked the license message and sets it;
        /// the counts below mean nothing while it is false.
        /// </summary>
        private bool m_bLicenseInfoValid = false;
        /// <summary>
        /// Returns true if the license information is valid.
        /// Must be set by external code because license information is retrieved through xml messages.
        /// </summary>
        public bool IsLicenseInfoValid
        {
            get { return m_bLicenseInfoValid; }
            set { m_bLicenseInfoValid = value; }
        }

        private EALicensedProviderLicenseInfo m_EALicensedProvider;
        public EALicensedProviderLicenseInfo EALicensedProvider
        {
            get { return m_EALicensedProvider; }
            set { m_EALicensedProvider = value; }
        }

        /// <summary>
        /// Zero until it is set, so a zero limit may only mean the value was never filled in.
        /// </summary>
        private int m_nClients;
        /// <summary>
        /// Returns the number of allowed clients.
        /// </summary>
        public int AllowedClients 
        {
            get { return m_nClients; }
            set { m_nClients = value; }
        }

        private int m_nRecipients;
        /// <summary>
        /// Returns the number of allowed recipients.
        /// </summary>
        public int AllowedRecipients
        {
            get { return m_nRecipients; }
            set { m_nRecipients = value; }
        }

        private int m_nThroughput;
        /// <summary>
        /// Returns the number of allowed messages per 24h, based on the instance's license.
        /// </summary>
        public int AllowedThroughput
        {
            get { return m_nThroughput; }
            set { m_nThroughput = value; }
        }

        /// <summary> 
        /// If this instance was created by a xml message, it can also be accessed as CXMLMessage object.
        /// </summary>
        private CXMLMessage m_xmlRawLicenseInfoMessage;
        /// <summary>
        /// Holds the message this instance was built from; it may be null when the instance was not
        /// made from XML.
        /// </summary>
        public CXMLMessage RawLicenseInfoMessage
        {
            get { return m_xmlRawLicenseInfoMessage; }
            set { m_xmlRawLicenseInfoMessage = value; }
        }
    }
}
