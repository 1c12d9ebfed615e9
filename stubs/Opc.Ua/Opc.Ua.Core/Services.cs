// Stands in for the OPC UA .NET SDK's core assembly (see Types.cs): monitoring filters, the
// notification types, endpoints, the application configuration and its certificates, and the
// binary decoder that the connector uses for an alarm's associated value.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace Opc.Ua
{
    public abstract class MonitoringFilter { }

    public class DataChangeFilter : MonitoringFilter
    {
        public DataChangeTrigger Trigger { get; set; }
        public uint DeadbandType { get; set; }
        public double DeadbandValue { get; set; }
    }

    /// <summary>A field of an event: the type it is declared on and its browse path below it.</summary>
    public class SimpleAttributeOperand
    {
        public SimpleAttributeOperand(NodeId typeDefinitionId, IList<QualifiedName> browsePath)
        {
            TypeDefinitionId = typeDefinitionId;
            BrowsePath = browsePath.ToList();
        }

        public NodeId TypeDefinitionId { get; }
        public List<QualifiedName> BrowsePath { get; }

        /// <summary>The browse path, e.g. "/Severity" or "/EnabledState/Id".</summary>
        public override string ToString() => "/" + string.Join("/", BrowsePath);
    }

    public class SimpleAttributeOperandCollection : List<SimpleAttributeOperand> { }

    public class LiteralOperand
    {
        public Variant Value { get; set; }
        public override string ToString() => Value.ToString();
    }

    public class ContentFilterElement
    {
        public FilterOperator FilterOperator { get; set; }
        public List<object> FilterOperands { get; } = new List<object>();
        public override string ToString() => FilterOperator + "(" + string.Join(", ", FilterOperands) + ")";
    }

    public class ContentFilter
    {
        public List<ContentFilterElement> Elements { get; } = new List<ContentFilterElement>();

        public ContentFilterElement Push(FilterOperator op, params object[] operands)
        {
            var element = new ContentFilterElement { FilterOperator = op };
            element.FilterOperands.AddRange(operands);
            Elements.Add(element);
            return element;
        }

        /// <summary>The event type ids that an OfType element names; empty when none does.</summary>
        public IEnumerable<NodeId> OfTypes =>
            Elements.Where(e => e.FilterOperator == FilterOperator.OfType).SelectMany(e => e.FilterOperands.OfType<LiteralOperand>()).Select(o => o.Value.Value as NodeId);

        public override string ToString() => string.Join(" ", Elements);
    }

    public class EventFilter : MonitoringFilter
    {
        public SimpleAttributeOperandCollection SelectClauses { get; set; } = new SimpleAttributeOperandCollection();
        public ContentFilter WhereClause { get; set; } = new ContentFilter();
    }

    public class MonitoredItemNotification
    {
        public uint ClientHandle { get; set; }
        public DataValue Value { get; set; }
    }

    public class EventFieldList
    {
        public uint ClientHandle { get; set; }
        public List<Variant> EventFields { get; } = new List<Variant>();
    }

    public class DataChangeNotification
    {
        public List<MonitoredItemNotification> MonitoredItems { get; } = new List<MonitoredItemNotification>();
    }

    public class NotificationMessage
    {
        public List<object> NotificationData { get; } = new List<object>();

        public IList<MonitoredItemNotification> GetDataChanges(bool reverse)
        {
            var changes = NotificationData.OfType<DataChangeNotification>().SelectMany(n => n.MonitoredItems).ToList();
            if (reverse) changes.Reverse();
            return changes;
        }
    }

    public class EndpointDescription
    {
        public string EndpointUrl { get; set; }
        public MessageSecurityMode SecurityMode { get; set; }
        public string SecurityPolicyUri { get; set; }
        public byte SecurityLevel { get; set; }
        public byte[] ServerCertificate { get; set; }
    }

    public class EndpointDescriptionCollection : List<EndpointDescription> { }

    public class EndpointConfiguration
    {
        public int OperationTimeout { get; set; } = 120000;
        public static EndpointConfiguration Create() => new EndpointConfiguration();
    }

    public class ConfiguredEndpointCollection : List<ConfiguredEndpoint> { }

    public class ConfiguredEndpoint
    {
        public ConfiguredEndpoint(ConfiguredEndpointCollection collection, EndpointDescription description, EndpointConfiguration configuration)
        {
            Description = description;
            Configuration = configuration ?? EndpointConfiguration.Create();
        }

        public EndpointDescription Description { get; }
        public EndpointConfiguration Configuration { get; }
        public Uri EndpointUrl => Utils.ParseUri(Description.EndpointUrl);
    }

    public interface IUserIdentity
    {
        string DisplayName { get; }
    }

    public class UserIdentity : IUserIdentity
    {
        public UserIdentity() { DisplayName = "Anonymous"; }
        public UserIdentity(string username, string password) { DisplayName = username; Password = password; }
        public string DisplayName { get; }
        internal string Password { get; }

        /// <summary>The token the channel sends when the session is activated.</summary>
        public static string GetToken(IUserIdentity identity) =>
            identity is UserIdentity user && user.Password != null ? user.DisplayName + ":" + user.Password : "";
    }

    [Flags]
    public enum CertificateValidationOptions { Default = 0, SuppressCertificateExpired = 1, SuppressHostNameInvalid = 2 }

    public class CertificateIdentifier
    {
        public string StoreType { get; set; }
        public string StorePath { get; set; }
        public string SubjectName { get; set; }
        public X509Certificate2 Certificate { get; set; }
        public CertificateValidationOptions ValidationOptions { get; set; }
    }

    public class CertificateTrustList : CertificateIdentifier
    {
        public List<X509Certificate2> TrustedCertificates { get; } = new List<X509Certificate2>();
    }

    public class SecurityConfiguration
    {
        public CertificateIdentifier ApplicationCertificate { get; set; } = new CertificateIdentifier();
        public CertificateTrustList TrustedPeerCertificates { get; set; } = new CertificateTrustList();
        public CertificateTrustList TrustedIssuerCertificates { get; set; } = new CertificateTrustList();
        public CertificateIdentifier RejectedCertificateStore { get; set; } = new CertificateIdentifier();
        public bool AutoAcceptUntrustedCertificates { get; set; }
    }

    /// <summary>Accepts a server certificate when it is trusted or untrusted ones are accepted.</summary>
    public class CertificateValidator
    {
        private readonly HashSet<string> m_trusted = new HashSet<string>();
        private bool m_autoAccept;

        public void Update(ApplicationConfiguration configuration)
        {
            m_trusted.Clear();
            foreach (var cert in configuration.SecurityConfiguration.TrustedPeerCertificates.TrustedCertificates)
                m_trusted.Add(cert.Thumbprint);
            m_autoAccept = configuration.SecurityConfiguration.AutoAcceptUntrustedCertificates;
        }

        public void Validate(X509Certificate2 certificate)
        {
            if (!m_autoAccept && !m_trusted.Contains(certificate.Thumbprint))
                throw new ServiceResultException(StatusCodes.BadCertificateUntrusted, "Certificate is not trusted.");
        }
    }

    public class ApplicationConfiguration
    {
        public string ApplicationName { get; set; }
        public string ApplicationUri { get; set; }
        public SecurityConfiguration SecurityConfiguration { get; set; } = new SecurityConfiguration();
        public CertificateValidator CertificateValidator { get; } = new CertificateValidator();
    }

    public static class CertificateFactory
    {
        /// <summary>A self-signed certificate with its private key, valid from yesterday on.</summary>
        public static X509Certificate2 CreateCertificate(string applicationUri, string applicationName, string subjectName, IList<string> domainNames, ushort keySize, ushort lifetimeInMonths)
        {
            var key = new RSACryptoServiceProvider(keySize);
            string subject = subjectName.Contains("=") ? subjectName : "CN=" + subjectName;
            var builder = new Mono.Security.X509.X509CertificateBuilder(3)
            {
                SerialNumber = Guid.NewGuid().ToByteArray(),
                IssuerName = subject,
                SubjectName = subject,
                NotBefore = DateTime.UtcNow.AddDays(-1),
                NotAfter = DateTime.UtcNow.AddMonths(lifetimeInMonths),
                SubjectPublicKey = key
            };
            var pfx = new Mono.Security.X509.PKCS12 { Password = "" };
            pfx.AddCertificate(new Mono.Security.X509.X509Certificate(builder.Sign(key)));
            pfx.AddPkcs8ShroudedKeyBag(key);
            return new X509Certificate2(pfx.GetBytes(), "", X509KeyStorageFlags.Exportable);
        }
    }

    public class ServiceMessageContext
    {
        public static ServiceMessageContext GlobalContext { get; } = new ServiceMessageContext();
    }

    /// <summary>Reads the UA binary encoding: little-endian numbers, strings as length and UTF-8.</summary>
    public class BinaryDecoder
    {
        private readonly BinaryReader m_reader;

        public BinaryDecoder(byte[] buffer, ServiceMessageContext context) { m_reader = new BinaryReader(new MemoryStream(buffer)); }

        public bool ReadBoolean(string fieldName) => m_reader.ReadByte() != 0;
        public sbyte ReadSByte(string fieldName) => m_reader.ReadSByte();
        public byte ReadByte(string fieldName) => m_reader.ReadByte();
        public short ReadInt16(string fieldName) => m_reader.ReadInt16();
        public ushort ReadUInt16(string fieldName) => m_reader.ReadUInt16();
        public int ReadInt32(string fieldName) => m_reader.ReadInt32();
        public uint ReadUInt32(string fieldName) => m_reader.ReadUInt32();
        public float ReadFloat(string fieldName) => m_reader.ReadSingle();
        public double ReadDouble(string fieldName) => m_reader.ReadDouble();

        public string ReadString(string fieldName)
        {
            int length = m_reader.ReadInt32();
            return length < 0 ? null : Encoding.UTF8.GetString(m_reader.ReadBytes(length));
        }
    }

    public static class Utils
    {
        public const string UriSchemeOpcTcp = "opc.tcp";

        public static Uri ParseUri(string uri) => Uri.TryCreate(uri, UriKind.Absolute, out Uri result) ? result : null;

        public static string Format(string text, params object[] args) => string.Format(CultureInfo.InvariantCulture, text, args);
    }
}

