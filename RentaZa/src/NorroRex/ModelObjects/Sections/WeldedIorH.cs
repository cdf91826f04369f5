namespace NorroRex.ModelObjects.Sections
{
    [Macro(SectionMacroCode.eWeldedIorH_101, "WI", "Welded-I", "Welded I or H cross section")]
    public sealed class WeldedIorH : SectionMacro
    {
        /// <summary>
        /// With the defaults, Data becomes 100, 10, 200, 6, 100, 10, 0, giving equal upper and
        /// lower flanges.
        /// </summary>
        public WeldedIorH(float B1 = 100.0f, float Tf1 = 10.0f, float H = 200.0f, float Tw = 6.0f, float B2 = 100.0f, float Tf2 = 10.0f, float EqI = 0f)
            : base(SectionMacroCode.eWeldedIorH_101, new float[7], 0)
        {
            FlangeWidth1 = B1;
            ThicknessF1 = Tf1;
            Height = H;
            ThicknessW = Tw;
            FlangeWidth2 = B2;
            ThicknessF2 = Tf2;
            EquivalentI = EqI;
        }

        /// <summary>
        /// Repeats the defaults that the MacroParam attributes declare, including 0 for
        /// EquivalentI.
        /// </summary>
        public WeldedIorH() : this(100f, 10f, 200f, 6f, 100f, 10f, 0f) { }

        /// <summary>
        /// Loads from a proxy and assigns no dimension here.
        /// </summary>
        internal WeldedIorH(SectionMacro.SectionMacroProxy proxy) : base(proxy, 0) { }

        [MacroParam("B1", "FlangeWidth1", "Upper flange width", "mm", 100.0f)]
        public float FlangeWidth1
        {
            get { return this.Data[0]; }
            set { Data[0] = value; }
        }

        [MacroParam("Tf1", "ThicknessF1", "Upper flange thickness", "mm", 10.0f)]
        public float ThicknessF1
        {
            get { return this.Data[1]; }
            set { Data[1] = value; }
        }

        [MacroParam("H", "Height", "Total height", "mm", 200.0f)]

        public float Height
        {
            get { return this.Data[2]; }
            set { Data[2] = value; }
        }

        [MacroParam("Tw", "ThicknessW", "Web thickness", "mm", 6.0f)]

        public float ThicknessW
        {
            get { return this.Data[3]; }
            set { Data[3] = value; }
        }

        [MacroParam("B2", "FlangeWidth2", "Lower flange width", "mm", 100.0f)]

        public float FlangeWidth2
        {
            get { return this.Data[4]; }
            set { Data[4] = value; }
        }

        [MacroParam("Tf2", "ThicknessF2", "Lower flange thickness", "mm", 10.0f)]

        public float ThicknessF2
        {
            get { return this.Data[5]; }
            set { Data[5] = value; }
        }

        /// <summary>
        /// The attribute marks this slot as boolean, but it is held as a float with a default of 0.
        /// </summary>
        [MacroParam("EqI", "EquivalentI", "Calculate as an equivalent hot rolled I section", "boolean", 0.0f)]

        public float EquivalentI
        {
            get { return this.Data[6]; }
            set { Data[6] = value; }
        }
    }
}
