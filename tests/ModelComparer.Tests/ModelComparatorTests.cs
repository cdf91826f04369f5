/*
 * Checks whole-model comparison from start to finish. Pair saves a small sample model and an
 * edited copy of it. Each test builds a comparator and checks which GUIDs land in the Added,
 * Deleted, ChangedA, ChangedB and Unchanged buckets. The comparator comes from the default
 * builder, from a parameters object or from a JSON string. The two models reach Compare as file
 * paths, as streams or as models already loaded. Buckets are read through Guids, which drops the
 * system and global settings objects and sorts, so expected lists are sorted the same way by
 * Sorted.
 */
using ModelComparer.ModelComparison;
using ModelComparer.ObjectComparators.ComparatorBuilders;
using ModelComparer.ObjectComparators.ComparisonParameters;
using NorroRex.MathObjects;
using NorroRex.ModelObjects.General;
using NorroRex.ModelObjects.Geometry;
using NorroRex.ModelObjects.Load;
using NorroRex.ModelObjects.Structural;
using NorroRex.Tests;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace ModelComparer.Tests
{
    public class ModelComparatorTests
    {
        /// <summary>
        /// The sample model saved (A), and a loaded copy of it saved again (B) after: its beam's start node moved,
        /// the beam given another section, the plate made thicker, node load F1 deleted and node load F2 added.
        /// </summary>
        private sealed class Pair
        {
            /// <summary>
            /// A holds the bytes of the unedited model and B those of the edited copy. Keeping
            /// bytes lets each test load fresh, independent models or write files from the same
            /// data.
            /// </summary>
            public byte[] A, B;
            /// <summary>
            /// Read from the edited model once every change is made, so Deleted belongs to an
            /// object only A holds, Added and NewSection to objects only B holds, and the rest to
            /// objects present in both.
            /// </summary>
            public Guid Beam, Plate, LineLoad, MovedNode, Deleted, Added, NewSection;

            public Pair()
            {
                // B comes from loading A rather than building a second model, so every object kept
                // in the copy carries the same GUID in both saves, and the buckets can pair A's
                // objects with B's by GUID.
                A = SampleModels.Save(SampleModels.Small());
                var model = SampleModels.Load(A, out _);
                var beam = model.GetObjectList<Beam>().Single();
                var node = beam.Edge.StartNode;
                // The node is moved rather than the beam, which is why the first test also expects
                // the line load lying on the beam's line to show as changed.
                node.Value = new Point3D(0, 0, 500);
                var section = SampleModels.Section("IPE 300", beam.Section.Material);
                beam.Section = section;
                // The section is added to the model as well as assigned to the beam, so B saves it
                // and it shows up in Added.
                model.Add(section);
                var plate = model.GetObjectList<Plate>().Single();
                plate.Thickness = 20;
                var f1 = model.GetObjectList<NodeLoad>().Single();
                // Removing F1 and then building F2 on the same load case, beam and moved node
                // leaves F1's GUID only in A and F2's only in B.
                model.Remove(f1);
                var f2 = new NodeLoad(model.GetObjectList<LoadCase>().Single(), beam, node, z: -5, name: "F2");
                model.Add(f2);
                B = SampleModels.Save(model);
                (Beam, Plate, LineLoad, MovedNode) = (beam.InstanceGuid, plate.InstanceGuid, model.GetObjectList<LineLoad>().Single().InstanceGuid, node.InstanceGuid);
                (Deleted, Added, NewSection) = (f1.InstanceGuid, f2.InstanceGuid, section.InstanceGuid);
            }
        }

        /// <summary>The GUIDs a bucket holds, less the system and global settings objects every model carries.</summary>
        private static List<Guid> Guids(NorroRexModelGuidProxy bucket) =>
            bucket.GetGuids().Where(g => !(bucket.GetObjectByGuid(g) is SystemModelObject || bucket.GetObjectByGuid(g) is GlobalSettingsObject)).OrderBy(g => g).ToList();

        /// <summary>
        /// Sorts expected GUIDs the way Guids sorts a bucket, so Assert.Equal compares lists
        /// whatever order the arguments were given in.
        /// </summary>
        private static List<Guid> Sorted(params Guid[] guids) => guids.OrderBy(g => g).ToList();

        [Fact]
        public void ComparingTwoSavedFilesPutsEachChangeInItsBucket()
        {
            var pair = new Pair();
            // The saves are written into a new temporary folder so that the path-taking overload
            // of Compare is exercised. The folder is deleted once the asserts pass.
            var dir = Directory.CreateTempSubdirectory("comparer").FullName;
            File.WriteAllBytes(Path.Combine(dir, "a.elrofen"), pair.A);
            File.WriteAllBytes(Path.Combine(dir, "b.elrofen"), pair.B);

            var result = new NorroRexModelComparator.Builder().Build().Compare(Path.Combine(dir, "a.elrofen"), Path.Combine(dir, "b.elrofen"));

            // The moved node changes the beam and the line load that lies on the beam's line.
            Assert.Equal(Sorted(pair.Beam, pair.Plate, pair.LineLoad), Guids(result.ChangedA));
            // Both changed buckets list the same GUIDs. ChangedA holds A's copy of each object and
            // ChangedB holds B's copy, as the thickness and section checks below show.
            Assert.Equal(Sorted(pair.Beam, pair.Plate, pair.LineLoad), Guids(result.ChangedB));
            // 12 is the sample plate's thickness before the edit and 20 the value Pair sets, so
            // the plate itself is read back from each side.
            Assert.Equal(12, ((Plate)result.ChangedA.GetObjectByGuid(pair.Plate)).Thickness);
            Assert.Equal(20, ((Plate)result.ChangedB.GetObjectByGuid(pair.Plate)).Thickness);
            Assert.Equal("IPE 200", ((Beam)result.ChangedA.GetObjectByGuid(pair.Beam)).Section.Name);
            Assert.Equal("IPE 300", ((Beam)result.ChangedB.GetObjectByGuid(pair.Beam)).Section.Name);
            Assert.Equal(Sorted(pair.Deleted), Guids(result.Deleted));
            // Added: the new load, the new section, and the coordinate systems the new load owns.
            var added = Guids(result.Added);
            Assert.Contains(pair.Added, added);
            Assert.Contains(pair.NewSection, added);
            // Anything added beyond the load and the section must be a CoordinateSystem, so the
            // test does not depend on how many of them the new load brings.
            Assert.All(added.Except(new[] { pair.Added, pair.NewSection }), g => Assert.IsType<CoordinateSystem>(result.Added.GetObjectByGuid(g)));
            // No comparator is registered for nodes: the node itself stays unchanged.
            Assert.Contains(pair.MovedNode, Guids(result.Unchanged));
            Directory.Delete(dir, true);
        }

        [Fact]
        public void ComparingAFileWithItselfFindsEveryObjectUnchanged()
        {
            // The same bytes feed both streams, so the two models hold identical objects and
            // identical GUIDs.
            var file = SampleModels.Save(SampleModels.Small());

            // Each side gets its own MemoryStream over the shared bytes, so reading one side
            // leaves the other's position untouched.
            var result = new NorroRexModelComparator.Builder().Build().Compare(new MemoryStream(file), new MemoryStream(file));

            Assert.Empty(Guids(result.Added));
            Assert.Empty(Guids(result.Deleted));
            Assert.Empty(Guids(result.ChangedA));
            Assert.Empty(Guids(result.ChangedB));
            var loaded = SampleModels.Load(file, out _);
            // Every loaded object, less the same system and settings objects Guids drops, must
            // appear in Unchanged, so none is lost between buckets.
            Assert.Equal(loaded.AsList.Where(o => !(o is SystemModelObject || o is GlobalSettingsObject)).Select(o => o.InstanceGuid).OrderBy(g => g), Guids(result.Unchanged));
        }

        [Fact]
        public void KindsLeftNullAreNotComparedAndPlatesAreWhenSet()
        {
            var pair = new Pair();
            // Only Plates is set, and every other kind is left null, so beams and line loads get
            // no comparator and their edits go unseen.
            var comparator = NorroRexModelComparator.Builder.Build(new ModelComparisonParameters { Plates = new PlateComparisonParameters() });

            var result = comparator.Compare(SampleModels.Load(pair.A, out _), SampleModels.Load(pair.B, out _));

            // Only the thicker plate is reported, although the beam's section and the line load's
            // position also changed.
            Assert.Equal(Sorted(pair.Plate), Guids(result.ChangedA));
            Assert.Contains(pair.Beam, Guids(result.Unchanged));
            Assert.Contains(pair.LineLoad, Guids(result.Unchanged));
        }

        [Fact]
        public void JsonParametersChooseTheKindsAndRules()
        {
            var pair = new Pair();
            // Beams: position and length off, so only the new section counts; line loads: position off; plates: not named.
            var comparator = NorroRexModelComparator.Builder.Build("{\"Beams\":{\"ComparePosition\":false,\"CompareLength\":false},\"LineLoads\":{\"Position\":false}}");

            var result = comparator.Compare(SampleModels.Load(pair.A, out _), SampleModels.Load(pair.B, out _));

            // The beam still counts as changed through its new section. The line load stays
            // unchanged because position is switched off for it and its intensity is not edited.
            Assert.Equal(Sorted(pair.Beam), Guids(result.ChangedA));
            Assert.Contains(pair.Plate, Guids(result.Unchanged));
            Assert.Contains(pair.LineLoad, Guids(result.Unchanged));
            // The JSON literal null yields no parameters, and Build then returns null instead of a
            // comparator.
            Assert.Null(NorroRexModelComparator.Builder.Build("null"));
        }
    }
}
