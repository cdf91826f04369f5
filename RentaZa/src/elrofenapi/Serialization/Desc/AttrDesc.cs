/*
 * Attribute descriptor that ties a DynamicAttrDesc to an AttributeName value. Names outside that
 * enum are tagged Dynamic_Attr and keep their own string, and ToString renders the attribute as
 * one brace group of the text schema.
 */
using System;
using RentaZa.Serialization.Diff.DynamicDesc;

namespace RentaZa.Serialization.Desc;

public class AttrDesc : DynamicAttrDesc
{
    /// <summary>
    /// Dynamic attributes report the base name; known ones report the enum name.
    /// </summary>
    public override string AttrName => AttributeName == RentaZa.Serialization.Desc.AttributeName.Dynamic_Attr ? base.AttrName : AttributeName.ToString();
    public override AttributeName AttributeName { get; }


    /* Named construnctors to TRY AND AVOID making objects that cannot be serialized */

    public AttrDesc(string attrName, AttrValueType attrValueType, Unit unit, string enumType = "")
    : base(attrName, unit, attrValueType, enumType)
    {
        AttributeName = RentaZa.Serialization.Desc.AttributeName.Dynamic_Attr;
    }

    public AttrDesc(AttributeName attributeName, AttrValueType attrValueType, Unit unit = Unit.noUnit)
    : base(attributeName.ToString(), unit, attrValueType)
    {
        AttributeName = attributeName;
    }

    public AttrDesc(AttributeName attributeName, AttrValueType attrValueType, string enumType)
        : base(attributeName.ToString(), Unit.noUnit, attrValueType, enumType)
    {
        AttributeName = attributeName;
    }

    /// <summary>
    /// Produces {Name;ValueType;Unit}, with a non-null EnumType replacing the unit text. The first
    /// field is the AttributeName enum, so a dynamic attribute is written as Dynamic_Attr rather
    /// than its own name.
    /// </summary>
    public override string ToString()
    {
        try
        {
            var unitStr = Unit.ToString();
            if (EnumType != null)
            {
                unitStr = EnumType;
            }

            return
                SchemaDesc.groupBegin +
                AttributeName.ToString() +
                SchemaDesc.delimiter +
                AttrValueType.ToString() +
                SchemaDesc.delimiter +
                unitStr +
                SchemaDesc.groupEnd;
        }
        catch (Exception)
        {
            throw;
        }
    }
}
