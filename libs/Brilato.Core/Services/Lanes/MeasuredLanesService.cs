using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Runtime.InteropServices;
using Brilato.Core.SystemSettings;
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using NLog;

namespace Brilato.Core.Services.Lanes
{
    /// <summary>
    /// Measures the lanes of the web on a reference image, on request:
    /// TriggerStartRequest(true) asks for a new reference (ReferenceImageRequested, state
    /// WaitingForReference); the reference handed in (SetReferenceImage) is measured and waits
    /// for confirmation; TriggerStartRequest(true) confirms, TriggerStartRequest(false) cancels
    /// a measurement under way. A lane is a run of image columns with print: a column whose
    /// brightness varies along the image by more than a tenth of the most varied column's. The
    /// columns between two lanes are the gap, cut in its middle. GetLanes gives the borders of
    /// the lanes in mm from the left image edge (stripe camera resolution of the hardware
    /// settings): with trim knives the outer borders are the outer lanes' edges, without them the
    /// image edges.
    /// </summary>
    public class MeasuredLanesService : IMeasuredLanesService, ILaneService
    {
        private static Logger log = LogManager.GetCurrentClassLogger();

        public const int NoFault = 0;
        /// <summary>
        /// The reference showed no lane.
        /// </summary>
        public const int NoLanesFound = 1;

        /// <summary>
        /// Part of the largest brightness variation a column needs to count as printed.
        /// </summary>
        public const double PrintedColumnFraction = 0.1;

        private HardwareSettings m_HardwareSettings;
        private readonly object m_Lock = new object();
        private LaneServiceState m_State = LaneServiceState.WaitingForStart;
        private int m_Fault = NoFault;
        private bool m_UseTrimKnives;
        /// <summary>
        /// Measured lanes as (first, last) printed column, left to right; the image width.
        /// </summary>
        private (int first, int last)[] m_Lanes = new (int, int)[0];
        private int m_ImageWidth;

        public MeasuredLanesService()
        {
            this.Register();
        }

        public ServiceType ServiceType => ServiceType.LaneService;

        public bool Initialized => m_HardwareSettings != null;

        public event Action ReferenceImageRequested = () => { };

        /// <summary>
        /// Needs the hardware settings, whose stripe camera resolution turns columns into mm.
        /// </summary>
        public void Initialize()
        {
            var settingsService = this.GetRegistry()[ServiceType.Settings] as ISettingsService;
            m_HardwareSettings = settingsService?[SettingsType.Hardware] as HardwareSettings;
        }

        public LaneServiceState State
        {
            get { lock (m_Lock) { return m_State; } }
        }

        public int Fault
        {
            get { lock (m_Lock) { return m_Fault; } }
        }

        public void SetTrimKnifes(bool useTrimKnives)
        {
            lock (m_Lock)
            {
                m_UseTrimKnives = useTrimKnives;
            }
        }

        /// <summary>
        /// start true begins a measurement (from WaitingForStart, Confirmed or Canceled) or
        /// confirms the measured lanes (WaitingForConfirmation); start false cancels a measurement
        /// under way. Anything else is ignored.
        /// </summary>
        public void TriggerStartRequest(bool start)
        {
            bool requestReference = false;
            lock (m_Lock)
            {
                CheckInitialized();
                switch (m_State)
                {
                    case LaneServiceState.WaitingForStart:
                    case LaneServiceState.Confirmed:
                    case LaneServiceState.Canceled:
                        if (start)
                        {
                            m_Lanes = new (int, int)[0];
                            m_Fault = NoFault;
                            m_State = LaneServiceState.WaitingForReference;
                            requestReference = true;
                        }
                        break;
                    case LaneServiceState.WaitingForReference:
                        if (!start)
                        {
                            m_State = LaneServiceState.Canceled;
                        }
                        break;
                    case LaneServiceState.WaitingForConfirmation:
                        m_State = start ? LaneServiceState.Confirmed : LaneServiceState.Canceled;
                        break;
                }
                log.Info("Lane measurement: start request {0}, state {1}", start, m_State);
            }

            if (requestReference)
            {
                ReferenceImageRequested();
            }
        }

