namespace NorroRex.ModelObjects.Sections
{
    [Macro(SectionMacroCode.eRolledParallelU_7, "U", "HotRolled-U", "Hot rolled paralell flanged U section")]
    public sealed class RolledParallelU : SectionMacro
    {
        /// <summary>
        /// Writes each parameter through its setter; with the defaults, Data becomes 200, 80, 6,
        /// 11, 13.
        /// </summary>
        public RolledParallelU(float H = 200.0f, float B = 80.0f, float Tw = 6.0f, float Tf = 11.0f, float R = 13.0f)
            : base(SectionMacroCode.eRolledParallelU_7, new float[5], 0)
        {
            Height = H;
            Width = B;
            WebThickness = Tw;
            FlangeThickness = Tf;
            Radius = R;
        }

        /// <summary>
        /// Repeats the defaults that also appear in the MacroParam attributes, so a change must be
        /// made in both places.
        /// </summary>
        public RolledParallelU() : this(200f, 80f, 6f, 11f, 13f) { }

        /// <summary>
        /// Loads from a proxy and assigns no dimension here.
        /// </summary>
        internal RolledParallelU(SectionMacro.SectionMacroProxy proxy) : base(proxy, 0) { }

        [MacroParam("H", "Height", "Height", "mm", 200.0f)]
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

        [MacroParam("Tw", "WebThickness", "Web thickness", "mm", 6.0f)]
        public float WebThickness
        {
            get { return this.Data[2]; }
            set { Data[2] = value; }
        }

        [MacroParam("Tf", "FlangeThickness", "Flange thickness", "mm", 11.0f)]
        public float FlangeThickness
        {
            get { return this.Data[3]; }
            set { Data[3] = value; }
        }

        [MacroParam("R", "Radius", "Rolling Radius", "mm", 13.0f)]
        public float Radius
        {
            get { return this.Data[4]; }
            set { Data[4] = value; }
        }
    }
}
