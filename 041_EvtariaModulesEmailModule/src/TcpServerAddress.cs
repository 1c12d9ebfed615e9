/*
 * Holds a server string in "host" or "host:port" form plus a fallback port, and splits it on
 * demand into Host and Port. TestConnection opens and closes a TCP connection to that host and
 * port and reports reachability as a bool. The static helpers apply the same split to any address
 * string, but GetPortFromAddress returns null instead of a default port.
 */
using System;
using System.Net.Sockets;

namespace Evtaria.Modules.EmailModule
{
	public class TcpServerAddress
	{
		public string Server { get; set; }

		int m_iDefaultPort = 0;

		public string Host
		{
			get
			{
				string strHost = Server;
				// Splits at the first colon; a colon at index 0 is not treated as a separator, so
				// the string is returned whole.
				int iPos = strHost.IndexOf(':');
				if (iPos > 0)
				{
					strHost = strHost.Substring(0, iPos);
				}
				return strHost;
			}
		}

		public int Port
		{
			get
			{
				string strPort = Server;
				int iPos = strPort.IndexOf(':');
				if (iPos > 0)
				{
					int iPort;
					// A port that cannot be parsed falls back to DefaultPort: "mx:25" gives 25,
					// while "mx:abc" and "mx" give DefaultPort.
					if (!int.TryParse(strPort.Substring(iPos+1).Trim(), out iPort))
					{
						iPort = DefaultPort;
					}
					return iPort;
				}
				return DefaultPort;
			}
		}

		public int DefaultPort
		{
			get { return m_iDefaultPort; }
			set { m_iDefaultPort = value; }
		}

		public TcpServerAddress(string strServer, int iDefaultPort)
		{
			Server = strServer;
			DefaultPort = iDefaultPort;
		}

		/// <summary>
		/// Returns false on invalid arguments, socket errors or a disposed client; other exception
		/// types propagate to the caller.
		/// </summary>
		public bool TestConnection()
		{
			// check connection
			try
			{
				using (TcpClient tcp = new TcpClient())
				{
					tcp.Connect(Host, Port);

					tcp.Close();
				}
				return true;
			}
			catch (ArgumentNullException)
			{
				return false;
			}
			catch (ArgumentOutOfRangeException)
			{
				return false;
			}
			catch (SocketException)
			{
				return false;
			}
			catch (ObjectDisposedException)
			{
				return false;
			}

		}

		public static string GetHostFromAddress(string strAddress)
		{
			// check address
			int iPos = strAddress.IndexOf(':');
			if (iPos > 0)
			{
				return strAddress.Substring(0, iPos);
			}
			return strAddress;
		}

		public static int? GetPortFromAddress(string strAddress)
		{
			// Null or empty input, a missing separator or an unparsable port all yield null.
			if (string.IsNullOrEmpty(strAddress))
			{
				return null;
			}
			int iPos = strAddress.IndexOf(':');
			int iPort;
			if (iPos > 0 && int.TryParse(strAddress.Substring(iPos+1).Trim(), out iPort))
			{
				return iPort;
			}
			return null;
		}
	}
}
