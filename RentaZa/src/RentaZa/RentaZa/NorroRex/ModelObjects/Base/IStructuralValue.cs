using System;

namespace NorroRex.ModelObjects {
    /// <summary>
    /// Interface to any dynamic object that holds cross sectional, dynamic, material characteristics and their dependent properties.
    /// <para/>
    /// Includes <c>Section</c> and <c>Material</c>.
    /// <para/>
    /// Used by <c>SectionCalculator</c>, <c>Stresses</c>, <c>ICalculator</c>
    /// </summary>
    public interface IStructuralValue {
        /// <summary>
        /// Same signature as IModelObject.ValueChanged; one public event satisfies both interfaces
        /// in an implementing class.
        /// </summary>
        event EventHandler ValueChanged;
    }
}
