/*
 * Collects the results of one load combination: first- and second-order displacement and force
 * results, a list of buckling displacement results, and the buckling eigenvalues and sensitivity
 * factors. The referenced objects are held in reference holders owned by this object and exposed
 * through properties that convert them back to the objects. Instances come only from the nested
 * proxy, which builds one once a load combination has been read; IsValid checks the same
 * condition.
 */
using NorroRex.ModelObjects.General;
using NorroRex.ModelObjects.Load;
using NorroRex.Serialization;
using System;
using System.Collections.Generic;

namespace NorroRex.ModelObjects.Result
{
	public class LoadCombinationResult : ModelObject
	{
		private readonly ModObjRef<ILoadCombination> _loadComb;
		private readonly ModObjRef<DisplacementResult> _firstOrderDispl;
		private readonly ModObjRef<DisplacementResult> _secondOrderDispl;
		private readonly ModObjRefList<DisplacementResult> _bucklingDispls;
		private readonly ModObjRef<ForceResult> _firstOrderForce;
		private readonly ModObjRef<ForceResult> _secondOrderForce;

		/// <summary>
		/// These defaults apply only on the private constructor path. The full constructor replaces
		/// them with the caller's lists.
		/// </summary>
		public IReadOnlyList<float> BucklingEigenValues { get; } = new List<float>();
		public IReadOnlyList<float> BucklingSensitivityFactors { get; } = new List<float>();

		/// <summary>
		/// Creates all six reference holders empty. The full constructor chains here and then fills
		/// them, so this must run first.
		/// </summary>
		private LoadCombinationResult()
		{
			_loadComb = new ModObjRef<ILoadCombination>(this, eReferenceType.eNotSet);
			_firstOrderDispl = new ModObjRef<DisplacementResult>(this, eReferenceType.eNotSet);
			_secondOrderDispl = new ModObjRef<DisplacementResult>(this, eReferenceType.eNotSet);
			_bucklingDispls = new ModObjRefList<DisplacementResult>(this, eReferenceType.eNotSet, 0);
			_firstOrderForce = new ModObjRef<ForceResult>(this, eReferenceType.eNotSet);
			_secondOrderForce = new ModObjRef<ForceResult>(this, eReferenceType.eNotSet);
		}

		private LoadCombinationResult(ILoadCombination loadCombination, DisplacementResult firstOrderDispl, DisplacementResult secondOrderDispl, IReadOnlyList<DisplacementResult> bucklingDispls, 
			ForceResult firstOrderForce, ForceResult secondOrderForce,
			IReadOnlyList<float> bucklingEigenValues, IReadOnlyList<float> bucklingSensitivityFactors, 
			Guid instanceGuid, Guid ownerGuid) : this()
		{
			_loadComb.Set(loadCombination);
			_firstOrderDispl.Set(firstOrderDispl);
			_secondOrderDispl.Set(secondOrderDispl);
			_firstOrderForce.Set(firstOrderForce);
			_secondOrderForce.Set(secondOrderForce);
			_bucklingDispls.AddMultiple(bucklingDispls);
			BucklingEigenValues = bucklingEigenValues;
			BucklingSensitivityFactors = bucklingSensitivityFactors;
			InstanceGuid = instanceGuid;
			OwnerGuid = ownerGuid;
		}

		/// <summary>
		/// Read through Get on the holder, while the properties below rely on the holder converting
		/// itself to the referenced result.
		/// </summary>
		public ILoadCombination LoadCombination { get => _loadComb.Get; }

		public DisplacementResult FirstOrderDisplacement { get => _firstOrderDispl; }
		public DisplacementResult SecondOrderDisplacement { get => _secondOrderDispl; }
		public IReadOnlyList<DisplacementResult> BucklingDisplacements { get => _bucklingDispls; }
		public ForceResult FirstOrderForce { get => _firstOrderForce; }
		public ForceResult SecondOrderForce { get => _secondOrderForce; }

		public override bool IsValid()
		{
			return LoadCombination != null;
		}

		public override void Serialize(ISerializer serializer)
		{
		}

		public class DeserializationProxy : CSModelObjectProxy<LoadCombinationResult>
		{
			public ILoadCombination LoadCombination { get; set; }
			public DisplacementResult FirstOrderDispl { get; set; }
			public DisplacementResult SecondOrderDispl { get; set; }
			public List<DisplacementResult> BucklingDispls { get; set; } = new List<DisplacementResult>();
			public ForceResult FirstOrderForce { get; set; }
			public ForceResult SecondOrderForce { get; set; }
			public List<float> BucklingEigenValues { get; set; } = new List<float>();
			public List<float> BucklingSensitivityFactors { get; set; } = new List<float>();

			protected override bool IsSetDerived { get => LoadCombination != null; }

			protected override LoadCombinationResult DeserializeDerived()
			{
				// FirstOrderDispl and SecondOrderDispl share a type, as do the two force results.
				// A swapped argument here still compiles and mislabels first and second order.
				return new LoadCombinationResult(LoadCombination,
					FirstOrderDispl, SecondOrderDispl, BucklingDispls,
					FirstOrderForce, SecondOrderForce,
					BucklingEigenValues, BucklingSensitivityFactors,
					InstanceGuid, OwnerGuid);
			}
		}
	}
}
