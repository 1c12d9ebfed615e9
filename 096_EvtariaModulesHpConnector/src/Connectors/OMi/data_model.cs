using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml;
using System.Xml.Serialization;

namespace Evtaria.Modules.HpConnector.Connectors.OMi;

[Serializable]
[XmlInclude(typeof(error_type))]
[XmlInclude(typeof(error_list_type))]
[XmlInclude(typeof(deployment_job_list_type))]
[XmlInclude(typeof(deployment_job_type))]
[XmlInclude(typeof(management_template_list_type))]
[XmlInclude(typeof(management_template_version_ref_list_type))]
[XmlInclude(typeof(management_template_type))]
[XmlInclude(typeof(assignment_list_type))]
[XmlInclude(typeof(management_template_version_list_type))]
[XmlInclude(typeof(parameter_list_type))]
[XmlInclude(typeof(management_template_version_type))]
[XmlInclude(typeof(dependent_parameter_value_list_type))]
[XmlInclude(typeof(parameter_value_instance_type))]
[XmlInclude(typeof(parameter_value_instance_list_type))]
[XmlInclude(typeof(dependent_parameter_list_type))]
[XmlInclude(typeof(parameter_default_value_type))]
[XmlInclude(typeof(enum_value_list_type))]
[XmlInclude(typeof(parameter_type))]
[XmlInclude(typeof(parameter_context_type))]
[XmlInclude(typeof(parameter_value_type))]
[XmlInclude(typeof(parameter_value_list_type))]
[XmlInclude(typeof(assignment_type))]
[XmlInclude(typeof(management_template_version_assignment_type))]
[XmlInclude(typeof(management_template_assignment_type))]
[XmlInclude(typeof(event_change_list_type))]
[XmlInclude(typeof(event_list_type))]
[XmlInclude(typeof(source_info_type))]
[XmlInclude(typeof(forwarding_info_list_type))]
[XmlInclude(typeof(control_transfer_info_type))]
[XmlInclude(typeof(ci_resolution_info_type))]
[XmlInclude(typeof(annotation_type))]
[XmlInclude(typeof(annotation_list_type))]
[XmlInclude(typeof(custom_attribute_type))]
[XmlInclude(typeof(custom_attribute_list_type))]
[XmlInclude(typeof(symptom_list_type))]
[XmlInclude(typeof(action_base_type))]
[XmlInclude(typeof(action_type))]
[XmlInclude(typeof(event_type))]
[XmlInclude(typeof(event_property_change_type))]
[XmlInclude(typeof(forwarding_info_property_change_type))]
[XmlInclude(typeof(control_transferred_to_property_change_type))]
[XmlInclude(typeof(symptom_property_change_type))]
[XmlInclude(typeof(annotation_property_change_type))]
[XmlInclude(typeof(correlation_rule_property_change_type))]
[XmlInclude(typeof(custom_attribute_property_change_type))]
[XmlInclude(typeof(priority_property_change_type))]
[XmlInclude(typeof(severity_property_change_type))]
[XmlInclude(typeof(long_property_change_type))]
[XmlInclude(typeof(integer_property_change_type))]
[XmlInclude(typeof(user_property_change_type))]
[XmlInclude(typeof(group_property_change_type))]
[XmlInclude(typeof(time_property_change_type))]
[XmlInclude(typeof(state_change_type))]
[XmlInclude(typeof(string_property_change_type))]
[XmlInclude(typeof(event_change_base_type))]
[XmlInclude(typeof(event_change_type))]
[XmlInclude(typeof(history_line_type))]
[XmlInclude(typeof(history_line_list_type))]
[XmlInclude(typeof(configuration_item_base_type))]
[XmlInclude(typeof(node_type))]
[XmlInclude(typeof(configuration_item_type))]
[XmlInclude(typeof(resource_ref_base_type))]
[XmlInclude(typeof(parameter_ref_type))]
[XmlInclude(typeof(assignment_ref_type))]
[XmlInclude(typeof(management_template_assignment_ref_type))]
[XmlInclude(typeof(annotation_list_ref_type))]
[XmlInclude(typeof(management_template_ref_type))]
[XmlInclude(typeof(management_template_version_ref_type))]
[XmlInclude(typeof(history_line_list_ref_type))]
[XmlInclude(typeof(correlation_rule_type))]
[XmlInclude(typeof(eti_type))]
[XmlInclude(typeof(eti_value_type))]
[XmlInclude(typeof(configuration_item_base_ref_type))]
[XmlInclude(typeof(node_ref_type))]
[XmlInclude(typeof(affects_business_service_type))]
[XmlInclude(typeof(related_ci_type))]
[XmlInclude(typeof(event_ref_base_type))]
[XmlInclude(typeof(symptom_type))]
[XmlInclude(typeof(event_ref_type))]
[XmlInclude(typeof(node_info_base_type))]
[XmlInclude(typeof(forwarding_info_type))]
[XmlInclude(typeof(node_info_type))]
[XmlInclude(typeof(hint_base_type))]
[XmlInclude(typeof(node_hints_type))]
[XmlInclude(typeof(source_ci_hints_type))]
[XmlInclude(typeof(related_ci_hints_type))]
[GeneratedCode("xsd", "4.0.30319.18020")]
[DebuggerStepThrough]
[DesignerCategory("code")]
[XmlType(Namespace = "http://www.hp.com/2009/software/opr/data_model")]
[XmlRoot("resource_base", Namespace = "http://www.hp.com/2009/software/opr/data_model", IsNullable = false)]
public abstract class resource_base_type
{
	private string idField;

