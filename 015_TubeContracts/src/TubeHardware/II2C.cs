/*
 * Commands to the camera's serial bus. They set and reset the defect, slow-down, final-stop,
 * inspection-active and global-trigger-disable lines, choose encoder direction and flash duration,
 * and send start-up and traversing instructions. Most return an int. SetDefectIO and ResetDefectIO
 * return a bool, and the three Send...Instruction(s) methods return nothing.
 */
using TubeContracts.Enums;

namespace TubeHardware
{
    public interface II2C
    {
        int RefreshIO(bool noCheck = false);
        int RefreshIOSpecialStrobed_5M240(byte special);
        int RefreshIOSpecialStrobed_5M570(IlluminationDevice device, byte special1);
        bool ResetDefectIO(bool aRefresh);
        int ResetFinalStopIO(bool aRefresh);
        int ResetGlobalTriggerDisableIO();
        int ResetInspectionActiveIO(bool aRefresh);
        int ResetSlowDownIO(bool aRefresh);
        int SelectEncoderDirection(bool direction);
        int SelectFlashDuration_5M240(int SelectedIndex);
        void SendIOExpanderOfCamera4InstructionWithClockSignal(ushort instructionFlag, ushort instruction);
        void SendMasterInitialI2CInstructions(int flashDurationIndex, bool invertEncoderDirection, bool isFpga5M570);
        void SendTraversingInitialI2CInstructions(ushort specialModes);
        int SendPhysicalStripeHeight(int PhysicalStripeHeight_EncoderPulses);
        bool SetDefectIO(bool aRefresh);
        /// <summary>
        /// aResetSlowDown lets the same call also reset the slow-down line.
        /// </summary>
        int SetFinalStopIO(bool aRefresh, bool aResetSlowDown);
        int SetGlobalTriggerDisableIO();
        int SetInspectionActiveIO(bool aRefresh);
        int SetSlowDownIO(bool aRefresh);
        int TechnicanResetSlowDownIO();
        int TechnicanSetFinalStopIO();
        int ClearBusData();
    }
}
