/*
 * Holds the outcome for one mass combination: a load combination, the mass combination, a list of
 * displacement results as eigen shapes, and a list of eigenvalues. The references are kept in
 * ModObjRef holders owned by this object. The properties expose the referenced objects directly,
 * and the nested DeserializationProxy is the way a filled instance gets built. Serialize writes
 * nothing.
 */
using NorroRex.ModelObjects.General;
using NorroRex.ModelObjects.Load;
using NorroRex.Serialization;
using System;
using System.Collections.Generic;
using System.Linq;

namespace NorroRex.ModelObjects.Result
{
    public class MassCombinationResult : ModelObject
    {
        /// <summary>
        /// Each holder is created with this object as its owner and the eNotSet reference type.
        /// </summary>
        private ModObjRef<LoadCombination> _loadComb;
        private ModObjRef<MassCombination> _massComb;
        private ModObjRefList<DisplacementResult> _eigenShapes;

        /// <summary>
        /// Returning a ModObjRef as a LoadCombination compiles only because ModObjRef converts to
        /// the object it refers to.
        /// </summary>
        public LoadCombination LoadCombination => _loadComb;

        public MassCombination MassCombination => _massComb;

        public IReadOnlyList<DisplacementResult> EigenShapes => _eigenShapes;

        /// <summary>
        /// The property is getter-only, so only a constructor can replace this list; the private
        /// constructor does so with a copy of the given values.
        /// </summary>
        public IReadOnlyList<float> EigenValues { get; } = new List<float>();

        private MassCombinationResult()
        {
            _loadComb = new ModObjRef<LoadCombination>(this, eReferenceType.eNotSet);
            _massComb = new ModObjRef<MassCombination>(this, eReferenceType.eNotSet);
            _eigenShapes = new ModObjRefList<DisplacementResult>(this, eReferenceType.eNotSet);
        }

        /// <summary>
        /// Calls the parameterless constructor first, so the three holders exist before Set and
        /// AddMultiple are used on them. ToList copies the eigenvalues, so later changes to the
        /// source do not reach this object.
        /// </summary>
        private MassCombinationResult(LoadCombination loadCombination, MassCombination massCombination, IEnumerable<DisplacementResult> displacementResults, IEnumerable<float> eigenValues, Guid instanceGuid, Guid ownerGuid) : this()
        {
            _loadComb.Set(loadCombination);
            _massComb.Set(massCombination);
            _eigenShapes.AddMultiple(displacementResults);
            EigenValues = eigenValues.ToList();
            InstanceGuid = instanceGuid;
            OwnerGuid = ownerGuid;
        }

        public override bool IsValid()
        {
            return true;
        }

        public override void Serialize(ISerializer serializer)
        {
            return;
        }

        public class DeserializationProxy : CSModelObjectProxy<MassCombinationResult>
        {
            public LoadCombination LoadCombination { get; set; }
            public MassCombination MassCombination { get; set; }
            public List<DisplacementResult> EigenShapes { get; set; } = new List<DisplacementResult>();
            public List<float> EigenValues { get; set; } = new List<float>();

            /// <summary>
            /// LoadCombination is not required, so a result can be built with a null load
            /// combination. EigenShapes and EigenValues start as empty lists, so they pass unless
            /// they are set to null.
            /// </summary>
            protected override bool IsSetDerived => (MassCombination != null && EigenShapes != null && EigenValues != null);

            protected override MassCombinationResult DeserializeDerived()
            {
                return new MassCombinationResult(LoadCombination, MassCombination, EigenShapes, EigenValues, InstanceGuid, OwnerGuid);
            }
        }
    }
}
