/*
 * Builds steel sections from parametric macros with the sample S355 steel and checks each result
 * piece by piece. The checks cover the outline polygon and its length, the plate segments with
 * their mid lines, thicknesses and buckling types, any rolled necks, and the steel design
 * parameters. Each part is found as an object holding an owned-by reference to the section. The
 * static helpers Build, Part, P and Ends are also used by the other section test classes. Further
 * tests cover rebuilding into a given section, inputs the builder rejects, and tapered members
 * that derive the section at a point along a beam.
 */
using NorroRex.Constants;
using NorroRex.ModelObjects;
using NorroRex.ModelObjects.General;
using NorroRex.ModelObjects.Geometry;
using NorroRex.ModelObjects.Sections;
using NorroRex.ModelObjects.Structural;
using NorroRex.Tests;
using System;
using System.Linq;
using Xunit;

namespace SectionTests
{
    public class SectionBuilderTests
    {
        /// <summary>
        /// Fails the test with the builder's problems text as its message when no section comes
        /// back, so callers can rely on a non-null result.
        /// </summary>
        internal static Section Build(SectionMacro macro, string name, eShapingMethod shaping)
        {
            var section = SectionByMacroBuilder.Instance.BuildSectionByMacro(macro, SampleModels.S355(), name, shaping, out string problems);
            Assert.True(section != null, problems);
            return section;
        }

        /// <summary>
        /// Returns the one object of type T that holds an owned-by reference to owner. Single
        /// throws on none or several, so each call also asserts there is exactly one such part.
        /// </summary>
        internal static T Part<T>(IModelObject owner) where T : IModelObject => owner.AsModelObject.GetBackRefHoldersWhere<T>(eReferenceType.eOwnedBy).Single();

        /// <summary>
        /// Rounds to 6 decimals so coordinates computed in floating point compare equal to exact
        /// expected tuples.
        /// </summary>
        internal static (double, double) P(Node node) => (Math.Round(node.Value.X, 6), Math.Round(node.Value.Y, 6));

        /// <summary>
        /// Start point then end point, so the direction of each edge is part of what the tests
        /// compare.
        /// </summary>
        internal static (double, double)[] Ends(IEdge edge) => new[] { P(edge.StartNode), P(edge.EndNode) };

