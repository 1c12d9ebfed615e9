/*
 * Holds XPath expressions as string constants for reading and writing XML messages whose root
 * element is mm_message. They reach the header attributes, the status, info, config, command,
 * event, data, meta, attachment and signature sections. A second group addresses the same message
 * shape inside an XSL stylesheet, under xsl:stylesheet/xsl:template. Callers pick a constant, fill
 * any {0} or {1} slots with string.Format, and run the result through an XPath select on the
 * message or stylesheet. Every path is relative and starts at mm_message or xsl:stylesheet, so it
 * must be evaluated with the document node as context. Run from the root element, it would look
 * for a second mm_message below the first and match nothing.
 */
namespace Evtaria.Xml
{
    public class XPaths
    {
        /// <summary>
        /// mm_message
        /// </summary>
        public const string MM_MESSAGE = "mm_message";

        /// <summary>
        /// mm_message/mm_header
        /// </summary>
        public const string MM_HEADER = "mm_message/mm_header";

        /// <summary>
        /// mm_message/mm_header/@index
        /// </summary>
        public const string MM_HEADER_INDEX = "mm_message/mm_header/@index";

        /// <summary>
        /// mm_message/mm_header/@service_from
        /// </summary>
        public const string MM_HEADER_SERVICE_FROM = "mm_message/mm_header/@service_from";

        /// <summary>
        /// mm_message/mm_header/@service_from_guid
        /// </summary>
        public const string MM_HEADER_SERVICE_FROM_GUID = "mm_message/mm_header/@service_from_guid";


        /// <summary>
        /// mm_message/mm_header/@service_to
        /// </summary>
        public const string MM_HEADER_SERVICE_TO = "mm_message/mm_header/@service_to";


        /// <summary>
        /// mm_message/mm_header/@service_to_guid
        /// </summary>
        public const string MM_HEADER_SERVICE_TO_GUID = "mm_message/mm_header/@service_to_guid";

        /// <summary>
        /// mm_message/mm_header/@service_opposite
        /// </summary>
        public const string MM_HEADER_SERVICE_OPPOSITE = "mm_message/mm_header/@service_opposite";

        /// <summary>
        /// mm_message/mm_header/@service_opposite_guid
        /// </summary>
        public const string MM_HEADER_SERVICE_OPPOSITE_GUID = "mm_message/mm_header/@service_opposite_guid";

        /// <summary>
        /// mm_message/mm_header/@type
        /// </summary>
        public const string MM_HEADER_TYPE = "mm_message/mm_header/@type";

        /// <summary>
        /// mm_message/mm_header/@subtype
        /// </summary>
        public const string MM_HEADER_SUBTYPE = "mm_message/mm_header/@subtype";

        /// <summary>
        /// mm_message/mm_header/@from
        /// </summary>
        public const string MM_HEADER_FROM = "mm_message/mm_header/@from";

        /// <summary>
        /// mm_message/mm_header/@to
        /// </summary>
        public const string MM_HEADER_TO = "mm_message/mm_header/@to";

        /// <summary>
        /// mm_message/mm_header/@to2
        /// </summary>
        public const string MM_HEADER_TO2 = "mm_message/mm_header/@to2";

        /// <summary>
        /// mm_message/mm_header/@rere_to
        /// </summary>
        public const string MM_HEADER_RETURNRECEIPT_TO = "mm_message/mm_header/@rere_to";

        /// <summary>
        /// mm_message/mm_header/@msg_options
        /// </summary>
        public const string MM_HEADER_MSG_OPTIONS = "mm_message/mm_header/@msg_options";

        /// <summary>
        /// mm_message/mm_header/@subject
        /// </summary>
        public const string MM_HEADER_SUBJECT = "mm_message/mm_header/@subject";

        /// <summary>
        /// mm_message/mm_header/@timestamp
        /// </summary>
        public const string MM_HEADER_TIMESTAMP = "mm_message/mm_header/@timestamp";

        /// <summary>
        /// mm_message/mm_header/@sessionid
        /// </summary>
        public const string MM_HEADER_SESSIONID = "mm_message/mm_header/@sessionid";

        /// <summary>
        /// mm_message/mm_header/@priority
        /// </summary>
        public const string MM_HEADER_PRIORITY = "mm_message/mm_header/@priority";

        /// <summary>
        /// mm_message/mm_header/@validity
        /// </summary>
        public const string MM_HEADER_VALIDITY = "mm_message/mm_header/@validity";

        /// <summary>
        /// mm_message/mm_header/@strref
        /// </summary>
        public const string MM_HEADER_STRREF = "mm_message/mm_header/@strref";

        /// <summary>
        /// mm_message/mm_header/@billcode
        /// </summary>
        public const string MM_HEADER_BILLCODE = "mm_message/mm_header/@billcode";

        /// <summary>
        /// mm_message/mm_header/@credits
        /// </summary>
        public const string MM_HEADER_CREDITS = "mm_message/mm_header/@credits";

        /// <summary>
        /// mm_message/mm_header/@username
        /// </summary>
        public const string MM_HEADER_USERNAME = "mm_message/mm_header/@username";

        /// <summary>
        /// mm_message/mm_header/@password
        /// </summary>
        public const string MM_HEADER_PASSWORD = "mm_message/mm_header/@password";

        /// <summary>
        /// mm_message/mm_header/@sys_options
        /// </summary>
        public const string MM_HEADER_SYS_OPTIONS = "mm_message/mm_header/@sys_options";

        /// <summary>
        /// mm_message/mm_header/@seclevel
        /// </summary>
        public const string MM_HEADER_SECURITY_LEVEL = "mm_message/mm_header/@seclevel";

        /// <summary>
        /// mm_message/mm_header/@protocolid
        /// </summary>
        public const string MM_HEADER_PROTOCOLMSGID = "mm_message/mm_header/@protocolid";

        /// <summary>
        /// mm_message/mm_header/@language
        /// </summary>
        public const string MM_HEADER_LANGUAGE = "mm_message/mm_header/@language";

        /// <summary>
        /// mm_message/mm_header/@device
        /// </summary>
        public const string MM_HEADER_DEVICE = "mm_message/mm_header/@device";

        /// <summary>
        /// mm_message/mm_header/@deviceid
        /// </summary>
        public const string MM_HEADER_DEVICEID = "mm_message/mm_header/@deviceid";

        /// <summary>
        /// mm_message/mm_header/@userid_external
        /// </summary>
        public const string MM_HEADER_USERID_EXTERNAL = "mm_message/mm_header/@userid_external";

        /// <summary>
        /// mm_message/mm_header/@confidential
        /// </summary>
        public const string MM_HEADER_CONFIDENTIAL = "mm_message/mm_header/@confidential";

        /// <summary>
        /// mm_message/mm_header/@response_priority
        /// </summary>
        public const string MM_HEADER_RESPONSE_PRIORITY = "mm_message/mm_header/@response_priority";

        /// <summary>
        /// mm_message/mm_header/@mediatype_to
        /// </summary>
        public const string MM_HEADER_MEDIATYPE_TO = "mm_message/mm_header/@mediatype_to";

        /// <summary>
        /// mm_message/mm_header/@mediatype_from
        /// </summary>
        public const string MM_HEADER_MEDIATYPE_FROM = "mm_message/mm_header/@mediatype_from";

        /// <summary>
        /// mm_message/mm_header/@modulecategory_to
        /// </summary>
        public const string MM_HEADER_MODULECATEGORY_TO = "mm_message/mm_header/@modulecategory_to";

        /// <summary>
        /// mm_message/mm_header/@modulecategory_from
        /// </summary>
        public const string MM_HEADER_MODULECATEGORY_FROM = "mm_message/mm_header/@modulecategory_from";

        /// <summary>
        /// mm_message/mm_header/@tenant
        /// </summary>
        public const string MM_HEADER_TENANT = "mm_message/mm_header/@tenant";



        /// <summary>
        /// mm_message/mm_header/@user
        /// </summary>
        public const string MM_HEADER_USER = "mm_message/mm_header/@user";

        /// <summary>
        /// mm_message/mm_header/@service
        /// </summary>
        public const string MM_HEADER_SERVICE = "mm_message/mm_header/@service";

        /// <summary>
        /// mm_message/mm_header/@service_session
        /// </summary>
        public const string MM_HEADER_SERVICE_SESSION = "mm_message/mm_header/@service_session";

        /// <summary>
        /// mm_message/mm_header/@trigger_index
        /// </summary>
        public const string MM_HEADER_TRIGGER_INDEX = "mm_message/mm_header/@trigger_index";

        /// <summary>
        /// mm_message/mm_header/@trigger_msg_type
        /// </summary>
        public const string MM_HEADER_TRIGGER_MSGTYPE = "mm_message/mm_header/@trigger_msg_type";

        /// <summary>
        /// mm_message/mm_header/@policy_id
        /// </summary>
        public const string MM_HEADER_POLICY_ID = "mm_message/mm_header/@policy_id";

        /// <summary>
        /// mm_message/mm_header/@event_provider_id
        /// </summary>
        public const string MM_HEADER_PROVIDER_ID = "mm_message/mm_header/@event_provider_id";

        /// <summary>
        /// mm_message/mm_header/@billing_options
        /// </summary>
        public const string MM_HEADER_BILLING_OPTIONS = "mm_message/mm_header/@billing_options";

        /// <summary>
        /// mm_message/mm_header/@username_to
        /// </summary>
        public const string MM_HEADER_USERNAME_TO = "mm_message/mm_header/@username_to";

        /// <summary>
        /// mm_message/mm_header/@userid_to
        /// </summary>
        public const string MM_HEADER_USERID_TO = "mm_message/mm_header/@userid_to";

        /// <summary>
        /// mm_message/mm_header/@usertype_to
        /// </summary>
        public const string MM_HEADER_USERTYPE_TO = "mm_message/mm_header/@usertype_to";

        /// <summary>
        /// mm_message/mm_header/@userid
        /// </summary>
        public const string MM_HEADER_USERID = "mm_message/mm_header/@userid";

        /// <summary>
        /// mm_message/mm_header/@usertype
        /// </summary>
        public const string MM_HEADER_USERTYPE = "mm_message/mm_header/@usertype";

        /// <summary>
        /// mm_message/mm_header/@expires
        /// </summary>
        public const string MM_HEADER_EXPIRES = "mm_message/mm_header/@expires";

        /// <summary>
        /// mm_message/mm_header/@orig_msg_queue_id
        /// </summary>
        public const string MM_HEADER_ORIGINATING_MSG_QUEUE_ID = "mm_message/mm_header/@orig_msg_queue_id";

        /// <summary>
        /// mm_message/mm_header/@current_msg_queue_id
        /// </summary>
        public const string MM_HEADER_CURRENT_MSG_QUEUE_ID = "mm_message/mm_header/@current_msg_queue_id";

        /// <summary>
        /// mm_message/mm_header/@proc_connection
        /// </summary>
        public const string MM_HEADER_PROCESSED_CONNECTIONS = "mm_message/mm_header/@proc_connection";

        /// <summary>
        /// mm_message/mm_body
        /// </summary>
        public const string MM_BODY = "mm_message/mm_body";

        /// <summary>
        /// mm_message/mm_info
        /// </summary>
        public const string MM_INFO = "mm_message/mm_info";

        /// <summary>
        /// mm_message/mm_status
        /// </summary>
        public const string MM_STATUS = "mm_message/mm_status";

        /// <summary>
        /// mm_message/mm_data
        /// </summary>
        public const string MM_DATA = "mm_message/mm_data";

        /// <summary>
        /// mm_message/mm_meta
        /// </summary>
        public const string MM_META = "mm_message/mm_meta";

        /// <summary>
        /// mm_message/mm_config
        /// </summary>
        public const string MM_CONFIG = "mm_message/mm_config";

        /// <summary>
        /// mm_message/mm_command
        /// </summary>
        public const string MM_COMMAND = "mm_message/mm_command";

        /// <summary>
        /// mm_message/mm_event
        /// </summary>
        public const string MM_EVENT = "mm_message/mm_event";

        /// <summary>
        /// mm_message/mm_management
        /// </summary>
        public const string MM_MANAGEMENT = "mm_message/mm_management";

        /// <summary>
        /// mm_message/vxml
        /// </summary>
        public const string MM_VOICE_XML = "mm_message/vxml";

        /// <summary>
        /// mm_message/mm_status/@status
        /// </summary>
        public const string MM_STATUS_STATUS = "mm_message/mm_status/@status";

        /// <summary>
        /// mm_message/mm_status/@resultcode
        /// </summary>
        public const string MM_STATUS_RESULTCODE = "mm_message/mm_status/@resultcode";

        /// <summary>
        /// mm_message/mm_status/description
        /// </summary>
        public const string MM_STATUS_DESCRIPTION = "mm_message/mm_status/description";
        /// <summary>
        /// mm_message/mm_status/@reftype
        /// </summary>
        public const string MM_MSG_STATUS_REFTYPE = "mm_message/mm_status/@reftype";

        /// <summary>
        /// mm_message/mm_info/description
        /// </summary>
        public const string MM_INFO_DESCRIPTION = "mm_message/mm_info/description";

        /// <summary>
        /// mm_message/mm_info/@status
        /// </summary>
        public const string MM_INFO_STATUS = "mm_message/mm_info/@status";

        /// <summary>
        /// mm_message/mm_info/@identifier
        /// </summary>
        public const string MM_INFO_IDENTIFIER = "mm_message/mm_info/@identifier";

        /// <summary>
        /// mm_message/mm_info/@category
        /// </summary>
        public const string MM_INFO_CATEGORY = "mm_message/mm_info/@category";

        /// <summary>
        /// mm_message/mm_info/@level
        /// </summary>
        public const string MM_INFO_LEVEL = "mm_message/mm_info/@level";

        /// <summary>
        /// mm_message/mm_info/@source
        /// </summary>
        public const string MM_INFO_SOURCE = "mm_message/mm_info/@source";

