using NorroRex.Constants;
using NorroRex.ModelObjects.Material;
using NorroRex.ModelObjects.Sections;

namespace Example
{
    /// <summary>
    /// Builds the example beam's section from a section macro through the section builder (Section).
    /// </summary>
    public static class SectionDemo
    {
        /// <summary>
        /// A hot rolled IPE 200 (H 200, B 100, web 5.6, flange 8.5, root radius 12 mm) of the given steel,
        /// with its outline, plate segments and design values; null, with the reason in <paramref name="problems"/>, if it cannot be built.
        /// </summary>
        public static Section BuildBeamSection(Steel steel, out string problems)
        {
            var macro = new RolledIorH(H: 200f, B: 100f, Tw: 5.6f, Tf: 8.5f, R: 12f);
            // The later parameters keep the builder's defaults: a standard steel macro, normal
            // thickness tolerance, origin "API API" and no rotated copy.
            return SectionByMacroBuilder.Instance.BuildSectionByMacro(macro, steel, "IPE 200", eShapingMethod.ShapingMethod_HotRolled, out problems);
        }
    }
}
