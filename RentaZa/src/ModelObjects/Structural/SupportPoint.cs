/*
 * Describes a support at a single point, optionally lying on an edge of a structural object, with
 * eccentricities and a direction mode. Links to other model objects are held in ModObjRef
 * wrappers: the coordinate system and point node are owned and created by the parameterless
 * constructor, which every other constructor chains to, while support, edge and structural object
 * use eNotSet references. The setters for the owned objects copy values into the existing
 * instances instead of replacing them. A nested proxy collects values read during deserialization
 * and builds the object through the private constructor once its required fields are present.
 */
using NorroRex.ModelObjects.General;
using NorroRex.ModelObjects.Geometry;
using NorroRex.Constants;
using NorroRex.Serialization;
using RentaZa.Serialization.SerializationAtrributes;
using NorroRex.MathObjects;
using System;


namespace NorroRex.ModelObjects.Structural
{
    [CustomSerializedName("SUPPORT_POINT")]
    public class SupportPoint : ModelObjectWithName, IPortionable, ILocalCoordinateSystem
    {
        [CustomSerializedName("SUPPORT_POINT_Name")]
        public override string Name { get; set; }

        /// <summary>
        /// Owned wrapper around the coordinate system; unlike the edge and plate supports,
        /// DirectionType does not change which system is returned.
        /// </summary>
        private ModObjRef<CoordinateSystem> _CSMatrix;

        [CustomSerializedName("SUPPORT_POINT_MatrixID")]
        public CoordinateSystem LocalCoordinateSystem
        {
            // Returns the wrapper itself, relying on its implicit conversion to CoordinateSystem.
            get => _CSMatrix;
            set
            {
                // Copies the plane value into the owned system, keeping the same instance and its
                // ownership link.
                _CSMatrix.Get.Value = value.Value;
            }
        }

        public Plane CoordinateSystem
        {
            get
            {
                return this.LocalCoordinateSystem.Value;
            }
            set
            {
                this.LocalCoordinateSystem.Value = value;
            }
        }

        private ModObjRef<Support> _support;

        [CustomSerializedName("SUPPORT_POINT_SupportID")]
        public Support Support
        {
            get => _support;
            set => _support.Set(value);
        }

        /// <summary>
        /// Readonly fixes only the wrapper; the node it holds can still be swapped through Set, as
        /// the private constructor does.
        /// </summary>
        private readonly ModObjRef<Node> _CSPoint;

        [CustomSerializedName("SUPPORT_POINT_PointID")]
        public Node CSPoint
        {
            get => _CSPoint;
            set
            {
                // Copies the point value into the owned node rather than adopting the given node.
                _CSPoint.Get.Value = value.Value;
            }
        }

        public Point3D Point
        {
            get
            {
                return this.CSPoint.Value;
            }
            set
            {
                this.CSPoint.Value = value;
            }
        }


        private ModObjRef<IEdge> _edge;

        [CustomSerializedName("SUPPORT_POINT_EdgeID")]
        public IEdge Edge
        {
            get => _edge.Get;
            set => _edge.Set(value);

        }

        [CustomSerializedName("SUPPORT_POINT_EccType")]
        public eEccType EccType { get; set; } = eEccType.EccType_C;

        [CustomSerializedName("SUPPORT_POINT_EccY")]
        public double EccY { get; set; }

        [CustomSerializedName("SUPPORT_POINT_EccZ")]
        public double EccZ { get; set; }

        private ModObjRef<IStructuralObject> _structuralObject;

        [CustomSerializedName("SUPPORT_POINT_StructuralID")]
        public IStructuralObject StructuralObject
        {
            get => _structuralObject.Get;
            set => _structuralObject.Set(value);
        }

        [CustomSerializedName("SUPPORT_POINT_DirType")]
        public eDirectionType DirectionType { get; set; }

        public override bool IsValid()
        {
            // Without an edge the point is free: only the four referenced objects must be valid,
            // and no edge relation is checked.
            if (this.Edge == null)
            {

                return Support?.IsValid() == true
                       && LocalCoordinateSystem?.IsValid() == true
                       && CSPoint?.IsValid() == true
                       && StructuralObject?.IsValid() == true;
            }

            bool isValid = Support?.IsValid() == true &&
                   LocalCoordinateSystem?.IsValid() == true &&
                   CSPoint?.IsValid() == true &&
                   Edge.IsValid();

            // With an edge, the point must lie on it within Values.EPS and the edge must be a
            // reference edge of the structural object; the earlier checks short-circuit before
            // CSPoint or StructuralObject could be dereferenced as null.
            return isValid && StructuralObject?.IsValid() == true
                   && Edge.IsPointOnEdge(CSPoint.Value, Values.EPS)
                   && StructuralObject.IsReferenceEdge(Edge);
        }

