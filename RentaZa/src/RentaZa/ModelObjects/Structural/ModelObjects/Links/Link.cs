/*
 * Base type for a connection between two model objects. A point link joins nodes and a line link
 * joins lines, with an optional release, reference edges and a local coordinate system. Each
 * referenced object sits in a ModObjRef that is given HandleValueChange, which calls the virtual
 * CalcLocalCoordSys so subclasses can recompute the frame. The nested proxy collects serialized
 * values, fills in missing reference edges for point links, checks validity, and then builds a
 * LinkPoint or a LinkLine.
 */
using NorroRex.MathObjects;
using NorroRex.ModelObjects.General;
using NorroRex.ModelObjects.Geometry;
using NorroRex.ModelObjects.Structural;
using NorroRex.Serialization;
using System;
using System.Collections.Generic;
using System.Linq;

namespace NorroRex.ModelObjects.Structural
{
    public abstract class Link : ModelObjectWithLayer, IName
    {
        public string Name { get; set; } = "";
        public virtual eLinkType LinkType { get; }
        public double RotationRad { get; set; } // rotation in radians
        public double RotationDeg // rotation in degrees
        {
            get
            {
                return MathUtil.RadToDeg(this.RotationRad);
            }
            set
            {
                this.RotationRad = MathUtil.DegToRad(value);
            }
        }
        /// <summary>
        /// LinkLine uses this as the fraction of the offset between the two lines' midpoints when
        /// it places its reference line.
        /// </summary>
        public UnitRatio InterfacePosition { get; set; }
        #region ModelObjRef-s
        /// <summary>
        /// Each reference receives HandleValueChange in the constructor, so changing one can
        /// recompute the local coordinate system.
        /// </summary>
        protected ModelObject.ModObjRef<ModelObject> _linkA { get; }
        protected ModelObject.ModObjRef<ModelObject> _linkB { get; }
        protected ModelObject.ModObjRef<IEdge> _linkARefEdge { get; }
        protected ModelObject.ModObjRef<IEdge> _linkBRefEdge { get; }
        protected ModelObject.ModObjRef<CoordinateSystem> _localCoordSys { get; }
        protected ModelObject.ModObjRef<Release> _release { get; }
        #endregion ModelObjRef-s
        #region get set
        /// <summary>
        /// These return the referenced objects untyped and read-only. LinkLine hides them with
        /// typed, settable Line versions.
        /// </summary>
        public ModelObject LinkA { get { return _linkA; } }
        public ModelObject LinkB { get { return _linkB; } }
        public virtual CoordinateSystem LocalCoordSys { get { return _localCoordSys; } }
        /// <summary>
        /// There is no public setter here, and the shown code never sets these references after
        /// construction.
        /// </summary>
        public IEdge LinkARefEdge { get { return _linkARefEdge.Get; } }
        public IEdge LinkBRefEdge { get { return _linkBRefEdge.Get; } }
        public Release Release
        {
            get
            {
                return _release;
            }
            set
            {
                _release.Set(value);
            }
        }
        #endregion get set
        public Link() : base()
        {
            _linkA = new ModelObject.ModObjRef<ModelObject>(this, HandleValueChange);
            _linkB = new ModelObject.ModObjRef<ModelObject>(this, HandleValueChange);
            _linkARefEdge = new ModelObject.ModObjRef<IEdge>(this, HandleValueChange);
            _linkBRefEdge = new ModelObject.ModObjRef<IEdge>(this, HandleValueChange);
            _localCoordSys = new ModelObject.ModObjRef<CoordinateSystem>(this, HandleValueChange);
            _release = new ModelObject.ModObjRef<Release>(this, HandleValueChange);
            // Runs after every reference is wired, so each link starts with its own new
            // CoordinateSystem even when the subclass later hides or replaces it.
            this._localCoordSys.Set(new CoordinateSystem());
        }

        protected void HandleValueChange(object sender, EventArgs e)
        {
            CalcLocalCoordSys();
        }
        /// <summary>
        /// Does nothing by default, so reference changes have no effect unless a subclass overrides
        /// this.
        /// </summary>
        protected virtual void CalcLocalCoordSys()
        {
            //dont set by default
        }

