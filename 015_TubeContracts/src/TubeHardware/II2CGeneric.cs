/*
 * The same bus commands as II2C, without the two Technican methods. Most are marked Obsolete, so
 * each call site draws a warning. Only the two special strobe refreshes, SelectFlashDuration_5M240
 * and the three instruction-sending methods are not marked.
 */
using System;

using TubeContracts.Enums;

namespace TubeHardware
{
    public interface II2CGeneric
    {
        [Obsolete]
        int RefreshIO(bool noCheck = false);
        int RefreshIOSpecialStrobed_5M240(byte special);
        int RefreshIOSpecialStrobed_5M570(IlluminationDevice device, byte special1);
        [Obsolete]
        bool ResetDefectIO(bool aRefresh);
        /// <summary>
        /// This interface returns bool where II2C returns int for ResetFinalStopIO, SetFinalStopIO,
        /// and the inspection-active and slow-down sets and resets. A class implementing both
        /// interfaces therefore has to implement one of each such pair explicitly.
        /// </summary>
        [Obsolete]
        bool ResetFinalStopIO(bool aRefresh);
        [Obsolete]
        int ResetGlobalTriggerDisableIO();
        [Obsolete]
        bool ResetInspectionActiveIO(bool aRefresh);
        [Obsolete]
        bool ResetSlowDownIO(bool aRefresh);
        [Obsolete]
        int SelectEncoderDirection(bool direction);
        int SelectFlashDuration_5M240(int SelectedIndex);
        void SendIOExpanderOfCamera4InstructionWithClockSignal(ushort instructionFlag, ushort instruction);
        void SendMasterInitialI2CInstructions(int flashDurationIndex, bool invertEncoderDirection, bool isFpga5M570);
        void SendTraversingInitialI2CInstructions(ushort specialModes);
        [Obsolete]
        int SendPhysicalStripeHeight(int PhysicalStripeHeight_EncoderPulses);
        [Obsolete]
        bool SetDefectIO(bool aRefresh);
        [Obsolete]
        bool SetFinalStopIO(bool aRefresh, bool aResetSlowDown);
        [Obsolete]
        int SetGlobalTriggerDisableIO();
        [Obsolete]
        bool SetInspectionActiveIO(bool aRefresh);
        [Obsolete]
        bool SetSlowDownIO(bool aRefresh);
        [Obsolete]
        int ClearBusData();
    }
}
