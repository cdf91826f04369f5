using System.Collections.Generic;
using System.Linq;
using NorroRex.ModelObjects.General;
using NorroRex.ModelObjects.Geometry;
using NorroRex.ModelObjects.Structural;
using NorroRex.Serialization;
using RentaZa.Serialization.SerializationAtrributes;

namespace NorroRex.ModelObjects.Load.Wind
{
    /// <summary>
    /// Model object for storing wind surface. Contains references
    /// to wind global which is usually created once, references
    /// to wind pressure internal, wind pressure friction and
    /// wind pressure velocity objects and to the relevant
    /// element objects.
    /// </summary>
    [CustomSerializedName("WINDSURFACE")]
    public class WindSurface : ModelObjectWithName
    {
        [CustomSerializedName("WINDSURFACE_Name")]
        public override string Name { get; set; } = "";
        [CustomSerializedName("WINDSURFACE_Category")]
        public WindSurfaceType Category { get; set; }
        [CustomSerializedName("WINDSURFACE_Value")]
        public double Value { get; set; }
        /// <summary>
        /// Stored under WINDSURFACE_Auto, so renaming the property does not change the serialized
        /// key.
        /// </summary>
        [CustomSerializedName("WINDSURFACE_Auto")]
        public WindSurfaceZoneGenerationRule GenerationRule { get; set; }
        private readonly ModObjRef<WindGlobal> _windGlobal;
        /// <summary>
        /// Reference to a <see cref="WindGlobal"/> object.
        /// </summary>
        [CustomSerializedName("WINDSURFACE_WindGlobalID")]
        public WindGlobal WindGlobal
        {
            get => _windGlobal;
            // The field is readonly, so assigning the property updates the held reference instead
            // of replacing the holder.
            set => _windGlobal.Set(value);
        }
        private readonly ModObjRef<WindPressureInternal> _internalPressure;
        /// <summary>
        /// Reference to a <see cref="WindPressureInternal"/> object.
        /// </summary>
        [CustomSerializedName("WINDSURFACE_InnerID")]
        public WindPressureInternal WindPressureInternal
        {
            get => _internalPressure;
            set => _internalPressure.Set(value);
        }
        private readonly ModObjRef<WindPressureFriction> _friction;
        /// <summary>
        /// Reference to a <see cref="WindPressureFriction"/> object.
        /// </summary>
        [CustomSerializedName("WINDSURFACE_FrictionID")]
        public WindPressureFriction WindPressureFriction
        {
            get => _friction;
            set => _friction.Set(value);
        }
        private readonly ModObjRef<WindPressureVelocity> _velocity;
        /// <summary>
        /// Reference to a <see cref="WindPressureVelocity"/> object.
        /// </summary>
        [CustomSerializedName("WINDSURFACE_VelocityID")]
        public WindPressureVelocity WindPressureVelocity
        {
            get => _velocity;
            set => _velocity.Set(value);
        }
        private readonly ModObjRefList<ISurfaceLoadBearing> _loadBearings;
        /// <summary>
        /// Reference to a list of load bearings to which the zone is applied.
        /// </summary>
        [CustomSerializedName("WINDSURFACE_SurfaceIDs")]
        public IList<ISurfaceLoadBearing> Surfaces => _loadBearings;

        /// <summary>
        /// Integer array of zone indexes defining the zone geometry at 0 degree wind direction.
        /// </summary>
        [CustomSerializedName("WINDSURFACE_Zones0")]
        public List<int> Zones0 { get; set; }
        /// <summary>
        /// Polygons can only be edited in place, while the zone lists can be replaced through their
        /// setters. For each direction, both must end with the same count.
        /// </summary>
        private readonly ModObjRefList<Polygon> _polygons0degree;
        /// <summary>
        /// Reference to list of polygons containing the polygon geometry at 0 degree wind direction.
        /// </summary>
        [CustomSerializedName("WINDSURFACE_PolyIDs0")]
        public IList<Polygon> Polygons0 => _polygons0degree;

        /// <summary>
        /// Integer array of zone indexes defining the zone geometry at 90 degree wind direction.
        /// </summary>
        [CustomSerializedName("WINDSURFACE_Zones90")]
        public List<int> Zones90 { get; set; }
        private readonly ModObjRefList<Polygon> _polygons90degree;
        /// <summary>
        /// Reference to list of polygons containing the polygon geometry at 90 degree wind direction.
        /// </summary>
        [CustomSerializedName("WINDSURFACE_PolyIDs90")]
        public IList<Polygon> Polygons90 => _polygons90degree;

