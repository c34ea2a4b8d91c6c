/*
 * Drives the waste removal detection service through the registry with one DetectWaste call per
 * block of lines. Each call passes a position, a second value between 0 and 1, a brightness
 * histogram and the number of lines that count. While disabled the service raises no start or stop
 * events, yet it still reports every level to the threshold-measurement listeners. Once it is
 * enabled, a bright block makes the reference bright enough and a dark block starts the waste. A
 * later bright block ends the waste only when its second argument is high enough.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brilato.Core.Services;
using Brilato.Core.SystemSettings;
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using TubeScan.Tests.Helpers;
using Xunit;

namespace TubeScan.Tests.Services
{
    public class WasteRemovalDetectionTests : IDisposable
    {
        /// <summary>
        /// Lines per repeat, and also the count passed to DetectWaste, so the 20 extra entries of
        /// each histogram lie past it.
        /// </summary>
        private const int RepeatLines = 100;

        public WasteRemovalDetectionTests()
        {
            ServiceExtensions.Services.Uninitialize();
        }

        public void Dispose()
        {
            ServiceExtensions.Services.Uninitialize();
        }

        /// <summary>
        /// Two repeats of lines at the given brightness, and lines beyond them that don't count.
        /// </summary>
        private static int[] Histogram(int level)
        {
            // Worked number: Histogram(10) is 100 entries of 10 followed by 20 entries of 245.
            return Enumerable.Repeat(level, RepeatLines).Concat(Enumerable.Repeat(255 - level, 20)).ToArray();
        }

        /// <summary>
        /// A rewinder with its waste rewinder on: a dark block starts the waste, a bright block
        /// ends it once it matches the reference again; the settings window sees every level.
        /// </summary>
        [Fact]
        public void WasteStartsOnADarkBlockAndStopsWhenTheWebIsBackAndRegistered()
        {
            var settings = new MemorySettingsService();
            settings.Add(new WasteRemovalDetectionSettings { WasteOffsetRepeats = 3 });
            settings.Add(new FlashOffDetectionSettings { BlackThreshold = 50, MeasureThreshold = true });
            new WasteRemovalDetection();
            Assert.True(ServiceExtensions.Services.Initialize());
            var detection = (IWasteRemovalDetection)ServiceExtensions.Services[ServiceType.WasteRemoval];

            var events = new List<string>();
            var levels = new List<int>();
            detection.OnWasteStart += (offset, lines) => events.Add($"start {offset} {lines}");
            detection.OnWasteStop += lines => events.Add($"stop {lines}");
            detection.OnWasteThresholdMeasurement += levels.Add;

            // Detection is still disabled, so no event is raised, but level 10 is still reported
            // and becomes the first entry of levels.
            detection.DetectWaste(1000, 0, Histogram(10), RepeatLines);
            Assert.Empty(events);

            detection.Enabled = true;
            detection.DetectWaste(2000, 1, Histogram(200), RepeatLines);
            Assert.True(detection.IsReferenceBrightEnough);
            // The dark block at 3000 starts the waste. Its event carries 3, the WasteOffsetRepeats
            // setting, and the position 3000, and the reference no longer counts as bright enough.
            detection.DetectWaste(3000, 0, Histogram(10), RepeatLines);
            Assert.True(detection.InWaste);
            Assert.False(detection.IsReferenceBrightEnough);
            // A bright block with the second argument at 0.5 leaves the waste running; the next
            // one, at 0.9, ends it, and the stop event carries 5000.
            detection.DetectWaste(4000, 0.5, Histogram(200), RepeatLines);
            Assert.True(detection.InWaste);
            detection.DetectWaste(5000, 0.9, Histogram(200), RepeatLines);

            Assert.False(detection.InWaste);
            Assert.Equal(new[] { "start 3 3000", "stop 5000" }, events);
            // One level per call, five in all, including the call made while disabled.
            Assert.Equal(new[] { 10, 200, 10, 200, 200 }, levels);
            // A null histogram is rejected with ArgumentNullException, even with detection
            // enabled.
            Assert.Throws<ArgumentNullException>(() => detection.DetectWaste(6000, 1, null, RepeatLines));
        }
    }
}
