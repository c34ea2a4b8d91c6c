/*
 * Checks how LaneDividerMap places the dividers of the reference image from GD.Settings.Lanes and
 * the window scale, keeps accurate positions until they are invalidated, and rebuilds the stored
 * position list. The constructor sets up two lanes, a right boundary in Lanes[20] and a short list
 * of three 7s. Dispose restores GD.Settings and clears the registry.
 */
using System;
using System.Linq;
using Brilato.Core;
using Brilato.Core.SystemSettings;
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using TubeScan.Tests.Helpers;
using Xunit;
using TS = global::TubeScan;

namespace TubeScan.Tests.TubeScan
{
    /// <summary>
    /// The lane dividers on the reference image, placed from the main window's lanes (2 lanes at
    /// 100 and 300, right boundary 500, drawn at half size).
    /// </summary>
    [Collection("nqDirectory")]
    public class LaneDividerMapTests : IDisposable
    {
        private readonly nqUserSettings m_PreviousSettings = GD.Settings;
        private readonly TS.LaneDividerMap m_Map;

        public LaneDividerMapTests()
        {
            ServiceExtensions.Services.Uninitialize();
            // The map takes the number of lanes from this registered RollSettings.
            new MemorySettingsService().Add(new RollSettings { NumberOfLanes = 2 });
            GD.Settings = new nqUserSettings { UserControlWindowScaleWidth = 0.5f };
            GD.Settings.Lanes[0].left_pos = 100;
            GD.Settings.Lanes[1].left_pos = 300;
            GD.Settings.Lanes[20].left_pos = 500;
            // Three entries, fewer than the 21 the map rebuilds, so a rebuild can be seen.
            GD.Settings.LaneDividerPositionsOnReferenceImage.AddRange(new double[] { 7, 7, 7 });
            m_Map = new TS.LaneDividerMap();
        }

        public void Dispose()
        {
            GD.Settings = m_PreviousSettings;
            ServiceExtensions.Services.Uninitialize();
        }

        private static double[] Positions => GD.Settings.LaneDividerPositionsOnReferenceImage.ToArray();

        [Fact]
        public void AShortListIsRebuiltAndUnsetDividersArePlacedFromTheLanesAndTheRightBoundary()
        {
            m_Map.Initialize();

            // Each position is a left_pos divided by the 0.5 scale: 100 gives 200, 300 gives 600
            // and the boundary 500 gives 1000. The remaining 18 slots are 0.
            Assert.Equal(new double[] { 200, 600, 1000 }.Concat(Enumerable.Repeat(0.0, 18)), Positions);
        }

        [Fact]
        public void AnAccuratePositionSurvivesUpdatesUntilInvalidated()
        {
            m_Map.Initialize();
            m_Map.SetAccuratePosition(1, 612.5);
            m_Map.Update();
            Assert.Equal(612.5, m_Map.GetAccuratePosition(1));

            m_Map.Invalidate();
            // Invalidate drops the accurate 612.5, so the placed value 600 comes back.
            Assert.Equal(600, m_Map.GetAccuratePosition(1));
        }

        [Fact]
        public void BeforeTheWindowIsMeasuredNothingIsPlacedButAnAccessRebuildsTheList()
        {
            // A scale of 1 stands for a window not yet measured. Initialize leaves the three 7s,
            // but GetAccuratePosition still rebuilds the list to 21 zeros and returns 0.
            GD.Settings.UserControlWindowScaleWidth = 1f;
            m_Map.Initialize();
            Assert.Equal(new double[] { 7, 7, 7 }, Positions);

            Assert.Equal(0, m_Map.GetAccuratePosition(2));
            Assert.Equal(Enumerable.Repeat(0.0, 21), Positions);
        }
    }
}
