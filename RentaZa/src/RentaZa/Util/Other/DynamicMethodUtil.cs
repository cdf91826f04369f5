using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;

namespace RentaZa.Util.Other
{
    /// <summary>Compiled, untyped property accessors for reflection-driven (de)serialization.</summary>
    public static class DynamicMethodUtil
    {
        /// <summary>
        /// DeclaredOnly searches each type on its own. Walking BaseType then finds the most derived
        /// declaration and avoids AmbiguousMatchException when a base property is hidden with new.
        /// </summary>
        private const BindingFlags AnyDeclared = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        public static Func<object, object> BuildGetter(Type type, string propertyName)
        {
            return BuildGetter(type, FindProperty(type, propertyName));
        }

        public static Func<object, object> BuildGetter(Type type, PropertyInfo property)
        {
            var getMethod = FindAccessor(property, false);
            if (getMethod == null)
                throw new ArgumentException("Property " + type.Name + "." + property.Name + " has no getter.", nameof(property));
            var obj = Expression.Parameter(typeof(object), "obj");
            // The Convert to object boxes value-type results.
            var body = Expression.Convert(Expression.Call(Instance(obj, getMethod), getMethod), typeof(object));
            return Expression.Lambda<Func<object, object>>(body, obj).Compile();
        }

        public static Action<object, object> BuildSetter(Type type, string propertyName)
        {
            return BuildSetter(type, FindProperty(type, propertyName));
        }

        /// <summary>Non-public setters work; a property without any setter gets a setter that ignores the value.</summary>
        public static Action<object, object> BuildSetter(Type type, PropertyInfo property)
        {
            var setMethod = FindAccessor(property, true);
            if (setMethod == null)
                return (obj, value) => { };
            var obj = Expression.Parameter(typeof(object), "obj");
            var value = Expression.Parameter(typeof(object), "value");
            // The value is cast to the setter's parameter type at call time. A wrong type throws
            // InvalidCastException, and null for a value-type property throws
            // NullReferenceException.
            var body = Expression.Call(Instance(obj, setMethod), setMethod, Expression.Convert(value, setMethod.GetParameters()[0].ParameterType));
            return Expression.Lambda<Action<object, object>>(body, obj, value).Compile();
        }

        /// <summary>Adds an element to the collection held by <paramref name="listProperty"/> (which must not be null).</summary>
        public static Action<object, object> BuildAdder<T>(Type type, PropertyInfo listProperty)
        {
            var getter = BuildGetter(type, listProperty);
            // The property must hold an ICollection<T> that is not null, and item must be a T, or
            // the call throws.
            return (obj, item) => ((ICollection<T>)getter(obj)).Add((T)item);
        }

        private static Expression Instance(ParameterExpression obj, MethodInfo accessor)
        {
            // Static accessors get a null instance, so obj is ignored for them.
            return accessor.IsStatic ? null : Expression.Convert(obj, accessor.DeclaringType);
        }

        /// <summary>The most derived property with that name (avoids AmbiguousMatchException on hidden properties).</summary>
        private static PropertyInfo FindProperty(Type type, string name)
        {
            for (var t = type; t != null; t = t.BaseType)
            {
                var property = t.GetProperty(name, AnyDeclared);
                if (property != null)
                    return property;
            }
            throw new ArgumentException("Type " + type.Name + " has no property " + name + ".", nameof(name));
        }

        /// <summary>
        /// The accessor, also when it is private or declared only by the overridden base property
        /// (a PropertyInfo of an override does not expose those).
        /// </summary>
        private static MethodInfo FindAccessor(PropertyInfo property, bool setter)
        {
            for (var t = property.DeclaringType; t != null; t = t.BaseType)
            {
                var declared = t.GetProperty(property.Name, AnyDeclared);
                if (declared == null)
                    continue;
                var accessor = setter ? declared.GetSetMethod(true) : declared.GetGetMethod(true);
                if (accessor != null)
                    return accessor;
                // If this level does not override a base property, no base declares the missing
                // accessor, so the search stops. declared always has at least one accessor.
                var other = declared.GetGetMethod(true) ?? declared.GetSetMethod(true);
                if (other.GetBaseDefinition().DeclaringType == other.DeclaringType)
                    return null;
            }
            return null;
        }
    }

    public static class EnumUtil
    {
        /// <summary>Maps an enum value to the member of <typeparamref name="T"/> with the same name.</summary>
        public static T ConvertEnumByName<T>(Enum value) where T : struct, Enum
        {
            // Names match case-sensitively, and a missing name throws ArgumentException. A value
            // with no name prints as a number and is parsed as that number.
            return Enum.Parse<T>(value.ToString());
        }
    }

    public static class EnumerableUtil
    {
        /// <summary>
        /// Wraps a single item in a lazy one-element sequence.
        /// </summary>
        public static IEnumerable<T> Yield<T>(this T item)
        {
            yield return item;
        }
    }
}
