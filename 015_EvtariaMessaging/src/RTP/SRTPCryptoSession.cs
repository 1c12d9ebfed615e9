using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using Evtaria.Common.Conversion;

namespace Evtaria.Messaging.RTP
{
    /// <summary>
    /// The SRTPCryptoSession is a wrapper of the crypto functions of the SRTPCryptoSuite and the KeyInfo certificates.
    /// The packet encryption is performed in segmented fashion - therefore it is necessary that the packets are processed in strict order.
    /// The authentication is used in stream fussion - due to that the packets order is not mandatory.
    /// 
    /// The implementation of this protocol is according to RFC 3711.
    /// </summary>
    public class SRTPCryptoSession
    {
        /// <summary>
        /// Counter-mode cipher used for payload encryption; its key and salt are replaced whenever
        /// AesDeriveKeys runs.
        /// </summary>
        private AesCounterModeCipher AesCipherEncryption { get; set; }
        /// <summary>
        /// Separate cipher keyed with the master key and used only to produce session keys, so
        /// deriving keys never disturbs the payload cipher's counter.
        /// </summary>
        private AesCounterModeCipher AesCipherKeyDerivation { get; set; }
        private HMACSHA1 Sha1Auth { get; set; }
        internal SRTPCryptoInfo CryptoInfo { get; set; }
        public UInt16 MKILength { get { return CryptoInfo == null ? (UInt16)0 : CryptoInfo.MKILength; } }
        /// <summary>
        /// Session salt, padded to at least 16 bytes so it can be XORed over the full 16-byte IV.
        /// </summary>
        private byte[] EncryptionSalt;

        public SRTPCryptoSession(SRTPCryptoInfo cryptoInfo)
        {
            CryptoInfo = cryptoInfo;
            RolloverCounter = 0;
            LastRTPSequence = 0;
            AesCipherEncryption = new AesCounterModeCipher() { BlockSize = 128 };
            AesCipherKeyDerivation = new AesCounterModeCipher() { BlockSize = 128 };
            Sha1Auth = new HMACSHA1();
            // Starts with the first key info's MKI, so the constructor throws if KeyInfos is
            // empty; encryption always uses this MKI.
            LastMKI = cryptoInfo.KeyInfos.First().MKI;
        }

        /// <summary>
        /// Label byte that separates the keys derived from one master key; it is written into byte
        /// 7 of the derivation input.
        /// </summary>
        private enum AesPrfLabel : byte
        {
            RtpEncryptionKey = 0x00,
            RtpAuthKey = 0x01,
            RtpSalt = 0x02,
            RtcpEncryption = 0x03,
            RtcpMessageAuth = 0x04,
            RtcpSalt = 0x05
        }

        private UInt64 LastPacketIndexDivKDR { get; set; }
        private UInt64 LastMKI { get; set; }
        

        #region Packet Index and Rollover Counter
        /// <summary>
        /// Calculates the RTP packet index using sequence numbers and rollover counter.
        /// </summary>
        /// <param name="packet"></param>
        /// <returns>The RTP Index of the current packet</returns>
        public UInt64 GetRTPPacketIndex(RTPPacket packet)
        {
            // Index = 65536 * ROC + sequence, e.g. ROC 2 and sequence 5 give 131077.
            return ((UInt64)Math.Pow(2, 16) * this.RolloverCounter + packet.Header.SequenceNumber);
        }

        /// <summary>
        /// Indicates the number of times the source packet sequence counter has repeated a cycle.
        /// 
        /// RFC 3711: ROC(v) is a 32-bit unsigned rollover counter (ROC), which records the number of times the RTP sequence number has been reset to zero after passing through 2^16-1.
        /// </summary>
        public UInt32 RolloverCounter { get; private set; }

        /// <summary>
        /// Source packet sequence number of last transmitted packet
        /// </summary>
        public UInt16 LastRTPSequence { get; private set; }

