/*
 * Reads attribute values and object type headers from the binary data stream of an ElroFen
 * archive, one value at a time, for the diff proxies. GetObjDesc consumes the Int32 type id that
 * precedes each object and resolves it through the schema. GetAttr then decodes one value whose
 * layout is chosen by the descriptor's AttrValueType. Both methods advance the one shared
 * BinaryReader, so callers must ask for objects and attributes in exactly the order they were
 * written, or every later read starts at the wrong byte.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using NorroRex.MathObjects;
using RentaZa.Serialization;
using RentaZa.Serialization.Diff.DiffProxy;
using RentaZa.Serialization.Diff.DynamicDesc;
using RentaZa.Serialization.Desc;
using RentaZa.Util.Other;

namespace NorroRex.Serialization.Diff
{
    public class BinaryDiffReader : IDiffReader
    {
        private BinaryReader reader;
        public BinaryReader Reader => reader;

        public Stream Stream => Reader.BaseStream;

        public BinaryDiffReader(Stream stream, Encoding encoding)
        {
            // The encoding only governs ReadString; BinaryReader always reads numbers
            // little-endian whatever encoding is given.
            reader = new BinaryReader(stream, encoding);
        }

        public IAttrProxy GetAttr(DynamicAttrDesc attrValueType)
        {
            switch (attrValueType.AttrValueType)
            {
                case AttrValueType.eINT:
                {
                    int value = Reader.ReadInt32();
                    return new IntAttr(attrValueType, value);
                }
                // Integer and enum arrays share one layout: an Int32 count followed by that many
                // Int32 values. A count of zero or less gives an empty list, and the other array
                // cases below use the same count prefix.
                case AttrValueType.eINTARR:
                case AttrValueType.eENUMARR:
                {
                    var lst = new List<int>();
                    int count = Reader.ReadInt32();
                    for (int i = 0; i < count; i++)
                    {
                        lst.Add(Reader.ReadInt32());
                    }

                    return new IntListAttr(attrValueType, lst);
                }
                case AttrValueType.eFLOAT:
                {
                    float value = Reader.ReadSingle();
                    return new FloatAttr(attrValueType, value);
                }
                case AttrValueType.eFLOATARR:
                {
                    var lst = new List<float>();
                    int count = Reader.ReadInt32();
                    for (int i = 0; i < count; i++)
                    {
                        lst.Add(Reader.ReadSingle());
                    }

                    return new FloatListAttr(attrValueType, lst);
                }
                case AttrValueType.eDOUBLE:
                {
                    double value = Reader.ReadDouble();
                    return new DoubleAttr(attrValueType, value);
                }
                case AttrValueType.eDOUBLEARR:
                {
                    var lst = new List<double>();
                    int count = Reader.ReadInt32();
                    for (int i = 0; i < count; i++)
                    {
                        lst.Add(Reader.ReadDouble());
                    }

                    return new DoubleListAttr(attrValueType, lst);
                }
                case AttrValueType.eSTRING:
                {
                    // ReadString expects the BinaryReader string format: a 7-bit encoded byte
                    // length followed by that many bytes in the reader's encoding.
                    string value = Reader.ReadString();
                    return new StringAttr(attrValueType, value);
                }
                case AttrValueType.eSTRINGARR:
                {
                    var lst = new List<string>();
                    int count = Reader.ReadInt32();
                    for (int i = 0; i < count; i++)
                    {
                        lst.Add(Reader.ReadString());
                    }

                    return new StringListAttr(attrValueType, lst);
                }
                case AttrValueType.eARGB:
                {
                    // A color is stored as one packed Int32, handed whole to Color.
                    var val = new Color(Reader.ReadInt32());
                    return new ColorAttr(attrValueType, val);
                }
                case AttrValueType.eGUID:
                {
                    // Each Guid takes exactly 16 raw bytes, passed unchanged to
                    // GuidUtil.FromBigEndianByteArray rather than to the Guid byte-array
                    // constructor.
                    var guid = GuidUtil.FromBigEndianByteArray(Reader.ReadBytes(16));
                    return new GuidAttr(attrValueType, guid);
                }
                case AttrValueType.eGUIDARR:
                {
                    var lst = new List<Guid>();
                    int count = Reader.ReadInt32();
                    for (int i = 0; i < count; i++)
                    {
                        lst.Add(GuidUtil.FromBigEndianByteArray(Reader.ReadBytes(16)));
                    }

                    return new GuidListAttr(attrValueType, lst);
                }
                case AttrValueType.ePNG:
                {
                    // The image byte count is clamped to what is left in the stream. A count of
                    // 1000 with 200 bytes remaining reads 200 bytes and ends at the stream's end
                    // instead of throwing. A negative count is not clamped, and ReadBytes rejects
                    // it.
                    int count = Reader.ReadInt32();
                    long remaining = Stream.Length - Stream.Position;
                    if (count > remaining)
                        count = (int)Math.Max(0L, remaining);
                    var bytes = Reader.ReadBytes(count);
                    return new ByteListAttr(attrValueType, bytes);
                }
                // Any other value type has no binary layout here, so the read stops with an
                // exception.
                default:
                    throw new ApplicationException("Unhandled attribute value type: " +
                                                   attrValueType.ToString());
            }
        }

        public DynamicObjDesc GetObjDesc(DynamicSchema schema)
        {
            // An id that is not in TypeIDtoName makes the dictionary indexer throw
            // KeyNotFoundException.
            int typeID = Reader.ReadInt32();

            return schema.TypeIDtoName[typeID];
        }
    }
}
