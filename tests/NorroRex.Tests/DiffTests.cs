/*
 * Checks the file comparison. ElroFenDiff reads two saved files, either from byte streams or from
 * a DiffBasis, and pairs objects by instance GUID. It sorts them into Diffs, OnlyInA, OnlyInB,
 * Identical and DiffExceptions. Most tests save the small sample model, change it, save it again,
 * and flatten every attribute difference into a sorted "TYPE.ATTR: a -> b" string so each
 * expectation is one array. Rules are tried at three levels: a general rule over the schema's
 * double attributes, an object rule that wraps the comparer before it, and number and enum rules
 * called directly on hand-built attribute proxies. Dynamic proxies read with no model types, and
 * files holding one object twice, are covered as well.
 */
using NorroRex.MathObjects;
using NorroRex.ModelObjects.General;
using NorroRex.ModelObjects.Geometry;
using NorroRex.ModelObjects.Load;
using NorroRex.ModelObjects.Structural;
using NorroRex.Serialization;
using NorroRex.Serialization.Diff;
using RentaZa.Serialization.Desc;
using RentaZa.Serialization.Diff.DiffProxy;
using RentaZa.Serialization.Diff.DiffRules;
using RentaZa.Serialization.Diff.Diffs;
using RentaZa.Serialization.Diff.DynamicDesc;
using RentaZa.Serialization.Diff.Rules;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Xunit;

namespace NorroRex.Tests
{
    public class DiffTests
    {
        /// <summary>
        /// Each call wraps the arrays in new MemoryStreams, so one array can serve as both sides,
        /// as the attribute-rule test does; rules is passed on as given, null included.
        /// </summary>
        private static ElroFenDiff Diff(byte[] a, byte[] b, DiffRules rules = null) => new ElroFenDiff(new MemoryStream(a), new MemoryStream(b), rules);

        /// <summary>
        /// Formats with the invariant culture so doubles read -500 and 2750 on any machine,
        /// matching the expected strings.
        /// </summary>
        private static string Show(IAttrProxy attr) => Convert.ToString(attr.Value, CultureInfo.InvariantCulture);

        /// <summary>
        /// One line per attribute difference, named by the A side's object type and attribute name;
        /// sorting makes the result independent of the order the diffs come out in, so expectations
        /// are written sorted.
        /// </summary>
        private static string[] Changes(IEnumerable<ObjDiff> diffs) =>
            diffs.SelectMany(d => d.Diffs.Select(a => $"{d.A.Desc.ObjType}.{a.A.Desc.AttrName}: {Show(a.A)} -> {Show(a.B)}")).OrderBy(s => s).ToArray();

        /// <summary>Saves the small model, then moves the start node of the beam's line along X by dx, and saves again.</summary>
        private static (byte[] before, byte[] after, NorroRexModel model) MoveStartNode(double dx)
        {
            // The model is returned with the moved node so a caller can change it further and save
            // it again; before holds the bytes from ahead of the move.
            var model = SampleModels.Small();
            var before = SampleModels.Save(model);
            ((Line)model.GetObjectList<Beam>().Single().Edge).StartNode.Value = new Point3D(dx, 0, 0);
            return (before, SampleModels.Save(model), model);
        }

        [Fact]
        public void DiffOfTwoSavedFilesReportsMovedNodeChangedSectionAndAddedLoad()
        {
            // The after bytes are dropped: the section and load change too, and the file is saved
            // once all three changes are in.
            var (before, _, model) = MoveStartNode(-500);
            var beam = model.GetObjectList<Beam>().Single();
            var line = (Line)beam.Edge;
            var oldSection = beam.Section;
            // The new section reuses the beam's material, so no material object appears among the
            // differences.
            beam.Section = SampleModels.Section("IPE 300", beam.Section.Material);
            // The load sits at the line's end node, with -5 along z.
            var load = new NodeLoad(model.GetObjectList<LoadCase>().Single(), beam, line.EndNode, z: -5, name: "F2");
            model.Add(load);

            var diff = Diff(before, SampleModels.Save(model));

            Assert.Equal(new[]
            {
                "MATRIX.MATRIX_OX: 3000 -> 2750", // the line's system sits at its midpoint, (-500 + 6000) / 2
                "POINT.POINT_X: 0 -> -500",
                $"STRUCTURAL_MEMBER.STRUCTURAL_MEMBER_SectionID: SECTION {oldSection.InstanceGuid} -> SECTION {beam.Section.InstanceGuid}",
            }, Changes(diff.Diffs.Values));
            // Three objects changed: the node's point, the line's coordinate system and the beam;
            // the Line object and its end node are not among them.
            Assert.Equal(new[] { line.StartNode.InstanceGuid, line.LocalCoordinateSystem.InstanceGuid, beam.InstanceGuid }.Order(), diff.Diffs.Keys.Order());
            // the new section, the new load and the coordinate system the load owns
            Assert.Equal(new[] { beam.Section.InstanceGuid, load.InstanceGuid, load.LocalCoordinateSystem.InstanceGuid }.Order(), diff.OnlyInB.Keys.Order());
            // Nothing was removed, so no object appears only in A.
            Assert.Empty(diff.OnlyInA);
            Assert.Empty(diff.DiffExceptions);
            Assert.Contains(oldSection.InstanceGuid, diff.Identical.Keys); // still in the model, unchanged
        }

