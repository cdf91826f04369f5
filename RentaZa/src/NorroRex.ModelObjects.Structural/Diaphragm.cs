/*
 * Names a diaphragm and points to one load transfer surface through a reference holder owned by
 * the diaphragm. Its validity rests entirely on that surface. The constructors chain so the holder
 * exists before the setter runs.
 */
using NorroRex.ModelObjects.Load;
using System;
using NorroRex.ModelObjects.General;
using NorroRex.Serialization;
using RentaZa.Serialization.SerializationAtrributes;

namespace NorroRex.ModelObjects.Structural
{
    [CustomSerializedName("STRUCTURAL_DIAPHRAGM")]
    public class Diaphragm : ModelObjectWithName
    {
        private ModObjRef<LoadTransferSurface> _loadTransferSurface;
        [CustomSerializedName("Structural_DIAPHRAGM_Name")]
        public override string Name { get; set; }
        [CustomSerializedName("Structural_DIAPHRAGM_LTSID")]
        public LoadTransferSurface LoadTransferSurface
        {
            get { return _loadTransferSurface; }
            set { _loadTransferSurface.Set(value); }
        }

        public Diaphragm() : base()
        {
            _loadTransferSurface = new ModObjRef<LoadTransferSurface>(this);
        }

        public Diaphragm(LoadTransferSurface loadTransferSurface,string name = "") : this() 
        {
            LoadTransferSurface = loadTransferSurface;
            Name = name;
        }

        /// <summary>
        /// Assigns the saved GUIDs after the public chain has set the surface and name.
        /// </summary>
        private Diaphragm(LoadTransferSurface loadTransferSurface, Guid instanceGuid, Guid ownerGuid, string name = "") : this(loadTransferSurface, name)
        {
            InstanceGuid = instanceGuid; OwnerGuid = ownerGuid;
        }

        /// <summary>
        /// The name is not checked; a missing surface gives false.
        /// </summary>
        public override bool IsValid()
        {
            return LoadTransferSurface?.IsValid() ?? false;
        }

        public override void Serialize(ISerializer serializer)
        {
            serializer.Serialize(this);
        }
        public override string ToString()
        {
            // No separator is added, so the name "D1" gives "D1Diaphragm".
            return Name + "Diaphragm";
        }
    }

}
