/*
 * Proxy handed to CSDBDeserialization that records the Type the deserialized object targets, fixed
 * at construction, and a settable InstanceGuid. IsSet always reports true, so the proxy counts as
 * having finished its fixup from the start.
 */
using System;
using System.Collections.Generic;
using NorroRex.ModelObjects;
using RentaZa.Serialization;
using RentaZa.Serialization.Diff.DynamicDesc;
using RentaZa.Serialization.Diff.DiffProxy;
using RentaZa.Serialization.Desc;

namespace NorroRex.Serialization
{
    public class DynamicProxy : CSDBDeserialization.IDeserializationProxy, IOwnedInstance, IOwnedObject, IInstanceObject
    {
        public DynamicProxy(Type targetType)
        {
            TargetType = targetType;
        }
        public Guid InstanceGuid { get; set; }
        public Type TargetType { get; }

        /// <summary>
        /// Return the set state of this proxy, which implies that all its fixup
        /// operations are complete.
        /// </summary>
        public bool IsSet => true;

        #region IOwnedInstance
        public Guid OwnerGuid { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        #endregion
        public Dictionary<string, IAttrProxy> DynamicAttrs => throw new NotImplementedException();
    }
}
