/*
 * Stores the outer diameter and wall thickness of a hot rolled circular hollow section in Data
 * slots 0 and 1, with no stiffener slots.
 */
namespace NorroRex.ModelObjects.Sections
{
    [Macro(SectionMacroCode.eHotCHS_8, "CHS", "HotRolledCHS", "Hot rolled circular hollow section")]
    public sealed class RolledCHS : SectionMacro
    {
        /// <summary>
        /// D goes to slot 0 and T to slot 1, both stored as given with no range check.
        /// </summary>
        public RolledCHS(float D = 300.0f, float T = 18.0f)
            : base(SectionMacroCode.eHotCHS_8, new float[2], 0)
        {
            Diameter = D;
            Thickness = T;
        }

        public RolledCHS() : this(300f, 18f) { }

        /// <summary>
        /// Assigns nothing here; values come from the proxy.
        /// </summary>
        internal RolledCHS(SectionMacro.SectionMacroProxy proxy) : base(proxy, 0) { }

        [MacroParam("D", "Diameter", "Outer Diameter", "mm", 300.0f)]
        public float Diameter
        {
            get { return this.Data[0]; }
            set { Data[0] = value; }
        }

        [MacroParam("T", "Thickness", "Thickness", "mm", 18.0f)]
        public float Thickness
        {
            get { return this.Data[1]; }
            set { Data[1] = value; }
        }
    }
}
