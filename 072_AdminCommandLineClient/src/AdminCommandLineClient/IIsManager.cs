/*
 * Makes IIS sites serve HTTPS with a certificate valid for a given public DNS name, and reads back
 * the certificate of a site's HTTPS binding. SetHttpsBindingInIIS first sorts the machine's
 * certificates that carry a fixed friendly name into one to reuse and others to delete. It creates
 * a self-signed certificate when none is reused and then adds or updates HTTPS bindings on the
 * chosen sites. Certificates are found by the friendly name that CreateSelfSignedCertificateForIIS
 * assigns, so later runs see those earlier ones. BaseTask writes exception text to a log file
 * beside the executable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;

namespace AdminCommandLineClient
{
    public class IISManager
    {
        /// <summary>
        /// Friendly name that marks the certificates this class creates and later searches for or
        /// deletes.
        /// </summary>
        const string EA_SELF_SIGNED_SSL_CERT_FOR_IIS_FRIENDLY_NAME = "Enterprise Alert self signed SSL certificate for IIS";
        /// <summary>
        /// Case-insensitive prefix of application pool names that selects sites when no site name
        /// is given.
        /// </summary>
        const string EA_APP_POOL = "Enterprise Alert";

        /// <summary>
        /// Sets the HTTPS binding in IIS for the given site.
        /// </summary>
        /// <param name="strPublicDns">The DNS.</param>
        /// <param name="strSite">The site.</param>
        /// <param name="bAlwaysCreateNewCert">if set to true a new Cert is always created.
        /// if set to false the first valid cert in the system cert store will be bound to the site</param>
        /// <param name="bKeepExistingBindingsAndCerts">If true no changes are applied to existing HTTPS bindings and Certificates</param>
        /// <param name="logger">The logger</param>
        public static bool SetHttpsBindingInIIS(string strPublicDns, string strSite, bool bAlwaysCreateNewCert, bool bKeepExistingBindingsAndCerts, Evtaria.Common.Logging.CTraceLogger logger)
        {
            // Certificates are gathered from both the Personal and Root stores of the local
            // machine. A certificate present in both is kept once by comparing hash strings, so it
            // is checked and deleted only once below.
            var eaCertsFriendlyNameMy = Evtaria.Common.Security.CertificateManager.FindCertsByFriendlyName(System.Security.Cryptography.X509Certificates.StoreName.My, System.Security.Cryptography.X509Certificates.StoreLocation.LocalMachine, EA_SELF_SIGNED_SSL_CERT_FOR_IIS_FRIENDLY_NAME);
            var eaCertsFriendlyNameRoot = Evtaria.Common.Security.CertificateManager.FindCertsByFriendlyName(System.Security.Cryptography.X509Certificates.StoreName.Root, System.Security.Cryptography.X509Certificates.StoreLocation.LocalMachine, EA_SELF_SIGNED_SSL_CERT_FOR_IIS_FRIENDLY_NAME);
            foreach (var cert in eaCertsFriendlyNameRoot)
            {
                if (!eaCertsFriendlyNameMy.Exists(c => c.GetCertHashString() == cert.GetCertHashString()))
                {
                    eaCertsFriendlyNameMy.Add(cert);
                }
            }

            X509Certificate2 certToUse = null;
            
            //search if there is valid cert for given public DNS in the store
            foreach (var cert in eaCertsFriendlyNameMy)
            {
                // With bAlwaysCreateNewCert false, the first certificate valid for the DNS is
                // reused. Every other certificate is removed from both stores unless
                // bKeepExistingBindingsAndCerts is set, whether it is invalid, a later valid one,
                // or any certificate when bAlwaysCreateNewCert is true.
                bool bCertValidForDns = VerifyCertificateForDomain(cert, strPublicDns);
                //take the first cert that matches the given DNS
                if (bCertValidForDns && !bAlwaysCreateNewCert && certToUse == null)
                {
                    logger.LogInfoFormat("Valid cert '{0}' for domain '{1}' in store found.", cert.Subject, strPublicDns);
                    certToUse = cert;
                    continue;
                }

                if (!bCertValidForDns)
                {
                    logger.LogInfoFormat("EA cert '{0}' in store is invalid for the given DNS '{1}'.", cert.Subject, strPublicDns);
                }

                if (!bKeepExistingBindingsAndCerts)
                {
                    // Each store removal is wrapped separately, so a failure in one store is
                    // logged as a warning and does not stop removal from the other store or the
                    // loop.
                    try
                    {
                        logger.LogInfoFormat("Deleting cert '{0}' from Personal store...", cert.Subject);
                        Evtaria.Common.Security.CertificateManager.RemoveCertFromStore(System.Security.Cryptography.X509Certificates.StoreName.My, System.Security.Cryptography.X509Certificates.StoreLocation.LocalMachine, cert.GetCertHash());
                    }
                    catch
                    {
                        logger.LogWarnFormat("Could not Delete cert '{0}' from Personal store", cert.Subject);
                    }

                    try
                    {
                        logger.LogInfoFormat("Deleting cert '{0}' from Root store...", cert.Subject);
                        Evtaria.Common.Security.CertificateManager.RemoveCertFromStore(System.Security.Cryptography.X509Certificates.StoreName.Root, System.Security.Cryptography.X509Certificates.StoreLocation.LocalMachine, cert.GetCertHash());
                    }
                    catch
                    {
                        logger.LogWarnFormat("Could not Delete cert '{0}' from Root store", cert.Subject);
                    }
                }
            }
            
            bool bCertSavedInStore = false;

            //We have no cert that matches the DNS, so new cert must be created.
            if (certToUse == null)
            {
                logger.LogInfoFormat("Creating self signed cert for domain '{0}'...", strPublicDns);
                certToUse = CreateSelfSignedCertificateForIIS(string.Format("CN={0}", strPublicDns), EA_SELF_SIGNED_SSL_CERT_FOR_IIS_FRIENDLY_NAME);
            }

            // Changes made through the ServerManager take effect only after CommitChanges, and the
            // using block disposes it on every path, including the throw for an unknown site.
            using (Microsoft.Web.Administration.ServerManager iisManager = new Microsoft.Web.Administration.ServerManager())
            {
                var sites = new List<Microsoft.Web.Administration.Site>();

                //Create new Https binding for Site, or for all Sites with EA application
                if (string.IsNullOrEmpty(strSite))
                {
                    //get all sites with EA application
                    foreach (Microsoft.Web.Administration.Site s in iisManager.Sites)
                    {
                        if (s.Applications.Any(a => a.ApplicationPoolName.StartsWith(EA_APP_POOL, StringComparison.CurrentCultureIgnoreCase)))
                        {
                            sites.Add(s);
                        }
                    }
                }
                else
                {
                    // Site names are compared ignoring case, and SingleOrDefault throws if more
                    // than one site matches that way.
                    var site = iisManager.Sites.SingleOrDefault(s => s.Name.Equals(strSite, StringComparison.CurrentCultureIgnoreCase));

                    if (site == null)
                    {
                        logger.LogErrorFormat("No valid Web Site found with name '{0}'", strSite);
                        // An unknown explicit site is logged and then thrown, so the caller gets
                        // an exception rather than false.
                        throw new ApplicationException(string.Format("No valid Web Site found with name '{0}'", strSite));
                    }

                    sites.Add(site);
                }

                bool bSitesChanged = false;

                foreach (var site in sites)
                {
                    var httpsBindings = (from b in site.Bindings where b.Protocol.Equals("https", StringComparison.CurrentCultureIgnoreCase) select b).ToList();

                    //if there already are https bindings, they must be changed depending on bAlwaysCreateNewCert parameter
                    if (httpsBindings != null && httpsBindings.Count > 0)
                    {
                        // Keeping existing bindings skips only sites that already have HTTPS. A
                        // site without any still gets a new binding below.
                        if (bKeepExistingBindingsAndCerts)
                        {
                            continue;
                        }

                        foreach (var binding in httpsBindings)
                        {
                            // With bAlwaysCreateNewCert, every HTTPS binding of every selected
                            // site gets the certificate chosen above, without checking the
                            // certificate it holds now.
                            if (bAlwaysCreateNewCert)
                            {
                                if (!bCertSavedInStore)
                                {
                                    // if no valid HTTPS Binding exists with a valid certificate, save new 
                                    // cert in machine key store and personal store, and set it in the binding.
                                    logger.LogInfoFormat("Saving cert '{0}' in Personal and Root cert store...", certToUse.Subject);
                                    Evtaria.Common.Security.CertificateManager.AddCertToStoreIfCertHashNotExists(System.Security.Cryptography.X509Certificates.StoreName.My, System.Security.Cryptography.X509Certificates.StoreLocation.LocalMachine, certToUse);
                                    Evtaria.Common.Security.CertificateManager.AddCertToStoreIfCertHashNotExists(System.Security.Cryptography.X509Certificates.StoreName.Root, System.Security.Cryptography.X509Certificates.StoreLocation.LocalMachine, certToUse);
                                }

                                logger.LogInfoFormat("Setting new cert '{0} in existing Https binding of site '{1}'...", certToUse.Subject, site.Name);
                                binding.CertificateHash = certToUse.GetCertHash();
                                binding.CertificateStoreName = "MY";
                                bSitesChanged = true;
                            }
                            else
                            {
                                // The bound certificate is looked up by hash in the store named by
                                // the binding, read case-insensitively with My passed as the
                                // default. It is replaced when it cannot be found or fails the DNS
                                // and chain check.
                                X509Certificate2 cert = null;
                                if (binding.CertificateHash != null)
                                {
                                    cert = Evtaria.Common.Security.CertificateManager.FindCertByHash(Evtaria.Common.Conversion.EnumHelper.ParseToEnum(binding.CertificateStoreName, true, StoreName.My), StoreLocation.LocalMachine, binding.CertificateHash);
                                }

                                if (cert == null || !VerifyCertificateForDomain(cert, strPublicDns))
                                {
                                    if (cert != null)
                                    {
                                        logger.LogInfoFormat("Existing cert '{0}' used in Https binding of site '{1}' is invalid for the given DNS '{2}'.", cert.Subject, site.Name, strPublicDns);
                                    }

                                    if (!bCertSavedInStore)
                                    {
                                        // if no valid HTTPS Binding exists with a valid certificate, save new 
                                        // cert in machine key store and personal store, and set it in the binding.
                                        logger.LogInfoFormat("Saving cert '{0}' in Personal and Root cert store...", certToUse.Subject);
                                        Evtaria.Common.Security.CertificateManager.AddCertToStoreIfCertHashNotExists(System.Security.Cryptography.X509Certificates.StoreName.My, System.Security.Cryptography.X509Certificates.StoreLocation.LocalMachine, certToUse);
                                        Evtaria.Common.Security.CertificateManager.AddCertToStoreIfCertHashNotExists(System.Security.Cryptography.X509Certificates.StoreName.Root, System.Security.Cryptography.X509Certificates.StoreLocation.LocalMachine, certToUse);
                                    }

                                    logger.LogInfoFormat("Setting new cert '{0} in existing Https binding of site '{1}'...",certToUse.Subject, site.Name);
                                    binding.CertificateHash = certToUse.GetCertHash();
                                    binding.CertificateStoreName = "MY";
                                    bSitesChanged = true;
                                }
                                else
                                {
                                    logger.LogInfoFormat("Used cert '{0}' in existing Https binding of site '{1}' is valid and must not be replaced.", cert.Subject, site.Name);
                                }
                            }
                        }
                    }
                    // There are no HTTPS Bindings for this Web Site yet, so add one
                    else
                    {
                        if (!bCertSavedInStore)
                        {
                            // if no valid HTTPS Binding exists or can't be created with a valid certificate, save new 
                            // cert in machine key store and personal store, and set it in the binding.
                            logger.LogInfoFormat("Saving cert '{0}' in Personal and Root cert store...", certToUse.Subject);
                            Evtaria.Common.Security.CertificateManager.AddCertToStoreIfCertHashNotExists(System.Security.Cryptography.X509Certificates.StoreName.My, System.Security.Cryptography.X509Certificates.StoreLocation.LocalMachine, certToUse);
                            Evtaria.Common.Security.CertificateManager.AddCertToStoreIfCertHashNotExists(System.Security.Cryptography.X509Certificates.StoreName.Root, System.Security.Cryptography.X509Certificates.StoreLocation.LocalMachine, certToUse);
                        }

                        logger.LogInfoFormat("Adding new Https binding with cert '{0}' to site '{1}'...", certToUse.Subject, site.Name);
                        // Binding information "*:443:" means all IP addresses, port 443 and no
                        // host header, with the certificate taken from the machine's MY store.
                        site.Bindings.Add("*:443:", certToUse.GetCertHash(), "MY");
                        bSitesChanged = true;
                    }
                }
                //If something changed, commit changes to IIS
                if (bSitesChanged)
                {
                    // Commits only when a binding was added or changed, and the returned flag
                    // tells the caller whether IIS configuration was written.
                    iisManager.CommitChanges();
                }

                return bSitesChanged;
            }
        }

        /// <summary>
        /// Verify checks the chain and validity of the certificate on this machine, so an expired
        /// or untrusted certificate fails before names are compared. The DNS name is then read from
        /// the certificate, and StringHelper.WildCardMatch compares it with the public domain.
        /// </summary>
        static bool VerifyCertificateForDomain(System.Security.Cryptography.X509Certificates.X509Certificate2 cert, string strPublicDomain)
        {
            //return true if cert can be verified and Public Domain is equal the name in certificate
            if (!cert.Verify())
            {
                return false;
            }

            if (!Evtaria.Common.Text.StringHelper.WildCardMatch(cert.GetNameInfo(System.Security.Cryptography.X509Certificates.X509NameType.DnsName, false), strPublicDomain, true))
            {
                return false;
            }

            return true;
        }

        static System.Security.Cryptography.X509Certificates.X509Certificate2 CreateSelfSignedCertificateForIIS(string strCertString, string strFriendlyName)
        {
            // A new GUID key container name gives each certificate its own key pair. It is kept in
            // the machine key store instead of a user profile, as an exchange key.
            System.Security.Cryptography.CspParameters keyPairParams = new System.Security.Cryptography.CspParameters()
            {
                KeyContainerName = Guid.NewGuid().ToString(),
                KeyNumber = (int)System.Security.Cryptography.KeyNumber.Exchange,
                Flags = System.Security.Cryptography.CspProviderFlags.UseMachineKeyStore,
            };

            // Marks the certificate as an end entity that cannot act as a CA, critical.
            X509ExtensionCollection extensions = new X509ExtensionCollection()
            {
                new X509BasicConstraintsExtension(false, false, 0, true)
            };

            // Valid for 20 years from the current UTC time with a 2048-bit key. The friendly name
            // set below is what SetHttpsBindingInIIS later searches by.
            var cert = Evtaria.Cryptography.Certificates.CertificateCreator2.CreateSelfSignedCertificate(new Evtaria.Cryptography.Certificates.CertificateSettings()
            {
                Subject = strCertString,
                ValidFrom = DateTime.UtcNow,
                ValidUntil = DateTime.UtcNow.AddYears(20),
                KeySize = 2048,
                Parameters = keyPairParams,
                Extensions = extensions
            });

            cert.FriendlyName = strFriendlyName;

            return cert;
        }

        /// <summary>
        /// Throws ApplicationException when the site is missing, has no HTTPS binding, or its
        /// binding has no certificate that can be found. A null result is therefore never returned.
        /// </summary>
        internal static X509Certificate2 GetCertificateOfHttpsBinding(string strSite, Evtaria.Common.Logging.CTraceLogger logger)
        {
            using (Microsoft.Web.Administration.ServerManager iisManager = new Microsoft.Web.Administration.ServerManager())
            {
                logger.LogDebugFormat("Opening Site '{0}' in IIS Manager...", strSite);
                var site = iisManager.Sites.SingleOrDefault(s => s.Name.Equals(strSite, StringComparison.CurrentCultureIgnoreCase));

                if (site == null)
                {
                    throw new ApplicationException(string.Format("No valid Web Site found with name '{0}'", strSite));
                }

                logger.LogDebugFormat("Looking for Https bindings in Site '{0}'...", strSite);
                var httpsBindings = (from b in site.Bindings where b.Protocol.Equals("https", StringComparison.CurrentCultureIgnoreCase) select b).ToList();
                if (httpsBindings == null || httpsBindings.Count < 1)
                {
                    throw new ApplicationException(string.Format("No Https Binding in Web Site with name '{0}' found.", strSite));
                }

                logger.LogDebugFormat("{0} Https binding(s) in Site '{1}' found.", httpsBindings.Count, strSite);
                // When several HTTPS bindings exist, the one on port 443 is preferred. Otherwise
                // the first in the site's binding order is used.
                var httpsBinding = httpsBindings.FirstOrDefault(b => b.EndPoint.Port == 443);
                if (httpsBinding == null)
                {
                    //Fallback: just take the first one in list
                    httpsBinding = httpsBindings.First();
                }

                logger.LogDebugFormat("Loading certificate used in binding with port {0}...", httpsBinding.EndPoint.Port);
                X509Certificate2 cert = null;
                if (httpsBinding.CertificateHash != null)
                {
                    // Searches the local machine store named by the binding, read
                    // case-insensitively with My passed as the default, for the binding's
                    // certificate hash.
                    cert = Evtaria.Common.Security.CertificateManager.FindCertByHash(Evtaria.Common.Conversion.EnumHelper.ParseToEnum(httpsBinding.CertificateStoreName, true, System.Security.Cryptography.X509Certificates.StoreName.My), System.Security.Cryptography.X509Certificates.StoreLocation.LocalMachine, httpsBinding.CertificateHash);
                }

                if (cert == null)
                {
                    throw new ApplicationException(string.Format("No certificate in Https Binding of Web Site with name '{0}' found.", strSite));
                }

                return cert;
            }
        }
    }

    /// <summary>
    /// Base of the task classes, providing the shared error logging used by their catch blocks.
    /// </summary>
    class BaseTask
    {
        /// <summary>
        /// Appends "Error: " plus the exception text to AdminCommandLineClient.log next to the
        /// executing assembly, as UTF-8. The same string is returned for the caller's message, and
        /// a failure to write the log is swallowed so the original error is still reported.
        /// </summary>
        public static string LogException(Exception ex)
        {
            string strLogFilePath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "/" + "AdminCommandLineClient.log";

            string strErrorMessage = "Error: " + Evtaria.Common.ExceptionHandling.ExceptionHelper.GetExceptionAsText(ex);
            try
            {
                // Write log with full ex message
                using (System.IO.StreamWriter sw = new System.IO.StreamWriter(strLogFilePath, true, System.Text.Encoding.UTF8))
                {
                    sw.WriteLine(strErrorMessage);
                }
            }
            catch { }

            return strErrorMessage;
        }
    }
}
