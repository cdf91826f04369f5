/*
 * Exposes one shared builder whose method hands section-by-macro requests to the static
 * SectionBuilder, passing every argument through unchanged except the origin label, which gets an
 * "API " prefix.
 */
using NorroRex.Constants;
using NorroRex.ModelObjects.Material;
using NorroRex.ModelObjects.Sections;
using static NorroRex.ModelObjects.Sections.SectionBank.SectionPreview;

namespace NorroRex.ModelObjects.Sections
{
    /// <summary>
    /// use SectionByMacroBuilder.Instance.BuildSectionByMacro to build a section 
    /// </summary>
    public class SectionByMacroBuilder : IBuildByMacro
    {
        /// <summary>
        /// Created on the first read of Instance and reused for every later call.
        /// </summary>
        private static SectionByMacroBuilder _instance;
        public static SectionByMacroBuilder Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new SectionByMacroBuilder();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Private, so Instance is the only way to obtain the builder.
        /// </summary>
        private SectionByMacroBuilder()
        {
        }

        public Section BuildSectionByMacro(SectionMacro sectionMacro, ISteel material, string name,
            eShapingMethod shapingMethod, out string problems, Section toBeModified = null,
            SectionType sectionType = SectionType.Steel_StandardMacro, eThicknessToleranceType thTolerance = eThicknessToleranceType.ThicknessTolerance_Normal,
            string origin = "API", bool createRotatedCopy = false)
        {
            // The origin is prefixed with "API ", so the default "API" reaches SectionBuilder as
            // "API API"; problems is set by that call.
            return SectionBuilder.BuildSectionByMacro(sectionMacro, material, name, shapingMethod,
                out problems, toBeModified, sectionType, thTolerance, $"API {origin}", createRotatedCopy);
        }
    }
}
