/*
 * Describes one intermediate stiffener on a plate segment. It records where the stiffener sits
 * along the segment (a relative or absolute distance and a side), its shape type and shape
 * dimensions. It can also hold a second stiffener of the same shape, marked by IsDouble, with that
 * stiffener's own distance and side. The internal constructor, and the private one used by
 * DeserializationProxy, fill the plate-segment link and the buckling type; the public constructor
 * takes only geometry and doubling data. GetDoubledStiffener splits the second stiffener off as a
 * separate object, and InitDouble folds such an object back into this one after checking that all
 * shape data match.
 */
using System;
using System.Linq;
using NorroRex.ModelObjects.General;

namespace NorroRex.ModelObjects.Sections
{
    public class SecDraft_IntermediateStiffener : SecDraft_Stiffener
    {
        /// <summary>
        /// Relative means IsValid requires Distance to lie in 0..1; any other value gets no range
        /// check.
        /// </summary>
        public NorroRex.Constants.eEnd      DistanceFrom { get; private set; } = NorroRex.Constants.eEnd.Relative;
        public float                        Distance { get; private set; } = 0.5f;
        public NorroRex.Constants.PlateSide PlateSide { get; private set; } = NorroRex.Constants.PlateSide.Right;

        public NorroRex.Constants.IntermediateStiffnerType Type { get; private set; } = NorroRex.Constants.IntermediateStiffnerType.Stiffener_Inter_Rounded;

        public float Diameter   { get; private set; }
        public float Length1    { get; private set; }
        public float Height     { get; private set; }
        public float Alpha      { get; private set; }
        public float Radius     { get; private set; }

        /// <summary>
        /// When true, SecondDistance and SecondPlateSide place a second stiffener of identical
        /// shape on the same segment; they are only set through the public constructor or
        /// InitDouble.
        /// </summary>
        public bool                     IsDouble { get; private set; }
        public float                    SecondDistance { get; private set; }
        public NorroRex.Constants.PlateSide    SecondPlateSide { get; private set; } = NorroRex.Constants.PlateSide.Right;

        /// <summary>
        /// Chains to the base constructor, which creates the plate-segment reference; the
        /// constructors that set PlateSegment rely on reaching it through this().
        /// </summary>
        private SecDraft_IntermediateStiffener() : base () { }

        /// <summary>
        /// Used by GetDoubledStiffener and, through the private overload, by deserialization; it
        /// sets Name, PlateSegment and BucklingType but leaves IsDouble false.
        /// </summary>
        internal SecDraft_IntermediateStiffener
        (
            string                              name,
            SecDraft_PlateSegment               plateSegment,
            NorroRex.Constants.eEnd             distanceFrom,
            float                               distance,
            NorroRex.Constants.PlateSide        plateSide,
            NorroRex.Constants.IntermediateStiffnerType type,
            float                               diameter,
            float                               length1,
            float                               height,
            float                               alpha,
            float                               radius,
            NorroRex.Constants.PlateBucklingType    bucklingType
        ) : this()
        {
            Name            = name;
            PlateSegment    = plateSegment;
            DistanceFrom    = distanceFrom;
            Distance        = distance;
            PlateSide       = plateSide;
            Type            = type;
            Diameter        = diameter;
            Length1         = length1;
            Height          = height;
            Alpha           = alpha;
            Radius          = radius;
            BucklingType    = bucklingType;
        }

        /// <summary>
        /// Runs the internal constructor and then sets the stored identity, so a deserialized
        /// stiffener keeps the InstanceGuid and OwnerGuid read from storage.
        /// </summary>
        private SecDraft_IntermediateStiffener
        (
            string                                 name,
            SecDraft_PlateSegment                  plateSegment,
            NorroRex.Constants.eEnd                distanceFrom,
            float                                  distance,
            NorroRex.Constants.PlateSide           plateSide,
            NorroRex.Constants.IntermediateStiffnerType type,
            float                                  diameter,
            float                                  length1,
            float                                  height,
            float                                  alpha,
            float                                  radius,
            NorroRex.Constants.PlateBucklingType       bucklingType,
            Guid                                   instanceGuid,
            Guid                                   ownerGuid
        ) : this( name, plateSegment, distanceFrom, distance, plateSide, type, diameter, length1, height, alpha, radius, bucklingType )
        {
            OwnerGuid       = ownerGuid;
            InstanceGuid    = instanceGuid;
        }

        /// <summary>
        /// Implicitly runs the base constructor, so the plate-segment reference exists, but Name,
        /// PlateSegment and BucklingType stay at their defaults, with BucklingType INVALID.
        /// </summary>
        public SecDraft_IntermediateStiffener
        (
            NorroRex.Constants.eEnd            distanceFrom,
            float                              distance,
            NorroRex.Constants.PlateSide       plateSide,
            NorroRex.Constants.IntermediateStiffnerType type,
            float                              diameter,
            float                              length1,
            float                              height,
            float                              alpha,
            float                              radius,
            bool                               isDouble,
            float                              secondDistance,
            NorroRex.Constants.PlateSide       secondPlateSide
        )
        {
            DistanceFrom    = distanceFrom;
            Distance        = distance;
            PlateSide       = plateSide;
            Type            = type;
            Diameter        = diameter;
            Length1         = length1;
            Height          = height;
            Alpha           = alpha;
            Radius          = radius;

            IsDouble        = isDouble;
            SecondDistance  = secondDistance;
            SecondPlateSide = secondPlateSide;
        }

