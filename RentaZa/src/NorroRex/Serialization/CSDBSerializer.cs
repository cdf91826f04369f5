/*
 * Converts an in-memory model of CSModelObject instances into attribute calls on an ICSDBWriter,
 * and derives a JSON schema from those same calls. Each public Serialize overload first registers
 * the object by InstanceGuid. Most overloads then serialize the objects they point to, and only
 * after that emit their own type tag, Guids and attributes, so those dependencies finish ahead of
 * the object that uses them and each Guid is written once per batch. On first construction, a
 * reflection pass builds one instance of every concrete CSModelObject type and runs it through the
 * same overloads into a CSDBSchemaParser; the resulting JSON is kept in static fields shared by
 * all instances. Callers serialize their objects, then call WriteSchema, which reads the buffered
 * objects for metadata, and then WriteBinaryData, which hands the stream to the binary writer and
 * clears the buffer.
 */
using NorroRex.Constants;
using NorroRex.ModelObjects;
using NorroRex.ModelObjects.Geometry;
using NorroRex.ModelObjects.Load;
using NorroRex.ModelObjects.Result;
using NorroRex.ModelObjects.Sections;
using NorroRex.ModelObjects.Structural;
using NorroRex.Units;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace NorroRex.Serialization
{
    /// <summary>
    /// Dependencies are visited by calling their own Serialize with this instance, which routes
    /// them back into the matching overload here. Per-instance state is the current writer and the
    /// Guid buffer; the schema text and its parser live in static fields.
    /// </summary>
    public class CSDBSerializer : ISerializer
    {
        /// <summary>
        /// Indented JSON schema text built by PrepareSchema, with a trailing CRLF. It is static, so
        /// every instance writes the same schema, and it stays empty until the first PrepareSchema
        /// completes.
        /// </summary>
        private static string schemaBuffer { get; set; } = "";
        /// <summary>
        /// Static parser that collected the schema. A non-null value tells constructors and
        /// WriteSchema that the reflection pass has already run.
        /// </summary>
        private static CSDBSchemaParser schemaParser;

        /// <summary>
        /// Thrown by RedundancyCheck when two distinct object instances claim the same InstanceGuid
        /// within one batch. A holds the object already buffered, B the newcomer, and Guid the
        /// shared id.
        /// </summary>
        public class DifferentObjectsWithSameGUID : System.ApplicationException
        {
            public ISerializable A { get; }
            public ISerializable B { get; }
            public Guid Guid { get; }
            public DifferentObjectsWithSameGUID(ISerializable a, ISerializable b, Guid guid)
            {
                A = a;
                B = b;
                Guid = guid;
            }
        }

        /// <summary>
        /// Returns a new dictionary copied from the buffer, so the caller's view is unaffected by
        /// later additions or by the Clear in WriteBinaryData. The values are the same object
        /// references, not copies.
        /// </summary>
        public IReadOnlyDictionary<Guid, ISerializable> GetBufferedObjects() => bufferedObjects.ToDictionary(kv => kv.Key, kv => kv.Value);

        /// <summary>
        /// Active sink for every SerializeAttr call. It starts as a binary writer, is swapped for
        /// the schema parser during PrepareSchema, and is swapped back to a fresh binary writer
        /// afterwards.
        /// </summary>
        private ICSDBWriter serializer = new CSDBBinaryWriter();
        /// <summary>
        /// Replacing the writer mid-batch leaves bufferedObjects intact, so objects already sent to
        /// the old writer are skipped by RedundancyCheck for the new one. WriteBinaryData casts
        /// this value to CSDBBinaryWriter.
        /// </summary>
        public ICSDBWriter Serializer { get => serializer; set => serializer = value; }
        /// <summary>
        /// Every object serialized since the last clear, keyed by InstanceGuid. It drives
        /// deduplication, stops reference cycles, and supplies WriteSchema's beam count and results
        /// flag.
        /// </summary>
        private Dictionary<Guid, ISerializable> bufferedObjects = new Dictionary<Guid, ISerializable>();

        /// <summary>
        /// Only an instance created while the static parser is still null runs the reflection scan.
        /// Later instances keep the binary writer from the field initializer and reuse the static
        /// schema.
        /// </summary>
        public CSDBSerializer()
        {
            if (schemaParser == null)
                PrepareSchema();
        }
        /// <summary>
        /// Returns true when the object must be skipped. The object is added to the buffer before
        /// any of its references are visited, so a cycle that leads back to it, for example through
        /// SerializeBackRefs, stops here instead of recursing without end.
        /// </summary>
        private bool RedundancyCheck(ICSModelObject serializable)
        {
            // Example: when two Beams share one Section, the first Beam's obj.Section?.Serialize
            // writes the Section. The second Beam's call finds the Guid here and returns true, so
            // the Section is written only once.
            if (bufferedObjects.ContainsKey(serializable.InstanceGuid))
            {
                var other = bufferedObjects[serializable.InstanceGuid];
                // Identity, not Equals, decides here. The same instance arriving twice is a normal
                // duplicate, while a different instance with an equal Guid would give two records
                // one id, so the whole batch is aborted with the exception.
                if (!ReferenceEquals(other, serializable)) throw new DifferentObjectsWithSameGUID(other, serializable, serializable.InstanceGuid);

                return true;// Skip serializing redundant objects
            }

            bufferedObjects.Add(serializable.InstanceGuid, serializable);
            return false;
        }

        /// <summary>
        /// Shared head of every object's output: generic references first, then the type tag, then
        /// the two identifying Guids. Callers must have passed RedundancyCheck already and must
        /// serialize their typed dependencies before calling this, so those dependencies complete
        /// their attributes before this object's tag appears.
        /// </summary>
        private void SerializeBase(CSModelObject obj, ObjectType objectType)
        {

            // Refs entries whose Get is null are skipped. Any non-null target is serialized
            // through its own Serialize, which routes back through this instance and its
            // RedundancyCheck.
            foreach (var refer in obj.Refs)
                refer.Get?.Serialize(this);

            // The object type goes out as an unitless integer under INVALID_ATTR. It is the first
            // attribute each object emits, so anything written for this call before this line
            // belongs to other objects.
            Serializer.SerializeAttr(AttributeName.INVALID_ATTR, AttrValueType.eINT, (Int32)objectType, Unit.noUnit);

            // The owner check is bypassed while the schema parser is the writer, because the
            // throwaway instances built by PrepareSchema come from parameterless constructors and
            // are used only for their attribute layout.
            if (!(Serializer is CSDBSchemaParser))
            {
                // For real output an empty OwnerGuid aborts the batch with a plain Exception. By
                // this point the object is already in bufferedObjects and its references have
                // already been emitted.
                if (obj.OwnerGuid == Guid.Empty)
                {
                    throw new Exception("Empty owner guid!");
                }
            }

            // InstanceGuid and then OwnerGuid follow the type tag in this order for every object
            // type.
            Serializer.SerializeAttr(AttributeName.InstanceGuid, AttrValueType.eGUID, obj.InstanceGuid);
            Serializer.SerializeAttr(AttributeName.OwnerGuid, AttrValueType.eGUID, obj.OwnerGuid);
        }

        /// <summary>
        /// Serializes the holder of each back-reference of type eOwnedBy and ignores other kinds.
        /// Beam, Section, SecDraft_Section, SecDraft_PlateSegment and LoadCombination call this
        /// last, so their owned objects come after the owner's attributes.
        /// </summary>
        private void SerializeBackRefs(CSModelObject obj)
        {
            foreach (var backRef in obj.BackRefs)
                if (backRef.ReferenceType == eReferenceType.eOwnedBy)
                    backRef.ReferenceHolder.Serialize(this);
        }

        /// <summary>
        /// Variant of SerializeBase for layered objects: the layer, which pulls in its style, is
        /// serialized first, then the common head, then LayerID. CSLine, CSPoint3d, CSArc,
        /// CSPolygon and Link use it.
        /// </summary>
        private void SerializeLayeredBase(CSModelObjectLayered obj, ObjectType objectType)
        {
            if (obj.Layer != null)
                obj.Layer.Serialize(this);
            SerializeBase(obj, objectType);
            // LayerID is emitted even when Layer is null, which was skipped above. The layer
            // object itself is passed, not its Guid, leaving the Guid lookup to the writer.
            Serializer.SerializeAttr(AttributeName.LayerID, AttrValueType.eGUID, obj?.Layer);
        }

        /// <summary>
        /// Leaf object with no references of its own. The colour goes out as a packed ARGB value;
        /// line type, width and transparency are unitless.
        /// </summary>
        public void Serialize(Style obj)
        {
            if (RedundancyCheck(obj)) return;
            SerializeBase(obj, ObjectType.STYLE);
            Serializer.SerializeAttr(AttributeName.STYLE_Diffuse, AttrValueType.eARGB, obj.Color.ARGB, Unit.noUnit);
            Serializer.SerializeAttr(AttributeName.STYLE_LineType, AttrValueType.eINT, obj.LineType, Unit.noUnit);
            Serializer.SerializeAttr(AttributeName.STYLE_LineWidth, AttrValueType.eFLOAT, obj.LineWidth, Unit.noUnit);
            Serializer.SerializeAttr(AttributeName.STYLE_Transparency, AttrValueType.eFLOAT, obj.Transparency, Unit.noUnit);
        }

        /// <summary>
        /// The style is serialized before the layer's own tag, so a style shared by several layers
        /// is written once, ahead of the first layer that uses it.
        /// </summary>
        public void Serialize(Layer obj)
        {
            if (RedundancyCheck(obj)) return;
            if (obj.Style != null)
                obj.Style.Serialize(this);
            SerializeBase(obj, ObjectType.LAYER);
            Serializer.SerializeAttr(AttributeName.StyleID, AttrValueType.eGUID, obj.Style);
            Serializer.SerializeAttr(AttributeName.LAYER_Name, AttrValueType.eSTRING, obj.Name);
            // Visible, Locked and UseTypeStyle are declared as eINT and passed without a unit or
            // cast, so conversion depends on the writer's overload for their type.
            Serializer.SerializeAttr(AttributeName.LAYER_Visible, AttrValueType.eINT, obj.Visible);
            Serializer.SerializeAttr(AttributeName.LAYER_Locked, AttrValueType.eINT, obj.Locked);
            Serializer.SerializeAttr(AttributeName.LAYER_UseTypeStyle, AttrValueType.eINT, obj.UseTypeStyle);
        }

        /// <summary>
        /// Pixel sizes are unitless ints while the physical sizes carry Unit.mm. The image is
        /// declared as ePNG, the only PNG attribute in this class.
        /// </summary>
        public void Serialize(DocPicture obj)
        {
            if (RedundancyCheck(obj)) return;
            SerializeBase(obj, ObjectType.DOC_PICTURE);
            Serializer.SerializeAttr(AttributeName.DOC_PICTURE_Name, AttrValueType.eSTRING, obj.Name);
            Serializer.SerializeAttr(AttributeName.DOC_PICTURE_WidthPix, AttrValueType.eINT, obj.WidthPixels, Unit.noUnit);
            Serializer.SerializeAttr(AttributeName.DOC_PICTURE_HeightPix, AttrValueType.eINT, obj.HeightPixels, Unit.noUnit);
            Serializer.SerializeAttr(AttributeName.DOC_PICTURE_WidthMM, AttrValueType.eINT, obj.WidthMM, Unit.mm);
            Serializer.SerializeAttr(AttributeName.DOC_PICTURE_HeightMM, AttrValueType.eINT, obj.HeightMM, Unit.mm);
            Serializer.SerializeAttr(AttributeName.DOC_PICTURE_Data, AttrValueType.ePNG, obj.Image);
        }
        /// <summary>
        /// The self-weight case is written as a Guid reference only; the case object is not
        /// serialized from here.
        /// </summary>
        public void Serialize(GlobalSettingsObject obj)
        {
            if (RedundancyCheck(obj)) return;
            SerializeBase(obj, ObjectType.GLOBAL);
            Serializer.SerializeAttr(AttributeName.GLOBAL_SelfWeightCaseID, AttrValueType.eGUID, obj.SelfWeightCase);
        }

        //Geometry
        public void Serialize(CSLine obj)
        {
            if (RedundancyCheck(obj)) return;
            // Start point, end point and local coordinate system are serialized before the line's
            // own tag. A null part is skipped by the ?. call, but its Guid attribute below is
            // still emitted.
            obj.StartCSPoint?.Serialize(this);
            obj.EndCSPoint?.Serialize(this);
            obj.LocalCSCoordSys?.Serialize(this);
            SerializeLayeredBase(obj, ObjectType.LINE);
            Serializer.SerializeAttr(AttributeName.LINE_A, AttrValueType.eGUID, obj.StartCSPoint);
            Serializer.SerializeAttr(AttributeName.LINE_B, AttrValueType.eGUID, obj.EndCSPoint);
            Serializer.SerializeAttr(AttributeName.LINE_MatrixID, AttrValueType.eGUID, obj.LocalCSCoordSys);
        }
        /// <summary>
        /// Coordinates are doubles tagged mm. A point belongs to a layer, so it takes the layered
        /// head.
        /// </summary>
        public void Serialize(CSPoint3d obj)
        {
            if (RedundancyCheck(obj)) return;
            SerializeLayeredBase(obj, ObjectType.POINT);
            Serializer.SerializeAttr(AttributeName.POINT_X, AttrValueType.eDOUBLE, obj.X, Unit.mm);
            Serializer.SerializeAttr(AttributeName.POINT_Y, AttrValueType.eDOUBLE, obj.Y, Unit.mm);
            Serializer.SerializeAttr(AttributeName.POINT_Z, AttrValueType.eDOUBLE, obj.Z, Unit.mm);
        }
        /// <summary>
        /// A plane is stored as a MATRIX record: the X, Y and Z axis vectors and the origin O,
        /// three components each, twelve doubles written axis by axis. It takes the plain head,
        /// without a layer.
        /// </summary>
        public void Serialize(CSPlane obj)
        {
            if (RedundancyCheck(obj)) return;
            SerializeBase(obj, ObjectType.MATRIX);
            // Every component, including the direction vectors, is tagged Unit.mm.
            Serializer.SerializeAttr(AttributeName.MATRIX_XX, AttrValueType.eDOUBLE, obj.Value.X.X, Unit.mm);
            Serializer.SerializeAttr(AttributeName.MATRIX_XY, AttrValueType.eDOUBLE, obj.Value.X.Y, Unit.mm);
            Serializer.SerializeAttr(AttributeName.MATRIX_XZ, AttrValueType.eDOUBLE, obj.Value.X.Z, Unit.mm);
            Serializer.SerializeAttr(AttributeName.MATRIX_YX, AttrValueType.eDOUBLE, obj.Value.Y.X, Unit.mm);
            Serializer.SerializeAttr(AttributeName.MATRIX_YY, AttrValueType.eDOUBLE, obj.Value.Y.Y, Unit.mm);
            Serializer.SerializeAttr(AttributeName.MATRIX_YZ, AttrValueType.eDOUBLE, obj.Value.Y.Z, Unit.mm);
            Serializer.SerializeAttr(AttributeName.MATRIX_ZX, AttrValueType.eDOUBLE, obj.Value.Z.X, Unit.mm);
            Serializer.SerializeAttr(AttributeName.MATRIX_ZY, AttrValueType.eDOUBLE, obj.Value.Z.Y, Unit.mm);
            Serializer.SerializeAttr(AttributeName.MATRIX_ZZ, AttrValueType.eDOUBLE, obj.Value.Z.Z, Unit.mm);
            Serializer.SerializeAttr(AttributeName.MATRIX_OX, AttrValueType.eDOUBLE, obj.Value.O.X, Unit.mm);
            Serializer.SerializeAttr(AttributeName.MATRIX_OY, AttrValueType.eDOUBLE, obj.Value.O.Y, Unit.mm);
            Serializer.SerializeAttr(AttributeName.MATRIX_OZ, AttrValueType.eDOUBLE, obj.Value.O.Z, Unit.mm);
        }

        /// <summary>
        /// Same layout as CSLine, with OrigoCSPoint added as CIRCLEARC_C and a Clockwise flag
        /// written as eINT.
        /// </summary>
        public void Serialize(CSArc obj)
        {
            if (RedundancyCheck(obj)) return;
            obj.StartCSPoint?.Serialize(this);
            obj.EndCSPoint?.Serialize(this);
            obj.OrigoCSPoint?.Serialize(this);
            obj.LocalCSCoordSys?.Serialize(this);
            SerializeLayeredBase(obj, ObjectType.CIRCLEARC);
            Serializer.SerializeAttr(AttributeName.CIRCLEARC_A, AttrValueType.eGUID, obj.StartCSPoint);
            Serializer.SerializeAttr(AttributeName.CIRCLEARC_B, AttrValueType.eGUID, obj.EndCSPoint);
            Serializer.SerializeAttr(AttributeName.CIRCLEARC_C, AttrValueType.eGUID, obj.OrigoCSPoint);
            Serializer.SerializeAttr(AttributeName.CIRCLEARC_MatrixID, AttrValueType.eGUID, obj.LocalCSCoordSys);
            Serializer.SerializeAttr(AttributeName.CIRCLEARC_Clockwise, AttrValueType.eINT, obj.Clockwise);
        }

        /// <summary>
        /// Edges, then hole polygons, then the coordinate system are serialized before the
        /// polygon's own tag. Holes are polygons themselves, so this recurses: each hole's edges
        /// come before the hole, and every hole before its parent.
        /// </summary>
        public void Serialize(CSPolygon obj)
        {
            if (RedundancyCheck(obj)) return;

            // Each edge goes through its own Serialize, so which overload writes it depends on
            // that edge's implementation.
            foreach (CSModelObjectEdge edge in obj.Edges)
                edge.Serialize(this);

            foreach (CSPolygon hole in obj.Holes)
                hole.Serialize(this);

            obj.CSCoordinateSystem?.Serialize(this);

            SerializeLayeredBase(obj, ObjectType.POLYGON);
            // The polygon type enum is cast to int explicitly. Edges and holes are written as Guid
            // arrays in their collection order.
            Serializer.SerializeAttr(AttributeName.POLYGON_Type, AttrValueType.eINT, (int)obj.PolygonType, Unit.noUnit);
            Serializer.SerializeAttr(AttributeName.POLYGON_MatrixID, AttrValueType.eGUID, obj.CSCoordinateSystem);
            Serializer.SerializeAttr(AttributeName.POLYGON_LinesID, AttrValueType.eGUIDARR, obj.Edges);
            Serializer.SerializeAttr(AttributeName.POLYGON_HolesID, AttrValueType.eGUIDARR, obj.Holes);
        }

        //Structural
        public void Serialize(Beam obj)
        {
            // Section, edge and both releases are serialized first. Matrix and StructuralGroup are
            // only referenced by Guid and not serialized from here. A beam uses the plain head,
            // not the layered one.
            if (RedundancyCheck(obj)) return;
            obj.Section?.Serialize(this);
            obj.Edge?.Serialize(this);
            obj.ReleaseStart?.Serialize(this);
            obj.ReleaseEnd?.Serialize(this);

            SerializeBase(obj, ObjectType.STRUCTURAL_MEMBER);
            Serializer.SerializeAttr(AttributeName.STRUCTURAL_MEMBER_MatrixID, AttrValueType.eGUID, obj.Matrix);
            Serializer.SerializeAttr(AttributeName.STRUCTURAL_MEMBER_Name, AttrValueType.eSTRING, obj.Name);
            Serializer.SerializeAttr(AttributeName.STRUCTURAL_MEMBER_EdgeID, AttrValueType.eGUID, obj.Edge);
            Serializer.SerializeAttr(AttributeName.STRUCTURAL_MEMBER_SectionID, AttrValueType.eGUID, obj.Section);
            Serializer.SerializeAttr(AttributeName.STRUCTURAL_MEMBER_SectionDir, AttrValueType.eINT, obj.SectionDir);
            Serializer.SerializeAttr(AttributeName.STRUCTURAL_MEMBER_ReleaseID_A, AttrValueType.eGUID, obj.ReleaseStart);
            Serializer.SerializeAttr(AttributeName.STRUCTURAL_MEMBER_ReleaseID_B, AttrValueType.eGUID, obj.ReleaseEnd);
            Serializer.SerializeAttr(AttributeName.STRUCTURAL_MEMBER_GroupID, AttrValueType.eGUID, obj.StructuralGroup);
            Serializer.SerializeAttr(AttributeName.STRUCTURAL_MEMBER_EccType, AttrValueType.eINT, obj.EccType);
            // Eccentricities and imperfections are unitless floats while the direction is in
            // degrees. FiniteElementCount is written under the Convergence attribute and
            // FiniteElementType under Resistance, so attribute names differ from property names
            // here.
            Serializer.SerializeAttr(AttributeName.STRUCTURAL_MEMBER_Eccentricity_Y, AttrValueType.eFLOAT, obj.Eccentricity_Y, Unit.noUnit);
            Serializer.SerializeAttr(AttributeName.STRUCTURAL_MEMBER_Eccentricity_Z, AttrValueType.eFLOAT, obj.Eccentricity_Z, Unit.noUnit);
            Serializer.SerializeAttr(AttributeName.STRUCTURAL_MEMBER_Eccentricity_D, AttrValueType.eFLOAT, obj.Direction_Deg, Unit.deg);
            Serializer.SerializeAttr(AttributeName.STRUCTURAL_MEMBER_Convergence, AttrValueType.eINT, obj.FiniteElementCount, Unit.noUnit);
            Serializer.SerializeAttr(AttributeName.STRUCTURAL_MEMBER_GeomImpV, AttrValueType.eFLOAT, obj.BowImperfectionY, Unit.noUnit);
            Serializer.SerializeAttr(AttributeName.STRUCTURAL_MEMBER_GeomImpW, AttrValueType.eFLOAT, obj.BowImperfectionZ, Unit.noUnit);
            Serializer.SerializeAttr(AttributeName.STRUCTURAL_MEMBER_Resistance, AttrValueType.eINT, obj.FiniteElementType);
            // Owned objects follow after all of the beam's attributes. Because the beam is already
            // buffered, any of them that refers back to it skips the beam.
            SerializeBackRefs(obj);
        }

        public void Serialize(Plate obj)
        {
            // Polygon, coordinate system and material are serialized before the plate; the
            // structural group is referenced only. Thickness and average edge length are doubles
            // marked unitless.
            if (RedundancyCheck(obj)) return;
            obj.Polygon?.Serialize(this);
            obj.CoordinateSystem?.Serialize(this);
            obj.Material?.Serialize(this);
            SerializeBase(obj, ObjectType.STRUCTURAL_PLATE);
            Serializer.SerializeAttr(AttributeName.STRUCTURAL_PLATE_MatrixID, AttrValueType.eGUID, obj.CoordinateSystem);
            Serializer.SerializeAttr(AttributeName.STRUCTURAL_PLATE_Name, AttrValueType.eSTRING, obj.Name);
            Serializer.SerializeAttr(AttributeName.STRUCTURAL_PLATE_PolygonID, AttrValueType.eGUID, obj.Polygon);
            Serializer.SerializeAttr(AttributeName.STRUCTURAL_PLATE_MaterialID, AttrValueType.eGUID, obj.Material);
            Serializer.SerializeAttr(AttributeName.STRUCTURAL_PLATE_GroupID, AttrValueType.eGUID, obj.StructuralGroup);
            Serializer.SerializeAttr(AttributeName.STRUCTURAL_PLATE_Thickness, AttrValueType.eDOUBLE, obj.Thickness, Unit.noUnit);
            Serializer.SerializeAttr(AttributeName.STRUCTURAL_PLATE_AverageEdgeLength, AttrValueType.eDOUBLE, obj.AverageEdgeLength, Unit.noUnit);
        }

        /// <summary>
        /// Material leaf: strengths and elasticity in N/mm², thermal coefficients per degree
        /// Celsius, density in kg/m³ and thickness limits in mm.
        /// </summary>
        public void Serialize(Steel obj)
        {
            if (RedundancyCheck(obj)) return;
            SerializeBase(obj, ObjectType.STEEL);
            Serializer.SerializeAttr(AttributeName.STEEL_Name, AttrValueType.eSTRING, obj.Name);
            Serializer.SerializeAttr(AttributeName.STEEL_Elasticity, AttrValueType.eDOUBLE, obj.Elasticity, Unit.N_Over_mm2);
            Serializer.SerializeAttr(AttributeName.STEEL_Poisson, AttrValueType.eDOUBLE, obj.Poisson, Unit.noUnit);
            Serializer.SerializeAttr(AttributeName.STEEL_Thermal, AttrValueType.eDOUBLE, obj.Thermal, Unit.one_Over_Celsius);
            Serializer.SerializeAttr(AttributeName.STEEL_ThermalFi, AttrValueType.eDOUBLE, obj.ThermalFire, Unit.one_Over_Celsius);
            Serializer.SerializeAttr(AttributeName.STEEL_Gravity, AttrValueType.eDOUBLE, obj.Density, Unit.kg_Over_m3);
            Serializer.SerializeAttr(AttributeName.STEEL_Fy1, AttrValueType.eDOUBLE, obj.Fy1, Unit.N_Over_mm2);
            Serializer.SerializeAttr(AttributeName.STEEL_Fy2, AttrValueType.eDOUBLE, obj.Fy2, Unit.N_Over_mm2);
            Serializer.SerializeAttr(AttributeName.STEEL_Fu1, AttrValueType.eDOUBLE, obj.Fu1, Unit.N_Over_mm2);
            Serializer.SerializeAttr(AttributeName.STEEL_Fu2, AttrValueType.eDOUBLE, obj.Fu2, Unit.N_Over_mm2);
            Serializer.SerializeAttr(AttributeName.STEEL_ThicknessY, AttrValueType.eDOUBLE, obj.ThicknessY, Unit.mm);
            Serializer.SerializeAttr(AttributeName.STEEL_ThicknessU, AttrValueType.eDOUBLE, obj.ThicknessU, Unit.mm);
            Serializer.SerializeAttr(AttributeName.STEEL_Sigma, AttrValueType.eDOUBLE, obj.Sigma, Unit.noUnit);
            Serializer.SerializeAttr(AttributeName.STEEL_Tau, AttrValueType.eDOUBLE, obj.Tau, Unit.noUnit);
            Serializer.SerializeAttr(AttributeName.STEEL_Ry, AttrValueType.eDOUBLE, obj.Ry, Unit.noUnit);
            Serializer.SerializeAttr(AttributeName.STEEL_ExportName, AttrValueType.eSTRING, obj.ExportName);
        }

        /// <summary>
        /// Same pattern as Steel under its own attribute names, with one Fyb and one Fu strength
        /// and a coating thickness in mm.
        /// </summary>
        public void Serialize(CoatedSteel obj)
        {
            if (RedundancyCheck(obj)) return;
            SerializeBase(obj, ObjectType.COATED_STEEL);
            Serializer.SerializeAttr(AttributeName.COATED_STEEL_Name, AttrValueType.eSTRING, obj.Name);
            Serializer.SerializeAttr(AttributeName.COATED_STEEL_Elasticity, AttrValueType.eDOUBLE, obj.Elasticity, Unit.N_Over_mm2);
            Serializer.SerializeAttr(AttributeName.COATED_STEEL_Poisson, AttrValueType.eDOUBLE, obj.Poisson, Unit.noUnit);
            Serializer.SerializeAttr(AttributeName.COATED_STEEL_Thermal, AttrValueType.eDOUBLE, obj.Thermal, Unit.one_Over_Celsius);
            Serializer.SerializeAttr(AttributeName.COATED_STEEL_ThermalFi, AttrValueType.eDOUBLE, obj.ThermalFire, Unit.one_Over_Celsius);
            Serializer.SerializeAttr(AttributeName.COATED_STEEL_Gravity, AttrValueType.eDOUBLE, obj.Density, Unit.kg_Over_m3);
            Serializer.SerializeAttr(AttributeName.COATED_STEEL_Fyb, AttrValueType.eDOUBLE, obj.Fyb, Unit.N_Over_mm2);
            Serializer.SerializeAttr(AttributeName.COATED_STEEL_Fu, AttrValueType.eDOUBLE, obj.Fu, Unit.N_Over_mm2);
            Serializer.SerializeAttr(AttributeName.COATED_STEEL_CoatingThickness, AttrValueType.eDOUBLE, obj.CoatingThickness, Unit.mm);
            Serializer.SerializeAttr(AttributeName.COATED_STEEL_ExportName, AttrValueType.eSTRING, obj.ExportName);
        }

        public void Serialize(Section obj)
        {
            if (RedundancyCheck(obj)) return;
            // The material is serialized first and then referenced twice below, under the creation
            // attribute and the property attribute, both pointing to the same object.
            obj.Material?.Serialize(this);

            SerializeBase(obj, ObjectType.SECTION);
            Serializer.SerializeAttr(AttributeName.SECTION_Name, AttrValueType.eSTRING, obj.Name);
            Serializer.SerializeAttr(AttributeName.SECTION_GroupName, AttrValueType.eSTRING, obj.GroupName);
            Serializer.SerializeAttr(AttributeName.SECTION_Type, AttrValueType.eINT, obj.SectionType);
            Serializer.SerializeAttr(AttributeName.SECTION_SubType, AttrValueType.eSTRING, obj.SubType);
            Serializer.SerializeAttr(AttributeName.SECTION_Desc, AttrValueType.eSTRING, obj.Desc);
            Serializer.SerializeAttr(AttributeName.SECTION_Comment, AttrValueType.eSTRING, obj.Comment);
            Serializer.SerializeAttr(AttributeName.SECTION_Origin, AttrValueType.eSTRING, obj.Origin);
            Serializer.SerializeAttr(AttributeName.SECTION_Parameters, AttrValueType.eSTRING, obj.Parameters);
            Serializer.SerializeAttr(AttributeName.SECTION_ExportName, AttrValueType.eSTRING, obj.ExportName);
            Serializer.SerializeAttr(AttributeName.SECTION_MaterialID_For_Create, AttrValueType.eGUID, obj.Material);
            Serializer.SerializeAttr(AttributeName.SECTION_MaterialID_For_Property, AttrValueType.eGUID, obj.Material);
            // Objects owned by the section are emitted after it.
            SerializeBackRefs(obj);
        }

        /// <summary>
        /// Nothing is serialized ahead of this record: Section and Stiffeners are written as Guids
        /// only. Data goes out as a float array and the macro code enum is cast to int.
        /// </summary>
        public void Serialize(SectionMacro obj)
        {
            if (RedundancyCheck(obj)) return;
            SerializeBase(obj, ObjectType.SECTIONMACRO);
            Serializer.SerializeAttr(AttributeName.SECTIONMACRO_Data, AttrValueType.eFLOATARR, obj.Data, Unit.noUnit);
            Serializer.SerializeAttr(AttributeName.SECTIONMACRO_Macro, AttrValueType.eINT, (int)obj.SectionMacroCode, Unit.noUnit);
            Serializer.SerializeAttr(AttributeName.SECTIONMACRO_SectionID, AttrValueType.eGUID, obj.Section);
            Serializer.SerializeAttr(AttributeName.SECTIONMACRO_StiffenerIDs, AttrValueType.eGUIDARR, obj.Stiffeners);
        }

        /// <summary>
        /// Material, polygon and section are each serialized before the item. If the section is
        /// already being serialized higher up the call chain, RedundancyCheck returns at once for
        /// it, so the item still completes.
        /// </summary>
        public void Serialize(SectionItem obj)
        {
            if (RedundancyCheck(obj)) return;
            obj.Material?.Serialize(this);
            obj.Polygon?.Serialize(this);
            obj.Section?.Serialize(this);

            SerializeBase(obj, ObjectType.SECTIONITEM);
            Serializer.SerializeAttr(AttributeName.SECTIONITEM_MaterialID, AttrValueType.eGUID, obj.Material);
            Serializer.SerializeAttr(AttributeName.SECTIONITEM_PolygonID, AttrValueType.eGUID, obj.Polygon);
            Serializer.SerializeAttr(AttributeName.SECTIONITEM_SectionID, AttrValueType.eGUID, obj.Section);
        }

        /// <summary>
        /// The four plate collections are serialized, through the overload matching their element
        /// type, before the record itself; the same lists then reappear below as Guid arrays in the
        /// same order.
        /// </summary>
        public void Serialize(NorroRex.ModelObjects.Sections.SectionDesignParam_Steel obj)
        {
            if (RedundancyCheck(obj)) return;
            obj.Section?.Serialize(this);
            foreach (var a in obj.ShearY_PlateSegments)
                Serialize(a);
            foreach (var a in obj.ShearZ_PlateSegments)
                Serialize(a);
            foreach (var a in obj.TopFlangePlates)
                Serialize(a);
            foreach (var a in obj.BottomFlangePlates)
                Serialize(a);
            SerializeBase(obj, ObjectType.SECTIONDESIGNPARAM_STEEL);
            Serializer.SerializeAttr(AttributeName.SECTIONDESIGNPARAM_STEEL_SectionID, AttrValueType.eGUID, obj.Section);
            Serializer.SerializeAttr(AttributeName.SECTIONDESIGNPARAM_STEEL_DesignCode_Strength, AttrValueType.eINT, obj.DesignCode_Strength);
            Serializer.SerializeAttr(AttributeName.SECTIONDESIGNPARAM_STEEL_DesignCode_GlobalBuckling, AttrValueType.eINT, obj.DesignCode_GlobalBuckling);
            Serializer.SerializeAttr(AttributeName.SECTIONDESIGNPARAM_STEEL_DesignCode_LocalBuckling, AttrValueType.eINT, obj.DesignCode_LocalBuckling);
            Serializer.SerializeAttr(AttributeName.SECTIONDESIGNPARAM_STEEL_BucklingCurveX, AttrValueType.eINT, obj.BucklingCurveX);
            Serializer.SerializeAttr(AttributeName.SECTIONDESIGNPARAM_STEEL_BucklingCurveY, AttrValueType.eINT, obj.BucklingCurveY);
            Serializer.SerializeAttr(AttributeName.SECTIONDESIGNPARAM_STEEL_BucklingCurveZ, AttrValueType.eINT, obj.BucklingCurveZ);
            Serializer.SerializeAttr(AttributeName.SECTIONDESIGNPARAM_STEEL_BucklingCurveLTB, AttrValueType.eINT, obj.BucklingCurveLTB);
            Serializer.SerializeAttr(AttributeName.SECTIONDESIGNPARAM_STEEL_BucklingCurveLTB_Purlin, AttrValueType.eINT, obj.BucklingCurveLTB_Purlin);
            Serializer.SerializeAttr(AttributeName.SECTIONDESIGNPARAM_STEEL_LTB_CalcMode, AttrValueType.eINT, obj.LTB_CalcMode);
            Serializer.SerializeAttr(AttributeName.SECTIONDESIGNPARAM_STEEL_SectionType, AttrValueType.eINT, obj.SectionType);
            Serializer.SerializeAttr(AttributeName.SECTIONDESIGNPARAM_STEEL_SectionShape, AttrValueType.eINT, obj.SectionShape);
            Serializer.SerializeAttr(AttributeName.SECTIONDESIGNPARAM_STEEL_ShapingMethod, AttrValueType.eINT, obj.ShapingMethod);
            Serializer.SerializeAttr(AttributeName.SECTIONDESIGNPARAM_STEEL_ShearBucklingY_PlateSegmentIDs, AttrValueType.eGUIDARR, obj.ShearY_PlateSegments);
            Serializer.SerializeAttr(AttributeName.SECTIONDESIGNPARAM_STEEL_ShearBucklingZ_PlateSegmentIDs, AttrValueType.eGUIDARR, obj.ShearZ_PlateSegments);
            Serializer.SerializeAttr(AttributeName.SECTIONDESIGNPARAM_STEEL_TopFlangePlateIDs, AttrValueType.eGUIDARR, obj.TopFlangePlates);
            Serializer.SerializeAttr(AttributeName.SECTIONDESIGNPARAM_STEEL_BottomFlangePlateIDs, AttrValueType.eGUIDARR, obj.BottomFlangePlates);
            Serializer.SerializeAttr(AttributeName.SECTIONDESIGNPARAM_STEEL_Hd, AttrValueType.eFLOAT, obj.Hd, Unit.noUnit);
            Serializer.SerializeAttr(AttributeName.SECTIONDESIGNPARAM_ThicknessTolerance_Value, AttrValueType.eFLOAT, obj.ThicknessToleranceValue, Unit.noUnit);
            Serializer.SerializeAttr(AttributeName.SECTIONDESIGNPARAM_ThicknessTolerance_Enum, AttrValueType.eINT, obj.ThicknessToleranceType);
            Serializer.SerializeAttr(AttributeName.SECTIONDESIGNPARAM_STEEL_NumberOf90DegFoldings, AttrValueType.eFLOAT, obj.NumberOf90DegreeFoldings, Unit.noUnit);
        }

        /// <summary>
        /// Section, then every polygon, material and plate segment, are serialized before the draft
        /// record; the three lists are then referenced as Guid arrays. Drawing origin coordinates
        /// are doubles marked unitless.
        /// </summary>
        public void Serialize(SecDraft_Section obj)
        {
            if (RedundancyCheck(obj)) return;
            obj.Section?.Serialize(this);
            foreach (var a in obj.Polygons)
                Serialize(a);
            foreach (var a in obj.Materials)
                Serialize(a);
            foreach (var a in obj.PlateSegments)
                Serialize(a);
            SerializeBase(obj, ObjectType.SECDRAFT_SECTION);
            Serializer.SerializeAttr(AttributeName.SECDRAFT_SECTION_SectionID, AttrValueType.eGUID, obj.Section);
            Serializer.SerializeAttr(AttributeName.SECDRAFT_SECTION_Type, AttrValueType.eINT, obj.Type);
            Serializer.SerializeAttr(AttributeName.SECDRAFT_SECTION_PolygonIDs, AttrValueType.eGUIDARR, obj.Polygons);
            Serializer.SerializeAttr(AttributeName.SECDRAFT_SECTION_MaterialIDs, AttrValueType.eGUIDARR, obj.Materials);
            Serializer.SerializeAttr(AttributeName.SECDRAFT_SECTION_PlateSegmentIDs, AttrValueType.eGUIDARR, obj.PlateSegments);
            Serializer.SerializeAttr(AttributeName.SECDRAFT_SECTION_DrawingOrigo_X, AttrValueType.eDOUBLE, obj.DrawingOrigo_X, Unit.noUnit);
            Serializer.SerializeAttr(AttributeName.SECDRAFT_SECTION_DrawingOrigo_Y, AttrValueType.eDOUBLE, obj.DrawingOrigo_Y, Unit.noUnit);
            SerializeBackRefs(obj);
        }

        /// <summary>
        /// The edge is serialized first. Thickness is a unitless double and the buckling types go
        /// out as an enum array, the only eENUMARR in this class.
        /// </summary>
        public void Serialize(SecDraft_PlateSegment obj)
        {
            if (RedundancyCheck(obj)) return;
            obj.Edge?.Serialize(this);
            SerializeBase(obj, ObjectType.SECDRAFT_PLATE_SEGMENT);
            Serializer.SerializeAttr(AttributeName.SECDRAFT_PLATESEGMENT_EdgeID, AttrValueType.eGUID, obj.Edge);
            Serializer.SerializeAttr(AttributeName.SECDRAFT_PLATESEGMENT_Thickness, AttrValueType.eDOUBLE, obj.Thickness, Unit.noUnit);
            Serializer.SerializeAttr(AttributeName.SECDRAFT_PLATESEGMENT_Eccentricity, AttrValueType.eINT, obj.Eccentricty);
            Serializer.SerializeAttr(AttributeName.SECDRAFT_PLATESEGMENT_BucklingTypes, AttrValueType.eENUMARR, obj.BucklingTypes);
            SerializeBackRefs(obj);
        }

        /// <summary>
        /// Attributes only: the plate segment is referenced by Guid and not serialized from here.
        /// DistanceFrom is written as an int and Distance as a unitless float.
        /// </summary>
        public void Serialize(SecDraft_IntermediateStiffener obj)
        {
            if (RedundancyCheck(obj)) return;
            SerializeBase(obj, ObjectType.SECDRAFT_INTERMEDIATE_STIFFENER);
            Serializer.SerializeAttr(AttributeName.SECDRAFT_INTERMEDIATE_STIFFENER_Name, AttrValueType.eSTRING, obj.Name);
            Serializer.SerializeAttr(AttributeName.SECDRAFT_INTERMEDIATE_STIFFENER_PlateSegmentID, AttrValueType.eGUID, obj.PlateSegment);
            Serializer.SerializeAttr(AttributeName.SECDRAFT_INTERMEDIATE_STIFFENER_DistanceFromEnd, AttrValueType.eINT, obj.DistanceFrom);
            Serializer.SerializeAttr(AttributeName.SECDRAFT_INTERMEDIATE_STIFFENER_Distance, AttrValueType.eFLOAT, obj.Distance, Unit.noUnit);
            Serializer.SerializeAttr(AttributeName.SECDRAFT_INTERMEDIATE_STIFFENER_PlateSide, AttrValueType.eINT, obj.PlateSide);
            Serializer.SerializeAttr(AttributeName.SECDRAFT_INTERMEDIATE_STIFFENER_Type, AttrValueType.eINT, obj.Type);
            Serializer.SerializeAttr(AttributeName.SECDRAFT_INTERMEDIATE_STIFFENER_Diameter, AttrValueType.eFLOAT, obj.Diameter, Unit.noUnit);
            Serializer.SerializeAttr(AttributeName.SECDRAFT_INTERMEDIATE_STIFFENER_Length1, AttrValueType.eFLOAT, obj.Length1, Unit.noUnit);
            Serializer.SerializeAttr(AttributeName.SECDRAFT_INTERMEDIATE_STIFFENER_Height, AttrValueType.eFLOAT, obj.Height, Unit.noUnit);
            Serializer.SerializeAttr(AttributeName.SECDRAFT_INTERMEDIATE_STIFFENER_Alpha, AttrValueType.eFLOAT, obj.Alpha, Unit.noUnit);
            Serializer.SerializeAttr(AttributeName.SECDRAFT_INTERMEDIATE_STIFFENER_Radius, AttrValueType.eFLOAT, obj.Radius, Unit.noUnit);
            Serializer.SerializeAttr(AttributeName.SECDRAFT_INTERMEDIATE_STIFFENER_BucklingType, AttrValueType.eINT, obj.BucklingType);
        }

        /// <summary>
        /// Length, Radius and AngleDeg are written as float arrays. The plate segment and node are
        /// Guid references that are not serialized from here.
        /// </summary>
        public void Serialize(SecDraft_EdgeStiffener obj)
        {
            if (RedundancyCheck(obj)) return;
            SerializeBase(obj, ObjectType.SECDRAFT_EDGE_STIFFENER);
            Serializer.SerializeAttr(AttributeName.SECDRAFT_EDGE_STIFFENER_Name, AttrValueType.eSTRING, obj.Name);
            Serializer.SerializeAttr(AttributeName.SECDRAFT_EDGE_STIFFENER_PlateSegmentID, AttrValueType.eGUID, obj.PlateSegment);
            Serializer.SerializeAttr(AttributeName.SECDRAFT_EDGE_STIFFENER_BucklingType, AttrValueType.eINT, obj.BucklingType);
            Serializer.SerializeAttr(AttributeName.SECDRAFT_EDGE_STIFFENER_NodeID, AttrValueType.eGUID, obj.Node);
            Serializer.SerializeAttr(AttributeName.SECDRAFT_EDGE_STIFFENER_Length, AttrValueType.eFLOATARR, obj.Length, Unit.noUnit);
            Serializer.SerializeAttr(AttributeName.SECDRAFT_EDGE_STIFFENER_Radius, AttrValueType.eFLOATARR, obj.Radius, Unit.noUnit);
            Serializer.SerializeAttr(AttributeName.SECDRAFT_EDGE_STIFFENER_Angle, AttrValueType.eFLOATARR, obj.AngleDeg, Unit.noUnit);
            Serializer.SerializeAttr(AttributeName.SECDRAFT_EDGE_STIFFENER_Type, AttrValueType.eINT, obj.Type);
        }

        /// <summary>
        /// Refers to a draft, two plate-segment lists, a supported plate and a web plate, all by
        /// Guid only. TredMethod is written under the AutoCalculate attribute.
        /// </summary>
        public void Serialize(SecDraft_DesignStiffener obj)
        {
            if (RedundancyCheck(obj)) return;
            SerializeBase(obj, ObjectType.SECDRAFT_DESIGN_STIFFENER);
            Serializer.SerializeAttr(AttributeName.SECDRAFT_DESIGN_STIFFENER_SecDraftID, AttrValueType.eGUID, obj.SecDraft);
            Serializer.SerializeAttr(AttributeName.SECDRAFT_DESIGN_STIFFENER_Type, AttrValueType.eINT, obj.Type);
            Serializer.SerializeAttr(AttributeName.SECDRAFT_DESIGN_STIFFENER_PlateSegmentIDs1, AttrValueType.eGUIDARR, obj.PlateSegments1);
            Serializer.SerializeAttr(AttributeName.SECDRAFT_DESIGN_STIFFENER_PlateSegmentIDs2, AttrValueType.eGUIDARR, obj.PlateSegments2);
            Serializer.SerializeAttr(AttributeName.SECDRAFT_DESIGN_STIFFENER_SupportedPlateID, AttrValueType.eGUID, obj.SupportedPlate);
            Serializer.SerializeAttr(AttributeName.SECDRAFT_DESIGN_STIFFENER_WebPlateSegmentID, AttrValueType.eGUID, obj.WebPlate);
            Serializer.SerializeAttr(AttributeName.SECDRAFT_DESIGN_STIFFENER_Hw, AttrValueType.eFLOAT, obj.Hw, Unit.noUnit);
            Serializer.SerializeAttr(AttributeName.SECDRAFT_DESIGN_STIFFENER_AutoCalculate, AttrValueType.eINT, obj.TredMethod);
            Serializer.SerializeAttr(AttributeName.SECDRAFT_DESIGN_STIFFENER_SigmaCr_N, AttrValueType.eDOUBLE, obj.SigmaCr_N, Unit.noUnit);
            Serializer.SerializeAttr(AttributeName.SECDRAFT_DESIGN_STIFFENER_SigmaCr_M, AttrValueType.eDOUBLE, obj.SigmaCr_M, Unit.noUnit);
            Serializer.SerializeAttr(AttributeName.SECDRAFT_DESIGN_STIFFENER_K_N, AttrValueType.eDOUBLE, obj.K_N, Unit.noUnit);
            Serializer.SerializeAttr(AttributeName.SECDRAFT_DESIGN_STIFFENER_K_M, AttrValueType.eDOUBLE, obj.K_M, Unit.noUnit);
        }

        /// <summary>
        /// A web segment and a list of flange segments, both by Guid only, plus a unitless radius.
        /// </summary>
        public void Serialize(RolledConnection obj)
        {
            if (RedundancyCheck(obj)) return;
            SerializeBase(obj, ObjectType.SECDRAFT_ROLLED_CONNECTION);
            Serializer.SerializeAttr(AttributeName.SECDRAFT_ROLLED_CONNECTION_Radius, AttrValueType.eDOUBLE, obj.Radius, Unit.noUnit);
            Serializer.SerializeAttr(AttributeName.SECDRAFT_ROLLED_CONNECTION_WebPlateSegmentID, AttrValueType.eGUID, obj.Web);
            Serializer.SerializeAttr(AttributeName.SECDRAFT_ROLLED_CONNECTION_FlangePlateSegmentIDs, AttrValueType.eGUIDARR, obj.Flanges);
        }

        /// <summary>
        /// Seven values and seven matching types, indexed 0 to 6 in the order X, Y, Z, XX, YY, ZZ,
        /// W. The attribute names carry only the index, so this order fixes which property each
        /// slot holds.
        /// </summary>
        public void Serialize(Release obj)
        {
            if (RedundancyCheck(obj)) return;
            SerializeBase(obj, ObjectType.RELEASE);
            Serializer.SerializeAttr(AttributeName.RELEASE_Name, AttrValueType.eSTRING, obj.Name);
            Serializer.SerializeAttr(AttributeName.RELEASE_Value_0, AttrValueType.eFLOAT, obj.X, Unit.noUnit);
            Serializer.SerializeAttr(AttributeName.RELEASE_Value_1, AttrValueType.eFLOAT, obj.Y, Unit.noUnit);
            Serializer.SerializeAttr(AttributeName.RELEASE_Value_2, AttrValueType.eFLOAT, obj.Z, Unit.noUnit);
            Serializer.SerializeAttr(AttributeName.RELEASE_Value_3, AttrValueType.eFLOAT, obj.XX, Unit.noUnit);
            Serializer.SerializeAttr(AttributeName.RELEASE_Value_4, AttrValueType.eFLOAT, obj.YY, Unit.noUnit);
            Serializer.SerializeAttr(AttributeName.RELEASE_Value_5, AttrValueType.eFLOAT, obj.ZZ, Unit.noUnit);
            Serializer.SerializeAttr(AttributeName.RELEASE_Value_6, AttrValueType.eFLOAT, obj.W, Unit.noUnit);
            Serializer.SerializeAttr(AttributeName.RELEASE_Type_0, AttrValueType.eINT, obj.X_type);
            Serializer.SerializeAttr(AttributeName.RELEASE_Type_1, AttrValueType.eINT, obj.Y_type);
            Serializer.SerializeAttr(AttributeName.RELEASE_Type_2, AttrValueType.eINT, obj.Z_type);
            Serializer.SerializeAttr(AttributeName.RELEASE_Type_3, AttrValueType.eINT, obj.XX_type);
            Serializer.SerializeAttr(AttributeName.RELEASE_Type_4, AttrValueType.eINT, obj.YY_type);
            Serializer.SerializeAttr(AttributeName.RELEASE_Type_5, AttrValueType.eINT, obj.ZZ_type);
            Serializer.SerializeAttr(AttributeName.RELEASE_Type_6, AttrValueType.eINT, obj.W_type);
        }

        /// <summary>
        /// Same seven-slot layout as Release, preceded by the support type cast to int; the type
        /// properties go out under the DOF attribute names.
        /// </summary>
        public void Serialize(Support obj)
        {
            if (RedundancyCheck(obj)) return;
            SerializeBase(obj, ObjectType.SUPPORT);
            Serializer.SerializeAttr(AttributeName.SUPPORT_Name, AttrValueType.eSTRING, obj.Name);
            Serializer.SerializeAttr(AttributeName.SUPPORT_Type, AttrValueType.eINT, (int)obj.SupportType, Unit.noUnit);
            Serializer.SerializeAttr(AttributeName.SUPPORT_Value_0, AttrValueType.eFLOAT, obj.X, Unit.noUnit);
            Serializer.SerializeAttr(AttributeName.SUPPORT_Value_1, AttrValueType.eFLOAT, obj.Y, Unit.noUnit);
            Serializer.SerializeAttr(AttributeName.SUPPORT_Value_2, AttrValueType.eFLOAT, obj.Z, Unit.noUnit);
            Serializer.SerializeAttr(AttributeName.SUPPORT_Value_3, AttrValueType.eFLOAT, obj.XX, Unit.noUnit);
            Serializer.SerializeAttr(AttributeName.SUPPORT_Value_4, AttrValueType.eFLOAT, obj.YY, Unit.noUnit);
            Serializer.SerializeAttr(AttributeName.SUPPORT_Value_5, AttrValueType.eFLOAT, obj.ZZ, Unit.noUnit);
            Serializer.SerializeAttr(AttributeName.SUPPORT_Value_6, AttrValueType.eFLOAT, obj.W, Unit.noUnit);
            Serializer.SerializeAttr(AttributeName.SUPPORT_DOF_0, AttrValueType.eINT, obj.X_type);
            Serializer.SerializeAttr(AttributeName.SUPPORT_DOF_1, AttrValueType.eINT, obj.Y_type);
            Serializer.SerializeAttr(AttributeName.SUPPORT_DOF_2, AttrValueType.eINT, obj.Z_type);
            Serializer.SerializeAttr(AttributeName.SUPPORT_DOF_3, AttrValueType.eINT, obj.XX_type);
            Serializer.SerializeAttr(AttributeName.SUPPORT_DOF_4, AttrValueType.eINT, obj.YY_type);
            Serializer.SerializeAttr(AttributeName.SUPPORT_DOF_5, AttrValueType.eINT, obj.ZZ_type);
            Serializer.SerializeAttr(AttributeName.SUPPORT_DOF_6, AttrValueType.eINT, obj.W_type);
        }

        public void Serialize(SupportPoint obj)
        {
            // Edge, point, support, matrix and the structural object are all serialized before the
            // support point, so one support point can pull its structural object and that object's
            // own dependencies into the batch.
            if (RedundancyCheck(obj)) return;
            obj.Edge?.Serialize(this);
            obj.CSPoint?.Serialize(this);
            obj.Support?.Serialize(this);
            obj.CSMatrix?.Serialize(this);
            obj.StructuralObject?.Serialize(this);
            SerializeBase(obj, ObjectType.SUPPORT_POINT);
            Serializer.SerializeAttr(AttributeName.SUPPORT_POINT_MatrixID, AttrValueType.eGUID, obj.CSMatrix);
            Serializer.SerializeAttr(AttributeName.SUPPORT_POINT_Name, AttrValueType.eSTRING, obj.Name);
            Serializer.SerializeAttr(AttributeName.SUPPORT_POINT_SupportID, AttrValueType.eGUID, obj.Support);
            Serializer.SerializeAttr(AttributeName.SUPPORT_POINT_PointID, AttrValueType.eGUID, obj.CSPoint);
            Serializer.SerializeAttr(AttributeName.SUPPORT_POINT_EdgeID, AttrValueType.eGUID, obj.Edge);
            Serializer.SerializeAttr(AttributeName.SUPPORT_POINT_StructuralID, AttrValueType.eGUID, obj.StructuralObject);
            Serializer.SerializeAttr(AttributeName.SUPPORT_POINT_EccType, AttrValueType.eINT, obj.EccType);
            Serializer.SerializeAttr(AttributeName.SUPPORT_POINT_EccY, AttrValueType.eFLOAT, obj.EccY, Unit.noUnit);
            Serializer.SerializeAttr(AttributeName.SUPPORT_POINT_EccZ, AttrValueType.eFLOAT, obj.EccZ, Unit.noUnit);
            // DirectionType is cast to int explicitly here, while most other eINT enums in this
            // class are passed uncast.
            Serializer.SerializeAttr(AttributeName.SUPPORT_POINT_DirType, AttrValueType.eINT, (int)obj.DirectionType, Unit.noUnit);

        }

        public void Serialize(SupportEdge obj)
        {
            // Like SupportPoint without a point: edge, support, matrix and structural object
            // first, then the record.
            if (RedundancyCheck(obj)) return;
            obj.Edge?.Serialize(this);
            obj.Support?.Serialize(this);
            obj.CSMatrix?.Serialize(this);
            obj.StructuralObject?.Serialize(this);
            SerializeBase(obj, ObjectType.SUPPORT_EDGE);
            Serializer.SerializeAttr(AttributeName.SUPPORT_EDGE_MatrixID, AttrValueType.eGUID, obj.CSMatrix);
            Serializer.SerializeAttr(AttributeName.SUPPORT_EDGE_Name, AttrValueType.eSTRING, obj.Name);
            Serializer.SerializeAttr(AttributeName.SUPPORT_EDGE_SupportID, AttrValueType.eGUID, obj.Support);
            Serializer.SerializeAttr(AttributeName.SUPPORT_EDGE_EdgeID, AttrValueType.eGUID, obj.Edge);
            Serializer.SerializeAttr(AttributeName.SUPPORT_EDGE_StructuralID, AttrValueType.eGUID, obj.StructuralObject);
            Serializer.SerializeAttr(AttributeName.SUPPORT_EDGE_EccType, AttrValueType.eINT, obj.EccType);
            Serializer.SerializeAttr(AttributeName.SUPPORT_EDGE_EccY, AttrValueType.eFLOAT, obj.EccY, Unit.noUnit);
            Serializer.SerializeAttr(AttributeName.SUPPORT_EDGE_EccZ, AttrValueType.eFLOAT, obj.EccZ, Unit.noUnit);
            Serializer.SerializeAttr(AttributeName.SUPPORT_EDGE_DirType, AttrValueType.eINT, (int)obj.DirectionType, Unit.noUnit);
        }

        public void Serialize(SupportPlate obj)
        {
            // Plate, plane, polygon and support are serialized first; the plane is written under
            // SUPPORT_PLATE_MatrixID.
            if (RedundancyCheck(obj)) return;
            obj.Plate?.Serialize(this);
            obj.Plane?.Serialize(this);
            obj.Polygon?.Serialize(this);
            obj.Support?.Serialize(this);
            SerializeBase(obj, ObjectType.SUPPORT_PLATE);
            Serializer.SerializeAttr(AttributeName.SUPPORT_PLATE_MatrixID, AttrValueType.eGUID, obj.Plane);
            Serializer.SerializeAttr(AttributeName.SUPPORT_PLATE_Name, AttrValueType.eSTRING, obj.Name);
            Serializer.SerializeAttr(AttributeName.SUPPORT_PLATE_SupportID, AttrValueType.eGUID, obj.Support);
            Serializer.SerializeAttr(AttributeName.SUPPORT_PLATE_PlateID, AttrValueType.eGUID, obj.Plate);
            Serializer.SerializeAttr(AttributeName.SUPPORT_PLATE_PolygonID, AttrValueType.eGUID, obj.Polygon);
            Serializer.SerializeAttr(AttributeName.SUPPORT_PLATE_DirType, AttrValueType.eINT, (int)obj.DirectionType, Unit.noUnit);
        }

        public void Serialize(Link obj)
        {
            // Layered object whose release, linked objects, reference edges and coordinate system
            // are written as Guids only; none of them is serialized from here. InterfacePosition
            // is cast to double before writing.
            if (RedundancyCheck(obj)) return;
            SerializeLayeredBase(obj, ObjectType.LINK);
            Serializer.SerializeAttr(AttributeName.LINK_Name, AttrValueType.eSTRING, obj.Name);
            Serializer.SerializeAttr(AttributeName.LINK_LinkType, AttrValueType.eINT, obj.LinkType);
            Serializer.SerializeAttr(AttributeName.LINK_Rotation, AttrValueType.eDOUBLE, obj.RotationDeg, Unit.deg);
            Serializer.SerializeAttr(AttributeName.LINK_InterfacePos, AttrValueType.eDOUBLE, (double)obj.InterfacePosition, Unit.noUnit);
            Serializer.SerializeAttr(AttributeName.LINK_ReleaseID, AttrValueType.eGUID, obj.Release);
            Serializer.SerializeAttr(AttributeName.LINK_LinkA, AttrValueType.eGUID, obj.LinkA);
            Serializer.SerializeAttr(AttributeName.LINK_LinkB, AttrValueType.eGUID, obj.LinkB);
            Serializer.SerializeAttr(AttributeName.LINK_LinkARefEdge, AttrValueType.eGUID, obj.LinkARefEdge);
            Serializer.SerializeAttr(AttributeName.LINK_LinkBRefEdge, AttrValueType.eGUID, obj.LinkBRefEdge);
            Serializer.SerializeAttr(AttributeName.LINK_MatrixID, AttrValueType.eGUID, obj.LocalCoordSys);
        }

        //Loads

        public void Serialize(LoadGroupData obj)
        {
            // Four combination factors as unitless doubles plus integer flags; the earthquake
            // effect is a Guid reference only.
            if (RedundancyCheck(obj)) return;
            SerializeBase(obj, ObjectType.LOADGROUP);
            Serializer.SerializeAttr(AttributeName.LOADGROUP_Name, AttrValueType.eSTRING, obj.Name);
            Serializer.SerializeAttr(AttributeName.LOADGROUP_LoadGroupType, AttrValueType.eINT, obj.LoadGroupType);
            Serializer.SerializeAttr(AttributeName.LOADGROUP_Factor_0, AttrValueType.eDOUBLE, obj.Factor0, Unit.noUnit);
            Serializer.SerializeAttr(AttributeName.LOADGROUP_Factor_1, AttrValueType.eDOUBLE, obj.Factor1, Unit.noUnit);
            Serializer.SerializeAttr(AttributeName.LOADGROUP_Factor_2, AttrValueType.eDOUBLE, obj.Factor2, Unit.noUnit);
            Serializer.SerializeAttr(AttributeName.LOADGROUP_Factor_3, AttrValueType.eDOUBLE, obj.Factor3, Unit.noUnit);
            Serializer.SerializeAttr(AttributeName.LOADGROUP_CombinableAccidental, AttrValueType.eINT, obj.CombinableAccidental);
            Serializer.SerializeAttr(AttributeName.LOADGROUP_CombinableCases, AttrValueType.eINT, obj.CombinableCases);
            Serializer.SerializeAttr(AttributeName.LOADGROUP_LiveLoadLimit, AttrValueType.eINT, obj.LiveLoadLimit);
            Serializer.SerializeAttr(AttributeName.LOADGROUP_FloodZone, AttrValueType.eINT, obj.FloodZone);
            Serializer.SerializeAttr(AttributeName.LOADGROUP_EQ_Type, AttrValueType.eINT, obj.EQ_Type);
            Serializer.SerializeAttr(AttributeName.LOADGROUP_EQ_EffectID, AttrValueType.eGUID, obj.EQ_Effect);
            Serializer.SerializeAttr(AttributeName.LOADGROUP_Fire_Expansion, AttrValueType.eINT, obj.Fire_Expansion);
            Serializer.SerializeAttr(AttributeName.LOADGROUP_Fire_CombinationFacQ1, AttrValueType.eINT, obj.FireCombinationFacQ1);
        }
        public void Serialize(LoadCase obj)
        {
            // StyleID comes straight after the common head, an attribute name shared with Layer
            // and MassCase. The style and load group are referenced, not serialized.
            if (RedundancyCheck(obj)) return;
            SerializeBase(obj, ObjectType.LOADCASE);
            Serializer.SerializeAttr(AttributeName.StyleID, AttrValueType.eGUID, obj.Style);
            Serializer.SerializeAttr(AttributeName.LOADCASE_Name, AttrValueType.eSTRING, obj.Name);
            Serializer.SerializeAttr(AttributeName.LOADCASE_LoadGroupID, AttrValueType.eGUID, obj.LoadGroup);
            Serializer.SerializeAttr(AttributeName.LOADCASE_ConvertToMass, AttrValueType.eINT, obj.ConvertToMass);
            Serializer.SerializeAttr(AttributeName.LOADCASE_CanBeFavourable, AttrValueType.eINT, obj.CanBeFavourable);
            Serializer.SerializeAttr(AttributeName.LOADCASE_NotMainInTransientCmb, AttrValueType.eINT, obj.NotMainInTransientComb);
            Serializer.SerializeAttr(AttributeName.LOADCASE_NotMainInAccidentalCmb, AttrValueType.eINT, obj.NotMainInAccidentalComb);
            Serializer.SerializeAttr(AttributeName.LOADCASE_Direction, AttrValueType.eINT, obj.Direction);
            Serializer.SerializeAttr(AttributeName.LOADCASE_Calculate, AttrValueType.eINT, obj.Calculate);
        }
        public void Serialize(NodeLoad obj)
        {
            // Forces in kN, moments in kNm and eccentricities in mm; the multiplier is unitless.
            // Coordinate system, structural object, load case, point and edge are Guid references
            // only.
            if (RedundancyCheck(obj)) return;
            SerializeBase(obj, ObjectType.NODEFORCE);
            Serializer.SerializeAttr(AttributeName.NODEFORCE_Name, AttrValueType.eSTRING, obj.Name);
            Serializer.SerializeAttr(AttributeName.NODEFORCE_MatrixID, AttrValueType.eGUID, obj.LocalCoordSys);
            Serializer.SerializeAttr(AttributeName.NODEFORCE_ForceOnID, AttrValueType.eGUID, obj.StructuralObject);
            Serializer.SerializeAttr(AttributeName.NODEFORCE_LoadCaseID, AttrValueType.eGUID, obj.LoadCase);
            Serializer.SerializeAttr(AttributeName.NODEFORCE_PointID, AttrValueType.eGUID, obj.Point);
            Serializer.SerializeAttr(AttributeName.NODEFORCE_EdgeID, AttrValueType.eGUID, obj.Edge);
            Serializer.SerializeAttr(AttributeName.NODEFORCE_DirType, AttrValueType.eINT, obj.DirectionType);
            Serializer.SerializeAttr(AttributeName.NODEFORCE_X, AttrValueType.eDOUBLE, obj.X, Unit.kN);
            Serializer.SerializeAttr(AttributeName.NODEFORCE_Y, AttrValueType.eDOUBLE, obj.Y, Unit.kN);
            Serializer.SerializeAttr(AttributeName.NODEFORCE_Z, AttrValueType.eDOUBLE, obj.Z, Unit.kN);
            Serializer.SerializeAttr(AttributeName.NODEFORCE_Mx, AttrValueType.eDOUBLE, obj.Mx, Unit.kNm);
            Serializer.SerializeAttr(AttributeName.NODEFORCE_My, AttrValueType.eDOUBLE, obj.My, Unit.kNm);
            Serializer.SerializeAttr(AttributeName.NODEFORCE_Mz, AttrValueType.eDOUBLE, obj.Mz, Unit.kNm);
            Serializer.SerializeAttr(AttributeName.NODEFORCE_MulFac, AttrValueType.eDOUBLE, obj.Multiplier, Unit.noUnit);
            Serializer.SerializeAttr(AttributeName.NODEFORCE_EccType, AttrValueType.eINT, obj.EccType);
            Serializer.SerializeAttr(AttributeName.NODEFORCE_EccY, AttrValueType.eDOUBLE, obj.EccY, Unit.mm);
            Serializer.SerializeAttr(AttributeName.NODEFORCE_EccZ, AttrValueType.eDOUBLE, obj.EccZ, Unit.mm);
        }
        public void Serialize(LineLoad obj)
        {
            // Start values X1, Y1, Z1 and end values X2, Y2, Z2 are in kN/m. Each End and Pos pair
            // is written as an int and a unitless double.
            if (RedundancyCheck(obj)) return;
            SerializeBase(obj, ObjectType.MEMBERFORCE);
            Serializer.SerializeAttr(AttributeName.MEMBERFORCE_Name, AttrValueType.eSTRING, obj.Name);
            Serializer.SerializeAttr(AttributeName.MEMBERFORCE_MatrixID, AttrValueType.eGUID, obj.LocalCoordSys);
            Serializer.SerializeAttr(AttributeName.MEMBERFORCE_ForceOnID, AttrValueType.eGUID, obj.StructuralObject);
            Serializer.SerializeAttr(AttributeName.MEMBERFORCE_LoadCaseID, AttrValueType.eGUID, obj.LoadCase);
            Serializer.SerializeAttr(AttributeName.MEMBERFORCE_EdgeID, AttrValueType.eGUID, obj.Edge);
            Serializer.SerializeAttr(AttributeName.MEMBERFORCE_DirType, AttrValueType.eINT, obj.DirectionType);
            Serializer.SerializeAttr(AttributeName.MEMBERFORCE_X1, AttrValueType.eDOUBLE, obj.X1, Unit.kN_over_m);
            Serializer.SerializeAttr(AttributeName.MEMBERFORCE_Y1, AttrValueType.eDOUBLE, obj.Y1, Unit.kN_over_m);
            Serializer.SerializeAttr(AttributeName.MEMBERFORCE_Z1, AttrValueType.eDOUBLE, obj.Z1, Unit.kN_over_m);
            Serializer.SerializeAttr(AttributeName.MEMBERFORCE_X2, AttrValueType.eDOUBLE, obj.X2, Unit.kN_over_m);
            Serializer.SerializeAttr(AttributeName.MEMBERFORCE_Y2, AttrValueType.eDOUBLE, obj.Y2, Unit.kN_over_m);
            Serializer.SerializeAttr(AttributeName.MEMBERFORCE_Z2, AttrValueType.eDOUBLE, obj.Z2, Unit.kN_over_m);
            Serializer.SerializeAttr(AttributeName.MEMBERFORCE_MulFac, AttrValueType.eDOUBLE, obj.Multiplier, Unit.noUnit);
            Serializer.SerializeAttr(AttributeName.MEMBERFORCE_End1, AttrValueType.eINT, obj.End1);
            Serializer.SerializeAttr(AttributeName.MEMBERFORCE_Pos1, AttrValueType.eDOUBLE, obj.Pos1, Unit.noUnit);
            Serializer.SerializeAttr(AttributeName.MEMBERFORCE_End2, AttrValueType.eINT, obj.End2);
            Serializer.SerializeAttr(AttributeName.MEMBERFORCE_Pos2, AttrValueType.eDOUBLE, obj.Pos2, Unit.noUnit);
            Serializer.SerializeAttr(AttributeName.MEMBERFORCE_EccType, AttrValueType.eINT, obj.EccType);
            Serializer.SerializeAttr(AttributeName.MEMBERFORCE_EccY, AttrValueType.eDOUBLE, obj.EccY, Unit.mm);
            Serializer.SerializeAttr(AttributeName.MEMBERFORCE_EccZ, AttrValueType.eDOUBLE, obj.EccZ, Unit.mm);
        }

        public void Serialize(LoadTransferSurface obj)
        {
            // Polygon and beams are referenced by Guid only; the beam definition type is cast to
            // int.
            if (RedundancyCheck(obj)) return;
            SerializeBase(obj, ObjectType.LOADTRANSFERSURFACE);
            Serializer.SerializeAttr(AttributeName.LOADTRANSSURF_Name, AttrValueType.eSTRING, obj.Name);
            Serializer.SerializeAttr(AttributeName.LOADTRANSSURF_PolygonID, AttrValueType.eGUID, obj.Polygon);
            Serializer.SerializeAttr(AttributeName.LOADTRANSSURF_BeamDefType, AttrValueType.eINT, (int)obj.BeamDefType, Unit.noUnit);
            Serializer.SerializeAttr(AttributeName.LOADTRANSSURF_BeamIDs, AttrValueType.eGUIDARR, obj.Beams);
            Serializer.SerializeAttr(AttributeName.LOADTRANSSURF_DistribMethod, AttrValueType.eINT, obj.DistributionMethod);
            Serializer.SerializeAttr(AttributeName.LOADTRANSSURF_DisMethodParam, AttrValueType.eINT, obj.DistMethodFlags);
            Serializer.SerializeAttr(AttributeName.LOADTRANSSURF_LoadEccZ, AttrValueType.eDOUBLE, obj.LoadEccZ, Unit.noUnit);
        }

        public void Serialize(SurfaceLoad obj)
        {
            // Only UniformSurfaceLoad and LinearSurfaceLoad are written. The subtype decides the
            // PLATEFORCE_Type value, and both subtypes share one attribute layout in which the
            // other subtype's fields are filled with defaults.
            if (RedundancyCheck(obj)) return;
            SurfaceLoad.DeserializationProxy.SurfaceLoadType type;
            switch (obj)
            {
                case UniformSurfaceLoad _:
                    type = SurfaceLoad.DeserializationProxy.SurfaceLoadType.Uniform;
                    break;
                case LinearSurfaceLoad _:
                    type = SurfaceLoad.DeserializationProxy.SurfaceLoadType.Linear;
                    break;
                // Any other surface load type returns here after RedundancyCheck has already
                // buffered it, so it produces no attributes and later visits skip it too.
                default:
                    return;//should not be here!
            }

            SerializeBase(obj, ObjectType.PLATEFORCE);
            Serializer.SerializeAttr(AttributeName.PLATEFORCE_Type, AttrValueType.eINT, type);
            Serializer.SerializeAttr(AttributeName.PLATEFORCE_Name, AttrValueType.eSTRING, obj.Name);
            Serializer.SerializeAttr(AttributeName.PLATEFORCE_MatrixID, AttrValueType.eGUID, obj.LocalCoordSys);
            Serializer.SerializeAttr(AttributeName.PLATEFORCE_ForceOnID, AttrValueType.eGUID, obj.LoadBearingObject);
            Serializer.SerializeAttr(AttributeName.PLATEFORCE_LoadCaseID, AttrValueType.eGUID, obj.LoadCase);
            Serializer.SerializeAttr(AttributeName.PLATEFORCE_PolygonID, AttrValueType.eGUID, obj.Polygon);
            Serializer.SerializeAttr(AttributeName.PLATEFORCE_DirType, AttrValueType.eINT, obj.DirectionType);
            Serializer.SerializeAttr(AttributeName.PLATEFORCE_MulFac, AttrValueType.eDOUBLE, obj.Multiplier, Unit.noUnit);
            // Example: for a UniformSurfaceLoad the three Load values are written as 0, the three
            // point references as null, and LinearDistr and LinearLoadAxis fall back to LinearX
            // and X. For a LinearSurfaceLoad, X, Y and Z are written as 0.
            Serializer.SerializeAttr(AttributeName.PLATEFORCE_X, AttrValueType.eDOUBLE, (obj as UniformSurfaceLoad)?.X ?? 0, Unit.kN_over_m2);
            Serializer.SerializeAttr(AttributeName.PLATEFORCE_Y, AttrValueType.eDOUBLE, (obj as UniformSurfaceLoad)?.Y ?? 0, Unit.kN_over_m2);
            Serializer.SerializeAttr(AttributeName.PLATEFORCE_Z, AttrValueType.eDOUBLE, (obj as UniformSurfaceLoad)?.Z ?? 0, Unit.kN_over_m2);
            Serializer.SerializeAttr(AttributeName.PLATEFORCE_Load1, AttrValueType.eDOUBLE, (obj as LinearSurfaceLoad)?.Load1 ?? 0, Unit.kN_over_m2);
            Serializer.SerializeAttr(AttributeName.PLATEFORCE_Load2, AttrValueType.eDOUBLE, (obj as LinearSurfaceLoad)?.Load2 ?? 0, Unit.kN_over_m2);
            Serializer.SerializeAttr(AttributeName.PLATEFORCE_Load3, AttrValueType.eDOUBLE, (obj as LinearSurfaceLoad)?.Load3 ?? 0, Unit.kN_over_m2);
            Serializer.SerializeAttr(AttributeName.PLATEFORCE_PointID1, AttrValueType.eGUID, (obj as LinearSurfaceLoad)?.CSPoint1);
            Serializer.SerializeAttr(AttributeName.PLATEFORCE_PointID2, AttrValueType.eGUID, (obj as LinearSurfaceLoad)?.CSPoint2);
            Serializer.SerializeAttr(AttributeName.PLATEFORCE_PointID3, AttrValueType.eGUID, (obj as LinearSurfaceLoad)?.CSPoint3);
            Serializer.SerializeAttr(AttributeName.PLATEFORCE_LinearDistr, AttrValueType.eINT, (obj as LinearSurfaceLoad)?.Distribution ?? eLinearityDirection.LinearX);
            Serializer.SerializeAttr(AttributeName.PLATEFORCE_LinearLoadAxis, AttrValueType.eINT, (obj as LinearSurfaceLoad)?.LoadDirection ?? eAxis.X);
        }
        /// <summary>
        /// Items go out as a Guid array and are not serialized from here.
        /// </summary>
        public void Serialize(RigidBody obj)
        {
            if (RedundancyCheck(obj)) return;
            SerializeBase(obj, ObjectType.STRUCTURAL_RIGIDBODY);
            Serializer.SerializeAttr(AttributeName.STRUCTURAL_RIGIDBODY_Name, AttrValueType.eSTRING, obj.Name);
            Serializer.SerializeAttr(AttributeName.STRUCTURAL_RIGIDBODY_Items, AttrValueType.eGUIDARR, obj.Items);
        }

        /// <summary>
        /// Refers to its load transfer surface by Guid only.
        /// </summary>
        public void Serialize(ModelObjects.Structural.Diaphragm obj)
        {
            if (RedundancyCheck(obj)) return;
            SerializeBase(obj, ObjectType.STRUCTURAL_DIAPHRAGM);
            Serializer.SerializeAttr(AttributeName.Structural_DIAPHRAGM_Name, AttrValueType.eSTRING, obj.Name);
            Serializer.SerializeAttr(AttributeName.Structural_DIAPHRAGM_LTSID, AttrValueType.eGUID, obj.LoadTransferSurface);
        }

        /// <summary>
        /// Mostly eINT values, two of which are counts marked unitless; AnalysisResultsID is a
        /// Guid. Owned objects follow through SerializeBackRefs.
        /// </summary>
        public void Serialize(LoadCombination obj)
        {
            if (RedundancyCheck(obj)) return;
            SerializeBase(obj, ObjectType.LOADCOMBINATION);
            Serializer.SerializeAttr(AttributeName.LOADCOMBINATION_Name, AttrValueType.eSTRING, obj.Name);
            Serializer.SerializeAttr(AttributeName.LOADCOMBINATION_Type, AttrValueType.eINT, obj.Type);
            Serializer.SerializeAttr(AttributeName.LOADCOMBINATION_Generated, AttrValueType.eINT, obj.Generated);
            Serializer.SerializeAttr(AttributeName.LOADCOMBINATION_Calculate, AttrValueType.eINT, obj.Calculate);
            Serializer.SerializeAttr(AttributeName.LOADCOMBINATION_FirstOrder, AttrValueType.eINT, obj.FirstOrder);
            Serializer.SerializeAttr(AttributeName.LOADCOMBINATION_SecondOrder, AttrValueType.eINT, obj.SecondOrder);
            Serializer.SerializeAttr(AttributeName.LOADCOMBINATION_Stability, AttrValueType.eINT, obj.Stability);
            Serializer.SerializeAttr(AttributeName.LOADCOMBINATION_EigenValue, AttrValueType.eINT, obj.EigenValue);
            Serializer.SerializeAttr(AttributeName.LOADCOMBINATION_DynamicEigenValue, AttrValueType.eINT, obj.DynamicEigenValue);
            Serializer.SerializeAttr(AttributeName.LOADCOMBINATION_BucklingSensitivity, AttrValueType.eINT, obj.BucklingSensitivity);
            Serializer.SerializeAttr(AttributeName.LOADCOMBINATION_ImperfectionSensitivity, AttrValueType.eINT, obj.ImperfectionSensitivity);
            Serializer.SerializeAttr(AttributeName.LOADCOMBINATION_EigenValueNum, AttrValueType.eINT, obj.EigenValueNum, Unit.noUnit);
            Serializer.SerializeAttr(AttributeName.LOADCOMBINATION_DynamicEigenValueNum, AttrValueType.eINT, obj.DynamicEigenValueNum, Unit.noUnit);
            Serializer.SerializeAttr(AttributeName.LOADCOMBINATION_ConStiffness, AttrValueType.eINT, obj.ConStiffness);
            Serializer.SerializeAttr(AttributeName.LOADCOMBINATION_ConSjIniOrSjSd, AttrValueType.eINT, obj.ConSjIniOrSjSd);
            Serializer.SerializeAttr(AttributeName.LOADCOMBINATION_BucklingInx, AttrValueType.eINT, obj.BucklingInx, Unit.noUnit);
            Serializer.SerializeAttr(AttributeName.LOADCOMBINATION_GeneratedEQRes, AttrValueType.eINT, obj.GeneratedEQRes);
            Serializer.SerializeAttr(AttributeName.LOADCOMBINATION_NotionalLoad, AttrValueType.eINT, obj.NotionalLoad);
            Serializer.SerializeAttr(AttributeName.LOADCOMBINATION_NotionalLoadDir, AttrValueType.eINT, obj.NotionalLoadDir);
            Serializer.SerializeAttr(AttributeName.LOADCOMBINATION_AnalysisResultsID, AttrValueType.eGUID, obj.AnalysisResultsID);
            Serializer.SerializeAttr(AttributeName.LOADCOMBINATION_OperationalLevel, AttrValueType.eINT, obj.OperationalLevel);
            Serializer.SerializeAttr(AttributeName.LOADCOMBINATION_UseEffectiveSectionProperties, AttrValueType.eINT, obj.UseEffectiveSectionProperties);
            SerializeBackRefs(obj);
        }

        /// <summary>
        /// Links a load case to a combination with a double modifier; neither side is serialized
        /// from here.
        /// </summary>
        public void Serialize(LoadCombItem obj)
        {
            if (RedundancyCheck(obj)) return;
            SerializeBase(obj, ObjectType.LOADCOMB_ITEM);
            Serializer.SerializeAttr(AttributeName.LOADCOMBITEM_LoadCaseID, AttrValueType.eGUID, obj.LoadCase);
            Serializer.SerializeAttr(AttributeName.LOADCOMBITEM_LoadCombID, AttrValueType.eGUID, obj.LoadCombination);
            Serializer.SerializeAttr(AttributeName.LOADCOMBITEM_Modifier, AttrValueType.eDOUBLE, obj.Modifier, Unit.noUnit);
        }

        public void Serialize(StructuralGroup obj)
        {
            if (RedundancyCheck(obj)) return;
            SerializeBase(obj, ObjectType.STRUCTURAL_GROUP);
            Serializer.SerializeAttr(AttributeName.STRUCTURAL_GROUP_Name, AttrValueType.eSTRING, obj.Name);
        }

        /// <summary>
        /// Three global axis values written as eINT.
        /// </summary>
        public void Serialize(MassDirection obj)
        {
            if (RedundancyCheck(obj)) return;
            SerializeBase(obj, ObjectType.MASSDIRECTION);
            Serializer.SerializeAttr(AttributeName.MASSDIRECTION_GlobalX, AttrValueType.eINT, obj.GlobalX);
            Serializer.SerializeAttr(AttributeName.MASSDIRECTION_GlobalY, AttrValueType.eINT, obj.GlobalY);
            Serializer.SerializeAttr(AttributeName.MASSDIRECTION_GlobalZ, AttrValueType.eINT, obj.GlobalZ);
        }

        public void Serialize(MassGroup obj)
        {
            if (RedundancyCheck(obj)) return;
            SerializeBase(obj, ObjectType.MASSGROUP);
            Serializer.SerializeAttr(AttributeName.MASSGROUP_Name, AttrValueType.eSTRING, obj.Name);
            Serializer.SerializeAttr(AttributeName.MASSGROUP_MassGroupType, AttrValueType.eINT, obj.MassGroupType);
        }

        /// <summary>
        /// Mass group, both mass directions and the style are Guid references only, with StyleID
        /// last.
        /// </summary>
        public void Serialize(MassCase obj)
        {
            if (RedundancyCheck(obj)) return;
            SerializeBase(obj, ObjectType.MASSCASE);
            Serializer.SerializeAttr(AttributeName.MASSCASE_MassGroupID, AttrValueType.eGUID, obj.MassGroup);
            Serializer.SerializeAttr(AttributeName.MASSCASE_Name, AttrValueType.eSTRING, obj.Name);
            Serializer.SerializeAttr(AttributeName.MASSCASE_Seismic_MassDirectionID, AttrValueType.eGUID, obj.SeismicMassDirection);
            Serializer.SerializeAttr(AttributeName.MASSCASE_Vibration_MassDirectionID, AttrValueType.eGUID, obj.VibrationMassDirection);
            Serializer.SerializeAttr(AttributeName.StyleID, AttrValueType.eGUID, obj.Style);
        }

        public void Serialize(MassCombination obj)
        {
            if (RedundancyCheck(obj)) return;
            SerializeBase(obj, ObjectType.MASSCOMBINATION);
            Serializer.SerializeAttr(AttributeName.MASSCOMBINATION_Name, AttrValueType.eSTRING, obj.Name);
        }


        public void Serialize(MassCombItem obj)
        {
            if (RedundancyCheck(obj)) return;
            SerializeBase(obj, ObjectType.MASSCOMB_ITEM);
            Serializer.SerializeAttr(AttributeName.MASSCOMBITEM_MassCaseID, AttrValueType.eGUID, obj.MassCase);
            Serializer.SerializeAttr(AttributeName.MASSCOMBITEM_MassCombID, AttrValueType.eGUID, obj.MassCombination);
            // The mass modifier is written as a float, while LoadCombItem uses a double.
            Serializer.SerializeAttr(AttributeName.MASSCOMBITEM_Modifier, AttrValueType.eFLOAT, obj.Modifier, Unit.noUnit);
        }


        /// <summary>
        /// Dimensions are floats in mm. Placement is written under HAUNCHED_MEMBER_Type while Type
        /// goes under SecType. The beam and section are referenced only.
        /// </summary>
        public void Serialize(HaunchedMember obj)
        {
            if (RedundancyCheck(obj)) return;
            SerializeBase(obj, ObjectType.HAUNCHED_MEMBER);
            Serializer.SerializeAttr(AttributeName.HAUNCHED_MEMBER_Name, AttrValueType.eSTRING, obj.Name);
            Serializer.SerializeAttr(AttributeName.HAUNCHED_MEMBER_OnMemberID, AttrValueType.eGUID, obj.Beam);
            Serializer.SerializeAttr(AttributeName.HAUNCHED_MEMBER_Hstart, AttrValueType.eFLOAT, obj.HeightStart, Unit.mm);
            Serializer.SerializeAttr(AttributeName.HAUNCHED_MEMBER_Hend, AttrValueType.eFLOAT, obj.HeightEnd, Unit.mm);
            Serializer.SerializeAttr(AttributeName.HAUNCHED_MEMBER_SecType, AttrValueType.eINT, obj.Type);
            Serializer.SerializeAttr(AttributeName.HAUNCHED_MEMBER_SectionID, AttrValueType.eGUID, obj.Section);
            Serializer.SerializeAttr(AttributeName.HAUNCHED_MEMBER_Tw, AttrValueType.eFLOAT, obj.Tw, Unit.mm);
            Serializer.SerializeAttr(AttributeName.HAUNCHED_MEMBER_Tf, AttrValueType.eFLOAT, obj.Tf, Unit.mm);
            Serializer.SerializeAttr(AttributeName.HAUNCHED_MEMBER_B, AttrValueType.eFLOAT, obj.B, Unit.mm);
            Serializer.SerializeAttr(AttributeName.HAUNCHED_MEMBER_L, AttrValueType.eFLOAT, obj.L, Unit.mm);
            Serializer.SerializeAttr(AttributeName.HAUNCHED_MEMBER_Type, AttrValueType.eINT, obj.Placement);
            Serializer.SerializeAttr(AttributeName.HAUNCHED_MEMBER_Reverse, AttrValueType.eINT, obj.Reverse);
            Serializer.SerializeAttr(AttributeName.HAUNCHED_MEMBER_StartX, AttrValueType.eFLOAT, obj.Start, Unit.mm);
            Serializer.SerializeAttr(AttributeName.HAUNCHED_MEMBER_StartXd, AttrValueType.eFLOAT, obj.StartDelta, Unit.mm);
            Serializer.SerializeAttr(AttributeName.HAUNCHED_MEMBER_OnBeamEnd, AttrValueType.eINT, obj.OnBeamEnd);
        }


        /// <summary>
        /// Writes the schema text, with metadata about the current batch, to stream. It must run
        /// before WriteBinaryData, because the beam count and results flag come from
        /// bufferedObjects, which WriteBinaryData clears.
        /// </summary>
        public void WriteSchema(Stream stream, bool prefixSize = false)
        {
            // The constructor normally builds the parser already. If PrepareSchema runs here, it
            // also clears bufferedObjects and installs a new binary writer.
            if (schemaParser == null) PrepareSchema();

            // Example: a batch with three Beam objects and one IResult gives numOfBeams 3 and
            // resultsPresent true; an empty batch gives 0 and false.
            var numOfBeams = bufferedObjects?.Where(kv => kv.Value is Beam)?.Count() ?? 0;
            var resultsPresent = bufferedObjects?.Where(kv => kv.Value is IResult)?.Any() ?? false;
            // CSDBSchema.AddMetaData receives the static schema text, the beam count and the
            // results flag. schemaBuffer itself is not reassigned, so every call starts from the
            // same base text.
            var serialized = CSDBSchema.AddMetaData(schemaBuffer, numOfBeams, resultsPresent);

            // The text is encoded into memory first so its byte length is known before anything
            // reaches stream.
            using (MemoryStream buffer = new MemoryStream())
            {
                // leaveOpen true keeps the MemoryStream usable after the writer is disposed. If
                // ElroFenFile.Encoding has a preamble, StreamWriter puts it at the start of the
                // buffer and it counts toward the length.
                using (StreamWriter schemaWriter = new StreamWriter(buffer, ElroFenFile.Encoding, 1024, true))
                {
                    schemaWriter.Write(serialized);
                    schemaWriter.Flush();
                }
                // Rewinds so CopyTo reads from the first byte.
                buffer.Position = 0;
                // With prefixSize, the byte length goes first as a 64-bit integer, since
                // MemoryStream.Length is a long, in BinaryWriter's little-endian format; leaveOpen
                // true keeps the caller's stream open.
                if (prefixSize)
                    using (BinaryWriter bw = new BinaryWriter(stream, ElroFenFile.Encoding, true))
                        bw.Write(buffer.Length);
                // Copies the whole buffer in one chunk, the buffer length doubling as CopyTo's
                // buffer size.
                buffer.CopyTo(stream, (int)buffer.Length);
            }
        }

        /// <summary>
        /// Builds the schema by serializing one throwaway instance of every concrete CSModelObject
        /// type into a CSDBSchemaParser. The parser must be the writer during the scan so
        /// SerializeBase bypasses the owner check, and afterwards a binary writer is restored and
        /// the buffer emptied.
        /// </summary>
        private void PrepareSchema()
        {
            // The instance writer and the static field point at the same new parser for the
            // duration of the scan.
            serializer = schemaParser = new CSDBSchemaParser();

            string definedIn = typeof(CSModelObject).Assembly.GetName().Name;//used as a test for an assembly references the other


            foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
            {
                // Only assemblies that are the model assembly or reference it by name are scanned,
                // since only those can declare CSModelObject subclasses.
                if (!(a.GetName().Name == definedIn || a.GetReferencedAssemblies().Any(x => x.Name == definedIn)))
                    continue;
                foreach (var z in a.GetTypes())
                {
                    // Looks up a parameterless instance constructor, public or not, for every
                    // type, though only the result for concrete CSModelObject subclasses is used.
                    ConstructorInfo ctor = z.GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, new Type[] { }, null);
                    if (typeof(CSModelObject).IsAssignableFrom(z) && !z.IsAbstract)
                    {
                        // A concrete subclass without such a constructor aborts the whole scan
                        // with an Exception naming the type, and with it the constructor of this
                        // serializer.
                        if (ctor != null)
                        {
                            // Invoking through ConstructorInfo works even for a private
                            // constructor. The instance's Serialize then runs it through the
                            // matching overload, which feeds its attribute layout to the parser
                            // and may recurse into referenced objects as usual.
                            CSModelObject fake = (CSModelObject)ctor.Invoke(null);
                            fake.Serialize(this);
                        }
                        else
                            throw new Exception("Classes to be serialized with this must implement parameterless constructor! Problematic type: " + z.ToString());
                    }
                }
            }
            // The collected schema becomes JSON indented by two, with a trailing CRLF, stored
            // statically for all instances.
            schemaBuffer = schemaParser.Schema.ToJSON().ToString(2) + "\r\n";
            // The throwaway instances are dropped so they neither count in WriteSchema nor clash
            // by Guid with real objects in the first batch.
            bufferedObjects.Clear();
            // Takes the parser back from serializer, the writer the scan actually used.
            schemaParser = (CSDBSchemaParser)serializer;
            // Real serialization starts on a fresh binary writer.
            serializer = new CSDBBinaryWriter();
        }

        /// <summary>
        /// Passes stream and prefixed to the binary writer's own WriteBinaryData, then clears the
        /// buffer so the next batch can write the same objects again. Serializer must still hold a
        /// CSDBBinaryWriter, or the cast throws InvalidCastException.
        /// </summary>
        public void WriteBinaryData(Stream stream, bool prefixed = false)
        {
            ((CSDBBinaryWriter)serializer).WriteBinaryData(stream, prefixed);
            bufferedObjects.Clear();
        }
    }
}
