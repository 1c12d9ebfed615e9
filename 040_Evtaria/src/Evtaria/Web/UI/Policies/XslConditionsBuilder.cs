/*
 * Maintains a tree of XSL test conditions (a root XslConditionGroup holding conditions and nested
 * groups) for a rule, read from and written to the test attribute of an xsl:when element. The
 * first root items form a "header" that encodes the message type, source address, service GUID,
 * session ID and event type. Provider, ServiceID and EventTypeName read these back from those
 * fixed positions. Their setters build a temporary builder whose header is made by
 * CreateHeaderConditions, then move its header items to the front of the live tree when the two
 * headers differ. Edits take IDs from the root's free-ID pools and report through
 * OnConditionChanged, which redoes the modules-and-connections display conversion after adds,
 * inserts and edits. Visibility helpers test conditions against the current provider's parameters,
 * and UpdateHeaderConditions removes those that don't belong to the provider.
 */
using Evtaria.Common.Definitions;
using Evtaria.Common.Definitions.EnterpriseAlert;
using static Evtaria.Common.Definitions.MediaType;
using Evtaria.Common.Unicode;
using Evtaria.Configuration.Components;
using Evtaria.DataAccess.EA.Database;
using Evtaria.Models.Modules;
using Evtaria.Web.UI.Modules;
using Resources;
using static Evtaria.Web.UI.WebControls;
using Evtaria.Xml;
using Evtaria.Xml.Xsl;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;

namespace Evtaria.Web.UI.Policies
{
	/// <summary>
	/// This is used to build different xsl conditions back to the user control.
	/// </summary>
	/// <remarks>
	/// This is used to build different xsl conditions back to the user control. I think that this will be hard to manage without a class.
	/// </remarks>
	[Serializable]
	public class XslConditionsBuilder
	{
		private long m_builderID = DateTime.Now.Ticks;

		/// <summary>
		/// The field is NonSerialized, so it is null after the builder is deserialized.
		/// PathConditionsMgr recreates it on first use, which is why the rest of the class goes
		/// through that property rather than the field.
		/// </summary>
		[NonSerialized]
		private ModulePathConditionsManager m_modulePathConditionsManager = new ModulePathConditionsManager();
		private ModulePathConditionsManager PathConditionsMgr
		{
			get
			{
				if (m_modulePathConditionsManager == null)
				{
					m_modulePathConditionsManager = new ModulePathConditionsManager();
				}
				return m_modulePathConditionsManager;
			}
		}

		/// <summary>
		/// Set to true on the builders created by GetTempBuilder.
		/// </summary>
		protected bool IsTempBuilder { get; set; }

		/// <summary>
		/// ServiceID is the value of the service_from_guid condition inside the header source
		/// group. It is null when the header has no such group or the group has no GUID test, which
		/// is always the case for "info" headers. Setting it rebuilds the header through
		/// UpdateHeaderConditions and keeps the current Provider and EventTypeName. If the provider
		/// resolves to null, the assignment does nothing.
		/// </summary>
		public string ServiceID
		{
			get
			{
				var sourceCondition = this.HeaderConditionServiceFromGuid;
				if (sourceCondition != null)
					return sourceCondition.Element2;

				return null;
			}

			set
			{
				UpdateHeaderConditions(this.Provider, value, this.EventTypeName);
			}
		}

		/// <summary>
		/// Provider is not stored. Each read derives it again from the header conditions through
		/// GetEventProvider, which runs manager lookups. Assigning null does nothing, because
		/// UpdateHeaderConditions returns early on a null provider.
		/// </summary>
		public EventProvider Provider
		{
			get
			{
				return GetEventProvider();
			}
			set
			{
				UpdateHeaderConditions(value, this.ServiceID, this.EventTypeName);
			}
		}

		/// <summary>
		/// The event type is read back from the header event-type condition.
		/// HeaderConditionEventType looks for that condition only for OMS, HPOM and OPC connector
		/// sources, so the getter returns null for every other source.
		/// </summary>
		public string EventTypeName
		{
			get
			{
				return this.HeaderConditionEventTypeName;
			}
			set
			{
				UpdateHeaderConditions(this.GetEventProvider(), this.ServiceID, value);
			}
		}

		/// <summary>
		/// Exposes the live root group. Edits made on it directly skip the ID allocation and the
		/// OnConditionChanged handling that the builder's own methods perform.
		/// </summary>
		public XslConditionGroup XslConditions
		{
			get
			{
				return m_xslConditions;
			}
		}

		/// <summary>
		/// "info" is the header type that CreateHeaderConditions writes for
		/// EventProviderTypes.System providers. When it is set, HeaderConditionSource and
		/// GetHeaderSourceGroup give up and return null.
		/// </summary>
		public bool HeaderConditionIsSourceProviderEnterpriseAlert
		{
			get
			{
				var condition = this.HeaderConditionType;
				return (condition != null && condition.Element2 == "info");
			}
		}

		/// <summary>
		/// The type condition counts only if it is the very first root item and a plain condition.
		/// The search limit of 1 means a group at index 0 hides it.
		/// </summary>
		public XslCondition HeaderConditionType
		{
			get
			{
				return FindCondition(m_xslConditions, 1, "mm_message/mm_header/@type");
			}
		}

		/// <summary>
		/// The source condition is looked for in the first two root positions and may test either
		/// mediatype_from or service_from. It is suppressed completely for "info" headers.
		/// </summary>
		public XslCondition HeaderConditionSource
		{
			get
			{
				if (this.HeaderConditionIsSourceProviderEnterpriseAlert)
				{
					return null;
				}

				return FindCondition(m_xslConditions, 2, "mm_message/mm_header/@mediatype_from", "mm_message/mm_header/@service_from");
			}
		}

		/// <summary>Returns Element2 from HeaderConditionSource or HeaderConditionSourceInGroup casted into a known XSL condition.</summary>
		public string HeaderConditionSourceName
		{
			get
			{
				// The value is tried first as a module name, then as a queue name. The raw
				// Element2 is returned only if both come back empty. The same three steps are
				// applied to the grouped source condition when there is no plain source condition
				// at the top of the tree.
				string strModuleOrMqName = null;
				XslCondition conditionSource = this.HeaderConditionSource;
				if (conditionSource != null)
				{
					strModuleOrMqName = CXMLMessage.GetModuleName(conditionSource.Element2);
					if (string.IsNullOrEmpty(strModuleOrMqName))
					{
						strModuleOrMqName = CXMLMessage.GetMQName(conditionSource.Element2);
					}
					if (string.IsNullOrEmpty(strModuleOrMqName))
					{
						strModuleOrMqName = conditionSource.Element2;
					}
					return strModuleOrMqName;
				}

				conditionSource = this.HeaderConditionSourceInGroup;
				if (conditionSource != null)
				{
					strModuleOrMqName = CXMLMessage.GetModuleName(conditionSource.Element2);
					if (string.IsNullOrEmpty(strModuleOrMqName))
					{
						strModuleOrMqName = CXMLMessage.GetMQName(conditionSource.Element2);
					}
					if (string.IsNullOrEmpty(strModuleOrMqName))
					{
						strModuleOrMqName = conditionSource.Element2;
					}
					return strModuleOrMqName;
				}
				return null;
			}
		}

		/// <summary>
		/// This property and HeaderConditionSourceGroup both call GetHeaderSourceGroup and each
		/// keeps a different half of the result, so every read repeats the search.
		/// </summary>
		public XslCondition HeaderConditionSourceInGroup
		{
			get
			{
				XslConditionGroup groupSource;
				XslCondition conditionSource;
				GetHeaderSourceGroup(out groupSource, out conditionSource);
				return conditionSource;
			}
		}

		public XslConditionGroup HeaderConditionSourceGroup
		{
			get
			{
				XslConditionGroup groupSource;
				XslCondition conditionSource;
				GetHeaderSourceGroup(out groupSource, out conditionSource);
				return groupSource;
			}
		}

		/// <summary>
		/// A session-ID condition is recognised only within the first three root positions.
		/// GetEventProvider parses its value to find emergency-callout providers by numeric ID.
		/// </summary>
		public XslCondition HeaderConditionSessionId
		{
			get
			{
				return FindCondition(m_xslConditions, 3, "mm_message/mm_header/@sessionid");
			}
		}

		/// <summary>
		/// Only direct children of the source group are inspected, and the first service_from_guid
		/// condition found is returned. Groups nested inside the source group are not searched.
		/// </summary>
		public XslCondition HeaderConditionServiceFromGuid
		{
			get
			{
				XslConditionGroup sourceGroup = this.HeaderConditionSourceGroup;
				if (sourceGroup != null)
				{
					foreach (var item in sourceGroup)
					{
						if (item is XslCondition)
						{
							XslCondition condition = item as XslCondition;
							if (condition.Element1 == "mm_message/mm_header/@service_from_guid")
								return condition;
						}
					}
				}
				return null;
			}
		}

		public XslCondition HeaderConditionEventType
		{
			get
			{
				// The XPath to search for depends on the resolved source name. OMS connector
				// sources use the Type parameter of mm_event; HPOM and OPC connector sources use
				// the EventType meta item. Any other source, or no source at all, gives null.
				// Matching is limited to the first three root positions.
				var strSource = this.HeaderConditionSourceName;
				if (strSource == null)
					return null;

				// Each branch accepts two spellings because HeaderConditionSourceName can return a
				// module name, a queue name or the raw value.
				if (strSource == "mmomsconnector" || strSource == "OMSConnector")
				{
					return FindCondition(m_xslConditions, 3, string.Format("mm_message/mm_event/param[@name=\"{0}\"]/value", "Type"));
				}
				else if (strSource == "mmhpomconnector" || strSource == "HPOMConnector")
				{
					return FindCondition(m_xslConditions, 3, "mm_message/mm_meta/item[@name=\"EventType\"]/value");
				}
				else if (strSource == "mmopcconnector" || strSource == "OPCConnector")
				{
					return FindCondition(m_xslConditions, 3, "mm_message/mm_meta/item[@name=\"EventType\"]/value");
				}
				return null;
			}
		}

