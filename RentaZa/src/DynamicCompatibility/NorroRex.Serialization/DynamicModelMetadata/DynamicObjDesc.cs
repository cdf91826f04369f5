/*
 * Describes a dynamic object type by name and its attribute descriptors, kept both as an ordered
 * list and as a dictionary keyed by attribute name. ToJSON writes the type name, the numeric
 * object type and the attributes in list order, and the nested comparer treats two descriptions as
 * equal by type name alone.
 */
using SimpleJSON;
using System;
using System.Collections.Generic;
using System.Linq;

namespace NorroRex.Serialization
{
	public class DynamicObjDesc
	{
		public virtual ObjectType ObjectType => ObjectType.DYNAMIC_OBJ;
		public virtual string ObjType { get; }

		public IReadOnlyDictionary<string, DynamicAttrDesc> AttrDescs => _attrDescs;
		public IReadOnlyList<DynamicAttrDesc> AttrDescList => _attrDescList;

		protected Dictionary<string, DynamicAttrDesc> _attrDescs = new Dictionary<string, DynamicAttrDesc>();
		protected List<DynamicAttrDesc> _attrDescList = new List<DynamicAttrDesc>();

		public DynamicObjDesc(string objType, IEnumerable<DynamicAttrDesc> attrDescs)
		{
			_attrDescList = attrDescs.ToList();

			ObjType = objType;

			foreach (var dad in AttrDescList)
			{
				// Dictionary.Add throws on a repeated attribute name, so every name in the list
				// must be unique.
				_attrDescs.Add(dad.AttrName, dad);
			}
		}

		public JSONNode ToJSON()
		{
			var d = new JSONObject();
			d[JSON_Schema_Keys.ObjTypeName] = ObjType;
			d[JSON_Schema_Keys.ObjTypeID] = (int) this.ObjectType;

			int i = 0;
			foreach (var ad in AttrDescList)
			{
				d[JSON_Schema_Keys.ObjTypeAttrs][i++] = ad.ToJSON();
			}

			return d;
		}

		public override string ToString() => ObjType + string.Concat(AttrDescs.Select(ad => Environment.NewLine + ad.ToString()));

		public class ObjTypeEqualityComparer :  EqualityComparer<DynamicObjDesc>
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
	}
}
