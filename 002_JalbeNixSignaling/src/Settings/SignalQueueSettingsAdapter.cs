using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using JalbeNix.Signaling.Interface;
using System;
using TubeContracts.Configuration;
using TubeContracts.Hardware;

namespace JalbeNix.Signaling.Settings
{
  public class SignalQueueSettingsAdapter : ISettings, ISignalQueueSettings
  {
    private IPlacementSettings m_settings;
    private ICameraInfoService m_cameraInfo;

    public SettingsType[] Type { get { return new SettingsType[] { SettingsType.SignalQueue }; } }

    public Settingsgroup Settingsgroup { get { return Settingsgroup.SignalQueue; } }

    public string Name { get { return "DistancesForPlacement"; } }

    public int ImagesPerLane { get { return m_settings.ImagesPerLane; } }

    public double RepeatHeight { get { return m_settings.RepeatHeight; } }

    public double LineHeight { get { return m_settings.LineHeight; } }

    public double RewinderSyncOffsetRepeats { get { return m_settings.RewinderSyncOffset; } }

    public double DistanceToDefectRepeats
    {
      get
      {  // we use triangles to emulate, what would the error be if the defect is closer to the camera then the target

        // Zero means no camera-to-defect distance is set, and the result is 0 repeats.
        if (m_settings.CameraToDefect == 0) return 0; // protection in case we don't have a value, sometimes called when sites don't use placement

        // Without a target distance the offset cannot be scaled, so the plain distance is used.
        if (m_settings.CameraToTarget == 0)
          return MMToRepeats(m_settings.CameraToDefect);

        // Scales the placement offset by CameraToDefect/CameraToTarget, e.g. defect 500, target
        // 1000, offset 20 gives 510 mm.
        return MMToRepeats(m_settings.CameraToDefect + (m_settings.CameraToDefect * m_settings.PlacementOffset / m_settings.CameraToTarget));
      }
    }

    public double DistanceToTargetRepeats { get { return MMToRepeats(m_settings.CameraToTarget + m_settings.PlacementOffset); } }

    public double WasteOffsetRepeats { get { return MMToRepeats(m_settings.WasteOffset); } }

    public double HoldBeforeStopRepeats { get { return MMToRepeats(m_settings.HoldeBeforeStop); } }

    public double SignalDurationRepeats { get { return LinesToRepeats(m_settings.SignalDurationLines); } }

    public TimeSpan AlarmSignalDuration { get { return TimeSpan.FromMilliseconds(m_settings.AlarmSignalDuration_ms); } }

    public double LineHeightRepeats { get { return MMToRepeats(m_settings.LineHeight); } }

    /// <summary>
    /// Uses the deceleration from max speed to 0 over DecelTime_s; the result is in repeats, and
    /// the factor 1000 assumes RepeatHeight is in mm.
    /// </summary>
    public double SlowDownDistanceRepeats
    { //    v2 = v1 + a * t --> v2 = v1 (we need to stop) --> a = -v1 / t
      // s = 1/2 * (v2 + v1) * t
      // s = 1/2 * (v2 + v1) * v1 / a

      get
      {
        double v1 = m_cameraInfo.CurrentSpeed; // just in case we use a new speed value(up to SlowDownSpeed) we just calculate with a different acceleration
        // MaxSpeed is in m/min, and dividing by 60 gives m/s per second.
        double acceleration = (double)m_settings.MaxSpeed_mpmin / (double)m_settings.DecelTime_s / 60.0;
        // s = v1^2 / (2a), e.g. v1 2 m/s, a 0.5 m/s^2 gives 4 m.
        return Math.Pow(v1, 2) / 2 / acceleration / m_settings.RepeatHeight * 1000.0;
      }
    }

    public double FinalStopDistanceRepeats
    {//    v2 = v1 + a * t
     // a = (v2 - v1) / t
     // v1 = v2 + a * t
     // s = ( 1/2 * (v1 + v2) ) * t
     // s = ( 1/2 * (2*v2 + a * t) ) * t
     // s = ( v2 + 1/2 * a * t ) * t

      get
      {
        double v2 = (m_settings.SlowDownSpeed_mpmin / 60.0); // in m/s
        double ds = m_settings.SlowDownDistance_mm / 1000.0;
        double v1 = m_cameraInfo.CurrentSpeed;

        // The speed is capped at the slow-down speed, so the distance never exceeds
        // SlowDownDistance_mm.
        if (v1 > v2) v1 = v2; // in case we did not yet slow down, we take the same speed, because the conveyor already stopped

        // This is the deceleration that stops the slow-down speed within SlowDownDistance_mm.
        double a = (Math.Pow(v2, 2) / (2 * ds));
        // When the slow-down speed is zero, a is 0 and the distance is taken as 0, which avoids a
        // division by zero.
        double distance_m = a == 0 ? 0 : 0.5 * v1 * v1 / a;
        return distance_m / m_settings.RepeatHeight * 1000.0;
      }
    }


    public SignalQueueSettingsAdapter(IPlacementSettings settings)
    {
      m_settings = settings;
      m_cameraInfo = ServiceExtensions.Services[ServiceType.CameraInfo] as ICameraInfoService;
    }

    public void Assign(object other) { }


    public double LinesToRepeats(long lines)
    {
      return (lines * (m_settings.LineHeight / m_settings.RepeatHeight));
    }

    public double MMToRepeats(double distance)
    {
      return distance / m_settings.RepeatHeight;
    }

    /// <summary>
    /// Extrapolates from the last inspected (repeat, line) pair, e.g. 10 lines ahead at 100 lines
    /// per repeat gives +0.1 repeat.
    /// </summary>
    public double CameraLineToRepeat(long cameraLine)
    {
      var (repeat, line) = m_cameraInfo.LastInspectedRepeat;

      double stepping = RepeatHeight / LineHeight;
      return (cameraLine - line) / stepping + repeat;
    }
  }
}
