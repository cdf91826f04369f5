/*
 * Unit tests of the model container. They cover how adding and removing objects is keyed by GUID,
 * and how referenced objects are collected and given an owner. They also check that forward and
 * back references stay paired when a property is reassigned, and that portion folders and portions
 * no root holds are moved under the system object's roots. Each test builds its own model, either
 * from scratch or from SampleModels.Small, and checks the container's lists and dictionary
 * directly.
 */
using NorroRex.MathObjects;
using NorroRex.ModelObjects.General;
using NorroRex.ModelObjects.General.Portions;
using NorroRex.ModelObjects.Geometry;
using NorroRex.ModelObjects.Load;
using NorroRex.ModelObjects.Sections;
using NorroRex.ModelObjects.Structural;
using System;
using System.Linq;
using Xunit;

// Some tests change the default layer, style and release that every model in the process shares: run them one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace NorroRex.Tests
{
    public class NorroRexModelTests
    {
        [Fact]
        public void AddKeepsOneObjectPerGuidAndOneSystemAndGlobalObject()
        {
            var model = new NorroRexModel();
            var node = new Node(1, 2, 3);
            model.Add(node);
            // A second node carrying the first node's GUID is added, and the assertions expect the
            // first node to remain, so Add keeps the earlier object rather than replacing it.
            model.Add(new Node(4, 5, 6) { InstanceGuid = node.InstanceGuid });
            var system = new SystemModelObject { ModelName = "B" };
            model.Add(system);

            Assert.Same(node, model.GetObjectList<Node>().Single());
            Assert.Same(system, model.SystemModelObject);
            // AsList counts three objects, but AsDictionary has Node as its only key: the node
            // plus the system object and the global object the test name refers to, which are not
            // kept in the per-type dictionary.
            Assert.Equal(3, model.AsList.Count);
            Assert.Equal(new[] { typeof(Node) }, model.AsDictionary.Keys);

            model.Remove(node);
            Assert.Empty(model.GetObjectList<Node>());
            // Removing the last node also drops its type's key, so an emptied type leaves no empty
            // list behind in AsDictionary.
            Assert.Empty(model.AsDictionary);
        }

        [Fact]
        public void ReferencedObjectsAreCollectedAndOwnersSetThroughOwnedReferences()
        {
            var model = SampleModels.Small();
            // Small lists only the material, section, beam, plate, load case and loads; the
            // release, the polygon and the beam's line reach the model only through this call.
            model.CollectAndAddModelObjectReferences();
            // Both beam ends use Release.GetDefault() and one release is expected, so both calls
            // give the same object.
            Assert.Single(model.GetObjectList<Release>());
            Assert.Single(model.GetObjectList<Polygon>());
            // Only the beam's line is collected, because the polygon's four edges sit in a list
            // rather than a single-object property.
            Assert.Single(model.GetObjectList<Line>()); // single-object properties only: the polygon's edges are a list

            var owner = Guid.NewGuid();
            // With recursive set, the owner also reaches objects held by the beam, such as its
            // local coordinate system, and not just the beam itself.
            model.SetOwnerGuidForAllObjects(owner, recursive: true);
            var beam = model.GetObjectList<Beam>().Single();
            Assert.Equal(owner, beam.OwnerGuid);
            Assert.Equal(owner, beam.LocalCoordinateSystem.OwnerGuid);
        }

        [Fact]
        public void ReferencesAndBackReferencesStayInStep()
        {
            var steel = SampleModels.S355();
            var first = SampleModels.Section("A", steel);
            var second = SampleModels.Section("B", steel);
            var beam = new Beam(new Line(new Point3D(0, 0, 0), new Point3D(1000, 0, 0)), first, Release.GetDefault(), Release.GetDefault());
            // Constructing the beam already registers it as a back-reference holder on its
            // section, without any model involved.
            Assert.Same(beam, first.GetBackRefHoldersWhere<Beam>(eReferenceType.eAll).Single());

            // Reassigning the section unhooks the beam from the old section's back references and
            // hooks it to the new one; the assertions below check both sides and the forward
            // reference.
            beam.Section = second;
            Assert.Empty(first.GetBackRefHoldersWhere<Beam>(eReferenceType.eAll));
            Assert.Same(beam, second.GetBackRefHoldersWhere<Beam>(eReferenceType.eAll).Single());
            Assert.Contains(second, beam.GetReferencedObjsWhere<Section>(eReferenceType.eAll));
        }

        [Fact]
        public void HangingFoldersAndPortionsGoUnderTheirRoots()
        {
            var model = new NorroRexModel();
            var storey = new PortionFolder { Name = "Level 2", Type = PortionType.Storey };
            var folder = new PortionFolder { Name = "Frames", Type = PortionType.Portion };
            var nested = new PortionFolder { Name = "Inner", Type = PortionType.Portion };
            folder.Items.Add(nested);
            var portion = new ModelPortion { Name = "Roof" };
            // The nested folder is added to the model and also sits inside its parent folder, so
            // it is not hanging.
            model.Add(new ModelObject[] { storey, folder, nested, portion });

            // Only items that no folder holds are moved. The storey goes under the storey root,
            // while the folder and the portion go under the portion root in the order they were
            // added. The nested folder stays inside its parent.
            model.FixHangingPortionItems();

            Assert.Equal(new IPortionFolderItem[] { folder, portion }, model.SystemModelObject.PortionRoot.Items);
            Assert.Equal(new IPortionFolderItem[] { storey }, model.SystemModelObject.StoreyRoot.Items);
        }
    }
}
