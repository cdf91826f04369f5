/*
 * Stores the six dimensions of a hot rolled angle in Data slots 0 to 5, one property per slot, and
 * declares no stiffener slots, since the base receives 0. Each property reads or writes its slot
 * as given, with no range check and no link between values.
 */
namespace NorroRex.ModelObjects.Sections
{
    [Macro(SectionMacroCode.eRolledAngle_3, "L", "HotRolled-L", "Hot rolled angle section")]
    public sealed class RolledAngle : SectionMacro
    {
        /// <summary>
        /// The array length of six matches the slot indices 0 to 5 used by the properties, so
        /// adding a parameter means growing the array and giving the new property the next index.
        /// </summary>
        public RolledAngle(float H = 100.0f, float B = 100.0f, float Tw = 10.0f, float Tf = 10.0f, float R = 12.0f, float RE = 6.0f)
            : base(SectionMacroCode.eRolledAngle_3, new float[6], 0)
        {
            Height = H;
            Width = B;
            WebThickness = Tw;
            FlangeThickness = Tf;
            Radius = R;
            EdgeRadius = RE;
        }

        /// <summary>
        /// Chains to the same defaults that the MacroParam attributes declare.
        /// </summary>
        public RolledAngle() : this(100f, 100f, 10f, 10f, 12f, 6f) { }

        /// <summary>
        /// Loads from a proxy and assigns no dimension here.
        /// </summary>
        internal RolledAngle(SectionMacro.SectionMacroProxy proxy):base(proxy, 0) { }

        [MacroParam("H", "Height", "Height", "mm", 100.0f)]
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

        [MacroParam("Tw", "WebThickness", "Web thickness", "mm", 10.0f)]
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

        [MacroParam("R", "Radius", "Radius", "mm", 12.0f)]
        public float Radius
        {
            get { return this.Data[4]; }
            set { Data[4] = value; }
        }

        [MacroParam("RE", "EdgeRadius", "Radius of the plate edges", "mm", 6.0f)]
        public float EdgeRadius
        {
            get { return this.Data[5]; }
            set { Data[5] = value; }
        }
    }
}
