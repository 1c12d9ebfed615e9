/*
 * Wraps one OPC Alarms and Events server connection. The constructor resolves the server from an
 * address string. After the base connection succeeds, Connect queries the status, the filter
 * bitmask, the categories for each event type and the attributes for each category, then may
 * browse the area and source tree into EventArea. Each query method stores its result in the
 * fields and dictionaries that the properties and GetServerInfo read later, so those stay empty or
 * zero until the matching query has run. Exceptions in query methods go to OpcExceptionHelper
 * instead of propagating, and most of them leave the earlier cached value unchanged.
 */
using Evtaria.Common;
using Evtaria.Common.Logging;
using Evtaria.Modules.OPCConnector.Common;
using Opc;
using Opc.Ae;
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using Attribute = Opc.Ae.Attribute;
using ServerStatus = Opc.Ae.ServerStatus;
using ServerState = Opc.Ae.ServerState;

namespace Evtaria.Modules.OPCConnector.OpcInterfaces.Ae
{
	public class AeServer : OpcServer, IDisposable
	{
		/// <summary>
		/// When true, the searching overload of QueryAreaOrSource logs every match at debug level;
		/// the constructor sets it from Config.
		/// </summary>
		private bool m_bLogFoundItems = false;

		//attributes by category
		private Dictionary<int, Attribute[]> m_dictAttributes = new Dictionary<int, Attribute[]>();

		//categories by eventtype (simple, tracking, condition)
		private Dictionary<EventType, Category[]> m_dictCategories = new Dictionary<EventType, Category[]>();

		/// <summary>
		/// Last status stored by QueryServerStatus; it stays null until that call succeeds, and
		/// both CheckServerStatus and GetServerInfo handle the null case.
		/// </summary>
		private ServerStatus m_serverStatus;

		/// <summary>
		/// Raw filter bitmask reported by the server. Connect resets it to 0 before querying, so if
		/// that query fails SupportsFilter reports no nonzero filter as available.
		/// </summary>
		private int m_iAvailableFilters;


		/// <summary>
		/// Root of the browsed node tree; each top-level call of QueryAreaSourcesAndConditions
		/// replaces it with a new list.
		/// </summary>
		private OpcNodeList m_eventArea = new OpcNodeList();

		private Opc.Ae.Server m_server = null;

        /// <summary>
        /// When true, Connect skips the full tree browse, so EventArea keeps whatever it held
        /// before.
        /// </summary>
        public bool UseSimpleBrowsing { get; set; }


		/// <summary>
		/// The server is resolved through ServerDiscoverer. The cast uses 'as', so a discovered
		/// server that is not an AE server leaves m_server null. The same instance is also handed
		/// to the base class, and the Config flags are copied once, here.
		/// </summary>
		public AeServer(string strAddress, NetworkCredential credentials, CTraceLogger logger)
			: base(credentials, logger)
		{
			URL url = ServerDiscoverer.GetServerUrl(strAddress);
			m_server = ServerDiscoverer.GetServerForURL(url) as Opc.Ae.Server;
		    base.Server = m_server;

			this.LogFoundItems = Config.LogFoundAEItems;

            this.UseSimpleBrowsing = Config.UseSimpleBrowsing;
		}



		#region Properties

		public bool LogFoundItems
		{
			get { return m_bLogFoundItems; }
			set { m_bLogFoundItems = value; }
		}

		/// <summary>
		/// Returns the live cache keyed by category ID, not a copy, so callers that change it
		/// change what GetServerInfo prints.
		/// </summary>
		public Dictionary<int, Attribute[]> Attributes
		{
			get
			{
				return m_dictAttributes;
			}
		}

		public Dictionary<EventType, Category[]> Categories
		{
			get
			{
				return m_dictCategories;
			}
		}

		public OpcNodeList EventArea
		{
			get
			{
				return m_eventArea;
			}
		}

		public ServerStatus ServerStatus
		{
			get
			{
				return m_serverStatus;
			}
			set
			{
				m_serverStatus = value;
			}
		}

		/// <summary>
		/// Raw integer form of the bitmask, which is what GetServerInfo prints.
		/// </summary>
		public int AvailableFiltersInt
		{
			get
			{
				return m_iAvailableFilters;
			}
		}

		/// <summary>
		/// The same bitmask cast to the FilterType flags enum.
		/// </summary>
		public FilterType AvailableFilters
		{
			get
			{
				return (FilterType)m_iAvailableFilters;
			}
		}

