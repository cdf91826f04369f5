/*
 * Binds one deserialization proxy and its object description to a shared BasicErrorHandler, so
 * deserializing code can report problems with only the attribute-level details. Each method
 * forwards to the matching BasicErrorHandler method, adding the stored Obj and ObjDesc.
 */
using NorroRex.ModelObjects;
using NorroRex.Serialization.CSDBDeserialization;
using RentaZa.Serialization.Diff.DynamicDesc;
using System;

namespace RentaZa.Serialization.Errors
{
    public class SpecificErrorHandler: IErrorHandler
    {
        public SpecificErrorHandler(
            IDeserializationProxy obj, 
            DynamicObjDesc objDesc,
            BasicErrorHandler basicErrorHandler)
        {
            this.Obj = obj;
            this.ObjDesc = objDesc;
            this.BasicErrorHandler = basicErrorHandler;    
        }

        public IDeserializationProxy Obj { get; private set; }
        public DynamicObjDesc ObjDesc { get; private set; }
        public BasicErrorHandler BasicErrorHandler { get; private set; }
        // all IErrorHandler methods only serve to pass default arguments
        public void NoCorrespondingEnumFound<T>(DynamicAttrDesc attrDesc, string enumValueStr)
        {
            // The reported object and description are those fixed at construction, not passed per
            // call.
            BasicErrorHandler.NoCorrespoindingEnumFound<T>(Obj, ObjDesc, attrDesc, enumValueStr);
        }

        public void NoEnumValueDefinitionInSchema<T>(DynamicAttrDesc attrDesc, int enumValue)
        {
            BasicErrorHandler.NoEnumValueDefinitionInSchema<T>(Obj, ObjDesc, attrDesc, enumValue);
        }

        public void RefObjIncorrectType<T>(DynamicAttrDesc attrDesc, Type actual, Guid referencedGuid)
        {
            BasicErrorHandler.RefObjIncorrectType<T>(Obj, ObjDesc, attrDesc, actual, referencedGuid);
        }

        public void RefObjNotFound<T>(DynamicAttrDesc attrDesc, Guid referencedGuid)
        {
            BasicErrorHandler.RefObjNotFound<T>(Obj, ObjDesc, attrDesc, referencedGuid);
        }

        /// <summary>
        /// Uses the proxy argument rather than the stored Obj, together with the stored ObjDesc,
        /// and returns whatever BasicErrorHandler.TryDeserializing returns.
        /// </summary>
        public T TryDeserializing<T>(IDeserializationProxy proxy, Func<T> deserializerFunc) where T: class, IModelObject
        {
            return BasicErrorHandler.TryDeserializing(proxy, ObjDesc, deserializerFunc);
        }
    }
}
