/*
 * Describes a pretension load: a force in kilonewtons applied to one beam within one load case,
 * stored as properties that the serializer writes under the PRETENSION record names. The beam and
 * the load case are held through model-object references created in the constructor, and the
 * object counts as valid once both are assigned.
 */
using NorroRex;
using NorroRex.ModelObjects.General;
using NorroRex.ModelObjects.Structural;
using NorroRex.Serialization;
using RentaZa.Serialization;
using RentaZa.Serialization.SerializationAtrributes;

namespace NorroRex.ModelObjects.Load
{
    [CustomSerializedName("PRETENSION")]
    public class Pretension: ModelObject, ILoad
    {
        
        /// <summary>
        /// The Beam property reads this reference through an implicit conversion to Beam and writes
        /// it through Set, so callers never touch the reference object itself.
        /// </summary>
        private readonly ModObjRef<Beam> _beam;

        private readonly ModObjRef<LoadCase> _loadCase;

        [CustomSerializedName("PRETENSION_MemberID")]
        public Beam Beam
        {
            get => _beam;
            set => _beam.Set(value);
        }

        [CustomSerializedName("PRETENSION_LoadCaseID")]
        public LoadCase LoadCase
        {
            get => _loadCase;
            set => _loadCase.Set(value);
        }

        [CustomSerializedName("PRETENSION_Name")]
        public string Name { get; set; } = "";
        
        [CustomSerializedName("PRETENSION_Force")]
        [CustomSerializedUnit(RentaZa.Serialization.Desc.Unit.kN)]
        public float Force { get; set; }


        public Pretension()
        {
            _loadCase = new ModObjRef<LoadCase>(this, eReferenceType.eNotSet);
            _beam = new ModObjRef<Beam>(this, eReferenceType.eNotSet);
        }

        /// <summary>
        /// Only checks that both references are present. It does not ask the beam or the load case
        /// whether they are valid themselves, and a zero Force is accepted.
        /// </summary>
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
