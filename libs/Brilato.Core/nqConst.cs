using System;

namespace Brilato.Core
{
    /// <summary>
    /// Constants of the program.
    /// </summary>
    public static class nqConst
    {
        /// <summary>
        /// No camera exposure is set shorter than this.
        /// </summary>
        public static readonly TimeSpan MinimumExposureTime = TimeSpan.FromTicks(100);

        /// <summary>
        /// Shortest flash a light may be set to: the exposure follows the longest flash and is
        /// never shorter than MinimumExposureTime, so a shorter flash would gain nothing.
        /// </summary>
        public static readonly TimeSpan MinimumFlashDuration = MinimumExposureTime;

        /// <summary>
        /// Bounds of the operator's monitor, which the tool windows fill.
        /// </summary>
        public static System.Drawing.Rectangle PrimaryMonitorRectangle => System.Windows.Forms.Screen.PrimaryScreen.Bounds;

        /// <summary>
        /// Name of the capture group that holds the roll ID in a parsed roll input (barcode).
        /// </summary>
        public const string KeyName_RollID = "RollID";

        /// <summary>
        /// Name of the capture group that holds the order ID in a parsed roll input.
        /// </summary>
        public const string KeyName_OrderID = "OrderID";

        /// <summary>
        /// Name of the capture group that holds the article ID in a parsed roll input.
        /// </summary>
        public const string KeyName_ArticleID = "ArticleID";

        /// <summary>
        /// How often the live view checks whether the marked defect is to blink on or off.
        /// </summary>
        public static readonly TimeSpan StrobeWindowDefectImageBlinkingDispatcherTimerInterval = TimeSpan.FromMilliseconds(50);
    }
}
