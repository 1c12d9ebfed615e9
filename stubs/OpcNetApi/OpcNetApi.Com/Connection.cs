// Stands in for the OPC Classic .NET API's COM wrapper (OpcNetApi.Com, namespace OpcCom), which no
// registry serves and whose COM/DCOM servers can't run here. Instead of DCOM, a server named
// "opcda://host:port/ProgID" or "opcae://host:port/ProgID" is reached over TCP at host:port, where
// the OPC server stand-in (stubs/OpcServerStandIn) answers lines of text: "id<TAB>COMMAND<TAB>args"
// asked, "id<TAB>OK<TAB>..." or "id<TAB>BAD<TAB>result name<TAB>text" answered, "0<TAB>..." pushed.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Opc;

namespace OpcCom
{
    internal class Connection : IDisposable
    {
        /// <summary>The port of a URL that names none.</summary>
        public const int DefaultPort = 4841;

        private readonly TcpClient m_tcp = new TcpClient();
        private readonly StreamWriter m_out;
        private readonly Dictionary<string, string[]> m_replies = new Dictionary<string, string[]>();
        private int m_requests;

        public event Action<string[]> Pushed;
        public event Action<string> Lost;
        public bool Open { get; private set; }

        public Connection(string host, int port)
        {
            try
            {
                m_tcp.Connect(string.IsNullOrEmpty(host) || host == "." ? "localhost" : host, port > 0 ? port : DefaultPort);
            }
            catch (SocketException ex)
            {
                throw new ResultIDException(ResultID.E_FAIL, "The server at " + host + ":" + port + " is not available: " + ex.Message);
            }
            Open = true;
            m_out = new StreamWriter(m_tcp.GetStream(), new UTF8Encoding(false)) { AutoFlush = true, NewLine = "\n" };
            var input = new StreamReader(m_tcp.GetStream(), Encoding.UTF8);
            var listener = new Thread(() => Listen(input)) { IsBackground = true, Name = "OPC COM connection" };
            listener.Start();
        }

        /// <summary>The answer's fields after OK; a ResultIDException for BAD.</summary>
        public string[] Ask(string command, params object[] args)
        {
            lock (m_replies)
            {
                if (!Open) throw new NotConnectedException();
                string id = (++m_requests).ToString(CultureInfo.InvariantCulture);
                var fields = new[] { id, command }.Concat(args.Select(a => System.Convert.ToString(a, CultureInfo.InvariantCulture)));
                m_out.WriteLine(string.Join("\t", fields.Select(f => (f ?? "").Replace("\t", " ").Replace("\n", " "))));
                while (!m_replies.ContainsKey(id))
                {
                    if (!Open) throw new NotConnectedException();
                    if (!Monitor.Wait(m_replies, 30000)) throw new ResultIDException(ResultID.E_FAIL, command + " was not answered.");
                }
                string[] reply = m_replies[id];
                m_replies.Remove(id);
                if (reply[1] != "OK")
                    throw new ResultIDException(ResultID.Parse(reply[2]), reply.Length > 3 ? reply[3] : reply[2]);
                return reply.Skip(2).ToArray();
            }
        }

        private void Listen(StreamReader input)
        {
            string reason = "The connection to the server was closed.";
            try
            {
                for (string line = input.ReadLine(); line != null; line = input.ReadLine())
                {
                    string[] fields = line.Split('\t');
                    if (fields[0] == "0")
                    {
                        if (fields.Length > 1 && fields[1] == "SHUTDOWN") reason = fields.Length > 2 ? fields[2] : reason;
                        else Pushed?.Invoke(fields.Skip(1).ToArray());
                        continue;
                    }
                    lock (m_replies)
                    {
                        m_replies[fields[0]] = fields;
                        Monitor.PulseAll(m_replies);
                    }
                }
            }
            catch (IOException) { }
            catch (ObjectDisposedException) { }
            bool wasOpen;
            lock (m_replies)
            {
                wasOpen = Open;
                Open = false;
                Monitor.PulseAll(m_replies);
            }
            if (wasOpen) Lost?.Invoke(reason);
        }

        public void Dispose()
        {
            lock (m_replies) Open = false;
            m_tcp.Close();
        }

        public static DateTime ParseTime(string text) =>
            DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);

        /// <summary>"Double:85.5" as the value it names; text without a type stays text.</summary>
        public static object ParseValue(string typed)
        {
            int colon = typed.IndexOf(':');
            string type = colon < 0 ? "String" : typed.Substring(0, colon), text = typed.Substring(colon + 1);
            switch (type)
            {
                case "Boolean": return bool.Parse(text);
                case "Int16": return short.Parse(text, CultureInfo.InvariantCulture);
                case "Int32": return int.Parse(text, CultureInfo.InvariantCulture);
                case "Int64": return long.Parse(text, CultureInfo.InvariantCulture);
                case "Float": return float.Parse(text, CultureInfo.InvariantCulture);
                case "Double": return double.Parse(text, CultureInfo.InvariantCulture);
                case "DateTime": return ParseTime(text);
                default: return text;
            }
        }
    }

    /// <summary>Creates the server of the URL's scheme at the URL's host and port.</summary>
    public class Factory : IFactory
    {
        public IServer CreateInstance(URL url, ConnectData connectData)
        {
            var connection = new Connection(url.HostName, url.Port);
            try
            {
                connection.Ask("OPEN", url.Scheme, url.Path);
            }
            catch
            {
                connection.Dispose();
                throw;
            }
            if (url.Scheme == "opcae") return new Ae.Server(connection);
            if (url.Scheme == "opcda") return new Da.Server(connection);
            connection.Dispose();
            throw new NotSupportedException(url.Scheme);
        }
    }

    /// <summary>Lists the servers of a specification that a host offers (its OPCEnum).</summary>
    public class ServerEnumerator : IDiscovery
    {
        public string[] EnumerateHosts() => new[] { System.Net.Dns.GetHostName() };

        public Opc.Server[] GetAvailableServers(Specification specification) => GetAvailableServers(specification, "localhost", null);

        public Opc.Server[] GetAvailableServers(Specification specification, string host, ConnectData connectData)
        {
            string scheme = specification == Specification.COM_AE_10 ? "opcae" : "opcda";
            using (var connection = new Connection(host, Connection.DefaultPort))
            {
                return connection.Ask("SERVERS", scheme).Select(progId =>
                {
                    var url = new URL(scheme + "://" + host + ":" + Connection.DefaultPort + "/" + progId);
                    return scheme == "opcae" ? (Opc.Server)new Opc.Ae.Server(new Factory(), url) : new Opc.Da.Server(new Factory(), url);
                }).ToArray();
            }
        }
    }
}
