using RentaZa.Serialization.SerializationAtrributes;

namespace NorroRex.ModelObjects.Sections
{
    [Macro(SectionMacroCode.eWeldedIorH_Slant_118, "WSI", "Welded-SlantedI", "Welded I section with slanted flange")]
    public sealed class WeldedSlantedIH : SectionMacro
    {
        /// <summary>
        /// The base gets a fresh eight-slot array, and the property setters then write each
        /// argument into its slot; the defaults here match the MacroParam defaults.
        /// </summary>
        public WeldedSlantedIH(float B1 = 414.0f, float Tf1 = 30.0f, float H = 397.0f, float Tw = 15.0f, float B2 = 296.0f, float Tf2 = 30.0f, float A = 73.0f, float B12 = 144.0f)
           : base(SectionMacroCode.eWeldedIorH_Slant_118, new float[8])
        {
            SlantedWidth = B1;
            SlantedThickness = Tf1;
            Height = H;
            WebThickness = Tw;
            LowerWidth = B2;
            LowerThickness = Tf2;
            Alpha = A;
            SlantedPosition = B12;
        }
        /// <summary>
        /// A call to WeldedSlantedIH() with no arguments binds to this overload rather than the
        /// all-optional one, with the same values.
        /// </summary>
        public WeldedSlantedIH() : this(414.0f, 30.0f, 397.0f, 15.0f, 296.0f, 30.0f, 73.0f, 144.0f) { }        
        internal WeldedSlantedIH(SectionMacroProxy proxy) : base(proxy, 0) { }        

        /// <summary>
        /// The Data index is the storage order, so a new parameter must take the next free index,
        /// and the array size passed in the constructor must grow with it.
        /// </summary>
        [MacroParam("B1", "SlantedWidth", "Width of the slanted flange", "mm", 414.0f)]
        public float SlantedWidth
        {
            get { return Data[0]; }
            set { Data[0] = value; }
        }

        [MacroParam("Tf1", "SlantedThickness", "Slanted flange thickness.", "mm", 30.0f)]
        public float SlantedThickness
        {
            get { return Data[1]; }
            set { Data[1] = value; }
        }

        [MacroParam("H", "Height", "Height, measured at web center line.", "mm", 397.0f)]
        public float Height
        {
            get { return Data[2]; }
            set { Data[2] = value; }
        }

        [MacroParam("Tw", "WebThickness", "Web thickness.", "mm", 15.0f)]
        public float WebThickness
        {
            get { return Data[3]; }
            set { Data[3] = value; }
        }

        [MacroParam("B2", "LowerWidth", "Lower flange Width.", "mm", 296.0f)]
        public float LowerWidth
        {
            get { return Data[4]; }
            set { Data[4] = value; }
        }

        [MacroParam("Tf2", "LowerThickness", "Lower flange thickness.", "mm", 30.0f)]
        public float LowerThickness
        {
            get { return Data[5]; }
            set { Data[5] = value; }
        }

        /// <summary>
        /// Stored in degrees, while the other seven values are in millimetres.
        /// </summary>
        [MacroParam("A", "Alpha", "Angle of slanted flange, measured from web to the flange's left end, clockwise.", "deg", 73.0f)]
        public float Alpha
        {
            get { return Data[6]; }
            set { Data[6] = value; }
        }

        [MacroParam("B12", "SlantedPosition", "Position of the slanted flange, measured from the web's right side to the flange's right end.", "mm", 144.0f)]
        public float SlantedPosition
        {
            get { return Data[7]; }
            set { Data[7] = value; }
        }
    }
}
