/*
 * Round-trips the traversing camera's stepper motor settings by saving them to a temporary folder,
 * clearing the globals and reloading them, then reads them back through nqIStepperMotorParameters.
 * Each test starts and ends with fresh GD settings and a cleared deserializer type map, so no
 * state in GD carries from one test to the next. The shared xUnit collection stops these tests
 * from running in parallel with others that use the same globals and directories.
 */
using System;
using Brilato.Core;
using TubeHardware.StepperMotor.Parameters;
using TubeScan.Tests.Helpers;
using TubeStorage.Xml;
using TubeSystem;
using Xunit;

namespace TubeScan.Tests.Settings
{
    /// <summary>
    /// The main window hands the traversing camera's stepper motor settings of the system settings
    /// to the camera thread as its motor parameters, which it sends to the motor's driver.
    /// </summary>
    [Collection("nqDirectory")]
    public class StepperMotorSettingsTests : IDisposable
    {
        private readonly TempFolder m_Folder = new TempFolder();

        public StepperMotorSettingsTests()
        {
            ResetGD();
        }

        public void Dispose()
        {
            ResetGD();
            m_Folder.Dispose();
        }

        private static void ResetGD()
        {
            GD.Settings = new nqUserSettings();
            GD.SystemSettings = new nqSystemSettings();
            // The static typeMap is reset together with the settings objects, so every test begins
            // from the same deserializer state.
            CustomXmlDeserializer.typeMap = null;
        }

        [Fact]
        public void TheSavedSystemSettingsGiveTheMotorAndStallParameters()
        {
            var motor = GD.SystemSettings.TraversingCameraConfiguration.StepperMotor;
            motor.TraverseResolution_mm = 0.05;
            motor.MaxPositionX = 20000;
            motor.MotorParameters.Irun_Forward = 9;
            motor.MotorParameters.Ihold_Reverse = 3;
            motor.StallParameters.AbsThr_Reverse = 7;
            motor.StallParameters.Vmax_Forward = 12;
            GD.SaveAllSettings(m_Folder.Path, nqDirectory.noJob_subdir);
            // Clearing GD here means the values checked below can only come from the files that
            // SaveAllSettings wrote.
            ResetGD();

            GD.ReInitFromDirectory(m_Folder.Path, nqDirectory.noJob_subdir, true, false, 0, false);

            // The cast shows that the stored settings object itself implements the motor parameter
            // interface.
            var parameters = (nqIStepperMotorParameters)GD.SystemSettings.TraversingCameraConfiguration.StepperMotor;
            Assert.Equal(0.05, parameters.TraverseResolution_mm);
            Assert.Equal(20000, parameters.MaxPositionX);
            Assert.Equal(9, parameters.MotorParameters.Irun_Forward);
            Assert.Equal(3, parameters.MotorParameters.Ihold_Reverse);
            Assert.Equal(7, parameters.StallParameters.AbsThr_Reverse);
            Assert.Equal(12, parameters.StallParameters.Vmax_Forward);
            // Irun_Forward was set only on MotorParameters, so the stall group still holds 0 and
            // the two groups stay separate after the reload.
            Assert.Equal(0, parameters.StallParameters.Irun_Forward);
        }
    }
}
