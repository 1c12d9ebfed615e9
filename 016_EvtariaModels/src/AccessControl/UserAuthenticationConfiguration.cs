/*
 * Holds authentication settings for the web portal and mobile app as data contracts. The base type
 * carries per-application identity and token settings, and the derived type adds the available
 * applications, request and server details, and the portal authentication kind. The copying
 * constructor lifts one base instance into a full configuration and leaves every derived-only
 * property at its default.
 */
using System;
using System.Runtime.Serialization;
using Evtaria.Models.IIS;
using System.Collections.Generic;

namespace Evtaria.Models.AccessControl
{
    [Serializable]
    [DataContract]
    public class UserAuthenticationConfigurationBase
    {
        [DataMember]
        public AuthenticationTypes MobileAppAuthenticationType { get; set; }

        [DataMember]
        public string PublicDNS { get; set; }

        [DataMember]
        public string ADFSAuthorityEndpoint { get; set; }

        [DataMember]
        public string MobileAppClientIdentifier { get; set; }

        [DataMember]
        public string IdentityProviderConfigurationUrl { get; set; }

        /// <summary>
        /// The token lifetimes are plain ints with no unit or range enforced here, and they read 0
        /// when unset.
        /// </summary>
        [DataMember]
        public int IdentityAccessTokenLifetime { get; set; }

        [DataMember]
        public int IdentityRefreshTokenLifetime { get; set; }

        [DataMember]
        public bool IdentityRefreshTokenExpirationSliding { get; set; }

        [DataMember]
        public IISApplicationMapping ApplicationMapping { get; set; }
    }

    [Serializable]
    [DataContract]
    public class UserAuthenticationConfiguration : UserAuthenticationConfigurationBase
    {
        [DataMember]
        public List<UserAuthenticationConfigurationBase> AvailableApplications { get; set; }

        [DataMember]
        public int SelectedApplicationIndex { get; set; }

        [DataMember]
        public string RequestHost { get; set; }

        [DataMember]
        public string RequestProtocol { get; set; }

        [DataMember]
        public int RequestPort { get; set; }

        [DataMember]
        public string ServerName { get; set; }

        [DataMember]
        public string ServerFQDN { get; set; }

        [DataMember]
        public AuthenticationTypes WebPortalAuthenticationType { get; set; }

        [DataMember]
        public bool WebPortalAuthenticationEditable { get; set; }

        /// <summary>
        /// This property has no [DataMember], so inside this [DataContract] type it is not
        /// serialized and comes back null after a data-contract round trip.
        /// </summary>
        public int? LoggedInUserID { get; set; }

        [DataMember]
        public string ConnectionString { get; set; }

        public UserAuthenticationConfiguration()
        {
        }

        /// <summary>
        /// Copies the nine base properties one by one. ApplicationMapping is assigned rather than
        /// cloned, so if it is a reference type both objects share it. A null configBase throws
        /// NullReferenceException on the first read.
        /// </summary>
        public UserAuthenticationConfiguration(UserAuthenticationConfigurationBase configBase) : base()
        {
            MobileAppAuthenticationType = configBase.MobileAppAuthenticationType;
            PublicDNS = configBase.PublicDNS;
            ADFSAuthorityEndpoint = configBase.ADFSAuthorityEndpoint;
            MobileAppClientIdentifier = configBase.MobileAppClientIdentifier;
            IdentityProviderConfigurationUrl = configBase.IdentityProviderConfigurationUrl;
            IdentityAccessTokenLifetime = configBase.IdentityAccessTokenLifetime;
            IdentityRefreshTokenLifetime = configBase.IdentityRefreshTokenLifetime;
            IdentityRefreshTokenExpirationSliding = configBase.IdentityRefreshTokenExpirationSliding;
            ApplicationMapping = configBase.ApplicationMapping;
        }
    }
}
