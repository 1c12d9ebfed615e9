/*
 * Serializable settings holder for a public DNS name, plus flags selecting whether to save it,
 * which URL sets to write and whether to register a self-signed certificate.
 */
using System;
using System.Web;

[Serializable]
public class PublicDNS
{
    public string DNS { get; set; }
    public bool SavePublicDNS { get; set; }
    public bool WriteDashboardUrls { get; set; }
    public bool WriteWebAppUrls { get; set; }
    public bool WriteMobileApiUrls { get; set; }
    public bool RegisterSelfSignedCertificate { get; set; }

    public PublicDNS() { }
}
