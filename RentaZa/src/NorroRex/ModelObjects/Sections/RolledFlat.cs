/*
 * Stores the height and thickness of a rolled flat plate in Data slots 0 and 1, with no stiffener
 * slots.
 */
namespace NorroRex.ModelObjects.Sections
{
    [Macro(SectionMacroCode.eFlateShape_10, "FL", "Flat", "Rolled flat steel plate")]
    public sealed class RolledFlat : SectionMacro
    {
        /// <summary>
        /// H goes to slot 0 and T to slot 1; both defaults match the MacroParam attributes below.
        /// </summary>
        public RolledFlat(float H = 300.0f, float T = 25.0f)
            : base(SectionMacroCode.eFlateShape_10, new float[2], 0)
        {
            Height = H;
            Thickness = T;
        }

        public RolledFlat() : this(300f, 25f) { }

        /// <summary>
        /// Assigns nothing here; values come from the proxy.
        /// </summary>
        internal RolledFlat(SectionMacro.SectionMacroProxy proxy) : base(proxy, 0) { }

        [MacroParam("H", "Height", "Height", "mm", 300.0f)]
        public float Height
        {
            get { return this.Data[0]; }
            set { Data[0] = value; }
        }

        [MacroParam("T", "Thickness", "Thickness", "mm", 25.0f)]
        public float Thickness
        {
            get { return this.Data[1]; }
            set { Data[1] = value; }
        }
    }
}
