/*
 * Models a straight edge between two owned points, together with an owned plane that serves as its
 * local coordinate system and is rebuilt from the endpoints. The constructors wire the
 * ValueChanged events of the three owned references to HandleValueChange, which calls
 * CalcLocalCoordSys. That method detaches the plane's handler while writing, so the write starts
 * no further recalculation. Cross-section planes reuse the plane's X and Y axes at the requested
 * point, and the nested proxy rebuilds a line from serialized points, plane and guids.
 */
using NorroRex.Constants;
using NorroRex.Exceptions;
using NorroRex.MathObjects;
using NorroRex.ModelObjects.Structural;
using NorroRex.Serialization;
using NorroRex.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace NorroRex.ModelObjects.Geometry
{
  public class CSLine : CSModelObjectEdge
  {
    private ModObjRef<CSPoint3d> _start;
    private ModObjRef<CSPoint3d> _end;
    private ModObjRef<CSPlane> _localCSCoordSys;

    public override CSPlane LocalCSCoordSys
    {
      get { return _localCSCoordSys; }
      protected set { _localCSCoordSys.Set(value); }
    }

    public override CSPoint3d StartCSPoint => _start;
    /// <summary>
    /// Copies the coordinates into the point this line already owns instead of replacing the
    /// reference, so the owned object keeps its identity.
    /// </summary>
    public CSPoint3d StartCSPointSet { set => _start.Get.Value = value.Value; }
    public override CSPoint3d EndCSPoint => _end;
    public CSPoint3d EndCSPointSet { set => _end.Get.Value = value.Value; }
    public override double Length => (_end.Get.Value - _start.Get.Value).Length;
    /// <summary>
    /// Points from the end to the start; a missing point is replaced by a NaN point, so the vector
    /// gets NaN components instead of a null dereference.
    /// </summary>
    public Vector3d LineVector => (StartCSPoint?.Value ?? new Point3d(Double.NaN, Double.NaN, Double.NaN)) - (EndCSPoint?.Value ?? new Point3d(Double.NaN, Double.NaN, Double.NaN));

    public override Plane StartCrossSectionPlane
    {
      get { return new Plane(StartCSPoint.Value, LocalCSCoordSys.Value.X, LocalCSCoordSys.Value.Y); }
    }

    public override Plane EndCrossSectionPlane
    {
      get { return new Plane(EndCSPoint.Value, LocalCSCoordSys.Value.X, LocalCSCoordSys.Value.Y); }
    }

    public CSLine() : base()
    {
      // The references are filled with fresh objects before any handler is attached, so these
      // first sets do not reach HandleValueChange.
      _start = new ModObjRef<CSPoint3d>(this, eReferenceType.eOwn);
      _end = new ModObjRef<CSPoint3d>(this, eReferenceType.eOwn);
      _localCSCoordSys = new ModObjRef<CSPlane>(this, eReferenceType.eOwn);
      _start.Set(new CSPoint3d());
      _end.Set(new CSPoint3d());
      _localCSCoordSys.Set(new CSPlane());
      _end.ValueChanged += this.HandleValueChange;
      _start.ValueChanged += this.HandleValueChange;
      _localCSCoordSys.ValueChanged += this.HandleValueChange;

      ValueChanged += this.HandleValueChange;
    }

    public CSLine(Point3d start, Point3d end) : this()
    {
      _start.Get.Value = start;
      _end.Get.Value = end;

      ValueChanged += this.HandleValueChange;

      CalcLocalCoordSys();
    }

    internal CSLine(ManagedWrappers.mcsLine mcsEdge) : this((Point3d)mcsEdge.GetA, (Point3d)mcsEdge.GetB)
    {
    }

    public CSLine(Point3d start, Point3d end, Guid ownerGuid) : this(start, end)
    {
      SetOwnerGuid(ownerGuid, true);
    }

    protected void HandleValueChange(object sender, EventArgs e)
    {
      CalcLocalCoordSys();
    }

    public override string ToString()
    {
      return "CS Line from: " + _start.Get.ToString() + " To: " + _end.Get.ToString() + " Guid: " + this.InstanceGuid.ToString();
    }

    public override void Serialize(ISerializer serializer)
    {
      serializer.Serialize(this);
    }

    public class CSLineProxy : CSModelObjectLayeredProxy<CSLine>
    {
      public CSPoint3d Start { get; set; }
      public CSPoint3d End { get; set; }
      public CSPlane CSCoordinateSystem { get; set; }

      protected override CSLine DeserializeLayeredDerived()
      {
        if (IsSetDerived)
        {
          return new CSLine(this.Start, this.End, this.CSCoordinateSystem, this.InstanceGuid, this.OwnerGuid);
        }
        else
        {
          return null;
        }
      }

      protected override bool IsSetDerived
      {
        get
        {
          return Start != null && End != null && CSCoordinateSystem != null;
        }
      }
    }

    // local coordinate system
    private void CalcLocalCoordSys()
    {
      // Calc new LCS 
      // x direction = same as the edge direction
      var xdir = _end.Get.Value - _start.Get.Value;
      // Combines a rotation about Z by beta with one about Y by minus alpha, both taken from the
      // start-to-end direction, and places the plane at the midpoint; start (0,0,0) and end
      // (2,4,0) give origin (1,2,0).
      xdir.GetCSAngles(out double alpha, out double beta);
      var matrix_localCoordinateSystem = Matrix4x4.ZrotateRad(beta);
      var temp = Matrix4x4.YrotateRad(-alpha);
      matrix_localCoordinateSystem = Matrix4x4.Concat(matrix_localCoordinateSystem, temp);
      // y,z direction calculated as default (Z up rule)

      // calculate local coordinate system of the member
      var center = _start.Get.Value + (_end.Get.Value - _start.Get.Value) * 0.5;
      var lcs = new Plane(center, matrix_localCoordinateSystem.X, matrix_localCoordinateSystem.Y);

      // set local coordinate system of the member
      _localCSCoordSys.ValueChanged -= this.HandleValueChange;
      LocalCSCoordSys.Value = lcs;
      _localCSCoordSys.ValueChanged += this.HandleValueChange;

    }

    public override bool IsValid()
    {
      // A line referenced by a structural object must be at least Values.EPS_LINE long; every line
      // must also reach 1E-4 and have a non-empty instance guid.
      if (this.BackRefs.Any(r => r.Get is Structural.IStructuralObject) && this.Length < Values.EPS_LINE) return false;

      if (this.Length < 1E-4 || this.InstanceGuid == Guid.Empty) return false;

      return true;
    }

    protected override void SetOwnerGuidRecursiveDerived(Guid ownerGuid, HashSet<CSModelObject> alreadyDone)
    {
      // The owner guid spreads to the plane and both endpoints, while the layer below reaches only
      // the endpoints.
      SetOwnerGuidRecursive(ownerGuid, this.LocalCSCoordSys, alreadyDone);
      SetOwnerGuidRecursive(ownerGuid, this.StartCSPoint, alreadyDone);
      SetOwnerGuidRecursive(ownerGuid, this.EndCSPoint, alreadyDone);
    }

    protected override void SetLayerRecursiveDerived(CSModelObject layer, HashSet<CSModelObjectLayered> alreadyDone)
    {
      SetLayerRecursive(layer, this.StartCSPoint, alreadyDone);
      SetLayerRecursive(layer, this.EndCSPoint, alreadyDone);
    }

    public override bool IsPointOnEdge(Point3d point, double tolerance = 1E-4)
    {
      // A point within tolerance of either endpoint is accepted at once. Otherwise its distance
      // from the infinite line, |start→point|·sin(angle), must be within tolerance, and both
      // endpoint distances must be at most the length plus tolerance, which keeps the point
      // between the ends. On (0,0,0)–(10,0,0), the point (5,0.00005,0) passes, while (12,0,0) lies
      // on the line but is 12 from the start and fails.
      var vPointStart = point - this.StartCSPoint.Value;
      if (vPointStart.Length.EqualsWithTolerance(0, tolerance) || (point - this.EndCSPoint.Value).Length.EqualsWithTolerance(0, tolerance))
      {
        return true;
      }

      var vLine = this.EndCSPoint.Value - this.StartCSPoint.Value;
      var eps = vLine.GetSmallerAngleRad(vPointStart);
      if ((vPointStart.Length * Math.Sin(eps)).EqualsWithTolerance(0, tolerance)
        && vPointStart.Length <= vLine.Length + tolerance
        && (point - this.EndCSPoint.Value).Length <= vLine.Length + tolerance)
      {
        return true;
      }

      return false;
    }

    public bool IsParalell(Vector3d direction)
    {
      return LineVector.IsParalell(direction);
    }

    public override bool GetCrossSectionPlaneAtPoint(out Plane plane, Point3d point)
    {
      // The plane is built at the given point even when it lies off the line; the return value
      // only reports whether the point is on the edge.
      plane = new Plane(point, LocalCSCoordSys.Value.X, LocalCSCoordSys.Value.Y);
      return IsPointOnEdge(point);
    }

    public override bool TryGetPointTranslatedAlongEdge(out Point3d newPoint, Point3d referencePoint, double translation, bool towardsEndpoint)
    {
      // Moves toward the chosen endpoint by the translation, clamped to the distance left. From
      // (4,0,0) on (0,0,0)–(10,0,0), a translation of 8 toward the end has only 6 left, giving
      // (10,0,0). The result reports on the reference point, not the new one.
      var lineToReferencePoint = towardsEndpoint ? EndCSPoint.Value - referencePoint : StartCSPoint.Value - referencePoint;

      newPoint = referencePoint + lineToReferencePoint.UnitVector * (lineToReferencePoint.Length < translation ? lineToReferencePoint.Length : translation);
      return IsPointOnEdge(referencePoint);
    }
    public override bool EvaluateEdgeAtParameter(out Point3d newPoint, double parameter)
    {
      // The parameter is a fraction of the length from the start: length 10 and parameter 0.3 give
      // the point 3 from the start, and values above 1 are clamped to the end.
      return TryGetPointTranslatedAlongEdge(out newPoint, StartCSPoint.Value, Length * parameter, true);
    }

    private CSLine(CSPoint3d startPoint, CSPoint3d endPoint, CSPlane cSCoordinateSystem, Guid instanceGuid, Guid? ownerGuid) : this()
    {
      // Handlers are detached while the stored points and plane are installed, so the stored plane
      // is not recomputed on the way in; they are reattached for later edits.
      _end.ValueChanged -= this.HandleValueChange;
      _start.ValueChanged -= this.HandleValueChange;
      _localCSCoordSys.ValueChanged -= this.HandleValueChange;
      this.ValueChanged -= HandleValueChange;
      _start.Set(startPoint);
      _end.Set(endPoint);
      _localCSCoordSys.Set(cSCoordinateSystem);
      this.InstanceGuid = instanceGuid;
      this.OwnerGuid = ownerGuid ?? Guid.Empty;
      _end.ValueChanged += this.HandleValueChange;
      _start.ValueChanged += this.HandleValueChange;
      _localCSCoordSys.ValueChanged += this.HandleValueChange;

      this.ValueChanged += HandleValueChange;
    }

  }
}
