/*
 * Holds model-wide settings, here the self-weight load case, under one fixed instance GUID. The
 * case is kept through a reference wrapper owned by this object, and the nested proxy rebuilds the
 * settings from a deserialized case and then stamps the owner GUID.
 */
using NorroRex.ModelObjects.Load;
using NorroRex.Serialization;
using SimpleJSON;
using System;

namespace NorroRex.ModelObjects
{
	public class GlobalSettingsObject : CSModelObject
	{
		private ModObjRef<LoadCase> _selfWeightCase;

		public static Guid GlobalInstanceGuid => new Guid("162ff1e4-d379-421d-b7f8-64fc11fbe688");
		/// <summary>
		/// Every instance reports the same GUID; the setter ignores its value and stores the
		/// constant, so a deserialized identity cannot change it.
		/// </summary>
		public override Guid InstanceGuid { get => GlobalInstanceGuid; protected set => base.InstanceGuid = GlobalInstanceGuid; }

		public LoadCase SelfWeightCase { get => (LoadCase)_selfWeightCase; set => _selfWeightCase.Set(value); }

		public GlobalSettingsObject()
		{
			_selfWeightCase = new ModObjRef<LoadCase>(this, eReferenceType.eNotSet);
		}

		public override bool IsValid() => true;

		public override void Serialize(ISerializer serializer)
		{
			serializer.Serialize(this);
		}

		public class DeserializationProxy : CSModelObjectProxy<GlobalSettingsObject>
		{
			public LoadCase SelfWeightCase { get; set; }

			protected override bool IsSetDerived => true;

			protected override GlobalSettingsObject DeserializeDerived()
			{
				var gso = new GlobalSettingsObject() 
				{ 
					SelfWeightCase = SelfWeightCase,
				};

				gso.SetOwnerGuid(OwnerGuid, false);

				return gso;
			}
		}
	}
}
