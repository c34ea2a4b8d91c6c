/*
 * Adds the waste offset to the stop position, on top of the rewinder offset added by the base
 * class.
 */
namespace JalbeNix.Signaling.Signals
{
  internal class QLinkWasteSignal : QLinkDefectSignal
  {
    public QLinkWasteSignal(int repeat, int image)
      : base(repeat, image)
    {
      if (Settings != null)
        this.StopPosition += (double) Settings.WasteOffsetRepeats;
    }
  }
}
