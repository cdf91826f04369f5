/*
 * Represents one weighted term of a load combination: a load case multiplied by a scalar modifier.
 * The item holds an owned-by reference to its combination, which is how that combination later
 * finds its items, and a plain reference to the load case. Items are built either directly or,
 * during loading, through the nested proxy once both referenced objects are available.
 */
using NorroRex.ModelObjects.General;
using NorroRex.Serialization;
using System;

namespace NorroRex.ModelObjects.Load
{
    public class LoadCombItem : ModelObject
    {
        private ModObjRef<LoadCombination> _loadCombination;
        private ModObjRef<LoadCase> _loadCase;

        public LoadCombination LoadCombination { get => _loadCombination; set => _loadCombination.Set(value); }

        public LoadCase LoadCase { get => _loadCase; set => _loadCase.Set(value); }

        public double Modifier { get; private set; }

        private LoadCombItem()
        {
            // The eOwnedBy kind on this reference is what LoadCombination.LoadCombItems filters
            // on, so an item appears in a combination's list only through this link.
            _loadCombination = new ModObjRef<LoadCombination>(this, eReferenceType.eOwnedBy);
            _loadCase = new ModObjRef<LoadCase>(this, eReferenceType.eNotSet);
        }

        public LoadCombItem(LoadCombination loadCombination, LoadCase loadCase, double modifier) : this()
        {
            this.LoadCombination = loadCombination;
            this.LoadCase = loadCase;
            this.Modifier = modifier;
        }

        private LoadCombItem(LoadCombination loadCombination, LoadCase loadCase, double modifier, Guid instanceGuid, Guid ownerGuid) : this()
        {
            this._loadCombination.Set(loadCombination);
            this._loadCase.Set(loadCase);
            this.Modifier = modifier;
            this.InstanceGuid = instanceGuid;
            this.OwnerGuid = ownerGuid;
        }

        public override bool IsValid()
        {
            // The modifier is not checked, so a zero or negative factor still counts as valid.
            return LoadCombination != null && LoadCase != null;
        }

        public override void Serialize(ISerializer serializer)
        {
            serializer.Serialize(this);
        }

        public override string ToString()
        {
            // Yields for example "1.5 * Wind"; when no load case is set, the null-conditional
            // leaves just "1.5 * ".
            return this.Modifier.ToString() + " * " + LoadCase?.Name;
        }

        public class DeserializationProxy : CSModelObjectProxy<LoadCombItem>
        {
            public double Modifier { get; set; }
            public LoadCombination LoadCombination { get; set; }
            public LoadCase LoadCase { get; set; }

            /// <summary>
            /// Both references must be resolved before the proxy rebuilds the item.
            /// </summary>
            protected override bool IsSetDerived => LoadCombination != null && LoadCase != null;

            protected override LoadCombItem DeserializeDerived()
            {
                return new LoadCombItem(LoadCombination, LoadCase, Modifier, InstanceGuid, OwnerGuid);
            }
        }
    }
}
