/*
 * Edits a copy of a model loaded from disk, writes it as a second file and asks the comparator to
 * sort objects between the two files. Because the comparison works on saved files, the save has to
 * come before it. Each printed bucket goes through Listed, which turns every GUID in the bucket
 * back into its object and drops system and global settings objects before counting.
 */
using ModelComparer.ModelComparison;
using NorroRex.Connection;
using NorroRex.Constants;
using NorroRex.MathObjects;
using NorroRex.ModelObjects.General;
using NorroRex.ModelObjects.Load;
using NorroRex.ModelObjects.Sections;
using NorroRex.ModelObjects.Structural;
using RentaZa.Serialization.Errors;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Example
{
    /// <summary>
    /// Makes a changed copy of a saved model (a moved node, a new beam section, a thicker plate, a node load deleted and
    /// another added), saves it beside the original, compares the two files and prints what lands in each bucket.
    /// </summary>
    public static class Compare
    {
        public static void Run(string savedPath)
        {
            // For a savedPath of "m.elrofen" this gives "m.changed.elrofen" in the same folder,
            // and GetFullPath lets a bare file name still yield a directory.
            var changedPath = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(savedPath)), Path.GetFileNameWithoutExtension(savedPath) + ".changed.elrofen");
            var model = ConnectionHandler.LoadImportFile(savedPath);

            // First throws when the model has no beam, and the plate and node load lookups below
            // do the same.
            var beam = model.GetObjectList<Beam>().First();
            var start = beam.Edge.StartNode;
            start.Value = new Point3D(start.Value.X, start.Value.Y, start.Value.Z + 500);
            // A fresh GUID keeps the new section distinct from any existing one, and it reuses the
            // beam's material.
            var section = new Section.DeserializationProxy { InstanceGuid = Guid.NewGuid(), Name = "IPE 300", SecType = SectionType.Steel_Standard, Material = beam.Section.Material }
                .Deserialize(new SpecificErrorHandler(null, null, new BasicErrorHandler()));
            beam.Section = section;
            model.Add(section);
            var plate = model.GetObjectList<Plate>().First();
            plate.Thickness += 5;
            var deleted = model.GetObjectList<NodeLoad>().First();
            model.Remove(deleted);
            // The replacement load sits on the moved start node and reuses the deleted load's
            // case.
            var added = new NodeLoad(deleted.LoadCase, beam, start, z: -5, name: "F2");
            model.Add(added);
            ConnectionHandler.Save(model, changedPath);

            var result = new NorroRexModelComparator.Builder().Build().Compare(savedPath, changedPath);

            Console.WriteLine($"Compared {savedPath} with {changedPath} (moved node of {beam.Name}, {beam.Name} now {section.Name}, {plate.Name} now {plate.Thickness} thick, deleted {deleted.Name}, added {added.Name}):");
            Print("Added", result.Added);
            Print("Deleted", result.Deleted);
            Print("Changed (A)", result.ChangedA);
            Print("Changed (B)", result.ChangedB);
            // Unchanged objects are only summarised as a count per type name.
            var unchanged = Listed(result.Unchanged);
            Console.WriteLine($"  Unchanged: {unchanged.Count} ({string.Join(", ", unchanged.GroupBy(o => o.GetType().Name).OrderBy(g => g.Key).Select(g => $"{g.Key}: {g.Count()}"))})");
        }

        /// <summary>The objects of a bucket, less the system and global settings objects that every model carries.</summary>
        private static List<ModelObject> Listed(NorroRexModelGuidProxy bucket) =>
            bucket.GetGuids().Select(bucket.GetObjectByGuid).Where(o => !(o is SystemModelObject || o is GlobalSettingsObject)).ToList();

        private static void Print(string bucket, NorroRexModelGuidProxy objects)
        {
            var listed = Listed(objects);
            Console.WriteLine($"  {bucket}: {listed.Count}");
            // The label is taken from IName first, then ModelObjectWithName, and is empty when
            // neither applies.
            foreach (var o in listed.OrderBy(o => o.GetType().Name))
                Console.WriteLine($"    {o.GetType().Name} {(o as IName)?.Name ?? (o as ModelObjectWithName)?.Name} {o.InstanceGuid}");
        }
    }
}
