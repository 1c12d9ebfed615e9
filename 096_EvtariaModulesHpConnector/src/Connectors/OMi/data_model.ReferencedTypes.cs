using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace Evtaria.Modules.HpConnector.Connectors.OMi;

// The rest of the OMi data model (xsd-generated beside data_model.cs): the types that the
// generated classes and the connector name, with the elements that the connector reads.

[Serializable]
[GeneratedCode("xsd", "4.0.30319.18020")]
[DesignerCategory("code")]
[XmlType(Namespace = "http://www.hp.com/2009/software/opr/data_model")]
[XmlRoot("event_list", Namespace = "http://www.hp.com/2009/software/opr/data_model", IsNullable = false)]
public class event_list_type : resource_base_type
{
	[XmlElement("event")]
	public event_type[] @event { get; set; }

	public int total_size { get; set; }

	[XmlIgnore]
	public bool total_sizeSpecified { get; set; }
}

[Serializable]
[GeneratedCode("xsd", "4.0.30319.18020")]
[DesignerCategory("code")]
[XmlType(Namespace = "http://www.hp.com/2009/software/opr/data_model")]
[XmlRoot("event_change_list", Namespace = "http://www.hp.com/2009/software/opr/data_model", IsNullable = false)]
public class event_change_list_type : resource_base_type
{
}

[Serializable]
[GeneratedCode("xsd", "4.0.30319.18020")]
[DesignerCategory("code")]
[XmlType(Namespace = "http://www.hp.com/2009/software/opr/data_model")]
[XmlRoot("user", Namespace = "http://www.hp.com/2009/software/opr/data_model", IsNullable = false)]
public class user_type : resource_base_type
{
	public string login_name { get; set; }

	public string user_name { get; set; }
}

[Serializable]
[GeneratedCode("xsd", "4.0.30319.18020")]
[DesignerCategory("code")]
[XmlType(Namespace = "http://www.hp.com/2009/software/opr/data_model")]
[XmlRoot("group", Namespace = "http://www.hp.com/2009/software/opr/data_model", IsNullable = false)]
public class group_type : resource_base_type
{
	public string name { get; set; }
}

[Serializable]
[GeneratedCode("xsd", "4.0.30319.18020")]
[DesignerCategory("code")]
[XmlType(Namespace = "http://www.hp.com/2009/software/opr/data_model")]
[XmlRoot("control_transfer_info", Namespace = "http://www.hp.com/2009/software/opr/data_model", IsNullable = false)]
public class control_transfer_info_type : resource_base_type
{
	public string name { get; set; }

	public string display_label { get; set; }

	public string external_id { get; set; }

	public string initiated_by { get; set; }

	public string rule_name { get; set; }

	public string state { get; set; }
}

[Serializable]
[GeneratedCode("xsd", "4.0.30319.18020")]
[DesignerCategory("code")]
[XmlType(Namespace = "http://www.hp.com/2009/software/opr/data_model")]
public class match_info_type : resource_base_type
{
	public string policy_type { get; set; }

	public string policy_name { get; set; }

	public string condition_name { get; set; }
}

[Serializable]
[GeneratedCode("xsd", "4.0.30319.18020")]
[DesignerCategory("code")]
[XmlType(Namespace = "http://www.hp.com/2009/software/opr/data_model")]
[XmlRoot("custom_attribute_list", Namespace = "http://www.hp.com/2009/software/opr/data_model", IsNullable = false)]
public class custom_attribute_list_type : resource_base_type
{
	[XmlElement("custom_attribute")]
	public custom_attribute_type[] custom_attribute { get; set; }
}

[Serializable]
[GeneratedCode("xsd", "4.0.30319.18020")]
[DesignerCategory("code")]
[XmlType(Namespace = "http://www.hp.com/2009/software/opr/data_model")]
[XmlRoot("custom_attribute", Namespace = "http://www.hp.com/2009/software/opr/data_model", IsNullable = false)]
public class custom_attribute_type : resource_base_type
{
	public string name { get; set; }

	public string value { get; set; }
}

