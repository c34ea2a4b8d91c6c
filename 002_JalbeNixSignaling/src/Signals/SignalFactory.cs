using JalbeNix.Signaling.Interface;
using TubeContracts.Enums;

namespace JalbeNix.Signaling.Signals
{
  // The problem of using ISignal as a return type in the SignalFactory is that it requires casting later, instead of being ready to use.

  internal static class SignalFactory
  {
    /// <summary>
    /// Q1 signals get the rewinder offset, and waste signals get the waste offset on top; every
    /// other type stays at the camera position.
    /// </summary>
    public static ISignal CreateSignal(int repeat, int image, SignalTypes types)
    {
      if (types.HasFlag(SignalTypes.Q1))
        return types.HasFlag(SignalTypes.Qlink_Waste)
          ? (ISignal)new QLinkWasteSignal(repeat, image) { Types = types }
          : new QLinkDefectSignal(repeat, image) { Types = types };

      return new InspectionSignal(repeat, image) { Types = types };
    }
  }
}
