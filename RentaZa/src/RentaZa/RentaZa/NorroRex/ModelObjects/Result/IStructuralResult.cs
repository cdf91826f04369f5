/*
 * Extends IResult with the structural object, its result points and its load combination results,
 * all as read-only properties.
 */
using System.Collections.Generic;

namespace NorroRex.ModelObjects.Result {
    using MathObjects;
    using Structural;

    public interface IStructuralResult : IResult {
        IStructuralObject StructuralObject { get; }

        IReadOnlyList<Point3D> GetResultPoints { get; }

        IReadOnlyList<LoadCombinationResult> LoadCombinationResults { get; }
    }
}
