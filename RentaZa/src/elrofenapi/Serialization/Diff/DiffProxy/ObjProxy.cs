/*
 * Builds a generic model object from one schema-described record, reading each attribute in
 * descriptor order through an IDiffReader. Along the way it captures the record's own
 * InstanceGuid, and it replaces Guids that match objects in the context map with references owned
 * by this proxy. Enum-typed ints become labelled enum attributes through the schema's enum table.
 * The result holds the descriptor and a name-keyed attribute map, and ObjDiff hands such proxies
 * to the diff rules.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NorroRex.ModelObjects;
using NorroRex.ModelObjects.General;
using NorroRex.Serialization;
using NorroRex.Serialization.Diff;
using RentaZa.Serialization.Diff.DynamicDesc;

namespace RentaZa.Serialization.Diff.DiffProxy;

public class ObjProxy : ModelObject
{
    public DynamicObjDesc Desc { get; private set; }

    public Dictionary<string, IAttrProxy> Attrs { get; private set; } = new Dictionary<string, IAttrProxy>();

    public ObjProxy()
    {
        Desc = new DynamicObjDesc("", 0, Array.Empty<DynamicAttrDesc>());
    }
    public static ObjProxy InitFromReader(DynamicSchema schema, DynamicObjDesc desc, IDiffReader reader, Dictionary<Guid, IModelObject> context)
    {
        var objProxy = new ObjProxy();

        var attrs = new Dictionary<string, IAttrProxy>();
        var ownGuid = Guid.Empty;


        foreach (var attrDesc in desc.AttrDescList)
        {
            IAttrProxy attrProxy = reader.GetAttr(attrDesc);

            // The record's own InstanceGuid is kept as a plain GuidAttr, which is still added
            // below, rather than resolved as a reference. Other Guids become references only when
            // they are found in the context.
            if (attrDesc.AttrName == RentaZa.Serialization.Desc.AttributeName.InstanceGuid.ToString() && attrProxy is GuidAttr ownGuidRef)
                ownGuid = ownGuidRef.Value;
            else if (attrProxy is GuidAttr guidAttr && context.ContainsKey(guidAttr.Value))
                attrProxy = new ModelObject.DynamicModObjRef(attrDesc, objProxy, context[guidAttr.Value].AsModelObject);
            else if (attrProxy is GuidListAttr guidListAttr)
            {
                // A list becomes a reference list only if at least one Guid resolves. Missing
                // entries stay in place as nulls, and the missing Guids are also stored under
                // <name>_ERROR_NOT_ALL_GUID_REFERENCES_FOUND. For example, [g1, g2] with only g1
                // known gives [obj1, null] plus an error list [g2].
                if (guidListAttr.Value.Where(guid => context.ContainsKey(guid)).Any())
                {
                    var modObj = new ModelObject.DynamicModObjRefList(attrDesc, objProxy);
                    modObj.AddMultiple(guidListAttr.Value.Select(guid =>
                    {
                        if (!context.ContainsKey(guid))
                            return null;

                        return context[guid];
                    }).ToList());

                    attrProxy = modObj;


                    var leftovers = guidListAttr.Value.Where(guid => !context.ContainsKey(guid));
                    if (leftovers.Any())
                    {
                        var errorAttrDesc =
                            new DynamicDesc.DynamicAttrDesc($"{attrDesc.AttrName}_ERROR_NOT_ALL_GUID_REFERENCES_FOUND",
                                attrDesc.Unit, attrDesc.AttrValueType, attrDesc.EnumType);
                        attrs.Add(
                            errorAttrDesc.AttrName,
                            new GuidListAttr(errorAttrDesc, leftovers.ToList())
                            );
                    }
                }
            }
            else if (attrDesc.EnumType != "")
            {
                if (attrProxy is IntAttr intAttr)
                {
                    if (!schema.EnumTable[attrDesc.EnumType].ContainsKey(intAttr.Value))
                    {
                        // For values absent from the enum table, 0 is labelled Unset and -1 or any
                        // other value INVALID, and the raw number is kept, so 7 becomes INVALID
                        // with value 7.
                        switch (intAttr.Value)
                        {
                            case -1:
                                attrProxy = new EnumAttr(attrDesc, "INVALID", intAttr.Value);
                                break;
                            case 0:
                                attrProxy = new EnumAttr(attrDesc, "Unset", intAttr.Value);
                                break;
                            default:
                                attrProxy = new EnumAttr(attrDesc, "INVALID", intAttr.Value);
                                break;
                        }
                    }
                    else
                    {
                        attrProxy = new EnumAttr(attrDesc, schema.EnumTable[attrDesc.EnumType][intAttr.Value], intAttr.Value);
                    }
                }
                if (attrProxy is IntListAttr intListAttr)
                {
                    var lookup = schema.EnumTable[attrDesc.EnumType];
                    // Known values get their names and unknown ones their decimal text, so [1, 99]
                    // with only 1 in the table gives [name for 1, "99"].
                    attrProxy = new EnumListAttr(attrDesc, intListAttr.Value.Select(i => lookup.ContainsKey(i) ? lookup[i] : i.ToString()).ToList(), intListAttr.Value);
                }
            }


            // Add throws on a repeated attribute name, including a clash with an error attribute
            // added above.
            attrs.Add(attrDesc.AttrName, attrProxy);
        }

        // The descriptor and attributes are attached only after all reads, though the references
        // created above already point to this proxy as their owner.
        objProxy.Desc = desc;
        objProxy.Attrs = attrs;
        objProxy.InstanceGuid = ownGuid;

        return objProxy;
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
