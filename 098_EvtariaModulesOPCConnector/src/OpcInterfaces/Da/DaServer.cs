/*
 * Wraps an OPC DA server on top of the OpcServer base. The constructor turns an address string
 * into a DA server object and shares it with the base, which owns connecting, status polling and
 * disposal. Connect runs the base connection, then a status query and sanity check, and optionally
 * a full browse of the namespace. That browse walks the server tree page by page into an
 * OpcNodeList held in AddressArea, which GetServerInfo later prints as an indented tree. A second
 * QueryBrowseElements overload walks the same tree without storing it and collects items whose
 * name, item name or path matches a search value.
 */
#region Using Statements

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Opc;

using Opc.Da;
using System.Net;

using Evtaria.Modules.OPCConnector.Common;
using Evtaria.Common.Logging;

#endregion

namespace Evtaria.Modules.OPCConnector.OpcInterfaces.Da
{
    /// <summary>
    /// A class over Server object for handling DA server functionality.
    /// </summary>
    public class DaServer : OpcServer, IDisposable
    {
        #region Members

        // Server This object manages the management and access to DA Servers.
        private Opc.Da.Server m_server = null;

        /// <summary>
        /// Gets and sets whether simple browsing is used instead of browsing the server on connect.
        /// </summary>
        public bool UseSimpleBrowsing { get; set; }

        /// <summary>
        /// The AddressSpace namespace is used for some debug purposes and a starting point for finding elements
        /// </summary>
        private OpcNodeList m_addressArea = new OpcNodeList();

        /// <summary>
        /// Last status returned by QueryStatus. It stays null until a successful query on a
        /// connected server, and GetServerInfo skips the status section while it is null.
        /// </summary>
        private ServerStatus m_serverStatus = null;

        protected DataChangedEventHandler m_eventHandler = null;

        /// <summary>
        /// When true, QueryBrowseElements logs at debug level every node it stores and every item
        /// it matches. The constructor seeds it from Config.LogFoundDAItems.
        /// </summary>
        private bool m_bLogFoundItems = false;

        #endregion

        #region Constructors

