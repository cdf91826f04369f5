using NorroRex.Connection;
using NorroRex.ModelObjects.General;
using NorroRex.ModelObjects.Load;
using NorroRex.ModelObjects.Material;
using NorroRex.ModelObjects.Sections;
using NorroRex.ModelObjects.Structural;
using NorroRex.Serialization.Diff;
using RentaZa.Serialization.Diff.DiffProxy;
using RentaZa.Util.Other;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace NorroRex.Tests
{
    public class DeepCopyTests
    {
        /// <summary>
        /// Saves only this object, with whatever Save writes along with it, and reads the file back
        /// as untyped proxies in file order.
        /// </summary>
        private static List<ObjProxy> SavedAlone(ModelObject obj)
        {
            var stream = new MemoryStream();
            ConnectionHandler.Save(obj.Yield(), stream);
            // Save leaves the stream at its end; without the rewind the reader would see no data.
            stream.Position = 0;
            return DiffBasis.DeserializeToDynamicProxy(stream);
        }

        /// <summary>A GUID as the position of the object it names in the file, or null for an attribute that holds no GUID.</summary>
        private static string Ref(List<ObjProxy> all, IAttrProxy attr)
        {
            // References compare by position because a copy's objects get new GUIDs; a GUID not in
            // the file is kept as text, so it must match exactly.
            string At(Guid guid) => all.FindIndex(p => p.InstanceGuid == guid) is int i and >= 0 ? "#" + i : guid.ToString();
            return attr switch
            {
                GuidAttr g => At(g.Value),
                GuidListAttr l => string.Join(",", l.Value.Select(At)),
                ModelObject.DynamicModObjRef r => At(r.Get.InstanceGuid),
                ModelObject.DynamicModObjRefList l => string.Join(",", l.Select(o => At(o.InstanceGuid))),
                _ => null,
            };
        }

        /// <summary>
        /// Saves source and copy each alone and checks the files hold the same objects in the same order, with the same values
        /// and references, and that no object of the copy has its source's GUID but those Save adds to every file.
        /// </summary>
        private static void AssertEqualButForGuids(ModelObject source, ModelObject copy)
        {
            var a = SavedAlone(source);
            var b = SavedAlone(copy);
            // Same types in the same order first, so the loop below can pair the objects by index.
            Assert.Equal(a.Select(p => p.Desc.ObjType), b.Select(p => p.Desc.ObjType));
            for (int i = 0; i < a.Count; i++)
            {
                // Only the objects Save adds to every file may keep their GUID in the copy.
                if (a[i].InstanceGuid == b[i].InstanceGuid)
                    Assert.Contains(a[i].Desc.ObjType, new[] { "GLOBAL", "SYS_PortionFolder", "SYS_Model" });
                foreach (var (name, attr) in a[i].Attrs)
                {
                    if (Ref(a, attr) is string reference)
                        Assert.Equal(reference, Ref(b, b[i].Attrs[name]));
                    else
                        Assert.True(attr.ValueEquals(b[i].Attrs[name]), a[i].Desc.ObjType + "." + name);
                }
            }
        }

        [Theory]
        [InlineData("beam")]     // read back by its own deserializer
        [InlineData("nodeLoad")] // read back by the reflective deserializer
        [InlineData("macro")]    // a section macro with the section it belongs to
        public void CopyComparesEqualToItsSourceButForGuids(string which)
        {
            var model = SampleModels.Small();
            ModelObject source = which switch
            {
                "beam" => model.GetObjectList<Beam>().Single(),
                "nodeLoad" => model.GetObjectList<NodeLoad>().Single(),
                _ => new WeldedIorH(120, 12, 300, 8, 140, 14) { Section = SampleModels.Section("WI 300", SampleModels.S355()) },
            };

            var copy = source.DeepValueCopy();

            Assert.Equal(source.GetType(), copy.GetType());
            AssertEqualButForGuids(source, copy);
        }

        [Fact]
        public void CopiesOfSeveralObjectsShareTheCopiesOfWhatTheSourcesShare()
        {
            var model = SampleModels.Small();
            var beam = model.GetObjectList<Beam>().Single();
            var plate = model.GetObjectList<Plate>().Single();

            // Copied in one call, so what both sources share is copied once.
            var copies = new ModelObject[] { beam, plate }.DeepValueCopy().ToList();

            Assert.Equal(2, copies.Count);
            var beamCopy = copies.OfType<Beam>().Single();
            var plateCopy = copies.OfType<Plate>().Single();
            // The beam's section material and the plate's material are one object in the source,
            // so one copy must serve both, distinct from the source's.
            Assert.Same(beamCopy.Section.Material, plateCopy.Material);
            Assert.NotSame(beam.Section.Material, plateCopy.Material);
            Assert.Equal(355, ((Steel)plateCopy.Material).Fy);
            Assert.Equal(12, plateCopy.Thickness);
            // No copy, nor the section and material copied with them, keeps a source GUID.
            Assert.Empty(new[] { beamCopy, plateCopy, beamCopy.Section, (ModelObject)plateCopy.Material }.Select(c => c.InstanceGuid)
                .Intersect(new[] { beam, plate, beam.Section, (ModelObject)plate.Material }.Select(o => o.InstanceGuid)));
        }
    }
}
