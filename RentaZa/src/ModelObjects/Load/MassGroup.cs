/*
 * Represents a named mass group whose only data beyond the name and identifiers is its
 * MassGroupType, built through the nested proxy and the private constructor.
 */
using System;
using NorroRex.Constants;
using NorroRex.ModelObjects.General;
using NorroRex.Serialization;

namespace NorroRex.ModelObjects.Load
{
    /// <summary>
    /// Adatszerkezeti elem – Tömegcsoport<br/>
    /// nyrf_Set_m_MAGRP
    /// </summary>
    public class MassGroup : ModelObjectWithName
    {
        /// <summary>
        /// A tömegcsoport típusa.
        /// </summary>
        public MassGroupType MassGroupType { get; }

        private MassGroup()
        {

        }

        private MassGroup(string name, MassGroupType massGroupType, Guid instanceGuid, Guid ownerGuid)
        {
            Name = name;
            MassGroupType = massGroupType;
            InstanceGuid = instanceGuid;
            OwnerGuid = ownerGuid;
        }

        public override bool IsValid()
        {
            // Rejects the LGType_Invalid member and any numeric value with no named enum member,
            // for example one cast from an out-of-range integer.
            return MassGroupType != MassGroupType.LGType_Invalid && Enum.IsDefined(typeof(MassGroupType), MassGroupType);
        }

        public override void Serialize(ISerializer serializer)
        {
            serializer.Serialize(this);
        }

        public class DeserializationProxy : CSModelObjectProxy<MassGroup>
        {
            public MassGroupType MassGroupType { get; set; }

            public string Name { get; set; }

            /// <summary>
            /// Requires a name and a type other than LGType_Invalid. It skips the Enum.IsDefined
            /// check, so a group built from an undefined numeric type is created and then reports
            /// itself invalid.
            /// </summary>
            protected override bool IsSetDerived => MassGroupType != MassGroupType.LGType_Invalid && Name != null;

            protected override MassGroup DeserializeDerived()
            {
                return new MassGroup(Name, MassGroupType, InstanceGuid, OwnerGuid);
            }
        }
    }
}
