/*
 * Ties a Section to the drafting data used to draw it: plate segments, steel materials, polygons,
 * a section type and a drawing origin. The section is referenced as eOwnedBy, the plate segments
 * as eOwn, and materials and polygons with eNotSet. The constructors fill these references and
 * move each plate segment's edge onto the section's layer. IsValid walks the held references, and
 * DeserializationProxy rebuilds the object once the section, the type and both origin coordinates
 * have been read.
 */
using System;
using System.Collections.Generic;
using NorroRex.Constants;
using NorroRex.ModelObjects.General;
using NorroRex.ModelObjects.Geometry;
using NorroRex.Serialization;
using RentaZa.Serialization.SerializationAtrributes;

namespace NorroRex.ModelObjects.Sections
{
    [CustomSerializedName( "SECDRAFT_SECTION" )]
    public class SecDraft_Section : ModelObject
    {
        /// <summary>
        /// The parameterless constructor creates each reference with this as holder, so every other
        /// constructor must chain to it before adding items.
        /// </summary>
        readonly ModelObject.ModObjRef< NorroRex.ModelObjects.Sections.Section > _section;
        readonly ModelObject.ModObjRefList< SecDraft_PlateSegment >              _plateSegments;
        readonly ModelObject.ModObjRefList< NorroRex.ModelObjects.Material.ISteel > _materials;
        readonly ModelObject.ModObjRefList< Polygon >                            _polygons;

        [CustomSerializedName( "SECDRAFT_SECTION_SectionID" )]
        public Section Section
        {
            get => ( Section )_section;
            set => _section.Set( value );
        }

        [CustomSerializedName( "SECDRAFT_SECTION_PolygonIDs" )]
        public IReadOnlyList< NorroRex.ModelObjects.Geometry.Polygon > Polygons => _polygons;
        
        [CustomSerializedName( "SECDRAFT_SECTION_MaterialIDs" )]
        public IReadOnlyList< NorroRex.ModelObjects.Material.ISteel > Materials => _materials;
        
        [CustomSerializedName( "SECDRAFT_SECTION_PlateSegmentIDs" )]
        public IReadOnlyList< SecDraft_PlateSegment > PlateSegments => _plateSegments;

        [CustomSerializedName( "SECDRAFT_SECTION_Type" )]
        public SecDraft_SectionType Type { get; private set; }

        /// <summary>
        /// Getter-only, so the drawing origin can only be given at construction.
        /// </summary>
        [CustomSerializedName( "SECDRAFT_SECTION_DrawingOrigo_X" )]
        public double DrawingOrigo_X { get; }

        [CustomSerializedName( "SECDRAFT_SECTION_DrawingOrigo_Y" )]
        public double DrawingOrigo_Y { get; }

        public SecDraft_Section() : base()
        {
            _section        = new ModelObject.ModObjRef< NorroRex.ModelObjects.Sections.Section > ( this, eReferenceType.eOwnedBy );
            _plateSegments  = new ModelObject.ModObjRefList< SecDraft_PlateSegment >              ( this, eReferenceType.eOwn );
            _materials      = new ModelObject.ModObjRefList<NorroRex.ModelObjects.Material.ISteel >( this, eReferenceType.eNotSet );
            _polygons       = new ModelObject.ModObjRefList< NorroRex.ModelObjects.Geometry.Polygon >( this, eReferenceType.eNotSet );
        }

        /// <summary>
        /// Builds a draft without polygons, materials or identity data. Each segment's Edge must be
        /// non-null and implement ILayered, otherwise the cast or the SetLayer call throws.
        /// </summary>
        private SecDraft_Section( Section section, NorroRex.Constants.SecDraft_SectionType type, IEnumerable< SecDraft_PlateSegment > plateSegments, 
                                  double drawingOrigo_X, double drawingOrigo_Y ) : this()
        {
            Section = section;
            Type    = type;

            foreach( var plateSegment in plateSegments )
            {
                _plateSegments.Add( plateSegment );

                ( ( ILayered )plateSegment.Edge ).SetLayer( section, true );
            }

            DrawingOrigo_X = drawingOrigo_X;
            DrawingOrigo_Y = drawingOrigo_Y;
        }

