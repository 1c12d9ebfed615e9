/*
 * Asks an OPC UA server for its endpoints and picks one whose URL scheme matches the given address
 * and whose security mode fits the useSecurity flag. Among those, it keeps the one with the
 * highest security level. It then rewrites that endpoint's host and port to the ones the caller
 * used. If endpoints are returned but none fits, it throws a ServiceResultException with
 * BadSecurityModeRejected.
 */
using Opc.Ua;
using System;
using Opc.Ua.Client;

namespace Evtaria.Modules.OPCConnector.OpcUa
{
    internal class DiscoveryHelper
    {
        public static EndpointDescription GetEndPointDescription(string strServerAddress, bool useSecurity = true)
        {
            if (!strServerAddress.StartsWith(Utils.UriSchemeOpcTcp))
            {
                if (!strServerAddress.EndsWith("/discovery"))
                {
                    strServerAddress += "/discovery";
                }
            }

            var serverUri = new Uri(strServerAddress);
            var configuration = EndpointConfiguration.Create();
            // Timeout in milliseconds for the GetEndpoints call below.
            configuration.OperationTimeout = 5000;

            EndpointDescription selectedEp = null;

            using (var client = DiscoveryClient.Create(serverUri, configuration))
            {
                var endpoints = client.GetEndpoints(null);

                for (var i = 0; i < endpoints.Count; i++)
                {
                    var ep = endpoints[i];

                    // Is the scheme matching with the url used of this methode
                    if (ep.EndpointUrl.StartsWith(serverUri.Scheme))
                    {
                        // SecurityMode and the useSecurity flag not match
                        if (useSecurity && ep.SecurityMode == MessageSecurityMode.None) continue;
                        if (!useSecurity && ep.SecurityMode != MessageSecurityMode.None) continue;

                        // The first fitting endpoint seeds the selection so the level comparison
                        // has a baseline; because the comparison is strict, ties keep the earlier
                        // endpoint.
                        if (selectedEp == null)
                        {
                            selectedEp = ep;
                        }

                        // pick the secure endpoint with the highest security level.
                        if (ep.SecurityLevel > selectedEp.SecurityLevel)
                        {
                            selectedEp = ep;
                        }
                    }
                }

                // Found nothing but Endpoints exists
                if (selectedEp == null && endpoints.Count > 0)
                    throw new ServiceResultException(StatusCodes.BadSecurityModeRejected,
                        $"Where there {endpoints.Count} endpoint definitions found, but none selected. SecureMode is {useSecurity}.");
            }

            // Change the url to the given 
            var parsedUrl = Utils.ParseUri(selectedEp.EndpointUrl);
            if (parsedUrl != null && parsedUrl.Scheme == serverUri.Scheme)
            {
                var builder = new UriBuilder(parsedUrl) {Host = serverUri.DnsSafeHost, Port = serverUri.Port};
                selectedEp.EndpointUrl = builder.ToString();
            }

            return selectedEp;
        }
    }
}
