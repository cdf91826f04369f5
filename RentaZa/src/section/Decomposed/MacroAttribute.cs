/*
 * Declares the attributes that describe section macros. The class attribute gives the macro code,
 * nick, name and description, and the property attributes give each parameter's label, unit and
 * default or each stiffener's type and placement. Each attribute offers ToTokenString, which
 * flattens its values into one labeled line of text.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;

namespace NorroRex.ModelObjects.Sections
{
    /// <summary>
    /// One per class and not inherited, so a derived macro class needs its own.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class MacroAttribute : Attribute
    {
        public MacroAttribute(SectionMacroCode sectionMacroCode, string nick, string name, string desc, bool hidden = false)
        {
            SectionMacroCode = sectionMacroCode;
            Nick = nick;
            Name = name;
            Desc = desc;
            Hidden = hidden;
        }

        public string Nick { get; }
        public string Name { get; }
        public string Desc { get; }
        public bool Hidden { get; }
        public SectionMacroCode SectionMacroCode { get; }

        public string ToTokenString()
        {
            return string.Concat("Name: ", Name, " Nick: ", Nick, " Desc: ", Desc);
        }
    }

    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
    public class MacroParamAttribute : Attribute
    {
        public int Order { get; }

        /// <summary>
        /// Order defaults through CallerLineNumber to the source line where the attribute is
        /// applied, so sorting by Order follows declaration order in the file unless a value is
        /// passed.
        /// </summary>
        public MacroParamAttribute(string nick, string name, string desc, string unit, float defaultValue, [CallerLineNumber] int order = 0)
        {
            Order = order;
            Nick = nick;
            Name = name;
            Desc = desc;
            Unit = unit;
            DefaultValue = defaultValue;
        }

        public string Nick { get; }
        public string Name { get; }
        public string Desc { get; }
        public string Unit { get; }
        public float DefaultValue { get; }

        public string ToTokenString()
        {
            // DefaultValue is formatted with the current culture, so the decimal separator can
            // differ between machines.
            return "Name: " + Name + " Nick: " + Nick + " Desc: " + Desc + " Unit: " + Unit + " DefaultValue: " + DefaultValue.ToString();
        }
    }

    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
    public class MacroStiffenerAttribute : Attribute
    {
        /// <summary>
        /// The setters are private, so only the constructor assigns these.
        /// </summary>
        public StiffenerType StiffenerType { get; private set; }
        public StiffenerPlacement StiffenerPlacement { get; private set; }

        public MacroStiffenerAttribute(StiffenerType stiffenerType, StiffenerPlacement stiffenerPlacement)
        {
            StiffenerType = stiffenerType;
            StiffenerPlacement = stiffenerPlacement;
        }

        public string ToTokenString()
        {
            return "Type: " + StiffenerType.ToString() + " Placement: " + StiffenerPlacement.ToString();
        }
    }
}