		public string HeaderConditionEventTypeName
		{
			get
			{
				var condition = this.HeaderConditionEventType;
				if (condition == null)
					return null;

				return condition.Element2;
			}
		}

		/// <summary>
		/// Gets the list of all items belonging to this XslConditionsBuilder, which are "header items".
		/// </summary>
		/// <remarks>
		/// The returned list will contain a xslcondition, xslgroupcondition and xslcondition. This is used when the xml will be created for the message.
		/// </remarks>
		public List<object> HeaderItems
		{
			get
			{
				// The order type, source, source group, event type matters. AreHeadersEqual
				// compares two of these lists position by position, and UpdateHeaderConditions
				// reinserts the pieces at the front in this same order. Missing pieces are left
				// out, so the list holds between zero and four items.
				List<object> lstItems = new List<object>();
				XslCondition conditionType = this.HeaderConditionType;
				if (conditionType != null)
				{
					lstItems.Add(conditionType);
				}

				XslCondition conditionSource = this.HeaderConditionSource;
				if (conditionSource != null)
				{
					lstItems.Add(conditionSource);
				}

				XslConditionGroup conditionSourceGroup = this.HeaderConditionSourceGroup;
				if (conditionSourceGroup != null)
				{
					lstItems.Add(conditionSourceGroup);
				}

				XslCondition conditionEventType = this.HeaderConditionEventType;
				if (conditionEventType != null)
				{
					lstItems.Add(conditionEventType);
				}

				return lstItems;
			}
		}

		/// <summary>
		/// Returns the number of conditions/groups belonging to Header.
		/// </summary>
		public int HeaderCount
		{
			get
			{
				// Each read rebuilds HeaderItems and so runs every header lookup again.
				return this.HeaderItems.Count;
			}
		}

		/// <summary>Gets the modules that have to be checked to acquire the actual matching MediaTypes..</summary>
		public List<ModulePathInfo> SystemLogSourceModulePaths
		{
			get
			{
				// An empty list, not null, is returned when GetEASourceConditions finds nothing,
				// so callers can enumerate the result without a check. Each qualifying condition's
				// Element2 is resolved through ModulePathManager, and the result is added as
				// returned.
				List<ModulePathInfo> moduleList = new List<ModulePathInfo>();
				List<XslCondition> lstConditions = this.GetEASourceConditions();
				if (lstConditions == null)
					return moduleList;

				foreach (XslCondition condition in lstConditions)
				{
					var module = ModulePathManager.GetModulePathInfo(condition.Element2);
					moduleList.Add(module);
				}

				return moduleList;
			}
		}

		public MediaTypes MatchingSystemLogEntryMediaTypes
		{
			get
			{
				// Starts with no flags and ORs in every media type of every resolved module.
				// Modules with no module object or no media type list add nothing. Example:
				// modules supporting {A, B} and {B, C} give A|B|C.
				MediaTypes mediaTypes = 0;
				foreach (ModulePathInfo modulePath in this.SystemLogSourceModulePaths)
				{
					if (modulePath.Module == null || modulePath.Module.MediaTypeList == null)
						continue;

					foreach (MediaTypes supportedType in modulePath.Module.MediaTypeList)
					{
						// For the module named E-mailModule, the two alarm-client media types are
						// left out of the result even when the module lists them.
						if (modulePath.Module.ModuleName == "E-mailModule" && (supportedType == MediaTypes.AlarmClientHTML || supportedType == MediaTypes.AlarmClientXML))
							continue;

						mediaTypes |= supportedType;
					}
				}

				return mediaTypes;
			}
		}

		/// <summary>
		/// Root of the condition tree. The header lookups depend on the header items being at its
		/// first positions. ParseXslString replaces the whole root with the parsed group.
		/// </summary>
		private XslConditionGroup m_xslConditions = new XslConditionGroup();

		#region Constructors
		/// <summary>
		/// Leaves the root empty. GetTempBuilder and the ParseXslString factories use it and fill
		/// the tree themselves.
		/// </summary>
		private XslConditionsBuilder()
		{
		}

		/// <summary>
		/// Starts from an empty root and builds only the header for the given provider. A null
		/// provider leaves the tree empty.
		/// </summary>
		public XslConditionsBuilder(EventProvider eventProvider, string strServiceID, string strEventTypeName)
		{
			Init(eventProvider, strServiceID, strEventTypeName);
		}

		private void Init(EventProvider eventProvider, string strServiceID, string strEventTypeName)
		{
			// ParseEmptyValues is a static flag, so setting it here affects every XslCondition
			// handled afterwards in the process, not only this builder.
			XslCondition.ParseEmptyValues = true;
			CreateHeaderConditions(eventProvider, strServiceID, strEventTypeName);

			// Header conditions are created in storage form and only then converted to the
			// modules-and-connections display form. The tree is kept in display form between
			// calls.
			this.PathConditionsMgr.ConvertForModulesAndConnectionsDisplay(this);
		}

		/// <summary>
		/// Produces a builder holding only the header that the given provider, service ID and event
		/// type would get. UpdateHeaderConditions compares the live header with it and moves its
		/// header items into the live builder.
		/// </summary>
		private static XslConditionsBuilder GetTempBuilder(EventProvider eventProvider, string strServiceID, string strEventTypeName)
		{
			var builder = new XslConditionsBuilder() { IsTempBuilder = true };
			builder.Init(eventProvider, strServiceID, strEventTypeName);
			return builder;
		}

		public static XslConditionsBuilder ParseXslString(string strXslConditionString, int iMessageOptions, EventProvider eventProvider, string strServiceID, string strEventTypeName)
		{
			UnicodeHelper unicodeHelper = null;
			try
			{
				// The integer options are turned into XMLMessageOptions by Enum.Parse on their
				// decimal text, and only the UCS2 bit is tested. Any exception here leaves
				// unicodeHelper null, so the string is not transformed.
				if ((((XMLMessageOptions)Enum.Parse(typeof(XMLMessageOptions), iMessageOptions.ToString()))
					& XMLMessageOptions.UCS2) == XMLMessageOptions.UCS2)
				{
					unicodeHelper = new UnicodeHelper();
				}
			}
			catch (Exception)
			{
			}

			XslDocument xslDoc = new XslDocument();
			try
			{
				// With UCS2 set, the string is converted from Unicode hex back to text before
				// loading. If that conversion throws, the original string is loaded as it is. A
				// failed load is also swallowed, and the builder is still created from whatever
				// xslDoc then holds.
				if (unicodeHelper != null)
				{
					try
					{
						strXslConditionString = unicodeHelper.UnicodeHexToText(strXslConditionString);
					}
					catch { }
				}

				xslDoc.LoadFromString(strXslConditionString);
			}
			catch (Exception)
			{
			}

			XslConditionsBuilder builder = new XslConditionsBuilder();
			// Only the test attribute of the xsl:when element under
			// xsl:stylesheet/xsl:template/xsl:choose is read. It replaces the default empty root.
			builder.m_xslConditions = xslDoc.GetXslWhenTest("xsl:stylesheet/xsl:template/xsl:choose/xsl:when/@test");
			// With the shown OnConditionChanged, XslParsed triggers no conversion. The info string
			// is built before the header update, so its "Current" values describe the header as
			// parsed.
			builder.OnConditionChanged(ChangeTypes.XslParsed, null, null, false, string.Format("ParseXslString() | {0}", builder.GetProviderAndServiceIDInfo(eventProvider, strServiceID, strEventTypeName)));

			// Rebuilds the header for the caller's provider, so a stored rule whose header does
			// not match that provider is rewritten. Conditions on parameters the provider lacks
			// are removed. With a null provider, the header and the conditions are left as parsed.
			builder.UpdateHeaderConditions(eventProvider, strServiceID, strEventTypeName);
			builder.PathConditionsMgr.ConvertForModulesAndConnectionsDisplay(builder);
			return builder;
		}

		/// <summary>
		/// Parses like the overload above but keeps the header exactly as stored. It does no header
		/// rebuild and removes no conditions.
		/// </summary>
		public static XslConditionsBuilder ParseXslString(string strXslConditionString, int iMessageOptions)
		{
			UnicodeHelper unicodeHelper = null;
			try
			{
				if ((((XMLMessageOptions)Enum.Parse(typeof(XMLMessageOptions), iMessageOptions.ToString()))
					& XMLMessageOptions.UCS2) == XMLMessageOptions.UCS2)
				{
					unicodeHelper = new UnicodeHelper();
				}
			}
			catch (Exception)
			{ }


			XslDocument xslDoc = new XslDocument();
			try
			{
				if (unicodeHelper != null)
				{
					try
					{
						strXslConditionString = unicodeHelper.UnicodeHexToText(strXslConditionString);
					}
					catch { }
				}
				xslDoc.LoadFromString(strXslConditionString);
			}
			catch (Exception)
			{ }

			XslConditionsBuilder builder = new XslConditionsBuilder();
			builder.m_xslConditions = xslDoc.GetXslWhenTest("xsl:stylesheet/xsl:template/xsl:choose/xsl:when/@test");
			builder.PathConditionsMgr.ConvertForModulesAndConnectionsDisplay(builder);
			return builder;
		}
		#endregion

