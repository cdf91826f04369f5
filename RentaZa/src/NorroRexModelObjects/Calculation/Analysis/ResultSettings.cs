/*
 * Six on/off switches choosing which kinds of analysis results are produced, each true by default.
 * It holds no references, and IsValid accepts every combination, including all switches off.
 */
using NorroRex.MathObjects;
using NorroRex.ModelObjects.General.Portions;
using NorroRex.Serialization;
using RentaZa.Serialization.SerializationAtrributes;

namespace NorroRex.ModelObjects.Calculation.Analysis
{
    using General;

    /// <summary>
    /// PlasticHingeSettings creates one of these and holds it through a reference created with
    /// eOwn.
    /// </summary>
    [CustomSerializedName("ANALYSIS_RESULTS")]
    public class ResultSettings : ModelObject
    {
        #region Serialized Fields
        [CustomSerializedName("ANALYSIS_RESULTS_Deformation")]
        public bool Deformation { get; set; } = true;
        [CustomSerializedName("ANALYSIS_RESULTS_Beamforces")]
        public bool BeamForces { get; set; } = true;
        [CustomSerializedName("ANALYSIS_RESULTS_PlateForces")]
        public bool PlateForces { get; set; } = true;
        [CustomSerializedName("ANALYSIS_RESULTS_PlateStresses")]
        public bool PlateStresses { get; set; } = true;
        [CustomSerializedName("ANALYSIS_RESULTS_Reactions")]
        public bool Reactions { get; set; } = true;
        [CustomSerializedName("ANALYSIS_RESULTS_EQ_Forces")]
        public bool EQ_Forces { get; set; } = true;
        #endregion
        public ResultSettings()
        { 
        }

        public override bool IsValid()
        {
            return true;
        }

        public override void Serialize(ISerializer serializer) => serializer.Serialize(this);
    }
}
