using RentaZa.Serialization.Diff.DiffProxy;
using System;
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

namespace RentaZa.Serialization.Diff.DiffRules
{
    public class AttrDiffRule
    {
        public string a_AttrName { get; private set; }
        public string b_AttrName { get; private set; }
        public string Desc { get; } = "";
        public Func<IAttrProxy, IAttrProxy, bool> DiffRule { get; private set; }

        public AttrDiffRule(
            string a_attr,
            string b_attr,
            Func<IAttrProxy, IAttrProxy, bool> diffRule, string desc = null)
        {
            a_AttrName = a_attr;
            b_AttrName = b_attr;
            DiffRule = diffRule;
            Desc = desc == null ? DiffRule.Method.Name : desc;
        }

        public override string ToString()
        {
            return Desc;
        }
    }
}
