using System;
using NorroRex.Constants;
using NorroRex.MathObjects;
using NorroRex.ModelObjects.General;
using NorroRex.ModelObjects.Geometry;
using NorroRex.ModelObjects.Structural;
using NorroRex.Serialization;
using RentaZa.Serialization.Desc;
using RentaZa.Serialization.SerializationAtrributes;

namespace NorroRex.ModelObjects.Load
{
    /// <summary>
    /// Adatszerkezeti elem – Csomópontra redukált tehernek megfelelő adatszerkezeti elem, ami a csomópontra redukált erőkre utal<br/>
    /// nyrf_Set_m_NODEFORCE
    /// </summary>
    [CustomSerializedName("NODEFORCE")]
    public class NodeLoad : ModelObjectWithName, ILoad, IPortionable, ILocalCoordinateSystem
    {
        private readonly ModObjRef<CoordinateSystem> _localCoordSys;

        [CustomSerializedName("NODEFORCE_Name")]
        public override string Name { get; set; }

        /// <summary>
        /// Koordinátarendszer definíció, ahol a csomóponti tehernek megfelelő koordinátarendszer definiálva van
        /// (ez azonos madérok esetén a pont saját koordinátarendszerének irányaival).
        /// </summary>
        [CustomSerializedName("NODEFORCE_MatrixID")]
        public CoordinateSystem LocalCoordinateSystem
        {
            get => _localCoordSys;
            // Copies the plane into the owned coordinate system instead of replacing it, so the
            // owned reference stays the same object. A null value throws.
            set => _localCoordSys.Get.Value = value.Value;
        }

        private readonly ModObjRef<LoadCase> _loadCase;

        /// <summary>
        /// A terhek közös eleme a LoadCase
        /// </summary>
        [CustomSerializedName("NODEFORCE_LoadCaseID")]
        public LoadCase LoadCase
        {
            get => _loadCase;
            set => _loadCase.Set(value);
        }

        private readonly ModObjRef<Node> _point;

        /// <summary>
        /// A csomópont, ahová a tehernek megfelelő erők hatnak
        /// </summary>
        [CustomSerializedName("NODEFORCE_PointID")]
        public Node Point
        {
            get => _point;
            set => _point.Set(value);
        }

        private readonly ModObjRef<IEdge> _edge;

        /// <summary>
        /// Az él, amihez a csomópontban a teher kapcsolódik
        /// </summary>
        [CustomSerializedName("NODEFORCE_EdgeID")]
        public IEdge Edge
        {
            get => _edge.Get;
            set => _edge.Set(value);
        }

        private readonly ModObjRef<IStructuralObject> _structuralObject;

        /// <summary>
        /// Adatszerkezeti elem, aminek a leírása rendelkezik a csomóponvtban lévő teheregyenértékkel
        /// </summary>
        [CustomSerializedName("NODEFORCE_ForceOnID")]
        public IStructuralObject StructuralObject
        {
            get => _structuralObject.Get;
            set => _structuralObject.Set(value);
        }

        /// <summary>
        /// Megadja azt, hogy a csomóponti terhek melyik koordinátarendszerben érvényesek.<br/>
        /// nyrf_Set_d_eLD_SYS
        /// </summary>
        [CustomSerializedName("NODEFORCE_DirType")]
        public eDirectionType DirectionType { get; set; }

        /// <summary>
        /// X tengelyirányú erő
        /// </summary>
        [CustomSerializedUnit(Unit.kN)]
        [CustomSerializedName("NODEFORCE_X")]
        public double X { get; set; }

        /// <summary>
        /// Y tengelyirányú erő
        /// </summary>
        [CustomSerializedUnit(Unit.kN)]
        [CustomSerializedName("NODEFORCE_Y")]
        public double Y { get; set; }

        /// <summary>
        /// Z tengelyirányú erő
        /// </summary>
        [CustomSerializedUnit(Unit.kN)]
        [CustomSerializedName("NODEFORCE_Z")]
        public double Z { get; set; }

        /// <summary>
        /// X tengely körüli forgatónyomaték
        /// </summary>
        [CustomSerializedUnit(Unit.kNm)]
        [CustomSerializedName("NODEFORCE_Mx")]
        public double Mx { get; set; }

        /// <summary>
        /// Y tengely körüli forgatónyomaték
        /// </summary>
        [CustomSerializedUnit(Unit.kNm)]
        [CustomSerializedName("NODEFORCE_My")]
        public double My { get; set; }

        /// <summary>
        /// Z tengely körüli forgatónyomaték
        /// </summary>
        [CustomSerializedUnit(Unit.kNm)]
        [CustomSerializedName("NODEFORCE_Mz")]
        public double Mz { get; set; }
        
        /// <summary>
        /// Y tengely menti ecc.
        /// </summary>
        [CustomSerializedUnit(Unit.mm)]
        [CustomSerializedName("NODEFORCE_EccY")]
        public double EccY { get; set; }

        /// <summary>
        /// Z tengely menti ecc.
        /// </summary>
        [CustomSerializedUnit(Unit.mm)]
        [CustomSerializedName("NODEFORCE_EccZ")]
        public double EccZ { get; set; }

        /// <summary>
        /// Teher szorzó tényező 
        /// </summary>
        [CustomSerializedName("NODEFORCE_MulFac")]
        public double Multiplier { get; set; } = 1;

        /// <summary>
        /// Excentricitás típusa. Ez adja meg, hogy a csomóponti teherpár a csomóponti melyik pozícióján lévő erőpár. 
        /// </summary>
        [CustomSerializedName("NODEFORCE_EccType")]
        public eEccType EccType { get; set; } = eEccType.EccType_C;

