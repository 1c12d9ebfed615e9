/*
 * Holds one alert's data and moves it between the CXMLMessage form and other alert objects.
 * ParseFromXml first sets the resolution state from the EATicketStatus meta item. It then reads
 * the alert fields from event parameters when the header type is "event", or from meta items
 * otherwise, and hands over to the base class last. ConvertToXml does the reverse: it starts from
 * the base message, adds the fields as event parameters under the EAEventParameters2007 names, and
 * marks resolved updates as closed. ParseFromAlertObject and ConvertToAlertObject copy matching
 * properties by reflection through ReflectionHelper, using the base's match and conversion
 * callbacks.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml;
using Evtaria.Common.Logging;
using Evtaria.Common.Reflection;
using Evtaria.Modules;
using Evtaria.Xml;

namespace Evtaria.Modules.MOMConnector.Alerts
{
	/// <summary>
	/// The local representation of an Alert in SCOM 2007, how the OpsMgr API describes it.
	/// Also includes the necessary methods to create a CXMLMessage of this Alert
	/// so it can be sent to EA.
	/// </summary>
	public class AlertOpsMgr2007 : AlertOpsMgr
	{
		/// <summary>
		/// Forwarding states numbered 0 to 2, held in ConnectorStatus. This class's XML methods
		/// neither read nor write it, and ConvertToAlertObject leaves a target's ConnectorStatus
		/// untouched.
		/// </summary>
		public enum MonitoringAlertConnectorStatus
		{
			NotMarkedForForwarding = 0,
			Pending,
			SuccessfullyForwarded
		}

		/// <summary>
		/// Values run from 0 (PerformanceCollection) to 18 (None) in declaration order. An unset
		/// Category is therefore PerformanceCollection. The parsers use Enum.Parse, which accepts a
		/// name such as "Alert" or its number "5". A numeric string outside the list, such as "42",
		/// parses without error into an unnamed value.
		/// </summary>
		public enum ManagementPackCategoryType
		{
			PerformanceCollection = 0,
			Operations,
			EventCollection,
			StateCollection,
			SoftwareAndUpdates,
			Alert,
			System,
			Custom,
			AvailabilityHealth,
			PerformanceHealth,
			ConfigurationHealth,
			SecurityHealth,
			Discovery,
			Notification,
			DSIntegration,
			ConnectorFramework,
			ExceptionMonitoring,
			Maintenance,
			None
		}

		/// <summary>
		/// Explicit values 0 to 3. An unset field is Uninitialized. Enum.Parse is case-sensitive in
		/// the form used here, so "Error" or "3" parse, while "error" throws and leaves the field
		/// unchanged.
		/// </summary>
		public enum HealthState
		{
			Uninitialized = 0,
			Success = 1,
			Warning = 2,
			Error = 3,
		}

		/// <summary>
		/// An unset Priority field is Low (0), which is where the Priority property's stated
		/// default comes from.
		/// </summary>
		public enum ManagementPackWorkflowPriority
		{
			Low = 0,
			Normal = 1,
			High = 2,
		}

		/// <summary>
		/// Names of the SCOM 2007 specific event parameters.
		/// </summary>
		public class EAEventParameters2007 : AlertOpsMgr.EAEventParameters
		{
			/// <summary>
			/// Each constant's value equals its own name. The same string is the param name looked
			/// up in event messages, the item name looked up in meta sections, and the name
			/// ConvertToXml writes. Changing a value therefore changes reading and writing
			/// together, and messages that still use the old name would no longer be read.
			/// </summary>
			public const string AlertParams = "AlertParams";
			public const string Category = "Category";
			public const string Context = "Context";
			public const string CustomField6 = "CustomField6";
			public const string CustomField7 = "CustomField7";
			public const string CustomField8 = "CustomField8";
			public const string CustomField9 = "CustomField9";
			public const string CustomField10 = "CustomField10";
			public const string DisplayString = "DisplayString";
			public const string IsMonitorAlert = "IsMonitorAlert";
			public const string LanguageCode = "LanguageCode";
			public const string ManagementGroupId = "ManagementGroupId";
			public const string ManagementGroupName = "ManagementGroupName";
			public const string MonitoringClassId = "MonitoringClassId";
			public const string MonitoringObjectDisplayName = "MonitoringObjectDisplayName";
			public const string MonitoringObjectFullName = "MonitoringObjectFullName";
			public const string MonitoringObjectHealthState = "MonitoringObjectHealthState";
			public const string MonitoringObjectId = "MonitoringObjectId";
			public const string MonitoringObjectInMaintenanceMode = "MonitoringObjectInMaintenanceMode";
			public const string MonitoringObjectName = "MonitoringObjectName";
			public const string Parameters = "Parameters";
			public const string Priority = "Priority";
			public const string ProblemId = "ProblemId";
			public const string PrincipalName = "PrincipalName";
			public const string SiteName = "SiteName";
		}


		/// <summary>
		/// Only these two resolution states are assigned directly in this class. IsResolved treats
		/// only 255 as resolved, so any state from 1 to 254 counts as unresolved.
		/// </summary>
		public const byte RESOLUTION_STATE_OPEN = 0;
		public const byte RESOLUTION_STATE_CLOSED = 255;




		/// <summary>
		/// Backing fields for the properties below. The parse methods assign these fields directly
		/// rather than going through the properties.
		/// </summary>
		private string m_AlertParams;
		private ManagementPackCategoryType m_Category;
		/// <summary>
		/// Of this class's own fields, m_ConnectorId, m_ConnectorStatus and m_MonitoringObjectPath
		/// are not touched by ParseFromXml or ConvertToXml. They change only through their
		/// properties and the reflection copies.
		/// </summary>
		private Guid? m_ConnectorId;
		private MonitoringAlertConnectorStatus m_ConnectorStatus;
		private string m_Context;
		private string m_CustomField6;
		private string m_CustomField7;
		private string m_CustomField8;
		private string m_CustomField9;
		private string m_CustomField10;
		private bool m_IsMonitorAlert;
		private string m_LanguageCode;
		/// <summary>
		/// The three time fields get a fallback value when parsing fails. ConvertToXml omits a time
		/// that equals AlertOpsMgr.DEFAULT_TIMESTAMP.
		/// </summary>
		private DateTime m_TimeLastModifiedByNonConnector;
		private DateTime m_TimeLastMaintenanceModeModified;
		private Guid m_MonitoringClassId;
		/// <summary>
		/// These public fields sit beside public properties of the same meaning.
		/// Type.GetProperties, which the reflection copies use, returns properties only, so those
		/// copies move these values through the properties.
		/// </summary>
		public string m_MonitoringObjectDisplayName;
		public string m_MonitoringObjectFullName;
		public HealthState m_MonitoringObjectHealthState;
		private Guid m_MonitoringObjectId;
		/// <summary>
		/// Null means not known. After a successful read, both parsers store true only for the
		/// exact text "1". ConvertToXml writes 1 or 0, and writes nothing for null.
		/// </summary>
		private bool? m_MonitoringObjectInMaintenanceMode;
		private string m_MonitoringObjectName;
		private string m_MonitoringObjectPath;
		public string m_PrincipalName;
		private ManagementPackWorkflowPriority m_Priority;
		private Guid m_ProblemId;
		private string m_SiteName;
		private DateTime m_TimeResolutionStateLastModified;
		/// <summary>
		/// Filled by splitting a comma-separated value when parsing, and joined back with commas
		/// when writing.
		/// </summary>
		private string[] m_Parameters;
		private Guid m_ManagementGroupId;
		public string m_ManagementGroupName;

		private string m_DisplayString;


		// TicketAnnotation values
		public string TicketAnnotationText { get; set; }
		/// <summary>
		/// The three ticket values are set only by ParseFromXml, and only for event messages.
		/// ConvertToXml in this class does not write them.
		/// </summary>
		public string TicketAnnotationUser { get; set; }
		public string TicketNotificationType { get; set; }



		#region Properties in addition to AlertOpsMgr

		/// <summary>
		/// Parameters that MOM sent with the alert.
		/// </summary>
		public string AlertParams
		{
			get { return m_AlertParams; }
			set { m_AlertParams = value; }
		}

		/// <summary>
		/// Category of the alert.
		/// </summary>
		public ManagementPackCategoryType Category
		{
			get { return m_Category; }
			set { m_Category = value; }
		}

		/// <summary>
		/// The connector id which this alert is being forwarded to.
		/// </summary>
		public Guid? ConnectorId
		{
			get { return this.m_ConnectorId; }
			set { m_ConnectorId = value; }
		}

		/// <summary>
		/// Connector Status of the alert.
		/// </summary>
		public MonitoringAlertConnectorStatus ConnectorStatus
		{
			get { return m_ConnectorStatus; }
			set { m_ConnectorStatus = value; }
		}

		/// <summary>
		/// Context of the alert.
		/// </summary>
		public string Context
		{
			get { return m_Context; }
			set { m_Context = value; }
		}

		/// <summary>
		/// The value of the CustomField6 attribute.
		/// </summary>
		public string CustomField6
		{
			get { return m_CustomField6; }
			set { m_CustomField6 = value; }
		}

		/// <summary>
		/// The value of the CustomField7 attribute.
		/// </summary>
		public string CustomField7
		{
			get { return m_CustomField7; }
			set { m_CustomField7 = value; }
		}

		/// <summary>
		/// The value of the CustomField8 attribute.
		/// </summary>
		public string CustomField8
		{
			get { return m_CustomField8; }
			set { m_CustomField8 = value; }
		}

		/// <summary>
		/// The value of the CustomField9 attribute.
		/// </summary>
		public string CustomField9
		{
			get { return m_CustomField9; }
			set { m_CustomField9 = value; }
		}

		/// <summary>
		/// The value of the CustomField10 attribute.
		/// </summary>
		public string CustomField10
		{
			get { return m_CustomField10; }
			set { m_CustomField10 = value; }
		}

		/// <summary>
		/// Is true if this alert was generated by a monitor. False if rule.
		/// </summary>
		public bool IsMonitorAlert
		{
			get { return m_IsMonitorAlert; }
			set { m_IsMonitorAlert = value; }
		}

		/// <summary>
		/// Language that was used when this alert was created.
		/// </summary>
		public string LanguageCode
		{
			get { return m_LanguageCode; }
			set { m_LanguageCode = value; }
		}

		/// <summary>
		/// Time this alert was last modified by an external object.
		/// </summary>
		public DateTime TimeLastModifiedByNonConnector
		{
			get { return m_TimeLastModifiedByNonConnector; }
			set { m_TimeLastModifiedByNonConnector = value; }
		}

		/// <summary>
		/// Time the MonitoringObject was last put in or out of maintenance mode.
		/// </summary>
		public DateTime TimeLastMaintenanceModeModified
		{
			get { return m_TimeLastMaintenanceModeModified; }
			set { m_TimeLastMaintenanceModeModified = value; }
		}

		/// <summary>
		/// The id of the monitoringClass this alert.
		/// </summary>
		public Guid MonitoringClassId
		{
			get { return m_MonitoringClassId; }
			set { m_MonitoringClassId = value; }
		}

		/// <summary>
		/// The monitoring objects display name.
		/// </summary>
		public string MonitoringObjectDisplayName
		{
			get { return m_MonitoringObjectDisplayName; }
			set { m_MonitoringObjectDisplayName = value; }
		}

		/// <summary>
		/// The monitoring objects full name.
		/// </summary>
		public string MonitoringObjectFullName
		{
			get { return m_MonitoringObjectFullName; }
			set { m_MonitoringObjectFullName = value; }
		}

		/// <summary>
		/// The monitoring objects health state.
		/// </summary>
		public HealthState MonitoringObjectHealthState
		{
			get { return m_MonitoringObjectHealthState; }
			set { m_MonitoringObjectHealthState = value; }
		}

		/// <summary>
		/// The monitoring objects Id.
		/// </summary>
		public Guid MonitoringObjectId
		{
			get { return m_MonitoringObjectId; }
			set { m_MonitoringObjectId = value; }
		}

		/// <summary>
		/// True if this alerts monitoring object is currently in maintenance.
		/// </summary>
		public bool? MonitoringObjectInMaintenanceMode
		{
			get { return m_MonitoringObjectInMaintenanceMode; }
			set { m_MonitoringObjectInMaintenanceMode = value; }
		}

		/// <summary>
		/// The monitoring objects name.
		/// </summary>
		public string MonitoringObjectName
		{
			get { return m_MonitoringObjectName; }
			set { m_MonitoringObjectName = value; }
		}

		/// <summary>
		/// The monitoring objects path.
		/// </summary>
		public string MonitoringObjectPath
		{
			get { return m_MonitoringObjectPath; }
			set { m_MonitoringObjectPath = value; }
		}

		/// <summary>
		/// The monitoring objects principal name.
		/// </summary>
		public string PrincipalName
		{
			get { return m_PrincipalName; }
			set { m_PrincipalName = value; }
		}

		/// <summary>
		/// Priority of this alert, defaults to low.
		/// </summary>
		public ManagementPackWorkflowPriority Priority
		{
			get { return m_Priority; }
			set { m_Priority = value; }
		}

		/// <summary>
		/// GUID that groups alerts that are created by the same monitoring object.
		/// </summary>
		public Guid ProblemId
		{
			get { return m_ProblemId; }
			set { m_ProblemId = value; }
		}

		/// <summary>
		/// The SitePath of the alert.
		/// </summary>
		public string SiteName
		{
			get { return m_SiteName; }
			set { m_SiteName = value; }
		}

		/// <summary>
		/// The last time the resolution state was modified.
		/// </summary>
		public DateTime TimeResolutionStateLastModified
		{
			get { return m_TimeResolutionStateLastModified; }
			set { m_TimeResolutionStateLastModified = value; }
		}

		/// <summary>
		/// The SCOM specific properties of a SCOM Alert.
		/// </summary>
		public string[] Parameters
		{
			get { return m_Parameters; }
			set { m_Parameters = value; }
		}

		/// <summary>
		/// The id of the managementgroup of which this alert was created.
		/// </summary>
		public Guid ManagementGroupId
		{
			get { return m_ManagementGroupId; }
			set { m_ManagementGroupId = value; }
		}

		/// <summary>
		/// The name of the managementgroup of which this alert was created.
		/// </summary>
		public string ManagementGroupName
		{
			get { return m_ManagementGroupName; }
			set { m_ManagementGroupName = value; }
		}

		/// <summary>
		/// Alert Message
		/// </summary>
		public string DisplayString
		{
			get { return m_DisplayString; }
			set { m_DisplayString = value; }
		}
		#endregion

		/// <summary>
		/// Returns true if this alert state is resolved.
		/// </summary>
		public override bool IsResolved
		{
			get
			{
				// Only the exact value 255 counts, so an open state of 0 or any intermediate state
				// returns false.
				if (ResolutionState == RESOLUTION_STATE_CLOSED)
					return true;

				return false;
			}
		}

		#region Overridden classes of AlertOpsMgr

		/// <summary>
		/// Fills this object with data from an XMLMessage.
		/// </summary>
		/// <param name="xmlMessage"></param>
		/// <param name="strConnectorName"></param>
		/// <param name="resolutionState"></param>
		public override void ParseFromXml(CXMLMessage xmlMessage, string strConnectorName, byte resolutionState)
		{
			// Reset to open before checking, so an object parsed a second time does not keep a
			// closed state from an earlier message when the new one carries no closed status.
			ResolutionState = RESOLUTION_STATE_OPEN;

			// Resolution state is stored in EATicketStatus
			if (xmlMessage.GetNodeValue("mm_message/mm_meta/item[@name=\"EATicketStatus\"]/value") == MM_TICKET_STATUS_CLOSED)
				ResolutionState = RESOLUTION_STATE_CLOSED;

			// The header type is compared case-insensitively, so "Event" and "EVENT" take the
			// event path. Any other type goes to ParseFromUserXml, which reads meta items instead
			// of event parameters.
			if (xmlMessage.GetNodeValue("mm_message/mm_header/@type").Equals("event", StringComparison.InvariantCultureIgnoreCase) == true)
			{
				ParseFromEventXml(xmlMessage, strConnectorName, resolutionState);

				// TicketAnnotation has its own parameters

				XmlEventParameterCollection parameterCol = xmlMessage.GetMetaItems2();
				// The notification type is read from the meta items. The == comparison is exact
				// and case-sensitive, so "ticketannotation" takes the else branch.
				TicketNotificationType = parameterCol.GetParamValue("EANotificationType");
				if (TicketNotificationType == "TicketAnnotation")
				{
					TicketAnnotationText = parameterCol.GetParamValue("EAAnnotationText");
					TicketAnnotationUser = parameterCol.GetParamValue("EAAnnotationUser");
				}
				else
				{
					// For any other notification type, the text comes from the message body,
					// falling back to the EAResolutionText meta item when the body is null or
					// empty. TicketAnnotationUser is not assigned in this branch, so it keeps any
					// earlier value.
					TicketAnnotationText = xmlMessage.GetNodeValue("mm_message/mm_body");
					if (String.IsNullOrEmpty(TicketAnnotationText))
						TicketAnnotationText = parameterCol.GetParamValue("EAResolutionText");
				}
			}
			else
				ParseFromUserXml(xmlMessage, strConnectorName, resolutionState);
			// The base parsing runs after this class's fields and ResolutionState are set. Any
			// property the base also assigns, ResolutionState included, ends up with the base's
			// value.
			base.ParseFromXml(xmlMessage, strConnectorName, resolutionState);
		}

		/// <summary>
		/// Handles the Xml-Tags from event messages.
		/// </summary>
		/// <param name="xmlMessage"></param>
		/// <param name="strConnectorName"></param>
		/// <param name="resolutionState"></param>
		private void ParseFromEventXml(CXMLMessage xmlMessage, string strConnectorName, byte resolutionState)
		{
			/////////////////////////
			/// EVENT PARAMETERS
			/////////////////////////

			#region PARAMETERS

			try
			{
				// Each field has its own try block, so a missing or malformed value skips only
				// that field. That field keeps what it held before: its default on a fresh object,
				// or a value from an earlier parse. The exception itself is discarded, so nothing
				// records which fields were skipped.
				m_AlertParams = xmlMessage.GetNodeValue("mm_message/mm_event/param[@name=\"" + EAEventParameters2007.AlertParams + "\"]/value");
			}
			catch (Exception)
			{
			}
			try
			{
				// Enum.Parse accepts the category name or its number. If the text is not a name,
				// the exception is swallowed and the previous category stays.
				m_Category = (ManagementPackCategoryType)System.Enum.Parse(typeof(ManagementPackCategoryType), xmlMessage.GetNodeValue("mm_message/mm_event/param[@name=\"" + EAEventParameters2007.Category + "\"]/value"));
			}
			catch (Exception)
			{
			}
			try
			{
				m_Context = xmlMessage.GetNodeValue("mm_message/mm_event/param[@name=\"" + EAEventParameters2007.Context + "\"]/value");
			}
			catch (Exception)
			{
			}
			try
			{
				m_CustomField6 = xmlMessage.GetNodeValue("mm_message/mm_event/param[@name=\"" + EAEventParameters2007.CustomField6 + "\"]/value");
			}
			catch (Exception)
			{
			}
			try
			{
				m_CustomField7 = xmlMessage.GetNodeValue("mm_message/mm_event/param[@name=\"" + EAEventParameters2007.CustomField7 + "\"]/value");
			}
			catch (Exception)
			{
			}
			try
			{
				m_CustomField8 = xmlMessage.GetNodeValue("mm_message/mm_event/param[@name=\"" + EAEventParameters2007.CustomField8 + "\"]/value");
			}
			catch (Exception)
			{
			}
			try
			{
				m_CustomField9 = xmlMessage.GetNodeValue("mm_message/mm_event/param[@name=\"" + EAEventParameters2007.CustomField9 + "\"]/value");
			}
			catch (Exception)
			{
			}
			try
			{
				m_CustomField10 = xmlMessage.GetNodeValue("mm_message/mm_event/param[@name=\"" + EAEventParameters2007.CustomField10 + "\"]/value");
			}
			catch (Exception)
			{
			}
			try
			{
				m_DisplayString = xmlMessage.GetNodeValue("mm_message/mm_event/param[@name=\"" + EAEventParameters2007.DisplayString + "\"]/value");
			}
			catch (Exception)
			{
			}
			try
			{
				// True only for the exact text "1". Text such as "true" or "True" gives false
				// rather than an error.
				m_IsMonitorAlert = xmlMessage.GetNodeValue("mm_message/mm_event/param[@name=\"" + EAEventParameters2007.IsMonitorAlert + "\"]/value").Equals("1");
			}
			catch (Exception)
			{
			}
			try
			{
				m_LanguageCode = xmlMessage.GetNodeValue("mm_message/mm_event/param[@name=\"" + EAEventParameters2007.LanguageCode + "\"]/value");
			}
			catch (Exception)
			{
			}
			try
			{
				// The Guid constructor throws FormatException for text that is not a GUID. The id
				// then stays as it was, which is Guid.Empty on a fresh object.
				m_ManagementGroupId = new Guid(xmlMessage.GetNodeValue("mm_message/mm_event/param[@name=\"" + EAEventParameters2007.ManagementGroupId + "\"]/value"));
			}
			catch (Exception)
			{
			}
			try
			{
				m_ManagementGroupName = xmlMessage.GetNodeValue("mm_message/mm_event/param[@name=\"" + EAEventParameters2007.ManagementGroupName + "\"]/value");
			}
			catch (Exception)
			{
			}
			try
			{
				m_MonitoringClassId = new Guid(xmlMessage.GetNodeValue("mm_message/mm_event/param[@name=\"" + EAEventParameters2007.MonitoringClassId + "\"]/value"));
			}
			catch (Exception)
			{
			}
			try
			{
				m_MonitoringObjectDisplayName = xmlMessage.GetNodeValue("mm_message/mm_event/param[@name=\"" + EAEventParameters2007.MonitoringObjectDisplayName + "\"]/value");
			}
			catch (Exception)
			{
			}
			try
			{
				m_MonitoringObjectFullName = xmlMessage.GetNodeValue("mm_message/mm_event/param[@name=\"" + EAEventParameters2007.MonitoringObjectFullName + "\"]/value");
			}
			catch (Exception)
			{
			}
			try
			{
				// Health state is parsed from a name or number, with the same case-sensitivity and
				// undefined-number behaviour as the category.
				m_MonitoringObjectHealthState = (HealthState)System.Enum.Parse(typeof(HealthState), xmlMessage.GetNodeValue("mm_message/mm_event/param[@name=\"" + EAEventParameters2007.MonitoringObjectHealthState + "\"]/value"));
			}
			catch (Exception)
			{
			}
			try
			{
				m_MonitoringObjectId = new Guid(xmlMessage.GetNodeValue("mm_message/mm_event/param[@name=\"" + EAEventParameters2007.MonitoringObjectId + "\"]/value"));
			}
			catch (Exception)
			{
			}
			try
			{
				// After a successful read this nullable field is always true or false, never null.
				// It stays null only if the read throws on an object that never had a value.
				m_MonitoringObjectInMaintenanceMode = xmlMessage.GetNodeValue("mm_message/mm_event/param[@name=\"" + EAEventParameters2007.MonitoringObjectInMaintenanceMode + "\"]/value").Equals("1");
			}
			catch (Exception)
			{
			}
			try
			{
				m_MonitoringObjectName = xmlMessage.GetNodeValue("mm_message/mm_event/param[@name=\"" + EAEventParameters2007.MonitoringObjectName + "\"]/value");
			}
			catch (Exception)
			{
			}
			try
			{
				// Split(',') turns "a,b" into two elements and text without a comma into one. An
				// element that contained a comma before joining comes back as several elements.
				m_Parameters = xmlMessage.GetNodeValue("mm_message/mm_event/param[@name=\"" + EAEventParameters2007.Parameters + "\"]/value").Split(',');
			}
			catch (Exception)
			{
			}
			try
			{
				m_PrincipalName = xmlMessage.GetNodeValue("mm_message/mm_event/param[@name=\"" + EAEventParameters2007.PrincipalName + "\"]/value");
			}
			catch (Exception)
			{
			}
			try
			{
				// Priority accepts "Low", "Normal", "High" or 0 to 2. Failure leaves the previous
				// priority, Low on a fresh object.
				m_Priority = (ManagementPackWorkflowPriority)System.Enum.Parse(typeof(ManagementPackWorkflowPriority), xmlMessage.GetNodeValue("mm_message/mm_event/param[@name=\"" + EAEventParameters2007.Priority + "\"]/value"));
			}
			catch (Exception)
			{
			}
			try
			{
				// ProblemId follows the same Guid rules as the other ids: malformed text leaves
				// the previous value.
				m_ProblemId = new Guid(xmlMessage.GetNodeValue("mm_message/mm_event/param[@name=\"" + EAEventParameters2007.ProblemId + "\"]/value"));
			}
			catch (Exception)
			{
			}
			try
			{
				m_SiteName = xmlMessage.GetNodeValue("mm_message/mm_event/param[@name=\"" + EAEventParameters2007.SiteName + "\"]/value");
			}
			catch (Exception)
			{
			}

			// Event messages take these three times from parameters named like the fields, the
			// same names ConvertToXml writes, and fall back to DEFAULT_TIMESTAMP.
			XmlEventParameterCollection parameterCol = xmlMessage.GetEventParameters2();
			m_TimeLastMaintenanceModeModified = parameterCol.GetParamDateTimeValue("TimeLastMaintenanceModeModified") ?? AlertOpsMgr.DEFAULT_TIMESTAMP;
			m_TimeLastModifiedByNonConnector = parameterCol.GetParamDateTimeValue("TimeLastModifiedByNonConnector") ?? AlertOpsMgr.DEFAULT_TIMESTAMP;
			m_TimeResolutionStateLastModified = parameterCol.GetParamDateTimeValue("TimeResolutionStateLastModified") ?? AlertOpsMgr.DEFAULT_TIMESTAMP;

			#endregion
		}

		/// <summary>
		/// Handles the Xml-Tags from user messages.
		/// </summary>
		/// <param name="xmlMessage"></param>
		/// <param name="strConnectorName"></param>
		/// <param name="resolutionState"></param>
		private void ParseFromUserXml(CXMLMessage xmlMessage, string strConnectorName, byte resolutionState)
		{
			/////////////////////////
			/// META
			/////////////////////////

			#region META

			try
			{
				// User messages carry the same fields as meta items under the same names. Each
				// read below mirrors the event path field for field, with the same per-field try
				// blocks and the same keep-previous-value behaviour on failure.
				m_AlertParams = xmlMessage.GetNodeValue("mm_message/mm_meta/item[@name=\"" + EAEventParameters2007.AlertParams + "\"]/value");
			}
			catch (Exception)
			{
			}
			try
			{
				// Category parsing, with the same name-or-number rules and the same swallowed
				// failure as in the event path.
				m_Category = (ManagementPackCategoryType)System.Enum.Parse(typeof(ManagementPackCategoryType), xmlMessage.GetNodeValue("mm_message/mm_meta/item[@name=\"" + EAEventParameters2007.Category + "\"]/value"));
			}
			catch (Exception)
			{
			}
			try
			{
				m_Context = xmlMessage.GetNodeValue("mm_message/mm_meta/item[@name=\"" + EAEventParameters2007.Context + "\"]/value");
			}
			catch (Exception)
			{
			}
			try
			{
				m_CustomField6 = xmlMessage.GetNodeValue("mm_message/mm_meta/item[@name=\"" + EAEventParameters2007.CustomField6 + "\"]/value");
			}
			catch (Exception)
			{
			}
			try
			{
				m_CustomField7 = xmlMessage.GetNodeValue("mm_message/mm_meta/item[@name=\"" + EAEventParameters2007.CustomField7 + "\"]/value");
			}
			catch (Exception)
			{
			}
			try
			{
				m_CustomField8 = xmlMessage.GetNodeValue("mm_message/mm_meta/item[@name=\"" + EAEventParameters2007.CustomField8 + "\"]/value");
			}
			catch (Exception)
			{
			}
			try
			{
				m_CustomField9 = xmlMessage.GetNodeValue("mm_message/mm_meta/item[@name=\"" + EAEventParameters2007.CustomField9 + "\"]/value");
			}
			catch (Exception)
			{
			}
			try
			{
				m_CustomField10 = xmlMessage.GetNodeValue("mm_message/mm_meta/item[@name=\"" + EAEventParameters2007.CustomField10 + "\"]/value");
			}
			catch (Exception)
			{
			}
			try
			{
				m_DisplayString = xmlMessage.GetNodeValue("mm_message/mm_meta/item[@name=\"" + EAEventParameters2007.DisplayString + "\"]/value");
			}
			catch (Exception)
			{
			}
			try
			{
				// As in the event path, only the exact text "1" gives true.
				m_IsMonitorAlert = xmlMessage.GetNodeValue("mm_message/mm_meta/item[@name=\"" + EAEventParameters2007.IsMonitorAlert + "\"]/value").Equals("1");
			}
			catch (Exception)
			{
			}
			try
			{
				m_LanguageCode = xmlMessage.GetNodeValue("mm_message/mm_meta/item[@name=\"" + EAEventParameters2007.LanguageCode + "\"]/value");
			}
			catch (Exception)
			{
			}
			try
			{
				// A malformed management group id leaves the previous Guid in place.
				m_ManagementGroupId = new Guid(xmlMessage.GetNodeValue("mm_message/mm_meta/item[@name=\"" + EAEventParameters2007.ManagementGroupId + "\"]/value"));
			}
			catch (Exception)
			{
			}
			try
			{
				m_ManagementGroupName = xmlMessage.GetNodeValue("mm_message/mm_meta/item[@name=\"" + EAEventParameters2007.ManagementGroupName + "\"]/value");
			}
			catch (Exception)
			{
			}
			try
			{
				m_MonitoringClassId = new Guid(xmlMessage.GetNodeValue("mm_message/mm_meta/item[@name=\"" + EAEventParameters2007.MonitoringClassId + "\"]/value"));
			}
			catch (Exception)
			{
			}
			try
			{
				m_MonitoringObjectDisplayName = xmlMessage.GetNodeValue("mm_message/mm_meta/item[@name=\"" + EAEventParameters2007.MonitoringObjectDisplayName + "\"]/value");
			}
			catch (Exception)
			{
			}
			try
			{
				m_MonitoringObjectFullName = xmlMessage.GetNodeValue("mm_message/mm_meta/item[@name=\"" + EAEventParameters2007.MonitoringObjectFullName + "\"]/value");
			}
			catch (Exception)
			{
			}
			try
			{
				m_MonitoringObjectHealthState = (HealthState)System.Enum.Parse(typeof(HealthState), xmlMessage.GetNodeValue("mm_message/mm_meta/item[@name=\"" + EAEventParameters2007.MonitoringObjectHealthState + "\"]/value"));
			}
			catch (Exception)
			{
			}
			try
			{
				m_MonitoringObjectId = new Guid(xmlMessage.GetNodeValue("mm_message/mm_meta/item[@name=\"" + EAEventParameters2007.MonitoringObjectId + "\"]/value"));
			}
			catch (Exception)
			{
			}
			try
			{
				// The maintenance flag becomes true only for "1"; any other text read successfully
				// gives false.
				m_MonitoringObjectInMaintenanceMode = xmlMessage.GetNodeValue("mm_message/mm_meta/item[@name=\"" + EAEventParameters2007.MonitoringObjectInMaintenanceMode + "\"]/value").Equals("1");
			}
			catch (Exception)
			{
			}
			try
			{
				m_MonitoringObjectName = xmlMessage.GetNodeValue("mm_message/mm_meta/item[@name=\"" + EAEventParameters2007.MonitoringObjectName + "\"]/value");
			}
			catch (Exception)
			{
			}
			try
			{
				// Comma split, as in the event path.
				m_Parameters = xmlMessage.GetNodeValue("mm_message/mm_meta/item[@name=\"" + EAEventParameters2007.Parameters + "\"]/value").Split(',');
			}
			catch (Exception)
			{
			}
			try
			{
				m_PrincipalName = xmlMessage.GetNodeValue("mm_message/mm_meta/item[@name=\"" + EAEventParameters2007.PrincipalName + "\"]/value");
			}
			catch (Exception)
			{
			}
			try
			{
				m_Priority = (ManagementPackWorkflowPriority)System.Enum.Parse(typeof(ManagementPackWorkflowPriority), xmlMessage.GetNodeValue("mm_message/mm_meta/item[@name=\"" + EAEventParameters2007.Priority + "\"]/value"));
			}
			catch (Exception)
			{
			}
			try
			{
				m_ProblemId = new Guid(xmlMessage.GetNodeValue("mm_message/mm_meta/item[@name=\"" + EAEventParameters2007.ProblemId + "\"]/value"));
			}
			catch (Exception)
			{
			}
			try
			{
				m_SiteName = xmlMessage.GetNodeValue("mm_message/mm_meta/item[@name=\"" + EAEventParameters2007.SiteName + "\"]/value");
			}
			catch (Exception)
			{
			}
			try
			{
				// DateTime.Parse uses the current thread culture. A time text in a day-first or
				// month-first form can therefore read differently, or fail, depending on the
				// machine's culture settings.
				m_TimeLastMaintenanceModeModified = DateTime.Parse(xmlMessage.GetNodeValue("mm_message/mm_meta/item[@name=\"TimeLastMaintenanceModeModified\"]/value"));
			}
			catch (Exception)
			{
				// On failure the fallback is DateTime.MinValue plus 1899 years, not
				// DEFAULT_TIMESTAMP as in the event path. ConvertToXml drops a time only when it
				// equals DEFAULT_TIMESTAMP, so this fallback is written out unless that constant
				// has the same value.
				m_TimeLastMaintenanceModeModified = DateTime.MinValue.AddYears(1899);
			}
			try
			{
				m_TimeLastModifiedByNonConnector = DateTime.Parse(xmlMessage.GetNodeValue("mm_message/mm_meta/item[@name=\"TimeLastModifiedByNonConnector\"]/value"));
			}
			catch (Exception)
			{
				// Same fallback as the time above.
				m_TimeLastModifiedByNonConnector = DateTime.MinValue.AddYears(1899);
			}
			try
			{
				m_TimeResolutionStateLastModified = DateTime.Parse(xmlMessage.GetNodeValue("mm_message/mm_meta/item[@name=\"TimeResolutionStateLastModified\"]/value"));
			}
			catch (Exception)
			{
				// Same fallback as the time above.
				m_TimeResolutionStateLastModified = DateTime.MinValue.AddYears(1899);
			}

			#endregion
		}

		/// <summary>
		/// Converts this object into a CXMLMessage for sending to EA.
		/// </summary>
		/// <param name="strServiceFrom"></param>
		/// <param name="strMonitoringToolName"></param>
		/// <returns></returns>
		public override CXMLMessage ConvertToXml(string strServiceFrom, string strMonitoringToolName)
		{
			// The base builds the common part of the message. This method adds this class's fields
			// as event parameters on top of it.
			CXMLMessage xmlMessage = base.ConvertToXml(strServiceFrom, strMonitoringToolName);

			/////////////////////////
			/// EVENT PARAMETERS
			/////////////////////////

			#region PARAMETERS

			XmlEventParameterCollection eventParameters = new XmlEventParameterCollection();
			// Set before any parameter is added, so it applies to the three DateTime parameters
			// written below.
			eventParameters.ConvertTimesToUtcOnSetParam = false;

			// Strings go through SetParamIfNotEmpty and value types through SetParamIfNotNull,
			// each under the EAEventParameters2007 name that ParseFromEventXml looks up.
			eventParameters.SetParamIfNotEmpty(EAEventParameters2007.AlertParams, this.AlertParams);
			eventParameters.SetParamIfNotNull(EAEventParameters2007.Category, this.Category);
			eventParameters.SetParamIfNotEmpty(EAEventParameters2007.Context, this.Context);
			eventParameters.SetParamIfNotEmpty(EAEventParameters2007.CustomField6, this.CustomField6);
			eventParameters.SetParamIfNotEmpty(EAEventParameters2007.CustomField7, this.CustomField7);
			eventParameters.SetParamIfNotEmpty(EAEventParameters2007.CustomField8, this.CustomField8);
			eventParameters.SetParamIfNotEmpty(EAEventParameters2007.CustomField9, this.CustomField9);
			eventParameters.SetParamIfNotEmpty(EAEventParameters2007.CustomField10, this.CustomField10);
			eventParameters.SetParamIfNotEmpty(EAEventParameters2007.DisplayString, this.DisplayString);
			eventParameters.SetParamIfNotNull(EAEventParameters2007.IsMonitorAlert, this.IsMonitorAlert);
			eventParameters.SetParamIfNotEmpty(EAEventParameters2007.LanguageCode, this.LanguageCode);
			eventParameters.SetParamIfNotNull(EAEventParameters2007.ManagementGroupId, this.ManagementGroupId);
			eventParameters.SetParamIfNotEmpty(EAEventParameters2007.ManagementGroupName, this.ManagementGroupName);
			eventParameters.SetParamIfNotNull(EAEventParameters2007.MonitoringClassId, this.MonitoringClassId);
			eventParameters.SetParamIfNotEmpty(EAEventParameters2007.MonitoringObjectDisplayName, this.MonitoringObjectDisplayName);
			eventParameters.SetParamIfNotEmpty(EAEventParameters2007.MonitoringObjectFullName, this.MonitoringObjectFullName);
			eventParameters.SetParamIfNotNull(EAEventParameters2007.MonitoringObjectHealthState, this.MonitoringObjectHealthState);
			eventParameters.SetParamIfNotNull(EAEventParameters2007.MonitoringObjectId, this.MonitoringObjectId);
			// A null flag writes nothing. Otherwise Convert.ToInt32 writes true as 1 and false as
			// 0, which matches the parsers' test for "1".
			if (this.MonitoringObjectInMaintenanceMode != null)
				eventParameters.SetParamIfNotNull(EAEventParameters2007.MonitoringObjectInMaintenanceMode, Convert.ToInt32(this.MonitoringObjectInMaintenanceMode.Value));
			eventParameters.SetParamIfNotEmpty(EAEventParameters2007.MonitoringObjectName, this.MonitoringObjectName);
			eventParameters.SetParamIfNotEmpty(EAEventParameters2007.PrincipalName, this.PrincipalName);
			eventParameters.SetParamIfNotNull(EAEventParameters2007.Priority, this.Priority);
			eventParameters.SetParamIfNotNull(EAEventParameters2007.ProblemId, this.ProblemId);
			eventParameters.SetParamIfNotEmpty(EAEventParameters2007.SiteName, this.SiteName);
			// A null or zero-length array is skipped. Otherwise the elements are joined with
			// commas: {"a","b,c"} is written as "a,b,c" and read back by the parsers as three
			// elements.
			if (this.Parameters != null && this.Parameters.Length > 0)
				eventParameters.SetParamIfNotEmpty(EAEventParameters2007.Parameters, string.Join(",", this.Parameters));

			// A time equal to DEFAULT_TIMESTAMP is left out. ParseFromEventXml turns an absent
			// time back into DEFAULT_TIMESTAMP, so an unset time stays unset across a write and a
			// read.
			if (TimeLastMaintenanceModeModified != AlertOpsMgr.DEFAULT_TIMESTAMP)
				eventParameters.SetParamIfNotNull("TimeLastMaintenanceModeModified", this.TimeLastMaintenanceModeModified, XmlEventParameterTypes.DateTime);
			if (TimeLastModifiedByNonConnector != AlertOpsMgr.DEFAULT_TIMESTAMP)
				eventParameters.SetParamIfNotNull("TimeLastModifiedByNonConnector", this.TimeLastModifiedByNonConnector, XmlEventParameterTypes.DateTime);
			if (TimeResolutionStateLastModified != AlertOpsMgr.DEFAULT_TIMESTAMP)
				eventParameters.SetParamIfNotNull("TimeResolutionStateLastModified", this.TimeResolutionStateLastModified, XmlEventParameterTypes.DateTime);

			// All collected parameters are added to the message in one call, after every field has
			// been considered.
			xmlMessage.PutEventParameters(eventParameters, true);
			#endregion

			// The closed status is added only for a resolved alert whose AlertType is Update, so a
			// resolved alert of any other type carries no closed status. ParseFromXml reads this
			// same item to set ResolutionState to 255.
			if (IsResolved && AlertType == AlertTypes.Update)
				xmlMessage.AddNodeRecursive("mm_message/mm_meta/item[@name=\"EATicketStatus\"]/value", MM_TICKET_STATUS_CLOSED);

			return xmlMessage;
		}

		/// <summary>
		/// Fills this object with data from another object
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="alertObject"></param>
		public override void ParseFromAlertObject<T>(T alertObject)
		{
			// Copies from alertObject into this instance, so this object is both the target and
			// the S type.
			ParseFromAlertObject<T, AlertOpsMgr2007>(alertObject, this);
		}

		/// <summary>
		/// Fills the given object with data from an alert object.
		/// Useful if more than one module is running and one needs
		/// another modules data.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <typeparam name="S"></typeparam>
		/// <param name="alertObject"></param>
		/// <param name="internalAlert"></param>
		public void ParseFromAlertObject<T, S>(T alertObject, S internalAlert)
		{
			// Both sides use runtime types via GetType, so properties declared on derived types
			// are included. A null alertObject or internalAlert throws NullReferenceException at
			// GetType. Properties are read from alertObject and written to internalAlert, and
			// IsAlertPropertyMatch and ConvertAlertPropertyType decide pairing and conversion.
			PropertyInfo[] internalPropertyInfos = internalAlert.GetType().GetProperties();

			// Set properties
			ReflectionHelper.SetProperties<S, T>(alertObject.GetType().GetProperties(), internalPropertyInfos, alertObject, internalAlert, IsAlertPropertyMatch, ConvertAlertPropertyType);
		}

		/// <summary>
		/// Converts this alert into another alert object.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		public override T ConvertToAlertObject<T>()
		{
			// Activator.CreateInstance(Type) needs a public parameterless constructor on T and
			// throws MissingMethodException without one. The fresh instance then goes through the
			// overload below.
			T retObject = (T)Activator.CreateInstance(typeof(T));
			return ConvertToAlertObject<T>(retObject);
		}

		/// <summary>
		/// Converts this alert into another alert object.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="targetObject"></param>
		/// <returns></returns>
		public T ConvertToAlertObject<T>(T targetObject)
		{
			// The passed object is filled in place and returned. For a reference type, the
			// caller's instance is the one that changes.
			T retObject = targetObject;

			// Static types are used here, unlike ParseFromAlertObject. Properties found only on a
			// subclass of AlertOpsMgr2007, or only on the target's runtime type beyond T, are not
			// considered.
			PropertyInfo[] ourPropInfos = typeof(AlertOpsMgr2007).GetProperties();
			PropertyInfo[] targetPropInfos = typeof(T).GetProperties();
			// Despite its name, this list collects the target properties that will be written.
			List<PropertyInfo> excludedTargetProperties = new List<PropertyInfo>();



			// Collect the target properties that are not excluded from copying
			foreach (PropertyInfo targetInfo in targetPropInfos)
			{
				// Seven target property names are skipped, matched exactly and case-sensitively.
				// Those properties keep the target's existing values, which are type defaults when
				// the parameterless overload created the target.
				if (!targetInfo.Name.Equals("LastModified") &&
					!targetInfo.Name.Equals("Category") &&
					!targetInfo.Name.Equals("Parameters") &&
					!targetInfo.Name.Equals("ManagementGroupId") &&
					!targetInfo.Name.Equals("ManagementGroupName") &&
					!targetInfo.Name.Equals("ConnectorStatus") &&
					!targetInfo.Name.Equals("DisplayString")) 
				{
					excludedTargetProperties.Add(targetInfo);
				}
			}

			// Set properties
			ReflectionHelper.SetProperties<T, AlertOpsMgr2007>(ourPropInfos, excludedTargetProperties.ToArray(), this, retObject, IsAlertPropertyMatch, ConvertAlertPropertyType);
            

			// Returns the same object that was passed in, now filled.
			return retObject;
		}
		#endregion
	}
}
