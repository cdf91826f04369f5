/*
 * Describes one object type of a dynamic schema: its name, serialized numeric ID and its attribute
 * descriptions, kept both in declaration order and by attribute name. It serializes itself to JSON
 * and, through the nested comparer, compares to other descriptions by type name alone.
 */
using RentaZa.Util;
using RentaZa.Util.SimpleJson;
using System;
using System.Linq;
using System.Collections.Generic;
using RentaZa.Serialization.Desc;

namespace RentaZa.Serialization.Diff.DynamicDesc
{
    public class DynamicObjDesc
    {
        /// <summary>
        /// Two descriptions are equal when their ObjType strings match, ignoring ID and attributes;
        /// both arguments must be non-null.
        /// </summary>
        public class ObjTypeEqualityComparer : EqualityComparer<DynamicObjDesc>
        {
            /// <summary>
            /// Returns a new comparer on each access.
            /// </summary>
            public static ObjTypeEqualityComparer Get => new ObjTypeEqualityComparer();
            public override bool Equals(DynamicObjDesc x, DynamicObjDesc y)
            {
                return x.ObjType == y.ObjType;
            }

            public override int GetHashCode(DynamicObjDesc obj)
            {
                return obj.ObjType.GetHashCode();
            }
        }

        public virtual ObjectType ObjectType { get { return ObjectType.DYNAMIC_OBJ; } }

        public virtual string ObjType { get; }
        public virtual int ObjSerializedID { get; }
        public IReadOnlyDictionary<string, DynamicAttrDesc> AttrDescs { get { return _attrDescs; } }
        public IReadOnlyList<DynamicAttrDesc> AttrDescList { get { return _attrDescList; } }
        /// <summary>
        /// The dictionary and the list must hold the same descriptions, so every add goes to both.
        /// </summary>
        protected Dictionary<string, DynamicAttrDesc> _attrDescs = new Dictionary<string, DynamicAttrDesc>();
        protected List<DynamicAttrDesc> _attrDescList = new List<DynamicAttrDesc>();

        public DynamicObjDesc(string objType, int serializedObjID, IEnumerable<DynamicAttrDesc> attrDescs)
        {
            _attrDescList = attrDescs.ToList();
            ObjType = objType;
            ObjSerializedID = serializedObjID;

            foreach (var attrDesc in AttrDescList)
            {
                // Dictionary.Add throws on a repeated attribute name, so names must be unique
                // within one object type.
                _attrDescs.Add(attrDesc.AttrName, attrDesc);
            }
        }

        internal void AddAttrDesc(DynamicAttrDesc attrDesc)
        {
            _attrDescList.Add(attrDesc);
            // The same uniqueness rule holds for attributes added later.
            _attrDescs.Add(attrDesc.AttrName, attrDesc);
        }

        public JSONNode ToJSON()
        {
            var result = new JSONObject();
            result[JSON_Schema_Keys.ObjTypeName] = ObjType;
            result[JSON_Schema_Keys.ObjTypeID] = ObjSerializedID;
            var i = 0;
            foreach (var attrDesc in AttrDescList)
            {
                // Attributes fill the ObjTypeAttrs array at indices 0, 1, 2, ... in list order.
                result[JSON_Schema_Keys.ObjTypeAttrs][i++] = attrDesc.ToJSON();
            }
            return result;
        }
    
        public override string ToString()
        {
            return ObjType + string.Concat(AttrDescs.Select(ad => Environment.NewLine + ad.ToString()));
        }
    }
}
