/*
 * Holds a list of model portions and an on/off flag under one fixed instance GUID shared by every
 * instance. The portion list is a reference list owned by the wizard.
 */
using NorroRex.ModelObjects.General;
using NorroRex.ModelObjects.General.Portions;
using NorroRex.Serialization;
using RentaZa.Serialization.SerializationAtrributes;
using System;
using System.Collections.Generic;

namespace NorroRex.ModelObjects.Structural
{
    [CustomSerializedName("FRAMECORNERWIZARD")]
    public class FrameCornerWizard : ModelObject
    {
        private readonly ModObjRefList<ModelPortion> _portions;
        public static Guid GlobalInstanceGuid { get { return new Guid("7013de72-162d-477d-b1ae-8a9d28f54226"); } }
        /// <summary>
        /// The assigned value is discarded and GlobalInstanceGuid is written instead, so every
        /// instance, deserialized ones included, reports the same GUID.
        /// </summary>
        public override Guid InstanceGuid { get => GlobalInstanceGuid; set => base.InstanceGuid = GlobalInstanceGuid; }
        [CustomSerializedName("FRAMECORNERWIZARD_PortionIDs")]
        public IList<ModelPortion> Portions { get { return _portions; } }
        [CustomSerializedName("FRAMECORNERWIZARD_On")]
        public bool On { get; set; }

        public FrameCornerWizard() : base()
        {
            _portions = new ModObjRefList<ModelPortion>(this);
        }

        public override bool IsValid()
        {
            // Valid whatever the portions and flag hold.
            return true;
        }
        public override void Serialize(ISerializer serializer)
        {
            serializer.Serialize(this);
        }
    }
}
