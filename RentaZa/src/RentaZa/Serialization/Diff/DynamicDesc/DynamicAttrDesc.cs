/*
 * Describes one attribute of a dynamic schema by name, unit, value type and optional enum type
 * name. It can derive a scalar twin of an array attribute, caching that twin, and renders itself
 * as text or as a JSON object for the schema.
 */
using NorroRex.Serialization.CSDBDeserialization;
using NorroRex.Serialization.Diff;
using RentaZa.Serialization.Desc;
using RentaZa.Serialization.Diff.DiffProxy;
using RentaZa.Serialization;
using RentaZa.Util.SimpleJson;
using System;

namespace RentaZa.Serialization.Diff.DynamicDesc
{
    public class DynamicAttrDesc
    {
        /// <summary>
        /// Cache for GetSingleItemVersion; it stays null for scalar types, which return this
        /// instead.
        /// </summary>
        private DynamicAttrDesc _singleItemVersion = null;

        /// <summary>
        /// Empty by default; a non-empty value takes the unit's place in ToJSON.
        /// </summary>
        public string EnumType { get; } = "";
        public virtual AttributeName AttributeName { get { return AttributeName.Dynamic_Attr; } }

        public virtual string AttrName { get; }
        public Unit Unit { get; }
        public AttrValueType AttrValueType { get; }

        public DynamicAttrDesc(string attrName, Unit unit, AttrValueType attrValueType, string enumType = "")
        {
            AttrName = attrName;
            Unit = unit;
            AttrValueType = attrValueType;
            EnumType = enumType;
        }
        
        public DynamicAttrDesc GetSingleItemVersion()
        {
            // Array types build the scalar description once and reuse it; scalar types return
            // before the cache is filled, so for them the switch runs again on each call.
            if(_singleItemVersion == null)
            {
                AttrValueType newValueType = AttrValueType;
                switch (AttrValueType)
                {
                    case AttrValueType.eINTARR:
                        newValueType = AttrValueType.eINT;
                        break;
                    // Enum arrays map to plain eINT rather than to an enum scalar, while EnumType
                    // is still carried into the new description.
                    case AttrValueType.eENUMARR:
                        newValueType = AttrValueType.eINT;
                        break;
                    case AttrValueType.eFLOATARR:
                        newValueType = AttrValueType.eFLOAT;
                        break;
                    case AttrValueType.eDOUBLEARR:
                        newValueType = AttrValueType.eDOUBLE;
                        break;
                    case AttrValueType.eSTRINGARR:
                        newValueType = AttrValueType.eSTRING;
                        break;
                    case AttrValueType.eGUIDARR:
                        newValueType = AttrValueType.eGUID;
                        break;
                    case AttrValueType.eINT:
                    case AttrValueType.eFLOAT:
                    case AttrValueType.eDOUBLE:
                    case AttrValueType.eSTRING:
                    case AttrValueType.eARGB:
                    case AttrValueType.eGUID:
                    case AttrValueType.ePNG:
                        return this;
                    default:
                        // Any value type not listed throws on every call, since nothing gets
                        // cached.
                        throw new NotImplementedException("this attrValueType is not implemented: " + AttrValueType.ToString());
                }
                // Example: eDOUBLEARR becomes eDOUBLE, keeping the same name, unit and enum type.
                _singleItemVersion = new DynamicAttrDesc(AttrName, Unit, newValueType, EnumType);
            }
            return _singleItemVersion;
        }

        public override string ToString()
        {
            return AttrName + ";" + AttrValueType.ToString() + ((EnumType == null) ? "" : (";" + EnumType));
        }

        public virtual JSONNode ToJSON()
        {
            var result = new JSONObject();
            result[JSON_Schema_Keys.AttrName] = AttrName;
            result[JSON_Schema_Keys.AttrValueType] = AttrValueType.ToString();
            // The AttrUnit key holds the enum type name when one is set, otherwise the unit's
            // text.
            result[JSON_Schema_Keys.AttrUnit] = EnumType == null || EnumType == "" ? Unit.ToString() : EnumType;
            return result;
        }
    }
}
