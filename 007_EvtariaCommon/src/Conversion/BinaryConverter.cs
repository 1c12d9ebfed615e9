using System;

namespace Evtaria.Common.Conversion
{
    public class BinaryConverter
    {
        /// <summary>
        /// The machine's byte order is read once and shared by all the conversions below.
        /// </summary>
        public static readonly bool IsLittleEndian = BitConverter.IsLittleEndian;

        /// <summary>
        /// converts byte array from little endian to local byte order
        /// </summary>
        /// <param name="bytesData">byte array (will be changed)</param>
        public static void LittleEndianToSystemByteOrder(byte[] bytesData)
        {
            // Array.Reverse flips the whole array. That is correct only when the array holds
            // exactly one value, such as the 4 bytes of an int.
            if (!IsLittleEndian)
                Array.Reverse(bytesData);
        }

        /// <summary>
        /// converts byte array from big endian to local byte order
        /// </summary>
        /// <param name="bytesData">byte array (will be changed)</param>
        public static void BigEndianToSystemByteOrder(byte[] bytesData)
        {
            // On a little-endian machine, converting from big-endian is a full reversal. Otherwise
            // the array is left untouched.
            if (IsLittleEndian)
                Array.Reverse(bytesData);
        }
        
        /// <summary>
        /// converts byte array from local byte order to little endian
        /// </summary>
        /// <param name="bytesData">byte array (will be changed)</param>
        public static void SystemByteOrderToLittleEndian(byte[] bytesData)
        {
            // The conversion is symmetric: the same reversal converts in both directions.
            if (!IsLittleEndian)
                Array.Reverse(bytesData);
        }

        /// <summary>
        /// converts byte array from local byte order to big endian
        /// </summary>
        /// <param name="bytesData">byte array (will be changed)</param>
        public static void SystemByteOrderToBigEndian(byte[] bytesData)
        {
            if (IsLittleEndian)
                Array.Reverse(bytesData);
        }

        /// <summary>
        /// converts byte array part from little endian to local byte order
        /// </summary>
        /// <param name="bytesData">byte array (will be changed)</param>
        /// <param name="index">index in array where sub array starts</param>
        /// <param name="length">length of sub array</param>
        public static void LittleEndianToSystemByteOrder(byte[] bytesData, int index, int length)
        {
            // Only the bytes from index up to index + length are reversed. Bytes outside that part
            // keep their positions.
            if (!IsLittleEndian)
                Array.Reverse(bytesData, index, length);
        }

        /// <summary>
        /// converts byte array part from big endian to local byte order
        /// </summary>
        /// <param name="bytesData">byte array (will be changed)</param>
        /// <param name="index">index in array where sub array starts</param>
        /// <param name="length">length of sub array</param>
        public static void BigEndianToSystemByteOrder(byte[] bytesData, int index, int length)
        {
            if (IsLittleEndian)
                Array.Reverse(bytesData, index, length);
        }
        
        /// <summary>
        /// converts byte array part from local byte order to little endian
        /// </summary>
        /// <param name="bytesData">byte array (will be changed)</param>
        /// <param name="index">index in array where sub array starts</param>
        /// <param name="length">length of sub array</param>
        public static void SystemByteOrderToLittleEndian(byte[] bytesData, int index, int length)
        {
            if (!IsLittleEndian)
                Array.Reverse(bytesData, index, length);
        }

        /// <summary>
        /// converts byte array part from local byte order to big endian
        /// </summary>
        /// <param name="bytesData">byte array (will be changed)</param>
        /// <param name="index">index in array where sub array starts</param>
        /// <param name="length">length of sub array</param>
        public static void SystemByteOrderToBigEndian(byte[] bytesData, int index, int length)
        {
            if (IsLittleEndian)
                Array.Reverse(bytesData, index, length);
        }

        /// <summary>
        /// Generates a new array as bitwise Xor
        /// </summary>
        /// <param name="bytesInput1">First array (remains unchanged)</param>
        /// <param name="nOffset1">Position in the first array</param>
        /// <param name="bytesInput2">Second array (remains unchanged)</param>
        /// <param name="nOffset2">Position in the second array</param>
        /// <param name="nLength">Number of Bytes</param>
        /// <returns>The new Array</returns>
        public static byte[] BitwiseXOr(byte[] bytesInput1, int nOffset1, byte[] bytesInput2, int nOffset2, int nLength)
        {
            // The result always has nLength bytes and starts at index 0, whatever the offsets are.
            // Both source ranges must hold at least nLength bytes from their offsets, or the
            // indexing throws.
            byte[] bytesOut = new byte[nLength];

            for (int index = 0; index < nLength; index++)
            {
                bytesOut[index] = (byte)(bytesInput1[index + nOffset1] ^ bytesInput2[index + nOffset2]);
            }

            return bytesOut;
        }

        /// <summary>
        /// Xor opertation with explicit update on first parameter
        /// </summary>
        /// <param name="bytesInOut">First Array (will be changed)</param>
        /// <param name="nOffsetInOut">Position in the first array</param>
        /// <param name="bytesIn2">Second array (remains unchanged)</param>
        /// <param name="nOffsetIn2">Position in the second array</param>
        /// <param name="nLength">Number of Bytes</param>
        public static void BitwiseXOrImplicit(byte[] bytesInOut, int nOffsetInOut, byte[] bytesIn2, int nOffsetIn2, int nLength)
        {
            for (int index = 0; index < nLength; index++)
            {
                // If bytesIn2 is the same array as bytesInOut with the same offset, every byte
                // becomes zero.
                bytesInOut[index + nOffsetInOut] = (byte)(bytesInOut[index + nOffsetInOut] ^ bytesIn2[index + nOffsetIn2]);
            }
        }

        public static void Increment(byte[] counter, int nOffset, int nLength)
        {
            // Treats the range as a big-endian counter: it starts at the last byte, the least
            // significant, and carries toward nOffset. The end is clamped to counter.Length, so a
            // length running past the array counts only up to its last byte. For example, {0x01,
            // 0xFF} becomes {0x02, 0x00}.
            for (int i = ((nOffset + nLength) <= counter.Length ? nOffset + nLength : counter.Length) - 1; i >= nOffset; --i)
            {
                // The sum is computed as an int so that 0xFF + 1 shows up as 256 instead of
                // wrapping back to 0.
                int nIncremented = counter[i] + 1;
                if (nIncremented > 0xff)
                {
                    //out-of-bound byte: set it to zero and increase the next one
                    counter[i] = 0x00;
                }
                else
                {
                    counter[i] = (byte)nIncremented;
                    // The first byte that does not overflow ends the carry. If every byte was
                    // 0xFF, the loop falls through and the range wraps to all zeros without any
                    // signal.
                    return;
                }
            }
        }

        /// <summary>
        /// This is a static method with the same name as object.Equals(object, object). It compares
        /// content, not references.
        /// </summary>
        public static bool Equals(byte[] bytes1, byte[] bytes2)
        {
            // The same reference, or both null, counts as equal before any length check.
            if (bytes1 == bytes2)
                return true;
            // Exactly one null is never equal. This check must come before the Length accesses
            // below.
            if (bytes1 == null || bytes2 == null)
                return false;
            if (bytes1.Length != bytes2.Length)
                return false;
            
            for (int ii = 0; ii < bytes1.Length; ii++)
                if (bytes1[ii] != bytes2[ii])
                    return false;
            
            return true;
        }
    }
}
