// Stand-in for NorroRex's native section engine (NorroRex.ManagedWrappers), which cannot be had here; it computes outlines/plates from the macro values.
// Geometry lies in the section plane: X across the width, Y up the height, Z = 0, origin at the middle of the bounding box.
using System;
using System.Collections.Generic;

namespace NorroRex.ManagedWrappers
{
    public sealed class csVector
    {
        internal csVector(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; }
        public double Y { get; }
        public double Z { get; }

        public override string ToString()
        {
            return FormattableString.Invariant($"({X:0.###}, {Y:0.###}, {Z:0.###})");
        }
    }

    /// <summary>A right handed frame: origin O and unit axes X, Y, Z.</summary>
    public sealed class csMatrix
    {
        internal csMatrix(csVector o)
        {
            O = o;
            X = new csVector(1d, 0d, 0d);
            Y = new csVector(0d, 1d, 0d);
            Z = new csVector(0d, 0d, 1d);
        }

        public csVector O { get; }
        public csVector X { get; }
        public csVector Y { get; }
        public csVector Z { get; }
    }

    public abstract class mcsEdge
    {
        internal mcsEdge(csVector a, csVector b)
        {
            GetA = a;
            GetB = b;
        }

        /// <summary>Start point.</summary>
        public csVector GetA { get; }

        /// <summary>End point (equal to GetA for a full circle).</summary>
        public csVector GetB { get; }

        /// <summary>Point and derivative at parameter t in [0, 1].</summary>
        internal abstract void Eval(double t, out double x, out double y, out double dx, out double dy);

        internal abstract int Subdivisions { get; }
    }

    public sealed class mcsLine : mcsEdge
    {
        internal mcsLine(double xa, double ya, double xb, double yb) : base(new csVector(xa, ya, 0d), new csVector(xb, yb, 0d))
        {
        }

        internal override void Eval(double t, out double x, out double y, out double dx, out double dy)
        {
            dx = GetB.X - GetA.X;
            dy = GetB.Y - GetA.Y;
            x = GetA.X + t * dx;
            y = GetA.Y + t * dy;
        }

        internal override int Subdivisions => 1;

        public override string ToString()
        {
            return "Line " + GetA + " -> " + GetB;
        }
    }

    /// <summary>Circular arc about GetC, turning about +Z (counterclockwise) unless Clockwise.</summary>
    public sealed class mcsArc : mcsEdge
    {
        private readonly double _radius;
        private readonly double _startAngle;
        private readonly double _sweep;

        private mcsArc(csVector a, csVector b, double cx, double cy, double radius, double startAngle, double sweep) : base(a, b)
        {
            _radius = radius;
            _startAngle = startAngle;
            _sweep = sweep;
            GetC = new csVector(cx, cy, 0d);
            GetMatrix = new csMatrix(GetC);
        }

        /// <summary>Arc from (xa, ya) to (xb, yb) about (cx, cy), shorter than a full turn; the end points are kept exactly.</summary>
        internal static mcsArc Between(double xa, double ya, double xb, double yb, double cx, double cy, bool clockwise)
        {
            double start = Math.Atan2(ya - cy, xa - cx);
            double sweep = Math.Atan2(yb - cy, xb - cx) - start;
            if (clockwise)
            {
                while (sweep >= 0d) sweep -= 2d * Math.PI;
            }
            else
            {
                while (sweep <= 0d) sweep += 2d * Math.PI;
            }
            double radius = Math.Sqrt((xa - cx) * (xa - cx) + (ya - cy) * (ya - cy));
            return new mcsArc(new csVector(xa, ya, 0d), new csVector(xb, yb, 0d), cx, cy, radius, start, sweep);
        }

        /// <summary>Full circle starting and ending at (cx + radius, cy).</summary>
        internal static mcsArc Circle(double cx, double cy, double radius, bool clockwise)
        {
            var a = new csVector(cx + radius, cy, 0d);
            return new mcsArc(a, a, cx, cy, radius, 0d, clockwise ? -2d * Math.PI : 2d * Math.PI);
        }

        /// <summary>Centre.</summary>
        public csVector GetC { get; }

        /// <summary>Frame of the arc's plane: origin at the centre, Z = +Z of the section plane.</summary>
        public csMatrix GetMatrix { get; }

        public bool Clockwise => _sweep < 0d;

        public bool IsCircle => Math.Abs(Math.Abs(_sweep) - 2d * Math.PI) < 1e-9;

        internal override void Eval(double t, out double x, out double y, out double dx, out double dy)
        {
            double angle = _startAngle + t * _sweep;
            x = GetC.X + _radius * Math.Cos(angle);
            y = GetC.Y + _radius * Math.Sin(angle);
            dx = -_radius * Math.Sin(angle) * _sweep;
            dy = _radius * Math.Cos(angle) * _sweep;
        }

        internal override int Subdivisions => 32;

        public override string ToString()
        {
            return FormattableString.Invariant($"Arc {GetA} -> {GetB} centre {GetC} r={_radius:0.###} {(Clockwise ? "cw" : "ccw")}{(IsCircle ? " full circle" : "")}");
        }
    }

    /// <summary>Closed loop of edges (outer loop counterclockwise, holes clockwise) with its holes.</summary>
    public sealed class mcsPoly
    {
        private readonly List<mcsEdge> _edges;
        private readonly List<mcsPoly> _holes;

        internal mcsPoly(List<mcsEdge> edges, List<mcsPoly> holes = null)
        {
            _edges = edges ?? new List<mcsEdge>();
            _holes = holes ?? new List<mcsPoly>();
        }

        public bool IsNull => _edges.Count == 0;

        public IList<mcsEdge> GetEdges()
        {
            return _edges.AsReadOnly();
        }

        public IList<mcsPoly> GetHoles()
        {
            return _holes.AsReadOnly();
        }

        /// <summary>Every edge ends where the next one starts, in this loop and in its holes.</summary>
        internal bool IsClosed()
        {
            if (_edges.Count == 0)
                return false;
            for (int i = 0; i < _edges.Count; i++)
            {
                csVector b = _edges[i].GetB;
                csVector a = _edges[(i + 1) % _edges.Count].GetA;
                if (Math.Abs(a.X - b.X) > 1e-6 || Math.Abs(a.Y - b.Y) > 1e-6)
                    return false;
            }
            foreach (mcsPoly hole in _holes)
            {
                if (!hole.IsClosed())
                    return false;
            }
            return true;
        }

        /// <summary>Area of the region by Green's theorem along the edges (exact for lines, Gauss-Legendre on arcs), holes subtracted whatever their orientation.</summary>
        internal double Area()
        {
            double area = LoopArea();
            foreach (mcsPoly hole in _holes)
                area -= hole.LoopArea();
            return area;
        }

        private static readonly double[] GaussNodes = { -0.9061798459386640, -0.5384693101056831, 0d, 0.5384693101056831, 0.9061798459386640 };
        private static readonly double[] GaussWeights = { 0.2369268850561891, 0.4786286704993665, 0.5688888888888889, 0.4786286704993665, 0.2369268850561891 };

        private double LoopArea()
        {
            double sum = 0d;
            foreach (mcsEdge edge in _edges)
            {
                int n = edge.Subdivisions;
                for (int s = 0; s < n; s++)
                {
                    for (int g = 0; g < GaussNodes.Length; g++)
                    {
                        double t = (s + 0.5d * (GaussNodes[g] + 1d)) / n;
                        edge.Eval(t, out double x, out double y, out double dx, out double dy);
                        sum += GaussWeights[g] * 0.5d / n * x * dy;
                    }
                }
            }
            return Math.Abs(sum);
        }
    }
}
