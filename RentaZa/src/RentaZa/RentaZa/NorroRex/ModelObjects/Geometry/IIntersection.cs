/*
 * Intersects an object with a Line or an Arc and returns IntersectionData items; the tolerance
 * defaults to 1e-4.
 */
using System.Collections.Generic;

namespace NorroRex.ModelObjects.Geometry {
    public interface IIntersection {
        IList<IntersectionData> Intersect(Line other, double tolerance = 1e-4);

        IList<IntersectionData> Intersect(Arc other, double tolerance = 1e-4);
    }
}
