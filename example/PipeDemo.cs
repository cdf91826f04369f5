using NorroRex.Connection;
using NorroRex.ModelObjects.General;
using NorroRex.Serialization.CSDBDeserialization;
using System;
using System.Linq;

namespace Example
{
    /// <summary>
    /// Sends a model to the running NorroRex program (here the stand-in: dotnet run --project stubs/NorroRexHost),
    /// gets it back with GetObjsByType and prints how many objects of each type came back.
    /// </summary>
    public static class PipeDemo
    {
        public static void Run(NorroRexModel model)
        {
            var timeout = TimeSpan.FromSeconds(10);
            ConnectionHandler.DeleteAll();
            ConnectionHandler.SendModelToNorroRex(model, timeout);
            var back = ConnectionHandler.GetObjsByType(out IErrorLog errors, _timeout: timeout);
            Console.WriteLine($"Sent {model.AsList.Count} objects to NorroRex, got {back.AsList.Count} back ({errors.Errors.Count} errors):");
            foreach (var type in back.AsDictionary.OrderBy(kv => kv.Key.Name))
                Console.WriteLine($"  {type.Key.Name}: {type.Value.Count}");
            foreach (var error in errors.Errors)
                Console.WriteLine("  " + error);
        }
    }
}