[Serializable]
[XmlInclude(typeof(node_hints_type))]
[XmlInclude(typeof(source_ci_hints_type))]
[XmlInclude(typeof(related_ci_hints_type))]
[GeneratedCode("xsd", "4.0.30319.18020")]
[DesignerCategory("code")]
[XmlType(Namespace = "http://www.hp.com/2009/software/opr/data_model")]
[XmlRoot("hint_base", Namespace = "http://www.hp.com/2009/software/opr/data_model", IsNullable = false)]
public abstract class hint_base_type : resource_base_type
{
}

[Serializable]
[GeneratedCode("xsd", "4.0.30319.18020")]
[DesignerCategory("code")]
[XmlType(Namespace = "http://www.hp.com/2009/software/opr/data_model")]
[XmlRoot("node_hints", Namespace = "http://www.hp.com/2009/software/opr/data_model", IsNullable = false)]
public class node_hints_type : hint_base_type
{
	public node_info_type node { get; set; }
}

[Serializable]
[GeneratedCode("xsd", "4.0.30319.18020")]
[DesignerCategory("code")]
[XmlType(Namespace = "http://www.hp.com/2009/software/opr/data_model")]
[XmlRoot("source_ci_hints", Namespace = "http://www.hp.com/2009/software/opr/data_model", IsNullable = false)]
public class source_ci_hints_type : hint_base_type
{
}

[Serializable]
[GeneratedCode("xsd", "4.0.30319.18020")]
[DesignerCategory("code")]
[XmlType(Namespace = "http://www.hp.com/2009/software/opr/data_model")]
[XmlRoot("related_ci_hints", Namespace = "http://www.hp.com/2009/software/opr/data_model", IsNullable = false)]
public class related_ci_hints_type : hint_base_type
{
}

[Serializable]
[GeneratedCode("xsd", "4.0.30319.18020")]
[DesignerCategory("code")]
[XmlType(Namespace = "http://www.hp.com/2009/software/opr/data_model")]
[XmlRoot("forwarding_info", Namespace = "http://www.hp.com/2009/software/opr/data_model", IsNullable = false)]
public class forwarding_info_type : node_info_base_type
{
}

[Serializable]
[GeneratedCode("xsd", "4.0.30319.18020")]
[DesignerCategory("code")]
[XmlType(Namespace = "http://www.hp.com/2009/software/opr/data_model")]
[XmlRoot("node", Namespace = "http://www.hp.com/2009/software/opr/data_model", IsNullable = false)]
public class node_type : configuration_item_base_type
{
}

[Serializable]
[GeneratedCode("xsd", "4.0.30319.18020")]
[DesignerCategory("code")]
[XmlType(Namespace = "http://www.hp.com/2009/software/opr/data_model")]
[XmlRoot("node_ref", Namespace = "http://www.hp.com/2009/software/opr/data_model", IsNullable = false)]
public class node_ref_type : configuration_item_base_ref_type
{
}

[Serializable]
[GeneratedCode("xsd", "4.0.30319.18020")]
[DesignerCategory("code")]
[XmlType(Namespace = "http://www.hp.com/2009/software/opr/data_model")]
[XmlRoot("symptom", Namespace = "http://www.hp.com/2009/software/opr/data_model", IsNullable = false)]
public class symptom_type : event_ref_base_type
{
}

[Serializable]
[GeneratedCode("xsd", "4.0.30319.18020")]
[DesignerCategory("code")]
[XmlType(Namespace = "http://www.hp.com/2009/software/opr/data_model")]
[XmlRoot("parameter_ref", Namespace = "http://www.hp.com/2009/software/opr/data_model", IsNullable = false)]
public class parameter_ref_type : resource_ref_base_type
{
}

[Serializable]
[GeneratedCode("xsd", "4.0.30319.18020")]
[DesignerCategory("code")]
[XmlType(Namespace = "http://www.hp.com/2009/software/opr/data_model")]
[XmlRoot("assignment_ref", Namespace = "http://www.hp.com/2009/software/opr/data_model", IsNullable = false)]
public class assignment_ref_type : resource_ref_base_type
{
}

