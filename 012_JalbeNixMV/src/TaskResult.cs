/*
 * Holds one statistics snapshot from an acquisition run and renders it either as a
 * semicolon-separated CSV row under Header or as a labelled console line.
 */
using System.Drawing;

namespace JalbeNix.MV
{
    internal class TaskResult
    {
        public Rectangle Aoi { get; set; }
        public double TransferRate { get; set; }
        public double FramesPerSecond { get; set; }
        public double CaptureTimeSeconds { get; set; }
        public double ImageProcessingTimeSeconds { get; set; }

        /// <summary>
        /// The field order must match Header so that each value lines up with its column title.
        /// </summary>
        public override string ToString()
        {
            return
                $"{Aoi};{TransferRate:0.00};{FramesPerSecond:0.00};{CaptureTimeSeconds:0.0000};{ImageProcessingTimeSeconds:0.0000}";
        }

        public string ToString(bool nice)
        {
            return
                $"aoi={Aoi}; rate={TransferRate:0.00} MB/s; fps={FramesPerSecond:0.00}; capture time={CaptureTimeSeconds:0.0000} s; image proc time={ImageProcessingTimeSeconds:0.0000} s";
        }

        public static string Header => "Aoi;TransferRate (MB/s);Fps;CaptureTime (s);ImageProcessingTime (s)";
    }
}
