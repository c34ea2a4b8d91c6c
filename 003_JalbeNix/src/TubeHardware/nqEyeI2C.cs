using Brilato.Core.Illumination;
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using TubeContracts.Enums;
using TubeContracts.Hardware;

namespace TubeHardware
{
    /// <summary>
    /// The IO controller on the serial bus of a uEye camera, as the camera threads drive it
    /// without the camera service: the master camera's one is the IO control service. It keeps
    /// an image of the outputs and writes it to the IO expander: the stripe height byte, four
    /// bytes of IOPins bits, the light flags of the 5M240 FPGA and its flash duration index.
    /// </summary>
    public class nqEyeI2C : II2C, II2CGeneric, IIOControlService, IService
    {
        private static byte IOExpanderAddress => (byte)I2C.RegisterAddressForI2COnStripeCamera;
        private const byte TraversingIOExpanderAddress = 0x42;

        // Registers of the IO expander; the output image goes without a register.
        private const int OutputRegister = -1;
        private const int EncoderOffsetRegister = 0x01;
        private const int FlashRegister = 0x02;

        private const int HeightByte = 0;
        private const int FirstPinByte = 1;
        private const int PinBytes = 4;
        private const int SpecialByte = FirstPinByte + PinBytes;
        private const int FlashIndexByte = SpecialByte + 1;

        private readonly nqEye camera;
        private readonly object sync = new object();
        private readonly byte[] payload = new byte[FlashIndexByte + 1];
        private readonly byte[] lastSent = new byte[FlashIndexByte + 1];
        private bool sentOnce;

        internal nqEyeI2C(nqEye camera)
        {
            this.camera = camera;
        }

        public ServiceType ServiceType => ServiceType.IOControl;

        #region Output image

        public void SetIO(IOPins mask, bool sendIfChanged = false)
        {
            SetIO(mask, true, sendIfChanged);
        }

        public void SetIO(IOPins mask, bool high, bool sendIfChanged)
        {
            lock (sync)
            {
                for (int i = 0; i < PinBytes; i++)
                {
                    byte part = (byte)((uint)mask >> (8 * i));
                    payload[FirstPinByte + i] = high ? (byte)(payload[FirstPinByte + i] | part) : (byte)(payload[FirstPinByte + i] & ~part);
                }

                if (sendIfChanged)
                {
                    Send(false);
                }
            }
        }

        public void ResetIO(IOPins mask, bool sendIfChanged = false)
        {
            SetIO(mask, false, sendIfChanged);
        }

        public void Refresh(bool force = false)
        {
            Send(force);
        }

        public int RefreshIO(bool noCheck = false)
        {
            return Send(noCheck);
        }

        /// <summary>
        /// Writes the output image when it differs from the one last written, or always with
        /// force.
        /// </summary>
        private int Send(bool force)
        {
            lock (sync)
            {
                bool changed = !sentOnce;
                for (int i = 0; i < payload.Length && !changed; i++)
                {
                    changed = payload[i] != lastSent[i];
                }

                if (!force && !changed)
                {
                    return Native.IS_SUCCESS;
                }

                int result = camera.WriteOverSerialBus(camera.PortType, IOExpanderAddress, OutputRegister, false, payload);
                if (result == Native.IS_SUCCESS)
                {
                    payload.CopyTo(lastSent, 0);
                    sentOnce = true;
                }

                return result;
            }
        }

        public void SetPhysicalStripeHeight(int stripeHeightInEncoderPulses)
        {
            SendPhysicalStripeHeight(stripeHeightInEncoderPulses);
        }

        /// <summary>
        /// The height goes as pulses minus 2, at least 1: 10 gives 8.
        /// </summary>
        public int SendPhysicalStripeHeight(int PhysicalStripeHeight_EncoderPulses)
        {
            lock (sync)
            {
                payload[HeightByte] = (byte)(PhysicalStripeHeight_EncoderPulses < 3 ? 1 : PhysicalStripeHeight_EncoderPulses - 2);
                return Send(true);
            }
        }

        public void ClearController()
        {
            ClearBusData();
        }

