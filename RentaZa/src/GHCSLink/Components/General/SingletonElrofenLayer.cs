using NorroRex.ModelObjects.General;

namespace GHCSLink.Components.General
{
    /// <summary>
    /// The one layer that every layered object is on until it is given another.
    /// </summary>
    public class SingletonElrofenLayer
    {
        public static SingletonElrofenLayer Instance { get; } = new SingletonElrofenLayer();

        /// <summary>
        /// Built once with the shared instance, so every caller gets the same Layer object.
        /// </summary>
        public Layer DefaultElrofenLayer { get; } = new Layer("Default", true, false, true);

        private SingletonElrofenLayer()
        {
        }
    }
}
