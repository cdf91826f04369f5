/*
 * Describes a wind force on a single beam within a load case. It holds the wind parameters
 * (velocity, pressure coefficients, reference height, frame distance and intensity), the start and
 * end positions along the beam, eccentricities and a placement direction. Each property is written
 * under a LINEWINDFORCE record name by the serializer. The edge is not stored here but read from
 * and written to the referenced beam, so it depends on the beam being assigned first.
 */
using NorroRex.Constants;
using NorroRex.ModelObjects.Geometry;
using NorroRex.ModelObjects.General;
using NorroRex.ModelObjects.Structural;
using NorroRex.Serialization;
using RentaZa.Serialization.SerializationAtrributes;

namespace NorroRex.ModelObjects.Load.Wind
{
    [CustomSerializedName("LINEWINDFORCE")]
	public class LineWindLoad: ModelObject, ILoad
	{

        private readonly ModObjRef<LoadCase> _loadCase;

        private readonly ModObjRef<Beam> _beam;

        [CustomSerializedName("LINEWINDFORCE_Name")]
        public string Name { get; set; }

        [CustomSerializedName("LINEWINDFORCE_LoadCaseID")]
        public LoadCase LoadCase 
        {
            get => _loadCase;
            set => _loadCase.Set( value );
        }

        [CustomSerializedName("LINEWINDFORCE_Velocity")]
        public double Velocity { get; set; }

        [CustomSerializedName("LINEWINDFORCE_Cpe")]
        public double Cpe { get; set; }

        [CustomSerializedName("LINEWINDFORCE_Cpi")]
        public double Cpi { get; set; }

        [CustomSerializedName("LINEWINDFORCE_RefHeight")]
        public double ReferenceHeight { get; set; }

        [CustomSerializedName("LINEWINDFORCE_FrameDist")]
        public double FrameDistance { get; set; }

        [CustomSerializedName("LINEWINDFORCE_Intensity")]
        public double Intensity { get; set; }

        [CustomSerializedName("LINEWINDFORCE_ForceOnID")]
        public Beam Beam 
        {
            get => _beam;
            set => _beam.Set( value );
        }

        /// <summary>
        /// Passes through to the beam's edge. It returns null when no beam is set, and a value
        /// assigned while no beam is set is dropped, so when filling this object Beam must be
        /// assigned before Edge.
        /// </summary>
        [CustomSerializedName("LINEWINDFORCE_EdgeID")]
        public IEdge Edge
        {
            get => _beam.Get?.Edge;
            set
            { 
                if(_beam.Get != null)
                {
                    _beam.Get.Edge = value;
                }
            }
        }

        [CustomSerializedName("LINEWINDFORCE_End1")]
        public eEnd End1 { get; set; }

        /// <summary>
        /// Defaults to EndB. End1 has no initializer and starts at the enum's default value.
        /// </summary>
        [CustomSerializedName("LINEWINDFORCE_End2")]
        public eEnd End2 { get; set; } = eEnd.EndB;

        [CustomSerializedName("LINEWINDFORCE_Pos1")]
        public double Pos1 { get; set; }

        [CustomSerializedName("LINEWINDFORCE_Pos2")]
        public double Pos2 { get; set; }

        [CustomSerializedName("LINEWINDFORCE_EccY")]
        public double EccY { get; set; }

        [CustomSerializedName("LINEWINDFORCE_EccZ")]
        public double EccZ { get; set; }

        [CustomSerializedName("LINEWINDFORCE_EccType")]
        public eEccType EccType { get; set; } = eEccType.EccType_C;

        [CustomSerializedName("LINEWINDFORCE_DirType")]
        public PlacementDirection DirectionType { get; set; }
        

        public LineWindLoad()
        {
            // Both references are created with eOwnedBy, unlike the eNotSet references used by the
            // pretension and surface loads.
            _loadCase = new ModObjRef<LoadCase>(this, eReferenceType.eOwnedBy);
            _beam = new ModObjRef<Beam>(this, eReferenceType.eOwnedBy);
        }
        
        /// <summary>
        /// Valid only when both the load case and the beam exist and report themselves valid. The
        /// wind values are not checked, so zeros are accepted.
        /// </summary>
        public override bool IsValid()
        {
            return LoadCase?.IsValid() == true
                && Beam?.IsValid() == true
                && LoadCase?.IsValid() == true;
        }

        public override void Serialize(ISerializer serializer)
        {
            serializer.Serialize(this);
        }
    }
}
