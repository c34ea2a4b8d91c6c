/*
 * Builds the strategy for a requested output kind and pairs it with a new IO strategy for the
 * chosen pins. Building the strategy also takes a consumer bit in the queue, and an unknown kind
 * throws ArgumentException.
 */
using JalbeNix.Signaling.Interface;
using JalbeNix.Signaling.IO;
using JalbeNix.Signaling.Queue;
using JalbeNix.Signaling.Signals;
using System;
using TubeContracts.Enums;

namespace JalbeNix.Signaling.Processing
{
  internal static class SignalStrategyFactory
  {
    public static ISignalStrategy Create(ISignalQueueInternal queue, SignalTypes signalsToProcess, SignalOutputStrategies signalStrategy, IOStrategies usedIO)
    {
      // The IO strategy is created before the switch, so it is built even when the kind turns out
      // to be unknown.
      IIOStrategy pin = IOStrategyFactory.Create(usedIO);

      switch (signalStrategy)
      {
        case SignalOutputStrategies.Alarm:
          return new AlarmSignalStrategy(signalsToProcess, queue, pin);

        case SignalOutputStrategies.DefectFound:
          return new DefectFoundSignalStrategy(signalsToProcess, queue, pin);

        case SignalOutputStrategies.FinalStop:
          return new FinalStopSignalStrategy(signalsToProcess, queue, pin);

        case SignalOutputStrategies.SlowDown:
          return new SlowDownSignalStrategy(signalsToProcess, queue, pin);

        default:
          throw new ArgumentException(string.Format("Unknown signalStrategy {0}", signalStrategy));
      }
    }
  }
}
