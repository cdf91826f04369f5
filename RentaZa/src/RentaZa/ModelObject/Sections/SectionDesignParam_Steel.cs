/*
 * Holds the steel design settings attached to a cross-section: the design codes, buckling curves,
 * shape and forming data, thickness tolerance and four owned lists of plate segments. Every value
 * is get-only and can only be filled through the private constructor, so a complete object comes
 * from the nested proxy rather than from property setters. The proxy collects deserialized values,
 * checks through IsSetDerived that the required ones are present, and then passes them all to the
 * private constructor. IsValid then checks the plates, the section's owning macro code and the
 * enum values.
 */
using NorroRex.Constants;
using NorroRex.ModelObjects.General;
using NorroRex.Serialization;
using RentaZa.Serialization.SerializationAtrributes;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.Linq;

namespace NorroRex.ModelObjects.Sections
{

    public class SectionDesignParam_Steel : ModelObject
    {
        /// <summary>
        /// Points back to the owning Section with eOwnedBy, so this object is registered under that
        /// section rather than owning it.
        /// </summary>
        private ModObjRef<Section> _section;
        /// <summary>
        /// The four segment collections are created once in the parameterless constructor and are
        /// only filled through AddMultiple, never replaced.
        /// </summary>
        private readonly ModObjRefList<SecDraft_PlateSegment> _bottomFlangePlates, _topFlangePlates, _shearZ_PlateSegments, _shearY_PlateSegments;

        public Section Section
        {
            // The explicit cast reads the referenced Section out of the ModObjRef wrapper, and the
            // setter goes through Set so the reference holder stays in charge of linking.
            get { return (Section) _section; }
            set { _section.Set(value); }
        }

        public IReadOnlyList<SecDraft_PlateSegment> ShearY_PlateSegments => _shearY_PlateSegments;

        public IReadOnlyList<SecDraft_PlateSegment> ShearZ_PlateSegments => _shearZ_PlateSegments;

        public IReadOnlyList<SecDraft_PlateSegment> TopFlangePlates => _topFlangePlates;

        public IReadOnlyList<SecDraft_PlateSegment> BottomFlangePlates => _bottomFlangePlates;

        /// <summary>
        /// These values have no setters, so after construction only the private constructor, and
        /// therefore the proxy, can give them values.
        /// </summary>
        public DesignCode DesignCode_Strength { get; }
        public DesignCode DesignCode_GlobalBuckling { get; }
        public DesignCode DesignCode_LocalBuckling { get; }
        public BucklingCurve BucklingCurveX { get; }
        public BucklingCurve BucklingCurveY { get; }
        public BucklingCurve BucklingCurveZ { get; }
        public BucklingCurve BucklingCurveLTB { get; }
        public BucklingCurve BucklingCurveLTB_Purlin { get; }
        public eLTB_CalcMode LTB_CalcMode { get; }
        public SectionGeometryClosedness SectionType { get; }
        public eSectionShape SectionShape { get; }
        public eShapingMethod ShapingMethod { get; }
        public float Hd { get; }
        public eThicknessToleranceType ThicknessToleranceType { get; }
        public float ThicknessToleranceValue { get; }
        public float NumberOf90DegreeFoldings { get; }
        /// <summary>
        /// Creates the reference holders with this object as holder, leaving the section unset and
        /// all four lists empty.
        /// </summary>
        public SectionDesignParam_Steel()
        {
            _section = new ModObjRef<Section>(this, eReferenceType.eOwnedBy);
            _bottomFlangePlates = new ModObjRefList<SecDraft_PlateSegment>(this, eReferenceType.eOwnedBy);
            _topFlangePlates = new ModObjRefList<SecDraft_PlateSegment>(this, eReferenceType.eOwnedBy);
            _shearZ_PlateSegments = new ModObjRefList<SecDraft_PlateSegment>(this, eReferenceType.eOwnedBy);
            _shearY_PlateSegments = new ModObjRefList<SecDraft_PlateSegment>(this, eReferenceType.eOwnedBy);
        }