[Serializable]
[GeneratedCode("xsd", "4.0.30319.18020")]
[DesignerCategory("code")]
[XmlType(Namespace = "http://www.hp.com/2009/software/opr/data_model")]
[XmlRoot("management_template_assignment_ref", Namespace = "http://www.hp.com/2009/software/opr/data_model", IsNullable = false)]
public class management_template_assignment_ref_type : resource_ref_base_type
{
}

[Serializable]
[GeneratedCode("xsd", "4.0.30319.18020")]
[DesignerCategory("code")]
[XmlType(Namespace = "http://www.hp.com/2009/software/opr/data_model")]
[XmlRoot("management_template_ref", Namespace = "http://www.hp.com/2009/software/opr/data_model", IsNullable = false)]
public class management_template_ref_type : resource_ref_base_type
{
}

[Serializable]
[GeneratedCode("xsd", "4.0.30319.18020")]
[DesignerCategory("code")]
[XmlType(Namespace = "http://www.hp.com/2009/software/opr/data_model")]
[XmlRoot("management_template_version_ref", Namespace = "http://www.hp.com/2009/software/opr/data_model", IsNullable = false)]
public class management_template_version_ref_type : resource_ref_base_type
{
}

[Serializable]
[GeneratedCode("xsd", "4.0.30319.18020")]
[DesignerCategory("code")]
[XmlType(Namespace = "http://www.hp.com/2009/software/opr/data_model")]
[XmlRoot("history_line_list_ref", Namespace = "http://www.hp.com/2009/software/opr/data_model", IsNullable = false)]
public class history_line_list_ref_type : resource_ref_base_type
{
}

[Serializable]
[GeneratedCode("xsd", "4.0.30319.18020")]
[DesignerCategory("code")]
[XmlType(Namespace = "http://www.hp.com/2009/software/opr/data_model")]
[XmlRoot("correlation_rule", Namespace = "http://www.hp.com/2009/software/opr/data_model", IsNullable = false)]
public class correlation_rule_type : resource_ref_base_type
{
}

[Serializable]
[GeneratedCode("xsd", "4.0.30319.18020")]
[DesignerCategory("code")]
[XmlType(Namespace = "http://www.hp.com/2009/software/opr/data_model")]
[XmlRoot("eti", Namespace = "http://www.hp.com/2009/software/opr/data_model", IsNullable = false)]
public class eti_type : resource_ref_base_type
{
}

[Serializable]
[GeneratedCode("xsd", "4.0.30319.18020")]
[DesignerCategory("code")]
[XmlType(Namespace = "http://www.hp.com/2009/software/opr/data_model")]
[XmlRoot("eti_value", Namespace = "http://www.hp.com/2009/software/opr/data_model", IsNullable = false)]
public class eti_value_type : resource_ref_base_type
{
}

[Serializable]
[GeneratedCode("xsd", "4.0.30319.18020")]
[DesignerCategory("code")]
[XmlType(Namespace = "http://www.hp.com/2009/software/opr/data_model")]
[XmlRoot("forwarding_info_property_change", Namespace = "http://www.hp.com/2009/software/opr/data_model", IsNullable = false)]
public class forwarding_info_property_change_type : event_property_change_type
{
}

[Serializable]
[GeneratedCode("xsd", "4.0.30319.18020")]
[DesignerCategory("code")]
[XmlType(Namespace = "http://www.hp.com/2009/software/opr/data_model")]
[XmlRoot("control_transferred_to_property_change", Namespace = "http://www.hp.com/2009/software/opr/data_model", IsNullable = false)]
public class control_transferred_to_property_change_type : event_property_change_type
{
}

[Serializable]
[GeneratedCode("xsd", "4.0.30319.18020")]
[DesignerCategory("code")]
[XmlType(Namespace = "http://www.hp.com/2009/software/opr/data_model")]
[XmlRoot("symptom_property_change", Namespace = "http://www.hp.com/2009/software/opr/data_model", IsNullable = false)]
public class symptom_property_change_type : event_property_change_type
{
}

[Serializable]
[GeneratedCode("xsd", "4.0.30319.18020")]
[DesignerCategory("code")]
[XmlType(Namespace = "http://www.hp.com/2009/software/opr/data_model")]
[XmlRoot("correlation_rule_property_change", Namespace = "http://www.hp.com/2009/software/opr/data_model", IsNullable = false)]
public class correlation_rule_property_change_type : event_property_change_type
{
}