        [Fact]
        public void RolledIorH_GivesOutlineWithRootRadiiPlatesNecksAndDesignValues()
        {
            var macro = new RolledIorH(H: 200, B: 100, Tw: 6, Tf: 10, R: 12);
            var section = Build(macro, "I 200", eShapingMethod.ShapingMethod_HotRolled);

            Assert.True(section.IsValid());
            Assert.Same(section, macro.Section);
            Assert.Equal(("I 200", SectionType.Steel_StandardMacro, "IH"), (section.Name, section.SectionType, section.SubType));
            Assert.Equal("MacroCode=eRolledIorH_1; H=200; B=100; Tw=6; Tf=10; R=12; ", section.Parameters);

            // outline: flanges 100 x 10, web 6 thick, root radius 12 centred at (3 + 12, 100 - 10 - 12)
            var outline = section.GetOutlines().Single();
            // 12 straight lines (2 flange faces, 4 flange ends, 4 under the flanges, 2 web faces)
            // plus 4 root-radius arcs.
            Assert.Equal(16, outline.Edges.Count);
            var arcs = outline.Edges.OfType<Arc>().ToList();
            Assert.All(arcs, arc => Assert.Equal(12, arc.Radius, 6));
            // Centres are at x = ±(6/2 + 12) = ±15 and y = ±(100 - 10 - 12) = ±78. OrderBy makes
            // the check independent of the order in which arcs appear in the outline.
            Assert.Equal(new[] { (-15d, -78d), (-15d, 78d), (15d, -78d), (15d, 78d) },
                arcs.Select(arc => (Math.Round(arc.OrigoPoint.X, 6), Math.Round(arc.OrigoPoint.Y, 6))).OrderBy(c => c));
            // 2 x 100 flange faces + 4 x 10 flange ends + 4 x (50 - 15) under the flanges + 2 x (200 - 2 x 22) web + 4 quarter circles
            Assert.Equal(200 + 40 + 140 + 312 + 24 * Math.PI, outline.Length, 6);

            // plates: flange outstands on the flange mid lines (y = +-95), web between them
            var secDraft = Part<SecDraft_Section>(section);
            Assert.Equal(SecDraft_SectionType.SecDraft_GeneralShape, secDraft.Type);
            var plates = secDraft.PlateSegments;
            // Plate order is top flange left and right outstands, web, then bottom flange left and
            // right; later assertions rely on indices 0 to 4 in this order.
            Assert.Equal(new[] { 10f, 10f, 6f, 10f, 10f }, plates.Select(p => p.Thickness));
            // Flange mid lines lie at y = ±(200/2 - 10/2) = ±95. Each outstand starts on the web
            // line x = 0 and runs 100/2 = 50 outward, and the web spans between the flange mid
            // lines, so every plate meets the others at a shared end point.
            Assert.Equal(new[]
            {
                new[] { (0d, 95d), (-50d, 95d) }, new[] { (0d, 95d), (50d, 95d) }, new[] { (0d, -95d), (0d, 95d) },
                new[] { (0d, -95d), (-50d, -95d) }, new[] { (0d, -95d), (50d, -95d) }
            }, plates.Select(p => Ends(p.Edge)));
            Assert.All(plates, p => Assert.Equal(new[] { PlateBucklingType.SectionDrafter_PlateCalcEff_Rolled }, p.BucklingTypes));

            // a rolled neck of radius 12 joins the web to each flange's two outstands
            var necks = plates[2].GetBackRefHoldersWhere<RolledConnection>(eReferenceType.eOwnedBy);
            // Two necks hang off the web plate, one per flange, each with the macro's root radius
            // R = 12.
            Assert.Equal(new[] { 12d, 12d }, necks.Select(n => n.Radius));
            // The first neck joins the two top outstands and the second the two bottom ones.
            Assert.Equal(new[] { new[] { plates[0], plates[1] }, new[] { plates[3], plates[4] } }, necks.Select(n => n.Flanges.ToArray()));

            // EN 1993-1-1 tables 6.2 and 6.5: rolled I, h/b = 2 > 1.2, tf = 10 <= 40, S355: y-y a, z-z b; LTB h/b <= 2: b
            var design = Part<SectionDesignParam_Steel>(section);
            // Tuple order is y, z, x, LTB; the x curve comes out equal to the z curve.
            Assert.Equal((BucklingCurve.BucklingCurve_A, BucklingCurve.BucklingCurve_B, BucklingCurve.BucklingCurve_B, BucklingCurve.BucklingCurve_B),
                (design.BucklingCurveY, design.BucklingCurveZ, design.BucklingCurveX, design.BucklingCurveLTB));
            Assert.Equal((eSectionShape.SectionShape_ParallelFlanged_I, SectionGeometryClosedness.SectionType_Open, eShapingMethod.ShapingMethod_HotRolled, 200f),
                (design.SectionShape, design.SectionType, design.ShapingMethod, design.Hd));
            Assert.Equal((DesignCode.Standard_EN1993_1_1, eLTB_CalcMode.LTB_RolledWelded, eThicknessToleranceType.ThicknessTolerance_Normal),
                (design.DesignCode_LocalBuckling, design.LTB_CalcMode, design.ThicknessToleranceType));
            // Shear in y is carried by the four flange outstands and shear in z by the web alone.
            Assert.Equal(new[] { plates[0], plates[1], plates[3], plates[4] }, design.ShearY_PlateSegments);
            Assert.Equal(new[] { plates[2] }, design.ShearZ_PlateSegments);
            // The top flange is the pair at y = +95, so positive y points up in the section.
            Assert.Equal(new[] { plates[0], plates[1] }, design.TopFlangePlates);
            Assert.Equal(new[] { plates[3], plates[4] }, design.BottomFlangePlates);
        }

