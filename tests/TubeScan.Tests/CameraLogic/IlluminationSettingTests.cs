/*
 * Checks the flash timing limits the controller offers and how an illumination setting clamps a
 * flash duration and rounds it to whole controller steps. Microsecond values go through the
 * `FromMicrons`/`ToMicrons` extensions into `TimeSpan` ticks and back, so the same conversions sit
 * under all of these assertions.
 */
using System;
using Brilato.Core;
using Brilato.Core.Illumination;
using Brilato.Core.InspectionConfig;
using JalbeNix.Controller.Timing;
using JalbeNix.ServiceRegistry.ServiceContracts;
using Xunit;

namespace TubeScan.Tests.CameraLogic
{
    /// <summary>
    /// The flash settings of the lights and the flash durations the controller can give.
    /// </summary>
    public class IlluminationSettingTests
    {
        [Fact]
        public void TheControllerGivesFlashesInStepsOfFourFpgaUnits()
        {
            var limits = IlluminationTimingsCalculator.Instance;
            // Every duration the controller gives is a whole number of 3.2 µs steps. The minimum
            // is one step, and the maximum of 201.6 µs is 63 steps (63 × 3.2).
            Assert.Equal(3.2, limits.FlashDurationIncrementInMicrons, 6);
            Assert.Equal(3.2, limits.MinDuration.ToMicrons(), 6);
            Assert.Equal(201.6, limits.MaxDuration.ToMicrons(), 6);
        }

        [Fact]
        public void MicrosecondsRoundToWholeTicksAndWholeMicroseconds()
        {
            // A `TimeSpan` tick is 100 ns, so 10.2 µs is exactly 102 ticks.
            Assert.Equal(TimeSpan.FromTicks(102), 10.2.FromMicrons());
            // 24.5 ending at 24 pins down that an exact half rounds to the even whole and not up.
            Assert.Equal(24, 24.5.FromMicrons().ToRoundedMicrons());
            Assert.Equal(10.2, TimeSpan.FromTicks(102).ToMicrons(), 6);
        }

        [Fact]
        public void AFlashStaysWithinItsLightsLimitAndTheSideNamesItsFile()
        {
            // The light's own maximum of 50 µs lies below the controller's 201.6 µs. The 80 µs set
            // on the next line must therefore end at the light's limit.
            var ev = new nqIlluminationSetting(SettingsType.EVIlluminationSettings) { UVLightMaxDuration = 50.0.FromMicrons() };
            ev.UVLightFlashDuration = 80.0.FromMicrons();

            Assert.Equal(50, ev.UVLightFlashDuration.ToRoundedMicrons());
            Assert.Equal("EVIlluminationSettings", ev.Name);
            // `Type` is an array holding only the one settings type given to the constructor,
            // while `Name` is that type's name.
            Assert.Equal(new[] { SettingsType.EVIlluminationSettings }, ev.Type);
            Assert.Equal(nqConst.MinimumFlashDuration, ev.GetValidInputDurations(2));
        }

        [Fact]
        public void TheNearestFlashIsAWholeStepWithinTheControllersLimits()
        {
            var lights = new nqIlluminationSetting();
            // 20 µs is 6.25 steps of 3.2 µs, so the nearest whole step is 6 × 3.2 = 19.2.
            Assert.Equal(19.2, lights.GetNearestFlashDuration(20).ToMicrons(), 6);
            // Requests beyond the range are clamped: 500 becomes the 201.6 maximum and 0 becomes
            // the 3.2 minimum, never zero.
            Assert.Equal(201.6, lights.GetNearestFlashDuration(500).ToMicrons(), 6);
            Assert.Equal(3.2, lights.GetNearestFlashDuration(0).ToMicrons(), 6);
        }
    }
}
