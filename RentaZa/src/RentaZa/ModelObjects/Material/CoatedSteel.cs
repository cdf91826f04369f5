/*
 * Describes one coated steel material: its elastic, thermal, density, strength and
 * coating-thickness values, each tagged with the name, and for most a unit, under which it is
 * serialized. Serialize passes the whole object to the serializer. IsValid accepts the object only
 * when the name is not empty and every numeric value is above zero. The public constructor fills
 * the material values; the private one also sets the export name and the two identifiers.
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
    /// The class tag and every property tag share the COATED_STEEL prefix, so changing a tag
    /// changes the names that are written.
    /// </summary>
    [CustomSerializedName("COATED_STEEL")]
    public class CoatedSteel : ModelObject, ISteel
    {
        /// <summary>
        /// In N/mm2
        /// </summary>
		[CustomSerializedUnit(Unit.N_Over_mm2)]
        [CustomSerializedName("COATED_STEEL_Elasticity")]
        public double Elasticity { get; set; }

        /// <summary>
        /// Poisson carries no unit attribute, unlike the values around it.
        /// </summary>
        [CustomSerializedName("COATED_STEEL_Poisson")]
        public double Poisson { get; set; }

        /// <summary>
        /// In 1/C
        /// </summary>
        [CustomSerializedUnit(Unit.one_Over_Celsius)]
        [CustomSerializedName("COATED_STEEL_Thermal")]
        public double Thermal { get; set; }

        /// <summary>
        /// In 1/C
        /// </summary>
        [CustomSerializedUnit(Unit.one_Over_Celsius)]
        [CustomSerializedName("COATED_STEEL_ThermalFi")]
        public double ThermalFire { get; set; } = 0.000014;

        
        
        /// <summary>
        /// In kg/m3
        /// </summary>
        [CustomSerializedUnit(Unit.kg_Over_m3)]
        [CustomSerializedName("COATED_STEEL_Gravity")]
        public double Density { get; set; }

        /// <summary>
        /// In N/mm2
        /// </summary>
        [CustomSerializedUnit(Unit.N_Over_mm2)]
        [CustomSerializedName("COATED_STEEL_Fyb")]
        public double Fyb { get; set; }

        /// <summary>
        /// In N/mm2
        /// </summary>
        [CustomSerializedUnit(Unit.N_Over_mm2)]
        [CustomSerializedName("COATED_STEEL_Fu")]
        public double Fu { get; set; }

        /// <summary>
        /// In mm
        /// </summary>
        [CustomSerializedUnit(Unit.mm)]
        [CustomSerializedName("COATED_STEEL_CoatingThickness")]
        public double CoatingThickness { get; set; }

        /// <summary>
        /// In N/mm2
        /// </summary>
        public double Fy
        {
            // Fy is read-only and holds no value of its own: it returns Fyb. For example, Fyb =
            // 350 gives Fy = 350.
            get
            {
                return Fyb;
            }
        }

        /// <summary>
        /// Unique name for the material.
        /// </summary>
        [CustomSerializedName("COATED_STEEL_Name")]
        public string Name { get; set; } = "";

        /// <summary>
        /// The setter is private and only the private constructor assigns it, so objects built any
        /// other way keep the empty default.
        /// </summary>
        [CustomSerializedName("COATED_STEEL_ExportName")]
        public string ExportName { get; private set; } = "";

        /// <summary>
        /// Leaves every number at 0 apart from the ThermalFire default and keeps Name empty, so
        /// IsValid returns false until the values are filled in.
        /// </summary>
        public CoatedSteel()
        {

        }

        public override bool IsValid()
        {
            // Every numeric test is strictly greater than zero, so a single zero fails the whole
            // check; for example, CoatingThickness = 0 with all other values set still returns
            // false.
            return (Name != string.Empty) && Elasticity > 0.0 && Poisson > 0 && Thermal > 0.0 && ThermalFire > 0.0 && Density > 0.0 && Fyb > 0 && Fu > 0.0
               && CoatingThickness > 0.0;
        }

        public override void Serialize(ISerializer serializer)
        {
            serializer.Serialize(this);
        }

        /// <summary>
        /// A coated steel holds no other model objects, so there is nothing to pass the owner
        /// identifier on to.
        /// </summary>
        protected override void SetOwnerGuidRecursiveDerived(Guid ownerGuid, HashSet<ModelObject> alreadyDone)
        {
            // no subobjects
        }

        public override string ToString()
        {
            // For example, Name "S350" with Fyb 350 gives "S350 Fy=350 N/mm2". The number uses the
            // current culture's format, so a value of 350.5 may appear with a comma.
            return Name + " Fy=" + Fyb.ToString() + " N/mm2";
        }

        /// <summary>
        /// Overwrites the ThermalFire default with thermalFi, even when thermalFi is 0. ExportName
        /// and the identifiers stay at their defaults.
        /// </summary>
        public CoatedSteel(string name, double elasticity, double poisson, double thermal,
            double thermalFi, double density, double fyb, double fu, double coatingThickness)
        {
            Name = name;
            Elasticity = elasticity;
            Poisson = poisson;
            Thermal = thermal;
            ThermalFire = thermalFi;
            Density = density;
            Fyb = fyb;
            Fu = fu;
            CoatingThickness = coatingThickness;
        }

        /// <summary>
        /// Chains to the public constructor for the material values first. Only then does it set
        /// the members the public constructor never touches: the export name, the instance
        /// identifier and the owner identifier.
        /// </summary>
        private CoatedSteel(string name, double elasticity, double poisson, double thermal,
             double thermalFi, double density, double fyb, double fu, double coatingThickness, string exportName, Guid instGuid, Guid ownerGuid) : this(name, elasticity, poisson, thermal, thermalFi, density, fyb, fu, coatingThickness)
        {
            ExportName = exportName;
            InstanceGuid = instGuid;
            OwnerGuid = ownerGuid;
        }
        
    }
}