namespace Opc.Ua
{
    /// <summary>Asks a server's discovery service for its endpoints.</summary>
    public class DiscoveryClient : IDisposable
    {
        private readonly Bindings.UaTcpChannel m_channel;

        private DiscoveryClient(Bindings.UaTcpChannel channel) { m_channel = channel; }

        public static DiscoveryClient Create(Uri discoveryUrl, EndpointConfiguration configuration) =>
            new DiscoveryClient(Bindings.UaTcpChannel.Open(discoveryUrl, configuration.OperationTimeout));

        /// <summary>Each endpoint comes as four fields: URL, security mode, security level, certificate.</summary>
        public EndpointDescriptionCollection GetEndpoints(IList<string> profileUris)
        {
            string[] fields = m_channel.Call("ENDPOINTS");
            var endpoints = new EndpointDescriptionCollection();
            for (int i = 0; i + 3 < fields.Length; i += 4)
                endpoints.Add(new EndpointDescription
                {
                    EndpointUrl = fields[i],
                    SecurityMode = (MessageSecurityMode)Enum.Parse(typeof(MessageSecurityMode), fields[i + 1]),
                    SecurityLevel = byte.Parse(fields[i + 2], CultureInfo.InvariantCulture),
                    ServerCertificate = Convert.FromBase64String(fields[i + 3])
                });
            return endpoints;
        }

        public void Dispose() => m_channel.Dispose();
    }
}
