namespace NorroRex.ModelObjects.Load {
    /// <summary>
    /// A LoadCase or a LoadCombination: what results are computed for.
    /// </summary>
    public interface ILoadCombination : IModelObject {
    }
}
