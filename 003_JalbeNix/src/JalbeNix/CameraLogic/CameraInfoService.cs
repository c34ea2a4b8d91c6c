/*
 * Registers itself as the camera logic service on construction and reports machine speed, the last
 * processed repeat and the accumulated line count from global state. Each Fire method raises its
 * event with the line count at that moment.
 */
using static Brilato.Core.GD;
using JalbeNix.ServiceRegistry;
using System;
using TubeContracts.Hardware;
using ServiceType = JalbeNix.ServiceRegistry.ServiceType;

namespace JalbeNix.CameraLogic {
  public class CameraInfoService : ICameraInfoService, IService {
    public ServiceType ServiceType => ServiceType.CameraLogicService;

    public CameraInfoService() {
      this.Register();
    }
    /// <summary>
    /// Each event starts with an empty handler, so firing it with no subscribers does not throw.
    /// </summary>
    public event Action<long> MachineStopped = (p) => { };
    public event Action<long> AcquiredLine = (p) => { };
    public event EventHandler<CameraStripeEventArgs> CameraResumed = (s, e) => { };
    public double CurrentSpeed => Statistic.AverageMachineSpeed_m_per_sec;
    public (int, long) LastInspectedRepeat => Production.CurrentProcessedRepeatInfo.Get();
    public long LastAcquiredLine => Statistic.AccumulatedLines0;
    public void FireMachineStopped() => MachineStopped(Statistic.AccumulatedLines0);
    public void FireAcquiredLine() => AcquiredLine(Statistic.AccumulatedLines0);
    public void FireCameraResumed() => CameraResumed(this, new CameraStripeEventArgs(Statistic.AccumulatedLines0));
  }
}
