// The types and asynchronous call plumbing that the generated SNMP web service client names,
// as the web service client generator writes them.
namespace Evtaria.Modules.HpNnmConnector.SnmpBeanWebService {

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://snmp.sdk.nms.ov.hp.com/")]
    public enum asn1Constant {
        INTEGER,
        OCTET_STRING,
        OBJECT_IDENTIFIER,
        IP_ADDRESS,
        COUNTER32,
        GAUGE32,
        TIMETICKS,
        COUNTER64,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1055.0")]
    public delegate void getNameForOidCompletedEventHandler(object sender, getNameForOidCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1055.0")]
    public delegate void getNodeConfigCompletedEventHandler(object sender, getNodeConfigCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1055.0")]
    public delegate void getNodeConfigByIdsCompletedEventHandler(object sender, getNodeConfigByIdsCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1055.0")]
    public delegate void getNodeConfigurationCompletedEventHandler(object sender, getNodeConfigurationCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1055.0")]
    public delegate void getOidForNameCompletedEventHandler(object sender, getOidForNameCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1055.0")]
    public delegate void setNodeConfigCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1055.0")]
    public delegate void setNodeConfigurationCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1055.0")]
    public delegate void snmpGetCompletedEventHandler(object sender, snmpGetCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1055.0")]
    public delegate void snmpGetBulkCompletedEventHandler(object sender, snmpGetBulkCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1055.0")]
    public delegate void snmpGetNextCompletedEventHandler(object sender, snmpGetNextCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1055.0")]
    public delegate void snmpSetCompletedEventHandler(object sender, snmpSetCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1055.0")]
    public partial class getNameForOidCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        internal getNameForOidCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1055.0")]
    public partial class getNodeConfigCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        internal getNodeConfigCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1055.0")]
    public partial class getNodeConfigByIdsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        internal getNodeConfigByIdsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1055.0")]
    public partial class getNodeConfigurationCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        internal getNodeConfigurationCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1055.0")]
    public partial class getOidForNameCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        internal getOidForNameCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1055.0")]
    public partial class snmpGetCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        internal snmpGetCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1055.0")]
    public partial class snmpGetBulkCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        internal snmpGetBulkCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1055.0")]
    public partial class snmpGetNextCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        internal snmpGetNextCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1055.0")]
    public partial class snmpSetCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        internal snmpSetCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
        }
    }
}
