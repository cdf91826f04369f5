using NorroRex.Connection;
using NorroRex.ModelObjects.General;
using NorroRex.ModelObjects.Load;
using NorroRex.ModelObjects.Material;
using NorroRex.ModelObjects.Structural;
using NorroRexHost;
using RentaZa.Serialization.Desc;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

// All tests share the one pipe name toNorroRexPipe: run them one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace NorroRex.Tests
{
    /// <summary>
    /// The pipe jobs of ConnectionHandler, each run against the NorroRex stand-in started on a background thread for the test.
    /// </summary>
    public class PipeTests : IDisposable
    {
        static readonly TimeSpan timeout = TimeSpan.FromSeconds(10);
        readonly CancellationTokenSource stop = new CancellationTokenSource();
        readonly Task host;

        public PipeTests() => host = Task.Factory.StartNew(() => Host.Run(stop.Token), TaskCreationOptions.LongRunning);

        public void Dispose()
        {
            stop.Cancel();
            Assert.True(host.Wait(timeout), "the stand-in did not stop");
        }

        // Commands that get no answer may still be in hand when the call returns: wait until the stand-in has recorded them.
        static RecordedCommand[] Recorded(int count)
        {
            // The wait needs at least count entries, not exactly count. Callers check the exact
            // count themselves, for example with Single.
            Assert.True(SpinWait.SpinUntil(() => Host.Recorded.Count >= count, timeout), "nothing recorded");
            return Host.Recorded.ToArray();
        }

        static NorroRexModel SentAndGotBack(NorroRexModel model, Action between)
        {
            ConnectionHandler.SendModelToNorroRex(model, timeout);
            between();
            return ConnectionHandler.GetObjsByType(timeout: timeout);
        }

        [Fact]
        public void SentModelComesBackWithItsObjectsValuesAndReferences()
        {
            var model = SampleModels.Small();
            ConnectionHandler.SendModelToNorroRex(model, timeout);
            var back = ConnectionHandler.GetObjsByType(out var errors, _timeout: timeout);

            Assert.Empty(errors.Errors);
            var beam = back.GetObjectList<Beam>().Single();
            Assert.Equal(model.GetObjectList<Beam>().Single().InstanceGuid, beam.InstanceGuid);
            Assert.Equal("IPE 200", beam.Section.Name);
            Assert.Equal(355, ((Steel)beam.Section.Material).Fy);
            Assert.Equal(12, back.GetObjectList<Plate>().Single().Thickness);
            Assert.Equal(-3, back.GetObjectList<LineLoad>().Single().Z2);
            // Assert.Same shows that the node load's reference resolves to the very Beam instance
            // in the returned model, not merely to one with the same GUID.
            Assert.Same(beam, back.GetObjectList<NodeLoad>().Single().StructuralObject);
        }

        [Fact]
        public void ObjsByTypeAreThoseOfTheAskedTypesAndWhatTheyReferTo()
        {
            var model = SampleModels.Small();
            ConnectionHandler.SendModelToNorroRex(model, timeout);
            var back = ConnectionHandler.GetObjsByType(new[] { ObjectType.STRUCTURAL_PLATE }, timeout);

            Assert.Equal(model.GetObjectList<Plate>().Single().InstanceGuid, back.GetObjectList<Plate>().Single().InstanceGuid);
            Assert.Same(back.GetObjectList<Plate>().Single().Material, back.GetObjectList<Steel>().Single());
            Assert.Empty(back.GetObjectList<Beam>());
            Assert.Empty(back.GetObjectList<LoadCase>());
            Assert.Empty(ConnectionHandler.GetObjsByType(new ObjectType[0], timeout).GetObjectList<Plate>());
        }

        [Fact]
        public void DeleteAllEmptiesTheModel()
        {
            var back = SentAndGotBack(SampleModels.Small(), ConnectionHandler.DeleteAll);

            Assert.Empty(back.GetObjectList<Beam>());
            Assert.Empty(back.GetObjectList<Plate>());
            Assert.Empty(back.GetObjectList<Steel>());
            Assert.Empty(back.GetObjectList<LoadCase>());
        }

        [Fact]
        public void DeleteObjectsDeletesThoseGuidsOnly()
        {
            var model = SampleModels.Small();
            var back = SentAndGotBack(model, () => ConnectionHandler.DeleteObjects(
                new ModelObject[] { model.GetObjectList<Plate>().Single(), model.GetObjectList<LineLoad>().Single() }));

            Assert.Empty(back.GetObjectList<Plate>());
            Assert.Empty(back.GetObjectList<LineLoad>());
            Assert.Single(back.GetObjectList<Beam>());
            Assert.Single(back.GetObjectList<NodeLoad>());
        }

        [Fact]
        public void DeleteOwnedObjectsDeletesWhatTheOwnerHolds()
        {
            var model = SampleModels.Small();
            var owner = Guid.NewGuid();
            // Only the plate gets the owner. The Steel it refers to has its own OwnerGuid and is
            // kept.
            model.GetObjectList<Plate>().Single().SetOwnerGuid(owner);
            var back = SentAndGotBack(model, () => ConnectionHandler.DeleteOwnedObjects(new[] { owner }));

            Assert.Empty(back.GetObjectList<Plate>());
            Assert.Single(back.GetObjectList<Beam>());
            Assert.Single(back.GetObjectList<Steel>());
        }

        [Fact]
        public void ModelWithAnInvalidObjectIsRefusedAndNothingIsKept()
        {
            var model = SampleModels.Small();
            model.GetObjectList<NodeLoad>().Single().Z = 0; // a node load with no force nor moment is not valid

            // The model is refused while the call runs, with a "Not valid:" message wrapped in an
            // AggregateException.
            var e = Assert.Throws<AggregateException>(() => ConnectionHandler.SendModelToNorroRex(model, timeout));
            Assert.StartsWith("Not valid:", e.InnerException.Message);
            Assert.Empty(ConnectionHandler.GetObjsByType(timeout: timeout).GetObjectList<Beam>());
        }

        [Theory]
        [InlineData("StartAnalysis", "ANALYSIS RUN\n")]
        [InlineData("StartDesign", "DESIGN RUN\n")]
        [InlineData("ExecuteDescript", "SELECT ALL\n")]
        public void CspiCommandIsRecorded(string job, string cspi)
        {
            // The third case passes the cspi text itself as the descript to run.
            Action call = job switch
            {
                "StartAnalysis" => () => ConnectionHandler.StartAnalysis(timeout),
                "StartDesign" => () => ConnectionHandler.StartDesign(timeout),
                _ => () => ConnectionHandler.ExecuteDescript(timeout, cspi),
            };
            call();

            var recorded = Recorded(1).Single();
            Assert.Equal("ExecuteCSPI", recorded.Command);
            Assert.Equal(new[] { cspi }, recorded.Values);
        }

        [Fact]
        public void DescriptFileIsRecordedWithItsPredefinedVariables()
        {
            ConnectionHandler.ExecuteDescriptFile(timeout, new FileInfo("scripts/run.ds"),
                new Dictionary<string, string> { { "NAME", "B1" }, { "N", "3" } });

            var recorded = Recorded(1).Single();
            Assert.Equal("ExecuteDescriptFile", recorded.Command);
            Assert.Equal(new[] { "scripts/run.ds", "2", "NAME=B1", "N=3" }, recorded.Values);
        }

        [Fact]
        public void CloseNorroRexStopsIt()
        {
            // The "EXIT\n" command makes Serve return true, so Run leaves its loop and the host
            // task completes without cancellation.
            ConnectionHandler.CloseNorroRex(timeout);

            Assert.True(SpinWait.SpinUntil(() => host.IsCompleted, timeout), "the stand-in did not stop");
            // EXIT is the only command recorded on this run.
            Assert.Equal(new[] { "EXIT\n" }, Host.Recorded.Single().Values);
        }
    }

    public class NoNorroRexTests
    {
        [Fact]
        public void CallWithNoNorroRexRunningTimesOut()
        {
            // A short limit keeps the test quick. The sleep at the end waits out the same length.
            var timeout = TimeSpan.FromMilliseconds(300);
            var e = Record.Exception(() => ConnectionHandler.GetObjsByType(timeout: timeout));
            // The call's own connect attempt gives up at the same time and may be the one reported, wrapped by its task.
            Assert.IsType<TimeoutException>((e as AggregateException)?.InnerException ?? e);
            Thread.Sleep(timeout); // let that attempt end before a later test starts a stand-in
        }
    }
}
