/*
 * Abstract base for layered geometric edges. It defines length, end points, a local coordinate
 * system and cross-section planes, plus a factory that turns wrapper edges into model edges.
 */
using NorroRex.ManagedWrappers;
using NorroRex.Serialization;
 using NorroRex.ModelObjects.Geometry;
using NorroRex.Serialization.Diff;

namespace NorroRex.ModelObjects
{
  public abstract class CSModelObjectEdge : CSModelObjectLayered, ICSEdge


  {
    public abstract bool IsPointOnEdge(NorroRex.MathObjects.Point3d point, double tolerance=0);

    /// <summary>
    /// Lines become CSLine and arcs go through CSArc.FromWrapper; any other edge type gives null.
    /// </summary>
    internal static CSModelObjectEdge GetCSModelObjectEdge(mcsEdge mcsEdge)
    {
      CSModelObjectEdge returnValue=null;

      if (mcsEdge is mcsLine)
        returnValue = new CSLine((mcsLine)mcsEdge);
      if (mcsEdge is mcsArc)
        returnValue = CSArc.FromWrapper(mcsEdge as mcsArc);
      return returnValue;
    }

    public abstract double Length { get; }
    public abstract NorroRex.ModelObjects.Geometry.CSPoint3d StartCSPoint { get; }
    public abstract NorroRex.ModelObjects.Geometry.CSPoint3d EndCSPoint { get; }

    public abstract NorroRex.ModelObjects.Geometry.CSPlane LocalCSCoordSys { get; protected set; }
    public abstract bool GetCrossSectionPlaneAtPoint(out NorroRex.MathObjects.Plane plane, NorroRex.MathObjects.Point3d point);
    public abstract bool TryGetPointTranslatedAlongEdge(out NorroRex.MathObjects.Point3d newPoint, NorroRex.MathObjects.Point3d referencePoint, double translation,
      bool towardsEndpoint = true);
    public abstract bool EvaluateEdgeAtParameter(out NorroRex.MathObjects.Point3d newPoint, double parameter);
    public abstract MathObjects.Plane StartCrossSectionPlane { get; }
    public abstract MathObjects.Plane EndCrossSectionPlane { get; }
    /// <summary>
    /// Read-only view of LocalCSCoordSys, whose setter stays protected.
    /// </summary>
    public NorroRex.ModelObjects.Geometry.CSPlane LocalCoordinateSystem => LocalCSCoordSys;
  }
}