		/// <summary>
		/// Typed access to the AE server instance resolved in the constructor.
		/// </summary>
		public Opc.Ae.Server Server
		{
			get
			{
				return m_server;
			}
		}


		#endregion



		#region Query

		/// <summary>
		/// Return a value indicating whether a filter is available.
		/// </summary>
		/// <param name="filter"></param>
		/// <returns></returns>
		public bool SupportsFilter(FilterType filter)
		{
			try
			{
				// If the mask equals All, every request passes. Otherwise all bits of the
				// requested filter must be set: with mask 0b011, a request of 0b010 passes, but a
				// request of 0b110 fails because one bit is missing.
				FilterType availableFilters = (FilterType)m_iAvailableFilters;

				if (availableFilters == FilterType.All)
					return true;

				if ((availableFilters & filter) == filter)
					return true;
			}
			catch
			{
				return false;
			}
			return false;
		}

		public override bool Connect()
		{
			// The remaining steps run only when the base connect left the server connected; the
			// base result is still returned unchanged.
			bool bConnected = base.Connect();

			if (IsConnected)
			{
				QueryServerStatus();
				// Clears any mask left from an earlier connection, so a failed query cannot leave
				// stale filters in place.
				m_iAvailableFilters = 0;
				QueryAvailableFilters();
				Logger.LogDebug("Filters queried successfully.");



				// OPC AE Server might have no category/event filter, thus only try to query events
				// if it has this specific filter.
				if (SupportsFilter(FilterType.Category) && SupportsFilter(FilterType.Event))
				{
					// Each call replaces the entry for its event type, so reconnecting refreshes
					// the categories instead of adding to them.
					QueryAvailableCategories(EventType.Simple);
					QueryAvailableCategories(EventType.Tracking);
					QueryAvailableCategories(EventType.Condition);
					Logger.LogDebug("Categories queried successfully.");


					// Attributes are keyed by category ID only, so a category listed under two
					// event types is queried twice, and the last result is kept.
					foreach (EventType type in this.Categories.Keys)
					{
						Category[] cats = this.Categories[type];
						foreach (Category cat in cats)
						{
							QueryAttributes(cat.ID);
						}
					}
					Logger.LogDebug("Attributes queried successfully.");
				}



				// OPC AE Server might have no area or source filter, thus only try
				// browsing if it has this specific filter.
				QueryType queryTypes = QueryType.None;
				// The browse scope is built from the advertised filters. Connect never sets the
				// Condition or SubCondition bits, so its browse collects only areas and sources.
				if (SupportsFilter(FilterType.Area))
					queryTypes |= QueryType.Area;
				if (SupportsFilter(FilterType.Source))
					queryTypes |= QueryType.Source;

				// don't try browsing if server doesn't have area and source filter at all.
				if (queryTypes != QueryType.None)
				{
				    if (!UseSimpleBrowsing)
				        QueryAreaSourcesAndConditions(null, queryTypes);
				}

				if (this.LogServerInfoOnConnect)
				{
					Logger.LogDebugFormat("Server info: {0}", GetServerInfo());
				}

			}
			return bConnected;

		}


		/// <summary>
		/// Check server for state and date and log unexpected returns (info messages).
		/// </summary>
		public bool CheckServerStatus()
		{
			// Uses only the cached status and makes no server call. It writes log messages and
			// returns true on every path.
			ServerStatus oStatus = this.ServerStatus;

			// log info if no status has been cached yet.
			if (oStatus == null)
			{
				Logger.LogInfo("Server status is not available.");
				return true;
			}

			// log info if server is not running.
			if (!oStatus.ServerState.Equals(ServerState.Running))
			{
				Logger.LogInfoFormat("Server status is not running: {0}", oStatus.ServerState);
			}
			else
			{
				Logger.LogDebug("Server is running.");
			}

			// log info if server date is not equal to today.
			if (!oStatus.CurrentTime.Date.Equals(DateTime.UtcNow.Date))
			{
				// Compares calendar dates only, so a server clock just before midnight and a local
				// clock just after it are reported even when the gap is small.
				Logger.LogInfoFormat("Server date does not match today: {0} vs. {1}", oStatus.CurrentTime.ToString(), DateTime.UtcNow.ToString());
			}

			// log info if server time is not within 5 minutes of current time UTC
			if (DateTime.UtcNow > oStatus.CurrentTime.AddMinutes(5) ||
				DateTime.UtcNow < oStatus.CurrentTime.AddMinutes(-5))
			{
				Logger.LogInfoFormat("Server current time is out of sync of local current time (UTC): {0} vs. {1}", oStatus.CurrentTime.ToString(), DateTime.UtcNow.ToString());
			}

			// log information if server lastupdatetime equals starttime
			if (oStatus.LastUpdateTime.Equals(oStatus.StartTime))
			{
				Logger.LogInfo("LastUpdateTime has not changed since start up.");
			}

			return true;
		}


