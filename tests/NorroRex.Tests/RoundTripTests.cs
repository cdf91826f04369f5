/*
 * Round-trip tests that build models of each family of object types, pass them through
 * SampleModels.RoundTrip, and check selected values and references on the loaded copy. Objects are
 * often left out of the model list on purpose, so the assertions also show that referenced objects
 * are saved and resolved to shared loaded instances. The same file declares two caller-defined
 * types, Inspection and Survey. Tests on them show that the reflective writer and reader handle
 * such types, that a property converter registered through a static DBDeSerializer call is applied
 * when reading, and that conflicting registrations throw.
 */
using NorroRex.Constants;
using NorroRex.MathObjects;
using NorroRex.ModelObjects.Calculation.Analysis;
using NorroRex.ModelObjects.Calculation.Design;
using NorroRex.ModelObjects.General;
using NorroRex.ModelObjects.General.Portions;
using NorroRex.ModelObjects.Geometry;
using NorroRex.ModelObjects.Load;
using NorroRex.ModelObjects.Load.Wind;
using NorroRex.ModelObjects.Material;
using NorroRex.ModelObjects.Structural;
using RentaZa.Serialization.Errors;
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace NorroRex.Tests
{
    /// <summary>
    /// Each family of object types comes back from a save and a load with its values and references.
    /// </summary>
    public class RoundTripTests
    {
        /// <summary>
        /// Builds a closed w by h rectangle at height z from four lines, each starting where the
        /// previous one ends; Rectangle(4000, 3000) runs (0,0) to (4000,0) to (4000,3000) to
        /// (0,3000) and back to the origin.
        /// </summary>
        private static Polygon Rectangle(double w, double h, double z = 0) => new Polygon(new IEdge[]
        {
            new Line(new Point3D(0, 0, z), new Point3D(w, 0, z)), new Line(new Point3D(w, 0, z), new Point3D(w, h, z)),
            new Line(new Point3D(w, h, z), new Point3D(0, h, z)), new Line(new Point3D(0, h, z), new Point3D(0, 0, z)),
        });

        [Fact]
        public void Geometry()
        {
            // An arc of radius 500 from angle 0 to 1.5 on a plane at (100, 200, 0) spanned by
            // global X and Y; the plane origin is expected back as OrigoPoint.
            var arc = new Arc(500, 0, 1.5, new Plane(new Point3D(100, 200, 0), Vector3D.globalX, Vector3D.globalY), false);
            // Sweeping from 0 to 2π makes a full circle, which serves as the only edge of the hole
            // polygon.
            var circle = new Arc(250, 0, 2 * System.Math.PI, new Plane(new Point3D(5, 5, 0), Vector3D.globalX, Vector3D.globalY), false);
            var hole = new Polygon(new IEdge[] { circle }, POLYGON_type.hole);
            var outline = Rectangle(4000, 3000);
            // The outline's edges are reused together with the hole list, and the third argument
            // is left at its default.
            var withHole = new Polygon(outline.Edges, new[] { hole }, default);
            var cs = new CoordinateSystem(new Plane(new Point3D(1, 2, 3), Vector3D.globalY, Vector3D.globalZ));
            // The circle and the hole are not listed, yet the assertions find them by GUID after
            // loading, so they are saved through the polygon that refers to them.
            var loaded = SampleModels.RoundTrip(new NorroRexModel(new List<ModelObject> { new Node(1, 2, 3), arc, withHole, cs }));

            var loadedArc = loaded.GetObjectList<Arc>().Single(a => a.InstanceGuid == arc.InstanceGuid);
            // The radius is compared to six decimal places rather than exactly.
            Assert.Equal(500, loadedArc.Radius, 6);
            Assert.Equal(new Point3D(100, 200, 0), loadedArc.OrigoPoint);
            var loadedCircle = loaded.GetObjectList<Arc>().Single(a => a.InstanceGuid == circle.InstanceGuid);
            Assert.Equal(new Point3D(5, 5, 0), loadedCircle.OrigoPoint);
            // The hole must come back attached to the outer polygon under the same GUID, not
            // merely as a separate polygon.
            Assert.Equal(hole.InstanceGuid, loaded.GetObjectList<Polygon>().Single(p => p.InstanceGuid == withHole.InstanceGuid).Holes.Single().InstanceGuid);
        }

        [Fact]
        public void Structural()
        {
            var steel = SampleModels.S355();
            var section = SampleModels.Section("HEA 300", steel);
            var column = new Line(new Point3D(0, 0, 0), new Point3D(0, 0, 4000));
            var rafter = new Line(new Point3D(0, 0, 4000), new Point3D(8000, 0, 4000));
            // A release with three infinite values followed by zeros; after loading, only its name
            // is checked, through the beam's start release.
            var hinge = new Release("Hinge", double.PositiveInfinity, double.PositiveInfinity, double.PositiveInfinity, 0, 0, 0, 0);
            var group = new StructuralGroup("Frame");
            // The rafter beam has the hinge at its start and the default release at its end, and
            // gets eccentricities and a structural group through the initializer; the loaded beam
            // is found by its name R1.
            var beam = new Beam(rafter, section, hinge, Release.GetDefault(), "R1", 0.25, 8, 10, 20) { Eccentricity_Y = 15, Eccentricity_Z = -30, StructuralGroup = group };
            var post = new Beam(column, section, Release.GetDefault(), Release.GetDefault(), "C1");
            var plate = new Plate(Rectangle(8000, 6000, 4000), steel, 20, 400, "Slab");
            var pinned = new Support("Pinned", eSupportType.SupportPoint, double.PositiveInfinity, double.PositiveInfinity, double.PositiveInfinity, 0, 0, 0, 0);
            // The support point refers to the post and to the column line's start node.
            var supportPoint = new SupportPoint("S1", post, column, column.StartNode.Value, pinned, Plane.GlobalXY, eEccType.EccType_C, 0, 0, eDirectionType.Global);
            var supportEdge = new SupportEdge("S2", plate, plate.Polygon.Edges[0], Support.GetDefault(), Plane.GlobalXY, eEccType.EccType_C, 0, 0, eDirectionType.Local);
            var supportPlate = new SupportPlate(Support.GetDefault(), plate, Rectangle(1000, 1000, 4000), Plane.GlobalXY, eDirectionType.Global, "S3");
            // Joins the column's end node to the rafter's start node, both at (0, 0, 4000); 0.5 is
            // cast to UnitRatio, and 30 is expected back as RotationDeg.
            var linkPoint = new LinkPoint(column.EndNode, rafter.StartNode, column, rafter, hinge, (UnitRatio)0.5, 30, "LP");
            var linkLine = new LinkLine(new Line(new Point3D(0, 100, 0), new Point3D(0, 100, 1000)), new Line(new Point3D(50, 100, 0), new Point3D(50, 100, 1000)), hinge, (UnitRatio)0.25, "LL");
            var rigidBody = new RigidBody(new IEdge[] { new Line(new Point3D(0, 0, 0), new Point3D(0, 500, 0)) }, "RB");
            // The diaphragm wraps a load transfer surface that lists the rafter by selection;
            // neither the surface nor its rectangle is in the model list.
            var diaphragm = new Diaphragm(new LoadTransferSurface(Rectangle(8000, 6000, 4000), new List<Beam> { beam }, "LTS", eBeamDefType.BySelection, eDistMethod.DisMethodUniform, 0), "D1");
            // The tapered member refers to the rafter, and after loading it must point at the very
            // same loaded beam instance.
            var tapered = new TaperedMember(beam, 300, 600, TaperingFormat.Bottom, TaperedEccAdjustment.SecOriginal, "T1");
            var haunch = new HaunchedMember("H1", post, section, 300, 500, HaunchType.HaunchWelded, HaunchPlacement.Bottom, false, 800, 10, 12, 150, 0);
            // Sections, releases, lines, the group and the material are not listed; the assertions
            // below rely on them being saved through the objects that refer to them.
            var loaded = SampleModels.RoundTrip(new NorroRexModel(new List<ModelObject> { beam, post, plate, supportPoint, supportEdge, supportPlate, linkPoint, linkLine, rigidBody, diaphragm, tapered, haunch }));

            var loadedBeam = loaded.GetObjectList<Beam>().Single(b => b.Name == "R1");
            Assert.Equal(-30, loadedBeam.Eccentricity_Z);
            Assert.Equal("Hinge", loadedBeam.ReleaseStart.Name);
            Assert.Equal("Frame", loadedBeam.StructuralGroup.Name);
            // Assert.Same checks that the reference resolves to the one loaded beam rather than to
            // a copy.
            Assert.Same(loadedBeam, loaded.GetObjectList<TaperedMember>().Single().Beam);
            // The rotation is compared to nine decimal places.
            Assert.Equal(30, loaded.GetObjectList<LinkPoint>().Single().RotationDeg, 9);
            // The support comes back under its own name, through the support point that refers to
            // it.
            Assert.Equal("Pinned", loaded.GetObjectList<SupportPoint>().Single().Support.Name);
        }

        [Fact]
        public void MaterialsAndLoads()
        {
            var steel = SampleModels.S355();
            // Steel only reaches the model through the section, and concrete only through the
            // plate; Fck is checked below to show concrete survives the trip.
            var coated = new CoatedSteel("S350GD+Z", 210000, 0.3, 1.2e-5, 1.2e-5, 7850, 350, 420, 0.04);
            var concrete = new Concrete { Name = "C30/37", Elasticity = 33000, Fck = 30, Fctk = 2.0, Poisson = 0.2, Thermal = 1e-5, Density = 2500 };
            var rebar = new Rebar { Name = "B500B", Elasticity = 200000, Poisson = 0.3, Thermal = 1e-5, Density = 7850, Fyk = 500, EpsSu = 0.05 };
            var line = new Line(new Point3D(0, 0, 0), new Point3D(6000, 0, 0));
            var beam = new Beam(line, SampleModels.Section("IPE 300", steel), Release.GetDefault(), Release.GetDefault(), "B1");
            var plate = new Plate(Rectangle(6000, 3000), concrete, 200, 500, "Slab");
            // Each load case carries a load group of a different kind, and the last assertion
            // reads every group name back.
            var live = new LoadCase(new LoadGroupData.Variable(0.7f, 0.5f, 0.3f, true, "Q"), name: "Live");
            var dead = new LoadCase(new LoadGroupData.Permanent("G"), name: "Dead");
            var snow = new LoadCase(new LoadGroupData.Snow(0.5f, 0.2f, 0f, "S"), name: "Snow");
            var combination = new LoadCombination("ULS 1", LoadCombinationType.ULS_Other);
            // Two items tie the Dead and Live cases to the combination with factors 1.35 and 1.5;
            // after loading, both lists are sorted before comparing, so their order is not tested.
            var items = new[] { new LoadCombItem(combination, dead, 1.35), new LoadCombItem(combination, live, 1.5) };
            var uniform = new UniformSurfaceLoad(plate, live, 0, 0, -3, eLoadDirectionType.Global, 1, plate.Polygon, "qs");
            // A linear surface load over a plane through three points with intensities -1, -2 and
            // -3; the third value comes back as Load3.
            var linear = new LinearSurfaceLoad(plate, snow, new Point3D(0, 0, 0), new Point3D(6000, 0, 0), new Point3D(0, 3000, 0), -1, -2, -3, eAxis.Z, eLinearityDirection.CustomPlaneBy3Pts, eLoadDirectionType.Global, 1, plate.Polygon, "ql");
            var beamThermal = new BeamThermal { Name = "dT", LoadCase = live, Beam = beam, Edge = line, Direction = ThermalDirection.TopBottom, Tref = 15 };
            var plateThermal = new PlateThermal { Name = "pT", LoadCase = live, Plate = plate, Tref = 10 };
            // The prescribed displacement sits on the start node of the beam's line.
            var displacement = new PrescribedDisplacement { Name = "u", LoadCase = dead, Point = line.StartNode, StructuralMember = beam, Z = -5 };
            var elongation = new Elongation { Name = "e", LoadCase = dead, Beam = beam, DeltaLength = 2 };
            var pretension = new Pretension { Name = "p", LoadCase = dead, Beam = beam, Force = 100 };
            var windGlobal = new WindGlobal { Name = "W", MainDirection = 90, Area = 100, Z = 10, Damping = 0.05 };
            // The wind surface holds the global wind object and three pressure objects; the test
            // reaches WindGlobal only through the surface wind load that refers to this surface.
            var windSurface = new WindSurface
            {
                Name = "WS", Category = WindSurfaceType.EN1991_1_4_RectBuildWalls, Value = 1, WindGlobal = windGlobal,
                WindPressureFriction = new WindPressureFriction { Name = "F", Value = 0.02 },
                WindPressureVelocity = new WindPressureVelocity { Name = "V", Velocity = 25, Altitude = 120 },
                WindPressureInternal = new WindPressureInternal { Name = "I", Type = new List<int> { 1 }, Cpi = new List<double> { 0.2 }, Mu = new List<double> { 0.3 }, HD = new List<double> { 1 }, ReferenceCpe = new List<double> { -0.7 }, Fraction = new List<double> { 0.5 } },
            };
            var mesh = new LoadTransferMesh { LoadCase = live, SurfaceId = 7 };
            // One load group of each remaining kind, each turned below into its own load case
            // named after its group.
            var otherGroups = new LoadGroupData.LoadGroup[] { new LoadGroupData.Accidental("A"), new LoadGroupData.AccidentalSnow("AS"), new LoadGroupData.Crane(1.35f, 1, 0.9f, 0.5f, "C"), new LoadGroupData.Fire(true, eFireCombinationFacQ1.INVALID, "F"), new LoadGroupData.Meteorological(0.6f, 0.2f, 0, false, "M"), new LoadGroupData.Wind(0.6f, 0.2f, 0, "W") };
            var lineWind = new LineWindLoad { Name = "lw", LoadCase = live, Beam = beam, Edge = line, Velocity = 25, Cpe = 0.8, Intensity = 1.2 };
            var surfaceWind = new SurfaceWindLoad { Name = "sw", LoadCase = live, Polygon = plate.Polygon, WindSurface = windSurface, Velocity = 25, Cpe = -0.7 };
            // The Live, Dead and Snow cases, the wind objects and the steel are not listed; they
            // come in through the loads, items and members that use them.
            var model = new List<ModelObject> { coated, rebar, beam, plate, combination, uniform, linear, beamThermal, plateThermal, displacement, elongation, pretension, lineWind, surfaceWind, mesh };
            model.AddRange(items);
            // Each extra group becomes a load case named after the group.
            model.AddRange(otherGroups.Select(group => new LoadCase(group, name: group.Name)));
            var loaded = SampleModels.RoundTrip(new NorroRexModel(model));

            var loadedCombination = loaded.GetObjectList<LoadCombination>().Single();
            Assert.Equal(new[] { "Dead", "Live" }, loadedCombination.LoadCases.Select(c => c.Name).OrderBy(n => n));
            Assert.Equal(new[] { 1.35, 1.5 }, loadedCombination.LoadModifiers.OrderBy(m => m));
            Assert.Equal(30, loaded.GetObjectList<Concrete>().Single().Fck);
            Assert.Equal(-3, loaded.GetObjectList<LinearSurfaceLoad>().Single().Load3);
            Assert.Equal("W", loaded.GetObjectList<SurfaceWindLoad>().Single().WindSurface.WindGlobal.Name);
            // Nine group names: G, Q and S from the cases above plus six from otherGroups, sorted
            // alphabetically.
            Assert.Equal(new[] { "A", "AS", "C", "F", "G", "M", "Q", "S", "W" }, loaded.GetObjectList<LoadCase>().Select(c => c.LoadGroup.Name).OrderBy(n => n));
        }

        [Fact]
        public void ModelSettingsMassesAndPortions()
        {
            // The mass objects are built through their DeserializationProxy types, each finished
            // by Deserialize with this shared handler.
            var handler = new SpecificErrorHandler(null, null, new BasicErrorHandler());
            var model = SampleModels.Small();
            var layer = new Layer("Steelwork", true, false, false);
            var node = new Node(1, 1, 1);
            // The node is put on the layer, and the layer is also added to the model; after
            // loading, the node's Layer is cast to Layer to read its name.
            node.SetLayer(layer);
            var picture = new DocPicture { Name = "Front", WidthPixels = 2, HeightPixels = 1, WidthMM = 20, HeightMM = 10, Image = new byte[] { 137, 80, 78, 71 } };
            var storey = new PortionFolder { Name = "Level 1", Type = PortionType.Storey };
            var portion = new ModelPortion { Name = "Roof", Height = 4000, Type = PortionType.Portion2D };
            portion.Items.Add(node);
            // The storey and the portion are hung on the system object's roots before saving, and
            // are also listed in the model.
            model.SystemModelObject.StoreyRoot.Items.Add(storey);
            model.SystemModelObject.PortionRoot.Items.Add(portion);
            model.SystemModelObject.ModelName = "Hall";
            // The self-weight case is Small's only load case, named Dead; the loaded settings must
            // point back at it.
            model.GlobalSettingsObject.SelfWeightCase = model.GetObjectList<LoadCase>().Single();
            model.GlobalSettingsObject.EigenValueLimit = 12;
            var massGroup = new MassGroup.DeserializationProxy { InstanceGuid = Guid.NewGuid(), Name = "MG", MassGroupType = MassGroupType.LGType_EN_P }.Deserialize(handler);
            var direction = new MassDirection.DeserializationProxy { InstanceGuid = Guid.NewGuid(), GlobalZ = false }.Deserialize(handler);
            // One direction object serves as both the vibration and the seismic mass direction; a
            // single MassDirection is expected after loading.
            var massCase = new MassCase.DeserializationProxy { InstanceGuid = Guid.NewGuid(), Name = "M1", Style = new Style(), MassGroup = massGroup, VibrationMassDirection = direction, SeismicMassDirection = direction }.Deserialize(handler);
            var massCombination = new MassCombination.DeserializationProxy { InstanceGuid = Guid.NewGuid(), Name = "MC" }.Deserialize(handler);
            // Only this item is listed in the model, so the mass case, group, direction and
            // combination come in through its references.
            var massItem = new MassCombItem.DeserializationProxy { InstanceGuid = Guid.NewGuid(), Modifier = 0.8f, MassCombination = massCombination, MassCase = massCase }.Deserialize(handler);
            // The dynamic settings belong to the mass combination through Owner and carry a new
            // SLS combination, which the design settings below also list.
            var dynamicSettings = new DynamicSettings { Owner = massCombination, LoadCombination = new LoadCombination("SLS"), EigenValueNum = 6 };
            var design = new DesignSettings { BucklingCheckPortion = portion, SteelCrossSectionGm1 = true };
            design.Combinations.Add(dynamicSettings.LoadCombination);
            var hinges = new PlasticHingeSettings { Portion = portion, ResultSettings = new ResultSettings { Reactions = false }, Tolerance = 0.02 };
            // These objects are added to Small's model, so its own objects are saved alongside.
            model.Add(new List<ModelObject> { layer, node, picture, storey, portion, massItem, dynamicSettings, design, hinges });
            var loaded = SampleModels.RoundTrip(model);

            Assert.Equal("Hall", loaded.SystemModelObject.ModelName);
            Assert.Equal("Level 1", loaded.SystemModelObject.StoreyRoot.Items.OfType<PortionFolder>().Single().Name);
            // The portion's only item must be the same loaded node instance that the model list
            // holds.
            Assert.Same(loaded.GetObjectList<Node>().Single(n => n.InstanceGuid == node.InstanceGuid), loaded.SystemModelObject.PortionRoot.Items.OfType<ModelPortion>().Single().Items.Single());
            Assert.Equal(PortionType.Portion2D, loaded.SystemModelObject.PortionRoot.Items.OfType<ModelPortion>().Single().Type);
            Assert.Equal("Steelwork", ((Layer)loaded.GetObjectList<Node>().Single(n => n.InstanceGuid == node.InstanceGuid).Layer).Name);
            Assert.Equal("SLS", loaded.GetObjectList<DesignSettings>().Single().Combinations.Single().Name);
            Assert.False(loaded.GetObjectList<PlasticHingeSettings>().Single().ResultSettings.Reactions);
            Assert.Equal("Dead", loaded.GlobalSettingsObject.SelfWeightCase.Name);
            Assert.False(loaded.GetObjectList<MassDirection>().Single().GlobalZ);
            Assert.Equal(0.8f, loaded.GetObjectList<MassCombItem>().Single().Modifier);
        }
    }
}

