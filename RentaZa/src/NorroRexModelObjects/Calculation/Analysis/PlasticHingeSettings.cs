/*
 * Holds the options for a plastic hinge analysis: the portion to analyse, an owned set of result
 * options, section flags, a tolerance, which hinge kinds to create, and which warnings to raise
 * with their thresholds. Every instance reports the same fixed InstanceGuid, because the getter
 * returns GlobalInstanceGuid and the setter writes that value to the base whatever is assigned.
 * The parameterless constructor creates both reference holders and then a default ResultSettings.
 * The full constructor runs it first and then overwrites every field.
 */
using System;
using NorroRex.MathObjects;
using NorroRex.ModelObjects.General.Portions;
using NorroRex.Serialization;
using RentaZa.Serialization.SerializationAtrributes;

namespace NorroRex.ModelObjects.Calculation.Analysis
{
    using General;

    [CustomSerializedName("ANALYSIS_PLASTICHINGE")]
    public class PlasticHingeSettings : ModelObject
    {
        /// <summary>
        /// Refers to a portion; unlike the result settings holder, it is not created with eOwn.
        /// </summary>
        private readonly ModObjRef<ModelPortion> _portion;
        private readonly ModObjRef<ResultSettings> _resultSettings;

        /// <summary>
        /// Builds a new Guid struct with the same value on every read; new hides the base member of
        /// the same name.
        /// </summary>
        public new static Guid GlobalInstanceGuid { get { return new Guid(0xE366179F, 0xEA87, 0x4A0E, 0x9D, 0x05, 0x9C, 0x82, 0xE3, 0xE2, 0x27, 0xA2); } }

        public override Guid InstanceGuid
        {
            get => GlobalInstanceGuid;
            // Assigning any value stores GlobalInstanceGuid instead, so this object keeps its
            // fixed identity.
            set => base.InstanceGuid = GlobalInstanceGuid;
        }

        #region Serialized Fields
        [CustomSerializedName("ANALYSIS_PH_PortionID")]
        public ModelPortion Portion
        {
            get => (ModelPortion)_portion;
            set => _portion.Set(value);
        }

        [CustomSerializedName("ANALYSIS_PH_AnalysisResultsID")]
        public ResultSettings ResultSettings
        {
            get => (ResultSettings)_resultSettings;
            set => _resultSettings.Set(value);
        }

        [CustomSerializedName("ANALYSIS_PH_SectionSymmetric")]
        public bool SectionSymmetric { get; set; } = true;
        [CustomSerializedName("ANALYSIS_PH_SectionClass")]
        public bool SectionClass { get; set; } = true;
        /// <summary>
        /// Defaults to 0.01; IsValid does not check its value.
        /// </summary>
        [CustomSerializedName("ANALYSIS_PH_Tolerance")]
        public double Tolerance { get; set; } = 0.01;

        [CustomSerializedName("ANALYSIS_PH_HingeMajorAxis")]
        public bool HingeMajorAxis { get; set; } = true;
        [CustomSerializedName("ANALYSIS_PH_HingeMinorAxis")]
        public bool HingeMinorAxis { get; set; } = true;
        [CustomSerializedName("ANALYSIS_PH_HingeWarping")]
        public bool HingeWarping { get; set; } = true;

        /// <summary>
        /// Each warning kind pairs an on/off flag with a value, which by default is 6.0 for
        /// rotation, 0.25 for normal, 0.1 for bending and 0.5 for shear.
        /// </summary>
        [CustomSerializedName("ANALYSIS_PH_WarningsRotation")]
        public bool WarningsRotation { get; set; } = true;
        [CustomSerializedName("ANALYSIS_PH_WarningsRotationValue")]
        public double WarningsRotationValue { get; set; } = 6.0;

        [CustomSerializedName("ANALYSIS_PH_WarningsNormal")]
        public bool WarningsNormal { get; set; } = true;
        [CustomSerializedName("ANALYSIS_PH_WarningsNormalFac")]
        public double WarningsNormalFac { get; set; } = 0.25;

        [CustomSerializedName("ANALYSIS_PH_WarningsBending")]
        public bool WarningsBending { get; set; } = true;
        [CustomSerializedName("ANALYSIS_PH_WarningsBendingFac")]
        public double WarningsBendingFac { get; set; } = 0.1;

        [CustomSerializedName("ANALYSIS_PH_WarningsShear")]
        public bool WarningsShear { get; set; } = true;
        [CustomSerializedName("ANALYSIS_PH_WarningsShearFac")]
        public double WarningsShearFac { get; set; } = 0.5;
        #endregion
        public PlasticHingeSettings()
        {
            _portion = new ModObjRef<ModelPortion>(this);
            _resultSettings = new ModObjRef<ResultSettings>(this, eReferenceType.eOwn);

            // Must come after _resultSettings is created, since the setter calls Set on that
            // field; each new instance thus gets a fresh ResultSettings with every output switched
            // on.
            ResultSettings = new ResultSettings();
        }

        public override bool IsValid()
        {
            // Accepts any values, including a null portion or any tolerance and factors.
            return true;
        }

        public override void Serialize(ISerializer serializer) => serializer.Serialize(this);

        /// <summary>
        /// Runs the parameterless constructor first, so the default ResultSettings it creates is
        /// replaced by the resultSettings argument, and every initializer default is overwritten by
        /// the matching argument.
        /// </summary>
        public PlasticHingeSettings(
            ModelPortion portion, 
            ResultSettings resultSettings, 
            bool sectionSymmetric, 
            bool sectionClass, 
            double tolerance, 
            bool hingeMajorAxis, 
            bool hingeMinorAxis, 
            bool hingeWarping, 
            bool warningsRotation, 
            double warningsRotationValue, 
            bool warningsNormal, 
            double warningsNormalFac, 
            bool warningsBending,
            double warningsBendingFac, 
            bool warningsShear, 
            double warningsShearFac) : this()
        {
            Portion = portion;
            ResultSettings = resultSettings;
            SectionSymmetric = sectionSymmetric;
            SectionClass = sectionClass;
            Tolerance = tolerance;
            HingeMajorAxis = hingeMajorAxis;
            HingeMinorAxis = hingeMinorAxis;
            HingeWarping = hingeWarping;
            WarningsRotation = warningsRotation;
            WarningsRotationValue = warningsRotationValue;
            WarningsNormal = warningsNormal;
            WarningsNormalFac = warningsNormalFac;
            WarningsBending = warningsBending;
            WarningsBendingFac = warningsBendingFac;
            WarningsShear = warningsShear;
            WarningsShearFac = warningsShearFac;
        }
    }
}
