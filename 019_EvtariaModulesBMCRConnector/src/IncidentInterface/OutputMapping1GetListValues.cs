using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Xml.Serialization;
using System.ComponentModel;

namespace Evtaria.Modules.BMCRConnector.IncidentInterface
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1085.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "urn:IXDALIN_HPD_IncidentInterface_Evtaria")]
    public partial class OutputMapping1GetListValues
    {

        private string incident_NumberField;

        private string summaryField;

        private string notesField;

        private string serviceField;

        private string ciField;

        private ImpactType? impactField;

        private UrgencyType? urgencyField;

        private PriorityType? priorityField;

        private StatusType statusField;

        private Status_ReasonType? status_ReasonField;

        private bool status_ReasonFieldSpecified;

        private string resolutionField;

        private string reported_DateField;

        private string last_Modified_DateField;

        private string first_Resolved_DateField;

        private string last_Resolved_DateField;

        private string support_CompanyField;

        private string support_OrganizationField;

        private string assigned_GroupField;

        private string assigneeField;

        private Service_TypeType? service_TypeField;

        private Incident_Association_TypeType? incident_Association_TypeField;

        private bool incident_Association_TypeFieldSpecified;

        private string operational_Cat_1Field;

        private string product_Cat_1Field;

        private string product_Cat_2Field;

        private string product_Cat_3Field;

        private string resolution_Cat_1Field;

        private string resolution_Cat_2Field;

        private string res_Product_Cat_1Field;

        private string res_Product_Cat_2Field;

        private string res_Product_Cat_3Field;

        private string companyField;

        private string departmentField;

        private string regionField;

        private string site_GroupField;

        private string siteField;

        private VIPType? vIPField;

        private bool vIPFieldSpecified;

        public OutputMapping1GetListValues()
        {
            this.res_Product_Cat_1Field = "Resolution Product Category Tier 1";
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
        public string Incident_Number
        {
            get
            {
                return this.incident_NumberField;
            }
            set
            {
                this.incident_NumberField = value;
            }
        }

        /// <remarks/>
        public string Summary
        {
            get
            {
                return this.summaryField;
            }
            set
            {
                this.summaryField = value;
            }
        }

        /// <remarks/>
        public string Notes
        {
            get
            {
                return this.notesField;
            }
            set
            {
                this.notesField = value;
            }
        }

        /// <remarks/>
        public string Service
        {
            get
            {
                return this.serviceField;
            }
            set
            {
                this.serviceField = value;
            }
        }

        /// <remarks/>
        public string CI
        {
            get
            {
                return this.ciField;
            }
            set
            {
                this.ciField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
        public ImpactType? Impact
        {
            get
            {
                return this.impactField;
            }
            set
            {
                this.impactField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
        public UrgencyType? Urgency
        {
            get
            {
                return this.urgencyField;
            }
            set
            {
                this.urgencyField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
        public PriorityType? Priority
        {
            get
            {
                return this.priorityField;
            }
            set
            {
                this.priorityField = value;
            }
        }

        /// <remarks/>
        public StatusType Status
        {
            get
            {
                return this.statusField;
            }
            set
            {
                this.statusField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
        public Status_ReasonType? Status_Reason
        {
            get
            {
                return this.status_ReasonField;
            }
            set
            {
                this.status_ReasonField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Status_ReasonSpecified
        {
            get
            {
                return this.status_ReasonFieldSpecified;
            }
            set
            {
                this.status_ReasonFieldSpecified = value;
            }
        }

        /// <remarks/>
        public string Resolution
        {
            get
            {
                return this.resolutionField;
            }
            set
            {
                this.resolutionField = value;
            }
        }

        /// <remarks/>
        public string Reported_Date
        {
            get
            {
                return this.reported_DateField;
            }
            set
            {
                this.reported_DateField = value;
            }
        }

        /// <remarks/>
        public string Last_Modified_Date
        {
            get
            {
                return this.last_Modified_DateField;
            }
            set
            {
                this.last_Modified_DateField = value;
            }
        }

        /// <remarks/>
        public string First_Resolved_Date
        {
            get
            {
                return this.first_Resolved_DateField;
            }
            set
            {
                this.first_Resolved_DateField = value;
            }
        }

        /// <remarks/>
        public string Last_Resolved_Date
        {
            get
            {
                return this.last_Resolved_DateField;
            }
            set
            {
                this.last_Resolved_DateField = value;
            }
        }

        /// <remarks/>
        public string Support_Company
        {
            get
            {
                return this.support_CompanyField;
            }
            set
            {
                this.support_CompanyField = value;
            }
        }

        /// <remarks/>
        public string Support_Organization
        {
            get
            {
                return this.support_OrganizationField;
            }
            set
            {
                this.support_OrganizationField = value;
            }
        }

        /// <remarks/>
        public string Assigned_Group
        {
            get
            {
                return this.assigned_GroupField;
            }
            set
            {
                this.assigned_GroupField = value;
            }
        }

        /// <remarks/>
        public string Assignee
        {
            get
            {
                return this.assigneeField;
            }
            set
            {
                this.assigneeField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
        public Service_TypeType? Service_Type
        {
            get
            {
                return this.service_TypeField;
            }
            set
            {
                this.service_TypeField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
        public Incident_Association_TypeType? Incident_Association_Type
        {
            get
            {
                return this.incident_Association_TypeField;
            }
            set
            {
                this.incident_Association_TypeField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Incident_Association_TypeSpecified
        {
            get
            {
                return this.incident_Association_TypeFieldSpecified;
            }
            set
            {
                this.incident_Association_TypeFieldSpecified = value;
            }
        }

        /// <remarks/>
        public string Operational_Cat_1
        {
            get
            {
                return this.operational_Cat_1Field;
            }
            set
            {
                this.operational_Cat_1Field = value;
            }
        }

        /// <remarks/>
        public string Product_Cat_1
        {
            get
            {
                return this.product_Cat_1Field;
            }
            set
            {
                this.product_Cat_1Field = value;
            }
        }

        /// <remarks/>
        public string Product_Cat_2
        {
            get
            {
                return this.product_Cat_2Field;
            }
            set
            {
                this.product_Cat_2Field = value;
            }
        }

        /// <remarks/>
        public string Product_Cat_3
        {
            get
            {
                return this.product_Cat_3Field;
            }
            set
            {
                this.product_Cat_3Field = value;
            }
        }

        /// <remarks/>
        public string Resolution_Cat_1
        {
            get
            {
                return this.resolution_Cat_1Field;
            }
            set
            {
                this.resolution_Cat_1Field = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
        public string Resolution_Cat_2
        {
            get
            {
                return this.resolution_Cat_2Field;
            }
            set
            {
                this.resolution_Cat_2Field = value;
            }
        }

        /// <remarks/>
        [System.ComponentModel.DefaultValueAttribute("Resolution Product Category Tier 1")]
        public string Res_Product_Cat_1
        {
            get
            {
                return this.res_Product_Cat_1Field;
            }
            set
            {
                this.res_Product_Cat_1Field = value;
            }
        }

        /// <remarks/>
        public string Res_Product_Cat_2
        {
            get
            {
                return this.res_Product_Cat_2Field;
            }
            set
            {
                this.res_Product_Cat_2Field = value;
            }
        }

        /// <remarks/>
        public string Res_Product_Cat_3
        {
            get
            {
                return this.res_Product_Cat_3Field;
            }
            set
            {
                this.res_Product_Cat_3Field = value;
            }
        }

        /// <remarks/>
        public string Company
        {
            get
            {
                return this.companyField;
            }
            set
            {
                this.companyField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
        public string Department
        {
            get
            {
                return this.departmentField;
            }
            set
            {
                this.departmentField = value;
            }
        }

        /// <remarks/>
        public string Region
        {
            get
            {
                return this.regionField;
            }
            set
            {
                this.regionField = value;
            }
        }

        /// <remarks/>
        public string Site_Group
        {
            get
            {
                return this.site_GroupField;
            }
            set
            {
                this.site_GroupField = value;
            }
        }

        /// <remarks/>
        public string Site
        {
            get
            {
                return this.siteField;
            }
            set
            {
                this.siteField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
        public VIPType? VIP
        {
            get
            {
                return this.vIPField;
            }
            set
            {
                this.vIPField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool VIPSpecified
        {
            get
            {
                return this.vIPFieldSpecified;
            }
            set
            {
                this.vIPFieldSpecified = value;
            }
        }
    }
}
