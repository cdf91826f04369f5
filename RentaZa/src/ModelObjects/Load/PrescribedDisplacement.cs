using NorroRex.ModelObjects.General;
using NorroRex.ModelObjects.Geometry;
using NorroRex.ModelObjects.Load;
using RentaZa.Serialization.Desc;
using RentaZa.Serialization.SerializationAtrributes;
using NorroRex.ModelObjects.Structural;
using NorroRex.Serialization;

namespace NorroRex.ModelObjects.Load
{
    /// <summary>
    /// Adatszerkezeti elem – Csomózpontra redukált megadott elmozdulás paraméterek és elfordulás paraméterek megfelelő adatszerkezeti elem<br/>
    /// nyrf_Set_m_PRESCDISP
    /// </summary>
    [CustomSerializedName("PRESDISP")]
    public class PrescribedDisplacement : ModelObject, ILoad, IPortionable, IName, ILocalCoordinateSystem
    {
        private readonly ModObjRef<CoordinateSystem> _localCoordSys;

        /// <summary>
        /// Koordinátarendszer definíció, ahol a csomóponti lerögzítésnek megfelelő koordinátarendszer definiálva van (ez azonos madérok esetén a pont saját koordinátarendszerének irányaival)
        /// </summary>
        [CustomSerializedName("PRESCDISP_MatrixID")]
        public CoordinateSystem LocalCoordinateSystem
        {
            get => _localCoordSys;
            // Assigning replaces the coordinate system created in the constructor through the same
            // owned reference.
            set => _localCoordSys.Set(value);
        }

        private readonly ModObjRef<Node> _point;

        /// <summary>
        /// A csomópont, ahol a megadott elmozdulás hat
        /// </summary>
        [CustomSerializedName("PRESCDISP_PointID")]
        public Node Point
        {
            get => _point;
            set => _point.Set(value);
        }

        private readonly ModObjRef<LoadCase> _loadCase;

        /// <summary>
        /// A terhek közös eleme a LoadCase
        /// </summary>
        [CustomSerializedName("PRESCDISP_LoadCaseID")]
        public LoadCase LoadCase
        {
            get => _loadCase;
            set => _loadCase.Set(value);
        }

        private readonly ModObjRef<IStructuralObject> _structuralMember;

        /// <summary>
        /// Adatszerkezeti elem, amihez a csomózpontnak megfelelő elmozdulás paraméterek és elfordulás paraméterek társított
        /// </summary>
        [CustomSerializedName("PRESCDISP_ForceOnID")]
        public IStructuralObject StructuralMember
        {
            // Calls Get explicitly because the target is the IStructuralObject interface, to which
            // no user-defined implicit conversion is allowed.
            get => _structuralMember.Get;
            set => _structuralMember.Set(value);
        }


        /// <summary>
        /// <a id="x"/> Eltolódási paraméter X-tengely irányában
        /// </summary>
        [CustomSerializedName("PRESCDISP_X")]
        [CustomSerializedUnit(Unit.mm)]
        public float X { get; set; }

        /// <summary>
        /// <a id="y"/> Eltolódási paraméter Y-tengely irányában
        /// </summary>
        [CustomSerializedName("PRESCDISP_Y")]
        [CustomSerializedUnit(Unit.mm)]
        public float Y { get; set; }

        /// <summary>
        /// <a id="z"/> Eltolódási paraméter Z-tengely irányában
        /// </summary>
        [CustomSerializedName("PRESCDISP_Z")]
        [CustomSerializedUnit(Unit.mm)]
        public float Z { get; set; }

        /// <summary>
        /// <a id="xx"/> Eltolódási paraméter X-tengely körül
        /// </summary>
        [CustomSerializedName("PRESCDISP_Mx")]
        [CustomSerializedUnit(Unit.deg)]
        public float XX { get; set; }

        /// <summary>
        /// <a id="yy"/> Eltolódási paraméter Y-tengely körül
        /// </summary>
        [CustomSerializedName("PRESCDISP_My")]
        [CustomSerializedUnit(Unit.deg)]
        public float YY { get; set; }

        /// <summary>
        /// <a id="zz"/> Eltolódási paraméter Z-tengely körül
        /// </summary>
        [CustomSerializedName("PRESCDISP_Mz")]
        [CustomSerializedUnit(Unit.deg)]
        public float ZZ { get; set; }

        /// <summary>
        /// The name of the prescribed displacement
        /// </summary>
        [CustomSerializedName("PRESCDISP_Name")]
        public string Name { get; set; } = "";
        /// <summary>
        /// All six components start at 0: X, Y and Z in mm, and XX, YY and ZZ in degrees, as their
        /// serialized units state. The name starts empty.
        /// </summary>
        public PrescribedDisplacement()
        {
            _loadCase = new ModObjRef<LoadCase>(this, eReferenceType.eNotSet);
            // Only the coordinate system reference is eOwn. Every other reference here is eNotSet.
            _localCoordSys = new ModObjRef<CoordinateSystem>(this, eReferenceType.eOwn);
            // A fresh coordinate system is attached at construction, so LocalCoordinateSystem is
            // non-null on a new object, unlike the point, load case and structural member.
            _localCoordSys.Set(new CoordinateSystem());
            _point = new ModObjRef<Node>(this, eReferenceType.eNotSet);
            _structuralMember = new ModObjRef<IStructuralObject>(this, eReferenceType.eNotSet);
        }
        public override bool IsValid()
        {
            // Only the load case and node are required. The structural member may stay null, and
            // the coordinate system is not checked.
            return LoadCase != null && Point != null;
        }
        public override void Serialize(ISerializer serializer) => serializer.Serialize(this);
    }
}
