/*
 * Stores building-wide wind settings under WINDGLOBAL record names: a main direction, the integer
 * values D0 and D90, an area, a height Z and damping. It holds no references to other model
 * objects.
 */
using NorroRex.ModelObjects.General;
using NorroRex.Serialization;
using RentaZa.Serialization.SerializationAtrributes;

namespace NorroRex.ModelObjects.Load.Wind
{
    [CustomSerializedName("WINDGLOBAL")]
    public class WindGlobal: ModelObjectWithName
    {
        [CustomSerializedName("WINDGLOBAL_MainDir")]
        public double MainDirection { get; set; }

        [CustomSerializedName("WINDGLOBAL_D0")]
        public int D0 { get; set; }


        [CustomSerializedName("WINDGLOBAL_D90")]
        public int D90 { get; set; }


        [CustomSerializedName("WINDGLOBAL_Area")]
        public double Area { get; set; }


        [CustomSerializedName("WINDGLOBAL_Z")]
        public double Z { get; set; }


        [CustomSerializedName("WINDGLOBAL_Damping")]
        public double Damping { get; set; }


        [CustomSerializedName("WINDGLOBAL_Name")]
        public override string Name { get; set; } = "";

        /// <summary>
        /// Always valid, because there are no references to resolve and no values are
        /// range-checked.
        /// </summary>
        public override bool IsValid()
        {
            return true;
        }

        public override void Serialize(ISerializer serializer)
        {
            serializer.Serialize(this);
        }
    }
}