        public override void Serialize(ISerializer serializer)
        {
            serializer.Serialize(this);
        }

        public class DeserializationProxy : CSModelObjectProxy<SupportPoint>
        {
            public string Name { get; set; }

            public CoordinateSystem LocalCoordinateSystem { get; set; }

            public Support Support { get; set; }

            public Node Point { get; set; }

            public IEdge Edge { get; set; }
            /// <summary>
            /// INVALID by default marks an eccentricity type that was never read, which the edge
            /// branch of IsSetDerived rejects.
            /// </summary>
            public eEccType EccType { get; set; } = eEccType.INVALID;

            public double EccY { get; set; }

            public double EccZ { get; set; }

            public IStructuralObject StructuralObject { get; set; }

            public eDirectionType DirectionType { get; set; }

            /// <summary>
            /// Enough data means either a plate-based point with support, coordinate system and
            /// node all present, or an edge with a read eccentricity type; the second branch does
            /// not itself require the support or point.
            /// </summary>
            protected override bool IsSetDerived =>
                   (Support != null
                   && LocalCoordinateSystem != null
                   && Point != null
                   && StructuralObject != null && StructuralObject is Plate)
                   || (Edge != null && EccType != eEccType.INVALID);

            protected override SupportPoint DeserializeDerived()
            {
                // Hands the deserialized node and coordinate system to the private constructor,
                // which adopts those instances instead of copying their values.
                return new SupportPoint(LocalCoordinateSystem, this.Support, Point, Edge, EccType, EccY, EccZ, StructuralObject, DirectionType, Name,
                    this.InstanceGuid, this.OwnerGuid);
            }
        }

        public SupportPoint()
        {
            // Owned objects are created up front so the value-copying setters always have an
            // instance to write into.
            _CSMatrix = new ModObjRef<CoordinateSystem>(this, eReferenceType.eOwn);
            _CSMatrix.Set(new CoordinateSystem());

            _CSPoint = new ModObjRef<Node>(this, eReferenceType.eOwn);
            _CSPoint.Set(new Node());

            // Links that this object does not own start empty and are filled through their
            // property setters.
            _support = new ModObjRef<Support>(this, eReferenceType.eNotSet);

            _edge = new ModObjRef<IEdge>(this, eReferenceType.eNotSet);

            _structuralObject = new ModObjRef<IStructuralObject>(this, eReferenceType.eNotSet);
        }

        private SupportPoint(CoordinateSystem localCoordinateSystem,
                    Support support,
                    Node point,
                    IEdge edge,
                    eEccType eccType,
                    double eccY,
                    double eccZ,
                    IStructuralObject structuralObject,
                    eDirectionType directionType,
                    string name,
                    Guid instanceGuid,
                    Guid ownerGuid) : this()
        {
            // Replaces the fresh owned system and node made by this() with the given instances.
            _CSMatrix.Set(localCoordinateSystem);

            this.Support = support;
            this._CSPoint.Set(point);
            this.Edge = edge;
            this.EccType = eccType;
            this.EccY = eccY;
            this.EccZ = eccZ;
            this.StructuralObject = structuralObject;
            this.DirectionType = directionType;
            this.Name = name;
            this.InstanceGuid = instanceGuid;
            this.OwnerGuid = ownerGuid;
        }


        public SupportPoint(string name, IStructuralObject structuralMember,
                            IEdge edge, Point3D point, Support support, Plane coordinateSystem, eEccType eccType,
                            double eccY, double eccZ, eDirectionType directionType) : this()
        {
            this.Name = name;
            this.StructuralObject = structuralMember;
            this.Edge = edge;
            // Point and CoordinateSystem write into the owned node and system created by this(),
            // so the caller's values are copied.
            this.Point = point;
            this.Support = support;
            this.CoordinateSystem = coordinateSystem;
            this.EccType = eccType;
            this.EccY = eccY;
            this.EccZ = eccZ;
            this.DirectionType = directionType;
        }

        public SupportPoint(string name, IStructuralObject structuralMember,
                           IEdge edge, Point3D point, Support support, Plane coordinateSystem, eEccType eccType,
                           double eccY, double eccZ, eDirectionType directionType, Guid ownerGuid)
                           : this(name, structuralMember, edge, point, support, coordinateSystem, eccType, eccY, eccZ, directionType)
        {
            this.OwnerGuid = ownerGuid;

            // The owned coordinate system and node get the same owner as this support point.
            this._CSMatrix.Get.SetOwnerGuid(ownerGuid, false);
            this._CSPoint.Get.SetOwnerGuid(ownerGuid, false);
        }

        public override string ToString()
        {
            // Support may be null here, which leaves its name blank in the text.
            return Name + " support type: " + this.Support?.Name + " at point: {" + Point.ToString() + "} " + InstanceGuid.ToString();
        }
    }
}
