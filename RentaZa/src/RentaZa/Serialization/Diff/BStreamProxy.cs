/*
 * Holds objects and attributes read through an IDiffReader as loosely typed proxies.
 * ObjProxy.InitFromReader walks an object descriptor's attributes in order and reads each one. It
 * replaces raw GUIDs with references to objects already in the context map, and raw integers with
 * enum names taken from the schema's enum table. Each value is wrapped in a subclass of
 * ValueAttrProxy or ValueListAttrProxy, whose ValueEquals compares values that share the same
 * element type. BytePos records a stream offset so a caller can read there and then return to the
 * stream's current position.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using NorroRex.Serialization;
using System.Resources;
using NorroRex.ModelObjects;
using NorroRex.MathObjects;
using NorroRex.Util;

namespace NorroRex.Serialization.Diff
{
    public struct BytePos
    {
        private readonly long bn;
        private Stream _stream;

        public long StartPosition => bn;

        /// <summary>
        /// Seeks to the recorded offset, runs func, then restores the previous position, so the
        /// stream must be seekable. If func throws, the earlier position is not restored.
        /// </summary>
        public Q UseThenReset<Q>(Func<Stream, Q> func)
        {
            var prevPosition = _stream.Position;
            _stream.Position = StartPosition;
            var result = func(_stream);
            _stream.Position = prevPosition;
            return result;
        }

        public BytePos(long startPosition, Stream stream)
        {
            bn = startPosition;
            _stream = stream;
        }
    }

    public class ObjProxy : CSModelObject
    {
        public DynamicObjDesc Desc { get; private set; }

        public Dictionary<string, IAttrProxy> Attrs { get; private set; } = new Dictionary<string, IAttrProxy>();

        public ObjProxy(DynamicObjDesc objDesc, BytePos pos, Dictionary<string, IAttrProxy> attrs, Guid instanceGuid)
        {
            Desc = objDesc;
            Attrs = attrs;
            InstanceGuid = instanceGuid;
        }

        /// <summary>
        /// Gives an empty descriptor so that ToString works on an instance before InitFromReader
        /// fills it.
        /// </summary>
        public ObjProxy()
        {
            Desc = new DynamicObjDesc("", new DynamicAttrDesc[0]);
        }

        public static ObjProxy InitFromReader(DynamicSchema schema, DynamicObjDesc desc, IDiffReader reader,
            Dictionary<Guid, ICSModelObject> context)
        {
            // The object is created before its attributes because the reference wrappers built
            // below need their owning object.
            var result = new ObjProxy();
            var attributes = new Dictionary<string, IAttrProxy>();
            // Stays Guid.Empty unless the descriptor has an InstanceGuid attribute that the reader
            // returns as a GuidAttr.
            var instanceGuid = Guid.Empty;
            foreach (var attrDesc in desc.AttrDescList)
            {
                var reader_attr = reader.GetAttr(attrDesc);

                // This check comes first, so the object's own GUID is never turned into a
                // reference. It is still stored as an ordinary attribute further down.
                if (attrDesc.AttrName == nameof(AttributeName.InstanceGuid) && reader_attr is GuidAttr guidAttr)
                {
                    instanceGuid = guidAttr.Value;
                }
                else if (reader_attr is GuidAttr guidOneToManyAttr && context.ContainsKey(guidOneToManyAttr.Value))
                {
                    reader_attr = new CSModelObject.DynamicModObjRef(attrDesc, result,
                        context[guidOneToManyAttr.Value].AsCSModelObject);
                }
                else if (reader_attr is GuidListAttr guidListAttr && guidListAttr.Value.Where(guid => context.ContainsKey(guid)).Any())
                {
                    var objectRefList = new CSModelObject.DynamicModObjRefList(attrDesc, result);
                    objectRefList.AddMultiple(guidListAttr.Value.Select(guid =>
                        {
                            if (!context.ContainsKey(guid))
                            {
                                return null;
                            }
                            else
                            {
                                return context[guid];
                            }
                        })
                        .ToList());
                    reader_attr = objectRefList;

                    // Unresolved GUIDs are also kept in an extra attribute. Example: [g1, g2] with
                    // only g1 known gives a reference list [obj1, null] plus
                    // "Name_ERROR_NOT_ALL_GUID_REFERENCES_FOUND" = [g2].
                    var missingReferences = guidListAttr.Value.Where(guid => !context.ContainsKey(guid));
                    if (missingReferences.Any())
                    {
                        var newAttrDesc = new DynamicAttrDesc(attrDesc.AttrName + "_ERROR_NOT_ALL_GUID_REFERENCES_FOUND", attrDesc.Unit, attrDesc.AttrValueType,
                            attrDesc.EnumType);
                        attributes.Add(newAttrDesc.AttrName, new GuidListAttr(newAttrDesc, missingReferences.ToList()));
                    }
                }
                else if (attrDesc.EnumType != "" && reader_attr is IntAttr intAttr1)
                {
                    if (!schema.EnumTable[attrDesc.EnumType].ContainsKey(intAttr1.Value))
                    {
                        // A value missing from the enum table keeps its raw number in EnumValue: 0
                        // is named "Unset", and -1 or any other value, for example 7, is named
                        // "INVALID".
                        switch (intAttr1.Value)
                        {
                            case -1:
                                reader_attr = new EnumAttr(attrDesc, "INVALID", intAttr1.Value);
                                break;
                            case 0:
                                reader_attr = new EnumAttr(attrDesc, "Unset", intAttr1.Value);
                                break;
                            default:
                                reader_attr = new EnumAttr(attrDesc, "INVALID", intAttr1.Value);
                                break;
                        }
                    }

                    else
                    {
                        reader_attr = new EnumAttr(attrDesc, schema.EnumTable[attrDesc.EnumType][intAttr1.Value], intAttr1.Value);
                    }
                }
                else if (attrDesc.EnumType != "" && reader_attr is IntListAttr intListAttr)
                {
                    var enumTable = schema.EnumTable[attrDesc.EnumType];
                    // Unlike single values, a list entry missing from the table becomes its
                    // decimal text, so 7 becomes "7", while the raw ints are kept alongside.
                    reader_attr = new EnumListAttr(attrDesc, intListAttr.Value.Select(i =>
                    {
                        if (enumTable.ContainsKey(i))
                        {
                            return enumTable[i];
                        }
                        else
                        {
                            return i.ToString();
                        }
                    }).ToList(),
                    intListAttr.Value);
                }

                // Dictionary.Add throws ArgumentException if this name is already present,
                // including a name that clashes with an error attribute added earlier.
                attributes.Add(attrDesc.AttrName, reader_attr);
            }
            // The descriptor, attributes and GUID are assigned only after the loop, so an
            // exception thrown during reading leaves no partly filled result.
            result.Desc = desc;
            result.Attrs = attributes;
            result.InstanceGuid = instanceGuid;
            return result;
        }

        public override string ToString()
        {
            return Desc.ObjType + " " + InstanceGuid.ToString();
        }

        public override bool IsValid()
        {
            return true;
        }

        public override void Serialize(ISerializer serializer)
        {
        }
    }

    /// <summary>
    /// Base for single-value attributes; T must be IEquatable&lt;T&gt; so that ValueEquals can
    /// compare with Equals.
    /// </summary>
    public abstract class ValueAttrProxy<T> : IAttrProxy
        where T : IEquatable<T>
    {
        protected ValueAttrProxy(DynamicAttrDesc desc, T value)
        {
            Desc = desc;
            Value = value;
        }

        public DynamicAttrDesc Desc { get; }
        public T Value { get; }
        /// <summary>
        /// The untyped view boxes value types such as int and Guid.
        /// </summary>
        object IAttrProxy.Value => Value;

        /// <summary>
        /// Matches any ValueAttrProxy with the same T, not the same class: an IntAttr and an
        /// ARGBAttr holding 5 compare equal, while an IntAttr and a FloatAttr never do. A null
        /// string Value throws NullReferenceException.
        /// </summary>
        public bool ValueEquals(IAttrProxy other)
        {
            if (other is ValueAttrProxy<T> @new)
            {
                return Value.Equals(@new.Value);
            }
            return false;
        }

        public override string ToString()
        {
            return Desc.ToString() + " Value= " + Value.ToString();
        }
    }

    public abstract class ValueListAttrProxy<T> : IAttrProxy
        where T : IEquatable<T>
    {
        protected ValueListAttrProxy(DynamicAttrDesc desc, IReadOnlyList<T> value)
        {
            Desc = desc;
            Value = value;
        }

        public DynamicAttrDesc Desc { get; }
        public IReadOnlyList<T> Value { get; }
        object IAttrProxy.Value => Value;

        /// <summary>
        /// Equal only if both lists have the same T, the same length and equal elements in the same
        /// order, so [1,2] and [2,1] differ. Equals treats two float or double NaN values as equal.
        /// </summary>
        public bool ValueEquals(IAttrProxy other)
        {
            if (!(other is ValueListAttrProxy<T> @new))
            {
                return false;
            }

            if (Value.Count != @new.Value.Count)
            {
                return false;
            }

            for (int i = 0; i < Value.Count; i++)
            {
                if (!Value[i].Equals(@new.Value[i]))
                {
                    return false;
                }
            }

            return true;
        }
    }

    /// <summary>
    /// Value holds the enum name and EnumValue the raw number. ValueEquals, inherited from the
    /// base, compares names only, so two "INVALID" values with different numbers compare equal.
    /// </summary>
    public class EnumAttr : StringAttr
    {
        public EnumAttr(DynamicAttrDesc desc, string value, int enumValue) : base(desc, value)
        {
            EnumValue = enumValue;
        }

        public int EnumValue { get; }
    }

    /// <summary>
    /// As with EnumAttr, equality uses the name list, not the EnumValue numbers.
    /// </summary>
    public class EnumListAttr : StringListAttr
    {
        public EnumListAttr(DynamicAttrDesc desc, IReadOnlyList<string> value, IReadOnlyList<int> enumValue) : base(desc, value)
        {
            EnumValue = enumValue;
        }

        public IReadOnlyList<int> EnumValue { get; }
    }

    public class GuidAttr : ValueAttrProxy<Guid>
    {
        public GuidAttr(DynamicAttrDesc desc, Guid value) : base(desc, value)
        {
        }
    }

    public class IntAttr : ValueAttrProxy<int>
    {
        public IntAttr(DynamicAttrDesc desc, int value) : base(desc, value)
        {
        }
    }

    public class FloatAttr : ValueAttrProxy<float>
    {
        public FloatAttr(DynamicAttrDesc desc, float value) : base(desc, value)
        {
        }
    }

    public class ColorAttr : ValueAttrProxy<Color>
    {
        public ColorAttr(DynamicAttrDesc desc, Color value) : base(desc, value)
        {
        }
    }

    public class DoubleAttr : ValueAttrProxy<double>
    {
        public DoubleAttr(DynamicAttrDesc desc, double value) : base(desc, value)
        {
        }
    }

    public class StringAttr : ValueAttrProxy<string>
    {
        public StringAttr(DynamicAttrDesc desc, string value) : base(desc, value)
        {
        }
    }

    /// <summary>
    /// Uses the same int type as IntAttr, so the two compare equal when their values match.
    /// </summary>
    public class ARGBAttr : ValueAttrProxy<int>
    {
        public ARGBAttr(DynamicAttrDesc desc, int value) : base(desc, value)
        {
        }
    }

    public class ByteListAttr : ValueListAttrProxy<byte>
    {
        public ByteListAttr(DynamicAttrDesc desc, IReadOnlyList<byte> value) : base(desc, value)
        {
        }
    }

    public class IntListAttr : ValueListAttrProxy<int>
    {
        public IntListAttr(DynamicAttrDesc desc, IReadOnlyList<int> value) : base(desc, value)
        {
        }
    }

    public class FloatListAttr : ValueListAttrProxy<float>
    {
        public FloatListAttr(DynamicAttrDesc desc, IReadOnlyList<float> value) : base(desc, value)
        {
        }
    }

    public class DoubleListAttr : ValueListAttrProxy<double>
    {
        public DoubleListAttr(DynamicAttrDesc desc, IReadOnlyList<double> value) : base(desc, value)
        {
        }
    }

    public class StringListAttr : ValueListAttrProxy<string>
    {
        public StringListAttr(DynamicAttrDesc desc, IReadOnlyList<string> value) : base(desc, value)
        {
        }
    }

    public class ARGBListAttr : ValueListAttrProxy<int>
    {
        public ARGBListAttr(DynamicAttrDesc desc, IReadOnlyList<int> value) : base(desc, value)
        {
        }
    }

    public class GuidListAttr : ValueListAttrProxy<Guid>
    {
        public GuidListAttr(DynamicAttrDesc desc, IReadOnlyList<Guid> value) : base(desc, value)
        {
        }
    }
}
