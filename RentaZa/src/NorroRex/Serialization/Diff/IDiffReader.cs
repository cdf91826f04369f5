using System.IO;
using RentaZa.Serialization.Diff.DiffProxy;
using RentaZa.Serialization.Diff.DynamicDesc;

namespace NorroRex.Serialization.Diff
{
    /// <summary>
    /// Reads attribute values from a model's data stream without knowing the object types.
    /// </summary>
    public interface IDiffReader
    {
        /// <summary>
        /// Callers read objects until Position reaches Length.
        /// </summary>
        Stream Stream { get; }

        /// <summary>
        /// Reads one attribute value whose type is given by the schema description.
        /// </summary>
        IAttrProxy GetAttr(DynamicAttrDesc attrValueType);
    }
}