        /// <summary>
        /// mm_message/mm_info/@errorcode
        /// </summary>
        public const string MM_INFO_ERRORCODE = "mm_message/mm_info/@errorcode";

        /// <summary>
        /// mm_message/mm_info/@referenceid
        /// </summary>
        public const string MM_INFO_REFERENCEID = "mm_message/mm_info/@referenceid";

        /// <summary>
        /// mm_message/mm_info/service_status/@status
        /// </summary>
        public const string MM_INFO_SERVICE_STATUS = "mm_message/mm_info/service_status/@status";

        /// <summary>
        /// mm_message/mm_info/service_status/@statuscode
        /// </summary>
        public const string MM_INFO_SERVICE_STATUS_CODE = "mm_message/mm_info/service_status/@statuscode";

        /// <summary>
        /// mm_message/mm_info/service_status/@changed
        /// </summary>
        public const string MM_INFO_SERVICE_STATUS_CHANGED = "mm_message/mm_info/service_status/@changed";

        /// <summary>
        /// mm_message/mm_info/@serverid
        /// </summary>
        public const string MM_INFO_SERVERID = "mm_message/mm_info/@serverid";

        /// <summary>
        /// mm_message/mm_info/@servername
        /// </summary>
        public const string MM_INFO_SERVERNAME = "mm_message/mm_info/@servername";

        /// <summary>
        /// mm_message/mm_config/@type
        /// </summary>
        public const string MM_CONFIG_TYPE = "mm_message/mm_config/@type";

        /// <summary>
        /// mm_message/mm_config/@group
        /// </summary>
        public const string MM_CONFIG_GROUP = "mm_message/mm_config/@group";

        /// <summary>
        /// mm_message/mm_config/@operation
        /// </summary>
        public const string MM_CONFIG_OPERATION = "mm_message/mm_config/@operation";

        /// <summary>
        /// mm_message/mm_config/@result
        /// </summary>
        public const string MM_CONFIG_RESULT = "mm_message/mm_config/@result";

        /// <summary>
        /// mm_message/mm_config/display
        /// </summary>
        public const string MM_CONFIG_DISPLAY = "mm_message/mm_config/display";

        /// <summary>
        /// mm_message/mm_config/description
        /// </summary>
        public const string MM_CONFIG_DESCRIPTION = "mm_message/mm_config/description";

        /// <summary>
        /// mm_message/mm_config/param
        /// </summary>
        public const string MM_CONFIG_PARAM = "mm_message/mm_config/param";

        /// <summary>
        /// mm_message/mm_config/param[@name='{0}']
        /// </summary>
        public const string MM_CONFIG_PARAM_BY_NAME = MM_CONFIG_PARAM + "[@name='{0}']";

        /// <summary>
        /// mm_message/mm_config/param[@name='{0}']/value
        /// </summary>
        public const string MM_CONFIG_PARAM_VALUE = MM_CONFIG_PARAM + "[@name='{0}']/value";

        /// <summary>
        /// mm_message/mm_config/param[@type='LIST']/value/list_descriptor/param[@name='{0}']
        /// </summary>
        public const string MM_CONFIG_LIST_DESCRIPTOR_PARAM = "mm_message/mm_config/param[@type='LIST']/value/list_descriptor/param[@name='{0}']";

        /// <summary>
        /// mm_message/mm_config/param[@type='LIST']/value/list_member/param[@name='{0}']/value
        /// </summary>
        public const string MM_CONFIG_LIST_MEMBER_PARAM_VALUE = "mm_message/mm_config/param[@type='LIST']/value/list_member/param[@name='{0}']/value";

        /// <summary>
        /// mm_message/mm_config/param[@type='LIST']/value/list_member[@guid='{0}']
        /// </summary>
        public const string MM_CONFIG_LIST_MEMBER_BY_GUID = "mm_message/mm_config/param[@type='LIST']/value/list_member[@guid='{0}']"; // {0}=guid

        /// <summary>
        /// mm_message/mm_config/param[@type='LIST']/value/list_member[@id='{0}']
        /// </summary>
        public const string MM_CONFIG_LIST_MEMBER_BY_ID = "mm_message/mm_config/param[@type='LIST']/value/list_member[@id='{0}']"; // {0}=id

        /// <summary>
        /// mm_message/mm_command/@name
        /// </summary>
        public const string MM_COMMAND_NAME = "mm_message/mm_command/@name";

        /// <summary>
        /// mm_message/mm_command[{0}]/@name
        /// </summary>
        public const string MM_COMMAND_NAMEatINDEX = "mm_message/mm_command[{0}]/@name";

        /// <summary>
        /// mm_message/mm_command/@id
        /// </summary>
        public const string MM_COMMAND_ID = "mm_message/mm_command/@id";

        /// <summary>
        /// mm_message/mm_command/param
        /// </summary>
        public const string MM_COMMAND_PARAM = "mm_message/mm_command/param";

        /// <summary>
        /// mm_message/mm_command/param/@name
        /// </summary>
        public const string MM_COMMAND_PARAM_NAME = "mm_message/mm_command/param/@name";

        /// <summary>
        /// mm_message/mm_command/param[@name="{0}"]/value
        /// </summary>
        public const string MM_COMMAND_PARAM_VALUE = MM_COMMAND + "/param[@name=\"{0}\"]/value";

        /// <summary>
        /// mm_message/mm_command[@name="{0}"]/param[@name="{1}"]/value
        /// </summary>
        public const string MM_COMMANDatNAME_PARAMatNAME_VALUE = "mm_message/mm_command[@name=\"{0}\"]/param[@name=\"{1}\"]/value";

        /// <summary>
        /// mm_message/mm_command[{0}]/param[@name="{1}"]/value
        /// </summary>
        public const string MM_COMMANDatINDEX_PARAMatNAME_VALUE = "mm_message/mm_command[{0}]/param[@name=\"{1}\"]/value";

        /// <summary>
        /// mm_message/mm_command[{0}]/param
        /// </summary>
        public const string MM_COMMANDatINDEX_PARAM = "mm_message/mm_command[{0}]/param";


        /// <summary>
        /// mm_message/mm_command[@name="{0}"]/param[@id="{1}"]/value
        /// </summary>
        public const string MM_COMMANDatNAME_PARAMatID_VALUE = "mm_message/mm_command[@name=\"{0}\"]/param[@id=\"{1}\"]/value";

        /// <summary>
        /// mm_message/mm_command[{0}]/param[@id="{1}"]/value
        /// </summary>
        public const string MM_COMMANDatINDEX_PARAMatID_VALUE = "mm_message/mm_command[{0}]/param[@id=\"{1}\"]/value";

        /// <summary>
        /// mm_message/mm_command[@name="{0}"]/param
        /// </summary>
        public const string MM_COMMANDatNAME_PARAM = "mm_message/mm_command[@name=\"{0}\"]/param";

        /// <summary>
        /// mm_message/mm_command[{0}]
        /// </summary>
        public const string MM_COMMANDatINDEX = "mm_message/mm_command[{0}]";

        /// <summary>
        /// mm_message/mm_command[@name="{0}"]
        /// </summary>
        public const string MM_COMMANDatNAME = "mm_message/mm_command[@name=\"{0}\"]";

        /// <summary>
        /// mm_message/mm_alerts
        /// </summary>
        public const string MM_ALERTS = "mm_message/mm_alerts";

        /// <summary>
        /// mm_message/mm_alerts/alert
        /// </summary>
        public const string MM_ALERT = "mm_message/mm_alerts/alert";

        /// <summary>
        /// mm_message/mm_alerts/alert[@id="{0}"]
        /// </summary>
        public const string MM_ALERT_by_ID = MM_ALERT + "[@id=\"{0}\"]";

        /// <summary>
        /// mm_message/mm_recipients
        /// </summary>
        public const string MM_RECIPIENTS = "mm_message/mm_recipients";

        /// <summary>
        /// mm_message/mm_recipients/recipient
        /// </summary>
        public const string MM_RECIPIENT = "mm_message/mm_recipients/recipient";


        /// <summary>
        /// mm_message/mm_event/@type
        /// </summary>
        public const string MM_EVENT_TYPE = "mm_message/mm_event/@type";

        /// <summary>
        /// mm_message/mm_event/@name
        /// </summary>
        public const string MM_EVENT_NAME = "mm_message/mm_event/@name";

        /// <summary>
        /// mm_message/mm_event/param
        /// </summary>
        public const string MM_EVENT_PARAM = "mm_message/mm_event/param";

        /// <summary>
        /// mm_message/mm_event/param/@name
        /// </summary>
        public const string MM_EVENT_PARAM_NAME = "mm_message/mm_event/param/@name";

        /// <summary>
        /// mm_message/mm_event/param/@type
        /// </summary>
        public const string MM_EVENT_PARAM_TYPE = "mm_message/mm_event/param/@type";

        /// <summary>
        /// mm_message/mm_event/param[@name="{0}"]/@type
        /// </summary>
        public const string MM_EVENT_PARAM_TYPE_at_NAME = "mm_message/mm_event/param[@name=\"{0}\"]/@type";

        /// <summary>
        /// mm_message/mm_event/param[@name="{0}"]/value
        /// </summary>
        public const string MM_EVENT_PARAM_VALUE = "mm_message/mm_event/param[@name=\"{0}\"]/value";

        /// <summary>
        /// mm_message/mm_event/param[@name="EventText"]/value
        /// </summary>
        public const string MM_EVENT_PARAM_EVENT_TEXT = "mm_message/mm_event/param[@name=\"EventText\"]/value";

        /// <summary>
        /// mm_message/mm_event/param[@name="{0}"]
        /// </summary>
        public const string MM_EVENT_PARAM_at_NAME = "mm_message/mm_event/param[@name=\"{0}\"]";

        /// <summary>
        /// mm_message/mm_event/param[@name="AlertId"]/value
        /// </summary>
        public const string MM_EVENT_PARAM_MOM_ALERTID = "mm_message/mm_event/param[@name=\"AlertId\"]/value";

        /// <summary>
        /// mm_message/mm_event/param[@name="Name"]/value
        /// </summary>
        public const string MM_EVENT_PARAM_MOM_NAME = "mm_message/mm_event/param[@name=\"Name\"]/value";

        /// <summary>
        /// mm_message/mm_event/param[@name="Description"]/value
        /// </summary>
        public const string MM_EVENT_PARAM_MOM_DESCRIPTION = "mm_message/mm_event/param[@name=\"Description\"]/value";

        /// <summary>
        /// mm_message/mm_event/param[@name="Component"]/value
        /// </summary>
        public const string MM_EVENT_PARAM_MOM_COMPONENT = "mm_message/mm_event/param[@name=\"Component\"]/value";

        /// <summary>
        /// mm_message/mm_event/param[@name="ComponentInstance"]/value
        /// </summary>
        public const string MM_EVENT_PARAM_MOM_COMPONENTINSTANCE = "mm_message/mm_event/param[@name=\"ComponentInstance\"]/value";

        /// <summary>
        /// mm_message/mm_event/param[@name="ComputerDomain"]/value
        /// </summary>
        public const string MM_EVENT_PARAM_MOM_COMPUTERDOMAIN = "mm_message/mm_event/param[@name=\"ComputerDomain\"]/value";

        /// <summary>
        /// mm_message/mm_event/param[@name="ComputerName"]/value
        /// </summary>
        public const string MM_EVENT_PARAM_MOM_COMPUTERNAME = "mm_message/mm_event/param[@name=\"ComputerName\"]/value";

        /// <summary>
        /// mm_message/mm_event/param[@name="ComputerID"]/value
        /// </summary>
        public const string MM_EVENT_PARAM_MOM_COMPUTERID = "mm_message/mm_event/param[@name=\"ComputerID\"]/value";

        /// <summary>
        /// mm_message/mm_event/param[@name="CustomField1"]/value
        /// </summary>
        public const string MM_EVENT_PARAM_MOM_RESERVED1 = "mm_message/mm_event/param[@name=\"CustomField1\"]/value";

        /// <summary>
        /// mm_message/mm_event/param[@name="CustomField2"]/value
        /// </summary>
        public const string MM_EVENT_PARAM_MOM_RESERVED2 = "mm_message/mm_event/param[@name=\"CustomField2\"]/value";

        /// <summary>
        /// mm_message/mm_event/param[@name="CustomField3"]/value
        /// </summary>
        public const string MM_EVENT_PARAM_MOM_RESERVED3 = "mm_message/mm_event/param[@name=\"CustomField3\"]/value";

        /// <summary>
        /// mm_message/mm_event/param[@name="CustomField4"]/value
        /// </summary>
        public const string MM_EVENT_PARAM_MOM_RESERVED4 = "mm_message/mm_event/param[@name=\"CustomField4\"]/value";

        /// <summary>
        /// mm_message/mm_event/param[@name="CustomField5"]/value
        /// </summary>
        public const string MM_EVENT_PARAM_MOM_RESERVED5 = "mm_message/mm_event/param[@name=\"CustomField5\"]/value";

        /// <summary>
        /// mm_message/mm_event/param[@name="LastTimeStateModified"]/value
        /// </summary>
        public const string MM_EVENT_PARAM_MOM_LASTSTATEMODIFY = "mm_message/mm_event/param[@name=\"LastTimeStateModified\"]/value";

        /// <summary>
        /// mm_message/mm_event/param[@name="ModifiedBy"]/value
        /// </summary>
        public const string MM_EVENT_PARAM_MOM_MODIFIEDBY = "mm_message/mm_event/param[@name=\"ModifiedBy\"]/value";

        /// <summary>
        /// mm_message/mm_event/param[@name="OwnerName"]/value
        /// </summary>
        public const string MM_EVENT_PARAM_MOM_OWNERNAME = "mm_message/mm_event/param[@name=\"OwnerName\"]/value";

