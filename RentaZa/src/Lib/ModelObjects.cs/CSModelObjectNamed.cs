/*
 * Gives model objects a serialized name that starts as an empty string.
 */
using System.Runtime.Serialization;
using NorroRex.Serialization;

namespace NorroRex.ModelObjects
{
  [DataContract]
  public abstract class CSModelObjectNamed : CSModelObject, IName
  {
    [DataMember]
    public string Name { get; set; } = "";
  }
}
