/*
 * Describes a haunch on a beam: a stretch of length L that begins a given distance along the
 * beam's edge, with a start and end height, and either a rolled section or welded plate
 * dimensions. The beam and section are held through ModObjRef references. Tw, Tf and B are read
 * from the section's rolled I/H holder when there is one, and from stored fields otherwise. Start
 * and end points are found by walking the beam edge from its start node. Serialization uses the
 * attribute names and mm units and is handed to the serializer.
 */
using System;
using System.Linq;
using NorroRex.MathObjects;
using NorroRex.ModelObjects.General;
using NorroRex.ModelObjects.Geometry;
using NorroRex.Serialization;
using RentaZa.Serialization;
using SerializationAtrributes = RentaZa.Serialization.SerializationAtrributes;

namespace NorroRex.ModelObjects.Structural
{
    [SerializationAtrributes.CustomSerializedName("HAUNCHED_MEMBER")]
    public class HaunchedMember : ModelObjectWithName, IPortionable
    {
        /// <summary>
        /// The default constructor creates _beam with eOwnedBy and _section with eNotSet; the Beam
        /// and Section properties read through these references and write via Set.
        /// </summary>
        private ModelObject.ModObjRef<Structural.Beam> _beam;
        private ModelObject.ModObjRef<Sections.Section> _section;
        /// <summary>
        /// These are the fallback plate dimensions. The setters always write here, but the getters
        /// return these only when the section yields no RolledIorH holder.
        /// </summary>
        private float _tw;
        private float _tf;
        private float _b;

        [SerializationAtrributes.CustomSerializedName("HAUNCHED_MEMBER_Name")]
        public override string Name { get; set; }
        [SerializationAtrributes.CustomSerializedName("HAUNCHED_MEMBER_OnMemberID")]
        public Structural.Beam Beam
        {
            get { return _beam; }
            set
            {
                _beam.Set(value);
            }
        }
        [SerializationAtrributes.CustomSerializedName("HAUNCHED_MEMBER_SectionID")]
        public Sections.Section Section
        {
            get { return _section; }
            set
            {
                _section.Set(value);
            }
        }
        [SerializationAtrributes.CustomSerializedUnit(RentaZa.Serialization.Desc.Unit.mm)]
        [SerializationAtrributes.CustomSerializedName("HAUNCHED_MEMBER_Hstart")]
        public float HeightStart { get; set; }
        [SerializationAtrributes.CustomSerializedUnit(RentaZa.Serialization.Desc.Unit.mm)]
        [SerializationAtrributes.CustomSerializedName("HAUNCHED_MEMBER_Hend")]
        public float HeightEnd { get; set; }
        [SerializationAtrributes.CustomSerializedName("HAUNCHED_MEMBER_SecType")]
        public HaunchType Type { get; set; } = HaunchType.HaunchRolled;
        [SerializationAtrributes.CustomSerializedName("HAUNCHED_MEMBER_Type")]
        public HaunchPlacement Placement { get; set; }
        [SerializationAtrributes.CustomSerializedName("HAUNCHED_MEMBER_Reverse")]
        public bool Reverse { get; set; }
        [SerializationAtrributes.CustomSerializedUnit(RentaZa.Serialization.Desc.Unit.mm)]
        [SerializationAtrributes.CustomSerializedName("HAUNCHED_MEMBER_L")]
        public float L { get; set; }
        [SerializationAtrributes.CustomSerializedUnit(RentaZa.Serialization.Desc.Unit.mm)]
        [SerializationAtrributes.CustomSerializedName("HAUNCHED_MEMBER_Tw")]
        public float Tw
        {
            get
            {
                // The section value wins: if the section's RolledIorH web thickness is 8 and Tw is
                // set to 10, Tw still reads 8. It reads 10 only when Section is null or has no
                // such holder.
                return TryGetTwFromSection() ?? _tw;
            }
            set
            {
                _tw = value;
            }
        }
        [SerializationAtrributes.CustomSerializedUnit(RentaZa.Serialization.Desc.Unit.mm)]
        [SerializationAtrributes.CustomSerializedName("HAUNCHED_MEMBER_Tf")]
        public float Tf
        {
            get
            {
                return TryGetTfFromSection() ?? _tf;
            }
            set
            {
                _tf = value;
            }
        }
        [SerializationAtrributes.CustomSerializedUnit(RentaZa.Serialization.Desc.Unit.mm)]
        [SerializationAtrributes.CustomSerializedName("HAUNCHED_MEMBER_B")]
        public float B
        {
            get
            {
                return TryGetBFromSection() ?? _b;
            }
            set
            {
                _b = value;
            }
        }
        [SerializationAtrributes.CustomSerializedUnit(RentaZa.Serialization.Desc.Unit.mm)]
        [SerializationAtrributes.CustomSerializedName("HAUNCHED_MEMBER_StartX")]
        public float Start { get; set; }
        [SerializationAtrributes.CustomSerializedUnit(RentaZa.Serialization.Desc.Unit.mm)]
        [SerializationAtrributes.CustomSerializedName("HAUNCHED_MEMBER_StartXd")]
        public float StartDelta { get; }
        /// <summary>
        /// This is the offset along the beam edge that both point lookups measure from.
        /// </summary>
        public float StartSum { get { return Start + StartDelta; } }
        [SerializationAtrributes.CustomSerializedName("HAUNCHED_MEMBER_OnBeamEnd")]
        public bool OnBeamEnd => MathUtil.EqualsWithTolerance(Start, Beam?.Edge?.Length ?? double.NaN, 1);
        /// <summary>
        /// Each helper takes the first RolledIorH among the section's eOwnedBy back-reference
        /// holders. Any null along the chain gives null, so the property falls back to its stored
        /// field.
        /// </summary>
        private float? TryGetTfFromSection() => Section?.GetBackRefHoldersWhere<Sections.RolledIorH>(eReferenceType.eOwnedBy)?.FirstOrDefault()?.FlangeThickness;
        private float? TryGetBFromSection() => Section?.GetBackRefHoldersWhere<Sections.RolledIorH>(eReferenceType.eOwnedBy)?.FirstOrDefault()?.FlangeWidth;
        private float? TryGetTwFromSection() => Section?.GetBackRefHoldersWhere<Sections.RolledIorH>(eReferenceType.eOwnedBy)?.FirstOrDefault()?.WebThickness;

