/*
 * A surface load with one constant force vector, given as X, Y and Z components. The public
 * constructor assigns the shared properties in an order that lets the DirectionType setter see the
 * bearing object's polygon. The internal constructor, used by the deserialization proxy, also
 * restores the identity GUIDs and any user coordinate system.
 */
using NorroRex.ModelObjects.Geometry;
using NorroRex.ModelObjects.Structural;
using NorroRex.Serialization;
using System;
using NorroRex.ModelObjects.General;
using NorroRex.Constants;

namespace NorroRex.ModelObjects.Load
{
    public class UniformSurfaceLoad : SurfaceLoad
    {
        public double X { get; set; }

        public double Y { get; set; }

        public double Z { get; set; }

        public UniformSurfaceLoad() : base()
        {

        }

        public UniformSurfaceLoad(ISurfaceLoadBearing loadBearer, LoadCase loadCase,
            double x = 0, double y = 0, double z = 0,
            eLoadDirectionType directionType = eLoadDirectionType.Global, double multiplier = 1, Polygon polygon = null, string name = "") : this()
        {
            // The bearing object is set before DirectionType so that in Local mode the polygon
            // fallback already resolves when the setter builds the coordinate system.
            LoadBearingObject = loadBearer;
            LoadCase = loadCase;
            X = x;
            Y = y;
            Z = z;
            DirectionType = directionType;
            Multiplier = multiplier;
            Polygon = polygon;
            Name = name;
        }

        internal UniformSurfaceLoad(ISurfaceLoadBearing loadBearer, LoadCase loadCase, Guid instanceGuid, Guid ownerGuid, CoordinateSystem localCoordSys = null,
            double x = 0, double y = 0, double z = 0,
            eLoadDirectionType directionType = eLoadDirectionType.Global, double multiplier = 1, Polygon polygon = null, string name = "") : this(loadBearer, loadCase, x, y, z, directionType, multiplier, polygon, name)
        {
            InstanceGuid = instanceGuid;
            OwnerGuid = ownerGuid;
            // Passing a coordinate system switches DirectionType to UserCoordSys, whatever
            // directionType argument was given.
            if(localCoordSys != null)
                SetUserCoordinateSystem(localCoordSys.Value);
            // The chained constructor set DirectionType before OwnerGuid was assigned here, so the
            // coordinate system created then may carry an empty owner. This gives it the owner of
            // this load.
            if(LocalCoordinateSystem.OwnerGuid == Guid.Empty)
            {
                LocalCoordinateSystem.SetOwnerGuid(ownerGuid, false);
            }
        }

        public override bool IsValid()
        {
            // A zero vector is rejected: components (0, 0, 0) fail, while (0, 0, -5) passes.
            return base.IsValid() && (X != 0 || Y != 0 || Z != 0);
        }

        public override void Serialize(ISerializer serializer)
        {
            serializer.Serialize(this);
        }
    }
}
