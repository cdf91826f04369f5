/*
 * Stores five dimensions of a welded section with two webs under one flange in Data slots 0 to 4,
 * with no stiffener slots. Web height excludes the flange, and web width is the clear space
 * between the webs, so outer sizes have to be added up from several slots.
 */
namespace NorroRex.ModelObjects.Sections
{
    [Macro(SectionMacroCode.eW_Hat_112, "WPI", "Welded-PI", "Welded PI section")]
    public sealed class WeldedHat : SectionMacro
    {
        /// <summary>
        /// With the defaults, the webs span 300 + 2 × 15 = 330 mm from outer face to outer face,
        /// and the total height is 400 + 30 = 430 mm.
        /// </summary>
        public WeldedHat(float H = 400.0f, float B = 500.0f, float Bw = 300.0f, float Tf = 30.0f, float Tw = 15.0f)
            : base(SectionMacroCode.eW_Hat_112, new float[5], 0)
        {
            WebHeight = H;
            FlangeWidth = B;
            WebWidth = Bw;
            FlangeThickness = Tf;
            WebThickness = Tw;
        }

        public WeldedHat() : this(400f, 500f, 300f, 30f, 15f) { }

        /// <summary>
        /// Loads from a proxy and assigns no dimension here.
        /// </summary>
        internal WeldedHat(SectionMacro.SectionMacroProxy proxy) : base(proxy, 0) { }

        [MacroParam("H", "WebHeight", "Web height, not including the flange.", "mm", 400.0f)]
        public float WebHeight
        {
            get { return this.Data[0]; }
            set { Data[0] = value; }
        }

        [MacroParam("B", "FlangeWidth", "Flange width", "mm", 500.0f)]
        public float FlangeWidth
        {
            get { return this.Data[1]; }
            set { Data[1] = value; }
        }

        /// <summary>
        /// Measured between the inner faces, so the web thickness is not part of this value.
        /// </summary>
        [MacroParam("Bw", "WebWidth", "Web width, measured as the inner free space between the webs.", "mm", 300.0f)]
        public float WebWidth
        {
            get { return this.Data[2]; }
            set { Data[2] = value; }
        }

        [MacroParam("Tf", "FlangeThickness", "Flange thickness", "mm", 30.0f)]
        public float FlangeThickness
        {
            get { return this.Data[3]; }
            set { Data[3] = value; }
        }

        [MacroParam("Tw", "WebThickness", "Web thickness", "mm", 15.0f)]
        public float WebThickness
        {
            get { return this.Data[4]; }
            set { Data[4] = value; }
        }
    }
}
