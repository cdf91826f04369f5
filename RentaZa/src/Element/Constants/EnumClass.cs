using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace NorroRex.Constants
{
    /// <summary>
    /// This is the base class for every enumeration in the C# DLL.
    /// </summary>
    /// <remarks>This class should only be inherited.</remarks>
    public abstract class EnumClass
    {

        /// <summary>
        /// Gets the display name.
        /// </summary>
        /// <value>The name.</value>
        public string Name { get; private set; }

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <value>The value.</value>
        public int Value { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="EnumClass" /> class.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="name">The display name.</param>
        protected EnumClass(int value, string name)
        {
            Name = name;
            Value = value;
        }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>A <see cref="System.String" /> that represents this instance.</returns>
        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Determines whether the specified <see cref="object" /> is equal to this instance.
        /// </summary>
        /// <param name="obj">The object to compare with the current object.</param>
        /// <returns><c>true</c> if the specified <see cref="object" /> is equal to this instance; otherwise, <c>false</c>.</returns>
        public override Boolean Equals(Object obj)
        {
            var otherValue = obj as EnumClass;
            if (otherValue == null)
                return false;

            // Requires the exact runtime type, so instances of different subclasses never compare
            // equal, even when their Values match.
            var typeMatches = GetType() == obj.GetType();
            var valueMatches = otherValue.Value.Equals(Value);

            return typeMatches && valueMatches;
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>
        /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table.
        /// </returns>
        public override int GetHashCode()
        {
            // Hashes only Value. This stays consistent with Equals because equal instances always
            // share the same Value.
            return Value.GetHashCode();
        }

        /// <summary>
        /// Gets all values.
        /// </summary>
        /// <typeparam name="T">A subtype of <see cref="EnumClass" />.</typeparam>
        /// <returns>IEnumerable of T.</returns>
        public static IEnumerable<T> GetAll<T>() where T : EnumClass, new()
        {
            var type = typeof(T);
            // DeclaredOnly skips static fields inherited from a base subclass, so only members
            // declared directly on T are returned.
            var fields = type.GetFields(BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly);

            foreach (var info in fields)
            {
                // GetValue ignores the target for static fields, but a new instance is still
                // created on every iteration.
                var instance = new T();
                // Fields of other types, and fields holding null, fail the pattern and are
                // skipped.
                if (info.GetValue(instance) is T locatedValue)
                {
                    yield return locatedValue;
                }
            }
        }

        /// <summary>
        /// Froms the value.
        /// </summary>
        /// <typeparam name="T">A subclass of <see cref="EnumClass" />.</typeparam>
        /// <param name="value">The value.</param>
        /// <returns>T.</returns>
        /// <exception cref="System.ApplicationException">Thrown, if the value is not valid for this enum type.</exception>
        public static T FromValue<T>(int value) where T : EnumClass, new()
        {
            // Returns the instance held in the matching static field rather than a new one.
            var matchingItem = parse<T, int>(value, "value", item => item.Value == value);
            return matchingItem;
        }

        /// <summary>
        /// Froms the name of the display.
        /// </summary>
        /// <typeparam name="T">A subclass of <see cref="EnumClass" />.</typeparam>
        /// <param name="name">The name.</param>
        /// <returns>T.</returns>
        /// <exception cref="System.ApplicationException">Thrown, if the name is not valid for this enum type.</exception>
        public static T FromDisplayName<T>(string name) where T : EnumClass, new()
        {
            // Matching uses string equality, so it is case-sensitive and ordinal.
            var matchingItem = parse<T, string>(name, "display name", item => item.Name == name);
            return matchingItem;
        }

        /// <summary>
        /// Parses the specified value.
        /// </summary>
        /// <typeparam name="T">A subclass of <see cref="EnumClass" />.</typeparam>
        /// <typeparam name="K">The value type of the value that needs to parsed.</typeparam>
        /// <param name="value">The value.</param>
        /// <param name="description">The description.</param>
        /// <param name="predicate">The predicate.</param>
        /// <returns>T.</returns>
        /// <exception cref="System.ApplicationException">Thrown, if no item matches the predicate.</exception>
        private static T parse<T, K>(K value, string description, Func<T, bool> predicate) where T : EnumClass, new()
        {
            // Each call reflects over T again. When values or names are duplicated, the first
            // field returned by reflection wins.
            var matchingItem = GetAll<T>().FirstOrDefault(predicate);

            // Null only when nothing matched, since GetAll never yields null.
            if (matchingItem == null)
            {
                throw new ApplicationException($"'{value}' is not a valid {description} in {typeof(T)}");
            }

            return matchingItem;
        }
    }
}
