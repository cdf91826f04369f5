/*
 * Joins the instance and owned-object contracts into one interface without adding members.
 */
namespace NorroRex.ModelObjects {
    public interface IOwnedInstance : IInstanceObject, IOwnedObject {
    }
}
