/*
 * Checks that result records written after an analysis are read back as result objects linked to
 * the model. The test writes raw records with DBBinaryWriter and builds matching object
 * descriptors as JSON fragments. It splices both into a saved copy of the small model through
 * LoadErrorTests.EditSchema, then loads the file. Finally it follows the beam result through its
 * load-combination result down to the displacement values.
 */
using NorroRex.ModelObjects.Load;
using NorroRex.ModelObjects.Result;
using NorroRex.ModelObjects.Structural;
using NorroRex.Serialization;
using RentaZa.Serialization.Desc;
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace NorroRex.Tests
{
    /// <summary>
    /// Result records, as NorroRex writes them into a model after an analysis, are read into their result objects.
    /// </summary>
    public class ResultTests
    {
        /// <summary>
        /// Builds one object descriptor as a JSON fragment: the type name and numeric id, then
        /// InstanceGuid and OwnerGuid, which every record starts with, then the given attributes,
        /// each with noUnit. The trailing comma and space let several fragments be placed in front
        /// of the schema's existing descriptors; for example, Res_Beam with three extra attributes
        /// ends up with five.
        /// </summary>
        private static string Desc(ObjectType type, params (string Name, AttrValueType Type)[] attrs) =>
            $"{{\"ObjTypeName\": \"{type}\", \"ObjTypeID\": {(int)type}, \"ObjTypeAttrs\": [{{\"AttrName\": \"InstanceGuid\", \"AttrValueType\": \"eGUID\", \"AttrUnit\": \"noUnit\"}}, {{\"AttrName\": \"OwnerGuid\", \"AttrValueType\": \"eGUID\", \"AttrUnit\": \"noUnit\"}}"
            + string.Concat(attrs.Select(a => $", {{\"AttrName\": \"{a.Name}\", \"AttrValueType\": \"{a.Type}\", \"AttrUnit\": \"noUnit\"}}")) + "]}, ";

        /// <summary>
        /// Starts one record: the object type as an eINT under the name INVALID_ATTR, then the
        /// instance GUID and a fresh owner GUID, matching the first two attributes Desc declares.
        /// </summary>
        private static void Begin(DBBinaryWriter writer, ObjectType type, Guid guid)
        {
            writer.SerializeAttr("INVALID_ATTR", AttrValueType.eINT, (int)type);
            writer.SerializeAttr("InstanceGuid", AttrValueType.eGUID, guid);
            writer.SerializeAttr("OwnerGuid", AttrValueType.eGUID, Guid.NewGuid());
        }

        [Fact]
        public void BeamResultsAreReadWithTheirLoadCombinationAndDisplacements()
        {
            var model = SampleModels.Small();
            var beam = model.GetObjectList<Beam>().Single();
            var loadCase = model.GetObjectList<LoadCase>().Single();
            Guid displacement = Guid.NewGuid(), combination = Guid.NewGuid(), beamResult = Guid.NewGuid();
            var writer = new DBBinaryWriter();
            // Each record's attributes follow in the order its descriptor lists them: first the
            // displacement, then the combination pointing at it, then the beam result pointing at
            // the combination.
            Begin(writer, ObjectType.Res_Displacement, displacement);
            writer.SerializeAttr("Res_Displacement_Z", AttrValueType.eFLOATARR, new[] { 0f, -12.5f, 0f });
            Begin(writer, ObjectType.Res_LoadCombination, combination);
            // The load case and the beam are passed where a GUID is written, and after loading the
            // assertions compare them by InstanceGuid.
            writer.SerializeAttr("Res_LoadCombination_LoadCombination", AttrValueType.eGUID, loadCase);
            writer.SerializeAttr("Res_LoadCombination_FirstOrderDisplacement", AttrValueType.eGUID, displacement);
            writer.SerializeAttr("Res_LoadCombination_BucklingEigenValues", AttrValueType.eFLOATARR, new[] { 4.2f });
            Begin(writer, ObjectType.Res_Beam, beamResult);
            writer.SerializeAttr("Res_Beam_Beam", AttrValueType.eGUID, beam);
            writer.SerializeAttr("Res_Beam_Parameters", AttrValueType.eDOUBLEARR, new[] { 0.0, 0.5, 1.0 });
            writer.SerializeAttr("Res_Beam_LoadCombinationResults", AttrValueType.eGUIDARR, new[] { combination });
            var data = new MemoryStream();
            writer.WriteBinaryData(data);
            var descs = Desc(ObjectType.Res_Displacement, ("Res_Displacement_Z", AttrValueType.eFLOATARR))
                + Desc(ObjectType.Res_LoadCombination, ("Res_LoadCombination_LoadCombination", AttrValueType.eGUID), ("Res_LoadCombination_FirstOrderDisplacement", AttrValueType.eGUID), ("Res_LoadCombination_BucklingEigenValues", AttrValueType.eFLOATARR))
                + Desc(ObjectType.Res_Beam, ("Res_Beam_Beam", AttrValueType.eGUID), ("Res_Beam_Parameters", AttrValueType.eDOUBLEARR), ("Res_Beam_LoadCombinationResults", AttrValueType.eGUIDARR));
            // The three descriptors are prepended to the saved schema's ObjectDescriptors array,
            // and the written records are passed along as data.
            var file = LoadErrorTests.EditSchema(SampleModels.Save(model), s => s.Replace("\"ObjectDescriptors\": [", "\"ObjectDescriptors\": [" + descs), data.ToArray());

            var loaded = SampleModels.Load(file, out var errors);

            // No errors are expected when the spliced records are read.
            Assert.Empty(errors.Errors);
            var result = loaded.GetObjectList<BeamResult>().Single();
            Assert.Equal(beam.InstanceGuid, result.Beam.InstanceGuid);
            Assert.Equal(new[] { 0.0, 0.5, 1.0 }, result.Parameters);
            var combinationResult = result.LoadCombinationResults.Single();
            Assert.Equal(loadCase.InstanceGuid, combinationResult.LoadCombination.InstanceGuid);
            Assert.Equal(new[] { 4.2f }, combinationResult.BucklingEigenValues);
            // Z is reached through the combination result, so this also checks the reference from
            // the combination to its first-order displacement.
            Assert.Equal(new[] { 0f, -12.5f, 0f }, combinationResult.FirstOrderDisplacement.Z);
        }
    }
}
