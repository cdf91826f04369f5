/*
 * Defines a named group that plates refer to through their StructuralGroup property. It is always
 * valid, and its serialized names come from the CustomSerializedName attributes.
 */
namespace NorroRex.ModelObjects.Structural
{
    using System;

    using NorroRex.Constants;
    using NorroRex.ModelObjects.General;
    using NorroRex.Serialization;
    using RentaZa.Serialization.SerializationAtrributes;
    
    [CustomSerializedName("STRUCTURAL_GROUP")]
    public class StructuralGroup : ModelObjectWithName
    {
        [CustomSerializedName("STRUCTURAL_GROUP_Name")]
        public override string Name { get; set; }

        public StructuralGroup()
        {
        }
        
        public StructuralGroup(string name) : this()
        {
            this.Name = name;
        }

        /// <summary>
        /// Assigns the identity GUIDs after the name has been set.
        /// </summary>
        private StructuralGroup(string name, Guid instanceGuid, Guid ownerGuid) : this(name)
        {
            this.InstanceGuid = instanceGuid;
            this.OwnerGuid = ownerGuid;
        }
        
        /// <summary>
        /// Always valid, even when Name is null or empty.
        /// </summary>
        public override bool IsValid()
        {
            return true;
        }
        
        public override void Serialize(ISerializer serializer)
        {
            serializer.Serialize(this);
        }
        
        public override string ToString()
        {
            return "StructuralGroup:" + this.Name;
        }
    }
}
