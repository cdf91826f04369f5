/*
 * Stores the wind velocity settings for a surface as flat named values, each tagged with a
 * serialized name in its attribute. IsValid accepts any combination of values, so
 * WindSurface.IsValid is never held back by this object once the reference is set. Serialize
 * passes the object to the given serializer.
 */
using NorroRex.ModelObjects.General;
using NorroRex.Serialization;
using RentaZa.Serialization.SerializationAtrributes;

namespace NorroRex.ModelObjects.Load.Wind
{
    [CustomSerializedName("WINDPRESS_VEL")]
    public class WindPressureVelocity : ModelObjectWithName
    {
        /// <summary>
        /// Starts as an empty string, so Name is non-null on a new object.
        /// </summary>
        [CustomSerializedName("WINDPRESS_VEL_Name")]
        public override string Name { get; set; } = "";
        [CustomSerializedName("WINDPRESS_VEL_Category")]
        public Category Category { get; set; }
        [CustomSerializedName("WINDPRESS_VEL_CalcMode")]
        public CalculationMode CalculationMode { get; set; }
        [CustomSerializedName("WINDPRESS_VEL_Velocity")]
        public double Velocity { get; set; }
        [CustomSerializedName("WINDPRESS_VEL_Velocity0")]
        public double Velocity0 { get; set; }
        [CustomSerializedName("WINDPRESS_VEL_L_Shore")]
        public double L_Shore { get; set; }
        [CustomSerializedName("WINDPRESS_VEL_L_Town")]
        public double L_Town { get; set; }
        [CustomSerializedName("WINDPRESS_VEL_Shelt_eff")]
        public bool Shelt_eff { get; set; }
        [CustomSerializedName("WINDPRESS_VEL_H_ave")]
        public double H_ave { get; set; }
        [CustomSerializedName("WINDPRESS_VEL_X_dis")]
        public double X_dis { get; set; }
        [CustomSerializedName("WINDPRESS_VEL_Altitude")]
        public double Altitude { get; set; }
        [CustomSerializedName("WINDPRESS_VEL_DirectionalFac")]
        public double DirectionalFac { get; set; }
        [CustomSerializedName("WINDPRESS_VEL_SeasonalFac")]
        public double SeasonalFac { get; set; }
        [CustomSerializedName("WINDPRESS_VEL_ShapeFac")]
        public double ShapeFac { get; set; }
        [CustomSerializedName("WINDPRESS_VEL_ProbabilityFac")]
        public double ProbabilityFac { get; set; }
        [CustomSerializedName("WINDPRESS_VEL_AnnualProbExceed")]
        public double AnnualProbExceed { get; set; }

        /// <inheritdoc/>
        public override bool IsValid()
        {
            // No fields are checked, so zero, negative or unset values all pass.
            return true;
        }

        /// <inheritdoc/>
        public override void Serialize(ISerializer serializer)
        {
            // Delegates all writing to the serializer, which receives this object itself.
            serializer.Serialize(this);
        }
    }
}
