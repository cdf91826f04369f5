/*
 * Builds one small model in code and then takes one of two paths. It either sends the model
 * through the pipe demo, or, given a file path, saves it, loads that file back, reports per-type
 * counts and load errors, and runs the comparison demo on the same file.
 */
using NorroRex.Connection;
using NorroRex.MathObjects;
using NorroRex.ModelObjects.General;
using NorroRex.ModelObjects.Geometry;
using NorroRex.ModelObjects.Load;
using NorroRex.ModelObjects.Material;
using NorroRex.ModelObjects.Sections;
using NorroRex.ModelObjects.Structural;
using NorroRex.Serialization.CSDBDeserialization;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Example
{
    /// <summary>
    /// Builds a small model, saves it to the .elrofen file named on the command line, loads it back
    /// and prints how many objects of each type the loaded model holds.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            // With no argument the usage text goes to standard error and the exit code is 2.
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: Example <model.elrofen> | --pipe");
                return 2;
            }
            // Only an exact "--pipe" selects the pipe demo, and anything else is treated as the
            // file path.
            if (args[0] == "--pipe")
            {
                PipeDemo.Run(BuildModel());
                return 0;
            }
            var model = BuildModel();
            ConnectionHandler.Save(model, args[0]);
            var loaded = ConnectionHandler.LoadImportFile(args[0], out IErrorLog errors);
            Console.WriteLine($"Saved {model.AsList.Count} objects to {args[0]}, loaded {loaded.AsList.Count} back ({errors.Errors.Count} errors):");
            foreach (var type in loaded.AsDictionary.OrderBy(kv => kv.Key.Name))
                Console.WriteLine($"  {type.Key.Name}: {type.Value.Count}");
            foreach (var error in errors.Errors)
                Console.WriteLine("  " + error);
            // Compare reloads the file just written and saves a .changed.elrofen copy beside it.
            Compare.Run(args[0]);
            return 0;
        }

        public static NorroRexModel BuildModel()
        {
            var steel = new Steel("S355", 210000, 0.3, 1.2e-5, 1.2e-5, 7850, 355, 335, 490, 470, 40, 40);
            // The four nodes are the corners of a 6000 by 4000 rectangle at z 0. Nodes a and b end
            // the beam, and all four bound the plate.
            var a = new Node(0, 0, 0);
            var b = new Node(6000, 0, 0);
            var c = new Node(6000, 4000, 0);
            var d = new Node(0, 4000, 0);
            // One line serves as both the beam's axis and the line load's path.
            var beamLine = new Line(a.Value, b.Value);
            // A failed build yields null with the reason in problems, which is only reported here.
            var section = SectionDemo.BuildBeamSection(steel, out string problems);
            if (section == null)
                Console.Error.WriteLine("The beam's section could not be built: " + problems);
            var beam = new Beam(beamLine, section, Release.GetDefault(), Release.GetDefault(), "B1");
            var polygon = new Polygon(new IEdge[] { new Line(a.Value, b.Value), new Line(b.Value, c.Value), new Line(c.Value, d.Value), new Line(d.Value, a.Value) });
            var plate = new Plate(polygon, steel, 10, 500, "P1");
            var loadCase = new LoadCase(new LoadGroupData.Permanent("G"), name: "Dead");
            var nodeLoad = new NodeLoad(loadCase, beam, b, z: -10, name: "F1");
            var lineLoad = new LineLoad(loadCase, beam, beamLine, z1: -2, z2: -2, name: "q1");
            // Beam B1, plate P1 and node load F1 are the only objects of their types here, so
            // Compare's First calls on the saved file can only pick them.
            return new NorroRexModel(new List<ModelObject> { steel, a, b, c, d, section, beam, plate, loadCase, nodeLoad, lineLoad });
        }
    }
}
