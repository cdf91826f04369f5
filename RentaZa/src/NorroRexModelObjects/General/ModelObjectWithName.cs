/*
 * Base for model objects whose Name starts as an empty string.
 */
namespace NorroRex.ModelObjects.General
{
    public abstract class ModelObjectWithName : ModelObject, IName
    {
        public virtual string Name { get; set; } = "";
    }
}
