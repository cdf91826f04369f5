/*
 * Models a closed planar outline made of owned edges, optional owned hole outlines and an owned
 * plane used as its local coordinate system. CalcLocalCoordSys derives that plane from the first
 * edge and the next point not collinear with it, or copies a full circle's own plane. Several
 * methods detach HandleValueChange from ValueChanged around their own writes and reattach it
 * afterwards, so those writes trigger no recalculation. Holes must be hole-type polygons and take
 * the parent's plane, and the nested proxy restores a stored plane when one exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NorroRex.MathObjects;
using NorroRex.ModelObjects.Geometry;

namespace NorroRex.ModelObjects.Geometry
{
  public class CSPolygon : CSModelObjectLayered, ILocalCoordinateSystem
  {
    private readonly POLYGON_type polygonType;
    private ModObjRefList<CSModelObjectEdge> _edges;
    private ModObjRefList<CSPolygon> _holes;
    private ModObjRef<CSPlane> _coordinateSystem;

    public POLYGON_type PolygonType => polygonType;
    public IReadOnlyList<CSModelObjectEdge> Edges => _edges;
    public IReadOnlyList<CSPolygon> Holes => _holes;
    public CSPlane CSCoordinateSystem => _coordinateSystem;

    public CSPolygon()
    {
      // Both lists and the plane reference report changes through OnValueChanged, and the plane
      // starts as a fresh CSPlane.
      _edges = new ModObjRefList<CSModelObjectEdge>(this, eReferenceType.eOwn, 0, OnValueChanged);
      _holes = new ModObjRefList<CSPolygon>(this, eReferenceType.eOwn, 0, OnValueChanged);
      _coordinateSystem = new ModObjRef<CSPlane>(this, OnValueChanged, eReferenceType.eOwn);
      _coordinateSystem.Set(new CSPlane());
    }

    internal static CSPolygon FromWrapper(ManagedWrappers.mcsPoly mcsPoly, bool asHole = false)
    {
      // Edges and holes are converted recursively. A top-level result is a normal polygon with an
      // empty owner guid, while a nested call yields a hole-type polygon and throws if that hole
      // has holes of its own.
      var edges = mcsPoly.GetEdges();

      var csPolyEdges = new List<CSModelObjectEdge>();
      foreach (var edge in edges)
      {
        csPolyEdges.Add(CSModelObjectEdge.GetCSModelObjectEdge(edge));
      }

      var holes = mcsPoly.GetHoles();

      var csPolyHoles = new List<CSPolygon>();
      foreach (var hole in holes)
      {
        csPolyHoles.Add(FromWrapper(hole, true));
      }

      if (!asHole)
        return new CSPolygon(csPolyEdges, csPolyHoles, Guid.Empty);
      else
      {
        if (csPolyHoles.Count != 0)
          throw new Exception("Polygon holes are not allowed to have further holes in them.");
        return new CSPolygon(csPolyEdges, POLYGON_type.hole);
      }
    }

    public CSPolygon(IEnumerable<CSModelObjectEdge> edges, POLYGON_type type = POLYGON_type.normal) : this()
    {
      foreach (var edge in edges)
      {
        _edges.Add(edge);
      }

      this.polygonType = type;
      CalcLocalCoordSys();
    }

    public CSPolygon(IEnumerable<CSModelObjectEdge> edges, Guid ownerGuid, POLYGON_type type = POLYGON_type.normal)
      : this(edges, type)
    {
      this.OwnerGuid = ownerGuid;
    }

    public CSPolygon(IEnumerable<CSModelObjectEdge> edges, IEnumerable<CSPolygon> holes, Guid ownerGuid)
      : this(edges, POLYGON_type.normal)
    {
      OwnerGuid = ownerGuid;
      SetHoles(holes);
    }

    public CSPolygon(CSArc cSArc) : this()
    {
      this._edges.Add(cSArc);
      if (!cSArc.IsCircle)
      {
        // An open arc is closed by a straight line from its end back to its start; a full circle
        // stays a single edge.
        CSLine line = new CSLine(cSArc.EndPoint, cSArc.StartPoint);
        this._edges.Add(line);
      }

      CalcLocalCoordSys();
    }

    public bool SetEdges(IEnumerable<CSModelObjectEdge> edges)
    {
      // NOTE this method only needs the outer edges not the hole edges
      // Try to create a sorted list of the edges
      List<CSModelObjectEdge> sortedEdges = new List<CSModelObjectEdge>();
      // Chains the edges end-to-start from the first one given; an empty input throws at index 0.
      // Each pass appends the edge whose start matches the tail, returns false if a pass found
      // none, and commits once edge i ends where edge 0 starts. For A(0→1), B(1→2), C(2→3),
      // D(3→0), the loop closes on the fourth pass; edges left over at that point are not kept.
      List<CSModelObjectEdge> unsortedEdges = edges.ToList();
      sortedEdges.Add(unsortedEdges[0]);
      unsortedEdges.RemoveAt(0);

      for (int i = 0; i < edges.Count(); i++)
      {
        if (sortedEdges.Count != i + 1)
        {
          // Not the full polygon covered, one or more edge is missing
          return false;
        }

        // Search for the next edge
        for (int j = 0; j < unsortedEdges.Count(); j++)
        {
          if (CSMathUtil.EqualsWithTolerance(sortedEdges[i].EndCSPoint.Value, unsortedEdges[j].StartCSPoint.Value))
          {
            sortedEdges.Add(unsortedEdges[j]);
            unsortedEdges.RemoveAt(j);
            break;
          }
        }

        if (CSMathUtil.EqualsWithTolerance(sortedEdges[i].EndCSPoint.Value, sortedEdges[0].StartCSPoint.Value))
        {
          // The handler is detached while the list is cleared and refilled, and one change
          // notification follows.
          ValueChanged -= this.HandleValueChange;
          _edges.Clear();
          _edges.AddMultiple(sortedEdges);
          ValueChanged += this.HandleValueChange;
          OnValueChanged(null, null);
          return true;
        }
      }
      return false;
    }

    public void SetHoles(IEnumerable<CSPolygon> holes)
    {
      // Existing holes are dropped first; a non-hole entry throws, leaving any holes added before
      // it in place.
      _holes.Clear();
      foreach (var hole in holes)
      {
        if (hole.PolygonType == POLYGON_type.hole)
        {
          hole.SetCoordinateSystem(this.CSCoordinateSystem);
          _holes.Add(hole);
        }
        else
        {
          throw new ArgumentException("Can only set holes with hole type polygons!");
        }
      }
    }

    public void SetCoordinateSystem(CSPlane target)
    {
      // The target's normal must be parallel or opposite to the current one, with |dot of the unit
      // Z axes| within 1E-4 of 1: (0,0,1) against (0,0,-1) passes, while against (0,1,0) it
      // throws.
      if (Math.Abs(Math.Abs(target.Value.Z.UnitVector.DotProduct(this.CSCoordinateSystem.Value.Z.UnitVector)) - 1) > 1E-4)
        throw new ArgumentException("Target coordinate system must have same XY plane as the polygon plane");
      ValueChanged -= this.HandleValueChange;
      this._coordinateSystem.Set(target);
      ValueChanged += this.HandleValueChange;

      // For a full circle, the arc's own plane is turned to the target as well, because
      // CalcLocalCoordSys copies its plane from that arc.
      if (this._edges[0] is CSArc arc && arc.IsCircle)
      {
        ValueChanged -= this.HandleValueChange;
        arc.SetLocalCSCoordSysOrientation(target.Value);
        ValueChanged += this.HandleValueChange;
      }
    }

    private void HandleValueChange(object sender, EventArgs e)
    {
      this.CalcLocalCoordSys();
    }

    public override string ToString()
    {
      return "CS Polygon, Lines: " + _edges.Count + " Holes: " + this.Holes.Count + " Guid: " + this.InstanceGuid.ToString();
    }

    public class CSPolygonProxy : CSModelObjectLayeredProxy<CSPolygon>
    {
      public List<CSModelObjectEdge> Edges { get; set; } = new List<CSModelObjectEdge>();
      public List<CSPolygon> Holes { get; set; } = new List<CSPolygon>();
      public CSPlane LocalCoordSys { get; set; }
      public POLYGON_type Polygon_Type { get; set; }

      protected override bool IsSetDerived
      {
        get
        {
          if (this.Edges == null)
            return false;
          return this.Edges.Count() > 0;
        }
      }

      protected override CSPolygon DeserializeLayeredDerived()
      {
        if (this.IsSetDerived)
        {
          // With holes present, the normal-type constructor is used and Polygon_Type is ignored.
          if (this.Holes?.Count() > 0)
            return new CSPolygon(this.Edges, this.Holes, this.LocalCoordSys, this.InstanceGuid, this.OwnerGuid);
          else
            return new CSPolygon(this.Edges, this.LocalCoordSys, this.InstanceGuid, this.OwnerGuid, this.Polygon_Type);
        }
        else
        {
          return null;
        }
      }
    }

    public override void Serialize(NorroRex.Serialization.ISerializer serializer)
    {
      serializer.Serialize(this);
    }

    private void CalcLocalCoordSys()
    {
      if (this.Edges.Count() == 0)
        return;

      Plane cosy;
      if ((this._edges[0] as CSArc)?.IsCircle ?? false)
      {
        cosy = (this._edges[0] as CSArc).LocalCSCoordSys.Value;
      }
      else
      {
        var start = this._edges[0].StartCSPoint.Value;
        var end = this._edges[0].EndCSPoint.Value;
        // The third point starts at an arc's middle point, or at a straight edge's start, which
        // forces the search. It then moves through later edges' end points or arc mid points until
        // it is neither at the start nor collinear; if the edges run out, the previous plane
        // stays.
        var mid = (this._edges[0] as CSArc)?.GetMiddlePointOnArc() ?? start;
        int ind = 1;
        while (CSMathUtil.EqualsWithTolerance(start, mid) || Point3d.IsCollinear(start, end, mid))
        {
          if (ind >= this._edges.Count)
          {
            // All the edges are collinear, cannot calculate coordinate system
            return;
          }
          mid = this._edges[ind] is CSArc tsarc ? tsarc.MidPoint : this._edges[ind].EndCSPoint.Value;
          ind++;
        }

        // The X axis points from end to start, vOrt1 is the normal, and Y is X cross normal. For a
        // unit square starting with (0,0,0)→(1,0,0), then to (1,1,0) and (0,1,0): X = (-1,0,0),
        // the normal is (0,0,1), Y = (0,1,0), and the origin, the average of the edge start
        // points, is (0.5,0.5,0).
        var v1 = (start - end).UnitVector;
        var vOrt1 = (v1.CrossProduct((end - mid).UnitVector)).UnitVector;
        var vOrt2 = v1.CrossProduct(vOrt1).UnitVector;

        var avg = new Vector3d(0, 0, 0);
        foreach (var edge in this._edges)
        {
          avg += (Vector3d)edge.StartCSPoint.Value;
        }
        avg /= this._edges.Count;
        cosy = new Plane((Point3d)avg, v1, vOrt2);
      }
      ValueChanged -= this.HandleValueChange;
      this.CSCoordinateSystem.Value = cosy;
      if (CSCoordinateSystem.OwnerGuid == Guid.Empty)
        this.CSCoordinateSystem.SetOwnerGuid(this.OwnerGuid, false);
      ValueChanged += this.HandleValueChange;
    }

    public override bool IsValid()
    {
      // Runs the same third-point search as CalcLocalCoordSys and returns false where that search
      // runs out of edges; at least one edge is expected, because index 0 is read directly.
      var start = this._edges[0].StartCSPoint.Value;
      var end = this._edges[0].EndCSPoint.Value;
      var mid = (this._edges[0] as CSArc)?.GetMiddlePointOnArc() ?? start;
      int ind = 1;
      while (CSMathUtil.EqualsWithTolerance(start, mid) || Point3d.IsCollinear(start, end, mid))
      {
        if (ind >= this._edges.Count)
        {
          // All the edges are collinear, cannot calculate coordinate system
          return false;
        }
        mid = this._edges[ind] is CSArc tsarc ? tsarc.MidPoint : this._edges[ind].EndCSPoint.Value;
        ind++;
      }

      return true;
    }


    protected override void SetOwnerGuidRecursiveDerived(Guid ownerGuid, HashSet<CSModelObject> alreadyDone)
    {
      SetOwnerGuidRecursive(ownerGuid, this.CSCoordinateSystem, alreadyDone);

      foreach (var edge in this._edges)
      {
        SetOwnerGuidRecursive(ownerGuid, edge, alreadyDone);
      }

      foreach (var hole in this.Holes)
      {
        SetOwnerGuidRecursive(ownerGuid, hole, alreadyDone);
      }
    }

    protected override void SetLayerRecursiveDerived(CSModelObject layer, HashSet<CSModelObjectLayered> alreadyDone)
    {
      foreach (var edge in this._edges)
      {
        SetLayerRecursive(layer, edge, alreadyDone);
      }

      foreach (var hole in this.Holes)
      {
        SetLayerRecursive(layer, hole, alreadyDone);
      }
    }

    /// <summary>
    /// Sums the outer edges only; hole edges are not included.
    /// </summary>
    public double Length
    {
      get
      {
        double ret = 0;

        foreach (var edge in _edges)
          ret += edge.Length;

        return ret;
      }
    }

    public CSPlane LocalCoordinateSystem
    {
      get { return CSCoordinateSystem; }
    }

    public ICSEdge GetEdgeAtPoint(Point3d point, double tolerance = 0)
    {
      // Outer edges are searched before holes, and the first match wins; null means no edge
      // matched within the tolerance, which defaults to 0.
      foreach (var edge in this.Edges)
      {
        if (edge.IsPointOnEdge(point, tolerance))
          return edge;
      }

      foreach (var hole in this.Holes)
      {
        var edge = hole.GetEdgeAtPoint(point, tolerance);
        if (edge != null)
          return edge;
      }

      return null;
    }

    public bool IsEdge(ICSEdge edge)
    {
      foreach (var polyedge in this.Edges)
      {
        // Edges are compared with ==, not by geometry.
        if (polyedge == edge)
          return true;
      }
      foreach (var hole in this.Holes)
      {
        if (hole.IsEdge(edge))
          return true;
      }
      return false;
    }

    private CSPolygon(IEnumerable<CSModelObjectEdge> edges, IEnumerable<CSPolygon> holes, CSPlane cSCoordinateSystem, Guid instGuid, Guid ownerGuid)
      : this(edges, cSCoordinateSystem, instGuid, ownerGuid, POLYGON_type.normal)
    {
      SetHoles(holes);
    }

    /// <summary>
    /// The chained constructors have already computed a plane from the edges. A stored plane
    /// replaces it; without one, a fresh plane is installed and recomputed.
    /// </summary>
    private CSPolygon(IEnumerable<CSModelObjectEdge> edges, CSPlane cSCoordinateSystem, Guid instGuid, Guid ownerGuid, POLYGON_type polygonType)
      : this(edges, ownerGuid, polygonType)
    {
      this.InstanceGuid = instGuid;
      if (cSCoordinateSystem != null)
      {
        ValueChanged -= this.HandleValueChange;
        _coordinateSystem.Set(cSCoordinateSystem);
        ValueChanged += this.HandleValueChange;
      }
      else
      {
        _coordinateSystem.Set(new CSPlane());
        CalcLocalCoordSys();
      }
    }
  }
}
