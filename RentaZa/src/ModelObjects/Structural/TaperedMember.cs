/*
 * Describes a change of section height along a beam, from a start to an end height, with a
 * tapering format and a rule for adjusting eccentricity. Static helpers decide whether a section,
 * or a pair of sections, may be tapered by looking at the SectionMacro that owns each section and
 * at its macro code. CalcEccAdjustment reads the beam section's height and combines it with the
 * start and end heights into an offset whose sign depends on the format. The beam is held through
 * an eOwnedBy reference, and the copy constructor leaves the new instance without a beam.
 */
using NorroRex.ModelObjects.General;
using NorroRex.ModelObjects.Geometry;
using NorroRex.Constants;
using NorroRex.Serialization;
using RentaZa.Serialization.SerializationAtrributes;
using NorroRex.MathObjects;
using System;
using System.Linq;
using RentaZa.Serialization.Desc;
using NorroRex.ModelObjects.Sections;

namespace NorroRex.ModelObjects.Structural
{
    [CustomSerializedName("TAPERED_MEMBER")]
    public class TaperedMember : ModelObjectWithName, IPortionable
    {
        /// <summary>
        /// Reference to the beam this tapering belongs to; only code in the same assembly can
        /// change it.
        /// </summary>
        private ModObjRef<Beam> _beam;

        [CustomSerializedName("TAPERED_MEMBER_OnMemberID")]
        public Beam Beam { get => _beam; internal set => _beam.Set(value); }

        [CustomSerializedUnit(Unit.mm)]
        [CustomSerializedName("TAPERED_MEMBER_Hstart")]
        public float StartHeight { get; set; }

        [CustomSerializedUnit(Unit.mm)]
        [CustomSerializedName("TAPERED_MEMBER_Hend")]
        public float EndHeight { get; set; }

        [CustomSerializedName("TAPERED_MEMBER_Format")]
        public TaperingFormat Format { get; set; }

        [CustomSerializedName("TAPERED_MEMBER_ModEccentricity")]
        public TaperedEccAdjustment EccentricityAdjustment { get; set; }

        /// <summary>
        /// Only the private constructor assigns DStart and DEnd, so they otherwise stay zero.
        /// </summary>
        [CustomSerializedUnit(Unit.mm)]
        [CustomSerializedName("TAPERED_MEMBER_DStart")]
        public float DStart { get; private set; }

        [CustomSerializedUnit(Unit.mm)]
        [CustomSerializedName("TAPERED_MEMBER_DEnd")]
        public float DEnd { get; private set; }

        [CustomSerializedName("TAPERED_MEMBER_Name")]
        public override string Name { get; set; } = "";



        public TaperedMember()
        {
            _beam = new ModObjRef<Beam>(this, eReferenceType.eOwnedBy);
        }

        /// <summary>
        /// Copies all values but gets a fresh instance GUID and no beam, while keeping the source's
        /// owner GUID.
        /// </summary>
        public TaperedMember(TaperedMember other)
            : this(null, other.StartHeight, other.EndHeight, other.Format, other.EccentricityAdjustment,
                  other.Name, other.DStart, other.DEnd, Guid.NewGuid(), other.OwnerGuid)
        {

        }

        private TaperedMember(Beam beam, float startHeight, float endHeight, TaperingFormat format,
            TaperedEccAdjustment eccentricityAdjustment, string name, float dstart, float dend, Guid instanceGuid,
            Guid ownerGuid)
                        : this(beam, startHeight, endHeight, format, eccentricityAdjustment, name)
        {
            // Set after the chained public constructor, which has no parameters for these offsets.
            DStart = dstart;
            DEnd = dend;

            InstanceGuid = instanceGuid;
            OwnerGuid = ownerGuid;
        }

        public TaperedMember(Beam beam, float startHeight, float endHeight, TaperingFormat format,
            TaperedEccAdjustment eccentricityAdjustment, string name = "")
                                    : this()
        {
            Beam = beam;
            StartHeight = startHeight;
            EndHeight = endHeight;
            Format = format;
            EccentricityAdjustment = eccentricityAdjustment;
            Name = name;
        }

        public override bool IsValid()
        {
            // Only the beam is checked; heights, format and offsets are not.
            return Beam?.IsValid() == true;
        }

        public static bool CanBeTaperedPair(Section section, Section otherSection)
        {
            // Single throws unless exactly one SectionMacro owns each section.
            var sectionMacro = section.GetBackRefHoldersWhere<SectionMacro>(eReferenceType.eOwnedBy).Single();
            var otherSectionMacro = otherSection.GetBackRefHoldersWhere<SectionMacro>(eReferenceType.eOwnedBy).Single();
            return CanBeTaperedPair(sectionMacro, otherSectionMacro);
        }