[Serializable]
[GeneratedCode("xsd", "4.0.30319.18020")]
[DesignerCategory("code")]
[XmlType(Namespace = "http://www.hp.com/2009/software/opr/data_model")]
[XmlRoot("custom_attribute_property_change", Namespace = "http://www.hp.com/2009/software/opr/data_model", IsNullable = false)]
public class custom_attribute_property_change_type : event_property_change_type
{
}

[Serializable]
[GeneratedCode("xsd", "4.0.30319.18020")]
[DesignerCategory("code")]
[XmlType(Namespace = "http://www.hp.com/2009/software/opr/data_model")]
[XmlRoot("priority_property_change", Namespace = "http://www.hp.com/2009/software/opr/data_model", IsNullable = false)]
public class priority_property_change_type : event_property_change_type
{
}

[Serializable]
[GeneratedCode("xsd", "4.0.30319.18020")]
[DesignerCategory("code")]
[XmlType(Namespace = "http://www.hp.com/2009/software/opr/data_model")]
[XmlRoot("severity_property_change", Namespace = "http://www.hp.com/2009/software/opr/data_model", IsNullable = false)]
public class severity_property_change_type : event_property_change_type
{
}

[Serializable]
[GeneratedCode("xsd", "4.0.30319.18020")]
[DesignerCategory("code")]
[XmlType(Namespace = "http://www.hp.com/2009/software/opr/data_model")]
[XmlRoot("long_property_change", Namespace = "http://www.hp.com/2009/software/opr/data_model", IsNullable = false)]
public class long_property_change_type : event_property_change_type
{
}

[Serializable]
[GeneratedCode("xsd", "4.0.30319.18020")]
[DesignerCategory("code")]
[XmlType(Namespace = "http://www.hp.com/2009/software/opr/data_model")]
[XmlRoot("integer_property_change", Namespace = "http://www.hp.com/2009/software/opr/data_model", IsNullable = false)]
public class integer_property_change_type : event_property_change_type
{
}

[Serializable]
[GeneratedCode("xsd", "4.0.30319.18020")]
[DesignerCategory("code")]
[XmlType(Namespace = "http://www.hp.com/2009/software/opr/data_model")]
[XmlRoot("user_property_change", Namespace = "http://www.hp.com/2009/software/opr/data_model", IsNullable = false)]
public class user_property_change_type : event_property_change_type
{
}

[Serializable]
[GeneratedCode("xsd", "4.0.30319.18020")]
[DesignerCategory("code")]
[XmlType(Namespace = "http://www.hp.com/2009/software/opr/data_model")]
[XmlRoot("group_property_change", Namespace = "http://www.hp.com/2009/software/opr/data_model", IsNullable = false)]
public class group_property_change_type : event_property_change_type
{
}

[Serializable]
[GeneratedCode("xsd", "4.0.30319.18020")]
[DesignerCategory("code")]
[XmlType(Namespace = "http://www.hp.com/2009/software/opr/data_model")]
[XmlRoot("time_property_change", Namespace = "http://www.hp.com/2009/software/opr/data_model", IsNullable = false)]
public class time_property_change_type : event_property_change_type
{
}

[Serializable]
[GeneratedCode("xsd", "4.0.30319.18020")]
[DesignerCategory("code")]
[XmlType(Namespace = "http://www.hp.com/2009/software/opr/data_model")]
[XmlRoot("state_change", Namespace = "http://www.hp.com/2009/software/opr/data_model", IsNullable = false)]
public class state_change_type : event_property_change_type
{
}

[Serializable]
[GeneratedCode("xsd", "4.0.30319.18020")]
[DesignerCategory("code")]
[XmlType(Namespace = "http://www.hp.com/2009/software/opr/data_model")]
[XmlRoot("string_property_change", Namespace = "http://www.hp.com/2009/software/opr/data_model", IsNullable = false)]
public class string_property_change_type : event_property_change_type
{
}

