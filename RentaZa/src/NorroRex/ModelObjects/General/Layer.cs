/*
 * Describes a named layer with visibility, lock and type-style flags and its own Style object. The
 * public constructors keep the Style created with the layer; the overload that takes an owner also
 * gives that owner to the Style. The private constructor, used by the deserialization proxy,
 * replaces the Style with the serialized one and restores both Guids.
 */
using NorroRex.Serialization;
using System;
using System.Collections.Generic;

namespace NorroRex.ModelObjects.General
{
    public class Layer : ModelObject, IName, ILayer
    {
        public string Name { get; set; }
        public bool Visible { get; set; }
        public bool Locked { get; set; }
        public bool UseTypeStyle { get; set; }

        public Style Style { get; } = new Style();

        /// <summary>
        /// A layer is valid only when its name is non-empty; the parameterless constructor starts
        /// with an empty name, so a new layer is invalid until it is named.
        /// </summary>
        public override bool IsValid() => Name.Length > 0;

        public Layer() : base() 
        { 
            Name = "";
        }

        public Layer(string name, bool visible, bool locked, bool useTypeStyle)
        {
            Name = name;
            Visible = visible;
            Locked = locked;
            UseTypeStyle = useTypeStyle;
        }

        /// <summary>
        /// The owner is set on the Style as well, so the layer and its style start with the same
        /// owner.
        /// </summary>
        public Layer(string name, bool visible, bool locked, bool useTypeStyle, Guid ownerGuid) : this(name, visible, locked, useTypeStyle)
        {
            this.OwnerGuid = ownerGuid;
            this.Style.SetOwnerGuid(ownerGuid);
        }

        /// <summary>
        /// The chained constructor runs first and leaves a fresh Style, which is then replaced;
        /// this assignment is possible only because Style is a get-only property being set inside a
        /// constructor.
        /// </summary>
        private Layer(string name, bool visible, bool locked, bool useTypeStyle, Style style, Guid instanceGuid, Guid ownerGuid) : this(name, visible, locked, useTypeStyle)
        {
            this.OwnerGuid = ownerGuid;
            this.InstanceGuid = instanceGuid; 
            this.Style = style;
        }

        public override void Serialize(NorroRex.Serialization.ISerializer serializer) => serializer.Serialize(this);

        /// <summary>
        /// Owner changes are passed on to the Style, with the same visited set, so the style
        /// follows the layer's owner.
        /// </summary>
        protected override void SetOwnerGuidRecursiveDerived(Guid ownerGuid, HashSet<ModelObject> alreadyDone)
        {
            SetOwnerGuidRecursive(ownerGuid, this.Style, alreadyDone);
        }

        public override string ToString() => Name + ", Visible: " + Visible.ToString() +", Locked: "+ Locked.ToString();

        public class DeserializationProxy : CSModelObjectProxy<Layer>
        {
            public string Name { get; set; }
            public bool Visible { get; set; }
            public bool Locked { get; set; }
            public bool UseTypeStyle { get; set; }
            public Style Style { get; set; }
            /// <summary>
            /// A null name gives null here, which compares as false, so both a null and an empty
            /// name leave the proxy unset.
            /// </summary>
            protected override bool IsSetDerived => Name?.Length > 0;

            /// <summary>
            /// An unset proxy yields null instead of a layer, so callers may receive null.
            /// </summary>
            protected override Layer DeserializeDerived() => IsSet ? new(Name, Visible, Locked, UseTypeStyle, Style, InstanceGuid, OwnerGuid) : null;
        }
        
    }

}