namespace NorroRex.Tests
{
    /// <summary>
    /// A caller's own object type, written and read by reflection under its custom names.
    /// </summary>
    [RentaZa.Serialization.SerializationAtrributes.CustomSerializedName("TEST_INSPECTION")]
    public class Inspection : ModelObjectWithName
    {
        /// <summary>
        /// The beam reference is written and read under this custom name, just as the class is
        /// stored under TEST_INSPECTION.
        /// </summary>
        [RentaZa.Serialization.SerializationAtrributes.CustomSerializedName("TEST_INSPECTION_Beam")]
        public Beam Beam { get; set; }
        public double Deflection { get; set; }
        public eEccType Grade { get; set; } = eEccType.EccType_C;
        /// <summary>
        /// Both lists start empty rather than null; the test fills one with values and the other
        /// with node references.
        /// </summary>
        public List<double> Readings { get; set; } = new List<double>();
        public List<Node> Marks { get; set; } = new List<Node>();
        /// <summary>
        /// Marked not to be serialized, so the round trip expects it back as null.
        /// </summary>
        [RentaZa.Serialization.SerializationAtrributes.DontSerialize]
        public string Scratch { get; set; }

        /// <summary>
        /// An inspection is valid as long as its beam reference is set.
        /// </summary>
        public override bool IsValid() => Beam != null;
        /// <summary>
        /// Writing goes through the serializer's generic Serialize, the reflective path the test's
        /// name refers to.
        /// </summary>
        public override void Serialize(NorroRex.Serialization.ISerializer serializer) => serializer.Serialize(this);
    }

