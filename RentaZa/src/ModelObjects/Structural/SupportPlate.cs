/*
 * Describes a support spread over a polygon region of a plate, together with the support
 * definition and a direction mode. In Local mode the polygon's coordinate system is in effect; in
 * any other mode a private CoordinateSystem is used, which the public constructor fills with a
 * copy of the given plane. Validity needs the support, polygon and plate to be valid and the
 * plate's own polygon to be this polygon.
 */
using NorroRex.ModelObjects.General;
using NorroRex.ModelObjects.Geometry;
using NorroRex.Constants;
using NorroRex.Serialization;
using RentaZa.Serialization.SerializationAtrributes;
using NorroRex.MathObjects;
using System;
using System.Collections.Generic;

namespace NorroRex.ModelObjects.Structural
{
    [CustomSerializedName("SUPPORT_PLATE")]
    public class SupportPlate : ModelObjectWithName, IPortionable, ILocalCoordinateSystem
    {
        [CustomSerializedName("SUPPORT_PLATE_Name")]
        public override string Name { get; set; }

        [CustomSerializedName("SUPPORT_PLATE_PlateID")]
        public Plate Plate { get; set; }

        [CustomSerializedName("SUPPORT_PLATE_PolygonID")]
        public Polygon Polygon { get; set; }

        /// <summary>
        /// Private system for non-Local modes; created per instance and replaced only by the
        /// private constructor.
        /// </summary>
        private CoordinateSystem _plane = new CoordinateSystem();

        [CustomSerializedName("SUPPORT_PLATE_MatrixID")]
        public CoordinateSystem LocalCoordinateSystem
        {
            get
            {
                if(DirectionType != eDirectionType.Local)
                {
                    return _plane;
                }

                // Polygon must be set in Local mode, since it is dereferenced here without a null
                // check.
                return Polygon.LocalCoordinateSystem;
            }
            set
            {
                // Copies only the plane value, and always into the private system, even in Local
                // mode.
                _plane.Value = value.Value;
            }
        }

        [CustomSerializedName("SUPPORT_PLATE_SupportID")]
        public Support Support { get; set; }

        [CustomSerializedName("SUPPORT_PLATE_DirType")]
        public eDirectionType DirectionType { get; set; }

        public SupportPlate()
        {
        }

        public SupportPlate(Support support, Plate plate, Polygon polygon, Plane plane,
                            eDirectionType directionType = eDirectionType.Global, string name = "")
        {
            this.Support = support;
            this.Plate = plate;
            this.Polygon = polygon;
            this._plane.Value = plane;

            this.DirectionType = directionType;
            this.Name = name;
        }

        private SupportPlate(Support support, Plate plate, Polygon polygon, CoordinateSystem plane, Guid instanceGuid, Guid ownerGuid,
            eDirectionType directionType = eDirectionType.Global, string name = "")
        : this(support, plate, polygon, plane.Value, directionType, name)
        {
            // Runs after the chained public constructor has copied plane.Value into the fresh
            // private system.
            this.InstanceGuid = instanceGuid;
            this.SetOwnerGuid(ownerGuid, false);

            // If the given coordinate system is neither the polygon's nor the plate's, that object
            // replaces the copy; one that matches the polygon's or plate's stays copied, so this
            // support keeps its own instance instead of sharing theirs.
            if (plane != polygon?.LocalCoordinateSystem && plane != plate?.LocalCoordinateSystem)
            {
                this._plane = plane;
            }
        }

        public override bool IsValid()
        {
            return Support?.IsValid() == true &&
                   Polygon?.IsValid() == true &&
                   Plate?.IsValid() == true &&
                   Plate?.Polygon == Polygon;
        }

        public override void Serialize(ISerializer serializer)
        {
            serializer.Serialize(this);
        }

        protected override void SetOwnerGuidRecursiveDerived(Guid ownerGuid, HashSet<ModelObject> alreadyDone)
        {
            // Only the private system is included in recursive owner updates; Support, Plate and
            // Polygon are not.
            SetOwnerGuidRecursive(ownerGuid, this._plane, alreadyDone);
        }

        public override string ToString()
        {
            return Name + " support type: " + this.Support?.Name + " on plate: {" + Plate?.ToString() + "} " + InstanceGuid.ToString();
        }
    }
}
