/*
 * Extends ReleaseBase with a support type and provides a lazily created shared default named
 * "Fixed". That default is a SupportPoint with every stiffness at +∞, so each component reads as
 * Fix. Its proxy adds SupportType to the NaN-guarded fields of the base proxy.
 */
namespace NorroRex.ModelObjects.Structural
{
    using System;

    using NorroRex.Constants;
    using NorroRex.ModelObjects.General;
    using NorroRex.MathObjects;
    using NorroRex.ModelObjects.Geometry;
    using NorroRex.ModelObjects.Structural;
    using NorroRex.Serialization;

    public class Support : ReleaseBase
    {
        private static Support defaultSupport;

        public eSupportType SupportType { get; set; }

        public Support()
        {
        }

        public Support(string name, eSupportType supportType, double x, double y, double z,
            double xX, double yY, double zZ, double w) : base(name, x, y, z, xX, yY, zZ, w)
        {
            this.SupportType = supportType;
        }

        /// <summary>
        /// Built on first call and then reused; the fixed GUID keeps its identity the same across
        /// calls.
        /// </summary>
        public static new Support GetDefault()
        {
            if (defaultSupport == null)
            {
                defaultSupport = new Support()
                {
                    InstanceGuid = new Guid("7d48fe9b-bf29-465b-82b1-21330715da1c"),
                    Name = "Fixed",
                    OwnerGuid = Values.DefaultOwner,
                    SupportType = eSupportType.SupportPoint
                };
            }
            return defaultSupport;
        }
        
        public override void Serialize(ISerializer serializer)
        {
            serializer.Serialize(this);
        }

        public new class DeserializationProxy : DeserializationProxyBase<Support>
        {
            /// <summary>
            /// Initialized before the base proxy constructor runs, so that constructor can write
            /// the NaN markers into this instance.
            /// </summary>
            protected override Support release { get; set; } = new Support();
            
            /// <summary>
            /// Unlike the stiffness values, this is not guarded against repeated writes, so the
            /// last value set wins.
            /// </summary>
            public eSupportType SupportType
            {
                get { return this.release.SupportType; }
                set { this.release.SupportType = value; }
            }
        }
    }
}
