/*
 * A single method yields the outline as a sequence of Polygon objects.
 */
using System.Collections.Generic;

namespace NorroRex.ModelObjects.Sections {
    using Geometry;

    public interface IOutLineGenerator {
        IEnumerable<Polygon> GenerateOutline();
    }
}
