/*
 * Drives four output pins, one per lane, from a signal's lane mask. The IO handler is looked up in
 * the service registry on every access, and calls do nothing while none is registered.
 */
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using JalbeNix.Signaling.Interface;
using TubeContracts.Hardware;
using TubeSystem;

namespace JalbeNix.Signaling.IO
{
  public class IO4LanesStrategy : IIOStrategy
  {
    public void Reset()
    {
      IO?.ResetIO(IOPins.Q1 | IOPins.Q2 | IOPins.Q3 | IOPins.Q4, false);
    }

    public void Set(double percentDone, ISignal signal)
    {
      var io = IO;
      if (io != null)
      {
        // Pins Q1 to Q4 follow lanes 0 to 3, so a defect on lane 2 sets only Q3. Lanes above 3
        // have no pin, and percentDone is not used.
        io.SetIO(IOPins.Q1, LaneMask.HasLaneDefect(signal.LaneMask, 0), false);
        io.SetIO(IOPins.Q2, LaneMask.HasLaneDefect(signal.LaneMask, 1), false);
        io.SetIO(IOPins.Q3, LaneMask.HasLaneDefect(signal.LaneMask, 2), false);
        io.SetIO(IOPins.Q4, LaneMask.HasLaneDefect(signal.LaneMask, 3), false);
      }
    }

    private IIOControl IO
    {
      get { return ServiceExtensions.Services[ServiceType.IOHandler] as IIOControl; }
    }
  }
}
