/*
 * Holds model-wide information: description, picture bytes, model and project names and GUIDs, the
 * lead designer, and the roots of the portion tree and the storey tree. Every instance reports the
 * same fixed InstanceGuid whatever is assigned. Each root is created on the first read when none
 * is held, with a fixed name, portion type and GUID, so every default root of a kind carries the
 * same GUID.
 */
using System;
using NorroRex.ModelObjects.General.Portions;
using NorroRex.Serialization;
using RentaZa.Serialization.SerializationAtrributes;

namespace NorroRex.ModelObjects.General
{
    [CustomSerializedName("SYS_Model")]
    public class SystemModelObject : ModelObject
    {
        /// <summary>
        /// Both roots use holders created without eOwn.
        /// </summary>
        private ModObjRef<PortionFolder> _portions;
        private ModObjRef<PortionFolder> _storey;

        public new static Guid GlobalInstanceGuid { get { return new Guid(0xA58A585A, 0xAD91, 0x46D6, 0x83, 0xE1, 0xBB, 0x02, 0xA7, 0x3A, 0xA5, 0x27); } }

        public override Guid InstanceGuid
        {
            get => GlobalInstanceGuid;
            set => base.InstanceGuid = GlobalInstanceGuid;
        }
        #region Serialized Fields

        [CustomSerializedName("SYS_MODEL_Desc")]
        public string ModelDescription { get; set; }

        [CustomSerializedName("SYS_MODEL_Pic")]
        public byte[] ModelPicture { get; set; }

        [CustomSerializedName("SYS_MODEL_Name")]
        public string ModelName { get; set; }

        [CustomSerializedName("SYS_MODEL_GUID")]
        public Guid ModelGuid { get; set; }

        [CustomSerializedName("SYS_MODEL_ProjectName")]
        public string ProjectName { get; set; }

        [CustomSerializedName("SYS_MODEL_ProjectGUID")]
        public Guid ProjectGuid { get; set; }

        [CustomSerializedName("SYS_MODEL_LeadDesigner")]
        public string LeadDesigner { get; set; }

        [CustomSerializedName("SYS_MODEL_PortionsID")]
        public PortionFolder PortionRoot
        {
            get
            {
                // A read with nothing held creates the root and stores it, so reading has a side
                // effect, and later reads return the stored folder.
                if (_portions.Get == null)
                    _portions.Set(new PortionFolder {
                        Name = "Portions",
                        Type = PortionType.Portion,
                        InstanceGuid = new Guid ("{1ef9102e-7890-3744-ab86-3d0650be8e85}")
                    });
                return _portions.Get;
            }
            set
            {
                _portions.Set(value);
            }
        }

        [CustomSerializedName("SYS_MODEL_StoreyID")]
        public PortionFolder StoreyRoot
        {
            get
            {
                // Same lazy creation as PortionRoot, but with type Storey and its own fixed GUID.
                if (_storey.Get == null)
                    _storey.Set(new PortionFolder {
                        Name = "Storeys",
                        Type = PortionType.Storey,
                        InstanceGuid = new Guid ("{d9ebcc86-0e08-460e-a3a5-96137356784c}")
                    });
                return _storey.Get;
            }
            set
            {
                _storey.Set(value);
            }
        }

        #endregion
        public SystemModelObject()
        {
            // The holders must exist before either root property is read, since both getters
            // dereference them.
            _storey = new ModObjRef<PortionFolder>(this);
            _portions = new ModObjRef<PortionFolder>(this);
        }

        public override bool IsValid() => true;

        public override void Serialize(ISerializer serializer) => serializer.Serialize(this);
    }
}
