/*
 * Stores eight dimensions of a welded maltese cross section in Data slots 0 to 7, with no
 * stiffener slots. The slot layout and names match the half maltese section exactly, and of the
 * defaults only H2 differs, at 300 instead of 150. Each property reads or writes its slot as
 * given.
 */
namespace NorroRex.ModelObjects.Sections
{
    [Macro(SectionMacroCode.eW_Maltese_110, "WMC", "Welded-MalteseCross", "Welded maltese cross section")]
    public sealed class WeldedMaltese : SectionMacro
    {
        /// <summary>
        /// As in the half maltese section, H2 is stored through Width in slot 4; with the defaults,
        /// Data becomes 400, 10, 200, 20, 300, 8, 150, 16.
        /// </summary>
        public WeldedMaltese(float H1 = 400.0f, float Tw1 = 10.0f, float B1 = 200.0f, float Tf1 = 20.0f, float H2 = 300.0f, float Tw2 = 8.0f, float B2 = 150.0f, float Tf2 = 16.0f)
            : base(SectionMacroCode.eW_Maltese_110, new float[8], 0)
        {
            Height = H1;
            ThicknessW1 = Tw1;
            Width1 = B1;
            ThicknessF1 = Tf1;
            Width = H2;
            ThicknessW2 = Tw2;
            Width2 = B2;
            ThicknessF2 = Tf2;
        }

        /// <summary>
        /// Repeats the defaults that the MacroParam attributes also declare.
        /// </summary>
        public WeldedMaltese() : this(400f, 10f, 200f, 20f, 300f, 8f, 150f, 16f) { }

        /// <summary>
        /// Loads from a proxy and assigns no dimension here.
        /// </summary>
        internal WeldedMaltese(SectionMacro.SectionMacroProxy proxy) : base(proxy, 0) { }

        [MacroParam("H1", "Height", "Total height", "mm", 400.0f)]
        public float Height
        {
            get { return this.Data[0]; }
            set { Data[0] = value; }
        }

        [MacroParam("Tw1", "ThicknessW1", "Thickness of the vertical web", "mm", 10.0f)]
        public float ThicknessW1
        {
            get { return this.Data[1]; }
            set { Data[1] = value; }
        }

        [MacroParam("B1", "Width1", "Width of the horizontal flanges", "mm", 200.0f)]
        public float Width1
        {
            get { return this.Data[2]; }
            set { Data[2] = value; }
        }

        [MacroParam("Tf1", "ThicknessF1", "Thickness of the horizontal flanges", "mm", 20.0f)]
        public float ThicknessF1
        {
            get { return Data[3]; }
            set { Data[3] = value; }
        }

        /// <summary>
        /// Slot 4 carries the short name H2 but the property name Width, because its description
        /// makes it both the section width and the height of the sideways part.
        /// </summary>
        [MacroParam("H2", "Width", "Total width of the section, the height of the sideways I", "mm", 300.0f)]
        public float Width
        {
            get { return Data[4]; }
            set { Data[4] = value; }
        }

        [MacroParam("Tw2", "ThicknessW2", "Thickness of the horizontal web", "mm", 8.0f)]
        public float ThicknessW2
        {
            get { return Data[5]; }
            set { Data[5] = value; }
        }

        [MacroParam("B2", "Width2", "Width of the vertical flanges", "mm", 150.0f)]
        public float Width2
        {
            get { return Data[6]; }
            set { Data[6] = value; }
        }

        [MacroParam("Tf2", "ThicknessF2", "Thickness of the vertical flanges", "mm", 16.0f)]
        public float ThicknessF2
        {
            get { return Data[7]; }
            set { Data[7] = value; }
        }
    }
}
