/*
 * Round-trips macro-built sections through save and load and checks that the loaded section keeps
 * its identity, macro values, outline, plates, rolled necks and design parameters. It then saves a
 * model to a temporary section bank file, loads previews from it, and builds a fresh section from
 * one preview on a different steel. The static using brings in the Build and Part helpers from the
 * builder tests.
 */
using NorroRex.Connection;
using NorroRex.Constants;
using NorroRex.ModelObjects.General;
using NorroRex.ModelObjects.Geometry;
using NorroRex.ModelObjects.Material;
using NorroRex.ModelObjects.Sections;
using NorroRex.Tests;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;
using static SectionTests.SectionBuilderTests;

namespace SectionTests
{
    public class SectionFileTests
    {
        public static TheoryData<SectionMacro, float[], int, int, int> Macros => new()
        {
            // macro, its values, outline edges, plates, rolled necks
            { new RolledIorH(H: 200, B: 100, Tw: 6, Tf: 10, R: 12), new[] { 200f, 100f, 6f, 10f, 12f }, 16, 5, 2 },
            { new RolledCHS(D: 200, T: 10), new[] { 200f, 10f }, 1, 1, 0 },
        };

        [Theory]
        [MemberData(nameof(Macros))]
        public void SectionBuiltByMacro_SavesAndLoadsBackWithItsParts(SectionMacro macro, float[] values, int edges, int plates, int necks)
        {
            var steel = SampleModels.S355();
            var built = SectionByMacroBuilder.Instance.BuildSectionByMacro(macro, steel, "S1", eShapingMethod.ShapingMethod_HotRolled, out _);

            // A node first: in the loaded model, nodes (those on the section too) come before sections.
            var loaded = SampleModels.RoundTrip(new NorroRexModel(new List<ModelObject> { new Node(0, 0, 0), steel, built }));

            var section = loaded.GetObjectList<Section>().Single();
            Assert.Equal(built.InstanceGuid, section.InstanceGuid);
            // Data holds the constructor values in parameter order.
            Assert.Equal(values, Part<SectionMacro>(section).Data);
            var outline = Part<SectionItem>(section).Polygon;
            Assert.Equal(edges, outline.Edges.Count);
            // Compared against the built outline's length rather than a fixed number, so one test
            // serves every row.
            Assert.Equal(built.GetOutlines().Single().Length, outline.Length, 6);
            var loadedPlates = Part<SecDraft_Section>(section).PlateSegments;
            Assert.Equal(plates, loadedPlates.Count);
            Assert.Equal(Part<SecDraft_Section>(built).PlateSegments.Select(p => p.Thickness), loadedPlates.Select(p => p.Thickness));
            // Necks are counted over the whole loaded model, which holds only this one section.
            Assert.Equal(necks, loaded.GetObjectList<RolledConnection>().Count);
            var design = Part<SectionDesignParam_Steel>(section);
            Assert.Equal((200f, eShapingMethod.ShapingMethod_HotRolled), (design.Hd, design.ShapingMethod));
            // The design parameters must reference the loaded plate objects, so their references
            // are relinked on load.
            Assert.All(design.ShearZ_PlateSegments, p => Assert.Contains(p, loadedPlates));
            Assert.True(section.IsValid());
        }

        [Fact]
        public void SectionBank_LoadsPreviewsFromASavedFile_AndEachBuildsItsSectionOnAnotherSteel()
        {
            var steel = SampleModels.S355();
            var rolled = Build(new RolledIorH(H: 200, B: 100, Tw: 6, Tf: 10, R: 12), "I 200", eShapingMethod.ShapingMethod_HotRolled);
            var tube = Build(new RolledCHS(D: 200, T: 10), "CHS 200", eShapingMethod.ShapingMethod_ColdFormed);
            tube.GroupName = "tubes";
            // A unique temporary name keeps runs apart; the finally block deletes the file even if
            // loading throws.
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".sb");
            ConnectionHandler.Save(new NorroRexModel(new List<ModelObject> { steel, rolled, tube }), path);
            try
            {
                // Previews go into the static SectionBank.SectionPreviews, which is read below
                // after the file is gone.
                SectionBank.LoadSectionPreviews(path);
            }
            finally
            {
                File.Delete(path);
            }

            // Previews come in save order. The CHS reports macro code eHotCHS_8 although it was
            // built cold formed, and its shaping method is kept separately as ColdFormed.
            Assert.Equal(new[] { ("I 200", SectionMacroCode.eRolledIorH_1, eShapingMethod.ShapingMethod_HotRolled), ("CHS 200", SectionMacroCode.eHotCHS_8, eShapingMethod.ShapingMethod_ColdFormed) },
                SectionBank.SectionPreviews.Select(p => (p.Name, p.MacroCode, p.ShapingMethod)));
            var s460 = new Steel("S460", 210000, 0.3, 1.2e-5, 1.2e-5, 7850, 460, 440, 540, 530, 40, 40);
            // CreateSection builds a new section from the preview through the builder, on the
            // material passed in.
            var fromBank = SectionBank.SectionPreviews[1].CreateSection(s460, SectionByMacroBuilder.Instance);

            Assert.True(fromBank.IsValid());
            // The bank section gets a new identity but carries over the name and group name.
            Assert.NotEqual(tube.InstanceGuid, fromBank.InstanceGuid);
            Assert.Equal(("CHS 200", "tubes"), (fromBank.Name, fromBank.GroupName));
            Assert.Same(s460, fromBank.Material);
            Assert.Equal(new[] { 200f, 10f }, Part<SectionMacro>(fromBank).Data);
            // cold formed CHS: buckling curve c (EN 1993-1-1 table 6.2) whatever the steel
            Assert.Equal(BucklingCurve.BucklingCurve_C, Part<SectionDesignParam_Steel>(fromBank).BucklingCurveY);
        }
    }
}
