/*
 * Base for loads spread over the area of a surface-bearing object; the nested proxy builds either
 * UniformSurfaceLoad or LinearSurfaceLoad. A load refers to its load case, its bearing object and
 * optionally a polygon of its own, and when no polygon is set it uses the bearing object's
 * polygon. The direction type drives the local coordinate system. Local copies the polygon's
 * system, while every other type gets a fresh global XY system that a user plane may then
 * overwrite. The nested proxy collects deserialized values and chooses which subclass to
 * construct.
 */
using NorroRex.Constants;
using NorroRex.ModelObjects.Geometry;
using System;
using NorroRex.ModelObjects.General;
using NorroRex.ModelObjects.Structural;
using NorroRex.Serialization;
using RentaZa.Serialization.SerializationAtrributes;

namespace NorroRex.ModelObjects.Load
{
    public abstract class SurfaceLoad : ModelObjectWithName, ISurfaceLoad, ILocalCoordinateSystem
    {
        private eLoadDirectionType _directionType;
        
        /// <summary>
        /// Scales the load. A value of 0 makes IsValid fail.
        /// </summary>
        public double Multiplier { get; set; } = 1;


        /// <summary>
        /// May be null until DirectionType has been assigned, or in Local mode when no polygon is
        /// available.
        /// </summary>
        public CoordinateSystem LocalCoordinateSystem => _localCoordSys;

        public eLoadDirectionType DirectionType
        {
            get => _directionType;
            set
            {
                // Stored first so that HandleValueChange sees the new value. In Local mode the
                // system is taken from the polygon. Every other type, UserCoordSys included,
                // replaces the reference with a new global XY system owned by the current
                // OwnerGuid, which discards any earlier plane.
                _directionType = value;
                if (value == eLoadDirectionType.Local)
                {
                    HandleValueChange(this, EventArgs.Empty);
                }
                else
                {
                    _localCoordSys.Set(new CoordinateSystem(MathObjects.Plane.GlobalXY, OwnerGuid));
                }
            }
        }
        
        private readonly ModObjRef<LoadCase> _loadCase;
        public LoadCase LoadCase
        {
            get => _loadCase; 
            set => _loadCase.Set( value );
        }

        private readonly ModObjRef<Polygon> _polygon;
        public Polygon Polygon
        {
            // Falls back to the bearing object's polygon when no separate polygon is set, so a
            // load covering the whole surface needs no polygon of its own.
            get => _polygon.Get ?? LoadBearingObject?.Polygon;
            set => _polygon.Set(value);
        }

        private readonly ModObjRef<ISurfaceLoadBearing> _loadBearingObject;
        public ISurfaceLoadBearing LoadBearingObject
        {
            get => _loadBearingObject.Get;
            set => _loadBearingObject.Set(value);
        }

        
        public SurfaceLoad()
        {
            _loadCase = new ModObjRef<LoadCase>( this, eReferenceType.eNotSet);
            // HandleValueChange is registered as the change handler of the polygon reference, so
            // that in Local mode the coordinate system can follow a new polygon.
            _polygon = new ModObjRef<Polygon>( this, HandleValueChange, eReferenceType.eNotSet );
            _loadBearingObject = new ModObjRef<ISurfaceLoadBearing>(this, eReferenceType.eNotSet);
            _localCoordSys = new ModObjRef<CoordinateSystem>(this, eReferenceType.eNotSet);
        }

        private readonly ModObjRef<CoordinateSystem> _localCoordSys;

        /// <summary>
        /// DirectionType must be set first. Its setter replaces the coordinate system, so writing
        /// the plane before it would put the plane into an object that is then thrown away.
        /// </summary>
        public void SetUserCoordinateSystem(MathObjects.Plane plane)
        {
            DirectionType = eLoadDirectionType.UserCoordSys;
            LocalCoordinateSystem.Value = plane;
        }

        /// <summary>
        /// Acts only in Local mode. It reads the Polygon property, so the fallback polygon is used
        /// when none is set, and when no polygon exists at all the reference ends up null.
        /// </summary>
        private void HandleValueChange(object sender, EventArgs e)
        {
            if (DirectionType == eLoadDirectionType.Local)
            {
                _localCoordSys.Set(Polygon?.LocalCoordinateSystem);
            }
        }

