/*
 * Stores three dimensions of a hot rolled square hollow section in Data slots 0 to 2, with no
 * stiffener slots. Only one side length is kept, so unlike the rectangular section there is no
 * width slot, and thickness sits in slot 1, not slot 2.
 */
namespace NorroRex.ModelObjects.Sections
{
    [Macro(SectionMacroCode.eHotSHS_11, "SHS", "HotRolledSHS", "Hot rolled square hollow section")]
    public sealed class RolledSHS : SectionMacro
    {
        /// <summary>
        /// With the defaults, Data becomes 100, 8, 20, in the order height, thickness, radius.
        /// </summary>
        public RolledSHS(float H = 100.0f, float T = 8.0f, float R = 20.0f)
            : base(SectionMacroCode.eHotSHS_11, new float[3], 0)
        {
            Height = H;
            Thickness = T;
            Radius = R;
        }
        /// <summary>
        /// Repeats the defaults that also appear in the MacroParam attributes.
        /// </summary>
        public RolledSHS() : this(100f, 8f, 20f) { }

        /// <summary>
        /// Loads from a proxy and assigns no dimension here.
        /// </summary>
        internal RolledSHS(SectionMacro.SectionMacroProxy proxy):base(proxy, 0) { }

        [MacroParam("H", "Height", "Height", "mm", 100.0f)]
        public float Height
        {
            get { return this.Data[0]; }
            set { Data[0] = value; }
        }

        [MacroParam("T", "Thickness", "Thickness", "mm", 8.0f)]
        public float Thickness
        {
            get { return this.Data[1]; }
            set { Data[1] = value; }
        }

        [MacroParam("R", "Radius", "Radius", "mm", 20.0f)]
        public float Radius
        {
            get { return this.Data[2]; }
            set { Data[2] = value; }
        }
    }
}
