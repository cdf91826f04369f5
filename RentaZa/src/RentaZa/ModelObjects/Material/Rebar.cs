/*
 * Describes a reinforcing-bar material with a name, elastic, thermal, density, yield and
 * ultimate-strain values, each tagged for serialization but with no unit attributes. The class is
 * marked obsolete, and IsValid accepts it whatever its values.
 */
using NorroRex.ModelObjects.General;
using NorroRex.Serialization;
using RentaZa.Serialization.SerializationAtrributes;

namespace NorroRex.ModelObjects.Material
{
    [CustomSerializedName("REBAR")]
    [System.Obsolete("Not yet supported!")]
    public class Rebar : ModelObject, IMaterial
    {
        /// <summary>
        /// The private setter has no caller in this class, so ExportName keeps its empty default.
        /// </summary>
        [CustomSerializedName("REBAR_ExportName")]
        public string ExportName { get; private set; } = "";
        public Rebar()
        {

        }

        /// <summary>
        /// Unique name for the material.
        /// </summary>
        [CustomSerializedName("REBAR_Name")]
        public string Name { get; set; }

        /// <summary>
        /// In N/mm2
        /// </summary>
        [CustomSerializedName("REBAR_Elasticity")]
        public double Elasticity { get; set; }

        [CustomSerializedName("REBAR_Poisson")]
        public double Poisson { get; set; }

        [CustomSerializedName("REBAR_Thermal")]
        public double Thermal { get; set; }

        [CustomSerializedName("REBAR_Gravity")]
        public double Density { get; set; }

        /// <summary>
        /// In N/mm2
        /// </summary>
        [CustomSerializedName("REBAR_Fyk")]
        public double Fyk { get; set; }

        /// <summary>
        /// In mm/m
        /// </summary>
        [CustomSerializedName("REBAR_EpsSu")]
        public double EpsSu { get; set; }

        public override string ToString()
        {
            return Name;
        }

        public override bool IsValid()
        {
            // Returns true even for an empty object with every value at 0 and no name.
            return true;
        }

        public override void Serialize(ISerializer serializer)
        {
            serializer.Serialize(this);
        }
    }
}
