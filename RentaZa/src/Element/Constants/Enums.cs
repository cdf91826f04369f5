/// <summary>
/// Specifies which elastic modulus value was used by the FE solver.
/// </summary>
public enum AppliedElasticity
{
    /// <summary>
    /// Nominal elastic modulus was used by the solver.
    /// </summary>
    ElasticMod_Ecm,
    /// <summary>
    /// Design elastic modulus was used by the solver.
    /// </summary>
    ElasticMod_Ecd,
    /// <summary>
    /// Cracked concrete area was used by the solver.
    /// </summary>
    ElasticMod_Ecdeff,

}

namespace NorroRex.Constants
{
    /// <summary>
    /// Type of analysis result.
    /// </summary>
    public enum AnalResType
    {
        /// <summary>
        /// Always invalid.
        /// </summary>
        INVALID = 0,
        /// <summary>
        /// First order theory result.
        /// </summary>
        FirstOrder = 1,
        /// <summary>
        /// Second order theory result.
        /// </summary>
        SecondOrder = 2,
        /// <summary>
        /// Result of a stability check.
        /// </summary>
        GlobalStability = 3,
        /// <summary>
        /// Result of a sensitivity analysis.
        /// </summary>
        Sensitivity = 4,
        /// <summary>
        /// Result of imperfection sensitivity analysis.
        /// </summary>
        ImperfectionSensitivity = 5,
        /// <summary>
        /// Result of eigenpair analysis.
        /// </summary>
        BucklingEigenpairs = 6,
        /// <summary>
        /// Result of plastic hinge analysis.
        /// </summary>
        PlasticHinge = 7,
    }

    /// <summary>
    /// Available buckling curves.
    /// </summary>
    public enum BucklingCurve
    {
        /// <summary>
        /// Not supported option.
        /// </summary>
        INVALID = -1,
        /// <summary>
        /// No curve set / default curve from Eurocode 3 will be used.
        /// </summary>
        UNSET = 0, //sets default curve as defined in EC3
        /// <summary>
        /// Buckling curve type A0.
        /// </summary>
        BucklingCurve_A0 = 1,
        /// <summary>
        /// Buckling curve type A.
        /// </summary>
        BucklingCurve_A = 2,
        /// <summary>
        /// Buckling curve type B.
        /// </summary>
        BucklingCurve_B = 3,
        /// <summary>
        /// Buckling curve type C.
        /// </summary>
        BucklingCurve_C = 4,
        /// <summary>
        /// Buckling curve type D.
        /// </summary>
        BucklingCurve_D = 5
    }

}
