/*
 * Models a structural beam laid along a reference edge, with section, start and end releases and
 * an optional structural group held through reference holders owned by the beam. Layer and local
 * coordinate system are not stored here; both are read from the edge. The constructors chain so
 * the reference holders exist before any setter uses them, and later overloads overwrite the
 * defaults. Tapering shifts Eccentricity_Z by each tapered member's adjustment. The nested proxy
 * gathers serialized values, checks that the required ones are present, and rebuilds the beam with
 * its saved GUIDs.
 */
using NorroRex.Constants;
using NorroRex.MathObjects;
using NorroRex.ModelObjects.General;
using NorroRex.ModelObjects.Geometry;
using NorroRex.ModelObjects.Sections;
using NorroRex.Serialization;
using RentaZa.Serialization.SerializationAtrributes;
using System;
using System.Collections.Generic;
using System.Linq;

namespace NorroRex.ModelObjects.Structural
{
    public class Beam : ModelObjectWithLayer, IStructuralObject, IName
    {
        #region Fields
        /// <summary>
        /// Each holder is created in the parameterless constructor with this beam as holder.
        /// Setters go through Set, and getters return the holder, which converts to the referenced
        /// object.
        /// </summary>
        private ModObjRef<IEdge> _edge;
        private ModObjRef<Section> _section;
        private ModObjRef<Release> _releaseStart;
        private ModObjRef<Release> _releaseEnd;
        private ModObjRef<StructuralGroup> _structuralGroup;
        /// <summary>
        /// Stored only in radians; Direction_Deg converts on every read and write.
        /// </summary>
        private double direction_Rad;
        private int _finiteElementCount;
        #endregion
        #region Properties and Serialization
        /// <summary>
        /// The layer lives on the edge. Reading gives null when there is no edge, and writing does
        /// nothing in that case.
        /// </summary>
        public override ILayer Layer
        {
            get
            {
                return Edge?.Layer;
            }

            set
            {
                ((ILayered)Edge)?.SetLayer(value, true);
            }
        }

        public IEdge Edge
        {
            get
            {
                return _edge.Get;
            }
            set
            {
                _edge.Set(value);
            }
        }

        public CoordinateSystem LocalCoordinateSystem
        {
            get
            {
                return this.Edge?.LocalCoordinateSystem;
            }
        }

        public string Name { get; set; } = "";

        public double Eccentricity_Y { get; set; }

        public double Eccentricity_Z { get; set; }
        public Section Section
        {
            get { return _section; }
            set { _section.Set(value); }
        }
        public Release ReleaseStart
        {
            get { return _releaseStart; }
            set { _releaseStart.Set(value); }
        }
        public Release ReleaseEnd
        {
            get { return _releaseEnd; }
            set { _releaseEnd.Set(value); }
        }
        public StructuralGroup StructuralGroup
        {
            get { return _structuralGroup; }
            set { _structuralGroup.Set(value); }
        }
        public eEccType EccType { get; set; } = eEccType.EccType_C;
        public double Direction_Rad
        {
            get { return direction_Rad; }
            set { direction_Rad = value; }
        }
        public double Direction_Deg
        {
            get { return direction_Rad.RadToDeg(); }
            set { direction_Rad = value.DegToRad(); }
        }

        /// <summary>
        /// Clamps to the range 0 to 32 instead of rejecting the value: -3 is stored as 0, 40 as 32
        /// and 10 as 10.
        /// </summary>
        public int FiniteElementCount
        {
            get { return _finiteElementCount; }
            set
            {
                if (value < 0)
                {
                    _finiteElementCount = 0;
                    return;
                }
                if (value > 32)
                {
                    _finiteElementCount = 32;
                    return;
                }
                _finiteElementCount = value;
            }
        }

        public double BowImperfectionY { get; set; }

        public double BowImperfectionZ { get; set; }

