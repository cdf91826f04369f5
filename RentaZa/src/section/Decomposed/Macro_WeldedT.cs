/*
 * Defines the welded T section macro and stores flange width, flange thickness, total height and
 * web thickness at Data indexes 0 to 3.
 */
using RentaZa.Serialization.SerializationAtrributes;

namespace NorroRex.ModelObjects.Sections
{
    [Macro(SectionMacroCode.eWeldedT_115, "WT", "Welded-T", "Welded T section")]
    public sealed class WeldedT : SectionMacro
    {
        /// <summary>
        /// Allocates four slots for the base and fills them through the setters; the defaults equal
        /// the MacroParam defaults.
        /// </summary>
        public WeldedT(float B = 100.0f, float Tf = 10.0f, float H = 200.0f, float Tw = 6.0f)
           : base(SectionMacroCode.eWeldedT_115, new float[4])
        {
            Width = B;
            FlangeThickness = Tf;
            Height = H;
            WebThickness = Tw;
        }

        public WeldedT() : this(100.0f, 10.0f, 200.0f, 6.0f) { }
    
        internal WeldedT(SectionMacroProxy proxy) : base(proxy, 0) { }

        /// <summary>
        /// Each property reads and writes its Data slot directly, with no range check on the value.
        /// </summary>
        [MacroParam("B", "Width", "Flange width", "mm", 100.0f)]
        public float Width
        {
            get { return Data[0]; }
            set { Data[0] = value; }
        }

        [MacroParam("Tf", "FlangeThickness", "Flange thickness", "mm", 10.0f)]
        public float FlangeThickness
        {
            get { return Data[1]; }
            set { Data[1] = value; }
        }

        [MacroParam("H", "Height", "Total Height", "mm", 200.0f)]
        public float Height
        {
            get { return Data[2]; }
            set { Data[2] = value; }
        }

        [MacroParam("Tw", "WebThickness", "Web thickness", "mm", 6.0f)]
        public float WebThickness
        {
            get { return Data[3]; }
            set { Data[3] = value; }
        }
    }
}
