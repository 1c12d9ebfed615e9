using System.Xml.Serialization;
using System.Web.Services.Protocols;
using System.Diagnostics;

namespace Evtaria.Modules.BMCRConnector.IncidentInterface
{
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1085.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "urn:IXDALIN_HPD_IncidentInterface_Evtaria")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "urn:IXDALIN_HPD_IncidentInterface_Evtaria", IsNullable = false)]
    public partial class AuthenticationInfo : SoapHeader
    {

        private string userNameField;

        private string passwordField;

        private string authenticationField;

        private string localeField;

        private string timeZoneField;

        /// <remarks/>
        public string userName
        {
            get
            {
                return this.userNameField;
            }
            set
            {
                this.userNameField = value;
            }
        }

        /// <remarks/>
        public string password
        {
            get
            {
                return this.passwordField;
            }
            set
            {
                this.passwordField = value;
            }
        }

        /// <remarks/>
        public string authentication
        {
            get
            {
                return this.authenticationField;
            }
            set
            {
                this.authenticationField = value;
            }
        }

        /// <remarks/>
        public string locale
        {
            get
            {
                return this.localeField;
            }
            set
            {
                this.localeField = value;
            }
        }

        /// <remarks/>
        public string timeZone
        {
            get
            {
                return this.timeZoneField;
            }
            set
            {
                this.timeZoneField = value;
            }
        }
    }
}
