namespace NorroRex.ModelObjects.General.Portions {
    /// <summary>
    /// An item of a PortionFolder: a ModelPortion or another PortionFolder.
    /// </summary>
    public interface IPortionFolderItem : IModelObject {
    }
}
