/*
 * Describes section macro types through reflection so callers can read and write a macro's
 * parameters without knowing its class. MacroDesc stores the type, its attribute, its public
 * parameterless constructor and one accessor pair per attributed member. MacroParamDesc and
 * MacroStiffenerDesc hold those compiled getters and setters, and the stiffener entry also keeps a
 * short nickname taken from the member name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using NorroRex.ModelObjects.General;
using NorroRex.Serialization;
using RentaZa.Serialization.SerializationAtrributes;
using RentaZa.Util.Other;

namespace NorroRex.ModelObjects.Sections
{
    // ReSharper disable InconsistentNaming
    // ReSharper disable HeapView.BoxingAllocation

    public readonly struct MacroDesc
    {
        public ConstructorInfo Constructor { get; }
        public Type SectionMacroType { get; }
        public MacroAttribute MacroAttribute { get; }
        public IReadOnlyList<MacroParamDesc> Params { get; }
        public IReadOnlyList<MacroStiffenerDesc> Stiffeners { get; }

        public int ParamCount { get; }

        public MacroDesc(Type type, MacroAttribute macroAttribute)
        {
            var fields = new List<MacroParamDesc>();
            var stiffeners = new List<MacroStiffenerDesc>();
            SectionMacroType = type;
            MacroAttribute = macroAttribute;
            // Only a public parameterless instance constructor is looked up; a macro type without
            // one leaves Constructor null, and the Invoke below then fails.
            Constructor = SectionMacroType.GetConstructor(BindingFlags.Instance | BindingFlags.Public, null, Type.EmptyTypes, null);

            // A throwaway instance is built just to read the length of its Data array, which is
            // stored as ParamCount.
            var temp = (SectionMacro) Constructor.Invoke(null);
            ParamCount = temp.Data.Length;

            // A member carrying MacroParamAttribute is recorded only as a parameter, because the
            // stiffener check runs in the else branch.
            foreach (var member in type.GetMembers())
            {
                var macroParamAttribute = Attribute.GetCustomAttribute(member, typeof(MacroParamAttribute)) as MacroParamAttribute;
                if (macroParamAttribute != null)
                {
                    var setter = DynamicMethodUtil.BuildSetter(type, member.Name);
                    var getter = DynamicMethodUtil.BuildGetter(type, member.Name);
                    fields.Add(new MacroParamDesc(macroParamAttribute, setter, getter));
                }
                else
                {
                    var macroStiffenerAttribute = Attribute.GetCustomAttribute(member, typeof(MacroStiffenerAttribute)) as MacroStiffenerAttribute;
                    if (macroStiffenerAttribute != null)
                    {
                        var setter = DynamicMethodUtil.BuildSetter(type, member.Name);
                        var getter = DynamicMethodUtil.BuildGetter(type, member.Name);
                        stiffeners.Add(new MacroStiffenerDesc(macroStiffenerAttribute, setter, getter, member.Name));
                    }
                }
            }

            Params = fields.AsReadOnly();
            Stiffeners = stiffeners.AsReadOnly();
        }

        /// <summary>
        /// Joins the type name, the macro attribute token and each parameter token, each followed
        /// by ';'; with two parameters the result is "Type;Macro;P1;P2;".
        /// </summary>
        public string GetSerializationToken()
        {
            string data = "";
            foreach (var paramDesc in Params)
            {
                data += paramDesc.MacroParamAttribute.ToTokenString() + ";";
            }
            return SectionMacroType + ";" + MacroAttribute.ToTokenString() + ";" + data;
        }
    }

    public readonly struct MacroParamDesc
    {
        public MacroParamAttribute MacroParamAttribute { get; }
        public Action<object, object> Setter { get; }
        public Func<object, object> Getter { get; }

        public MacroParamDesc(MacroParamAttribute attr, Action<object, object> setter, Func<object, object> getter)
        {
            MacroParamAttribute = attr;
            Setter = setter;
            Getter = getter;
        }
    }
    public readonly struct MacroStiffenerDesc
    {
        public MacroStiffenerAttribute MacroStiffenerAttribute { get; }
        public Action<SectionMacro, object> Setter { get; }
        public Func<object, object> Getter { get; }
        public string MemberName { get; }
        public string Nick { get; }

        public MacroStiffenerDesc(MacroStiffenerAttribute attr, Action<SectionMacro, object> setter, Func<object, object> getter, string memberName)
        {
            MacroStiffenerAttribute = attr;
            Setter = setter;
            Getter = getter;
            MemberName = memberName;
            // Drops lowercase letters and then removes "CFS", so a member named "CFSLipStiffener"
            // keeps "CFSLS" and ends as "LS"; digits and other non-letters are kept.
            Nick = new string(memberName.ToCharArray().Where(c => !Char.IsLower(c)).ToArray()).Replace("CFS", "");
        }
    }
}
