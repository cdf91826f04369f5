/*
 * Describes one structural steel material. It holds elastic, thermal and density values, two yield
 * strengths and two ultimate strengths, two thicknesses, and three further design values, each
 * tagged for serialization. Serialize passes the whole object to the serializer, and IsValid
 * requires a non-empty name and every core number above zero. The public constructor fills the
 * core values. The private one also sets the three design values, the export name and the
 * identifiers, so objects built any other way keep those at their defaults.
 */
using NorroRex.ModelObjects.General;
using NorroRex.Serialization;
using System.Collections.Generic;
using RentaZa.Serialization.Desc;
using RentaZa.Serialization.SerializationAtrributes;
using System;

namespace NorroRex.ModelObjects.Material
{
    /// <summary>
    /// The class tag and every property tag share the STEEL prefix.
    /// </summary>
    [CustomSerializedName("STEEL")]
    public class Steel : ModelObject, ISteel
    {
        /// <summary>
        /// In N/mm2
        /// </summary>
		[CustomSerializedUnit(Unit.N_Over_mm2)]
        [CustomSerializedName("STEEL_Elasticity")]
        public double Elasticity { get; set; }

        /// <summary>
        /// Poisson carries no unit attribute, unlike the strength and thickness values.
        /// </summary>
        [CustomSerializedName("STEEL_Poisson")]
        public double Poisson { get; set; }

        /// <summary>
        /// In 1/C
        /// </summary>
        [CustomSerializedUnit(Unit.one_Over_Celsius)]
        [CustomSerializedName("STEEL_Thermal")]
        public double Thermal { get; set; }

        /// <summary>
        /// In 1/C
        /// </summary>
        [CustomSerializedUnit(Unit.one_Over_Celsius)]
        [CustomSerializedName("STEEL_ThermalFi")]
        public double ThermalFire { get; set; } = 0.000014;

        
        // additional desig properties

        [CustomSerializedName("STEEL_Sigma")]
        public double Sigma { get; private set; } = 0.0;

        /// <summary>
        /// Sigma, Tau and Ry have private setters and default to 0. Only the private constructor
        /// sets them, and IsValid ignores them, so a steel with all three at 0 still passes.
        /// </summary>
        [CustomSerializedName("STEEL_Tau")]
        public double Tau { get; private set; } = 0.0;

        /// <summary>
        /// Ry is tagged without a unit, as are Sigma and Tau.
        /// </summary>
        [CustomSerializedName("STEEL_Ry")]
        public double Ry { get; private set; } = 0.0;

        /// <summary>
        /// In kg/m3
        /// </summary>
        [CustomSerializedUnit(Unit.kg_Over_m3)]
        [CustomSerializedName("STEEL_Gravity")]
        public double Density { get; set; }

        /// <summary>
        /// In N/mm2
        /// </summary>
        [CustomSerializedUnit(Unit.N_Over_mm2)]
        [CustomSerializedName("STEEL_Fy1")]
        public double Fy1 { get; set; }

        /// <summary>
        /// In N/mm2
        /// </summary>
        [CustomSerializedUnit(Unit.N_Over_mm2)]
        [CustomSerializedName("STEEL_Fy2")]
        public double Fy2 { get; set; }

        /// <summary>
        /// In N/mm2
        /// </summary>
        [CustomSerializedUnit(Unit.N_Over_mm2)]
        [CustomSerializedName("STEEL_Fu1")]
        public double Fu1 { get; set; }

        /// <summary>
        /// In N/mm2
        /// </summary>
        [CustomSerializedUnit(Unit.N_Over_mm2)]
        [CustomSerializedName("STEEL_Fu2")]
        public double Fu2 { get; set; }

        /// <summary>
        /// In mm
        /// </summary>
        [CustomSerializedUnit(Unit.mm)]
        [CustomSerializedName("STEEL_ThicknessY")]
        public double ThicknessY { get; set; }

