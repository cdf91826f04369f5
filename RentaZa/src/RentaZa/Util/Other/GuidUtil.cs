using System;

namespace RentaZa.Util.Other
{
    /// <summary>
    /// GUIDs in RFC 4122 (big-endian) byte order: the bytes read in the same order as the hex digits of
    /// <see cref="Guid.ToString()"/>, unlike <see cref="Guid.ToByteArray()"/> which is mixed-endian.
    /// </summary>
    public static class GuidUtil
    {
        /// <summary>
        /// Round-trips with FromBigEndianByteArray. The order differs from ToByteArray in the first
        /// eight bytes.
        /// </summary>
        public static byte[] ToBigEndianByteArray(this Guid guid)
        {
            return guid.ToByteArray(true);
        }

        public static Guid FromBigEndianByteArray(byte[] bytes)
        {
            if (bytes == null)
                throw new ArgumentNullException(nameof(bytes));
            // Checked here so the message states the actual length.
            if (bytes.Length != 16)
                throw new ArgumentException("A GUID needs exactly 16 bytes, got " + bytes.Length + ".", nameof(bytes));
            return new Guid(bytes, true);
        }
    }
}