		/// <summary>
		/// Query server for related server status.
		/// </summary>
		public override bool QueryStatus()
		{
			try
			{
				// When the server is missing or disconnected, the method returns true without
				// contacting it.
				if (m_server != null && m_server.IsConnected)
				{
					ServerStatus oStatus = m_server.GetStatus();
					// Runs only after GetStatus succeeds; a throwing call goes to the handler and
					// returns false instead.
					ResetCheckStatus();
				}
				return true;
			}
			catch (Exception ex)
			{
				OpcExceptionHelper.HandleOpcException("Error querying server status: ", this.Server, ex);
				return false;
			}
		}


		/// <summary>
		/// Helper function to return an int array of the ids in the attribute array.
		/// </summary>
		/// <param name="attributes"></param>
		/// <returns></returns>
		public int[] GetAttributeIdArray(Attribute[] attributes)
		{
			// Keeps the order of the input array; an empty array gives an empty result.
			List<int> list = new List<int>();
			foreach (Attribute attr in attributes)
			{
				list.Add(attr.ID);
			}
			return list.ToArray();
		}


		public Condition GetConditionState(string strSource, string strCondition, int iCategory)
		{
			try
			{
				List<int> attributeIds = new List<int>();
				// The value -1 means no category, so no attribute IDs are requested.
				if (iCategory != -1)
				{
					try
					{
						Attribute[] attributes = m_server.QueryEventAttributes(iCategory);
						foreach (Attribute att in attributes)
						{
							attributeIds.Add(att.ID);
						}
					}
					catch
					{
						// doesn't need to know attributes (old versions)

					}
				}
				return m_server.GetConditionState(strSource, strCondition, attributeIds.ToArray());
			}
			catch (Exception ex)
			{
				// Any other failure is logged as a warning, and the method returns null instead of
				// throwing.
				Logger.LogWarnFormat("GetConditionState returns error: {0}", ex.Message);
				return null;
			}
		}

		public ResultID[] AcknowledgeConditionEvent(EventNotification notification)
		{
			try
			{
				// Acknowledges exactly one notification. The operating system user name is sent as
				// the acknowledger, with a fixed comment text from StringTable.
				EventAcknowledgement[] ackEvents = new EventAcknowledgement[1];
				ackEvents[0] = new EventAcknowledgement(notification);
				return m_server.AcknowledgeCondition(System.Environment.UserName, StringTable.AUTO_EA_ACKNOWLEDGMENT_TEXT, ackEvents);
			}
			catch (Exception ex)
			{
				OpcExceptionHelper.HandleOpcException(this.Server, ex);
				// On failure callers get null instead of an array of per-item results.
				return null;
			}
		}


		#endregion


		#region IDisposable Member

		/// <summary>
		/// Runs only when a server was resolved, and goes through the explicit interface method,
		/// which delegates to the base Dispose.
		/// </summary>
		~AeServer()
		{
			if (m_server != null)
			{
				((IDisposable)this).Dispose();
			}
		}

		void IDisposable.Dispose()
		{
			base.Dispose();
		}

		#endregion


		#region ServerInfo

