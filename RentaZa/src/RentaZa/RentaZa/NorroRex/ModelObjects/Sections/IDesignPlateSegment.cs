namespace NorroRex.ModelObjects.Sections {
    /// <summary>
    /// A plate segment or a stiffener that a design stiffener rests on.
    /// </summary>
    public interface IDesignPlateSegment : IModelObject {
    }
}
