/*
 * Gathers every model object reachable from a model's objects through public properties and adds
 * them to the model. The search uses reflection: it reads each property typed as ModelObject or
 * IModelObject and recurses into the value, using one shared set of found objects so that each
 * object is visited once and reference cycles end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace NorroRex.ModelObjects.General
{
    public static class NorroRexModelReferenceHandler
    {
        /// <summary>
        /// Each starting object gets its own found set, so objects reachable from several roots are
        /// walked again for each; the union, which also holds the roots themselves, is then added
        /// to the model.
        /// </summary>
        public static void CollectAndAddModelObjectReferences(this NorroRexModel model)
        {
            var foundObjects = new HashSet<ModelObject>();
            foreach (ModelObject obj in model.AsList)
                foundObjects.UnionWith(AddReferencedModelObjects(obj));
            model.Add(foundObjects);
        }

        public static HashSet<ModelObject> AddReferencedModelObjects(ModelObject modelObject)
            => AddReferencedModelObjects(modelObject, new HashSet<ModelObject>());

        /// <summary>
        /// A null object gives a new empty set, not the shared one. The object is added before its
        /// properties are read, so a cycle ends: if A refers to B and B back to A, visiting A adds
        /// A, visiting B adds B, and B's reference to A is skipped.
        /// </summary>
        private static HashSet<ModelObject> AddReferencedModelObjects(ModelObject modelObject, HashSet<ModelObject> FoundObjects)
        {
            if (modelObject == null)
                return [];

            //  Itt vannak azok a dolgok, amiket a PROPERTY -kben keresünk. 
            //  Őket nem szabad semmi gebaszba belerakni, mert belekerülnek a modellbe !
            FoundObjects.Add(modelObject);
            var properties = modelObject.GetType().GetProperties();
            foreach (PropertyInfo property in properties)
            {
                // This unwraps Nullable<T>; for reference types GetUnderlyingType returns null, so
                // the declared type is used.
                var type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;

                // Check if the property type is assignable from ModelObject or IModelObject
                if (typeof(ModelObject).IsAssignableFrom(type) || typeof(IModelObject).IsAssignableFrom(type))
                {
                    // The value must also be an actual ModelObject, so IModelObject values of
                    // other types are skipped; the recursive result is not needed because the call
                    // fills the shared set.
                    if (property.GetValue(modelObject) is ModelObject obj && !FoundObjects.Contains(obj))
                        AddReferencedModelObjects(obj, FoundObjects);
                }                  
            }
            return FoundObjects;
        }
    }
}