        /// <summary>
        /// Chaining to this() first is needed because the reference holders must exist before
        /// AddMultiple and the Section setter can write into them.
        /// </summary>
        private SectionDesignParam_Steel
        (
            IList<SecDraft_PlateSegment> bottomFlangePlates,
            IList<SecDraft_PlateSegment> topFlangePlates,
            IList<SecDraft_PlateSegment> shearZ_PlateSegments,
            IList<SecDraft_PlateSegment> shearY_PlateSegments,
            Section section,
            DesignCode designCode_Strength,
            DesignCode designCode_GlobalBuckling,
            DesignCode designCode_LocalBuckling,
            BucklingCurve bucklingCurveX,
            BucklingCurve bucklingCurveY,
            BucklingCurve bucklingCurveZ,
            BucklingCurve bucklingCurveLTB,
            BucklingCurve bucklingCurveLTB_Purlin,
            eLTB_CalcMode lTB_CalcMode,
            SectionGeometryClosedness sectionType,
            eSectionShape sectionShape,
            eShapingMethod shapingMethod,
            float hd,
            eThicknessToleranceType thicknessToleranceType,
            float thicknessToleranceValue,
            float numberOf90DegreeFoldings,
            System.Guid instanceGuid,
            System.Guid ownerGuid
        ) : this()
        {
            _bottomFlangePlates.AddMultiple(bottomFlangePlates);
            _topFlangePlates.AddMultiple(topFlangePlates);
            _shearZ_PlateSegments.AddMultiple(shearZ_PlateSegments);
            _shearY_PlateSegments.AddMultiple(shearY_PlateSegments);
            Section = section;
            DesignCode_Strength = designCode_Strength;
            DesignCode_GlobalBuckling = designCode_GlobalBuckling;
            DesignCode_LocalBuckling = designCode_LocalBuckling;
            BucklingCurveX = bucklingCurveX;
            BucklingCurveY = bucklingCurveY;
            BucklingCurveZ = bucklingCurveZ;
            BucklingCurveLTB = bucklingCurveLTB;
            BucklingCurveLTB_Purlin = bucklingCurveLTB_Purlin;
            LTB_CalcMode = lTB_CalcMode;
            SectionType = sectionType;
            SectionShape = sectionShape;
            ShapingMethod = shapingMethod;
            Hd = hd;
            ThicknessToleranceValue = thicknessToleranceValue;
            ThicknessToleranceType = thicknessToleranceType;
            NumberOf90DegreeFoldings = numberOf90DegreeFoldings;
            // InstanceGuid and OwnerGuid are copied from the serialized data, so the rebuilt
            // object keeps the identity it was stored with.
            InstanceGuid = instanceGuid;
            OwnerGuid = ownerGuid;
        }

        /// <summary>
        /// Returns false at the first failing check: any invalid plate segment, a section with no
        /// owning SectionMacro, a macro code outside the accepted list, or a required enum left
        /// INVALID.
        /// </summary>
        public override bool IsValid()
        {
            foreach (SecDraft_PlateSegment plate in ShearY_PlateSegments)
                if (!plate.IsValid()) return false;
            foreach (SecDraft_PlateSegment plate in ShearZ_PlateSegments)
                if (!plate.IsValid()) return false;
            foreach (SecDraft_PlateSegment plate in TopFlangePlates)
                if (!plate.IsValid()) return false;
            foreach (SecDraft_PlateSegment plate in BottomFlangePlates)
                if (!plate.IsValid()) return false;
            // Requires at least one SectionMacro holding the section through an eOwnedBy
            // reference; only the first such holder decides the macro code below.
            if (Section.GetBackRefHoldersWhere<SectionMacro>(eReferenceType.eOwnedBy).Count == 0)
                return false;
            // Two groups of codes are accepted and both simply break, so they pass in the same
            // way; any other code makes the parameters invalid.
            switch (Section.GetBackRefHoldersWhere<SectionMacro>(eReferenceType.eOwnedBy).First().SectionMacroCode)
            {
                case SectionMacroCode.eRolledIorH_1:
                case SectionMacroCode.eRolledAngle_3:
                case SectionMacroCode.eHotRHS_4:
                case SectionMacroCode.eRolledParallelU_7:
                case SectionMacroCode.eHotCHS_8:
                case SectionMacroCode.eFlateShape_10:
                case SectionMacroCode.eHotSHS_11:
                case SectionMacroCode.eT_16:
                case SectionMacroCode.eColdCHS_19:
                case SectionMacroCode.eSHS_20:
                case SectionMacroCode.eRHS_21:
                case SectionMacroCode.eSquareSteel_22:
                case SectionMacroCode.eWeldedIorH_101:
                case SectionMacroCode.eW_Maltese_110:
                case SectionMacroCode.eW_HalfMaltese_111:
                case SectionMacroCode.eW_Hat_112:
                case SectionMacroCode.eRoundBar_114:
                case SectionMacroCode.eWeldedT_115:
                case SectionMacroCode.eWQSection_116:
                case SectionMacroCode.eWeldedIorH_Slant_118:
                case SectionMacroCode.eWeldedC_119:
                    break;
                case SectionMacroCode.eColdL_113:
                case SectionMacroCode.eColdZWithStiffener_122:
                case SectionMacroCode.eColdCWithStiffener_123:
                case SectionMacroCode.eColdSigmaWithStiffener_124:
                case SectionMacroCode.eColdZetaWithStiffener_125:
                case SectionMacroCode.eColdOmegaWithStiffener_126:
                    break;
                default:
                    return false;
            }
            // BucklingCurveX and BucklingCurveLTB_Purlin are not part of this test, so either may
            // be INVALID while the object still counts as valid.
            if (DesignCode_Strength == DesignCode.INVALID ||
                DesignCode_GlobalBuckling == DesignCode.INVALID ||
                DesignCode_LocalBuckling == DesignCode.INVALID ||
                BucklingCurveY == BucklingCurve.INVALID ||
                BucklingCurveZ == BucklingCurve.INVALID ||
                BucklingCurveLTB == BucklingCurve.INVALID ||
                LTB_CalcMode == eLTB_CalcMode.INVALID ||
                SectionType == SectionGeometryClosedness.INVALID ||
                SectionShape == eSectionShape.INVALID ||
                ShapingMethod == eShapingMethod.INVALID) return false;

            return true;
            
        }

