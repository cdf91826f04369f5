/*
 * Represents a named drawing layer with visibility, lock and type-style flags and its own Style
 * object. The owner-GUID constructor also pushes the owner to the style, and
 * SetOwnerGuidRecursiveDerived forwards later owner changes to it. The nested proxy rebuilds a
 * layer through the private constructor, which replaces the default style with the deserialized
 * one and restores both GUIDs.
 */
using NorroRex.Serialization;
using System;
using System.Collections.Generic;

namespace NorroRex.ModelObjects
{
	public class Layer : CSModelObject
	{
		public string Name { get; set; }
		public bool Visible { get; set; }
		public bool Locked { get; set; }
		public bool UseTypeStyle { get; set; }

		/// <summary>
		/// A layer made by the parameterless constructor has an empty name and so is invalid until
		/// it is named.
		/// </summary>
		public override bool IsValid() => Name.Length > 0;

		public Style Style { get; } = new Style();

		public Layer()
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

		public Layer(string name, bool visible, bool locked, bool useTypeStyle, Guid ownerGuid) : this(name, visible, locked, useTypeStyle)
		{
			OwnerGuid = ownerGuid;
			Style.SetOwnerGuid(ownerGuid, false);
		}

		private Layer(string name, bool visible, bool locked, bool useTypeStyle, Style style, Guid instanceGuid, Guid ownerGuid) : this(name, visible, locked, useTypeStyle)
		{
			OwnerGuid = ownerGuid;
			InstanceGuid = instanceGuid;
			Style = style;
		}

		public override void Serialize(ISerializer serializer)
		{
			serializer.Serialize(this);
		}

		protected override void SetOwnerGuidRecursiveDerived(Guid ownerGuid, HashSet<CSModelObject> alreadyDone)
		{
			SetOwnerGuidRecursive(ownerGuid, Style, alreadyDone);
		}

		public override string ToString() => Name + ", Visible: " + Visible + ", Locked: " + Locked;

		public class DeserializationProxy : CSModelObjectProxy<Layer>
		{
			public string Name { get; set; }
			public bool Visible { get; set; }
			public bool Locked { get; set; }
			public bool UseTypeStyle { get; set; }
			public Style Style { get; set; }

			/// <summary>
			/// A null or empty name leaves the proxy unset, because comparing a null length with 0
			/// gives false.
			/// </summary>
			protected override bool IsSetDerived => Name?.Length > 0;

			protected override Layer DeserializeDerived()
			{
				if (IsSet)
				{
					return new Layer(Name, Visible, Locked, UseTypeStyle, Style, InstanceGuid, OwnerGuid);
				}

				return null;
			}
		}
	}
}
