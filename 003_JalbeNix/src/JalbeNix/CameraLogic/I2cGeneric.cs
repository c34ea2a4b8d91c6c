/*
 * Implements II2CGeneric by choosing a target on every call from the global UseVision setting.
 * With it set, I/O calls go to the IIOControl controller as pin set, reset or refresh operations
 * and report fixed success values: 0 for int results and true for bool results. Without it, each
 * call is forwarded to the older stripe I2C object, or to the traversing one for the traversing
 * and camera 4 instructions, and that object's result is passed back.
 */
using JalbeNix.CameraLogic.I2c;
using JalbeNix.ServiceRegistry;
using System;
using TubeContracts;
using TubeContracts.Enums;
using TubeContracts.Hardware;
using TubeHardware;
using ServiceType = JalbeNix.ServiceRegistry.ServiceType;

namespace JalbeNix.CameraLogic {
  public class I2cGeneric : II2CGeneric {
    private readonly II2C i2cStripeOld;
    private readonly II2C i2cTraversingOld;
    private readonly I2cFlashControl i2cStripeVision;
    private readonly IIOControl ioController;

    /// <summary>
    /// Read on each call, so changing the setting switches the routing at run time without a new
    /// instance.
    /// </summary>
    private bool VISION => Brilato.Core.GD.SystemSettings.UseVision;

    public I2cGeneric(II2C i2cStripeOld, II2C i2cTraversingOld, I2cFlashControl i2cStripeVision, IIOControl ioController) {
      this.i2cStripeOld = i2cStripeOld;
      this.i2cStripeVision = i2cStripeVision;
      this.i2cTraversingOld = i2cTraversingOld;
      this.ioController = ioController;
    }

    /// <summary>
    /// ClearController returns nothing, so the vision path reports 0.
    /// </summary>
    public int ClearBusData() {
      if(VISION) {
        ioController.ClearController();
        return 0;
      } else {
        return i2cStripeOld.ClearBusData();
      }
    }

    /// <summary>
    /// doRefreshAlways is handed on as the force flag, so false lets the controller skip a write
    /// when nothing has changed.
    /// </summary>
    public int RefreshIO(bool doRefreshAlways = false) {
      if(VISION) {
        ioController.Refresh(doRefreshAlways);
        return 0;
      } else {
        return i2cStripeOld.RefreshIO(doRefreshAlways);
      }
    }

    public int RefreshIOSpecialStrobed_5M240(byte special) {
      if(VISION) {
        throw new NotImplementedException();
      } else {
        return i2cStripeOld.RefreshIOSpecialStrobed_5M240(special);
      }
    }

    public int RefreshIOSpecialStrobed_5M570(IlluminationDevice device, byte special1) {
      throw new NotImplementedException();
    }

    public int ResetGlobalTriggerDisableIO() {
      if(VISION) {
        ioController.ResetIO(IOPins.GlobalTrigger, true);
        return 0;
      } else {
        return i2cStripeOld.ResetGlobalTriggerDisableIO();
      }
    }

    /// <summary>
    /// In vision mode, inverted true sets the EncoderPhase pin high and false sets it low, and the
    /// change is sent at once.
    /// </summary>
    public int SelectEncoderDirection(bool inverted) {
      if(VISION) {
        ioController.SetIO(IOPins.EncoderPhase, inverted, true);
        return 0;
      } else {
        return i2cStripeOld.SelectEncoderDirection(inverted);
      }
    }

    public int SelectFlashDuration_5M240(int selectedIndex) {
      if(VISION) {
        throw new NotImplementedException();
      } else {
        return i2cStripeOld.SelectFlashDuration_5M240(selectedIndex);
      }
    }

    public void SendIOExpanderOfCamera4InstructionWithClockSignal(ushort instructionFlag, ushort instruction) {
      if(VISION) {
        throw new NotImplementedException();
      } else {
        i2cTraversingOld.SendIOExpanderOfCamera4InstructionWithClockSignal(instructionFlag, instruction);
      }
    }

    /// <summary>
    /// In vision mode only the encoder phase is applied; flashDurationIndex and isFpga5M570 are
    /// used only by the older path.
    /// </summary>
    public void SendMasterInitialI2CInstructions(int flashDurationIndex, bool invertEncoderDirection, bool isFpga5M570) {
      if(VISION) {
        ioController.SetIO(IOPins.EncoderPhase, invertEncoderDirection, true);
      } else {
        i2cStripeOld.SendMasterInitialI2CInstructions(flashDurationIndex, invertEncoderDirection, isFpga5M570);
      }
    }