        [Fact]
        public void WeldedIorH_WithUnequalFlanges_PutsTheUpperFlangeOnTopWithoutNecks()
        {
            // Top flange 200 x 12 (B1, Tf1), bottom flange 150 x 10 (B2, Tf2), web 8 thick,
            // overall height 400.
            var section = Build(new WeldedIorH(B1: 200, Tf1: 12, H: 400, Tw: 8, B2: 150, Tf2: 10), "WI 400", eShapingMethod.ShapingMethod_Welded);

            var outline = section.GetOutlines().Single();
            // A welded section has no root radii, so all 12 edges are straight lines.
            Assert.Equal(12, outline.Edges.OfType<Line>().Count());
            // 200 + 150 flange faces, 2 x 12 + 2 x 10 flange ends, 2 x 96 + 2 x 71 beside the web, 2 x (400 - 22) web
            Assert.Equal(350 + 44 + 334 + 756, outline.Length, 6);

            var secDraft = Part<SecDraft_Section>(section);
            Assert.Equal(SecDraft_SectionType.SecDraft_GeneralPlate, secDraft.Type);
            var plates = secDraft.PlateSegments;
            Assert.Equal(new[] { 12f, 12f, 8f, 10f, 10f }, plates.Select(p => p.Thickness));
            // With the outer faces at ±200, the mid lines sit at y = 200 - 12/2 = 194 at the top
            // and y = -(200 - 10/2) = -195 at the bottom. Outstands are 200/2 = 100 and 150/2 = 75
            // long.
            Assert.Equal(new[]
            {
                new[] { (0d, 194d), (-100d, 194d) }, new[] { (0d, 194d), (100d, 194d) }, new[] { (0d, -195d), (0d, 194d) },
                new[] { (0d, -195d), (-75d, -195d) }, new[] { (0d, -195d), (75d, -195d) }
            }, plates.Select(p => Ends(p.Edge)));
            Assert.All(plates, p => Assert.Equal(new[] { PlateBucklingType.SectionDrafter_PlateCalcEff_Welded }, p.BucklingTypes));
            // Welded sections get no rolled necks on the web.
            Assert.Empty(plates[2].GetBackRefHoldersWhere<RolledConnection>(eReferenceType.eOwnedBy));

            // EN 1993-1-1 tables 6.2 and 6.5, welded I, tf = 12 <= 40: y-y b, z-z c; LTB h/b = 400/200 <= 2: c; plates to EN 1993-1-5
            var design = Part<SectionDesignParam_Steel>(section);
            Assert.Equal((BucklingCurve.BucklingCurve_B, BucklingCurve.BucklingCurve_C, BucklingCurve.BucklingCurve_C),
                (design.BucklingCurveY, design.BucklingCurveZ, design.BucklingCurveLTB));
            Assert.Equal((eSectionShape.SectionShape_Welded_I, eShapingMethod.ShapingMethod_Welded, DesignCode.Standard_EN1993_1_5, 400f),
                (design.SectionShape, design.ShapingMethod, design.DesignCode_LocalBuckling, design.Hd));
        }

        [Fact]
        public void RolledCHS_GivesCircleWithHoleAndOneCircularPlate()
        {
            var section = Build(new RolledCHS(D: 200, T: 10), "CHS 200", eShapingMethod.ShapingMethod_HotRolled);

            var outline = section.GetOutlines().Single();
            // One closed arc forms the whole outer circle: radius D/2 = 100, centred on the
            // origin.
            var circle = Assert.IsType<Arc>(Assert.Single(outline.Edges));
            Assert.True(circle.IsCircle);
            Assert.Equal((100d, 0d, 0d), (Math.Round(circle.Radius, 6), Math.Round(circle.OrigoPoint.X, 6), Math.Round(circle.OrigoPoint.Y, 6)));
            var hole = Assert.Single(outline.Holes);
            Assert.Equal(POLYGON_type.hole, hole.PolygonType);
            // Hole radius is 100 - T = 90.
            Assert.Equal(90, Assert.IsType<Arc>(Assert.Single(hole.Edges)).Radius, 6);

            var plate = Assert.Single(Part<SecDraft_Section>(section).PlateSegments);
            var midLine = Assert.IsType<Arc>(plate.Edge);
            Assert.True(midLine.IsCircle);
            // The single plate follows the mid wall: radius (100 + 90) / 2 = 95, thickness T = 10.
            Assert.Equal((95d, 10f), (Math.Round(midLine.Radius, 6), plate.Thickness));

            // EN 1993-1-1 table 6.2: hot finished hollow section, S355: a; table 6.4 other sections for LTB: d
            var design = Part<SectionDesignParam_Steel>(section);
            Assert.Equal((BucklingCurve.BucklingCurve_A, BucklingCurve.BucklingCurve_A, BucklingCurve.BucklingCurve_D),
                (design.BucklingCurveY, design.BucklingCurveZ, design.BucklingCurveLTB));
            Assert.Equal((eSectionShape.SectionShape_CHS, SectionGeometryClosedness.SectionType_Closed, eLTB_CalcMode.LTB_GeneralCase, 200f),
                (design.SectionShape, design.SectionType, design.LTB_CalcMode, design.Hd));
            // The one circular plate carries shear in both directions.
            Assert.Equal(new[] { plate }, design.ShearY_PlateSegments);
            Assert.Equal(new[] { plate }, design.ShearZ_PlateSegments);
        }