        /// <summary>
        /// Switches every output off and writes the image.
        /// </summary>
        public int ClearBusData()
        {
            lock (sync)
            {
                for (int i = FirstPinByte; i < payload.Length; i++)
                {
                    payload[i] = 0;
                }

                return Send(true);
            }
        }

        private int Pin(IOPins pin, bool high, bool refresh)
        {
            lock (sync)
            {
                SetIO(pin, high, false);
                return refresh ? Send(false) : Native.IS_SUCCESS;
            }
        }

        #endregion

        #region Legacy commands

        public bool SetDefectIO(bool aRefresh) => Pin(IOPins.DefectIO, true, aRefresh) == Native.IS_SUCCESS;

        public bool ResetDefectIO(bool aRefresh) => Pin(IOPins.DefectIO, false, aRefresh) == Native.IS_SUCCESS;

        public int SetSlowDownIO(bool aRefresh) => Pin(IOPins.SlowDown, true, aRefresh);

        public int ResetSlowDownIO(bool aRefresh) => Pin(IOPins.SlowDown, false, aRefresh);

        /// <summary>
        /// Sets final stop; aResetSlowDown clears slow down in the same write.
        /// </summary>
        public int SetFinalStopIO(bool aRefresh, bool aResetSlowDown)
        {
            lock (sync)
            {
                SetIO(IOPins.FinalStop, true, false);
                if (aResetSlowDown)
                {
                    SetIO(IOPins.SlowDown, false, false);
                }

                return aRefresh ? Send(false) : Native.IS_SUCCESS;
            }
        }

        public int ResetFinalStopIO(bool aRefresh) => Pin(IOPins.FinalStop, false, aRefresh);

        public int SetInspectionActiveIO(bool aRefresh) => Pin(IOPins.InspectionActive, true, aRefresh);

        public int ResetInspectionActiveIO(bool aRefresh) => Pin(IOPins.InspectionActive, false, aRefresh);

        public int SetGlobalTriggerDisableIO() => Pin(IOPins.GlobalTriggerDisable, true, true);

        public int ResetGlobalTriggerDisableIO() => Pin(IOPins.GlobalTriggerDisable, false, true);

        public int TechnicanSetFinalStopIO() => SetFinalStopIO(true, false);

        public int TechnicanResetSlowDownIO() => ResetSlowDownIO(true);

        public int SelectEncoderDirection(bool direction) => Pin(IOPins.InvertEncoderDirection, direction, true);

        /// <summary>
        /// Flash duration of the 5M240 FPGA, as an index into its table.
        /// </summary>
        public int SelectFlashDuration_5M240(int SelectedIndex)
        {
            lock (sync)
            {
                payload[FlashIndexByte] = (byte)SelectedIndex;
                return Send(false);
            }
        }

        /// <summary>
        /// Light flags of the 5M240 FPGA (UV, front, back light in bits 1 to 3).
        /// </summary>
        public int RefreshIOSpecialStrobed_5M240(byte special)
        {
            lock (sync)
            {
                payload[SpecialByte] = special;
                return Send(true);
            }
        }

        /// <summary>
        /// Flash setting of one light of the 5M570 FPGA: the device number in the upper seven
        /// bits of the first byte, the setting with bit 0 clear and then set, which latches it.
        /// </summary>
        public int RefreshIOSpecialStrobed_5M570(IlluminationDevice device, byte special1)
        {
            lock (sync)
            {
                byte deviceByte = (byte)((int)device << 1);
                int result = camera.WriteOverSerialBus(camera.PortType, IOExpanderAddress, FlashRegister, false, new[] { deviceByte, (byte)(special1 & 0xFE) });
                if (result == Native.IS_SUCCESS)
                {
                    result = camera.WriteOverSerialBus(camera.PortType, IOExpanderAddress, FlashRegister, false, new[] { deviceByte, (byte)(special1 | 0x01) });
                }

                return result == Native.IS_SUCCESS ? Send(true) : result;
            }
        }

        /// <summary>
        /// Encoder pulses this camera's trigger lags behind, high byte first.
        /// </summary>
        internal int SendEncoderOffset(int encoderOffset)
        {
            return camera.WriteOverSerialBus(camera.PortType, IOExpanderAddress, EncoderOffsetRegister, false, new[] { (byte)(encoderOffset >> 8), (byte)encoderOffset });
        }

