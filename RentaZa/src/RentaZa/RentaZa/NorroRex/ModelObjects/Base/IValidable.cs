/*
 * Declares IsValid, a parameterless check that returns true or false.
 */
namespace NorroRex.ModelObjects {
    public interface IValidable {
        bool IsValid();
    }
}