        /// <summary>
        /// A tolerance of 1.0 on every double: only the start node moves, so the line's midpoint
        /// shifts dx / 2 while the node shifts dx, and each shows up as changed only once its own
        /// shift is over 1.
        /// </summary>
        [Theory]
        [InlineData(0.4)]                     // node and line midpoint (0.2) both within 1 mm
        [InlineData(1.6, "POINT")]            // the midpoint moves 0.8 only
        [InlineData(3.0, "MATRIX", "POINT")]  // the midpoint moves 1.5
        public void ToleranceRuleHidesChangesWithinItsTolerance(double dx, params string[] changedTypes)
        {
            var (before, after, _) = MoveStartNode(dx);
            // The basis is built first because GeneralRule needs its A schema; the same basis then
            // goes to ElroFenDiff.
            var basis = new DiffBasis(new MemoryStream(before), new MemoryStream(after));
            // Every object type gets NumberEqualsWithTolerance with 1.0, but only on attributes of
            // value type eDOUBLE.
            var rules = DiffBasis.GeneralRule(basis.ASchema, o => true, a => a.AttrValueType == AttrValueType.eDOUBLE,
                DefaultRules.NumberEqualsWithTolerance, 1.0);

            var diff = new ElroFenDiff(basis, rules);

            // With no changed type given, params yields an empty array, so the first row expects
            // no diff at all; types are compared in sorted order.
            Assert.Equal(changedTypes, diff.Diffs.Values.Select(d => d.A.Desc.ObjType).Order());
            // Every common object is either identical or changed here, so with dx 3.0 two fewer
            // than Common are identical.
            Assert.Equal(basis.Common.Count - changedTypes.Length, diff.Identical.Count);
        }

        [Fact]
        public void ObjectRuleWrapsTheRuleBeforeIt()
        {
            var (before, after, _) = MoveStartNode(-500);
            var rules = new DiffRules();
            // The object rule receives the comparer already in force for MATRIX and returns one
            // that calls it and then drops the MATRIX_OX difference; that removes the moved
            // midpoint from the output while the point's change stays.
            rules.AddObjRule("MATRIX", previous => (a, b, r) => previous(a, b, r).Where(d => d.A.Desc.AttrName != "MATRIX_OX").ToList());

            var diff = Diff(before, after, rules);

            Assert.Equal(new[] { "POINT.POINT_X: 0 -> -500" }, Changes(diff.Diffs.Values));
        }

        [Theory]
        [InlineData("POINT_W", "POINT_X", 10, 0)] // A lacks the attribute: every pair of points ends in DiffExceptions
        [InlineData("POINT_X", "POINT_W", 0, 10)] // B lacks it: every pair differs, with nothing on B's side
        public void RuleNamingAnAttributeTheObjectLacks(string aAttr, string bAttr, int exceptions, int diffs)
        {
            var file = SampleModels.Save(SampleModels.Small());
            var rules = new DiffRules();
            // A POINT rule comparing aAttr on A objects with bAttr on B objects, with zero
            // tolerance.
            rules.AddRule("POINT", aAttr, bAttr, DefaultRules.NumberEqualsWithTolerance, 0.0);

            // The same file is on both sides: without the rule every pair would match, so each
            // exception or diff comes from the rule reading an attribute the points lack.
            var diff = Diff(file, file, rules);

            // 10 points: two nodes on the beam's line, two on each of the plate polygon's four lines
            Assert.Equal(exceptions, diff.DiffExceptions.Count);
            // Each exception names the A point, wraps the missing key as KeyNotFoundException and
            // carries the registered rule itself.
            Assert.All(diff.DiffExceptions, e => Assert.True(e.A.Desc.ObjType == "POINT" && e.InnerException is KeyNotFoundException
                                                             && e.Rule == rules.RulesBy_A_ObjType["POINT"]));
            Assert.Equal(diffs, diff.Diffs.Count);
            // Each diff holds one entry, for POINT_X, with no B attribute since B had no POINT_W.
            Assert.All(diff.Diffs.Values, d => Assert.True(d.A.Desc.ObjType == "POINT" && d.Diffs.Single().A.Desc.AttrName == "POINT_X"
                                                           && d.Diffs.Single().B == null));
        }