        /// <summary>
        /// An instruction to the IO expander of camera 4 (the traversing camera): the flag in the
        /// top three bits selects the value (nqHardwareConst.InstructionFlag_*), the lower 13 bits
        /// carry it; it is written with the clock bit low, high and low again.
        /// </summary>
        public void SendIOExpanderOfCamera4InstructionWithClockSignal(ushort instructionFlag, ushort instruction)
        {
            ushort word = (ushort)((instructionFlag & nqHardwareConst.InstructionValidationPattern & ~nqHardwareConst.InstructionFlagClockSignal)
                                   | (instruction & ~nqHardwareConst.InstructionValidationPattern));
            foreach (ushort value in new[] { word, (ushort)(word | nqHardwareConst.InstructionFlagClockSignal), word })
            {
                int result = camera.WriteOverSerialBus(camera.PortType, TraversingIOExpanderAddress, OutputRegister, false, new[] { (byte)(value >> 8), (byte)value });
                if (result != Native.IS_SUCCESS)
                {
                    throw new CameraOperationException(result, $"IO expander instruction 0x{word:X4}");
                }
            }
        }

        /// <summary>
        /// First settings of the master camera's IO controller: encoder direction and, on the
        /// 5M240 FPGA, the flash duration; then all outputs are written.
        /// </summary>
        public void SendMasterInitialI2CInstructions(int flashDurationIndex, bool invertEncoderDirection, bool isFpga5M570)
        {
            lock (sync)
            {
                SetIO(IOPins.InvertEncoderDirection, invertEncoderDirection, false);
                if (!isFpga5M570)
                {
                    payload[FlashIndexByte] = (byte)flashDurationIndex;
                }

                Send(true);
            }
        }

        public void SendTraversingInitialI2CInstructions(ushort specialModes)
        {
            SendIOExpanderOfCamera4InstructionWithClockSignal(nqHardwareConst.InstructionFlag_SpecialModes, specialModes);
        }

        #endregion

        #region IIOControlService

        public IIlluminationTimingLimits TimingsCalculator => IlluminationTimingsCalculator.Instance;

        /// <summary>
        /// A rate switches the encoder trigger off (GlobalTriggerDisable) for the cameras'
        /// software trigger, 0 switches it on again.
        /// </summary>
        public double SetSoftwareTrigger(double framesPerSecond)
        {
            Pin(IOPins.GlobalTriggerDisable, framesPerSecond > 0, true);
            return framesPerSecond;
        }

        /// <summary>
        /// The height goes in one byte, so the one the controller uses is returned.
        /// </summary>
        public int SetStripeHeight(int stripeHeightInEncoderPulses)
        {
            lock (sync)
            {
                SendPhysicalStripeHeight(stripeHeightInEncoderPulses);
                return payload[HeightByte] + 2;
            }
        }

        public void SetEncoderDirection(bool forward) => SelectEncoderDirection(!forward);

        #endregion

        #region II2CGeneric (true for success)

        bool II2CGeneric.ResetFinalStopIO(bool aRefresh) => ResetFinalStopIO(aRefresh) == Native.IS_SUCCESS;

        bool II2CGeneric.ResetInspectionActiveIO(bool aRefresh) => ResetInspectionActiveIO(aRefresh) == Native.IS_SUCCESS;

        bool II2CGeneric.ResetSlowDownIO(bool aRefresh) => ResetSlowDownIO(aRefresh) == Native.IS_SUCCESS;

        bool II2CGeneric.SetFinalStopIO(bool aRefresh, bool aResetSlowDown) => SetFinalStopIO(aRefresh, aResetSlowDown) == Native.IS_SUCCESS;

        bool II2CGeneric.SetInspectionActiveIO(bool aRefresh) => SetInspectionActiveIO(aRefresh) == Native.IS_SUCCESS;

        bool II2CGeneric.SetSlowDownIO(bool aRefresh) => SetSlowDownIO(aRefresh) == Native.IS_SUCCESS;

        #endregion
    }
}
