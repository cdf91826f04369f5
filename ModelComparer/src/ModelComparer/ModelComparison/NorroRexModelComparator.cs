/*
 * Compares two models object by object, pairing objects by instance GUID and sorting them into
 * added, deleted, changed and unchanged sets. The nested Builder turns a ModelComparisonParameters
 * set, its defaults or JSON text into a ComparatorStore that maps object types to comparators. The
 * path and stream overloads load both models through ConnectionHandler and pass them to the model
 * overload, which does the sorting.
 */
using System.Collections.Generic;
using System.IO;
using NorroRex.Connection;
using NorroRex.ModelObjects;
using NorroRex.ModelObjects.General;
using NorroRex.ModelObjects.Load;
using NorroRex.ModelObjects.Structural;
using ModelComparer.ObjectComparators;
using ModelComparer.ObjectComparators.ComparatorBuilders;
using ModelComparer.ObjectComparators.ComparatorBuilders.Support;
using ModelComparer.ObjectComparators.ComparisonParameters;
using ModelComparer.ObjectComparators.ComparisonParameters.Load;
using ModelComparer.ObjectComparators.ComparisonParameters.Support;
using Newtonsoft.Json;

namespace ModelComparer.ModelComparison
{
    public class NorroRexModelComparator
    {
        /// <summary>
        /// Keyed by exact runtime type, since Compare looks up v.GetType(); a subclass of a
        /// registered type finds no comparator.
        /// </summary>
        private ComparatorStore Comparators { get; set; } = new();

        public NorroRexModelComparator(ComparatorStore comparators)
        {
            Comparators = comparators;
        }
        
        private NorroRexModelComparator()
        {
        }

        public class ComparatorStore
        {
            public Dictionary<System.Type, IModelObjectComparator> Comparators { get; set; } = new();
        }
        
        public class Builder
        {
            public NorroRexModelComparator Build()
            {
                // Supplies every parameter set with default values, so all seven object types get
                // a comparator.
                return Build(new ModelComparisonParameters() { UniformSurfaceLoads = new UniformSurfaceLoadComparisonParameters(), LinearSurfaceLoads = new LinearSurfaceLoadComparisonParameters(), PointLoads = new NodeLoadComparisonParameters(), Beams = new BeamComparisonParameters(), Plates = new PlateComparisonParameters(), LineLoads = new LineLoadComparisonParameters(), SupportPoint = new SupportPointComparisonParameters() });
            }
        
            /// <summary>
            /// A null parameter set leaves its type unregistered, and matched objects of that type
            /// then always count as unchanged.
            /// </summary>
            public static NorroRexModelComparator Build(ModelComparisonParameters compareOptions)
            {

                var store = new ComparatorStore();
                if (compareOptions.Beams != null) store.Comparators.Add(typeof(Beam), new BeamComparator(compareOptions.Beams));
                if (compareOptions.Plates != null) store.Comparators.Add(typeof(Plate), new PlateComparator(compareOptions.Plates));
                if (compareOptions.PointLoads != null) store.Comparators.Add(typeof(NodeLoad), new NodeLoadComparator(compareOptions.PointLoads));
                if (compareOptions.LineLoads != null) store.Comparators.Add(typeof(LineLoad), new LineLoadComparator(compareOptions.LineLoads));
                if (compareOptions.UniformSurfaceLoads != null) store.Comparators.Add(typeof(UniformSurfaceLoad), new UniformSurfaceLoadComparator(compareOptions.UniformSurfaceLoads));
                if (compareOptions.LinearSurfaceLoads != null) store.Comparators.Add(typeof(LinearSurfaceLoad), new LinearSurfaceLoadComparator(compareOptions.LinearSurfaceLoads));
                if (compareOptions.SupportPoint != null) store.Comparators.Add(typeof(SupportPoint), new SupportPointComparator(compareOptions.SupportPoint));
                
                return new(store);
            }

            /// <summary>
            /// Returns null when the JSON deserializes to null, as the text null does; properties
            /// absent from the JSON stay null and so drop their comparators.
            /// </summary>
            public static NorroRexModelComparator? Build(string json)
            {
                var options = JsonConvert.DeserializeObject<ModelComparisonParameters?>(json);
                if (options is null) return null;
                return Build(options);
            }
        }
        
        public ComparisonResult Compare(string elrofenPathA, string elrofenPathB)
        {
            return Compare(ConnectionHandler.LoadImportFile(elrofenPathA), ConnectionHandler.LoadImportFile(elrofenPathB));
        }

        public ComparisonResult Compare(MemoryStream streamA, MemoryStream streamB)
        {
            return Compare(ConnectionHandler.LoadImportFile(streamA), ConnectionHandler.LoadImportFile(streamB));
        }
        
        /// <summary>
        /// Example: a holds GUIDs 1 and 2, and b holds 2 and 3. Deleted starts as {1, 2}; 2 is
        /// found, removed and compared; 3 is not found and goes to Added; Deleted ends as {1}.
        /// </summary>
        public ComparisonResult Compare(NorroRexModel a, NorroRexModel b)
        {
            var retVal = new ComparisonResult();
            // Add skips system and global settings objects, so those never reach any result set.
            retVal.Deleted.Add(a.AsList);

            foreach (var v in b.AsList)
            {
                if (!retVal.Deleted.ContainsGuid(v.InstanceGuid))
                {
                    retVal.Added.Add(v);
                    continue;
                }

                var modelObject = retVal.Deleted.GetObjectByGuid(v.InstanceGuid);
                if (modelObject is null) continue;

                // Removing the match leaves only unmatched objects of a in Deleted; a second
                // object in b with the same GUID then falls into Added.
                retVal.Deleted.Remove(v.InstanceGuid);

                // Only a registered comparator reporting a difference puts the pair in ChangedA
                // and ChangedB; otherwise a's object goes to Unchanged.
                if (Comparators.Comparators.TryGetValue(v.GetType(), out var comparator) && !comparator.AreEqual(modelObject, v))
                {
                    retVal.ChangedA.Add(modelObject);
                    retVal.ChangedB.Add(v);
                } else
                {
                    retVal.Unchanged.Add(modelObject);
                }
            }

            return retVal;
        }
    }
}
