/*
 * Encodes attribute values into an in-memory buffer. Ints, floats and ARGB take 4 bytes, doubles
 * 8, and GUIDs 16 via GuidUtil.ToBigEndianByteArray; strings are length-prefixed, and arrays start
 * with an Int32 element count. Each SerializeAttr overload checks the requested AttrValueType and
 * throws NotImplementedException for combinations it cannot write; attrName and unit are not used.
 * WriteBinaryData copies the accumulated bytes to a target stream, optionally preceded by a 64-bit
 * length, and then empties the buffer so the same writer can collect the next batch.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using NorroRex.ModelObjects;
using RentaZa.Serialization;
using RentaZa.Serialization.Desc;
using RentaZa.Util.Other;

namespace NorroRex.Serialization
{
    public class DBBinaryWriter : ICSDBWriter
    {       
        /// <summary>
        /// Collects every SerializeAttr write until WriteBinaryData flushes it.
        /// </summary>
        MemoryStream buffer = new MemoryStream();
        private BinaryWriter binaryBufferWriter;
        HashSet<ISerializable> bufferedObjects = new HashSet<ISerializable>();
        /// <summary>
        /// Reports the length of the static schema buffer shared by all instances. The 1024 passed
        /// to its constructor is an initial capacity, so the length starts at 0.
        /// </summary>
        public static uint SchemaLength => (uint)schemaBuffer.Length;
        static System.IO.MemoryStream schemaBuffer = new System.IO.MemoryStream(1024);
        /// <summary>
        /// UTF-16 little-endian. BinaryWriter.Write(string) emits a 7-bit-encoded byte count and
        /// then 2 bytes per code unit, with no byte-order mark.
        /// </summary>
        public static System.Text.Encoding Encoding { get; } = new UnicodeEncoding(bigEndian: false, byteOrderMark: true);

        public DBBinaryWriter()
        {
            // leaveOpen is true so that the BinaryWriter never closes the buffer it wraps.
            this.binaryBufferWriter = new BinaryWriter(buffer, DBBinaryWriter.Encoding, true);
        }

        public void SerializeAttr(string attrName, AttrValueType attrValueType, Guid value)
        {
            if (attrValueType == AttrValueType.eGUID)
                this.binaryBufferWriter.Write(GuidUtil.ToBigEndianByteArray(value));
            else
                throw new NotImplementedException();
        }

		public void SerializeAttr(string attrName, AttrValueType attrValueType, IEnumerable<Guid> value)
        {
            if (attrValueType == AttrValueType.eGUIDARR)
                this.WritePrefixedArr(value);
            else
                throw new NotImplementedException();
        }

		public void SerializeAttr(string attrName, AttrValueType attrValueType, IModelObject value)
        {
            if (attrValueType == AttrValueType.eGUID)
                this.binaryBufferWriter.Write((value != null ? GuidUtil.ToBigEndianByteArray(value.InstanceGuid) : null) ?? Guid.Empty.ToByteArray());
            else
                throw new NotImplementedException();
        }

		public void SerializeAttr(string attrName, AttrValueType attrValueType, IEnumerable<IModelObject> value)
        {
            if (attrValueType == AttrValueType.eGUIDARR)
                this.WritePrefixedArr(value.Select(x => x != null ? x.InstanceGuid : System.Guid.Empty));
            else
                throw new NotImplementedException();
        }

		public void SerializeAttr(string attrName, AttrValueType attrValueType, bool value)
        {
            if (attrValueType == AttrValueType.eINT)
                this.binaryBufferWriter.Write(value ? 1 : 0);
            else
                throw new NotImplementedException();
        }

		public void SerializeAttr(string attrName, AttrValueType attrValueType, int value, Unit unit = Unit.noUnit)
        {
            switch (attrValueType)
            {
                case AttrValueType.eINT:
                case AttrValueType.eARGB:
                    this.binaryBufferWriter.Write(value);
                    break;
                case AttrValueType.eFLOAT:
                    this.binaryBufferWriter.Write((float)value);
                    break;
                case AttrValueType.eDOUBLE:
                    this.binaryBufferWriter.Write((double)value);
                    break;
                default:
                    throw new NotImplementedException();
            }
        }

        public void SerializeAttr(string attrName, AttrValueType attrValueType, IEnumerable<int> value, Unit unit = Unit.noUnit)
        {
            if (attrValueType == AttrValueType.eINTARR)
                this.WritePrefixedArr(value);
            else
                throw new NotImplementedException();
        }

		public void SerializeAttr(string attrName, AttrValueType attrValueType, float value, Unit unit = Unit.noUnit)
        {
            switch (attrValueType)
            {
                case AttrValueType.eINT:
                    // Casting to int truncates toward zero, so 3.7f is written as 3.
                    this.binaryBufferWriter.Write((int)value);
                    break;
                case AttrValueType.eFLOAT:
                    this.binaryBufferWriter.Write(value);
                    break;
                case AttrValueType.eDOUBLE:
                    this.binaryBufferWriter.Write((double)value);
                    break;
                default:
                    throw new NotImplementedException();
            }
        }

        public void SerializeAttr(string attrName, AttrValueType attrValueType, IEnumerable<float> value, Unit unit = Unit.noUnit)
        {
            if (attrValueType == AttrValueType.eFLOATARR)
                this.WritePrefixedArr(value);
            else
                throw new NotImplementedException();
        }

		public void SerializeAttr(string attrName, AttrValueType attrValueType, double value, Unit unit = Unit.noUnit)
        {
            switch (attrValueType)
            {
                case AttrValueType.eINT:
                    this.binaryBufferWriter.Write((int)value);
                    break;
                case AttrValueType.eFLOAT:
                    this.binaryBufferWriter.Write((float)value);
                    break;
                case AttrValueType.eDOUBLE:
                    this.binaryBufferWriter.Write((double)value);
                    break;
                default:
                    throw new NotImplementedException();
            }
        }

		public void SerializeAttr(string attrName, AttrValueType attrValueType, IEnumerable<double> value, Unit unit = Unit.noUnit)
        {
            if (attrValueType == AttrValueType.eDOUBLEARR)
                this.WritePrefixedArr(value);
            else
                throw new NotImplementedException();
        }

		public void SerializeAttr(string attrName, AttrValueType attrValueType, string value)
        {
            if (attrValueType == AttrValueType.eSTRING)
                this.binaryBufferWriter.Write(value ?? "");
            else
                throw new NotImplementedException();
        }

		public void SerializeAttr(string attrName, AttrValueType attrValueType, IEnumerable<string> value)
        {
            if (attrValueType == AttrValueType.eSTRINGARR)
                this.WritePrefixedArr(value);
            else
                throw new NotImplementedException();
        }

		public void SerializeAttr(string attrName, AttrValueType attrValueType, Enum value)
        {
            // The check runs before the value-type check, so an undefined value such as a cast of
            // an out-of-range integer fails even for a supported type. Combined flag values that
            // are not themselves declared also fail here.
            if (!Enum.IsDefined(value.GetType(), value))
                throw new System.ArgumentException("Enum value is not a defined value of this enumeration:" + value.GetType()?.ToString() + value.ToString());
            if (attrValueType == AttrValueType.eINT)
                this.binaryBufferWriter.Write(Convert.ToInt32((object)value));
            else
                throw new NotImplementedException();
        }

		public void SerializeAttr<T>(string attrName, AttrValueType attrValueType, IEnumerable<T> value) where T : Enum
        {
            // Array elements are written as Int32 with no Enum.IsDefined check, unlike the
            // single-value overload.
            if (attrValueType == AttrValueType.eENUMARR)
                this.WritePrefixedArr(value);
            else
                throw new NotImplementedException();
        }

		public void SerializeAttr(string attrName, AttrValueType attrValueType, NorroRex.MathObjects.Color value)
        {
            // Colours take the packed ARGB integer under either eINT or eARGB.
            if (attrValueType == AttrValueType.eINT || attrValueType == AttrValueType.eARGB)
                this.binaryBufferWriter.Write(value.ARGB);
            else
                throw new NotImplementedException();
        }

        private void WritePrefixedArr(IEnumerable<Guid> array)
        {
            // Count() and the foreach each enumerate the sequence, so lazy sequences run twice and
            // must yield the same items both times. For example, two GUIDs produce a 4-byte count
            // of 2 followed by 32 bytes.
            this.binaryBufferWriter.Write(array.Count());
            foreach (var guid in array)
                this.binaryBufferWriter.Write(GuidUtil.ToBigEndianByteArray(guid));
        }

        private void WritePrefixedArr<T>(IEnumerable<T> array) where T : Enum
        {
            this.binaryBufferWriter.Write(array.Count());
            foreach (T val in array)
                this.binaryBufferWriter.Write(Convert.ToInt32((object)val));
        }

        private void WritePrefixedArr(IEnumerable<float> array)
        {
            this.binaryBufferWriter.Write(array.Count());
            foreach (float val in array)
                this.binaryBufferWriter.Write(val);
        }

        private void WritePrefixedArr(IEnumerable<double> array)
        {
            this.binaryBufferWriter.Write(array.Count());
            foreach (double val in array)
                this.binaryBufferWriter.Write(val);
        }

        private void WritePrefixedArr(IEnumerable<string> array)
        {
            this.binaryBufferWriter.Write(array.Count());
            foreach (string val in array)
                this.binaryBufferWriter.Write(val ?? "");
        }

        private void WritePrefixedArr(IEnumerable<int> array)
        {
            this.binaryBufferWriter.Write(array.Count());
            foreach (int val in array)
                this.binaryBufferWriter.Write(val);
        }

		public void SerializeAttr(string attrName, AttrValueType attrValueType, byte[] value)
        {
            // A null array makes the MemoryStream constructor throw before the type check.
            using (System.IO.MemoryStream imageStream = new System.IO.MemoryStream(value, false))
            {
                if (attrValueType != AttrValueType.ePNG)
                    throw new NotImplementedException();

                // Writes the Int32 byte count that GetImage expects. An empty array is written
                // with count 0, which GetImage refuses on reading.
                this.binaryBufferWriter.Write((int)imageStream.Length);
                imageStream.Position = 0;
                imageStream.CopyTo(this.binaryBufferWriter.BaseStream);
            }
        }

		/// <summary>
		/// With prefixed set, the 8-byte length is written even when the buffer is empty; in that
		/// case nothing follows it. The length prefix is written through a separate writer that
		/// leaves the target stream open.
		/// </summary>
		public void WriteBinaryData(System.IO.Stream stream, bool prefixed = false)
        {
            if (prefixed)
            {
                using (var writer = new System.IO.BinaryWriter(stream, DBBinaryWriter.Encoding, leaveOpen: true))
                    writer.Write((ulong)this.buffer.Length);
            }
            this.buffer.Position = 0;
            // CopyTo rejects a buffer size of 0, so an empty buffer returns here. In that case
            // bufferedObjects is also left uncleared.
            if (this.buffer.Length == 0)
                return;
            this.buffer.CopyTo(stream, (int)this.buffer.Length);
            // Truncating the buffer keeps the next batch from repeating the bytes already flushed.
            this.buffer.SetLength(0);
            this.bufferedObjects.Clear();
        }
    }
}
