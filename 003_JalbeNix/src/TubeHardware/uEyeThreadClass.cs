/*
 * Drives a set of stripe cameras and one traversing camera: it finds and initializes them, runs
 * one acquisition thread for the stripe cameras and one for the traversing camera, and passes each
 * captured frame to abstract handlers that derived classes implement. VISION chooses between two
 * paths: the camera service reached through StripeCameraControl, or a direct path that drives each
 * nqEye in m_uEyes and checks driver return codes itself. Callers move a thread between Pausing,
 * Running, DesiredPulsing and Stopped by writing a volatile desired state and then waiting until
 * the thread reports that state as its current one. Calls are meant to run in the order
 * InitCameras, StartCameraThread, any state changes, then StopCameraThread, which stops both
 * threads and releases the cameras. Alongside this it writes the encoder-based image distance, the
 * stabilization offset, special-mode bits and flash timings to the FPGA over I2C.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using AuxiliaryFunctions.UI;
using NLog;
using JalbeNix.CameraLogic;
using JalbeNix.CameraLogic.CameraControl;
using JalbeNix.CameraLogic.I2c;
using JalbeNix.CameraLogic.Illumination;
using JalbeNix.ServiceRegistry;
using JalbeNix.Vision;
using JalbeNix.Vision.Contracts;
using JalbeNix.Vision.Data;
using JalbeNix.Vision.Enums;
using JalbeNix.Vision.Extensions;
using TubeContracts.Configuration;
using TubeContracts.Enums;
using TubeContracts.Hardware;
using TubeHardware;
using TubeHardware.StepperMotor.Parameters;
using TubeLog;
using TubeResources;
using TubeSystem;
using ICameraSettings = TubeContracts.Hardware.ICameraSettings;

namespace TubeHardware
{
    /// <summary>
    /// Provides a unified access to the camera threads
    /// </summary>
    /// This enables a Simulation of a camera thread
    public abstract partial class uEyeThreadClass : IuEyeThreadClass
    {
        private static Logger log = LogManager.GetCurrentClassLogger();

        private ICameraSettings cameraSettings;

        /// <summary>
        /// Handler signature of TraversingCameraNewImageEvent: an image index and a registration Y
        /// value. Handlers are stored in the protected _TraversingCameraNewImageEvent field, so a
        /// subclass can invoke them.
        /// </summary>
        public delegate void NewTraversingCameraImageEventHandler(int newTraversingCameraImageIndex, int registrationY);

        public delegate void ShowMessageEventHandler(string message);

        /// <summary>
        /// Backing delegate of TraversingCameraNewImageEvent. It is protected because an event can
        /// only be raised inside the class that declares it, and subclasses need to raise this one
        /// directly.
        /// </summary>
        protected NewTraversingCameraImageEventHandler _TraversingCameraNewImageEvent;

        public event NewTraversingCameraImageEventHandler TraversingCameraNewImageEvent
        {
            // Synchronized accessors take a lock on the instance, so two threads that subscribe or
            // unsubscribe at the same time cannot lose a handler while the delegates are combined.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { _TraversingCameraNewImageEvent += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { _TraversingCameraNewImageEvent -= value; }
        }

        /// <summary>
        /// Handler type of NotifyMachineZeroSpeed. doEventMachineStopped raises that event each
        /// time a stripe camera wait times out.
        /// </summary>
        public delegate void DelegateMachineZeroSpeed();

        public event DelegateMachineZeroSpeed NotifyMachineZeroSpeed;

        /// <summary>
        /// Raised by SendSpecialModes after each write of the special-mode word, but only when a
        /// traversing camera exists.
        /// </summary>
        public event NotifyUpdateSpecialModesHandler NotifyUpdateSpecialModes;

        /// <summary>
        /// Raised by SendDistanceBetweenImages_FullEncoderPulses with the mode, the hardware pulse
        /// value and the reset option, before any offset reset it causes.
        /// </summary>
        public event NotifyUpdateDistanceBetweenImagesHandler NotifyUpdateDistanceBetweenImages;

        /// <summary>
        /// Raised by SendTriggerOffset_FullEncoderPulses with the mode and the 16-bit pulse value
        /// that was just stored.
        /// </summary>
        public event NotifyUpdateTriggerOffsetHandler NotifyUpdateTriggerOffset;

        /// <summary>
        /// FPGA type stored by InitCameras. It makes UpdateIllumination choose the per-device 5M570
        /// flash path or the single-byte 5M240 path, and it is passed on to every camera's
        /// SetIllumination.
        /// </summary>
        private bool isFpga5M570;

        //--------------------------------------------------------------------

        public bool LocateLedsLive { get; set; } = true;
        /// <summary>
        /// Only read while LocateLedsLive is false: then it sets special-mode bit 2 in place of bit
        /// 1. While LocateLedsLive is true it has no effect.
        /// </summary>
        public bool LocateLedsInCalibrationMode;

        private const double FpgaFlashTimingFactor = 1.25; // Timing factor in microsecond

        private const string traversingCameraSyncLedOutOfFieldOfViewMessageFormat = "uEyeThread.ReadTraversingCameraSyncLedsState: At least one traversing camera sync LED is out of field of view. syncLed3YAbsolute = {0}; syncLed2YAbsolute = {1}; syncLed1YAbsolute = {2}; syncLed0YAbsolute = {3}; cameraStripeHeight = {4}.";

        /// <summary>
        /// Sets the stabilization offset for the traversing camera at startup.
        /// </summary>
        /// <param name="aTriggerOffset_mm">Stabilization offset in millimeters</param>
        /// <param name="aDistanceBetweenImages_mm">Distance between (half) image triggers</param>
        /// <param name="aIsHardwareFullResolutionMode">true for full resolution imaging at OTS head; false for standard resolution imaging at OTS head</param>
        /// <param name="aEncoderResolution_mm">Encoder resolution in mm</param>
        public void SetTriggerOffset_mm(double aTriggerOffset_mm, double aDistanceBetweenImages_mm, bool aIsHardwareFullResolutionMode, double aEncoderResolution_mm,
            double aCorrectionFactor)
        {
            // Normalizes the offset into the range [0, distance). Example with distance 10 mm: -3
            // becomes 7, 25 becomes 5, and 10 becomes 0.
            double ldTriggerOffset_mm = aTriggerOffset_mm;
            // set trigger offset value in allowed physical range  
            while (ldTriggerOffset_mm < 0)
            {
                // The distance must be positive. With zero or a negative distance, one of these
                // two loops never ends for any input.
                ldTriggerOffset_mm += aDistanceBetweenImages_mm;
            }

            while (ldTriggerOffset_mm >= aDistanceBetweenImages_mm)
            {
                ldTriggerOffset_mm -= aDistanceBetweenImages_mm;
            }

            // The normalized millimetre value is kept even when the write below is suppressed.
            // ChangeTriggerOffset_mm adds its deltas to this value and GetTriggerOffset_mm reports
            // it.
            triggerOffset_mm = ldTriggerOffset_mm;

            // Converts millimetres to full encoder pulses and truncates. Example: 7 mm with a
            // resolution of 0.1 mm and a correction of 1.0 gives 70 pulses. A correction factor of
            // 0 would divide by zero.
            int triggerOffset_FullEncoderImpulses = (int)(triggerOffset_mm / aEncoderResolution_mm / aCorrectionFactor);

            // Goes through the gate that SendTriggerOffsetFromDebug can close, so a debug offset
            // is not overwritten by the system.
            SendTriggerOffsetFromSystem(triggerOffset_FullEncoderImpulses, aIsHardwareFullResolutionMode);
        }

        /// <summary>
        /// Changes the stabilization offset for the traversing camera (used for tuning during runtime).
        /// </summary>
        /// <param name="aDelta_mm">Stabilization offset change in millimeters</param>
        /// <param name="aDistanceBetweenImages_mm">Distance between (half) image triggers</param>
        /// <param name="aIsHardwareFullResolutionMode">true for full resolution imaging at OTS head; false for standard resolution imaging at OTS head</param>
        /// <param name="aEncoderResolution_mm">Encoder resolution in mm</param>
        public void ChangeTriggerOffset_mm(double aDelta_mm, double aDistanceBetweenImages_mm, bool aIsHardwareFullResolutionMode, double aEncoderResolution_mm)
        {
            // Adds the delta to the last normalized offset and applies the same wrap with a
            // correction factor of 1. Example: 9 mm stored, delta +2, distance 10 gives 11, which
            // wraps to 1 mm.
            SetTriggerOffset_mm(triggerOffset_mm + aDelta_mm, aDistanceBetweenImages_mm, aIsHardwareFullResolutionMode, aEncoderResolution_mm, 1.0);
        }

        /// <summary>
        /// Distance between images in encoder pulses
        /// </summary>
        public ushort CurrentDistanceBetweenImages_EncoderPulses { get; private set; }

        /// <summary>
        /// true for full resolution imaging at OTS head; false for standard resolution imaging at OTS head
        /// </summary>
        public bool IsHardwareFullResolutionMode { get; private set; }

        /// <summary>
        /// Calculates the full value of the distance between (half) image triggers in millimeters.
        /// </summary>
        /// <param name="aEncoderResolution_mm">Encoder resolution</param>
        public double CurrentDistanceBetweenImages_mm(double aEncoderResolution_mm)
        {
            // Reverses the conversion in SendDistanceBetweenImages_FullEncoderPulses by adding
            // back the 2 pulses and, in standard resolution, doubling. Example: stored value 33 in
            // standard mode gives (33 + 2) * 2 = 70 full pulses, which is 7.0 mm at 0.1 mm per
            // pulse.
            var lDistanceBetweenImages_FullEncoderImpulses = IsHardwareFullResolutionMode
                ? CurrentDistanceBetweenImages_EncoderPulses + 2
                : (CurrentDistanceBetweenImages_EncoderPulses + 2)*2;

            return aEncoderResolution_mm*lDistanceBetweenImages_FullEncoderImpulses;
        }

        /// <summary>
        /// Sets the distance that will pass between image triggers.
        /// </summary>
        /// <param name="aDistanceBetweenImages_FullEncoderImpulses">Distance between half image triggers in full encoder pulses</param>
        /// <param name="aIsHardwareFullResolutionMode">true for full resolution imaging at OTS head; false for standard resolution imaging at OTS head</param>
        public void SendDistanceBetweenImages_FullEncoderPulses(int aDistanceBetweenImages_FullEncoderImpulses, bool aIsHardwareFullResolutionMode, ResetTriggerOffsetControl aResetTriggerOffset)
        {
            // The mode is stored first because SendSpecialModes and the pulse conversion below
            // both read IsHardwareFullResolutionMode.
            IsHardwareFullResolutionMode = aIsHardwareFullResolutionMode;
            // A new distance always switches LED locating back to live. This sets special-mode bit
            // 1 in the write that follows.
            LocateLedsLive = true;

            // The special modes are written before the distance, so the FPGA already has the new
            // resolution bit when the distance arrives.
            SendSpecialModes(IsHardwareFullResolutionMode);

            //2 x encoder pulses_ must be multiplied on 2 for not isHardwareFullResolutionMode
            int lDistanceBetweenImages_EncoderImpulses = IsHardwareFullResolutionMode
                ? aDistanceBetweenImages_FullEncoderImpulses
                : aDistanceBetweenImages_FullEncoderImpulses >> 1;

            // Example: 70 full pulses in standard resolution are halved to 35 and stored as 33. In
            // full resolution the same input is stored as 68. An odd input loses one pulse when
            // halved in standard mode.
            lDistanceBetweenImages_EncoderImpulses -= 2; // -2 because of hw (Example: -1 == 1_OutPulse)

            // Inputs of 2 or less, or 5 or less in standard mode, all become 1. Read back through
            // CurrentDistanceBetweenImages_mm, this equals 3 or 6 full pulses.
            if (lDistanceBetweenImages_EncoderImpulses <= 0)
                lDistanceBetweenImages_EncoderImpulses = 1;

            // The ushort holds the value in hardware units; CurrentDistanceBetweenImages_mm
            // converts it back to millimetres.
            CurrentDistanceBetweenImages_EncoderPulses = (ushort)lDistanceBetweenImages_EncoderImpulses;

            // The I2C write needs a traversing camera. The stored value and the event below are
            // updated in either case.
            if (TraversingCamera != null)
                I2cGeneric.SendIOExpanderOfCamera4InstructionWithClockSignal(0, CurrentDistanceBetweenImages_EncoderPulses);

            // Copying the event to a local first keeps the null check and the call on the same
            // delegate, even if a handler unsubscribes on another thread in between.
            var lEvent = NotifyUpdateDistanceBetweenImages;
            if (lEvent != null)
                lEvent(IsHardwareFullResolutionMode, CurrentDistanceBetweenImages_EncoderPulses, aResetTriggerOffset);

            // ResetOffset forces the offset to the minimum value. ResetOffsetIfNecessary changes
            // it only when the stored offset is larger than the new distance. Any other value
            // leaves the offset as it is.
            if (aResetTriggerOffset == ResetTriggerOffsetControl.ResetOffset)
            {
                SendTriggerOffset_FullEncoderPulses(0, IsHardwareFullResolutionMode);
            }
            else if (aResetTriggerOffset == ResetTriggerOffsetControl.ResetOffsetIfNecessary)
            {
                // Both sides are in hardware pulses. Passing the full distance as the new offset
                // converts it the same way, so afterwards the offset equals the distance.
                if (CurrentDistanceBetweenImages_EncoderPulses < currentTriggerOffset_EncoderPulses)
                {
                    SendTriggerOffset_FullEncoderPulses(aDistanceBetweenImages_FullEncoderImpulses,
                        IsHardwareFullResolutionMode);
                }
            }
        }

        /// <summary>
        /// Double-checked gate: the cheap read skips the lock in the common disabled case, and the
        /// second read under the lock makes sure a debug call that disabled system writes in the
        /// meantime is respected.
        /// </summary>
        private void SendTriggerOffsetFromSystem(int aTriggerOffset_FullEncoderImpulses, bool aIsHardwareFullResolutionMode)
        {
            if (!DisableSendTriggerOffsetFromSystem)
            {
                lock (lockSendTriggerOffset)
                {
                    if (!DisableSendTriggerOffsetFromSystem)
                    {
                        SendTriggerOffset_FullEncoderPulses(aTriggerOffset_FullEncoderImpulses,
                            aIsHardwareFullResolutionMode);
                    }
                }
            }
        }

        /// <summary>
        /// Sets the flag before taking the lock. A system write that already holds the lock
        /// finishes first, and later system writes see the flag and stop. The debug value is sent
        /// only when system writes are being disabled; a call with false just opens the gate again.
        /// </summary>
        public void SendTriggerOffsetFromDebug(int aTriggerOffset_FullEncoderPulses, bool aDisableFromSystem,
            bool aIsHardwareFullResolutionMode)
        {
            DisableSendTriggerOffsetFromSystem = aDisableFromSystem;
            lock (lockSendTriggerOffset)
            {
                if (aDisableFromSystem)
                {
                    SendTriggerOffset_FullEncoderPulses(aTriggerOffset_FullEncoderPulses,
                        aIsHardwareFullResolutionMode);
                }
            }
        }

        /// <summary>
        /// Set only by SendTriggerOffsetFromDebug. While it is true, offsets that
        /// SetTriggerOffset_mm computes are still stored in triggerOffset_mm but never reach the
        /// hardware.
        /// </summary>
        public bool DisableSendTriggerOffsetFromSystem;

        /// <summary>
        /// Stabilization offset for the traversing camera in encoder pulses.
        /// </summary>
        private ushort currentTriggerOffset_EncoderPulses;

        public ushort CurrentTriggerOffset_EncoderPulses => currentTriggerOffset_EncoderPulses;

        /// <summary>
        /// Calculates the full value of the stabilization offset for the traversing camera in millimeters.
        /// </summary>
        /// <param name="aEncoderResolution_mm">Encoder resolution in mm</param>
        public double CurrentCurrentTriggerOffset_mm(double aEncoderResolution_mm)
        {
            // Same inverse as CurrentDistanceBetweenImages_mm. Example: stored 1 (the clamped
            // minimum) in full resolution gives 3 pulses, which is 0.3 mm at 0.1 mm per pulse.
            var lTriggerOffset_FullEncoderImpulses = IsHardwareFullResolutionMode
                ? currentTriggerOffset_EncoderPulses + 2
                : (currentTriggerOffset_EncoderPulses + 2)*2;

            return aEncoderResolution_mm*lTriggerOffset_FullEncoderImpulses;
        }

        /// <summary>
        /// Serializes the system and debug paths so their offset writes to the FPGA cannot
        /// interleave.
        /// </summary>
        private object lockSendTriggerOffset = new object();

        private DateTime lastSendTriggerOffset = DateTime.Now;

        /// <summary>
        /// Sets the stabilization offset for the traversing camera.
        /// </summary>
        /// <param name="aTriggerOffset_FullEncoderPulses">Stabilization offset in full encoder pulses</param>
        /// <param name="aIsHardwareFullResolutionMode">true for full resolution imaging at OTS head; false for standard resolution imaging at OTS head</param>
        private void SendTriggerOffset_FullEncoderPulses(int aTriggerOffset_FullEncoderPulses, bool aIsHardwareFullResolutionMode)
        {

            // The mode argument is stored here as well, so an offset write also changes the mode
            // that later reads of the class use.
            IsHardwareFullResolutionMode = aIsHardwareFullResolutionMode;

            var lTime = DateTime.Now;
            TimeSpan lDuration = lTime - lastSendTriggerOffset;
            double lDurationMilliseconds = lDuration.TotalMilliseconds;

            //2 x encoder pulses_ must be multiplied on 2 for not isHardwareFullResolutionMode
            int lTriggerOffset_EncoderImpulsesIHM = IsHardwareFullResolutionMode ? aTriggerOffset_FullEncoderPulses : aTriggerOffset_FullEncoderPulses >> 1;
            // Same conversion as for the distance. Example: 70 full pulses in standard resolution
            // become 35, then 33. An input of 0, as sent by ResetOffset, is clamped to 1.
            lTriggerOffset_EncoderImpulsesIHM -= 2; // -2 because of hw

            if (lTriggerOffset_EncoderImpulsesIHM <= 0)
                lTriggerOffset_EncoderImpulsesIHM = 1;

            // This stored value is what ResetOffsetIfNecessary compares against the new distance.
            currentTriggerOffset_EncoderPulses = (ushort)lTriggerOffset_EncoderImpulsesIHM;

            // Each of the three hardware values of this class is written with its own first
            // argument: 0 for the distance, 8192 for this offset and 16384 for the special modes.
            if (TraversingCamera != null)
                I2cGeneric.SendIOExpanderOfCamera4InstructionWithClockSignal(8192, currentTriggerOffset_EncoderPulses);

            lastSendTriggerOffset = lTime;

            // The event reports the stored hardware value, not the full-pulse input.
            var lEvent = NotifyUpdateTriggerOffset;
            if (lEvent != null)
                lEvent(IsHardwareFullResolutionMode, currentTriggerOffset_EncoderPulses);
        }


        /// <summary>
        /// Builds the special-mode word bit by bit. Example: LEDs located live, full resolution and
        /// UV light on, everything else off, gives 1 | 4 | 8 = 13.
        /// </summary>
        protected ushort GetCurrentSpecialModes_5M240(bool isHardwareFullResolutionMode)
        {
            // The light bits come from the strobe camera settings, not from the EagleView
            // settings.
            IIlluminationSettings illuminationSettings = IlluminationSettings.StrobeCameraSettings;

            //1 == traInternalHdLeds 
            ushort lSpecialModes = LocateLedsLive ? (ushort)1 : (ushort)0;

            //2 == traInternalHdTrigHdFromPcb 
            lSpecialModes |= !LocateLedsLive && LocateLedsInCalibrationMode ? (ushort)2 : (ushort)0;

            //4 == is_hardware_full_resolution_mode  
            lSpecialModes |= !isHardwareFullResolutionMode ? (ushort)0 : (ushort)4;

            //8 == UV light enabled
            lSpecialModes |= illuminationSettings.UVLightEnabled ? (ushort)8 : (ushort)0;

            //16 == front light enabled
            lSpecialModes |= illuminationSettings.FrontLightEnabled ? (ushort)16 : (ushort)0;

            //32 == back light 1 enabled
            lSpecialModes |= illuminationSettings.BackLight1Enabled ? (ushort)32 : (ushort)0;

            //64 == use IO sensor for stabilzation
            lSpecialModes |= UseHardwareTriggerForStabilization ? (ushort)64 : (ushort)0;
            return lSpecialModes;
        }

        /// <summary>
        /// True only when both the hardware-signal and the sensor stabilization options are on in
        /// the system settings. It is read again each time the word is built.
        /// </summary>
        public bool UseHardwareTriggerForStabilization => Brilato.Core.GD.SystemSettings.TraversingCameraConfiguration.CameraImage.Stabilization.UseHardwareSignal && Brilato.Core.GD.SystemSettings.TraversingCameraConfiguration.CameraImage.Stabilization.UseSensor;


        public ushort CurrentSpecialModes => currentSpecialModes;

        /// <summary>
        /// Last word sent by SendSpecialModes. It stays unchanged while there is no traversing
        /// camera.
        /// </summary>
        private ushort currentSpecialModes;

        public void SendSpecialModes(bool aIsHardwareFullResolutionMode)
        {
            // Without a traversing camera nothing is updated, not even
            // IsHardwareFullResolutionMode, and no event is raised.
            if (TraversingCamera == null)
                return;

            IsHardwareFullResolutionMode = aIsHardwareFullResolutionMode;
            currentSpecialModes = GetCurrentSpecialModes_5M240(IsHardwareFullResolutionMode);

            // The word is built from the current LocateLeds flags and illumination settings, so
            // callers set those before calling this.
            I2cGeneric.SendIOExpanderOfCamera4InstructionWithClockSignal(16384, currentSpecialModes);

            var lEvent = NotifyUpdateSpecialModes;
            if (lEvent != null)
                lEvent(aIsHardwareFullResolutionMode, CurrentDistanceBetweenImages_EncoderPulses);
        }

        /// <summary>
        /// Stores both LED flags before sending, because GetCurrentSpecialModes_5M240 reads them.
        /// </summary>
        public void SetLedsParams(bool aTraversingCamera_IsHardwareFullResolutionMode, bool aLocateLedsLive, bool aLocateLedsInCalibrationMode)
        {
            LocateLedsLive = aLocateLedsLive;
            LocateLedsInCalibrationMode = aLocateLedsInCalibrationMode;

            SendSpecialModes(aTraversingCamera_IsHardwareFullResolutionMode);
        }

        /// <summary>
        /// Stores the settings and the mode first, because the update path reads the stored
        /// settings and IsHardwareFullResolutionMode.
        /// </summary>
        public void UpdateIllumination(IIlluminationSettings illuminationSettingsDS, IIlluminationSettings illuminationSettingsEV, bool isHardwareFullResolutionMode, bool isFpga5M570, IlluminationDevice device, bool isEagleView)
        {
            AssignIlluminationSettings(illuminationSettingsDS, illuminationSettingsEV, isHardwareFullResolutionMode);
            UpdateIllumination(isFpga5M570, device, isEagleView);
        }

        public void UpdateIllumination(bool isFpga5M570, IlluminationDevice device, bool isEagleView)
        {
            // The special-mode word also holds the light-enable bits, so it is sent again on every
            // illumination change, on both FPGA types.
            SendSpecialModes(IsHardwareFullResolutionMode);

            if (isFpga5M570)
                UpdateIllumination_5M570(device, isEagleView);
            else
                UpdateUVLight_5M240();
        }

        /// <summary>
        /// Updates the GPIO for Camera-Provider access when it is in normal mode (not Strobe)
        /// </summary>
        public void UpdateGpioForCP()
        {
            // In VISION mode m_uEyes is null after initialization, so MasterCamera is null here
            // and the GPIO step is left out.
            if (VISION)
                return;

            //Update Gpio for Camera Provider if Camera_Provider Com Port is chosen 
            if (MasterCamera.PortType == SerialPortType.SerialPort)
                MasterCamera.ConfigureGPIOforI2C();
        }

        /// <summary>
        /// The 5M240 takes one byte for all lights, with the light bits at different positions than
        /// in the special-mode word: UV 0x02, front 0x04, back light 1 0x08. Example: UV and front
        /// light on gives 0x06.
        /// </summary>
        private void UpdateUVLight_5M240()
        {
            IIlluminationSettings illuminationSettings = IlluminationSettings.StrobeCameraSettings;
            byte data2Fpga = illuminationSettings.UVLightEnabled ? (byte)0x02 : (byte)0x00;
            data2Fpga |= illuminationSettings.FrontLightEnabled ? (byte)0x04 : (byte)0x00;
            data2Fpga |= illuminationSettings.BackLight1Enabled ? (byte)0x08 : (byte)0x00;

            II2CGeneric i2CGeneric = I2cGeneric;
            i2CGeneric.RefreshIOSpecialStrobed_5M240(data2Fpga);
        }

        private void UpdateIllumination_5M570(IlluminationDevice device, bool isEagleView)
        {
            // The device information comes from the EagleView or the strobe settings, depending on
            // which camera the flash is for.
            IlluminationDeviceInfo illuminationDeviceInfo = isEagleView
                ? IlluminationSettings.DeviceInfoFromEagleViewCameraSettings(device)
                : IlluminationSettings.DeviceInfoFromStrobeCameraSettings(device);

            if (VISION)
            {
                // A disabled device is sent a zero flash duration rather than being skipped, so
                // its flash is switched off.
                TimeSpan flashDuration = illuminationDeviceInfo.DeviceEnabled ? illuminationDeviceInfo.FlashDuration : TimeSpan.Zero;

                if (isEagleView)
                    StripeCameraControl.Instance.I2c.SendFlashDurationForEagleViewCamera(device, flashDuration);
                else
                    StripeCameraControl.Instance.I2c.SendFlashDurationForStrobeCamera(device, flashDuration);
            }
            else
            {
                // The direct path converts the duration to microseconds here and packs it for the
                // FPGA in SendFlashDurationOverI2C_5M570.
                double flashDurationInMicrons = illuminationDeviceInfo.DeviceEnabled ? Brilato.Core.Illumination.IlluminationTimingsCalculator.Instance.ToMicrons(illuminationDeviceInfo.FlashDuration) : 0;
                SendFlashDurationOverI2C_5M570(device, flashDurationInMicrons, isEagleView);
            }
        }
        
        /// <summary>
        /// Packs a flash duration into one byte and writes it through the master camera's I2C. It
        /// returns the result of that call.
        /// </summary>
        public int SendFlashDurationOverI2C_5M570(IlluminationDevice device, double flashDurationInMicrons, bool isEagleView)
        {
            // Scales microseconds by 1.25 and truncates. Example: 40 µs gives 50.
            uint fpgaTiming = (uint)(flashDurationInMicrons * FpgaFlashTimingFactor);
            byte part = isEagleView ? (byte)0x04 : (byte)0x02;
            // Only bits 2 to 7 of the timing are kept; the lower two bits carry the camera marker
            // set above. Example: 50 & 0xFC = 48, and with the strobe marker 0x02 this gives 0x32.
            // Timings above 255 lose their upper bits.
            part |= (byte)(fpgaTiming & 0x000000FC);

            // Needs a master camera. In VISION mode MasterCamera is null, which is why
            // UpdateIllumination_5M570 sends through StripeCameraControl there instead.
            return MasterCamera.I2C.RefreshIOSpecialStrobed_5M570(device, part);
        }

        /// <summary>
        /// Normalized offset in millimetres, kept within [0, distance) by SetTriggerOffset_mm.
        /// </summary>
        private double triggerOffset_mm;

        public double GetTriggerOffset_mm() => triggerOffset_mm;

        public virtual void StartLedSynchronistaionCalibration()
        {
        }

        /// <summary>
        /// The MasterCamera, or NULL if no camera is taking the stripes (Master role)
        /// </summary>
        public InqEye MasterCamera => (m_uEyes == null) ? null : m_uEyes[0];

        /// <summary>
        /// All stripe cameras, or NULL if no camera is taking the stripes (Slave roles)
        /// </summary>
        public nqEye[] StripeCameras => m_uEyes;

        /// <summary>
        /// With the camera service, the answer comes from the configuration path. Otherwise every
        /// stripe camera must report an angled configuration, and no cameras at all means false.
        /// </summary>
        public bool HasAngledBackingBarConfiguration
        {
            get
            {
                if (VISION)
                    return StripeCameraControl.Instance.HasBackingBarAngledConfiguration(nqDirectory.pathRenlatixConfig);

                if (StripeCameras == null)
                    return false;

                // Enumerable.All returns true for an empty array, so an array without cameras
                // counts as angled.
                return StripeCameras.All(p => p.HasBackingBarAngledConfiguration());
            }
        }

        /// <summary>
        /// The special traversing camera
        /// </summary>
        public InqEye TraversingCamera { get; private set; }

        /// <summary>
        /// Created by InitializeTraversingCamera, or replaced by the simulator in simulation. It
        /// stays null when there is no traversing camera.
        /// </summary>
        public nqIStepperMotor TraversingCameraStepperMotor { get; private set; }

        /// <summary>
        /// Stays null until InitAllCameras creates it, after the cameras are known. The I2C calls
        /// above that use it are meant for after InitCameras.
        /// </summary>
        public II2CGeneric I2cGeneric { get; private set; } //lazy initialization (create I2C object with provided camera references after Open())

        /// <summary>
        /// Stripe cameras indexed by camera ID minus 1, so index 0 is the master. Slots can stay
        /// null when fewer cameras are found than expected, and the whole array is null in VISION
        /// mode after initialization.
        /// </summary>
        private nqEye[] m_uEyes;
        /// <summary>
        /// The camera thread writes the current state and callers write the desired state. Both are
        /// volatile so each thread sees the other's writes in its polling loop.
        /// </summary>
        private volatile uEyeThreadState CurrentStripeCameraState;
        private volatile uEyeThreadState desiredStripeCameraState;
        public bool IsSCRunning => CurrentStripeCameraState == uEyeThreadState.Running;

        /// <summary>
        /// Same handshake as for the stripe cameras, used by the traversing camera thread.
        /// </summary>
        private volatile uEyeThreadState CurrentTraversingCameraState;
        private volatile uEyeThreadState desiredTraversingCameraState;
        public bool IsTCRunning => CurrentTraversingCameraState == uEyeThreadState.Running;

        /// <summary>
        /// Set at the end of InitCameras and cleared by ExitAllCameras. It stays false if
        /// initialization throws.
        /// </summary>
        private bool cameraInitializedOK;
        public bool CameraInitializedOK => cameraInitializedOK;
        public uEyeThreadState DesiredStripeCameraState => desiredStripeCameraState;

        ~uEyeThreadClass()
        {
        }

        /// <summary>
        /// Stored so that threads started later, and SetThreadPriority, use the same value.
        /// </summary>
        private ThreadPriority threadPriority = ThreadPriority.Normal;

        protected static readonly TimeSpan WaitBeforeTakingTraversingCameraSyncLedsImage = new TimeSpan(0, 0, 2);

        /// <summary>
        /// At most one stripe thread per instance. StartCameraThread throws if one already exists.
        /// </summary>
        private nqThread stripeCameraThread;
        private nqThread traversingCameraThread;
        /// <summary>
        /// Set in the finally block of TraversingCameraThreadMain. ExitAllCameras waits for it
        /// before closing the traversing camera, so the driver buffers are not freed while the
        /// thread still uses them.
        /// </summary>
        protected AutoResetEvent TraversingCameraMayBeClosed = new AutoResetEvent(false);
        /// <summary>
        /// Used only with ForceUseRealTraversingCameraDuringSimulation: the traversing thread waits
        /// on it and then fires a software trigger.
        /// </summary>
        protected AutoResetEvent TraversingCameraForceTrigger = new AutoResetEvent(false);
        private IStepperMotorConfiguration stepperMotorSettings;

        /// <summary>
        /// Camera-service controller used by the VISION path; it is the same singleton as
        /// StripeCameraControl.Instance.
        /// </summary>
        private StripeCameraControl stripeCameras = StripeCameraControl.Instance;
        private readonly I2cFlashControl i2cStripe = StripeCameraControl.Instance.I2c;

        /// <summary>
        /// Separate locks for the two state handshakes, so changing one thread's state never blocks
        /// the other.
        /// </summary>
        private object changeStripeCameraStateLockObject = new object();
        private object changeTraversingCameraStateLockObject = new object();

        /// <summary>
        /// One image-info buffer reused for every GetImageInfo call. Only the stripe thread uses
        /// it, and each result is copied out right away.
        /// </summary>
        private global::uEye.UEYEIMAGEINFO imageInfo;
        private int imageInfoSize = Marshal.SizeOf(typeof(global::uEye.UEYEIMAGEINFO));
        private long lastTimeStamp0;
        private double fpga_mm = 1d;
        private int iCameraStatusCycles = 1;
        /// <summary>
        /// Warm-up counter for missed-trigger detection. Intervals are only compared after it has
        /// counted down to 0, and several places reset it to 3. It is volatile because the
        /// EnableMissingTriggerDetection setter can reset it from another thread.
        /// </summary>
        private volatile int skipIdsTimingMeasure = 3;

        /// <summary>
        /// Number of driver buffers per stripe camera. Stripe image IDs are reduced modulo this
        /// value, and it appears in the unlock log message.
        /// </summary>
        private int numberOfDriverImageBuggersPerStripeCamera;
        private int numberOfDriverImageBuggersForTraversingCamera;

        /// <summary>
        /// Allocated by the thread function and passed with each frame. On resume and after an
        /// emergency error, every entry is aligned to entry 0.
        /// </summary>
        private long[] topLines;

        /// <summary>
        /// Error counters that the stripe and traversing threads increment for each driver result.
        /// </summary>
        public tsCameraErrors CameraErrors = new tsCameraErrors();

        /// <summary>
        /// Incremented for each master image in the direct path. A stripe timeout sets it back to 0
        /// only when it is above 5.
        /// </summary>
        public long TriggersSinceLastMachineStopCounter;

        public global::Native.ExclusiveNativeSnapshootBuffer stripedBitmapRingBufferSnapshot;

        /// <summary>
        /// When set, the traversing camera is real even in simulation, and its thread takes an
        /// image only after TraversingCameraForceTrigger is signalled.
        /// </summary>
        protected bool ForceUseRealTraversingCameraDuringSimulation;

        /// <summary>
        /// Read from the system settings on every access, so all branches on VISION follow the
        /// current setting.
        /// </summary>
        public static bool VISION => Brilato.Core.GD.SystemSettings.UseVision;

        /// <summary>
        /// Sizes the per-camera arrays of the thread functions and limits ApplyDigitalGains. The
        /// parameterless constructor leaves it at 0.
        /// </summary>
        public readonly int NumberOfStripeCamerasExpected;
        public int NumberOfMissingTriggerAsEmergencyError => Const.MissedTriggerAsEmergencyError;
        public readonly bool TraversingCameraExpected;
        /// <summary>
        /// Simulation changes AOI handling, timestamp checks and the stepper motor, and it allows
        /// SetSimulationXOffset.
        /// </summary>
        protected readonly bool UseSimulation;

        /// <summary>
        /// Leaves every readonly field at its default, including 0 expected stripe cameras.
        /// </summary>
        protected uEyeThreadClass()
        { }

        /// <summary>
        /// Stores the expected layout. No camera is touched here; InitCameras does that.
        /// </summary>
        protected uEyeThreadClass(int aNumberOfStripeCamerasExpected, bool aTraversingCameraExpected, bool aUseSimulation, bool aEnableMissingTriggerDetection, IStepperMotorConfiguration stepperMotorSettings, ThreadPriority startupPriority)
        {

            // NoThread until the threads start. While a thread is in that state, the
            // Change...StateSync methods return without waiting.
            CurrentStripeCameraState = uEyeThreadState.NoThread;
            CurrentTraversingCameraState = uEyeThreadState.NoThread;
            NumberOfStripeCamerasExpected = aNumberOfStripeCamerasExpected;
            TraversingCameraExpected = aTraversingCameraExpected;
            // Goes through the setter. Because the field starts false, passing true also resets
            // the warm-up counter to 3.
            EnableMissingTriggerDetection = aEnableMissingTriggerDetection;
            UseSimulation = aUseSimulation;
            this.stepperMotorSettings = stepperMotorSettings;
            threadPriority = startupPriority;
        }

        /// <summary>
        /// Entry point for camera setup. It stores the FPGA type and illumination settings, runs
        /// InitAllCameras, then applies the black-level settings on the direct path. Out and ref
        /// parameters return the resolutions, pixel clock and any camera serials found during
        /// setup.
        /// </summary>
        public void InitCameras
            (Dictionary<Byte, SerialPortType> aPortType, int aReconnectTimeout_ms, ICameraSettings cameraSettings, IIlluminationSettings illuminationSettingsDS, IIlluminationSettings illuminationSettingsEV, bool isFpga5M570,
            int aEncoderOffset, int aEncoderStripeHeightCorrected_pulses, uint aStripeCameraShutterMode, nqEyeColorConverter aStripeCameraCcMode, nqEyeColorConverter aTraversingCameraCcMode,
        uint aMaxPixelClock, int aNoOfStripeBuffers, bool aStripeCameraLeftRightMirror, bool aStripeCameraUpDownMirror,
        bool aSoftwareTriggerForStripeCamerasEnabled, int aNumberOfStripeCamerasExpected,
        int aNumberOfCamerasExpected, out int aStripeWidthPerCamera, int aStripeHeightPerCamera, int aGlobalStripeOffset, int[] aStripeOffsets,
        int aHiddenCameraAoiExtensionBottom, int aStripeMaxMemoryHeightPerCamera, out uint aCameraPixelClock, bool aUseSimulation, bool aForceUseRealTraversingCameraDuringSimulation, bool aTraversingCameraExpected,
        bool aGD_StartParams_TcGuiSimulation, string aExpectedCameraSerialNumberOfTraversingCamera, ref string aCameraSerialNumberOfTraversingCamera, string[] aCameraSerialNumberOfCameraIDMinus1, int[] aCameraMasterGains, bool[] aCameraGainBoosts,
        out int aCameraSensorHeightOfStripeCameras, int aNumberOfCameraDriverImageBuffersForTraversingCamera,
        out int aTraversingCameraImageWidth, out int aTraversingCameraImageHeight, int aStripeWidthTotal,
        int aMaxCameraRepeatHeight_lines, int aNumberOfTubeScanImageBuffersForTraversingCamera, int aStripeCameraColorSaturationU, int aStripeCameraColorSaturationV,
        bool aSoftwareTriggerForTraversingCameraEnabled, bool aTraversingCameraLeftRightMirror, bool aTraversingCameraUpDownMirror, int aTraversingCameraColorSaturationU, int aTraversingCameraColorSaturationV, int aTraversingCameraMasterGainFactor,
        nqIStepperMotorParameters aStepperMotorParameters, int aStripeCameraHShift, int aStripeCameraVShift, int correctionOffset, int correctionExpansion, int aInputSimulationDelayMS_forSimulation, int aCameraStripeHeight_lines_forSimulation, int aStripeWidthPerCamera_forSimulation, string aInputSimulationStreamFileNamePattern)
        {
            // Stored before InitAllCameras because the illumination setup inside it reads
            // isFpga5M570 and the static illumination settings.
            this.isFpga5M570 = isFpga5M570;
            this.cameraSettings = cameraSettings;
            IlluminationSettings.StrobeCameraSettings = illuminationSettingsDS;
            IlluminationSettings.EagleViewCameraSettings = illuminationSettingsEV;

            InitAllCameras(aPortType, aReconnectTimeout_ms,
            aEncoderOffset, aEncoderStripeHeightCorrected_pulses, aStripeCameraShutterMode, aStripeCameraCcMode,
            aTraversingCameraCcMode,
            aMaxPixelClock, aNoOfStripeBuffers, aStripeCameraLeftRightMirror, aStripeCameraUpDownMirror,
            aSoftwareTriggerForStripeCamerasEnabled, aNumberOfStripeCamerasExpected,
            aNumberOfCamerasExpected, out aStripeWidthPerCamera, ref aStripeHeightPerCamera, aGlobalStripeOffset, aStripeOffsets,
                aHiddenCameraAoiExtensionBottom, aStripeMaxMemoryHeightPerCamera, out aCameraPixelClock, aUseSimulation, aForceUseRealTraversingCameraDuringSimulation, aTraversingCameraExpected,
                aGD_StartParams_TcGuiSimulation, aExpectedCameraSerialNumberOfTraversingCamera, ref aCameraSerialNumberOfTraversingCamera, aCameraSerialNumberOfCameraIDMinus1, aCameraMasterGains, aCameraGainBoosts,
                out aCameraSensorHeightOfStripeCameras, aNumberOfCameraDriverImageBuffersForTraversingCamera,
                out aTraversingCameraImageWidth, out aTraversingCameraImageHeight, aStripeWidthTotal,
                aMaxCameraRepeatHeight_lines,
            aNumberOfTubeScanImageBuffersForTraversingCamera, aStripeCameraColorSaturationU, aStripeCameraColorSaturationV, aSoftwareTriggerForTraversingCameraEnabled,
            aTraversingCameraLeftRightMirror, aTraversingCameraUpDownMirror, aTraversingCameraColorSaturationU, aTraversingCameraColorSaturationV, aTraversingCameraMasterGainFactor, aStepperMotorParameters, aStripeCameraHShift, aStripeCameraVShift, correctionOffset, correctionExpansion, aInputSimulationDelayMS_forSimulation, aCameraStripeHeight_lines_forSimulation, aStripeWidthPerCamera_forSimulation, aInputSimulationStreamFileNamePattern);

            // Black level is handled here only on the direct path. The camera service keeps its
            // own settings.
            if (!VISION)
            {
                CheckBlackLevelOffset();
                SetBlackLevelOffset(cameraSettings.BlackLevelOffset);
                SetBlackLevelModeAuto(cameraSettings.BlackLevelModeAuto);
            }

            // Reached only if nothing above threw, so a failed setup leaves this flag false.
            cameraInitializedOK = true;

            doEventUpdateInfos();
        }

        /// <summary>
        /// -1 in the settings stands for "not set". In that case the default offset of camera 0 is
        /// stored back into the settings before it is applied.
        /// </summary>
        private void CheckBlackLevelOffset()
        {
            if (cameraSettings.BlackLevelOffset == -1)
                cameraSettings.BlackLevelOffset = GetBlackLevelDefaultOffset();
        }

        /// <summary>
        /// Starts the stripe thread with the VISION or the direct loop, then the traversing thread
        /// if one is expected. Both take the stored priority.
        /// </summary>
        public void StartCameraThread()
        {
            // Throws rather than start a second stripe thread, because both threads would wait on
            // the same cameras.
            if (stripeCameraThread == null)
            {
                switch (VISION)
                {
                    case true:
                        // The thread function is chosen once, at start. Changing VISION afterwards
                        // does not switch a running thread.
                        stripeCameraThread = nqStripeCameraThreadFactory.Instance.CreateThread(StripeCameraThreadFunction);
                        break;
                    default:
                        stripeCameraThread = nqStripeCameraThreadFactory.Instance.CreateThread(StripeCameraThreadFunctionOld);
                        break;
                }
                log.Info("New stripe camera thread with sequency ID {0} is created.", stripeCameraThread.uniqueSequencyID);
                stripeCameraThread.Priority = threadPriority;
                stripeCameraThread.Start();
            }
            else
            {
                throw new InvalidOperationException("An attempt to start second instance of camera thread is detected!");
            }

            // The traversing thread is started only when one is expected, and only if the factory
            // has no traversing thread running, from any instance.
            if (traversingCameraThread == null && TraversingCameraExpected)
            {
                if (nqTraverseCameraThreadFactory.Instance.RunningThreadsCount > 0)
                    throw new Exception("nqTraverseCameraThreadFactory.Instance.RunningThreadsCount > 0 !");

                traversingCameraThread = nqTraverseCameraThreadFactory.Instance.CreateThread(TraversingCameraThreadMain);
                log.Info("New traversing camera thread with sequency ID {0} is created.", traversingCameraThread.uniqueSequencyID);

                traversingCameraThread.Priority = threadPriority;
                traversingCameraThread.Start();
            }
        }

        /// <summary>
        /// Stores the priority first so threads started later get it, then applies it to the
        /// running threads. Returns false and logs if the change throws.
        /// </summary>
        public bool SetThreadPriority(ThreadPriority newPrio)
        {
            threadPriority = newPrio;

            try
            {
                if (stripeCameraThread != null)
                    stripeCameraThread.Priority = newPrio;

                if (traversingCameraThread != null)
                    traversingCameraThread.Priority = newPrio;
                return true;
            }
            catch (Exception e)
            {
                log.Warn(e, "Couldn't set thread priority for camera threads");
                return false;
            }
        }

        /// <summary>
        /// Stops the traversing thread first, then the stripe thread, and finally releases all
        /// cameras. Each out flag is true when that thread existed, even if it had already ended.
        /// </summary>
        public void StopCameraThread(out bool isTraversingCameraStopped, out bool isStripeCameraStopped, bool aResetAllActiveSingnals)
        {
            isTraversingCameraStopped = false;
            isStripeCameraStopped = false;

            if (traversingCameraThread != null)
            {
                int lTraversingCameraThreadSequencyID = traversingCameraThread.uniqueSequencyID;
                // The state handshake is tried only when the watchdog reports the thread alive. A
                // dead thread would never answer, and the wait would never end.
                if (tsThreadWatchDog.IsTraverseCameraThreadRunning)
                {
                    log.Info(
                        "Try to change traversing camera state for thread with sequency ID {0} to Stopped.",
                        lTraversingCameraThreadSequencyID);
                    // Blocks while pumping the message loop until the thread reports Stopped.
                    ChangeTraversingCameraStateSync(uEyeThreadState.Stopped);
                    log.Info(
                        "Traversing camera state for thread with sequency ID {0} is changed to Stopped.",
                        lTraversingCameraThreadSequencyID);

                    // Gives the thread 5000 ms to finish. A true result means it had to be
                    // aborted, which is logged as an error.
                    if (nqBaseThread.TerminateThread(ref traversingCameraThread, 5000))
                    {
                        log.Error(
                            "Traversing camera thread with sequency ID {0} is aborted after {1} milliseconds.",
                            lTraversingCameraThreadSequencyID, 5000);
                    }
                    else
                    {
                        log.Info("Traversing camera thread with sequency ID {0} is terminated normally.",
                            lTraversingCameraThreadSequencyID);
                    }
                }
                else
                {
                    log.Warn("Traversing camera thread with sequency ID {0} is already unexpected terminated.",
                        lTraversingCameraThreadSequencyID);
                }
                isTraversingCameraStopped = true;
            }

            if (stripeCameraThread != null)
            {
                // With the camera service, acquisition is paused unless the production settings
                // keep the controller alive.
                if (VISION)
                {
                    if (!Brilato.Core.GD.Production.KeepControllerAlive)
                        stripeCameras.Pause();
                }


                if (aResetAllActiveSingnals)
                {
                    // In VISION mode there is no master camera, so the IO reset is also allowed
                    // when VISION is set.
                    if (MasterCamera != null || VISION)
                    {
                        // The spindle-ready output is reset, the IO state is refreshed, and unless
                        // the controller is kept alive the controller is cleared.
                        IIOControl ioController = ServiceExtensions.Services[ServiceType.IOController] as IIOControl;
                        ioController.ResetIO(IOPins.SpindleReady, false);
                        ioController.Refresh(false);
                        if (!Brilato.Core.GD.Production.KeepControllerAlive)
                            ioController.ClearController();
                    }
                }

                int lStripeCameraThreadSequencyID = stripeCameraThread.uniqueSequencyID;
                if (tsThreadWatchDog.IsStripeCameraThreadRunning)
                {
                    log.Info(
                        "Try to change stripe camera state for thread with sequency ID {0} to Stopped.",
                        lStripeCameraThreadSequencyID);
                    ChangeStripeCameraStateSync(uEyeThreadState.Stopped);
                    log.Info(
                        "Stripe camera state for thread with sequency ID {0} is changed to Stopped.",
                        lStripeCameraThreadSequencyID);

                    if (nqBaseThread.TerminateThread(ref stripeCameraThread, 5000))
                    {
                        log.Error(
                            "Stripe camera thread with sequency ID {0} is aborted after {1} milliseconds.",
                            lStripeCameraThreadSequencyID, 5000);
                    }
                    else
                    {
                        log.Info("Stripe camera thread with sequency ID {0} is terminated normally.",
                            lStripeCameraThreadSequencyID);
                    }
                }
                else
                {
                    log.Warn("Stripe camera thread with sequency ID {0} is already unexpected terminated.",
                        lStripeCameraThreadSequencyID);
                }
                isStripeCameraStopped = true;
            }

            // Called after both threads are stopped. It waits until the traversing thread has
            // signalled that its camera may be closed.
            ExitAllCameras();
        }

        /// <summary>
        /// Applies one trigger mode to every stripe camera that exists. With a hardware trigger the
        /// trigger delay is also set to 0.
        /// </summary>
        private void SetTriggerForStripeCameras(int trigger)
        {
            if (m_uEyes != null)
            {
                foreach (nqEye lCamera in m_uEyes)
                {
                    if (lCamera != null)
                    {
                        lCamera.SetExternalTrigger(trigger);
                        if (trigger == Native.IS_SET_TRIGGER_HI_LO)
                        {
                            lCamera.SetTriggerDelay(0);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// With checkIfAlreadySet, an existing motor, real or simulated, is kept. Without it, any
        /// motor is replaced by a simulator without I2C.
        /// </summary>
        public void SetStepperMotorSimulation(bool checkIfAlreadySet, double GD_SystemSettings_TraversingCameraConfiguration_StepperMotor_TraverseResolution_mm, short GD_SystemSettings_TraversingCameraConfiguration_StepperMotor_MaxPositionX)
        {
            if (checkIfAlreadySet && TraversingCameraStepperMotor != null)
                return;

            TraversingCameraStepperMotor = new nqStepperMotorSimulator()
            {
                CameraProvidingI2C = null,
                ResolutionInMM = GD_SystemSettings_TraversingCameraConfiguration_StepperMotor_TraverseResolution_mm,
                FullDistanceInSteps = GD_SystemSettings_TraversingCameraConfiguration_StepperMotor_MaxPositionX
            };
        }

        public void SetCurrentColorConverterForStripeCameras(nqEyeColorConverter ccMode)
        {
            foreach (nqEye camera in m_uEyes)
            {
                CheckUEyeReturnCode(camera.SetCurrentColorConverter(ccMode));
            }
        }

        /// <summary>
        /// Sets each camera's shutter mode, then applies the configured black-level offset again.
        /// </summary>
        public void SetShutterModeForStripeCameras(Brilato.Core.nqStrobeMode strobeMode)
        {
            foreach (nqEye camera in m_uEyes)
                CheckUEyeReturnCode(camera.SetShutterMode(strobeMode.ShutterMode));

            // Shutter mode shifts back black offset?!
            SetBlackLevelOffset(cameraSettings.BlackLevelOffset);
        }

        /// <summary>
        /// Returns the driver's result, or the fixed code 133 when there is no traversing camera.
        /// </summary>
        public int SetCurrentColorConverterForTraversingCamera(nqEyeColorConverter mode)
        {
            if (TraversingCamera != null)
                return TraversingCamera.SetCurrentColorConverter(mode);

            return 133;
        }

        public int SetCurrentEdgeEnhancementForTraversingCamera(uint sharpenValue)
        {
            if (TraversingCamera != null)
                return TraversingCamera.SetEdgeEnhancementValue(sharpenValue);
            return 133;
        }

        /// <summary>
        /// Asks the stripe thread for a new state and, unless noWait is set, blocks until the
        /// thread reports it. The message loop keeps running during the wait, so this can be called
        /// from the UI thread.
        /// </summary>
        public void ChangeStripeCameraStateSync(uEyeThreadState desiredState, bool noWait = false)
        {
            // current state must be not in the range: 
            lock (changeStripeCameraStateLockObject)
            {
                // A thread in NoThread, Stopped or Exception would never pick up the request, so
                // in those states the call returns without changing anything.
                if (CurrentStripeCameraState != uEyeThreadState.NoThread &&
                    CurrentStripeCameraState != uEyeThreadState.Stopped &&
                    CurrentStripeCameraState != uEyeThreadState.Exception)
                {
                    desiredStripeCameraState = desiredState;
                    if (!noWait)
                    {
                        while (CurrentStripeCameraState != desiredState)
                        {
                            // DoEvents keeps the window responsive during this busy wait. UI
                            // events handled here can run other code of this class while the lock
                            // is held.
                            Application.DoEvents();
                        }
                    }
                }
            }
        }

        public IAcquisitionDevice GetStripeCamera(int cameraID)
        {
            return stripeCameras.GetCamera(cameraID);
        }

        /// <summary>
        /// Asks a paused stripe thread to run once. The thread resumes, handles one frame and then
        /// goes back to Pausing on its own. Nothing waits for that to happen.
        /// </summary>
        public void PulseStripeCameraStateSync()
        {
            const uEyeThreadState pulseState = uEyeThreadState.DesiredPulsing;
            // current state must be not in the range: 
            lock (changeStripeCameraStateLockObject)
            {
                // Running is also excluded: a running thread would treat the pulse request as
                // running, then switch itself to Pausing after the next frame.
                if (CurrentStripeCameraState != uEyeThreadState.NoThread &&
                    CurrentStripeCameraState != uEyeThreadState.Stopped &&
                    CurrentStripeCameraState != uEyeThreadState.Exception &&
                    CurrentStripeCameraState != uEyeThreadState.Running)
                {
                    desiredStripeCameraState = pulseState;
                }
            }
        }

        /// <summary>
        /// Like ChangeStripeCameraStateSync but also accepted in NoThread, and it always waits. If
        /// no thread exists, the wait never ends.
        /// </summary>
        public void ChangeStripeCameraUndefinedStateSync(uEyeThreadState desiredState)
        {
            lock (changeStripeCameraStateLockObject)
            {
                if (CurrentStripeCameraState != uEyeThreadState.Stopped && CurrentStripeCameraState != uEyeThreadState.Exception)
                {
                    desiredStripeCameraState = desiredState;
                    while (CurrentStripeCameraState != desiredState)
                    {
                        Application.DoEvents();
                    }
                }
            }
        }

        /// <summary>
        /// Same handshake for the traversing thread. The loop compares against the desired field,
        /// which the thread itself also writes.
        /// </summary>
        public void ChangeTraversingCameraStateSync(uEyeThreadState desiredState)
        {
            lock (changeTraversingCameraStateLockObject)
            {
                if (CurrentTraversingCameraState != uEyeThreadState.NoThread &&
                    CurrentTraversingCameraState != uEyeThreadState.Stopped &&
                    CurrentTraversingCameraState != uEyeThreadState.Exception)
                {
                    desiredTraversingCameraState = desiredState;
                    while (CurrentTraversingCameraState != desiredTraversingCameraState)
                    {
                        Application.DoEvents();
                    }
                }
            }
        }

        public static void CheckUEyeReturnCode(int uEyeReturnCode)
        {
        }

        /// <summary>
        /// Throws a CameraOperationException carrying the code and the message whenever the driver
        /// returns anything other than IS_SUCCESS.
        /// </summary>
        public static void CheckUEyeReturnCode(int uEyeReturnCode, string message)
        {
            if (uEyeReturnCode != Native.IS_SUCCESS)
                throw new CameraOperationException(uEyeReturnCode, message);
        }

        /// <summary>
        /// Initializes the stripe AOIs (Areas Of Interest) for all stripe cameras regarding the current stripe layout
        /// </summary>
        /// <param name="aLeftRightMirror"></param>
        /// <param name="aUpDownMirror"></param>
        /// <param name="GD_Production_CameraSensorHeightOfStripeCameras"></param>
        /// <param name="GD_Production_StripeWidthPerCamera"></param>
        /// <param name="GD_Production_CameraStripeHeight_lines"></param>
        /// <param name="aGlobalStripeOffset"></param>
        /// <param name="aStripeOffsets"></param>
        public int InitStripeAOIs(bool aLeftRightMirror, bool aUpDownMirror, int GD_Production_CameraSensorHeightOfStripeCameras, int GD_Production_StripeWidthPerCamera, int GD_Production_CameraStripeHeight_lines, int aGlobalStripeOffset, int[] aStripeOffsets, int correctionOffset, int correctionExpansion)
        {

            // With the camera service, the service applies the AOIs. On the direct path, each
            // camera gets the global offset plus its own offset from aStripeOffsets.
            int lAOIheight = 0;

            if (VISION)
            {
                lAOIheight = stripeCameras.ApplyAoi(GD_Production_CameraStripeHeight_lines, aGlobalStripeOffset, aStripeOffsets);
            }
            else
            {
                if (m_uEyes != null)
                {
                    for (int i = 0; i < m_uEyes.Length; i++)
                    {
                        // aStripeOffsets needs at least as many entries as m_uEyes. Empty camera
                        // slots are skipped.
                        if (m_uEyes[i] != null)
                            CheckUEyeReturnCode(m_uEyes[i].set_stripeAOI(aLeftRightMirror, aUpDownMirror, GD_Production_CameraSensorHeightOfStripeCameras, GD_Production_StripeWidthPerCamera, GD_Production_CameraStripeHeight_lines, aGlobalStripeOffset + aStripeOffsets[i], correctionOffset, correctionExpansion, out lAOIheight));
                    }

                    // Real cameras get a 200 ms pause after the AOI change. Simulated cameras do
                    // not.
                    if (UseSimulation)
                        lAOIheight = GD_Production_CameraStripeHeight_lines;
                    else
                        Thread.Sleep(200);
                }
            }

            // Returns the requested stripe height in lines. SetPhysicalStripeHeight multiplies
            // this value by the resolution.
            return GD_Production_CameraStripeHeight_lines;
        }

        /// <summary>
        /// Stripes to drop per camera, set by SetSkipStripes. The array is allocated only when a
        /// stripe thread starts.
        /// </summary>
        protected int[] SkipStripes;
        protected int SimulationSkipStripes;
        /// <summary>
        /// Running sum of SkipStripes. While it is above 0, the direct real-camera path drops
        /// frames. In simulation, the thread passes the counts to the simulators and resets them.
        /// </summary>
        protected int TotalSkipStripes;

        /// <summary>
        /// Adds the given counts to the running total. It needs a started stripe thread, because
        /// that is where SkipStripes is allocated, and one entry per stripe camera.
        /// </summary>
        public void SetSkipStripes(int[] aNumberOfStripesToSkip)
        {
            for (int i = 0; i < m_uEyes.Length; i++)
            {
                SkipStripes[i] = aNumberOfStripesToSkip[i];
                TotalSkipStripes += SkipStripes[i];
            }
        }

        /// <summary>
        /// Only in simulation. Every simulated stripe camera gets the same X offset.
        /// </summary>
        public void SetSimulationXOffset(int aSimulationXOffset)
        {
            if (UseSimulation)
            {
                for (int i = 0; i < m_uEyes.Length; i++)
                {

                    m_uEyes[i].mEyeSim.SimulateXOffset(aSimulationXOffset);
                }
            }
        }

        /// <summary>
        /// Count kept for derived classes. It is only stored here.
        /// </summary>
        protected int mEmergencyGenerateDefects;

        public void SetEmergencyGenerateDefects(int aNumberOfEmergencyGenerateDefects)
        {
            mEmergencyGenerateDefects = aNumberOfEmergencyGenerateDefects;
        }

        /// <summary>
        /// Writes a static value, so the threshold applies to every instance. The default is 1: a
        /// single missed trigger already counts as an emergency error.
        /// </summary>
        public void SetMissedTriggerAsEmergencyError(int aNumberOfMissedTriggerAsEmergencyError)
        {
            Const.MissedTriggerAsEmergencyError = aNumberOfMissedTriggerAsEmergencyError;
        }

        protected int lastTraversingCameraImageIndex;
        protected DateTime? takeTraversingCameraSyncLedsImageStartTime;
        public static void FactoryDefaultConfiguration()
        {
        }

        /// <summary>
        /// Changes the vertical trigger position of a stripe.
        /// </summary>
        /// <returns>the new stripe height measured in millimeters.</returns>
        public double SetPhysicalStripeHeight(int aEncoderOffset, int aEncoderStripeHeightCorrected_pulses, bool aLeftRightMirror,
            bool aUpDownMirror, int aCameraSensorHeightOfStripeCameras, int aStripeWidthPerCamera, int aCameraStripeHeight_lines, int aGlobalStripeOffset, int[] aStripeOffsets, int correctionOffset, int correctionExpansion, double? cameraResolution = null)
        {
            // AOIs are applied first. The IO controller then gets the height in encoder pulses,
            // but only when no resolution is given, which is the case during InitAllCameras.
            int lCameraStripeHeight_lines = InitStripeAOIs(aLeftRightMirror, aUpDownMirror, aCameraSensorHeightOfStripeCameras, aStripeWidthPerCamera, aCameraStripeHeight_lines, aGlobalStripeOffset, aStripeOffsets, correctionOffset, correctionExpansion);

            if (cameraResolution == null)
                (ServiceExtensions.Services[ServiceType.IOController] as IIOControl).SetPhysicalStripeHeight(aEncoderStripeHeightCorrected_pulses);

            if (m_uEyes != null)
            {
                //Send a first command containing the encoder offset
                foreach (var camera in m_uEyes)
                {
                    // Each direct-path camera gets the same encoder offset. In VISION mode m_uEyes
                    // is null, so no camera gets one.
                    camera.SetEncoderOffset(aEncoderOffset);
                }
            }

            // Example: 100 lines at 0.05 mm per line gives 5 mm. Without a resolution the result
            // is 0.
            if (cameraResolution != null)
                return lCameraStripeHeight_lines * cameraResolution.Value;

            return 0;
        }

        /// <summary>
        /// Applies the illumination settings in use again, after their values were changed in
        /// place (the flash duration screen changes the registered settings objects).
        /// </summary>
        public void ApplyUpdatedIlluminationData()
        {
            // Passes the same registered settings objects to the overload, so their changed values
            // are applied again.
            ApplyUpdatedIlluminationData(IlluminationSettings.StrobeCameraSettings, IlluminationSettings.EagleViewCameraSettings);
        }

        /// <summary>
        /// The IO controller's FPGA as the windows address it: it sends the flash of one light of
        /// the settings in use, for the FPGA type the cameras were initialized with.
        /// </summary>
        public IlluminationController Controller => new IlluminationController(this);

        /// <summary>
        /// Sends one light's flash through the camera thread to the FPGA, and tells what the
        /// controller was last set to for the traversing camera (millimetres by the traversing
        /// camera's encoder resolution of the hardware settings).
        /// </summary>
        public sealed class IlluminationController : nqIHardwareInfo
        {
            /// <summary>
            /// The owning thread class. Every member of this wrapper forwards to it.
            /// </summary>
            private readonly uEyeThreadClass m_Owner;

            internal IlluminationController(uEyeThreadClass owner)
            {
                m_Owner = owner;
            }

            public void UpdateIllumination(IlluminationDevice device, bool isEagleView)
            {
                // Uses the FPGA type stored at InitCameras, so the caller does not pass it.
                m_Owner.UpdateIllumination(m_Owner.isFpga5M570, device, isEagleView);
            }

            /// <summary>
            /// Falls back to 0.1 mm per pulse when no hardware settings are registered.
            /// </summary>
            private static double EncoderResolution_mm =>
                (ServiceExtensions.Settings?[JalbeNix.ServiceRegistry.ServiceContracts.SettingsType.Hardware] as Brilato.Core.SystemSettings.HardwareSettings)?.TraversingCamera_EncoderResolution_mm ?? 0.1;

            public double CurrentDistanceBetweenImages_mm => m_Owner.CurrentDistanceBetweenImages_mm(EncoderResolution_mm);

            public double CurrentCurrentTriggerOffset_mm => m_Owner.CurrentCurrentTriggerOffset_mm(EncoderResolution_mm);

            public ushort CurrentDistanceBetweenImages_EncoderPulses => m_Owner.CurrentDistanceBetweenImages_EncoderPulses;

            public ushort CurrentTriggerOffset_EncoderPulses => m_Owner.CurrentTriggerOffset_EncoderPulses;

            public ushort CurrentSpecialModes => m_Owner.CurrentSpecialModes;

            public void SendSpecialModes(bool isHardwareFullResolutionMode)
            {
                m_Owner.SendSpecialModes(isHardwareFullResolutionMode);
            }

            /// <summary>
            /// Sends the special modes again with the resolution mode in use, e.g. after the
            /// stabilization settings changed.
            /// </summary>
            public void SendSpecialModes()
            {
                m_Owner.SendSpecialModes(m_Owner.IsHardwareFullResolutionMode);
            }
        }

        public void ApplyUpdatedIlluminationData(IIlluminationSettings illuminationSettingsDS, IIlluminationSettings illuminationSettingsEV)
        {
            IlluminationSettings.StrobeCameraSettings = illuminationSettingsDS;
            IlluminationSettings.EagleViewCameraSettings = illuminationSettingsEV;

            // The timings are read before the VISION check. The camera service applies its own
            // timings and returns.
            var illuminationTimingsDS = IlluminationSettings.GetIlluminationTimingsForStripeCamera();
            if (VISION)
            {
                StripeCameraControl.Instance.ApplyIlluminationTimings();
                return;
            }

            // Each direct-path stripe camera gets the strobe timings, and the traversing camera
            // gets the EagleView timings. SetCameraIllumination skips a null camera.
            foreach (nqEye camera in m_uEyes)
                SetCameraIllumination(camera, illuminationTimingsDS);

            SetCameraIllumination((nqEye)TraversingCamera, IlluminationSettings.GetIlluminationTimingsForEagleViewCamera());
        }

        /// <summary>
        /// The delay goes to each stripe camera that exists, direct path only.
        /// </summary>
        public void SetTriggerDelayForStripeCameras(int us)
        {
            if (m_uEyes != null)
            {
                foreach (nqEye lCamera in m_uEyes)
                {
                    if (lCamera != null)
                        lCamera.SetTriggerDelay(us);
                }
            }
        }

        /// <summary>
        /// The camera service sets the frame rate itself. On the direct path each existing camera
        /// gets the same rate.
        /// </summary>
        public void SetFrameRateForStripeCameras(double fps)
        {
            if (VISION)
            {
                stripeCameras.SetFrameRate(fps);
                return;
            }

            if (m_uEyes != null)
            {
                foreach (nqEye lCamera in m_uEyes)
                {
                    if (lCamera != null)
                        lCamera.SetFrameRate(fps);
                }
            }
        }

        public void SetTriggerForTraversingCameras(int trigger)
        {
            if (TraversingCamera != null)
            {
                TraversingCamera.SetExternalTrigger(trigger);
            }
        }

        /// <summary>
        /// With the camera service, the white-balance buffers are filled from the shared settings
        /// and the arguments are not used. On the direct path, each real camera writes one of its
        /// two buffers and the flag is flipped for the next call.
        /// </summary>
        public void CalculateColorCorrForStripeCameras(bool[] aUseWhiteBalanceShadowBuffer, global::Native.ExclusiveNativeBuffer[] aWhiteBalanceBuffer, global::Native.ExclusiveNativeBuffer[] aWhiteBalanceShadowBuffer, int aBlueAverage, int aGreenAverage, int aRedAverage, bool aMirrorUpDown, bool aLeftRight, bool aBackingBarIsAngled, bool aGenerateDebugImages)
        {
            if (VISION)
            {
                stripeCameras.FillWhiteBalanceBuffers(WhiteBalanceSettings.Instance);
                return;
            }

            for (int lEyeIdx = 0; lEyeIdx < StripeCameras.Length; lEyeIdx++)
            {
                if (StripeCameras[lEyeIdx] != null && !UseSimulation)
                {
                    // A true flag selects the main buffer, false the shadow buffer. Example: flag
                    // true means the correction goes into aWhiteBalanceBuffer, and the flag
                    // becomes false, so the next call writes the shadow buffer.
                    global::Native.ExclusiveNativeBuffer lWhiteBalanceBuffer = aUseWhiteBalanceShadowBuffer[lEyeIdx]
                        ? aWhiteBalanceBuffer[lEyeIdx]
                        : aWhiteBalanceShadowBuffer[lEyeIdx];

                    StripeCameras[lEyeIdx].CalculateColorCorr(lWhiteBalanceBuffer, aBlueAverage, aGreenAverage,
                        aRedAverage, aMirrorUpDown, aLeftRight, aBackingBarIsAngled, aGenerateDebugImages);
                    // The flag is flipped in the caller's array, so the alternation continues
                    // across calls.
                    aUseWhiteBalanceShadowBuffer[lEyeIdx] = !aUseWhiteBalanceShadowBuffer[lEyeIdx];
                }
            }
        }

        public void CalculateSkewCorr()
        {

        }

        /// <summary>
        /// Returns -1 when there are no direct-path cameras, and also when the camera does not
        /// write the value.
        /// </summary>
        public double GetBlackLevelOffset(int deviceId)
        {
            if (VISION)
                return stripeCameras.GetBlackLevelOffset(deviceId);

            if (m_uEyes == null)
                return -1;

            var val = -1;
            m_uEyes[deviceId].GetBlackLevelOffset(ref val);
            return val;
        }

        /// <remarks>This takes effect in the next image trigger.</remarks>
        public void SetBlackLevelOffset(int deviceID, double offset)
        {
            if (VISION)
            {
                stripeCameras.SetBlackLevelOffset(deviceID, offset);
                return;
            }

            if (m_uEyes == null)
                return;

            m_uEyes[deviceID].SetBlackLevelOffset(offset);
        }

        /// <remarks>This takes effect in the next image trigger.</remarks>
        public double SetBlackLevelOffset(double offset)
        {
            // Applies the offset to every camera and returns the value read back from the last
            // camera. It returns 0 when there are no cameras.
            if (VISION)
                return stripeCameras.SetBlackLevelOffset(offset);

            if (m_uEyes == null)
                return 0;

            var ret = 0;
            foreach (nqEye camera in m_uEyes)
                if (camera != null)
                {
                    camera.SetBlackLevelOffset(offset);
                    camera.GetBlackLevelOffset(ref ret);
                }

            return ret;
        }

        /// <summary>
        /// deviceID is a 0-based index here, on both paths.
        /// </summary>
        public bool GetBlackLevelModeAuto(int deviceID)
        {
            if (VISION)
                return stripeCameras.GetBlackLevelAutoMode(deviceID);

            return m_uEyes[deviceID].GetBlackLevelModeAuto();
        }

        /// <remarks>This takes effect in the next image trigger.</remarks>
        public void SetBlackLevelModeAuto(int deviceID, bool enabled)
        {
            if (VISION)
            {
                stripeCameras.SetBlackLevelAutoMode(deviceID, enabled);
                return;
            }

            m_uEyes[deviceID].SetBlackLevelModeAuto(enabled);
        }

        /// <remarks>This takes effect in the next image trigger.</remarks>
        public void SetBlackLevelModeAuto(bool enabled)
        {
            if (VISION)
            {
                stripeCameras.SetBlackLevelAutoMode(enabled);
                return;
            }

            if (m_uEyes == null)
                return;

            foreach (nqEye camera in m_uEyes)
                if (camera != null)
                    camera.SetBlackLevelModeAuto(enabled);
        }

        /// <summary>
        /// The camera service path reports 0. The direct path takes the default from camera 0, or
        /// -1 without cameras.
        /// </summary>
        public int GetBlackLevelDefaultOffset()
        {
            if (VISION)
                return 0;

            if (m_uEyes == null)
                return -1;

            return m_uEyes[0].GetBlackLevelDefaultOffset();
        }

        /// <summary>
        /// Auto capability of one camera, 0-based index. False when there are no direct-path
        /// cameras.
        /// </summary>
        public bool GetBlackLevelHasAutoCap(int deviceID)
        {
            if (VISION)
                return stripeCameras.GetBlackLevelAutoModeIsAdjustable(deviceID);

            if (m_uEyes == null)
                return false;

            return m_uEyes[deviceID].GetBlackLevelHasAutoCap();
        }

        /// <summary>Sends Color-Saturation to the stripe cameras as an existing matrix value.</summary>
        public double SetColorSaturationByMatrixCalculation(double saturation)
        {
            // Goes straight to the camera service, whichever path is active.
            return stripeCameras.SetColorSaturationByMatrixCalculation(saturation);
        }

        /// <summary>
        /// cameraID is 1-based, unlike GetGainSettings and SaveCameraSettings, which pass it to
        /// GetCamera unchanged.
        /// </summary>
        public void SetColorSaturationUVChannelBased(int cameraID, int ChromU, int ChromV)
        {
            if (VISION)
            {
                stripeCameras.GetCamera(cameraID - 1).Settings.ColorSaturationUVChannelBased =
                    new ColorSaturationUVParameter(ChromU, ChromV);
                return;
            }

            if (m_uEyes == null || m_uEyes[cameraID - 1] == null)
                return;

            m_uEyes[cameraID - 1].SetSaturation(ChromU, ChromV);
        }

        /// <summary>
        /// cameraID is 1-based. The camera service only receives the master gain. The direct path
        /// passes the colour factors too, and -1 is their default.
        /// </summary>
        public void SetMasterGain(int cameraID, int masterGain, int redGainFactor = -1, int greenGainFactor = -1, int blueGainFactor = -1)
        {
            if (VISION)
            {
                stripeCameras.GetCamera(cameraID - 1).Settings.GainSettings.MasterGain = masterGain;
                return;
            }

            if (m_uEyes == null || m_uEyes[cameraID - 1] == null)
                return;

            m_uEyes[cameraID - 1].SetHardwareGain(
                masterGain,
                redGainFactor,
                greenGainFactor,
                blueGainFactor
            );
        }

        /// <summary>
        /// Sets the gain of each stripe camera to the one the scan mode in use keeps for it
        /// (GD.Settings.ScanModeInspectionSetting.DigitalGains, in percent); a camera without one
        /// keeps its gain.
        /// </summary>
        public void ApplyDigitalGains()
        {
            // No list, or a list with fewer entries than cameras, leaves the remaining cameras
            // unchanged. Example: three gains with two expected cameras sets cameras 1 and 2 only.
            List<int> gains = Brilato.Core.GD.Settings.ScanModeInspectionSetting?.DigitalGains;
            for (int i = 0; gains != null && i < gains.Count && i < NumberOfStripeCamerasExpected; i++)
            {
                SetMasterGain(i + 1, gains[i]);
            }
        }

        /// <summary>
        /// Asks the camera service master for the names of its Bayer definitions.
        /// </summary>
        public string[] GetBayerDefinitionsFromVisionMaster()
        {
            return stripeCameras.Master.DeviceDefinitions.BayerDefinitions.DisplayNames;
        }

        public string GetCurrentBayerDefinitionFromVisionMaster()
        {
            return stripeCameras.GetDisplayNameOfCurrentBayerDefinition();
        }

        public void SetCurrentBayerDefinition(string displayName)
        {
            stripeCameras.SetCurrentBayerDefinitionFromDisplayName(displayName);
        }

        public string[] GetShutterModeDefinitionsFromVisionMaster()
        {
            return stripeCameras.Master.DeviceDefinitions.ShutterModeDefinitions.DisplayNames;
        }

        public string GetCurrentShutterModeFromVisionMaster()
        {
            return stripeCameras.GetDisplayNameOfCurrentShutterMode();
        }

        public string GetCurrentShutterModeFromVisionMaster(int cameraID)
        {
            return stripeCameras.GetDisplayNameOfCurrentShutterMode(cameraID);
        }

        public IGainSettings GetGainSettings(int cameraID)
        {
            return stripeCameras.GetCamera(cameraID).Settings.GainSettings;
        }

        /// <summary>
        /// Uses the direct camera 0 unless VISION is set and a master exists. A driver error shows
        /// a message box and returns the empty rectangle.
        /// </summary>
        public Rectangle GetMasterAoi()
        {
            var lTempAoi = new Rectangle();

            if (!VISION || stripeCameras.Master == null)
            {
                if (m_uEyes[0].GetAoi(out lTempAoi) != Native.IS_SUCCESS)
                {
                    MessageBoxWrapper.Show(string.Format("Received error {0} from master camera", Native.IS_SUCCESS),
                        "Camera error",
                        MessageBoxWrapper.MessageBoxButtons.OK, MessageBoxWrapper.MessageBoxIcon.Error, true);
                }
                return lTempAoi;

            }

            return stripeCameras.Master.Settings.Aoi;
        }

        public void SetCurrentShutterMode(string displayName)
        {
            stripeCameras.SetCurrentShutterModeFromDisplayName(displayName);
        }

        public void SaveCameraSettings(int cameraID)
        {
            stripeCameras.GetCamera(cameraID).Settings.Save();
        }

        /// <summary>
        /// Only the camera service reports temperatures. Each value is filled only if the master
        /// supports that property, and the result is true if at least one value was filled.
        /// </summary>
        public bool GetCameraTemperatures(out double? sensorTemperature, out double? boardTemperature)
        {
            sensorTemperature = default(double?);
            boardTemperature = default(double?);

            if (!VISION)
                return false;

            IAcquisitionStatistics stats = stripeCameras.Master.Statistics;
            if (stats.PropertyIsSupported(nameof(stats.SensorTemperature)))
                sensorTemperature = stats.SensorTemperature;
            if (stats.PropertyIsSupported(nameof(stats.BoardTemperature)))
                boardTemperature = stats.BoardTemperature;

            return sensorTemperature.HasValue || boardTemperature.HasValue;
        }

        /// <summary>
        /// The colour processing the program offers besides the Bayer definitions of the cameras:
        /// direct debayering, the colours made from the raw images with the white balance files.
        /// </summary>
        public const string DirectDebayering = "Direct debayering";

        /// <summary>
        /// Empty while the Bayer definition is used, otherwise DirectDebayering.
        /// </summary>
        private string m_ColorProcessingMode = string.Empty;

        public string[] GetColorProcessingModeFromVisionMaster()
        {
            return new[] { DirectDebayering };
        }

        /// <summary>
        /// The colour processing in use; empty while the Bayer definition is.
        /// </summary>
        public string GetCurrentColorProcessingModeFromVisionMaster()
        {
            return m_ColorProcessingMode;
        }

        public void SetCurrentColorProcessingMode(string displayName)
        {
            // Only a name from the offered list is accepted. Any other name, null included,
            // switches back to the Bayer definition.
            m_ColorProcessingMode = GetColorProcessingModeFromVisionMaster().Contains(displayName) ? displayName : string.Empty;
        }

        /// <summary>
        /// True when every stripe camera has a white balance file (with the camera service).
        /// </summary>
        public bool HasWhiteBalanceConfiguration => VISION && stripeCameras.WhiteBalanceFilesAvailable;

        /// <summary>
        /// True when the white balance files for an angled backing bar (reflective bright) are
        /// there (with the camera service).
        /// </summary>
        public bool HasReflectiveBrightConfiguration => VISION && stripeCameras.Master != null && stripeCameras.HasBackingBarAngledConfiguration(nqDirectory.pathNycamConfig);

        /// <summary>
        /// True when the master stripe camera has no colours (with the camera service).
        /// </summary>
        public bool IsGrayScaleMode => VISION && stripeCameras.Master != null && stripeCameras.Master.IsGrayScale;

        /// <summary>
        /// Same support check as GetCameraTemperatures, without reading any values.
        /// </summary>
        public bool CameraTemperaturesAvailable()
        {
            if (!VISION)
                return false;

            IAcquisitionStatistics stats = stripeCameras.Master.Statistics;
            return stats.PropertyIsSupported(nameof(stats.SensorTemperature)) || stats.PropertyIsSupported(nameof(stats.BoardTemperature));
        }

        /// <summary>
        /// True only with the camera service and when the master's statistics support the overload
        /// handler.
        /// </summary>
        public bool OverloadHandlerAvailable()
        {
            if (!VISION)
                return false;

            return stripeCameras.Master.Statistics.PropertyIsSupported(nameof(stripeCameras.Master.Statistics.OverloadHandlerActive));
        }

        /// <summary>
        /// Reads the master's statistics without a VISION check, so it needs the camera service
        /// master to be present.
        /// </summary>
        public bool GetOverloadHandlerStatistics(out double threshold, out double fillState)
        {
            IAcquisitionStatistics stats = stripeCameras.Master.Statistics;
            threshold = stats.OverloadHandlerThreshold;
            fillState = stats.OverloadHandlerCameraBufferFillState;

            return stats.OverloadHandlerActive;
        }

        public void RefreshOverloadHandler()
        {
            if (!VISION)
                return;

            stripeCameras.Master.RefreshOverloadHandler();
        }

        /// <summary>
        /// Direct path only, 1-based camera ID. A missing camera is ignored.
        /// </summary>
        public void SetGainBoost(int cameraID, bool gainBoost)
        {
            if (m_uEyes == null || m_uEyes[cameraID - 1] == null)
                return;

            m_uEyes[cameraID - 1].SetGainBoost(gainBoost);
        }

        /// <summary>
        /// Sets the mirror both through the camera service and on every direct-path camera, so
        /// whichever path is active gets it.
        /// </summary>
        public void SetLeftRightMirrorForStripeCameras(bool activate)
        {
            stripeCameras.ApplyMirrorLeftRight(activate);

            if (m_uEyes != null)
            {
                foreach (nqEye lCamera in m_uEyes)
                {
                    if (lCamera != null)
                        lCamera.set_LeftRightMirror(activate);
                }
            }
        }

        public void SetLeftRightMirrorForTraversingCameras(bool activate)
        {
            if (TraversingCamera != null)
            {
                TraversingCamera.set_LeftRightMirror(activate);
            }
        }

        public void SetUpDownMirrorForStripeCameras(bool activate)
        {
            stripeCameras.ApplyMirrorUpDown(activate);

            if (m_uEyes != null)
            {
                foreach (nqEye lCamera in m_uEyes)
                {
                    if (lCamera != null)
                        lCamera.set_UpDownMirror(activate);
                }
            }
        }

        public void SetUpDownMirrorForTraversingCameras(bool activate)
        {
            if (TraversingCamera != null)
            {
                TraversingCamera.set_UpDownMirror(activate);
            }
        }

        /// <summary>
        /// cameraID is 1-based. False when there are no cameras or the slot is empty.
        /// </summary>
        public bool IsOpen(int cameraID)
        {
            return m_uEyes != null && m_uEyes[cameraID - 1] != null && m_uEyes[cameraID - 1].IsOpen();
        }

        public global::uEye.SENSORINFO GetSensorInfo(int cameraID)
        {
            if (m_uEyes != null && m_uEyes[cameraID - 1] != null)
            {
                m_uEyes[cameraID - 1].GetSensorInfo();
            }

            return m_uEyes[cameraID - 1].sensorInfo;
        }

        /// <summary>
        /// Returns a default CAMINFO when the slot is empty.
        /// </summary>
        public global::uEye.CAMINFO GetCameraInfo(int cameraID)
        {
            var lCameraInfo = new global::uEye.CAMINFO();

            if (m_uEyes != null && m_uEyes[cameraID - 1] != null)
            {
                m_uEyes[cameraID - 1].GetCameraInfo(ref lCameraInfo);
            }

            return lCameraInfo;
        }

        /// <summary>
        /// Maximum time the direct stripe thread keeps retrying after a lost camera. 0 or less
        /// turns retrying off.
        /// </summary>
        public int ReconnectTimeout_ms { get; set; }

        /// <summary>
        /// Hook called on each stripe timeout, before the machine-stopped notifications.
        /// </summary>
        protected virtual void doEventTimeOut()
        {
        }

        /// <summary>
        /// Notifies that the machine is stopped (no images arrive).
        /// </summary>
        protected virtual void doEventMachineStopped()
        {
            // Copies the delegate to a local so that one stays valid for both the check and the
            // call.
            var lEvent = NotifyMachineZeroSpeed;
            if (lEvent != null)
                lEvent();
        }

        /// <summary>
        /// Hook called after a pause or resume of the stripe cameras, so derived classes can
        /// realign their counters with the new image stream.
        /// </summary>
        public virtual void doSynchroniseStatisticCounters()
        {
        }

        /// <summary>
        /// Hook called during and after setup and on shutdown of the direct path.
        /// </summary>
        protected virtual void doEventUpdateInfos()
        {
        }

        /// <summary>
        /// Hands a complete camera frame (one stripe per camera) on for evaluation.
        /// </summary>
        /// <param name="err">The current emergency error status</param>
        /// <param name="unlockBufferAction">Unlocks the stripe buffers after evaluation</param>
        protected abstract void doEventCameraFrame(IntPtr[] aLastStripes, Int64[] aTopLines, int[] aMissedTriggers, long aHardwareTimestamp, EmergencyError err, Action unlockBufferAction);

        /// <summary>
        /// Direct copy of length bytes between native buffers with the C runtime's memcpy.
        /// </summary>
        [DllImport("msvcrt.dll", EntryPoint = "memcpy")]
        public static extern void CopyMemory(IntPtr pDest, IntPtr pSrc, int length);

        /// <summary>
        /// Hands a complete camera frame (one stripe per camera) on for evaluation.
        /// </summary>
        /// <param name="err">The current emergency error status</param>
        protected abstract void doEventCameraFrame(IntPtr[] aLastStripes, Int64[] aTopLines, int[] aMissedTriggers, long aHardwareTimestamp, EmergencyError err);

        protected abstract void doEventTraversingCameraThreadInitialized();

        protected abstract void doEventTraversingCameraThreadFinished();

        protected abstract void doEventTraversingCameraFrame(IntPtr lastImage);

        /// <summary>
        /// Current line speed. Both threads read it every cycle to fill the emergency error record,
        /// and the direct thread also uses it for the missed-trigger threshold.
        /// </summary>
        protected abstract double GetCurrentSpeed_m_per_sec();

        /// <summary>
        /// Speed below which missed triggers are not counted. The direct thread reads it once at
        /// start.
        /// </summary>
        protected abstract double GetMinSpeedMissedTriggerDetect_m_per_sec();

        private bool specialCaseDisableCheckI2CReturnCode;

        /// <summary>
        /// Only stored and returned in this class.
        /// </summary>
        public bool SpecialCaseDisableCheckI2CReturnCode
        {
            get
            {
                return specialCaseDisableCheckI2CReturnCode;
            }
            set
            {
                specialCaseDisableCheckI2CReturnCode = value;
            }
        }

        /// <summary>
        /// Stops acquisition. With the camera service the service pauses. On the direct path the
        /// line-distance-correction output is set, each camera's live video and image queue are
        /// stopped, and the caller's image IDs and buffer pointers are cleared.
        /// </summary>
        private void PauseStripeCameras(int[] previousImageIDs, IntPtr[] lastStripes, bool prohibitConfigureGPIOForI2C = false)
        {
            if (VISION)
            {
                stripeCameras.Pause();
            }
            else
            {
                HandleSendConfigureGPIOForI2C(prohibitConfigureGPIOForI2C);

                m_ioController.SetIO(IOPins.LineDistanceCorrection, true);

                for (int i = 0; i < m_uEyes.Length; i++)
                {
                    // A forced stop followed by leaving the image queue; ResumeStripeCameras
                    // reverses both steps.
                    CheckUEyeReturnCode(m_uEyes[i].StopLiveVideo(Native.IS_FORCE_VIDEO_STOP), "nqEye.StopLiveVideo");
                    CheckUEyeReturnCode(m_uEyes[i].ExitImageQueue(), "nqEye.ExitImageQueue");
                    // Zeroing these makes the next frame start fresh, so stale pointers are never
                    // unlocked or compared.
                    previousImageIDs[i] = 0;
                    lastStripes[i] = IntPtr.Zero;
                }

            }
            // After a pause no buffers count as locked, so both flags are cleared here on both
            // paths.
            allStripeBuffersLocked = false;
            allTraversingBuffersLocked = false;
        }

        /// <summary>
        /// Set when a stripe camera reported that it had no free destination memory, cleared again
        /// by the next pause.
        /// </summary>
        private bool allStripeBuffersLocked;
        public bool AllStripeBuffersLocked => allStripeBuffersLocked;

        private bool allTraversingBuffersLocked;

        public bool AllTraversingBuffersLocked => allTraversingBuffersLocked;

        /// <summary>
        /// Null on the direct path. With the camera service it needs a master.
        /// </summary>
        public AoiCalculator AoiCalculator
        {
            get
            {
                if (!VISION)
                    return null;

                return stripeCameras.Master.Settings.AoiCalculator;
            }
        }

        /// <summary>
        /// True selects the hardware trigger, false the software trigger, on either path.
        /// </summary>
        public void SetExternalTriggerEnabledState(bool isEnabled)
        {
            if (VISION)
                stripeCameras.SetExternalTriggerState(isEnabled);
            else
                SetTriggerForStripeCameras(isEnabled ? Native.IS_SET_TRIGGER_HI_LO : Native.IS_SET_TRIGGER_SOFTWARE);
        }

        /// <summary>
        /// Reverses PauseStripeCameras: the image queue is initialized again, capture starts
        /// without waiting, and the line-distance-correction output is reset.
        /// </summary>
        private void ResumeStripeCameras(bool prohibitConfigureGPIOForI2C = false)
        {
            if (VISION)
            {
                stripeCameras.Resume();
                return;
            }

            foreach (nqEye camera in m_uEyes)
            {
                CheckUEyeReturnCode(camera.InitImageQueue(0));
                CheckUEyeReturnCode(camera.CaptureVideo(Native.IS_DONT_WAIT));
            }

            HandleSendConfigureGPIOForI2C(prohibitConfigureGPIOForI2C);

            m_ioController.ResetIO(IOPins.LineDistanceCorrection, true);
        }

        /// <summary>
        /// Configures the master's GPIO for I2C only for a serial-port master, with permission
        /// granted just for this call and the previous value restored afterwards.
        /// </summary>
        private void HandleSendConfigureGPIOForI2C(bool prohibitConfigureGPIOForI2C)
        {

            if (prohibitConfigureGPIOForI2C || MasterCamera.PortType != SerialPortType.SerialPort)
                return;

            bool existingValue = MasterCamera.AllowConfigureGPIOforI2C;
            MasterCamera.AllowConfigureGPIOforI2C = true;

            MasterCamera.ConfigureGPIOforI2C();

            MasterCamera.AllowConfigureGPIOforI2C = existingValue;
        }



        /// <summary>
        /// Pause followed by resume. The pause clears the image IDs and buffer pointers, so the
        /// next frame starts from a clean state.
        /// </summary>
        private void RestartStripeCameras(int[] previousImageIDs, IntPtr[] lastStripes)
        {
            PauseStripeCameras(previousImageIDs, lastStripes, true);
            ResumeStripeCameras(true);
        }

        /// <summary>
        /// Marks the cameras as uninitialized, then releases them. The camera service unloads its
        /// cameras and returns. The direct path closes each stripe camera, then the stepper motor,
        /// then the traversing camera.
        /// </summary>
        private void ExitAllCameras()
        {
            cameraInitializedOK = false;

            if (VISION)
            {
                stripeCameras.UnloadCameras();
                return;
            }

            // The info update runs before the cameras close, on the direct path only.
            doEventUpdateInfos();
            if (m_uEyes != null)
            {
                foreach (nqEye lCamera in m_uEyes)
                {
                    if (lCamera != null)
                    {
                        // Release order per camera: stop video and wait, leave the queue, clear
                        // the buffer sequence, free memory, close the camera.
                        lCamera.StopLiveVideo(Native.IS_WAIT | Native.IS_FORCE_VIDEO_STOP);
                        lCamera.ExitImageQueue();
                        lCamera.ClearSequence();
                        lCamera.FreeImageMem();
                        lCamera.ExitCamera();
                    }
                }
            }

            if (TraversingCameraStepperMotor != null)
                TraversingCameraStepperMotor.Uninitialize();

            if (TraversingCamera != null)
            {
                // Waits only if the traversing thread ever ran. Its finally block sets the event,
                // even after an exception.
                if (CurrentTraversingCameraState != uEyeThreadState.NoThread)
                    TraversingCameraMayBeClosed.WaitOne();

                TraversingCamera.StopLiveVideo(Native.IS_WAIT | Native.IS_FORCE_VIDEO_STOP);
                TraversingCamera.ExitImageQueue();
                TraversingCamera.ClearSequence();
                TraversingCamera.FreeImageMem();
                TraversingCamera.ExitCamera();
            }
        }

        /// <summary>
        /// Lets the catch below receive exceptions such as access violations from native camera
        /// code, which would otherwise end the process.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        private void StripeCameraThreadFunction(int aThreadId)
        {
            // Services are looked up when the thread starts, so they must be registered before
            // StartCameraThread.
            m_ioController = ServiceExtensions.Services[ServiceType.IOController] as IIOControl;
            m_cameraEventService = ServiceExtensions.Services[ServiceType.CameraService] as CameraInfoService;

            int threadID = aThreadId;
            log.Info("New stripe camera thread with sequency ID {0} is started.", threadID);
            try
            {
                // Per-camera arrays sized by the expected count. The stripes array is filled again
                // with every frame.
                int[] previousImageIDs = new int[NumberOfStripeCamerasExpected];
                int[] previousStripeHeapIndex = new int[NumberOfStripeCamerasExpected];
                IntPtr[] lastStripes = new IntPtr[NumberOfStripeCamerasExpected];

                ICameraStripe[] stripes = new ICameraStripe[NumberOfStripeCamerasExpected];

                // Fixed at four entries, while the loops run up to NumberOfStripeCamerasExpected.
                int[] missedTriggers = new int[4];

                topLines = new Int64[NumberOfStripeCamerasExpected];

                SkipStripes = new int[NumberOfStripeCamerasExpected];

                skipIdsTimingMeasure = 3;

                GetMinSpeedMissedTriggerDetect_m_per_sec();

                // The thread starts paused. It only captures after a caller requests Running or
                // DesiredPulsing.
                desiredStripeCameraState = uEyeThreadState.Pausing;

                EmergencyError emergencyError = new EmergencyError()
                {
                    Type = EmergencyError.ErrorType.None,
                    Start = DateTime.MinValue,
                    Stop = DateTime.MinValue,
                    CurrentSpeed_MperS = 0
                };
                // Restart flags. They are set each cycle and cleared again after waiting.
                bool[] cameraDoesNeedRestart = new bool[NumberOfStripeCamerasExpected];

                // One pass per frame. It ends only when Stopped is requested, and the thread
                // reports Stopped after a final one-second sleep.
                while (desiredStripeCameraState != uEyeThreadState.Stopped)
                {
                    // The error record is reused across frames. Start marks the beginning of this
                    // cycle so Duration can measure the handling.
                    emergencyError.Start = DateTime.Now;
                    emergencyError.CurrentSpeed_MperS = this.GetCurrentSpeed_m_per_sec();

                    // An error recorded in the previous cycle, such as an overload, leads to a
                    // full pause and resume of the cameras.
                    if (emergencyError.Active)
                    {
                        log.Warn(@"Camera thread with sequency ID {0} starts to handle an emergency error.", threadID);
                        PauseStripeCameras(previousStripeHeapIndex, lastStripes, true);
                        skipIdsTimingMeasure = 3;

                        // Top lines are aligned to camera 0 and missed-trigger counts are cleared,
                        // because frames before the restart no longer line up.
                        for (int iCam = 0; iCam < NumberOfStripeCamerasExpected; iCam++)
                        {
                            topLines[iCam] = topLines[0];//set top line to the value of the previous top line
                            missedTriggers[iCam] = 0;//count of missed strips - counted by encoder clock
                        }

                        doSynchroniseStatisticCounters();

                        // After the restart the error type is set to CameraResetOrOverload, so the
                        // next frame carries it to the handler.
                        ResumeStripeCameras(true);

                        allStripeBuffersLocked = false;

                        emergencyError.Type = EmergencyError.ErrorType.CameraResetOrOverload;
                        emergencyError.ErrorMessage = @"Camera Reset or Overload";
                        emergencyError.Stop = DateTime.Now;

                        log.Warn("Camera thread with sequency ID {0} is finished handling an emergency error after {1}ms", threadID, (int)emergencyError.Duration.TotalMilliseconds);
                    }
                    else
                    {
                        // No error was pending, so the record is cleared for the new frame.
                        emergencyError.Type = EmergencyError.ErrorType.None;
                        emergencyError.ErrorMessage = string.Empty;
                    }

                    // check pause action

                    if (desiredStripeCameraState == uEyeThreadState.Pausing)
                    {
                        // Acquisition is paused before the state is reported, so a waiting caller
                        // returns only after the cameras have stopped.
                        PauseStripeCameras(previousStripeHeapIndex, lastStripes, true);
                        CurrentStripeCameraState = uEyeThreadState.Pausing;

                        // Polls every 250 ms until a caller requests another state.
                        while (desiredStripeCameraState == uEyeThreadState.Pausing)
                        {
                            Thread.Sleep(250);
                        }

                        // A request for Stopped skips the resume, and the outer loop ends.
                        if (desiredStripeCameraState == uEyeThreadState.Running ||
                            desiredStripeCameraState == uEyeThreadState.DesiredPulsing)
                        {
                            ResumeStripeCameras(true);

                            // Running is reported only after the cameras are capturing again, and
                            // listeners of the camera service are told.
                            CurrentStripeCameraState = uEyeThreadState.Running;
                            (ServiceExtensions.Services[ServiceType.CameraInfoService] as CameraInfoService)?.FireCameraResumed();
                            skipIdsTimingMeasure = 3;
                            // Cameras 1 and up take the top line of camera 0, so the stripes of
                            // the next frame line up.
                            for (int iCam = 1; iCam < NumberOfStripeCamerasExpected; iCam++)
                            {
                                topLines[iCam] = topLines[0];
                            }

                            doSynchroniseStatisticCounters();
                        }
                    }

                    for (int iCam = 0; iCam < NumberOfStripeCamerasExpected; iCam++)
                    {
                        cameraDoesNeedRestart[iCam] = true;
                    }

                    // now running state video capture

                    if (desiredStripeCameraState == uEyeThreadState.Running ||
                        desiredStripeCameraState == uEyeThreadState.DesiredPulsing)
                    {

                        bool completeFrameSucceess = true;

                        bool lDidReportMachineStopped;
                        // In simulation, the requested stripe skips go to each simulator as
                        // missing triggers, and the counts are reset.
                        if (UseSimulation && TotalSkipStripes > 0)
                        {
                            for (int i = 0; i < m_uEyes.Length; i++)
                            {
                                m_uEyes[i].mEyeSim.SimulateMissingTriggers(SkipStripes[i]);
                                SkipStripes[i] = 0;
                            }
                            TotalSkipStripes = 0;
                        }

                        lDidReportMachineStopped = false;
                        // Waits for one image from each camera. After a timeout the whole set is
                        // waited for again while Running is requested. A pulse request gets a
                        // single try.
                        do
                        {
                            completeFrameSucceess = true;
                            for (int iCam = 0; iCam < NumberOfStripeCamerasExpected; iCam++)
                            {
                                ICameraStripe stripe;
                                // Every camera uses the master timeout. Cameras are waited for in
                                // order, starting with camera 0.
                                AcquisitionResult captureImageResult = stripeCameras.GetCamera(iCam).WaitForImage(Const.WaitForNextImageMasterCameraTimeout, out stripe);
                                // The frame counts as complete only if every camera succeeded in
                                // the last pass.
                                completeFrameSucceess &= captureImageResult == AcquisitionResult.Success;

                                switch (captureImageResult)
                                {
                                    // Keeps the stripe for the unlock callback, its data pointer
                                    // for the frame event, and camera 0's timestamp as the frame
                                    // timestamp.
                                    case AcquisitionResult.Success:
                                        stripes[iCam] = stripe;
                                        lastStripes[iCam] = stripe.Data;
                                        previousImageIDs[iCam] = stripe.ID;
                                        lastTimeStamp0 = stripe.TimeStamp.Ticks;
                                        lDidReportMachineStopped = false;
                                        emergencyError.Type = EmergencyError.ErrorType.None;
                                        emergencyError.ErrorMessage = string.Empty;
                                        break;
                                    // Overload and restart-needed results are stored in the
                                    // record. The next cycle sees an active error and restarts the
                                    // cameras.
                                    case AcquisitionResult.Overload:
                                        emergencyError.Type = EmergencyError.ErrorType.CameraResetOrOverload;
                                        emergencyError.ErrorMessage = "Error Overload";
                                        break;
                                    case AcquisitionResult.RestartNecessary:
                                        emergencyError.Type = EmergencyError.ErrorType.NoImageError;
                                        emergencyError.ErrorMessage = "Error needs camera restart";
                                        break;
                                    // A timeout counts as a machine stop. Both the virtual hook
                                    // and the camera service are told, on every timeout.
                                    case AcquisitionResult.Timeout:
                                        lDidReportMachineStopped = true;
                                        doEventTimeOut();
                                        if (TriggersSinceLastMachineStopCounter > 5)
                                            TriggersSinceLastMachineStopCounter = 0;

                                        doEventMachineStopped();
                                        if (m_cameraEventService != null)
                                            m_cameraEventService.FireMachineStopped();
                                        break;
                                }
                            }// loop wait for image
                        }
                        while (lDidReportMachineStopped && desiredStripeCameraState == uEyeThreadState.Running);

                        // After the single pulse frame the thread goes back to Pausing by itself,
                        // reporting it at once.
                        if (desiredStripeCameraState == uEyeThreadState.DesiredPulsing)
                        {
                            desiredStripeCameraState = uEyeThreadState.Pausing;
                            CurrentStripeCameraState = uEyeThreadState.Pausing;
                        }

                        // unset the flag for camera restart when a new stripe has arrived                              
                        for (int iCam = 0; iCam < NumberOfStripeCamerasExpected; iCam++)
                        {
                            cameraDoesNeedRestart[iCam] = false;
                        }

                        GetCurrentSpeed_m_per_sec();

                        if (completeFrameSucceess)
                        {
                            // The handler receives the frame together with a callback that unlocks
                            // its stripes. Incomplete frames are not passed on.
                            doEventCameraFrame(lastStripes, topLines, missedTriggers, lastTimeStamp0,
                                emergencyError, () => UnlockBuffers(stripes));
                        }
                    }
                }

                // Waits one second before reporting Stopped, so a caller waiting in
                // ChangeStripeCameraStateSync returns only after this pause.
                Thread.Sleep(1000);
                CurrentStripeCameraState = uEyeThreadState.Stopped;
            }
            catch (Exception ex)
            {
                // Reporting Exception ends any state wait, because the Change...StateSync methods
                // ignore a thread in that state.
                CurrentStripeCameraState = uEyeThreadState.Exception;
                log.Error(ex, "StripeCameraThreadFunction error");
                string threadName = Thread.CurrentThread.Name;
                // Passes the exception to the handler through the captured synchronization
                // context, with the thread name and sequence ID.
                SynchronizationContext.Current.Post((state) => nqExceptionHandler.HandleExceptionWithID(threadName, ex, threadID), null);
            }
        }

        /// <summary>
        /// Unlock callback of a camera service frame. Every stripe of the frame is unlocked.
        /// </summary>
        protected virtual void UnlockBuffers(ICameraStripe[] stripes)
        {
            foreach (ICameraStripe stripe in stripes)
            {
                stripe.Unlock();
            }
        }

        /// <summary>
        /// Unlocks each direct camera's last buffer by address. IntPtr.Zero entries left by a pause
        /// are passed on unchanged.
        /// </summary>
        protected virtual void UnlockAllBuffers(IntPtr[] lastStripes)
        {
            for (int i = 0; i < m_uEyes.Length; i++)
            {
                log.Trace("Camera {0}: Unlocking buffer at address: {1}.", i, lastStripes[i]);
                m_uEyes[i].UnlockSeqBuf((int)Native.IS_IGNORE_PARAMETER, lastStripes[i]);
            }
        }

        /// <summary>
        /// Direct-path stripe loop. It waits for the master image, fires the traversing trigger,
        /// then waits for the slave images, checks every driver result, detects missed triggers
        /// from device timestamps, and passes complete frames on.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        private void StripeCameraThreadFunctionOld(int aThreadId)
        {
            m_ioController = ServiceExtensions.Services[ServiceType.IOController] as IIOControl;
            m_cameraEventService = ServiceExtensions.Services[ServiceType.CameraService] as CameraInfoService;
            int threadID = aThreadId;
            log.Info("New stripe camera thread with sequency ID {0} is started.", threadID);
            try
            {
                // Per-camera buffers for the driver results and timestamps of the current and
                // previous frames. lastTimeStamps holds the previous interval, not a timestamp.
                int[] imageIDs = new int[NumberOfStripeCamerasExpected];
                int[] previousImageIDs = new int[NumberOfStripeCamerasExpected];

                IntPtr[] lastStripeBuffers = new IntPtr[NumberOfStripeCamerasExpected];
                int[] returnCodes = new int[NumberOfStripeCamerasExpected];
                long[] previousStripeTimeStampsUs = new long[NumberOfStripeCamerasExpected];
                long[] stripeTimeStampsUs = new long[NumberOfStripeCamerasExpected];
                long[] lastTimeStamps = new long[NumberOfStripeCamerasExpected];
                long[] diffTimeStamps = new long[NumberOfStripeCamerasExpected];
                int[] missedTriggers = new int[4];

                topLines = new Int64[NumberOfStripeCamerasExpected];

                SkipStripes = new int[NumberOfStripeCamerasExpected];

                skipIdsTimingMeasure = 3;

                // Read once per thread start, so a changed minimum speed applies only after a
                // restart.
                double lMinSpeedMissedTriggerDetect_m_per_sec = GetMinSpeedMissedTriggerDetect_m_per_sec();

                desiredStripeCameraState = uEyeThreadState.Pausing;

                EmergencyError emergencyError = new EmergencyError()
                {
                    Type = EmergencyError.ErrorType.None,
                    Start = DateTime.MinValue,
                    Stop = DateTime.MinValue,
                    CurrentSpeed_MperS = 0,
                    ErrorMessage = string.Empty
                };
                // Sized by the array of cameras that exist, not by the expected count.
                bool[] cameraDoesNeedRestart = new bool[m_uEyes.Length];

                while (desiredStripeCameraState != uEyeThreadState.Stopped)
                {

                    emergencyError.Start = DateTime.Now;
                    emergencyError.CurrentSpeed_MperS = this.GetCurrentSpeed_m_per_sec();

                    if (emergencyError.Active)
                    {
                        log.Warn(@"Camera thread with sequency ID {0} starts to handle an emergency error.", threadID);
                        PauseStripeCameras(previousImageIDs, lastStripeBuffers, true);
                        skipIdsTimingMeasure = 3;

                        for (int iCam = 0; iCam < NumberOfStripeCamerasExpected; iCam++)
                        {
                            topLines[iCam] = topLines[0];//set top line to the value of the previous top line
                            missedTriggers[iCam] = 0;//count of missed strips - counted by encoder clock
                        }

                        doSynchroniseStatisticCounters();

                        ResumeStripeCameras(true);

                        allStripeBuffersLocked = false;

                        emergencyError.Type = EmergencyError.ErrorType.CameraResetOrOverload;
                        emergencyError.ErrorMessage = @"Camera reset or overload";
                        emergencyError.Stop = DateTime.Now;

                        log.Warn("Camera thread with sequency ID {0} is finished handling an emergency error after {1}ms", threadID, (int)emergencyError.Duration.TotalMilliseconds);
                    }
                    else
                    {
                        emergencyError.Type = EmergencyError.ErrorType.None;
                        emergencyError.ErrorMessage = string.Empty;
                    }

                    // check pause action

                    if (desiredStripeCameraState == uEyeThreadState.Pausing)
                    {
                        PauseStripeCameras(previousImageIDs, lastStripeBuffers, true);

                        CurrentStripeCameraState = uEyeThreadState.Pausing;

                        while (desiredStripeCameraState == uEyeThreadState.Pausing)
                        {
                            Thread.Sleep(250);
                        }

                        if (desiredStripeCameraState == uEyeThreadState.Running ||
                            desiredStripeCameraState == uEyeThreadState.DesiredPulsing)
                        {
                            ResumeStripeCameras(true);

                            CurrentStripeCameraState = uEyeThreadState.Running;
                            (ServiceExtensions.Services[ServiceType.CameraInfoService] as CameraInfoService)?.FireCameraResumed();
                            skipIdsTimingMeasure = 3;
                            for (int iCam = 1; iCam < NumberOfStripeCamerasExpected; iCam++)
                            {
                                topLines[iCam] = topLines[0];
                            }

                            doSynchroniseStatisticCounters();
                        }
                    }

                    // Every camera is marked for a possible restart until it delivers an image.
                    for (int iCam = 0; iCam < m_uEyes.Length; iCam++)
                        cameraDoesNeedRestart[iCam] = true;
                    // now running state video capture

                    if (desiredStripeCameraState == uEyeThreadState.Running ||
                        desiredStripeCameraState == uEyeThreadState.DesiredPulsing)
                    {

                        bool completeFrameSucceess = true;

                        bool lDidReportMachineStopped = false;
                        double lCurrentSpeed_m_per_sec;
                        // Simulation only: pending skips become missing triggers in the
                        // simulators.
                        if (UseSimulation && TotalSkipStripes > 0)
                        {
                            for (int i = 0; i < m_uEyes.Length; i++)
                            {
                                m_uEyes[i].mEyeSim.SimulateMissingTriggers(SkipStripes[i]);
                                SkipStripes[i] = 0;
                            }
                            TotalSkipStripes = 0;
                        }

                        do
                        {
                            // The master camera waits up to the configured master timeout. Its
                            // result decides whether the slave cameras are read at all.
                            returnCodes[0] = m_uEyes[0].WaitForNextImage(
                                          (uint)(Const.WaitForNextImageMasterCameraTimeout.TotalMilliseconds),
                                          ref lastStripeBuffers[0], ref imageIDs[0]);

                            // A master timeout counts as a machine stop and is reported on each
                            // repeat.
                            if (returnCodes[0] == Native.IS_TIMED_OUT)
                            {
                                lDidReportMachineStopped = true;
                                CameraErrors.StripeCameras.IS_TIMED_OUT_Errors++;
                                doEventTimeOut();
                                if (TriggersSinceLastMachineStopCounter > 5)
                                {
                                    TriggersSinceLastMachineStopCounter = 0;
                                }

                                doEventMachineStopped();
                                if (m_cameraEventService != null)
                                {
                                    m_cameraEventService.FireMachineStopped();
                                }

                                // With several cameras, the first master timeout since the last
                                // image restarts all stripe cameras once. Later timeouts in the
                                // same stop do not restart them again.
                                if (m_uEyes.Length > 1)
                                {
                                    //master camera did report machine stopped for the first time since last frame
                                    if (cameraDoesNeedRestart[0])
                                    {
                                        log.Info("Camera 0: WaitForNextImage timed out for the first time since the last stripe arrived.");
                                        RestartStripeCameras(previousImageIDs, lastStripeBuffers);
                                        cameraDoesNeedRestart[0] = false; //dont restart the other cameras in this step.
                                    }
                                }
                                else
                                {
                                    // With a single camera there is no restart. The last buffer is
                                    // unlocked instead, so it can be filled again.
                                    if (cameraDoesNeedRestart[0])
                                    {
                                        log.Info("Camera 0: WaitForNextImage timed out although a trigger took place.");
                                        cameraDoesNeedRestart[0] = false; //dont log it again.                                            
                                    }
                                    // Unlock existing buffer
                                    log.Trace("Camera 0: Unlocking buffer at address: {0}.", lastStripeBuffers[0]);
                                    m_uEyes[0].UnlockSeqBuf((int)Native.IS_IGNORE_PARAMETER, lastStripeBuffers[0]);
                                }
                            }


                        } while (returnCodes[0] == Native.IS_TIMED_OUT && desiredStripeCameraState == uEyeThreadState.Running);

                        // After a pulse frame the thread goes back to Pausing on its own.
                        if (desiredStripeCameraState == uEyeThreadState.DesiredPulsing)
                        {
                            desiredStripeCameraState = uEyeThreadState.Pausing;
                            CurrentStripeCameraState = uEyeThreadState.Pausing;
                        }
                        // The master has either delivered an image or left the wait, so it is no
                        // longer marked for restart.
                        cameraDoesNeedRestart[0] = false;
                        lCurrentSpeed_m_per_sec = GetCurrentSpeed_m_per_sec();
                        // Reads the device timestamp of the master image for the frame timestamp
                        // and for the interval check.
                        if (returnCodes[0] == Native.IS_SUCCESS)
                        {
                            m_uEyes[0].GetImageInfo(imageIDs[0], ref imageInfo, imageInfoSize); //test u64TimestampDevice
                            long lEyeTimeStamp = (long)imageInfo.u64TimestampDevice;

                            long difference = 0;
                            try
                            {
                                difference = lEyeTimeStamp - lastTimeStamp0;
                            }
                            catch (Exception e)
                            {
                                throw new ArithmeticException(
                                    string.Format(
                                        string.Format("Arithmetic problem detected: imageInfo.u64TimestampDevice={0}, lastTimeStamp0={1}.", imageInfo.u64TimestampDevice, lastTimeStamp0)),
                                    e);
                            }

                            double imageDelta = (difference / 10000000.0) /*seconds*/;
                            double cameraFrameDuration = (1.0 / imageDelta) * iCameraStatusCycles * fpga_mm * 60.0 / 1000.0;//m per minute

                            // The master's device timestamp becomes the frame timestamp passed to
                            // doEventCameraFrame.
                            lastTimeStamp0 = lEyeTimeStamp;

                            // With real cameras, a frame that is being skipped does not update the
                            // master timestamp, so the skipped interval is added to the next one.
                            if (!UseSimulation)
                            {
                                if (SkipStripes[0] <= 0)
                                    stripeTimeStampsUs[0] = (long)imageInfo.u64TimestampDevice;
                            }
                            else
                            {
                                stripeTimeStampsUs[0] = (long)imageInfo.u64TimestampDevice;
                            }
                        }

                        // Any master result other than a timeout counts as a trigger. The
                        // traversing hook fires, and the slave cameras are read with their short
                        // timeout.
                        if (returnCodes[0] != Native.IS_TIMED_OUT)
                        {
                            TriggersSinceLastMachineStopCounter++;

                            // call soft trigger for traversing camera
                            triggerTraversingCamera();

                            // Slaves wait only 64 ms, because their images should already be there
                            // once the master has one.
                            for (int iCam = 1; iCam < m_uEyes.Length; iCam++)
                            {
                                returnCodes[iCam] = m_uEyes[iCam].WaitForNextImage(
                                   Const.WaitForNextImageSlaveCamerasTimeout,
                                   ref lastStripeBuffers[iCam], ref imageIDs[iCam]);
                            }

                            for (int iCam = 0; iCam < m_uEyes.Length; iCam++)
                            {
                                bool lEvaluateAgain;
                                // Evaluates each camera's result. After a successful reconnect the
                                // new result is evaluated again.
                                do
                                {
                                    lEvaluateAgain = false;

                                    if (emergencyError.Active)
                                    {
                                        log.Warn("Entering camera result evaluation after EmergencyError after {0}ms", (int)emergencyError.Duration.TotalMilliseconds);
                                    }
                                    switch (returnCodes[iCam])
                                    {
                                        case Native.IS_TIMED_OUT:
                                            // Timeouts are not really okay, because all images of the captured web must be the same size
                                            // Otherwise the algorithm erroneously detects an line distance error
                                            // Timeouts can originate from missed triggers

                                            if (cameraDoesNeedRestart[iCam])
                                            {
                                                log.Error("Camera {0}: WaitForNextImage timed out although a trigger took place.", iCam);
                                                cameraDoesNeedRestart[iCam] = false; //dont log it again.
                                            }
                                            CameraErrors.StripeCameras.IS_TIMED_OUT_Errors++;
                                            lDidReportMachineStopped = true;

                                            break;

                                        case Native.IS_INVALID_PARAMETER:
                                            log.Error("Camera {0}: WaitForNextImage returned INVALID_PARAMETER. (One of the submitted parameters is outside the valid range or is not supported for this sensor or is not available in this mode.)", iCam);
                                            CameraErrors.StripeCameras.IS_INVALID_PARAMETER_Errors++;
                                            break;

                                        case Native.IS_INVALID_MEMORY_POINTER:
                                            log.Error("Camera {0}: WaitForNextImage returned INVALID_MEMORY_POINTER. (Invalid pointer or invalid memory ID.)", iCam);
                                            CameraErrors.StripeCameras.IS_INVALID_MEMORY_POINTER_Errors++;
                                            break;

                                        case Native.IS_SUCCESS:
                                            log.Trace("Camera {0}: WaitForNextImage: imageID = {1}; buffer address: {2}.", iCam, imageIDs[iCam], lastStripeBuffers[iCam]);

                                            // Consecutive images should differ by one ID. Other
                                            // steps are logged but not counted as errors.
                                            int imageIDDifference = imageIDs[iCam] - previousImageIDs[iCam];
                                            if (imageIDDifference != 1)
                                            {
                                                //After an camera error occurs, the drift ID is also incremented
                                                //this type of increment does not suggest an error.
                                                log.Warn("Camera {0}: WaitForNextImage: imageIDDifference = {1}.", iCam, imageIDDifference);
                                            }
                                            // The stored ID is reduced modulo the number of driver
                                            // buffers.
                                            previousImageIDs[iCam] = imageIDs[iCam] % numberOfDriverImageBuggersPerStripeCamera;
                                            if (!UseSimulation)
                                            {
                                                // While camera i is being skipped on real hardware,
                                                // its timestamp is left unchanged.
                                                if (SkipStripes[iCam] > 0)
                                                    break;

                                                m_uEyes[iCam].GetImageInfo(imageIDs[iCam], ref imageInfo, imageInfoSize);
                                                //test u64TimestampDevice
                                                stripeTimeStampsUs[iCam] = (long)imageInfo.u64TimestampDevice;
                                            }
                                            else
                                            {
                                                m_uEyes[iCam].GetImageInfo(imageIDs[iCam], ref imageInfo, imageInfoSize);
                                                stripeTimeStampsUs[iCam] = (long)imageInfo.u64TimestampDevice;

                                            }
                                            break;

                                        // Capture status errors mark the frame as NoImageError.
                                        // The status flags are then counted one by one and each is
                                        // handled separately.
                                        case Native.IS_CAPTURE_STATUS:
                                            {
                                                emergencyError.Type = EmergencyError.ErrorType.NoImageError;

                                                CameraErrors.StripeCameras.IS_CAP_STATUS_Errors.Total++;

                                                nqEyeStatus.nqEyeStatusFlags status = nqEyeStatus.CaptureStatusAndLogErrors(m_uEyes, iCam, true);
                                                emergencyError.ErrorMessage = status.ToString();

                                                log.Error("CAPTURE_STATUS Error {3} in WaitForNextImage (Camera {0}); imageID = {1}; buffer address: 0x{2:x}.", iCam, imageIDs[iCam], lastStripeBuffers[iCam], status);

                                                if (status == nqEyeStatus.nqEyeStatusFlags.None)
                                                {
                                                    CameraErrors.StripeCameras.IS_CAP_STATUS_Errors.NONE_Errors++;
                                                }
                                                if (status.HasFlag(nqEyeStatus.nqEyeStatusFlags.API_NO_DEST_MEM))
                                                {
                                                    CameraErrors.StripeCameras.IS_CAP_STATUS_Errors.IS_CAP_STATUS_API_NO_DEST_MEM_Errors++;

                                                    // No free destination memory means every driver
                                                    // buffer is locked, so all are unlocked. The flag
                                                    // stays set until the next pause.
                                                    allStripeBuffersLocked = true;

                                                    log.Info("Camera {0}: Trying to unlock all buffers.", iCam);
                                                    //all driver buffers are locked, so it is not possible to aquire single images as it normally should. 
                                                    int unlockResult = m_uEyes[iCam].UnlockAllImageBuffers();
                                                    if (unlockResult == Native.IS_SUCCESS)
                                                        log.Info("Camera {0}: All buffers were unlocked.", iCam);
                                                    else
                                                        log.Error("Camera {0}: {1} of {2} buffers are still locked.", iCam, unlockResult, numberOfDriverImageBuggersPerStripeCamera);

                                                }
                                                if (status.HasFlag(nqEyeStatus.nqEyeStatusFlags.API_IMAGE_LOCKED))
                                                {
                                                    CameraErrors.StripeCameras.IS_CAP_STATUS_Errors.IS_CAP_STATUS_API_IMAGE_LOCKED_Errors++;
                                                }
                                                if (status.HasFlag(nqEyeStatus.nqEyeStatusFlags.DRV_OUT_OF_BUFFERS))
                                                {
                                                    CameraErrors.StripeCameras.IS_CAP_STATUS_Errors.IS_CAP_STATUS_DRV_OUT_OF_BUFFERS_Errors++;
                                                }
                                                // A device that is not ready or a failed USB
                                                // transfer may mean the camera was disconnected. If
                                                // a reconnect timeout is set, the thread retries
                                                // until it gets an image or the time runs out.
                                                if (status.HasFlag(nqEyeStatus.nqEyeStatusFlags.DRV_DEVICE_NOT_READY) || status.HasFlag(nqEyeStatus.nqEyeStatusFlags.USB_TRANSFER_FAILED))
                                                {
                                                    if (status.HasFlag(nqEyeStatus.nqEyeStatusFlags.DRV_DEVICE_NOT_READY))
                                                        CameraErrors.StripeCameras.IS_CAP_STATUS_Errors.IS_CAP_STATUS_DRV_DEVICE_NOT_READY_Errors++;
                                                    else
                                                        CameraErrors.StripeCameras.IS_CAP_STATUS_Errors.IS_CAP_STATUS_USB_TRANSFER_FAILED_Errors++;

                                                    if (ReconnectTimeout_ms > 0)
                                                    {
                                                        log.Warn(@"Lost Camera! Waiting up to {0} milliseconds for for camera {1} is available again.", ReconnectTimeout_ms, iCam);

                                                        // Example: with a timeout of 3000 ms, retries run
                                                        // one after the other, each waiting up to 64 ms,
                                                        // until an image arrives or more than 3000 ms have
                                                        // passed since the first one.
                                                        DateTime lCompleteWaitStartTime = DateTime.Now;
                                                        TimeSpan lTotalDuration = TimeSpan.Zero;
                                                        bool lTotalTimeout;
                                                        int newFrameResult;
                                                        int iRetry = 0;
                                                        do
                                                        {
                                                            iRetry++;
                                                            newFrameResult = m_uEyes[iCam].WaitForNextImage(
                                                                  Const.WaitForNextImageSlaveCamerasTimeout,
                                                                  ref lastStripeBuffers[iCam], ref imageIDs[iCam]);
                                                            // time since the start of the retries, checked against the configured timeout
                                                            lTotalDuration = DateTime.Now - lCompleteWaitStartTime;
                                                            // The elapsed time is measured from the first retry,
                                                            // not per wait.
                                                            lTotalTimeout = lTotalDuration.TotalMilliseconds > ReconnectTimeout_ms;

                                                            log.Warn("WaitForNextImage-Retry #{0} returned 0x{4:x} took ovarall {1}ms. Result Buffer 0x{2:x}, image ID {3}", iRetry, (int)lTotalDuration.TotalMilliseconds, lastStripeBuffers[iCam], imageIDs[iCam], newFrameResult);

                                                        } while (!lTotalTimeout && newFrameResult != Native.IS_SUCCESS);
                                                        // Repeats the GPIO setup for I2C on a serial-port
                                                        // master after the reconnect attempt, whether it
                                                        // succeeded or not.
                                                        if (MasterCamera.PortType == SerialPortType.SerialPort)
                                                        {
                                                            MasterCamera.ConfigureGPIOforI2C();
                                                        }

                                                        emergencyError.Stop = DateTime.Now;
                                                        // After a reconnect, the new result replaces the old
                                                        // one and the switch is left, so the outer loop
                                                        // evaluates it again.
                                                        if (!lTotalTimeout)
                                                        {
                                                            log.Info("Camera {0} seems to be reconnected after {1} milliseconds.", iCam, lTotalDuration.TotalMilliseconds);
                                                            returnCodes[iCam] = newFrameResult;
                                                            lEvaluateAgain = true;
                                                            break;
                                                        }

                                                        // If the camera did not come back, the code goes on
                                                        // to count the remaining flags. The frame stays
                                                        // incomplete.
                                                        log.Info("Camera {0} seems to be still not available after wait time of {1} milliseconds.", iCam, ReconnectTimeout_ms);
                                                    }
                                                }

                                                if (status.HasFlag(nqEyeStatus.nqEyeStatusFlags.DEV_TIMEOUT))
                                                {
                                                    CameraErrors.StripeCameras.IS_CAP_STATUS_Errors.IS_CAP_STATUS_DEV_TIMEOUT_Errors++;
                                                }
                                                if (status.HasFlag(nqEyeStatus.nqEyeStatusFlags.ETH_BUFFER_OVERRUN))
                                                {
                                                    CameraErrors.StripeCameras.IS_CAP_STATUS_Errors.IS_CAP_STATUS_ETH_BUFFER_OVERRUN_Errors++;
                                                }
                                                if (status.HasFlag(nqEyeStatus.nqEyeStatusFlags.ETH_MISSED_IMAGES))
                                                {
                                                    CameraErrors.StripeCameras.IS_CAP_STATUS_Errors.IS_CAP_STATUS_ETH_MISSED_IMAGES_Errors++;
                                                }

                                                // Reached for every capture status that was not
                                                // resolved by a reconnect.
                                                log.Warn("Camera {0}: CAPTURE_STATUS Error handled without retry.", iCam, imageIDs[iCam], lastStripeBuffers[iCam]);
                                                break;
                                            }

                                        case Native.IS_NO_SUCCESS:
                                            log.Error("Camera {0}: WaitForNextImage returned NO_SUCCESS. (General error message.)", iCam);
                                            CameraErrors.StripeCameras.IS_NO_SUCCESS_Errors++;
                                            break;

                                        case Native.IS_IO_REQUEST_FAILED:
                                            log.Error("Camera {0}: WaitForNextImage returned IO_REQUEST_FAILED. (An IO request from the uEye driver failed.)", iCam);
                                            CameraErrors.StripeCameras.IS_IO_REQUEST_FAILED_Errors++;
                                            break;

                                        case Native.IS_CANT_COMMUNICATE_WITH_DRIVER:
                                            log.Error("Camera {0}: WaitForNextImage returned CANT_COMMUNICATE_WITH_DRIVER. (Communication with the driver failed because no driver has been loaded.)", iCam);
                                            CameraErrors.StripeCameras.IS_CANT_COMMUNICATE_WITH_DRIVER_Errors++;
                                            break;

                                        default:
                                            log.Error("Camera {0}: WaitForNextImage returned error code: {1}.", iCam, returnCodes[iCam]);
                                            CameraErrors.StripeCameras.UNKNOWN_Errors++;
                                            break;
                                    }//switch ret_val
                                } while (lEvaluateAgain);

                                //record the status for the current camera
                                cameraDoesNeedRestart[iCam] = returnCodes[iCam] != Native.IS_TIMED_OUT;
                                //if first image not available, do emergency stop:
                                completeFrameSucceess &= returnCodes[iCam] == Native.IS_SUCCESS;
                            }// loop wait for image

                            if (emergencyError.Active)
                            {
                                log.Warn("Exiting result evaluation with EmergencyError after {0}ms", (int)emergencyError.Duration.TotalMilliseconds);
                            }

                            // Any timeout in this frame cancels missed-trigger counts and restarts
                            // the warm-up, because intervals that span a stop are not comparable.
                            if (lDidReportMachineStopped)
                            {
                                for (int iCam = 0; iCam < NumberOfStripeCamerasExpected; iCam++)
                                {
                                    missedTriggers[iCam] = 0;
                                }
                                skipIdsTimingMeasure = 3;
                            }

                            // Frames are evaluated unless real cameras have stripes left to skip.
                            // In simulation they are always evaluated.
                            if (TotalSkipStripes <= 0 || UseSimulation)
                            {
                                // missing trigger detection
                                if (completeFrameSucceess)
                                {
                                    if (!UseSimulation)
                                    {
                                        // Intervals are compared only after the warm-up has
                                        // counted down and while the line runs at least at the
                                        // minimum speed.
                                        if (skipIdsTimingMeasure <= 0 && lCurrentSpeed_m_per_sec >= lMinSpeedMissedTriggerDetect_m_per_sec)
                                        {
                                            for (int iCam = 0; iCam < NumberOfStripeCamerasExpected; iCam++)
                                            {
                                                diffTimeStamps[iCam] = (stripeTimeStampsUs[iCam] - previousStripeTimeStampsUs[iCam]);
                                                // Ratio of this interval to the previous one, minus
                                                // 1. Example: previous 1000, current 3000 gives 2,
                                                // so two triggers were missed. The ratio does not
                                                // depend on the timestamp unit.
                                                double d_value = (diffTimeStamps[iCam] / ((double)lastTimeStamps[iCam]) - 1.0);

                                                // Counting needs hardware camera timers or
                                                // simulation, enabled detection, and a previous
                                                // interval other than 0. Otherwise the count is 0.
                                                missedTriggers[iCam] = (nqTubeScanVersion.HasHardwareCameraTimer || UseSimulation) && _enableMissingTriggerDetection && lastTimeStamps[iCam] != 0
                                                    ? (int)Math.Round(d_value)
                                                    : 0;

                                                // A shorter interval gives a negative value, which
                                                // is clamped to 0.
                                                if (missedTriggers[iCam] < 0)
                                                    missedTriggers[iCam] = 0;

                                                CameraErrors.StripeCameras.TIMING_Errors += missedTriggers[iCam];
                                                if (missedTriggers[iCam] > 0)
                                                {
                                                    log.Warn(
                                                        "Missed trigger detected. Count {0}, cam. index {1}, curr. timestamp diff. {2}, last. timestamp diff. {3}, curr. timestamp {4}, last. timestamp {5}, dVal {6}, speed m/min {7}",
                                                        missedTriggers[iCam], iCam, diffTimeStamps[iCam],
                                                        lastTimeStamps[iCam], stripeTimeStampsUs[iCam],
                                                        previousStripeTimeStampsUs[iCam], d_value, lCurrentSpeed_m_per_sec * 60.0);
                                                    // Reaching the shared threshold, by default 1, turns
                                                    // the frame into a NoImageError, and the next cycle
                                                    // restarts the cameras.
                                                    if (missedTriggers[iCam] >= Const.MissedTriggerAsEmergencyError)
                                                    {
                                                        emergencyError.Type = EmergencyError.ErrorType.NoImageError;
                                                        emergencyError.ErrorMessage = @"Missed Trigger";
                                                        emergencyError.Stop = DateTime.Now;
                                                    }
                                                }
                                                // Stores this interval as the reference for the next
                                                // frame.
                                                lastTimeStamps[iCam] = diffTimeStamps[iCam];
                                                previousStripeTimeStampsUs[iCam] = stripeTimeStampsUs[iCam];
                                            }
                                        }
                                        else
                                        {
                                            // During warm-up the intervals are recorded without
                                            // being compared, so the first measured frame has a
                                            // valid reference.
                                            if (!UseSimulation)
                                            {
                                                for (int iCam = 0; iCam < NumberOfStripeCamerasExpected; iCam++)
                                                {

                                                    diffTimeStamps[iCam] = (stripeTimeStampsUs[iCam] - previousStripeTimeStampsUs[iCam]);
                                                    lastTimeStamps[iCam] = diffTimeStamps[iCam];
                                                    previousStripeTimeStampsUs[iCam] = stripeTimeStampsUs[iCam];
                                                    missedTriggers[iCam] = 0;
                                                }
                                            }

                                            // Each complete frame at speed counts the warm-up
                                            // down. A slow frame sets it back to 3. Starting from
                                            // 3, the fourth frame in a row at speed is the first
                                            // one measured.
                                            if (lCurrentSpeed_m_per_sec >= lMinSpeedMissedTriggerDetect_m_per_sec)
                                                skipIdsTimingMeasure--;
                                            else
                                                skipIdsTimingMeasure = 3;

                                        }
                                    }
                                    // Buffers of a complete frame go to the handler and are not
                                    // unlocked here.
                                    doEventCameraFrame(lastStripeBuffers, topLines, missedTriggers, lastTimeStamp0, emergencyError);
                                    // Counts are reset after the handler has seen them, so each
                                    // frame reports only its own missed triggers.
                                    for (int iCam = 0; iCam < NumberOfStripeCamerasExpected; iCam++)
                                    {
                                        missedTriggers[iCam] = 0; //reset missedTriggers
                                    }
                                }
                                else
                                    UnlockAllBuffers(lastStripeBuffers);
                            }
                            else
                            {
                                // An incomplete or skipped frame is unlocked right away. With real
                                // cameras, each skipped frame reduces camera 0's skip count.
                                UnlockAllBuffers(lastStripeBuffers);
                                if (!UseSimulation)
                                    SkipStripes[0] -= 1;

                            }
                        }

                        if (emergencyError.Active)
                        {
                            log.Warn("Finished Camera Reading with EmergencyError after {0}ms", (int)emergencyError.Duration.TotalMilliseconds);
                        }
                    }
                }
                Thread.Sleep(1000);
                CurrentStripeCameraState = uEyeThreadState.Stopped;
            }
            catch (Exception ex)
            {
                CurrentStripeCameraState = uEyeThreadState.Exception;
                log.Error(ex, "StripeCameraThreadFunction error");
                string threadName = Thread.CurrentThread.Name;
                SynchronizationContext.Current.Post((state) => nqExceptionHandler.HandleExceptionWithID(threadName, ex, threadID), null);
            }
        }

        [HandleProcessCorruptedStateExceptions]
        private void TraversingCameraThreadMain(int aThreadId)
        {
            // The traversing loop: it starts paused, switches itself to Running on the first pass,
            // and then waits for images and passes each one to doEventTraversingCameraFrame.
            int threadID = aThreadId;
            log.Info("New traversing camera thread with sequency ID {0} is started.", threadID);
            try
            {
                doEventTraversingCameraThreadInitialized();
                if (TraversingCamera != null)
                {

                    IntPtr lastTraversingCameraInputImage;

                    // Desired state is set to Pausing so the first pass stops any live video and
                    // sets up the queue cleanly.
                    desiredTraversingCameraState = uEyeThreadState.Pausing;
                    while (desiredTraversingCameraState != uEyeThreadState.Stopped)
                    {
                        if (desiredTraversingCameraState == uEyeThreadState.Pausing)
                        {
                            TraversingCamera.StopLiveVideo(Native.IS_FORCE_VIDEO_STOP);
                            TraversingCamera.UnlockAllImageBuffers();
                            TraversingCamera.ExitImageQueue();

                            // Only on the very first pass does the thread request Running for
                            // itself. Later pauses wait for a caller.
                            if (CurrentTraversingCameraState == uEyeThreadState.NoThread)
                            {
                                desiredTraversingCameraState = uEyeThreadState.Running;
                            }

                            CurrentTraversingCameraState = uEyeThreadState.Pausing;

                            // Polls every 250 ms until another state is requested.
                            while (desiredTraversingCameraState == uEyeThreadState.Pausing)
                            {
                                Thread.Sleep(250);
                            }

                            // Capture restarts only for Running. Stopped leaves the camera stopped
                            // and ends the outer loop.
                            if (desiredTraversingCameraState == uEyeThreadState.Running)
                            {
                                TraversingCamera.InitImageQueue(0);
                                TraversingCamera.CaptureVideo(Native.IS_DONT_WAIT);
                                CurrentTraversingCameraState = uEyeThreadState.Running;
                            }
                        }

                        // Runs until a caller requests another state. That request is seen after
                        // at most one image wait.
                        while (desiredTraversingCameraState == uEyeThreadState.Running)
                        {
                            bool doTakeImage = true;
                            if (ForceUseRealTraversingCameraDuringSimulation)
                            {
                                // With a forced real camera in simulation, an image is taken only
                                // after the event is signalled within the traversing timeout.
                                // Otherwise this pass is skipped.
                                if (TraversingCameraForceTrigger.WaitOne((int)Const.WaitForNextImageTraversingCameraTimeout, false))
                                {
                                    TraversingCamera.ForceTrigger();
                                }
                                else
                                {
                                    doTakeImage = false;
                                }
                            }

                            if (doTakeImage)
                            {
                                int secondsCounter = 0;
                                lastTraversingCameraInputImage = IntPtr.Zero;

                                // Waits up to 1000 ms. The last argument receives an image ID that
                                // appears in the capture status log message.
                                int lReturnCode = TraversingCamera.WaitForNextImage(
                                    Const.WaitForNextImageTraversingCameraTimeout,
                                    ref lastTraversingCameraInputImage, ref secondsCounter);
                                switch (lReturnCode)
                                {
                                    case Native.IS_SUCCESS:
                                        // The handler runs before the buffer is unlocked below, so
                                        // it must copy any data it needs to keep.
                                        doEventTraversingCameraFrame(lastTraversingCameraInputImage);
                                        break;

                                    case Native.IS_TIMED_OUT:
                                        log.Trace(
                                            "uEyeThread.TraversingCameraThreadMain: WaitForNextImage timed out although a trigger took place.");
                                        CameraErrors.TraversingCamera.IS_TIMED_OUT_Errors++;
                                        break;

                                    case Native.IS_INVALID_PARAMETER:
                                        log.Error("Traversing Camera: WaitForNextImage returned INVALID_PARAMETER. (One of the submitted parameters is outside the valid range or is not supported for this sensor or is not available in this mode.)");
                                        CameraErrors.TraversingCamera.IS_INVALID_PARAMETER_Errors++;
                                        break;

                                    case Native.IS_INVALID_MEMORY_POINTER:
                                        log.Error("Traversing Camera: WaitForNextImage returned INVALID_MEMORY_POINTER. (Invalid pointer or invalid memory ID.)");
                                        CameraErrors.TraversingCamera.IS_INVALID_MEMORY_POINTER_Errors++;
                                        break;

                                    case Native.IS_CAPTURE_STATUS:
                                        {
                                            CameraErrors.TraversingCamera.IS_CAP_STATUS_Errors.Total++;
                                            log.Error("uEyeThread.TraversingCameraThreadMain: WaitForNextImage returned CAPTURE_STATUS; imageID = {1}; buffer address: {2}.",
                                                 0, secondsCounter, lastTraversingCameraInputImage);

                                            nqEyeStatus.nqEyeStatusFlags evalCaptureStatus = nqEyeStatus.CaptureStatusAndLogErrors((nqEye)TraversingCamera, -1, true, true);

                                            if (evalCaptureStatus == nqEyeStatus.nqEyeStatusFlags.None)
                                                CameraErrors.TraversingCamera.IS_CAP_STATUS_Errors.NONE_Errors++;

                                            if (evalCaptureStatus.HasFlag(nqEyeStatus.nqEyeStatusFlags.API_NO_DEST_MEM))
                                            {
                                                CameraErrors.TraversingCamera.IS_CAP_STATUS_Errors.IS_CAP_STATUS_API_NO_DEST_MEM_Errors++;

                                                // All buffers were locked, so all are unlocked. The
                                                // flag stays set until the next stripe pause clears
                                                // it.
                                                allTraversingBuffersLocked = true;
                                                log.Info("Traversing Camera: Trying to unlock all buffers.");
                                                //all driver buffers are locked, so it is not possible to aquire single images as it normally should. 
                                                int unlockResult = TraversingCamera.UnlockAllImageBuffers();
                                                if (unlockResult == Native.IS_SUCCESS)
                                                    log.Info("Traversing Camera: All buffers were unlocked.");
                                                else
                                                    log.Error("Traversing Camera: {1} of {2} buffers are still locked.", 0, unlockResult, numberOfDriverImageBuggersForTraversingCamera);
                                            }
                                            if (evalCaptureStatus.HasFlag(nqEyeStatus.nqEyeStatusFlags.API_IMAGE_LOCKED))
                                                CameraErrors.TraversingCamera.IS_CAP_STATUS_Errors.IS_CAP_STATUS_API_IMAGE_LOCKED_Errors++;
                                            if (evalCaptureStatus.HasFlag(nqEyeStatus.nqEyeStatusFlags.DRV_OUT_OF_BUFFERS))
                                                CameraErrors.TraversingCamera.IS_CAP_STATUS_Errors.IS_CAP_STATUS_DRV_OUT_OF_BUFFERS_Errors++;
                                            if (evalCaptureStatus.HasFlag(nqEyeStatus.nqEyeStatusFlags.DRV_DEVICE_NOT_READY))
                                                CameraErrors.TraversingCamera.IS_CAP_STATUS_Errors.IS_CAP_STATUS_DRV_DEVICE_NOT_READY_Errors++;
                                            if (evalCaptureStatus.HasFlag(nqEyeStatus.nqEyeStatusFlags.USB_TRANSFER_FAILED))
                                                CameraErrors.TraversingCamera.IS_CAP_STATUS_Errors.IS_CAP_STATUS_USB_TRANSFER_FAILED_Errors++;
                                            if (evalCaptureStatus.HasFlag(nqEyeStatus.nqEyeStatusFlags.DEV_TIMEOUT))
                                                CameraErrors.TraversingCamera.IS_CAP_STATUS_Errors.IS_CAP_STATUS_DEV_TIMEOUT_Errors++;
                                            if (evalCaptureStatus.HasFlag(nqEyeStatus.nqEyeStatusFlags.ETH_BUFFER_OVERRUN))
                                                CameraErrors.TraversingCamera.IS_CAP_STATUS_Errors.IS_CAP_STATUS_ETH_BUFFER_OVERRUN_Errors++;
                                            if (evalCaptureStatus.HasFlag(nqEyeStatus.nqEyeStatusFlags.ETH_MISSED_IMAGES))
                                                CameraErrors.TraversingCamera.IS_CAP_STATUS_Errors.IS_CAP_STATUS_ETH_MISSED_IMAGES_Errors++;
                                        }
                                        break;

                                    case Native.IS_NO_SUCCESS:
                                        log.Error("Traversing Camera: WaitForNextImage returned NO_SUCCESS. (General error message.)");
                                        CameraErrors.TraversingCamera.IS_NO_SUCCESS_Errors++;
                                        break;

                                    case Native.IS_IO_REQUEST_FAILED:
                                        log.Error("Traversing Camera: WaitForNextImage returned IO_REQUEST_FAILED. (An IO request from the uEye driver failed.)");
                                        CameraErrors.TraversingCamera.IS_IO_REQUEST_FAILED_Errors++;
                                        break;

                                    case Native.IS_CANT_COMMUNICATE_WITH_DRIVER:
                                        log.Error("Traversing Camera: WaitForNextImage returned CANT_COMMUNICATE_WITH_DRIVER. (Communication with the driver failed because no driver has been loaded.)");
                                        CameraErrors.TraversingCamera.IS_CANT_COMMUNICATE_WITH_DRIVER_Errors++;
                                        break;

                                    default:
                                        log.Error("uEyeThread.TraversingCameraThreadMain: WaitForNextImage returned error code: {1}.", 0, lReturnCode);
                                        CameraErrors.TraversingCamera.UNKNOWN_Errors++;
                                        break;
                                }
                                // The buffer is unlocked after every wait, whatever the result,
                                // IntPtr.Zero included.
                                TraversingCamera.UnlockSeqBuf((int)Native.IS_IGNORE_PARAMETER, lastTraversingCameraInputImage); //Unlock existing buffer
                            }
                        }
                    }
                }
                // Also reached at once when there is no traversing camera, so the thread ends
                // without waiting for a request.
                CurrentTraversingCameraState = uEyeThreadState.Stopped;

            }
            catch (Exception ex)
            {
                CurrentTraversingCameraState = uEyeThreadState.Exception;
                log.Error(ex, "TraversingCameraThreadMain error");
                string threadName = Thread.CurrentThread.Name;
                SynchronizationContext.Current.Post((state) => nqExceptionHandler.HandleExceptionWithID(threadName, ex, threadID), null);
            }
            finally
            {
                // The finally block always runs, so ExitAllCameras is never stuck on the event,
                // even after an exception.
                doEventTraversingCameraThreadFinished();
                TraversingCameraMayBeClosed.Set();
            }

        }

        /// <summary>
        /// Hook called by the direct stripe thread once per master image that arrives.
        /// </summary>
        protected virtual void triggerTraversingCamera()
        {
        }

        /// <summary>
        /// Finds, assigns and configures all cameras. It matches detected cameras to configured
        /// serial numbers, fills gaps with unknown cameras, reads the resolutions, sets up the
        /// stripe cameras or loads them through the camera service, creates the I2C access, sets up
        /// the traversing camera and its motor, then applies the stripe height and illumination and
        /// calibrates the motor.
        /// </summary>
        private void InitAllCameras
        (Dictionary<Byte, SerialPortType> aPortType, int aReconnectTimeout_ms, int aEncoderOffset, int aEncoderStripeHeightCorrected_pulses, uint aStripeCameraShutterMode, nqEyeColorConverter aStripeCameraCcMode, nqEyeColorConverter aTraversingCameraCcMode,
            uint aMaxPixelClock, int aNoOfStripeBuffers, bool aStripeCameraLeftRightMirror, bool aStripeCameraUpDownMirror,
            bool aSoftwareTriggerForStripeCamerasEnabled, int aNumberOfStripeCamerasExpected,
            int aTotalNumberOfCamerasExpected, out int aStripeWidthPerCamera, ref int aStripeHeightPerCamera, int aGlobalStripeOffset, int[] aStripeOffsets,
            int aHiddenCameraAoiExtensionBottom, int aStripeMaxMemoryHeightPerCamera, out uint aCameraPixelClock, bool aUseSimulation, bool aForceUseRealTraversingCameraDuringSimulation, bool aTraversingCameraExpected,
            bool aGD_StartParams_TcGuiSimulation, string aExpectedCameraSerialNumberOfTraversingCamera, ref string aCameraSerialNumberOfTraversingCamera, string[] aCameraSerialNumberOfCameraIDMinus1, int[] aCameraMasterGains, bool[] aCameraGainBoosts,
            out int aCameraSensorHeightOfStripeCameras, int aNumberOfCameraDriverImageBuffersForTraversingCamera,
            out int aTraversingCameraImageWidth, out int aTraversingCameraImageHeight, int aStripeWidthTotal,
            int aMaxCameraRepeatHeight_lines, int aNumberOfTubeScanImageBuffersForTraversingCamera, int aStripeCameraColorSaturationU, int aStripeCameraColorSaturationV,
            bool aSoftwareTriggerForTraversingCameraEnabled, bool aTraversingCameraLeftRightMirror, bool aTraversingCameraUpDownMirror, int aTraversingCameraColorSaturationU, int aTraversingCameraColorSaturationV, int aTraversingCameraCameraMasterGainFactor,
            nqIStepperMotorParameters aStepperMotorParameters,  int aStripeCameraHShift, int aStripeCameraVShift, int correctionOffset, int correctionExpansion, int aInputSimulationDelayMS_forSimulation, int aCameraStripeHeight_lines_forSimulation, int aStripeWidthPerCamera_forSimulation, string aInputSimulationStreamFileNamePattern)
        {
            // The ring buffer is created again on every setup with the configured number of stripe
            // buffers.
            StripeData = new AuxiliaryFunctions.LocklessRingBuffer<Brilato.Core.CamerasStripeData>(aNoOfStripeBuffers);


            ReconnectTimeout_ms = aReconnectTimeout_ms;
            // Real cameras are used only without simulation and without a stream file pattern.
            bool lUseRealCameras = !aUseSimulation && string.IsNullOrWhiteSpace(aInputSimulationStreamFileNamePattern);
            this.ForceUseRealTraversingCameraDuringSimulation = aForceUseRealTraversingCameraDuringSimulation;

            // Cameras still open from an earlier setup are closed before the array is replaced.
            if (m_uEyes != null)
            {
                foreach (nqEye lCamera in m_uEyes)
                {
                    if (lCamera != null)
                    {
                        if (lCamera.IsOpen())
                        {
                            log.Warn("uEyeThread.CameraInit: A stripe camera is already open.");
                            lCamera.ExitCamera();
                        }
                    }
                }
            }

            if (TraversingCamera != null)
            {
                if (TraversingCamera.IsOpen())
                {
                    log.Warn("uEyeThread.CameraInit: The Traversing camera is already open.");
                    TraversingCamera.ExitCamera();
                }
            }

            // One slot per expected stripe camera. IDs 1 to n all start as missing.
            m_uEyes = new nqEye[aNumberOfStripeCamerasExpected];
            var lUnknownCameras = new List<nqEye>();
            List<int> lMissingStripeCameraIDs = Enumerable.Range(1, m_uEyes.Length).ToList();

            int lNumberOfCamerasFound = 0;

            if (!VISION)
            {
                int[] cameraIDs;
                if (lUseRealCameras)
                {
                    // The first call only fills in the count. The array is then sized to it, and
                    // the second call fills the entries.
                    global::uEye.UEYE_CAMERA_LIST cameraListHolder = new global::uEye.UEYE_CAMERA_LIST();
                    cameraListHolder.dwCount = 0;
                    global::uEye.GetCameraList(ref cameraListHolder);
                    cameraListHolder.uci = new global::uEye.UEYE_CAMERA_INFO[cameraListHolder.dwCount];
                    global::uEye.GetCameraList(ref cameraListHolder);
                    lNumberOfCamerasFound = (int)cameraListHolder.dwCount;

                    cameraIDs = cameraListHolder.uci.Select(x => (int)x.dwDeviceID).ToArray();
                }
                else
                {
                    lNumberOfCamerasFound = aTotalNumberOfCamerasExpected;
                    // Without real cameras, the IDs 1 to the total count stand in for detected
                    // cameras.
                    cameraIDs = Enumerable.Range(1, aTotalNumberOfCamerasExpected).ToArray();
                }

                for (int iCameraInd = 0; iCameraInd < lNumberOfCamerasFound; iCameraInd++)
                {
                    int cameraID = cameraIDs[iCameraInd];
                    // The camera with the highest ID is given the traversing role when one is
                    // expected. Its serial number decides the final role below.
                    nqEye.CameraModes lCameraMode = aTraversingCameraExpected && cameraID == aTotalNumberOfCamerasExpected
                                            ? nqEye.CameraModes.TraversingCamera :
                                            nqEye.CameraModes.StripeCamera;

                    nqEye lCurrentCamera;

                    // A real traversing camera can be forced in simulation. It is created with ID
                    // 1.
                    if (aUseSimulation & aForceUseRealTraversingCameraDuringSimulation && cameraID == aTotalNumberOfCamerasExpected)
                    {
                        // Force real camera
                        log.Info("uEyeThread.CameraInit: Initializing real traversing camera in TubeScan simulation mode.");
                        lCurrentCamera = nqEye.CreateRealCamera(lCameraMode, 1, aStripeCameraHShift, aStripeCameraVShift, aHiddenCameraAoiExtensionBottom, aPortType, true);
                    }
                    else if (cameraID == aTotalNumberOfCamerasExpected
                        &&
                        aUseSimulation && !aTraversingCameraExpected
                        &&
                        aGD_StartParams_TcGuiSimulation
                        )
                    {
                        lCurrentCamera = nqEye.CreateSimulatedCamera(lCameraMode, cameraID, aStripeCameraHShift, aStripeCameraVShift, aHiddenCameraAoiExtensionBottom, aInputSimulationDelayMS_forSimulation,
                                                aNoOfStripeBuffers, aNumberOfCameraDriverImageBuffersForTraversingCamera, aCameraStripeHeight_lines_forSimulation, aStripeWidthPerCamera_forSimulation, aInputSimulationStreamFileNamePattern);
                    }
                    else
                    {
                        if (lUseRealCameras)
                        {
                            lCurrentCamera = nqEye.CreateRealCamera(lCameraMode, cameraID, aStripeCameraHShift, aStripeCameraVShift, aHiddenCameraAoiExtensionBottom, aPortType, true);
                        }
                        else
                        {
                            lCurrentCamera = nqEye.CreateSimulatedCamera(lCameraMode, cameraID, aStripeCameraHShift, aStripeCameraVShift, aHiddenCameraAoiExtensionBottom, aInputSimulationDelayMS_forSimulation,
                                aNoOfStripeBuffers, aNumberOfCameraDriverImageBuffersForTraversingCamera, aCameraStripeHeight_lines_forSimulation, aStripeWidthPerCamera_forSimulation, aInputSimulationStreamFileNamePattern);
                        }

                    }

                    // Roles are assigned by serial number, not by detection order.
                    string lCameraSerialNumber = lCurrentCamera.GetSerialNumber();

                    if (aTraversingCameraExpected && lCameraSerialNumber == aExpectedCameraSerialNumberOfTraversingCamera)
                    {
                        log.Info("uEyeThread.CameraInit: The current camera is the traversing camera.");
                        lCurrentCamera.CameraMode = nqEye.CameraModes.TraversingCamera;
                        TraversingCamera = lCurrentCamera;
                    }
                    else
                    {
                        // The position of the serial in the configured list gives the slot.
                        // Example: a camera whose serial is the second entry becomes camera ID 2
                        // in slot 1.
                        int lIndex = Array.IndexOf(aCameraSerialNumberOfCameraIDMinus1, lCameraSerialNumber);
                        if (lIndex != -1)
                        {
                            log.Info("uEyeThread.CameraInit: The current camera is the stripe camera with TubeScan's camera ID {0}.", lIndex + 1);
                            lCurrentCamera.CameraMode = nqEye.CameraModes.StripeCamera;
                            m_uEyes[lIndex] = lCurrentCamera;
                            lMissingStripeCameraIDs.Remove(lIndex + 1);
                            // The camera in the master slot may configure GPIO during setup, and
                            // its I2C service is registered again so the service registry points
                            // to this camera.
                            if (lIndex == 0)
                            {
                                m_uEyes[lIndex].AllowConfigureGPIOforI2C = true;
                                II2CGeneric i2C = m_uEyes[lIndex].I2C;
                                if (i2C is IService iI2C)
                                {
                                    iI2C.Unregister();
                                    iI2C.Register();
                                }
                            }
                        }
                        else
                        {
                            log.Warn("uEyeThread.CameraInit: Camera '{0}' is an unknown camera.", lCameraSerialNumber);
                            lUnknownCameras.Add(lCurrentCamera);
                        }
                    }
                }
            }

            // Unknown cameras fill the missing stripe slots in ascending order, then the missing
            // traversing role. Example: configured serials A and B with a traversing camera
            // expected, found A, X and Y: X becomes camera 2 and Y the traversing camera.
            while (lUnknownCameras.Count > 0)
            {
                nqEye lCurrentCamera = lUnknownCameras[0];
                string lCameraSerialNumber = lCurrentCamera.GetSerialNumber();
                // The new serial is written back to the caller's array, and that slot's gain, gain
                // boost and offset are reset.
                if (lMissingStripeCameraIDs.Count > 0)
                {
                    log.Warn("uEyeThread.CameraInit: Making the current camera '{1}' a stripe camera with TubeScan's camera ID {0}.", lMissingStripeCameraIDs[0], lCameraSerialNumber);
                    lCurrentCamera.CameraMode = nqEye.CameraModes.StripeCamera;
                    int lIndex = lMissingStripeCameraIDs[0] - 1;
                    m_uEyes[lIndex] = lCurrentCamera;
                    // In the master slot it is the IO control service, as a configured master is.
                    if (lIndex == 0 && lCurrentCamera.I2C is IService masterI2C)
                    {
                        lCurrentCamera.AllowConfigureGPIOforI2C = true;
                        masterI2C.Unregister();
                        masterI2C.Register();
                    }
                    aCameraSerialNumberOfCameraIDMinus1[lIndex] = lCameraSerialNumber;
                    aCameraMasterGains[lIndex] = 0;
                    aCameraGainBoosts[lIndex] = false;
                    aStripeOffsets[lIndex] = 0;
                    lMissingStripeCameraIDs.RemoveAt(0);

                }
                else if (TraversingCamera == null && aTraversingCameraExpected)
                {
                    // The serial is returned through the ref parameter, so the caller can store
                    // the new traversing camera.
                    log.Warn("uEyeThread.CameraInit: Making the current camera {0} the traversing camera.", lCameraSerialNumber);
                    lCurrentCamera.CameraMode = nqEye.CameraModes.TraversingCamera;
                    TraversingCamera = lCurrentCamera;
                    aCameraSerialNumberOfTraversingCamera = lCameraSerialNumber;
                }
                else
                {
                    // Extra cameras are logged and not used.
                    log.Warn("uEyeThread.CameraInit: Ignoring camera {0} since all configured cameras where already found.", lCameraSerialNumber);
                }

                lUnknownCameras.RemoveAt(0);
            }

            // Resolution comes from the master. In VISION mode the slots were never filled, so the
            // values start at 0 and are set by LoadCameras below.
            if (MasterCamera != null)
            {
                log.Info("uEyeThread.CameraInit: Getting the resolution of a single stripe camera.");
                MasterCamera.GetResolution(out aStripeWidthPerCamera, out aCameraSensorHeightOfStripeCameras);
                log.Info("uEyeThread.CameraInit: The resolution of a single stripe camera is {0} × {1}.", aStripeWidthPerCamera, aCameraSensorHeightOfStripeCameras);
            }
            else
            {
                aStripeWidthPerCamera = 0;
                aCameraSensorHeightOfStripeCameras = 0;
            }

            if (TraversingCamera != null)
            {
                log.Info("uEyeThread.CameraInit: Getting the resolution of the traversing camera.");
                TraversingCamera.GetResolution(out aTraversingCameraImageWidth, out aTraversingCameraImageHeight);
                log.Info("uEyeThread.CameraInit: The resolution of the traversing camera is {0} × {1}.", aTraversingCameraImageWidth, aTraversingCameraImageHeight);                         
            }
            else
            {
                aTraversingCameraImageHeight = 0;
                aTraversingCameraImageWidth = 0;
            }

            if (VISION)
            {
                stripeCameras.LoadCameras(aCameraSerialNumberOfCameraIDMinus1, aStripeOffsets, aGlobalStripeOffset, aNumberOfStripeCamerasExpected, aNoOfStripeBuffers, aStripeMaxMemoryHeightPerCamera, aStripeHeightPerCamera, aEncoderStripeHeightCorrected_pulses, aStripeCameraLeftRightMirror, aStripeCameraUpDownMirror, Brilato.Core.GD.SystemSettings.ApplyMirroringOnCamera, out Size aStripe);
                aStripeWidthPerCamera = aStripe.Width;
                aCameraSensorHeightOfStripeCameras = aStripe.Height;
                aCameraPixelClock = 0;
                // With the camera service the direct array is dropped, so MasterCamera and
                // StripeCameras are null from here on.
                m_uEyes = null;
            }
            else
            {
                // Direct path: each stripe camera is configured in order. The pixel clock reported
                // by the last camera is returned.
                InitializeStripeCameras(aStripeCameraShutterMode, aStripeCameraCcMode,
                    aMaxPixelClock, aNoOfStripeBuffers, aStripeCameraLeftRightMirror, aStripeCameraUpDownMirror, ref aStripeWidthPerCamera, ref aStripeHeightPerCamera,
                    aGlobalStripeOffset, aStripeOffsets, aStripeMaxMemoryHeightPerCamera, out aCameraPixelClock, aCameraSensorHeightOfStripeCameras, aStripeCameraLeftRightMirror, aStripeCameraUpDownMirror,
                    aSoftwareTriggerForStripeCamerasEnabled, aStripeCameraColorSaturationU, aStripeCameraColorSaturationV, aCameraMasterGains, aCameraGainBoosts, correctionOffset, correctionExpansion);
            }

            // Created only now, once the cameras are known. In VISION mode the master I2C is null
            // and the stripe I2C and IO control come from the camera service.
            I2cGeneric = new I2cGeneric(m_uEyes == null ? null : m_uEyes[0].I2C, TraversingCamera == null ? null : TraversingCamera.I2C, i2cStripe, ioControl);

            InitializeTraversingCamera(aTraversingCameraCcMode, aNumberOfCameraDriverImageBuffersForTraversingCamera,
                    aTraversingCameraImageWidth, aTraversingCameraImageHeight,
                    aSoftwareTriggerForTraversingCameraEnabled, aTraversingCameraLeftRightMirror, aTraversingCameraUpDownMirror, aTraversingCameraColorSaturationU,
                    aTraversingCameraColorSaturationV, aTraversingCameraCameraMasterGainFactor,aStepperMotorParameters);
            // In simulation the traversing camera's stepper motor is the simulator.
            if (aUseSimulation && !aForceUseRealTraversingCameraDuringSimulation && TraversingCamera != null)
                SetStepperMotorSimulation(false, aStepperMotorParameters.TraverseResolution_mm, aStepperMotorParameters.MaxPositionX);


            // The physical stripe height is applied without a resolution, so the IO controller
            // receives the height in pulses.
            SetPhysicalStripeHeight(aEncoderOffset, aEncoderStripeHeightCorrected_pulses, aStripeCameraLeftRightMirror, aStripeCameraUpDownMirror,
            aCameraSensorHeightOfStripeCameras, aStripeWidthPerCamera, aStripeHeightPerCamera, aGlobalStripeOffset, aStripeOffsets, correctionOffset, correctionExpansion);

            // Sends the illumination for all lights to the FPGA using the settings stored by
            // InitCameras.
            InitializeIlluminationOnFpga(IlluminationSettings.StrobeCameraSettings, IlluminationSettings.EagleViewCameraSettings, IsHardwareFullResolutionMode);

            if (!VISION)
            {
                foreach (nqEye camera in m_uEyes)
                {
                    // Every direct-path camera gets sensor overflow compensation. A failure is
                    // only logged.
                    int lResult = camera.SetE2VSensorStartOverflowCompensation(true);
                    if (lResult != Native.IS_SUCCESS)
                        log.Warn("Camera with handle number 0x{0:X} can activate sensor overflow compensation. Return code is {1}.", camera.Handle, lResult);
                }
            }
            // The motor is calibrated at startup only with a real traversing setup and no GUI
            // simulation. A message box is shown while the calibration runs.
            if ((TraversingCamera != null) && aTraversingCameraExpected && TraversingCameraStepperMotor != null
                && !aGD_StartParams_TcGuiSimulation)
            {
                CalibrationMessageForm = nqTopMostMessageBox.ShowAsync(
                    UserMessages.TRAVERSE_CALIBRATION_IN_PROGRESS,
                    UserMessages.TRAVERSE_CALIBRATION_TITLE);

                var calibrateResult = TraversingCameraStepperMotor.WaitForCalibrate(3, ActualiseStepperMotorTargetPosition);

                CloseCalibrationMessageForm();

                // A failed calibration shows the stall positions found, and setup continues.
                if (!calibrateResult.IsOk)
                {
                    MessageBox.Show(
                        String.Format(UserMessages.STALL_DETECTION_ERROR, calibrateResult.stallMaxPositionFound, calibrateResult.stallMinPositionFound),
                        "Error on Calibrate", MessageBoxButtons.OK);
                }
            }

            // After setup the master may no longer configure GPIO on its own.
            // HandleSendConfigureGPIOForI2C allows it again for single calls.
            if (MasterCamera != null)
                MasterCamera.AllowConfigureGPIOforI2C = false;

            doEventUpdateInfos();
        }

        /// <summary>
        /// Sends the currently stored settings again.
        /// </summary>
        public void InitializeIlluminationOnFpga()
        {
            InitializeIlluminationOnFpga(IlluminationSettings.StrobeCameraSettings, IlluminationSettings.EagleViewCameraSettings, IsHardwareFullResolutionMode);
        }

        public void InitializeIlluminationOnFpga(IIlluminationSettings illuminationSettingsDS, IIlluminationSettings illuminationSettingsEV, bool isHardwareFullResolutionMode)
        {
            AssignIlluminationSettings(illuminationSettingsDS, illuminationSettingsEV, isHardwareFullResolutionMode);
            // The 5M570 needs one write per light device and camera: four devices times strobe and
            // EagleView makes eight writes. Each write also sends the special modes again.
            if (isFpga5M570)
            {
                UpdateIllumination(true, IlluminationDevice.DS0, false);
                UpdateIllumination(true, IlluminationDevice.DS1, false);
                UpdateIllumination(true, IlluminationDevice.DS2, false);
                UpdateIllumination(true, IlluminationDevice.DS3, false);
                UpdateIllumination(true, IlluminationDevice.DS0, true);
                UpdateIllumination(true, IlluminationDevice.DS1, true);
                UpdateIllumination(true, IlluminationDevice.DS2, true);
                UpdateIllumination(true, IlluminationDevice.DS3, true);
            }
            else
            {
                // The 5M240 takes all lights in one byte, so one call covers them all. The device
                // argument is not read on that path.
                UpdateIllumination(false, IlluminationDevice.DS0, false);
            }
        }

        /// <summary>
        /// Stores the settings in the static holder that the illumination and special-mode code
        /// reads, together with the resolution mode.
        /// </summary>
        private void AssignIlluminationSettings(IIlluminationSettings illuminationSettingsDS, IIlluminationSettings illuminationSettingsEV, bool isHardwareFullResolutionMode)
        {
            IlluminationSettings.EagleViewCameraSettings = illuminationSettingsEV;
            IlluminationSettings.StrobeCameraSettings = illuminationSettingsDS;
            IsHardwareFullResolutionMode = isHardwareFullResolutionMode;
        }

        /// <summary>
        /// Callback of the motor calibration. It closes the message box on the first try, once the
        /// drive has really started.
        /// </summary>
        private void ActualiseStepperMotorTargetPosition(
            double aPositionInMm, bool finishedDrive,
            int currentTryCounter)
        {
            // try to close the message box after the real calibration has
            // really started - otherwise the user will have the impression
            // that the message box closing event indicates the drive has
            // ended...
            if (currentTryCounter <= 1)
            {
                CloseCalibrationMessageForm();
            }
        }

        /// <summary>
        /// Closing must happen on the form's own thread. From any other thread the call is sent
        /// there with Invoke.
        /// </summary>
        private void CloseCalibrationMessageForm()
        {
            if (CalibrationMessageForm != null)
            {
                if (CalibrationMessageForm.InvokeRequired)
                {
                    CalibrationMessageForm.Invoke(new Action(() => CloseCalibrationMessageForm()));
                    return;
                }

                CalibrationMessageForm.Close();
                CalibrationMessageForm = null;
            }
        }

        /// <summary>
        /// Configures each direct-path stripe camera: loads its INI file, sets the AOI and image
        /// memory, image queue, colour mode, trigger, illumination and image settings. Cameras are
        /// configured in slot order.
        /// </summary>
        private void InitializeStripeCameras(uint aShutterMode, nqEyeColorConverter ccMode,
            uint aMaxPixelClock, int aNumberOfStripeBuffers, bool aStripeCameraLeftRightMirror, bool aStripeCameraUpDownMirror,
            ref int aStripeWidthPerCamera, ref int aStripeHeightPerCamera, int aGlobalStripeOffset, int[] aStripeOffsets, int aStripeMaxMemoryHeightPerCamera, out uint aCameraPixelClock, int aCameraSensorHeightOfStripeCameras, bool aLeftRightMirror, bool aUpDownMirror,
            bool aSoftwareTriggerForStripeCamerasEnabled, int aColorSaturationU, int aColorSaturationV, int[] aCameraMasterGains, bool[] aCameraGainBoosts, int correctionOffset, int correctionExpansion)
        {   
            // One set of strobe timings is read for all stripe cameras.
            IlluminationTimings illuminationTimingsDS = IlluminationSettings.GetIlluminationTimingsForStripeCamera();

            aCameraPixelClock = 0;

            for (int i = 0; i < m_uEyes.Length; i++)
            {
                int lTemp = 0;
                nqEye lCurrentCamera = m_uEyes[i];
                // Each camera writes the pixel clock, so the value of the last camera is the one
                // returned.
                lCurrentCamera.LoadIniFile(aMaxPixelClock, out aCameraPixelClock, UseSimulation);
                // A width or height of 0 means "not configured". The camera's own resolution is
                // used then, and the memory height follows the sensor height when it is also 0.
                if (aStripeWidthPerCamera == 0 || aStripeHeightPerCamera == 0)
                {
                    nqEye.Resolution lResolution = lCurrentCamera.GetResolution();
                    aStripeWidthPerCamera = lResolution.X;
                    if (aStripeHeightPerCamera == 0 && aStripeMaxMemoryHeightPerCamera == 0)
                    {
                        aStripeHeightPerCamera = lResolution.Y;
                        aStripeMaxMemoryHeightPerCamera = aStripeHeightPerCamera;//cmos camerahas no sensor resolution bigger than the memory resolution
                    }
                }
                // The AOI takes the global offset plus this camera's offset, as in InitStripeAOIs.
                CheckUEyeReturnCode(lCurrentCamera.set_stripeAOI(aStripeCameraLeftRightMirror,
                    aStripeCameraUpDownMirror, aCameraSensorHeightOfStripeCameras, aStripeWidthPerCamera, aStripeHeightPerCamera,
                    aGlobalStripeOffset + aStripeOffsets[i], correctionOffset, correctionExpansion, out lTemp), "set_stripeAOI");
                // Each camera gets memory for the given number of buffers at the maximum memory
                // height.
                lCurrentCamera.InitializeImageMemory(aNumberOfStripeBuffers, aStripeWidthPerCamera, aStripeMaxMemoryHeightPerCamera);
                numberOfDriverImageBuggersPerStripeCamera = aNumberOfStripeBuffers;
                CheckUEyeReturnCode(lCurrentCamera.InitImageQueue(0), "InitImageQueue");
                // All stripe cameras deliver packed BGRA with 8 bits per channel.
                CheckUEyeReturnCode(lCurrentCamera.SetColorMode(Native.IS_CM_BGRA8_PACKED), "SetColorMode");

                doEventUpdateInfos();

                // The trigger mode is set before illumination and timeout, by the software-trigger
                // setting.
                CheckUEyeReturnCode(lCurrentCamera.SetExternalTrigger(aSoftwareTriggerForStripeCamerasEnabled ? Native.IS_SET_TRIGGER_SOFTWARE : Native.IS_SET_TRIGGER_HI_LO), "SetExternalTrigger");

                SetCameraIllumination(lCurrentCamera, illuminationTimingsDS);
                
                    // The same fixed trigger timeout value is also given to the traversing camera.
                    CheckUEyeReturnCode(lCurrentCamera.SetTriggerTimeout(429496729), "SetTriggerTimeout");
                    CheckUEyeReturnCode(lCurrentCamera.set_LeftRightMirror(aLeftRightMirror), "set_LeftRightMirror");
                    CheckUEyeReturnCode(lCurrentCamera.set_UpDownMirror(aUpDownMirror), "set_UpDownMirror");
                    CheckUEyeReturnCode(lCurrentCamera.SetSaturation(aColorSaturationU, aColorSaturationV), "SetSaturation");
                    CheckUEyeReturnCode(lCurrentCamera.SetHardwareGain(aCameraMasterGains[i], -1, -1, -1), "SetHardwareGain");
                    CheckUEyeReturnCode(lCurrentCamera.SetGainBoost(aCameraGainBoosts[i]), "SetGainBoost");

                    // The shutter mode must be set because this mode is only activated with initialization
                    lCurrentCamera.SetShutterMode(aShutterMode);

                    // The color converter must be set because otherwise on CP5240 models, two cameras can twist.
                    CheckUEyeReturnCode(lCurrentCamera.SetCurrentColorConverter(ccMode), "SetCurrentColorConverter");

                    doEventUpdateInfos();
            }
        }

        /// <summary>
        /// A null camera is ignored, so a missing traversing camera can be passed in.
        /// </summary>
        private void SetCameraIllumination(nqEye camera, IlluminationTimings timings)
        {
            if (camera == null)
                return;
            camera.SetIllumination(timings.ExposureTimeInMicrons, timings.FlashDurationInMicrons, timings.FlashDelayInMicrons, isFpga5M570);
        }

        /// <summary>
        /// Configures the traversing camera, then creates its stepper motor on that camera's I2C
        /// and sends the stall-detection and movement parameters for both directions. Nothing
        /// happens without a traversing camera.
        /// </summary>
        private void InitializeTraversingCamera(nqEyeColorConverter ccMode, int GD_Settings_NumberOfCameraDriverImageBuffersForTraversingCamera,
                    int GD_TCProduction_TraversingCameraImageWidth, int GD_TCProduction_TraversingCameraImageHeight,
                    bool GD_TCProduction_SoftwareTriggerForTraversingCameraEnabled, bool GD_Settings_TraversingCameraLeftRightMirror, bool GD_Settings_TraversingCameraUpDownMirror, int GD_SystemSettings_TraversingCameraConfiguration_CameraImage_ColorSaturationU,
                    int GD_SystemSettings_TraversingCameraConfiguration_CameraImage_ColorSaturationV, int GD_Settings_TraversingCameraCameraMasterGainFactor, nqIStepperMotorParameters aStepperMotorParameters)
        {
            if (TraversingCamera != null)
            {
                // Loaded with the largest pixel clock allowed. The returned clock is not used
                // further.
                TraversingCamera.LoadIniFile(uint.MaxValue, out uint lCameraPixelClock, true);

                TraversingCamera.InitializeImageMemory(
                    GD_Settings_NumberOfCameraDriverImageBuffersForTraversingCamera,
                    GD_TCProduction_TraversingCameraImageWidth, GD_TCProduction_TraversingCameraImageHeight);
                // Kept for the unlock log message of the traversing thread.
                numberOfDriverImageBuggersForTraversingCamera = GD_Settings_NumberOfCameraDriverImageBuffersForTraversingCamera;
                CheckUEyeReturnCode(TraversingCamera.SetExternalTrigger(GD_TCProduction_SoftwareTriggerForTraversingCameraEnabled ? Native.IS_SET_TRIGGER_SOFTWARE : Native.IS_SET_TRIGGER_HI_LO));

                SetCameraIllumination((nqEye)TraversingCamera, IlluminationSettings.GetIlluminationTimingsForEagleViewCamera());
                CheckUEyeReturnCode(TraversingCamera.SetTriggerTimeout(429496729));
                CheckUEyeReturnCode(TraversingCamera.set_LeftRightMirror(GD_Settings_TraversingCameraLeftRightMirror));
                CheckUEyeReturnCode(TraversingCamera.set_UpDownMirror(GD_Settings_TraversingCameraUpDownMirror));
                CheckUEyeReturnCode(TraversingCamera.SetSaturation(GD_SystemSettings_TraversingCameraConfiguration_CameraImage_ColorSaturationU, GD_SystemSettings_TraversingCameraConfiguration_CameraImage_ColorSaturationV));
                CheckUEyeReturnCode(TraversingCamera.SetHardwareGain(GD_Settings_TraversingCameraCameraMasterGainFactor, -1, -1, -1));

                CheckUEyeReturnCode(TraversingCamera.SetCurrentColorConverter(ccMode));

                // The motor uses the traversing camera's I2C. Its resolution and travel come from
                // the parameters.
                TraversingCameraStepperMotor = new nqStepperMotor(stepperMotorSettings)
                {
                    CameraProvidingI2C = (nqEye)TraversingCamera,
                    ResolutionInMM = aStepperMotorParameters.TraverseResolution_mm,
                    FullDistanceInSteps = aStepperMotorParameters.MaxPositionX
                };
                // A failed motor initialization is logged and shown to the user. The parameters
                // below are still sent.
                try
                {
                    TraversingCameraStepperMotor.Initialize();

               }
                catch (Exception ex)
                {
                    log.Error(ex, "uEyeThreadClass.CameraInit: Initializing the traversing camera stepper motor failed.");
                    nqShowMessage.Show("Initializing the traversing camera stepper motor failed. Please ensure the right camera is selected as the traversing camera in the settings window, tab \"Traversing Camera\".");
                }

                // Two 4-bit values share each byte: the first in the high nibble, the second in
                // the low nibble. Example: Irun 10 and Ihold 3 give 0xA3. Values above 15 run into
                // the other nibble.
                byte lSettings1_forward = (byte)(aStepperMotorParameters.StallParameters.Irun_Forward << 4 | aStepperMotorParameters.StallParameters.Ihold_Forward);
                byte lSettings2_forward = (byte)(aStepperMotorParameters.StallParameters.Vmax_Forward << 4 | aStepperMotorParameters.StallParameters.Vmin_Forward);
                byte lSettings3_forward = (byte)(aStepperMotorParameters.StallParameters.Acc_Forward);
                byte lSettings4_forward = (byte)(aStepperMotorParameters.StallParameters.AbsThr_Forward << 4 | aStepperMotorParameters.StallParameters.DelThr_Forward);
                // FS2StallEN goes to bit 5 and AccShape to bit 4. The low bits hold the fixed
                // value 12.
                byte lSettings5_forward = (byte)(aStepperMotorParameters.StallParameters.FS2StallEN_Forward << 5 | aStepperMotorParameters.StallParameters.AccShape_Forward << 4 | 12);
                TraversingCameraStepperMotor.SetStallDetectionParams(false, lSettings1_forward, lSettings2_forward, lSettings3_forward, lSettings4_forward, lSettings5_forward);



                byte lSettings1 =
                    (byte)(aStepperMotorParameters.StallParameters.Irun_Reverse << 4 |
                    aStepperMotorParameters.StallParameters.Ihold_Reverse);

                byte lSettings2 = (byte)(aStepperMotorParameters.StallParameters.Vmax_Reverse << 4 | aStepperMotorParameters.StallParameters.Vmin_Reverse);
                // The reverse acceleration byte also sets bit 4, which the forward byte does not.
                byte lSettings3 = (byte)(0x10 | aStepperMotorParameters.StallParameters.Acc_Reverse);
                byte lSettings4 = (byte)(aStepperMotorParameters.StallParameters.AbsThr_Reverse << 4 | aStepperMotorParameters.StallParameters.DelThr_Reverse);
                byte lSettings5 = (byte)(aStepperMotorParameters.StallParameters.FS2StallEN_Reverse << 5 | aStepperMotorParameters.StallParameters.AccShape_Reverse << 4 | 12);
                TraversingCameraStepperMotor.SetStallDetectionParams(true, lSettings1, lSettings2, lSettings3, lSettings4, lSettings5);



                // Motor
                byte lSettings16_forward = (byte)(aStepperMotorParameters.MotorParameters.Irun_Forward << 4 | aStepperMotorParameters.MotorParameters.Ihold_Forward);
                byte lSettings6_forward = (byte)(aStepperMotorParameters.MotorParameters.Vmax_Forward << 4 | aStepperMotorParameters.MotorParameters.Vmin_Forward);
                byte lSettings7_forward = (byte)(aStepperMotorParameters.MotorParameters.Acc_Forward);// upper 4bit don't care
                // AccShape and the fixed value 0x0A are both shifted into the high nibble and
                // OR-ed there. The low nibble is fixed at 0x0e.
                byte lSettings8_forward = (byte)(aStepperMotorParameters.MotorParameters.AccShape_Forward << 4 | 0x0A << 4 | 0x0e); // und, Msrun, Ucomp, Noly4, FS2Stall
                // The fourth argument is the AccShape byte and the fifth the acceleration byte,
                // the opposite of their order of declaration above.
                TraversingCameraStepperMotor.SetMotorMovementParams(false, lSettings16_forward, lSettings6_forward, lSettings8_forward, lSettings7_forward);



                byte lSettings16 = (byte)(aStepperMotorParameters.MotorParameters.Irun_Reverse << 4 | aStepperMotorParameters.MotorParameters.Ihold_Reverse);
                byte lSettings6 = (byte)(aStepperMotorParameters.MotorParameters.Vmax_Reverse << 4 | aStepperMotorParameters.MotorParameters.Vmin_Reverse);
                byte lSettings7 = (byte)(0x10 | aStepperMotorParameters.MotorParameters.Acc_Reverse);
                byte lSettings8 = (byte)(aStepperMotorParameters.MotorParameters.AccShape_Reverse << 4 | 0x0A << 4 | 0x0e); // und, Msrun, Ucomp, Noly4, FS2Stall
                TraversingCameraStepperMotor.SetMotorMovementParams(true, lSettings16, lSettings6, lSettings8, lSettings7);
            }
        }

        /// <summary>Ring buffer of the stripes captured by the cameras.</summary>
        public AuxiliaryFunctions.LocklessRingBuffer<Brilato.Core.CamerasStripeData> StripeData { get; set; }

        /// <summary>
        /// Uses the property setter, so enabling also restarts the warm-up.
        /// </summary>
        public void SetMissingTriggerDetection(bool enabledState)
        {
            // use the exiting setter implementation
            EnableMissingTriggerDetection = enabledState;
        }

        protected bool _enableMissingTriggerDetection;

        public bool EnableMissingTriggerDetection
        {
            get => _enableMissingTriggerDetection;
            set
            {
                if (value != _enableMissingTriggerDetection)
                {
                    if (!value)
                    {
                        _enableMissingTriggerDetection = false;
                    }
                    else
                    {
                        // Switching detection on resets the warm-up, so intervals from before the
                        // switch are not compared.
                        skipIdsTimingMeasure = 3;
                        _enableMissingTriggerDetection = true;
                    }
                }
            }
        }

        /// <summary>
        /// Filled by the stripe thread when it starts and used by pause and resume. It stays null
        /// until a thread runs.
        /// </summary>
        protected IIOControl m_ioController;
        protected CameraInfoService m_cameraEventService;

        /// <summary>
        /// IO control of the camera service, given to I2cGeneric when it is created.
        /// </summary>
        private IIOControl ioControl => StripeCameraControl.Instance.IOControl;

        /// <summary>Returns the current state for the stripe camera</summary>
        public uEyeThreadState GetCurrentStripeCameraState() { return CurrentStripeCameraState; }

        /// <summary>
        /// Message box shown during the stepper motor calibration. CloseCalibrationMessageForm
        /// closes it and sets the field to null.
        /// </summary>
        private Form CalibrationMessageForm;

        /// <summary>
        /// Shared timing values and the missed-trigger threshold. The fields are static, so every
        /// instance uses the same values.
        /// </summary>
        private static class Const
        {
            /// <summary>
            /// Changed through SetMissedTriggerAsEmergencyError. The direct stripe thread compares
            /// each camera's count against it.
            /// </summary>
            public static int MissedTriggerAsEmergencyError = 1;
            /// <summary>
            /// Read from the system settings when the class is initialized, so later changes to
            /// that setting do not apply until restart.
            /// </summary>
            public static TimeSpan WaitForNextImageMasterCameraTimeout = TimeSpan.FromMilliseconds(Brilato.Core.GD.SystemSettings.StripeCameraConfiguration.WaitForNextImageMasterCameraTimeout_ms);
            /// <summary>
            /// Milliseconds. It bounds both the wait for a forced trigger and the wait for each
            /// traversing image.
            /// </summary>
            public static uint WaitForNextImageTraversingCameraTimeout = 1000;
            /// <summary>
            /// Milliseconds each slave camera waits after the master image has arrived, also used
            /// for each reconnect retry.
            /// </summary>
            public static uint WaitForNextImageSlaveCamerasTimeout = 64;
        }
    }
}
