/*
 * Turns SOCKS proxy settings into a proxy client and wraps it in a WebProxyLocal configured with
 * the settings' logging, listening port and flags. CreateWebProxy checks its arguments, then
 * delegates to CreateSocksProxyClient. That method parses the server string, then picks a SOCKS4
 * or SOCKS5 client from UseProxy.
 */
using System;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using Evtaria.Common.Conversion;
using Evtaria.Common.Logging;
using Evtaria.Messaging.Proxy;
using Evtaria.Messaging.Proxy.SOCKS;
using Evtaria.Modules.Proxy;
using Evtaria.Modules.Proxy.Socks;

namespace Evtaria.Modules.PushNotifications.Services.Firebase.Http
{
    static class WebProxyManager
    {
        /// <summary>
        /// ProxyFlags is cast to int and converted to WebProxyLocalFlags through EnumHelper, with
        /// None as the second argument.
        /// </summary>
        public static WebProxyLocal CreateWebProxy(Evtaria.Modules.Proxy.Socks.SocksSettings socksSettings, CTraceLogger logger)
        {
            if (socksSettings == null) throw new ArgumentNullException(nameof(socksSettings), $"{nameof(socksSettings)} must not be null");
            if (logger == null) throw new ArgumentNullException(nameof(logger), $"{nameof(logger)} must not be null");

            return new WebProxyLocal(
                WebProxyManager.CreateSocksProxyClient(socksSettings, logger))
            {
                Logger = logger,
                CommuniationDebugLogging = socksSettings.ProxyLogCommunication,
                LocalListeningPort = socksSettings.ProxyLocalListeningPort,
                Flags = EnumHelper.ConvertEnum((int)socksSettings.ProxyFlags, WebProxyLocal.WebProxyLocalFlags.None),
            };
        }

        /// <summary>
        /// Throws ArgumentException for a blank server, a non-numeric port, an empty host before
        /// the colon, or a proxy type other than Socks4 or Socks5.
        /// </summary>
        public static IProxyClient CreateSocksProxyClient(Evtaria.Modules.Proxy.Socks.SocksSettings settings, CTraceLogger logger)
        {
            if (string.IsNullOrWhiteSpace(settings.ProxyServer)) throw new ArgumentException($"{nameof(settings.ProxyServer)} must not be null or empty");

            // A server given without a colon keeps this port: "proxyhost" yields host "proxyhost"
            // and port 1081.
            int port = 1081;
            string host = settings.ProxyServer;
            // "proxyhost:1080" splits into host "proxyhost" and port 1080. Only the first two
            // colon-separated parts are read, so "h:1080:x" also yields port 1080.
            var parts = host.Split(':');
            if (parts.Length > 1) {
                host = parts[0];
                // The port is checked before the host, so ":abc" reports the port error rather
                // than the empty host.
                if (!int.TryParse(parts[1], out port))
                {
                    throw new ArgumentException($"{nameof(settings.ProxyServer)} Port part must be a valid number");
                }

                if (string.IsNullOrWhiteSpace(host))
                {
                    throw new ArgumentException($"{nameof(settings.ProxyServer)} Host part must not be null or empty");
                }
            }
            
            if (settings.UseProxy == ProxyType.Socks4)
            {
                return new ProxyClientSocks4(
                    new Socks4Settings()
                    {
                        Host = host,
                        Port = port,
                        UserID = settings.Socks4UserID,
                    })
                {
                    Logger = logger,
                    CommuniationDebugLogging = settings.ProxyLogCommunication,
                };
            }
            else if (settings.UseProxy == ProxyType.Socks5)
            {
                return new ProxyClientSocks5(new Socks5Settings()
                {
                    Host = host,
                    Port = port,
                    Credentials = string.IsNullOrWhiteSpace(settings.Socks5Username) ? null : new NetworkCredential(settings.Socks5Username, settings.Socks5Password),
                    SupportedTargetHostAddressTypes = EnumHelper.ConvertEnum((int)settings.Socks5AddressType, Socks5Settings.AddressTypesSupported.DomainNameOrIP),
                    SupportedTargetHostIPAddressVersions = EnumHelper.ConvertEnum((int)settings.Socks5IPVersions, Socks5Settings.IPAddressVersions.Version4 | Socks5Settings.IPAddressVersions.Version6),
                })
                {
                    Logger = logger,
                    CommuniationDebugLogging = settings.ProxyLogCommunication,
                };
            }
            // Reached for any UseProxy value that is neither Socks4 nor Socks5.
            throw new ArgumentException($"Unsuported Socks version: {settings.UseProxy}");
        }
    }
}
