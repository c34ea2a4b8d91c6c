using Brilato.Core.Illumination;
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using JalbeNix.Vision.Contracts;
using TubeContracts.Hardware;
using ServiceType = JalbeNix.ServiceRegistry.ServiceType;

namespace JalbeNix.CameraLogic.I2c {
  /// <summary>
  /// Keeps an I/O bit image and writes it to I2C only when it changes, unless the write is forced.
  /// </summary>
  public class I2cIOControl : IIOControlService, IService {
    private II2C m_i2c;
    public ServiceType ServiceType => ServiceType.IOControl;

    /// <summary>
    /// The flash durations the controller's FPGA sends.
    /// </summary>
    public IIlluminationTimingLimits TimingsCalculator => IlluminationTimingsCalculator.Instance;
    private readonly byte[] m_payload;
    private readonly byte[] m_lastPayload;
    private object m_lock = new object();

    public I2cIOControl(II2C i2c, int payloadBytes = 1) {
      // Byte 0 holds the stripe height and the I/O bits follow it, which is why one extra byte is
      // allocated.
      m_payload = new byte[payloadBytes + 1];
      m_lastPayload = new byte[payloadBytes + 1];
      this.m_i2c = i2c;
      // Unregistering first lets the newest instance replace an earlier one in the registry.
      this.Unregister();
      this.Register();
    }

    public void ClearController() {
      lock (m_lock) {
        for (int i = 0; i < m_lastPayload.Length; i++)
          m_lastPayload[i] = 0;
        m_i2c.Write(m_lastPayload);
      }
    }

    public void SetPhysicalStripeHeight(int stripeHeightInEncoderPulses) {
      // The value sent is the height minus 2, never below 1. For example, 10 gives 8, and 0, 1 or
      // 2 give 1.
      m_payload[0] = (byte)(stripeHeightInEncoderPulses < 3 ? 1 : stripeHeightInEncoderPulses - 2);
      Refresh(true);
    }

    public void SetIO(IOPins mask, bool sendRightAway) {
      SetIO((uint)mask, true, sendRightAway);
    }

    public void SetIO(IOPins mask, bool high, bool sendRightAway) {
      SetIO((uint)mask, high, sendRightAway);
    }

    public void ResetIO(IOPins mask, bool sendRightAway) {
      SetIO((uint)mask, false, sendRightAway);
    }

    public void Refresh(bool force) {
      SendData(force);
    }

    private void SetIO(uint data, bool set, bool doSendData) {
      lock (m_lock) {
        UpdatePayload(data, set);
        if (doSendData) {
          Refresh(false);
        }
      }
    }

    private void SendData(bool force) {
      lock (m_lock) {
        if (force || IsPayloadChanged(m_payload)) {
          m_i2c.Write(m_payload);
        }
        UpdateSentPayload(m_payload);
      }
    }

    private bool IsPayloadChanged(byte[] newPayload) {
      // Byte 0 is not compared, so a height change alone is sent only by a forced refresh.
      for (int i = 1; i < m_lastPayload.Length; i++)
        if (m_lastPayload[i] != newPayload[i])
          return true;
      return false;
    }

    private void UpdateSentPayload(byte[] newPayload) {
      for (int i = 0; i < m_lastPayload.Length; i++)
        m_lastPayload[i] = newPayload[i];
    }

    private void UpdatePayload(uint data, bool set) {
      for (int i = 1; i < m_payload.Length; i++) {
        // Byte i holds the eight pins from bit 8 * (i - 1) on.
        var part = (data >> ((i - 1) * 8)) & 0xFF;
        if (set) {
          m_payload[i] |= (byte)part;
        } else {
          m_payload[i] &= (byte)~part;
        }
      }
    }

    /// <summary>
    /// The controller has no trigger generator of its own: a rate switches the encoder trigger off
    /// (GlobalTriggerDisable) for the cameras' software trigger, 0 switches it on again.
    /// </summary>
    public double SetSoftwareTrigger(double framesPerSecond) {
      SetIO(IOPins.GlobalTriggerDisable, framesPerSecond > 0, true);
      return framesPerSecond;
    }

    /// <summary>
    /// The controller takes the height in one byte (SetPhysicalStripeHeight), so it may use
    /// another than asked for: that one is returned.
    /// </summary>
    public int SetStripeHeight(int stripeHeightInEncoderPulses) {
      SetPhysicalStripeHeight(stripeHeightInEncoderPulses);
      return m_payload[0] + 2;
    }

    public void SetEncoderDirection(bool forward) {
      SetIO(IOPins.InvertEncoderDirection, !forward, true);
    }
  }
}
