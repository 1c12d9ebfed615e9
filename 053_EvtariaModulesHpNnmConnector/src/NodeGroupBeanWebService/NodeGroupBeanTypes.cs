// The types and asynchronous call plumbing that the generated node group web service client names,
// as the web service client generator writes them.
namespace Evtaria.Modules.HpNnmConnector.NodeGroupBeanWebService {

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://nodegroup.sdk.nms.ov.hp.com/")]
    public partial class nodeGroup {
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string name { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://filter.sdk.nms.ov.hp.com/")]
    public partial class filter {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1055.0")]
    public delegate void getConclusionsCompletedEventHandler(object sender, getConclusionsCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1055.0")]
    public delegate void getMemberIdsCompletedEventHandler(object sender, getMemberIdsCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1055.0")]
    public delegate void getNodeGroupsCompletedEventHandler(object sender, getNodeGroupsCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1055.0")]
    public delegate void getNodeGroupsByNodeCompletedEventHandler(object sender, getNodeGroupsByNodeCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1055.0")]
    public partial class getConclusionsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        internal getConclusionsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1055.0")]
    public partial class getMemberIdsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        internal getMemberIdsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1055.0")]
    public partial class getNodeGroupsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        internal getNodeGroupsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1055.0")]
    public partial class getNodeGroupsByNodeCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        internal getNodeGroupsByNodeCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
        }
    }
}
