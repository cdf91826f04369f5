/*
 * Represents one entry of a mass combination, which is a mass case paired with the factor applied
 * to it inside that combination. The combination reference is created as eOwnedBy, while the case
 * reference uses eNotSet. The case is typed through the IMassCase interface rather than the
 * concrete MassCase class. Outside code builds items through the nested proxy and the private
 * constructor.
 */
using System;
using NorroRex.ModelObjects.General;
using NorroRex.Serialization;

namespace NorroRex.ModelObjects.Load
{
    /// <summary>
    /// Adatszerkezeti elem – Tömegkombinációhoz tartozó tömegeset
    /// </summary>
    public class MassCombItem : ModelObject
    {
        private readonly ModObjRef<MassCombination> _massComb;

        /// <summary>
        /// Tömegfeset és szorzótényező közös eleme a MassCombination
        /// </summary>
        public MassCombination MassCombination => _massComb;

        private readonly ModObjRef<IMassCase> _massCase;

        /// <summary>
        /// Tömegkombinációhoz tartozó tömegeset.
        /// </summary>
        public IMassCase MassCase => _massCase.Get;

        /// <summary>
        /// Tömegeset szorzó tényezője tömegkombinációban.
        /// </summary>
        public float Modifier { get; }

        private MassCombItem()
        {
            _massCase = new ModObjRef<IMassCase>(this, eReferenceType.eNotSet);
            _massComb = new ModObjRef<MassCombination>(this, eReferenceType.eOwnedBy);
        }

        private MassCombItem(MassCombination massCombination, IMassCase massCase, float modifier, Guid instanceGuid, Guid ownerGuid) : this()
        {
            _massComb.Set(massCombination);
            _massCase.Set(massCase);
            Modifier = modifier;
            InstanceGuid = instanceGuid;
            OwnerGuid = ownerGuid;
        }

        public override bool IsValid()
        {
            // Both references must resolve; the value of Modifier plays no part in validity.
            return MassCase != null && MassCombination != null;
        }

        public override void Serialize(ISerializer serializer)
        {
            serializer.Serialize(this);
        }

        public class DeserializationProxy : CSModelObjectProxy<MassCombItem>
        {
            public float Modifier { get; set; }

            public MassCombination MassCombination { get; set; }

            public IMassCase MassCase { get; set; }

            protected override bool IsSetDerived => MassCombination != null && MassCase != null;

            protected override MassCombItem DeserializeDerived()
            {
                return new MassCombItem(MassCombination, MassCase, Modifier, InstanceGuid, OwnerGuid);
            }
        }
    }
}
