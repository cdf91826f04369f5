/*
 * Stores the single diameter of a hot rolled round bar in Data slot 0, with no stiffener slots.
 */
namespace NorroRex.ModelObjects.Sections
{
    [Macro(SectionMacroCode.eRoundBar_114, "RoundBar", "HotRolled-RoundBar", "Hot rolled round bar section")]
    public sealed class RolledRoundBar : SectionMacro
    {
        /// <summary>
        /// A one-element array holds D, and the default of 20 matches the MacroParam attribute.
        /// </summary>
        public RolledRoundBar(float D = 20) : base(SectionMacroCode.eRoundBar_114, new float[1], 0)
        {
            Diameter = D;
        }

        public RolledRoundBar() : this(20f) { }

        /// <summary>
        /// Assigns nothing here; the diameter comes from the proxy.
        /// </summary>
        internal RolledRoundBar(SectionMacro.SectionMacroProxy proxy) : base(proxy, 0) { }

        [MacroParam("D", "Diameter", "Diameter", "mm", 20.0f)]
        public float Diameter
        {
            get { return this.Data[0]; }
            set { Data[0] = value; }
        }
    }
}
