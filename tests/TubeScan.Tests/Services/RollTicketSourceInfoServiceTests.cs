/*
 * Exercises the roll ticket source service as the settings window uses it: validating a source,
 * adding one, refusing duplicates, renaming through Edit and removing. Each change is reported
 * through the Added and Removed events. After a restart of the registry, the sources are read back
 * from the configuration folder. The test class shares the "nqDirectory" collection with the other
 * tests that move the static configuration path, so xUnit never runs them at the same time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Brilato.Core.Services;
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using TubeContracts.Configuration;
using TubeContracts.Enums;
using TubeScan.Tests.Helpers;
using TubeSystem;
using TubeSystem.Workflow;
using Xunit;

namespace TubeScan.Tests.Services
{
    /// <summary>
    /// The roll ticket sources as the settings window edits them, kept in a configuration folder
    /// of their own.
    /// </summary>
    [Collection("nqDirectory")]
    public class RollTicketSourceInfoServiceTests : BaseFolderTests
    {
        private static IRollTicketSourceInfoService Start()
        {
            // The source service keeps its sources through the storage service, so both are
            // started together.
            new StorageService();
            new RollTicketSourceInfoService();
            Assert.True(ServiceExtensions.Services.Initialize());
            return (IRollTicketSourceInfoService)ServiceExtensions.Services[ServiceType.RollTicketSourceInfoService];
        }

        [Fact]
        public void SourcesAreValidatedAddedEditedRemovedAndKeptWithTheSystem()
        {
            string pressPath = Path.Combine(BaseFolder, "press");
            string archivePath = Path.Combine(BaseFolder, "archive");
            IRollTicketSourceInfoService service = Start();
            var added = new List<IRollTicketSourceInfo>();
            var removed = new List<IRollTicketSourceInfo>();
            service.Added += added.Add;
            service.Removed += removed.Add;

            Assert.True(service.Validate(pressPath, "Press", SourceKind.LocalPress, true));
            // Rejected in turn: an empty path, a relative path, a blank name, and the press path
            // given with the Folder kind while still flagged true.
            Assert.False(service.Validate("", "Press", SourceKind.LocalPress, true));
            Assert.False(service.Validate("press", "Press", SourceKind.LocalPress, true));
            Assert.False(service.Validate(pressPath, " ", SourceKind.LocalPress, true));
            Assert.False(service.Validate(pressPath, "Press", SourceKind.Folder, true));

            var press = new RollTicketSourceInfo("Press", pressPath, SourceKind.LocalPress, true);
            Assert.True(service.Add(press));
            Assert.True(service.HasLocalPress);
            // The name check ignores case, so "PRESS" collides with "Press"; the same path under
            // another name is refused too.
            Assert.False(service.CanAdd(archivePath, "PRESS", SourceKind.Folder, false));
            Assert.False(service.CanAdd(pressPath, "Archive", SourceKind.Folder, false));
            // Only one local press may exist, even on a different path.
            Assert.False(service.Add(new RollTicketSourceInfo("Second press", archivePath, SourceKind.LocalPress, true)));

            var renamed = new RollTicketSourceInfo("Main press", pressPath, SourceKind.LocalPress, true);
            // An edit is reported as Removed for the old entry and Added for the new one;
            // repeating it fails because the old entry is gone.
            Assert.True(service.Edit(press, renamed));
            Assert.False(service.Edit(press, renamed));
            Assert.True(service.Add(new RollTicketSourceInfo("Archive", archivePath, SourceKind.Folder, false)));
            Assert.Equal(new[] { "Press", "Main press", "Archive" }, added.Select(i => i.Name));
            Assert.Equal(new[] { press }, removed);

            // The next start reads them from the configuration folder.
            ServiceExtensions.Services.Uninitialize();
            // The new service instance reads the sources back in the order they were added.
            service = Start();
            IRollTicketSourceInfo[] stored = service.GetAllSourceInfos();
            Assert.Equal(new[] { "Main press", "Archive" }, stored.Select(i => i.Name));
            Assert.True(stored[0].IsLocalPress && stored[0].IsPress);
            Assert.Equal(archivePath, stored[1].UNCPath);
            Assert.False(stored[1].IsPress);

            removed.Clear();
            // The restarted service is a new instance, so the handler has to be attached again.
            service.Removed += removed.Add;
            // Removal matches by value: a freshly built equal entry removes the stored one, and
            // the event carries the stored instance.
            service.Remove(new RollTicketSourceInfo("Main press", pressPath, SourceKind.LocalPress, true));
            Assert.Equal(new[] { stored[0] }, removed);
            Assert.False(service.HasLocalPress);
        }
    }
}