        public NodeLoad()
        {
            // Point and StructuralObject get HandleValueChange as their change callback, so
            // setting either one recomputes Edge and, in Local mode, the local axes. LoadCase and
            // Edge have no callback.
            _localCoordSys = new ModObjRef<CoordinateSystem>(this, eReferenceType.eOwn);
            _localCoordSys.Set(new CoordinateSystem());
            _loadCase = new ModObjRef<LoadCase>(this, eReferenceType.eNotSet);
            _point = new ModObjRef<Node>(this, HandleValueChange, eReferenceType.eOwn);
            _edge = new ModObjRef<IEdge>(this, eReferenceType.eNotSet);
            _structuralObject = new ModObjRef<IStructuralObject>(this, HandleValueChange, eReferenceType.eNotSet);
        }


        /// <summary>
        /// Construct a new nodal load instance
        /// </summary>
        /// <param name="loadCase">Load case</param>
        /// <param name="structuralObject">Structural part that has the load</param>
        /// <param name="point3D">Point where the load is applied</param>
        /// <param name="edge">Edge where the load is applied</param>
        /// <param name="x">Force along X</param>
        /// <param name="y">Force along Y</param>
        /// <param name="z">Force along Z</param>
        /// <param name="mx">Moment around X</param>
        /// <param name="my">Moment around Y</param>
        /// <param name="mz">Moment around Z</param>
        /// <param name="multiplier">Modifier</param>
        /// <param name="eccType">Type of eccentricity</param>
        /// <param name="eccY">Eccentricity along Y</param>
        /// <param name="eccZ">Eccentricity along Z</param>
        /// <param name="directionType">Coordinate system where the load is defined</param>
        /// <param name="name">Name</param>
        public NodeLoad(LoadCase loadCase, IStructuralObject structuralObject, Node point3D, IEdge edge = null,
                 double x = 0, double y = 0, double z = 0, double mx = 0, double my = 0, double mz = 0,
                 double multiplier = 1, eEccType eccType = eEccType.EccType_C, double eccY = 0, double eccZ = 0,
                 eDirectionType directionType = eDirectionType.Global, string name = "") : this()
        {
            // DirectionType must be set before Point and StructuralObject, because the callback
            // they trigger reads it to decide whether to copy local axes.
            DirectionType = directionType;
            Point = point3D;
            StructuralObject = structuralObject;
            LoadCase = loadCase;
            // Edge comes after StructuralObject, so an explicit edge overrides the one the
            // callback computed. Passing null keeps the computed edge.
            Edge = edge ?? Edge;
            X = x;
            Y = y;
            Z = z;
            Mx = mx;
            My = my;
            Mz = mz;
            Multiplier = multiplier;
            EccType = eccType;
            EccY = eccY;
            EccZ = eccZ;
            Name = name;
        }

        private NodeLoad(LoadCase loadCase, IStructuralObject structuralObject, Node point3D, Guid instanceGuid, Guid ownerGuid, CoordinateSystem plane, IEdge edge = null, double x = 0, double y = 0, double z = 0, double mx = 0, double my = 0, double mz = 0, double multiplier = 1, eEccType eccType = eEccType.EccType_C, double eccY = 0, double eccZ = 0, eDirectionType directionType = eDirectionType.Global, string name = "")
            : this(loadCase, structuralObject, point3D, edge, x, y, z, mx, my, mz, multiplier, eccType, eccY, eccZ, directionType, name)
        {
            // The stored plane is set after the chained constructor has run, so it replaces any
            // axes the callback derived from the structural object.
            InstanceGuid = instanceGuid;
            OwnerGuid = ownerGuid;
            _localCoordSys.Set(plane);
        }

        private void HandleValueChange(object sender, EventArgs args)
        {
            // Only a Local load with a Point takes its axes from the structural object at that
            // point, and the origin of the current local system is kept. In every other case the
            // local system is left unchanged.
            Plane planeInPoint = Plane.GlobalXY;
            if (DirectionType == eDirectionType.Local && Point != null)
            {
                if (StructuralObject?.GetLocalCoordinateSystemAtPoint(out planeInPoint, Point.Value) == true)
                {
                    LocalCoordinateSystem.Value = new Plane(LocalCoordinateSystem.Value.O, planeInPoint.X, planeInPoint.Y);
                }
            }
            // Edge is recomputed on every Point or StructuralObject change, overwriting any edge
            // set earlier.
            Edge = CalcEdge(); //update edge
        }

        public override bool IsValid()
        {
            // A load whose six force and moment components are all zero is invalid even with a
            // nonzero multiplier. Eccentricities alone do not make it valid.
            return LocalCoordinateSystem?.IsValid() == true &&
                   LoadCase?.IsValid() == true &&
                   Point?.IsValid() == true &&
                   StructuralObject?.IsValid() == true &&
                   LoadCase?.IsValid() == true &&
                   Multiplier != 0.0 &&
                   (X != 0 || Y != 0 || Z != 0 || Mx != 0 || My != 0 || Mz != 0);
        }

        private IEdge CalcEdge()
        {
            // A beam always yields its own edge. Any other object, or a plate without a Point,
            // gives null.
            if (StructuralObject is Beam beam)
            {
                return beam.Edge;
            }
            else if (StructuralObject is Plate plate && Point != null)
            {
                // The first polygon edge passing within Values.EPS of the point wins. A point at a
                // corner therefore gets the edge that comes earlier in polygon order.
                foreach (IEdge edge in plate.Polygon.Edges)
                {
                    if (edge.IsPointOnEdge(Point.Value, Values.EPS)) return edge;
                }
            }

            return null;
        }

        public override void Serialize(ISerializer serializer)
        {
            serializer.Serialize(this);
        }
    }
}
