/*
 * Models a point-to-point link between two nodes, each tied to a reference edge, with a release,
 * an interface position along the segment and a rotation. The internal constructor either derives
 * the local coordinate system from the node positions or adopts one it is given, detaching
 * HandleValueChange around that assignment so the handler does not run for it.
 * TryGetInterfaceLocation interpolates between the two node positions. IsValid requires every
 * reference to be present and valid, and each node to lie within 0.01 of its own reference edge.
 */
namespace NorroRex.ModelObjects.Structural
{
    using System;

    using NorroRex.Constants;
    using NorroRex.ModelObjects.Geometry;
    using NorroRex.Serialization;
    using MathObjects;

    public class LinkPoint : Link
    {
        /// <summary>
        /// Gets or sets the node end A of the point-to-point link.
        /// </summary>
        public Node LinkA
        {
            // The "as" cast yields null when the stored reference is not a Node, so callers must
            // handle null.
            get => this._linkA.Get as Node;
            set => this._linkA.Set(value);
        }

        /// <summary>
        /// Gets or sets the node end B of the point-to-point link.
        /// </summary>
        public Node LinkB
        {
            get => this._linkB.Get as Node;
            set => this._linkB.Set(value);
        }
        
        /// <summary>
        /// Redeclared with new: the getter defers to the base property, while the setter writes the
        /// _linkARefEdge reference directly.
        /// </summary>
        public new IEdge LinkARefEdge
        {
            get => base.LinkARefEdge;
            set => this._linkARefEdge.Set(value);
        }
        
        public new IEdge LinkBRefEdge
        {
            get => base.LinkBRefEdge;
            set => this._linkBRefEdge.Set(value);
        }

        /// <summary>
        /// Get-only, so only constructors can assign it; the parameterless constructor leaves it at
        /// the default value of eLinkType, and only the parameterised constructor sets Point.
        /// </summary>
        public override eLinkType LinkType { get; }

        public LinkPoint()
        {
        }

        public LinkPoint(Node a, Node b, IEdge aRefEdge, IEdge bRefEdge, Release release,
            UnitRatio interfacePosition, double rotationDeg = 0, string name = "")
        {
            this.LinkA = a;
            this.LinkB = b;
            this.LinkARefEdge = aRefEdge;
            this.LinkBRefEdge = bRefEdge;
            this.Release = release;
            this.InterfacePosition = interfacePosition;
            this.RotationDeg = rotationDeg;
            this.Name = name;
            this.LinkType = eLinkType.Point;
        }

        /// <summary>
        /// Chains to the public constructor first, so the geometry and release are in place before
        /// the identity GUIDs and the coordinate system are handled.
        /// </summary>
        internal LinkPoint(Node a, Node b, IEdge aRefEdge, IEdge bRefEdge, Release release,
            CoordinateSystem localCoordSys, UnitRatio interfacePosition, double rotationDeg, string name,
            Guid instanceGuid, Guid ownerGuid)
            : this(a, b, aRefEdge, bRefEdge, release, interfacePosition, rotationDeg, name)
        {
            this.InstanceGuid = instanceGuid;
            this.OwnerGuid = ownerGuid;
            // With no coordinate system supplied, one is derived from the node positions, and its
            // owner is set to the link's owner.
            if (localCoordSys == null)
            {
                this.CalcLocalCoordSys();
                this._localCoordSys.Get.SetOwnerGuid(ownerGuid, false);
            }
            else
            {
                // The handler is detached while the supplied system is stored and then
                // re-attached, so HandleValueChange does not fire for this assignment.
                this._localCoordSys.ValueChanged -= this.HandleValueChange;
                this._localCoordSys.Set(localCoordSys);
                this._localCoordSys.ValueChanged += this.HandleValueChange;
            }
        }

        /// <summary>
        /// Tries to get the interface location.
        /// </summary>
        /// <returns><c>False</c> if no interface location is set.</returns>
        /// <param name="interfacePoint">Interface point.</param>
        public bool TryGetInterfaceLocation(out Point3D interfacePoint)
        {
            // Both nodes must be non-null and valid, otherwise the method falls through to the
            // false result.
            if (this.LinkA?.IsValid() ?? false)
            {
                if (this.LinkB?.IsValid() ?? false)
                {
                    // Linear interpolation A + (B − A)·InterfacePosition; for A=(0,0,0), B=(4,0,0)
                    // and a position of 0.25 the point is (1,0,0).
                    interfacePoint = this.LinkA.Value +
                        (this.LinkB.Value - this.LinkA.Value) * this.InterfacePosition;
                    return true;
                }
            }
            // The out parameter must be assigned, so the global origin is returned together with
            // false.
            interfacePoint = Point3D.GlobalOrigo;
            return false;
        }

        /// <summary>
        /// Does nothing when either node is null; otherwise it builds the axes from the A→B
        /// direction and puts the origin at the midpoint.
        /// </summary>
        protected override void CalcLocalCoordSys()
        {
            if (this.LinkB != null && this.LinkA != null)
            {
                var v = this.LinkB.Value - this.LinkA.Value;
                // The two angles of the direction vector give a rotation about Z by ang2 and a
                // rotation about Y by −ang1, and Concat combines them; the plane takes its X and Y
                // axes from the combined matrix.
                v.GetCSAngles(out var ang1, out var ang2, false);
                var rotZ = Matrix4x4.ZrotateRad(ang2);
                var rotY = Matrix4x4.YrotateRad(-ang1);
                rotZ = Matrix4x4.Concat(rotZ, rotY);
                // Origin is the midpoint, e.g. A=(0,0,0) and B=(2,2,0) give (1,1,0).
                Plane lcs = new Plane(this.LinkA.Value + (this.LinkB.Value - this.LinkA.Value) * 0.5,
                    rotZ.X, rotZ.Y);
                // Same detach and re-attach as in the constructor, so recomputing the system does
                // not invoke HandleValueChange.
                this._localCoordSys.ValueChanged -= this.HandleValueChange;
                this.LocalCoordSys.Value = lcs;
                this._localCoordSys.ValueChanged += this.HandleValueChange;
                return;
            }
        }

        /// <summary>
        /// Every reference must be non-null and valid in this order; a null at any step returns
        /// false without evaluating the later ones.
        /// </summary>
        public override bool IsValid()
        {
            if (this.LinkA?.IsValid() ?? false)
            {
                if (this.LinkB?.IsValid() ?? false)
                {
                    if (this.Release?.IsValid() ?? false)
                    {
                        if (this.LinkARefEdge?.IsValid() ?? false)
                        {
                            if (this.LinkBRefEdge?.IsValid() ?? false)
                            {
                                // Each node must lie on its own reference edge within a tolerance
                                // of 0.01.
                                return this.LinkARefEdge.IsPointOnEdge(this.LinkA.Value, 0.01)
                                    && this.LinkBRefEdge.IsPointOnEdge(this.LinkB.Value, 0.01);
                            }
                        }
                    }
                }
            }
            return false;
        }
    }
}
