/*
 * Represents one plate segment of a drafted section: an owned edge plus its thickness, its
 * eccentricity and the buckling types it allows. The parameterless constructor creates the owned
 * edge reference, and the full constructor chains to it before setting the edge. The nested proxy
 * builds a segment only once every field has been read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NorroRex.Constants;
using NorroRex.ModelObjects.General;
using NorroRex.ModelObjects.Geometry;

namespace NorroRex.ModelObjects.Sections
{
    public class SecDraft_PlateSegment : ModelObject, IDesignPlateSegment
    {
        readonly ModelObject.ModObjRef< IEdge > _edge;
        public IEdge Edge => _edge.Get;
        
        public float                Thickness   { get; }
        public PlateEccentricity    Eccentricty { get; }

        /// <summary>
        /// Wraps the stored list read-only. The constructor keeps the caller's list rather than a
        /// copy, so later changes made to that list still show here.
        /// </summary>
        public IReadOnlyList< NorroRex.Constants.PlateBucklingType > BucklingTypes => _bucklingTypes.AsReadOnly();
        
        List< NorroRex.Constants.PlateBucklingType > _bucklingTypes = new List< NorroRex.Constants.PlateBucklingType >();

        public SecDraft_PlateSegment() : base()
        {
            _edge = new ModObjRef< IEdge >( this, eReferenceType.eOwn );
        }

        public SecDraft_PlateSegment( IEdge edge, float thickness, PlateEccentricity eccentricity, List< PlateBucklingType> bucklingTypes, Guid instanceGuid, Guid ownerGuid ) : this()
        {
            _edge.Set( edge );

            Thickness           = thickness;
            Eccentricty         = eccentricity;
            _bucklingTypes  = bucklingTypes;
            InstanceGuid        = instanceGuid;
            OwnerGuid           = ownerGuid;
        }

        /// <summary>
        /// Only the edge is checked; a missing edge makes the segment invalid, and thickness and
        /// buckling types are not examined.
        /// </summary>
        public override bool IsValid()
        {
            return Edge?.IsValid() ?? false;
        }

        public override void Serialize( NorroRex.Serialization.ISerializer serializer )
        {
            serializer.Serialize( this );
        }

        public class DeserializationProxy : ModelObject.CSModelObjectProxy< SecDraft_PlateSegment >
        {
            public IEdge                        Edge            { get; set; }
            public float                        Thickness       { get; set; } = float.NaN;
            public NorroRex.Constants.PlateEccentricity     Eccentricity    { get; set; } = NorroRex.Constants.PlateEccentricity.INVALID;

            public List< NorroRex.Constants.PlateBucklingType > BucklingTypes { get; set; } = new List< NorroRex.Constants.PlateBucklingType >();

            /// <summary>
            /// A null edge, a NaN thickness, an INVALID eccentricity, or a null or empty buckling
            /// list each mark a field as not read; for example, a segment saved without buckling
            /// types is not set.
            /// </summary>
            protected override bool IsSetDerived => Edge != null && 
                                                    !float.IsNaN( Thickness ) && 
                                                    Eccentricity != NorroRex.Constants.PlateEccentricity.INVALID &&
                                                    ( BucklingTypes?.Count() ?? 0 ) > 0;

            protected override SecDraft_PlateSegment DeserializeDerived()
            {
                return IsSet ?
                    new SecDraft_PlateSegment( Edge, Thickness, Eccentricity, BucklingTypes, InstanceGuid, OwnerGuid ) :
                        null;
            }
        }
    }
}
