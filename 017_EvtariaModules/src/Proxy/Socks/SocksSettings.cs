/*
 * Adds SOCKS4 user id and SOCKS5 credentials, address type and IP versions to the proxy settings;
 * the SOCKS5 password is marked for encrypted storage.
 */
using Evtaria.Common.ModuleSettings;
using Evtaria.Modules.Proxy;

namespace Evtaria.Modules.Proxy.Socks
{
	[ConfigurationObject]
	public class SocksSettings : ProxySettings
	{
		[ConfigurationParam]
		public string Socks4UserID { get; set; }

		[ConfigurationParam]
		public string Socks5Username { get; set; }

		[ConfigurationParam(Encrypt = true)]
		public string Socks5Password { get; set; }

		[ConfigurationParam]
		public AddressTypesSupported Socks5AddressType { get; set; }

		[ConfigurationParam]
		public IPAddressVersions Socks5IPVersions { get; set; }
	}
}
