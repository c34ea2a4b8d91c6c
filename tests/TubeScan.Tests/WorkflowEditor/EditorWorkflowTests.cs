/*
 * Works on the workflow of a DefectsData object the way the editor does: merging waste zones,
 * toggling lanes and the defects of an ignore zone, computing net counters, picking the editor
 * mode by licence and running async code synchronously. Each test builds its own data, so only
 * shared services such as the licence one carry over.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Brilato.Core.SystemSettings.QLink;
using Brilato.Core.Threading;
using Brilato.Licensing;
using JalbeNix.ServiceRegistry;
using TubeContracts.Configuration;
using TubeSystem;
using TubeSystem.Objects;
using TubeSystem.Workflow.NetCounters;
using Xunit;

namespace TubeScan.Tests.WorkflowEditor
{
    /// <summary>
    /// What the workflow editor (006) does to a roll's workflow and counts from it.
    /// </summary>
    [Collection("nqDirectory")]
    public class EditorWorkflowTests
    {
        [Fact]
        public void ADraggedWasteZoneMergesWithTheZonesOfItsLanesItOverlapsOnly()
        {
            var data = new DefectsData();
            var workflow = data.Workflow;
            // A lane zone from 10 to 20 on lanes 1 to 2, a lane zone from 15 to 30 on lane 3 and a
            // web zone from 0 to 12.
            workflow.AddUserWasteZone(false, 10, 20, 1, 2, false);
            workflow.AddUserWasteZone(false, 15, 30, 3, 3, false);
            workflow.AddUserWasteZone(true, 0, 12, 0, 0, false);

            // As the editor handles UserWasteZoneDefined with union allowed.
            List<nqWasteStartStop> union = workflow.CheckWasteZoneUnion(false, 18, 25, 1, 2);
            double start = 18, stop = 25;
            // Widens 18–25 to 10–25 by taking the smallest start and the largest stop of the
            // returned zones.
            DefectWorkflowData.UnionWasteZone(ref start, ref stop, union);
            // The returned zone is replaced by the merged one, so the count stays at 3.
            workflow.ReplaceUserWasteZones(false, start, stop, union, 1, 2, false);

            Assert.Single(union);
            var merged = workflow.UserWasteZoneCollection.Single(z => !z.IsWebZone && z.LaneStart == 1);
            Assert.Equal((10d, 25d, 2), (merged.Start, merged.Stop, merged.LaneStop));
            Assert.Equal(3, workflow.UserWasteZoneCollection.Count);
            // A range that overlaps no zone gives null, not an empty list.
            Assert.Null(workflow.CheckWasteZoneUnion(false, 40, 50, 1, 2));
        }

        [Fact]
        public void TogglingFlipsTheSelectedLanesAndAcceptsThenRejectsTheDefectsOfTheIgnoreZone()
        {
            var data = new DefectsData();
            data.AddLaneDefect(0, 5);
            data.AddLaneDefect(0, 9);
            // Lane 2 starts disabled and lane 1 enabled, and both are selected before the toggle.
            data.Workflow.DisableLanes(new[] { 2 });
            data.Workflow.SelectLane(1);
            data.Workflow.SelectLane(2);

            data.Workflow.ToggleSelectedLanes();
            Assert.True(data.Workflow.UserLaneState[1].HasFlag(nqLaneState.lsUserDisabled));
            Assert.False(data.Workflow.UserLaneState[2].HasFlag(nqLaneState.lsUserDisabled));

            // Without an ignore zone there is nothing to toggle, and false is returned.
            Assert.False(data.Workflow.ToggleDefectsInIgnoreZone());
            // The ignore zone from 4 to 6 on lane 0 covers only the defect at 5.
            data.Workflow.AddUserIgnoreZone(4, 6, 0, 0, true);
            // The first toggle moves the defect at 5 from Defects into AcceptedDefects and leaves
            // the one at 9.
            Assert.True(data.Workflow.ToggleDefectsInIgnoreZone());
            Assert.Equal(new[] { 9d }, data.Defects[0].Select(d => d.DefectPosition));
            Assert.Equal(new[] { 5d }, data.Workflow.AcceptedDefects[0].Select(d => d.DefectPosition));
            // The second toggle brings it back, so both defects are in Defects again.
            Assert.True(data.Workflow.ToggleDefectsInIgnoreZone());
            Assert.Equal(2, data.Defects[0].Count);
        }

        [Fact]
        public void NetCountersWeighTheLabelsWasteZonesLoseAgainstThoseAcceptedDefectsWin()
        {
            var data = new DefectsData();
            data.AddLaneDefect(0, 3);
            data.AddLaneDefect(0, 3);
            data.AddLaneDefect(1, 4);
            // The lane-1 defect at 8 is toggled accepted; it is the one accepted defect counted
            // below.
            data.AddLaneDefect(1, 8).Toggle(true);
            data.Workflow.AddUserWasteZone(true, 2, 5, 0, 0, false);
            data.Workflow.DisableLanes(new[] { 1 });
            var counters = new WebNetCountersSupport();

            counters.calculateNetCounters(data, 2);

            // Only bit 0 is set, since lane 1 is disabled.
            Assert.Equal(1u, counters.ActiveLanesState);
            Assert.True(counters.HasLaneInformations);
            // Three defects are not accepted: the two at 3 and the one at 4.
            Assert.Equal(3, counters.NotAcceptedTotalDefectsCount);
            Assert.Equal(8, counters.ZonesSpaceInLabels);
            Assert.Equal(6, counters.LostLabelsInUserWasteZones);
            Assert.Equal(1, counters.WonLabelsByAcceptedErrorCount);
            // Matches the one label won minus the six lost: 1 − 6 = −5.
            Assert.Equal(-5, counters.TotalDifference);
        }

        [Fact]
        public void WithoutTheEditorLicenceTheEditorOnlyOpensItsSettings()
        {
            new LicenseService();

            // With only a LicenseService created and no editor licence, the configuration opens
            // the editor in Config mode.
            Assert.Equal(WorkflowEditorMode.Config, new QLinkEditorConfiguration(true).ViewerMode);
        }

        [Fact]
        public void RunSyncRunsTheContinuationsOnTheCallingThreadAndThrowsWhatTheTaskThrows()
        {
            int caller = Thread.CurrentThread.ManagedThreadId;
            int continuation = -1;

            // The code after Task.Delay must run on the calling thread, so RunSync runs the
            // continuations there and not on a pool thread.
            AsyncHelpers.RunSync(async () =>
            {
                await Task.Delay(10);
                continuation = Thread.CurrentThread.ManagedThreadId;
            });

            Assert.Equal(caller, continuation);
            // The exception thrown after the yield comes back wrapped in an AggregateException,
            // with the original as its inner exception.
            var error = Assert.Throws<AggregateException>(() => AsyncHelpers.RunSync(async () =>
            {
                await Task.Yield();
                throw new InvalidOperationException("lost");
            }));
            Assert.IsType<InvalidOperationException>(error.InnerException);
        }
    }
}