        /// <summary>
        /// mm_message/mm_event/param[@name="ProblemState"]/value
        /// </summary>
        public const string MM_EVENT_PARAM_MOM_PROBLEMSTATE = "mm_message/mm_event/param[@name=\"ProblemState\"]/value";

        /// <summary>
        /// mm_message/mm_event/param[@name="RelatedID"]/value
        /// </summary>
        public const string MM_EVENT_PARAM_MOM_RELATEDID = "mm_message/mm_event/param[@name=\"RelatedID\"]/value";

        /// <summary>
        /// mm_message/mm_event/param[@name="RepeatCount"]/value
        /// </summary>
        public const string MM_EVENT_PARAM_MOM_REPEATCOUNT = "mm_message/mm_event/param[@name=\"RepeatCount\"]/value";

        /// <summary>
        /// mm_message/mm_event/param[@name="ReolutionState"]/value
        /// </summary>
        public const string MM_EVENT_PARAM_MOM_RESOLUTIONSTATE = "mm_message/mm_event/param[@name=\"ReolutionState\"]/value";

        /// <summary>
        /// mm_message/mm_event/param[@name="ResolvedBy"]/value
        /// </summary>
        public const string MM_EVENT_PARAM_MOM_RESOLVEDBY = "mm_message/mm_event/param[@name=\"ResolvedBy\"]/value";

        /// <summary>
        /// mm_message/mm_event/param[@name="RuleID"]/value
        /// </summary>
        public const string MM_EVENT_PARAM_MOM_RULEID = "mm_message/mm_event/param[@name=\"RuleID\"]/value";

        /// <summary>
        /// mm_message/mm_event/param[@name="RuleGroupID"]/value
        /// </summary>
        public const string MM_EVENT_PARAM_MOM_RULEGROUPID = "mm_message/mm_event/param[@name=\"RuleGroupID\"]/value";

        /// <summary>
        /// mm_message/mm_event/param[@name="Severity"]/value
        /// </summary>
        public const string MM_EVENT_PARAM_MOM_SEVERITY = "mm_message/mm_event/param[@name=\"Severity\"]/value";

        /// <summary>
        /// mm_message/mm_event/param[@name="ServerRole"]/value
        /// </summary>
        public const string MM_EVENT_PARAM_MOM_SERVERROLE = "mm_message/mm_event/param[@name=\"ServerRole\"]/value";

        /// <summary>
        /// mm_message/mm_event/param[@name="ServerRoleInstance"]/value
        /// </summary>
        public const string MM_EVENT_PARAM_MOM_SERVERROLEINSTANCE = "mm_message/mm_event/param[@name=\"ServerRoleInstance\"]/value";

        /// <summary>
        /// mm_message/mm_event/param[@name="Source"]/value
        /// </summary>
        public const string MM_EVENT_PARAM_MOM_SOURCE = "mm_message/mm_event/param[@name=\"Source\"]/value";

        /// <summary>
        /// mm_message/mm_event/param[@name="TicketId"]/value
        /// </summary>
        public const string MM_EVENT_PARAM_MOM_TICKETID = "mm_message/mm_event/param[@name=\"TicketId\"]/value";

        /// <summary>
        /// mm_message/mm_event/param[@name="TimeAdded"]/value
        /// </summary>
        public const string MM_EVENT_PARAM_MOM_TIMEADDED = "mm_message/mm_event/param[@name=\"TimeAdded\"]/value";

        /// <summary>
        /// mm_message/mm_event/param[@name="TimeOfFirstEvent"]/value
        /// </summary>
        public const string MM_EVENT_PARAM_MOM_TIMEOFFIRSTEVENT = "mm_message/mm_event/param[@name=\"TimeOfFirstEvent\"]/value";

        /// <summary>
        /// mm_message/mm_event/param[@name="TimeOfLastEvent"]/value
        /// </summary>
        public const string MM_EVENT_PARAM_MOM_TIMEOFLASTEVENT = "mm_message/mm_event/param[@name=\"TimeOfLastEvent\"]/value";

        /// <summary>
        /// mm_message/mm_event/param[@name="TimeLastModified"]/value
        /// </summary>
        public const string MM_EVENT_PARAM_MOM_TIMELASTMODIFIED = "mm_message/mm_event/param[@name=\"TimeLastModified\"]/value";

        /// <summary>
        /// mm_message/mm_event/param[@name="TimeSnapshot"]/value
        /// </summary>
        public const string MM_EVENT_PARAM_MOM_TIMESNAPSHOT = "mm_message/mm_event/param[@name=\"TimeSnapshot\"]/value";

        /// <summary>
        /// mm_message/mm_event/param[@name="TimeRaised"]/value
        /// </summary>
        public const string MM_EVENT_PARAM_MOM_TIMERAISED = "mm_message/mm_event/param[@name=\"TimeRaised\"]/value";

        /// <summary>
        /// mm_message/mm_event/param[@name="Url"]/value
        /// </summary>
        public const string MM_EVENT_PARAM_MOM_URL = "mm_message/mm_event/param[@name=\"Url\"]/value";

        /// <summary>
        /// mm_message/mm_event/param[@name="AlertHistory"]/value
        /// </summary>
        public const string MM_EVENT_PARAM_MOM_ALERTHISTORY = "mm_message/mm_event/param[@name=\"AlertHistory\"]/value";

        /// <summary>
        /// mm_message/mm_event/param[@name="AlertHistory"]/list_member[@id="{0}"]
        /// </summary>
        public const string MM_EVENT_PARAM_MOM_ALERTHISTORY_ENTRY = "mm_message/mm_event/param[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]";

        /// <summary>
        /// mm_message/mm_event/param[@name="AlertHistory"]/list_member[@id="{0}"]/item[@name="AlertHistoryId"]/value
        /// </summary>
        public const string MM_EVENT_PARAM_MOM_ALERTHISTORY_ALERTHISTORYID = "mm_message/mm_event/param[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/item[@name=\"AlertHistoryId\"]/value";

        /// <summary>
        /// mm_message/mm_event/param[@name="AlertHistory"]/list_member[@id="{0}"]/item[@name="AlertId"]/value
        /// </summary>
        public const string MM_EVENT_PARAM_MOM_ALERTHISTORY_ALERTID = "mm_message/mm_event/param[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/item[@name=\"AlertId\"]/value";

        /// <summary>
        /// mm_message/mm_event/param[@name="AlertHistory"]/list_member[@id="{0}"]/item[@name="Comment"]/value
        /// </summary>
        public const string MM_EVENT_PARAM_MOM_ALERTHISTORY_COMMENT = "mm_message/mm_event/param[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/item[@name=\"Comment\"]/value";

        /// <summary>
        /// mm_message/mm_event/param[@name="AlertHistory"]/list_member[@id="{0}"]/item[@name="Context"]/value
        /// </summary>
        public const string MM_EVENT_PARAM_MOM_ALERTHISTORY_CONTEXT = "mm_message/mm_event/param[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/item[@name=\"Context\"]/value";

        /// <summary>
        /// mm_message/mm_event/param[@name="AlertHistory"]/list_member[@id="{0}"]/item[@name="ConnectorId"]/value
        /// </summary>
        public const string MM_EVENT_PARAM_MOM_ALERTHISTORY_CONNECTORID = "mm_message/mm_event/param[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/item[@name=\"ConnectorId\"]/value";

        /// <summary>
        /// mm_message/mm_event/param[@name="AlertHistory"]/list_member[@id="{0}"]/item[@name="CustomField1"]/value
        /// </summary>
        public const string MM_EVENT_PARAM_MOM_ALERTHISTORY_CUSTOMFIELD1 = "mm_message/mm_event/param[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/item[@name=\"CustomField1\"]/value";

        /// <summary>
        /// mm_message/mm_event/param[@name="AlertHistory"]/list_member[@id="{0}"]/item[@name="CustomField2"]/value
        /// </summary>
        public const string MM_EVENT_PARAM_MOM_ALERTHISTORY_CUSTOMFIELD2 = "mm_message/mm_event/param[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/item[@name=\"CustomField2\"]/value";

        /// <summary>
        /// mm_message/mm_event/param[@name="AlertHistory"]/list_member[@id="{0}"]/item[@name="CustomField3"]/value
        /// </summary>
        public const string MM_EVENT_PARAM_MOM_ALERTHISTORY_CUSTOMFIELD3 = "mm_message/mm_event/param[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/item[@name=\"CustomField3\"]/value";

        /// <summary>
        /// mm_message/mm_event/param[@name="AlertHistory"]/list_member[@id="{0}"]/item[@name="CustomField4"]/value
        /// </summary>
        public const string MM_EVENT_PARAM_MOM_ALERTHISTORY_CUSTOMFIELD4 = "mm_message/mm_event/param[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/item[@name=\"CustomField4\"]/value";

        /// <summary>
        /// mm_message/mm_event/param[@name="AlertHistory"]/list_member[@id="{0}"]/item[@name="CustomField5"]/value
        /// </summary>
        public const string MM_EVENT_PARAM_MOM_ALERTHISTORY_CUSTOMFIELD5 = "mm_message/mm_event/param[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/item[@name=\"CustomField5\"]/value";

        /// <summary>
        /// mm_message/mm_event/param[@name="AlertHistory"]/list_member[@id="{0}"]/item[@name="CustomField6"]/value
        /// </summary>
        public const string MM_EVENT_PARAM_MOM_ALERTHISTORY_CUSTOMFIELD6 = "mm_message/mm_event/param[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/item[@name=\"CustomField6\"]/value";

        /// <summary>
        /// mm_message/mm_event/param[@name="AlertHistory"]/list_member[@id="{0}"]/item[@name="CustomField7"]/value
        /// </summary>
        public const string MM_EVENT_PARAM_MOM_ALERTHISTORY_CUSTOMFIELD7 = "mm_message/mm_event/param[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/item[@name=\"CustomField7\"]/value";

        /// <summary>
        /// mm_message/mm_event/param[@name="AlertHistory"]/list_member[@id="{0}"]/item[@name="CustomField8"]/value
        /// </summary>
        public const string MM_EVENT_PARAM_MOM_ALERTHISTORY_CUSTOMFIELD8 = "mm_message/mm_event/param[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/item[@name=\"CustomField8\"]/value";

        /// <summary>
        /// mm_message/mm_event/param[@name="AlertHistory"]/list_member[@id="{0}"]/item[@name="CustomField9"]/value
        /// </summary>
        public const string MM_EVENT_PARAM_MOM_ALERTHISTORY_CUSTOMFIELD9 = "mm_message/mm_event/param[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/item[@name=\"CustomField9\"]/value";

        /// <summary>
        /// mm_message/mm_event/param[@name="AlertHistory"]/list_member[@id="{0}"]/item[@name="CustomField10"]/value
        /// </summary>
        public const string MM_EVENT_PARAM_MOM_ALERTHISTORY_CUSTOMFIELD10 = "mm_message/mm_event/param[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/item[@name=\"CustomField10\"]/value";

        /// <summary>
        /// mm_message/mm_event/param[@name="AlertHistory"]/list_member[@id="{0}"]/item[@name="ModifiedBy"]/value
        /// </summary>
        public const string MM_EVENT_PARAM_MOM_ALERTHISTORY_MODIFIEDBY = "mm_message/mm_event/param[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/item[@name=\"ModifiedBy\"]/value";

        /// <summary>
        /// mm_message/mm_event/param[@name="AlertHistory"]/list_member[@id="{0}"]/item[@name="OwnerName"]/value
        /// </summary>
        public const string MM_EVENT_PARAM_MOM_ALERTHISTORY_OWNERNAME = "mm_message/mm_event/param[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/item[@name=\"OwnerName\"]/value";

        /// <summary>
        /// mm_message/mm_event/param[@name="AlertHistory"]/list_member[@id="{0}"]/item[@name="ResolutionState"]/value
        /// </summary>
        public const string MM_EVENT_PARAM_MOM_ALERTHISTORY_RESOLUTIONSTATE = "mm_message/mm_event/param[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/item[@name=\"ResolutionState\"]/value";

        /// <summary>
        /// mm_message/mm_event/param[@name="AlertHistory"]/list_member[@id="{0}"]/item[@name="TicketId"]/value
        /// </summary>
        public const string MM_EVENT_PARAM_MOM_ALERTHISTORY_TICKETID = "mm_message/mm_event/param[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/item[@name=\"TicketId\"]/value";

        /// <summary>
        /// mm_message/mm_event/param[@name="AlertHistory"]/list_member[@id="{0}"]/item[@name="TimeAdded"]/value
        /// </summary>
        public const string MM_EVENT_PARAM_MOM_ALERTHISTORY_TIMEADDED = "mm_message/mm_event/param[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/item[@name=\"TimeAdded\"]/value";

        /// <summary>
        /// mm_message/mm_event/param[@name="AlertHistory"]/list_member[@id="{0}"]/item[@name="TimeResolved"]/value
        /// </summary>
        public const string MM_EVENT_PARAM_MOM_ALERTHISTORY_TIMERESOLVED = "mm_message/mm_event/param[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/item[@name=\"TimeResolved\"]/value";

        /// <summary>
        /// mm_message/mm_event/param[@name="AlertHistory"]/list_member[@id="{0}"]/item[@name="TimeModified"]/value
        /// </summary>
        public const string MM_EVENT_PARAM_MOM_ALERTHISTORY_TIMEMODIFIED = "mm_message/mm_event/param[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/item[@name=\"TimeModified\"]/value";

        /// <summary>
        /// mm_message/mm_event/param[@name="AlertHistory"]/list_member[@id="{0}"]/item[@name="TimeModifiedOffset"]/value
        /// </summary>
        public const string MM_EVENT_PARAM_MOM_ALERTHISTORY_TIMEMODIFIEDOFFSET = "mm_message/mm_event/param[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/item[@name=\"TimeModifiedOffset\"]/value";

