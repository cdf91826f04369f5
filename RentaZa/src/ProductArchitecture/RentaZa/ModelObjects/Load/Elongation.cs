/*
 * Describes a length change applied to one beam within one load case, given in millimetres and
 * defaulting to zero. The load case and the beam are held as non-owning references that the
 * constructor sets up, and the load is valid only when both are assigned. Serialization passes the
 * whole object to the serializer.
 */
using NorroRex.ModelObjects.General;
using NorroRex.ModelObjects.Structural;
using NorroRex.Serialization;
using RentaZa.Serialization.SerializationAtrributes;

namespace NorroRex.ModelObjects.Load
{
    [CustomSerializedName("ELONGATION")]
    public class Elongation : ModelObject, ILoad
    {
        #region direct
        //Header
        [CustomSerializedName("ELONGATION_Name")]
        public string Name { get; set; } = "";
        //Master data
        [CustomSerializedName("ELONGATION_LoadCaseID")]
        public LoadCase LoadCase
        {
            get => (LoadCase)_loadCase;
            set => _loadCase.Set(value);
        }

        [CustomSerializedName("ELONGATION_MemberID")]
        public Beam Beam
        {
            get => (Beam)_beam;
            set => _beam.Set(value);
        }

        [CustomSerializedName("ELONGATION_dLength")]
        [CustomSerializedUnit(RentaZa.Serialization.Desc.Unit.mm)]
        public float DeltaLength { get; set; }

        #endregion direct
        #region internal
        private readonly ModObjRef<Beam> _beam;
        private readonly ModObjRef<LoadCase> _loadCase;

        #endregion internal
        #region constructor
        public Elongation()
        {
            // The references are created before any property can be set, because the LoadCase and
            // Beam setters write through them.
            _loadCase = new ModObjRef<LoadCase>(this, eReferenceType.eNotSet);
            _beam = new ModObjRef<Beam>(this, eReferenceType.eNotSet);
        }
        #endregion constructor

        public override bool IsValid()
        {
            return LoadCase != null && Beam != null;
        }

        public override void Serialize(ISerializer serializer)
        {
            serializer.Serialize(this);
        }
    }
}
