/*
 * Base of the comparison switch classes, giving them one reflective copy constructor so subclasses
 * need no per-property copying code.
 */
using System;
using System.Reflection;

namespace ModelComparer.ObjectComparators.ComparisonParameters;

public abstract class ComparisonParameter
{
    public ComparisonParameter(ComparisonParameter other)
    {
        // Copies only between identical runtime types; otherwise the derived class's initial
        // values stay.
        if (GetType() == other.GetType())
            foreach (var property in GetType().GetProperties())
            {
                var newValue = property.GetValue(other) ?? Activator.CreateInstance(property.PropertyType);
                if (newValue != null)
                    property.SetValue(this, newValue);
                else
                    property.SetValue(this, null);
            }
    }

    public ComparisonParameter()
    {
    }
}
