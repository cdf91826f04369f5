/*
 * Records deserialization problems in two lists and decides, object by object, whether an object
 * must be dropped. Attribute-level reports append to the error list without judging the object;
 * these are unresolved references, references of the wrong type, and enum values with no name in
 * the schema. The next TryDeserializing or TryDeserializingDynamic call checks whether any error
 * arrived since the last checkpoint. If so, it wraps those errors in one ObjError and returns null
 * instead of the object. Warnings never cause an object to be dropped, so attribute errors must be
 * reported before the per-object check runs.
 */
using NorroRex.ModelObjects;
using NorroRex.Serialization.CSDBDeserialization;
using RentaZa.Serialization.Diff.DynamicDesc;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZa.Serialization.Errors
{
    /// <summary>
    /// Collects the errors and warnings of one deserialization; SpecificErrorHandler passes each object's errors on to it.
    /// </summary>
    public class BasicErrorHandler : IErrorLog
    {
        /// <summary>
        /// This is the count of errors already charged to some object. Errors at or after this
        /// index belong to the object that is being read now. The index moves to the end after each
        /// object-level error, so the next object starts clean.
        /// </summary>
        private int _lastErrorIndex;
        private readonly List<IError> _errors = new List<IError>();
        private readonly List<IError> _warnings = new List<IError>();

        public IReadOnlyList<IError> Errors => _errors;

        public IReadOnlyList<IError> Warnings => _warnings;

        /// <summary>
        /// This is an error, not a warning, so it makes the owning object fail at its next
        /// checkpoint.
        /// </summary>
        public void RefObjNotFound<T>(IOwnedInstance obj, DynamicObjDesc objDesc, DynamicAttrDesc attrDesc, Guid referencedGuid)
        {
            _errors.Add(new AttrError(obj, "The referenced object could not be found. " +
                "Reference guid: " + referencedGuid + " Expected object type: " + typeof(T).Name, objDesc, attrDesc));
        }

        public void RefObjIncorrectType<T>(IOwnedInstance obj, DynamicObjDesc objDesc, DynamicAttrDesc attrDesc, Type actual, Guid referencedGuid)
        {
            _errors.Add(new AttrError(obj, "The referenced object has incorrect type. " +
                "Reference guid: " + referencedGuid + " Expected type: " + typeof(T).Name + " Actual type: " + actual.Name, objDesc, attrDesc));
        }

        /// <summary>
        /// An unknown enum name is only a warning. It goes to _warnings, which the checkpoint never
        /// looks at, so the object still loads.
        /// </summary>
        public void NoCorrespoindingEnumFound<T>(IOwnedInstance obj, DynamicObjDesc objDesc, DynamicAttrDesc attrDesc, string enumValueStr)
        {
            _warnings.Add(new AttrError(obj, "No corresponding enumeration found for the following named value in the schema: " +
                enumValueStr + " The expected enum type: " + typeof(T).Name, objDesc, attrDesc));
        }

        /// <summary>
        /// A numeric enum value with no name in the schema is an error. Unlike an unknown name, it
        /// makes the owning object fail.
        /// </summary>
        public void NoEnumValueDefinitionInSchema<T>(IOwnedInstance obj, DynamicObjDesc objDesc, DynamicAttrDesc attrDesc, int enumValue)
        {
            _errors.Add(new AttrError(obj, "No corresponding named value found in the schema enum table for the following value: " +
                enumValue + " Expected enum type: " + typeof(T).Name, objDesc, attrDesc));
        }

        /// <summary>
        /// Earlier attribute errors are checked first, so deserializerFunc never runs for an object
        /// that has already failed. A false IsSet only adds a warning, and the function still runs.
        /// </summary>
        public T TryDeserializing<T>(IDeserializationProxy proxy, DynamicObjDesc objDesc, Func<T> deserializerFunc) where T : class, IModelObject
        {
            if (!ObjectHadErrors(proxy, objDesc))
            {
                try
                {
                    if (!proxy.IsSet)
                        _warnings.Add(new ObjError(proxy, objDesc, new ApplicationException("Deserialization proxy self validation failed.")));
                    return deserializerFunc.Invoke();
                }
                catch (Exception ex)
                {
                    // The exception becomes this object's error, and moving the checkpoint past it
                    // keeps the next object from being charged with it.
                    _errors.Add(new ObjError(proxy, objDesc, ex));
                    _lastErrorIndex = _errors.Count;
                }
            }
            // Returns null both when there were earlier attribute errors and when deserializerFunc
            // threw.
            return null;
        }

        /// <summary>
        /// For an object built by reflection: the object itself, unless reading its attributes gave errors.
        /// </summary>
        public T TryDeserializingDynamic<T>(T result, DynamicObjDesc objDesc) where T : class, IModelObject
        {
            // This goes through the same checkpoint, so a failing object also gets the wrapping
            // ObjError and the index moves forward.
            return ObjectHadErrors(result, objDesc) ? null : result;
        }

        /// <summary>
        /// An object that was referenced before it was read: the references to it could not be set.
        /// </summary>
        public void ObjectsInWrongOrder(IModelObject obj)
        {
            _errors.Add(new ObjError(obj, null, new ApplicationException(
                "The object was read after objects that reference it, so those references were not set.")));
            // Moving the checkpoint keeps this error from being charged to the next object that is
            // checked.
            _lastErrorIndex = _errors.Count;
        }

        /// <summary>
        /// Example: the checkpoint is 0 and two RefObjNotFound calls raise Count to 2. This adds an
        /// ObjError holding those two errors (Count becomes 3) and sets the checkpoint to 3. The
        /// attribute errors also stay in Errors, listed before their ObjError.
        /// </summary>
        private bool ObjectHadErrors(IOwnedInstance obj, DynamicObjDesc objDesc)
        {
            if (_errors.Count == _lastErrorIndex)
                return false;
            // The ObjError constructor copies the Skip result with ToList while the argument is
            // being built, before Add runs. The list is therefore never read while it is being
            // changed.
            _errors.Add(new ObjError(obj, objDesc,
                new ApplicationException("Could not deserialize object, there were errors while deserializing it's attributes."),
                _errors.Skip(_lastErrorIndex)));
            _lastErrorIndex = _errors.Count;
            return true;
        }
    }

    public class ObjError : IError
    {
        public IOwnedInstance Obj { get; }
        public DynamicObjDesc ObjDesc { get; }
        public string Message => Exception.Message;
        public Exception Exception { get; }
        public IReadOnlyList<IError> AttrErrors { get; }

        public ObjError(IOwnedInstance obj, DynamicObjDesc objDesc, Exception exception, IEnumerable<IError> attrErrors = null)
        {
            Obj = obj;
            ObjDesc = objDesc;
            Exception = exception;
            // The errors are copied once, so later additions to the handler's list leave them
            // unchanged; null gives an empty list.
            AttrErrors = attrErrors == null ? new List<IError>() : attrErrors.ToList();
        }

        public override string ToString()
        {
            // ObjDesc is null for errors from ObjectsInWrongOrder, and then the type part of the
            // text is empty.
            return "Error: " + Message + " On object: " + Obj.InstanceGuid + " of type: " + ObjDesc?.ObjType;
        }
    }

    public class AttrError : IError
    {
        public IOwnedInstance Obj { get; }
        public string Message { get; }
        public DynamicObjDesc ObjDesc { get; }
        public DynamicAttrDesc DynamicAttrDesc { get; }

        public AttrError(IOwnedInstance obj, string message, DynamicObjDesc objDesc, DynamicAttrDesc dynamicAttrDesc)
        {
            Obj = obj;
            Message = message;
            ObjDesc = objDesc;
            DynamicAttrDesc = dynamicAttrDesc;
        }

        public override string ToString()
        {
            return "Error: " + Message + " On attribute: " + DynamicAttrDesc.AttrName +
                " On object: " + Obj.InstanceGuid + " of type: " + ObjDesc?.ObjType;
        }
    }
}