        /// <summary>
        /// The rollover counter is always increased when the number of the current sequence is less than the previous sequence
        /// 
        /// Based on RFC 3711, a special multithreaded approach is possible, when calculating each packetindex individual.
        /// Due to the fact that issues might occur, because the sequence number could be reset before all threads were captured, fewer algorithm is implemented.
        /// With less packets per second, the sequence packet is reset slower and therefore the rollover counter ist syncronous.
        /// </summary>
        private void SetLastRTPSequence(RTPPacket packet)
        {
            // Any drop in sequence counts as a wrap, so a single late or reordered packet also
            // advances the rollover counter.
            if (this.LastRTPSequence > packet.Header.SequenceNumber)
                this.RolloverCounter++;

            this.LastRTPSequence = packet.Header.SequenceNumber;
        }
        #endregion Packet Index and Rollover Counter

        #region Encryption and Decryption
        /// <summary>
        /// Pre-Preperation for Encryption, includes Authentication
        /// </summary>
        /// <param name="packet"></param>
        public void EncryptAndSign(SRTPPacket packet)
        {
            // The MKI picks the current master key in UpdateCipherSession and is written into
            // the packet after the payload.
            packet.MKI = LastMKI;
            packet.MKILength = CryptoInfo.MKILength;
            // Updates sequence and rollover state before the payload is encrypted, because the IV
            // is built from the resulting packet index.
            UpdateCipherSession(packet);
            EncryptPacket(packet);
            // MKI and length stay set, so ToBytes writes the MKI field; the tag is computed over
            // the encrypted payload and never includes the MKI.
            AddAuthenticationTag(packet);
        }

        public bool VerifyAndDecrypt(SRTPPacket packet)
        {
            // The state is saved first because UpdateCipherSession advances it before the tag has
            // been checked.
            UInt32 nRolloverCounter = this.RolloverCounter;
            UInt16 nLastRTPSequence = this.LastRTPSequence;
            bool bVerified = false;
            try
            {
                // Throws ArgumentException for an unknown MKI; the finally block still restores
                // the saved sequence state.
                UpdateCipherSession(packet);
                bVerified = VerifyAuthenticationTag(packet);
            }
            finally
            {
                //the sequence state is only taken over from authenticated packets
                if (!bVerified)
                {
                    this.RolloverCounter = nRolloverCounter;
                    this.LastRTPSequence = nLastRTPSequence;
                }
            }
            if (!bVerified)
                return false;
            // Decrypts only after the tag matches, so a forged packet never reaches the payload
            // cipher.
            DecryptPacket(packet);
            return true;
        }
        /// <summary>
        /// Encryption is used in segmented fashion - therefore it is necessary that the packets are encrypted in strict order.
        /// The function does not include any session update.
        /// </summary>
        public void EncryptPacket(SRTPPacket packet)
        {
            packet.Payload = AesCipherEncryption.Encrypt(packet.Payload);
        }
        /// <summary>
        /// Decryption is used in segmented fashion - therefore it is necessary that the packets are decrypted in strict order.
        /// The function does not include any session update.
        /// </summary>
        public void DecryptPacket(SRTPPacket packet)
        {
            packet.Payload = AesCipherEncryption.Decrypt(packet.Payload);
        }

        internal void AddAuthenticationTag(SRTPPacket packet)
        {
            packet.AuthenticationTag = CalculateAuthenticationTag(packet);
        }

        /// <summary>
        /// Calculate the auth tag from the packet and verify with the given tag
        /// </summary>
        /// <param name="packet"></param>
        /// <returns></returns>
        internal bool VerifyAuthenticationTag(SRTPPacket packet)
        {
            byte[] authTag = CalculateAuthenticationTag(packet);
            // A missing tag or a tag of the wrong length fails before any byte comparison.
            if(packet.AuthenticationTag == null || authTag.Length != packet.AuthenticationTag.Length)
                return false;

            // Every byte is compared, with no early exit, so the check takes the same time
            // wherever a mismatch occurs.
            int nDiff = 0;
            for(int nPos = 0; nPos < authTag.Length; nPos ++)
            {
                nDiff |= authTag[nPos] ^ packet.AuthenticationTag[nPos];
            }

            return nDiff == 0;
        }

