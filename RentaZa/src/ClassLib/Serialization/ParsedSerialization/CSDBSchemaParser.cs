/*
 * Implements the writer interface so that running an ordinary serialization through it builds a
 * CSDBSchema instead of writing bytes. The serialized values themselves are ignored; only
 * attribute names, value types, units and enum types are recorded. An integer call named
 * INVALID_ATTR marks the start of an object and carries its type id. The first object of each new
 * type turns recording on, and every following attribute call adds one descriptor to that type.
 * Recording stays off for instances of types already seen, so each type's layout is taken from its
 * first instance only.
 */
using System;
using System.Collections.Generic;
using NorroRex.ModelObjects;
using NorroRex.MathObjects;
using RentaZa.Serialization.Desc;
using RentaZa.Serialization.Diff.DynamicDesc;

namespace NorroRex.Serialization
{
    public class CSDBSchemaParser : ICSDBWriter
    {
        /// <summary>
        /// Type id of the object whose attributes are being recorded; meaningful only while
        /// unKnownObj is true.
        /// </summary>
        private int currentObjID;
        /// <summary>
        /// True between the header of a first-seen type and the next header call; every attribute
        /// overload checks it.
        /// </summary>
        private bool unKnownObj;
        private Func<int, string> getDynamicObjectType;
        /// <summary>
        /// The dictionary handed to the Schema constructor; new type descriptors are added here.
        /// </summary>
        private Dictionary<int, DynamicObjDesc> _objDescs = new Dictionary<int, DynamicObjDesc>();
        /// <summary>
        /// Keeps, per type id, the same list instance that is passed into that type's descriptor.
        /// </summary>
        private Dictionary<int, List<DynamicAttrDesc>> _attrDescsByObjType = new Dictionary<int, List<DynamicAttrDesc>>();
        public CSDBSchema Schema { get; }

        public CSDBSchemaParser(Func<int, string> getDynamicObjectType)
        {
            this.getDynamicObjectType = getDynamicObjectType;
            Schema = new CSDBSchema(_objDescs, new Dictionary<string, IReadOnlyDictionary<string, int>>(), ElroFenVersion.Current, null);
        }

