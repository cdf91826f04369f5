/*
 * Saves a small sample model, loads it back and checks that the loaded beam, plate, line load and
 * node load keep their identities and values. Assert.Same checks that references between objects
 * point to single shared instances in the loaded model.
 */
using NorroRex.ModelObjects.Load;
using NorroRex.ModelObjects.Material;
using NorroRex.ModelObjects.Structural;
using System.Linq;
using Xunit;

namespace NorroRex.Tests
{
    public class SaveLoadTests
    {
        [Fact]
        public void SavedModelLoadsBackWithSameObjectsValuesAndReferences()
        {
            var model = SampleModels.Small();
            var loaded = SampleModels.RoundTrip(model);

            var beam = loaded.GetObjectList<Beam>().Single();
            var original = model.GetObjectList<Beam>().Single();
            Assert.Equal(original.InstanceGuid, beam.InstanceGuid);
            Assert.Equal("B1", beam.Name);
            Assert.Equal("IPE 200", beam.Section.Name);
            Assert.Equal(355, ((Steel)beam.Section.Material).Fy);
            Assert.Equal(6000, beam.Edge.EndNode.Value.X);
            var plate = loaded.GetObjectList<Plate>().Single();
            Assert.Equal(12, plate.Thickness);
            // Same, not Equal: the beam's section and the plate must resolve to one loaded
            // material object, so a material shared before saving stays shared after loading.
            Assert.Same(beam.Section.Material, plate.Material);
            var lineLoad = loaded.GetObjectList<LineLoad>().Single();
            Assert.Equal(-3, lineLoad.Z2);
            // The line load must point at the very beam object just loaded, so loading relinks
            // references by identity.
            Assert.Same(beam, lineLoad.StructuralObject);
            Assert.Same(loaded.GetObjectList<LoadCase>().Single(), loaded.GetObjectList<NodeLoad>().Single().LoadCase);
        }
    }
}