        public eFE_Type_7dofElem FiniteElementType { get; set; } = eFE_Type_7dofElem.FE_Type_7dofElem;
        #endregion
        #region method
        /// <summary>
        /// Yields each haunched member that holds a back reference to this beam and whose segment
        /// contains the point. By the triangle inequality, start distance plus end distance equals
        /// L only on the segment. With L = 5, a point 2 from the start and 3 from the end gives 5
        /// &gt;= 5 - EPS and is yielded, while 3 and 3 gives 6 and is skipped. Results are produced
        /// lazily while the caller enumerates.
        /// </summary>
        public IEnumerable<HaunchedMember> GetHaunchesOverlappingPoint(Point3D point)
        {
            foreach(var haunchMemb in this.GetBackRefHoldersWhere<HaunchedMember>())
            {
                // Members without a resolvable start or end point cannot be tested and are left
                // out.
                if (!haunchMemb.TryGetStartPoint(out var start) || !haunchMemb.TryGetEndPoint(out var end)) continue;
                var lengthToStart = (point - start).Length;
                var lengthToEnd = (point - end).Length;
                var Len = haunchMemb.L;
                double tolerance = Values.EPS;
                if (Len >= lengthToStart + lengthToEnd - tolerance)
                    yield return haunchMemb;
            }
            yield break;
        }
        #endregion
        #region Constructors
        /// <summary>
        /// Holders must be created before the property setters below, because those setters call
        /// Set on them. The defaults mean a bare beam has a non-null edge, section and releases.
        /// </summary>
        public Beam() : base()
        {
            _edge = new ModObjRef<IEdge>(this);
            _section = new ModObjRef<Section>(this);
            _releaseStart = new ModObjRef<Release>(this);
            _releaseEnd = new ModObjRef<Release>(this);
            _structuralGroup = new ModObjRef<StructuralGroup>(this);
            Edge = new Line();
            ReleaseStart = new Release();
            ReleaseEnd = new Release();
            Section = new Section();
        }
        /// <summary>
        /// Chaining to this() creates the holders; the defaults it sets are then replaced by the
        /// given parts.
        /// </summary>
        public Beam(IEdge edge, Section section, Release releaseStart, Release releaseEnd) : this()
        {
            Edge = edge;
            Section = section;
            ReleaseStart = releaseStart;
            ReleaseEnd = releaseEnd;
        }
        /// <summary>
        /// FiniteElementCount goes through its clamping setter here, so an out-of-range argument is
        /// stored as 0 or 32.
        /// </summary>
        public Beam(IEdge edge, Section section, Release releaseStart, Release releaseEnd, string name = "Beam", double direction_Rad = 0d, int finiteElementCount = 0, double bowImperfectionY = 0d, double bowImperfectionZ = 0d, eFE_Type_7dofElem fEType = eFE_Type_7dofElem.FE_Type_7dofElem) : this(edge, section, releaseStart, releaseEnd)
        {
            Name = name;
            Direction_Rad = direction_Rad;
            FiniteElementCount = finiteElementCount;
            BowImperfectionY = bowImperfectionY;
            BowImperfectionZ = bowImperfectionZ;
            FiniteElementType = fEType;
        }

        /// <summary>
        /// Runs the public chain first and then assigns InstanceGuid and OwnerGuid, so the restored
        /// identity replaces any value set earlier in the chain. The eccentricities are set only in
        /// this overload.
        /// </summary>
        private Beam(IEdge edge, Section section, Release releaseStart, Release releaseEnd, Guid instanceGuid, Guid ownerGuid, string name = "Beam", double eccentricity_Y = 0d, double eccentricity_Z = 0d, double direction_Rad = 0d, int finiteElementCount = 0, double bowImperfectionY = 0d, double bowImperfectionZ = 0d, eFE_Type_7dofElem fEType = eFE_Type_7dofElem.FE_Type_7dofElem) : this(edge, section, releaseStart, releaseEnd, name, direction_Rad, finiteElementCount, bowImperfectionY, bowImperfectionZ, fEType)
        {
            InstanceGuid = instanceGuid; OwnerGuid = ownerGuid;
            Eccentricity_Y = eccentricity_Y;
            Eccentricity_Z = eccentricity_Z;
        }
        #endregion
        public override string ToString()
        {
            return Name + " Beam with section: " + Section?.Name + " on edge: {" + (Edge?.ToString()) + "} guid: " + InstanceGuid.ToString();
        }

