/*
 * Wraps a model with a GUID-to-object index so objects can be looked up by instance GUID; the
 * other read members forward to the wrapped model. The constructor indexes the model's existing
 * objects, Add keeps the model and the index in step, and GetObjectByGuid falls back to a linear
 * scan of the model that caches a hit. ContainsGuid reads only the index.
 */
using NorroRex.ModelObjects;
using NorroRex.ModelObjects.General;
using System.Collections.Generic;
using System.Linq;
using System;

namespace ModelComparer.ModelComparison
{
    public class NorroRexModelGuidProxy : INorroRexModel
    {
        private NorroRexModel Model { get; set; }
        private readonly Dictionary<Guid, ModelObject> objectsGuidStore = new();
        public SystemModelObject SystemModelObject => Model.SystemModelObject;
        public GlobalSettingsObject GlobalSettingsObject => Model.GlobalSettingsObject;

        public IReadOnlyList<ModelObject> AsList => Model.AsList;

        public NorroRexModel AsModel => Model;

        public IReadOnlyList<ModelObject> GetObjectList(System.Type objectType)
        {
            return Model.GetObjectList(objectType);
        }

        public IReadOnlyList<T> GetObjectList<T>() where T : IModelObject
        {
            return Model.GetObjectList<T>();
        }

        public string Name => Model.Name;

        public IReadOnlyList<Guid> GetGuids()
        {
            return objectsGuidStore.Keys.ToList();
        }
        
        internal void Remove(Guid instanceGuid)
        {
            // An unknown GUID throws KeyNotFoundException from the indexer before anything is
            // removed.
            Remove(objectsGuidStore[instanceGuid]);
            objectsGuidStore.Remove(instanceGuid);
        }

        /// <summary>
        /// Touches only the wrapped model; the index keeps the GUID, so ContainsGuid still reports
        /// it.
        /// </summary>
        public void Remove(ModelObject @object)
        {
            Model.Remove(@object);
        }

        public NorroRexModelGuidProxy(NorroRexModel model)
        {
            Model = model;

            foreach (var m in model.AsList)
            {
                // A repeated instance GUID in the wrapped model makes Dictionary.Add throw here.
                objectsGuidStore.Add(m.InstanceGuid, m);
            }
        }
        
        public ModelObject? GetObjectByGuid(Guid guid)
        {
            if (objectsGuidStore.ContainsKey(guid)) return objectsGuidStore[guid];
            return GetObjectByGuid(Model, guid);
        }

        /// <summary>
        /// Returns the first object whose GUID matches and caches it in the index, so later lookups
        /// skip the scan.
        /// </summary>
        ModelObject? GetObjectByGuid(NorroRexModel model, Guid guid)
        {
            foreach (var m in model.AsList)
            {
                if (m.InstanceGuid == guid)
                {
                    objectsGuidStore.Add(guid, m);
                    return m;
                }
            }
            return null;
        }

        public bool ContainsGuid(Guid guid)
        {
            return objectsGuidStore.ContainsKey(guid);
        }

        public void Add(ModelObject @object)
        {
            if (@object is SystemModelObject || @object is GlobalSettingsObject) return; // to be ignored
            Model.Add(@object);
            // On a repeated GUID the model still receives the object, but the index keeps the
            // first one.
            if (!objectsGuidStore.ContainsKey(@object.InstanceGuid))
                objectsGuidStore.Add(@object.InstanceGuid, @object);
        }

        public void Add(IEnumerable<ModelObject> objects)
        {
            foreach (var o in objects)
            {
                Add(o);
            }
        }

        public void Add(INorroRexModel other)
        {
            Add(other.AsList.ToList());
        }
    }
}