		public string GetServerInfo()
		{
			// Builds the report only from cached fields and makes no server calls, so sections
			// stay empty until the matching queries have run.
			StringBuilder sb = new StringBuilder();

			sb.AppendLine();
			sb.AppendLine("Server status:");
			sb.AppendLine("=========================");
			// If no status is cached, the status section has only its heading.
			if (m_serverStatus != null)
			{
				sb.AppendFormat("CurrentTime: {0}", m_serverStatus.CurrentTime);
				sb.AppendLine();

				sb.AppendFormat("LastUpdateTime: {0}", m_serverStatus.LastUpdateTime);
				sb.AppendLine();

				sb.AppendFormat("ProductVersion: {0}", m_serverStatus.ProductVersion);
				sb.AppendLine();

				sb.AppendFormat("ServerState: {0}", m_serverStatus.ServerState);
				sb.AppendLine();

				sb.AppendFormat("StartTime: {0}", m_serverStatus.StartTime);
				sb.AppendLine();

				sb.AppendFormat("StatusInfo: {0}", m_serverStatus.StatusInfo);
				sb.AppendLine();

				sb.AppendFormat("VendorInfo: {0}", m_serverStatus.VendorInfo);
				sb.AppendLine();
			}

			// supported locales
			sb.AppendLine("Supported Locales");
			sb.AppendLine("==========");
			foreach (string locale in this.SupportedLocales)
			{
				sb.AppendFormat("Locale: {0}", locale);
				sb.AppendLine();
			}


			sb.AppendLine("Filter");
			sb.AppendLine("==========");
			sb.AppendFormat("Filter: {0}", m_iAvailableFilters);
			sb.AppendLine();


			sb.AppendLine("Categories");
			sb.AppendLine("==========");

			foreach (EventType type in m_dictCategories.Keys)
			{

				sb.AppendFormat("Categories by {0}", type.ToString());
				sb.AppendLine();

				Category[] categories = m_dictCategories[type];
				foreach (Category cat in categories)
				{
					sb.AppendFormat("Category: {0}, {1}", cat.ID, cat.Name);
					sb.AppendLine();
				}
			}

			sb.AppendLine("Attributes");
			sb.AppendLine("==========");
			foreach (int catid in m_dictAttributes.Keys)
			{
				sb.AppendFormat("Attributes by {0}", catid.ToString());
				sb.AppendLine();

				Attribute[] attributes = m_dictAttributes[catid];
				foreach (Attribute att in attributes)
				{
					sb.AppendFormat("Attribute: {0}, {1}, {2}", att.ID, att.Name, att.DataType.ToString());
					sb.AppendLine();
				}
			}


			sb.AppendLine("Event Area");
			sb.AppendLine("==========");
			// Passing null makes the helper start at the EventArea root with no indentation.
			GetEventAreaString(sb, null, 0);

			return sb.ToString();
		}



		private void GetEventAreaString(StringBuilder sb, OpcNodeList browseElements, int iIndentLevel)
		{
			//build indent string
			string strIndent = "";
			// Adds one tab for each tree level: level 2 gets two tabs.
			for (int i = 0; i < iIndentLevel; i++)
			{
				strIndent += "\t";
			}

			//set items to list or eventtree
			OpcNodeList items;
			if (browseElements == null)
				items = EventArea;
			else
				items = browseElements;

			foreach (OpcNode node in items)
			{
				// Area and source nodes carry a BrowseElement as their value, while condition and
				// subcondition nodes carry a plain name string.
				if (node.NodeType == NodeTypes.Area || node.NodeType == NodeTypes.Source)
				{
					BrowseElement element = node.Value as BrowseElement;
					sb.AppendFormat("{0}EventArea node: {1}, {2}, {3}", strIndent, element.NodeType, element.Name, element.QualifiedName);
					sb.AppendLine();
				}
				else if (node.NodeType == NodeTypes.Condition || node.NodeType == NodeTypes.SubCondition)
				{
					// simply conditionname
					string str = node.Value as string;
					sb.AppendFormat("{0}EventArea node: {1}", strIndent, str);
					sb.AppendLine();
				}

				// recursive call for each child
				GetEventAreaString(sb, node.Children, iIndentLevel + 1);
			}
		}



		public override void GetServerProperties(StringBuilder sb)
		{
			// call base info first
			base.GetServerProperties(sb);

			// then insert server specific properties
			sb.AppendFormat("AvailableFilters: {0}", m_server.AvailableFilters);
			sb.AppendLine();
			sb.AppendFormat("Subscriptions: {0}", m_server.Subscriptions.Count);
			sb.AppendLine();
		}


