/*
 * Describes one attribute of a dynamic type: its name, unit, value type and optional enum type
 * name. GetSingleItemVersion maps an array descriptor to the descriptor of a single element and
 * caches it, and ToJSON writes the name, the value type and either the enum type or the unit into
 * one field.
 */
using NorroRex.Serialization.Diff;
using SimpleJSON;
using static NorroRex.Serialization.JSON_Schema_Keys;

namespace NorroRex.Serialization
{
	public class DynamicAttrDesc
	{
		private DynamicAttrDesc _singleItemVersion;

		public virtual AttributeName AttributeName => AttributeName.Dynamic_Attr;
		public virtual string AttrName { get; }
		public Unit Unit { get; }
		public AttrValueType AttrValueType { get; }
		public string EnumType { get; } = "";

		public DynamicAttrDesc(string attrName, Unit unit, AttrValueType attrValueType, 
			string enumType = "")
		{
			AttrName = attrName;
			Unit = unit;
			AttrValueType = attrValueType;
			EnumType = enumType;
		}
		
		/// <summary>
		/// Example: an eFLOATARR descriptor yields a new eFLOAT one with the same name, unit and
		/// EnumType, cached for later calls; enum arrays become eINT but keep EnumType. Scalar
		/// types return this, and any type not listed throws on every call because nothing is
		/// cached.
		/// </summary>
		public DynamicAttrDesc GetSingleItemVersion()
		{
			if(_singleItemVersion == null)
			{
				var type = AttrValueType;
				switch (AttrValueType)
				{
					case AttrValueType.eINTARR: type = AttrValueType.eINT; break;
					case AttrValueType.eENUMARR: type = AttrValueType.eINT; break;
					case AttrValueType.eFLOATARR: type = AttrValueType.eFLOAT; break;
					case AttrValueType.eDOUBLEARR: type = AttrValueType.eDOUBLE; break;
					case AttrValueType.eSTRINGARR: type = AttrValueType.eSTRING; break;
					case AttrValueType.eGUIDARR: type = AttrValueType.eGUID; break;

					case AttrValueType.eINT:
					case AttrValueType.eFLOAT:
					case AttrValueType.eDOUBLE:
					case AttrValueType.eSTRING:
					case AttrValueType.eARGB:
					case AttrValueType.eGUID:
					case AttrValueType.ePNG:
						return this;

					default: throw new System.NotImplementedException(
						"this attrValueType is not implemented: " + AttrValueType.ToString());
				}

				_singleItemVersion = new DynamicAttrDesc(AttrName, Unit, type, EnumType);
			}

			return _singleItemVersion;
		}

		public override string ToString() => AttrName + ";" + AttrValueType +
			(EnumType == null ? "" : ";" + EnumType);

		public virtual JSONNode ToJSON()
		{
			return
			new JSONObject
			{
				[JSON_Schema_Keys.AttrName] = AttrName,
				[JSON_Schema_Keys.AttrValueType] = AttrValueType.ToString(),
				[AttrUnit] = EnumType == null || EnumType == "" ? 
					Unit.ToString() : EnumType
			};
		}
	}
}
