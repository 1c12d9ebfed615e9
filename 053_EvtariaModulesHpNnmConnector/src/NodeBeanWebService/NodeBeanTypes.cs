// The types and asynchronous call plumbing that the generated node web service client names,
// as the web service client generator writes them.
namespace Evtaria.Modules.HpNnmConnector.NodeBeanWebService {

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://node.sdk.nms.ov.hp.com/")]
    public partial class node {
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public System.DateTime created { get; set; }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool createdSpecified { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("customAttributes", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public customAttribute[] customAttributes { get; set; }
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string deviceCategory { get; set; }
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string deviceDescription { get; set; }
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string deviceFamily { get; set; }
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string deviceModel { get; set; }
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string deviceVendor { get; set; }
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public discoveryState discoveryState { get; set; }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool discoveryStateSpecified { get; set; }
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool endNode { get; set; }
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool IPv4Router { get; set; }
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string id { get; set; }
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool lanSwitch { get; set; }
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string longName { get; set; }
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public managementMode managementMode { get; set; }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool managementModeSpecified { get; set; }
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public System.DateTime modified { get; set; }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool modifiedSpecified { get; set; }
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string name { get; set; }
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string notes { get; set; }
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool snmpSupported { get; set; }
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string snmpVersion { get; set; }
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public status status { get; set; }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool statusSpecified { get; set; }
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string systemContact { get; set; }
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string systemDescription { get; set; }
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string systemLocation { get; set; }
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string systemName { get; set; }
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string systemObjectId { get; set; }
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string uuid { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://node.sdk.nms.ov.hp.com/")]
    public partial class customAttribute {
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string name { get; set; }
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string value { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://node.sdk.nms.ov.hp.com/")]
    public partial class capability {
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://node.sdk.nms.ov.hp.com/")]
    public partial class nodeConclusion {
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://node.sdk.nms.ov.hp.com/")]
    public enum status {
        NORMAL,
        WARNING,
        MINOR,
        MAJOR,
        CRITICAL,
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://node.sdk.nms.ov.hp.com/")]
    public enum managementMode {
        MANAGED,
        NOT_MANAGED,
        OUT_OF_SERVICE,
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://node.sdk.nms.ov.hp.com/")]
    public enum discoveryState {
        NEWLY_CREATED,
        DISCOVERY_COMPLETED,
        REDISCOVERY_REQUESTED,
    }

    [System.Xml.Serialization.XmlIncludeAttribute(typeof(expression))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(constraint))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(condition))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://filter.sdk.nms.ov.hp.com/")]
    public partial class filter {
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://filter.sdk.nms.ov.hp.com/")]
    public partial class condition : filter {
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string name { get; set; }
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public @operator @operator { get; set; }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool operatorSpecified { get; set; }
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string value { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://filter.sdk.nms.ov.hp.com/")]
    public partial class constraint : filter {
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string name { get; set; }
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string value { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://filter.sdk.nms.ov.hp.com/")]
    public partial class expression : filter {
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public booleanOperator @operator { get; set; }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool operatorSpecified { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("subFilters", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public filter[] subFilters { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://filter.sdk.nms.ov.hp.com/")]
    public enum @operator {
        EQ,
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://filter.sdk.nms.ov.hp.com/")]
    public enum booleanOperator {
        AND,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1055.0")]
    public delegate void addCapabilitiesCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1055.0")]
    public delegate void addCapabilitiesBulkCompletedEventHandler(object sender, addCapabilitiesBulkCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1055.0")]
    public delegate void addConclusionCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1055.0")]
    public delegate void addCustomAttributesCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1055.0")]
    public delegate void addCustomAttributesBulkCompletedEventHandler(object sender, addCustomAttributesBulkCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1055.0")]
    public delegate void addHintsCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1055.0")]
    public delegate void addSeedsCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1055.0")]
    public delegate void addSeedsForTenantCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1055.0")]
    public delegate void deleteNodeCompletedEventHandler(object sender, deleteNodeCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1055.0")]
    public delegate void deleteNodeByUuidCompletedEventHandler(object sender, deleteNodeByUuidCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1055.0")]
    public delegate void getConclusionsCompletedEventHandler(object sender, getConclusionsCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1055.0")]
    public delegate void getForwardableNodesCompletedEventHandler(object sender, getForwardableNodesCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1055.0")]
    public delegate void getNnmSystemNameCompletedEventHandler(object sender, getNnmSystemNameCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1055.0")]
    public delegate void getNodeCountCompletedEventHandler(object sender, getNodeCountCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1055.0")]
    public delegate void getNodesCompletedEventHandler(object sender, getNodesCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1055.0")]
    public delegate void isForwardableCompletedEventHandler(object sender, isForwardableCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1055.0")]
    public delegate void isLocalCompletedEventHandler(object sender, isLocalCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1055.0")]
    public delegate void pollHostsCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1055.0")]
    public delegate void rediscoverHostsCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1055.0")]
    public delegate void removeCapabilitiesCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1055.0")]
    public delegate void removeCapabilitiesBulkCompletedEventHandler(object sender, removeCapabilitiesBulkCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1055.0")]
    public delegate void removeCustomAttributesCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1055.0")]
    public delegate void removeCustomAttributesBulkCompletedEventHandler(object sender, removeCustomAttributesBulkCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1055.0")]
    public delegate void removeSeedsCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1055.0")]
    public delegate void updateCustomAttributesCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1055.0")]
    public delegate void updateManagementModeCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1055.0")]
    public delegate void updateNotesCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1055.0")]
    public partial class addCapabilitiesBulkCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        internal addCapabilitiesBulkCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1055.0")]
    public partial class addCustomAttributesBulkCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        internal addCustomAttributesBulkCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1055.0")]
    public partial class deleteNodeCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        internal deleteNodeCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1055.0")]
    public partial class deleteNodeByUuidCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        internal deleteNodeByUuidCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1055.0")]
    public partial class getConclusionsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        internal getConclusionsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1055.0")]
    public partial class getForwardableNodesCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        internal getForwardableNodesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1055.0")]
    public partial class getNnmSystemNameCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        internal getNnmSystemNameCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1055.0")]
    public partial class getNodeCountCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        internal getNodeCountCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1055.0")]
    public partial class getNodesCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        internal getNodesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1055.0")]
    public partial class isForwardableCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        internal isForwardableCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1055.0")]
    public partial class isLocalCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        internal isLocalCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1055.0")]
    public partial class removeCapabilitiesBulkCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        internal removeCapabilitiesBulkCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1055.0")]
    public partial class removeCustomAttributesBulkCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        internal removeCustomAttributesBulkCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
        }
    }
}
