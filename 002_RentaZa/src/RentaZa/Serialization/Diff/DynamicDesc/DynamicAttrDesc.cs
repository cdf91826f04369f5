using NorroRex.ModelObjects.Complex.Results.DesignResultLoadCases;
using NorroRex.ModelObjects.Complex.Results.NodalSupportDefects;
using NorroRex.ModelObjects.Complex.Results.RestraintForces;
using NorroRex.ModelObjects.Complex.Structural.Analysis;
using NorroRex.ModelObjects.Complex.Structural.ConnObjs;
using NorroRex.ModelObjects.Complex.Structural.Edit;
using NorroRex.ModelObjects.Complex.Structural.LoadCases;
using NorroRex.ModelObjects.Complex.Structural.Loads;
using NorroRex.ModelObjects.Complex.Structural.Members;
using NorroRex.ModelObjects.Complex.Structural.MachineApp;
using NorroRex.ModelObjects.Complex.Structural.Members.Primitives;
using NorroRex.ModelObjects.Complex.Structural.Results;
using NorroRex.ModelObjects.Complex.Structural.Results.CheckResults;
using NorroRex.ModelObjects.Complex.Structural.Results.CheckResults.MemberOutputRowOrientation;
using NorroRex.ModelObjects.Complex.Structural.Results.CheckResults.MemberOutputSet;
using NorroRex.ModelObjects.Complex.Structural.Results.JointDisplacements;
using NorroRex.ModelObjects.Complex.Structural.Results.JointReactions;
using NorroRex.ModelObjects.Complex.Structural.Results.MemberEndForces;
using NorroRex.ModelObjects.Complex.Structural.Sections;
using NorroRex.ModelObjects.Complex.Structural.SectModifiers;
using NorroRex.ModelObjects.Complex.Infrastructure.Graphics3d;
using NorroRex.ModelObjects.Complex.Structural.PUGui;
using NorroRex.ModelObjects.Complex.Structural.Support;
using NorroRex.ModelObjects.Complex.Structural.Supports;
using NorroRex.ModelObjects.Complex.Results.ConnectorForces;
using NorroRex.ModelObjects.Complex.SharedObjs;
using NorroRex.ModelObjects.Complex.OtherGeometries.Transformations;
using NorroRex.MathObjects.Vectors;
using NorroRex.MathObjects.Tolerances;
using NorroRex.MathObjects.ConnectionObjects;
using NorroRex.MathObjects.Transformations;
using NorroRex.Serialization.CSDBDeserialization;
using NorroRex.Serialization.CSDBSerialization;
using NorroRex.Serialization.Diff;
using RentaZa.Serialization.Desc;
using RentaZa.Serialization.Diff.DiffProxy;
using RentaZa.Serialization;
using RentaZa.Tolerances;
using RentaZa.Unorganized;
using RentaZa.Util.SimpleJson;
using System;

namespace RentaZa.Serialization.Diff.DynamicDesc
{
    public class DynamicAttrDesc
    {
        private DynamicAttrDesc _singleItemVersion = null;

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
            if(_singleItemVersion == null)
            {
                AttrValueType newValueType = AttrValueType;
                switch (AttrValueType)
                {
                    case AttrValueType.eINTARR:
                        newValueType = AttrValueType.eINT;
                        break;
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
                        throw new NotImplementedException("this attrValueType is not implemented: " + AttrValueType.ToString());
                }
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
            result[JSON_Schema_Keys.AttrUnit] = EnumType == null || EnumType == "" ? Unit.ToString() : EnumType;
            return result;
        }
    }
}
