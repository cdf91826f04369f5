/*
 * Extends a surface load with a load that varies linearly over the surface, defined by up to three
 * points, each with its own load value, plus an axis and a distribution kind. Each point is stored
 * as a Node owned by this load, and the Point properties translate between plain coordinates and
 * those nodes. The internal constructor runs the public one and then swaps in existing nodes and
 * identifiers. Owner changes also reach the local coordinate system unless the direction type is
 * local.
 */
using NorroRex.Constants;
using NorroRex.MathObjects;
using NorroRex.ModelObjects.General;
using NorroRex.ModelObjects.Geometry;
using NorroRex.ModelObjects.Structural;
using NorroRex.Serialization;
using System;
using System.Collections.Generic;

namespace NorroRex.ModelObjects.Load
{
	public class LinearSurfaceLoad : SurfaceLoad
	{
		#region direct

		public eAxis LoadDirection { get; set; }

		public eLinearityDirection Distribution { get; set; }

		public Node CSPoint1
		{
			get => (Node)_point1;
		}
		public Node CSPoint2
		{
			get => (Node)_point2;
		}
		public Node CSPoint3
		{
			get => (Node)_point3;
		}

		public Point3D? Point1
		{
			get => _point1?.Get?.Value;
			// A null value drops the node. Otherwise the existing node's coordinates are updated
			// in place, and a new node carrying this load's OwnerGuid is made only when none
			// exists yet. Point2 and Point3 follow the same rule.
			set
			{
				if (value != null)
				{
					Point3D temp = value.Value;
					if (_point1.Get == null)
						_point1.Set(new Node(temp, OwnerGuid));
					else
						_point1.Get.Value = temp;
				}
				else
					_point1.Set(null);
			}
		}

		public Point3D? Point2
		{
			get => _point2?.Get?.Value;
			set
			{
				if (value != null)
				{
					Point3D temp = value.Value;
					if (_point2.Get == null)
						_point2.Set(new Node(temp, OwnerGuid));
					else
						_point2.Get.Value = temp;
				}
				else
					_point2.Set(null);
			}
		}

		public Point3D? Point3
		{
			get => _point3?.Get?.Value;
			set
			{
				if (value != null)
				{
					Point3D temp = value.Value;
					if (_point3.Get == null)
						_point3.Set(new Node(temp, OwnerGuid));
					else
						_point3.Get.Value = temp;
				}
				else
					_point3.Set(null);
			}
		}

		public float Load1 { get; set; }

		public float Load2 { get; set; }

		public float Load3 { get; set; }
		#endregion direct

		#region private:

		private ModObjRef<Node> _point1;
		private ModObjRef<Node> _point2;
		private ModObjRef<Node> _point3;

		#endregion private:

		#region constructor

		/// <summary>
		/// The three node references are created as owned before anything else, because the Point
		/// setters write through them.
		/// </summary>
		public LinearSurfaceLoad()
		{
			_point1 = new ModObjRef<Node>(this, eReferenceType.eOwn);
			_point2 = new ModObjRef<Node>(this, eReferenceType.eOwn);
			_point3 = new ModObjRef<Node>(this, eReferenceType.eOwn);
		}

		public LinearSurfaceLoad(ISurfaceLoadBearing loadBearer,
								 LoadCase loadCase,
								 Point3D point1,
								 Point3D point2,
								 Point3D? point3,
								 float load1 = 0f,
								 float load2 = 0f,
								 float load3 = 0f,
								 eAxis loadDirection = eAxis.Z,
								 eLinearityDirection distribution = eLinearityDirection.CustomPlaneBy3Pts,
								 NorroRex.Constants.eLoadDirectionType directionType = eLoadDirectionType.Global,
								 double multiplier = 1,
								 Polygon polygon = null,
								 string name = "") : this()
		{
			LoadBearingObject = loadBearer;
			LoadCase = loadCase;
			DirectionType = directionType;
			Multiplier = multiplier;
			Polygon = polygon;
			Name = name;
			Load1 = load1;
			Load2 = load2;
			Load3 = load3;
			// Point3 may be null, which leaves the third node unset.
			Point1 = point1;
			Point2 = point2;
			Point3 = point3;
			LoadDirection = loadDirection;
			Distribution = distribution;
		}
		internal LinearSurfaceLoad(ISurfaceLoadBearing loadBearer,
								   LoadCase loadCase,
								   Node point1,
								   Node point2,
								   Node point3,
								   Guid instanceGuid,
								   Guid ownerGuid,
								   Geometry.CoordinateSystem localCoordSys = null,
								   float load1 = 0f,
								   float load2 = 0f,
								   float load3 = 0f,
								   eAxis loadDirection = eAxis.Z,
								   eLinearityDirection distribution = eLinearityDirection.CustomPlaneBy3Pts,
								   eLoadDirectionType directionType = eLoadDirectionType.Global,
								   double multiplier = 1,
								   Polygon polygon = null,
								   string name = "") : this(loadBearer, loadCase, point1.Value, point2.Value, point3?.Value, load1, load2, load3, loadDirection, distribution, directionType, multiplier, polygon, name)
		{
			// The chained public constructor has already built fresh nodes from the coordinates.
			// Setting the given nodes replaces them, so the caller's own Node objects are kept.
			InstanceGuid = instanceGuid;
			OwnerGuid = ownerGuid;
			_point1.Set(point1);
			_point2.Set(point2);
			_point3.Set(point3);
			if (localCoordSys != null)
				SetUserCoordinateSystem(localCoordSys.Value);
			// A coordinate system that still has no owner takes the given ownerGuid.
			if (LocalCoordinateSystem.OwnerGuid == Guid.Empty)
			{
				LocalCoordinateSystem.SetOwnerGuid(ownerGuid, false);
			}
		}
		#endregion constructor

		protected override void SetOwnerGuidRecursiveDerived(Guid ownerGuid, HashSet<ModelObject> alreadyDone)
		{
			if (DirectionType != eLoadDirectionType.Local)
				ModelObject.SetOwnerGuidRecursive(ownerGuid, LocalCoordinateSystem, alreadyDone);
			base.SetOwnerGuidRecursiveDerived(ownerGuid, alreadyDone);
		}

		public override bool IsValid()
		{
			// Besides the base checks, at least one of the three load values must be non-zero:
			// loads of 0, 0 and -1.5 pass, while 0, 0 and 0 fail.
			return base.IsValid()
			   && (Load1 != 0 || Load2 != 0 || Load3 != 0);
		}
		public override void Serialize(ISerializer serializer)
		{
			serializer.Serialize(this);
		}
	}
}