        /// <summary>
        /// This overload and the others like it record the name and value type with no unit and an
        /// empty type name, and ignore the value.
        /// </summary>
        public void SerializeAttr(string attrName, AttrValueType attrValueType, Guid value)
        {
            if (unKnownObj)
            {
                Schema.ObjDescs[currentObjID].AddAttrDesc(new DynamicAttrDesc(attrName, Unit.noUnit, attrValueType, ""));
            }
        }
        public void SerializeAttr(string attrName, AttrValueType attrValueType, IEnumerable<Guid> value)
        {
            if (unKnownObj)
            {
                Schema.ObjDescs[currentObjID].AddAttrDesc(new DynamicAttrDesc(attrName, Unit.noUnit, attrValueType, ""));
            }
        }
        public void SerializeAttr(string attrName, AttrValueType attrValueType, IModelObject value)
        {
            if (unKnownObj)
            {
                Schema.ObjDescs[currentObjID].AddAttrDesc(new DynamicAttrDesc(attrName, Unit.noUnit, attrValueType, ""));
            }
        }
        public void SerializeAttr(string attrName, AttrValueType attrValueType, IEnumerable<IModelObject> value)
        {
            if (unKnownObj)
            {
                Schema.ObjDescs[currentObjID].AddAttrDesc(new DynamicAttrDesc(attrName, Unit.noUnit, attrValueType, ""));
            }
        }
        public void SerializeAttr(string attrName, AttrValueType attrValueType, bool value)
        {
            if (unKnownObj)
            {
                Schema.ObjDescs[currentObjID].AddAttrDesc(new DynamicAttrDesc(attrName, Unit.noUnit, attrValueType, ""));
            }
        }
        /// <summary>
        /// The integer overload doubles as the object header: an INVALID_ATTR name means the value
        /// is a type id rather than an attribute value.
        /// </summary>
        public void SerializeAttr(string attrName, AttrValueType attrValueType, int value, Unit unit = Unit.noUnit)
        {
            if (attrName == "INVALID_ATTR")
            {
                // A type already in the schema has its layout recorded, so its attribute calls are
                // skipped until the next header.
                if (Schema.ObjDescs.ContainsKey(value))
                {
                    unKnownObj = false;
                }

                else
                {
                    unKnownObj = true;
                    var attrList = new List<DynamicAttrDesc>();
                    _attrDescsByObjType.Add(value, attrList);
                    currentObjID = value;
                    // A value defined in ObjectType, cast to it, becomes an ObjDesc; any other id,
                    // for example one outside that enum, gets its name from the callback given to
                    // the constructor.
                    if (Enum.IsDefined(typeof(ObjectType), value))
                    {
                        _objDescs.Add(value, new ObjDesc((ObjectType)value, attrList));
                    }
                    else
                    {
                        _objDescs.Add(value, new DynamicObjDesc(getDynamicObjectType(value), value, attrList));
                    }
                }
            }
            else
            {
                // Any other name is an ordinary integer attribute, and its unit is kept in the
                // descriptor.
                if (unKnownObj)
                {
                    Schema.ObjDescs[currentObjID].AddAttrDesc(new DynamicAttrDesc(attrName, unit, attrValueType, ""));
                }
            }
        }
        public void SerializeAttr(string attrName, AttrValueType attrValueType, IEnumerable<int> value, Unit unit = Unit.noUnit)
        {
            if (unKnownObj)
            {
                Schema.ObjDescs[currentObjID].AddAttrDesc(new DynamicAttrDesc(attrName, unit, attrValueType, ""));
            }
        }
        public void SerializeAttr(string attrName, AttrValueType attrValueType, float value, Unit unit = Unit.noUnit)
        {
            if (unKnownObj)
            {
                Schema.ObjDescs[currentObjID].AddAttrDesc(new DynamicAttrDesc(attrName, unit, attrValueType, ""));
            }
        }
        public void SerializeAttr(string attrName, AttrValueType attrValueType, IEnumerable<float> value, Unit unit = Unit.noUnit)
        {
            if (unKnownObj)
            {
                Schema.ObjDescs[currentObjID].AddAttrDesc(new DynamicAttrDesc(attrName, unit, attrValueType, ""));
            }
        }
        public void SerializeAttr(string attrName, AttrValueType attrValueType, double value, Unit unit = Unit.noUnit)
        {
            if (unKnownObj)
            {
                Schema.ObjDescs[currentObjID].AddAttrDesc(new DynamicAttrDesc(attrName, unit, attrValueType, ""));
            }
        }
        public void SerializeAttr(string attrName, AttrValueType attrValueType, IEnumerable<double> value, Unit unit = Unit.noUnit)
        {
            if (unKnownObj)
            {
                Schema.ObjDescs[currentObjID].AddAttrDesc(new DynamicAttrDesc(attrName, unit, attrValueType, ""));
            }
        }
        public void SerializeAttr(string attrName, AttrValueType attrValueType, string value)
        {
            if (unKnownObj)
            {
                Schema.ObjDescs[currentObjID].AddAttrDesc(new DynamicAttrDesc(attrName, Unit.noUnit, attrValueType, ""));
            }
        }
        public void SerializeAttr(string attrName, AttrValueType attrValueType, IEnumerable<string> value)
        {
            if (unKnownObj)
            {
                Schema.ObjDescs[currentObjID].AddAttrDesc(new DynamicAttrDesc(attrName, Unit.noUnit, attrValueType, ""));
            }
        }
        /// <summary>
        /// An enum attribute records the enum's full type name as the descriptor's fourth argument
        /// and registers the type in Schema.EnumTypes, where the Contains check keeps it from being
        /// added twice.
        /// </summary>
        public void SerializeAttr(string attrName, AttrValueType attrValueType, Enum value)
        {
            if (unKnownObj)
            {
                if (!Schema.EnumTypes.Contains(value.GetType()))
                {
                    Schema.EnumTypes.Add(value.GetType());
                }

                Schema.ObjDescs[currentObjID].AddAttrDesc(new DynamicAttrDesc(attrName, Unit.noUnit, attrValueType, value.GetType().ToString()));
            }
        }
        /// <summary>
        /// Lists of enums are recorded like a single enum, using the element type T instead of the
        /// runtime type of a value.
        /// </summary>
        public void SerializeAttr<T>(string attrName, AttrValueType attrValueType, IEnumerable<T> value) where T : Enum
        {
            if (unKnownObj)
            {
                if (!Schema.EnumTypes.Contains(typeof(T)))
                {
                    Schema.EnumTypes.Add(typeof(T));
                }

                Schema.ObjDescs[currentObjID].AddAttrDesc(new DynamicAttrDesc(attrName, Unit.noUnit, attrValueType, typeof(T).ToString()));
            }
        }
        public void SerializeAttr(string attrName, AttrValueType attrValueType, byte[] value)
        {
            if (unKnownObj)
            {
                Schema.ObjDescs[currentObjID].AddAttrDesc(new DynamicAttrDesc(attrName, Unit.noUnit, attrValueType, ""));
            }
        }
        /// <summary>
        /// Color attributes are recorded like the other plain types, with no unit and an empty type
        /// name.
        /// </summary>
        public void SerializeAttr(string attrName, AttrValueType attrValueType, Color value)
        {
            if (unKnownObj)
            {
                Schema.ObjDescs[currentObjID].AddAttrDesc(new DynamicAttrDesc(attrName, Unit.noUnit, attrValueType, ""));
            }
        }
    }
}