	private string versionField;

	private bool versionFieldSpecified;

	private string selfField;

	private string typeField;

	private string version1Field;

	public string id
	{
		get
		{
			return idField;
		}
		set
		{
			idField = value;
		}
	}

	public string version
	{
		get
		{
			return versionField;
		}
		set
		{
			versionField = value;
		}
	}

	[XmlIgnore]
	public bool versionSpecified
	{
		get
		{
			return versionFieldSpecified;
		}
		set
		{
			versionFieldSpecified = value;
		}
	}

	[XmlAttribute]
	public string self
	{
		get
		{
			return selfField;
		}
		set
		{
			selfField = value;
		}
	}

	[XmlAttribute]
	public string type
	{
		get
		{
			return typeField;
		}
		set
		{
			typeField = value;
		}
	}

	[XmlAttribute("version")]
	public string version1
	{
		get
		{
			return version1Field;
		}
		set
		{
			version1Field = value;
		}
	}
}

[Serializable]
[GeneratedCode("xsd", "4.0.30319.18020")]
[DebuggerStepThrough]
[DesignerCategory("code")]
[XmlType(Namespace = "http://www.hp.com/2009/software/opr/data_model")]
[XmlRoot("affects_business_service", Namespace = "http://www.hp.com/2009/software/opr/data_model", IsNullable = false)]
public class affects_business_service_type : configuration_item_base_ref_type
{
	private configuration_item_type configuration_itemField;

	private XmlElement[] anyField;

	private XmlAttribute[] anyAttrField;

	public configuration_item_type configuration_item
	{
		get
		{
			return configuration_itemField;
		}
		set
		{
			configuration_itemField = value;
		}
	}

	[XmlAnyElement]
	public XmlElement[] Any
	{
		get
		{
			return anyField;
		}
		set
		{
			anyField = value;
		}
	}

	[XmlAnyAttribute]
	public XmlAttribute[] AnyAttr
	{
		get
		{
			return anyAttrField;
		}
		set
		{
			anyAttrField = value;
		}
	}
}

[Serializable]
[GeneratedCode("xsd", "4.0.30319.18020")]
[DebuggerStepThrough]
[DesignerCategory("code")]
[XmlType(Namespace = "http://www.hp.com/2009/software/opr/data_model")]
[XmlRoot("configuration_item", Namespace = "http://www.hp.com/2009/software/opr/data_model", IsNullable = false)]
public class configuration_item_type : configuration_item_base_type
{
	private string type_labelField;

	private affects_business_service_type[] affects_business_service_listField;

	private XmlElement[] anyField;

	private XmlAttribute[] anyAttrField;

	public string type_label
	{
		get
		{
			return type_labelField;
		}
		set
		{
			type_labelField = value;
		}
	}