        public static bool CanBeTaperedPair(SectionMacro sectionMacro, SectionMacro otherSectionMacro)
        {
            // Both sections must be of the same taperable macro kind.
            if (!CanBeTapered(sectionMacro.SectionMacroCode)
                || !CanBeTapered(otherSectionMacro.SectionMacroCode)
                || sectionMacro.SectionMacroCode != otherSectionMacro.SectionMacroCode)
            {
                return false;
            }

            // Counts the macro data entries that differ beyond Values.EPS; the loop follows the
            // first macro's data length.
            int checkSum = 0;
            for (int i = 0; i < sectionMacro.Data.Length; i++)
            {
                if (!MathUtil.EqualsWithTolerance(sectionMacro.Data[i], otherSectionMacro.Data[i], Values.EPS))
                {
                    checkSum++;
                }
            }

            // Tapering may change at most one dimension.
            if (checkSum > 1)
            {
                return false;
            }

            // With one differing entry the heights must differ, so that entry is the height; e.g.
            // two sections of height 300 and 500 pass, while two of equal height that differ in
            // another entry fail. When either height cannot be read, the single difference is
            // accepted, and identical sections also return true.
            if (checkSum == 1 &&
                GetSectionHeight(sectionMacro, out float height) &&
                GetSectionHeight(otherSectionMacro, out float otherHeight) &&
                MathUtil.EqualsWithTolerance(height, otherHeight, Values.EPS))
            {
                return false;
            }

            return true;
        }

        public static bool GetSectionHeight(Section section, out float height)
        {
            return GetSectionHeight(section.GetBackRefHoldersWhere<SectionMacro>(eReferenceType.eOwnedBy).Single(), out height);
        }

        public static bool GetSectionHeight(SectionMacro section, out float height)
        {
            // Type patterns never match null, so a null macro falls to default and yields false
            // with height -1.
            switch (section)
            {
                case RolledRHS rolledRHS:
                    height = rolledRHS.Height;
                    break;
                case ColdRHS coldRHS:
                    height = coldRHS.Height;
                    break;
                case WeldedIorH weldedIorH:
                    height = weldedIorH.Height;
                    break;
                // Circular sections report their diameter as the height.
                case ColdCHS coldCHS:
                    height = coldCHS.Diameter;
                    break;
                case RolledCHS rolledCHS:
                    height = rolledCHS.Diameter;
                    break;
                default:
                    height = -1f;
                    return false;
            }
            return true;
        }

        public double CalcEccAdjustment()
        {
            // FirstOrDefault leaves sectionMacro null when the beam, section or owning macro is
            // missing, and the method then returns 0.
            var sectionMacro = this.Beam?.Section?.GetBackRefHoldersWhere<SectionMacro>(eReferenceType.eOwnedBy)?.FirstOrDefault();
            if (GetSectionHeight(sectionMacro, out float height))
            {
                double result;
                double minH;
                double maxH;
                double connector;

                // minH and maxH order the two heights; connector starts at +1 in both branches, so
                // the direction of the taper does not change the sign.
                if (StartHeight < EndHeight)
                {
                    minH = StartHeight;
                    maxH = EndHeight;
                    connector = +1.0;
                }
                else
                {
                    minH = EndHeight;
                    maxH = StartHeight;
                    connector = +1.0;
                }

                // Top tapering flips the sign and Centric cancels the offset; any other format
                // keeps +1.
                if (Format == TaperingFormat.Top)
                {
                    connector *= -1;
                }
                else if (Format == TaperingFormat.Centric)
                {
                    connector = 0;
                }

                switch (EccentricityAdjustment)
                {
                    case TaperedEccAdjustment.SecSmaller:
                        // Half the gap between the section height and the smaller end height,
                        // negated and signed by connector; e.g. height 400, ends 300 and 500, Top
                        // format: (400 - 300) / -2 * -1 = 50.
                        result = (height - minH) / -2.0 * connector;
                        break;
                    case TaperedEccAdjustment.SecBigger:
                        // Same with the larger end height: (400 - 500) / -2 * -1 = -50 in that
                        // example.
                        result = (height - maxH) / -2.0 * connector;
                        break;
                    case TaperedEccAdjustment.SecOriginal:
                        result = 0.0;
                        break;
                    default:
                        // Unknown adjustment values throw even for Centric format, but only when a
                        // section height was found.
                        throw new NotImplementedException("Section Y eccentricity adjustment for tapering ecc type: " + EccentricityAdjustment.ToString() + " is not implemented!");
                }
                return result;
            }
            
            return 0.0;
        }

        public static bool CanBeTapered(Beam beam)
        {
            // A null beam or section gives null, which the following check treats as not
            // taperable.
            var sectionMacro = beam?.Section?.GetBackRefHoldersWhere<SectionMacro>(eReferenceType.eOwnedBy);
            // Exactly one owning macro is required, and its code must be one of the taperable
            // kinds.
            if (sectionMacro != null && sectionMacro.Count == 1
                && CanBeTapered(sectionMacro.First().SectionMacroCode))
            {
                return true;
            }

            return false;
        }

        public static bool CanBeTapered(SectionMacroCode macro)
        {
            // Only these five macro codes allow tapering; every other code returns false.
            switch (macro)
            {
                case SectionMacroCode.eHotRHS_4:
                case SectionMacroCode.eHotCHS_8:
                case SectionMacroCode.eColdCHS_19:
                case SectionMacroCode.eRHS_21:
                case SectionMacroCode.eWeldedIorH_101:
                    return true;
                default:
                    return false;
            }
        }

        public override void Serialize(ISerializer serializer)
        {
            serializer.Serialize(this);
        }
    }
}