        /// <summary>
        /// mm_message/mm_event/param[@name="AlertHistory"]/list_member[@id="{0}"]/item[@name="TimeResolutionStateLastModified"]/value
        /// </summary>
        public const string MM_EVENT_PARAM_MOM_ALERTHISTORY_TIMERESSTATELASTMOD = "mm_message/mm_event/param[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/item[@name=\"TimeResolutionStateLastModified\"]/value";

        /// <summary>
        /// mm_message/mm_event/param[@name="AlertHistory"]/list_member[@id="{0}"]/item[@name="TimeResolutionStateLastModifiedOffset"]/value
        /// </summary>
        public const string MM_EVENT_PARAM_MOM_ALERTHISTORY_TIMERESSTATELASTMODOFFSET = "mm_message/mm_event/param[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/item[@name=\"TimeResolutionStateLastModifiedOffset\"]/value";

        /// <summary>
        /// mm_message/mm_event/param[@name="AlertParams"]/value
        /// </summary>
        public const string MM_EVENT_PARAM_MOM_ALERTPARAMS = "mm_message/mm_event/param[@name=\"AlertParams\"]/value";

        /// <summary>
        /// mm_message/mm_event/param[@name="Category"]/value
        /// </summary>
        public const string MM_EVENT_PARAM_MOM_CATEGORY = "mm_message/mm_event/param[@name=\"Category\"]/value";

        /// <summary>
        /// mm_message/mm_event/param[@name="Context"]/value
        /// </summary>
        public const string MM_EVENT_PARAM_MOM_CONTEXT = "mm_message/mm_event/param[@name=\"Context\"]/value";

        /// <summary>
        /// mm_message/mm_event/param[@name="CustomField6"]/value
        /// </summary>
        public const string MM_EVENT_PARAM_MOM_CUSTOMFIELD6 = "mm_message/mm_event/param[@name=\"CustomField6\"]/value";

        /// <summary>
        /// mm_message/mm_event/param[@name="CustomField7"]/value
        /// </summary>
        public const string MM_EVENT_PARAM_MOM_CUSTOMFIELD7 = "mm_message/mm_event/param[@name=\"CustomField7\"]/value";

        /// <summary>
        /// mm_message/mm_event/param[@name="CustomField8"]/value
        /// </summary>
        public const string MM_EVENT_PARAM_MOM_CUSTOMFIELD8 = "mm_message/mm_event/param[@name=\"CustomField8\"]/value";

        /// <summary>
        /// mm_message/mm_event/param[@name="CustomField9"]/value
        /// </summary>
        public const string MM_EVENT_PARAM_MOM_CUSTOMFIELD9 = "mm_message/mm_event/param[@name=\"CustomField9\"]/value";

        /// <summary>
        /// mm_message/mm_event/param[@name="CustomField10"]/value
        /// </summary>
        public const string MM_EVENT_PARAM_MOM_CUSTOMFIELD10 = "mm_message/mm_event/param[@name=\"CustomField10\"]/value";

        /// <summary>
        /// mm_message/mm_event/param[@name="DisplayString"]/value
        /// </summary>
        public const string MM_EVENT_PARAM_MOM_DISPLAYSTRING = "mm_message/mm_event/param[@name=\"DisplayString\"]/value";

        /// <summary>
        /// mm_message/mm_event/param[@name="IsMonitorAlert"]/value
        /// </summary>
        public const string MM_EVENT_PARAM_MOM_ISMONITORALERT = "mm_message/mm_event/param[@name=\"IsMonitorAlert\"]/value";

        /// <summary>
        /// mm_message/mm_event/param[@name="LanguageCode"]/value
        /// </summary>
        public const string MM_EVENT_PARAM_MOM_LANGUAGECODE = "mm_message/mm_event/param[@name=\"LanguageCode\"]/value";

        /// <summary>
        /// mm_message/mm_event/param[@name="ManagementGroupId"]/value
        /// </summary>
        public const string MM_EVENT_PARAM_MOM_MGMTGROUPID = "mm_message/mm_event/param[@name=\"ManagementGroupId\"]/value";

        /// <summary>
        /// mm_message/mm_event/param[@name="ManagementGroupName"]/value
        /// </summary>
        public const string MM_EVENT_PARAM_MOM_MGMTGROUPNAME = "mm_message/mm_event/param[@name=\"ManagementGroupName\"]/value";

        /// <summary>
        /// mm_message/mm_event/param[@name="MonitoringClassId"]/value
        /// </summary>
        public const string MM_EVENT_PARAM_MOM_MONITORINGCLASSID = "mm_message/mm_event/param[@name=\"MonitoringClassId\"]/value";

        /// <summary>
        /// mm_message/mm_event/param[@name="MonitoringObjectDisplayName"]/value
        /// </summary>
        public const string MM_EVENT_PARAM_MOM_MONITORINGOBJDISPLAYNAME = "mm_message/mm_event/param[@name=\"MonitoringObjectDisplayName\"]/value";

        /// <summary>
        /// mm_message/mm_event/param[@name="MonitoringObjectFullName"]/value
        /// </summary>
        public const string MM_EVENT_PARAM_MOM_MONITORINGOBJFULLNAME = "mm_message/mm_event/param[@name=\"MonitoringObjectFullName\"]/value";

        /// <summary>
        /// mm_message/mm_event/param[@name="MonitoringObjectHealthState"]/value
        /// </summary>
        public const string MM_EVENT_PARAM_MOM_MONITORINGOBJHEALTHSTATE = "mm_message/mm_event/param[@name=\"MonitoringObjectHealthState\"]/value";

        /// <summary>
        /// mm_message/mm_event/param[@name="MonitoringObjectId"]/value
        /// </summary>
        public const string MM_EVENT_PARAM_MOM_MONITORINGOBJID = "mm_message/mm_event/param[@name=\"MonitoringObjectId\"]/value";

        /// <summary>
        /// mm_message/mm_event/param[@name="MonitoringObjectInMaintenanceMode"]/value
        /// </summary>
        public const string MM_EVENT_PARAM_MOM_MONITORINGOBJINMAINTENANCEMODE = "mm_message/mm_event/param[@name=\"MonitoringObjectInMaintenanceMode\"]/value";

        /// <summary>
        /// mm_message/mm_event/param[@name="MonitoringObjectName"]/value
        /// </summary>
        public const string MM_EVENT_PARAM_MOM_MONITORINGOBJNAME = "mm_message/mm_event/param[@name=\"MonitoringObjectName\"]/value";

        /// <summary>
        /// mm_message/mm_event/param[@name="MonitoringObjectPath"]/value
        /// </summary>
        public const string MM_EVENT_PARAM_MOM_MONITORINGOBJPATH = "mm_message/mm_event/param[@name=\"MonitoringObjectPath\"]/value";

        /// <summary>
        /// mm_message/mm_event/param[@name=Parameters]/value
        /// </summary>
        public const string MM_EVENT_PARAM_MOM_PARAMETERS = "mm_message/mm_event/param[@name=\"Parameters\"]/value";

        /// <summary>
        /// mm_message/mm_event/param[@name=Groups]/value
        /// </summary>
        public const string MM_EVENT_PARAM_MOM_GROUPS = "mm_message/mm_event/param[@name=\"Groups\"]/value";

        /// <summary>
        /// mm_message/mm_event/param[@name=Classes]/value
        /// </summary>
        public const string MM_EVENT_PARAM_MOM_CLASSES = "mm_message/mm_event/param[@name=\"Classes\"]/value";

        /// <summary>
        /// mm_message/mm_event/param[@name="PrincipalName"]/value
        /// </summary>
        public const string MM_EVENT_PARAM_MOM_PRINCIPALNAME = "mm_message/mm_event/param[@name=\"PrincipalName\"]/value";

        /// <summary>
        /// mm_message/mm_event/param[@name="Priority"]/value
        /// </summary>
        public const string MM_EVENT_PARAM_MOM_PRIORITY = "mm_message/mm_event/param[@name=\"Priority\"]/value";

        /// <summary>
        /// mm_message/mm_event/param[@name="ProblemId"]/value
        /// </summary>
        public const string MM_EVENT_PARAM_MOM_PROBLEMID = "mm_message/mm_event/param[@name=\"ProblemId\"]/value";

        /// <summary>
        /// mm_message/mm_event/param[@name="SiteName"]/value
        /// </summary>
        public const string MM_EVENT_PARAM_MOM_SITENAME = "mm_message/mm_event/param[@name=\"SiteName\"]/value";

        /// <summary>
        /// mm_message/mm_event/param[@name="TimeLastMaintenanceModeModified"]/value
        /// </summary>
        public const string MM_EVENT_PARAM_MOM_TIMELASTMAINTENANCEMODEMODIFIED = "mm_message/mm_event/param[@name=\"TimeLastMaintenanceModeModified\"]/value";

        /// <summary>
        /// mm_message/mm_event/param[@name="TimeLastModifiedByNonConnector"]/value
        /// </summary>
        public const string MM_EVENT_PARAM_MOM_TIMELASTMODIFIEDBYNONCONNECTOR = "mm_message/mm_event/param[@name=\"TimeLastModifiedByNonConnector\"]/value";

        /// <summary>
        /// mm_message/mm_event/param[@name="TimeResolutionStateLastModified"]/value
        /// </summary>
        public const string MM_EVENT_PARAM_MOM_TIMERESOLUTIONSTATELASTMODIFIED = "mm_message/mm_event/param[@name=\"TimeResolutionStateLastModified\"]/value";

        /// <summary>
        /// mm_message/mm_event/param[@name=\"AnalystComment\"]/value
        /// </summary>
        public const string MM_EVENT_PARAM_SCSM_ANALYSTCOMMENT = "mm_message/mm_event/param[@name=\"AnalystComment\"]/value";

        /// <summary>
        /// mm_message/mm_event/param[@name=\"CommentType\"]/value
        /// </summary>
        public const string MM_EVENT_PARAM_SCSM_COMMENTTYPE = "mm_message/mm_event/param[@name=\"CommentType\"]/value";

        /// <summary>
        /// mm_message/mm_event/param[@name=\"IncidentId\"]/value
        /// </summary>
        public const string MM_EVENT_PARAM_SCSM_INCIDENTID = "mm_message/mm_event/param[@name=\"IncidentId\"]/value";

        /// <summary>
        /// mm_message/mm_event/param[@name=\"IncidentTemplate\"]/value
        /// </summary>
        public const string MM_EVENT_PARAM_SCSM_INCIDENTTEMPLATE = "mm_message/mm_event/param[@name=\"IncidentTemplate\"]/value";

        /// <summary>
        /// mm_message/mm_event/param[@name=\"MonitoringToolName\"]/value
        /// </summary>
        public const string MM_EVENT_PARAM_3RDPARTY_NAME = "mm_message/mm_event/param[@name=\"MonitoringToolName\"]/value";

        /// <summary>
        /// mm_message/mm_event/param[@name=\"ExternalAlertTypeIsNew\"]/value
        /// </summary>
        public const string MM_EVENT_PARAM_3RDPARTY_ALERTTYPE_IS_NEW = "mm_message/mm_event/param[@name=\"ExternalAlertTypeIsNew\"]/value";

        /// <summary>
        /// mm_message/mm_event/param[@name=\"ExternalAlertTypeIsUpdated\"]/value
        /// </summary>
        public const string MM_EVENT_PARAM_3RDPARTY_ALERTTYPE_IS_UPDATE = "mm_message/mm_event/param[@name=\"ExternalAlertTypeIsUpdated\"]/value";
        /// <summary>
        /// mm_message/mm_event/param[@name=\"EAPolicyMatches\"]/value
        /// </summary>
        public const string MM_EVENT_PARAM_EA_POLICY_MATCHES = "mm_message/mm_event/param[@name=\"EAPolicyMatches\"]/value";

        /// <summary>
        /// mm_message/mm_event/param[@name=\"EAPolicyMatchesInterval\"]/value
        /// </summary>
        public const string MM_EVENT_PARAM_EA_POLICY_MATCHES_INTERVAL = "mm_message/mm_event/param[@name=\"EAPolicyMatchesInterval\"]/value";

        /// <summary>
        /// mm_message/mm_event/param[@name=\"EAPolicyMatchesFirstOccurence\"]/value
        /// </summary>
        public const string MM_EVENT_PARAM_EA_POLICY_MATCHES_FIRST_OCCURENCE = "mm_message/mm_event/param[@name=\"EAPolicyMatchesFirstOccurence\"]/value";

        /// <summary>
        /// mm_message/mm_event/param[@name=\"EAPolicyMatchesIntervalLastOccurence\"]/value
        /// </summary>
        public const string MM_EVENT_PARAM_EA_POLICY_MATCHES_LAST_OCCURENCE = "mm_message/mm_event/param[@name=\"EAPolicyMatchesIntervalLastOccurence\"]/value";

        /// <summary>
        /// mm_message/mm_attachments
        /// </summary>
        public const string MM_ATTACHMENTS = "mm_message/mm_attachments";

        /// <summary>
        /// mm_message/mm_attachments/item[@name="attachments"]/value
        /// </summary>
        public const string MM_ATTACHMENTS_ITEM_VALUE = "mm_message/mm_attachments/item[@name=\"attachments\"]/value";

        /// <summary>
        /// mm_message/mm_attachments/item/@type
        /// </summary>
        public const string MM_ATTACHMENTS_ITEM_TYPE = "mm_message/mm_attachments/item/@type";

        /// <summary>
        /// mm_message/mm_attachments/item/@name
        /// </summary>
        public const string MM_ATTACHMENTS_ITEM_NAME = "mm_message/mm_attachments/item/@name";

        /// <summary>
        /// mm_message/mm_attachments/item
        /// </summary>
        public const string MM_ATTACHMENTS_ITEM = "mm_message/mm_attachments/item";

        /// <summary>
        /// mm_message/mm_attachments/attachment
        /// </summary>
        public const string MM_ATTACHMENTS_ATTACHMENT = "mm_message/mm_attachments/attachment";