	[XmlArrayItem("affects_business_service", IsNullable = false)]
	public affects_business_service_type[] affects_business_service_list
	{
		get
		{
			return affects_business_service_listField;
		}
		set
		{
			affects_business_service_listField = value;
		}
	}

	[XmlAnyElement]
	public XmlElement[] Any
	{
		get
		{
			return anyField;
		}
		set
		{
			anyField = value;
		}
	}

	[XmlAnyAttribute]
	public XmlAttribute[] AnyAttr
	{
		get
		{
			return anyAttrField;
		}
		set
		{
			anyAttrField = value;
		}
	}
}

[Serializable]
[XmlInclude(typeof(node_type))]
[XmlInclude(typeof(configuration_item_type))]
[GeneratedCode("xsd", "4.0.30319.18020")]
[DebuggerStepThrough]
[DesignerCategory("code")]
[XmlType(Namespace = "http://www.hp.com/2009/software/opr/data_model")]
[XmlRoot("configuration_item_base", Namespace = "http://www.hp.com/2009/software/opr/data_model", IsNullable = false)]
public abstract class configuration_item_base_type : resource_base_type
{
	private string global_idField;

	private string type1Field;

	private string nameField;

	private string display_labelField;

	private related_ci_type part_ofField;

	public string global_id
	{
		get
		{
			return global_idField;
		}
		set
		{
			global_idField = value;
		}
	}

	[XmlElement("type")]
	public string type1
	{
		get
		{
			return type1Field;
		}
		set
		{
			type1Field = value;
		}
	}

	public string name
	{
		get
		{
			return nameField;
		}
		set
		{
			nameField = value;
		}
	}

	public string display_label
	{
		get
		{
			return display_labelField;
		}
		set
		{
			display_labelField = value;
		}
	}

	public related_ci_type part_of
	{
		get
		{
			return part_ofField;
		}
		set
		{
			part_ofField = value;
		}
	}
}

[Serializable]
[GeneratedCode("xsd", "4.0.30319.18020")]
[DebuggerStepThrough]
[DesignerCategory("code")]
[XmlType(Namespace = "http://www.hp.com/2009/software/opr/data_model")]
[XmlRoot("related_ci", Namespace = "http://www.hp.com/2009/software/opr/data_model", IsNullable = false)]
public class related_ci_type : configuration_item_base_ref_type
{
	private configuration_item_type configuration_itemField;

	private string sub_componentField;

	private XmlElement[] anyField;

	private XmlAttribute[] anyAttrField;

	public configuration_item_type configuration_item
	{
		get
		{
			return configuration_itemField;
		}
		set
		{
			configuration_itemField = value;
		}
	}

	public string sub_component
	{
		get
		{
			return sub_componentField;
		}
		set
		{
			sub_componentField = value;
		}
	}

	[XmlAnyElement]
	public XmlElement[] Any
	{
		get
		{
			return anyField;
		}
		set
		{
			anyField = value;
		}
	}

	[XmlAnyAttribute]
	public XmlAttribute[] AnyAttr
	{
		get
		{
			return anyAttrField;
		}
		set
		{
			anyAttrField = value;
		}
	}
}

[Serializable]
[XmlInclude(typeof(node_ref_type))]
[XmlInclude(typeof(affects_business_service_type))]
[XmlInclude(typeof(related_ci_type))]
[GeneratedCode("xsd", "4.0.30319.18020")]
[DebuggerStepThrough]
[DesignerCategory("code")]
[XmlType(Namespace = "http://www.hp.com/2009/software/opr/data_model")]
[XmlRoot("configuration_item_base_ref", Namespace = "http://www.hp.com/2009/software/opr/data_model", IsNullable = false)]
public abstract class configuration_item_base_ref_type : resource_ref_base_type
{
}