        /// <summary>
        /// Builds the URL from the address and lets ServerDiscoverer pick the server type by
        /// scheme. An unknown scheme throws NotSupportedException out of this constructor, and no
        /// connection is made here.
        /// </summary>
        public DaServer(string strAddress, NetworkCredential networkCredentials, CTraceLogger logger)
            : base(networkCredentials, logger)
        {
            // Look for the URL matching the address string.

            Opc.URL url = ServerDiscoverer.GetServerUrl(strAddress);
            // The as-cast yields null when the scheme maps to a non-DA server such as opcae or
            // opchda, leaving m_server null; the base Connect then returns false because it finds
            // no server.
            this.m_server = ServerDiscoverer.GetServerForURL(url) as Opc.Da.Server;
            // The same object must be handed to the base, because the base's Connect, Disconnect,
            // Dispose and IsConnected work only on its own field, while this class's browsing and
            // status calls use m_server.
            base.Server = this.m_server;
            this.LogFoundItems = Config.LogFoundDAItems;
            this.UseSimpleBrowsing = Config.UseSimpleBrowsing;

        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets and sets the LogFoundItems.
        /// </summary>
        public bool LogFoundItems
        {
            get { return this.m_bLogFoundItems; }
            set { this.m_bLogFoundItems = value; }
        }

        /// <summary>
        /// Gets the internal server object.
        /// </summary>
        public Opc.Da.Server Server
        {
            get
            {
                return this.m_server;
            }
        }

        /// <summary>
        /// Gets the current address area list.
        /// </summary>
        public OpcNodeList AddressArea
        {
            get
            {
                // The list instance is replaced on every QueryItems(null), so callers holding an
                // earlier reference keep the old tree.
                return this.m_addressArea;
            }
        }

        /// <summary>
        /// Gets and sets the current server status.
        /// </summary>
        public ServerStatus ServerStatus
        {
            get { return m_serverStatus; }
            set { m_serverStatus = value; }
        }

        /// <summary>
        /// Gets and sets the ServerStatusError.
        /// </summary>
        public bool ServerStatusError { get; set; }

        #endregion

        #region OpcServer Members

        /// <summary>
        /// Connects this instance with the server.
        /// </summary>
        public override bool Connect()
        {
            // The base result is what this method returns; the status check and browse below do
            // not change it, and they run only if the server is now connected.
            bool result = base.Connect();

            if (this.IsConnected)
            {
                this.Logger.LogDebug(this.Source + "Connected and performing status query.");
                // CheckServerStatus reads ServerStatus, so it runs only after QueryStatus reports
                // success.
                if (this.QueryStatus())
                {
                    this.CheckServerStatus();
                }

                // A full browse from the root happens only when browsing is enabled in the config
                // and simple browsing is off; it replaces AddressArea.
                if (Config.BrowseDAServer && !UseSimpleBrowsing)
                {
                    this.QueryItems(null);
                    this.Logger.LogDebug("Items queried successfully on server.");
                }

                // GetServerInfo includes the address tree, so the tree is filled only if the
                // browse above ran.
                if (this.LogServerInfoOnConnect)
                {
                    this.Logger.LogDebugFormat("Server info: {0}", this.GetServerInfo());
                }

            }
            else
            {
                this.Logger.LogDebug(this.Source + "Not connected.");
            }

            return result;
        }

        /// <summary>
        /// Check the current status of the OPC Server. 
        /// </summary>
        public override bool QueryStatus()
        {
            // The error flag is cleared at the start of every status query.
            this.ServerStatusError = false;

            try
            {
                // Returns true without querying when there is no server or it is disconnected, so
                // a true result does not prove that ServerStatus is fresh.
                if (this.m_server != null)
                {
                    if (this.m_server.IsConnected)
                    {
                        this.Logger.LogDebug(this.Source + "Querying status.");

                        ServerStatus status = this.m_server.GetStatus();

                        this.Logger.LogDebug(this.Source + "Querying status return.");

                        this.ServerStatus = status;

                        // A good reply resets the base's status-check processor through
                        // ResetCheckStatus, which does nothing when no keep-alive polling is
                        // running.
                        this.ResetCheckStatus();
                    }

                }

                return true;
            }
            catch (Exception e)
            {
                this.Logger.LogErrorFormat(this.Source + "Querying status error. {0}.", e.Message);

                // A network error makes the base's Disconnect and Dispose skip unhooking the
                // shutdown event, and Dispose also skips the disconnect. The base polling callback
                // counts each false return toward its failure limit before disconnecting.
                this.NetworkErrorDetected = true;

                return false;
            }
        }
        #endregion

        /// <summary>
        /// The finalizer disposes only when a DA server was created. this.Dispose() binds to the
        /// base's public Dispose, since the interface method below is an explicit implementation.
        /// </summary>
        ~DaServer()
        {
            if (this.m_server != null)
            {
                this.Dispose();
            }
        }

        #region Methods and Helper functions

        #region IDisposable Members
        /// <summary>
        /// Explicit IDisposable implementation forwarding to the base, which stops status polling,
        /// unhooks the shutdown handler, disconnects and disposes the server.
        /// </summary>
        void IDisposable.Dispose()
        {
            base.Dispose();
        }
        #endregion

        /// <summary>
        /// Get server information for logging
        /// </summary>
        /// <returns></returns>
        public string GetServerInfo()
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendLine();

            sb.AppendLine("Server status");
            sb.AppendLine("==========");

            // Status lines appear only after a successful QueryStatus; otherwise the output goes
            // straight to the locales section.
            if (this.m_serverStatus != null)
            {
                sb.AppendFormat(CultureInfo.CurrentCulture, "CurrentTime: {0}", this.m_serverStatus.CurrentTime);
                sb.AppendLine();
                sb.AppendFormat(CultureInfo.CurrentCulture, "LastUpdateTime: {0}", this.m_serverStatus.LastUpdateTime);
                sb.AppendLine();
                sb.AppendFormat(CultureInfo.CurrentCulture, "ProductVersion: {0}", this.m_serverStatus.ProductVersion);
                sb.AppendLine();
                sb.AppendFormat(CultureInfo.CurrentCulture, "ServerState: {0}", this.m_serverStatus.ServerState);
                sb.AppendLine();
                sb.AppendFormat(CultureInfo.CurrentCulture, "StartTime: {0}", this.m_serverStatus.StartTime);
                sb.AppendLine();
                sb.AppendFormat(CultureInfo.CurrentCulture, "StatusInfo: {0}", this.m_serverStatus.StatusInfo);
                sb.AppendLine();
                sb.AppendFormat(CultureInfo.CurrentCulture, "VendorInfo: {0}", this.m_serverStatus.VendorInfo);
                sb.AppendLine();
            }

            sb.AppendLine("Supported Locales");
            sb.AppendLine("==========");

            // SupportedLocales starts as an empty array in the base and is filled only by
            // QuerySupportedLocales, so this section is empty until that has run.
            foreach (var locale in this.SupportedLocales)
            {
                sb.AppendFormat("Locale: {0}", locale);
                sb.AppendLine();
            }

            sb.AppendLine("Address Area");
            sb.AppendLine("==========");

            // Passing null starts the tree walk at AddressArea with no indentation.
            this.GetAddressAreaString(sb, null, 0);

            return sb.ToString();
        }