        /// <summary>
        /// mm_message/mm_signature
        /// </summary>
        public const string MM_SIGNATURE = "mm_message/mm_signature";

        /// <summary>
        /// mm_message/mm_signature/@verify_result
        /// </summary>
        public const string MM_SIGNATURE_VERIFYRESULT = "mm_message/mm_signature/@verify_result";

        /// <summary>
        /// mm_message/mm_signature/@encoding
        /// </summary>
        public const string MM_SIGNATURE_ENCODING = "mm_message/mm_signature/@encoding";

        /// <summary>
        /// mm_message/mm_signature/@container
        /// </summary>
        public const string MM_SIGNATURE_CONTAINER = "mm_message/mm_signature/@container";

        /// <summary>
        /// mm_message/mm_signature/@machine_keystore
        /// </summary>
        public const string MM_SIGNATURE_MACHINE_KEYSTORE = "mm_message/mm_signature/@machine_keystore";

        /// <summary>
        /// mm_message/mm_data/item
        /// </summary>
        public const string MM_DATA_ITEM = "mm_message/mm_data/item";

        /// <summary>
        /// mm_message/mm_data/item/@name
        /// </summary>
        public const string MM_DATA_ITEM_NAME = "mm_message/mm_data/item/@name";

        /// <summary>
        /// mm_message/mm_data/item[@name="{0}"]/value
        /// </summary>
        public const string MM_DATA_ITEM_VALUE = "mm_message/mm_data/item[@name=\"{0}\"]/value";

        /// <summary>
        /// mm_message/mm_data/item[@{0}="{1}"]/value
        /// </summary>
        public const string MM_DATA_ITEM_KEY_VALUE = "mm_message/mm_data/item[@{0}=\"{1}\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item
        /// </summary>
        public const string MM_META_ITEM = "mm_message/mm_meta/item";

        /// <summary>
        /// mm_message/mm_meta/item/@name
        /// </summary>
        public const string MM_META_ITEM_NAME = "mm_message/mm_meta/item/@name";

        /// <summary>
        /// mm_message/mm_meta/item[@name="{0}"]/value
        /// </summary>
        public const string MM_META_ITEM_VALUE = "mm_message/mm_meta/item[@name=\"{0}\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@{0}="{1}"]/value
        /// </summary>
        public const string MM_META_ITEM_KEY_VALUE = "mm_message/mm_meta/item[@{0}=\"{1}\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="EAEventIsModifiedByScript"]/value
        /// </summary>
        public const string MM_META_IS_MODIFIED_BY_SCRIPT = "mm_message/mm_meta/item[@name=\"EAEventIsModifiedByScript\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="Cc"]/value
        /// </summary>
        public const string MM_META_TOCC = "mm_message/mm_meta/item[@name=\"Cc\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="Bcc"]/value
        /// </summary>
        public const string MM_META_TOBCC = "mm_message/mm_meta/item[@name=\"Bcc\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="TransactionID"]/value
        /// </summary>
        public const string MM_META_TRANSACTION_ID = "mm_message/mm_meta/item[@name=\"TransactionID\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="DeliveryReport"]/value
        /// </summary>
        public const string MM_META_DELIVERY_REPORT = "mm_message/mm_meta/item[@name=\"DeliveryReport\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="ReadReply"]/value
        /// </summary>
        public const string MM_META_READ_REPLY = "mm_message/mm_meta/item[@name=\"ReadReply\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="DistributionIndicator"]/value
        /// </summary>
        public const string MM_META_DISTRIBUTION_INDICATOR = "mm_message/mm_meta/item[@name=\"DistributionIndicator\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="TimeStamp"]/value
        /// </summary>
        public const string MM_META_TIME_STAMP = "mm_message/mm_meta/item[@name=\"TimeStamp\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="EarliestDeliveryTime"]/value
        /// </summary>
        public const string MM_META_EARLIEST_DELIVERY_TIME = "mm_message/mm_meta/item[@name=\"EarliestDeliveryTime\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="ExpiryDate"]/value
        /// </summary>
        public const string MM_META_EXPIRE_DATE = "mm_message/mm_meta/item[@name=\"ExpiryDate\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="LinkedID"]/value
        /// </summary>
        public const string MM_META_LINKED_ID = "mm_message/mm_meta/item[@name=\"LinkedID\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="MessageClass"]/value
        /// </summary>
        public const string MM_META_MESSAGE_CLASS = "mm_message/mm_meta/item[@name=\"MessageClass\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="Priority"]/value
        /// </summary>
        public const string MM_META_PRIORITY = "mm_message/mm_meta/item[@name=\"Priority\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="ReplyCharging"]/value
        /// </summary>
        public const string MM_META_REPLY_CHARGING = "mm_message/mm_meta/item[@name=\"ReplyCharging\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="ReplyChargingSize"]/value
        /// </summary>
        public const string MM_META_REPLY_CHARGING_SIZE = "mm_message/mm_meta/item[@name=\"ReplyChargingSize\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="ReplyDeadline"]/value
        /// </summary>
        public const string MM_META_REPLY_DEADLINE = "mm_message/mm_meta/item[@name=\"ReplyDeadline\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="ServiceCode"]/value
        /// </summary>
        public const string MM_META_SERVICE_CODE = "mm_message/mm_meta/item[@name=\"ServiceCode\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="MM7Version"]/value
        /// </summary>
        public const string MM_META_MM7VERSION = "mm_message/mm_meta/item[@name=\"MM7Version\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="VASID"]/value
        /// </summary>
        public const string MM_META_VASID = "mm_message/mm_meta/item[@name=\"VASID\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="VASPID"]/value
        /// </summary>
        public const string MM_META_VASPID = "mm_message/mm_meta/item[@name=\"VASPID\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="ChargedParty"]/value
        /// </summary>
        public const string MM_META_CHARGED_PARTY = "mm_message/mm_meta/item[@name=\"ChargedParty\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="ChargedPartyID"]/value
        /// </summary>
        public const string MM_META_CHARGED_PARTY_ID = "mm_message/mm_meta/item[@name=\"ChargedPartyID\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="Adaptation"]/value
        /// </summary>
        public const string MM_META_ADAPTATION = "mm_message/mm_meta/item[@name=\"Adaptation\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="DeliveryCondition"]/value
        /// </summary>
        public const string MM_META_DELIVERY_CONDITION = "mm_message/mm_meta/item[@name=\"DeliveryCondition\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="ServerID"]/value
        /// </summary>
        public const string MM_META_SERVER_ID = "mm_message/mm_meta/item[@name=\"ServerID\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="PreviouslySentBy"]/value
        /// </summary>
        public const string MM_META_PREVIOUSLY_SENT_BY = "mm_message/mm_meta/item[@name=\"PreviouslySentBy\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="PreviouslySentTime"]/value
        /// </summary>
        public const string MM_META_PREVIOUSLY_SENT_TIME = "mm_message/mm_meta/item[@name=\"PreviouslySentTime\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="SenderSPI"]/value
        /// </summary>
        public const string MM_META_SENDER_SPI = "mm_message/mm_meta/item[@name=\"SenderSPI\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="RecipientSPI"]/value
        /// </summary>
        public const string MM_META_RECIPIENT_SPI = "mm_message/mm_meta/item[@name=\"RecipientSPI\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="MM1Version"]/value
        /// </summary>
        public const string MM_META_MM1VERSION = "mm_message/mm_meta/item[@name=\"MM1Version\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="SenderVisibility"]/value
        /// </summary>
        public const string MM_META_SENDER_VISIBILITY = "mm_message/mm_meta/item[@name=\"SenderVisibility\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="Store"]/value
        /// </summary>
        public const string MM_META_STORE = "mm_message/mm_meta/item[@name=\"Store\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="MMState"]/value
        /// </summary>
        public const string MM_META_MM_STATE = "mm_message/mm_meta/item[@name=\"MMState\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="MMFlags"]/value
        /// </summary>
        public const string MM_META_MM_FLAGS = "mm_message/mm_meta/item[@name=\"MMFlags\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="ReplyChargingID"]/value
        /// </summary>
        public const string MM_META_REPLY_CHARGING_ID = "mm_message/mm_meta/item[@name=\"ReplyChargingID\"]/value";

        /// <summary>
        /// mm_message/mm_attachments/item[1][@name="attachments"]/value
        /// </summary>
        public const string MM_META_ATTACHMENTS = MM_ATTACHMENTS_ITEM + "[1][@name=\"attachments\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="MM1MessageType"]/value
        /// </summary>
        public const string MM_META_MM1_MESSAGE_TYPE = "mm_message/mm_meta/item[@name=\"MM1MessageType\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="MM1Version"]/value
        /// </summary>
        public const string MM_META_MM1_VERSION = "mm_message/mm_meta/item[@name=\"MM1Version\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="ReportAllowed"]/value
        /// </summary>
        public const string MM_META_REPORT_ALLOWED = "mm_message/mm_meta/item[@name=\"ReportAllowed\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="MessageID"]/value
        /// </summary>
        public const string MM_META_MESSAGEID = "mm_message/mm_meta/item[@name=\"MessageID\"]/value";

    /// <summary>
    /// mm_message/mm_meta/item[@name="MonitoringToolName"]/value
    /// </summary>
    public const string MM_META_3RDPARTY_NAME = "mm_message/mm_meta/item[@name=\"MonitoringToolName\"]/value";

    /// <summary>
    /// mm_message/mm_meta/item[@name="ExternalTicketID"]/value
    /// </summary>
    public const string MM_META_3RDPARTY_TICKETID = "mm_message/mm_meta/item[@name=\"ExternalTicketID\"]/value";

    /// <summary>
    /// mm_message/mm_meta/item[@name="ExternalAlertTypeIsNew"]/value
    /// </summary>
    public const string MM_META_3RDPARTY_ALERTTYPE_IS_NEW = "mm_message/mm_meta/item[@name=\"ExternalAlertTypeIsNew\"]/value";

    /// <summary>
    /// mm_message/mm_meta/item[@name="ExternalAlertTypeIsUpdated"]/value
    /// </summary>
    public const string MM_META_3RDPARTY_ALERTTYPE_IS_UPDATE = "mm_message/mm_meta/item[@name=\"ExternalAlertTypeIsUpdated\"]/value";

    /// <summary>
    /// mm_message/mm_meta/item[@name="EventType"]/value
    /// </summary>
    public const string MM_META_EA_EVENTTYPE = "mm_message/mm_meta/item[@name=\"EventType\"]/value";

    /// <summary>
    /// mm_message/mm_meta/item[@name="EATicketID"]/value
    /// </summary>
    public const string MM_META_EA_TICKETID = "mm_message/mm_meta/item[@name=\"EATicketID\"]/value";

    /// <summary>
    /// mm_message/mm_meta/item[@name="EATicketStatus"]/value
    /// </summary>
    public const string MM_META_EA_TICKETSTATUS = "mm_message/mm_meta/item[@name=\"EATicketStatus\"]/value";

    /// <summary>
    /// mm_message/mm_meta/item[@name="EAResolvedBy"]/value
    /// </summary>
    public const string MM_META_EA_RESOLVEDBY = "mm_message/mm_meta/item[@name=\"EAResolvedBy\"]/value";

    /// <summary>
    /// mm_message/mm_meta/item[@name="EANotificationPriority"]/value
    /// </summary>
    public const string MM_META_EA_NOTIFICATION_PRIORITY = "mm_message/mm_meta/item[@name=\"EANotificationPriority\"]/value";

    /// <summary>
    /// mm_message/mm_meta/item[@name="EAAlertSeverity"]/value
    /// </summary>
    public const string MM_META_EA_ALERT_SEVERITY = "mm_message/mm_meta/item[@name=\"EAAlertSeverity\"]/value";

    /// <summary>
    /// mm_message/mm_meta/item[@name="EANotifyManagers"]/value
    /// </summary>
    public const string MM_META_EA_NOTIFY_MANAGERS = "mm_message/mm_meta/item[@name=\"EANotifyManagers\"]/value";

    /// <summary>
    /// mm_message/mm_meta/item[@name="EANotifyOriginator"]/value
    /// </summary>
    public const string MM_META_EA_NOTIFY_ORIGINATOR = "mm_message/mm_meta/item[@name=\"EANotifyOriginator\"]/value";

    /// <summary>
    /// mm_message/mm_meta/item[@name="EANotifyEscMembers"]/value
    /// </summary>
    public const string MM_META_EA_NOTIFY_ESCMEMBERS = "mm_message/mm_meta/item[@name=\"EANotifyEscMembers\"]/value";

    /// <summary>
    /// mm_message/mm_meta/item[@name="EAReIterateTicket"]/value
    /// </summary>
    public const string MM_META_EA_REITERATE_TICKET = "mm_message/mm_meta/item[@name=\"EAReIterateTicket\"]/value";

    /// <summary>
    /// mm_message/mm_meta/item[@name="EATicketDuplicateCheckParams"]/value
    /// </summary>
    public const string MM_META_EA_DUPLICATECHECK_PARAMS = "mm_message/mm_meta/item[@name=\"EATicketDuplicateCheckParams\"]/value";
    
    /// <summary>
    /// mm_message/mm_meta/item[@name="EATicketDuplicateCheck"]/value
    /// </summary>
    public const string MM_META_EA_DUPLICATECHECK = "mm_message/mm_meta/item[@name=\"EATicketDuplicateCheck\"]/value";

    /// <summary>
    /// mm_message/mm_meta/item[@name="EAResolutionText"]/value
    /// </summary>
    public const string MM_META_EA_RESOLUTIONTEXT = "mm_message/mm_meta/item[@name=\"EAResolutionText\"]/value";

    /// <summary>
    /// mm_message/mm_meta/item[@name="EAResponseDelay"]/value
    /// </summary>
    public const string MM_META_EA_RESPONSE_DELAY_MEDIA = "mm_message/mm_meta/item[@name=\"EAResponseDelay\"]/value";