        [Fact]
        public void ObjectDiffComparesAnObjectWithItsLoadedAndChangedSelf()
        {
            var model = SampleModels.Small();
            var beam = model.GetObjectList<Beam>().Single();
            // Saving and loading gives a second object with the beam's GUID, so the two are
            // paired; renaming it makes the name the only difference.
            var loaded = SampleModels.Load(SampleModels.Save(model), out _).GetObjectList<Beam>().Single();
            loaded.Name = "B2";

            var diffs = beam.Diff(loaded);

            // The result is keyed by the GUID the two objects share.
            Assert.Equal(beam.InstanceGuid, diffs.Keys.Single());
            Assert.Equal(new[] { "STRUCTURAL_MEMBER.STRUCTURAL_MEMBER_Name: B1 -> B2" }, Changes(diffs.Values));
        }

        [Fact]
        public void DynamicProxiesReadValuesEnumNamesAndReferencesWithoutTypes()
        {
            // No model types are used: values come back as plain objects, enum values as their
            // names, and references as the proxy they point to.
            var proxies = DiffBasis.DeserializeToDynamicProxy(new MemoryStream(SampleModels.Save(SampleModels.Small())));

            var load = proxies.Single(p => p.Desc.ObjType == "NODEFORCE");
            Assert.Equal(-10.0, load.Attrs["NODEFORCE_Z"].Value);
            Assert.Equal("Global", Assert.IsType<EnumAttr>(load.Attrs["NODEFORCE_DirType"]).Value);
            Assert.Equal("EccType_C", Assert.IsType<EnumAttr>(load.Attrs["NODEFORCE_EccType"]).Value);
            // Same, not Equal: the reference holds the LOADCASE proxy object itself rather than
            // its GUID.
            Assert.Same(proxies.Single(p => p.Desc.ObjType == "LOADCASE"), load.Attrs["NODEFORCE_LoadCaseID"].Value);
        }

        /// <summary>A file whose data holds the same node (and its style and layer) twice.</summary>
        private static byte[] FileWithDuplicateGuids()
        {
            var node = new Node(1, 2, 3);
            // WriteBinaryData runs once after each Serialize into the same data stream, which then
            // holds the node twice.
            var writer = new DBSerializer(Guid.Empty);
            var data = new MemoryStream();
            node.Serialize(writer);
            writer.WriteBinaryData(data);
            node.Serialize(writer);
            var file = new MemoryStream();
            // leaveOpen is true so file outlives the archive, whose disposal writes the zip's
            // directory; ToArray must therefore come after the using block.
            using (var zip = new ZipArchive(file, ZipArchiveMode.Create, true))
            {
                // The schema entry is written only after both copies have been serialized.
                using (var schema = zip.CreateEntry(ElroFenFile.SCHEMAFILE).Open())
                    writer.WriteSchema(schema);
                using (var bin = zip.CreateEntry(ElroFenFile.DATAFILE).Open())
                {
                    writer.WriteBinaryData(data);
                    // ToArray copies all of data, whatever its position.
                    bin.Write(data.ToArray());
                }
            }
            return file.ToArray();
        }

        [Theory]
        [InlineData(true, "duplicate instanceGuid in A stream")]
        [InlineData(false, "duplicate instanceGuid in B stream")]
        public void DuplicateGuidInAFileStopsTheDiff(bool inA, string message)
        {
            var good = SampleModels.Save(SampleModels.Small());
            var dup = FileWithDuplicateGuids();

            // The duplicate file goes on one side and a good file on the other; the exception's
            // message names which stream held the duplicate.
            var e = Assert.Throws<ApplicationException>(() => Diff(inA ? dup : good, inA ? good : dup));
            Assert.Contains(message, e.Message);
        }

        [Fact]
        public void DynamicProxiesHandOnADuplicateGuid()
        {
            // The handler gets each duplicate proxy; an exception it throws comes out of
            // DeserializeToDynamicProxy as thrown, so its message, the object type, tells which
            // duplicate came first.
            var e = Assert.Throws<InvalidDataException>(() => DiffBasis.DeserializeToDynamicProxy(new MemoryStream(FileWithDuplicateGuids()),
                duplicate => throw new InvalidDataException(duplicate.Desc.ObjType)));
            Assert.Equal("STYLE", e.Message); // the node's layer writes its style first

            var duplicates = new List<string>();
            var proxies = DiffBasis.DeserializeToDynamicProxy(new MemoryStream(FileWithDuplicateGuids()), duplicate => duplicates.Add(duplicate.Desc.ObjType));
            // Here the handler only records, and the returned list holds twice as many proxies as
            // there were duplicates reported.
            Assert.Equal(proxies.Count, 2 * duplicates.Count); // a handler that returns lets the file load
        }