        public override void Serialize(ISerializer serializer) => serializer.Serialize(this);


        public class DeserializationProxy : CSModelObjectProxy<SectionDesignParam_Steel>
        {
            public List<SecDraft_PlateSegment> ShearY_PlateSegmentIDs { get; set; } = new List<SecDraft_PlateSegment>();
            public List<SecDraft_PlateSegment> ShearZ_PlateSegmentIDs { get; set; } = new List<SecDraft_PlateSegment>();
            public List<SecDraft_PlateSegment> TopFlangePlateIDs { get; set; } = new List<SecDraft_PlateSegment>();
            public List<SecDraft_PlateSegment> BottomFlangePlateIDs { get; set; } = new List<SecDraft_PlateSegment>();
            public Section Section { get; set; }

            public DesignCode DesignCode_Strength { get; set; }
            public DesignCode DesignCode_GlobalBuckling { get; set; }
            public DesignCode DesignCode_LocalBuckling { get; set; }
            public BucklingCurve BucklingCurveX { get; set; }
            public BucklingCurve BucklingCurveY { get; set; }
            public BucklingCurve BucklingCurveZ { get; set; }
            public BucklingCurve BucklingCurveLTB { get; set; }
            public BucklingCurve BucklingCurveLTB_Purlin { get; set; }
            public eLTB_CalcMode LTB_CalcMode { get; set; }
            public SectionGeometryClosedness SectionType { get; set; }
            public eSectionShape SectionShape { get; set; }
            public eShapingMethod ShapingMethod { get; set; }
            /// <summary>
            /// Hd and ThicknessToleranceValue start as NaN, not zero, so an input that leaves them
            /// unset is not mistaken for a real zero value.
            /// </summary>
            public float Hd { get; set; } = float.NaN;
            public eThicknessToleranceType ThicknessToleranceType { get; set; }
            public float ThicknessToleranceValue { get; set; } = float.NaN;
            public float NumberOf90DegreeFoldings { get; set; }

            /// <summary>
            /// The Section must be present and each listed enum must differ from zero, its default
            /// when the input did not set it; BucklingCurveX, BucklingCurveLTB,
            /// BucklingCurveLTB_Purlin, SectionShape, ThicknessToleranceType and
            /// NumberOf90DegreeFoldings are not required here.
            /// </summary>
            protected override bool IsSetDerived 
                => Section != null &&
                DesignCode_GlobalBuckling != 0 &&
                DesignCode_LocalBuckling != 0 &&
                DesignCode_Strength != 0 &&
                BucklingCurveY != 0 &&
                BucklingCurveZ != 0 &&
                LTB_CalcMode != 0 &&
                SectionType != 0 &&
                ShapingMethod != 0 &&
                Hd != float.NaN &&
                ThicknessToleranceValue != float.NaN;

            /// <summary>
            /// The proxy lists are passed in the order the private constructor expects, bottom
            /// flange first and shear Y last, and the two Guids come from the proxy base.
            /// </summary>
            protected override SectionDesignParam_Steel DeserializeDerived()
            {
                if (IsSet)
                    return new SectionDesignParam_Steel(
                        BottomFlangePlateIDs,
                        TopFlangePlateIDs,
                        ShearZ_PlateSegmentIDs,
                        ShearY_PlateSegmentIDs,
                        Section,
                        DesignCode_Strength,
                        DesignCode_GlobalBuckling,
                        DesignCode_LocalBuckling,
                        BucklingCurveX,
                        BucklingCurveY,
                        BucklingCurveZ,
                        BucklingCurveLTB,
                        BucklingCurveLTB_Purlin,
                        LTB_CalcMode,
                        SectionType,
                        SectionShape,
                        ShapingMethod,
                        Hd,
                        ThicknessToleranceType,
                        ThicknessToleranceValue,
                        NumberOf90DegreeFoldings,
                        InstanceGuid,
                        OwnerGuid
                    );
                // Incomplete input gives null instead of a half-filled object.
                return null;
            }
        }
    }
}
