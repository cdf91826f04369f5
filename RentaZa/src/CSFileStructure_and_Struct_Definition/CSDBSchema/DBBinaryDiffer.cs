/*
 * Compares two object streams read against one schema and sorts their instance guids into four
 * groups: identical, changed, only in A and only in B. The constructor makes two passes. First it
 * indexes every object in A by guid and stream position. Then it walks B and diffs each object
 * whose guid also appears in A, attribute by attribute. GetObjInstanceGuid and Diff both move the
 * reader streams, so each caller sets or records positions before calling them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZa.Serialization.Diff.DynamicDesc;
using RentaZa.Serialization.DiffOld;

namespace NorroRex.Serialization
{
    public class DBBinaryDiffer
    {
        /// <summary>
        /// Guids whose objects compare byte for byte equal; the value is the object's start
        /// position in the B stream.
        /// </summary>
        private Dictionary<System.Guid, long> identical = new Dictionary<System.Guid, long>();
        private Dictionary<System.Guid, long> onlyInA = new Dictionary<System.Guid, long>();
        private Dictionary<System.Guid, long> onlyInB = new Dictionary<System.Guid, long>();
        /// <summary>
        /// Guids found in both streams with at least one differing attribute, mapped to the
        /// per-attribute differences Diff collected.
        /// </summary>
        private Dictionary<System.Guid, ObjDiffOld> diffs = new Dictionary<System.Guid, ObjDiffOld>();

        public Dictionary<System.Guid, List<System.Guid>> DiffGraph { get; private set; } = new Dictionary<System.Guid, List<System.Guid>>();

        public IReadOnlyDictionary<System.Guid, long> Identical
        {
            get => identical;
        }

        /// <summary>
        /// Value = start pos in CS stream.
        /// </summary>
        public IReadOnlyDictionary<System.Guid, long> OnlyInA
        {
            get => onlyInA;
        }

        /// <summary>
        /// Value = start pos in CS stream.
        /// </summary>
        public IReadOnlyDictionary<System.Guid, long> OnlyInB
        {
            get => onlyInB;
        }

        public IReadOnlyDictionary<System.Guid, ObjDiffOld> Diffs
        {
            get => diffs;
        }

        /// <summary>
        /// Builds a new descriptor on each access, used only to read the integer object-type header
        /// that starts every object.
        /// </summary>
        private static RentaZa.Serialization.Desc.AttrDesc genericInt
        {
            get
            {
                return new RentaZa.Serialization.Desc.AttrDesc(
                       RentaZa.Serialization.Desc.AttributeName.INVALID_ATTR,
                       RentaZa.Serialization.Desc.AttrValueType.eINT,
                       RentaZa.Serialization.Desc.Unit.noUnit);
            }
        }

        /// <summary>
        /// Both readers must be positioned at their first object, since each pass runs from the
        /// current position to the end of its stream.
        /// </summary>
        public DBBinaryDiffer(RentaZa.Serialization.Desc.CSDBSchema schema, CSDBDeserialization.ICSDBReader a, CSDBDeserialization.ICSDBReader b)
        {
            while (a.Stream.Position != a.Stream.Length) // On the first pass, read all of a stream while checking for duplicates in a
            {
                // The position is taken before GetObjInstanceGuid advances the stream past the
                // whole object.
                long framePos = a.Stream.Position;

                Guid instanceGuid = GetObjInstanceGuid(a, schema);

                if (this.OnlyInA.ContainsKey(instanceGuid))
                {
                    throw new Exception("Error: duplicate instanceGuid in A stream: " + instanceGuid);
                }

                else
                {
                    this.onlyInA.Add(instanceGuid, framePos);
                }
            }

            while (b.Stream.Position < b.Stream.Length) // On the second pass, read b and find B's relation to A. A-only objs can exit unmatched
            {
                long framePos = b.Stream.Position;

                Guid instanceGuid = GetObjInstanceGuid(b, schema);

                if (this.OnlyInA.ContainsKey(instanceGuid)) // Obj in b exists in a
                {
                    // Diff reseeks both streams and reads B's object to its end again, so B is
                    // left where the next object starts and the loop continues correctly.
                    ObjDiffOld objDiff = Diff(a, b, schema, framePos, instanceGuid);

                    if (objDiff == null)
                    {
                        identical.Add(instanceGuid, framePos);
                    }
                    else
                    {
                        diffs.Add(instanceGuid, objDiff);
                    }

                    // Removing matched guids means that once B is exhausted, onlyInA holds just
                    // the objects B lacks.
                    onlyInA.Remove(instanceGuid);
                }

                else // Obj in b exists only in b
                {
                    // A matched guid has already moved out of onlyInA, so a repeat of it in B is
                    // caught by the Identical and Diffs checks rather than by OnlyInA.
                    if (this.OnlyInB.ContainsKey(instanceGuid) || this.Identical.ContainsKey(instanceGuid) || this.Diffs.ContainsKey(instanceGuid)) // Duplicate id found in B
                    {
                        throw new Exception("Error: duplicate instanceGuid in B stream: " + instanceGuid);
                    }

                    else
                    {
                        onlyInB.Add(instanceGuid, framePos);
                    }
                }
            }
        }

        /// <summary>
        /// Returns null when every attribute matches; otherwise returns an ObjDiffOld listing each
        /// differing attribute with its start offsets in both streams.
        /// </summary>
        private ObjDiffOld Diff(CSDBDeserialization.ICSDBReader a, CSDBDeserialization.ICSDBReader b, RentaZa.Serialization.Desc.CSDBSchema schema, long bPos, Guid instanceGuid)
        {
            long aPos = OnlyInA[instanceGuid];

            a.Stream.Position = aPos;
            b.Stream.Position = bPos;

            // Both objects are read with A's descriptor, which holds only because the type check
            // below makes them the same type.
            int aObj = a.GetInt32(genericInt); // obj type
            DynamicObjDesc aObjDesc = schema.ObjDescs[aObj];
            int bObj = b.GetInt32(genericInt); // obj type

            if (aObj != bObj)
            {
                throw new Exception("Different Object types in obj diff comparison! InstanceGuid: " + instanceGuid);
            }

            ObjDiffOld diff = new ObjDiffOld(aPos, bPos);

            // These track where the current attribute begins in each stream and advance by that
            // attribute's encoded length after each step.
            long aPosComp = a.Stream.Position;
            long bPosComp = b.Stream.Position;

            foreach (RentaZa.Serialization.Desc.AttrDesc attrInfo in aObjDesc.AttrDescList)
            {
                a.ConsumeAttr(attrInfo);
                long aJumpAhead = a.Stream.Position - aPosComp;
                b.ConsumeAttr(attrInfo);
                long bJumpAhead = b.Stream.Position - bPosComp;

                // Differing encoded lengths already prove a difference, for example 4 bytes in A
                // against 12 in B, so no bytes are compared.
                if (aJumpAhead != bJumpAhead)
                {
                    diff.Diffs.Add(new AttrDiffOld(aPosComp, bPosComp, attrInfo));
                }

                else // if they're the same, we need to metch the decomponsed byte[]
                {
                    // With equal lengths, for example 8 and 8, both streams rewind 8 bytes, the 8
                    // raw bytes are read from each and compared, and each stream ends up back past
                    // the attribute.
                    a.Stream.Position -= aJumpAhead;
                    b.Stream.Position -= bJumpAhead;

                    byte[] aBytes = new byte[aJumpAhead];
                    byte[] bBytes = new byte[aJumpAhead];

                    a.Stream.Read(aBytes, 0, (int)aJumpAhead);
                    b.Stream.Read(bBytes, 0, (int)bJumpAhead);

                    if (!aBytes.SequenceEqual(bBytes))
                    {
                        diff.Diffs.Add(new AttrDiffOld(aPosComp, bPosComp, attrInfo));
                    }
                }

                aPosComp += aJumpAhead;
                bPosComp += bJumpAhead;
            }

            // An empty difference list is reported as null, which the constructor treats as
            // identical.
            if (diff.Diffs.Count > 0)
            {
                return diff;
            }

            else
            {
                return null;
            }
        }

        /// <summary>
        /// Reads one whole object and leaves the reader positioned right after it.
        /// </summary>
        private Guid GetObjInstanceGuid(CSDBDeserialization.ICSDBReader reader, RentaZa.Serialization.Desc.CSDBSchema schema)
        {
            RentaZa.Serialization.Desc.AttrDesc genericInt = new RentaZa.Serialization.Desc.AttrDesc(
                        RentaZa.Serialization.Desc.AttributeName.INVALID_ATTR,
                        RentaZa.Serialization.Desc.AttrValueType.eINT,
                        RentaZa.Serialization.Desc.Unit.noUnit);

            int obj = reader.GetInt32(genericInt);

            DynamicObjDesc idesc = schema.ObjDescs[obj];

            // Stays Guid.Empty if the object's descriptor has no InstanceGuid attribute.
            Guid instanceGuid = Guid.Empty;
            foreach (var attrInfo in idesc.AttrDescList)
            {
                if (attrInfo.AttrName == RentaZa.Serialization.Desc.AttributeName.InstanceGuid.ToString())
                {
                    instanceGuid = reader.GetGuid(attrInfo);
                }

                else
                {
                    // Every other attribute is still consumed so the stream advances over the
                    // entire object.
                    reader.ConsumeAttr(attrInfo);
                }
            }

            return instanceGuid;
        }
    }
}