    /// <summary>
    /// The vision path reports 0, not the height the controller stores.
    /// </summary>
    public int SendPhysicalStripeHeight(int physicalStripeHeightInEncoderPulses) {
      if(VISION) {
        ioController.SetPhysicalStripeHeight(physicalStripeHeightInEncoderPulses);
        return 0;
      } else {
        return i2cStripeOld.SendPhysicalStripeHeight(physicalStripeHeightInEncoderPulses);
      }
    }

    public void SendTraversingInitialI2CInstructions(ushort specialModes) {
      if(VISION) {
        throw new NotImplementedException();
      } else {
        i2cTraversingOld.SendTraversingInitialI2CInstructions(specialModes);
      }
    }

    public bool SetDefectIO(bool aRefresh) {
      if(VISION) {
        ioController.SetIO(IOPins.Defect, aRefresh);
        return true;
      } else {
        return i2cStripeOld.SetDefectIO(aRefresh);
      }
    }

    /// <summary>
    /// When aResetSlowDown is true, FinalStop is set with its refresh flag false and SlowDown is
    /// reset with aRefresh, so any refresh comes after both changes are made.
    /// </summary>
    public bool SetFinalStopIO(bool aRefresh, bool aResetSlowDown) {
      if(VISION) {
        ioController.SetIO(IOPins.FinalStop, aRefresh && !aResetSlowDown);
        if(aResetSlowDown) {
          ioController.ResetIO(IOPins.SlowDown, aRefresh);
        }
        return true;
      } else {
        // The older path's int result counts as success only when it is 0, while SetDefectIO and
        // ResetDefectIO return the older bool as it is.
        return i2cStripeOld.SetFinalStopIO(aRefresh, aResetSlowDown) == 0;
      }
    }

    /// <summary>
    /// In vision mode the inspection-active signal drives the TraversingCamera pin.
    /// </summary>
    public bool SetInspectionActiveIO(bool aRefresh) {
      if(VISION) {
        ioController.SetIO(IOPins.TraversingCamera, aRefresh);
        return true;
      } else {
        return i2cStripeOld.SetInspectionActiveIO(aRefresh) == 0;
      }
    }

    public bool SetSlowDownIO(bool aRefresh) {
      if(VISION) {
        ioController.SetIO(IOPins.SlowDown, aRefresh);
        return true;
      } else {
        return i2cStripeOld.SetSlowDownIO(aRefresh) == 0;
      }
    }

    public bool ResetDefectIO(bool aRefresh) {
      if(VISION) {
        ioController.ResetIO(IOPins.Defect, aRefresh);
        return true;
      } else {
        return i2cStripeOld.ResetDefectIO(aRefresh);
      }
    }

    public bool ResetFinalStopIO(bool aRefresh) {
      if(VISION) {
        ioController.ResetIO(IOPins.FinalStop, aRefresh);
        return true;
      } else {
        return i2cStripeOld.ResetFinalStopIO(aRefresh) == 0;
      }
    }

    public bool ResetInspectionActiveIO(bool aRefresh) {
      if(VISION) {
        ioController.ResetIO(IOPins.TraversingCamera, aRefresh);
        return true;
      } else {
        return i2cStripeOld.ResetInspectionActiveIO(aRefresh) == 0;
      }
    }

    public bool ResetSlowDownIO(bool aRefresh) {
      if(VISION) {
        ioController.ResetIO(IOPins.SlowDown, aRefresh);
        return true;
      } else {
        return i2cStripeOld.ResetSlowDownIO(aRefresh) == 0;
      }
    }

    /// <summary>
    /// Vision mode uses the GlobalTrigger pin for the trigger disable signal, both here and in
    /// ResetGlobalTriggerDisableIO.
    /// </summary>
    public int SetGlobalTriggerDisableIO() {
      if(VISION) {
        ioController.SetIO(IOPins.GlobalTrigger, true);
        return 0;
      } else {
        return i2cStripeOld.SetGlobalTriggerDisableIO();
      }
    }
  }
}
