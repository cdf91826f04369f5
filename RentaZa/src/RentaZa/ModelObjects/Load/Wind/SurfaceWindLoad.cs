/*
 * Describes a wind force over a surface within a load case. It holds the wind parameters, a
 * multiplier, and a friction flag with a friction direction. It refers to the load case, the
 * bearing object, an optional polygon and a wind surface, all through references created with
 * eOwnedBy. Like SurfaceLoad, it falls back to the bearing object's polygon when no polygon is
 * set. Its properties are written under SURFWINDFORCE record names.
 */
using NorroRex.ModelObjects.Geometry;
using NorroRex.ModelObjects.General;
using NorroRex.ModelObjects.Structural;
using NorroRex.Serialization;
using RentaZa.Serialization.SerializationAtrributes;

namespace NorroRex.ModelObjects.Load.Wind
{
    [CustomSerializedName("SURFWINDFORCE")]
    public class SurfaceWindLoad: ModelObjectWithName
    {
        public enum FrictionDirection { X, Y };

        private readonly ModObjRef<LoadCase> _loadCase;

        private readonly ModObjRef<Polygon> _polygon;

        private readonly ModObjRef<WindSurface> _windSurface;

        private readonly ModObjRef<ISurfaceLoadBearing> _loadBearingObject;

        [CustomSerializedName("SURFWINDFORCE_LoadCaseID")]
        public LoadCase LoadCase
        {
            get => _loadCase;
            set => _loadCase.Set( value );
        }

        [CustomSerializedName("SURFWINDFORCE_PolygonID")]
        public Polygon Polygon
        {
            // Falls back to the bearing object's polygon when none is set, so a load covering the
            // whole surface needs no polygon of its own.
            get => _polygon.Get ?? LoadBearingObject?.Polygon;
            set => _polygon.Set( value );
        }

        [CustomSerializedName("SURFWINDFORCE_WindSurfaceID")]
        public WindSurface WindSurface
        {
            get => _windSurface;
            set => _windSurface.Set( value );
        }

        [CustomSerializedName("SURFWINDFORCE_ForceOnID")]
        public ISurfaceLoadBearing LoadBearingObject 
        { 
            get => _loadBearingObject.Get;
            set => _loadBearingObject.Set( value );
        }

        [CustomSerializedName("SURFWINDFORCE_Velocity")]
        public double Velocity { get; set; }

        [CustomSerializedName("SURFWINDFORCE_Cpe")]
        public double Cpe { get; set; }

        [CustomSerializedName("SURFWINDFORCE_Cpi")]
        public double Cpi { get; set; }

        [CustomSerializedName("SURFWINDFORCE_RefHeight")]
        public double ReferenceHeight { get; set; }

        [CustomSerializedName("SURFWINDFORCE_MulFac")]
        public double Multiplier { get; set; } = 1;
        
        [CustomSerializedName("SURFWINDFORCE_Intensity")]
        public double Intensity { get; set; }

        [CustomSerializedName("SURFWINDFORCE_IsFriction")]
        public bool IsFriction { get; set; }

        [CustomSerializedName("SURFWINDFORCE_FrictionDir")]
        public FrictionDirection FrictionDir { get; set; }

        [CustomSerializedName("SURFWINDFORCE_Name")]
        public override string Name { get; set; } = "";
        

        public SurfaceWindLoad()
        {
            _loadCase = new ModObjRef<LoadCase>( this, eReferenceType.eOwnedBy );

            _polygon = new ModObjRef<Polygon>( this, eReferenceType.eOwnedBy );

            _windSurface = new ModObjRef<WindSurface>( this, eReferenceType.eOwnedBy );

            _loadBearingObject = new ModObjRef<ISurfaceLoadBearing>( this, eReferenceType.eOwnedBy );
        }

        /// <summary>
        /// Requires the bearing object, the load case and the polygon, possibly the fallback one,
        /// to exist and be valid. The wind surface reference is not checked.
        /// </summary>
        public override bool IsValid()
        {
            return LoadBearingObject?.IsValid() == true 
                && LoadCase?.IsValid() == true
                && Polygon?.IsValid() == true;
        }

        public override void Serialize(ISerializer serializer)
        {
            serializer.Serialize(this);
        }
    }
}