        /// <summary>
        /// A missing edge, release or section makes the result false through "?? false". A NaN
        /// direction is also rejected.
        /// </summary>
        public override bool IsValid()
        {
            return base.IsValid()
             && (this.Edge?.IsValid() ?? false)
             && (this.ReleaseStart?.IsValid() ?? false)
             && (this.ReleaseEnd?.IsValid() ?? false)
             && (this.Section?.IsValid() ?? false)
             && !this.Direction_Deg.IsNaN();
        }
        /// <summary>
        /// First removes every tapered member currently owned by this beam, taking its adjustment
        /// back off Eccentricity_Z and detaching it. The new member is then attached and its
        /// adjustment added. For example, Eccentricity_Z of 0.05 with an old adjustment of 0.05
        /// drops to 0, and a new adjustment of 0.08 brings it to 0.08. Passing null only removes.
        /// </summary>
        public void ChangeTapering(TaperedMember taperedMember)
        {
            // ToList takes a snapshot before members are detached inside the loop.
            foreach (var member in this.GetBackRefHoldersWhere<TaperedMember>(eReferenceType.eOwnedBy).ToList())
            {
                Eccentricity_Z -= member.CalcEccAdjustment();
                member.Beam = null;
            }
            if (taperedMember == null) return;
            taperedMember.Beam = this;
            Eccentricity_Z += taperedMember.CalcEccAdjustment();
        }
        public override void Serialize(ISerializer serializer)
        {
            serializer.Serialize(this);
        }
        /// <summary>
        /// Passes the owner GUID on to the section, both releases and the edge. The shared
        /// alreadyDone set keeps an object reached twice from being processed again.
        /// </summary>
        protected override void SetOwnerGuidRecursiveDerived(Guid ownerGuid, HashSet<ModelObject> alreadyDone)
        {
            SetOwnerGuidRecursive(ownerGuid, this.Section, alreadyDone);
            SetOwnerGuidRecursive(ownerGuid, this.ReleaseStart, alreadyDone);
            SetOwnerGuidRecursive(ownerGuid, this.ReleaseEnd, alreadyDone);
            SetOwnerGuidRecursive(ownerGuid, this.Edge.AsModelObject, alreadyDone);
        }
        /// <summary>
        /// Only the edge receives the layer, matching the Layer property, which is read from the
        /// edge.
        /// </summary>
        protected override void SetLayerRecursiveDerived(ILayer layer, HashSet<ModelObjectWithLayer> alreadyDone)
        {
            SetLayerRecursive(layer, this.Edge.AsCSModelObjectLayered, alreadyDone);
        }

        public bool IsPointOnReferenceGeometry(Point3D point, double tolerance = 0)
        {
            return this.Edge.IsPointOnEdge(point, tolerance);
        }

        public bool IsReferenceEdge(IEdge edge)
        {
            return (this.Edge == edge);
        }

        public IEdge GetReferenceEdgeAtPoint(Point3D point, double tolerance = 0)
        {
            // Uses a fixed tolerance of 1e-4 and returns null when the point is off the edge.
            if (this.Edge.IsPointOnEdge(point, 1e-4))
                return this.Edge;
            return null;
        }

        public bool GetLocalCoordinateSystemAtPoint(out Plane lcs, Point3D point)
        {
            return this.Edge.GetCrossSectionPlaneAtPoint(out lcs, point);
        }
        #region initial configurations
        /// <summary>
        /// Built at the edge's start node from the Y and Z axes of the edge's start cross-section
        /// plane. It is then rotated about its own Z axis by Direction_Rad, so a direction of 0
        /// keeps the edge's orientation.
        /// </summary>
        public Plane StartCrossSectionPlane
        {
            get
            {
                Plane cp = new Plane(this.Edge.StartNode.Value, this.Edge.StartCrossSectionPlane.Y, this.Edge.StartCrossSectionPlane.Z);
                cp = cp.RotateAbs(cp.Z, Direction_Rad);
                return cp;
            }
        }
        /// <summary>
        /// Same construction as StartCrossSectionPlane, but at the end node with the edge's end
        /// plane.
        /// </summary>
        public Plane EndCrossSectionPlane

