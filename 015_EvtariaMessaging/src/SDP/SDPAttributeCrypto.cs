/*
 * Represents one SDP crypto attribute that carries SRTP keying material, and converts it to and
 * from its text line. Parse splits a line of the shape a=crypto:<tag> <suite>
 * inline:<base64>|<lifetime>|<mki>:<len> <session params>. It checks the suite and the key length
 * against SRTPCryptoSuite, then fills a new SRTPCryptoInfo with one SRTPMasterKeyInfo per key
 * entry. ToString writes the same shape back from CryptoInfo, and IsCompatible compares only the
 * suite IDs of two attributes.
 */
using System;
using System.Linq;
using System.Text;
using Evtaria.Messaging.RTP;

namespace Evtaria.Messaging.SDP
{
    public class SDPAttributeCrypto : SDPAttribute
    {
        #region Public Fields

        public SRTPCryptoInfo CryptoInfo { get; set; }
        #endregion 

        #region Public Constructors

        public SDPAttributeCrypto() : base("crypto") { }
        /// <summary>
        /// Builds CryptoInfo directly and passes the flag on to SRTPCryptoInfo.
        /// </summary>
        public SDPAttributeCrypto(int nTag, SRTPCryptoSuite.CryptoSuiteIDs suiteID, bool bCreateKeyAndSalt) : this() {
            CryptoInfo = new SRTPCryptoInfo(nTag, suiteID, bCreateKeyAndSalt);
        }

        #endregion 

        #region Public Methods

        public override string ToString() {

            // Returns placeholder text instead of an a= line when no CryptoInfo is set.
            if (CryptoInfo == null) return "No Crypto Context";

            var sb = new StringBuilder();
            sb.AppendFormat("a=crypto:{0} {1} ", CryptoInfo.Tag, CryptoInfo.CryptoSuite.SuiteID.ToString());
            
            bool first = true;
            // Key entries are joined with ';' and no leading separator, for example
            // inline:A;inline:B.
            foreach(var keyInfo in CryptoInfo.KeyInfos) {

                if (!first) sb.Append(";");
                first = false;

                // Master key and salt are concatenated, key first, before base64 encoding. A
                // 16-byte key and a 14-byte salt give 30 bytes, which encode to 40 characters.
                var keySaltBytes = new byte[keyInfo.MasterKey.Length + keyInfo.MasterSalt.Length];
                Array.Copy(keyInfo.MasterKey, keySaltBytes, keyInfo.MasterKey.Length);
                Array.Copy(keyInfo.MasterSalt, 0, keySaltBytes, keyInfo.MasterKey.Length, keyInfo.MasterSalt.Length);
                
                var keySaltB64 = Convert.ToBase64String(keySaltBytes);
                sb.AppendFormat("inline:{0}", keySaltB64);
                if (keyInfo.SRTPLifetimePow != null) sb.AppendFormat("|2^{0}", keyInfo.SRTPLifetimePow.Value);
                else if (keyInfo.SRTCPLifetime != null) sb.AppendFormat("|{0}", keyInfo.SRTPLifetime.Value);

                // The MKI is written only when both this key's MKI and the shared MKI length are
                // positive, giving for example |1:4.
                if (keyInfo.MKI > 0 && CryptoInfo.MKILength > 0) sb.AppendFormat("|{0}:{1}", keyInfo.MKI, CryptoInfo.MKILength);

            }

            // Session parameters follow after one space and are joined back with ';'.
            if (CryptoInfo.SessionParams != null && CryptoInfo.SessionParams.Length > 0) {
                sb.Append(" ");
                sb.Append(string.Join(";", CryptoInfo.SessionParams));
            }
            
            
            return sb.ToString();}

