/*
 * Describes the fixed parameter sets of the SRTP protection profiles and builds them from a suite
 * ID or a name. Each lookup creates a new instance with private setters, and all its lengths are
 * in bits. SRTPCryptoSession divides these lengths by 8 to size the derived encryption key, the
 * salt, the HMAC key and the truncated authentication tag. CreateNewKeyAndSalt uses the same
 * lengths to fill a random master key and salt.
 */
using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using Evtaria.Common.Conversion;

namespace Evtaria.Messaging.RTP
{
    /// <summary>
    /// Supported crypto suites
    /// based on RFC 3711, 6188, 4568, 780
    /// </summary>
    public class SRTPCryptoSuite
    {
        /// <summary>
        /// None stands for no suite, and FromSuiteID returns null for it.
        /// </summary>
        public enum CryptoSuiteIDs
        {
            None = 0,
            AES_CM_128_HMAC_SHA1_80 = 1,
            AES_CM_128_HMAC_SHA1_32 = 2,
            F8_128_HMAC_SHA1_80 = 3
        }

        /// <summary>
        /// Parses the SRTPCryptoSuite from the string
        /// </summary>
        /// <param name="strName"></param>
        /// <returns></returns>
        public static SRTPCryptoSuite FromName(string strName)
        {
            // None is handed to the parser as the default value, and FromSuiteID turns None into
            // null, so callers must check the result for null.
            return FromSuiteID((CryptoSuiteIDs)Evtaria.Common.Conversion.EnumHelper.ParseToEnum(typeof(CryptoSuiteIDs), strName, true, CryptoSuiteIDs.None));
        }
        
        public enum Ciphers
        {
            None = 0,
            AES_Counter_Mode = 1,
            AES_F8_Mode = 2
        }

        public enum MACs
        {
            None = 0,
            HMAC_SHA1 = 1
        }

        public CryptoSuiteIDs SuiteID { get; private set; }
        public int MasterKeyLength { get; private set; }
        public int MasterSaltLength { get; private set; }
        /// <summary>
        /// These maximum packet counts are derived in the constructor as 2 to the power of the
        /// matching *Pow value: 2^48 for SRTP and 2^31 for SRTCP in every suite built below.
        /// </summary>
        public UInt64 SRTPLifetime { get; private set; }
        public UInt64 SRTCPLifetime { get; private set; }
        public int? SRTPLifetimePow { get; private set; }
        public int? SRTCPLifetimePow { get; private set; }
        public Ciphers Cipher { get; private set; }
        public Int32 EncryptionKeyLength { get; private set; }
        public MACs MAC { get; private set; }
        /// <summary>
        /// This tag length is in bits, and CalculateAuthenticationTag keeps the first SRTPAuthTag /
        /// 8 bytes of the 20-byte HMAC-SHA1 result, so 80 gives 10 bytes and 32 gives 4.
        /// </summary>
        public Int32 SRTPAuthTag { get; private set; }
        public Int32 SRTCPAuthTag { get; private set; }
        public Int32 SRTPAuthKeyLength { get; private set; }
        public Int32 SRTCPAuthLength { get; private set; }

        private SRTPCryptoSuite(CryptoSuiteIDs id, int nMasterKeyLength, int nMasterSaltLength, int nSRTPLifetimePow, int nSRTCPLifetimePow, Ciphers cipher, Int32 nEncryptionKey, MACs mac, Int32 nSRTPAuthTag, Int32 nSRTCPAuthTag, Int32 nSRTPAuthKeyLength, Int32 nSRTCPAuthLength) 
        {
            SuiteID = id;
            MasterKeyLength = nMasterKeyLength;
            MasterSaltLength = nMasterSaltLength;
            SRTPLifetimePow = nSRTPLifetimePow;
            SRTCPLifetimePow = nSRTCPLifetimePow;
            // Math.Pow works on double, but powers of two up to 2^48 are exact in a double, so the
            // cast to UInt64 loses nothing.
            SRTPLifetime = (UInt64)Math.Pow(2, nSRTPLifetimePow);
            SRTCPLifetime = (UInt64)Math.Pow(2, nSRTCPLifetimePow);
            Cipher = cipher;
            EncryptionKeyLength = nEncryptionKey;
            MAC = mac;
            SRTPAuthTag = nSRTPAuthTag;
            SRTCPAuthTag = nSRTCPAuthTag;
            SRTPAuthKeyLength = nSRTPAuthKeyLength;
            SRTCPAuthLength = nSRTCPAuthLength;
        }

