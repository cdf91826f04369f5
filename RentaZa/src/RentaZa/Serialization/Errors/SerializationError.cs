/*
 * Records an error message against a deserialized object; ObjDesc is always null when built
 * through this constructor.
 */
using NorroRex.ModelObjects;
using NorroRex.Serialization.CSDBDeserialization;
using RentaZa.Serialization.Diff.DynamicDesc;

namespace RentaZa.Serialization.Errors
{
    public class SerializationError : IError
    {
        public IOwnedInstance Obj { get; private set; }
        public string Message { get; private set; }
        public DynamicObjDesc ObjDesc { get; private set; }
        public SerializationError(IOwnedInstance objectsGuids, string Message)
        {
            this.Obj = objectsGuids;
            this.Message = Message;
            this.ObjDesc = null;
        }
        
        public override string ToString()
        {
            // Obj must be non-null, since its runtime type names the object in the text.
            return "Error: " + this.Message + " On a(n)  " + this.Obj.GetType().FullName + " object.";
        }
    }
}
