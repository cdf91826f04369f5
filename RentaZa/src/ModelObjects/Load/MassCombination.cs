/*
 * Represents a mass combination that holds only a name and identifiers. Its entries are
 * MassCombItem objects that point back to it, and outside code builds it through the nested proxy.
 */
using System;
using NorroRex.ModelObjects.General;
using NorroRex.Serialization;

namespace NorroRex.ModelObjects.Load
{
    /// <summary>
    /// Adatszerkezeti elem – Tömegkombináció
    /// </summary>
    public class MassCombination : ModelObjectWithName
    {
        public override bool IsValid()
        {
            // Only a null name fails this check, so an empty string still counts as valid.
            return Name != null;
        }

        public override void Serialize(ISerializer serializer)
        {
            serializer.Serialize(this);
        }

        private MassCombination()
        {

        }

        private MassCombination(string name, Guid instanceGuid, Guid ownerGuid)
        {
            Name = name;
            InstanceGuid = instanceGuid;
            OwnerGuid = ownerGuid;
        }

        public class DeserializationProxy : CSModelObjectProxy<MassCombination>
        {
            public string Name { get; set; }

            protected override bool IsSetDerived => Name != null;

            protected override MassCombination DeserializeDerived()
            {
                return new MassCombination(Name, InstanceGuid, OwnerGuid);
            }
        }
    }
}
