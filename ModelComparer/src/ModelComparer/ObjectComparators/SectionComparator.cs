/*
 * Treats two sections as equal by name when both are standard steel, and otherwise by matching
 * type and parameters.
 */
using NorroRex.Constants;
using NorroRex.ModelObjects.General;
using NorroRex.ModelObjects.Sections;

namespace ModelComparer.ObjectComparators;

internal class SectionComparator : IModelObjectComparator
{
    public bool AreEqual(ModelObject a, ModelObject b)
    {
        return a is Section aSection &&
               b is Section bSection &&
               AreEqual(aSection, bSection);
    }

    public bool AreEqual(Section a, Section b)
    {
        // A standard steel section against any other type falls to the second branch and fails its
        // type check.
        return a.SectionType == SectionType.Steel_Standard && b.SectionType == SectionType.Steel_Standard
            ? a.Name == b.Name
            : a.SectionType == b.SectionType && a.Parameters == b.Parameters;
    }
}
