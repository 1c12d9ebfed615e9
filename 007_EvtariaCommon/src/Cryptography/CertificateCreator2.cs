using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Mono.Security;

namespace Evtaria.Cryptography.Certificates
{
    public class CertificateSettings
    {
        /// <summary>
        /// Distinguished name of subject and issuer, as in "CN=host.domain".
        /// </summary>
        public string Subject { get; set; }

        public DateTime ValidFrom { get; set; }

        public DateTime ValidUntil { get; set; }

        public int KeySize { get; set; }

        /// <summary>
        /// Where the key pair is kept; a new container name makes a new key.
        /// </summary>
        public CspParameters Parameters { get; set; }

        public X509ExtensionCollection Extensions { get; set; }
    }

    public static class CertificateCreator2
    {
        /// <summary>
        /// Signs the certificate with its own new key (SHA-256) and returns it with the private key.
        /// </summary>
        public static X509Certificate2 CreateSelfSignedCertificate(CertificateSettings settings)
        {
            using (var rsa = new RSACryptoServiceProvider(settings.KeySize, settings.Parameters ?? new CspParameters()))
            {
                var builder = new Mono.Security.X509.X509CertificateBuilder(3)
                {
                    SerialNumber = Guid.NewGuid().ToByteArray(),
                    IssuerName = settings.Subject,
                    SubjectName = settings.Subject,
                    NotBefore = settings.ValidFrom,
                    NotAfter = settings.ValidUntil,
                    SubjectPublicKey = rsa,
                    Hash = "SHA256"
                };

                if (settings.Extensions != null)
                {
                    foreach (X509Extension extension in settings.Extensions)
                    {
                        var asn = new ASN1(0x30);
                        asn.Add(ASN1Convert.FromOid(extension.Oid.Value));
                        if (extension.Critical)
                        {
                            asn.Add(new ASN1(0x01, new byte[] { 0xFF }));
                        }
                        asn.Add(new ASN1(0x04, extension.RawData));
                        builder.Extensions.Add(new Mono.Security.X509.X509Extension(asn));
                    }
                }

                byte[] rawCert = builder.Sign(rsa);

                // Certificate and key travel together through PKCS#12, the one way Mono joins them.
                var pkcs12 = new Mono.Security.X509.PKCS12 { Password = "" };
                pkcs12.AddCertificate(new Mono.Security.X509.X509Certificate(rawCert));
                pkcs12.AddPkcs8ShroudedKeyBag(rsa);

                X509KeyStorageFlags flags = X509KeyStorageFlags.PersistKeySet | X509KeyStorageFlags.Exportable;
                if (settings.Parameters != null && (settings.Parameters.Flags & CspProviderFlags.UseMachineKeyStore) != 0)
                {
                    flags |= X509KeyStorageFlags.MachineKeySet;
                }
                return new X509Certificate2(pkcs12.GetBytes(), "", flags);
            }
        }
    }
}