        /// <summary>
        /// Calculate the auth tag from the packet
        /// </summary>
        /// <param name="packet"></param>
        /// <returns></returns>
        private byte[] CalculateAuthenticationTag(SRTPPacket packet)
        {
            // Input is header, then payload, then the rollover counter as 4 big-endian bytes; the
            // MKI is never part of it.
            byte[] packetBytes = packet.Header.ToBytes();
            byte[] sha1Data = new byte[packetBytes.Length + packet.Payload.Length + sizeof(UInt32)];

            Buffer.BlockCopy(packetBytes, 0, sha1Data, 0, packetBytes.Length);
            Buffer.BlockCopy(packet.Payload, 0, sha1Data, packetBytes.Length, packet.Payload.Length);

            // Uses the current rollover counter, so the tag must be computed after
            // UpdateCipherSession for this packet.
            byte[] rocBytes = BitConverter.GetBytes(this.RolloverCounter);
            BinaryConverter.SystemByteOrderToBigEndian(rocBytes);
            Buffer.BlockCopy(rocBytes, 0, sha1Data, packetBytes.Length + packet.Payload.Length, sizeof(UInt32));

            // Convert from Bits (cryptosuite) to Bytes
            byte[] fullbytes = Sha1Auth.ComputeHash(sha1Data);
            // The tag is the HMAC-SHA1 output cut to the suite's tag size: 80 bits gives 10 of the
            // 20 bytes, 32 bits gives 4.
            if (fullbytes.Length <= (this.CryptoInfo.CryptoSuite.SRTPAuthTag / 8))
                return fullbytes;

            byte[] bytes = new byte[this.CryptoInfo.CryptoSuite.SRTPAuthTag / 8];
            Buffer.BlockCopy(fullbytes, 0, bytes, 0, bytes.Length);

            return bytes;
        }
        #endregion Encryption and Decryption

        #region Cipher and Key Handling.
        internal void UpdateCipherSession(SRTPPacket packet)
        {
            this.SetLastRTPSequence(packet);
            UInt64 nPacketIndex = GetRTPPacketIndex(packet);
            // A key derivation rate of 0 means keys are derived once, because the quotient is
            // fixed at 0.
            UInt64 nPacketIndexDivKDR = this.CryptoInfo.KeyDerivationRate == 0 ? 0 : nPacketIndex / this.CryptoInfo.KeyDerivationRate;
            
            //yet no key given
            if(this.AesCipherEncryption.InitialVector == null)
                AesDeriveKeys(nPacketIndexDivKDR, packet.MKI);
            else
            {
                //key changed
                if (this.LastPacketIndexDivKDR != nPacketIndexDivKDR || this.LastMKI != packet.MKI)
                    AesDeriveKeys(nPacketIndexDivKDR, packet.MKI);
            }
            
            this.LastPacketIndexDivKDR = nPacketIndexDivKDR;
            this.LastMKI = packet.MKI;

            // IV = salt XOR (SSRC in bytes 4-7, then the low 48 bits of the index in bytes 8-13);
            // bytes 14-15 stay zero for the block counter.
            byte[] iv = new byte[16];
            byte[] byteSSRC = BitConverter.GetBytes(packet.Header.SSRC);
            BinaryConverter.SystemByteOrderToBigEndian(byteSSRC);
            Buffer.BlockCopy(byteSSRC, 0, iv, 4, sizeof(UInt32));

            byte[] bytePacketIndex = BitConverter.GetBytes(nPacketIndex);
            BinaryConverter.SystemByteOrderToBigEndian(bytePacketIndex);
            // Skips the top 2 of the 8 big-endian index bytes, keeping a 48-bit index.
            Buffer.BlockCopy(bytePacketIndex, 2, iv, 8, 6);

            // Starts the payload keystream again for each packet.
            AesCipherEncryption.SetInitialVector(BinaryConverter.BitwiseXOr(this.EncryptionSalt, 0, iv, 0, this.EncryptionSalt.Length), 2);
        }