    /// <summary>
    /// A caller's type whose stored deflection, in metres, is read in millimetres through a property converter.
    /// </summary>
    public class Survey : ModelObjectWithName
    {
        /// <summary>
        /// Stored as given; only the registered converter scales it when reading.
        /// </summary>
        public double Deflection { get; set; }

        /// <summary>
        /// For example, 0.012 m becomes 12 mm.
        /// </summary>
        public static double MetresToMillimetres(double metres) => metres * 1000;

        public override bool IsValid() => true;
        public override void Serialize(NorroRex.Serialization.ISerializer serializer) => serializer.Serialize(this);
    }

    /// <summary>
    /// Tests of registering custom types and property converters with DBDeSerializer.
    /// </summary>
    public class CustomTypeTests
    {
        [Fact]
        public void PropertyConverterAppliesToTheValueRead()
        {
            // Registered through a static call before the save and load; the converter is keyed by
            // the type and the property name, and reads a double to give a double.
            NorroRex.Serialization.DBDeSerializer.AddPropertyConverter<Survey, double, double>(nameof(Survey.Deflection), Survey.MetresToMillimetres);
            var model = new NorroRexModel(new Survey { Name = "S1", Deflection = 0.012 });
            var loaded = SampleModels.Load(SampleModels.Save(model), out var errors).GetObjectList<Survey>().Single();

            Assert.Empty(errors.Errors);
            // The value 0.012 is written as is and read back as 12 through the converter, compared
            // to nine decimal places.
            Assert.Equal(12, loaded.Deflection, 9);
        }