        [Fact]
        public void SectionGivenToBeModified_IsTheOneRebuilt()
        {
            var section = Build(new RolledIorH(H: 200, B: 100, Tw: 6, Tf: 10, R: 12), "I 200", eShapingMethod.ShapingMethod_HotRolled);
            var rebuilt = SectionByMacroBuilder.Instance.BuildSectionByMacro(new RolledCHS(D: 200, T: 10), SampleModels.S355(), "CHS 200", eShapingMethod.ShapingMethod_HotRolled, out _, section);

            Assert.Same(section, rebuilt);
            Assert.True(Assert.IsType<Arc>(Assert.Single(section.GetOutlines().Single().Edges)).IsCircle);
        }

        [Theory]
        [InlineData("flanges fill the height", 100f, "I")]
        [InlineData("empty name", 10f, "")]
        public void HarmlessMistake_GivesNoSectionAndTheProblemsText(string mistake, float flangeThickness, string name)
        {
            // With Tf = 100 the two flanges take the full 200 height and leave no web; the other
            // row keeps valid geometry but gives an empty name.
            var macro = new RolledIorH(H: 200, B: 100, Tw: 6, Tf: flangeThickness, R: 12);
            var section = SectionByMacroBuilder.Instance.BuildSectionByMacro(macro, SampleModels.S355(), name, eShapingMethod.ShapingMethod_HotRolled, out string problems);

            Assert.True(section == null, mistake);
            // Both mistakes yield the same general geometric message, so the text does not say
            // which input was wrong.
            Assert.Equal("General geometric error, usually self intersection.", problems);
            // A failed build leaves the macro without a section.
            Assert.Null(macro.Section);
        }

        static TaperedMember Tapered(SectionMacro macro, TaperingFormat format)
        {
            // A 6000 long beam along x, carrying a welded section built from the macro, with
            // default releases at both ends.
            var beam = new Beam(new Line(new Node(0, 0, 0).Value, new Node(6000, 0, 0).Value), Build(macro, "T1", eShapingMethod.ShapingMethod_Welded),
                Release.GetDefault(), Release.GetDefault(), "B1");
            return new TaperedMember(beam, startHeight: 200, endHeight: 400, format, TaperedEccAdjustment.SecOriginal);
        }

        // Half way along a 200 -> 400 taper the section is 300 high; the original one is 200 high, centred on 0.
        [Theory]
        [InlineData(TaperingFormat.Top, -200, 100)]
        [InlineData(TaperingFormat.Centric, -150, 150)]
        [InlineData(TaperingFormat.Bottom, -100, 200)]
        public void TryGetModifiedSection_BuildsTheSectionOfTheHeightAtThePointAlignedAsTheFormatSays(TaperingFormat format, double bottom, double top)
        {
            // WeldedIorH with only H = 200 given; its other parameters keep their defaults.
            var tapered = Tapered(new WeldedIorH(H: 200), format);

            // 0.5 is the relative position along the beam. swallowExceptions: false lets any
            // exception fail the test instead of turning into a false return.
            Assert.True(tapered.TryGetModifiedSection(out Section modified, 0.5f, swallowExceptions: false));

            Assert.Equal(300f, ((WeldedIorH)Part<SectionMacro>(modified)).Height);
            var ys = modified.GetOutlines().Single().Edges.SelectMany(Ends).Select(p => p.Item2).ToList();
            // Top keeps the original top face at 100, so the bottom is 100 - 300 = -200. Bottom
            // keeps -100, so the top is -100 + 300 = 200. Centric gives ±150.
            Assert.Equal((bottom, top), (ys.Min(), ys.Max()));
            // The beam's own section keeps its height of 200, so the modified section is a
            // separate object.
            Assert.Equal(200f, ((WeldedIorH)Part<SectionMacro>(tapered.Beam.Section)).Height);
        }

        [Fact]
        public void TryGetModifiedSection_OfAMacroThatCannotBeTapered_ReturnsFalse()
        {
            var tapered = Tapered(new RolledIorH(), TaperingFormat.Centric);

            // With the default swallowExceptions, the failure comes back as false with a null
            // section.
            Assert.False(tapered.TryGetModifiedSection(out Section modified, 0.5f));
            Assert.Null(modified);
            // The same call with swallowExceptions: false rethrows the ApplicationException.
            Assert.Throws<ApplicationException>(() => tapered.TryGetModifiedSection(out _, 0.5f, swallowExceptions: false));
        }
    }
}
