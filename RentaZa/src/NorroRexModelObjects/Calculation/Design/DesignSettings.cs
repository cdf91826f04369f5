/*
 * Collects the options for design checks: the load combinations to check, the portions for the
 * steel cross-section and buckling checks, the design order and standard, the check switches and
 * the buckling factor choices. Like the analysis settings, every instance reports the same fixed
 * InstanceGuid whatever is assigned. IsValid ties the two portion references together.
 */
using NorroRex.ModelObjects.General.Portions;
using NorroRex.ModelObjects.Load;
using NorroRex.Serialization;
using RentaZa.Serialization.Desc;
using RentaZa.Serialization.SerializationAtrributes;
using System;
using System.Collections.Generic;

namespace NorroRex.ModelObjects.Calculation.Design
{
    using General;

    [CustomSerializedName("Sys_DesignSettings")]
    public class DesignSettings : ModelObject
    {
        /// <summary>
        /// The combinations list and both portion references use holders created without eOwn.
        /// </summary>
        private readonly ModObjRefList<LoadCombination> _combinations;
        private readonly ModObjRef<ModelPortion> _crossSecCheckPortion;
        private readonly ModObjRef<ModelPortion> _bucklingPortion;

        public new static Guid GlobalInstanceGuid { get { return new Guid(0x07EEC24F, 0xE5B9, 0x4F1B, 0xA3, 0xD3, 0x4F, 0x71, 0x47, 0x43, 0xD3, 0xFB); } }

        public override Guid InstanceGuid
        {
            get => GlobalInstanceGuid;
            // Assigned values are replaced by GlobalInstanceGuid.
            set => base.InstanceGuid = GlobalInstanceGuid;
        }

        #region Serialized Fields
        [CustomSerializedName("SYS_DESIGNSETTINGS_CombinationIDs")]
        public IList<LoadCombination> Combinations => _combinations;

        [CustomSerializedName("SYS_DESIGNSETTINGS_CrossSecPortionID")]
        public ModelPortion SteelCrossSectionCheckPortion
        {
            get => (ModelPortion)_crossSecCheckPortion;
            set => _crossSecCheckPortion.Set(value);
        }


        [CustomSerializedName("SYS_DESIGNSETTINGS_BucklingPortionID")]
        public ModelPortion BucklingCheckPortion
        {
            get => (ModelPortion)_bucklingPortion;
            set => _bucklingPortion.Set(value);
        }

        [CustomSerializedName("SYS_DESIGNSETTINGS_AnalResultType")]
        public DesignOrder Order { get; set; }
        
        [CustomSerializedName("SYS_DESIGNSETTINGS_Standard")]
        public DesignStandard Standard { get; set; }

        [CustomSerializedName("SYS_DESIGNSETTINGS_CrossSecCheck")]
        public bool SteelCrossSectionCheck { get; set; } = true;

        [CustomSerializedName("SYS_DESIGNSETTINGS_BucklingCheck")]
        public bool SteelCrossSectionBucklingCheck { get; set; } = true;

        /// <summary>
        /// Off by default, unlike the two check switches above it.
        /// </summary>
        [CustomSerializedName("SYS_DESIGNSETTINGS_CrossSecEN_Gm1")]
        public bool SteelCrossSectionGm1 { get; set; }

        [CustomSerializedName("SYS_DESIGNSETTINGS_ReductionFactor")]
        public KhiReductionFactor SteelSectionBucklingReductionFactor { get; set; }

        [CustomSerializedName("SYS_DESIGNSETTINGS_UltimateFactor")]
        public AlphaUltKFactor SteelSectionBucklingUltimateFactor { get; set; }
        
        /// <summary>
        /// Defaults to BucklingFactor.Auto, while the other two buckling factor choices start at
        /// the zero value of their enums.
        /// </summary>
        [CustomSerializedName("SYS_DESIGNSETTINGS_StabilityType")]
        public BucklingFactor BucklingFactor { get; set; } = BucklingFactor.Auto;

        [CustomSerializedName("SYS_DESIGNSETTINGS_CrossSecCheck_EN1993_1_3")]
        public bool EN1993_1_3_Check { get; set; } = true;
        #endregion

        public DesignSettings()
        {
            // All three holders are created before any property is set, since the setters call Set
            // on them.
            _combinations = new ModObjRefList<LoadCombination>(this);
            _crossSecCheckPortion = new ModObjRef<ModelPortion>(this);
            _bucklingPortion = new ModObjRef<ModelPortion>(this);
        }

        public override bool IsValid()
        {
            // Once a cross-section portion is set, the buckling portion must be that same portion.
            // For example, cross-section P with buckling null gives false, cross-section null with
            // buckling Q gives true, and P for both gives true.
            if (SteelCrossSectionCheckPortion != null && BucklingCheckPortion != SteelCrossSectionCheckPortion)
                return false;

            return true;
        }

        public override void Serialize(ISerializer serializer) => serializer.Serialize(this);
    }
}
