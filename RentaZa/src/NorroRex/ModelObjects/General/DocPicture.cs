
/*
 * Holds a picture's raw image bytes together with its size in pixels and in millimetres, and a
 * proxy that rebuilds the picture from serialized values.
 */
namespace NorroRex.ModelObjects.General
{
    public class DocPicture : ModelObjectWithName
    {
        public int WidthPixels { get; set; }
        public int HeightPixels { get; set; }
        public int WidthMM { get; set; }
        public int HeightMM { get; set; }
        public byte[] Image { get; set; }

        /// <summary>
        /// Only the bytes and the millimetre sizes are checked, and only against null and zero, so
        /// zero pixel sizes or negative millimetre sizes still pass.
        /// </summary>
        public override bool IsValid() => Image != null && WidthMM != 0 && HeightMM != 0;

        public override void Serialize(NorroRex.Serialization.ISerializer serializer) => serializer.Serialize(this);

        public class DeserializationProxy : CSModelObjectProxy<DocPicture>
        {
            public string Name { get; set; } = "";
            public int WidthPixels { get; set; }
            public int HeightPixels { get; set; }
            public int WidthMM { get; set; }
            public int HeightMM { get; set; }
            public byte[] Image { get; set; }

            /// <summary>
            /// The proxy counts as set as soon as image bytes were read, even when the sizes are
            /// zero and the built picture would fail IsValid.
            /// </summary>
            protected override bool IsSetDerived => Image != null;

            /// <summary>
            /// InstanceGuid and OwnerGuid are taken from the serialized values, so the rebuilt
            /// picture keeps its stored identity and owner.
            /// </summary>
            protected override DocPicture DeserializeDerived() => new()
            {
                Name = Name,
                Image = Image,
                WidthPixels = WidthPixels,
                HeightPixels = HeightPixels,
                HeightMM = HeightMM,
                WidthMM = WidthMM,
                OwnerGuid = OwnerGuid,
                InstanceGuid = InstanceGuid
            };
        }
    }
}
