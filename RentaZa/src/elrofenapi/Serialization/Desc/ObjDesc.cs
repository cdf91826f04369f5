/*
 * Object descriptor whose type name and numeric id are both taken from an ObjectType value, with
 * text output for the brace-delimited schema.
 */
using System;
using System.Collections.Generic;
using RentaZa.Serialization.Diff.DynamicDesc;

namespace RentaZa.Serialization.Desc;

public class ObjDesc : DynamicObjDesc
{
    public override string ObjType => ObjectType.ToString();

    public override ObjectType ObjectType { get; }

    public ObjDesc(ObjectType objectType, List<DynamicAttrDesc> attrDescs)
        : base(objectType.ToString(), (int)objectType, attrDescs)
    {
        ObjectType = objectType;
    }

    /// <summary>
    /// Writes {Type;Id;&lt;attribute groups&gt;} followed by a newline. The loop casts each entry
    /// to AttrDesc, so the list must hold only AttrDesc items.
    /// </summary>
    public override string ToString()
    {
        var objDesc = SchemaDesc.groupBegin 
                      + ObjectType.ToString()
                      + SchemaDesc.delimiter 
                      + ((int)ObjectType).ToString()
                      + SchemaDesc.delimiter;

        foreach (AttrDesc attrDesc in AttrDescList)
        {
            objDesc += attrDesc.ToString();
        }
        objDesc += SchemaDesc.groupEnd + Environment.NewLine;
        return objDesc;
    }
}
