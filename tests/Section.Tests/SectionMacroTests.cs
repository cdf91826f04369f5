/*
 * Checks the macro descriptor registry: each code maps to its macro type and its parameter list in
 * order, and GetParametersString writes that list with values. Every registered macro built with
 * its defaults must be valid and write one value per parameter. A rectangular reinforced concrete
 * macro is also shown to build a concrete section with a rectangle outline.
 */
using NorroRex.Constants;
using NorroRex.ModelObjects.Geometry;
using NorroRex.ModelObjects.Material;
using NorroRex.ModelObjects.Sections;
using RentaZa.ModelObjects.Sections.RCMacro;
using System;
using System.Linq;
using Xunit;

namespace SectionTests
{
    public class SectionMacroTests
    {
        [Fact]
        public void Descriptor_ListsTheMacroParameters_AndTheHelperWritesThemWithTheirValues()
        {
            var desc = SectionMacroDescriptor.Instance.Macros[SectionMacroCode.eRolledIorH_1];

            Assert.Equal(typeof(RolledIorH), desc.SectionMacroType);
            // Nicks follow the order of the constructor arguments.
            Assert.Equal(new[] { "H", "B", "Tw", "Tf", "R" }, desc.Params.Select(p => p.MacroParamAttribute.Nick));
            Assert.Equal("MacroCode=eRolledIorH_1; H=300; B=150; Tw=7; Tf=11; R=15; ",
                new RolledIorH(300, 150, 7, 11, 15).GetParametersString(p => p.MacroParamAttribute.Nick));
        }

        [Fact]
        public void EveryListedMacro_MadeWithItsDefaults_HasItsOwnCodeAndOneValuePerParameter()
        {
            foreach (var (code, desc) in SectionMacroDescriptor.Instance.Macros)
            {
                // Invoking with null calls the parameterless constructor, so the macro gets its
                // default values.
                var macro = (SectionMacro)desc.Constructor.Invoke(null);

                Assert.Equal(code, macro.SectionMacroCode);
                Assert.True(macro.IsValid(), code.ToString());
                var written = macro.GetParametersString(p => p.MacroParamAttribute.Nick).Split("; ", StringSplitOptions.RemoveEmptyEntries);
                // The written string must be exactly the code entry followed by one Nick=value per
                // parameter. Data index i must therefore match the parameter at index i.
                Assert.Equal(new[] { "MacroCode=" + code }.Concat(desc.Params.Select((p, i) => p.MacroParamAttribute.Nick + "=" + macro.Data[i])), written);
            }
        }

        [Fact]
        public void RCRectangular_BuildsAConcreteSectionWithItsRectangleOutline()
        {
            var concrete = new Concrete { Name = "C30/37", Fck = 30, Fctk = 2 };
            var macro = new RCRectangular(H: 600, B: 300);

            var section = macro.BuildSection(concrete, "RC 300x600");

            Assert.True(section.IsValid());
            Assert.Same(section, macro.Section);
            Assert.Equal(("RC 300x600", SectionType.Concrete, "API"), (section.Name, section.SectionType, section.Origin));
            var item = SectionBuilderTests.Part<SectionItem>(section);
            Assert.Same(concrete, item.Material);
            // The rectangle is centred on the origin at x = ±B/2 = ±150 and y = ±H/2 = ±300. Start
            // nodes run top-left, bottom-left, bottom-right, top-right.
            Assert.Equal(new[] { (-150d, 300d), (-150d, -300d), (150d, -300d), (150d, 300d) },
                item.Polygon.Edges.Select(e => SectionBuilderTests.P(e.StartNode)));
            // All four edges are straight lines.
            Assert.All(item.Polygon.Edges, e => Assert.IsType<Line>(e));
        }
    }
}
