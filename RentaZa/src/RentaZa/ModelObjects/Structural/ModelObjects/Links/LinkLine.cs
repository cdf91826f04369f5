/*
 * Links two parallel lines of equal length and exposes a reference line that lies between them at
 * InterfacePosition. It hides the base point-link members: the reference edges and the coordinate
 * system read as null here.
 */
using NorroRex.MathObjects;
using NorroRex.ModelObjects.General;
using NorroRex.ModelObjects.Geometry;
using NorroRex.ModelObjects.Structural;
using System;
using NorroRex.Constants;

namespace NorroRex.ModelObjects.Structural
{
    public class LinkLine : Link
    {
        /// <summary>
        /// These hide the base members with typed Line access. The getter gives null if the stored
        /// object is not a Line.
        /// </summary>
        public new Line LinkA
        {
            get
            {
                return _linkA.Get as Line;
            }
            set
            {
                _linkA.Set(value);
            }
        }
        public new Line LinkB
        {
            get
            {
                return _linkB.Get as Line;
            }
            set
            {
                _linkB.Set(value);
            }
        }
        public override eLinkType LinkType { get; } = eLinkType.Line;
        private new IEdge LinkARefEdge { get { return null; } }
        private new IEdge LinkBRefEdge { get { return null; } }
        /// <summary>
        /// Reads as null even though the base constructor stored a new CoordinateSystem in
        /// _localCoordSys.
        /// </summary>
        public override CoordinateSystem LocalCoordSys { get { return null; } }

        public LinkLine() : base() { }
        /// <summary>
        /// This constructor implicitly runs the base constructor, so all references are wired
        /// before LinkA and LinkB are set.
        /// </summary>
        public LinkLine(Line a, Line b, Release release, UnitRatio interfacePosition, string name = "") //for limited constructor
        {
            LinkA = a;
            LinkB = b;
            this.Release = release;
            this.InterfacePosition = interfacePosition;
            this.Name = name;
            this.LinkType = eLinkType.Line;
        }
        /// <summary>
        /// This constructor rejects the point-link attributes and any rotation by throwing, so a
        /// line proxy must leave them null and 0.
        /// </summary>
        internal LinkLine(Line a, Line b, IEdge aRefEdge, IEdge bRefEdge, Release release, CoordinateSystem localCoordSys, UnitRatio interfacePosition, double rotationDeg, string name, Guid instanceGuid, Guid ownerGuid) : this(a, b, release, interfacePosition, name) //serializer ctor
        {
            //specific for this type
            if (aRefEdge != null || bRefEdge != null || localCoordSys != null)
                throw new NotImplementedException("This attribute is not supported in this context: " + aRefEdge?.ToString() + bRefEdge + localCoordSys?.ToString());

            //rotation errorchek - not supported same result as zero rotation
            if (rotationDeg != 0)
                throw new NotImplementedException("Rotation attribute is not supported for LinkLine object. Passed in value: " + rotationDeg.ToString());

            //general stuff
            InstanceGuid = instanceGuid;
            OwnerGuid = ownerGuid;
            // The handler is detached so that clearing the coordinate system does not trigger
            // CalcLocalCoordSys; it is reattached afterwards.
            _localCoordSys.ValueChanged -= HandleValueChange;
            _localCoordSys.Set(localCoordSys);
            _localCoordSys.ValueChanged += HandleValueChange;
        }
        /// <summary>
        /// Beyond validity and equal, parallel lengths, the line ends must pair up. Either the
        /// start-to-start distance equals the end-to-end distance, or the lines point in opposite
        /// directions and the two cross distances match.
        /// </summary>
        public override bool IsValid() => this.LinkA?.IsValid() == true && this.LinkB?.IsValid() == true && this.Release?.IsValid() == true
            && Math.Abs(this.LinkA.Length - this.LinkB.Length) < Values.EPS && this.LinkA.IsParalell(this.LinkB.LineVector, Values.EPS)
            && (Math.Abs((this.LinkA.StartNode.Value - this.LinkB.StartNode.Value).Length - (this.LinkA.EndNode.Value - this.LinkB.EndNode.Value).Length) < Values.EPS
                || ((this.LinkB.LineVector + this.LinkA.LineVector).Length < Values.EPS && Math.Abs((this.LinkA.StartNode.Value - this.LinkB.EndNode.Value).Length - (this.LinkA.EndNode.Value - this.LinkB.StartNode.Value).Length) < Values.EPS));
        public bool TryGetReferenceLine(out Line3D line)
        {
            if (this.IsValid())
            {
                var aStart = LinkA.StartNode.Value;
                var aEnd = LinkA.EndNode.Value;
                var bStart = LinkB.StartNode.Value;
                var bEnd = LinkB.EndNode.Value;

                // Starts from LinkA's midpoint and scales the offset to LinkB's midpoint by
                // InterfacePosition. For example, A from (0,0,0) to (10,0,0), B 4 away in y, and
                // position 0.5 give a shift of (0,2,0) and a line from (0,2,0) to (10,2,0).
                var referenceLineStart = aStart + (aEnd - aStart) / 2;
                var halfDistanceVec = (bStart + (bEnd - bStart) / 2 - referenceLineStart) * (double)InterfacePosition;

                line = new Line3D(aStart + halfDistanceVec, aEnd + halfDistanceVec);
                return true;
            }
            // An invalid link gives the default Line3D and false.
            line = default;
            return false;
        }
    }
}