        [Fact]
        public void CallersOwnTypeRoundTripsThroughTheReflectiveWriterAndReader()
        {
            var model = SampleModels.Small();
            var beam = model.GetObjectList<Beam>().Single();
            var inspection = new Inspection { Name = "I1", Beam = beam, Deflection = 12.5, Grade = eEccType.EccType_C, Scratch = "not saved" };
            inspection.Readings.AddRange(new[] { 1.0, 2.5 });
            // Marks holds the beam line's start node, a node the model already reaches through the
            // beam.
            inspection.Marks.Add(beam.Edge.StartNode);
            model.Add(inspection);
            // RoundTrip also compares the resaved file with the first one, so the custom type must
            // write the same values both times.
            var loaded = SampleModels.RoundTrip(model).GetObjectList<Inspection>().Single();

            Assert.Equal("I1", loaded.Name);
            Assert.Equal(beam.InstanceGuid, loaded.Beam.InstanceGuid);
            Assert.Equal(12.5, loaded.Deflection);
            Assert.Equal(new[] { 1.0, 2.5 }, loaded.Readings);
            Assert.Equal(beam.Edge.StartNode.InstanceGuid, loaded.Marks.Single().InstanceGuid);
            // Scratch was set before saving but was never written.
            Assert.Null(loaded.Scratch);
        }

        [Fact]
        public void RegisteringANameThatIsTakenAndAConverterOfAnotherTypeAreRefused()
        {
            // Registering Inspection as a target is expected to throw ApplicationException,
            // because the name it is stored under is already taken.
            Assert.Throws<ApplicationException>(() => NorroRex.Serialization.DBDeSerializer.AddDeserializationTarget<Inspection>());
            // The converter's int type does not match Deflection, which is a double, so this
            // registration throws as well.
            Assert.Throws<ApplicationException>(() => NorroRex.Serialization.DBDeSerializer.AddPropertyConverter<Inspection, int, int>(nameof(Inspection.Deflection), v => v));
        }
    }
}