[Serializable]
[XmlInclude(typeof(parameter_ref_type))]
[XmlInclude(typeof(assignment_ref_type))]
[XmlInclude(typeof(management_template_assignment_ref_type))]
[XmlInclude(typeof(annotation_list_ref_type))]
[XmlInclude(typeof(management_template_ref_type))]
[XmlInclude(typeof(management_template_version_ref_type))]
[XmlInclude(typeof(history_line_list_ref_type))]
[XmlInclude(typeof(correlation_rule_type))]
[XmlInclude(typeof(eti_type))]
[XmlInclude(typeof(eti_value_type))]
[XmlInclude(typeof(configuration_item_base_ref_type))]
[XmlInclude(typeof(node_ref_type))]
[XmlInclude(typeof(affects_business_service_type))]
[XmlInclude(typeof(related_ci_type))]
[XmlInclude(typeof(event_ref_base_type))]
[XmlInclude(typeof(symptom_type))]
[XmlInclude(typeof(event_ref_type))]
[GeneratedCode("xsd", "4.0.30319.18020")]
[DebuggerStepThrough]
[DesignerCategory("code")]
[XmlType(Namespace = "http://www.hp.com/2009/software/opr/data_model")]
[XmlRoot("resource_ref_base", Namespace = "http://www.hp.com/2009/software/opr/data_model", IsNullable = false)]
public abstract class resource_ref_base_type : resource_base_type
{
	private string target_idField;

	private string target_global_idField;

	private string target_typeField;

	private string target_hrefField;

	private string target_roleField;

	public string target_id
	{
		get
		{
			return target_idField;
		}
		set
		{
			target_idField = value;
		}
	}

	public string target_global_id
	{
		get
		{
			return target_global_idField;
		}
		set
		{
			target_global_idField = value;
		}
	}

	public string target_type
	{
		get
		{
			return target_typeField;
		}
		set
		{
			target_typeField = value;
		}
	}

	public string target_href
	{
		get
		{
			return target_hrefField;
		}
		set
		{
			target_hrefField = value;
		}
	}

	[XmlAttribute]
	public string target_role
	{
		get
		{
			return target_roleField;
		}
		set
		{
			target_roleField = value;
		}
	}
}

[Serializable]
[GeneratedCode("xsd", "4.0.30319.18020")]
[DebuggerStepThrough]
[DesignerCategory("code")]
[XmlType(Namespace = "http://www.hp.com/2009/software/opr/data_model")]
[XmlRoot("annotation", Namespace = "http://www.hp.com/2009/software/opr/data_model", IsNullable = false)]
public class annotation_type : resource_base_type
{
	private event_ref_type event_refField;

	private string authorField;

	private DateTime time_createdField;

	private bool time_createdFieldSpecified;

	private string textField;

	private XmlElement[] anyField;

	private XmlAttribute[] anyAttrField;

	public event_ref_type event_ref
	{
		get
		{
			return event_refField;
		}
		set
		{
			event_refField = value;
		}
	}

	public string author
	{
		get
		{
			return authorField;
		}
		set
		{
			authorField = value;
		}
	}

	public DateTime time_created
	{
		get
		{
			return time_createdField;
		}
		set
		{
			time_createdField = value;
		}
	}

	[XmlIgnore]
	public bool time_createdSpecified
	{
		get
		{
			return time_createdFieldSpecified;
		}
		set
		{
			time_createdFieldSpecified = value;
		}
	}

	public string text
	{
		get
		{
			return textField;
		}
		set
		{
			textField = value;
		}
	}

	[XmlAnyElement]
	public XmlElement[] Any
	{
		get
		{
			return anyField;
		}
		set
		{
			anyField = value;
		}
	}

	[XmlAnyAttribute]
	public XmlAttribute[] AnyAttr
	{
		get
		{
			return anyAttrField;
		}
		set
		{
			anyAttrField = value;
		}
	}
}

[Serializable]
[GeneratedCode("xsd", "4.0.30319.18020")]
[DebuggerStepThrough]
[DesignerCategory("code")]
[XmlType(Namespace = "http://www.hp.com/2009/software/opr/data_model")]
[XmlRoot("event_ref", Namespace = "http://www.hp.com/2009/software/opr/data_model", IsNullable = false)]
public class event_ref_type : event_ref_base_type
{
	private string titleField;

	private XmlElement[] anyField;

	private XmlAttribute[] anyAttrField;

	public string title
	{
		get
		{
			return titleField;
		}
		set
		{
			titleField = value;
		}
	}

	[XmlAnyElement]
	public XmlElement[] Any
	{
		get
		{
			return anyField;
		}
		set
		{
			anyField = value;
		}
	}

	[XmlAnyAttribute]
	public XmlAttribute[] AnyAttr
	{
		get
		{
			return anyAttrField;
		}
		set
		{
			anyAttrField = value;
		}
	}
}