		/// <summary>
		/// Depth-first search that stops at the first match. Only nodes of the requested type are
		/// compared, but the children of every node are searched.
		/// </summary>
		public bool FindAreaOrSource(OpcNodeList listNodes, string strAreaOrSource, NodeTypes nodeType, out string strValueFound)
		{
			strValueFound = null;

			foreach (OpcNode node in listNodes)
			{
				if (node == null)
					continue;

				// if item is equal, return true
				if (node.NodeType == nodeType)
				{
					BrowseElement area = node.Value as BrowseElement;
					if (area == null)
						continue;

					// The comparison ignores case and culture, and the out value receives the
					// server's own spelling. Example: searching "plant1.line2" finds
					// "Plant1.Line2" and returns "Plant1.Line2".
					if (area.QualifiedName.Equals(strAreaOrSource, StringComparison.InvariantCultureIgnoreCase))
					{
						strValueFound = area.QualifiedName;
						return true;
					}
				}


				// else search given area recursivly for name. break at first occurance.
				bool bFound = FindAreaOrSource(node.Children, strAreaOrSource, nodeType, out strValueFound);
				if (bFound)
					return true;
			}

			return false;
		}



		/// <summary>
		/// Runs every query in turn, whatever filters the server advertises, including the full
		/// browse of conditions and subconditions. It logs the server properties before and after
		/// the queries.
		/// </summary>
		public void QueryServerDebug()
		{
			StringBuilder sb = new StringBuilder();
			this.GetServerProperties(sb);
			Logger.LogDebug("Server Properties:");
			Logger.LogDebug(sb.ToString());

			Logger.LogDebug("OP: Querying server status");
			// query server status
			QueryServerStatus();

			Logger.LogDebug("OP: Getting available filters");
			// query available filters
			QueryAvailableFilters();

			Logger.LogDebug("OP: Getting supported locales");
			// query supported locales
			QuerySupportedLocales();

			Logger.LogDebug("OP: Getting available categories");
			// query categories
			QueryAvailableCategories(EventType.Simple);
			QueryAvailableCategories(EventType.Condition);
			QueryAvailableCategories(EventType.Tracking);
			// The All type becomes its own dictionary key, so the attribute loop below queries
			// those categories again.
			QueryAvailableCategories(EventType.All); // Not needed, as it has to be one of the upper three, but who knows...

			Logger.LogDebug("OP: Getting available attributes");
			//query attributes for all categories
			foreach (EventType type in this.Categories.Keys)
			{
				Category[] cats = this.Categories[type];
				foreach (Category cat in cats)
				{
					QueryAttributes(cat.ID);
				}
			}

			Logger.LogDebug("OP: Getting available areas, sources, conditions and subconditions");
			// query areas, sources, conditions and subconditions.
			QueryAreaSourcesAndConditions(null, QueryType.Area | QueryType.Source | QueryType.Condition | QueryType.SubCondition);


			sb = new StringBuilder();
			this.GetServerProperties(sb);
			Logger.LogDebug("Server Properties:");
			Logger.LogDebug(sb.ToString());


			Logger.LogDebug("OP: Outputting browsed results");
			Logger.LogDebug(this.ToString());
		}


		#endregion


		#region Queries

		/// <summary>
		/// Query all available filters, that this server supports. (Event, Category, Severity, Area, Source, All)
		/// </summary>
		public void QueryAvailableFilters()
		{
			try
			{
				// On failure the field keeps its previous value, which is 0 right after Connect
				// has reset it.
				int filters = m_server.QueryAvailableFilters();
				m_iAvailableFilters = filters;
			}
			catch (Exception ex)
			{
				OpcExceptionHelper.HandleOpcException(this.Server, ex);
			}
		}


		/// <summary>
		/// Query all supported locales of the server.
		/// </summary>
		public void QuerySupportedLocales()
		{
			try
			{
				// On failure the previous locale list stays in SupportedLocales.
				this.SupportedLocales = m_server.GetSupportedLocales();
			}
			catch (Exception ex)
			{
				OpcExceptionHelper.HandleOpcException(this.Server, ex);
			}
		}

		/// <summary>
		/// Query all attributes to a given category ID.
		/// </summary>
		/// <param name="iCategoryID"></param>
		public void QueryAttributes(int iCategoryID)
		{
			try
			{
				// The server is queried before the old entry is removed, so a failure leaves the
				// previous attributes cached.
				Attribute[] attributes = m_server.QueryEventAttributes(iCategoryID);
				if (this.Attributes.ContainsKey(iCategoryID))
					this.Attributes.Remove(iCategoryID);
				this.Attributes.Add(iCategoryID, attributes);
			}
			catch (Exception ex)
			{
				OpcExceptionHelper.HandleOpcException(this.Server, ex);
			}
		}

