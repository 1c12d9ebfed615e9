// Stands in for the OPC Classic .NET API (OpcNetApi, namespaces Opc, Opc.Da, Opc.Ae, Opc.Hda, Opc.Dx),
// which no registry serves here: the client-side types that the OPC connector (098) uses. As in the
// API, a server object hands its calls to an implementation that a factory creates for the URL's
// scheme; stubs/OpcNetApi/OpcNetApi.Com holds the one that reaches the OPC server stand-in.
using System;
using System.Collections;
using System.Globalization;
using System.Net;
using System.Xml;

namespace Opc
{
    public delegate void ServerShutdownEventHandler(string reason);

    public class Specification
    {
        public Specification() { }
        public Specification(string id, string description) { ID = id; Description = description; }
        public string ID { get; set; }
        public string Description { get; set; }

        public static readonly Specification COM_AE_10 = new Specification("58E13251-AC87-11d1-84D5-00608CB8A7E9", "Alarms and Event 1.XX");
        public static readonly Specification COM_DA_10 = new Specification("63D5F430-CFE4-11d1-B2C8-0060083BA1FB", "Data Access 1.0a");
        public static readonly Specification COM_DA_20 = new Specification("63D5F432-CFE4-11d1-B2C8-0060083BA1FB", "Data Access 2.XX");
        public static readonly Specification COM_DA_30 = new Specification("CC603642-66D7-48f1-B69A-B625E73652D7", "Data Access 3.00");
        public static readonly Specification XML_DA_10 = new Specification("3098EDA4-A006-48b2-A27F-247453959408", "XML Data Access 1.00");
        public override string ToString() => Description;
    }

    /// <summary>A server's address: "opcda://host:port/ProgID", "opcae://...", "http://...".</summary>
    public class URL
    {
        public URL() { }

        public URL(string url)
        {
            int schemeEnd = url.IndexOf("://", StringComparison.Ordinal);
            Scheme = schemeEnd < 0 ? "opcda" : url.Substring(0, schemeEnd);
            string rest = schemeEnd < 0 ? url : url.Substring(schemeEnd + 3);
            int slash = rest.IndexOf('/');
            string authority = slash < 0 ? rest : rest.Substring(0, slash);
            Path = slash < 0 ? "" : rest.Substring(slash + 1);
            int colon = authority.LastIndexOf(':');
            HostName = colon < 0 ? authority : authority.Substring(0, colon);
            Port = colon < 0 ? 0 : int.Parse(authority.Substring(colon + 1), CultureInfo.InvariantCulture);
        }

        public string Scheme { get; set; }
        public string HostName { get; set; }
        public int Port { get; set; }
        public string Path { get; set; }

        public override string ToString() => Scheme + "://" + HostName + (Port > 0 ? ":" + Port : "") + "/" + Path;
    }

    public class ConnectData
    {
        public ConnectData(NetworkCredential credentials) : this(credentials, null) { }
        public ConnectData(NetworkCredential credentials, WebProxy proxy) { Credentials = credentials; Proxy = proxy; }
        public NetworkCredential Credentials { get; }
        public WebProxy Proxy { get; }
    }

    [Serializable]
    public struct ResultID
    {
        public ResultID(XmlQualifiedName name, int code) { Name = name; Code = code; }
        public XmlQualifiedName Name { get; }
        public int Code { get; }
        public bool Succeeded() => Code >= 0;
        public bool Failed() => Code < 0;
        public override string ToString() => Name?.Name ?? Code.ToString(CultureInfo.InvariantCulture);
        public override bool Equals(object obj) => obj is ResultID other && other.Code == Code;
        public override int GetHashCode() => Code;
        public static bool operator ==(ResultID a, ResultID b) => a.Code == b.Code;
        public static bool operator !=(ResultID a, ResultID b) => a.Code != b.Code;

        public static readonly ResultID S_OK = new ResultID(new XmlQualifiedName("S_OK"), 0);
        public static readonly ResultID E_FAIL = new ResultID(new XmlQualifiedName("E_FAIL"), unchecked((int)0x80004005));

        public static class Da
        {
            public static readonly ResultID E_UNKNOWN_ITEM_NAME = new ResultID(new XmlQualifiedName("E_UNKNOWN_ITEM_NAME"), unchecked((int)0xC0040007));
        }

        public static class Ae
        {
            public static readonly ResultID E_INVALIDBRANCHNAME = new ResultID(new XmlQualifiedName("E_INVALIDBRANCHNAME"), unchecked((int)0xC0040203));
            public static readonly ResultID S_ALREADYACKED = new ResultID(new XmlQualifiedName("S_ALREADYACKED"), 0x00040200);
        }