        /// <summary>
        /// In Global and Projected mode the coordinate system is the one created by the
        /// DirectionType setter, and it receives the new owner along with this load. In Local mode
        /// it is taken from the polygon and is left alone here.
        /// </summary>
        protected override void SetOwnerGuidRecursiveDerived(Guid ownerGuid, System.Collections.Generic.HashSet<ModelObject> alreadyDone)
        {
            if (DirectionType == eLoadDirectionType.Global || DirectionType == eLoadDirectionType.Projected)
            {
                ModelObject.SetOwnerGuidRecursive(ownerGuid, LocalCoordinateSystem, alreadyDone);
            }

            base.SetOwnerGuidRecursiveDerived(ownerGuid, alreadyDone);

        }

        /// <summary>
        /// Requires every reference, including a fallback polygon, to exist and report itself
        /// valid, and requires a nonzero multiplier.
        /// </summary>
        public override bool IsValid()
        {
            return LocalCoordinateSystem?.IsValid() == true
                && LoadBearingObject?.IsValid() == true
                && LoadCase?.IsValid() == true
                && Polygon?.IsValid() == true
                && Multiplier != 0;
        }

        /// <summary>
        /// Holds the flat set of values read during deserialization for either kind of surface
        /// load. X, Y and Z are used only for Uniform, and the Point, Load and direction fields
        /// only for Linear.
        /// </summary>
        public class DeserializationProxy: CSModelObjectProxy<SurfaceLoad>
        {
            public enum SurfaceLoadType
            {
                Uniform,
                Linear
            };

            public SurfaceLoadType Type { get; set; } 
            public string Name { get; set; } 
            
            //Local Coordinate System
            public CoordinateSystem LocalCoordSys { get; set; }

            public LoadCase LoadCase { get; set; }

            public Polygon Polygon { get; set; }

            public ISurfaceLoadBearing LoadBearingObject { get; set; }

            public eLoadDirectionType DirectionType { get; set; }

            public double Multiplier { get; set; } = 1;

            //UniformSurfaceLoad
            public double X { get; set; } 
            public double Y { get; set; } 
            public double Z { get; set; } 

            //LinearSurfaceLoad
            public Node Point1 { get; set; } 
            public Node Point2 { get; set; } 
            public Node Point3 { get; set; } 
            public float Load1 { get; set; } 
            public float Load2 { get; set; } 
            public float Load3 { get; set; } 
            public eAxis LoadDirection { get; set; }
            public eLinearityDirection Direction { get; set; }
            

            protected override SurfaceLoad DeserializeDerived()
            {
                // A stored coordinate system is passed on only in UserCoordSys mode. In the other
                // modes the constructors rebuild it from DirectionType, so the stored one is
                // ignored.
                CoordinateSystem localCoordSys = DirectionType == eLoadDirectionType.UserCoordSys ? LocalCoordSys : null;
                if (Type == SurfaceLoadType.Uniform)
                {
                    return new UniformSurfaceLoad( LoadBearingObject, LoadCase, InstanceGuid, OwnerGuid, localCoordSys, X, Y, Z, DirectionType, Multiplier, Polygon, Name );
                }

                if (Type == SurfaceLoadType.Linear)
                {
                    return new LinearSurfaceLoad(LoadBearingObject, LoadCase, Point1, Point2, Point3, InstanceGuid, OwnerGuid, localCoordSys, Load1, Load2, Load3, LoadDirection, Direction, DirectionType, Multiplier, Polygon, Name );
                }

                // Any type other than Uniform or Linear cannot be constructed and aborts
                // deserialization.
                throw new ApplicationException("Not implemented surface load type: "+ Type.ToString());
            }

            /// <summary>
            /// The proxy counts as set only when all four references have resolved, LocalCoordSys
            /// included, even for direction types that later ignore it.
            /// </summary>
            protected override bool IsSetDerived => LocalCoordSys != null && LoadCase != null && LoadBearingObject != null && Polygon != null;
        }
    }
}
