using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace NorroRex.ModelObjects.General
{
    /// <summary>
    /// IEnumerable of all model objects.
    /// </summary>
    public class NorroRexModel : IEnumerable<KeyValuePair<Type, List<ModelObject>>>, INorroRexModel
    {
        /// <summary>
        /// Keyed by exact runtime type. The system and global settings objects are kept outside
        /// this dictionary.
        /// </summary>
        private Dictionary<Type, List<ModelObject>> Model { get; set; }

        public bool IsValid { get => (SystemModelObject.IsValid() && GlobalSettingsObject.IsValid()); }

        public string Name { get; set; }

        public Guid ModelGuid => SystemModelObject.ModelGuid;

        public IReadOnlyDictionary<Type, List<ModelObject>> AsDictionary
        {
            get => ModelAsDictionary();
        }

        /// <summary>
        /// Returns the model as a dictionary with the only key for each list as the ModelObject's derived Type. Usable on C++/CLI side.
        /// </summary>
        /// <returns>Model as dictionary.</returns>
        public IReadOnlyDictionary<Type, List<ModelObject>> ModelAsDictionary()
        {
            // Types with empty lists are left out. The remaining lists are the stored instances,
            // not copies.
            Dictionary<Type, List<ModelObject>> returnValue = new Dictionary<Type, List<ModelObject>>();
            //remove items with 0 elements
            foreach (var item in Model.Where(item => item.Value.Count != 0))
            {
                returnValue.Add(item.Key, item.Value);
            }
            return returnValue;
        }

        public IReadOnlyList<ModelObject> AsList
        {
            get => ModelAsList();
        }

        private IReadOnlyList<ModelObject> ModelAsList()
        {
            // A new list on each call, with global settings and then the system object appended
            // last.
            List<ModelObject> returnValue = Model.Values.SelectMany(x => x).ToList();
            returnValue.Add(GlobalSettingsObject);
            returnValue.Add(SystemModelObject);
            return returnValue;
        }

        /// <summary>
        /// Sets <paramref name="guid"/> as the owner of all model objects in the model.
        /// </summary>
        /// <param name="guid">Guid to set as owner.</param>
        /// <param name="recursive">If true, all structural objects in the model will be set.</param>
        public void SetOwnerGuidForAllObjects(Guid guid, bool recursive = false)
        {
            // The system and global settings objects are not in Model, so their owner guid is left
            // unchanged.
            foreach (var kvp in Model)
            {
                foreach (var obj in kvp.Value)
                {
                    obj.SetOwnerGuid(guid, recursive);
                }
            }
        }

        /// <summary>
        /// System model object. Not null.
        /// </summary>
        public SystemModelObject SystemModelObject { get; private set; } = new SystemModelObject();

        /// <summary>
        /// Global settings model object. Not null.
        /// </summary>
        public GlobalSettingsObject GlobalSettingsObject { get; private set; } = new GlobalSettingsObject();

        /// <summary>
        /// Constructs the model.
        /// </summary>
        public NorroRexModel()
        {
            Model = new Dictionary<Type, List<ModelObject>>();
            // Every constructor runs this after its objects are added.
            FixHangingPortionItems();
        }

        /// <summary>
        /// Constructs the model from single model object <paramref name="object"/>.
        /// </summary>
        /// <param name="object">Object to add in.</param>
        public NorroRexModel(ModelObject @object)
        {
            Model = new Dictionary<Type, List<ModelObject>>();
            Add(@object);
            FixHangingPortionItems();
        }

        /// <summary>
        /// Constructs the model from a list of model objects <paramref name="modelObjectList"/>.
        /// </summary>
        /// <param name="modelObjectList">List of objects.</param>
        public NorroRexModel(IEnumerable<ModelObject> modelObjectList)
        {
            Model = new Dictionary<Type, List<ModelObject>>();
            modelObjectList.ToList().ForEach(@object => Add(@object));
            FixHangingPortionItems();
        }

        /// <summary>
        /// Adds a single object to the model.
        /// </summary>
        /// <param name="object"></param>
        public void Add(ModelObject @object)
        {
            // Exact type match, so a subclass of SystemModelObject goes into Model instead. An
            // existing system object is replaced, not merged.
            if (@object.GetType() == typeof(SystemModelObject))
            {
                SystemModelObject = (SystemModelObject)@object;
                return;
            }

            if (@object.GetType() == typeof(GlobalSettingsObject))
            {
                GlobalSettingsObject = (GlobalSettingsObject)@object;
                return;
            }

            Type objectType = @object.GetType();
            // The list is created even when the object turns out to be a duplicate.
            // ModelAsDictionary hides such empty lists.
            if (!Model.ContainsKey(objectType))
            {
                Model.Add(objectType, new List<ModelObject>());
            }

            // Objects are unique by InstanceGuid within one type. The first one added is kept, and
            // the check is a linear scan.
            if (Model.TryGetValue(objectType, out var existingValues) && existingValues.Any(obj => obj.InstanceGuid == @object.InstanceGuid))
            {
                // don't add the object if it exists in the model
                return;
            }

            Model[objectType].Add(@object);
        }

        /// <summary>
        /// Adds a collection of model objects to the model.
        /// </summary>
        /// <param name="objects"></param>
        public void Add(IEnumerable<ModelObject> objects)
        {
            objects.ToList().ForEach(@object => Add(@object));
        }

        public void Add(INorroRexModel other)
        {
            // The other model's system and global settings objects replace this model's.
            Add(other.AsList.ToList());
        }

        public IEnumerator<KeyValuePair<Type, List<ModelObject>>> GetEnumerator() => Model.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => Model.GetEnumerator();

        /// <summary>
        /// Returns the list of object stored in the model with the given type.
        /// </summary>
        /// <typeparam name="T">Type of object to return.</typeparam>
        /// <returns>List of objects with type given.</returns>
        public IReadOnlyList<T> GetObjectList<T>() where T : IModelObject
        {
            // Matches typeof(T) exactly, so a base type or interface T gives an empty list.
            if (!Model.TryGetValue(typeof(T), out var objectsOfType))
            {
                return new List<T>();
            }
            // Returns a copy.
            return objectsOfType.Cast<T>().ToList();
        }

        public IReadOnlyList<ModelObject> GetObjectList(Type objectType)
        {
            if (!Model.TryGetValue(objectType, out var objectsOfType))
            {
                return new List<ModelObject>();
            }

            // Returns the stored list itself, so changes to the model show through it.
            return objectsOfType;
        }

        //Exposed for testing
        public int ObjectTypesCount { get { return Model.Count; } }

        /// <summary>
        /// Resets the FolderIndex for all hanging portion items to 0.
        /// </summary>
        public void FixHangingPortionItems()
        {
            NorroRexModelPortionFolderHandler.FixHangingPortionItems(this);
        }

        public void Remove(ModelObject @object)
        {
            // Matches by Equals within the object's exact type. The type key stays, even when its
            // list becomes empty.
            if (Model.TryGetValue(@object.GetType(), out var objectsOfType))
            {
                objectsOfType.Remove(@object);
            }
        }
    }
}
