/*
 * Adds a layer to model objects and can set it on a whole group of related objects, with each
 * derived class choosing which neighbours to follow.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using NorroRex.Serialization;

namespace NorroRex.ModelObjects
{
  [DataContract]
  public abstract class CSModelObjectLayered : CSModelObject, ILayer
  {
    public virtual CSModelObject Layer { get; set; }
    /// <summary>
    /// Returns null when Layer holds a model object that is not a Layer.
    /// </summary>
    Layer ILayer.Layer
    {
      get { return Layer as Layer; }
    }

    public CSModelObjectLayered AsCSModelObjectLayered => this;

    public void SetLayer(CSModelObject layer, bool recursive = false)
    {
      Layer = layer;
      if (recursive) SetLayerRecursiveDerived(layer, new HashSet<CSModelObjectLayered> {this});
    }

    /// <summary>
    /// Marks the target visited before recursing, which stops the walk on cycles; null or visited
    /// targets are skipped.
    /// </summary>
    protected static void SetLayerRecursive(CSModelObject layer, CSModelObjectLayered target,
      HashSet<CSModelObjectLayered> alreadyDone)
    {
      if (target == null || alreadyDone.Contains(target)) return;
      target.Layer = layer;
      alreadyDone.Add(target);
      target.SetLayerRecursiveDerived(layer, alreadyDone);
    }

    protected abstract void SetLayerRecursiveDerived(CSModelObject layer, HashSet<CSModelObjectLayered> alreadyDone);
  }
}
