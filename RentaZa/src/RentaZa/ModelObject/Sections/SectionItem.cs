/*
 * Models one part of a cross-section: a polygon outline with a material, linked to the section it
 * belongs to. The section reference is eOwnedBy, the polygon reference eOwn and the material
 * reference eNotSet. The public constructor also moves the polygon onto the section's layer, while
 * the private constructor only restores the stored references and Guids for the nested proxy.
 */
using System;
using NorroRex.ModelObjects.General;
using NorroRex.ModelObjects.Geometry;
using NorroRex.ModelObjects.Material;
using NorroRex.Serialization;
using RentaZa.Serialization.SerializationAtrributes;

namespace NorroRex.ModelObjects.Sections
{
    [CustomSerializedName("SECTIONITEM")]
    public class SectionItem : ModelObject
    {
        private readonly ModObjRef<Section> _section;
        private readonly ModObjRef<Polygon> _polygon;
        private readonly ModObjRef<IMaterial> _material;

        [CustomSerializedName("SECTIONITEM_SectionID")]
        public Section Section
        {
            get => (Section) _section;
            set => _section.Set(value);
        }

        [CustomSerializedName("SECTIONITEM_PolygonID")]
        public Polygon Polygon
        {
            get => (Polygon) _polygon;
            set => _polygon.Set(value);
        }
        
        [CustomSerializedName("SECTIONITEM_MaterialID")]
        public IMaterial Material
        {
            get => _material.Get;
            set => _material.Set(value);
        }
        
        public SectionItem()
        {
            _section = new ModObjRef<Section>(this, eReferenceType.eOwnedBy);
            _polygon = new ModObjRef<Polygon>(this, eReferenceType.eOwn);
            _material = new ModObjRef<IMaterial>(this, eReferenceType.eNotSet);
        }

        public SectionItem
        (
            Section section,
            Polygon cSPolygon, 
            IMaterial cSSteel,
            Guid? ownerGuid = default
            ) : this()
        {
            // A missing owner Guid becomes Guid.Empty, because OwnerGuid is not nullable.
            OwnerGuid = ownerGuid ?? Guid.Empty;
            Polygon = cSPolygon;
            // Must come after Polygon is assigned, since it acts on the polygon through the
            // property.
            Polygon.SetLayer(section, true);
            Material = cSSteel;
            Section = section;
        }

        /// <summary>
        /// A null Polygon gives null from the ?. call, !null stays null and ?? turns it into true,
        /// so the negated result is false; a null Material fails the same way.
        /// </summary>
        public override bool IsValid()
            => !((!Polygon?.IsValid() ?? true) || (!Material?.IsValid() ?? true));

        public override void Serialize(ISerializer serializer) => serializer.Serialize(this);

        private SectionItem(
            Section cSSection,
            Polygon cSPolygon,
            IMaterial cSMaterial,
            Guid instGuid,
            Guid ownerGuid) : this()
        {
            InstanceGuid = instGuid;
            OwnerGuid = ownerGuid;
            Section = cSSection;
            Polygon = cSPolygon;
            Material = cSMaterial;
        }

        public class SectionItemProxy : CSModelObjectProxy<SectionItem>
        {
            public Section SectionBackRef { get; set; }
            public Polygon Polygon { get; set; }
            public IMaterial Material { get; set; }

            protected override bool IsSetDerived 
                => SectionBackRef != null &&
                   Polygon != null &&
                   Material != null;
            /// <summary>
            /// All three references must be resolved, otherwise null is returned and no item is
            /// created.
            /// </summary>
            protected override SectionItem DeserializeDerived()
            {
                if (IsSetDerived)
                    return new SectionItem(
                        SectionBackRef,
                        Polygon,
                        Material,
                        InstanceGuid,
                        OwnerGuid
                    );
                return null;
            }
        }
    }
}
