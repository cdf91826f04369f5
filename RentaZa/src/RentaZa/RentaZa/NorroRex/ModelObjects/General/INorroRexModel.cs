/*
 * Contract for a named model that holds a system object, a global settings object and a flat
 * object list. Objects are added one at a time, in bulk or from another model, can be removed, and
 * are queried by type.
 */
using System;
using System.Collections.Generic;

namespace NorroRex.ModelObjects.General {
    using Result;
    using Structural;

    public interface INorroRexModel {
        SystemModelObject SystemModelObject { get; }

        GlobalSettingsObject GlobalSettingsObject { get; }

        IReadOnlyList<ModelObject> AsList { get; }

        string Name { get; }

        void Add(ModelObject @object);

        void Add(IEnumerable<ModelObject> objects);

        void Add(INorroRexModel other);

        void Remove(ModelObject @object);

        IReadOnlyList<T> GetObjectList<T>() where T : IModelObject;

        IReadOnlyList<ModelObject> GetObjectList(Type objectType);
    }
}
