/*
 * Holds one named numeric value together with its FrictionType, written under WINDPRESS_FRIC
 * record names.
 */
using NorroRex.ModelObjects.General;
using NorroRex.Serialization;
using System;
using RentaZa.Serialization.SerializationAtrributes;

namespace NorroRex.ModelObjects.Load.Wind
{
    [CustomSerializedName("WINDPRESS_FRIC")]
    public class WindPressureFriction: ModelObjectWithName
    {
        [CustomSerializedName("WINDPRESS_FRIC_Value")]
        public double Value { get; set; }

        [CustomSerializedName("WINDPRESS_FRIC_Type")]
        public FrictionType Type { get; set; }

        [CustomSerializedName("WINDPRESS_FRIC_Name")]
        public override string Name { get; set; } = "";

        /// <summary>
        /// Always valid, so any value is accepted, including zero or a negative number.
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