		/// <summary>
		/// Gives every condition and nested group in the given group a new ID from the live root's
		/// pools, recursing into subgroups. InsertGroup calls it so that a group built in another
		/// builder carries IDs from this builder's pools.
		/// </summary>
		private void SetNewIds(XslConditionGroup group)
		{
			foreach (object item in group)
			{
				if (item is XslCondition)
				{
					int nNewID = this.m_xslConditions.GetFreeConditionID();
					(item as XslCondition).ID = nNewID;
					continue;
				}
				else if (item is XslConditionGroup)
				{
					int nNewID = this.m_xslConditions.GetFreeConditionGroupID();
					XslConditionGroup cur = item as XslConditionGroup;
					cur.ID = nNewID;
					this.SetNewIds(cur);
					continue;
				}
			}
		}

		/// <summary>
		/// Collects the user conditions that select enterprise-alert sources. This happens only for
		/// "info" headers of a resolvable provider that defines an enterprise-alert source
		/// parameter. Each failed precondition returns null; otherwise the result is a list that
		/// may be empty.
		/// </summary>
		private List<XslCondition> GetEASourceConditions()
		{
			EventProvider provider = this.Provider;
			if (provider == null)
				return null;

			if (!this.HeaderConditionIsSourceProviderEnterpriseAlert)
				return null;

			EventParameter param = EventParameterManager.GetEnterpriseAlertSourceParameter(provider);
			if (param == null)
				return null;

			var lstHeaderConditions = this.HeaderItems;
			// Example: a root holding only the type condition has count 1 against one header item.
			// Nothing can lie beyond the header, so the search is skipped and null is returned.
			if (m_xslConditions.Count <= lstHeaderConditions.Count)
				return null;

			XslCondition[] conditions = m_xslConditions.GetAllConditions(true);
			if (conditions == null)
				return null;

			List<XslCondition> lstConditions = new List<XslCondition>();

			foreach (XslCondition condition in conditions)
			{
				// Header items are excluded by a list lookup, which relies on the items' Equals.
				if (lstHeaderConditions.IndexOf(condition) != -1)
					continue;
				if (condition.Element1 != param.XPath)
					continue;
				// Only Equals and StartsWith tests on the source parameter's XPath that carry a
				// non-empty value are kept. Contains and the other test types are ignored.
				if (condition.Type != XslCondition.ConditionType.StartsWith && condition.Type != XslCondition.ConditionType.Equals)
					continue;
				if (string.IsNullOrEmpty(condition.Element2))
					continue;

				lstConditions.Add(condition);
			}

			return lstConditions;
		}

