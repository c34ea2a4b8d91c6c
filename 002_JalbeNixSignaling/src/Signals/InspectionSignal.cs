/*
 * Queued inspection event positioned in repeat units, which records in a bit mask which consumers
 * have handled it. The stop position starts equal to the signal position and subclasses may shift
 * it. IDs come from a process-wide counter and order signals that share a stop position.
 */
using NLog;
using JalbeNix.Signaling.Interface;
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using System.Threading;
using TubeContracts.Enums;

namespace JalbeNix.Signaling.Signals
{
  internal class InspectionSignal : ISignal
  {
    private static Logger log = LogManager.GetCurrentClassLogger();
    private static int s_SignalIDCounter = 0;
    /// <summary>
    /// Bits are added by SetConsumed and cleared by ResetConsumed.
    /// </summary>
    private uint m_handledConsumers = 0;

    public SignalTypes Types { get; set; }
    public uint LaneMask { get; set; }
    public uint EventMask { get; set; }
    public bool Skipped { get; set; }


    public double StopPosition { get; protected internal set; }

    public double SignalPosition { get; private set; }
    public int Repeat { get; private set; }
    public int ID { get; private set; }


    public InspectionSignal(int repeat, int image)
    {
      this.Repeat = repeat;
      this.StopPosition = this.SignalPosition = GetRepeat(repeat, image);
      this.ID = NextSignalID;
    }

    public void SetConsumed(uint mask)
    {
      this.m_handledConsumers |= mask;
    }

    internal void ResetConsumed(uint mask)
    {
      this.m_handledConsumers &= ~mask;
    }
    public bool WasConsumed(uint mask)
    {
      // All bits of the mask must be set. With handled 0b0101, mask 0b0100 gives true and 0b0110
      // gives false, and a mask of 0 always gives true.
      return (this.m_handledConsumers & mask) == mask;
    }

    private static double GetRepeat(int repeat, int image)
    {
      // Without settings, or with zero images per lane, the position is the end of the repeat, so
      // repeat 4 gives 5.
      if (Settings == null || Settings.ImagesPerLane == 0)
        return repeat + 1;

      if (image < 1) { log.Warn("Image shall be greater than zero. Taking {0}.", Settings.ImagesPerLane); image = Settings.ImagesPerLane; }
      if (image > Settings.ImagesPerLane) { log.Warn("Image={0} shall be less or equal ImagesPerLane={1}. Taking {1}.", image, Settings.ImagesPerLane); image = Settings.ImagesPerLane; }

      // Image is held to 1 through ImagesPerLane, and values below 1 become ImagesPerLane. Repeat
      // 4 with image 2 of 4 gives 4.5.
      return repeat + (double)image / Settings.ImagesPerLane;
    }

    private static int NextSignalID
    {
      get
      {
        // The interlocked increment keeps IDs distinct across threads, and the first ID is 1.
        return Interlocked.Increment(ref s_SignalIDCounter);
      }
    }

    protected static ISignalQueueSettings Settings
    {
      get
      {
        // Looked up on every access, and null when no settings handler is registered.
        return (ServiceExtensions.Services[ServiceType.SettingsHandler] as ISettingsService)?[SettingsType.SignalQueue] as ISignalQueueSettings;
      }
    }
  }
}
