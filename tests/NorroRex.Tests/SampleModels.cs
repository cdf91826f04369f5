/*
 * Shared helpers for the tests: factories for a steel material, a steel section and a small model,
 * plus Save and Load built on ConnectionHandler. RoundTrip saves a model, loads it, saves the
 * loaded model again, and diffs the two files object by object. A test that calls it therefore
 * checks both the values it asserts and that writing a loaded model reproduces the first file.
 */
using NorroRex.Connection;
using NorroRex.Constants;
using NorroRex.ModelObjects.General;
using NorroRex.ModelObjects.Geometry;
using NorroRex.ModelObjects.Load;
using NorroRex.ModelObjects.Material;
using NorroRex.ModelObjects.Sections;
using NorroRex.ModelObjects.Structural;
using NorroRex.Serialization.CSDBDeserialization;
using NorroRex.Serialization.Diff;
using RentaZa.Serialization.Desc;
using RentaZa.Serialization.Diff.DiffRules;
using RentaZa.Serialization.Errors;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace NorroRex.Tests
{
    /// <summary>
    /// Models built as a caller builds them, and the save/load round trip the tests share.
    /// </summary>
    public static class SampleModels
    {
        /// <summary>
        /// Returns a new S355 instance on each call, so two calls give two distinct materials.
        /// </summary>
        public static Steel S355() => new Steel("S355", 210000, 0.3, 1.2e-5, 1.2e-5, 7850, 355, 335, 490, 470, 40, 40);

        /// <summary>
        /// Sections are built through the deserialization proxy with a new GUID and a fresh error
        /// handler, and carry only a name, a section type and a material.
        /// </summary>
        public static Section Section(string name, IMaterial material) =>
            new Section.DeserializationProxy { InstanceGuid = Guid.NewGuid(), Name = name, SecType = SectionType.Steel_Standard, Material = material }
                .Deserialize(new SpecificErrorHandler(null, null, new BasicErrorHandler()));

        public static NorroRexModel Small()
        {
            var steel = S355();
            // The line is built from the points the two nodes hold, not from the nodes themselves.
            var beamLine = new Line(new Node(0, 0, 0).Value, new Node(6000, 0, 0).Value);
            var section = Section("IPE 200", steel);
            var beam = new Beam(beamLine, section, Release.GetDefault(), Release.GetDefault(), "B1");
            var polygon = new Polygon(new IEdge[]
            {
                new Line(new NorroRex.MathObjects.Point3D(0, 0, 3000), new NorroRex.MathObjects.Point3D(6000, 0, 3000)),
                new Line(new NorroRex.MathObjects.Point3D(6000, 0, 3000), new NorroRex.MathObjects.Point3D(6000, 4000, 3000)),
                new Line(new NorroRex.MathObjects.Point3D(6000, 4000, 3000), new NorroRex.MathObjects.Point3D(0, 4000, 3000)),
                new Line(new NorroRex.MathObjects.Point3D(0, 4000, 3000), new NorroRex.MathObjects.Point3D(0, 0, 3000)),
            });
            var plate = new Plate(polygon, steel, 12, 500, "P1");
            var loadCase = new LoadCase(new LoadGroupData.Permanent("G"), name: "Dead");
            // The node load sits at the end node of the beam's line, with -10 given as z.
            var nodeLoad = new NodeLoad(loadCase, beam, beamLine.EndNode, z: -10, name: "F1");
            var lineLoad = new LineLoad(loadCase, beam, beamLine, z1: -2, z2: -3, name: "q1");
            // Releases, the beam's line and the polygon are not listed; they reach the saved file
            // through the objects that refer to them.
            return new NorroRexModel(new List<ModelObject> { steel, section, beam, plate, loadCase, nodeLoad, lineLoad });
        }

        public static byte[] Save(NorroRexModel model)
        {
            using var stream = new MemoryStream();
            ConnectionHandler.Save(model, stream);
            // ToArray copies the bytes out before the using declaration disposes the stream.
            return stream.ToArray();
        }

        public static NorroRexModel Load(byte[] file, out IErrorLog errors) => ConnectionHandler.LoadImportFile(new MemoryStream(file), out errors);

        /// <summary>
        /// Saves the model, loads it back, and checks that saving the loaded model gives the same objects and values.
        /// </summary>
        public static NorroRexModel RoundTrip(NorroRexModel model)
        {
            var file = Save(model);
            var loaded = Load(file, out var errors);
            Assert.Empty(errors.Errors);
            var resaved = Save(loaded);
            // The resaved file must load without errors too.
            Load(resaved, out var errorsAgain);
            Assert.Empty(errorsAgain.Errors);
            // The diff compares the first file, A, against the resaved one, B.
            var basis = new DiffBasis(new MemoryStream(file), new MemoryStream(resaved));
            // Every double attribute of every object type is compared with a tolerance of 1e-9
            // rather than exactly.
            var rules = DiffBasis.GeneralRule(basis.ASchema, o => true, a => a.AttrValueType == AttrValueType.eDOUBLE,
                DefaultRules.NumberEqualsWithTolerance, 1e-9);
            var diff = new ElroFenDiff(basis, rules);
            // No object from the first save may be missing from the second.
            Assert.Empty(diff.OnlyInA);
            // Loads read by reflection copy their coordinate system's value into the one they own, under a new GUID.
            Assert.All(diff.OnlyInB.Values, extra => Assert.Equal("MATRIX", extra.Desc.ObjType));
            // Remaining value differences are listed as the type followed by the difference,
            // leaving out those that point at a MATRIX object; the joined list is the failure
            // message.
            var changed = diff.Diffs.Values.SelectMany(d => d.Diffs.Select(a => d.A.Desc.ObjType + ": " + a)).Where(a => !a.Contains("->MATRIX"));
            Assert.True(!changed.Any(), string.Join("\n", changed));
            // Exceptions raised while diffing also fail the round trip.
            Assert.Empty(diff.DiffExceptions);
            return loaded;
        }
    }
}
