/*
 * Describes an edge stiffener made of one or two folds, linked to a node, with each fold given by
 * a length, an angle in degrees and a radius. The three lists hold one entry per fold, and the B,
 * A and R accessors read them by index. The public constructors build one-fold or two-fold
 * stiffeners from numbers, while the nested proxy restores all fields and the identity GUIDs
 * through the private constructors.
 */
using NorroRex.Constants;
using System;
using System.Collections.Generic;

namespace NorroRex.ModelObjects.Sections
{
    public class SecDraft_EdgeStiffener : SecDraft_Stiffener
    {
        private readonly General.ModelObject.ModObjRef<Geometry.Node> _node;

        public Geometry.Node Node { get => _node; private set => _node.Set(value); }
        /// <summary>
        /// Index 0 is read directly, so each list needs at least one entry, as IsValid requires.
        /// </summary>
        public float B1 => Length[0];
        /// <summary>
        /// Second-fold values read index 1 only when Type is two folds and return 0 otherwise, so a
        /// two-fold Type needs two entries in each list.
        /// </summary>
        public float B2 => Type != EdgeStiffnerType.Stiffener_Edge_TwoFoldings ? 0.0f : Length[1];
        public float A1 => AngleDeg[0];
        public float A2 => Type != EdgeStiffnerType.Stiffener_Edge_TwoFoldings ? 0.0f : AngleDeg[1];
        public float R1 => Radius[0];
        public float R2 => Type != EdgeStiffnerType.Stiffener_Edge_TwoFoldings ? 0.0f : Radius[1];
        public EdgeStiffnerType Type { get; private set; } = EdgeStiffnerType.Stiffener_Edge_OneFolding;
        /// <summary>
        /// Empty until a constructor fills them, so the private parameterless constructor alone
        /// gives an object that fails IsValid.
        /// </summary>
        public IReadOnlyList<float> Radius { get; private set; } = new List<float>();
        public IReadOnlyList<float> Length { get; private set; } = new List<float>();
        public IReadOnlyList<float> AngleDeg { get; private set; } = new List<float>();

        private SecDraft_EdgeStiffener() : base()
        {
            _node = new General.ModelObject.ModObjRef<Geometry.Node>(this);
        }

        /// <summary>
        /// The arguments come as length, angle, radius per fold: for example (50, 90, 2, 20, 45, 2)
        /// gives Length {50, 20}, AngleDeg {90, 45} and Radius {2, 2}.
        /// </summary>
        public SecDraft_EdgeStiffener(float b1, float a1, float r1, float b2, float a2, float r2) : this()
        {
            Type = EdgeStiffnerType.Stiffener_Edge_TwoFoldings;
            Length = new List<float> { b1, b2 };
            AngleDeg = new List<float> { a1, a2 };
            Radius = new List<float> { r1, r2 };
        }

        public SecDraft_EdgeStiffener(float b1, float a1, float r1) : this()
        {
            Type = EdgeStiffnerType.Stiffener_Edge_OneFolding;
            Length = new List<float> { b1 };
            AngleDeg = new List<float> { a1 };
            Radius = new List<float> { r1 };
        }

        /// <summary>
        /// Restores the plate segment, name and buckling type held by the base stiffener, together
        /// with the node, the type and the fold lists as stored.
        /// </summary>
        private SecDraft_EdgeStiffener(SecDraft_PlateSegment plateSegment, string name, PlateBucklingType bucklingType, Geometry.Node node, EdgeStiffnerType type, List<float> radius, List<float> length, List<float> angleDeg) : this()
        {
            PlateSegment = plateSegment;
            Name = name;
            BucklingType = bucklingType;
            Node = node;
            Type = type;
            Radius = radius;
            Length = length;
            AngleDeg = angleDeg;
        }

        private SecDraft_EdgeStiffener(SecDraft_PlateSegment plateSegment, string name, PlateBucklingType bucklingType, Geometry.Node node, EdgeStiffnerType type, List<float> radius, List<float> length, List<float> angleDeg, Guid instanceGuid, Guid ownerGuid) : this(plateSegment, name, bucklingType, node, type, radius, length, angleDeg)
        {
            InstanceGuid = instanceGuid;
            OwnerGuid = ownerGuid;
        }

        /// <summary>
        /// Accepts one or two entries in each list and a known buckling type; the list lengths are
        /// not compared with Type or with each other.
        /// </summary>
        public override bool IsValid()
        {
            return BucklingType != PlateBucklingType.INVALID
                   && Radius.Count > 0
                   && Radius.Count < 3
                   && Length.Count > 0
                   && Length.Count < 3
                   && AngleDeg.Count > 0
                   && AngleDeg.Count < 3;
        }

        public override void Serialize(Serialization.ISerializer serializer) => serializer.Serialize(this);

        public class DeserializationProxy : General.ModelObject.CSModelObjectProxy<SecDraft_EdgeStiffener>
        {
            public string Name { get; set; } = "";
            public SecDraft_PlateSegment PlateSegment { get; set; }
            public PlateBucklingType BucklingType { get; set; } = PlateBucklingType.INVALID;
            public Geometry.Node Node { get; set; }
            public EdgeStiffnerType Type { get; set; } = EdgeStiffnerType.Stiffener_Edge_OneFolding;
            public List<float> Radius { get; set; } = new List<float>();
            public List<float> Length { get; set; } = new List<float>();
            public List<float> AngleDeg { get; set; } = new List<float>();
            /// <summary>
            /// Requires the same one or two entries per list as IsValid but not a known buckling
            /// type, so a stored stiffener with INVALID buckling still loads and then fails
            /// IsValid.
            /// </summary>
            protected override bool IsSetDerived => Radius.Count > 0
                && Radius.Count < 3
                && AngleDeg.Count > 0
                && AngleDeg.Count < 3
                && Length.Count > 0
                && Length.Count < 3;
            protected override SecDraft_EdgeStiffener DeserializeDerived() => new SecDraft_EdgeStiffener(PlateSegment, Name, BucklingType, Node, Type, Radius, Length, AngleDeg, InstanceGuid, OwnerGuid);
        }
    }
}