        /// <summary>The result of the given name, or E_FAIL with that name.</summary>
        public static ResultID Parse(string name)
        {
            foreach (var holder in new[] { typeof(ResultID), typeof(Da), typeof(Ae) })
                if (holder.GetField(name)?.GetValue(null) is ResultID found) return found;
            return new ResultID(new XmlQualifiedName(name), E_FAIL.Code);
        }
    }

    public class ResultIDException : ApplicationException
    {
        public ResultIDException(ResultID result) : base(result.ToString()) { Result = result; }
        public ResultIDException(ResultID result, string message) : base(message) { Result = result; }
        public ResultID Result { get; }
    }

    public class ItemIdentifier
    {
        public ItemIdentifier() { }
        public ItemIdentifier(string itemName) { ItemName = itemName; }
        public ItemIdentifier(string itemPath, string itemName) { ItemPath = itemPath; ItemName = itemName; }
        public ItemIdentifier(ItemIdentifier item) { ItemName = item.ItemName; ItemPath = item.ItemPath; ClientHandle = item.ClientHandle; ServerHandle = item.ServerHandle; }
        public string ItemName { get; set; }
        public string ItemPath { get; set; }
        public object ClientHandle { get; set; }
        public object ServerHandle { get; set; }
        public string Key => string.IsNullOrEmpty(ItemPath) ? ItemName : ItemPath + "/" + ItemName;
    }

    public class IdentifiedResult : ItemIdentifier
    {
        public IdentifiedResult() { }
        public IdentifiedResult(ItemIdentifier item) : base(item) { }
        public ResultID ResultID { get; set; } = ResultID.S_OK;
        public string DiagnosticInfo { get; set; }
    }

    public static class Convert
    {
        public static string ToString(object value)
        {
            if (value is Array array && !(value is byte[]))
            {
                var parts = new string[array.Length];
                for (int i = 0; i < array.Length; i++) parts[i] = ToString(array.GetValue(i));
                return "{" + string.Join(" | ", parts) + "}";
            }
            return System.Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }

    public interface IServer : IDisposable
    {
        string GetLocale();
        string[] GetSupportedLocales();
        string GetErrorText(string locale, ResultID resultId);
        event ServerShutdownEventHandler ServerShutdown;
    }

    public interface IFactory
    {
        IServer CreateInstance(URL url, ConnectData connectData);
    }

    public interface IDiscovery
    {
        string[] EnumerateHosts();
        Server[] GetAvailableServers(Specification specification);
        Server[] GetAvailableServers(Specification specification, string host, ConnectData connectData);
    }

    /// <summary>A server of any kind; its calls go to the instance that the factory made on Connect.</summary>
    public class Server : IDisposable
    {
        private readonly IFactory m_factory;
        protected IServer m_server;

        public Server(IFactory factory, URL url)
        {
            m_factory = factory;
            Url = url;
            Name = url?.Path;
        }

        public URL Url { get; }
        public string Name { get; protected set; }
        public string Locale { get; private set; }
        public bool IsConnected => m_server != null;

        public event ServerShutdownEventHandler ServerShutdown;

        public virtual void Connect(ConnectData connectData)
        {
            if (m_server != null) throw new InvalidOperationException("The server is already connected.");
            m_server = m_factory.CreateInstance(Url, connectData);
            m_server.ServerShutdown += reason =>
            {
                m_server = null;
                ServerShutdown?.Invoke(reason);
            };
            Locale = m_server.GetLocale();
        }

        public void Connect() => Connect(null);

        public virtual void Disconnect()
        {
            if (m_server == null) throw new NotConnectedException();
            m_server.Dispose();
            m_server = null;
        }

        protected T Instance<T>() where T : class => (m_server ?? throw new NotConnectedException()) as T;

        public string GetLocale() => Instance<IServer>().GetLocale();
        public string[] GetSupportedLocales() => Instance<IServer>().GetSupportedLocales();
        public string[] SupportedLocales => m_server?.GetSupportedLocales();
        public string GetErrorText(string locale, ResultID resultId) => Instance<IServer>().GetErrorText(locale, resultId);

        public virtual void Dispose()
        {
            m_server?.Dispose();
            m_server = null;
        }
    }

    public class NotConnectedException : ApplicationException
    {
        public NotConnectedException() : base("The remote server is not currently connected.") { }
    }
}

namespace Opc.Hda
{
    public class Server : Opc.Server
    {
        public Server(IFactory factory, URL url) : base(factory, url) { }
    }
}

namespace Opc.Dx
{
    public class Server : Opc.Da.Server
    {
        public Server(IFactory factory, URL url) : base(factory, url) { }
    }
}
