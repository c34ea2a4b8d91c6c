/*
 * Service that converts each acquired camera line to a repeat position and lets every registered
 * strategy handle the queue signals due at its own look-back position. It then removes signals
 * that all consumers have handled and refreshes the IO. It registers itself in the service
 * registry when constructed and needs Initialize to find the queue before Process does anything.
 * Processing, output resets and changes to the strategy list share one lock.
 */
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using JalbeNix.Signaling.Interface;
using JalbeNix.Signaling.Queue;
using JalbeNix.Signaling.Signals;
using System;
using System.Collections.Generic;
using TubeContracts.Enums;
using TubeContracts.Hardware;

namespace JalbeNix.Signaling.Processing
{
  public class SignalOutputContext : ISignalOutput, IInitializableService
  {
    internal List<ISignalStrategy> m_strategies = new List<ISignalStrategy>();
    private ISignalQueueInternal m_queue;

    private object m_lock = new object();
    private ISignalQueueSettings Settings
    {
      get;
      set;
    } = (ServiceExtensions.Services[ServiceType.SettingsHandler] as ISettingsService)[SettingsType.SignalQueue] as ISignalQueueSettings;

    public SignalOutputContext()
    {
      ServiceExtensions.Register(this);
    }

    public ServiceType ServiceType { get { return ServiceType.SignalOutputContext; } }

    public bool Initialized { get { return m_queue != null; } }

    public void Initialize()
    {
      // If no ISignalQueueInternal is registered yet, m_queue stays null and Initialized stays
      // false, so a later call can still pick the queue up.
      if (ServiceExtensions.GetRegistry(this)[ServiceType.Queue] is ISignalQueueInternal quIf)
        m_queue = quIf;
    }

    public void ProcessMachineStop(long lastAcquiredLine)
    {
      // Queued signals at or before the camera position less the hold distance are dropped before
      // all outputs are reset.
      var currentPosition = Settings.CameraLineToRepeat(lastAcquiredLine) - Settings.HoldBeforeStopRepeats;
      m_queue?.Remove(currentPosition);
      ResetAllOutputs();
    }

    public void Process(long currentAcquiredLine)
    {
      if (m_queue == null)
        return;

      // With no strategies registered, the queue is emptied and nothing else runs.
      if (m_strategies.Count == 0)
      {
        m_queue.RemoveAll();
        return;
      }

      double currentCameraPosition = Settings.CameraLineToRepeat(currentAcquiredLine);

      lock (m_lock)
        foreach (var s in m_strategies)
        {
          // Each strategy works at its own target position. For example, camera repeat 100 with
          // look-back 12.5 handles signals whose stop position is 87.5 or less.
          double currentTargetRepeat = currentCameraPosition - s.LookBackRepeats;
          InspectionSignal[] signals = GetSignalsForStrategy(s, currentTargetRepeat);

          s.ProcessSignals(currentTargetRepeat, signals);
        }

      // A signal is removed only when its mask holds the bits of every registered consumer, that
      // is, after every strategy has marked it.
      m_queue.RemoveConsumed();

      IO?.Refresh(false);
    }

    public void ResetAllOutputs()
    {
      lock (m_lock)
      {
        foreach (ISignalStrategy s in m_strategies)
          s.Reset();

        IO?.Refresh(false);
      }
    }

    public void RegisterStrategy(TubeContracts.Enums.SignalTypes signalsToProcess, SignalOutputStrategies signalStrategy, IOStrategies usedIO)
    {
      // Initialize must already have found the queue, because building a strategy registers it as
      // a consumer in that queue.
      ISignalStrategy strategy = SignalStrategyFactory.Create(m_queue, signalsToProcess, signalStrategy, usedIO);
      RegisterStrategy(strategy);
    }

    public void UnregisterAllStrategies()
    {
      lock (m_lock)
      {
        foreach (ISignalStrategy strategy in m_strategies)
        {
          // The consumer bit is freed and cleared from every queued signal, so a strategy that
          // later receives the same bit starts with no marks.
          m_queue.UnregisterConsumer(strategy.ConsumerID);
          strategy.Reset();
        }

        m_strategies.Clear();

        IO?.Refresh(false);
      }
    }

    internal InspectionSignal[] GetSignalsForStrategy(ISignalStrategy strategy, double currentTargetRepeat)
    {
      var signals = m_queue.GetSignals(currentTargetRepeat, strategy.ConsumerID);

      // remove signals according the consumedtype
      List<InspectionSignal> result = new List<InspectionSignal>();
      foreach (var signal in signals)
        if ((signal.Types & strategy.ConsumingSignalTypes) == 0 || signal.Skipped)
          signal.SetConsumed(strategy.ConsumerID);
        else
          result.Add(signal);

      return result.ToArray();
    }

    internal void RegisterStrategy(ISignalStrategy strategy)
    {
      lock (m_lock)
        if (!m_strategies.Contains(strategy)) // should always be, because the strategyfactory creates new
          m_strategies.Add(strategy);
    }

    private IIOControl IO
    {
      get { return ServiceExtensions.Services[ServiceType.IOHandler] as IIOControl; }
    }
  }
}
