/*
 * Describes a support applied along an edge of a structural object, holding the support
 * definition, the edge, eccentricities and a direction mode. The direction mode decides which
 * coordinate system is in effect: in Local mode the edge's own system is returned, otherwise a
 * privately owned CoordinateSystem created by this object. Validity needs every referenced object
 * to be valid and the edge to be a reference edge of the structural object, with plates exempt
 * from that edge rule. Owner GUIDs are passed on to the private coordinate system but not to the
 * referenced support, edge or structural object.
 */
using NorroRex.ModelObjects.General;
using NorroRex.ModelObjects.Geometry;
using NorroRex.Constants;
using NorroRex.Serialization;
using RentaZa.Serialization.SerializationAtrributes;
using NorroRex.MathObjects;
using System;
using System.Collections.Generic;
using static NorroRex.ModelObjects.Geometry.Node;

namespace NorroRex.ModelObjects.Structural
{
    [CustomSerializedName("SUPPORT_EDGE")]
    public class SupportEdge : ModelObjectWithName, IPortionable, ILocalCoordinateSystem
    {
        [CustomSerializedName("SUPPORT_EDGE_Name")]
        public override string Name { get; set; }

        /// <summary>
        /// Private coordinate system used whenever DirectionType is not Local; each support edge
        /// gets its own instance, and the property setter copies values into it instead of
        /// replacing it.
        /// </summary>
        private CoordinateSystem _CSMatrix = new CoordinateSystem();

        [CustomSerializedName("SUPPORT_EDGE_MatrixID")]
        public CoordinateSystem LocalCoordinateSystem
        {
            get
            {
                // In Local mode the edge's coordinate system is handed out, so edits through the
                // returned object change the edge, and Edge must not be null here.
                if(DirectionType == eDirectionType.Local)
                {
                    return Edge.LocalCoordinateSystem;
                }


                return _CSMatrix;
            }
            set
            {
                // Only the plane value is copied, and always into the private system whatever
                // DirectionType is; the passed object itself is not kept, so later edits to it are
                // not seen here.
                _CSMatrix.Value = value.Value;
            }
        }

        public Plane CoordinateSystem
        {
            get
            {
                return this.LocalCoordinateSystem.Value;
            }
            set
            {
                // Writes through the getter, so in Local mode the plane goes into the edge's
                // coordinate system rather than the private one.
                this.LocalCoordinateSystem.Value = value;
            }
        }

        [CustomSerializedName("SUPPORT_EDGE_SupportID")]
        public Support Support { get; set; }

        [CustomSerializedName("SUPPORT_EDGE_EdgeID")]
        public IEdge Edge { get; set; }

        [CustomSerializedName("SUPPORT_EDGE_EccType")]
        public eEccType EccType { get; set; } = eEccType.EccType_C;

        [CustomSerializedName("SUPPORT_EDGE_EccY")]
        public double EccY { get; set; }

        [CustomSerializedName("SUPPORT_EDGE_EccZ")]
        public double EccZ { get; set; }

        [CustomSerializedName("SUPPORT_EDGE_StructuralID")]
        public IStructuralObject StructuralObject { get; set; }

        [CustomSerializedName("SUPPORT_EDGE_DirType")]
        public eDirectionType DirectionType { get; set; }

        public SupportEdge()
        {
        }

        public override bool IsValid()
        {
            // Comparing each ?. result with true turns a null reference into false, so a missing
            // support or coordinate system makes the object invalid instead of throwing.
            bool isValid = Support?.IsValid() == true &&
                   LocalCoordinateSystem?.IsValid() == true;

            // StructuralObject is dereferenced only after its null check has passed; a Plate is
            // accepted even when Edge is not one of its reference edges.
            return isValid && Edge?.IsValid() == true
                   && StructuralObject?.IsValid() == true
                   && (StructuralObject.IsReferenceEdge(Edge)
                        || StructuralObject is Plate);
        }

        private SupportEdge(CoordinateSystem localCoordinateSystem,
                    Support support,
                    IEdge edge,
                    eEccType eccType,
                    double eccY,
                    double eccZ,
                    IStructuralObject structuralObject,
                    eDirectionType directionType,
                    string name,
                    Guid instanceGuid,
                    Guid ownerGuid)
        {
            // Adopts the given coordinate system object itself rather than copying its value as
            // the public setter does, and sets both GUIDs directly.
            this._CSMatrix = localCoordinateSystem;
            this.Support = support;
            this.Edge = edge;
            this.EccType = eccType;
            this.EccY = eccY;
            this.EccZ = eccZ;
            this.StructuralObject = structuralObject;
            this.DirectionType = directionType;
            this.Name = name;
            this.InstanceGuid = instanceGuid;
            this.OwnerGuid = ownerGuid;
        }


        public SupportEdge(string name, IStructuralObject structuralMember,
                           IEdge edge, Support support, Plane coordinateSystem, eEccType eccType,
                           double eccY, double eccZ, eDirectionType directionType)
        {
            this.Name = name;
            this.StructuralObject = structuralMember;
            this.Edge = edge;
            this.Support = support;
            // Assigned before DirectionType, so the getter still sees the enum's default value
            // when choosing which coordinate system receives this plane.
            this.CoordinateSystem = coordinateSystem;
            this.EccType = eccType;
            this.EccY = eccY;
            this.EccZ = eccZ;
            this.DirectionType = directionType;
        }

        public SupportEdge(string name, IStructuralObject structuralMember,
                           IEdge edge, Support support, Plane coordinateSystem, eEccType eccType,
                           double eccY, double eccZ, eDirectionType directionType, Guid ownerGuid)
                           : this(name, structuralMember, edge, support, coordinateSystem, eccType, eccY, eccZ, directionType)
        {
            this.OwnerGuid = ownerGuid;

            // Puts the private coordinate system under the same owner as this support edge.
            this._CSMatrix.SetOwnerGuid(ownerGuid, false);
        }

        public override string ToString()
        {
            // A null Support or Edge leaves an empty gap in the text, because of ?. and string
            // concatenation.
            return Name + " support type: " + this.Support?.Name + " on edge: {" + Edge?.ToString() + "} " + InstanceGuid.ToString();
        }

        protected override void SetOwnerGuidRecursiveDerived(Guid ownerGuid, HashSet<ModelObject> alreadyDone)
        {
            // Only the private coordinate system takes part in the recursive owner update;
            // Support, Edge and StructuralObject are left untouched.
            SetOwnerGuidRecursive(ownerGuid, this._CSMatrix, alreadyDone);
        }

        public override void Serialize(ISerializer serializer)
        {
            serializer.Serialize(this);
        }
    }
}
