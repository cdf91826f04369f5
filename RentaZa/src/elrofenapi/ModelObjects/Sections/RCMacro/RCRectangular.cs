/*
 * Describes a parametric rectangular reinforced concrete section whose two dimensions live in the
 * base Data array, height in slot 0 and width in slot 1. GenerateOutline turns those dimensions
 * into one rectangle centred on the origin. BuildSection first creates a new Section from a proxy
 * or reloads an existing one in place, and stores it in the Section property. It then constructs a
 * SectionItem for each outline polygon from that section, the polygon, the material and the owner.
 */
using System.Collections.Generic;
using NorroRex.MathObjects;
using NorroRex.ModelObjects.General;
using NorroRex.ModelObjects.Geometry;
using NorroRex.ModelObjects.Material;
using NorroRex.ModelObjects.Sections;
using RentaZa.Serialization.Errors;
using RentaZa.Serialization.Desc;
using RentaZa.Util.Other;

namespace RentaZa.ModelObjects.Sections.RCMacro;

[Macro(SectionMacroCode.eReinforcedRectangular_802, "RCRect", "ReinforcedConcreteRectangular", "Reinforced concrete rectangular section",
    false)]
public sealed class RCRectangular : SectionMacro, IOutLineGenerator, IRCSelfBuild
{
    /// <summary>
    /// Data gets two slots before the setters run, so H lands in Data[0] and B in Data[1].
    /// </summary>
    public RCRectangular(float H = 500, float B = 250) : base(SectionMacroCode.eReinforcedRectangular_802, new float[2])
    {
        Height = H;
        Width = B;
    }
    
    public RCRectangular() :
        this(500, 250)
    {
        
    }

    internal RCRectangular(SectionMacroProxy proxy) : base(proxy)
    {
    }

    [MacroParam("H","Height","Height","mm",
        500,37)]
    public float Height
    {
        get
        {
            return Data[0];
        }
        set
        {
            Data[0] = value;
        }
    }
    [MacroParam("B","Width","Width","mm",
        250,50)]
    public float Width
    {
        get
        {
            return Data[1];
        }
        set
        {
            Data[1] = value;
        }
    }
    /// <summary>
    /// Vertices run top-left, bottom-left, bottom-right, top-right around the origin. With H = 500
    /// and B = 250 they are (-125, 250), (-125, -250), (125, -250), (125, 250), and Yield wraps the
    /// single polygon.
    /// </summary>
    public IEnumerable<Polygon> GenerateOutline()
    {
        var vertices = new List<Point3D>()
        {
            new Point3D(-Width / 2, +Height / 2),
            new Point3D(-Width / 2, -Height / 2),
            new Point3D(+Width / 2, -Height / 2),
            new Point3D(+Width / 2, +Height / 2)
        };
        var polygon =
            new Polygon((GeometryTools.LineChainFromPoints(vertices, true)), POLYGON_type.normal);
        return polygon.Yield();
    }

    /// <summary>
    ///     SECTION BUILDER ONLY APPLIES OUTLINE, ADD THE UDSTEEL/STEEL/REBARS, COVER AS NEEDED.
    /// </summary>
    public Section BuildSection(
        Concrete material,
        string name,
        AppliedElasticity appliedElasticity = AppliedElasticity.ElasticMod_Ecm,
        float elasticityEffParam = 2f,
        Section toBeModified = null,
        string desc = "",
        string comment = "",
        string exportName = "",
        string origin = "API")
    {
        // A fresh InstanceGuid is drawn on every call, and Parameters records the dimensions to
        // one decimal, e.g. "height 500.0, Width: 250.0.".
        var proxy = new Section.DeserializationProxy()
        {
            InstanceGuid = System.Guid.NewGuid(),
            OwnerGuid = OwnerGuid,
            Material = material,
            Name = name,
            Desc = desc,
            Comment = comment,
            ExportName = exportName,
            Origin = origin,
            SecType = NorroRex.Constants.SectionType.Concrete,
            Parameters = $"height {Height:F1}, Width: {Width:F1}."
        }
        ;
        // With no section to modify, the proxy is deserialized into a new Section. Otherwise the
        // given one is reset from the proxy and reused, so callers holding that reference see the
        // new data.
        if (toBeModified == null)
        {
            var errorHandler =
                new SpecificErrorHandler(proxy, new ObjDesc(ObjectType.SECTION, new List<Serialization.Diff.DynamicDesc.DynamicAttrDesc>()),
                    new BasicErrorHandler());
            Section = proxy.Deserialize(errorHandler);
        }
        else
        {
            toBeModified.ResetAndReloadFrom(proxy, material);
            Section = toBeModified;
        }
        // GenerateOutline yields one polygon, so exactly one SectionItem is built here.
        foreach (var polygon in this.GenerateOutline())
        {
            var sec = new SectionItem(this.Section, polygon, material, OwnerGuid);
        }
        return Section;
    }
}
