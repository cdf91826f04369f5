using NorroRex.ModelObjects.General;
using NorroRex.ModelObjects.General.Portions;
using System.Linq;

namespace NorroRex.Serialization
{
    internal static class DeserializeHelper
    {
        /// <summary>
        /// Points the model's portion and storey roots at the root folders that were loaded with it
        /// (found by the roots' fixed GUIDs), then puts every folder and portion that hangs loose under its root.
        /// </summary>
        public static void UpdateLoadedPortionFolderRoots(NorroRexModel model)
        {
            var system = model.SystemModelObject;
            var portionRootGuid = system.PortionRoot.InstanceGuid;
            var storeyRootGuid = system.StoreyRoot.InstanceGuid;
            // A folder with neither root GUID is left alone. If no folder matches, the system
            // keeps its current root.
            foreach (var folder in model.GetObjectList<PortionFolder>())
            {
                if (folder.InstanceGuid == portionRootGuid)
                    system.PortionRoot = folder;
                else if (folder.InstanceGuid == storeyRootGuid)
                    system.StoreyRoot = folder;
            }
            // Runs after the roots are replaced, so loose items attach to the loaded root folders.
            NorroRexModelPortionFolderHandler.FixHangingPortionItems(model);
        }
    }
}
