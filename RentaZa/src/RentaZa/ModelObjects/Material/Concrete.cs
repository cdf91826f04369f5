/*
 * Describes one concrete material: its strengths, stiffness, creep, thermal and density values, a
 * model type, three pairs of strain limits, and two further coefficients, each tagged for
 * serialization. Serialize passes the whole object to the serializer. The nested
 * DeserializationProxy builds the object back entirely through its generic base. IsValid only
 * looks at the name and the two strengths, so most properties can stay at zero on a valid object.
 */
using NorroRex.ModelObjects.General;
using NorroRex.Serialization;
using RentaZa.Serialization.Desc;
using RentaZa.Serialization.SerializationAtrributes;

namespace NorroRex.ModelObjects.Material
{
    /// <summary>
    /// The class tag and every property tag share the CONCRETE prefix.
    /// </summary>
    [CustomSerializedName("CONCRETE")]
    public class Concrete : ModelObject, IMaterial
    {
        /// <summary>
        /// Unlike the other materials, ExportName has a public setter here, so any caller can
        /// change it.
        /// </summary>
        [CustomSerializedName("CONCRETE_ExportName")]
        public string ExportName { get; set; } = "";
        /// <summary>
        /// Name gets no default and stays null here. Every number starts at 0, so IsValid is false
        /// until Fck, Fctk and Name are set.
        /// </summary>
        public Concrete()
        {

        }

        /// <summary>
        /// Unique name for the concrete.
        /// </summary>
        [CustomSerializedName("CONCRETE_Name")]
        public string Name { get; set; }

        /// <summary>
        /// In N/mm2
        /// </summary>
        [CustomSerializedUnit(Unit.N_Over_mm2)]
        [CustomSerializedName("CONCRETE_Elasticity")]
        public double Elasticity { get; set; }

        /// <summary>
        /// In N/mm2
        /// </summary>
        [CustomSerializedUnit(Unit.N_Over_mm2)]
        [CustomSerializedName("CONCRETE_Fck")]
        public double Fck { get; set; }

        /// <summary>
        /// In N/mm2
        /// </summary>
        [CustomSerializedUnit(Unit.N_Over_mm2)]
        [CustomSerializedName("CONCRETE_Fctk")]
        public double Fctk { get; set; }

        /// <summary>
        /// Relative creep, example 0.25 stands for 25%.
        /// </summary>
        [CustomSerializedName("CONCRETE_Creep")]
        public double FinalCreep { get; set; }

        /// <summary>
        /// Poisson carries no unit attribute, unlike the strength and stiffness values.
        /// </summary>
        [CustomSerializedName("CONCRETE_Poisson")]
        public double Poisson { get; set; }

        /// <summary>
        /// In 1/C
        /// </summary>
        [CustomSerializedUnit(Unit.one_Over_Celsius)]
        [CustomSerializedName("CONCRETE_Thermal")]
        public double Thermal { get; set; }

        /// <summary>
        /// In kg/m3
        /// </summary>
        [CustomSerializedUnit(Unit.kg_Over_m3)]
        [CustomSerializedName("CONCRETE_Gravity")]
        public double Density { get; set; }

        /// <summary>
        /// The six strain properties that follow are tagged one number lower than their property
        /// names: EpsC1 is written as CONCRETE_EpsC0, and EpsCu3 as CONCRETE_EpsCu2. Code that maps
        /// tags to properties must follow the attributes, not the names.
        /// </summary>
        [CustomSerializedName("CONCRETE_ModelType")]
        public ConcreteMaterialModelType ModelType { get; set; }


        /// <summary>
        /// In mm/m.
        /// </summary>
        [CustomSerializedUnit(Unit.one_over_thousand)]
        [CustomSerializedName("CONCRETE_EpsC0")]
        public double EpsC1 { get; set; }

        /// <summary>
        /// In mm/m.
        /// </summary>
        [CustomSerializedUnit(Unit.one_over_thousand)]
        [CustomSerializedName("CONCRETE_EpsCu0")]
        public double EpsCu1 { get; set; }

        /// <summary>
        /// In mm/m.
        /// </summary>
        [CustomSerializedUnit(Unit.one_over_thousand)]
        [CustomSerializedName("CONCRETE_EpsC1")]
        public double EpsC2 { get; set; }

        /// <summary>
        /// In mm/m.
        /// </summary>
        [CustomSerializedUnit(Unit.one_over_thousand)]
        [CustomSerializedName("CONCRETE_EpsCu1")]
        public double EpsCu2 { get; set; }

        /// <summary>
        /// In mm/m.
        /// </summary>
        [CustomSerializedUnit(Unit.one_over_thousand)]
        [CustomSerializedName("CONCRETE_EpsC2")]
        public double EpsC3 { get; set; }

        /// <summary>
        /// In mm/m.
        /// </summary>
        [CustomSerializedUnit(Unit.one_over_thousand)]
        [CustomSerializedName("CONCRETE_EpsCu2")]
        public double EpsCu3 { get; set; }

        /// <summary>
        /// Eta and Exponent have no unit attribute, and IsValid places no bound on them.
        /// </summary>
        [CustomSerializedName("CONCRETE_Eta")]
        public double Eta { get; set; }

        /// <summary>
        /// Exponent is written under the shorter tag CONCRETE_Exp.
        /// </summary>
        [CustomSerializedName("CONCRETE_Exp")]
        public double Exponent { get; set; }

        public override bool IsValid()
        {
            // Only three conditions are checked. For example, Name "C30/37" with Fck = 30 and Fctk
            // = 2 passes even when Elasticity, Density and all the strains are 0, but Fctk = 0
            // fails.
            return Name != "" && Fck > 0.0 && Fctk > 0.0;
        }

        public override string ToString()
        {
            // Returns the name alone, which is null if it was never set.
            return Name;
        }

        public override void Serialize(ISerializer serializer)
        {
            serializer.Serialize(this);
        }

        /// <summary>
        /// Declares no extra properties and no DeserializeDerived override, so reading and building
        /// a Concrete rely wholly on CSModelObjectPOCProxy&lt;Concrete&gt;.
        /// </summary>
        public class DeserializationProxy : CSModelObjectPOCProxy<Concrete>
        {
            // no additional properties needed to override

            // no overriding DeserializeDerived needed
        }
    }
}
