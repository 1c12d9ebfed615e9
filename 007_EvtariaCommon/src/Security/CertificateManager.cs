using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;

namespace Evtaria.Common.Security
{
    /// <summary>
    /// Finds, adds and removes certificates in the X.509 stores.
    /// </summary>
    public class CertificateManager
    {
        /// <summary>
        /// The certificates of the store whose friendly name is strFriendlyName, ignoring case.
        /// </summary>
        public static List<X509Certificate2> FindCertsByFriendlyName(StoreName storeName, StoreLocation storeLocation, string strFriendlyName)
        {
            var listCerts = new List<X509Certificate2>();

            X509Store store = new X509Store(storeName, storeLocation);
            store.Open(OpenFlags.ReadOnly);
            try
            {
                foreach (X509Certificate2 cert in store.Certificates)
                {
                    if (string.Equals(cert.FriendlyName, strFriendlyName, StringComparison.OrdinalIgnoreCase))
                    {
                        listCerts.Add(cert);
                    }
                }
            }
            finally
            {
                store.Close();
            }

            return listCerts;
        }

        /// <summary>
        /// The certificate of the store with the hash (thumbprint) certHash, or null.
        /// </summary>
        public static X509Certificate2 FindCertByHash(StoreName storeName, StoreLocation storeLocation, byte[] certHash)
        {
            X509Store store = new X509Store(storeName, storeLocation);
            store.Open(OpenFlags.ReadOnly);
            try
            {
                X509Certificate2Collection found = store.Certificates.Find(X509FindType.FindByThumbprint, BitConverter.ToString(certHash).Replace("-", ""), false);
                return found.Count > 0 ? found[0] : null;
            }
            finally
            {
                store.Close();
            }
        }

        /// <summary>
        /// Adds the certificate, unless one with its hash is in the store already.
        /// </summary>
        public static void AddCertToStoreIfCertHashNotExists(StoreName storeName, StoreLocation storeLocation, X509Certificate2 cert)
        {
            if (FindCertByHash(storeName, storeLocation, cert.GetCertHash()) != null)
            {
                return;
            }

            X509Store store = new X509Store(storeName, storeLocation);
            store.Open(OpenFlags.ReadWrite);
            try
            {
                store.Add(cert);
            }
            finally
            {
                store.Close();
            }
        }

        /// <summary>
        /// Removes the certificate with the hash certHash; nothing happens when there is none.
        /// </summary>
        public static void RemoveCertFromStore(StoreName storeName, StoreLocation storeLocation, byte[] certHash)
        {
            X509Certificate2 cert = FindCertByHash(storeName, storeLocation, certHash);
            if (cert == null)
            {
                return;
            }

            X509Store store = new X509Store(storeName, storeLocation);
            store.Open(OpenFlags.ReadWrite);
            try
            {
                store.Remove(cert);
            }
            finally
            {
                store.Close();
            }
        }

        /// <summary>
        /// The certificates of the store named strStoreName; an empty list when the store doesn't exist.
        /// </summary>
        public static List<X509Certificate2> GetCertificatesInStore(StoreLocation storeLocation, string strStoreName)
        {
            X509Store store = new X509Store(strStoreName, storeLocation);
            store.Open(OpenFlags.ReadOnly | OpenFlags.OpenExistingOnly);
            try
            {
                return new List<X509Certificate2>(store.Certificates.Cast<X509Certificate2>());
            }
            finally
            {
                store.Close();
            }
        }

        /// <summary>
        /// The certificates of the files in the folder that match strSearchPattern (e.g. "*.pfx"),
        /// loaded without a password; files that hold none are skipped.
        /// </summary>
        public static List<X509Certificate2> GetCertificatesInFolder(string strFolderPath, string strSearchPattern, X509KeyStorageFlags keyStorageFlags)
        {
            var listCerts = new List<X509Certificate2>();
            if (!System.IO.Directory.Exists(strFolderPath))
                return listCerts;

            foreach (string strFile in System.IO.Directory.GetFiles(strFolderPath, strSearchPattern))
            {
                try
                {
                    listCerts.Add(new X509Certificate2(strFile, "", keyStorageFlags));
                }
                catch (System.Security.Cryptography.CryptographicException)
                {
                }
            }
            return listCerts;
        }
    }
}