        /// <summary>
        /// In this counter mode, it is RECOMMENDED to use a 128 bit master key for AES-128 in all applicable media encryption cases.
        /// </summary>
        public static SRTPCryptoSuite AES_CM_128_HMAC_SHA1_80 { get { return FromSuiteID(CryptoSuiteIDs.AES_CM_128_HMAC_SHA1_80);} }
        
        /// <summary>
        /// This crypto-suite is designed for use in audio applications where transmission bandwidth is at a premium
        /// </summary>
        public static SRTPCryptoSuite AES_CM_128_HMAC_SHA1_32{get { return FromSuiteID(CryptoSuiteIDs.AES_CM_128_HMAC_SHA1_32);}}

        /// <summary>
        /// Each of these properties calls FromSuiteID on every read, so every read returns a new
        /// instance rather than a shared one.
        /// </summary>
        public static SRTPCryptoSuite F8_128_HMAC_SHA1_80{get { return FromSuiteID(CryptoSuiteIDs.F8_128_HMAC_SHA1_80);}}

        /// <summary>
        /// Parses the cryptosuite from the cryptoIDs
        /// </summary>
        /// <param name="suiteID"></param>
        /// <returns></returns>
        public static SRTPCryptoSuite FromSuiteID(CryptoSuiteIDs suiteID)
        {
            switch (suiteID)
            {
                case CryptoSuiteIDs.AES_CM_128_HMAC_SHA1_80:
                    // The arguments in order are a 128-bit master key, a 112-bit master salt,
                    // lifetime powers 48 and 31, a 128-bit encryption key, 80-bit SRTP and SRTCP
                    // tags, and 160 for the auth key and SRTCPAuthLength. The 112-bit salt derives
                    // 14 bytes, which AesDeriveKeys zero-pads to 16 before they are XORed into the
                    // counter IV.
                    return new SRTPCryptoSuite(suiteID, 128, 112, 48, 31, Ciphers.AES_Counter_Mode, 128, MACs.HMAC_SHA1, 80, 80, 160, 160);
                case CryptoSuiteIDs.AES_CM_128_HMAC_SHA1_32:
                    // This suite differs from the 80-bit suite only in the SRTP tag, which is 32
                    // bits, so 4 tag bytes follow each packet while the SRTCP tag stays at 80.
                    return new SRTPCryptoSuite(suiteID, 128, 112, 48, 31, Ciphers.AES_Counter_Mode, 128, MACs.HMAC_SHA1, 32, 80, 160, 160);
                case CryptoSuiteIDs.F8_128_HMAC_SHA1_80:
                    // The lengths match the counter-mode suite, and only Cipher differs.
                    return new SRTPCryptoSuite(suiteID, 128, 112, 48, 31, Ciphers.AES_F8_Mode, 128, MACs.HMAC_SHA1, 80, 80, 160, 160);
                default:
                    return null;
            }
        }
        public bool CreateNewKeyAndSalt(out Byte[] key, out Byte[] salt)
        {
            // Both outputs stay null when false is returned for None.
            key = salt = null;
            if (this.SuiteID == CryptoSuiteIDs.None)
                return false;

            // The lengths are in bits, so 128 gives a 16-byte key and 112 gives a 14-byte salt.
            key = new Byte[MasterKeyLength / 8];
            salt = new Byte[MasterSaltLength / 8];

            using (RandomNumberGenerator random = RandomNumberGenerator.Create())
            {
                switch (this.SuiteID)
                {
                    case CryptoSuiteIDs.AES_CM_128_HMAC_SHA1_80:
                    case CryptoSuiteIDs.AES_CM_128_HMAC_SHA1_32:
                    case CryptoSuiteIDs.F8_128_HMAC_SHA1_80:
                        random.GetBytes(key);
                        random.GetBytes(salt);
                        return true;
                    default:
                        return false;
                }
            }
        }

        public override string ToString()
        {
            // The result reads like "AES_CM_128_HMAC_SHA1_80 128 112 AES_Counter_Mode HMAC_SHA1",
            // and the lifetimes and tag lengths are left out.
            return string.Format("{0} {1} {2} {3} {4}", this.SuiteID,this.MasterKeyLength, this.MasterSaltLength, this.Cipher, this.MAC);
        }
    }
}