    /// <summary>
    /// mm_message/mm_meta/item[@name="EAResponseDelayUser"]/value
    /// </summary>
    public const string MM_META_EA_RESPONSE_DELAY_USER = "mm_message/mm_meta/item[@name=\"EAResponseDelayUser\"]/value";

    /// <summary>
    /// mm_message/mm_meta/item[@name="EAMinRemainingAckTimeToSendNotification"]/value
    /// </summary>
    public const string MM_META_EA_MIN_REMAINING_ACK_TIME_FOR_NOTIFICATION = "mm_message/mm_meta/item[@name=\"EAMinRemainingAckTimeToSendNotification\"]/value";

    /// <summary>
    /// mm_message/mm_meta/item[@name="EABroadcastDelPercent"]/value
    /// </summary>
    public const string MM_META_EA_BRODCAST_DELIVERIES_PERCENT = "mm_message/mm_meta/item[@name=\"EABroadcastDelPercent\"]/value";

    /// <summary>
    /// mm_message/mm_meta/item[@name="EABroadcastAckPercent"]/value
    /// </summary>
    public const string MM_META_EA_BRODCAST_ACKNOWLEDGEMENTS_PERCENT = "mm_message/mm_meta/item[@name=\"EABroadcastAckPercent\"]/value";

    /// <summary>
    /// mm_message/mm_meta/item[@name="EABroadcastDelTotalNumber"]/value
    /// </summary>
    public const string MM_META_EA_BROADCAST_DELIVERIES_TOTAL_NUMBER = "mm_message/mm_meta/item[@name=\"EABroadcastDelTotalNumber\"]/value";

    /// <summary>
    /// mm_message/mm_meta/item[@name="EABroadcastAckTotalNumber"]/value
    /// </summary>
    public const string MM_META_EA_BROADCAST_ACKNOWLEDGEMENTS_TOTAL_NUMBER = "mm_message/mm_meta/item[@name=\"EABroadcastAckTotalNumber\"]/value";

    /// <summary>
    /// mm_message/mm_meta/item[@name="EAAlertingTimes"]/value
    /// </summary>
    public const string MM_META_EA_ALERTING_TIMES = "mm_message/mm_meta/item[@name=\"EAAlertingTimes\"]/value";

    /// <summary>
    /// mm_message/mm_meta/item[@name="EABroadcastOptions"]/value
    /// </summary>
    public const string MM_META_EA_BROADCAST_OPTIONS = "mm_message/mm_meta/item[@name=\"EABroadcastOptions\"]/value";

    /// <summary>
    /// mm_message/mm_meta/item[@name="EARepeatNotificationsPerUser"]/value
    /// </summary>
    public const string MM_META_EA_REPEAT_NOTIFICATIONS_PER_USER = "mm_message/mm_meta/item[@name=\"EARepeatNotificationsPerUser\"]/value";

    /// <summary>
    /// mm_message/mm_meta/item[@name="EAAlertingLanguage"]/value
    /// </summary>
    public const string MM_META_EA_ALERTING_LANGUAGE = "mm_message/mm_meta/item[@name=\"EAAlertingLanguage\"]/value";
        
    /// <summary>
        /// mm_message/mm_meta/item[@name="AlertId"]/value
        /// </summary>
        public const string MM_META_MOM_ALERTID = "mm_message/mm_meta/item[@name=\"AlertId\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="Name"]/value
        /// </summary>
        public const string MM_META_MOM_NAME = "mm_message/mm_meta/item[@name=\"Name\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="Description"]/value
        /// </summary>
        public const string MM_META_MOM_DESCRIPTION = "mm_message/mm_meta/item[@name=\"Description\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="Component"]/value
        /// </summary>
        public const string MM_META_MOM_COMPONENT = "mm_message/mm_meta/item[@name=\"Component\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="ComponentInstance"]/value
        /// </summary>
        public const string MM_META_MOM_COMPONENTINSTANCE = "mm_message/mm_meta/item[@name=\"ComponentInstance\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="ComputerDomain"]/value
        /// </summary>
        public const string MM_META_MOM_COMPUTERDOMAIN = "mm_message/mm_meta/item[@name=\"ComputerDomain\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="ComputerName"]/value
        /// </summary>
        public const string MM_META_MOM_COMPUTERNAME = "mm_message/mm_meta/item[@name=\"ComputerName\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="ComputerID"]/value
        /// </summary>
        public const string MM_META_MOM_COMPUTERID = "mm_message/mm_meta/item[@name=\"ComputerID\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="CustomField1"]/value
        /// </summary>
        public const string MM_META_MOM_RESERVED1 = "mm_message/mm_meta/item[@name=\"CustomField1\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="CustomField2"]/value
        /// </summary>
        public const string MM_META_MOM_RESERVED2 = "mm_message/mm_meta/item[@name=\"CustomField2\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="CustomField3"]/value
        /// </summary>
        public const string MM_META_MOM_RESERVED3 = "mm_message/mm_meta/item[@name=\"CustomField3\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="CustomField4"]/value
        /// </summary>
        public const string MM_META_MOM_RESERVED4 = "mm_message/mm_meta/item[@name=\"CustomField4\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="CustomField5"]/value
        /// </summary>
        public const string MM_META_MOM_RESERVED5 = "mm_message/mm_meta/item[@name=\"CustomField5\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="LastTimeStateModified"]/value
        /// </summary>
        public const string MM_META_MOM_LASTSTATEMODIFY = "mm_message/mm_meta/item[@name=\"LastTimeStateModified\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="ModifiedBy"]/value
        /// </summary>
        public const string MM_META_MOM_MODIFIEDBY = "mm_message/mm_meta/item[@name=\"ModifiedBy\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="OwnerName"]/value
        /// </summary>
        public const string MM_META_MOM_OWNERNAME = "mm_message/mm_meta/item[@name=\"OwnerName\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="ProblemState"]/value
        /// </summary>
        public const string MM_META_MOM_PROBLEMSTATE = "mm_message/mm_meta/item[@name=\"ProblemState\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="RelatedID"]/value
        /// </summary>
        public const string MM_META_MOM_RELATEDID = "mm_message/mm_meta/item[@name=\"RelatedID\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="RepeatCount"]/value
        /// </summary>
        public const string MM_META_MOM_REPEATCOUNT = "mm_message/mm_meta/item[@name=\"RepeatCount\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="ReolutionState"]/value
        /// </summary>
        public const string MM_META_MOM_RESOLUTIONSTATE = "mm_message/mm_meta/item[@name=\"ReolutionState\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="ResolvedBy"]/value
        /// </summary>
        public const string MM_META_MOM_RESOLVEDBY = "mm_message/mm_meta/item[@name=\"ResolvedBy\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="RuleID"]/value
        /// </summary>
        public const string MM_META_MOM_RULEID = "mm_message/mm_meta/item[@name=\"RuleID\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="RuleGroupID"]/value
        /// </summary>
        public const string MM_META_MOM_RULEGROUPID = "mm_message/mm_meta/item[@name=\"RuleGroupID\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="Severity"]/value
        /// </summary>
        public const string MM_META_MOM_SEVERITY = "mm_message/mm_meta/item[@name=\"Severity\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="ServerRole"]/value
        /// </summary>
        public const string MM_META_MOM_SERVERROLE = "mm_message/mm_meta/item[@name=\"ServerRole\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="ServerRoleInstance"]/value
        /// </summary>
        public const string MM_META_MOM_SERVERROLEINSTANCE = "mm_message/mm_meta/item[@name=\"ServerRoleInstance\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="Source"]/value
        /// </summary>
        public const string MM_META_MOM_SOURCE = "mm_message/mm_meta/item[@name=\"Source\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="TicketId"]/value
        /// </summary>
        public const string MM_META_MOM_TICKETID = "mm_message/mm_meta/item[@name=\"TicketId\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="TimeAdded"]/value
        /// </summary>
        public const string MM_META_MOM_TIMEADDED = "mm_message/mm_meta/item[@name=\"TimeAdded\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="TimeOfFirstEvent"]/value
        /// </summary>
        public const string MM_META_MOM_TIMEOFFIRSTEVENT = "mm_message/mm_meta/item[@name=\"TimeOfFirstEvent\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="TimeOfLastEvent"]/value
        /// </summary>
        public const string MM_META_MOM_TIMEOFLASTEVENT = "mm_message/mm_meta/item[@name=\"TimeOfLastEvent\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="TimeLastModified"]/value
        /// </summary>
        public const string MM_META_MOM_TIMELASTMODIFIED = "mm_message/mm_meta/item[@name=\"TimeLastModified\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="TimeSnapshot"]/value
        /// </summary>
        public const string MM_META_MOM_TIMESNAPSHOT = "mm_message/mm_meta/item[@name=\"TimeSnapshot\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="TimeRaised"]/value
        /// </summary>
        public const string MM_META_MOM_TIMERAISED = "mm_message/mm_meta/item[@name=\"TimeRaised\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="Url"]/value
        /// </summary>
        public const string MM_META_MOM_URL = "mm_message/mm_meta/item[@name=\"Url\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="AlertHistory"]/value
        /// </summary>
        public const string MM_META_MOM_ALERTHISTORY = "mm_message/mm_meta/item[@name=\"AlertHistory\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="AlertHistory"]/list_member[@id="{0}"]
        /// </summary>
        public const string MM_META_MOM_ALERTHISTORY_ENTRY = "mm_message/mm_meta/item[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]";

