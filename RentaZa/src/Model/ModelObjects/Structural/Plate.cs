/*
 * Represents a structural plate built on a polygon with a material, an optional structural group,
 * a thickness and an average edge length. The layer, the local coordinate system and the reference
 * edges are all taken from the polygon, so the plate has no geometry of its own. The
 * CustomSerializedName attributes set the names used for the class and its properties. Owner and
 * layer propagation descend only into the polygon, not into the material or the group.
 */
namespace NorroRex.ModelObjects.Structural
{
    using System;
    using System.Collections.Generic;

    using NorroRex.Constants;
    using NorroRex.ModelObjects.General;
    using NorroRex.ModelObjects.Geometry;
    using NorroRex.ModelObjects.Material;
    using NorroRex.Serialization;
    using RentaZa.Serialization.SerializationAtrributes;
    using MathObjects;

    [CustomSerializedName("STRUCTURAL_PLATE")]
    public class Plate : ModelObjectWithLayer, IStructuralObject, ILocalCoordinateSystem, IPortionable, ISurfaceLoadBearing, IName
    {
        /// <summary>
        /// The three references are created in the parameterless constructor, and every other
        /// constructor chains to it, so these fields are never null once construction has finished.
        /// </summary>
        private ModObjRef<Polygon> _polygon;
        private ModObjRef<IMaterial> _material;
        private ModObjRef<StructuralGroup> _structuralGroup;

        /// <summary>
        /// The layer lives on the polygon: the getter throws NullReferenceException when Polygon is
        /// null, and the setter forwards to the polygon's SetLayer with true.
        /// </summary>
        public override ILayer Layer
        {
            get { return this.Polygon.Layer; }
            set { this.Polygon.SetLayer(value, true); }
        }

        [CustomSerializedName("STRUCTURAL_PLATE_PolygonID")]
        public Polygon Polygon
        {
            get => (Polygon)this._polygon;
            set => this._polygon.Set(value);
        }

        /// <summary>
        /// Null when no polygon is set, which makes GetLocalCoordinateSystemAtPoint report false.
        /// </summary>
        [CustomSerializedName("STRUCTURAL_PLATE_MatrixID")]
        public CoordinateSystem LocalCoordinateSystem => this.Polygon?.LocalCoordinateSystem;

        [CustomSerializedName("STRUCTURAL_PLATE_MaterialID")]
        public IMaterial Material
        {
            get => this._material.Get;
            set => this._material.Set(value);
        }

        [CustomSerializedName("STRUCTURAL_PLATE_GroupID")]
        public StructuralGroup StructuralGroup
        {
            get => (StructuralGroup)this._structuralGroup;
            set => this._structuralGroup.Set(value);
        }

        /// <summary>
        /// Must be greater than zero for IsValid to pass; zero or a negative value makes the plate
        /// invalid.
        /// </summary>
        [CustomSerializedName("STRUCTURAL_PLATE_Thickness")]
        public double Thickness { get; set; }

        /// <summary>
        /// Same rule as Thickness: IsValid requires a value greater than zero.
        /// </summary>
        [CustomSerializedName("STRUCTURAL_PLATE_AverageEdgeLength")]
        public double AverageEdgeLength { get; set; }

        [CustomSerializedName("STRUCTURAL_PLATE_Name")]
        public string Name { get; set; } = "";

        public Plate()
        {
            this._polygon = new ModObjRef<Polygon>(this, eReferenceType.eNotSet);
            this._material = new ModObjRef<IMaterial>(this, eReferenceType.eNotSet);
            this._structuralGroup = new ModObjRef<StructuralGroup>(this, eReferenceType.eNotSet);
        }

        /// <summary>
        /// Chains to this() so the references exist before the property setters call Set on them.
        /// </summary>
        public Plate(Polygon polygon, IMaterial material, double thickness,
            double averageEdgeLength, string name = "") : this()
        {
            this.Polygon = polygon;
            this.Material = material;
            this.Thickness = thickness;
            this.AverageEdgeLength = averageEdgeLength;
            this.Name = name;
        }
        
        /// <summary>
        /// Assigns the identity GUIDs only after the public constructor has set the content.
        /// </summary>
        private Plate(Polygon polygon, IMaterial material, double thickness, double averageEdgeLength,
             Guid instanceGuid, Guid ownerGuid, string name) : this(polygon, material, thickness, averageEdgeLength, name)
        {
            this.InstanceGuid = instanceGuid;
            this.OwnerGuid = ownerGuid;
        }
        
        /// <summary>
        /// The point is ignored, because a plate has one coordinate system taken from its polygon;
        /// the result is a new Plane built from that system's origin and axes.
        /// </summary>
        public bool GetLocalCoordinateSystemAtPoint(out Plane lcs, Point3D point)
        {
            if (this.LocalCoordinateSystem != null)
            {
                var curLcs = this.LocalCoordinateSystem.Value;
                lcs = new Plane(curLcs.O, curLcs.X, curLcs.Y);
                return true;
            }
            else
            {
                // Without a coordinate system the method returns the global XY plane and false.
                lcs = Plane.GlobalXY;
                return false;
            }
        }

        /// <summary>
        /// The tolerance is ignored, and the lookup throws NullReferenceException when Polygon is
        /// null.
        /// </summary>
        public IEdge GetReferenceEdgeAtPoint(Point3D point, double tolerance = 0)
        {
            return this.Polygon.GetEdgeAtPoint(point);
        }

        public bool IsReferenceEdge(IEdge edge)
        {
            // Unlike GetReferenceEdgeAtPoint, this method returns false instead of throwing when
            // there is no polygon.
            return this.Polygon?.IsEdge(edge) ?? false;
        }

        /// <summary>
        /// The base checks must pass, the polygon and material must be present and valid, and both
        /// dimensions must be positive; StructuralGroup and Name are not checked.
        /// </summary>
        public override bool IsValid()
        {
            if (base.IsValid())
            {
                if (this.Polygon?.IsValid() ?? false)
                {
                    if (this.Material?.IsValid() ?? false)
                    {
                        if (this.Thickness > 0)
                        {
                            if (this.AverageEdgeLength > 0)
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }

        public override void Serialize(ISerializer serializer)
        {
            // The call resolves to the serializer overload for Plate.
            serializer.Serialize(this);
        }
        
        protected override void SetOwnerGuidRecursiveDerived(Guid ownerGuid,
            HashSet<ModelObject> alreadyDone)
        {
            // Only the polygon receives the owner, while material and group keep theirs;
            // alreadyDone keeps shared objects from being visited twice.
            SetOwnerGuidRecursive(ownerGuid, this.Polygon, alreadyDone);
        }
        
        protected override void SetLayerRecursiveDerived(ILayer layer, 
            HashSet<ModelObjectWithLayer> alreadyDone)
        {
            SetLayerRecursive(layer, this.Polygon, alreadyDone);
        }

        public override string ToString()
        {
            // A missing polygon contributes an empty string rather than throwing.
            return "Plate with thickness: " + this.Thickness.ToString(Values.NumericFormat)
                + " on polygon: " + this.Polygon?.ToString() + " guid: " + this.InstanceGuid.ToString();
        }
    }
}
