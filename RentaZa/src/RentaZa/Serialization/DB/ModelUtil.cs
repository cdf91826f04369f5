/*
 * Extension methods that flatten a model stored as lists grouped by type into the objects whose
 * key type is assignable to T. The two shorter overloads only fix the collection and element types
 * and forward to the three-parameter one.
 */
using NorroRex.ModelObjects;
using System;
using System.Collections.Generic;
using System.Linq;

namespace NorroRex.Serialization
{
    public static class ModelUtil
    {
        public static IEnumerable<T> GetObjectsByType<T>(this IDictionary<Type, List<CSModelObject>> model)
        {
            return model.GetObjectsByType<T, List<CSModelObject>, CSModelObject>();
        }
        public static IEnumerable<T> GetObjectsByType<T, Q>(this IEnumerable<KeyValuePair<Type, IList<Q>>> model)
        {
            return model.GetObjectsByType<T, IList<Q>, Q>();
        }
        /// <summary>
        /// Filters on the dictionary key, not on each item's runtime type, and runs lazily;
        /// Cast&lt;T&gt; throws InvalidCastException during enumeration if an item in a matching
        /// list is not a T.
        /// </summary>
        public static IEnumerable<T> GetObjectsByType<T, R, Q>(this IEnumerable<KeyValuePair<Type, R>> model) where R : IEnumerable<Q>
        {
            return model
                .Where(kv => typeof(T).IsAssignableFrom(kv.Key))
                .SelectMany(kv => (IEnumerable<Q>)kv.Value)
                .Cast<T>();
        }
    }
}