        public override void Parse(string strValue) {

            // The limit of 2 splits only at the first colon, so colons later in the value, such as
            // in 'inline:', stay intact.
            var headParts = strValue.Split(new char[] {':'}, 2, StringSplitOptions.RemoveEmptyEntries);
            if (headParts[0] != "a=crypto" || headParts.Length < 2) throw new ArgumentException(
                "Parameter not in crypto attribute Data format");

            // The limit of 4 yields tag, suite, key params, and everything after them as one
            // session-params string.
            var parts = headParts[1].Split(new char[] {' '}, 4, StringSplitOptions.RemoveEmptyEntries);

            if (parts.Length < 3) throw new ArgumentException(
                "Parameter not in crypto attribute Data format");

            // Unknown suite names, and suites resolving to None, are rejected before the tag is
            // read.
            var cryptoSuite = SRTPCryptoSuite.FromName(parts[1]);
            if (cryptoSuite == null || cryptoSuite.SuiteID == SRTPCryptoSuite.CryptoSuiteIDs.None)
                throw new ArgumentException(string.Format("Suite '{0}' in crypto attribute not supported.",
                    parts[1]));

            int nTag;
            if (!int.TryParse(parts[0], out nTag)) throw new ArgumentException(
                "Tag Parameter of crypto attribute not in correct format.");

            // A fresh CryptoInfo replaces any earlier one, so parsing again does not merge keys.
            CryptoInfo = new SRTPCryptoInfo(nTag, cryptoSuite);

            var keyParamString = parts[2].Trim();
            if (!keyParamString.StartsWith("inline:")) throw new ArgumentException(
                "Key params of crypto attribute must start with 'inline:'. Other param type is not supported.");
            
            // With a limit of 2 there are at most two key entries; anything after the second ';'
            // remains inside the second entry.
            var keys = keyParamString.Split(new char[] { ';' }, 2, StringSplitOptions.RemoveEmptyEntries);
            foreach (var key in keys) {
                var keyInfo = new SRTPMasterKeyInfo();
                // Substring(7) drops the 7-character 'inline:' prefix. The '|' split with a limit
                // of 3 then gives the key data, followed by up to two of lifetime and MKI in
                // either order.
                var keyInfoString = key.Substring(7).Trim().Split(new char[] { '|' }, 3, StringSplitOptions.RemoveEmptyEntries);

                try {
                    var keySaltData = Convert.FromBase64String(keyInfoString[0]);

                    // Both lengths are in bits; a suite with a 128-bit key and a 112-bit salt
                    // needs 30 decoded bytes. This ArgumentException is not caught by the
                    // FormatException handler below and propagates unchanged.
                    if (keySaltData.Length * 8 != CryptoInfo.CryptoSuite.MasterKeyLength + CryptoInfo.CryptoSuite.MasterSaltLength) throw new ArgumentException(string.Format(
                    "Key of crypto attribute does not have the correct length of {0} bits.",
                        (CryptoInfo.CryptoSuite.MasterKeyLength + CryptoInfo.CryptoSuite.MasterSaltLength)));

                    // The first MasterKeyLength/8 decoded bytes become the key and the following
                    // bytes the salt.
                    keyInfo.MasterKey = new byte[CryptoInfo.CryptoSuite.MasterKeyLength / 8];
                    keyInfo.MasterSalt = new byte[CryptoInfo.CryptoSuite.MasterSaltLength / 8];
                    Array.Copy(keySaltData, keyInfo.MasterKey, keyInfo.MasterKey.Length);
                    Array.Copy(keySaltData, keyInfo.MasterKey.Length, keyInfo.MasterSalt, 0, keyInfo.MasterSalt.Length);

                } catch (FormatException) {
                    throw new ArgumentException(
                        "Key of crypto attribute not in valid base64 format.");
                }

                for (int i = 1; i < keyInfoString.Length; i++) {
                    // A colon after the first character marks an MKI:length pair; any other piece
                    // is read as a lifetime.
                    if (keyInfoString[i].IndexOf(':') > 0) {
                        ulong mki;
                        ushort mkiLength;
                        var mkiParts = keyInfoString[i].Split(new char[] {':'}, 2, StringSplitOptions.RemoveEmptyEntries);

                        if (! ulong.TryParse(mkiParts[0], out mki) || ! ushort.TryParse(mkiParts[1], out mkiLength)) throw new ArgumentException(
                            string.Format("MKI value ({0}) of crypto attribute not in valid format.", keyInfoString[i]));

                        // Any MKI length above 128 is rejected.
                        if (mkiLength > 128) throw new ArgumentException(string.Format(
                            "Length of MKI field ({0}) must not be greater than 128.",
                            keyInfoString[i]));

                        if (CryptoInfo.MKILength > 0 && mkiLength > CryptoInfo.MKILength) throw new ArgumentException(string.Format(
                            "Length of MKI field ({0}) MUST be the same for all keys in a given crypto attribute.",
                            keyInfoString[i]));

                        keyInfo.MKI = mki;
                        CryptoInfo.MKILength = mkiLength;
                    } else {
                        // Spaces are removed so that '2^ 20' is read as '2^20'.
                        var lifetimeString = keyInfoString[i].Replace(" ", "").Trim();
                        if (lifetimeString.StartsWith("2^")) {
                            int lifetimePw;
                            if (!int.TryParse(lifetimeString.Substring(2), out lifetimePw))
                                throw new ArgumentException(string.Format(
                                    "Lifetime value ({0}) not in correct format (2^number).", lifetimeString));
                            keyInfo.SRTPLifetimePow = lifetimePw;
                            // SRTP and SRTCP get the same value; 2^20 gives 1048576.
                            keyInfo.SRTPLifetime = (ulong)Math.Pow(2, lifetimePw);
                            keyInfo.SRTCPLifetimePow = lifetimePw;
                            keyInfo.SRTCPLifetime = (ulong)Math.Pow(2, lifetimePw);
                        } else {
                            ulong lifetime;
                            if (!ulong.TryParse(lifetimeString, out lifetime))
                                throw new ArgumentException(string.Format(
                                    "Lifetime value ({0}) not in correct number format or (2^number).", lifetimeString));

                            // A plain lifetime equal to the suite's SRTPLifetime leaves the key's
                            // lifetime fields untouched.
                            if (CryptoInfo.CryptoSuite.SRTPLifetime != lifetime) {
                                // Sonst wird der Wert der Crypto Suite verwendet
                                keyInfo.SRTPLifetimePow = null;
                                keyInfo.SRTPLifetime = lifetime;
                                keyInfo.SRTCPLifetimePow = null;
                                keyInfo.SRTCPLifetime = lifetime;
                            }
                        }
                    }
                }

                // Keys are added in the order their entries appear in the line.
                CryptoInfo.KeyInfos.Add(keyInfo);
            }

            if (parts.Length > 3) {
                // Session Params available
                CryptoInfo.SessionParams = parts[3].Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            }

        }

        /// <summary>
        /// Keys, tags and MKI values play no part; two attributes match whenever their suite IDs
        /// are equal.
        /// </summary>
        public bool IsCompatible(SDPAttributeCrypto cryptoAttr) {
            return cryptoAttr.CryptoInfo.CryptoSuite.SuiteID == CryptoInfo.CryptoSuite.SuiteID;
        }

       #endregion 

    }
}