        /// <summary>
        /// Integer array of zone indexes defining the zone geometry at 180 degree wind direction.
        /// </summary>
        [CustomSerializedName("WINDSURFACE_Zones180")]
        public List<int> Zones180 { get; set; }
        private readonly ModObjRefList<Polygon> _polygons180degree;
        /// <summary>
        /// Reference to list of polygons containing the polygon geometry at 180 degree wind direction.
        /// </summary>
        [CustomSerializedName("WINDSURFACE_PolyIDs180")]
        public IList<Polygon> Polygons180 => _polygons180degree;

        /// <summary>
        /// Integer array of zone indexes defining the zone geometry at 270 degree wind direction.
        /// </summary>
        [CustomSerializedName("WINDSURFACE_Zones270")]
        public List<int> Zones270 { get; set; }

        private readonly ModObjRefList<Polygon> _polygons270degree;
        /// <summary>
        /// Reference to list of polygons containing the polygon geometry at 270 degree wind direction.
        /// </summary>
        [CustomSerializedName("WINDSURFACE_PolyIDs270")]
        public IList<Polygon> Polygons270 => _polygons270degree;

        /// <inheritdoc/>
        public WindSurface()
        {
            // Every reference holder must exist before any property is used, since the getters and
            // setters go straight through these readonly fields. Load bearings are registered as
            // eOwnedBy, and all other references use eNotSet.
            _windGlobal = new ModObjRef<WindGlobal>(this, eReferenceType.eNotSet);
            _internalPressure = new ModObjRef<WindPressureInternal>(this, eReferenceType.eNotSet);
            _friction = new ModObjRef<WindPressureFriction>(this, eReferenceType.eNotSet);
            _velocity = new ModObjRef<WindPressureVelocity>(this, eReferenceType.eNotSet);
            _loadBearings = new ModObjRefList<ISurfaceLoadBearing>(this, eReferenceType.eOwnedBy);
            _polygons0degree = new ModObjRefList<Polygon>(this, eReferenceType.eNotSet);
            _polygons90degree = new ModObjRefList<Polygon>(this, eReferenceType.eNotSet);
            _polygons180degree = new ModObjRefList<Polygon>(this, eReferenceType.eNotSet);
            _polygons270degree = new ModObjRefList<Polygon>(this, eReferenceType.eNotSet);
            Zones0 = new List<int>();
            Zones90 = new List<int>();
            Zones180 = new List<int>();
            Zones270 = new List<int>();
        }

        /// <inheritdoc/>
        public override bool IsValid()
        {
            // A null reference gives null from ?., which is not true, so a missing object makes
            // the surface invalid just as an invalid one does.
            if (WindGlobal?.IsValid() != true)
                return false;

            // WindPressureInternal is valid only when its six lists have equal lengths, so a
            // mismatch there also invalidates this surface.
            if (WindPressureInternal?.IsValid() != true)
                return false;

            if (WindPressureFriction?.IsValid() != true)
                return false;

            // WindPressureVelocity.IsValid always returns true, so this check only requires the
            // reference to be set.
            if (WindPressureVelocity?.IsValid() != true)
                return false;

            // The four directions are checked only after all referenced objects pass. The first
            // failure returns false and skips the remaining checks.
            if (!Degree0IsValid)
                return false;

            if (!Degree90IsValid)
                return false;

            if (!Degree180IsValid)
                return false;

            if (!Degree270IsValid)
                return false;

            return true;
        }

        /// <summary>
        /// Zones and Polygons must contain same number of elements.
        /// </summary>
        private bool Degree0IsValid
        {
            get
            {
                // Zone i belongs to polygon i, so a count mismatch fails before any polygon is
                // checked. Two empty lists pass, since All returns true on an empty sequence.
                if (Zones0.Count != Polygons0.Count) return false;
                return Polygons0.All(polygon => polygon.IsValid());
            }
        }

        /// <summary>
        /// Zones and Polygons must contain same number of elements.
        /// </summary>
        private bool Degree90IsValid
        {
            get
            {
                if (Zones90.Count != Polygons90.Count) return false;
                return Polygons90.All(polygon => polygon.IsValid());
            }
        }

        /// <summary>
        /// Zones and Polygons must contain same number of elements.
        /// </summary>
        private bool Degree180IsValid
        {
            get
            {
                if (Zones180.Count != Polygons180.Count) return false;
                return Polygons180.All(polygon => polygon.IsValid());
            }
        }

        /// <summary>
        /// Zones and Polygons must contain same number of elements.
        /// </summary>
        private bool Degree270IsValid
        {
            get
            {
                if (Zones270.Count != Polygons270.Count) return false;
                return Polygons270.All(polygon => polygon.IsValid());
            }
        }

        /// <inheritdoc/>
        public override void Serialize(ISerializer serializer)
        {
            serializer.Serialize(this);
        }
    }
}