        /// <summary>
        /// Derives the session keys and sets initializes the ciphers for RTP Encryption, Salt and Auth.
        /// </summary>
        /// <param name="nPacketIndexDivKDR"></param>
        /// <param name="nMKI"></param>
        private void AesDeriveKeys(UInt64 nPacketIndexDivKDR, UInt64 nMKI)
        {
            // Throws if no master key matches the MKI; only the first match is used.
            SRTPMasterKeyInfo info = this.CryptoInfo.KeyInfos.FirstOrDefault(ki => ki.MKI == nMKI);
            if (info == null) throw new ArgumentException("No KeyInfo for Master Key Identifier (MKI) found");

            //convert bytes as specified for AES
            byte[] byteMasterSalt = new byte[16];
            // The master salt (14 bytes for 112 bits) is placed left-aligned in 16 bytes, leaving
            // the last two zero.
            Buffer.BlockCopy(info.MasterSalt, 0, byteMasterSalt, 0, info.MasterSalt.Length);


            byte[] byteKeyDerivationRate = BitConverter.GetBytes(nPacketIndexDivKDR);
            BinaryConverter.SystemByteOrderToBigEndian(byteKeyDerivationRate);
            byte[] bytesDivKeyDerivationRate = new byte[16];
            // The low 48 bits of index / KDR go big-endian into bytes 8-13; byte 7 is then
            // overwritten with the label for each key.
            Buffer.BlockCopy(byteKeyDerivationRate, 2, bytesDivKeyDerivationRate, 8, 6);

            //Set Encryption Key
            AesCipherKeyDerivation.SetKey(info.MasterKey);

            //Derive Encryption Key
            byte[] encryptionKey = AesDeriveKey(AesPrfLabel.RtpEncryptionKey, this.CryptoInfo.CryptoSuite.EncryptionKeyLength, byteMasterSalt, bytesDivKeyDerivationRate);
            AesCipherEncryption.SetKey(encryptionKey);

            //Derive Salt
            byte[] readsalt = AesDeriveKey(AesPrfLabel.RtpSalt, this.CryptoInfo.CryptoSuite.MasterSaltLength, byteMasterSalt, bytesDivKeyDerivationRate);
            // The derived salt is 14 bytes for the shipped suites, so in practice it is
            // zero-padded to 16.
            if (readsalt.Length >= 16)
            {
                this.EncryptionSalt = readsalt;
            }
            else
            {
                this.EncryptionSalt = new byte[16];
                Buffer.BlockCopy(readsalt, 0, EncryptionSalt, 0, readsalt.Length);
            }

            //Derive Auth
            Sha1Auth.Key = AesDeriveKey(AesPrfLabel.RtpAuthKey, this.CryptoInfo.CryptoSuite.SRTPAuthKeyLength, byteMasterSalt, bytesDivKeyDerivationRate);
        }

        private byte[] AesDeriveKey(AesPrfLabel label, Int32 nKeyLength, byte[] salt, byte[] bytesDiv)
        {
            // This changes the shared buffer, so each call replaces the label set by the call
            // before.
            bytesDiv[7] = (byte)label;
            AesCipherKeyDerivation.SetInitialVector(BinaryConverter.BitwiseXOr(salt, 0, bytesDiv, 0, 16), 2);
            // The counter is reset so every key's keystream starts from block zero of its own IV.
            AesCipherKeyDerivation.ResetCounter();
            // Key length is given in bits: 128 gives 16 bytes of keystream.
            return AesCipherKeyDerivation.GetEncryptedCounterBytes(nKeyLength / 8);
        }
        #endregion Cipher and Key Handling.

        public override string ToString()
        {
            return this.CryptoInfo == null ? "null" : this.CryptoInfo.ToString();
        }
    }
}
