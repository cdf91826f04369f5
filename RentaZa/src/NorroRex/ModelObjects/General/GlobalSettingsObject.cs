/*
 * Holds the analysis-wide settings of a model: the self-weight load case, the buckling portion, a
 * superposition flag, an eigenvalue limit and the calculation types. Its instance Guid is a fixed
 * constant, so every instance has the same identity. The two object references are held in
 * reference wrappers created in the constructor, and the property setters write into those
 * wrappers. A nested proxy rebuilds the object from serialized values.
 */
using System;
using NorroRex.ModelObjects.Load;
using NorroRex.ModelObjects.General.Portions;
using RentaZa.Serialization.SerializationAtrributes;

namespace NorroRex.ModelObjects.General
{
    [CustomSerializedName("GLOBAL")]
    public class GlobalSettingsObject : ModelObject
    {
        //  Belső iinstance Guidd ami lehetővé teszi hogy a globális modelObjectet megtalálja
        //  Viszont emiatt nem lehet több GlobalSettingsObject osztály egyidőben
        static public Guid GlobalInstanceGuid => new("162ff1e4-d379-421d-b7f8-64fc11fbe688");
        /// <summary>
        /// The getter always returns the constant and the setter passes the constant to the base,
        /// so any Guid assigned here, including one from deserialization, is discarded.
        /// </summary>
        public override Guid InstanceGuid
        {
            get => GlobalInstanceGuid;
            set => base.InstanceGuid = GlobalInstanceGuid;
        }

        /// <summary>
        /// The property returns this wrapper directly as a LoadCase, and its setter calls Set on
        /// the wrapper instead of replacing it, so the wrapper created in the constructor for this
        /// owner stays in place.
        /// </summary>
        private ModObjRef<LoadCase> _selfWeightCase;
        [CustomSerializedName("GLOBAL_SelfWeightCaseID")]
        public LoadCase SelfWeightCase
        {
            get => _selfWeightCase;
            set => _selfWeightCase.Set(value);
        }

        private ModObjRef<ModelPortion> _bucklingPortion;
        [CustomSerializedName("GLOBAL_BucklingPortionID")]
        public ModelPortion BukclingPortion
        {
            get => _bucklingPortion;
            set => _bucklingPortion.Set(value);
        }

        [CustomSerializedName("GLOBAL_FirstOrderSuperposition")]
        public bool FirstOrderSuperposition { get; set; }

        [CustomSerializedName("GLOBAL_Buckling_LimitEigenVal")]
        public double EigenValueLimit { get; set; } = 10;


        [CustomSerializedName("GLOBAL_Dynamic_CalcOrder")]
        public DynamicCalcOrder DynamicCalcOrder { get; set; }


        [CustomSerializedName("GLOBAL_Statical_CalcType")]
        public CalcType StaticCalcType { get; set; }


        [CustomSerializedName("GLOBAL_Buckling_CalcType")]
        public CalcType BucklingCalcType { get; set; }




        /// <summary>
        /// The wrappers have to be created here, because the SelfWeightCase and BukclingPortion
        /// setters call Set on them and would fail on a null field.
        /// </summary>
        public GlobalSettingsObject() : base()
        {
            _selfWeightCase = new ModObjRef<LoadCase>(this, eReferenceType.eNotSet);
            _bucklingPortion = new ModObjRef<ModelPortion>(this, eReferenceType.eNotSet);
        }
        public override bool IsValid() => true;

        public override void Serialize(NorroRex.Serialization.ISerializer serializer) => serializer.Serialize(this);

        public class DeserializationProxy : CSModelObjectProxy<GlobalSettingsObject>
        {
            public LoadCase SelfWeightCase { get; set; } = null;
            public ModelPortion BukclingPortion { get; set; } = null;
            public bool FirstOrderSuperposition { get; set; }
            public double EigenValueLimit { get; set; } = 10;
            public DynamicCalcOrder DynamicCalcOrder { get; set; }
            public CalcType StaticCalcType { get; set; }
            public CalcType BucklingCalcType { get; set; }
            /// <summary>
            /// The proxy always counts as set, so a settings object is always built, even from
            /// empty data.
            /// </summary>
            protected override bool IsSetDerived => true;

            /// <summary>
            /// The object initializer runs after the constructor, so the reference wrappers already
            /// exist when the two reference setters are called; no InstanceGuid is copied because
            /// it is fixed.
            /// </summary>
            protected override GlobalSettingsObject DeserializeDerived()
            {
                GlobalSettingsObject derived = new()
                {
                    SelfWeightCase = SelfWeightCase,
                    BukclingPortion = BukclingPortion,
                    FirstOrderSuperposition = FirstOrderSuperposition,
                    EigenValueLimit = EigenValueLimit,
                    DynamicCalcOrder = DynamicCalcOrder,
                    StaticCalcType = StaticCalcType,
                    BucklingCalcType = BucklingCalcType
                };
                // Only the owner is restored from the proxy, through SetOwnerGuid with false
                // rather than a direct OwnerGuid assignment.
                derived.SetOwnerGuid(OwnerGuid, false);
                return derived;
            }
        }
    }
}
