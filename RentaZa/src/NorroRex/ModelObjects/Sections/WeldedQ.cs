/*
 * Stores seven dimensions of a welded asymmetric section in Data slots 0 to 6, with no stiffener
 * slots. The layout is height above the lower flange, lower flange width, clear space between the
 * webs, the two flange thicknesses, web thickness and the lower flange offset. Every value is
 * stored as given, with no check that the parts fit together.
 */
namespace NorroRex.ModelObjects.Sections
{
    [Macro(SectionMacroCode.eWQSection_116, "WQ", "Welded-Q", "Welded asymmetric Q section")]
    public sealed class WeldedQ : SectionMacro
    {
        /// <summary>
        /// The parameters feed the slots in order, so H becomes BulgeHeight and C becomes
        /// FlangePosition; with the defaults the total height is 300 + 20 = 320 mm.
        /// </summary>
        public WeldedQ(float H = 300.0f, float B = 300.0f, float Bw = 180.0f, float Tf1 = 15.0f, float Tf2 = 20.0f, float Tw = 10.0f, float C = 25.0f)
            : base(SectionMacroCode.eWQSection_116, new float[7], 0)
        {
            BulgeHeight = H;
            LowerWidth = B;
            WebWidth = Bw;
            UpperThickness = Tf1;
            LowerThickness = Tf2;
            WebThickness = Tw;
            FlangePosition = C;
        }

        /// <summary>
        /// Repeats the defaults that the MacroParam attributes also declare.
        /// </summary>
        public WeldedQ() : this(300f, 300f, 180f, 15f, 20f, 10f, 25f) { }

        /// <summary>
        /// Loads from a proxy and assigns no dimension here.
        /// </summary>
        internal WeldedQ(SectionMacroProxy proxy) : base(proxy, 0) { }

        [MacroParam("H", "BulgeHeight", "Height, not including the lower flange thickness.", "mm", 300.0f)]
        public float BulgeHeight
        {
            get { return this.Data[0]; }
            set { Data[0] = value; }
        }

        [MacroParam("B", "LowerWidth", "Width of the lower flange", "mm", 300.0f)]
        public float LowerWidth
        {
            get { return this.Data[1]; }
            set { Data[1] = value; }
        }

        /// <summary>
        /// This is the clear space, so with the defaults the webs span 180 + 2 × 10 = 200 mm from
        /// outer face to outer face.
        /// </summary>
        [MacroParam("Bw", "WebWidth", "Width of the inner free space between the webs.", "mm", 180.0f)]
        public float WebWidth
        {
            get { return this.Data[2]; }
            set { Data[2] = value; }
        }

        [MacroParam("Tf1", "UpperThickness", "Upper flange thickness", "mm", 15.0f)]
        public float UpperThickness
        {
            get { return this.Data[3]; }
            set { Data[3] = value; }
        }

        [MacroParam("Tf2", "LowerThickness", "Lower flange thickness", "mm", 20.0f)]
        public float LowerThickness
        {
            get { return Data[4]; }
            set { Data[4] = value; }
        }

        [MacroParam("Tw", "WebThickness", "Web thickness", "mm", 10.0f)]
        public float WebThickness
        {
            get { return Data[5]; }
            set { Data[5] = value; }
        }

        /// <summary>
        /// Measured from the outer face of the right web to the right end of the lower flange, so
        /// it sets how far the lower flange reaches past that web.
        /// </summary>
        [MacroParam("C", "FlangePosition", "Distance between right web right edge and the lower flange's rightmost point.", "mm", 25.0f)]
        public float FlangePosition
        {
            get { return Data[6]; }
            set { Data[6] = value; }
        }
    }
}