		/// <summary>
		/// Query all available categories for a given event type.
		/// </summary>
		/// <param name="eventType"></param>
		public void QueryAvailableCategories(EventType eventType)
		{
			try
			{
				// The server call takes the event type as an int; the cache is keyed by the enum
				// value.
				Category[] categories = m_server.QueryEventCategories((int)eventType);
				if (this.Categories.ContainsKey(eventType))
					this.Categories.Remove(eventType);
				this.Categories.Add(eventType, categories);
			}
			catch (Exception ex)
			{
				OpcExceptionHelper.HandleOpcException(this.Server, ex);
			}
		}


		/// <summary>
		/// Flags enum, so scopes combine with |. Example: Area | Source gives 0x3, and each bit is
		/// tested separately.
		/// </summary>
		[FlagsAttribute]
		public enum QueryType
		{
			None = 0x0,
			Area = 0x1,
			Source = 0x2,
			Condition = 0x4,
			SubCondition = 0x8
		}



		/// <summary>
		/// Recursive request of all available Areas, Sources, Conditions and SubConditions.
		/// </summary>
        /// <param name="browseElements"></param>
        /// <param name="queryType"></param>
		public void QueryAreaSourcesAndConditions(OpcNodeList browseElements, QueryType queryType)
		{
			// A null argument starts a new browse: it creates a new root list, adds the root areas
			// and sources to it, then recurses into that list.
			if (browseElements == null)
			{
				this.m_eventArea = new OpcNodeList();
				//browse for both area and source
                if ((queryType & QueryType.Area) == QueryType.Area)
			        QueryAreaOrSource(null, BrowseType.Area, this.EventArea);
			        
                if ((queryType & QueryType.Source) == QueryType.Source)
                    QueryAreaOrSource(null, BrowseType.Source, this.EventArea);

				QueryAreaSourcesAndConditions(this.EventArea, queryType);
			}
			else
			{
				foreach (OpcNode node in browseElements)
				{
					// Under an area, the child areas and sources go into that node's Children, so
					// the next level of the recursion can expand them.
					if (node.NodeType == NodeTypes.Area)
					{
					    if ((queryType & QueryType.Area) == QueryType.Area) QueryAreaOrSource(node.Value as BrowseElement, BrowseType.Area, node.Children);
                        if ((queryType & QueryType.Source) == QueryType.Source) QueryAreaOrSource(node.Value as BrowseElement, BrowseType.Source, node.Children);
					}
					else if (node.NodeType == NodeTypes.Source)
					{
                        // Condition names become children of the source node, then subcondition
                        // names become children of each condition node.
                        if ((queryType & QueryType.Condition) == QueryType.Condition) QueryConditions(node.Children, node.Value as BrowseElement);

						foreach (OpcNode conditionNode in node.Children)
						{
                            if ((queryType & QueryType.SubCondition) == QueryType.SubCondition) QuerySubConditions(conditionNode.Children, conditionNode.Value as string);
						}
					}

					// The recursion also visits condition and subcondition nodes, but those match
					// neither branch, so nothing more is queried for them.
					QueryAreaSourcesAndConditions(node.Children, queryType);
				}
			}
		}

		// browse for area or source
        public void QueryAreaOrSource(BrowseElement browseElement, BrowseType browseType, OpcNodeList nodeList)
		{
			IBrowsePosition position = null;
			// Passed unchanged to Browse and to every BrowseNext call.
			int iMaxElements = 0;

			try
			{
				BrowseElement[] elements = m_server.Browse(browseElement == null ? null : browseElement.QualifiedName, browseType, null, iMaxElements, out position);
				// Pages through the results until the server returns a null continuation position.
				while (true)
				{
					foreach (BrowseElement element in elements)
					{
						if (element == null)
							continue;

						// Any element that is not a Source is stored as an Area node.
						OpcNode node = new OpcNode(element.NodeType == BrowseType.Source ? NodeTypes.Source : NodeTypes.Area, element);
						nodeList.Add(node);
					}

					if (position == null)
					{
						break;
					}

					elements = m_server.BrowseNext(iMaxElements, ref position);
				}
			}
			catch (Exception ex)
			{
				OpcExceptionHelper.HandleOpcException(this.Server, ex);
			}
			finally
			{
				try
				{
					// cleanup
					if (position != null)
					{
						position.Dispose();
						position = null;
					}
				}
				catch (Exception ex)
				{
					OpcExceptionHelper.HandleOpcException(this.Server, ex);
				}
			}
		}