        /// <summary>
        /// mm_message/mm_meta/item[@name="AlertHistory"]/list_member[@id="{0}"]/item[@name="AlertHistoryId"]/value
        /// </summary>
        public const string MM_META_MOM_ALERTHISTORY_ALERTHISTORYID = "mm_message/mm_meta/item[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/item[@name=\"AlertHistoryId\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="AlertHistory"]/list_member[@id="{0}"]/item[@name="AlertId"]/value
        /// </summary>
        public const string MM_META_MOM_ALERTHISTORY_ALERTID = "mm_message/mm_meta/item[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/item[@name=\"AlertId\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="AlertHistory"]/list_member[@id="{0}"]/item[@name="Comment"]/value
        /// </summary>
        public const string MM_META_MOM_ALERTHISTORY_COMMENT = "mm_message/mm_meta/item[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/item[@name=\"Comment\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="AlertHistory"]/list_member[@id="{0}"]/item[@name="Context"]/value
        /// </summary>
        public const string MM_META_MOM_ALERTHISTORY_CONTEXT = "mm_message/mm_meta/item[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/item[@name=\"Context\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="AlertHistory"]/list_member[@id="{0}"]/item[@name="ConnectorId"]/value
        /// </summary>
        public const string MM_META_MOM_ALERTHISTORY_CONNECTORID = "mm_message/mm_meta/item[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/item[@name=\"ConnectorId\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="AlertHistory"]/list_member[@id="{0}"]/item[@name="CustomField1"]/value
        /// </summary>
        public const string MM_META_MOM_ALERTHISTORY_CUSTOMFIELD1 = "mm_message/mm_meta/item[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/item[@name=\"CustomField1\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="AlertHistory"]/list_member[@id="{0}"]/item[@name="CustomField2"]/value
        /// </summary>
        public const string MM_META_MOM_ALERTHISTORY_CUSTOMFIELD2 = "mm_message/mm_meta/item[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/item[@name=\"CustomField2\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="AlertHistory"]/list_member[@id="{0}"]/item[@name="CustomField3"]/value
        /// </summary>
        public const string MM_META_MOM_ALERTHISTORY_CUSTOMFIELD3 = "mm_message/mm_meta/item[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/item[@name=\"CustomField3\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="AlertHistory"]/list_member[@id="{0}"]/item[@name="CustomField4"]/value
        /// </summary>
        public const string MM_META_MOM_ALERTHISTORY_CUSTOMFIELD4 = "mm_message/mm_meta/item[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/item[@name=\"CustomField4\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="AlertHistory"]/list_member[@id="{0}"]/item[@name="CustomField5"]/value
        /// </summary>
        public const string MM_META_MOM_ALERTHISTORY_CUSTOMFIELD5 = "mm_message/mm_meta/item[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/item[@name=\"CustomField5\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="AlertHistory"]/list_member[@id="{0}"]/item[@name="CustomField6"]/value
        /// </summary>
        public const string MM_META_MOM_ALERTHISTORY_CUSTOMFIELD6 = "mm_message/mm_meta/item[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/item[@name=\"CustomField6\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="AlertHistory"]/list_member[@id="{0}"]/item[@name="CustomField7"]/value
        /// </summary>
        public const string MM_META_MOM_ALERTHISTORY_CUSTOMFIELD7 = "mm_message/mm_meta/item[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/item[@name=\"CustomField7\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="AlertHistory"]/list_member[@id="{0}"]/item[@name="CustomField8"]/value
        /// </summary>
        public const string MM_META_MOM_ALERTHISTORY_CUSTOMFIELD8 = "mm_message/mm_meta/item[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/item[@name=\"CustomField8\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="AlertHistory"]/list_member[@id="{0}"]/item[@name="CustomField9"]/value
        /// </summary>
        public const string MM_META_MOM_ALERTHISTORY_CUSTOMFIELD9 = "mm_message/mm_meta/item[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/item[@name=\"CustomField9\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="AlertHistory"]/list_member[@id="{0}"]/item[@name="CustomField10"]/value
        /// </summary>
        public const string MM_META_MOM_ALERTHISTORY_CUSTOMFIELD10 = "mm_message/mm_meta/item[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/item[@name=\"CustomField10\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="AlertHistory"]/list_member[@id="{0}"]/item[@name="ModifiedBy"]/value
        /// </summary>
        public const string MM_META_MOM_ALERTHISTORY_MODIFIEDBY = "mm_message/mm_meta/item[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/item[@name=\"ModifiedBy\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="AlertHistory"]/list_member[@id="{0}"]/item[@name="OwnerName"]/value
        /// </summary>
        public const string MM_META_MOM_ALERTHISTORY_OWNERNAME = "mm_message/mm_meta/item[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/item[@name=\"OwnerName\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="AlertHistory"]/list_member[@id="{0}"]/item[@name="ResolutionState"]/value
        /// </summary>
        public const string MM_META_MOM_ALERTHISTORY_RESOLUTIONSTATE = "mm_message/mm_meta/item[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/item[@name=\"ResolutionState\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="AlertHistory"]/list_member[@id="{0}"]/item[@name="TicketId"]/value
        /// </summary>
        public const string MM_META_MOM_ALERTHISTORY_TICKETID = "mm_message/mm_meta/item[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/item[@name=\"TicketId\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="AlertHistory"]/list_member[@id="{0}"]/item[@name="TimeAdded"]/value
        /// </summary>
        public const string MM_META_MOM_ALERTHISTORY_TIMEADDED = "mm_message/mm_meta/item[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/item[@name=\"TimeAdded\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="AlertHistory"]/list_member[@id="{0}"]/item[@name="TimeResolved"]/value
        /// </summary>
        public const string MM_META_MOM_ALERTHISTORY_TIMERESOLVED = "mm_message/mm_meta/item[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/item[@name=\"TimeResolved\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="AlertHistory"]/list_member[@id="{0}"]/item[@name="TimeModified"]/value
        /// </summary>
        public const string MM_META_MOM_ALERTHISTORY_TIMEMODIFIED = "mm_message/mm_meta/item[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/item[@name=\"TimeModified\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="AlertHistory"]/list_member[@id="{0}"]/item[@name="TimeModifiedOffset"]/value
        /// </summary>
        public const string MM_META_MOM_ALERTHISTORY_TIMEMODIFIEDOFFSET = "mm_message/mm_meta/item[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/item[@name=\"TimeModifiedOffset\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="AlertHistory"]/list_member[@id="{0}"]/item[@name="TimeResolutionStateLastModified"]/value
        /// </summary>
        public const string MM_META_MOM_ALERTHISTORY_TIMERESSTATELASTMOD = "mm_message/mm_meta/item[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/item[@name=\"TimeResolutionStateLastModified\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="AlertHistory"]/list_member[@id="{0}"]/item[@name="TimeResolutionStateLastModifiedOffset"]/value
        /// </summary>
        public const string MM_META_MOM_ALERTHISTORY_TIMERESSTATELASTMODOFFSET = "mm_message/mm_meta/item[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/item[@name=\"TimeResolutionStateLastModifiedOffset\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="AlertParams"]/value
        /// </summary>
        public const string MM_META_MOM_ALERTPARAMS = "mm_message/mm_meta/item[@name=\"AlertParams\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="Category"]/value
        /// </summary>
        public const string MM_META_MOM_CATEGORY = "mm_message/mm_meta/item[@name=\"Category\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="Context"]/value
        /// </summary>
        public const string MM_META_MOM_CONTEXT = "mm_message/mm_meta/item[@name=\"Context\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="CustomField6"]/value
        /// </summary>
        public const string MM_META_MOM_CUSTOMFIELD6 = "mm_message/mm_meta/item[@name=\"CustomField6\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="CustomField7"]/value
        /// </summary>
        public const string MM_META_MOM_CUSTOMFIELD7 = "mm_message/mm_meta/item[@name=\"CustomField7\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="CustomField8"]/value
        /// </summary>
        public const string MM_META_MOM_CUSTOMFIELD8 = "mm_message/mm_meta/item[@name=\"CustomField8\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="CustomField9"]/value
        /// </summary>
        public const string MM_META_MOM_CUSTOMFIELD9 = "mm_message/mm_meta/item[@name=\"CustomField9\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="CustomField10"]/value
        /// </summary>
        public const string MM_META_MOM_CUSTOMFIELD10 = "mm_message/mm_meta/item[@name=\"CustomField10\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="DisplayString"]/value
        /// </summary>
        public const string MM_META_MOM_DISPLAYSTRING = "mm_message/mm_meta/item[@name=\"DisplayString\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="IsMonitorAlert"]/value
        /// </summary>
        public const string MM_META_MOM_ISMONITORALERT = "mm_message/mm_meta/item[@name=\"IsMonitorAlert\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="LanguageCode"]/value
        /// </summary>
        public const string MM_META_MOM_LANGUAGECODE = "mm_message/mm_meta/item[@name=\"LanguageCode\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="ManagementGroupId"]/value
        /// </summary>
        public const string MM_META_MOM_MGMTGROUPID = "mm_message/mm_meta/item[@name=\"ManagementGroupId\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="ManagementGroupName"]/value
        /// </summary>
        public const string MM_META_MOM_MGMTGROUPNAME = "mm_message/mm_meta/item[@name=\"ManagementGroupName\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="MonitoringClassId"]/value
        /// </summary>
        public const string MM_META_MOM_MONITORINGCLASSID = "mm_message/mm_meta/item[@name=\"MonitoringClassId\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="MonitoringObjectDisplayName"]/value
        /// </summary>
        public const string MM_META_MOM_MONITORINGOBJDISPLAYNAME = "mm_message/mm_meta/item[@name=\"MonitoringObjectDisplayName\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="MonitoringObjectFullName"]/value
        /// </summary>
        public const string MM_META_MOM_MONITORINGOBJFULLNAME = "mm_message/mm_meta/item[@name=\"MonitoringObjectFullName\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="MonitoringObjectHealthState"]/value
        /// </summary>
        public const string MM_META_MOM_MONITORINGOBJHEALTHSTATE = "mm_message/mm_meta/item[@name=\"MonitoringObjectHealthState\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="MonitoringObjectId"]/value
        /// </summary>
        public const string MM_META_MOM_MONITORINGOBJID = "mm_message/mm_meta/item[@name=\"MonitoringObjectId\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="MonitoringObjectInMaintenanceMode"]/value
        /// </summary>
        public const string MM_META_MOM_MONITORINGOBJINMAINTENANCEMODE = "mm_message/mm_meta/item[@name=\"MonitoringObjectInMaintenanceMode\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="MonitoringObjectName"]/value
        /// </summary>
        public const string MM_META_MOM_MONITORINGOBJNAME = "mm_message/mm_meta/item[@name=\"MonitoringObjectName\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="MonitoringObjectPath"]/value
        /// </summary>
        public const string MM_META_MOM_MONITORINGOBJPATH = "mm_message/mm_meta/item[@name=\"MonitoringObjectPath\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name=Parameters]/value
        /// </summary>
        public const string MM_META_MOM_PARAMETERS = "mm_message/mm_meta/item[@name=\"Parameters\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="PrincipalName"]/value
        /// </summary>
        public const string MM_META_MOM_PRINCIPALNAME = "mm_message/mm_meta/item[@name=\"PrincipalName\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="Priority"]/value
        /// </summary>
        public const string MM_META_MOM_PRIORITY = "mm_message/mm_meta/item[@name=\"Priority\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="ProblemId"]/value
        /// </summary>
        public const string MM_META_MOM_PROBLEMID = "mm_message/mm_meta/item[@name=\"ProblemId\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="SiteName"]/value
        /// </summary>
        public const string MM_META_MOM_SITENAME = "mm_message/mm_meta/item[@name=\"SiteName\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="TimeLastMaintenanceModeModified"]/value
        /// </summary>
        public const string MM_META_MOM_TIMELASTMAINTENANCEMODEMODIFIED = "mm_message/mm_meta/item[@name=\"TimeLastMaintenanceModeModified\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="TimeLastModifiedByNonConnector"]/value
        /// </summary>
        public const string MM_META_MOM_TIMELASTMODIFIEDBYNONCONNECTOR = "mm_message/mm_meta/item[@name=\"TimeLastModifiedByNonConnector\"]/value";

        /// <summary>
        /// mm_message/mm_meta/item[@name="TimeResolutionStateLastModified"]/value
        /// </summary>
        public const string MM_META_MOM_TIMERESOLUTIONSTATELASTMODIFIED = "mm_message/mm_meta/item[@name=\"TimeResolutionStateLastModified\"]/value";

        //////////////////////////////////////////////////////////////////////////
        //   XSL Integration
        //////////////////////////////////////////////////////////////////////////


        /// <summary>
        ///xsl:stylesheet/xsl:template/xsl:choose/xsl:when/@test
        /// </summary>
        public const string MM_RULE_CONDITION = "xsl:stylesheet/xsl:template/xsl:choose/xsl:when/@test";

        /// <summary>
        /// xsl:stylesheet/xsl:template/mm_message
        /// </summary>
        public const string MM_RULE_TRANSFORM_MESSAGE = "xsl:stylesheet/xsl:template/mm_message";

        /// <summary>
        /// xsl:stylesheet/xsl:template/mm_message/mm_header/xsl:attribute[@name="subtype"]
        /// </summary>
        public const string MM_RULE_TRANSFORM_HEADER_SUBTYPE = "xsl:stylesheet/xsl:template/mm_message/mm_header/xsl:attribute[@name=\"subtype\"]";

        /// <summary>
        /// xsl:stylesheet/xsl:template/mm_message/mm_header/xsl:attribute[@name="type"]
        /// </summary>
        public const string MM_RULE_TRANSFORM_HEADER_TYPE = "xsl:stylesheet/xsl:template/mm_message/mm_header/xsl:attribute[@name=\"type\"]";

        /// <summary>
        /// xsl:stylesheet/xsl:template/mm_message/mm_header/xsl:attribute[@name="index"]
        /// </summary>
        public const string MM_RULE_TRANSFORM_HEADER_INDEX = "xsl:stylesheet/xsl:template/mm_message/mm_header/xsl:attribute[@name=\"index\"]";

        /// <summary>
        /// xsl:stylesheet/xsl:template/mm_message/mm_header/xsl:attribute[@name="sessionid"]
        /// </summary>
        public const string MM_RULE_TRANSFORM_HEADER_SESSIONID = "xsl:stylesheet/xsl:template/mm_message/mm_header/xsl:attribute[@name=\"sessionid\"]";

        /// <summary>
        /// xsl:stylesheet/xsl:template/mm_message/mm_header/xsl:attribute[@name="service_from"]
        /// </summary>
        public const string MM_RULE_TRANSFORM_HEADER_SERVICEFROM = "xsl:stylesheet/xsl:template/mm_message/mm_header/xsl:attribute[@name=\"service_from\"]";

        /// <summary>
        /// xsl:stylesheet/xsl:template/mm_message/mm_header/xsl:attribute[@name="service_to"]
        /// </summary>
        public const string MM_RULE_TRANSFORM_HEADER_SERVICETO = "xsl:stylesheet/xsl:template/mm_message/mm_header/xsl:attribute[@name=\"service_to\"]";

        /// <summary>
        /// xsl:stylesheet/xsl:template/mm_message/mm_header/xsl:attribute[@name="from"]
        /// </summary>
        public const string MM_RULE_TRANSFORM_HEADER_FROM = "xsl:stylesheet/xsl:template/mm_message/mm_header/xsl:attribute[@name=\"from\"]";

        /// <summary>
        /// xsl:stylesheet/xsl:template/mm_message/mm_header/xsl:attribute[@name="to"]
        /// </summary>
        public const string MM_RULE_TRANSFORM_HEADER_TO = "xsl:stylesheet/xsl:template/mm_message/mm_header/xsl:attribute[@name=\"to\"]";

        /// <summary>
        /// xsl:stylesheet/xsl:template/mm_message/mm_header/xsl:attribute[@name="usertype_to"]
        /// </summary>
        public const string MM_RULE_TRANSFORM_HEADER_USERTYPE_TO = "xsl:stylesheet/xsl:template/mm_message/mm_header/xsl:attribute[@name=\"usertype_to\"]";

        /// <summary>
        /// xsl:stylesheet/xsl:template/mm_message/mm_header/xsl:attribute[@name="userid_to"]
        /// </summary>
        public const string MM_RULE_TRANSFORM_HEADER_USERID_TO = "xsl:stylesheet/xsl:template/mm_message/mm_header/xsl:attribute[@name=\"userid_to\"]";

        /// <summary>
        /// xsl:stylesheet/xsl:template/mm_message/mm_header/xsl:attribute[@name="subject"]
        /// </summary>
        public const string MM_RULE_TRANSFORM_HEADER_SUBJECT = "xsl:stylesheet/xsl:template/mm_message/mm_header/xsl:attribute[@name=\"subject\"]";

        /// <summary>
        /// xsl:stylesheet/xsl:template/mm_message/mm_header/xsl:attribute[@name="strref"]
        /// </summary>
        public const string MM_RULE_TRANSFORM_HEADER_STRREF = "xsl:stylesheet/xsl:template/mm_message/mm_header/xsl:attribute[@name=\"strref\"]";
        
        /// <summary>
        /// xsl:stylesheet/xsl:template/mm_message/mm_header/xsl:attribute[@name="msg_options"]
        /// </summary>
        public const string MM_RULE_TRANSFORM_HEADER_OPTIONS = "xsl:stylesheet/xsl:template/mm_message/mm_header/xsl:attribute[@name=\"msg_options\"]";

        /// <summary>
        /// xsl:stylesheet/xsl:template/mm_message/mm_header/xsl:attribute[@name="priority"]
        /// </summary>
        public const string MM_RULE_TRANSFORM_HEADER_PRIORITY = "xsl:stylesheet/xsl:template/mm_message/mm_header/xsl:attribute[@name=\"priority\"]";

        /// <summary>
        /// xsl:stylesheet/xsl:template/mm_message/mm_header/xsl:attribute[@name="validity"]
        /// </summary>
        public const string MM_RULE_TRANSFORM_HEADER_VALIDITY = "xsl:stylesheet/xsl:template/mm_message/mm_header/xsl:attribute[@name=\"validity\"]";

