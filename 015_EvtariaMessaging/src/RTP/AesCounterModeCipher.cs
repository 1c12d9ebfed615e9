/*
 * Produces an AES counter-mode keystream and XORs it into data. A single AES encryptor in ECB mode
 * without padding encrypts a counter block, and the result is XORed with each 16-byte chunk of
 * input. SetKey must run before Encrypt, and SetInitialVector seeds the counter block, whose
 * trailing CounterLength bytes advance after every block. The counter persists across Encrypt
 * calls, so consecutive calls continue one keystream until ResetCounter or SetInitialVector
 * restarts it. Decrypt and GetEncryptedCounterBytes both reuse Encrypt.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using Evtaria.Common.Conversion;

namespace Evtaria.Messaging.RTP
{
    /// <summary>
    /// AES Counter Mode according to RFC3711 (Section. 4.1.1) and Counter Generation (Section. 4.1.2)
    /// </summary>
    public class AesCounterModeCipher : IDisposable
    {
        #region Public Properties

        /// <summary>
        /// Kept so that ResetCounter can rebuild the counter block from it at any time.
        /// </summary>
        public byte[] InitialVector { get; private set; }
        /// <summary>
        /// Current counter block, one cipher block long, which is encrypted to produce each
        /// keystream block.
        /// </summary>
        byte[] CounterBytes { get; set; }
        /// <summary>
        /// Number of trailing counter-block bytes that IncrementCounter advances; SetInitialVector
        /// clamps it to the IV length.
        /// </summary>
        public int CounterLength { get; private set; }
        public int BlockSize {
            get { return AesProvider.BlockSize; }
            set { AesProvider.BlockSize = value; }
        }
        AesCryptoServiceProvider AesProvider { get; set; }
        ICryptoTransform AesCrypto { get; set; }

        #endregion 

        #region Public Constructors
        public AesCounterModeCipher()
        {
            // ECB without padding turns the provider into a raw single-block encryptor, and
            // Encrypt builds counter mode on top of it.
            AesProvider = new AesCryptoServiceProvider()
            {
                BlockSize = 128,
                Mode = CipherMode.ECB,
                Padding = PaddingMode.None,
            };
        } 
        #endregion 

        #region Public Methods

        public void SetKey(byte[] key)
        {
            // The key length must be a multiple of 16 bytes; for example, 16 bytes gives KeySize
            // 128 and 32 bytes gives 256.
            if (key == null || (key.Length % 16) > 0) 
                throw new InvalidOperationException("Invalid key");
            // A previous encryptor is disposed before it is replaced, so repeated SetKey calls do
            // not leave transforms open.
            if (AesCrypto != null) {
                AesCrypto.Dispose();
                AesCrypto = null;
            }
            // ECB mode does not use an IV; this buffer only supplies CreateEncryptor's argument.
            byte[] iv = new byte[(BlockSize / 8)];
            AesProvider.KeySize = key.Length * 8;
            AesCrypto = AesProvider.CreateEncryptor(key, iv);
        }

        /// <summary>
        /// Also resets the counter immediately. For example, a 14-byte IV with nCounterLength 16
        /// gives CounterLength 14.
        /// </summary>
        public void SetInitialVector(byte[] iv, int nCounterLength)
        {
            InitialVector = iv;
            CounterLength = Math.Min(iv.Length, nCounterLength);
            ResetCounter();
        }

        public void ResetCounter()
        {
            int blockSizeByte = (AesProvider.BlockSize / 8);
            // The buffer is reallocated only when it is missing or the block size has changed.
            if (CounterBytes == null || CounterBytes.Length != blockSizeByte) {
                CounterBytes = new byte[blockSizeByte];
            }
            // Without an IV the block is only allocated, so an existing counter of the right size
            // keeps its current value.
            if (InitialVector != null && InitialVector.Length > 0) {
                // A short IV fills the leading bytes; the rest are zero.
                Array.Clear(CounterBytes, 0, CounterBytes.Length);
                Buffer.BlockCopy(InitialVector, 0, CounterBytes, 0, Math.Min(InitialVector.Length, CounterBytes.Length));
            }
        }

        private void IncrementCounter()
        {
            // Offset of the counter field. With a 16-byte block and CounterLength 2, bytes 14 and
            // 15 advance; if CounterLength covers the whole block, the offset is 0.
            var lowestCounterIndex = (CounterBytes.Length > CounterLength ? CounterBytes.Length - CounterLength : 0);
            BinaryConverter.Increment(CounterBytes, lowestCounterIndex,CounterBytes.Length - lowestCounterIndex);
        }
        

        public byte[] Encrypt(byte[] input)
        {
            if (AesCrypto == null) throw new InvalidOperationException("No key set. Please call SetKey() first!");

            int blockSizeByte = (AesProvider.BlockSize / 8);
            // Allocates the counter when SetInitialVector was never called.
            if (CounterBytes == null) ResetCounter();
            int i = 0;
            byte[] enc = new byte[blockSizeByte];
            byte[] output = new byte[input.Length];
            // The output starts as a copy of the input and is XORed in place, so the caller's
            // array stays unchanged.
            Buffer.BlockCopy(input, 0, output, 0, input.Length);
            // The strict comparison leaves the last chunk, even a full one, for the final step.
            // For a 40-byte input, the loop covers bytes 0–15 and 16–31, and the final step XORs 8
            // bytes at offset 32. A 32-byte input loops once and ends with a full 16-byte final
            // block.
            while (input.Length > i + blockSizeByte) {
                AesCrypto.TransformBlock(CounterBytes, 0, blockSizeByte, enc, 0);
                BinaryConverter.BitwiseXOrImplicit(output, i, enc, 0, blockSizeByte);
                i += blockSizeByte;
                IncrementCounter();
            }
            // An empty input skips both steps and returns an empty array without advancing the
            // counter.
            if (input.Length > i) {
                enc = AesCrypto.TransformFinalBlock(CounterBytes, 0, blockSizeByte);
                // Only the remaining bytes are XORed, so no padding is needed and the output
                // length always equals the input length.
                BinaryConverter.BitwiseXOrImplicit(output, i, enc, 0, Math.Min(blockSizeByte, input.Length - i));
                IncrementCounter();
            }
            return output;
        }

        /// <summary>
        /// XOR with the same keystream undoes itself, so decryption only needs the counter at the
        /// same position used for encryption.
        /// </summary>
        public byte[] Decrypt(byte[] input)
        {
            return Encrypt(input);
        }

        /// <summary>
        /// Encrypting zeros returns the raw keystream and advances the counter once per started
        /// block; for example, 20 bytes advances it twice.
        /// </summary>
        public byte[] GetEncryptedCounterBytes(int nLenght)
        {
            byte[] plain = new byte[nLenght];
            return Encrypt(plain);
        }

        /// <summary>
        /// nKeyLength is given in bits, so 128 returns 16 bytes. This method does not touch the
        /// cipher's key or counter.
        /// </summary>
        public byte[] Rfc2898GenerateKey(string strPassword, int nKeyLength, byte[] salt, int iterations) {
            var pdb = new Rfc2898DeriveBytes(strPassword, salt,iterations);
            return pdb.GetBytes(nKeyLength / 8);
        }
        #endregion 

        #region IDisposable Members

        /// <summary>
        /// Disposes the encryptor, clears the provider and drops both references; a second call
        /// finds them null and does nothing.
        /// </summary>
        public void Dispose()
        {
            if (AesCrypto != null)
            {
                AesCrypto.Dispose();
                AesCrypto = null;
            }
            if (AesProvider != null)
            {
                AesProvider.Clear();
                AesProvider = null;
            }
        }

        #endregion
    }
}
