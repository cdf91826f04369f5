/*
 * Builds, on first use of Instance, a lookup from SectionMacroCode to MacroDesc for every type
 * marked with MacroAttribute. It scans the assembly that defines ModelObject and every loaded
 * assembly that references it, so assemblies loaded later are not included.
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
    public class SectionMacroDescriptor
    {
        /// <summary>
        /// Static storage filled only by the private constructor, which runs once, when Instance is
        /// first read.
        /// </summary>
        private static Dictionary<SectionMacroCode, MacroDesc> _macros { get; } = new Dictionary<SectionMacroCode, MacroDesc>();

        static SectionMacroDescriptor _instance;

        public static SectionMacroDescriptor Instance
        {
            get
            {
                if (_instance == null) _instance = new SectionMacroDescriptor();
                return _instance;
            }
        }

        public IReadOnlyDictionary<SectionMacroCode, MacroDesc> Macros => _macros;

        private SectionMacroDescriptor()
        {
            string definedIn = typeof(ModelObject).Assembly.GetName().Name;
            foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (a.GetName().Name != definedIn)
                {
                    // Assemblies that neither are the defining one nor reference it cannot hold
                    // macro types, so they are skipped before GetTypes is called.
                    if (!a.GetReferencedAssemblies().Any(x => x.Name == definedIn))
                    {
                        continue;
                    }
                }

                Type[] assemblyTypes = a.GetTypes();

                foreach (Type type in assemblyTypes)
                {
                    var attr = (MacroAttribute) Attribute.GetCustomAttribute(type, typeof(MacroAttribute));
                    if (attr != null)
                    {
                        var desc = new MacroDesc(type, attr);
                        // Dictionary.Add throws on a repeated key, so two types declaring the same
                        // SectionMacroCode stop the scan with an exception.
                        _macros.Add(attr.SectionMacroCode, desc);
                    }
                }
            }
        }
    }
}
