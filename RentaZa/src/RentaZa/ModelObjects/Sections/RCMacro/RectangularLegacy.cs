/*
 * Describes a legacy reinforced concrete rectangular section whose height, width and side cover
 * are stored in slots 0, 1 and 2 of the base class's Data array. The properties read and write
 * those slots directly. The constructors either allocate a fresh three-slot array or wrap an
 * existing proxy.
 */
using NorroRex.ModelObjects.Sections;

namespace RentaZa.ModelObjects.Sections.RCMacro
{
    [Macro(SectionMacroCode.eRectangular_406, "RectLegacy",
        "ReinforcedRectangularLoegacy", "Legacy reinforced concrete rectangular section. Still used for design results.", true)]
    public sealed class RectangularLegacy : SectionMacro
    {
        public RectangularLegacy() : this(500f, 250f) { }


        [MacroParam("H", "Height", "Height", "mm", 500f, 40)]
        public float Height { get => Data[0]; set => Data[0] = value; }
        [MacroParam("B", "Width", "Width", "mm", 250f, 53)]
        public float Width { get => Data[1]; set => Data[1] = value; }
        [MacroParam("a", "Cover-a", "Concrete cover from the sides", "mm", 20f, 66)]
        public float CoverA { get => Data[2]; set => Data[2] = value; }

        /// <summary>
        /// The array holds exactly three floats, one for each indexed property. Only height and
        /// width are assigned here.
        /// </summary>
        public RectangularLegacy(float H = 500, float B = 250)
            : base(SectionMacroCode.eRectangular_406, new float[3], 0)
        {
            Height = H;
            Width = B;
        }

        internal RectangularLegacy(SectionMacro.SectionMacroProxy proxy)
                : base(proxy, 0)
        { }

    }
}
