/*
 * Wraps a Point3d as a layered model object whose Value setter raises the base change
 * notification, so listeners on the object hear of every assignment. Serialized points come back
 * through the nested proxy, which treats a point as unset unless all three coordinates are
 * present.
 */
using System;
using System.Collections.Generic;
using NorroRex.MathObjects;
using NorroRex.Serialization;

namespace NorroRex.ModelObjects.Geometry
{
  public class CSPoint3d : CSModelObjectLayered
  {
    private Point3d value;

    public Point3d Value
    {
      get { return this.value; }
      set
      {
        this.value = value;
        base.OnValueChanged(null, null);
      }
    }

    public double X => this.value.X;
    public double Y => this.value.Y;
    public double Z => this.value.Z;

    public CSPoint3d()
    {
      Value = new Point3d();
    }

    public CSPoint3d(double x, double y, double z)
    {
      Value = new Point3d(x, y, z);
    }

    public CSPoint3d(Point3d point3d)
    {
      this.Value = point3d;
      // Of the public constructors, only this one and the one chained to it call InitGUIDs here.
      InitGUIDs();
    }

    public CSPoint3d(Point3d point3d, Guid ownerGuid) : this(point3d)
    {
      OwnerGuid = ownerGuid;
    }

    public CSPoint3d(double x, double y, double z, Guid ownerGuid) : this(x, y, z)
    {
      OwnerGuid = ownerGuid;
    }

    public class CSPoint3dProxy : CSModelObjectLayeredProxy<CSPoint3d>
    {
      /// <summary>
      /// NaN marks a coordinate that was never read, so IsSetDerived can tell a missing value from
      /// a real zero.
      /// </summary>
      private double _x = double.NaN;
      private double _y = double.NaN;
      private double _z = double.NaN;

      public double X { get => _x; set => _x = value; }
      public double Y { get => _y; set => _y = value; }
      public double Z { get => _z; set => _z = value; }

      protected override CSPoint3d DeserializeLayeredDerived()
      {
        if (IsSetDerived)
        {
          return new CSPoint3d(this.X, this.Y, this.Z, this.InstanceGuid, this.OwnerGuid);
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
          return !(double.IsNaN(this.X) || double.IsNaN(this.Y) || double.IsNaN(this.Z));
        }
      }
    }

    public override void Serialize(ISerializer serializer)
    {
      serializer.Serialize(this);
    }

    public override string ToString()
    {
      return "CSPoint:" + this.Value.ToString();
    }

    public override bool IsValid()
    {
      // A point holds no other model objects, so only a non-empty instance guid is checked, and
      // the recursive owner and layer methods below do nothing.
      if (this.InstanceGuid == Guid.Empty) return false;

      return true;
    }

    protected override void SetOwnerGuidRecursiveDerived(Guid ownerGuid, HashSet<CSModelObject> alreadyDone)
    {
    }

    protected override void SetLayerRecursiveDerived(CSModelObject layer, HashSet<CSModelObjectLayered> alreadyDone)
    {
    }

    // This constructor is needed for serialization
    private CSPoint3d(double x, double y, double z, Guid instanceGuid, Guid? ownerGuid)
    {
      // Writes the field directly instead of going through Value, so restoring a point raises no
      // change notification.
      this.value = new Point3d(x, y, z);
      this.InstanceGuid = instanceGuid;
      this.OwnerGuid = ownerGuid ?? Guid.Empty;
    }

  }
}