        public override void Serialize(ISerializer serializer)
        {
            serializer.Serialize(this);
        }
        public override string ToString()
        { return "Link with release " + this.Release?.ToString() + " between " + (this.LinkType == eLinkType.Point ? "Points " : "Lines ") + this.LinkA?.ToString() + ", " + this.LinkB?.ToString() + "With Guid: " + this.InstanceGuid; }
        #region serializer
        /// <summary>
        /// Holds the raw deserialized values. Only after the check in IsSetDerived passes is a
        /// concrete link constructed.
        /// </summary>
        public class DeserializationProxy : CSModelObjectLayeredProxy<Link>
        {
            public string Name { get; set; } = "";
            public virtual eLinkType LinkType { get; set; }
            public NorroRex.ModelObjects.Structural.Release Release { get; set; }
            /// <summary>
            /// If the position is missing it defaults to 0, which puts a line link's reference line
            /// on LinkA.
            /// </summary>
            public UnitRatio InterfacePosition { get; set; } = (UnitRatio)0;

            public double RotationRad { get; set; }
            public double RotationDeg // rotation in degrees
            {
                get { return MathUtil.RadToDeg(RotationRad); }
                set { RotationRad = MathUtil.DegToRad(value); }
            }
            public NorroRex.ModelObjects.General.ModelObjectWithLayer LinkA { get; set; }
            public NorroRex.ModelObjects.General.ModelObjectWithLayer LinkB { get; set; }
            public IEdge LinkARefEdge { get; set; }
            public IEdge LinkBRefEdge { get; set; }
            public CoordinateSystem LocalCoordSys { get; set; }

            protected override bool IsSetDerived { get { return TryReapirAndCheck(); } }
            /// <summary>
            /// Despite the "check" in its name, this can modify the proxy: it first fills in
            /// missing values, then validates.
            /// </summary>
            private bool TryReapirAndCheck()
            {
                if (this.LinkType == eLinkType.Point)
                {
                    // For point links, a missing reference edge is replaced by the first Line that
                    // back-references the node. It stays null if the node has none.
                    if (LinkARefEdge == null)
                        LinkARefEdge = (this.LinkA as Node)?.GetBackRefHoldersWhere<Line>()?.FirstOrDefault();
                    if (LinkBRefEdge == null)
                        LinkBRefEdge = (this.LinkB as Node)?.GetBackRefHoldersWhere<Line>()?.FirstOrDefault();
                }
                // A point link needs a valid release and two valid nodes. A line link needs only
                // two valid lines; its release is not checked here. A point link with an invalid
                // release falls through to false.
                if (Release?.IsValid() == true && this.LinkType == eLinkType.Point)
                {
                    if ((LinkA as Node)?.IsValid() == true && (LinkB as Node)?.IsValid() == true)
                        return true;
                    else
                        return false;
                }
                else if (this.LinkType == eLinkType.Line)
                {
                    if ((LinkA as Line)?.IsValid() == true && (LinkB as Line)?.IsValid() == true)
                        return true;
                    else
                        return false;
                }
                else
                {
                    return false;
                }
            }
            protected override Link DeserializeLayeredDerived()
            {
                // Returns null rather than throwing when the proxy is incomplete or invalid.
                if (IsSet)
                {
                    switch (LinkType)
                    {
                        case eLinkType.Point:
                            return new LinkPoint((Node)LinkA, (Node)LinkB, LinkARefEdge, LinkBRefEdge, Release, LocalCoordSys, InterfacePosition, RotationDeg, Name, InstanceGuid, OwnerGuid);
                        case eLinkType.Line:
                            // LinkLine's serializer constructor throws if either reference edge or
                            // the coordinate system is non-null, or if the rotation is nonzero. A
                            // line proxy must therefore leave those values unset.
                            return new LinkLine((Line)LinkA, (Line)LinkB, LinkARefEdge, LinkBRefEdge, Release, LocalCoordSys, InterfacePosition, RotationDeg, Name, InstanceGuid, OwnerGuid);
                        default:
                            // Only reachable when the enum holds a value beyond Point and Line.
                            throw new NotImplementedException("Unknown LinkType: " + LinkType.ToString());
                    }
                }
                else
                {
                    return null;
                }
            }
        }
        #endregion serializer
        #region layers
        /// <summary>
        /// Layer changes stop at the link itself; linked objects keep their own layers.
        /// </summary>
        protected override void SetLayerRecursiveDerived(ILayer layer, HashSet<ModelObjectWithLayer> alreadyDone)
        {
        }
        #endregion layers
        #region OwnerGuid
        protected override void SetOwnerGuidRecursiveDerived(Guid ownerGuid, HashSet<ModelObject> alreadyDone)
        {
            //no deep copys of the localcoordsys members, so that one will be changed and serialized as well.
            ModelObject.SetOwnerGuidRecursive(ownerGuid, this.LocalCoordSys, alreadyDone);
            // Propagation into the local coordinate system happens before the base step. Both
            // calls share alreadyDone, so an object is visited only once.
            base.SetOwnerGuidRecursiveDerived(ownerGuid, alreadyDone);
        }
        #endregion OwnerGuid
    }
}
