namespace NorroRex.ModelObjects.Sections
{
    [Macro(SectionMacroCode.eRolledIorH_1, "IH", "HotRolled-IorH", "Hot rolled I or H section")]
    public sealed class RolledIorH : SectionMacro
    {
        /// <summary>
        /// Sizes the array to five, one element per parameter, and then writes through the setters;
        /// with the defaults, Data becomes 200, 100, 6, 10, 15.
        /// </summary>
        public RolledIorH(float H = 200.0f, float B = 100.0f, float Tw = 6.0f, float Tf = 10.0f, float R = 15.0f)
            : base(SectionMacroCode.eRolledIorH_1, new float[5], 0)
        {
            Height = H;
            FlangeWidth = B;
            WebThickness = Tw;
            FlangeThickness = Tf;
            Radius = R;
        }

        /// <summary>
        /// Repeats the defaults that the MacroParam attributes also declare, so keep them in step.
        /// </summary>
        public RolledIorH() : this(200f, 100f, 6f, 10f, 15f) { }

        /// <summary>
        /// Loads from a proxy and assigns no dimension here.
        /// </summary>
        internal RolledIorH(SectionMacro.SectionMacroProxy proxy):base(proxy, 0) { }

        [MacroParam("H", "Height", "Height", "mm", 200.0f)]
        public float Height
        {
            get { return this.Data[0]; }
            set { Data[0] = value; }
        }

        [MacroParam("B", "FlangeWidth", "Flange width", "mm", 100.0f)]
        public float FlangeWidth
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

        [MacroParam("Tf", "FlangeThickness", "Flange thickness", "mm", 10.0f)]
        public float FlangeThickness
        {
            get { return this.Data[3]; }
            set { Data[3] = value; }
        }

        [MacroParam("R", "Radius", "Rolling Radius", "mm", 15.0f)]
        public float Radius
        {
            get { return this.Data[4]; }
            set { Data[4] = value; }
        }
    }
}