        private SecDraft_Section( Section section, NorroRex.Constants.SecDraft_SectionType type,
                                  IEnumerable< Polygon > polygons, IEnumerable< NorroRex.ModelObjects.Material.ISteel > materials,
                                  IEnumerable< SecDraft_PlateSegment > plateSegments, double drawingOrigo_X, double drawingOrigo_Y,
                                  Guid instanceGuid, Guid ownerGuid ) : this()
        {
            Section = section;
            Type    = type;

            // Polygons and materials are added only in this constructor, so a draft built by the
            // other constructor has empty lists.
            foreach( var polygon in polygons )
                _polygons.Add( polygon );
            
            foreach( var mat in materials )
                _materials.Add( mat );

            // Each segment is added to the owned list, and its edge is placed on the section's
            // layer.
            foreach( var plateSegment in plateSegments )
            {
                _plateSegments.Add( plateSegment );

                ( ( ILayered )plateSegment.Edge ).SetLayer( section, true );
            }

            DrawingOrigo_X  = drawingOrigo_X;
            DrawingOrigo_Y  = drawingOrigo_Y;
            InstanceGuid    = instanceGuid;
            OwnerGuid       = ownerGuid;
        }

        /// <summary>
        /// Checks every held reference except eOwnedBy ones, so the owning Section is skipped.
        /// Section.IsValid already calls IsValid on holders that reference it as eOwnedBy, so
        /// checking it here would make the two recurse into each other. An unresolved reference
        /// fails, and the type must not be INVALID.
        /// </summary>
        public override bool IsValid()
        {
            foreach( var reference in Refs )
            {
                if( reference.ReferenceType != NorroRex.ModelObjects.General.eReferenceType.eOwnedBy )
                {
                    if( ( reference.Get?.IsValid() ?? false ) == false )
                        return false;
                }
            }

            return Type != NorroRex.Constants.SecDraft_SectionType.INVALID;
        }

        public override void Serialize( NorroRex.Serialization.ISerializer serializer )
        {
            serializer.Serialize( this );
        }

        public class DeserializationProxy : ModelObject.CSModelObjectProxy< SecDraft_Section >
        {
            public Section                           Section                { get; set; }
            public NorroRex.Constants.SecDraft_SectionType  Type                   { get; set; } = NorroRex.Constants.SecDraft_SectionType.INVALID;
            public List< Polygon >                   Polygons               { get; set; } = new List< Polygon >();
            public List< NorroRex.ModelObjects.Material.ISteel > Materials              { get; set; } = new List< NorroRex.ModelObjects.Material.ISteel >();
            public List< SecDraft_PlateSegment >     PlateSegments          { get; set; } = new List< SecDraft_PlateSegment >();
            /// <summary>
            /// NaN marks an origin coordinate that was not read. The list properties default to
            /// empty, so the constructor loops run even when no items were read.
            /// </summary>
            public double                            DrawingOrigo_X         { get; set; } = double.NaN;
            public double                            DrawingOrigo_Y         { get; set; } = double.NaN;

            /// <summary>
            /// Polygons, materials and plate segments are not required, so a draft with none of
            /// them still deserializes.
            /// </summary>
            protected override bool IsSetDerived => ( Section != null ) && 
                ( Type != NorroRex.Constants.SecDraft_SectionType.INVALID ) &&
                ( !double.IsNaN( DrawingOrigo_X ) ) && ( !double.IsNaN( DrawingOrigo_Y ) );

            /// <summary>
            /// Returns null rather than a partial object when a required field is missing.
            /// </summary>
            protected override SecDraft_Section DeserializeDerived()
            {
                return IsSetDerived ? new SecDraft_Section( Section, Type, Polygons, Materials, PlateSegments, DrawingOrigo_X, DrawingOrigo_Y, 
                                                            InstanceGuid, OwnerGuid ) :
                                      null;
            }
        }
    }
}
