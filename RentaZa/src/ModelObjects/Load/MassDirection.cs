/*
 * Stores which global axes, X, Y and Z, a mass is counted along, as three flags that all default
 * to true. The nested proxy repeats those defaults, so any flag the proxy is never given stays
 * true in the built object.
 */
using System;
using NorroRex.ModelObjects.General;
using NorroRex.Serialization;

namespace NorroRex.ModelObjects.Load
{
    /// <summary>
    /// Adatszerkezeti elem – Irányfüggő tömegeset, melyben szerepel hogy milyen globális irányban kell figyelembe venni a tömeget<br/>
    /// nyrf_Set_m_DIRL
    /// </summary>
    public class MassDirection : ModelObject
    {
        public bool GlobalX { get; private set; } = true;
        public bool GlobalY { get; private set; } = true;
        public bool GlobalZ { get; private set; } = true;

        private MassDirection()
        {

        }

        private MassDirection(bool globalX, bool globalY, bool globalZ, Guid instanceGuid, Guid ownerGuid) : this()
        {
            GlobalX = globalX;
            GlobalY = globalY;
            GlobalZ = globalZ;
            InstanceGuid = instanceGuid;
            OwnerGuid = ownerGuid;
        }

        public override bool IsValid()
        {
            // Every combination of flags is accepted, including all three set to false.
            return true;
        }

        public override void Serialize(ISerializer serializer)
        {
            serializer.Serialize(this);
        }

        public class DeserializationProxy : CSModelObjectProxy<MassDirection>
        {
            public bool GlobalX { get; set; } = true;
            public bool GlobalY { get; set; } = true;
            public bool GlobalZ { get; set; } = true;

            /// <summary>
            /// No field is required, so the proxy always reports that it is ready to build.
            /// </summary>
            protected override bool IsSetDerived => true;

            protected override MassDirection DeserializeDerived()
            {
                return new MassDirection(GlobalX, GlobalY, GlobalZ, InstanceGuid, OwnerGuid);
            }
        }
    }
}
