/*
 * Stores six dimensions of a welded U section with separate upper and lower flanges in Data slots
 * 0 to 5, with no stiffener slots. The layout is height, web thickness, then a width and thickness
 * for each flange, and every value is stored as given.
 */
namespace NorroRex.ModelObjects.Sections
{
    [Macro(SectionMacroCode.eWeldedC_119, "WU", "Welded-U", "Welded asymmetric U section")]
    public sealed class WeldedC : SectionMacro
    {
        /// <summary>
        /// Writes the slots in order H, Tw, B1, T1, B2, T2; the defaults give flanges of different
        /// sizes, 60 by 10 on top and 100 by 12 below.
        /// </summary>
        public WeldedC(float H = 200.0f, float Tw = 6.0f, float B1 = 60.0f, float T1 = 10.0f, float B2 = 100.0f, float T2 = 12.0f)
            : base(SectionMacroCode.eWeldedC_119, new float[6], 0)
        {
            Height = H;
            WebThickness = Tw;
            UpperWidth = B1;
            UpperThickness = T1;
            LowerWidth = B2;
            LowerThickness = T2;
        }
        public WeldedC() : this(200f, 6f, 60f, 10f, 100f, 12f) { }

        /// <summary>
        /// Loads from a proxy and assigns no dimension here.
        /// </summary>
        internal WeldedC(SectionMacroProxy proxy) : base(proxy, 0) { }

        [MacroParam("H", "Height", "Height", "mm", 200.0f)]
        public float Height
        {
            get { return this.Data[0]; }
            set { Data[0] = value; }
        }

        [MacroParam("Tw", "WebThickness", "Web thickness.", "mm", 6.0f)]
        public float WebThickness
        {
            get { return this.Data[1]; }
            set { Data[1] = value; }
        }

        /// <summary>
        /// The flange widths exclude the web, so with the defaults the top measures 60 + 6 = 66 mm
        /// across flange and web together.
        /// </summary>
        [MacroParam("B1", "UpperWidth", "Upper flange width, not including the web thickness.", "mm", 60.0f)]
        public float UpperWidth
        {
            get { return this.Data[2]; }
            set { Data[2] = value; }
        }

        [MacroParam("T1", "UpperThickness", "Upper flange thickness.", "mm", 10.0f)]
        public float UpperThickness
        {
            get { return Data[3]; }
            set { Data[3] = value; }
        }

        /// <summary>
        /// With the defaults the bottom measures 100 + 6 = 106 mm across flange and web together.
        /// </summary>
        [MacroParam("B2", "LowerWidth", "Lower flange width, not including the web thickness.", "mm", 100.0f)]
        public float LowerWidth
        {
            get { return Data[4]; }
            set { Data[4] = value; }
        }

        [MacroParam("T2", "LowerThickness", "Lower flange thickness.", "mm", 12.0f)]
        public float LowerThickness
        {
            get { return Data[5]; }
            set { Data[5] = value; }
        }
    }
}