        public void QuerySubConditions(OpcNodeList nodeList, string strConditionName)
		{
			try
			{
				// Adds one leaf node for each name; these nodes get no children.
				string[] conditionNames = m_server.QuerySubConditionNames(strConditionName);
				foreach (string subConditionName in conditionNames)
				{
					OpcNode node = new OpcNode(NodeTypes.SubCondition, subConditionName);
					nodeList.Add(node);
				}
			}

			catch (Exception ex)
			{
				OpcExceptionHelper.HandleOpcException(this.Server, ex);
			}
		}


        public void QueryConditions(OpcNodeList nodeList, BrowseElement source)
		{
			try
			{
				// Adds one condition node for each name returned for the source's qualified name;
				// the nodes start with no children.
				string[] conditionNames = m_server.QueryConditionNames(source.QualifiedName);
				foreach (string conditionName in conditionNames)
				{
					OpcNode node = new OpcNode(NodeTypes.Condition, conditionName);
					nodeList.Add(node);
				}
			}
			catch (Exception ex)
			{
				OpcExceptionHelper.HandleOpcException(this.Server, ex);
			}
		}

		/// <summary>
		/// Wrapper for server.GetStatus()
		/// </summary>
		public void QueryServerStatus()
		{
			// Does nothing when disconnected. On failure the previously cached status stays in
			// place.
			if (m_server != null && m_server.IsConnected)
			{
				try
				{
					ServerStatus status = m_server.GetStatus();
					this.ServerStatus = status;
				}
				catch (Exception ex)
				{
					OpcExceptionHelper.HandleOpcException(this.Server, ex);
				}
			}
		}



		/// <summary>
		/// Search for a given name. Every BrowseElement whose Name or QualifiedName matches is added to listItemsFound.
		/// </summary>
		/// <param name="strSearchValue"></param>
		/// <param name="listItemsFound"></param>
		/// <param name="browseElement"></param>
		/// <param name="browseType"></param>
		/// <param name="iMaxElements"></param>
        public void QueryAreaOrSource(string strSearchValue, List<BrowseElement> listItemsFound, BrowseElement browseElement, BrowseType browseType, int iMaxElements)
		{
			IBrowsePosition position = null;

			try
			{
				BrowseElement[] elements = m_server.Browse(browseElement == null ? null : browseElement.QualifiedName, browseType, null, iMaxElements, out position);
				while (true)
				{
					foreach (BrowseElement element in elements)
					{
						if (element == null)
							continue;

						// export all items that equals the search value in QualifiedName or Name
						if (element.QualifiedName.Equals(strSearchValue, StringComparison.InvariantCultureIgnoreCase) ||
							 element.Name.Equals(strSearchValue, StringComparison.InvariantCultureIgnoreCase))
						{
							listItemsFound.Add(element);
							if (m_bLogFoundItems)
							{
								Logger.LogDebug("Item Found - Name: " + (element.Name == null ? "" : element.Name) + ";NodeType: " + element.NodeType.ToString() + ";QualifiedName: " + (element.QualifiedName == null ? "" : element.QualifiedName));
							}
						}

						// Each area is searched for both child areas and child sources before the
						// next element is handled, so the whole subtree below the starting element
						// is covered. The parent's browse position stays open during this
						// recursion.
						if (element.NodeType == BrowseType.Area)
						{
							QueryAreaOrSource(strSearchValue, listItemsFound, element, BrowseType.Area, iMaxElements);
							QueryAreaOrSource(strSearchValue, listItemsFound, element, BrowseType.Source, iMaxElements);
						}
					}

					if (position == null)
					{
						break;
					}
					// Each page, including the pages of recursive calls, is requested with the
					// same iMaxElements.
					elements = m_server.BrowseNext(iMaxElements, ref position);
				}
			}
			catch (Exception ex)
			{
				OpcExceptionHelper.HandleOpcException(this.Server, ex);
			}
			finally
			{
				try
				{
					if (position != null)
					{
						position.Dispose();
						position = null;
					}
				}
				catch (Exception ex)
				{
					OpcExceptionHelper.HandleOpcException(this.Server, ex);
				}
			}
		}


		#endregion

	}
}
