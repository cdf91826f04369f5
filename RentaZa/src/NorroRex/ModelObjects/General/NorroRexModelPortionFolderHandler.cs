/*
 * Finds portion folders and portions that no folder lists among its items, and attaches them to
 * the system model's matching root folder. Each Fix method first collects the unattached items and
 * then adds them to the root, skipping any item the root already lists, so repeated calls add
 * nothing twice. Folders are handled per type, portion and storey, with the root folder of that
 * type counting as attached. Portions are collected from the model and from frame-corner wizards
 * and checked against the items of every folder.
 */
using NorroRex.ModelObjects.General.Portions;
using System.Collections.Generic;
using System.Linq;

namespace NorroRex.ModelObjects.General
{
    public static class NorroRexModelPortionFolderHandler
    {
        /// <summary>
        /// Example: root R lists A, A lists B, and C and D exist with C listing D; then A, B, D and
        /// R count as contained, so only C is returned, and D stays reachable through C. A folder
        /// counts as contained when a folder of any type lists it.
        /// </summary>
        private static IReadOnlyList<PortionFolder> GetHangingFolders(NorroRexModel model, PortionType type)
        {
            // A missing folder list is treated as empty.
            var portionFolders = model.GetObjectList<PortionFolder>() ?? [];
            var containedPortionFolders = new List<PortionFolder>();
            portionFolders.ToList().ForEach(folder =>
            {
                containedPortionFolders.AddRange(GetContainedFolders(folder.Items, type));
            });
            // The root is added to the contained list so that it is never returned and added into
            // itself; for a type without a root this adds null, which matches nothing.
            containedPortionFolders.Add(GetRootFolder(model, type));
            return portionFolders.Where(folder => folder != null && !containedPortionFolders.Contains(folder) && folder.Type == type).Select(folder => folder).ToList();
        }

        /// <summary>
        /// Only the portion and storey types have a root folder; any other type gives null.
        /// </summary>
        private static PortionFolder GetRootFolder(NorroRexModel model, PortionType type)
        {
            switch (type)
            {
                case PortionType.Portion:
                    return model.SystemModelObject.PortionRoot;
                case PortionType.Storey:
                    return model.SystemModelObject.StoreyRoot;
            }
            return null;
        }

        /// <summary>
        /// Portions held by frame-corner wizards are collected here so they can be checked and
        /// attached like the model's own portions.
        /// </summary>
        private static IReadOnlyList<ModelPortion> GetPortionsFromFrameCornerWizards(NorroRexModel model)
        {
            var frameCornerWizards = model.GetObjectList<Structural.FrameCornerWizard>();
            var portions = new List<ModelPortion>();
            frameCornerWizards.ToList().ForEach(wizard =>
            {
                portions.AddRange(wizard.Portions);
            });
            return portions;
        }

        /// <summary>
        /// A portion is hanging when no folder of any type lists it. When the model has no folder
        /// list, nothing is subtracted and every collected portion is returned. A portion found
        /// both in the model and in a wizard appears twice, but the Contains check in
        /// AddPortionsToRoot adds it only once.
        /// </summary>
        public static IReadOnlyList<ModelPortion> GetHangingPortions(NorroRexModel model)
        {
            var portionFolders = model.GetObjectList<PortionFolder>();
            var portions = new List<ModelPortion>();
            portions.AddRange(model.GetObjectList<ModelPortion>());
            portions.AddRange(GetPortionsFromFrameCornerWizards(model));
            var containedPortions = new List<ModelPortion>();
            if (portionFolders != null)
            {
                portionFolders.ToList().ForEach(folder =>
                {
                    containedPortions.AddRange(folder.Items.Where(item => item is ModelPortion).Cast<ModelPortion>().ToList());
                });
                return portions.Where(portion => !containedPortions.Contains(portion)).Select(portion => portion).ToList();
            }
            return portions;
        }

        public static IReadOnlyList<PortionFolder> GetHangingPortionFolders(NorroRexModel model)
        {
            return GetHangingFolders(model, PortionType.Portion);
        }

        public static IReadOnlyList<PortionFolder> GetHangingStoreyFolders(NorroRexModel model)
        {
            return GetHangingFolders(model, PortionType.Storey);
        }

        private static IEnumerable<PortionFolder> GetContainedFolders(IEnumerable<IPortionFolderItem> folders, PortionType type)
        {
            return folders.Where(item => item is PortionFolder && (item as PortionFolder).Type == type).Select(item => item as PortionFolder);
        }

        /// <summary>
        /// Types other than portion and storey are ignored, and folders already listed by the root
        /// are skipped.
        /// </summary>
        private static void AddPortionFoldersToRoot(NorroRexModel model, IEnumerable<PortionFolder> folders, PortionType type)
        {
            switch (type)
            {
                case PortionType.Portion:
                    foreach (var folder in folders)
                    {
                        if (!model.SystemModelObject.PortionRoot.Items.Contains(folder))
                        {
                            model.SystemModelObject.PortionRoot.Items.Add(folder);
                        }
                    }
                    break;
                case PortionType.Storey:
                    foreach (var folder in folders)
                    {
                        if (!model.SystemModelObject.StoreyRoot.Items.Contains(folder))
                        {
                            model.SystemModelObject.StoreyRoot.Items.Add(folder);
                        }
                    }
                    break;
            }
        }

        private static void AddPortionsToRoot(NorroRexModel model, IEnumerable<ModelPortion> portions)
        {
            foreach (var portion in portions)
            {
                if (!model.SystemModelObject.PortionRoot.Items.Contains(portion))
                {
                    model.SystemModelObject.PortionRoot.Items.Add(portion);
                }
            }
        }

        private static void FixHangingFolders(NorroRexModel model, PortionType type)
        {
            AddPortionFoldersToRoot(model, GetHangingFolders(model, type), type);
        }

        public static void FixHangingFolders(NorroRexModel model)
        {
            FixHangingFolders(model, PortionType.Portion);
            FixHangingFolders(model, PortionType.Storey);
        }

        public static void FixHangingPortions(NorroRexModel model)
        {
            AddPortionsToRoot(model, GetHangingPortions(model));
        }

        /// <summary>
        /// Runs the folder fix for both folder types, then attaches hanging portions to the portion
        /// root.
        /// </summary>
        public static void FixHangingPortionItems(NorroRexModel model)
        {
            FixHangingFolders(model);
            FixHangingPortions(model);
        }
    }
}
