/*
 * Stores four dimensions of a hot rolled rectangular hollow section in Data slots 0 to 3, with no
 * stiffener slots. Height, width, wall thickness and corner radius each map to one slot and are
 * stored without checks.
 */
namespace NorroRex.ModelObjects.Sections
{
    [Macro(SectionMacroCode.eHotRHS_4, "RHS", "HotRolledRHS", "Hot rolled rectangular hollow section")]
    public sealed class RolledRHS : SectionMacro
    {
        /// <summary>
        /// The four-element array matches the four slot indices; with the defaults, Data becomes
        /// 100, 80, 8, 20.
        /// </summary>
        public RolledRHS(float H = 100.0f, float B = 80.0f, float T = 8.0f, float R = 20.0f)
            :base(SectionMacroCode.eHotRHS_4, new float[4], 0)
        {
            Height = H;
            Width = B;
            Thickness = T;
            Radius = R;
        }

        /// <summary>
        /// Chains to the same defaults that the attributes declare.
        /// </summary>
        public RolledRHS() : this(100f, 80f, 8f, 20f) { }

        /// <summary>
        /// Loads from a proxy and assigns no dimension here.
        /// </summary>
        internal RolledRHS(SectionMacro.SectionMacroProxy proxy) : base(proxy, 0) { }

        [MacroParam("H", "Height", "Height", "mm", 100.0f)]
        public float Height
        {
            get { return this.Data[0]; }
            set { Data[0] = value; }
        }

        [MacroParam("B", "Width", "Width", "mm", 80.0f)]
        public float Width
        {
            get { return this.Data[1]; }
            set { Data[1] = value; }
        }

        [MacroParam("T", "Thickness", "Thickness", "mm", 8.0f)]
        public float Thickness
        {
            get { return this.Data[2]; }
            set { Data[2] = value; }
        }

        [MacroParam("R", "Radius", "Radius", "mm", 20.0f)]
        public float Radius
        {
            get { return this.Data[3]; }
            set { Data[3] = value; }
        }
    }
}