        /// <summary>
        /// The new reference image the measurement waits for (after ReferenceImageRequested); it
        /// is measured at once. A reference while no measurement waits for one is ignored. No lane
        /// on it cancels the measurement with the fault NoLanesFound.
        /// </summary>
        public void SetReferenceImage(Bitmap reference)
        {
            if (reference == null)
            {
                throw new ArgumentNullException(nameof(reference));
            }

            lock (m_Lock)
            {
                CheckInitialized();
                if (m_State != LaneServiceState.WaitingForReference)
                {
                    return;
                }

                m_Lanes = FindLanes(reference);
                m_ImageWidth = reference.Width;
                if (m_Lanes.Length == 0)
                {
                    m_Fault = NoLanesFound;
                    m_State = LaneServiceState.Canceled;
                }
                else
                {
                    m_State = LaneServiceState.WaitingForConfirmation;
                }
                log.Info("Lane measurement: {0} lanes found, state {1}", m_Lanes.Length, m_State);
            }
        }

        /// <summary>
        /// The borders of the measured lanes (lanes + 1 values, left to right) while they wait for
        /// confirmation or are confirmed; empty otherwise.
        /// </summary>
        public double[] GetLanes()
        {
            lock (m_Lock)
            {
                CheckInitialized();
                if (m_Lanes.Length == 0 || (m_State != LaneServiceState.WaitingForConfirmation && m_State != LaneServiceState.Confirmed))
                {
                    return new double[0];
                }

                var borders = new List<double> { m_UseTrimKnives ? m_Lanes[0].first : 0 };
                for (int i = 1; i < m_Lanes.Length; i++)
                {
                    // The middle of the gap between the two lanes.
                    borders.Add((m_Lanes[i - 1].last + 1 + m_Lanes[i].first) / 2.0);
                }
                borders.Add(m_UseTrimKnives ? m_Lanes[m_Lanes.Length - 1].last + 1 : m_ImageWidth);
                double resolution = m_HardwareSettings.StripeCameraResolutionMM;
                return borders.Select(b => b * resolution).ToArray();
            }
        }

        /// <summary>
        /// The lanes of GetLanes in image columns, each from its left border to the next lane's.
        /// </summary>
        public IWebLane[] GetWebLanes()
        {
            double[] borders = GetLanes();
            double resolution = m_HardwareSettings.StripeCameraResolutionMM;
            var lanes = new IWebLane[Math.Max(0, borders.Length - 1)];
            for (int i = 0; i < lanes.Length; i++)
            {
                lanes[i] = new WebLane(borders[i] / resolution, borders[i + 1] / resolution);
            }
            return lanes;
        }

        /// <summary>
        /// A lane's first column and the column just past it.
        /// </summary>
        private class WebLane : IWebLane
        {
            public WebLane(double left, double right)
            {
                Left = left;
                Right = right;
            }

            public double Left { get; }

            public double Right { get; }
        }

        private void CheckInitialized()
        {
            if (!Initialized)
            {
                throw new InvalidOperationException("MeasuredLanesService not initialized");
            }
        }

        /// <summary>
        /// The runs of printed columns, by the standard deviation of each column's brightness.
        /// </summary>
        private static (int first, int last)[] FindLanes(Bitmap reference)
        {
            double[] deviation = ColumnDeviations(reference);
            double limit = deviation.DefaultIfEmpty(0).Max() * PrintedColumnFraction;
            var lanes = new List<(int, int)>();
            int start = -1;
            for (int x = 0; x <= deviation.Length; x++)
            {
                bool printed = x < deviation.Length && deviation[x] > limit;
                if (printed && start < 0)
                {
                    start = x;
                }
                else if (!printed && start >= 0)
                {
                    lanes.Add((start, x - 1));
                    start = -1;
                }
            }
            return lanes.ToArray();
        }

        private static double[] ColumnDeviations(Bitmap reference)
        {
            int width = reference.Width;
            int height = reference.Height;
            var sum = new double[width];
            var squares = new double[width];
            BitmapData data = reference.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            try
            {
                var row = new int[width];
                for (int y = 0; y < height; y++)
                {
                    Marshal.Copy(data.Scan0 + y * data.Stride, row, 0, width);
                    for (int x = 0; x < width; x++)
                    {
                        int pixel = row[x];
                        double gray = (((pixel >> 16) & 0xFF) + ((pixel >> 8) & 0xFF) + (pixel & 0xFF)) / 3.0;
                        sum[x] += gray;
                        squares[x] += gray * gray;
                    }
                }
            }
            finally
            {
                reference.UnlockBits(data);
            }

            var deviation = new double[width];
            for (int x = 0; x < width; x++)
            {
                double mean = sum[x] / height;
                deviation[x] = Math.Sqrt(Math.Max(0, squares[x] / height - mean * mean));
            }
            return deviation;
        }
    }
}
