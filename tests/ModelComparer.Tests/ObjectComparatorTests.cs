/*
 * Checks each object comparator one flag at a time. For a base object and a changed copy,
 * Detecting builds the comparator once per flag with only that flag on. It builds it both through
 * the builder's fluent methods and from a JSON object written by Json, and it asserts that the two
 * routes agree. Each Theory looks up a named change or pair in a dictionary, builds fresh objects
 * with a NewX helper and With, and compares the flags found with the expected comma-joined list.
 * Material and section equality are checked through a plate or beam comparator built with no flag
 * calls.
 */
using ModelComparer.ObjectComparators;
using ModelComparer.ObjectComparators.ComparatorBuilders;
using ModelComparer.ObjectComparators.ComparatorBuilders.Support;
using NorroRex.Constants;
using NorroRex.MathObjects;
using NorroRex.ModelObjects.General;
using NorroRex.ModelObjects.Geometry;
using NorroRex.ModelObjects.Load;
using NorroRex.ModelObjects.Material;
using NorroRex.ModelObjects.Sections;
using NorroRex.ModelObjects.Structural;
using NorroRex.Tests;
using RentaZa.Serialization.Errors;
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace ModelComparer.Tests
{
    /// <summary>
    /// Each comparator's rules: for a change made to a copy of an object, which of the comparator's flags, each turned on
    /// alone, sees the change. Every comparator is built twice, by its builder's methods and from JSON, and both must agree.
    /// </summary>
    public class ObjectComparatorTests
    {
        /// <summary>
        /// Used as a stiffness value in the Release and Support constructors below.
        /// </summary>
        private const double Inf = double.PositiveInfinity;
        /// <summary>
        /// Shared by every fixture so a base object and its changed copy point at the same
        /// material, section and load case instances; only a change swaps one of them.
        /// </summary>
        private static readonly Steel Steel = SampleModels.S355();
        private static readonly Section Ipe200 = SampleModels.Section("IPE 200", Steel);
        private static readonly LoadCase Dead = new LoadCase(new LoadGroupData.Permanent("G"), name: "Dead");

        /// <summary>
        /// Writes every key, with only the one named by on set to true. For keys "A,B" and on "B"
        /// it gives {"A":false,"B":true}, so the JSON route never falls back on a default for the
        /// other flags.
        /// </summary>
        private static string Json(string keys, string on) =>
            "{" + string.Join(",", keys.Split(',').Select(k => $"\"{k}\":{(k == on ? "true" : "false")}")) + "}";

        /// <summary>The flags (JSON keys) that, turned on alone, find <paramref name="a"/> and <paramref name="b"/> different.</summary>
        private static string Detecting(string keys, Func<string, IModelObjectComparator> fluent, Func<string, IModelObjectComparator> json, ModelObject a, ModelObject b)
        {
            // A flag detects the change when the comparator with only that flag on finds a and b
            // unequal. The list follows the order of the keys string, so expected strings must
            // list flags in that same order.
            var detected = keys.Split(',').Where(k => !fluent(k).AreEqual(a, b)).ToList();
            // The JSON-built comparators must find exactly the same flags in the same order,
            // otherwise the test fails here before returning.
            Assert.Equal(detected, keys.Split(',').Where(k => !json(Json(keys, k)).AreEqual(a, b)));
            return string.Join(",", detected);
        }

        /// <summary>
        /// Edits obj in place and hands it back, so a fresh object can be built and changed inside
        /// a single expression.
        /// </summary>
        private static T With<T>(T obj, Action<T> change)
        {
            change(obj);
            return obj;
        }

        /// <summary>
        /// Four lines at z = 0 running (x0,y0), (x1,y0), (x1,y1), (x0,y1) and back to the start.
        /// The type defaults to normal, and hole rectangles pass POLYGON_type.hole.
        /// </summary>
        private static Polygon Rectangle(double x0, double y0, double x1, double y1, POLYGON_type type = POLYGON_type.normal) => new Polygon(new IEdge[]
        {
            new Line(new Point3D(x0, y0, 0), new Point3D(x1, y0, 0)), new Line(new Point3D(x1, y0, 0), new Point3D(x1, y1, 0)),
            new Line(new Point3D(x1, y1, 0), new Point3D(x0, y1, 0)), new Line(new Point3D(x0, y1, 0), new Point3D(x0, y0, 0)),
        }, type);

        /// <summary>
        /// A 6000-long beam along global x with the default release at both ends. Each call builds
        /// new geometry, so editing one beam's nodes leaves the others alone.
        /// </summary>
        private static Beam NewBeam() => new Beam(new Line(new Point3D(0, 0, 0), new Point3D(6000, 0, 0)), Ipe200, Release.GetDefault(), Release.GetDefault(), "B1");

        private static Plate NewPlate() => new Plate(Rectangle(0, 0, 6000, 4000), Steel, 12, 500, "P1");

        /// <summary>
        /// Builds a steel standard-macro section through the deserialization proxy with a new GUID,
        /// then attaches a ColdCHS of the given thickness to it. Two calls with the same thickness
        /// differ only in name and GUID.
        /// </summary>
        private static Section MacroSection(string name, float thickness)
        {
            var section = new Section.DeserializationProxy { InstanceGuid = Guid.NewGuid(), Name = name, SecType = SectionType.Steel_StandardMacro, Material = Steel }
                .Deserialize(new SpecificErrorHandler(null, null, new BasicErrorHandler()));
            new ColdCHS(300f, thickness).Section = section;
            return section;
        }

        /// <summary>
        /// The order of these keys fixes the order of every expected string in BeamRules.
        /// </summary>
        private const string BeamKeys = "CompareSection,CompareMaterial,CompareReleases,ComparePosition,CompareLength,CompareBowImperfection,CompareFiniteElement";

        /// <summary>
        /// Each entry makes one edit on a fresh beam. "longer" moves the end node from x 6000 to
        /// 7000, while "eccentric" offsets the beam without touching its nodes.
        /// </summary>
        private static readonly Dictionary<string, Action<Beam>> BeamChanges = new()
        {
            ["none"] = b => { },
            ["section"] = b => b.Section = SampleModels.Section("IPE 300", Steel),
            ["material"] = b => b.Section = SampleModels.Section("IPE 200", new Steel("S235", 210000, 0.3, 1.2e-5, 1.2e-5, 7850, 235, 215, 360, 360, 40, 40)),
            ["hinge"] = b => b.ReleaseEnd = new Release("Hinge", Inf, Inf, Inf, Inf, Inf, 0, Inf),
            ["longer"] = b => b.Edge.EndNode.Value = new Point3D(7000, 0, 0),
            ["eccentric"] = b => b.Eccentricity_Z = 100,
            ["bow"] = b => b.BowImperfectionY = 20,
            ["elements"] = b => b.FiniteElementCount = 8,
        };

        /// <summary>
        /// Stretching the beam changes both where it lies and how long it is. An eccentricity moves
        /// the beam but keeps its length, so only ComparePosition sees it.
        /// </summary>
        [Theory]
        [InlineData("none", "")]
        [InlineData("section", "CompareSection")]
        [InlineData("material", "CompareMaterial")]
        [InlineData("hinge", "CompareReleases")]
        [InlineData("longer", "ComparePosition,CompareLength")]
        [InlineData("eccentric", "ComparePosition")]
        [InlineData("bow", "CompareBowImperfection")]
        [InlineData("elements", "CompareFiniteElement")]
        public void BeamRules(string change, string expected)
        {
            // The fluent side receives a flag name and passes true only to the method of the same
            // name, mirroring what Json does for the JSON side.
            Assert.Equal(expected, Detecting(BeamKeys,
                k => new BeamComparatorBuilder().CompareSection(k == "CompareSection").CompareMaterial(k == "CompareMaterial").CompareReleases(k == "CompareReleases")
                    .ComparePosition(k == "ComparePosition").CompareLength(k == "CompareLength").CompareBowImperfection(k == "CompareBowImperfection")
                    .CompareFiniteElement(k == "CompareFiniteElement").Build(),
                j => BeamComparatorBuilder.Build(j), NewBeam(), With(NewBeam(), BeamChanges[change])));
        }

        private const string EdgeKeys = "ComparePosition,CompareLength,CompareCrossSection";

        /// <summary>
        /// A line along x of the given length at height z.
        /// </summary>
        private static Line Line(double z, double length) => new Line(new Point3D(0, 0, z), new Point3D(length, 0, z));

        /// <summary>
        /// A radius-1000 arc from 0 to pi in the global XY plane. The two results differ only in
        /// the clockwise flag.
        /// </summary>
        private static Arc HalfCircle(bool clockwise) => new Arc(1000, 0, Math.PI, Plane.GlobalXY, clockwise);

        private static readonly Dictionary<string, Func<(IEdge, IEdge)>> EdgePairs = new()
        {
            ["same line"] = () => (Line(0, 6000), Line(0, 6000)),
            // A line's cross-section plane sits at its mid-point: moving or stretching the line moves it.
            ["raised line"] = () => (Line(0, 6000), Line(100, 6000)),
            ["longer line"] = () => (Line(0, 6000), Line(0, 7000)),
            // Same ends, same length and chord plane; the mid-point is at (0,1000,0) on one and (0,-1000,0) on the other.
            ["arc bent the other way"] = () => (HalfCircle(false), HalfCircle(true)),
        };

        /// <summary>
        /// Raising a line keeps its length, so CompareLength stays quiet. The flipped arc is caught
        /// by position alone.
        /// </summary>
        [Theory]
        [InlineData("same line", "")]
        [InlineData("raised line", "ComparePosition,CompareCrossSection")]
        [InlineData("longer line", "ComparePosition,CompareLength,CompareCrossSection")]
        [InlineData("arc bent the other way", "ComparePosition")]
        public void EdgeRules(string pair, string expected)
        {
            // The pair factory is called once per test, so both edges are new objects each time.
            var (a, b) = EdgePairs[pair]();
            Assert.Equal(expected, Detecting(EdgeKeys,
                k => new EdgeComparatorBuilder().ComparePosition(k == "ComparePosition").CompareLength(k == "CompareLength").CompareCrossSectionPlane(k == "CompareCrossSection").Build(),
                j => EdgeComparatorBuilder.Build(j), (ModelObject)a, (ModelObject)b));
        }

        private const string PolygonKeys = "CompareEdges,CompareHoles,CompareTypes";

        /// <summary>
        /// "hole type" is the base rectangle marked as a hole. The two holed shapes differ only in
        /// the hole's top edge, at y 2000 against 2500.
        /// </summary>
        private static readonly Dictionary<string, Func<Polygon>> Polygons = new()
        {
            ["rectangle"] = () => Rectangle(0, 0, 6000, 4000),
            ["taller"] = () => Rectangle(0, 0, 6000, 5000),
            ["hole type"] = () => Rectangle(0, 0, 6000, 4000, POLYGON_type.hole),
            ["with hole"] = () => With(Rectangle(0, 0, 6000, 4000), p => p.SetHoles(new[] { Rectangle(1000, 1000, 2000, 2000, POLYGON_type.hole) })),
            ["with moved hole"] = () => With(Rectangle(0, 0, 6000, 4000), p => p.SetHoles(new[] { Rectangle(1000, 1000, 2000, 2500, POLYGON_type.hole) })),
        };

        /// <summary>
        /// Each row changes one aspect of the outline, and exactly one flag is expected to see it;
        /// identical holed polygons must pass every flag.
        /// </summary>
        [Theory]
        [InlineData("rectangle", "rectangle", "")]
        [InlineData("rectangle", "taller", "CompareEdges")]
        [InlineData("rectangle", "hole type", "CompareTypes")]
        [InlineData("rectangle", "with hole", "CompareHoles")]
        [InlineData("with hole", "with hole", "")]
        [InlineData("with hole", "with moved hole", "CompareHoles")]
        public void PolygonRules(string a, string b, string expected)
        {
            Assert.Equal(expected, Detecting(PolygonKeys,
                k => new PolygonComparatorBuilder().CompareEdges(k == "CompareEdges").CompareHoles(k == "CompareHoles").CompareTypes(k == "CompareTypes").Build(),
                j => PolygonComparatorBuilder.Build(j), Polygons[a](), Polygons[b]()));
        }

        /// <summary>
        /// Key order fixes the order of the expected strings in PlateRules.
        /// </summary>
        private const string PlateKeys = "CompareMaterial,CompareThickness,ComparePosition,CompareArea";

        // The 6000 x 4000 rectangle with a half disc of radius 2000 on its right side, less a 2000 x 1000 pi hole:
        // 24e6 + pi 2000^2 / 2 - 2000 * 1000 pi = 24e6, the rectangle's own area.
        private static Polygon BulgeWithHole() => With(new Polygon(new IEdge[]
        {
            new Line(new Point3D(0, 0, 0), new Point3D(6000, 0, 0)), new Arc(2000, -Math.PI / 2, Math.PI / 2, new Plane(new Point3D(6000, 2000, 0)), false),
            new Line(new Point3D(6000, 4000, 0), new Point3D(0, 4000, 0)), new Line(new Point3D(0, 4000, 0), new Point3D(0, 0, 0)),
        }), p => p.SetHoles(new[] { Rectangle(1000, 500, 3000, 500 + 1000 * Math.PI, POLYGON_type.hole) }));

        /// <summary>
        /// "other polygon" grows the plate from 6000 x 4000 to 6000 x 5000, so its area changes
        /// from 24e6 to 30e6. BulgeWithHole keeps 24e6, so that row separates position from area.
        /// </summary>
        private static readonly Dictionary<string, Action<Plate>> PlateChanges = new()
        {
            ["none"] = p => { },
            ["thicker"] = p => p.Thickness = 20,
            ["other material"] = p => p.Material = new Steel("S235", 210000, 0.3, 1.2e-5, 1.2e-5, 7850, 235, 215, 360, 360, 40, 40),
            ["other polygon"] = p => p.Polygon = Rectangle(0, 0, 6000, 5000),
            ["other polygon of the same area"] = p => p.Polygon = BulgeWithHole(),
        };

        /// <summary>
        /// Only the reshaped plate whose area also changes is caught by CompareArea; the same-area
        /// reshape leaves that flag quiet.
        /// </summary>
        [Theory]
        [InlineData("none", "")]
        [InlineData("thicker", "CompareThickness")]
        [InlineData("other material", "CompareMaterial")]
        [InlineData("other polygon", "ComparePosition,CompareArea")]
        [InlineData("other polygon of the same area", "ComparePosition")]
        public void PlateRules(string change, string expected)
        {
            Assert.Equal(expected, Detecting(PlateKeys,
                k => new PlateComparatorBuilder().CompareMaterial(k == "CompareMaterial").CompareThickness(k == "CompareThickness").ComparePosition(k == "ComparePosition").CompareArea(k == "CompareArea").Build(),
                j => PlateComparatorBuilder.Build(j), NewPlate(), With(NewPlate(), PlateChanges[change])));
        }

        /// <summary>
        /// Each pair differs in one kind of property: the steels in grade values, the coated steels
        /// only in their last argument, and the concretes in name and Fck. The last test row also
        /// mixes a plain and a coated steel.
        /// </summary>
        private static readonly Dictionary<string, Func<IMaterial>> Materials = new()
        {
            ["S355"] = SampleModels.S355,
            ["S235"] = () => new Steel("S235", 210000, 0.3, 1.2e-5, 1.2e-5, 7850, 235, 215, 360, 360, 40, 40),
            ["coated 0.04"] = () => new CoatedSteel("S350GD", 210000, 0.3, 1.2e-5, 1.2e-5, 7850, 350, 420, 0.04),
            ["coated 0.05"] = () => new CoatedSteel("S350GD", 210000, 0.3, 1.2e-5, 1.2e-5, 7850, 350, 420, 0.05),
            ["C30"] = () => new Concrete { Name = "C30/37", Elasticity = 33000, Fck = 30, Fctk = 2.0, Poisson = 0.2, Density = 2500 },
            ["C40"] = () => new Concrete { Name = "C40/50", Elasticity = 33000, Fck = 40, Fctk = 2.0, Poisson = 0.2, Density = 2500 },
        };

        /// <summary>Materials, seen through plates that differ in nothing else.</summary>
        [Theory]
        [InlineData("S355", "S355", true)]
        [InlineData("S355", "S235", false)]
        [InlineData("coated 0.04", "coated 0.04", true)]
        [InlineData("coated 0.04", "coated 0.05", false)]
        [InlineData("C30", "C30", true)]
        [InlineData("C30", "C40", false)]
        [InlineData("S355", "coated 0.04", false)]
        public void MaterialRules(string a, string b, bool equal)
        {
            // Built with no flag calls, so the builder's own defaults decide what is compared. The
            // rows expect those defaults to see a material difference.
            var comparator = new PlateComparatorBuilder().Build();
            // Plates differ only in the material assigned, since each comes fresh from NewPlate.
            Assert.Equal(equal, comparator.AreEqual(With(NewPlate(), p => p.Material = Materials[a]()), With(NewPlate(), p => p.Material = Materials[b]())));
        }

        /// <summary>
        /// "CHS t18" and "other CHS t18" share type and macro values but differ in name and GUID,
        /// which the rows expect to count as equal.
        /// </summary>
        private static readonly Dictionary<string, Func<Section>> Sections = new()
        {
            ["IPE 200"] = () => SampleModels.Section("IPE 200", Steel),
            ["IPE 300"] = () => SampleModels.Section("IPE 300", Steel),
            ["CHS t18"] = () => MacroSection("CHS", 18),
            ["other CHS t18"] = () => MacroSection("CHS 2", 18),
            ["CHS t20"] = () => MacroSection("CHS", 20),
        };

        /// <summary>Sections, seen through beams that differ in nothing else: standard sections by name, others by type and macro values.</summary>
        [Theory]
        [InlineData("IPE 200", "IPE 200", true)]
        [InlineData("IPE 200", "IPE 300", false)]
        [InlineData("CHS t18", "other CHS t18", true)]
        [InlineData("CHS t18", "CHS t20", false)]
        [InlineData("IPE 200", "CHS t18", false)]
        public void SectionRules(string a, string b, bool equal)
        {
            // The default beam comparator again, so section equality is judged by the builder's
            // default rules.
            var comparator = new BeamComparatorBuilder().Build();
            Assert.Equal(equal, comparator.AreEqual(With(NewBeam(), x => x.Section = Sections[a]()), With(NewBeam(), x => x.Section = Sections[b]())));
        }

        private const string NodeLoadKeys = "CompareLoadIntensity,ComparePosition,CompareLoadCase";

        /// <summary>
        /// One shared beam, so a base load and its changed copy refer to the same beam and edge
        /// unless a change replaces them.
        /// </summary>
        private static readonly Beam LoadedBeam = NewBeam();

        /// <summary>
        /// A downward load of -10 at the shared beam's end node.
        /// </summary>
        private static NodeLoad NewNodeLoad() => new NodeLoad(Dead, LoadedBeam, LoadedBeam.Edge.EndNode, z: -10, name: "F1");

        /// <summary>
        /// "other edge" swaps in a line raised by 100. "moved along the beam" puts the load on a
        /// new node at x 2500. Both are expected to count only as position changes.
        /// </summary>
        private static readonly Dictionary<string, Action<NodeLoad>> NodeLoadChanges = new()
        {
            ["none"] = l => { },
            ["heavier"] = l => l.Z = -20,
            ["eccentric"] = l => l.EccY = 50,
            ["other edge"] = l => l.Edge = Line(100, 6000),
            ["moved along the beam"] = l => l.Point = new Node(new Point3D(2500, 0, 0)),
            ["other load case"] = l => l.LoadCase = new LoadCase(new LoadGroupData.Permanent("G"), name: "Dead 2"),
        };

        [Theory]
        [InlineData("none", "")]
        [InlineData("heavier", "CompareLoadIntensity")]
        [InlineData("eccentric", "ComparePosition")]
        [InlineData("other edge", "ComparePosition")]
        [InlineData("moved along the beam", "ComparePosition")]
        [InlineData("other load case", "CompareLoadCase")]
        public void NodeLoadRules(string change, string expected)
        {
            Assert.Equal(expected, Detecting(NodeLoadKeys,
                k => new NodeLoadComparatorBuilder().CompareLoadIntensity(k == "CompareLoadIntensity").ComparePosition(k == "ComparePosition").CompareLoadCase(k == "CompareLoadCase").Build(),
                j => NodeLoadComparatorBuilder.Build(j), NewNodeLoad(), With(NewNodeLoad(), NodeLoadChanges[change])));
        }

        /// <summary>
        /// The line-load JSON keys lack the "Compare" prefix, so the fluent lambda maps each key
        /// back to its Compare method by hand.
        /// </summary>
        private const string LineLoadKeys = "LoadIntensity,Position,LoadCase";

        /// <summary>
        /// Loads the whole edge of the shared beam, from -2 at the start to -3 at the end.
        /// </summary>
        private static LineLoad NewLineLoad() => new LineLoad(Dead, LoadedBeam, LoadedBeam.Edge, z1: -2, z2: -3, name: "q1");

        private static readonly Dictionary<string, Action<LineLoad>> LineLoadChanges = new()
        {
            ["none"] = l => { },
            ["heavier end"] = l => l.Z2 = -4,
            ["other edge"] = l => l.Edge = Line(100, 6000),
            ["starts later"] = l => l.Pos1 = 1000,
            ["other load case"] = l => l.LoadCase = new LoadCase(new LoadGroupData.Permanent("G"), name: "Dead 2"),
        };

        [Theory]
        [InlineData("none", "")]
        [InlineData("heavier end", "LoadIntensity")]
        [InlineData("other edge", "Position")]
        [InlineData("starts later", "Position")]
        [InlineData("other load case", "LoadCase")]
        public void LineLoadRules(string change, string expected)
        {
            Assert.Equal(expected, Detecting(LineLoadKeys,
                k => new LineLoadComparatorBuilder().CompareLoadIntensity(k == "LoadIntensity").ComparePosition(k == "Position").CompareLoadCase(k == "LoadCase").Build(),
                j => LineLoadComparatorBuilder.Build(j), NewLineLoad(), With(NewLineLoad(), LineLoadChanges[change])));
        }

        /// <summary>
        /// The third key carries a space. That exact string serves both as the JSON key and as the
        /// flag the fluent side matches, and both surface-load tests use it.
        /// </summary>
        private const string SurfaceLoadKeys = "CompareLoadIntensity,ComparePosition,Compare LoadCase";

        /// <summary>
        /// One shared plate carries every surface load, so only the changes alter the load itself.
        /// </summary>
        private static readonly Plate LoadedPlate = NewPlate();

        /// <summary>
        /// A uniform load of -5 over the left half of the 6000 x 4000 plate, from x 0 to 3000.
        /// </summary>
        private static UniformSurfaceLoad NewUniformLoad() => new UniformSurfaceLoad(LoadedPlate, Dead, z: -5, polygon: Rectangle(0, 0, 3000, 4000), name: "s1");

        private static readonly Dictionary<string, Action<UniformSurfaceLoad>> UniformLoadChanges = new()
        {
            ["none"] = l => { },
            ["heavier"] = l => l.Z = -6,
            ["other polygon"] = l => l.Polygon = Rectangle(0, 0, 3000, 3000),
            ["other load case"] = l => l.LoadCase = new LoadCase(new LoadGroupData.Permanent("G"), name: "Dead 2"),
        };

        [Theory]
        [InlineData("none", "")]
        [InlineData("heavier", "CompareLoadIntensity")]
        [InlineData("other polygon", "ComparePosition")]
        [InlineData("other load case", "Compare LoadCase")]
        public void UniformSurfaceLoadRules(string change, string expected)
        {
            Assert.Equal(expected, Detecting(SurfaceLoadKeys,
                k => new SurfaceLoadComparatorBuilder().CompareLoadIntensity(k == "CompareLoadIntensity").ComparePosition(k == "ComparePosition").CompareLoadCase(k == "Compare LoadCase").Build(),
                j => SurfaceLoadComparatorBuilder.Build(j), NewUniformLoad(), With(NewUniformLoad(), UniformLoadChanges[change])));
        }

        /// <summary>
        /// With threePoints the load gets a third point and the CustomPlaneBy3Pts distribution.
        /// Without it, the third point is null and the distribution is Local_X. The three
        /// intensities are -1, -2 and -3 in both cases.
        /// </summary>
        private static LinearSurfaceLoad NewLinearLoad(bool threePoints = true) => new LinearSurfaceLoad(LoadedPlate, Dead,
            new Point3D(0, 0, 0), new Point3D(3000, 0, 0), threePoints ? new Point3D(0, 4000, 0) : null, -1, -2, -3,
            distribution: threePoints ? eLinearityDirection.CustomPlaneBy3Pts : eLinearityDirection.Local_X, polygon: Rectangle(0, 0, 3000, 4000), name: "s2");

        /// <summary>
        /// "third point dropped" changes both the third point and the distribution, yet the rows
        /// expect only the intensity flag to notice.
        /// </summary>
        private static readonly Dictionary<string, Func<(LinearSurfaceLoad, LinearSurfaceLoad)>> LinearLoadPairs = new()
        {
            ["same"] = () => (NewLinearLoad(), NewLinearLoad()),
            ["same, two points"] = () => (NewLinearLoad(false), NewLinearLoad(false)),
            ["third point dropped"] = () => (NewLinearLoad(), NewLinearLoad(false)),
            ["third point moved"] = () => (NewLinearLoad(), With(NewLinearLoad(), l => l.Point3 = new Point3D(0, 3000, 0))),
            ["heavier second point"] = () => (NewLinearLoad(), With(NewLinearLoad(), l => l.Load2 = -4)),
            ["other polygon"] = () => (NewLinearLoad(), With(NewLinearLoad(), l => l.Polygon = Rectangle(0, 0, 3000, 3000))),
            ["other load case"] = () => (NewLinearLoad(), With(NewLinearLoad(), l => l.LoadCase = new LoadCase(new LoadGroupData.Permanent("G"), name: "Dead 2"))),
        };

        /// <summary>
        /// Two identical two-point loads must compare equal even though their third point is null
        /// on both sides.
        /// </summary>
        [Theory]
        [InlineData("same", "")]
        [InlineData("same, two points", "")]
        [InlineData("third point dropped", "CompareLoadIntensity")]
        [InlineData("third point moved", "CompareLoadIntensity")]
        [InlineData("heavier second point", "CompareLoadIntensity")]
        [InlineData("other polygon", "ComparePosition")]
        [InlineData("other load case", "Compare LoadCase")]
        public void LinearSurfaceLoadRules(string pair, string expected)
        {
            // Pairs are built per test, so an edit on the second load never reaches the first.
            var (a, b) = LinearLoadPairs[pair]();
            // LinearSurfaceLoadComparator has no builder of its own: the fluent side sets its parameters as a caller does.
            Assert.Equal(expected, Detecting(SurfaceLoadKeys,
                k => new LinearSurfaceLoadComparator(new() { CompareLoadIntensity = k == "CompareLoadIntensity", ComparePosition = k == "ComparePosition", CompareLoadCase = k == "Compare LoadCase" }),
                j => new LinearSurfaceLoadComparator(Newtonsoft.Json.JsonConvert.DeserializeObject<ObjectComparators.ComparisonParameters.Load.LinearSurfaceLoadComparisonParameters>(j)), a, b));
        }

        /// <summary>
        /// Key order fixes the order of the expected strings in SupportPointRules.
        /// </summary>
        private const string SupportPointKeys = "CompareDegreesOfFreedom,ComparePosition";

        /// <summary>
        /// A support at the origin with the default support, the global XY plane and zero
        /// eccentricities.
        /// </summary>
        private static SupportPoint NewSupportPoint() =>
            new SupportPoint("S1", null, null, new Point3D(0, 0, 0), Support.GetDefault(), Plane.GlobalXY, eEccType.EccType_C, 0, 0, eDirectionType.Global);

        /// <summary>
        /// "turned" swaps in a plane whose x axis points along global y and whose y axis along
        /// negative x, keeping the same origin.
        /// </summary>
        private static readonly Dictionary<string, Action<SupportPoint>> SupportPointChanges = new()
        {
            ["none"] = s => { },
            ["moved"] = s => s.Point = new Point3D(100, 0, 0),
            ["eccentric"] = s => s.EccZ = 50,
            ["pinned"] = s => s.Support = new Support("Pinned", eSupportType.SupportPoint, Inf, Inf, Inf, 0, 0, 0, 0),
            ["turned"] = s => s.CoordinateSystem = new Plane(new Point3D(0, 0, 0), new Vector3D(0, 1), new Vector3D(-1, 0)),
        };

        /// <summary>
        /// Turning the support's axes counts as a change of degrees of freedom, not of position,
        /// while an eccentricity counts as position.
        /// </summary>
        [Theory]
        [InlineData("none", "")]
        [InlineData("moved", "ComparePosition")]
        [InlineData("eccentric", "ComparePosition")]
        [InlineData("pinned", "CompareDegreesOfFreedom")]
        [InlineData("turned", "CompareDegreesOfFreedom")]
        public void SupportPointRules(string change, string expected)
        {
            // Both routes build a fresh comparator per flag, and fresh support points come from
            // NewSupportPoint.
            Assert.Equal(expected, Detecting(SupportPointKeys,
                k => new SupportPointComparatorBuilder().CompareDegreesOfFreedom(k == "CompareDegreesOfFreedom").ComparePosition(k == "ComparePosition").Build(),
                j => SupportPointComparatorBuilder.Build(j), NewSupportPoint(), With(NewSupportPoint(), SupportPointChanges[change])));
        }
    }
}
