/*
 * Holds stripe acquisition state: stripe ids, a last stripe pointer, a missed trigger count, a top
 * line and a skip count.
 */
using System;

namespace JalbeNix.CameraLogic {
  internal class StripeCameraData {
    public int StripeID { get; set; }
    public int PreviousStripeID { get; set; }
    public IntPtr LastStripe { get; set; }
    public int MissedTriggerCount { get; set; }
    public int TopLine { get; set; }
    public bool FirstTimeoutSinceLastStripe { get; set; }
    /// <summary>
    /// volatile lets threads see the latest value without a lock, but a read-modify-write is not
    /// atomic.
    /// </summary>
    private volatile int numberOfStripesToSkip;
    public int NumberOfStripesToSkip { get { return numberOfStripesToSkip; } set { numberOfStripesToSkip = value; } }
  }
}