[Serializable]
[XmlInclude(typeof(symptom_type))]
[XmlInclude(typeof(event_ref_type))]
[GeneratedCode("xsd", "4.0.30319.18020")]
[DebuggerStepThrough]
[DesignerCategory("code")]
[XmlType(Namespace = "http://www.hp.com/2009/software/opr/data_model")]
[XmlRoot("event_ref_base", Namespace = "http://www.hp.com/2009/software/opr/data_model", IsNullable = false)]
public abstract class event_ref_base_type : resource_ref_base_type
{
}

[Serializable]
[GeneratedCode("xsd", "4.0.30319.18020")]
[DebuggerStepThrough]
[DesignerCategory("code")]
[XmlType(Namespace = "http://www.hp.com/2009/software/opr/data_model")]
[XmlRoot("annotation_list", Namespace = "http://www.hp.com/2009/software/opr/data_model", IsNullable = false)]
public class annotation_list_type : resource_base_type
{
	private annotation_type[] annotationField;

	private XmlElement[] anyField;

	private XmlAttribute[] anyAttrField;

	[XmlElement("annotation")]
	public annotation_type[] annotation
	{
		get
		{
			return annotationField;
		}
		set
		{
			annotationField = value;
		}
	}

	[XmlAnyElement]
	public XmlElement[] Any
	{
		get
		{
			return anyField;
		}
		set
		{
			anyField = value;
		}
	}

	[XmlAnyAttribute]
	public XmlAttribute[] AnyAttr
	{
		get
		{
			return anyAttrField;
		}
		set
		{
			anyAttrField = value;
		}
	}
}

[Serializable]
[GeneratedCode("xsd", "4.0.30319.18020")]
[DebuggerStepThrough]
[DesignerCategory("code")]
[XmlType(Namespace = "http://www.hp.com/2009/software/opr/data_model")]
[XmlRoot("annotation_list_ref", Namespace = "http://www.hp.com/2009/software/opr/data_model", IsNullable = false)]
public class annotation_list_ref_type : resource_ref_base_type
{
	private XmlElement[] anyField;

	private XmlAttribute[] anyAttrField;

	[XmlAnyElement]
	public XmlElement[] Any
	{
		get
		{
			return anyField;
		}
		set
		{
			anyField = value;
		}
	}

	[XmlAnyAttribute]
	public XmlAttribute[] AnyAttr
	{
		get
		{
			return anyAttrField;
		}
		set
		{
			anyAttrField = value;
		}
	}
}

[Serializable]
[GeneratedCode("xsd", "4.0.30319.18020")]
[DebuggerStepThrough]
[DesignerCategory("code")]
[XmlType(Namespace = "http://www.hp.com/2009/software/opr/data_model")]
[XmlRoot("annotation_property_change", Namespace = "http://www.hp.com/2009/software/opr/data_model", IsNullable = false)]
public class annotation_property_change_type : event_property_change_type
{
	private string property_nameField;

	private string annotation_idField;

	private string authorField;

	private object previous_valueField;

	private object current_valueField;

	private string change_operationField;

	private XmlElement[] anyField;

	private XmlAttribute[] anyAttrField;

	public string property_name
	{
		get
		{
			return property_nameField;
		}
		set
		{
			property_nameField = value;
		}
	}

	public string annotation_id
	{
		get
		{
			return annotation_idField;
		}
		set
		{
			annotation_idField = value;
		}
	}

	public string author
	{
		get
		{
			return authorField;
		}
		set
		{
			authorField = value;
		}
	}

	public object previous_value
	{
		get
		{
			return previous_valueField;
		}
		set
		{
			previous_valueField = value;
		}
	}

	public object current_value
	{
		get
		{
			return current_valueField;
		}
		set
		{
			current_valueField = value;
		}
	}

	public string change_operation
	{
		get
		{
			return change_operationField;
		}
		set
		{
			change_operationField = value;
		}
	}

	[XmlAnyElement]
	public XmlElement[] Any
	{
		get
		{
			return anyField;
		}
		set
		{
			anyField = value;
		}
	}

