// Stands in for the OPC UA .NET SDK's configuration assembly (Opc.Ua.Configuration), which no
// registry serves here: loads an application's configuration file. Only the elements that the OPC
// connector (098) reads are taken: the application's name and URI and the certificate stores.
using System.IO;
using System.Xml;

namespace Opc.Ua.Configuration
{
    public class ApplicationInstance
    {
        public ApplicationConfiguration LoadApplicationConfiguration(string filePath, bool silent)
        {
            if (!File.Exists(filePath))
                throw new ServiceResultException(0x80890000, "Configuration file not found: " + filePath);

            var document = new XmlDocument();
            document.Load(filePath);
            XmlElement root = document.DocumentElement;
            var security = new SecurityConfiguration
            {
                ApplicationCertificate = Store<CertificateIdentifier>(root, "ApplicationCertificate"),
                TrustedPeerCertificates = Store<CertificateTrustList>(root, "TrustedPeerCertificates"),
                TrustedIssuerCertificates = Store<CertificateTrustList>(root, "TrustedIssuerCertificates"),
                RejectedCertificateStore = Store<CertificateIdentifier>(root, "RejectedCertificateStore"),
                AutoAcceptUntrustedCertificates = Text(root, "AutoAcceptUntrustedCertificates") == "true"
            };
            var configuration = new ApplicationConfiguration
            {
                ApplicationName = Text(root, "ApplicationName"),
                ApplicationUri = Text(root, "ApplicationUri"),
                SecurityConfiguration = security
            };
            configuration.CertificateValidator.Update(configuration);
            return configuration;
        }

        private static T Store<T>(XmlElement root, string name) where T : CertificateIdentifier, new()
        {
            var element = root.SelectSingleNode("//*[local-name()='" + name + "']") as XmlElement;
            return new T
            {
                StoreType = element == null ? null : Text(element, "StoreType"),
                StorePath = element == null ? null : Text(element, "StorePath"),
                SubjectName = element == null ? null : Text(element, "SubjectName")
            };
        }

        private static string Text(XmlElement parent, string name) =>
            parent.SelectSingleNode(".//*[local-name()='" + name + "']")?.InnerText.Trim();
    }
}