        /// <summary>
        /// In mm
        /// </summary>
        [CustomSerializedUnit(Unit.mm)]
        [CustomSerializedName("STEEL_ThicknessU")]
        public double ThicknessU { get; set; }

        /// <summary>
        /// In N/mm2
        /// </summary>
        public double Fy
        {
            // Fy holds no value of its own: it returns Fy1, never Fy2. For example, Fy1 = 355 with
            // Fy2 = 335 gives Fy = 355.
            get
            {
                return Fy1;
            }
        }

        /// <summary>
        /// Unique name for the material.
        /// </summary>
        [CustomSerializedName("STEEL_Name")]
        public string Name { get; set; } = "";

        /// <summary>
        /// Only the private constructor assigns ExportName, so objects built any other way keep the
        /// empty default.
        /// </summary>
        [CustomSerializedName("STEEL_ExportName")]
        public string ExportName { get; private set; } = "";

        /// <summary>
        /// Leaves Name empty and every number but ThermalFire at 0, so IsValid is false until the
        /// values are filled in.
        /// </summary>
        public Steel()
        {

        }

        public override bool IsValid()
        {
            // Each numeric test is strictly greater than zero, so one zero fails the whole check.
            // For example, ThicknessU = 0 returns false even when every other value is set.
            return (Name != string.Empty) && Elasticity > 0.0 && Poisson > 0 && Thermal > 0.0 && ThermalFire > 0.0 && Density > 0.0 && Fy1 > 0 && Fy2 > 0.0 && Fu1 > 0.0 && Fu2 > 0.0
               && ThicknessY > 0.0 && ThicknessU > 0.0 && Elasticity > 0.0;
        }

        public override void Serialize(ISerializer serializer)
        {
            serializer.Serialize(this);
        }

        /// <summary>
        /// A steel holds no other model objects, so the owner identifier has nothing further to
        /// pass on to.
        /// </summary>
        protected override void SetOwnerGuidRecursiveDerived(Guid ownerGuid, HashSet<ModelObject> alreadyDone)
        {
            // no subobjects
        }

        public override string ToString()
        {
            // Prints Fy1 in the current culture's number format. For example, Name "S355" with Fy1
            // 355 gives "S355 Fy=355 N/mm2".
            return Name + " Fy=" + Fy1.ToString() + " N/mm2";
        }

        /// <summary>
        /// Overwrites the ThermalFire default with thermalFi. Sigma, Tau, Ry, ExportName and the
        /// identifiers stay at their defaults.
        /// </summary>
        public Steel(string name, double elasticity, double poisson, double thermal,
            double thermalFi, double density, double fy1, double fy2, double fu1, double fu2, double thicknessY, double thicknessU)
        {
            Name = name;
            Elasticity = elasticity;
            Poisson = poisson;
            Thermal = thermal;
            ThermalFire = thermalFi;
            Density = density;
            Fy1 = fy1;
            Fy2 = fy2;
            Fu1 = fu1;
            Fu2 = fu2;
            ThicknessY = thicknessY;
            ThicknessU = thicknessU;
        }

        /// <summary>
        /// Runs the public constructor first for the twelve material values. It then sets the three
        /// design values, the export name and both identifiers, which the public constructor leaves
        /// alone.
        /// </summary>
        private Steel(string name, double elasticity, double poisson, double thermal,
             double thermalFi, double density, double fy1, double fy2, double fu1, double fu2, double thicknessY, double thicknessU, double sigma, double tau, double ry, string exportName, Guid instGuid, Guid ownerGuid) : this(name, elasticity, poisson, thermal, thermalFi, density, fy1, fy2, fu1, fu2, thicknessY,thicknessU)
        {
            Sigma = sigma;
            Tau = tau;
            Ry = ry;
            ExportName = exportName;
            InstanceGuid = instGuid;
            OwnerGuid = ownerGuid;
        }
    }
}
