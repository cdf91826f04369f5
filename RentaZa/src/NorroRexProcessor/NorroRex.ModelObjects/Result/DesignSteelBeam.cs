/*
 * Stores a steel design result as a set of parallel lists: the load combinations it refers to,
 * several float result series, and enum series of design types and subforms. The public
 * constructor keeps the list references it is given and adds the combinations to a reference list
 * owned by this object. The nested proxy holds the same lists as settable properties, each
 * defaulting to empty, and always builds an instance from them.
 */
using NorroRex.ModelObjects.General;
using NorroRex.ModelObjects.Load;
using NorroRex.Serialization;
using System;
using System.Collections.Generic;
using NorroRex.Constants;

namespace NorroRex.ModelObjects.Result
{
	public class DesignSteelBeam : ModelObject
	{
		/// <summary>
		/// Reference list owned by this object. The private constructor creates it empty, and it is
		/// filled once from the constructor argument.
		/// </summary>
		private readonly ModObjRefList<LoadCombination> _combination;

		public IReadOnlyList<LoadCombination> Combination
		{
			get { return _combination; }
		}

		/// <summary>
		/// These defaults apply only on the private constructor path. The public constructor
		/// overwrites every list, possibly with null.
		/// </summary>
		public IReadOnlyList<float> R_Sign { get; } = new List<float>();
        public IReadOnlyList<SteelDesignType> SignVer { get; } = new List<SteelDesignType>();
        public IReadOnlyList<SteelDesignSubform> SignForm { get; } = new List<SteelDesignSubform>();

        public IReadOnlyList<float> R_El { get; } = new List<float>();
        public IReadOnlyList<float> R_Pure { get; } = new List<float>();
        public IReadOnlyList<float> R_Pure_N { get; } = new List<float>();
        public IReadOnlyList<float> R_Pure_My { get; } = new List<float>();
        public IReadOnlyList<float> R_Pure_Mz { get; } = new List<float>();
        public IReadOnlyList<float> R_Pure_Vy { get; } = new List<float>();
        public IReadOnlyList<float> R_Pure_Vz { get; } = new List<float>();
        public IReadOnlyList<float> R_Pure_T { get; } = new List<float>();

        public IReadOnlyList<float> R_Plast { get; } = new List<float>();
        public IReadOnlyList<SteelDesignSubform> SignPlForm { get; } = new List<SteelDesignSubform>();
        
        public IReadOnlyList<float> R_Cons { get; } = new List<float>();
        public IReadOnlyList<float> R_ShearB { get; } = new List<float>();
        public IReadOnlyList<float> R_Stab { get; } = new List<float>();
        public IReadOnlyList<float> R_StableL { get; } = new List<float>();
        public IReadOnlyList<SteelDesignSubform> SignSLForm { get; } = new List<SteelDesignSubform>();

        public IReadOnlyList<float> R_OSRM { get; } = new List<float>();

        /// <summary>
        /// Sets up the combination list so that the public constructor, which chains here, can add
        /// to it.
        /// </summary>
        private DesignSteelBeam()
		{
			_combination = new ModObjRefList<LoadCombination>(this, eReferenceType.eNotSet, 0);
        }

		

