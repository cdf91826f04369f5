/*
 * Describes a thermal load on one beam within one load case, with three Celsius temperatures and a
 * direction, and passes itself whole to the serializer. The load case and the beam are held as
 * references to other model objects rather than as owned copies. The load counts as valid only
 * once both references are assigned.
 */
using NorroRex.ModelObjects.General;
using NorroRex.ModelObjects.Structural;
using NorroRex.Serialization;
using RentaZa.Serialization.SerializationAtrributes;

namespace NorroRex.ModelObjects.Load
{
    [CustomSerializedName("MEMBERTHERMAL")]
    public class BeamThermal : ModelObject, ILoad
	{
		#region direct

		//Header
		[CustomSerializedName("MEMBERTHERMAL_Name")]
		public string Name { get; set; } = "";
        //Master data
        [CustomSerializedName("MEMBERTHERMAL_LoadCaseID")]
        public LoadCase LoadCase
		{
			get => (LoadCase)_loadCase;
			set => _loadCase.Set( value);
		}
		[CustomSerializedName("MEMBERTHERMAL_ForceOnID")]
		public Beam Beam
		{
			get => (Beam)_beam;
			set => _beam.Set(value);
		}
		/// <summary>
		/// Edge has no storage of its own: it reads and writes the referenced beam's edge, so
		/// assigning it changes that Beam. A Beam must be set first; with no beam, the getter
		/// yields null.
		/// </summary>
		[CustomSerializedName("MEMBERTHERMAL_EdgeID")]
		public Geometry.IEdge Edge
		{
			get => _beam.Get?.Edge;
			set => _beam.Get.Edge = value;
		}
		[CustomSerializedName("MEMBERTHERMAL_Dir")]
		public ThermalDirection Direction { get; set; }

		/// <summary>
		/// All three temperatures start at 20 degrees Celsius until they are set.
		/// </summary>
		[CustomSerializedName("MEMBERTHERMAL_T1")]
		[CustomSerializedUnit(RentaZa.Serialization.Desc.Unit.Celsius)]
		public float T1 { get; set; } = 20;

		[CustomSerializedName("MEMBERTHERMAL_T2")]
		[CustomSerializedUnit(RentaZa.Serialization.Desc.Unit.Celsius)]
		public float T2 { get; set; } = 20;

        [CustomSerializedName("MEMBERTHERMAL_Tref")]
        [CustomSerializedUnit(RentaZa.Serialization.Desc.Unit.Celsius)]
		public float Tref { get; set; } = 20;

        #endregion direct
        #region internal
        private readonly ModObjRef<Beam> _beam;
		private readonly ModObjRef<LoadCase> _loadCase;

        public override bool IsValid()
        {
            return LoadCase != null && Beam != null;
        }

        #endregion internal
        #region constructor
        public BeamThermal()
		{
			_loadCase = new ModObjRef<LoadCase>(this, eReferenceType.eNotSet);
            _beam = new ModObjRef<Beam>(this, eReferenceType.eNotSet);
        }
        #endregion constructor

		public override void Serialize(ISerializer serializer)
		{
			serializer.Serialize(this);
		}
	}
}
