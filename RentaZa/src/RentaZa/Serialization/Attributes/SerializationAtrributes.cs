using System;
using System.Reflection;
using RentaZa.Serialization.Desc;

namespace RentaZa.Serialization.SerializationAtrributes
{
    /// <summary>
    /// The name a class or a property is written under in a model file; without it the C# name is used.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property)]
    public class CustomSerializedNameAttribute : Attribute
    {
        public string Name { get; }

        public CustomSerializedNameAttribute(string name)
        {
            Name = name;
        }

        public static string GetSerializationName(MemberInfo member)
        {
            // Without the attribute, the C# name is used, so renaming such a property also renames
            // it in model files.
            return member.GetCustomAttribute<CustomSerializedNameAttribute>()?.Name ?? member.Name;
        }
    }

    /// <summary>
    /// The unit a numeric property's value is written in, such as mm for haunch dimensions.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class CustomSerializedUnitAttribute : Attribute
    {
        public Unit Unit { get; }

        public CustomSerializedUnitAttribute(Unit unit)
        {
            Unit = unit;
        }
    }

    /// <summary>
    /// A class or a property that the serializers leave out.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property)]
    public class DontSerialize : Attribute
    {
    }

    public static class SerializationNameExtensions
    {
        /// <summary>
        /// Type derives from MemberInfo, so one lookup serves both classes and properties.
        /// </summary>
        public static string GetSerializationName(this Type type) => CustomSerializedNameAttribute.GetSerializationName(type);

        public static string GetSerializationName(this PropertyInfo property) => CustomSerializedNameAttribute.GetSerializationName(property);
    }
}
