namespace NorroRex.ModelObjects {
    /// <summary>
    /// An object that can be put into a model portion.
    /// </summary>
    public interface IPortionable : IModelObject {
    }
}
