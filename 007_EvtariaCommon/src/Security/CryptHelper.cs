using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Evtaria.Xml;

namespace Evtaria.Common.Security
{
    /// <summary>
    /// Hashing, RSA keys, encryption and signatures. Keys travel as Base64 CSP blobs; text is
    /// signed as UTF-16 (UnicodeEncoding) with SHA1, and encrypted as UTF-8 with RSA PKCS#1.
    /// </summary>
    public class CryptHelper
    {
        // 1024 bits: a public key blob is then 148 bytes, where the stored keys are split.
        private const int RSA_KEY_SIZE = 1024;

        public CryptHelper()
        {
        }

        public CryptHelper(bool bUseMachineKeyStore)
        {
            UseMachineKeyStore = bUseMachineKeyStore;
        }

        /// <summary>
        /// Key containers are looked up in the machine key store instead of the user's.
        /// </summary>
        public bool UseMachineKeyStore { get; set; }

        #region Hashes

        /// <summary>
        /// Hashes a password or PIN salted with the id of its owner: MD5, then SHA512, then SHA256
        /// over the id and that, as lowercase hex. A client may send the password already MD5
        /// hashed, or MD5 and then SHA512 hashed; the flags say which steps are done.
        /// </summary>
        public static string ComputeHash(long nID, string strPassword, bool bPasswordMd5Hashed = false, bool bPasswordSha512Hashed = false)
        {
            if (!bPasswordSha512Hashed)
            {
                if (!bPasswordMd5Hashed)
                {
                    strPassword = ComputeHex(MD5.Create(), strPassword, true);
                }
                strPassword = ComputeHex(SHA512.Create(), strPassword, true);
            }
            return ComputeHex(SHA256.Create(), nID.ToString() + strPassword, true);
        }

        /// <summary>
        /// MD5 of the UTF-8 text as hex, lowercase or uppercase.
        /// </summary>
        public string ComputeMD5Hex(string strText, bool bLowerCase)
        {
            return ComputeHex(MD5.Create(), strText, bLowerCase);
        }

        /// <summary>
        /// SHA1 over the contents of all files in the given order, as Base64.
        /// </summary>
        public string ComputeFilesHash(IEnumerable<string> files)
        {
            using (SHA1 sha = SHA1.Create())
            {
                return Convert.ToBase64String(sha.ComputeHash(ReadFiles(files)));
            }
        }

        private static string ComputeHex(HashAlgorithm algorithm, string strText, bool bLowerCase)
        {
            using (algorithm)
            {
                byte[] byteHash = algorithm.ComputeHash(Encoding.UTF8.GetBytes(strText));
                StringBuilder sb = new StringBuilder();
                foreach (byte b in byteHash)
                {
                    sb.Append(b.ToString(bLowerCase ? "x2" : "X2"));
                }
                return sb.ToString();
            }
        }