        public override bool IsValid()
        {
            // Example: with Relative, a Distance of 0.5 passes while 1.2 or -0.1 fails; with any
            // other DistanceFrom, even a negative Distance passes this step.
            if( DistanceFrom == NorroRex.Constants.eEnd.Relative )
            {
                if( Distance < 0 || Distance > 1 )
                    return false;
            }

            // All shape dimensions must be non-negative; zero is allowed.
            if( Diameter >= 0 &&
                Length1  >= 0 &&
                Length1  >= 0 &&
                Height   >= 0 &&
                Alpha    >= 0 &&
                Radius   >= 0 )
            {
                // Every entry in Refs must resolve to an object whose IsValid is true; an
                // unresolved reference counts as invalid through the ?? false.
                return Refs.Select( r => r.Get?.IsValid() ?? false ).Contains( false ) == false;
            }

            return false;
        }

        public override void Serialize( NorroRex.Serialization.ISerializer serializer )
        {
            serializer.Serialize( this );
        }

        /// <summary>
        /// Builds the second stiffener of a doubled pair as its own object. SecondDistance and
        /// SecondPlateSide become its Distance and PlateSide, and the shape data, segment and
        /// buckling type are copied. OwnerGuid is set so it has the same owner. The result has
        /// IsDouble false.
        /// </summary>
        internal SecDraft_IntermediateStiffener GetDoubledStiffener()
        {
            return new SecDraft_IntermediateStiffener( Name, PlateSegment, DistanceFrom, SecondDistance, SecondPlateSide,
                                                       Type, Diameter, Length1, Height, Alpha, Radius, BucklingType )
            {
                OwnerGuid = OwnerGuid
            };
        }

        /// <summary>
        /// Reverses GetDoubledStiffener by storing the second stiffener's Distance and PlateSide as
        /// SecondDistance and SecondPlateSide; those two are not compared. Floats are compared
        /// exactly, so a Length1 of 100f against 100.0001f throws.
        /// </summary>
        internal void InitDouble( SecDraft_IntermediateStiffener second )
        {
            if( second.Length1      == Length1 &&
                second.Radius       == Radius &&
                second.Alpha        == Alpha &&
                second.Diameter     == Diameter &&
                second.DistanceFrom == DistanceFrom &&
                second.Height       == Height &&
                second.PlateSegment == PlateSegment &&
                second.Type         == Type &&
                second.BucklingType == BucklingType )
            {
                IsDouble        = true;
                SecondDistance  = second.Distance;
                SecondPlateSide = second.PlateSide;
            }
            else throw new Exception( "Doubled intermediate stiffener's pair has different parameters!" );
        }

        /// <summary>
        /// Holds the values read during deserialization and builds the stiffener through the
        /// private constructor. IsSetDerived is always true, so any field not read keeps its
        /// initializer value, for example Distance 0.5 and BucklingType INVALID. IsDouble always
        /// starts false.
        /// </summary>
        public class DeserializationProxy : ModelObject.CSModelObjectProxy< SecDraft_IntermediateStiffener >
        {
            public string                           Name                { get; set; } = "";
            public SecDraft_PlateSegment            PlateSegment        { get; set; }
            public NorroRex.Constants.PlateBucklingType    BucklingType        { get; set; } = NorroRex.Constants.PlateBucklingType.INVALID;

            public NorroRex.Constants.eEnd                 DistanceFrom        { get; set; } = NorroRex.Constants.eEnd.Relative;
            public float                           Distance            { get; set; } = 0.5f;
            public NorroRex.Constants.PlateSide            PlateSide           { get; set; } = NorroRex.Constants.PlateSide.Right;
            public NorroRex.Constants.IntermediateStiffnerType Type                { get; set; } = NorroRex.Constants.IntermediateStiffnerType.Stiffener_Inter_Rounded;

            public float                           Diameter            { get; set; }
            public float                           Length1             { get; set; }
            public float                           Length2             { get; set; }
            public float                           Height              { get; set; }
            public float                           Alpha               { get; set; }
            public float                           Radius              { get; set; }

            protected override bool IsSetDerived => true;

            protected override SecDraft_IntermediateStiffener DeserializeDerived()
            {
                return new SecDraft_IntermediateStiffener( Name, PlateSegment, DistanceFrom, Distance, PlateSide,
                                                           Type, Diameter, Length1, Height, Alpha, Radius,
                                                           BucklingType, InstanceGuid, OwnerGuid );
            }
        }
    }
}
