/*
 * Holds the SRTP parameters for one direction: a tagged crypto suite, its master keys with
 * identifiers and lifetimes, the MKI length, session parameters and key derivation rate. The
 * key-creating constructor adds a single key entry with MKI 0 and fills its key and salt from the
 * suite.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Evtaria.Messaging.RTP
{
    public class SRTPMasterKeyInfo
    {
        public byte[] MasterKey { get; set; }

        public byte[] MasterSalt { get; set; }

        public ulong MKI { get; set; }

        public ulong? SRTPLifetime { get; set; }

        public ulong? SRTCPLifetime { get; set; }

        /// <summary>
        /// SRTP lifetime is specified as 2^x. This value represents x
        /// </summary>
        public int? SRTPLifetimePow { get; set; }

        /// <summary>
        /// SRTCP lifetime is specified as 2^x. This value represents x
        /// </summary>
        public int? SRTCPLifetimePow { get; set; }

        /// <summary>
        /// Two entries match when their keys and salts have the same bytes (compared through their
        /// Base64 text) or are both null, and their MKIs are equal; lifetimes are ignored. Since
        /// this is an overload and not an override, lookups such as List.Contains use reference
        /// equality.
        /// </summary>
        public bool Equals(SRTPMasterKeyInfo keyInfo)
        {
            if (keyInfo == null)
            {
                return false;
            }
            if ((MasterKey == null) != (keyInfo.MasterKey == null) || (MasterKey != null && Convert.ToBase64String(MasterKey) != Convert.ToBase64String(keyInfo.MasterKey))) return false;
            if ((MasterSalt == null) != (keyInfo.MasterSalt == null) || (MasterSalt != null && Convert.ToBase64String(MasterSalt) != Convert.ToBase64String(keyInfo.MasterSalt))) return false;
            if (MKI != keyInfo.MKI) return false;
            return true;
        }
    }

    public class SRTPCryptoInfo
    {
        public int Tag { get; set; }

        public SRTPCryptoSuite CryptoSuite { get; set; }

        public List<SRTPMasterKeyInfo> KeyInfos { get; private set; }

        public ushort MKILength { get; set; }

        public string[] SessionParams { get; set; }

        public UInt64 KeyDerivationRate { get; set; }

        public SRTPCryptoInfo(int nTag, SRTPCryptoSuite suite)
        {
            Tag = nTag;
            CryptoSuite = suite;
            KeyInfos = new List<SRTPMasterKeyInfo>();
        }

        /// <summary>
        /// With bCreateKeyAndSalt false, the key list stays empty.
        /// </summary>
        public SRTPCryptoInfo(int nTag, SRTPCryptoSuite.CryptoSuiteIDs suiteID, bool bCreateKeyAndSalt)
            : this(nTag, SRTPCryptoSuite.FromSuiteID(suiteID))
        {
            if (!bCreateKeyAndSalt)
                return;

            KeyInfos.Add(new SRTPMasterKeyInfo());
            CreateNewMasterKeyAndSalt(0);
        }

        /// <summary>
        /// Throws ArgumentException when no entry has that MKI. Returns false and leaves the entry
        /// unchanged if the suite cannot produce a key and salt. With duplicate MKIs, only the
        /// first entry is updated.
        /// </summary>
        private bool CreateNewMasterKeyAndSalt(UInt32 nMKI)
        {
            var keyInfo = KeyInfos.FirstOrDefault(ki => ki.MKI == nMKI);
            if (keyInfo == null)
            {
                throw new ArgumentException("No KeyInfo for Master Key Identifier (MKI) found");
            }

            byte[] masterKey;
            byte[] masterSalt;
            if (!CryptoSuite.CreateNewKeyAndSalt(out masterKey, out masterSalt))
            {
                return false;
            }
            keyInfo.MasterKey = masterKey;
            keyInfo.MasterSalt = masterSalt;
            return true;
        }

        public override string ToString()
        {
            return (CryptoSuite != null) ? CryptoSuite.ToString() : "null";
        }
    }
}
