/*
 * Checks the copy that MyLocalObjectRemoting keeps of a server's DefectsData, reached through
 * MyRemotableObjectR. Each read of a client list appends only what the server added since the last
 * read, and a property set on the server object writes into the shared data.
 */
using RemotableObjects;
using TubeSystem.Objects;
using Xunit;

namespace TubeScan.Tests.RemotableObjects
{
    public class RemotableObjectsTests
    {
        [Fact]
        public void ClientCopyTakesOverOnlyTheEntriesTheServerAddedSinceItsLastRead()
        {
            var data = new DefectsData();
            var server = new MyRemotableObjectR(data);
            var client = new MyLocalObjectRemoting(server);
            data.ListDoubles.AddRange(new[] { 1.0, 2.0 });
            data.LaneDisabled.Add(new nqLaneDisabledStartStop { Start = 3, Stop = 4 });

            Assert.Equal(new[] { 1.0, 2.0 }, client.ListDoubles);
            data.ListDoubles.Add(3.0);
            Assert.Equal(new[] { 1.0, 2.0, 3.0 }, client.ListDoubles);
            data.ListDoubles.Clear();
            // The server list is empty now, yet the client still holds 1, 2 and 3, because an
            // empty list adds nothing.
            Assert.Equal(3, client.ListDoubles.Count);
            Assert.Equal(3, client.LaneDisabled[0].Start);
            server.IntValue = 7;
            Assert.Equal(7, data.IntValue);
        }
    }
}