        /// <summary>
        /// xsl:stylesheet/xsl:template/mm_message/mm_header/xsl:attribute[@name="timestamp"]
        /// </summary>
        public const string MM_RULE_TRANSFORM_HEADER_TIMESTAMP = "xsl:stylesheet/xsl:template/mm_message/mm_header/xsl:attribute[@name=\"timestamp\"]";

        /// <summary>
        /// xsl:stylesheet/xsl:template/mm_message/mm_header/xsl:attribute[@name="rere_to"]
        /// </summary>
        public const string MM_RULE_TRANSFORM_HEADER_RETURNRECEIPT_TO = "xsl:stylesheet/xsl:template/mm_message/mm_header/xsl:attribute[@name=\"rere_to\"]";

        /// <summary>
        /// xsl:stylesheet/xsl:template/mm_message/mm_header/xsl:attribute[@name="credits"]
        /// </summary>
        public const string MM_RULE_TRANSFORM_HEADER_CREDITS = "xsl:stylesheet/xsl:template/mm_message/mm_header/xsl:attribute[@name=\"credits\"]";

        /// <summary>
        /// xsl:stylesheet/xsl:template/mm_message/mm_header/xsl:attribute[@name="billcode"]
        /// </summary>
        public const string MM_RULE_TRANSFORM_HEADER_BILLCODE = "xsl:stylesheet/xsl:template/mm_message/mm_header/xsl:attribute[@name=\"billcode\"]";

        /// <summary>
        /// xsl:stylesheet/xsl:template/mm_message/mm_header/xsl:attribute[@name="username"]
        /// </summary>
        public const string MM_RULE_TRANSFORM_HEADER_USERNAME = "xsl:stylesheet/xsl:template/mm_message/mm_header/xsl:attribute[@name=\"username\"]";

        /// <summary>
        /// xsl:stylesheet/xsl:template/mm_message/mm_header/xsl:attribute[@name="password"]
        /// </summary>
        public const string MM_RULE_TRANSFORM_HEADER_PASSWORD = "xsl:stylesheet/xsl:template/mm_message/mm_header/xsl:attribute[@name=\"password\"]";

        /// <summary>
        /// xsl:stylesheet/xsl:template/mm_message/mm_header/xsl:attribute[@name="service_opposite"]
        /// </summary>
        public const string MM_RULE_TRANSFORM_HEADER_SERVICEOPPOSITE = "xsl:stylesheet/xsl:template/mm_message/mm_header/xsl:attribute[@name=\"service_opposite\"]";

        /// <summary>
        /// xsl:stylesheet/xsl:template/mm_message/mm_header/xsl:attribute[@name="sys_options"]
        /// </summary>
        public const string MM_RULE_TRANSFORM_HEADER_SYSOPTIONS = "xsl:stylesheet/xsl:template/mm_message/mm_header/xsl:attribute[@name=\"sys_options\"]";

        /// <summary>
        /// xsl:stylesheet/xsl:template/mm_message/mm_body
        /// </summary>
        public const string MM_RULE_TRANSFORM_BODY = "xsl:stylesheet/xsl:template/mm_message/mm_body";

        /// <summary>
        /// xsl:stylesheet/xsl:template/mm_message/mm_attachments
        /// </summary>
        public const string MM_RULE_TRANSFORM_ATTACHMENTS = "xsl:stylesheet/xsl:template/mm_message/mm_attachments";

        /// <summary>
        /// xsl:stylesheet/xsl:template/mm_message/mm_attachments/item[@name="attachments"]/value
        /// </summary>
        public const string MM_RULE_TRANSFORM_ATTACHMENTS_VALUE = "xsl:stylesheet/xsl:template/mm_message/mm_attachments/item[@name=\"attachments\"]/value";

        /// <summary>
        /// xsl:stylesheet/xsl:template/mm_message/mm_meta
        /// </summary>
        public const string MM_RULE_TRANSFORM_META = "xsl:stylesheet/xsl:template/mm_message/mm_meta";

        /// <summary>
        /// xsl:stylesheet/xsl:template/mm_message/mm_event
        /// </summary>
        public const string MM_RULE_TRANSFORM_EVENT = "xsl:stylesheet/xsl:template/mm_message/mm_event";

        /// <summary>
        /// xsl:stylesheet/xsl:template/mm_message/mm_alert_destinations
        /// </summary>
        public const string MM_RULE_TRANSFORM_ALERT_DESTINATIONS = "xsl:stylesheet/xsl:template/mm_message/mm_alert_destinations";

        /// <summary>
        /// xsl:stylesheet/xsl:template/mm_message/mm_alert_destinations/destination
        /// </summary>
        public const string MM_RULE_TRANSFORM_ALERT_DESTINATIONS_DESTINATION = "xsl:stylesheet/xsl:template/mm_message/mm_alert_destinations/destination";

        /// <summary>
        /// xsl:stylesheet/xsl:template/mm_message/mm_event/@type
        /// </summary>
        public const string MM_RULE_TRANSFORM_EVENT_TYPE = "xsl:stylesheet/xsl:template/mm_message/mm_event/@type";

        /// <summary>
        /// xsl:stylesheet/xsl:template/mm_message/mm_event/@name
        /// </summary>
        public const string MM_RULE_TRANSFORM_EVENT_NAME = "xsl:stylesheet/xsl:template/mm_message/mm_event/@name";

        /// <summary>
        /// xsl:stylesheet/xsl:template/mm_message/mm_event/param/@name
        /// </summary>
        public const string MM_RULE_TRANSFORM_EVENT_PARAMatNAME = "xsl:stylesheet/xsl:template/mm_message/mm_event/param/@name";

        /// <summary>
        /// xsl:stylesheet/xsl:template/mm_message/mm_event/param[@name="{0}"]/value
        /// </summary>
        public const string MM_RULE_TRANSFORM_EVENT_PARAMatNAME_VALUE = "xsl:stylesheet/xsl:template/mm_message/mm_event/param[@name=\"{0}\"]/value";

        /// <summary>
        /// xsl:stylesheet/xsl:template/mm_message/mm_command[@name="{0}"]
        /// </summary>
        public const string MM_RULE_TRANSFORM_COMMAND_NAME = "xsl:stylesheet/xsl:template/mm_message/mm_command[@name=\"{0}\"]";

        /// <summary>
        /// xsl:stylesheet/xsl:template/mm_message/mm_command/param[@id="{0}"]
        /// </summary>
        public const string MM_RULE_TRANSFORM_COMMAND_PARAMID = "xsl:stylesheet/xsl:template/mm_message/mm_command/param[@id=\"{0}\"]";

        /// <summary>
        /// xsl:stylesheet/xsl:template/mm_message/mm_command/param[@id=\"{0}\"]/value
        /// </summary>
        public const string MM_RULE_TRANSFORM_COMMAND_PARAMID_VALUE = "xsl:stylesheet/xsl:template/mm_message/mm_command/param[@id=\"{0}\"]/value";

        /// <summary>
        /// xsl:stylesheet/xsl:template/mm_message/mm_meta/item
        /// </summary>
        public const string MM_RULE_TRANSFORM_META_ITEM = "xsl:stylesheet/xsl:template/mm_message/mm_meta/item";

        /// <summary>
        /// xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name="EANotifyManagers"]/value
        /// </summary>
        public const string MM_RULE_TRANSFORM_META_EA_NOTIFY_MANAGERS = "xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name=\"EANotifyManagers\"]/value";

        /// <summary>
        /// xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name="EANotifyOriginator"]/value
        /// </summary>
        public const string MM_RULE_TRANSFORM_META_EA_NOTIFY_ORIGINATOR = "xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name=\"EANotifyOriginator\"]/value";

        /// <summary>
        /// xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name="EANotifyEscMembers"]/value
        /// </summary>
        public const string MM_RULE_TRANSFORM_META_EA_NOTIFY_ESCMEMBERS = "xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name=\"EANotifyEscMembers\"]/value";

        /// <summary>
        /// xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name="EAReIterateTicket"]/value
        /// </summary>
        public const string MM_RULE_TRANSFORM_META_EA_REITERATE_TICKET = "xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name=\"EAReIterateTicket\"]/value";

        /// <summary>
        /// xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name="EAMaxReIterations"]/value
        /// </summary>
        public const string MM_RULE_TRANSFORM_META_EA_MAX_REITERATIONS = "xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name=\"EAMaxReIterations\"]/value";

        /// <summary>
        /// xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name="EAResponseDelay"]/value
        /// </summary>
        public const string MM_RULE_TRANSFORM_META_EA_RESPONSE_DELAY_MEDIA = "xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name=\"EAResponseDelay\"]/value";

        /// <summary>
        /// xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name="EAResponseDelayUser"]/value
        /// </summary>
        public const string MM_RULE_TRANSFORM_META_EA_RESPONSE_DELAY_USER = "xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name=\"EAResponseDelayUser\"]/value";

        /// <summary>
        /// xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name="EABroadcastDelPercent"]/value
        /// </summary>
        public const string MM_RULE_TRANSFORM_META_EA_BRODCAST_DELIVERIES_PERCENT = "xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name=\"EABroadcastDelPercent\"]/value";

        /// <summary>
        /// xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name="EABroadcastAckPercent"]/value
        /// </summary>
        public const string MM_RULE_TRANSFORM_META_EA_BRODCAST_ACKNOWLEDGEMENTS_PERCENT = "xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name=\"EABroadcastAckPercent\"]/value";

        /// <summary>
        /// xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name="EABroadcastDelTotalNumber"]/value
        /// </summary>
        public const string MM_RULE_TRANSFORM_META_EA_BROADCAST_DELIVERIES_TOTAL_NUMBER = "xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name=\"EABroadcastDelTotalNumber\"]/value";

        /// <summary>
        /// xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name="EABroadcastAckTotalNumber"]/value
        /// </summary>
        public const string MM_RULE_TRANSFORM_META_EA_BROADCAST_ACKNOWLEDGEMENTS_TOTAL_NUMBER = "xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name=\"EABroadcastAckTotalNumber\"]/value";

        /// <summary>
        /// xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name="EATicketDuplicateCheckParams"]/value
        /// </summary>
        public const string MM_RULE_TRANSFORM_META_EA_DUPLICATECHECK_PARAMS = "xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name=\"EATicketDuplicateCheckParams\"]/value";

        /// <summary>
        /// xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name="EATicketDuplicateCheck"]/value
        /// </summary>
        public const string MM_RULE_TRANSFORM_META_EA_DUPLICATECHECK = "xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name=\"EATicketDuplicateCheck\"]/value";

        /// <summary>
        /// xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name="EAWaitForRecovery"]/value
        /// </summary>
        public const string MM_RULE_TRANSFORM_META_EA_WAITFORRECOVERY = "xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name=\"EAWaitForRecovery\"]/value";

        /// <summary>
        /// xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name="EADelayAlertUntil"]/value
        /// </summary>
        public const string MM_RULE_TRANSFORM_META_EA_DELAYALERTUNTIL = "xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name=\"EADelayAlertUntil\"]/value";

        /// <summary>
        /// xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name="EANotificationPriority"]/value
        /// </summary>
        public const string MM_RULE_TRANSFORM_META_EA_NOTIFICATION_PRIORITY = "xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name=\"EANotificationPriority\"]/value";

        /// <summary>
        /// xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name="EAAlertSeverity"]/value
        /// </summary>
        public const string MM_RULE_TRANSFORM_META_EA_ALERT_SEVERITY = "xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name=\"EAAlertSeverity\"]/value";

        /// <summary>
        /// xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name="EAAlertingTimes"]/value
        /// </summary>
        public const string MM_RULE_TRANSFORM_META_EA_ALERTING_TIME = "xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name=\"EAAlertingTimes\"]/value";

        /// <summary>
        /// xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name="EAEscalateToManagers"]/value
        /// </summary>
        public const string MM_RULE_TRANSFORM_META_EA_ESCALATE_TO_MANAGERS = "xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name=\"EAEscalateToManagers\"]/value";

        /// <summary>
        /// xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name="EABroadcastOptions"]/value
        /// </summary>
        public const string MM_RULE_TRANSFORM_META_EA_BROADCAST_OPTIONS = "xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name=\"EABroadcastOptions\"]/value";

        /// <summary>
        /// xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name="EAMinPolicyMatches"]/value
        /// </summary>
        public const string MM_RULE_TRANSFORM_META_EA_POLICY_MATCHES = "xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name=\"EAMinPolicyMatches\"]/value";

        /// <summary>
        /// xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name="EAMinPolicyMatchesInterval"]/value
        /// </summary>
        public const string MM_RULE_TRANSFORM_META_EA_POLICY_MATCHES_INTERVAL = "xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name=\"EAMinPolicyMatchesInterval\"]/value";

        /// <summary>
        /// xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name="EARepeatNotificationsPerUser"]/value
        /// </summary>
        public const string MM_RULE_TRANSFORM_META_EA_REPEAT_NOTIFICATIONS_PER_USER = "xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name=\"EARepeatNotificationsPerUser\"]/value";

        /// <summary>
        /// xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name="EAMultiTeamScheduleOptions"]/value
        /// </summary>
        public const string MM_RULE_TRANSFORM_META_EA_MULTI_TEAM_SCHEDULE_OPTIONS = "xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name=\"EAMultiTeamScheduleOptions\"]/value";

        /// <summary>
        /// xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name="EAAlertingLanguage"]/value
        /// </summary>
        public const string MM_RULE_TRANSFORM_ALERTING_LANGUAGE = "xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name=\"EAAlertingLanguage\"]/value";

        /// <summary>
        /// xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name="EASignlCategory"]/value
        /// </summary>
        public const string MM_RULE_TRANSFORM_META_EA_SIGNL_CATEGORY = "xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name=\"EASignlCategory\"]/value";
        
        /// <summary>
        /// xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name="EAIgnoreFloodProtection"]/value
        /// </summary>
        public const string MM_RULE_TRANSFORM_META_EA_IGNORE_FLOOD_PROTECTION = "xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name=\"EAIgnoreFloodProtection\"]/value";
    }
}