        {
            get
            {
                Plane cp = new Plane(this.Edge.EndNode.Value, this.Edge.EndCrossSectionPlane.Y, this.Edge.EndCrossSectionPlane.Z);
                cp = cp.RotateAbs(cp.Z, Direction_Rad);
                return cp;
            }
        }
        #endregion
        /// <summary>
        /// Collects values during deserialization. IsSetDerived decides whether they are complete,
        /// and DeserializeDerived then builds the Beam.
        /// </summary>
        public class DeserializationProxy : CSModelObjectProxy<Beam>
        {
            #region Proxy inner property values
            private CoordinateSystem _matrix;
            private IEdge _edge;
            #endregion
            #region Serialization bound properties
            public string Name { get; set; }
            public IEdge Edge
            {
                get { return _edge; }
                set
                {
                    // When a Matrix is already set and differs from the new edge's system,
                    // orientations within 1e-4 count as matching, and Matrix is replaced by the
                    // edge's own system so the two stay equal. Otherwise only the edge is stored.
                    // This check is tolerant only when Matrix arrives before Edge.
                    if ((value != null) && (Matrix != null) && Matrix != value?.LocalCoordinateSystem)
                    {
                        if (MathUtil.PlaneOrientationEqualsWithTolerance(Matrix.Value, value.LocalCoordinateSystem.Value, 1e-4))
                        {
                            _edge = value;
                            Matrix = Edge.LocalCoordinateSystem;
                            return;
                        }
                        _edge = value;
                        return;
                    }
                    _edge = value;
                }
            }
            public StructuralGroup StructuralGroup { get; set; }

            public CoordinateSystem Matrix
            {
                get { return _matrix; }
                set
                {
                    // If the edge arrives first, any value that differs from its system under !=
                    // throws. With no edge yet, any value is accepted.
                    if (Edge != null && Edge.LocalCoordinateSystem != value)
                        throw new NotImplementedException("Beams with differenct local coordinate systems as their edges are not implemented");
                    _matrix = value;
                }
            }

            public Section Section { get; set; }
            public Release ReleaseStart { get; set; }
            public Release ReleaseEnd { get; set; }

            public double Eccentricity_Y { get; set; }

            public double Eccentricity_Z { get; set; }
            public eEccType EccType { get; set; } = eEccType.EccType_C;
            public double Direction_Rad { get; set; }
            public int FiniteElementCount { get; set; }
            public double BowImperfectionY { get; set; }
            public double BowImperfectionZ { get; set; }
            public eFE_Type_7dofElem FiniteElementType { get; set; } = eFE_Type_7dofElem.FE_Type_7dofElem;
            #endregion
            #region CSModelobjectProxy
            /// <summary>
            /// StructuralGroup is optional. The 0 to 32 range matches the clamp in
            /// Beam.FiniteElementCount, so out-of-range input leaves the proxy incomplete instead
            /// of being clamped.
            /// </summary>
            protected override bool IsSetDerived
            {
                get
                {
                    return Edge != null
                        && ReleaseEnd != null
                        && ReleaseStart != null
                        && Section != null
                        && FiniteElementCount >= 0
                        && FiniteElementCount <= 32;
                }
            }
            /// <summary>
            /// Matrix and EccType are not passed on; the beam's coordinate system comes from its
            /// edge, and its EccType keeps the default EccType_C. StructuralGroup is assigned after
            /// construction and may be null.
            /// </summary>
            protected override Beam DeserializeDerived()
            {
                if (EccType != eEccType.EccType_C)
                    throw new NotImplementedException("Beam eccentricity types are not supported. Only beams with eccentricity relative to the section CoG are supported.");
                return new Beam(Edge, Section,
                  ReleaseStart, ReleaseEnd,
                  InstanceGuid, OwnerGuid,
                  Name, Eccentricity_Y, Eccentricity_Z,
                  Direction_Rad, FiniteElementCount,
                  BowImperfectionY, BowImperfectionZ, FiniteElementType)
                { StructuralGroup = this.StructuralGroup };
            }

            #endregion
        }
    }
}
