#region Using Statements

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Xml.XPath;
using Opc;
using System.Net;

using Evtaria.Common.Logging;
#endregion

namespace Evtaria.Modules.OPCConnector.OpcInterfaces
{
    /// <summary>
    /// Discovers OPC servers on the local host and on the network.
    /// </summary>
    public class ServerDiscoverer
    {
        public Specification Specification
        {
            get { return m_specification; }
            set { m_specification = value; }
        }

        IDiscovery m_discovery = null;
        Specification m_specification = new Specification();
        NetworkCredential m_credentials = null;

        private CTraceLogger Logger { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="credentials">network credentials</param>
        /// <param name="logger">logger</param>
        public ServerDiscoverer(NetworkCredential credentials, CTraceLogger logger)
        {
            this.m_credentials = credentials;
            // using standard ComDiscovery class for server discovery
            m_discovery = new OpcCom.ServerEnumerator();
            // Discovery is restricted to Alarms and Events servers unless the Specification
            // property is changed.
            m_specification = Specification.COM_AE_10;
            this.Logger = logger;
        }

        #region Debug Helper Utility Functions
        /// <summary>
        /// Outputs server information which can be used for debugging
        /// </summary>
        public void FindServersDebug()
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendLine();
            sb.AppendLine("Hosts");
            sb.AppendLine("=====");

            string[] hosts = FindHostsInNetwork();

            if (hosts != null)
            {
                foreach (string host in hosts)
                {
                    sb.AppendFormat(CultureInfo.CurrentCulture, "Host: {0}", host);
                    sb.AppendLine();
                }
            }

            sb.AppendLine("Local Servers");
            sb.AppendLine("=====");

            // A null host lists servers on the local machine only.
            Server[] servers = FindServersByHost(null);

            GetServerDetailsDebug(servers, sb);

            sb.AppendLine("Servers on network");
            sb.AppendLine("=====");

            servers = FindServersOnNetwork();
            GetServerDetailsDebug(servers, sb);

            this.Logger.LogDebug("Server Info: " + sb.ToString());
        }

        private void GetServerDetailsDebug(Server[] servers, StringBuilder sb)
        {
        }
        #endregion

        /// <summary>
        /// Find Hosts on the network
        /// </summary>
        /// <returns></returns>
        public string[] FindHostsInNetwork()
        {
            try
            {
                // On failure, null is returned instead of an exception, and callers treat null as
                // "nothing found".
                string[] hosts = m_discovery.EnumerateHosts();

                return hosts;

            }
            catch (Exception e)
            {
                OpcExceptionHelper.HandleOpcException(null, null, e);
                return null;
            }
        }

        /// <summary>
        /// Find servers on the network
        /// </summary>
        /// <param name="strHost"></param>
        /// <returns></returns>
        public Server[] FindServersByHost(string strHost)
        {
            try
            {
                Server[] servers = null;

                // Credentials are sent only with remote host queries. The local query uses the
                // overload without connect data.
                if (strHost != null)
                    servers = m_discovery.GetAvailableServers(this.m_specification, strHost, new ConnectData(this.m_credentials));
                else
                    servers = m_discovery.GetAvailableServers(this.m_specification);

                return servers;

            }
            catch (Exception e)
            {
                // A null host makes this message read "for : ".
                OpcExceptionHelper.HandleOpcException("Exception getting servers for " + strHost + ": ", null, e);
                return null;
            }
        }

        /// <summary>
        /// Find servers on the network
        /// </summary>
        /// <returns></returns>
        public Server[] FindServersOnNetwork()
        {
            string[] hostsFound = FindHostsInNetwork();

            if (hostsFound == null)
                return null;

            List<Server> serversFound = new List<Server>();

            // A host that fails or returns null is skipped, so the result holds the servers of
            // every host that answered.
            foreach (string hostsFoundItem in hostsFound)
            {
                Server[] servers = FindServersByHost(hostsFoundItem);

                if (servers != null)
                    serversFound.AddRange(servers);
            }

            return serversFound.ToArray();
        }

        public static string GetDisplayServerUrl(Server server)
        {
            //Server URLs that contain opening and closing brackets within their uri structure, namely "{"and "}",
            //mean that the Uri object discards all of the structure within those brackets, this is undesirable and we should discard such URIs.
            string cleanUri = server.Url.ToString();
            int startIndex = cleanUri.IndexOf("{");

            int finashIndex = cleanUri.IndexOf("}");

            // When the braces are out of order, for example "}" before "{", the count passed to
            // Remove is negative and Remove throws.
            if (startIndex != -1 && finashIndex != -1)
            {
                cleanUri = cleanUri.Remove(startIndex, finashIndex - startIndex + 1);
            }

            //We want to trim the ending "/" For url's where there's only a host name. I.e. "opcda://HostName/" should be "opcda://HostName"
            if (cleanUri.EndsWith("/"))
                cleanUri = cleanUri.Substring(0, cleanUri.Length - 1);

            return cleanUri;
        }

        public static Opc.URL GetServerUrl(String strAddress)
        {
            return new Opc.URL(strAddress);
        }

        /// <summary>
        /// A helper method which determines the server type based on the URL
        /// and returns the Server object associated with it.
        /// </summary>
        public static Opc.Server GetServerForURL(Opc.URL url)
        {
            if (url == null)
                throw new ArgumentNullException("url");

            Opc.Server server = null;

            // The scheme decides the wrapper type: http goes to XML DA, and the opc* schemes go to
            // the matching COM factory.
            if (url.Scheme == "http")
            {
                server = new Opc.Da.Server(new OpcXml.Factory(), url);
            }
            else if (url.Scheme == "opcda")
            {
                //COM DA servers are either taken from the DA 2.0 server enumeration or created directly through the COM factory.
                if (Config.UseDaV2Interface)
                {
                    OpcCom.ServerEnumerator discovery = new OpcCom.ServerEnumerator();
                    // Takes the first DA 2.0 server on the host named in the URL, using the
                    // process's default credentials rather than the configured ones. An empty
                    // result throws.
                    server = discovery.GetAvailableServers(Opc.Specification.COM_DA_20, url.HostName, new ConnectData(CredentialCache.DefaultNetworkCredentials))[0];
                }
                else
                    server = new Opc.Da.Server(new OpcCom.Factory(), url);
            }
            else if (url.Scheme == "opcae")
            {
                server = new Opc.Ae.Server(new OpcCom.Factory(), url);
            }
            else if (url.Scheme == "opchda")
            {
                server = new Opc.Hda.Server(new OpcCom.Factory(), url);
            }
            else if (url.Scheme == "opcdx")
            {
                server = new Opc.Dx.Server(new OpcCom.Factory(), url);
            }
            else
            {
                // An unknown scheme throws, so a DaServer with such an address fails in its
                // constructor.
                throw new NotSupportedException(url.Scheme);
            }

            return server;
        }
    }
}
