/*
 * DiagramRectangle is 0 and so the default; the other two are 1 and 2.
 */
namespace NorroRex.ModelObjects.Material {
    public enum ConcreteMaterialModelType {
        DiagramRectangle = 0,
        DiagramBilinear = 1,
        DiagramParabolaRect = 2
    }
}
