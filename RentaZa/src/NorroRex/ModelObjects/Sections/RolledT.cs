namespace NorroRex.ModelObjects.Sections
{
    [Macro(SectionMacroCode.eT_16, "T", "HotRolled-T", "Hot rolled T section")]
    public sealed class RolledT : SectionMacro
    {
        /// <summary>
        /// The parameter order Tf then Tw follows the slot order; with the defaults, Data becomes
        /// 200, 100, 10, 6, 12.
        /// </summary>
        public RolledT(float H = 200.0f, float B = 100.0f, float Tf = 10.0f, float Tw = 6.0f, float R = 12.0f)
            : base(SectionMacroCode.eT_16, new float[5], 0)
        {
            Height = H;
            Width = B;
            FlangeThickness = Tf;
            WebThickness = Tw;
            Radius = R;
        }

        /// <summary>
        /// Chains to the same defaults that the MacroParam attributes declare.
        /// </summary>
        public RolledT() : this(200f, 100f, 10f, 6f, 12f) { }

        /// <summary>
        /// Loads from a proxy and assigns no dimension here.
        /// </summary>
        internal RolledT(SectionMacro.SectionMacroProxy proxy) : base(proxy, 0) { }

        [MacroParam("H", "Height", "Height", "mm", 200.0f)]
        public float Height
        {
            get { return this.Data[0]; }
            set { Data[0] = value; }
        }

        [MacroParam("B", "Width", "Width", "mm", 100.0f)]
        public float Width
        {
            get { return this.Data[1]; }
            set { Data[1] = value; }
        }

        [MacroParam("Tf", "FlangeThickness", "Flange Thickness", "mm", 10.0f)]
        public float FlangeThickness
        {
            get { return this.Data[2]; }
            set { Data[2] = value; }
        }

        [MacroParam("Tw", "WebThickness", "Web thickness", "mm", 6.0f)]
        public float WebThickness
        {
            get { return this.Data[3]; }
            set { Data[3] = value; }
        }

        [MacroParam("R", "Radius", "Radius", "mm", 12.0f)]
        public float Radius
        {
            get { return this.Data[4]; }
            set { Data[4] = value; }
        }
    }
}
