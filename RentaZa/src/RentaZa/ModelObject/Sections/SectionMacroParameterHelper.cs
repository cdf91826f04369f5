/*
 * Formats a macro's parameters as text by looking up its descriptor and reading each parameter
 * value through the compiled getters.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace NorroRex.ModelObjects.Sections
{
    public static class SectionMacroParameterHelper
    {
        /// <summary>
        /// Gets a list of strings: where every string contains a macro parameter with its value.
        /// </summary>
        public static List<string> GetParameterList(this SectionMacro macro, Func<MacroParamDesc, string> getParamName)
        {
            List<string> list = new List<string>();
            list.Add(string.Format("MacroCode={0}; ", macro.SectionMacroCode));
            // The indexer throws KeyNotFoundException when no registered macro type carries this
            // code.
            var test = SectionMacroDescriptor.Instance.Macros[macro.SectionMacroCode];
            foreach (var paramDesc in test.Params)
            {
                object value = paramDesc.Getter(macro);
                // Each entry takes the form "name=value; ", with the name supplied by the caller's
                // function.
                list.Add(string.Format("{0}={1}; ", getParamName(paramDesc), value));
            }
            return list;
        }

        public static string GetParametersString(this SectionMacro macro, Func<MacroParamDesc, string> getParamName)
        {
            // Entries are joined with no separator, for example "MacroCode=X; h=200; b=100; ".
            return string.Join("", macro.GetParameterList(getParamName));
        }
    }
}
