/*
 * Tests rules of nqUserSettings that other code relies on. These are how the production's repeat
 * configuration is built from the lanes and repeat height, how RefreshCameraSequence reorders the
 * camera serial numbers, how RemoveObsoleteSettings grows an older lane array to 21, and when
 * image stabilization switches to its dynamic column. Tests that replace GD.Settings put the
 * previous object back in a finally block, and the service registry is reset around each test.
 */
using System;
using System.Collections.Generic;
using Brilato.Core;
using Brilato.Core.SystemSettings;
using JalbeNix.ServiceRegistry;
using TubeContracts.Structs;
using TubeScan.Tests.Helpers;
using Xunit;

namespace TubeScan.Tests.Settings
{
    /// <summary>
    /// The rules of the job's settings (GD.Settings) that the main window relies on: the camera
    /// order across the web, the 21 lanes and the traversing camera's registration columns.
    /// </summary>
    [Collection("nqDirectory")]
    public class UserSettingsTests : IDisposable
    {
        public UserSettingsTests()
        {
            ServiceExtensions.Services.Uninitialize();
        }

        public void Dispose()
        {
            ServiceExtensions.Services.Uninitialize();
        }

        [Fact]
        public void TheRollInProductionTakesTheRepeatAndTheLanesOfTheSettings()
        {
            nqUserSettings saved = GD.Settings;
            try
            {
                var lanes = new LANEstruc[21];
                lanes[0] = new LANEstruc { left_pos = 10, width = 40, enabled = true };
                lanes[1] = new LANEstruc { left_pos = 50, width = 40, enabled = true };
                // Lanes 2 to 20 keep the struct defaults, disabled with zero width, and all sit at
                // 90, the right edge of lane 1 (50 + 40).
                for (int i = 2; i < lanes.Length; i++)
                {
                    lanes[i].left_pos = 90;
                }
                GD.Settings = new nqUserSettings { PhysicalRepeatHeight_mm = 300, UserControlWindowScaleWidth = 0.5f, Lanes = lanes };

                GD.Production.UpdateRepeatConfig();

                var config = GD.Production.CurrentRollTicket.RepeatConfig;
                // Lane positions are in window pixels. At a window scale of 0.5, one pixel spans
                // twice the camera resolution, so a position of 50 becomes 50 ×
                // CameraResolution_mm / 0.5 mm.
                double mmPerWindowPixel = GD.Settings.CameraResolution_mm / 0.5;
                Assert.Equal(300, config.RepeatHeight);
                // Only the two enabled lanes are counted.
                Assert.Equal(2, config.LaneCount);
                Assert.Equal(50 * mmPerWindowPixel, config.Lanes[1].Left, 6);
                // The web spans 80 window pixels, from lane 0's left edge at 10 to lane 1's right
                // edge at 90.
                Assert.Equal(80 * mmPerWindowPixel, config.WebWidth, 6);
            }
            finally
            {
                GD.Settings = saved;
            }
        }

        [Fact]
        public void RefreshingTheCameraSequenceReversesTheStripeCamerasAndTellsEachSwap()
        {
            var hardware = new HardwareSettings { NumberOfStripeCamerasExpected = 3, CameraSerialNumbers = new[] { "A", "B", "C" } };
            new MemorySettingsService().Add(hardware);
            var settings = new nqUserSettings();
            var swaps = new List<Tuple<int, int>>();
            settings.CameraIDsSwappedEvent += (first, second) => swaps.Add(Tuple.Create(first, second));

            settings.RefreshCameraSequence();

            // The three serial numbers are reversed inside the hardware settings. Only the outer
            // pair swaps, so exactly one event (0, 2) is raised and camera B stays in the middle.
            Assert.Equal(new[] { "C", "B", "A" }, hardware.CameraSerialNumbers);
            Assert.Equal(new[] { Tuple.Create(0, 2) }, swaps);
        }

        [Fact]
        public void LanesOfAnOlderFileAreMadeTwentyOneStandingOnTheRightBoundary()
        {
            var settings = new nqUserSettings
            {
                Lanes = new[] { new LANEstruc { left_pos = 100, width = 400, enabled = true }, new LANEstruc { left_pos = 500 } }
            };

            settings.RemoveObsoleteSettings();

            // The older file holds one real lane followed by an entry whose left_pos marks the
            // right edge. Lane 0 keeps its place and its enabled flag, and that 500 becomes the
            // right boundary.
            Assert.Equal(21, settings.Lanes.Length);
            Assert.Equal(100, settings.LeftLaneBoundary);
            Assert.Equal(500, settings.RightLaneBoundary);
            Assert.True(settings.Lanes[0].enabled);
        }

        [Fact]
        public void TheRegistrationColumnsAreFoundAnewOnlyWhileThatIsAllowed()
        {
            var stabilization = new nqSystemSettingTraversingCamera.nqCameraImage.nqImageStabilization { FirstColumn = 40, FirstDynamicColumn = 300 };
            Assert.Equal(40, stabilization.FirstColumn);

            stabilization.AllowDynamicCalculationOfYRegistrationZone = true;
            // After the flag is set, the getter returns FirstDynamicColumn instead of the
            // FirstColumn value that was set.
            Assert.Equal(300, stabilization.FirstColumn);
        }
    }
}
