using RentaZa.Serialization.Diff.DiffProxy;
using RentaZa.Serialization.Diff.DiffRules;
using RentaZa.Serialization.Errors;
using RentaZa.Defaults;
using NorroRex.ModelObjects.Complex.Structural.Members;
using NorroRex.ModelObjects.Complex.Structural.Supports;
using NorroRex.ModelObjects.Complex.Structural.Support;
using NorroRex.ModelObjects.Complex.Structural.Loads;
using NorroRex.ModelObjects.Complex.Structural.LoadCases;
using NorroRex.ModelObjects.Complex.Structural.MachineApp;
using NorroRex.ModelObjects.Complex.Structural.Sections;
using NorroRex.ModelObjects.Complex.Structural.SectModifiers;
using NorroRex.ModelObjects.Complex.Structural.PUGui;
using NorroRex.ModelObjects.Complex.Infrastructure.Graphics3d;
using NorroRex.ModelObjects.Complex.Structural.ConnObjs;
using NorroRex.ModelObjects.Complex.Structural.Analysis;
using NorroRex.ModelObjects.Complex.Structural.Results.MemberEndForces;
using NorroRex.ModelObjects.Complex.Structural.Results.JointDisplacements;
using NorroRex.ModelObjects.Complex.Results.RestraintForces;
using NorroRex.ModelObjects.Complex.Results.NodalSupportDefects;
using NorroRex.ModelObjects.Complex.Results.ConnectorForces;
using NorroRex.ModelObjects.Complex.Structural.Results.JointReactions;
using NorroRex.ModelObjects.Complex.Structural.Results.CheckResults.MemberOutputRowOrientation;
using NorroRex.ModelObjects.Complex.Structural.Results.CheckResults.MemberOutputSet;
using NorroRex.ModelObjects.Complex.Structural.Results.CheckResults;
using NorroRex.ModelObjects.Complex.Results.DesignResultLoadCases;
using NorroRex.ModelObjects.Complex.Structural.Edit;
using NorroRex.Serialization.CSDBDeserialization;
using NorroRex.ModelObjects;

namespace RentaZa.Serialization.Diff.Diffs
{
    public class AttrDiff
    {
        public AttrDiffRule Rule { get;}
        public IAttrProxy A { get; private set; }
        public IAttrProxy B { get; private set; }

        public AttrDiff(
            IAttrProxy a, 
            IAttrProxy b,
            AttrDiffRule rule)
        {
            A = a;
            B = b;
            Rule = rule;
        }

        public override string ToString()
        {
            return A?.ToString() + " and " + B?.ToString() + " with rule: " + Rule?.ToString();
        }
    }
}