[Serializable]
[GeneratedCode("xsd", "4.0.30319.18020")]
[DesignerCategory("code")]
[XmlType(Namespace = "http://www.hp.com/2009/software/opr/data_model")]
[XmlRoot("management_template_version_assignment", Namespace = "http://www.hp.com/2009/software/opr/data_model", IsNullable = false)]
public class management_template_version_assignment_type : assignment_type
{
}

[Serializable]
[GeneratedCode("xsd", "4.0.30319.18020")]
[DesignerCategory("code")]
[XmlType(Namespace = "http://www.hp.com/2009/software/opr/data_model")]
[XmlRoot("management_template_assignment", Namespace = "http://www.hp.com/2009/software/opr/data_model", IsNullable = false)]
public class management_template_assignment_type : assignment_type
{
}

[Serializable]
[XmlInclude(typeof(event_change_type))]
[GeneratedCode("xsd", "4.0.30319.18020")]
[DesignerCategory("code")]
[XmlType(Namespace = "http://www.hp.com/2009/software/opr/data_model")]
[XmlRoot("event_change_base", Namespace = "http://www.hp.com/2009/software/opr/data_model", IsNullable = false)]
public abstract class event_change_base_type : resource_base_type
{
}

[Serializable]
[GeneratedCode("xsd", "4.0.30319.18020")]
[DesignerCategory("code")]
[XmlType(Namespace = "http://www.hp.com/2009/software/opr/data_model")]
[XmlRoot("event_change", Namespace = "http://www.hp.com/2009/software/opr/data_model", IsNullable = false)]
public class event_change_type : event_change_base_type
{
}

[Serializable]
[GeneratedCode("xsd", "4.0.30319.18020")]
[DesignerCategory("code")]
[XmlType(Namespace = "http://www.hp.com/2009/software/opr/data_model")]
[XmlRoot("error", Namespace = "http://www.hp.com/2009/software/opr/data_model", IsNullable = false)]
public class error_type : resource_base_type
{
}

[Serializable]
[GeneratedCode("xsd", "4.0.30319.18020")]
[DesignerCategory("code")]
[XmlType(Namespace = "http://www.hp.com/2009/software/opr/data_model")]
[XmlRoot("error_list", Namespace = "http://www.hp.com/2009/software/opr/data_model", IsNullable = false)]
public class error_list_type : resource_base_type
{
}

[Serializable]
[GeneratedCode("xsd", "4.0.30319.18020")]
[DesignerCategory("code")]
[XmlType(Namespace = "http://www.hp.com/2009/software/opr/data_model")]
[XmlRoot("deployment_job_list", Namespace = "http://www.hp.com/2009/software/opr/data_model", IsNullable = false)]
public class deployment_job_list_type : resource_base_type
{
}

[Serializable]
[GeneratedCode("xsd", "4.0.30319.18020")]
[DesignerCategory("code")]
[XmlType(Namespace = "http://www.hp.com/2009/software/opr/data_model")]
[XmlRoot("deployment_job", Namespace = "http://www.hp.com/2009/software/opr/data_model", IsNullable = false)]
public class deployment_job_type : resource_base_type
{
}

[Serializable]
[GeneratedCode("xsd", "4.0.30319.18020")]
[DesignerCategory("code")]
[XmlType(Namespace = "http://www.hp.com/2009/software/opr/data_model")]
[XmlRoot("management_template_list", Namespace = "http://www.hp.com/2009/software/opr/data_model", IsNullable = false)]
public class management_template_list_type : resource_base_type
{
}

[Serializable]
[GeneratedCode("xsd", "4.0.30319.18020")]
[DesignerCategory("code")]
[XmlType(Namespace = "http://www.hp.com/2009/software/opr/data_model")]
[XmlRoot("management_template_version_ref_list", Namespace = "http://www.hp.com/2009/software/opr/data_model", IsNullable = false)]
public class management_template_version_ref_list_type : resource_base_type
{
}

[Serializable]
[GeneratedCode("xsd", "4.0.30319.18020")]
[DesignerCategory("code")]
[XmlType(Namespace = "http://www.hp.com/2009/software/opr/data_model")]
[XmlRoot("management_template", Namespace = "http://www.hp.com/2009/software/opr/data_model", IsNullable = false)]
public class management_template_type : resource_base_type
{
}