        /// <summary>
        /// Every proxy here shares one desc typed eDOUBLE; the proxy class follows the runtime type
        /// of value, and any other type throws.
        /// </summary>
        private static IAttrProxy Attr(object value)
        {
            var desc = new DynamicAttrDesc("V", Unit.noUnit, AttrValueType.eDOUBLE);
            return value switch
            {
                int i => new IntAttr(desc, i),
                float f => new FloatAttr(desc, f),
                double d => new DoubleAttr(desc, d),
                string s => new StringAttr(desc, s),
                int[] l => new IntListAttr(desc, l),
                double[] l => new DoubleListAttr(desc, l),
                _ => throw new ArgumentException(value.ToString()),
            };
        }

        /// <summary>
        /// xUnit hands each InlineData value in boxed, so ints, floats, strings and arrays reach
        /// Attr with their own types; param is an absolute tolerance for the Tolerance rules and a
        /// fraction for the Percentage ones, with 0.01 being 1 %.
        /// </summary>
        [Theory]
        [InlineData("Tolerance", 10, 10.5, 0.5, true)]        // int against double, on the limit
        [InlineData("Tolerance", 10f, 10.6, 0.5, false)]
        [InlineData("Tolerance", "10", 10.0, 0.0, true)]      // a number written as text
        [InlineData("Tolerance", "ten", 10.0, 100.0, false)]  // text that is no number
        [InlineData("Percentage", 200, 202.0, 0.01, true)]    // 2 / 200 = 1 %
        [InlineData("Percentage", 0.0, 1.0, 0.5, false)]      // A is 0: measured against B, |0 - 1| / 1 = 100 %
        [InlineData("ListTolerance", new[] { 1, 2 }, new[] { 1.0, 2.5 }, 0.5, true)]
        [InlineData("ListTolerance", new[] { 1, 2 }, new[] { 1.0 }, 10.0, false)] // lengths differ
        [InlineData("ListPercentage", new[] { 100, 200 }, new[] { 101.0, 202.0 }, 0.01, true)]
        [InlineData("ListPercentage", 100, new[] { 100.0 }, 0.01, false)]  // a single number is no list
        [InlineData("Basic", 1, 1f, 0.0, false)]              // an int and a float are never equal without a number rule
        public void NumberRules(string rule, object a, object b, double param, bool equal)
        {
            // Basic takes no parameter, so it is wrapped to fit ParametricRule<double> and ignores
            // param.
            var rules = new Dictionary<string, ParametricRule<double>>
            {
                ["Tolerance"] = DefaultRules.NumberEqualsWithTolerance,
                ["Percentage"] = DefaultRules.NumberEqualsWithinPercentage,
                ["ListTolerance"] = DefaultRules.NumberListEqualsWithTolerance,
                ["ListPercentage"] = DefaultRules.NumberListEqualsWithinPercentage,
                ["Basic"] = (x, y, _) => DefaultRules.BasicValueEquality(x, y),
            };
            Assert.Equal(equal, rules[rule](Attr(a), Attr(b), param));
        }

        [Theory]
        [InlineData("Local", "Global", true)]   // remapped
        [InlineData("Global", "Global", true)]  // not in the map: compared as it is
        [InlineData("Global,Global", "Global,Global", true)]
        [InlineData("Global,Global", "Global", false)] // lengths differ
        [InlineData("Local,Global", "Global,Global", true)] // remapped in a list
        public void EnumRuleWithRemap(string a, string b, bool equal)
        {
            // Every value handed to the proxies is 0, so equality can only come from the enum
            // names.
            var desc = new DynamicAttrDesc("V", Unit.noUnit, AttrValueType.eINT, "eDirectionType");
            // Whether both sides are lists is decided from a alone, so in the row "Global,Global"
            // against "Global", B is a one-name list.
            IAttrProxy Enum(string names) => a.Contains(',') // both sides are lists
                ? new EnumListAttr(desc, names.Split(','), names.Split(',').Select(_ => 0).ToList())
                : new EnumAttr(desc, names, 0);

            Assert.Equal(equal, DefaultRules.EnumEqualsWithRemap(Enum(a), Enum(b), new Dictionary<string, string> { ["Local"] = "Global" }));
        }
    }
}
