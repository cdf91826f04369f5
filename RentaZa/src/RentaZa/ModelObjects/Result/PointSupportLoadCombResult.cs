/*
 * Links one load combination to two reaction results, one for first order and one for second
 * order, through holders owned by this object. Only the nested DeserializationProxy builds a
 * filled instance, and Serialize writes nothing.
 */
using NorroRex.ModelObjects.General;
using NorroRex.ModelObjects.Load;
using NorroRex.Serialization;
using System;

namespace NorroRex.ModelObjects.Result
{
    public class PointSupportLoadCombResult : ModelObject
    {
        private ModObjRef<ILoadCombination> _loadComb;
        private ModObjRef<ReactionResult> _firstOrder;
        private ModObjRef<ReactionResult> _secondOrder;

        /// <summary>
        /// The type here is an interface, and C# does not allow user-defined conversions to
        /// interfaces. The reference is therefore read through Get, while the two ReactionResult
        /// properties rely on the holder's conversion.
        /// </summary>
        public ILoadCombination LoadCombination => _loadComb.Get;
        public ReactionResult FirstOrder => _firstOrder;
        public ReactionResult SecondOrder => _secondOrder;

        private PointSupportLoadCombResult()
        {
            _loadComb = new ModObjRef<ILoadCombination>(this, eReferenceType.eNotSet);
            _firstOrder = new ModObjRef<ReactionResult>(this, eReferenceType.eNotSet);
            _secondOrder = new ModObjRef<ReactionResult>(this, eReferenceType.eNotSet);
        }
        /// <summary>
        /// Calls the parameterless constructor first so the holders exist before their Set calls.
        /// The identifiers are assigned before the references are set.
        /// </summary>
        private PointSupportLoadCombResult(ILoadCombination loadCombination, ReactionResult firstOrder,
            ReactionResult secondOrder, Guid instanceGuid, Guid ownerGuid) : this()
        {
            InstanceGuid = instanceGuid;
            OwnerGuid = ownerGuid;

            _loadComb.Set(loadCombination);
            _firstOrder.Set(firstOrder);
            _secondOrder.Set(secondOrder);
        }

        public override bool IsValid()
        {
            return true;
        }

        public override void Serialize(ISerializer serializer)
        {
            
        }

        public class DeserializationProxy : CSModelObjectProxy<PointSupportLoadCombResult>
        {
            public ILoadCombination LoadCombination { get; set; }
            public ReactionResult FirstOrder { get; set; }
            public ReactionResult SecondOrder { get; set; }

            /// <summary>
            /// Only the load combination is required. Either reaction result may be missing and is
            /// then passed on as null.
            /// </summary>
            protected override bool IsSetDerived => LoadCombination != null;

            protected override PointSupportLoadCombResult DeserializeDerived()
            {
                return new PointSupportLoadCombResult(LoadCombination, FirstOrder, SecondOrder, InstanceGuid, OwnerGuid);
            }
        }
    }
}