[Serializable]
[GeneratedCode("xsd", "4.0.30319.18020")]
[DesignerCategory("code")]
[XmlType(Namespace = "http://www.hp.com/2009/software/opr/data_model")]
[XmlRoot("assignment_list", Namespace = "http://www.hp.com/2009/software/opr/data_model", IsNullable = false)]
public class assignment_list_type : resource_base_type
{
}

[Serializable]
[GeneratedCode("xsd", "4.0.30319.18020")]
[DesignerCategory("code")]
[XmlType(Namespace = "http://www.hp.com/2009/software/opr/data_model")]
[XmlRoot("management_template_version_list", Namespace = "http://www.hp.com/2009/software/opr/data_model", IsNullable = false)]
public class management_template_version_list_type : resource_base_type
{
}

[Serializable]
[GeneratedCode("xsd", "4.0.30319.18020")]
[DesignerCategory("code")]
[XmlType(Namespace = "http://www.hp.com/2009/software/opr/data_model")]
[XmlRoot("parameter_list", Namespace = "http://www.hp.com/2009/software/opr/data_model", IsNullable = false)]
public class parameter_list_type : resource_base_type
{
}

[Serializable]
[GeneratedCode("xsd", "4.0.30319.18020")]
[DesignerCategory("code")]
[XmlType(Namespace = "http://www.hp.com/2009/software/opr/data_model")]
[XmlRoot("dependent_parameter_value_list", Namespace = "http://www.hp.com/2009/software/opr/data_model", IsNullable = false)]
public class dependent_parameter_value_list_type : resource_base_type
{
}

[Serializable]
[GeneratedCode("xsd", "4.0.30319.18020")]
[DesignerCategory("code")]
[XmlType(Namespace = "http://www.hp.com/2009/software/opr/data_model")]
[XmlRoot("parameter_value_instance", Namespace = "http://www.hp.com/2009/software/opr/data_model", IsNullable = false)]
public class parameter_value_instance_type : resource_base_type
{
}

[Serializable]
[GeneratedCode("xsd", "4.0.30319.18020")]
[DesignerCategory("code")]
[XmlType(Namespace = "http://www.hp.com/2009/software/opr/data_model")]
[XmlRoot("parameter_value_instance_list", Namespace = "http://www.hp.com/2009/software/opr/data_model", IsNullable = false)]
public class parameter_value_instance_list_type : resource_base_type
{
}

[Serializable]
[GeneratedCode("xsd", "4.0.30319.18020")]
[DesignerCategory("code")]
[XmlType(Namespace = "http://www.hp.com/2009/software/opr/data_model")]
[XmlRoot("dependent_parameter_list", Namespace = "http://www.hp.com/2009/software/opr/data_model", IsNullable = false)]
public class dependent_parameter_list_type : resource_base_type
{
}

[Serializable]
[GeneratedCode("xsd", "4.0.30319.18020")]
[DesignerCategory("code")]
[XmlType(Namespace = "http://www.hp.com/2009/software/opr/data_model")]
[XmlRoot("parameter_default_value", Namespace = "http://www.hp.com/2009/software/opr/data_model", IsNullable = false)]
public class parameter_default_value_type : resource_base_type
{
}

[Serializable]
[GeneratedCode("xsd", "4.0.30319.18020")]
[DesignerCategory("code")]
[XmlType(Namespace = "http://www.hp.com/2009/software/opr/data_model")]
[XmlRoot("enum_value_list", Namespace = "http://www.hp.com/2009/software/opr/data_model", IsNullable = false)]
public class enum_value_list_type : resource_base_type
{
}

[Serializable]
[GeneratedCode("xsd", "4.0.30319.18020")]
[DesignerCategory("code")]
[XmlType(Namespace = "http://www.hp.com/2009/software/opr/data_model")]
[XmlRoot("parameter", Namespace = "http://www.hp.com/2009/software/opr/data_model", IsNullable = false)]
public class parameter_type : resource_base_type
{
}

[Serializable]
[GeneratedCode("xsd", "4.0.30319.18020")]
[DesignerCategory("code")]
[XmlType(Namespace = "http://www.hp.com/2009/software/opr/data_model")]
[XmlRoot("parameter_context", Namespace = "http://www.hp.com/2009/software/opr/data_model", IsNullable = false)]
public class parameter_context_type : resource_base_type
{
}

