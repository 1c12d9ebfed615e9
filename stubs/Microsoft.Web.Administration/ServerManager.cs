// Plain stand-in for Microsoft.Web.Administration (the IIS configuration API, not served by
// NuGet). There is no IIS on this machine, so the server manager knows no web sites and has
// nothing to commit.
using System;
using System.Collections.Generic;
using System.Net;

namespace Microsoft.Web.Administration
{
    public partial class ServerManager : IDisposable
    {
        private readonly SiteCollection m_sites = new SiteCollection();

        public SiteCollection Sites
        {
            get { return m_sites; }
        }

        public void CommitChanges()
        {
        }

        public void Dispose()
        {
        }
    }

    public class SiteCollection : List<Site>
    {
    }

    public class Site
    {
        private readonly List<Application> m_applications = new List<Application>();
        private readonly BindingCollection m_bindings = new BindingCollection();

        public string Name { get; set; }

        public List<Application> Applications
        {
            get { return m_applications; }
        }

        public BindingCollection Bindings
        {
            get { return m_bindings; }
        }
    }

    public class Application
    {
        private readonly List<VirtualDirectory> m_virtualDirectories = new List<VirtualDirectory>();

        public string ApplicationPoolName { get; set; }

        public string Path { get; set; }

        public List<VirtualDirectory> VirtualDirectories
        {
            get { return m_virtualDirectories; }
        }
    }

    public class VirtualDirectory
    {
        public string Path { get; set; }

        public string PhysicalPath { get; set; }
    }

    public class BindingCollection : List<Binding>
    {
        /// <summary>
        /// bindingInformation is "address:port:host header", as in "*:443:".
        /// </summary>
        public Binding Add(string bindingInformation, byte[] certificateHash, string certificateStoreName)
        {
            string[] parts = bindingInformation.Split(':');
            IPAddress address = parts[0] == "*" ? IPAddress.Any : IPAddress.Parse(parts[0]);
            var binding = new Binding
            {
                Protocol = "https",
                EndPoint = new IPEndPoint(address, int.Parse(parts[1])),
                CertificateHash = certificateHash,
                CertificateStoreName = certificateStoreName,
                Host = parts.Length > 2 ? parts[2] : ""
            };
            Add(binding);
            return binding;
        }
    }

    public class Binding
    {
        public string Protocol { get; set; }

        public IPEndPoint EndPoint { get; set; }

        public byte[] CertificateHash { get; set; }

        public string CertificateStoreName { get; set; }

        /// <summary>
        /// The host header of the binding; empty for a binding to every host name.
        /// </summary>
        public string Host { get; set; }
    }
}
