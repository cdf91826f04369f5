/*
 * Defines a concrete release that adds nothing to ReleaseBase except a lazily created shared
 * default and a deserialization proxy. The default is named "Continuous" and keeps every stiffness
 * at the base default of +∞, so each component reads as Fix.
 */
namespace NorroRex.ModelObjects.Structural
{
    using System;

    using NorroRex.Constants;
    using NorroRex.ModelObjects.General;
    using NorroRex.Serialization;

    public class Release : ReleaseBase
    {
        private static Release defaultRelease;

        public Release()
        {
        }

        public Release(string name, double x, double y, double z, double xX, double yY, double zZ, double w)
            : base(name, x, y, z, xX, yY, zZ, w)
        {
        }

        /// <summary>
        /// Built on first call and then returned as the same instance; the fixed GUID gives it the
        /// same identity each time.
        /// </summary>
        public static new Release GetDefault()
        {
            if (defaultRelease == null)
            {
                defaultRelease = new Release()
                {
                    InstanceGuid = new Guid("ec26db18-9df2-4509-9c85-1e20c933d981"),
                    Name = "Continuous",
                    OwnerGuid = Values.DefaultOwner
                };
            }
            return defaultRelease;
        }

        public override void Serialize(ISerializer serializer)
        {
            serializer.Serialize(this);
        }

        public new class DeserializationProxy : DeserializationProxyBase<Release>
        {
            /// <summary>
            /// Derived initializers run before the base constructor, so this instance already
            /// exists when DeserializationProxyBase writes the NaN markers into it.
            /// </summary>
            protected override Release release { get; set; } = new Release();
        }
    }
}
