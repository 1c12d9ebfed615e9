namespace Evtaria.Modules.HpConnector.Connectors.OMi {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.hp.com/2009/software/opr/data_model")]
    [System.Xml.Serialization.XmlRootAttribute("management_template_version", Namespace="http://www.hp.com/2009/software/opr/data_model", IsNullable=false)]
    public class management_template_version_type : resource_base_type {
        
        private string display_labelField;
        
        private string descriptionField;
        
        private long major_versionField;
        
        private bool major_versionFieldSpecified;
        
        private long minor_versionField;
        
        private bool minor_versionFieldSpecified;
        
        private string ci_typeField;
        
        private string topology_viewField;
        
        private string ci_labelField;
        
        private management_template_ref_type management_template_refField;
        
        private parameter_list_type parameter_listField;
        
        private System.Xml.XmlElement[] anyField;
        
        private System.Xml.XmlAttribute[] anyAttrField;
        
        public string display_label {
            get {
                return this.display_labelField;
            }
            set {
                this.display_labelField = value;
            }
        }
        
        public string description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }
        
        public long major_version {
            get {
                return this.major_versionField;
            }
            set {
                this.major_versionField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool major_versionSpecified {
            get {
                return this.major_versionFieldSpecified;
            }
            set {
                this.major_versionFieldSpecified = value;
            }
        }
        
        public long minor_version {
            get {
                return this.minor_versionField;
            }
            set {
                this.minor_versionField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool minor_versionSpecified {
            get {
                return this.minor_versionFieldSpecified;
            }
            set {
                this.minor_versionFieldSpecified = value;
            }
        }
        
        public string ci_type {
            get {
                return this.ci_typeField;
            }
            set {
                this.ci_typeField = value;
            }
        }
        
        public string topology_view {
            get {
                return this.topology_viewField;
            }
            set {
                this.topology_viewField = value;
            }
        }
        
        public string ci_label {
            get {
                return this.ci_labelField;
            }
            set {
                this.ci_labelField = value;
            }
        }
        
        public management_template_ref_type management_template_ref {
            get {
                return this.management_template_refField;
            }
            set {
                this.management_template_refField = value;
            }
        }
        
        public parameter_list_type parameter_list {
            get {
                return this.parameter_listField;
            }
            set {
                this.parameter_listField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAnyElementAttribute()]
        public System.Xml.XmlElement[] Any {
            get {
                return this.anyField;
            }
            set {
                this.anyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAnyAttributeAttribute()]
        public System.Xml.XmlAttribute[] AnyAttr {
            get {
                return this.anyAttrField;
            }
            set {
                this.anyAttrField = value;
            }
        }
    }
}