        /// <summary>
        /// Get the server information in a string builder.
        /// </summary>
        /// <param name="sb">string builder</param>
        /// <param name="browseElements">address area content</param>
        /// <param name="iIndentLevel">ident level for pretty output</param>
        private void GetAddressAreaString(StringBuilder sb, OpcNodeList browseElements, int iIndentLevel)
        {
            // Indentation grows by one tab per tree level; for example, level 2 gives two tabs for
            // the node line and three for its property lines.
            string strIndentation = "";
            for (int i = 0; i < iIndentLevel; i++)
            {
                strIndentation += "\t";
            }

            OpcNodeList nodesDa;
            // A null list means the root of the stored address tree; recursive calls pass each
            // node's child list instead.
            if (browseElements == null)
            {
                nodesDa = this.AddressArea;
            }
            else
            {
                nodesDa = browseElements;
            }

            foreach (OpcNode baseElement in nodesDa)
            {
                // Only DaItem nodes are printed, but every node's children are still walked, so
                // the whole tree appears.
                if (baseElement.NodeType == NodeTypes.DaItem)
                {
                    BrowseElement browseElement = baseElement.Value as BrowseElement;

                    // Fields are printed in the order IsItem, HasChildren, ItemName, ItemPath,
                    // Name.
                    sb.AppendFormat(CultureInfo.CurrentCulture, "{0}Address Area node: {1}, {2}, {3}, {4}, {5}", strIndentation, browseElement.IsItem, browseElement.HasChildren, browseElement.ItemName, browseElement.ItemPath, browseElement.Name);
                    sb.AppendLine();

                    if (browseElement.Properties != null)
                    {
                        string strIndent = strIndentation + "\t";

                        foreach (ItemProperty property in browseElement.Properties)
                        {
                            if (property != null)
                            {
                                string strPropertyID = property.ID.Code.ToString() + ", " + property.ID.Name.ToString();
                                string strResultID = property.ResultID.Code.ToString() + ", " + property.ResultID.Name.ToString();
                                // A null property value prints as an empty string. Array values
                                // are printed once as a whole here and then again element by
                                // element below.
                                string strValue = (property.Value != null) ? Opc.Convert.ToString(property.Value) : "";

                                sb.AppendFormat(CultureInfo.CurrentCulture, "{0}Property: {1}", strIndent, strValue);
                                sb.AppendLine();

                                if (property.Value != null)
                                {
                                    if (property.Value.GetType().IsArray)
                                    {
                                        foreach (object valuePropertyItem in (Array)property.Value)
                                        {
                                            sb.AppendFormat(CultureInfo.CurrentCulture, "{0}Property value: {1}", strIndent, Opc.Convert.ToString(valuePropertyItem));
                                            sb.AppendLine();
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // iterate down the browse tree
                this.GetAddressAreaString(sb, baseElement.Children, iIndentLevel + 1);
            }
        }

        /// <summary>
        /// Extends the base listing with the DA filter settings and the subscription count. Like
        /// the base version, it dereferences the server, so a server object must exist.
        /// </summary>
        public override void GetServerProperties(StringBuilder sb)
        {
            base.GetServerProperties(sb);

            sb.AppendFormat(CultureInfo.CurrentCulture, "Filters: {0}", this.m_server.Filters); sb.AppendLine();
            sb.AppendFormat(CultureInfo.CurrentCulture, "Subscriptions: {0}", this.m_server.Subscriptions.Count); sb.AppendLine();
        }

        /// <summary>
        /// Output server and address space information in debug logs.
        /// </summary>
        public void QueryServerDebug()
        {
            // Get server properties.
            StringBuilder sb = new StringBuilder();
            // Properties are logged before and after the queries below, so the two blocks show
            // what the status, locale and browse calls changed.
            this.GetServerProperties(sb);
            this.Logger.LogDebug("Server Properties:");
            this.Logger.LogDebug(sb.ToString());

            // Query the server.
            this.Logger.LogDebug("OP: Querying server status");
            this.QueryStatus();

            this.Logger.LogDebug("OP: Getting supported locales");
            this.QuerySupportedLocales();

            this.Logger.LogDebug("OP: Getting available areas, sources, conditions and subconditions");
            // Unlike Connect, this browses the full tree whatever the browse settings say,
            // replacing AddressArea.
            this.QueryItems(null);

            // Get server properties.
            sb = new StringBuilder();
            this.GetServerProperties(sb);
            this.Logger.LogDebug("Server Properties:");
            this.Logger.LogDebug(sb.ToString());

            this.Logger.LogDebug("OP: Outputting browsed results");
            this.Logger.LogDebug(this.ToString());
        }

        #region Helper Functions


        /// <summary>
        /// Enumerates the list of locales supported by the server.
        /// </summary>
        public void QuerySupportedLocales()
        {
            // A failure is passed to OpcExceptionHelper and not rethrown, leaving the previous
            // SupportedLocales in place.
            try
            {
                // Query the server.
                this.SupportedLocales = this.m_server.GetSupportedLocales();
            }
            catch (Exception e)
            {
                OpcExceptionHelper.HandleOpcException((Opc.Server)this.Server, e);
            }
        }

        /// <summary>
        /// Logs at info level each sign of an unhealthy server found in ServerStatus. It always
        /// returns true, so problems show only in the log. It needs ServerStatus to have been set
        /// by QueryStatus.
        /// </summary>
        public bool CheckServerStatus()
        {
            bool result = true;

            ServerStatus serverStatus = this.ServerStatus;

            StringBuilder sb = new StringBuilder();

            this.GetStatusInfo(sb, serverStatus);

            if (serverStatus.ServerState != serverState.running)
            {
                this.Logger.LogInfoFormat("Server status is not running: {0}", serverStatus.ServerState);
            }

            // The server's reported time is compared with local UTC by calendar date only.
            if (serverStatus.CurrentTime.Date != DateTime.UtcNow.Date)
            {
                this.Logger.LogInfoFormat("Server date does not match today: {0} vs. {1}", serverStatus.CurrentTime.ToString(), DateTime.UtcNow.ToString());
            }

            // Allows five minutes either way. With local UTC at 10:06 and a server time of 10:00,
            // 10:06 is past 10:05, so the drift is logged; a server time of 10:02 would pass.
            if (DateTime.UtcNow > (serverStatus.CurrentTime.AddMinutes(5)) || DateTime.UtcNow < (serverStatus.CurrentTime.AddMinutes(-5)))
            {
                this.Logger.LogInfoFormat("Server current time is out of sync of local current time: {0} vs. {1}", serverStatus.CurrentTime.ToString(), DateTime.UtcNow.ToString());
            }

            // Equal last-update and start times are taken to mean the server has published no
            // update since it started.
            if (serverStatus.LastUpdateTime.Equals(serverStatus.StartTime))
            {
                this.Logger.LogInfo("LastUpdateTime has not changed since start up.");
            }

            return result;
        }

        /// <summary>
        /// Appends the server status information to a string builder.
        /// </summary>
        /// <param name="sb">String builder to append to</param>
        /// <param name="status">Server status</param>
        public void GetStatusInfo(StringBuilder sb, ServerStatus status)
        {
            // Appends one line per status field; status must not be null.
            sb.AppendFormat(CultureInfo.CurrentCulture, "CurrentTime: {0}", status.CurrentTime); sb.AppendLine();
            sb.AppendFormat(CultureInfo.CurrentCulture, "LastUpdateTime: {0}", status.LastUpdateTime); sb.AppendLine();
            sb.AppendFormat(CultureInfo.CurrentCulture, "ProductVersion: {0}", status.ProductVersion); sb.AppendLine();
            sb.AppendFormat(CultureInfo.CurrentCulture, "ServerState: {0}", status.ServerState); sb.AppendLine();
            sb.AppendFormat(CultureInfo.CurrentCulture, "StartTime: {0}", status.StartTime); sb.AppendLine();
            sb.AppendFormat(CultureInfo.CurrentCulture, "StatusInfo: {0}", status.StatusInfo); sb.AppendLine();

            sb.AppendFormat(CultureInfo.CurrentCulture, "VendorInfo: {0}", status.VendorInfo); sb.AppendLine();
        }
        #endregion


        /// <summary>
        /// Queries the server with the passed in browse elements. If null is passed, search from the 
        /// root node of the server's namespace.
        /// </summary>
        /// <param name="browseElements"></param>
        public void QueryItems(OpcNodeList browseElements)
        {
            // A null list means a fresh browse from the root. The stored tree is replaced by an
            // empty list, the root level is filled, and then the method recurses into that level.
            if (browseElements == null)
            {
                BrowseFilters browseFilters = new BrowseFilters();
                // The filters ask for all element kinds plus every property with its value, which
                // GetAddressAreaString later prints.
                browseFilters.BrowseFilter = browseFilter.all;
                browseFilters.ReturnAllProperties = true;
                browseFilters.ReturnPropertyValues = true;
                this.m_addressArea = new OpcNodeList();
                // A null browse element and a null parent browse the server root and store its
                // elements as top-level nodes.
                this.QueryBrowseElements(null, browseFilters, this.AddressArea, null);

                this.QueryItems(this.AddressArea);
            }
            else
            {
                foreach (OpcNode nodeBrowseProperty in browseElements)
                {
                    if (nodeBrowseProperty.NodeType == NodeTypes.DaItem)
                    {
                        BrowseFilters browseFilters = new BrowseFilters();
                        browseFilters.BrowseFilter = browseFilter.all;
                        browseFilters.ReturnAllProperties = true;
                        browseFilters.ReturnPropertyValues = true;

                        BrowseElement browseElement = nodeBrowseProperty.Value as BrowseElement;
                        // Only containers are browsed, meaning elements that have children or are
                        // not items; plain leaf items keep an empty child list.
                        if (browseElement.HasChildren || !browseElement.IsItem)
                        {
                            this.QueryBrowseElements(nodeBrowseProperty.Value as BrowseElement, browseFilters, nodeBrowseProperty.Children, nodeBrowseProperty);
                        }
                    }

                    // Recursion goes into every node's children right after that node is browsed,
                    // so the tree fills depth first. A leaf's child list stays empty, so the walk
                    // ends there.
                    this.QueryItems(nodeBrowseProperty.Children);
                }
            }
        }

        /// <summary>
        /// Queries Server browse elements
        /// </summary>
        /// <param name="browseElement">BrowseElement to query. If null query root server.</param>
        /// <param name="browseFilters">Browsefilters</param>
        /// <param name="nodeList">Nodelist to store node in</param>
        /// <param name="parentNode">Parent node</param>
        public void QueryBrowseElements(BrowseElement browseElement, BrowseFilters browseFilters, OpcNodeList nodeList, OpcNode parentNode)
        {
            // Declared outside the try so the finally block can dispose it whatever path the
            // browse takes.
            BrowsePosition position = null;

            try
            {

                Opc.ItemIdentifier itemIdentifier = null;

                if (browseElement != null)
                {
                    // A null browse element leaves the identifier null, which asks the server for
                    // its root level.
                    itemIdentifier = new Opc.ItemIdentifier(browseElement.ItemPath, browseElement.ItemName);
                }

                // Browse returns the first page. A non-null position means more pages remain, and
                // they are fetched with BrowseNext until the position comes back null.
                BrowseElement[] elements = this.m_server.Browse(itemIdentifier, browseFilters, out position);

                while (true)
                {
                    // A null page ends the browse; the finally block still disposes any open
                    // position.
                    if (elements == null)
                        return;

                    foreach (BrowseElement element in elements)
                    {
                        if (element == null)
                            continue;

                        OpcNode browseNode = new OpcNode(NodeTypes.DaItem, element);
                        // Each stored node points back to its parent; root nodes get a null
                        // parent.
                        browseNode.ParentNode = parentNode;

                        nodeList.Add(browseNode);

                        if (this.m_bLogFoundItems)
                        {
                            this.Logger.LogDebug(browseNode.ToString());
                        }
                    }

                    if (position == null)
                    {
                        break;
                    }

                    elements = this.m_server.BrowseNext(ref position);
                }
            }
            catch (Exception e)
            {
                // Errors are handed to OpcExceptionHelper and not rethrown, so nodeList keeps
                // whatever pages were added before the failure.
                OpcExceptionHelper.HandleOpcException((Opc.Server)Server, e);
            }
            finally
            {
                // Dispose errors are caught separately so they cannot escape the finally block.
                try
                {
                    if (position != null)
                    {
                        position.Dispose();
                        position = null;
                    }
                }
                catch (Exception e)
                {
                    OpcExceptionHelper.HandleOpcException("Exception on dispose: ", (Opc.Server)Server, e);
                }
            }
        }

        /// <summary>
        /// Searches the tree below browseElement, or from the root when it is null, and adds a new
        /// DA item to listItemsFound for each match. It returns true if the list is non-empty
        /// afterwards, which also counts items the caller put in before the call.
        /// </summary>
        public bool QueryBrowseElements(string strSearchValue, List<Opc.Da.Item> listItemsFound, SearchItemType getItemType, BrowseElement browseElement, BrowseFilters browseFilters)
        {
            BrowsePosition position = null;

            try
            {

                Opc.ItemIdentifier itemIdentifier = null;

                if (browseElement != null)
                {
                    itemIdentifier = new Opc.ItemIdentifier(browseElement.ItemPath, browseElement.ItemName);
                }

                BrowseElement[] elements = this.m_server.Browse(itemIdentifier, browseFilters, out position);

                while (true)
                {
                    if (elements == null)
                        return false;

                    foreach (BrowseElement element in elements)
                    {
                        if (element == null)
                            continue;

                        // Only items match, and only on the field chosen by getItemType, compared
                        // with invariant culture ignoring case. For example, searching ItemName
                        // for "tank1.level" matches an element whose ItemName is "Tank1.Level";
                        // null fields never match.
                        if (element.IsItem && 
                            ((getItemType == SearchItemType.Name && element.Name != null && element.Name.Equals(strSearchValue, StringComparison.InvariantCultureIgnoreCase)) || 
                             (getItemType == SearchItemType.ItemName && element.ItemName != null && element.ItemName.Equals(strSearchValue, StringComparison.InvariantCultureIgnoreCase)) ||
                             (getItemType == SearchItemType.ItemPath && element.ItemPath != null && element.ItemPath.Equals(strSearchValue, StringComparison.InvariantCultureIgnoreCase))))
                        {
                            Opc.ItemIdentifier foundItemIdentifier = new Opc.ItemIdentifier(element.ItemPath, element.ItemName);
                            Opc.Da.Item item = new Opc.Da.Item(foundItemIdentifier);

                            // Each found item gets a fresh GUID string as its client handle, so
                            // two matches of the same item path stay distinct.
                            item.ClientHandle = Guid.NewGuid().ToString();

                            listItemsFound.Add(item);

                            if (this.m_bLogFoundItems)
                            {
                                Logger.LogDebug("Item Found - " + "Name: " + (element.Name == null ? "" : element.Name) + ";ItemName: " + (element.ItemName == null ? "" : element.ItemName) + ";ItemPath: " + (element.ItemPath == null ? "" : element.ItemPath));
                            }
                        }

                        // Containers are searched depth first before the rest of the current page.
                        // The nested call opens and disposes its own position, and its return
                        // value is not needed because it fills the same list.
                        if (element.HasChildren || !element.IsItem)
                        {
                            this.QueryBrowseElements(strSearchValue, listItemsFound, getItemType, element, browseFilters);
                        }
                    }

                    if (position == null)
                    {
                        break;
                    }

                    elements = this.m_server.BrowseNext(ref position);
                }
            }
            catch (Exception e)
            {
                // Failures are logged through OpcExceptionHelper and not rethrown; items found
                // before the failure remain in the list.
                OpcExceptionHelper.HandleOpcException((Opc.Server)Server, e);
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
                catch (Exception e)
                {
                    OpcExceptionHelper.HandleOpcException("Exception on dispose: ", (Opc.Server)Server, e);
                }
            }

            return listItemsFound != null && listItemsFound.Count > 0;
        }
        #endregion
    }
}