		/// <summary>
		/// Gets the source group condition.
		/// </summary>
		/// <param name="groupSource">Group that contains the condition source.</param>
		/// <param name="conditionSource">Condition source.</param>
		private void GetHeaderSourceGroup(out XslConditionGroup groupSource, out XslCondition conditionSource)
		{
			// Both outputs start as null. "info" headers never have a source group.
			groupSource = null;
			conditionSource = null;
			if (this.HeaderConditionIsSourceProviderEnterpriseAlert)
				return;

			// Only the first two root positions are inspected, the same window
			// HeaderConditionSource uses. Inside a group only its direct conditions are checked.
			// The first group holding a mediatype_from or service_from test is returned together
			// with that test.
			int iCount = m_xslConditions.Count;
			if (iCount > 2)
			{
				iCount = 2;
			}
			for (int i = 0; i < iCount; i++)
			{
				object obj = m_xslConditions[i];
				if (obj is XslConditionGroup)
				{
					XslConditionGroup group = obj as XslConditionGroup;
					if (group.Count > 0)
					{
						foreach (object objInGroup in group)
						{
							if (objInGroup is XslCondition)
							{
								XslCondition condition = objInGroup as XslCondition;
								if (condition.Element1 == "mm_message/mm_header/@mediatype_from" || condition.Element1 == "mm_message/mm_header/@service_from")
								{
									groupSource = group;
									conditionSource = condition;
									return;
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Appends the header for one provider to the root. System providers get a single type=info
		/// test. Messaging-module providers get type=user plus a Contains test of mediatype_from
		/// against the provider name, grouped with AND. Every other provider type gets type=event
		/// plus the source tests from GetSrvFromConditionsByAlertSource, grouped with AND.
		/// </summary>
		private void CreateHeaderConditions(EventProvider eventProvider, string strServiceID, string strEventTypeName)
		{
			List<int> lstIDs = new List<int>();
			List<int> lstSourceConditionID = new List<int>();
			XslCondition condition = null;
			if (eventProvider == null)
				return;

			bool bEvent = false;
			if (eventProvider.ProviderType == EventProviderTypes.System)
			{
				condition = new XslCondition();
				condition.Type = XslCondition.ConditionType.Equals;
				condition.Element1 = "mm_message/mm_header/@type";
				condition.Element2 = "info";
				this.AddCondition(condition, true, string.Format("CreateHeaderConditions() | AddCondition() - INFO | EventProviderTypes.System | {0}", GetProviderAndServiceIDInfo(eventProvider, strServiceID, strEventTypeName)));
			}
			else if (eventProvider.ProviderType == EventProviderTypes.MessagingModule)
			{
				condition = new XslCondition();
				condition.Type = XslCondition.ConditionType.Equals;
				condition.Element1 = "mm_message/mm_header/@type";
				condition.Element2 = "user";
				this.AddCondition(condition, true, string.Format("CreateHeaderConditions() | AddCondition() - USER | EventProviderTypes.MessagingModule | {0}", GetProviderAndServiceIDInfo(eventProvider, strServiceID, strEventTypeName)));
				lstIDs.Add(condition.ID);

				condition = new XslCondition();
				condition.Type = XslCondition.ConditionType.Contains;
				condition.Element1 = "mm_message/mm_header/@mediatype_from";
				condition.Element2 = eventProvider.Name; // set to MessagingModule name
				this.AddCondition(condition, true, string.Format("CreateHeaderConditions() | AddCondition() - MM_HEADER_MEDIATYPE_FROM | EventProviderTypes.MessagingModule | {0}", GetProviderAndServiceIDInfo(eventProvider, strServiceID, strEventTypeName)));
				lstIDs.Add(condition.ID);
			}
			else
			{
				bEvent = true;
				condition = new XslCondition();
				condition.Type = XslCondition.ConditionType.Equals;
				condition.Element1 = "mm_message/mm_header/@type";
				condition.Element2 = "event";
				this.AddCondition(condition, true, string.Format("CreateHeaderConditions() | AddCondition() - EVENT | {0}", GetProviderAndServiceIDInfo(eventProvider, strServiceID, strEventTypeName)));
				lstIDs.Add(condition.ID);
				bool bGroupAnd = false;
				List<XslCondition> listSrvFromConditions = this.GetSrvFromConditionsByAlertSource(eventProvider.Name, strServiceID, out bGroupAnd);
				// Example: a module provider with a service ID yields two tests, a service_from
				// prefix and a service_from_guid. Both go into the AND list and, because bGroupAnd
				// stays false, into the OR list as well. Emergency callouts set bGroupAnd, so
				// their two tests are only AND-combined.
				if (listSrvFromConditions.Count > 1)
				{
					foreach (XslCondition cond in listSrvFromConditions)
					{
						this.AddCondition(cond, true, string.Format("CreateHeaderConditions() | AddCondition() - SERVICEFROM(multiple) | listSrvFromConditions.Count > 1 | AddCondition() | {0}", GetProviderAndServiceIDInfo(eventProvider, strServiceID, strEventTypeName)));
						if (bGroupAnd == false)
						{
							lstSourceConditionID.Add(cond.ID);
						}
						lstIDs.Add(cond.ID);
					}
				}
				else if (listSrvFromConditions.Count == 1)
				{
					this.AddCondition(listSrvFromConditions[0], true, string.Format("CreateHeaderConditions() | AddCondition() - SERVICEFROM(single) | listSrvFromConditions.Count == 1 | AddCondition() | {0}", GetProviderAndServiceIDInfo(eventProvider, strServiceID, strEventTypeName)));
					lstIDs.Add(listSrvFromConditions[0].ID);
				}
			}

			// The AND grouping runs first on all header IDs, then the OR grouping on the source
			// subset. Empty ID lists make both calls return without change, so a System header
			// stays a single ungrouped condition.
			this.GroupConditionsAnd(lstIDs.ToArray(), true, string.Format("CreateHeaderConditions() | GroupConditionsOr() | {0}", GetProviderAndServiceIDInfo(eventProvider, strServiceID, strEventTypeName)));
			this.GroupConditionsOr(lstSourceConditionID.ToArray(), true, string.Format("CreateHeaderConditions() | GroupConditionsOr() | {0}", GetProviderAndServiceIDInfo(eventProvider, strServiceID, strEventTypeName)));

			// The event-type test is added after the grouping, so it stays outside the header
			// groups as its own root item. It is added only for event headers, only when a name
			// was given, and only when the provider defines an event-type XPath.
			if (bEvent == true && !string.IsNullOrEmpty(strEventTypeName))
			{
				string strEventType = EventProviderManager.GetEventTypeValueXPath(eventProvider);
				if (strEventType != null)
				{
					condition = new XslCondition();
					condition.Type = XslCondition.ConditionType.Equals;
					condition.Element1 = strEventType;
					condition.Element2 = strEventTypeName;
					this.AddCondition(condition, true, string.Format("CreateHeaderConditions() | AddCondition() - EVENTTYPE | {0}", GetProviderAndServiceIDInfo(eventProvider, strServiceID, strEventTypeName)));
					lstIDs.Add(condition.ID);
				}
			}
		}

		/// <summary>
		/// Finds the EventProvider by checking the header conditions or the service from address. If found, return the EventProvider, otherwise null.
		/// </summary>
		private EventProvider GetEventProvider()
		{
			// Works backwards from the header to the provider. The header type chooses the
			// strategy. For user and event headers, the source is taken from a plain source
			// condition first, then from the one inside the source group. Returns null when
			// nothing matches.
			XslCondition conditionType = this.HeaderConditionType;
			if (conditionType != null)
			{
				if (conditionType.Element2 == "info")
				{
					// Every "info" header maps to the single provider named EnterpriseAlert.
					return EventProviderManager.GetEventProviderByName("EnterpriseAlert", false);
				}
				else if (conditionType.Element2 == "user")
				{
					XslCondition conditionSource = this.HeaderConditionSource ?? this.HeaderConditionSourceInGroup;
					if (conditionSource != null)
					{
						return EventProviderManager.GetEventProviderByName(conditionSource.Element2, false);
					}
				}
				else if (conditionType.Element2 == "event")
				{
					XslCondition conditionSource = this.HeaderConditionSource ?? this.HeaderConditionSourceInGroup;
					if (conditionSource != null)
					{
						// The queue and module names tested below are those that
						// GetSrvFromConditionsByAlertSource puts into service_from addresses.
						// Connector-server and API sources are found by the service part of the
						// address. When the address has no service name, the generic provider of
						// that kind is used.
						ModuleServiceAddress address = ModuleServiceAddress.FromString(conditionSource.Element2);
						if (address.ModuleName != null && address.ModuleName.Contains("EmergencyCallouts"))
						{
							var sessionCondition = this.HeaderConditionSessionId;
							int nID;
							// A missing or non-numeric session ID falls through to the final null.
							if (sessionCondition != null && int.TryParse(sessionCondition.Element2, out nID))
							{
								return EventProviderManager.GetEventProviderByID(nID);
							}
						}
						else if ((address.ModuleName != null && address.ModuleName.Contains("EventConnectorServer")) || address.QueueName == "mmhttpsvr")
						{
							if (!string.IsNullOrEmpty(address.ServiceName))
							{
								return EventProviderManager.GetEventProviderByName(address.ServiceName, false);
							}
							else
                            {
								return EventProviderManager.GetEventProviderByName("EventConnectorServer", false);
							}
						}
						else if (address.QueueName == "mmwebservice" || (address.ModuleName != null && (address.ModuleName.Contains("EventProviderAPI") || address.ModuleName.Contains("RestAPI"))))
						{
							// Both API kinds share this branch. Only an address whose module
							// contains RestAPI selects the RestAPI provider type; a plain
							// mmwebservice queue or an EventProviderAPI module selects the
							// standard one.
							if (address.ModuleName != null && address.ModuleName.Contains("RestAPI"))
							{
								if (!string.IsNullOrEmpty(address.ServiceName))
								{
									return EventProviderManager.GetEventProviderByName(address.ServiceName, false, EventProviderTypes.RestAPIEventProvider);
								}
								
								else
                                {
									return EventProviderManager.GetEventProviderByName("RestAPI", false);
                                }
							}
							else
							{
								if (!string.IsNullOrEmpty(address.ServiceName))
								{
									return EventProviderManager.GetEventProviderByName(address.ServiceName, false, EventProviderTypes.StandardAPIEventProvider);
								}
								else
								{
									return EventProviderManager.GetEventProviderByName("EventProviderAPI", false);
								}
							}
						}
						else
						{
							ModuleUIInfo module = ModuleManager.GetModule(address);
							if (module != null)
							{
								// Service-configured sub-modules are looked up by service first.
								// With neither an address service name nor a service GUID, the
								// module's own provider is used; otherwise the service name, GUID,
								// module and queue names are used together. If that finds nothing,
								// the legacy module name and then the current module name are
								// tried.
								if (module.IsSubModule && module.ConfigurationType == ConfigurationTypes.Service)
								{
									EventProvider moduleServiceProvider = string.IsNullOrEmpty(address.ServiceName) && string.IsNullOrEmpty(this.ServiceID) ? EventProviderManager.GetEventProviderByModule(module, false) : EventProviderManager.GetEventProviderByModuleService(address.ServiceName, this.ServiceID, module.ModuleName, module.QueueName, false);
									if (moduleServiceProvider != null)
										return moduleServiceProvider;
								}

								var moduleProvider = EventProviderManager.GetEventProviderByName(module.LegacyModuleName, false);
								if (moduleProvider == null && module.LegacyModuleName != module.ModuleName)
								{
									moduleProvider = EventProviderManager.GetEventProviderByName(module.ModuleName, false);
								}
								return moduleProvider;
							}
						}
					}

				}
			}
			return null;
		}

		/// <summary>Gets the service address associated with the SourceProvider or null.</summary>
		public string GetSourceServiceAddress()
		{
			// Only event headers carry a service address. The raw Element2 is returned, unlike
			// HeaderConditionSourceName, which reduces it to a module or queue name.
			XslCondition conditionType = this.HeaderConditionType;
			if (conditionType != null && conditionType.Element2 == "event")
			{
				XslCondition conditionSource = this.HeaderConditionSource ?? this.HeaderConditionSourceInGroup;
				if (conditionSource == null)
					return null;

				return conditionSource.Element2; 
			}
			return null;
		}

		/// <summary>
		/// If group name is a module and has more than one service, this will be the /srveventconnectorserver conditions.
		/// </summary>
		private List<XslCondition> GetSrvFromConditionsByAlertSource(string strGroupName, string strServiceID, out bool bGroupAnd)
		{
			// Builds the source tests for the provider named by strGroupName. bGroupAnd is set to
			// true only for emergency callouts, whose two tests CreateHeaderConditions then keeps
			// AND-combined.
			bGroupAnd = false;
			List<XslCondition> sourceConditions = new List<XslCondition>();
			ComponentInformation componentInfo = null;
			Dictionary<string, ComponentInformation> dictLicensedComponents;
			dictLicensedComponents = ComponentManagerProxy.Instance.GetLicensedComponents();

			// The provider is looked up again by name, so the tests come from the registered
			// provider rather than from the instance the caller holds.
			EventProvider provider = EventProviderManager.GetEventProviderByName(strGroupName, false);
			if (provider.ProviderType == EventProviderTypes.Module)
			{
				// Module providers are matched to a licensed component by name. Failing that, the
				// component of the module that owns the provider's service ID is used. A module
				// provider with neither falls through to an empty list.
				if (dictLicensedComponents.TryGetValue(provider.Name, out componentInfo) == false)
				{
					if (!string.IsNullOrEmpty(provider.ServiceID))
					{
						ModuleServiceUIInfo moduleServiceByServiceID = ModuleManager.GetModuleService(provider.ServiceID);
						componentInfo = moduleServiceByServiceID?.Module?.ComponentInformation;
					}
				}
			}
			else if (provider.ProviderType == EventProviderTypes.StandardAPIEventProvider || provider.ProviderType == EventProviderTypes.RestAPIEventProvider || provider.ProviderType == EventProviderTypes.EventProvider)
			{
				// The trailing slash makes the StartsWith test match only addresses below this
				// exact service. Without it, a service named Alpha would also match Alpha2.
				string strServiceFromNameValue;
				if (provider.ProviderType == EventProviderTypes.StandardAPIEventProvider)
					strServiceFromNameValue = CXMLMessage.CreateServiceAddress("mmwebservice", "EventProviderAPI", strGroupName) + "/";
				else if (provider.ProviderType == EventProviderTypes.RestAPIEventProvider)
					strServiceFromNameValue = CXMLMessage.CreateServiceAddress("mmwebservice", "RestAPI", strGroupName) + "/";
				else
					strServiceFromNameValue = CXMLMessage.CreateServiceAddress("mmhttpsvr", "EventConnectorServer", strGroupName) + "/";

                XslCondition condition = new XslCondition();
				condition.Type = XslCondition.ConditionType.StartsWith;
				condition.Element1 = "mm_message/mm_header/@service_from";
				condition.Element2 = strServiceFromNameValue;
				sourceConditions.Add(condition);

				// An explicit service ID is used first, then the provider's own. The GUID test is
				// added only when one of them is set.
				if (string.IsNullOrEmpty(strServiceID))
				{
					strServiceID = provider.ServiceID;
				}
				if (!string.IsNullOrEmpty(strServiceID))
                {
					condition = new XslCondition();
					condition.Type = XslCondition.ConditionType.Equals;
					condition.Element1 = "mm_message/mm_header/@service_from_guid";
					condition.Element2 = strServiceID;
					sourceConditions.Add(condition);
				}

				return sourceConditions;
			}
			else if (provider.ProviderType == EventProviderTypes.EmergencyCallouts)
			{
				// Emergency callouts match any address under the EmergencyCallouts module and are
				// told apart by the session ID, which holds the provider's numeric ID.
				// GetEventProvider reads it back with int.TryParse.
				string strSrvModulePath = CXMLMessage.CreateModuleAddress("EmergencyCallouts") + "/";

				XslCondition condition = new XslCondition();
				condition.Type = XslCondition.ConditionType.StartsWith;
				condition.Element1 = "mm_message/mm_header/@service_from";
				condition.Element2 = strSrvModulePath;
				sourceConditions.Add(condition);

				string strSessionIDValue = provider.ID.ToString();
				condition = new XslCondition();
				condition.Type = XslCondition.ConditionType.Equals;
				condition.Element1 = "mm_message/mm_header/@sessionid";
				condition.Element2 = strSessionIDValue;
				sourceConditions.Add(condition);

				bGroupAnd = true;
				return sourceConditions;
			}

			if (componentInfo != null)
			{
				XslCondition condition = new XslCondition();
				condition.Type = XslCondition.ConditionType.StartsWith;
				condition.Element1 = "mm_message/mm_header/@service_from";
				// The prefix defaults to the component's module path. A service ID that
				// ModulePathManager resolves to an address replaces it with that service's
				// address. Without a service ID, components whose name starts with "mm" and
				// contains "_" use the module address instead. This branch does not fall back to
				// the provider's service ID, so the GUID test depends only on the argument.
				string strValueServiceFrom = componentInfo.ModulePath;

				if (!string.IsNullOrEmpty(strServiceID))
				{
					ModulePathInfo modPathInfo = ModulePathManager.GetModulePathInfo(strServiceID);
					if (modPathInfo != null && modPathInfo.Address != null)
					{
						strValueServiceFrom = modPathInfo.Address.ToString();
					}
				}
				else if (componentInfo.Name.StartsWith("mm") && componentInfo.Name.Contains("_"))
				{
					strValueServiceFrom = componentInfo.ModuleAddress;
				}

				condition.Element2 = strValueServiceFrom;
				sourceConditions.Add(condition);

				if (!string.IsNullOrEmpty(strServiceID))
				{
					condition = new XslCondition();
					condition.Type = XslCondition.ConditionType.Equals;
					condition.Element1 = "mm_message/mm_header/@service_from_guid";
					condition.Element2 = strServiceID;
					sourceConditions.Add(condition);
				}
				return sourceConditions;
			}
			// Any other provider type, or a module provider without component information, gets an
			// empty list. CreateHeaderConditions then adds no source tests.
			return sourceConditions;
		}

		/// <summary>
		/// Headers are equal only when both have the same number of header items and each pair at
		/// the same position is Equals. The order of HeaderItems therefore matters.
		/// </summary>
		private static bool AreHeadersEqual(XslConditionsBuilder builder1, XslConditionsBuilder builder2)
		{
			var headerItems1 = builder1.HeaderItems;
			var headerItems2 = builder2.HeaderItems;

			// return false if count is not equal.
			if (headerItems1.Count != headerItems2.Count)
			{
				return false;
			}

			for (int i = 0; i < headerItems1.Count; i++)
			{
				if (!headerItems1[i].Equals(headerItems2[i]))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Builds a diagnostic text that sets the builder's current provider, service ID and event
		/// type beside the requested ones. Nulls print as the word null. Reading this.Provider
		/// repeats the full GetEventProvider lookup on every call.
		/// </summary>
		private string GetProviderAndServiceIDInfo(EventProvider eventProvider, string strServiceID, string strEventTypeName)
		{
			EventProvider currentProvider = this.Provider;
			string currentServiceId = this.ServiceID;
			string currentEventType = this.EventTypeName;

			return string.Format("CurrentProvider: {0} - | TempProvider: {1} | CurrentServiceID: {2} | TempServiceID: {3} | CurrentEventType: {4} | TempEventType: {5}",
				currentProvider == null ? "null" : currentProvider.Name,
				eventProvider == null ? "null" : eventProvider.Name,
				currentServiceId == null ? "null" : currentServiceId,
				strServiceID == null ? "null" : strServiceID,
				currentEventType == null ? "null" : currentEventType,
				strEventTypeName == null ? "null" : strEventTypeName);
		}

		private void UpdateHeaderConditions(EventProvider eventProvider, string strServiceID, string strEventTypeName)
		{
			// A null provider is ignored, so neither the header nor the parameter-based removal
			// changes anything.
			if (eventProvider == null)
				return;

			// The temporary builder holds the header the arguments would produce. If it equals the
			// live header, only the parameter-based removal runs.
			XslConditionsBuilder tempConditionsBuilder = GetTempBuilder(eventProvider, strServiceID, strEventTypeName);

			// Check wheter the header items are different
			if (XslConditionsBuilder.AreHeadersEqual(tempConditionsBuilder, this) == false)
			{
				// remove all header conditions from the livecondition group
				// Condition Type
				var conditionType = this.HeaderConditionType;
				// All current header pieces are captured before the first removal because every
				// lookup depends on item positions. Once the type condition is removed, the
				// remaining items move forward and the source and event-type lookups would find
				// different items.
				var conditionSource = this.HeaderConditionSource;
				var groupSource = this.HeaderConditionSourceGroup;
				var conditionEventType = this.HeaderConditionEventType;

				if (conditionType != null)
				{
					this.RemoveCondition(conditionType, true, string.Format("UpdateHeaderConditions() | RemoveCondition - conditionType | {0}", GetProviderAndServiceIDInfo(eventProvider, strServiceID, strEventTypeName)));
				}

				// Condition Source
				if (conditionSource != null)
				{
					this.RemoveCondition(conditionSource, true, string.Format("UpdateHeaderConditions() | RemoveCondition - conditionSource | {0}", GetProviderAndServiceIDInfo(eventProvider, strServiceID, strEventTypeName)));
				}

				if (groupSource != null)
				{
					// The source group is emptied by removing its conditions' IDs from the whole
					// tree.
					int[] lstIds = groupSource.GetAllConditionIDs(false);
					this.RemoveCondition(lstIds, true, string.Format("UpdateHeaderConditions() | RemoveCondition - groupSource | {0}", GetProviderAndServiceIDInfo(eventProvider, strServiceID, strEventTypeName)));
				}

				// Condition EventType
				if (conditionEventType != null)
				{
					this.RemoveCondition(conditionEventType, true, string.Format("UpdateHeaderConditions() | RemoveCondition - conditionEventType | {0}", conditionEventType));
				}

				// Now add the conditions, if any that were available.
				// Conditon Type
				var conditionTypeTemp = tempConditionsBuilder.HeaderConditionType;
				var conditionSourceTemp = tempConditionsBuilder.HeaderConditionSource;
				var groupSourceTemp = tempConditionsBuilder.HeaderConditionSourceGroup;
				var conditionEventTypeTemp = tempConditionsBuilder.HeaderConditionEventType;

				// The temporary builder's header items go in at the front in the order type,
				// source, group, event type, so they land in the windows the lookups search.
				// Example: a type test, a source group and an event-type test go to indices 0, 1
				// and 2. The moved objects get new IDs and parent links on insertion.
				int iInsertIndex = 0;
				if (conditionTypeTemp != null)
				{
					this.InsertCondition(conditionTypeTemp, iInsertIndex, true, string.Format("UpdateHeaderConditions() | InsertCondition - conditionTypeTemp | {0}", GetProviderAndServiceIDInfo(eventProvider, strServiceID, strEventTypeName)));
					iInsertIndex++;
				}

				if (conditionSourceTemp != null)
				{
					this.InsertCondition(conditionSourceTemp, iInsertIndex, true, string.Format("UpdateHeaderConditions() | InsertCondition - conditionSourceTemp | {0}", GetProviderAndServiceIDInfo(eventProvider, strServiceID, strEventTypeName)));
					iInsertIndex++;
				}

				if (groupSourceTemp != null)
				{
					this.InsertGroup(groupSourceTemp, iInsertIndex, true, string.Format("UpdateHeaderConditions() | InsertGroup - groupSourceTemp | {0}", GetProviderAndServiceIDInfo(eventProvider, strServiceID, strEventTypeName)));
					iInsertIndex++;
				}

				if (conditionEventTypeTemp != null)
				{
					this.InsertCondition(conditionEventTypeTemp, iInsertIndex, true, string.Format("UpdateHeaderConditions() | InsertCondition - conditionEventTypeTemp | {0}", strEventTypeName));
					iInsertIndex++;
				}
			}

			// Remove the conditions for the parameters that are not valid for the event provider! Especially the MESSAGINGMODULE needs it, might contain user only params..
			DeleteConditionsForParametersNotBelongingToTheEventProvider();
		}

		/// <summary>
		/// A condition is invalid when it names a field but the provider has no parameter at that
		/// XPath, or the parameter found is the none placeholder. For messaging-module providers
		/// the parameter must also be one of its messaging parameters. The answer is false when
		/// there is no provider, for a null condition, and for conditions on the none field.
		/// </summary>
		private bool IsParameterInvalid(XslCondition condition)
		{
			if (this.Provider == null)
				return false;

			if (condition != null && !condition.Element1.Equals(StringTable.MATCHFIELD_NONE))
			{
				var param = EventParameterManager.GetEventParameterByXPath(condition.Element1, this.Provider);
				if (param == null || (param != null && param.Name != null && param.Name.Equals(StringTable.MATCHFIELD_NONE)))
				{
					return true;
				}
				else
				{
					if (this.Provider.ProviderType == EventProviderTypes.MessagingModule)
					{
						// Must check whether the param contains messaging as source
						if (EventParameterExtensions.ContainsMessagingParameter(this.Provider, param.XPath) == false)
						{
							return true;
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Returns false without a provider and for the header type, source and event-type
		/// conditions, so users never edit those directly.
		/// </summary>
		private bool CanShowCondition(XslCondition condition)
		{
			if (this.Provider == null)
				return false;

			if (this.HeaderConditionType != null && condition == this.HeaderConditionType)
				return false;
			if (this.HeaderConditionSource != null && condition == this.HeaderConditionSource)
				return false;
			if (this.HeaderConditionEventType != null && condition == this.HeaderConditionEventType)
				return false;

			EventParameter param = null;
			// For a condition inside a nested group, every condition of that group is checked
			// first, in tree order. One with an unknown parameter makes the answer true at once;
			// one whose parameter hides it makes the answer false.
			if (condition.Group != null && condition.Group.Layer > 0)
			{
				XslCondition[] groupConditions = condition.Group.GetAllConditions(true);
				foreach (var c in groupConditions)
				{
					param = EventParameterManager.GetEventParameterByXPath(c.Element1, this.Provider);
					if (param == null)
						return true;
					if (!param.IsVisible(c))
						return false;
				}
			}
			// The condition's own parameter decides last. An unknown parameter counts as showable,
			// which is why callers pair this with IsParameterInvalid.
			param = EventParameterManager.GetEventParameterByXPath(condition.Element1, this.Provider);
			if (param == null)
				return true;
			if (param.IsVisible(condition))
				return true;

			return false;
		}

		/// <summary>
		/// Recursively checks the conditions and removes the ones that don't belong to the Provider.
		/// </summary>
		private void DeleteConditionsForParametersNotBelongingToTheEventProvider()
		{
			DeleteConditionsForParametersNotBelongingToTheEventProvider(m_xslConditions);
		}

		/// <summary>
		/// Items are copied to a list first and deletions are deferred until the loop ends, so the
		/// group is never changed while it is being enumerated. Subgroups are cleaned recursively
		/// before this level's deletions run.
		/// </summary>
		private void DeleteConditionsForParametersNotBelongingToTheEventProvider(XslConditionGroup conditionsGroup)
		{
			// No provider! no conditions can be deleted
			if (this.Provider == null)
				return;

			// Can be either a group or a condition
			List<object> lstAll = new List<object>();
			foreach (var obj in conditionsGroup)
			{
				lstAll.Add(obj);
			}

			List<XslCondition> conditionsToDelete = new List<XslCondition>();

			for (int i = 0; i < lstAll.Count; i++)
			{
				object obj = lstAll[i];
				if (obj is XslCondition)
				{
					// Only conditions that would otherwise be shown and whose parameter is invalid
					// are deleted; header and hidden conditions stay. Example: a condition on an
					// XPath the provider does not know counts as showable and is also invalid, so
					// it is removed.
					if (this.CanShowCondition(obj as XslCondition) && this.IsParameterInvalid(obj as XslCondition))
					{
						conditionsToDelete.Add((obj as XslCondition));
					}
				}
				else if (obj is XslConditionGroup)
				{
					DeleteConditionsForParametersNotBelongingToTheEventProvider(obj as XslConditionGroup);
				}
			}

			foreach (var condition in conditionsToDelete)
			{
				// Removal goes through the root by ID, so it reaches the condition wherever it
				// sits in the tree.
				RemoveCondition(new int[] { condition.ID }, true, "DeleteConditionsForParametersNotBelongingToTheEventProvider()");
			}
		}

		/// <summary>
		/// Returns the root followed by every nested item in depth-first order. Children are pushed
		/// in order and popped in reverse, so a group's last child comes first. Example: root [A,
		/// G[B, C]] gives root, G, C, B, A. Type tests are exact, so only items whose runtime type
		/// is exactly XslConditionGroup are expanded.
		/// </summary>
		public List<object> GetAllXslConditionItems()
		{
			List<object> listAll = new List<object>();
			listAll.Add(this.XslConditions);

			Stack<object> stackTemp = new Stack<object>();
			foreach (object o in this.XslConditions)
			{
				stackTemp.Push(o);
			}

			while (stackTemp.Count > 0)
			{
				object item = stackTemp.Pop();
				listAll.Add(item);
				if (item.GetType() != typeof(XslCondition))
				{
					if (item.GetType() == typeof(XslConditionGroup))
					{
						foreach (object objInGroup in (item as XslConditionGroup))
						{
							stackTemp.Push(objInGroup);
						}
					}
				}
			}
			return listAll;
		}

		/// <summary>
		/// Returns whether or not the object is any of the header conditions.
		/// </summary>
		public bool IsHeaderItem(object objItem)
		{
			// The comparison is by reference against the four pieces that HeaderItems lists.
			// Conditions inside the source group and a session-ID condition do not count as header
			// items by themselves.
			if (objItem == null)
				return false;

			var conditionType = this.HeaderConditionType;
			var conditionSource = this.HeaderConditionSource;
			var groupSource = this.HeaderConditionSourceGroup;
			var eventTypeCondition = this.HeaderConditionEventType;

			if (conditionType != null && conditionType == objItem)
				return true;

			if (conditionSource != null && conditionSource == objItem)
				return true;

			if (groupSource != null && groupSource == objItem)
				return true;

			if (eventTypeCondition != null && eventTypeCondition == objItem)
				return true;

			return false;
		}

		public bool CanShow(XslCondition condition)
		{
			// First call to check whether the condition should be shown.
			if (CanShowCondition(condition) == false)
				return false;

			// This second call is necessary because not all the conditions with || and && are filtered because their condition may not contain the hidden parameters.
			// Its just in the condition group.
			if (this.IsParameterInvalid(condition))
				return false;

			return true;
		}

		public bool HasVisibleConditions()
		{
			return HasVisibleConditions(m_xslConditions);
		}

		/// <summary>
		/// True as soon as one condition anywhere in the group passes both CanShowCondition and the
		/// validity check, searching nested groups recursively. An empty group gives false.
		/// </summary>
		public bool HasVisibleConditions(XslConditionGroup conditionGroup)
		{
			for (int i = 0; i < conditionGroup.Count; i++)
			{
				object obj = conditionGroup[i];
				if (obj is XslCondition)
				{
					if (CanShowCondition(obj as XslCondition) && IsParameterInvalid(obj as XslCondition) == false)
						return true;
				}
				else if (obj is XslConditionGroup)
				{
					if (HasVisibleConditions(obj as XslConditionGroup))
						return true;
				}
			}
			return false;
		}

		public XslCondition[] GetAllConditions(bool bRecursive)
		{
			return m_xslConditions.GetAllConditions(bRecursive);
		}

		public XslDocument GetXslDocument()
		{
			return GetXslDocument(false);
		}

		/// <summary>
		/// The tree is converted out of the modules-and-connections display form before it is
		/// serialized, and back into it afterwards. The XSL text is built from the storage form,
		/// while callers see the display form between calls.
		/// </summary>
		public XslDocument GetXslDocument(bool bGetEmptyElements)
		{
			this.PathConditionsMgr.ConvertFromModulesAndConnectionsDisplay(this);

			Stack<object> stackAll = new Stack<object>();
			foreach (object obj in this.XslConditions)
			{
				stackAll.Push(obj);
			}

			while (stackAll.Count > 0)
			{
				object obj = stackAll.Pop();

				// When empty elements are not wanted, conditions on the none field have their type
				// set to None. This change stays on the live conditions after the document is
				// built.
				if (obj.GetType() == typeof(XslCondition) && bGetEmptyElements == false)
				{
					XslCondition condition = (obj as XslCondition);
					if (condition.Element1 == StringTable.MATCHFIELD_NONE)
					{
						condition.Type = XslCondition.ConditionType.None;
					}
				}
				else if (obj.GetType() == typeof(XslConditionGroup))
				{
					foreach (object objInGroup in (obj as XslConditionGroup))
					{
						stackAll.Push(objInGroup);
					}
				}
			}

			XslDocument doc = XslDocument.CreateRuleConditionDocument();
			// ToString gets the inverse flag, so asking for empty elements serializes with false.
			doc.AddNodeRecursive("xsl:stylesheet/xsl:template/xsl:choose/xsl:when/@test", this.m_xslConditions.ToString(!bGetEmptyElements));
			this.PathConditionsMgr.ConvertForModulesAndConnectionsDisplay(this);
			return doc;
		}

		private List<CallItem> GetCallItems(StackFrame[] stackItems)
		{
			List<CallItem> lstCallItems = null;
			for (int i = 0; i < stackItems.Length; i++)
			{
				StackFrame frame = stackItems[i];
				CallItem item = new CallItem();
				item.Class = frame.GetMethod().ReflectedType.Name;
				item.Method = frame.GetMethod().Name;

				if (lstCallItems == null && item.Class != "XslConditionsBuilder")
				{
					lstCallItems = new List<CallItem>();
				}

				if (lstCallItems != null)
				{
					lstCallItems.Add(item);
				}
			}
			return lstCallItems;
		}

		private bool DoesStackTraceDiffer(List<CallItem> newCallItems)
		{
			if (m_lastStackTrace == null)
			{
				return true;
			}

			if (newCallItems.Count != m_lastStackTrace.Count)
			{
				return true;
			}

			for (int i = 0; i < newCallItems.Count; i++)
			{
				CallItem itemNew = newCallItems[i];
				CallItem itemOld = m_lastStackTrace[i];
				if (itemNew.Class != itemOld.Class)
				{
					return true;
				}
				if (itemNew.Method != itemOld.Method)
				{
					return true;
				}
			}
			return false;
		}

		private struct CallItem
		{
			public string Class { get; set; }
			public string Method { get; set; }
		}

		/// <summary>
		/// This will be thrown when a condition is changed.
		/// </summary>
		protected enum ChangeTypes
		{
			InsertCondition,
			AddCondition,
			EditCondition,
			RemoveCondition,
			RemoveConditions,
			AddGroup,
			InsertGroup,
			RemoveGroup,
			UngroupConditions,
			GroupConditionsOr,
			GroupConditionsAnd,
			ChangeConditionsLinkType,
			XslParsed
		}

		private List<CallItem> m_lastStackTrace;
		/// <summary>
		/// After adds, inserts and edits, the whole tree is converted to the display form again so
		/// that newly added raw conditions appear like the rest. Removals, regrouping, link-type
		/// changes and XslParsed leave the tree as it is. The other arguments are not read here.
		/// </summary>
		protected void OnConditionChanged(ChangeTypes changeType, XslConditionGroup parentGroup, object objItemsChanged, bool bInternal, string strRef, params int[] referenceIds)
		{
			if (changeType == ChangeTypes.AddCondition || changeType == ChangeTypes.InsertCondition || changeType == ChangeTypes.EditCondition)
			{
				this.PathConditionsMgr.ConvertForModulesAndConnectionsDisplay(this);
			}
		}

		public void InsertGroup(XslConditionGroup xslConditionGroup, int iInsertIndex)
		{
			InsertGroup(xslConditionGroup, iInsertIndex, false, null);
		}

		/// <summary>
		/// The group joins the root one layer below it and gets a fresh group ID from the root's
		/// pool. All its contents are renumbered through SetNewIds before insertion. Only the top
		/// group's Layer and parent are set; its children keep theirs.
		/// </summary>
		private void InsertGroup(XslConditionGroup xslConditionGroup, int iInsertIndex, bool bInternal, string strRef)
		{
			xslConditionGroup.Layer = m_xslConditions.Layer + 1;
			xslConditionGroup.ID = m_xslConditions.GetFreeConditionGroupID();
			xslConditionGroup.Group = m_xslConditions;
			SetNewIds(xslConditionGroup);
			m_xslConditions.Insert(iInsertIndex, xslConditionGroup);
			OnConditionChanged(ChangeTypes.InsertGroup, m_xslConditions, xslConditionGroup, bInternal, strRef, new int[] { iInsertIndex });
		}

		public XslConditionGroup InsertGroup(int iIndex, XslConditionGroup parentGroup, XslConditionGroup.LinkType linkType)
		{
			return InsertGroup(iIndex, parentGroup, linkType, false, null);
		}

		/// <summary>
		/// Creates an empty group with the given link type one layer below parentGroup. Its ID is
		/// drawn from the root's pool, not from the parent's.
		/// </summary>
		private XslConditionGroup InsertGroup(int iIndex, XslConditionGroup parentGroup, XslConditionGroup.LinkType linkType, bool bInternal, string strRef)
		{
			var group = new XslConditionGroup();
			group.ConditionsLinkType = linkType;
			group.Layer = parentGroup.Layer + 1;
			group.ID = m_xslConditions.GetFreeConditionGroupID();
			group.Group = parentGroup;
			parentGroup.Insert(iIndex, group);
			OnConditionChanged(ChangeTypes.InsertGroup, parentGroup, group, bInternal, strRef, new int[] { iIndex });
			return group;
		}

		/// <summary>
		/// Inserts a condition at the given position without any grouping.
		/// </summary>
		/// <param name="xslConditionToInsert"></param>
		/// <param name="iInsertIndex"></param>
		public void InsertCondition(XslCondition xslConditionToInsert, int iInsertIndex)
		{
			InsertCondition(xslConditionToInsert, iInsertIndex, false, null);
		}

		private void InsertCondition(XslCondition xslConditionToInsert, int iInsertIndex, bool bInternal, string strRef)
		{
			InsertCondition(m_xslConditions, xslConditionToInsert, iInsertIndex, bInternal, strRef);
		}

		public void InsertCondition(XslConditionGroup group, XslCondition xslConditionToInsert, int iInsertIndex)
		{
			InsertCondition(group, xslConditionToInsert, iInsertIndex, false, null);
		}

		/// <summary>
		/// The condition always gets a fresh ID from the root's pool, replacing any ID it had. An
		/// index at or beyond the group's count appends instead. Example: with two items, index 5
		/// puts the condition at position 2.
		/// </summary>
		private void InsertCondition(XslConditionGroup group, XslCondition xslConditionToInsert, int iInsertIndex, bool bInternal, string strRef)
		{
			int freeID = m_xslConditions.GetFreeConditionID();
			xslConditionToInsert.ID = freeID;
			xslConditionToInsert.Group = group;
			if (iInsertIndex < group.Count)
			{
				group.Insert(iInsertIndex, xslConditionToInsert);
			}
			else
			{
				group.Add(xslConditionToInsert);
			}
			OnConditionChanged(ChangeTypes.InsertCondition, group, xslConditionToInsert, bInternal, strRef, new int[] { iInsertIndex });
		}

		public XslCondition AddCondition(XslConditionGroup parentGroup, string strElement1, XslCondition.ConditionType type, string strElement2)
		{
			return AddCondition(parentGroup, strElement1, type, strElement2, false, null);
		}

		private XslCondition AddCondition(XslConditionGroup parentGroup, string strElement1, XslCondition.ConditionType type, string strElement2, bool bInternal, string strRef)
		{
			XslCondition condition = new XslCondition();
			condition.Element1 = strElement1;
			condition.Type = type;
			int id = m_xslConditions.GetFreeConditionID();
			condition.ID = id;
			condition.Group = parentGroup;
			condition.Element2 = strElement2;
			parentGroup.Add(condition);
			OnConditionChanged(ChangeTypes.AddCondition, parentGroup, condition, bInternal, strRef);
			return condition;
		}

		/// <summary>
		/// Add a condition to a group.
		/// If the parenConditionGroupId is -1 than the condition will be added to the root.
		/// </summary>
		public XslCondition AddCondition(int nConditionGroupID)
		{
			return AddCondition(nConditionGroupID, false, null);
		}

		/// <summary>
		/// -1 selects the root; any other ID is searched recursively. An unknown ID returns null
		/// without adding anything. The added condition is blank.
		/// </summary>
		private XslCondition AddCondition(int nConditionGroupID, bool bInternal, string strRef)
		{
			XslConditionGroup parentGroup = null;
			if (nConditionGroupID == -1)
			{
				parentGroup = m_xslConditions;
			}
			else
			{
				parentGroup = m_xslConditions.GetConditionGroupByID(nConditionGroupID, true);
			}
			if (parentGroup == null)
			{
				return null;
			}
			return AddCondition(parentGroup, (XslCondition)null, bInternal, strRef);
		}

		public XslCondition AddCondition(XslConditionGroup group, XslCondition condition)
		{
			return AddCondition(group, condition, false, null);
		}

		/// <summary>
		/// Adds the condition to the root.
		/// </summary>
		public XslCondition AddCondition(XslCondition newCondition)
		{
			return AddCondition(m_xslConditions, newCondition, false, null);
		}

		private XslCondition AddCondition(XslCondition newCondition, bool bInternal, string strRef)
		{
			return AddCondition(m_xslConditions, newCondition, bInternal, strRef);
		}

		/// <summary>
		/// A null group returns null. A null condition is replaced by a new one. Either way the ID
		/// is set again from the root's pool before the condition is appended at the end of the
		/// group.
		/// </summary>
		private XslCondition AddCondition(XslConditionGroup group, XslCondition newCondition, bool bInternal, string strRef)
		{
			if (group == null)
			{
				return null;
			}
			if (newCondition == null)
			{
				newCondition = new XslCondition(m_xslConditions.GetFreeConditionID());
			}
			int freeID = m_xslConditions.GetFreeConditionID();
			newCondition.ID = freeID;
			group.Add(newCondition);
			OnConditionChanged(ChangeTypes.AddCondition, group, newCondition, bInternal, strRef);
			return newCondition;
		}

		#region Remove Conditions
		public void RemoveCondition(XslConditionGroup group, int[] conditionIDs)
		{
			RemoveCondition(group, conditionIDs, false, null);
		}

		/// <summary>
		/// The affected conditions are collected before removal, because afterwards they can no
		/// longer be found by ID. IDs that match nothing are skipped, and null or empty ID arrays
		/// do nothing.
		/// </summary>
		private void RemoveCondition(XslConditionGroup group, int[] conditionIDs, bool bInternal, string strRef)
		{
			if (group == null || conditionIDs == null || conditionIDs.Length == 0)
			{
				return;
			}
			List<XslCondition> lstConditions = GetConditions(conditionIDs);
			group.RemoveConditions(conditionIDs, true);
			OnConditionChanged(ChangeTypes.RemoveConditions, group, lstConditions, bInternal, strRef, conditionIDs);
		}

		public void RemoveCondition(XslCondition condition)
		{
			RemoveCondition(condition, false, null);
		}

		/// <summary>
		/// A condition with no parent group is ignored. Removal is done by its ID within its own
		/// group.
		/// </summary>
		private void RemoveCondition(XslCondition condition, bool bInternal, string strRef)
		{
			if (condition == null || condition.Group == null)
			{
				return;
			}
			condition.Group.RemoveConditions(new int[] { condition.ID }, true);
			OnConditionChanged(ChangeTypes.RemoveCondition, condition.Group, condition, bInternal, strRef);
		}

		/// <summary>
		/// Removes one or many conditions.
		/// </summary>
		public void RemoveCondition(int[] conditionIDs)
		{
			RemoveCondition(conditionIDs, false, null);
		}

		/// <summary>
		/// Removes one or many conditions.
		/// </summary>
		private void RemoveCondition(int[] conditionIDs, bool bInternal, string strRef)
		{
			// Works like the group overload but searches from the root, so the IDs can be anywhere
			// in the tree. The change is reported with a null parent group.
			if (conditionIDs == null || conditionIDs.Length == 0)
			{
				return;
			}
			List<XslCondition> lstConditions = GetConditions(conditionIDs);
			m_xslConditions.RemoveConditions(conditionIDs, true);
			OnConditionChanged(ChangeTypes.RemoveConditions, null, lstConditions, bInternal, strRef, conditionIDs);
		}
		#endregion

		public void ChangeConditionsLinkType(int nConditionGroupID)
		{
			ChangeConditionsLinkType(nConditionGroupID, false, null);
		}

		/// <summary>
		/// -1 and unknown IDs are ignored. GetGroup also matches the root's own ID, so the root's
		/// link type can be changed too.
		/// </summary>
		private void ChangeConditionsLinkType(int nConditionGroupID, bool bInternal, string strRef)
		{
			if (nConditionGroupID == -1)
			{
				return;
			}
			XslConditionGroup group = GetGroup(nConditionGroupID);
			if (group == null)
			{
				return;
			}
			m_xslConditions.ChangeConditionGroupType(nConditionGroupID);
			OnConditionChanged(ChangeTypes.ChangeConditionsLinkType, group.Group, group, bInternal, strRef, nConditionGroupID);
		}

		public void GroupConditionsAnd(int[] conditionIDs)
		{
			GroupConditionsAnd(conditionIDs, false, null);
		}

		/// <summary>
		/// Null or empty arrays are ignored. The conditions are captured before ReGroupConditions
		/// moves them, so the change report still holds them.
		/// </summary>
		private void GroupConditionsAnd(int[] conditionIDs, bool bInternal, string strRef)
		{
			if (conditionIDs == null || conditionIDs.Length == 0)
			{
				return;
			}
			List<XslCondition> lstConditions = GetConditions(conditionIDs);
			m_xslConditions.ReGroupConditions(conditionIDs, XslConditionGroup.LinkType.and);
			OnConditionChanged(ChangeTypes.GroupConditionsAnd, null, lstConditions, bInternal, strRef, conditionIDs);
		}

		public void GroupConditionsOr(int[] conditionIDs)
		{
			GroupConditionsOr(conditionIDs, false, null);
		}

		/// <summary>
		/// Same guards and capture order as GroupConditionsAnd, but the conditions are regrouped
		/// with the or link type.
		/// </summary>
		private void GroupConditionsOr(int[] conditionIDs, bool bInternal, string strRef)
		{
			if (conditionIDs == null || conditionIDs.Length == 0)
			{
				return;
			}
			List<XslCondition> lstConditions = GetConditions(conditionIDs);
			m_xslConditions.ReGroupConditions(conditionIDs, XslConditionGroup.LinkType.or);
			OnConditionChanged(ChangeTypes.GroupConditionsOr, null, lstConditions, bInternal, strRef, conditionIDs);
		}

		public void UngroupConditions(int nConditionGroupID)
		{
			UngroupConditions(nConditionGroupID, false, null);
		}

		/// <summary>
		/// Guarded like ChangeConditionsLinkType: -1 or an unknown group ID does nothing.
		/// </summary>
		private void UngroupConditions(int nConditionGroupID, bool bInternal, string strRef)
		{
			if (nConditionGroupID == -1)
			{
				return;
			}
			XslConditionGroup group = GetGroup(nConditionGroupID);
			if (group == null)
			{
				return;
			}
			m_xslConditions.UngroupConditionGroup(nConditionGroupID);
			OnConditionChanged(ChangeTypes.UngroupConditions, group.Group, group, bInternal, strRef, nConditionGroupID);
		}
		#region Update Conditions
		public void UpdateCondition(XslCondition condition, string strElement1, string strElement2, XslCondition.ConditionType conditionType, bool bSetElement2WhenEmpty)
		{
			UpdateCondition(condition, strElement1, strElement2, conditionType, bSetElement2WhenEmpty, false, null);
		}

		/// <summary>
		/// The type is set before the helper updates the elements. Unlike the public overloads
		/// below, the change is reported whatever the helper does. A null condition is ignored.
		/// </summary>
		private void UpdateCondition(XslCondition condition, string strElement1, string strElement2, XslCondition.ConditionType conditionType, bool bSetElement2WhenEmpty, bool bInternal, string strRef)
		{
			if (condition == null)
			{
				return;
			}
			condition.Type = conditionType;
			XslConditionsHelper.UpdateCondition(condition, strElement1, strElement2, bSetElement2WhenEmpty);
			OnConditionChanged(ChangeTypes.EditCondition, condition.Group, condition, bInternal, strRef);
		}

		/// <summary>
		/// Gets the conditions by their array of ids.
		/// </summary>
		private List<XslCondition> GetConditions(int[] conditionIDs)
		{
			// Each ID is looked up recursively from the root. Unknown IDs are dropped, so the
			// result can be shorter than the input; it keeps the input order.
			List<XslCondition> conditions = new List<XslCondition>();
			foreach (int nConditionID in conditionIDs)
			{
				XslCondition condition = m_xslConditions.GetConditionByID(nConditionID, true);
				if (condition != null)
				{
					conditions.Add(condition);
				}
			}
			return conditions;
		}

		/// <summary>
		/// The change is reported, and the display conversion redone, only when the helper returns
		/// true.
		/// </summary>
		public void UpdateCondition(XslCondition condition, string strElement1, string strElement2, string strType, bool bSetElement2WhenEmpty)
		{
			if (XslConditionsHelper.UpdateCondition(condition, strElement1, strElement2, strType, bSetElement2WhenEmpty))
			{
				OnConditionChanged(ChangeTypes.EditCondition, condition.Group, condition, false, null);
			}
		}

		public void UpdateCondition(XslCondition condition, string strElement1, string strElement2, bool bSetElement2WhenEmpty)
		{
			if (XslConditionsHelper.UpdateCondition(condition, strElement1, strElement2, bSetElement2WhenEmpty))
			{
				OnConditionChanged(ChangeTypes.EditCondition, condition.Group, condition, false, null);
			}
		}
		#endregion

		/// <summary>
		/// The root itself is matched by its own ID before its descendants are searched.
		/// </summary>
		private XslConditionGroup GetGroup(int nConditionGroupID)
		{
			if (m_xslConditions.ID == nConditionGroupID)
			{
				return m_xslConditions;
			}
			return m_xslConditions.GetConditionGroupByID(nConditionGroupID, true);
		}

		/// <summary>
		/// Gets a debug string.
		/// This shows the conditions in a human readable form.
		/// </summary>
		/// <returns>A debug string.</returns>
		private string GetConditionsDebugString()
		{
			StringBuilder sb = new StringBuilder();
			GetConditionsDebugString(sb, 0, m_xslConditions);
			return sb.ToString();
		}

		/// <summary>
		/// Gets a debug string.
		/// This string shows human readble conditions.
		/// </summary>
		/// <param name="sb">String Builder.</param>
		/// <param name="iLevel">Level for recursion.</param>
		/// <param name="objXsl">Current condition or group.</param>
		private void GetConditionsDebugString(StringBuilder sb, int iLevel, object objXsl)
		{
			for (int i = 0; i < iLevel; i++)
			{
				sb.Append("\t");
			}
			if (objXsl is XslCondition)
			{
				XslCondition condition = objXsl as XslCondition;
				sb.AppendFormat("{0} {1} {2}", condition.Element1, condition.Type, condition.Element2);
				sb.AppendLine();
				return;
			}
			else if (objXsl is XslConditionGroup)
			{
				XslConditionGroup group = objXsl as XslConditionGroup;
				sb.AppendFormat("Group {0}", group.ConditionsLinkType);
				sb.AppendLine();
				foreach (object obj in group)
				{
					GetConditionsDebugString(sb, iLevel + 1, obj);
				}
			}
		}

		/// <summary>
		/// Every filter is an exact match. A null type or value means that field is not filtered,
		/// while the XPath always is. Example: FindConditions(x, null, null) returns every
		/// condition on x anywhere in the tree.
		/// </summary>
		public List<XslCondition> FindConditions(string strXPath, XslCondition.ConditionType? conditionType, string strValue)
		{
			if (m_xslConditions == null)
				return new List<XslCondition>();

			var conditionsE1 = GetAllConditions(true).Where(c => c.Element1 == strXPath);
			if (conditionType != null)
				conditionsE1 = conditionsE1.Where(c => c.Type == conditionType);

			if (strValue != null)
				conditionsE1 = conditionsE1.Where(c => c.Element2 == strValue);

			return conditionsE1.ToList();
		}

		/// <summary>
		/// Finds a condition in some or all conditions by matching the condition element1 with strElement1Matches.
		/// If nothing was found, returns null.
		/// </summary>
		public XslCondition FindCondition(XslConditionGroup searchInGroup, int iMaxSearchDepth, params string[] element1Matches)
		{
			// iMaxSearchDepth limits how many leading positions of searchInGroup are looked at; it
			// is not a nesting depth. Groups in that window are skipped but still use up a
			// position. Example: with a group at index 0 and the wanted condition at index 1, a
			// limit of 1 stops before index 1 and returns null. Null or empty pattern lists match
			// nothing.
			if (element1Matches == null || element1Matches.Length == 0)
			{
				return null;
			}
			for (int i = 0; i < searchInGroup.Count; i++)
			{
				if (i >= iMaxSearchDepth)
				{
					return null;
				}
				object obj = searchInGroup[i];
				if (obj != null && obj is XslCondition)
				{
					XslCondition condition = obj as XslCondition;
					foreach (var em1 in element1Matches)
					{
						if (condition.Element1 == em1)
						{
							return condition;
						}
					}
				}
				else
				{
					continue;
				}
			}
			return null;
		}
	}
}
