/*
 * Groups edges that act together as one rigid body. The edges are held in a reference list, and
 * layer changes are pushed down to each of them. The body is valid only when it has at least one
 * edge and every edge is valid. The nested proxy collects a name and the edges and rebuilds the
 * body through the private constructor that also restores its GUIDs.
 */
namespace NorroRex.ModelObjects.Structural
{
    using System;
    using System.Collections.Generic;

    using NorroRex.ModelObjects.General;
    using NorroRex.ModelObjects.Geometry;
    using NorroRex.Serialization;

    public class RigidBody : ModelObjectWithLayer, IPortionable, IName
    {
        /// <summary>
        /// Created in the parameterless constructor, which every other constructor chains to.
        /// </summary>
        private ModObjRefList<IEdge> _items;

        public string Name { get; set; }

        public override ILayer Layer
        {
            get => base.Layer;
            set => base.Layer = value;
        }

        /// <summary>
        /// Exposes the reference list itself with no setter; callers add and remove edges through
        /// this list.
        /// </summary>
        public IList<IEdge> Items
        {
            get => this._items;
        }

        #region FromNorroRex

        protected override void SetLayerRecursiveDerived(ILayer layer,
            HashSet<ModelObjectWithLayer> alreadyDone)
        {
            // The foreach casts each IEdge to ModelObjectWithLayer, so an edge of another type
            // throws InvalidCastException.
            foreach (ModelObjectWithLayer item in this._items)
            {
                SetLayerRecursive(layer, item, alreadyDone);
            }
        }

        #endregion

        public RigidBody()
        {
            this._items = new ModObjRefList<IEdge>(this, eReferenceType.eNotSet);
        }

        /// <summary>
        /// Edges are added one by one through Items, after this() has created the list.
        /// </summary>
        public RigidBody(IEnumerable<IEdge> items, string name = "") : this()
        {
            foreach (var item in items)
            {
                this.Items.Add(item);
            }
            this.Name = name;
        }

        private RigidBody(IEnumerable<IEdge> items, Guid instanceGuid, Guid ownerGuid, string name = "")
            : this(items, name)
        {
            this.InstanceGuid = instanceGuid;
            this.OwnerGuid = ownerGuid;
        }

        /// <summary>
        /// An empty body is invalid, and a single invalid edge makes the whole body invalid.
        /// </summary>
        public override bool IsValid()
        {
            if (this.Items.Count == 0)
            {
                return false;
            }
            foreach (var item in this.Items)
            {
                if (!item.IsValid())
                {
                    return false;
                }
            }
            return true;
        }

        public override void Serialize(ISerializer serializer)
        {
            serializer.Serialize(this);
        }

        public class DeserializationProxy : CSModelObjectLayeredProxy<RigidBody>
        {
            public string Name { get; set; } = "";

            public List<IEdge> Items { get; set; } = new List<IEdge>();

            /// <summary>
            /// The proxy counts as set once at least one edge has been read, whether or not a name
            /// was read.
            /// </summary>
            protected override bool IsSetDerived
            {
                get { return this.Items.Count != 0; }
            }

            protected override RigidBody DeserializeLayeredDerived()
            {
                return new RigidBody(this.Items, this.InstanceGuid, this.OwnerGuid, this.Name);
            }
        }
    }
}