		/// <summary>
		/// The parameters come in groups: R_Sign with SignVer and SignForm; R_El and R_Pure with
		/// its N, My, Mz, Vy, Vz and T parts; R_Plast with SignPlForm; R_Cons, R_ShearB, R_Stab and
		/// R_StableL with SignSLForm; then R_OSRM. Nothing checks that their lengths match each
		/// other or the combination count.
		/// </summary>
		public DesignSteelBeam(

			IReadOnlyList<LoadCombination> loadCombinations,
			IReadOnlyList<float> r_Sign, IReadOnlyList<SteelDesignType> signVer, IReadOnlyList<SteelDesignSubform> signForm,
			IReadOnlyList<float> r_El, IReadOnlyList<float> r_Pure, IReadOnlyList<float> r_Pure_N, IReadOnlyList<float> r_Pure_My, IReadOnlyList<float> r_Pure_Mz, IReadOnlyList<float> r_Pure_Vy, IReadOnlyList<float> r_Pure_Vz, IReadOnlyList<float> r_Pure_T,
			IReadOnlyList<float> r_Plast, IReadOnlyList<SteelDesignSubform> signPlForm,
			IReadOnlyList<float> r_Cons, IReadOnlyList<float> r_ShearB, IReadOnlyList<float> r_Stab, IReadOnlyList<float> r_StableL, IReadOnlyList<SteelDesignSubform> signSLForm,
			IReadOnlyList<float> r_OSRM,
			Guid instanceGuid, Guid ownerGuid) : this()
		{
			_combination.AddMultiple(loadCombinations);
			R_Sign = r_Sign;
            SignVer = signVer;
            SignForm = signForm;

			R_El = r_El;
            R_Pure = r_Pure;
            R_Pure_N = r_Pure_N;
            R_Pure_My = r_Pure_My;
            R_Pure_Mz = r_Pure_Mz;
            R_Pure_Vy = r_Pure_Vy;
            R_Pure_Vz = r_Pure_Vz;
            R_Pure_T = r_Pure_T;

            R_Plast = r_Plast;
            SignPlForm = signPlForm;

            R_Cons = r_Cons;
            R_ShearB = r_ShearB;
            R_Stab = r_Stab;
            R_StableL = r_StableL;
            SignSLForm = signSLForm;

            R_OSRM = r_OSRM;
            InstanceGuid = instanceGuid;
			OwnerGuid = ownerGuid;
		}

		public override bool IsValid()
		{
			// No content check is made, so any instance counts as valid, including one whose lists
			// are null.
			return true;
		}

		public override void Serialize(ISerializer serializer)
		{
		}

		public class DeserializationProxy : CSModelObjectProxy<DesignSteelBeam>
		{
			public List<LoadCombination> Combination { get; set; } = new List<LoadCombination>();

            public List<float> R_Sign { get; set; } = new List<float>();
            public List<SteelDesignType> SignVer { get; set; } = new List<SteelDesignType>();
            public List<SteelDesignSubform> SignForm { get; set; } = new List<SteelDesignSubform>();

            public List<float> R_El { get; set; } = new List<float>();
            public List<float> R_Pure { get; set; } = new List<float>();
            public List<float> R_Pure_N { get; set; } = new List<float>();
            public List<float> R_Pure_My { get; set; } = new List<float>();
            public List<float> R_Pure_Mz { get; set; } = new List<float>();
            public List<float> R_Pure_Vy { get; set; } = new List<float>();
            public List<float> R_Pure_Vz { get; set; } = new List<float>();
            public List<float> R_Pure_T { get; set; } = new List<float>();

            public List<float> R_Plast { get; set; } = new List<float>();
            public List<SteelDesignSubform> SignPlForm { get; set; } = new List<SteelDesignSubform>();

            public List<float> R_Cons { get; set; } = new List<float>();
            public List<float> R_ShearB { get; set; } = new List<float>();
            public List<float> R_Stab { get; set; } = new List<float>();
            public List<float> R_StableL { get; set; } = new List<float>();
            public List<SteelDesignSubform> SignSLForm { get; set; } = new List<SteelDesignSubform>();

            public List<float> R_OSRM { get; set; } = new List<float>();

            /// <summary>
            /// Always true, so a proxy with nothing read still yields an instance, with empty
            /// lists.
            /// </summary>
            protected override bool IsSetDerived { get => true; }

			protected override DesignSteelBeam DeserializeDerived()
			{
				// The arguments are positional and most share the type List<float>. Swapping two
				// of them compiles and silently mislabels the results, so keep this call in the
				// constructor's parameter order.
				return new DesignSteelBeam(Combination, R_Sign, SignVer, SignForm, R_El, R_Pure, R_Pure_N, R_Pure_My, R_Pure_Mz, R_Pure_Vy, R_Pure_Vz, R_Pure_T, R_Plast, SignPlForm, R_Cons, R_ShearB, R_Stab, R_StableL, SignSLForm, R_OSRM, InstanceGuid, OwnerGuid);
			}
		}
	}
}
