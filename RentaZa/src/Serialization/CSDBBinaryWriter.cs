/*
 * Collects attribute values in an in-memory buffer as a flat binary stream, then copies that
 * buffer to a caller's stream. Each SerializeAttr overload picks an encoding from the
 * AttrValueType argument and throws NotImplementedException for any type it does not handle. The
 * attribute name and unit are not written, so a reader must know the order and types of the values
 * in advance. Collection overloads go through WritePrefixedArr, which writes an Int32 count
 * followed by the elements. WriteBinaryData drains the buffer, optionally preceded by its length,
 * then empties it so the same instance can collect the next batch.
 */
using NorroRex.ModelObjects;
using NorroRex.Util;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace NorroRex.Serialization {

    /// <summary>
    /// Serializes objects to binary
    /// </summary>
    public class CSDBBinaryWriter : ICSDBWriter {
        /// <summary>
        /// Holds every value written since the last WriteBinaryData call; it is emptied after each
        /// successful copy.
        /// </summary>
        private MemoryStream buffer = new MemoryStream();
        /// <summary>
        /// Cleared together with buffer in WriteBinaryData, so its contents last only until the
        /// next flush.
        /// </summary>
        private HashSet<ISerializable> bufferedObjects = new HashSet<ISerializable>();
        private BinaryWriter binaryBufferWriter;
        /// <summary>
        /// UTF-16 little-endian. BinaryWriter.Write(string) emits a 7-bit encoded byte count and
        /// then the code units, so "AB" becomes the byte 4 followed by four bytes.
        /// </summary>
        public static Encoding Encoding { get; } = new UnicodeEncoding(false, true);
        /// <summary>
        /// Reads the static schemaBuffer at call time, so it reports a length shared by every
        /// instance rather than anything in this instance's buffer.
        /// </summary>
        public static uint SchemaLength => (uint)schemaBuffer.Length;

        public CSDBBinaryWriter() : base() {
            // leaveOpen keeps buffer usable independently of the writer, so WriteBinaryData can
            // keep reading and truncating it.
            binaryBufferWriter = new BinaryWriter(buffer, Encoding, leaveOpen: true);
        }

        public void SerializeAttr(AttributeName attrName, AttrValueType attrValueType, Guid value) {
            switch (attrValueType) {
                case AttrValueType.eGUID:
                    binaryBufferWriter.Write(value.ToBigEndianByteArray());
                    break;
                default:
                    throw new NotImplementedException();
            }
        }
        public void SerializeAttr(AttributeName attrName, AttrValueType attrValueType, IEnumerable<Guid> value) {
            switch (attrValueType) {
                case AttrValueType.eGUIDARR:
                    WritePrefixedArr(value);
                    break;
                default:
                    throw new NotImplementedException();
            }
        }

        public void SerializeAttr(AttributeName attrName, AttrValueType attrValueType, ICSModelObject value) {
            switch (attrValueType) {
                case AttrValueType.eGUID:
                    // A null model object still writes the bytes of Guid.Empty, so its slot in the
                    // stream is never skipped.
                    binaryBufferWriter.Write(value?.InstanceGuid.ToBigEndianByteArray() ?? Guid.Empty.ToByteArray());
                    break;
                default:
                    throw new NotImplementedException();
            }
        }
        public void SerializeAttr(AttributeName attrName, AttrValueType attrValueType, IEnumerable<ICSModelObject> value) {
            switch (attrValueType) {
                case AttrValueType.eGUIDARR:
                    // Null entries become Guid.Empty. Select is lazy, so WritePrefixedArr
                    // evaluates this projection once for the count and again for the elements.
                    WritePrefixedArr(value.Select(x => x?.InstanceGuid ?? Guid.Empty));
                    break;
                default:
                    throw new NotImplementedException();
            }
        }

        public void SerializeAttr(AttributeName attrName, AttrValueType attrValueType, bool value) {
            switch (attrValueType) {
                case AttrValueType.eINT:
                    // A boolean takes a full 4-byte Int32: 1 for true, 0 for false.
                    binaryBufferWriter.Write(value ? 1 : 0);
                    break;
                default:
                    throw new NotImplementedException();
            }
        }
        public void SerializeAttr(AttributeName attrName, AttrValueType attrValueType, int value, Unit unit = Unit.noUnit) {
            switch (attrValueType) {
                case AttrValueType.eINT:
                case AttrValueType.eARGB:
                    binaryBufferWriter.Write(value);
                    break;
                // eFLOAT stores the integer as a 4-byte float, which loses precision above 2^24;
                // for example, 16777217 is written as 16777216.
                case AttrValueType.eFLOAT:
                    binaryBufferWriter.Write((float)value);
                    break;
                case AttrValueType.eDOUBLE:
                    binaryBufferWriter.Write((double)value);
                    break;
                default:
                    throw new NotImplementedException();
            }
        }
        public void SerializeAttr(AttributeName attrName, AttrValueType attrValueType, IEnumerable<int> value, Unit unit = Unit.noUnit) {
            switch (attrValueType) {
                case AttrValueType.eINTARR:
                    WritePrefixedArr(value);
                    break;
                default:
                    throw new NotImplementedException();
            }
        }
        public void SerializeAttr(AttributeName attrName, AttrValueType attrValueType, float value, Unit unit = Unit.noUnit) {
            switch (attrValueType) {
                case AttrValueType.eINT:
                    // The cast truncates toward zero, so 2.7f is written as 2 and -2.7f as -2.
                    binaryBufferWriter.Write((int)value);
                    break;
                case AttrValueType.eFLOAT:
                    binaryBufferWriter.Write((float)value);
                    break;
                case AttrValueType.eDOUBLE:
                    binaryBufferWriter.Write((double)value);
                    break;
                default:
                    throw new NotImplementedException();
            }
        }
        public void SerializeAttr(AttributeName attrName, AttrValueType attrValueType, IEnumerable<float> value, Unit unit = Unit.noUnit) {
            switch (attrValueType) {
                case AttrValueType.eFLOATARR:
                    WritePrefixedArr(value);
                    break;
                default:
                    throw new NotImplementedException();
            }
        }
        public void SerializeAttr(AttributeName attrName, AttrValueType attrValueType, double value, Unit unit = Unit.noUnit) {
            switch (attrValueType) {
                case AttrValueType.eINT:
                    binaryBufferWriter.Write((int)value);
                    break;
                case AttrValueType.eFLOAT:
                    // Narrows to single precision, so 0.1 is stored as the nearest float rather
                    // than the nearest double.
                    binaryBufferWriter.Write((float)value);
                    break;
                case AttrValueType.eDOUBLE:
                    binaryBufferWriter.Write((double)value);
                    break;
                default:
                    throw new NotImplementedException();
            }
        }
        public void SerializeAttr(AttributeName attrName, AttrValueType attrValueType, IEnumerable<double> value, Unit unit = Unit.noUnit) {
            switch (attrValueType) {
                case AttrValueType.eDOUBLEARR:
                    WritePrefixedArr(value);
                    break;
                default:
                    throw new NotImplementedException();
            }
        }

        public void SerializeAttr(AttributeName attrName, AttrValueType attrValueType, string value) {
            switch (attrValueType) {
                case AttrValueType.eSTRING:
                    binaryBufferWriter.Write(value);
                    break;
                default:
                    throw new NotImplementedException();
            }
        }
        public void SerializeAttr(AttributeName attrName, AttrValueType attrValueType, IEnumerable<string> value) {
            switch (attrValueType) {
                case AttrValueType.eSTRINGARR:
                    WritePrefixedArr(value);
                    break;
                default:
                    throw new NotImplementedException();
            }
        }

        public void SerializeAttr(AttributeName attrName, AttrValueType attrValueType, System.Enum value) {
            // IsDefined rejects any value not declared in the enum, including bitwise combinations
            // of flags. Because value.GetType() is called, a null value also fails here before
            // anything is written.
            if (!Enum.IsDefined(value.GetType(), value)) {
                throw new ArgumentException("Enum value is not a defined value of this enumeration:" + value.GetType() + value.ToString());
            }
            switch (attrValueType) {
                case AttrValueType.eINT:
                    // Convert.ToInt32 throws OverflowException for an enum member whose underlying
                    // value does not fit in an Int32.
                    binaryBufferWriter.Write(Convert.ToInt32(value));
                    break;
                default:
                    throw new NotImplementedException();
            }
        }
        public void SerializeAttr<T>(AttributeName attrName, AttrValueType attrValueType, IEnumerable<T> value) where T : System.Enum {
            switch (attrValueType) {
                case AttrValueType.eENUMARR:
                    WritePrefixedArr(value);
                    break;
                default:
                    throw new NotImplementedException();
            }
        }

        private void WritePrefixedArr(IEnumerable<Guid> array) {
            // Count() and the foreach each enumerate the sequence, so it must yield the same items
            // both times or the prefix will not match the elements. A null sequence throws from
            // Count() before anything is written. For example, {5, 7} as eINTARR writes 2, 5 and 7
            // as three 4-byte Int32 values.
            binaryBufferWriter.Write(array.Count());
            foreach (Guid item in array) {
                binaryBufferWriter.Write(item.ToBigEndianByteArray());
            }
        }
        /// <summary>
        /// Each element becomes a 4-byte Int32 via Convert.ToInt32, so n enum values occupy 4 + 4n
        /// bytes.
        /// </summary>
        private void WritePrefixedArr<T>(IEnumerable<T> array) where T : System.Enum {
            binaryBufferWriter.Write(array.Count());
            foreach (T item in array) {
                binaryBufferWriter.Write(Convert.ToInt32(item));
            }
        }
        private void WritePrefixedArr(IEnumerable<float> array) {
            binaryBufferWriter.Write(array.Count());
            foreach (var item in array) {
                binaryBufferWriter.Write(item);
            }
        }
        private void WritePrefixedArr(IEnumerable<double> array) {
            binaryBufferWriter.Write(array.Count());
            foreach (var item in array) {
                binaryBufferWriter.Write(item);
            }
        }
        private void WritePrefixedArr(IEnumerable<string> array) {
            binaryBufferWriter.Write(array.Count());
            foreach (var item in array) {
                // Each string carries its own 7-bit encoded byte-count prefix after the Int32
                // element count.
                binaryBufferWriter.Write(item);
            }
        }
        private void WritePrefixedArr(IEnumerable<int> array) {
            binaryBufferWriter.Write(array.Count());
            foreach (var item in array) {
                binaryBufferWriter.Write(item);
            }
        }

        public void SerializeAttr(AttributeName attrName, AttrValueType attrValueType, byte[] value) {
            // The array is wrapped before the type check, so a null array throws from the
            // MemoryStream constructor whatever attrValueType is.
            using (MemoryStream ms = new MemoryStream(value, writable: false)) {
                switch (attrValueType) {
                    case AttrValueType.ePNG:
                        // An Int32 byte length precedes the raw bytes, so a 300-byte image takes
                        // 304 bytes in the buffer.
                        binaryBufferWriter.Write((int)ms.Length);
                        ms.Position = 0;
                        // BaseStream is buffer itself, so the image bytes follow the length prefix
                        // directly with no further encoding.
                        ms.CopyTo(this.binaryBufferWriter.BaseStream);
                        break;
                    default:
                        throw new NotImplementedException();
                }
            }
        }

        /// <summary>
        /// Being static, one stream is shared by every instance; 1024 is only the initial capacity,
        /// not a limit.
        /// </summary>
        private static MemoryStream schemaBuffer = new MemoryStream(1024);

        public void WriteBinaryData(Stream stream, bool prefixed = false) {
            if (prefixed) {
                using (var zsBinaryWriter = new BinaryWriter(stream, Encoding, leaveOpen: true)) {
                    // Writes an 8-byte little-endian length. The temporary writer uses leaveOpen
                    // so that disposing it does not close the caller's stream. This prefix is
                    // written even when the buffer is empty, giving a length of 0.
                    zsBinaryWriter.Write((ulong)buffer.Length);
                }
            }
            buffer.Position = 0;
            // This check is required because CopyTo rejects a buffer size of zero, which the next
            // call would pass for an empty buffer. Returning here leaves bufferedObjects as it is.
            if (buffer.Length == 0) {
                return;
            }
            // The second argument is the copy buffer size, set to the whole length so the data
            // moves in a single chunk.
            buffer.CopyTo(stream, (int)buffer.Length);
            // Truncating also moves Position back to 0, so the next SerializeAttr call starts a
            // fresh batch at the start of buffer.
            buffer.SetLength(0);
            bufferedObjects.Clear();
        }
    }
}
