/*
 * BuildSection needs only a Concrete material and a name; elasticity defaults to ElasticMod_Ecm
 * with parameter 2.0, toBeModified to its default, and origin to "API".
 */
namespace NorroRex.ModelObjects.Sections {
    using Material;

    public interface IRCSelfBuild {
        Section BuildSection(Concrete material, string name, AppliedElasticity appliedElasticity = AppliedElasticity.ElasticMod_Ecm, float elasticityEffParam = 2.0f, Section toBeModified = default, string desc = "", string comment = "", string exportName = "", string origin = "API");
    }
}