        private static byte[] ReadFiles(IEnumerable<string> files)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                foreach (string strFile in files)
                {
                    byte[] fileBytes = File.ReadAllBytes(strFile);
                    ms.Write(fileBytes, 0, fileBytes.Length);
                }
                return ms.ToArray();
            }
        }

        #endregion

        #region Keys

        /// <summary>
        /// Makes a new RSA key pair and exports it as Base64 CSP blobs: the public key alone, and
        /// the whole key pair.
        /// </summary>
        public bool GenerateKeyPairAndExport(out string strPublicKey, out string strKeyPair)
        {
            strPublicKey = null;
            strKeyPair = null;
            try
            {
                using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(RSA_KEY_SIZE))
                {
                    rsa.PersistKeyInCsp = false;
                    strPublicKey = Convert.ToBase64String(rsa.ExportCspBlob(false));
                    strKeyPair = Convert.ToBase64String(rsa.ExportCspBlob(true));
                }
                return true;
            }
            catch (CryptographicException)
            {
                return false;
            }
        }

        /// <summary>
        /// Imports a Base64 CSP blob (public key or key pair); null if it is no key.
        /// </summary>
        public RSACryptoServiceProvider GetRSAKeys(string strKeyBlobBase64)
        {
            try
            {
                RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();
                rsa.PersistKeyInCsp = false;
                rsa.ImportCspBlob(Convert.FromBase64String(strKeyBlobBase64));
                return rsa;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Opens the named key container of the key store, creating its key pair unless the flags
        /// say UseExistingKey; a missing container then throws.
        /// </summary>
        public RSACryptoServiceProvider GetRSAKeysFromKeyStore(string strContainerName, CspProviderFlags flags = CspProviderFlags.NoFlags)
        {
            CspParameters cspParams = new CspParameters();
            cspParams.KeyContainerName = strContainerName;
            cspParams.Flags = flags;
            if (UseMachineKeyStore)
            {
                cspParams.Flags |= CspProviderFlags.UseMachineKeyStore;
            }
            return new RSACryptoServiceProvider(cspParams);
        }

        #endregion

        #region Encryption

        public string EncryptTextToBase64RSA(RSACryptoServiceProvider rsa, string strText)
        {
            return Convert.ToBase64String(rsa.Encrypt(Encoding.UTF8.GetBytes(strText), false));
        }

        public string DecryptTextFromBase64RSA(RSACryptoServiceProvider rsa, string strEncryptedBase64)
        {
            return Encoding.UTF8.GetString(rsa.Decrypt(Convert.FromBase64String(strEncryptedBase64), false));
        }

        /// <summary>
        /// Encrypts with a Base64 public key blob; null if the key or text can't be used.
        /// </summary>
        public string EncryptTextToBase64RSAUsingKeys(string strPublicKey, string strText)
        {
            try
            {
                return EncryptTextToBase64RSA(GetRSAKeys(strPublicKey), strText);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Decrypts with a Base64 key pair blob; null if the key or text can't be used.
        /// </summary>
        public string DecryptTextFromBase64RSAUsingKeys(string strKeyPair, string strEncryptedBase64)
        {
            try
            {
                return DecryptTextFromBase64RSA(GetRSAKeys(strKeyPair), strEncryptedBase64);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Decrypts AES (CBC, PKCS7) data with a Base64 key and IV into UTF-8 text.
        /// </summary>
        public string DecryptTextFromBinaryAESUsingKey(string strKeyBase64, string strIVBase64, byte[] encryptedBytes)
        {
            using (AesCryptoServiceProvider aes = new AesCryptoServiceProvider())
            using (ICryptoTransform decryptor = aes.CreateDecryptor(Convert.FromBase64String(strKeyBase64), Convert.FromBase64String(strIVBase64)))
            {
                return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(encryptedBytes, 0, encryptedBytes.Length));
            }
        }

        #endregion

        #region Signatures

        /// <summary>
        /// Signs the text (UTF-16, SHA1) with a Base64 key pair blob; the signature is Base64.
        /// </summary>
        public bool SignText(string strKeyPair, string strText, out string strSignature)
        {
            strSignature = null;
            try
            {
                strSignature = Sign(GetRSAKeys(strKeyPair), new UnicodeEncoding().GetBytes(strText));
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// True only if the Base64 signature was made over the text with the key pair of this
        /// public key; any unusable key or signature gives false.
        /// </summary>
        public bool VerifySignature(string strPublicKey, string strText, string strSignature)
        {
            try
            {
                return Verify(GetRSAKeys(strPublicKey), new UnicodeEncoding().GetBytes(strText), strSignature);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Checks a signature (raw bytes) over the contents of the files, in the given order.
        /// </summary>
        public bool VerifyFilesSignature(string strPublicKey, IEnumerable<string> files, byte[] signature)
        {
            try
            {
                return GetRSAKeys(strPublicKey).VerifyData(ReadFiles(files), new SHA1CryptoServiceProvider(), signature);
            }
            catch (Exception)
            {
                return false;
            }
        }

        private static string Sign(RSACryptoServiceProvider rsa, byte[] data)
        {
            return Convert.ToBase64String(rsa.SignData(data, new SHA1CryptoServiceProvider()));
        }

        private static bool Verify(RSACryptoServiceProvider rsa, byte[] data, string strSignature)
        {
            return rsa.VerifyData(data, new SHA1CryptoServiceProvider(), Convert.FromBase64String(strSignature));
        }

        #endregion

        #region Signed messages

        // A signed message carries mm_message/mm_signature: the signature over the message
        // without that node, and, when signed from a key store, the container and key store.

        public bool IsMessageSigned(CXMLMessage xmlMessage)
        {
            return xmlMessage.HasNode(XPaths.MM_SIGNATURE);
        }

        /// <summary>
        /// Signs the message with the key pair of the named container of the key store.
        /// </summary>
        public void SignMessageUsingKeystore(string strContainerName, CXMLMessage xmlMessage)
        {
            string strSignature = Sign(GetRSAKeysFromKeyStore(strContainerName), GetSignedData(xmlMessage));
            xmlMessage.PutNode(XPaths.MM_SIGNATURE, strSignature);
            xmlMessage.PutNode(XPaths.MM_SIGNATURE_CONTAINER, strContainerName);
            xmlMessage.PutNode(XPaths.MM_SIGNATURE_MACHINE_KEYSTORE, UseMachineKeyStore.ToString());
        }

        /// <summary>
        /// True only if the message is signed and its signature verifies with the public key.
        /// </summary>
        public bool VerifySignedMessage(string strPublicKey, CXMLMessage xmlMessage)
        {
            if (!IsMessageSigned(xmlMessage))
            {
                return false;
            }
            try
            {
                return Verify(GetRSAKeys(strPublicKey), GetSignedData(xmlMessage), xmlMessage.GetNodeValue(XPaths.MM_SIGNATURE));
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// True only if the message is signed and its signature verifies with the existing key of
        /// the container it names, in the key store it names.
        /// </summary>
        public bool VerifySignedMessageUsingKeystore(CXMLMessage xmlMessage)
        {
            if (!IsMessageSigned(xmlMessage))
            {
                return false;
            }
            try
            {
                CryptHelper keyStore = new CryptHelper(bool.TrueString.Equals(xmlMessage.GetNodeValue(XPaths.MM_SIGNATURE_MACHINE_KEYSTORE)));
                RSACryptoServiceProvider rsa = keyStore.GetRSAKeysFromKeyStore(xmlMessage.GetNodeValue(XPaths.MM_SIGNATURE_CONTAINER), CspProviderFlags.UseExistingKey);
                return Verify(rsa, GetSignedData(xmlMessage), xmlMessage.GetNodeValue(XPaths.MM_SIGNATURE));
            }
            catch (Exception)
            {
                return false;
            }
        }

        private static byte[] GetSignedData(CXMLMessage xmlMessage)
        {
            CXMLMessage xmlUnsigned = new CXMLMessage();
            xmlUnsigned.SetXml(xmlMessage.GetXml(""));
            xmlUnsigned.RemoveNode(XPaths.MM_SIGNATURE);
            return new UnicodeEncoding().GetBytes(xmlUnsigned.GetXml(""));
        }

        #endregion
    }
}