[Serializable]
[GeneratedCode("xsd", "4.0.30319.18020")]
[DesignerCategory("code")]
[XmlType(Namespace = "http://www.hp.com/2009/software/opr/data_model")]
[XmlRoot("parameter_value", Namespace = "http://www.hp.com/2009/software/opr/data_model", IsNullable = false)]
public class parameter_value_type : resource_base_type
{
}

[Serializable]
[GeneratedCode("xsd", "4.0.30319.18020")]
[DesignerCategory("code")]
[XmlType(Namespace = "http://www.hp.com/2009/software/opr/data_model")]
[XmlRoot("parameter_value_list", Namespace = "http://www.hp.com/2009/software/opr/data_model", IsNullable = false)]
public class parameter_value_list_type : resource_base_type
{
}

[Serializable]
[GeneratedCode("xsd", "4.0.30319.18020")]
[DesignerCategory("code")]
[XmlType(Namespace = "http://www.hp.com/2009/software/opr/data_model")]
[XmlRoot("source_info", Namespace = "http://www.hp.com/2009/software/opr/data_model", IsNullable = false)]
public class source_info_type : resource_base_type
{
}

[Serializable]
[GeneratedCode("xsd", "4.0.30319.18020")]
[DesignerCategory("code")]
[XmlType(Namespace = "http://www.hp.com/2009/software/opr/data_model")]
[XmlRoot("forwarding_info_list", Namespace = "http://www.hp.com/2009/software/opr/data_model", IsNullable = false)]
public class forwarding_info_list_type : resource_base_type
{
}

[Serializable]
[GeneratedCode("xsd", "4.0.30319.18020")]
[DesignerCategory("code")]
[XmlType(Namespace = "http://www.hp.com/2009/software/opr/data_model")]
[XmlRoot("ci_resolution_info", Namespace = "http://www.hp.com/2009/software/opr/data_model", IsNullable = false)]
public class ci_resolution_info_type : resource_base_type
{
}

[Serializable]
[GeneratedCode("xsd", "4.0.30319.18020")]
[DesignerCategory("code")]
[XmlType(Namespace = "http://www.hp.com/2009/software/opr/data_model")]
[XmlRoot("symptom_list", Namespace = "http://www.hp.com/2009/software/opr/data_model", IsNullable = false)]
public class symptom_list_type : resource_base_type
{
}

[Serializable]
[GeneratedCode("xsd", "4.0.30319.18020")]
[DesignerCategory("code")]
[XmlType(Namespace = "http://www.hp.com/2009/software/opr/data_model")]
[XmlRoot("history_line", Namespace = "http://www.hp.com/2009/software/opr/data_model", IsNullable = false)]
public class history_line_type : resource_base_type
{
}

[Serializable]
[GeneratedCode("xsd", "4.0.30319.18020")]
[DesignerCategory("code")]
[XmlType(Namespace = "http://www.hp.com/2009/software/opr/data_model")]
[XmlRoot("history_line_list", Namespace = "http://www.hp.com/2009/software/opr/data_model", IsNullable = false)]
public class history_line_list_type : resource_base_type
{
}
[Serializable]
[GeneratedCode("xsd", "4.0.30319.18020")]
[DesignerCategory("code")]
[XmlType(Namespace = "http://www.hp.com/2009/software/opr/data_model")]
public class link_type
{
}

// The dashboard schema's types (beside dashboardType in OMiWsClient.cs).
[Serializable]
[GeneratedCode("xsd", "4.0.30319.18020")]
[DesignerCategory("code")]
public class propertyType
{
}

[Serializable]
[GeneratedCode("xsd", "4.0.30319.18020")]
public enum widgetTypeEnum
{
}

[Serializable]
[GeneratedCode("xsd", "4.0.30319.18020")]
public enum dashboardPurposeEnum
{
}

[Serializable]
[GeneratedCode("xsd", "4.0.30319.18020")]
[XmlType(Namespace = "http://www.hp.com/2009/software/opr/data_model")]
public enum severity_type
{
	minor,
	major,
	critical
}
