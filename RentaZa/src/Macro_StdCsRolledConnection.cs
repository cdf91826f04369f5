/*
 * Records a rolled connection in a section draft: a web plate segment, the flange segments joined
 * to it, and a radius, each with a serialized name given by attributes. The public constructor
 * only sets up the references. The web, flanges and radius are filled only by the private
 * constructor that the proxy calls.
 */
using RentaZa.Serialization.SerializationAtrributes;
using System;
using System.Collections.Generic;
using System.Linq;

namespace NorroRex.ModelObjects.Sections
{
    [CustomSerializedName("SECDRAFT_ROLLED_CONNECTION")]
    public class RolledConnection : NorroRex.ModelObjects.General.ModelObject
    {
        /// <summary>
        /// The web reference is created as eOwnedBy, while the flanges are plain links.
        /// </summary>
        private readonly General.ModelObject.ModObjRef<SecDraft_PlateSegment> _web;
        private readonly General.ModelObject.ModObjRefList<SecDraft_PlateSegment> _flanges;

        [CustomSerializedName("SECDRAFT_ROLLED_CONNECTION_WebPlateSegmentID")]
        public SecDraft_PlateSegment Web => _web;

        [CustomSerializedName("SECDRAFT_ROLLED_CONNECTION_FlangePlateSegmentIDs")]
        public IReadOnlyList<SecDraft_PlateSegment> Flanges => _flanges;

        [CustomSerializedName("SECDRAFT_ROLLED_CONNECTION_Radius")]
        public double Radius { get; }

        public RolledConnection()
        {
            _web = new General.ModelObject.ModObjRef<SecDraft_PlateSegment>(this, General.eReferenceType.eOwnedBy);
            _flanges = new General.ModelObject.ModObjRefList<SecDraft_PlateSegment>(this);
        }

        private RolledConnection(SecDraft_PlateSegment web, IEnumerable<SecDraft_PlateSegment> flanges, double radius, Guid instanceGuid, Guid ownerGuid) : this()
        {
            _web.Set(web);
            // Flanges are added one by one in the given order; Radius has no setter, so this is
            // its only assignment.
            foreach (var f in flanges) _flanges.Add(f);
            Radius = radius;
            InstanceGuid = instanceGuid;
            OwnerGuid = ownerGuid;
        }

        public override bool IsValid()
        {
            // Needs a valid web, a positive radius and at least one flange, with every flange
            // valid; the radius of 0 left by the parameterless constructor fails here.
            return Web?.IsValid() == true && Radius > 0 && Flanges.Count > 0 && Flanges.All(s => s.IsValid());
        }

        public override void Serialize(Serialization.ISerializer serializer) => serializer.Serialize(this);

        public class DeserializationProxy : NorroRex.ModelObjects.General.ModelObject.CSModelObjectProxy<RolledConnection>
        {
            public List<SecDraft_PlateSegment> Flanges { get; set; } = new List<SecDraft_PlateSegment>();
            public SecDraft_PlateSegment Web { get; set; }
            public double Radius { get; set; }
            /// <summary>
            /// Loading goes ahead only when a web, at least one flange and a positive radius were
            /// read; flange validity is left to IsValid.
            /// </summary>
            protected override bool IsSetDerived => Web != null && Flanges.Count > 0 && Radius > 0;
            protected override RolledConnection DeserializeDerived() => new RolledConnection(Web, Flanges, Radius, InstanceGuid, OwnerGuid);
        }
    }
}
