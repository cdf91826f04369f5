/*
 * Base for model objects placed on a layer. New objects start on the default layer of a singleton,
 * and SetLayer can push a layer through related objects that each subclass names. A visited set
 * stops the walk from looping when objects refer to each other.
 */
using System.Collections.Generic;

namespace NorroRex.ModelObjects.General
{
    public abstract class ModelObjectWithLayer : ModelObject, ILayered
    {
        public ModelObjectWithLayer AsCSModelObjectLayered { get { return this; } }
        public virtual ILayer Layer 
        { 
            get; 
            set; 
        } = GHCSLink.Components.General.SingletonElrofenLayer.Instance.DefaultElrofenLayer;

        protected abstract void SetLayerRecursiveDerived(ILayer layer, HashSet<ModelObjectWithLayer> alreadyDone);

        public void SetLayer(ILayer layer, bool recursive = false) 
        {
            Layer = layer;
            if (recursive)
                SetLayerRecursiveDerived(layer, new HashSet<ModelObjectWithLayer> { this });
        }

        protected static void SetLayerRecursive(ILayer layer, ModelObjectWithLayer target, HashSet<ModelObjectWithLayer> alreadyDone)
        {
            // Marking an object before recursing ends cycles: for A linked to B linked back to A,
            // A is seeded, B is set and added, and B's call back to A stops.
            if (target != null && !alreadyDone.Contains(target))
            {
                target.Layer = layer;
                alreadyDone.Add(target);
                target.SetLayerRecursiveDerived(layer, alreadyDone);
            }
        }

        public override bool IsValid()
        {
            if (Layer is Layer l) 
                return l.IsValid();
            return Layer != null;
        }
    }
}
