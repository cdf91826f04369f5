/*
 * Stores the single side length of a rolled square bar in Data slot 0, with no stiffener slots.
 */
namespace NorroRex.ModelObjects.Sections
{
    [Macro(SectionMacroCode.eSquareSteel_22, "SQ", "Square", "Rolled square steel plate")]
    public sealed class RolledSquare : SectionMacro
    {
        /// <summary>
        /// A one-element array holds H, and the default of 30 matches the attribute.
        /// </summary>
        public RolledSquare(float H = 30) : base(SectionMacroCode.eSquareSteel_22, new float[1], 0)
        {
            Height = H;
        }

        public RolledSquare() : this(30f) { }

        /// <summary>
        /// Assigns nothing here; the value comes from the proxy.
        /// </summary>
        internal RolledSquare(SectionMacro.SectionMacroProxy proxy) : base(proxy, 0) { }

        [MacroParam("H", "Height", "Height", "mm", 30.0f)]
        public float Height
        {
            get { return this.Data[0]; }
            set { Data[0] = value; }
        }
    }
}