        public bool TryGetStartPoint(out Point3D point)
        {
            // Walks StartSum along the beam edge from its start node. This needs Beam and its Edge
            // to be set.
            if (Beam?.Edge is IEdge ed && ed.TryGetPointTranslatedAlongEdge(out point, ed.StartNode.Value, StartSum, true))
                return true;
            // On failure the out point is still assigned the global origin, so callers must check
            // the return value rather than the point.
            point = Point3D.GlobalOrigo;
            return false;
        }
        public bool TryGetEndPoint(out Point3D point)
        {
            // The end lies L past the start, or L before it when Reverse is set. For example,
            // StartSum 500 and L 300 give 800, or 200 when reversed.
            if (Beam?.Edge is IEdge ed && ed.TryGetPointTranslatedAlongEdge(out point, ed.StartNode.Value, this.StartSum + (this.Reverse ? -1 * this.L : this.L), true))
                return true;
            point = Point3D.GlobalOrigo;
            return false;
        }

        /// <summary>
        /// The references must exist before any property setter runs, which is why the other
        /// constructors chain here.
        /// </summary>
        public HaunchedMember() : base()
        {
            _beam = new ModelObject.ModObjRef<Beam>(this, eReferenceType.eOwnedBy);
            _section = new ModelObject.ModObjRef<Sections.Section>(this, eReferenceType.eNotSet);
        }
        public HaunchedMember(
            string name,
            Structural.Beam beam,
            Sections.Section section,
            float heightStart,
            float heightEnd,
            HaunchType type,
            HaunchPlacement placement,
            bool reverse,
            float l,
            float tw,
            float tf,
            float b,
            float start
            ) : this()
        {
            // Assigning through the properties routes Beam and Section through ModObjRef.Set and
            // stores Tw, Tf and B in the fallback fields.
            this.Name = name;
            this.Beam = beam;
            this.Section = section;
            this.HeightStart = heightStart;
            this.HeightEnd = heightEnd;
            this.Type = type;
            this.Placement = placement;
            this.Reverse = reverse;
            this.L = l;
            this.Tw = tw;
            this.Tf = tf;
            this.B = b;
            this.Start = start;
        }
        /// <summary>
        /// Used only by GetCopy. It adds the StartDelta and the GUIDs, which the public constructor
        /// does not accept.
        /// </summary>
        private HaunchedMember(
            string name,
            Beam beam,
            Sections.Section section,
            float heightStart,
            float heightEnd,
            HaunchType type,
            HaunchPlacement placement,
            bool reverse,
            float l,
            float tw,
            float tf,
            float b,
            float start,
            float startDelta,
            Guid instanceGuid,
            Guid ownerGuid
            ) : this(
                name,
                beam,
                section,
                heightStart,
                heightEnd,
                type,
                placement,
                reverse,
                l,
                tw,
                tf,
                b,
                start)
        {
            this.StartDelta = startDelta;
            InstanceGuid = instanceGuid;
            OwnerGuid = ownerGuid;
        }
        public HaunchedMember GetCopy()
        {
            // The copy has no beam, a fresh InstanceGuid, the same OwnerGuid and Section. Tw, Tf
            // and B are passed through their getters, so values taken from the section become
            // fixed fields in the copy.
            return new HaunchedMember(
                this.Name,
                null,
                this.Section,
                this.HeightStart,
                this.HeightEnd,
                this.Type,
                this.Placement,
                this.Reverse,
                this.L,
                this.Tw,
                this.Tf,
                this.B,
                this.Start,
                this.StartDelta,
                Guid.NewGuid(),
                this.OwnerGuid
                );
        }
        public override bool IsValid()
        {
            if (Beam != null)
            {
                // && binds tighter than ||, so there are two alternatives. A rolled haunch needs a
                // valid section whose single eOwnedBy SectionMacro holder is a RolledIorH with
                // flange thickness no more than HeightEnd. A welded haunch needs no section and
                // positive Tf, Tw and B. SingleOrDefault throws if the section has more than one
                // holder.
                if ((Type == HaunchType.HaunchRolled
                    && Section != null && Section.IsValid()
                    && Section.GetBackRefHoldersWhere<Sections.SectionMacro>(eReferenceType.eOwnedBy).SingleOrDefault() is Sections.RolledIorH rolledIorHSection)
                    && rolledIorHSection.FlangeThickness <= HeightEnd
                    || Type == HaunchType.HaunchWelded
                    && Section == null
                    && Tf > 0 && Tw > 0 && B > 0)
                {
                    // The haunch must be at least 100 long and taper down: for example,
                    // HeightStart 600 and HeightEnd 400 pass, while equal heights fail.
                    if (L >= 100 && HeightStart > HeightEnd)
                    {
                        // This checks the beam's own section, not the haunch section. If the beam
                        // has no section, the code falls back to default(SectionMacroCode). First
                        // throws if that section has no SectionMacro holder.
                        return Structural.HaunchedMember.CanBeHaunched(Beam?.Section?.GetBackRefHoldersWhere<Sections.SectionMacro>(eReferenceType.eOwnedBy).First().SectionMacroCode ?? default);
                    }
                }
            }
            return false;
        }

        public static bool CanBeHaunched(Sections.SectionMacroCode macro)
        {
            // Only these two macro codes, one rolled and one welded I/H, accept a haunch.
            if (macro == Sections.SectionMacroCode.eRolledIorH_1
                || macro == Sections.SectionMacroCode.eWeldedIorH_101)
                return true;
            return false;
        }

        public override void Serialize(ISerializer serializer)
        {
            serializer.Serialize(this);
        }
    }
}
