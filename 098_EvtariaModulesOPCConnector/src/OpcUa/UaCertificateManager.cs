/*
 * Prepares the OPC UA client's application certificate and its trust in the server certificate
 * before a connection is made. Initialize first creates the certificate folders. It then either
 * looks up a named client certificate that has a private key, or loads or creates a self-signed
 * one, and writes the result into the shared ApplicationConfiguration. It can also trust the
 * supplied server certificate. The storage helpers choose between an X509 keystore layout and a
 * directory layout, where directories keep private-key PFX files under "private" and public
 * certificates under "certs". The instruction methods read the flags that Initialize sets, so they
 * return empty text until Initialize has run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using Evtaria.Common.Conversion;
using Evtaria.Common.Logging;
using Evtaria.Common.Resources;
using Evtaria.Common.Security;

namespace Evtaria.Modules.OPCConnector.OpcUa
{
    using Opc.Ua;

    internal class UaCertificateManager
    {
        /// <summary>
        /// Keystore path in Location\StoreName form. In directory mode it is split into a
        /// StoreLocation and a store name and read as an extra source of client certificates.
        /// </summary>
        internal const string DEFAULT_CLIENT_CERTIFICATES_STORE = @"LocalMachine\OPC UA Client Certificates";
        internal const string DEFAULT_CERTIFICATE_STORES_FOLDER = @"CertificateStores";
        internal const string DEFAULT_CLIENT_CERTIFICATES_FOLDER = @"Client Certificates";
        internal const string DEFAULT_SERVER_CERTIFICATES_FOLDER = @"Trusted Server Certificates";
        internal const string DEFAULT_CLIENT_CERTIFICATE_CN = @"CN = EnterpriseAlert";
        /// <summary>
        /// File name of the self-signed PFX, kept in the private subfolder of the client
        /// certificate folder.
        /// </summary>
        internal const string DEFAULT_CLIENT_CERTIFICATE_FILENAME_PFX = @"OPC@EnterpriseAlert (Self signed).pfx";
        internal const string DEFAULT_CLIENT_CERTIFICATE_FILENAME_CER = @"OPC@EnterpriseAlert (Self signed).der";

        /// <summary>
        /// Shared configuration object. Initialize writes the chosen certificate and trust settings
        /// into it, and every lookup reads its store types and paths from it. When it is null,
        /// ClientCertificate returns the stored value and the instruction methods return empty
        /// text.
        /// </summary>
        private ApplicationConfiguration AppConfig;

        /// <summary>
        /// Rebuilt from the main module's base directory on every access. The client and server
        /// default folders below are subfolders of this path, so all defaults follow that
        /// directory.
        /// </summary>
        private static string DefaultCertificateStoresFolderPath
        {
            get { return Path.Combine(OPCConnectorMainModule.MainModule.BaseDirectory, DEFAULT_CERTIFICATE_STORES_FOLDER); }
        }

        private static string DefaultClientCertificatesFolderPath
        {
            get { return Path.Combine(DefaultCertificateStoresFolderPath, DEFAULT_CLIENT_CERTIFICATES_FOLDER); }
        }

        private static string DefaultServerCertificatesFolderPath
        {
            get { return Path.Combine(DefaultCertificateStoresFolderPath, DEFAULT_SERVER_CERTIFICATES_FOLDER); }
        }

        private CTraceLogger Logger { get; set; }

        private bool UseSecurity { get; set; }

        private bool AllowUntrustedServerCertificate { get; set; }

        private string _ClientCertificate = null;
        /// <summary>
        /// Name of the client certificate to use, matched against the names built by
        /// GetCertificateName.
        /// </summary>
        public string ClientCertificate
        {
            get
            {
                // Without a configuration nothing can be enumerated, so the value set last is
                // returned unchanged.
                if (AppConfig == null)
                    return _ClientCertificate;
                // Every read enumerates the installed certificates again, and this can create a
                // self-signed certificate when none is installed; a null result (enumeration
                // failed) leaves the stored name untouched.
                string[] strCerts = GetInstalledClientCertificateNames(AppConfig);
                if ((strCerts != null) && (strCerts.Length > 0))
                {
                    // An empty or no-longer-installed name is replaced by the first installed one;
                    // for example, a stored "Old" with installed names ["A", "B"] becomes "A".
                    if (String.IsNullOrEmpty(_ClientCertificate) || !strCerts.Contains(_ClientCertificate))
                    {
                        _ClientCertificate = strCerts[0];
                    }
                }
                return _ClientCertificate;
            }
            set
            {
                _ClientCertificate = value;
            }
        }

        /// <summary>
        /// Only stores the configuration. Initialize must run before the application certificate or
        /// the security flags are set.
        /// </summary>
        public UaCertificateManager(ApplicationConfiguration appConfig)
        {
            AppConfig = appConfig;
        }

        public void Initialize(CTraceLogger logger, bool useSecurity, bool allowUntrustedServerCert, byte[] serverCert)
        {
            Logger = logger;
            UseSecurity = useSecurity;
            AllowUntrustedServerCertificate = allowUntrustedServerCert;

            // Folders are created first so that later lookups and exports find their subfolders.
            // Any failure here is ignored and the remaining steps still run.
            try
            {
                CreateCertificateFolders(AppConfig);
            }
            catch
            {
            }

            if (UseSecurity)
            {
                Logger.LogInfoFormat("Security mode is enabled. Using configured application certificate {0}...", ClientCertificate);

                // Reading ClientCertificate here may change the stored name. The lookup matches
                // the same display names that GetInstalledClientCertificateNames produces, and it
                // yields null when no installed certificate with a private key has that name.
                X509Certificate2 cert = GetClientCertificateByName(AppConfig, ClientCertificate);

                AppConfig.SecurityConfiguration.ApplicationCertificate.Certificate = cert;
                // The flag is combined with |= so that validation options already in the
                // configuration are kept.
                AppConfig.SecurityConfiguration.ApplicationCertificate.ValidationOptions |= CertificateValidationOptions.SuppressHostNameInvalid;

                try
                {
                    // Passing true keeps an existing .der export. Export failures are only logged
                    // as warnings, so setup continues.
                    ExportClientCertificateToFile(AppConfig, cert, true);
                }
                catch (Exception exc)
                {
                    Logger.LogWarn(Logger.FormatExceptionLogString(exc));
                }
            }
            else
            {
                Logger.LogInfoFormat("Security mode is disabled. Using self signed application certificate {0}...", DEFAULT_CLIENT_CERTIFICATE_FILENAME_PFX);

                // Reuses the stored self-signed PFX while it is still valid; otherwise a new one
                // is generated and saved. In this branch auto-accept is switched on whatever
                // AllowUntrustedServerCertificate says.
                X509Certificate2 cert = LoadOrCreateSelfSignedClientCertificate(AppConfig);

                AppConfig.SecurityConfiguration.ApplicationCertificate.Certificate = cert;
                AppConfig.SecurityConfiguration.AutoAcceptUntrustedCertificates = true;
            }

            // Runs when security is off or untrusted servers are allowed. The raw server
            // certificate bytes are added to the trusted peer list and auto-accept is set, and
            // Update makes the validator read the changed configuration again.
            if (!UseSecurity || AllowUntrustedServerCertificate)
            {
                X509Certificate2 serverCertificate = new X509Certificate2(serverCert);
                AppConfig.SecurityConfiguration.TrustedPeerCertificates.TrustedCertificates.Add(serverCertificate);
                AppConfig.SecurityConfiguration.AutoAcceptUntrustedCertificates = true;
                AppConfig.CertificateValidator.Update(AppConfig);
                Logger.LogInfo("Accepting any Server certificate.");
            }
        }

        /// <summary>
        /// Returns &lt;folder&gt;\private and creates it if it is missing; PFX files that hold
        /// private keys live here. CreateCertificateFolders calls this only for that side effect of
        /// creating the folder.
        /// </summary>
        private static string GetCertificateFolderPathPfx(string strCertificatesFolder)
        {
            string certificateFolderPath = Path.Combine(strCertificatesFolder, "private"/*Store type*/);
            Evtaria.Common.IO.IOHelper.CreateDirectory(certificateFolderPath);

            return certificateFolderPath;
        }

        /// <summary>
        /// Returns &lt;folder&gt;\certs and creates it if it is missing. Public .der copies are
        /// written here and searched here by name.
        /// </summary>
        private static string GetCertificateFolderPathCer(string strCertificatesFolder)
        {
            string certificateFolderPath = Path.Combine(strCertificatesFolder, "certs");
            Evtaria.Common.IO.IOHelper.CreateDirectory(certificateFolderPath);

            return certificateFolderPath;
        }

        /// <summary>
        /// Returns empty text when there is no configuration or security is off. For a keystore it
        /// names the store path. For a directory it tries to point at the exact certificate file.
        /// </summary>
        public string GetClientCertificateInstallInstructions()
        {
            if (AppConfig == null)
                return "";
            if (!UseSecurity)
            {
                return "";
            }

            string path;
            bool isKeyStore;
            GetClientCertificateStorageLocation(AppConfig, out path, out isKeyStore);

            if (isKeyStore)
            {
                return String.Format("Please export the client certificate '{0}' from the windows keystore (path='{1}') and install it in the trusted certificates folder of your OPC server.",
                    ClientCertificate, path);
            }
            else
            {
                // Searches the certs subfolder for a file whose certificate name equals
                // ClientCertificate. Null means there is no match, and the folder path is shown
                // instead.
                string certificateFile = GetCertificateFilePathByName(GetCertificateFolderPathCer(path), ClientCertificate);
                if (String.IsNullOrEmpty(certificateFile))
                {
                    certificateFile = path;
                }

                return String.Format("Please copy the client certificate from '{0}' and install it in the trusted certificates folder of your OPC server.", certificateFile);
            }
        }

        /// <summary>
        /// Returns empty text when the server certificate needs no manual trust: when there is no
        /// configuration, when security is off, or when Initialize already added and auto-accepts
        /// it.
        /// </summary>
        public string GetServerCertificateInstallInstructions()
        {
            if (AppConfig == null)
                return "";
            if (!UseSecurity || AllowUntrustedServerCertificate)
            {
                return "";
            }

            string path;
            bool isKeyStore;
            GetServerCertificateStorageLocation(AppConfig, out path, out isKeyStore);

            if (isKeyStore)
            {
                return String.Format("Please import the certificate of your OPC Server into the windows keystore (path='{0}').", path);
            }
            else
                return String.Format("Please copy the certificate of your OPC Server into the windows folder '{0}'.", GetCertificateFolderPathCer(path));
        }

        /// <summary>
        /// Collects client certificates that have a private key, searching files with the pattern
        /// "*" + strExtension, for example "*.pfx". In keystore mode it reads the configured X509
        /// store and then the private subfolder of the default client folder. In directory mode it
        /// reads the configured StorePath and then the default keystore. Errors are reported
        /// through the main module, and the method returns whatever it has collected so far.
        /// </summary>
        private static List<X509Certificate2> GetInstalledClientCertificates(ApplicationConfiguration appConfig, string strExtension = ".pfx")
        {
            List<X509Certificate2> installedCertificates = new List<X509Certificate2>();

            string strClientCertificateStorageLocation;
            bool bIsKeyStore;
            GetClientCertificateStorageLocation(appConfig, out strClientCertificateStorageLocation, out bIsKeyStore);

            if (bIsKeyStore)
            {
                if (!String.IsNullOrEmpty(strClientCertificateStorageLocation))
                {
                    // Splits into at most two parts on the directory separator. "LocalMachine\My"
                    // gives the location LocalMachine and the store "My"; a single segment such as
                    // "My" keeps LocalMachine and becomes the store name.
                    string[] strStorePathArr = strClientCertificateStorageLocation.Split(new char[] { Path.DirectorySeparatorChar }, 2, StringSplitOptions.RemoveEmptyEntries);
                    StoreLocation storeLocation = StoreLocation.LocalMachine;
                    string strStoreName = strStorePathArr[0];
                    if (strStorePathArr.Length > 1)
                    {
                        storeLocation = EnumHelper.ParseToEnum(strStorePathArr[0], StoreLocation.LocalMachine);
                        strStoreName = strStorePathArr[1];
                    }

                    try
                    {
                        foreach (X509Certificate2 cert in CertificateManager.GetCertificatesInStore(storeLocation, strStoreName))
                        {
                            // Only certificates with a private key can act as the application
                            // certificate. A certificate whose thumbprint is already listed,
                            // compared ignoring case, is skipped so it is not offered twice.
                            if (cert.HasPrivateKey)
                                if (!installedCertificates.Exists(c => c.Thumbprint.Equals(cert.Thumbprint, StringComparison.CurrentCultureIgnoreCase)))
                                {
                                    installedCertificates.Add(cert);
                                }
                        }
                    }
                    catch (System.Security.Cryptography.CryptographicException e)
                    {
                        // A missing store is recognised by its message text and only logged; other
                        // cryptographic errors go through the module's exception handling. In both
                        // cases the folder scan below still runs.
                        if (!e.Message.Contains("The system cannot find the file specified"))
                        {
                            OPCConnectorMainModule.MainModule.HandleException(e, ExceptionLevel.Error, ExceptionFlags.None, null);
                        }
                        else
                        {
                            OPCConnectorMainModule.MainModule.Logger.LogErrorFormat("Could not load application certificates from store {0}. Store not found.", strClientCertificateStorageLocation);
                        }
                    }
                    catch (Exception exc)
                    {
                        OPCConnectorMainModule.MainModule.HandleException(exc, ExceptionLevel.Error, ExceptionFlags.None, null);
                    }
                }

                // The default client folder is always searched in keystore mode.
                // LoadOrCreateSelfSignedClientCertificate writes there when the configuration is a
                // keystore, so its self-signed PFX shows up in this list.
                string strCertificateFolderPath = GetCertificateFolderPathPfx(DefaultClientCertificatesFolderPath);

                foreach (X509Certificate2 cert in CertificateManager.GetCertificatesInFolder(strCertificateFolderPath, "*" + strExtension, X509KeyStorageFlags.Exportable))
                {
                    if (cert.HasPrivateKey)
                        if (!installedCertificates.Exists(c => c.Thumbprint.Equals(cert.Thumbprint, StringComparison.CurrentCultureIgnoreCase)))
                        {
                            installedCertificates.Add(cert);
                        }
                }
            }
            else
            {
                if (!String.IsNullOrEmpty(appConfig.SecurityConfiguration.ApplicationCertificate.StorePath))
                {
                    if (Directory.Exists(appConfig.SecurityConfiguration.ApplicationCertificate.StorePath))
                    {
                        // Scans StorePath itself rather than its private subfolder, and adds
                        // certificates without a thumbprint check. The keystore entries read below
                        // are then checked for duplicates against these.
                        foreach (X509Certificate2 cert in CertificateManager.GetCertificatesInFolder(appConfig.SecurityConfiguration.ApplicationCertificate.StorePath, "*" + strExtension, X509KeyStorageFlags.Exportable))
                        {
                            if (cert.HasPrivateKey)
                                installedCertificates.Add(cert);
                        }
                    }
                }


                // In directory mode the fixed default keystore is also read, and its path is
                // parsed the same way as a configured store path.
                string[] strStorePathArr = DEFAULT_CLIENT_CERTIFICATES_STORE.Split(new char[] { Path.DirectorySeparatorChar }, 2, StringSplitOptions.RemoveEmptyEntries);
                StoreLocation storeLocation = StoreLocation.LocalMachine;
                string strStoreName = strStorePathArr[0];
                if (strStorePathArr.Length > 1)
                {
                    storeLocation = EnumHelper.ParseToEnum(strStorePathArr[0], StoreLocation.LocalMachine);
                    strStoreName = strStorePathArr[1];
                }

                try
                {
                    foreach (X509Certificate2 cert in CertificateManager.GetCertificatesInStore(storeLocation, strStoreName))
                    {
                        if (cert.HasPrivateKey)
                            if (!installedCertificates.Exists(c => c.Thumbprint.Equals(cert.Thumbprint, StringComparison.CurrentCultureIgnoreCase)))
                            {
                                installedCertificates.Add(cert);
                            }
                    }
                }
                catch (System.Security.Cryptography.CryptographicException e)
                {
                    // Here a missing store is ignored without logging, unlike in the keystore
                    // branch above.
                    if (!e.Message.Contains("The system cannot find the file specified"))
                    {
                        OPCConnectorMainModule.MainModule.HandleException(e, ExceptionLevel.Error, ExceptionFlags.None, null);
                    }
                }
                catch (Exception exc)
                {
                    OPCConnectorMainModule.MainModule.HandleException(exc, ExceptionLevel.Error, ExceptionFlags.None, null);
                }
            }

            return installedCertificates;
        }

        /// <summary>
        /// Names come from GetCertificateName, the same rule GetClientCertificateByName matches
        /// against. When nothing is installed, a self-signed certificate is loaded or created, so a
        /// successful result always holds at least one name. On any failure the error is handled by
        /// the main module and null is returned.
        /// </summary>
        internal static string[] GetInstalledClientCertificateNames(ApplicationConfiguration appConfig)
        {
            try
            {
                List<X509Certificate2> installedCertificates = GetInstalledClientCertificates(appConfig, ".pfx");

                if (installedCertificates.Count == 0)
                {
                    installedCertificates.Add(LoadOrCreateSelfSignedClientCertificate(appConfig));
                }

                return installedCertificates.Select(cert => GetCertificateName(cert)).ToArray();
            }
            catch (Exception exc)
            {
                OPCConnectorMainModule.MainModule.HandleException(exc, ExceptionLevel.Error, ExceptionFlags.None, null);
                return null;
            }
        }

        /// <summary>
        /// Picks the first non-empty value in this order: friendly name, subject, issuer, then the
        /// issuer's (true) DNS, simple, email, URL and UPN names, and finally the thumbprint. For
        /// example, a certificate with no friendly name but subject "CN=Client" is named
        /// "CN=Client". Names need not be unique, so lookups by name take the first match.
        /// </summary>
        private static string GetCertificateName(X509Certificate2 cert)
        {
            string strName = cert.FriendlyName;
            if (!String.IsNullOrEmpty(strName))
                return strName;

            strName = cert.Subject;
            if (!String.IsNullOrEmpty(strName))
                return strName;

            strName = cert.Issuer;
            if (!String.IsNullOrEmpty(strName))
                return strName;

            strName = cert.GetNameInfo(X509NameType.DnsName, true);
            if (!String.IsNullOrEmpty(strName))
                return strName;

            strName = cert.GetNameInfo(X509NameType.SimpleName, true);
            if (!String.IsNullOrEmpty(strName))
                return strName;

            strName = cert.GetNameInfo(X509NameType.EmailName, true);
            if (!String.IsNullOrEmpty(strName))
                return strName;

            strName = cert.GetNameInfo(X509NameType.UrlName, true);
            if (!String.IsNullOrEmpty(strName))
                return strName;

            strName = cert.GetNameInfo(X509NameType.UpnName, true);
            if (!String.IsNullOrEmpty(strName))
                return strName;

            strName = cert.Thumbprint;
            return strName;
        }

        /// <summary>
        /// Enumerates the installed certificates again and returns the first whose display name
        /// equals strName ignoring case, or null when none matches. strName must not be null,
        /// because Equals is called on it.
        /// </summary>
        public X509Certificate2 GetClientCertificateByName(ApplicationConfiguration appConfig, string strName, string strExtension = ".pfx")
        {
            List<X509Certificate2> installedCertificates = GetInstalledClientCertificates(appConfig, strExtension);
            X509Certificate2 cert = installedCertificates.FirstOrDefault(c => strName.Equals(GetCertificateName(c), StringComparison.CurrentCultureIgnoreCase));

            return cert;
        }

        /// <summary>
        /// Opens every file in the folder as a certificate with an empty password and returns the
        /// first path whose name matches. Files that fail to load are skipped, and null means no
        /// match. Directory.GetFiles throws for a missing folder, so callers pass folders that the
        /// path helpers have just created.
        /// </summary>
        private string GetCertificateFilePathByName(string strFolderPath, string strName)
        {
            foreach (string strFilePath in Directory.GetFiles(strFolderPath))
            {
                try
                {
                    X509Certificate2 cert = new X509Certificate2(strFilePath, "");
                    if (strName.Equals(GetCertificateName(cert), StringComparison.CurrentCultureIgnoreCase))
                    {
                        return strFilePath;
                    }
                }
                catch
                {
                }
            }
            return null;
        }

        public static X509Certificate2 LoadOrCreateSelfSignedClientCertificate(ApplicationConfiguration appConfig)
        {
            string strClientCertificateStoragePath;
            bool bIsKeyStore;
            GetClientCertificateStorageLocation(appConfig, out strClientCertificateStoragePath, out bIsKeyStore);

            // A keystore configuration has no folder for files, so in that case, or when no path
            // is set, the self-signed PFX goes to the default client folder.
            if (String.IsNullOrEmpty(strClientCertificateStoragePath) || bIsKeyStore)
            {
                strClientCertificateStoragePath = DefaultClientCertificatesFolderPath;
            }

            X509Certificate2 cert = null;

            string certificateFilePath = Path.Combine(GetCertificateFolderPathPfx(strClientCertificateStoragePath), DEFAULT_CLIENT_CERTIFICATE_FILENAME_PFX);

            if (File.Exists(certificateFilePath))
            {
                cert = new X509Certificate2(certificateFilePath, "", X509KeyStorageFlags.Exportable);
                if (!cert.HasPrivateKey)
                {
                    cert = null;
                }
                // A stored certificate is discarded when it lacks a private key or when the
                // current time lies outside NotBefore..NotAfter. For example, a NotAfter one day
                // in the past makes CompareTo negative, and a new certificate is created.
                if (cert != null && (cert.NotBefore.CompareTo(DateTime.Now) > 0 || cert.NotAfter.CompareTo(DateTime.Now) < 0))
                {
                    cert = null;
                }
            }

            if (cert == null)
            {
                List<string> dnsNames = new List<string>();
                // The DNS name list is empty. The new certificate is exported as PFX with an empty
                // password, overwriting the rejected file, so the next call can reuse it.
                cert = CertificateFactory.CreateCertificate(
                    "http://opc-client.example",
                    "Enterprise Alert",
                    "Enterprise Alert OPC Client",
                    dnsNames, 2048, 60);

                File.WriteAllBytes(certificateFilePath, cert.Export(X509ContentType.Pfx, ""));
            }

            return cert;
        }

        /// <summary>
        /// Writes a public-only copy of the client certificate to the certs subfolder of a
        /// directory store; keystore configurations are left alone. The PFX file is found by the
        /// current ClientCertificate name, and the copy takes its base name, so private\Client.pfx
        /// becomes certs\Client.der. With bCheckIfFileExists an existing copy is kept. Any failure
        /// is rethrown as a ServiceResultException.
        /// </summary>
        public void ExportClientCertificateToFile(ApplicationConfiguration appConfig, X509Certificate2 cert, bool bCheckIfFileExists)
        {
            try
            {
                string strClientCertificateStoragePath;
                bool isKeyStore;
                GetClientCertificateStorageLocation(appConfig, out strClientCertificateStoragePath, out isKeyStore);

                if (String.IsNullOrEmpty(strClientCertificateStoragePath))
                {
                    strClientCertificateStoragePath = DefaultClientCertificatesFolderPath;
                }
                if (isKeyStore)
                {
                    return;
                }

                string strPfxCertificateFilePath = GetCertificateFilePathByName(GetCertificateFolderPathPfx(strClientCertificateStoragePath), ClientCertificate);
                if (String.IsNullOrEmpty(strPfxCertificateFilePath))
                {
                    // When no PFX file has that name, for example when the certificate came from
                    // the default keystore, nothing is exported.
                    return;
                }

                string strClientCertificateFileNameExtension = ".der";

                string strPfxCertificateFileName = Path.GetFileNameWithoutExtension(strPfxCertificateFilePath) +
                    strClientCertificateFileNameExtension;

                string certificateFilePath = Path.Combine(GetCertificateFolderPathCer(strClientCertificateStoragePath), strPfxCertificateFileName);

                if (bCheckIfFileExists && File.Exists(certificateFilePath))
                    return;

                // X509ContentType.Cert exports only the public certificate and never the private
                // key.
                File.WriteAllBytes(certificateFilePath, cert.Export(X509ContentType.Cert));
            }
            catch (Exception exc)
            {
                throw new ServiceResultException("Could not export client certificate to file.", exc);
            }
        }

        /// <summary>
        /// StoreType is turned into text and compared with "Directory", ignoring case. Any other
        /// value is treated as an X509 keystore, and StorePath is returned raw, possibly null or
        /// empty. For a directory, a relative StorePath is resolved against the base directory, so
        /// "pki\own" becomes &lt;base&gt;\pki\own. If that folder cannot be created, the default
        /// client folder is used instead.
        /// </summary>
        private static void GetClientCertificateStorageLocation(ApplicationConfiguration appConfig, out string strPath, out bool bIsKeyStore)
        {
            strPath = DefaultClientCertificatesFolderPath;
            bIsKeyStore = false;

            if (Utils.Format("{0}", appConfig.SecurityConfiguration.ApplicationCertificate.StoreType).Equals("Directory", StringComparison.CurrentCultureIgnoreCase))
            {
                if (!String.IsNullOrEmpty(appConfig.SecurityConfiguration.ApplicationCertificate.StorePath))
                {
                    strPath = appConfig.SecurityConfiguration.ApplicationCertificate.StorePath;
                    if (!Path.IsPathRooted(strPath))
                    {
                        strPath = Path.Combine(OPCConnectorMainModule.MainModule.BaseDirectory, strPath);
                    }

                    try
                    {
                        Evtaria.Common.IO.IOHelper.CreateDirectory(strPath);
                    }
                    catch
                    {
                        strPath = DefaultClientCertificatesFolderPath;
                    }
                }
                // Covers the default path when StorePath is empty. Creation errors are ignored, so
                // the returned folder may still not exist.
                if (!Directory.Exists(strPath))
                {
                    try
                    {
                        Evtaria.Common.IO.IOHelper.CreateDirectory(strPath);
                    }
                    catch
                    {
                    }
                }
            }
            else
            {
                bIsKeyStore = true;
                strPath = appConfig.SecurityConfiguration.ApplicationCertificate.StorePath;
            }
        }

        /// <summary>
        /// Resolves the trusted peer store in the same way; only the server installation hint uses
        /// the result.
        /// </summary>
        private static void GetServerCertificateStorageLocation(ApplicationConfiguration appConfig, out string strPath, out bool bIsKeyStore)
        {
            strPath = DefaultServerCertificatesFolderPath;
            bIsKeyStore = false;

            if (Utils.Format("{0}", appConfig.SecurityConfiguration.TrustedPeerCertificates.StoreType).Equals("Directory", StringComparison.CurrentCultureIgnoreCase))
            {
                if (!String.IsNullOrEmpty(appConfig.SecurityConfiguration.TrustedPeerCertificates.StorePath))
                {
                    strPath = appConfig.SecurityConfiguration.TrustedPeerCertificates.StorePath;
                    if (!Path.IsPathRooted(strPath))
                    {
                        strPath = Path.Combine(OPCConnectorMainModule.MainModule.BaseDirectory, strPath);
                    }

                    try
                    {
                        Evtaria.Common.IO.IOHelper.CreateDirectory(strPath);
                    }
                    catch
                    {
                        strPath = DefaultClientCertificatesFolderPath;
                    }
                }
                if (!Directory.Exists(strPath))
                {
                    try
                    {
                        Evtaria.Common.IO.IOHelper.CreateDirectory(strPath);
                    }
                    catch
                    {
                    }
                }
            }
            else
            {
                bIsKeyStore = true;
                strPath = appConfig.SecurityConfiguration.TrustedPeerCertificates.StorePath;
            }
        }

        /// <summary>
        /// Makes sure the certs subfolder exists for every directory-type trusted peer, issuer,
        /// rejected and application store, plus both default folders. The application store and the
        /// default client folder also get the private subfolder. Null or empty paths are skipped,
        /// relative ones are resolved against the base directory, and a failure for one folder is
        /// ignored so the others are still created.
        /// </summary>
        public void CreateCertificateFolders(ApplicationConfiguration appConfig)
        {
            List<string> trustedPeerCertificatesPaths = new List<string>();
            List<string> applicationCertificatesPaths = new List<string>();

            if (Utils.Format("{0}", appConfig.SecurityConfiguration.TrustedPeerCertificates.StoreType).Equals("Directory", StringComparison.CurrentCultureIgnoreCase))
            {
                trustedPeerCertificatesPaths.Add(appConfig.SecurityConfiguration.TrustedPeerCertificates.StorePath);
            }
            if (Utils.Format("{0}", appConfig.SecurityConfiguration.TrustedIssuerCertificates.StoreType).Equals("Directory", StringComparison.CurrentCultureIgnoreCase))
            {
                trustedPeerCertificatesPaths.Add(appConfig.SecurityConfiguration.TrustedIssuerCertificates.StorePath);
            }
            if (Utils.Format("{0}", appConfig.SecurityConfiguration.RejectedCertificateStore.StoreType).Equals("Directory", StringComparison.CurrentCultureIgnoreCase))
            {
                trustedPeerCertificatesPaths.Add(appConfig.SecurityConfiguration.RejectedCertificateStore.StorePath);
            }
            if (Utils.Format("{0}", appConfig.SecurityConfiguration.ApplicationCertificate.StoreType).Equals("Directory", StringComparison.CurrentCultureIgnoreCase))
            {
                trustedPeerCertificatesPaths.Add(appConfig.SecurityConfiguration.ApplicationCertificate.StorePath);
                applicationCertificatesPaths.Add(appConfig.SecurityConfiguration.ApplicationCertificate.StorePath);
            }

            // The defaults are added unconditionally, so self-signed certificates and exported
            // copies always have folders to go to.
            trustedPeerCertificatesPaths.Add(DefaultClientCertificatesFolderPath);
            applicationCertificatesPaths.Add(DefaultClientCertificatesFolderPath);

            trustedPeerCertificatesPaths.Add(DefaultServerCertificatesFolderPath);

            foreach (string strFolderPath in trustedPeerCertificatesPaths)
            {
                if (String.IsNullOrEmpty(strFolderPath))
                    continue;
                string strFullFolderPath = strFolderPath;
                if (!Path.IsPathRooted(strFolderPath))
                {
                    strFullFolderPath = Path.Combine(OPCConnectorMainModule.MainModule.BaseDirectory, strFolderPath);
                }
                try
                {
                    GetCertificateFolderPathCer(strFullFolderPath);
                }
                catch
                {
                }
            }

            foreach (string strFolderPath in applicationCertificatesPaths)
            {
                if (String.IsNullOrEmpty(strFolderPath))
                    continue;
                string strFullFolderPath = strFolderPath;
                if (!Path.IsPathRooted(strFolderPath))
                {
                    strFullFolderPath = Path.Combine(OPCConnectorMainModule.MainModule.BaseDirectory, strFolderPath);
                }
                try
                {
                    GetCertificateFolderPathPfx(strFullFolderPath);
                }
                catch
                {
                }
            }
        }
    }
}
