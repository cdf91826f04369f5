/*
 * Compares two materials field by field after first requiring the exact same runtime type.
 * Concrete, Steel and CoatedSteel each have their own set of compared properties. Any other
 * material type, or any non-material object, gives false. Unlike the other comparators, every
 * property must match exactly under ==, with no Values.EPS tolerance, and there are no parameters
 * to switch checks off. BeamComparator uses this through the typed AreEqual overload.
 */
using NorroRex.MathObjects;
using NorroRex.ModelObjects;
using NorroRex.ModelObjects.General;
using NorroRex.ModelObjects.Material;

namespace ModelComparer.ObjectComparators {
    internal class MaterialComparator : IModelObjectComparator {
        public bool AreEqual(ModelObject a, ModelObject b) {
            if (a is IMaterial ca && b is IMaterial cb) { return MaterialsAreEqual(ca, cb); }
            return false;
        }

        /// <summary>
        /// This forwards directly, so a null material on the left throws when GetType is called,
        /// rather than returning false.
        /// </summary>
        public bool AreEqual(IMaterial a, IMaterial b) {
            return MaterialsAreEqual(a, b);
        }

        private static bool MaterialsAreEqual(IMaterial a, IMaterial b) {
            // Because the runtime types must already be identical, only the branch for that exact
            // type can apply.
            if (a.GetType() != b.GetType()) { return false; }
            if (a is Concrete ca && b is Concrete cb) { return ConcretesAreEqual(ca, cb); }
            if (a is CoatedSteel ccs && b is CoatedSteel ccsb) { return CoatedSteelsAreEqual(ccs, ccsb); }
            if (a is Steel cs && b is Steel csb) { return SteelsAreEqual(cs, csb); }
            return false;
        }

        /// <summary>
        /// Every listed concrete property, including the strain limits EpsC1 to EpsCu3, must be
        /// exactly equal, so values that differ only by rounding count as different.
        /// </summary>
        private static bool ConcretesAreEqual(Concrete a, Concrete b) {
            return
                a.Elasticity == b.Elasticity &&
                a.Fck == b.Fck &&
                a.Fctk == b.Fctk &&
                a.FinalCreep == b.FinalCreep &&
                a.Poisson == b.Poisson &&
                a.Thermal == b.Thermal &&
                a.Density == b.Density &&
                a.ModelType == b.ModelType &&
                a.EpsC1 == b.EpsC1 &&
                a.EpsCu1 == b.EpsCu1 &&
                a.EpsC2 == b.EpsC2 &&
                a.EpsCu2 == b.EpsCu2 &&
                a.EpsC3 == b.EpsC3 &&
                a.EpsCu3 == b.EpsCu3 &&
                a.Eta == b.Eta &&
                a.Exponent == b.Exponent;
        }

        /// <summary>
        /// Yield and ultimate strengths are compared as two pairs (Fy1/Fy2, Fu1/Fu2), together with
        /// their thickness limits ThicknessY and ThicknessU.
        /// </summary>
        private static bool SteelsAreEqual(Steel a, Steel b) {
            return
                a.Elasticity == b.Elasticity &&
                a.Poisson == b.Poisson &&
                a.Thermal == b.Thermal &&
                a.ThermalFire == b.ThermalFire &&
                a.Density == b.Density &&
                a.Fy1 == b.Fy1 &&
                a.Fy2 == b.Fy2 &&
                a.Fu1 == b.Fu1 &&
                a.Fu2 == b.Fu2 &&
                a.ThicknessY == b.ThicknessY &&
                a.ThicknessU == b.ThicknessU &&
                a.Sigma == b.Sigma &&
                a.Tau == b.Tau &&
                a.Ry == b.Ry;
        }

        /// <summary>
        /// Coated steel uses its own strength fields Fyb and Fu plus the coating thickness, instead
        /// of the plain steel pairs.
        /// </summary>
        private static bool CoatedSteelsAreEqual(CoatedSteel a, CoatedSteel b) {
            return
                a.Elasticity == b.Elasticity &&
                a.Poisson == b.Poisson &&
                a.Thermal == b.Thermal &&
                a.ThermalFire == b.ThermalFire &&
                a.Density == b.Density &&
                a.Fyb == b.Fyb &&
                a.Fu == b.Fu &&
                a.CoatingThickness == b.CoatingThickness;
        }
    }
}