	[XmlAnyAttribute]
	public XmlAttribute[] AnyAttr
	{
		get
		{
			return anyAttrField;
		}
		set
		{
			anyAttrField = value;
		}
	}
}

[Serializable]
[XmlInclude(typeof(forwarding_info_property_change_type))]
[XmlInclude(typeof(control_transferred_to_property_change_type))]
[XmlInclude(typeof(symptom_property_change_type))]
[XmlInclude(typeof(annotation_property_change_type))]
[XmlInclude(typeof(correlation_rule_property_change_type))]
[XmlInclude(typeof(custom_attribute_property_change_type))]
[XmlInclude(typeof(priority_property_change_type))]
[XmlInclude(typeof(severity_property_change_type))]
[XmlInclude(typeof(long_property_change_type))]
[XmlInclude(typeof(integer_property_change_type))]
[XmlInclude(typeof(user_property_change_type))]
[XmlInclude(typeof(group_property_change_type))]
[XmlInclude(typeof(time_property_change_type))]
[XmlInclude(typeof(state_change_type))]
[XmlInclude(typeof(string_property_change_type))]
[GeneratedCode("xsd", "4.0.30319.18020")]
[DebuggerStepThrough]
[DesignerCategory("code")]
[XmlType(Namespace = "http://www.hp.com/2009/software/opr/data_model")]
[XmlRoot("event_property_change", Namespace = "http://www.hp.com/2009/software/opr/data_model", IsNullable = false)]
public abstract class event_property_change_type : resource_base_type
{
}

[Serializable]
[XmlInclude(typeof(management_template_version_assignment_type))]
[XmlInclude(typeof(management_template_assignment_type))]
[GeneratedCode("xsd", "4.0.30319.18020")]
[DebuggerStepThrough]
[DesignerCategory("code")]
[XmlType(Namespace = "http://www.hp.com/2009/software/opr/data_model")]
[XmlRoot("assignment", Namespace = "http://www.hp.com/2009/software/opr/data_model", IsNullable = false)]
public abstract class assignment_type : resource_base_type
{
	private related_ci_type related_ciField;

	private bool is_enabledField;

	private bool is_enabledFieldSpecified;

	private parameter_value_list_type parameter_value_listField;

	private string assigned_byField;

	private string last_updated_byField;

	private DateTime time_createdField;

	private bool time_createdFieldSpecified;

	private DateTime time_last_updatedField;

	private bool time_last_updatedFieldSpecified;

	private link_type[] linkField;

	public related_ci_type related_ci
	{
		get
		{
			return related_ciField;
		}
		set
		{
			related_ciField = value;
		}
	}

	public bool is_enabled
	{
		get
		{
			return is_enabledField;
		}
		set
		{
			is_enabledField = value;
		}
	}

	[XmlIgnore]
	public bool is_enabledSpecified
	{
		get
		{
			return is_enabledFieldSpecified;
		}
		set
		{
			is_enabledFieldSpecified = value;
		}
	}

	public parameter_value_list_type parameter_value_list
	{
		get
		{
			return parameter_value_listField;
		}
		set
		{
			parameter_value_listField = value;
		}
	}

	public string assigned_by
	{
		get
		{
			return assigned_byField;
		}
		set
		{
			assigned_byField = value;
		}
	}

	public string last_updated_by
	{
		get
		{
			return last_updated_byField;
		}
		set
		{
			last_updated_byField = value;
		}
	}

	public DateTime time_created
	{
		get
		{
			return time_createdField;
		}
		set
		{
			time_createdField = value;
		}
	}

	[XmlIgnore]
	public bool time_createdSpecified
	{
		get
		{
			return time_createdFieldSpecified;
		}
		set
		{
			time_createdFieldSpecified = value;
		}
	}

	public DateTime time_last_updated
	{
		get
		{
			return time_last_updatedField;
		}
		set
		{
			time_last_updatedField = value;
		}
	}

	[XmlIgnore]
	public bool time_last_updatedSpecified
	{
		get
		{
			return time_last_updatedFieldSpecified;
		}
		set
		{
			time_last_updatedFieldSpecified = value;
		}
	}

	[XmlElement("link")]
	public link_type[] link
	{
		get
		{
			return linkField;
		}
		set
		{
			linkField = value;
		}
	}
}
