/*
 * Holds the system-wide inspection switches and the camera driver's overload limits as observable
 * properties, read by other code through IInspectionSettings and IOverloadHandlerSettings. Every
 * setter writes through SetValue from ObservableSettings, so a value takes the same path whether
 * it comes from an edit or from Assign. Assign copies all thirteen values from another instance
 * through those same setters, so the thread counts pick up their lower bound of one on the way in.
 * The field initializers are the values a fresh instance reports before anything is loaded or
 * assigned.
 */
using System;
using JalbeNix.Vision.Contracts;
using JalbeNix.ServiceRegistry.ServiceContracts;
using TubeContracts.Configuration;

namespace Brilato.Core.SystemSettings
{
    /// <summary>
    /// Settings of the inspection, kept with the system.
    /// </summary>
    [StoreIn(StoreIn.System)]
    public class InspectionSettings : ObservableSettings, ISettings, IInspectionSettings, IOverloadHandlerSettings
    {
        /// <summary>
        /// Default 10000 lines; no setter bounds this value, so zero or a negative count reaches
        /// the readers unchanged.
        /// </summary>
        private int m_StripedBitmapRingBufferLines = 10000;
        /// <summary>
        /// Fine inspection starts on and coarse inspection starts off; the two flags are
        /// independent, so both or neither may be set.
        /// </summary>
        private bool m_UseFineInspection = true;
        private bool m_UseCoarseInspection;
        private bool m_EdgeTolerantMode;
        private bool m_GenerateDebugImages;
        private bool m_GenerateDebugInspectionFeatureImages;
        private bool m_Use24V8Erosion;
        /// <summary>
        /// Both the blob filter thread count and the parallel feed count start at one, the same
        /// floor their setters keep.
        /// </summary>
        private int m_NumberOfBlobFilterThreads = 1;
        private int m_NumberOfParallelFeedsInAlgorithms = 1;
        /// <summary>
        /// Frame skipping starts off and the check interval starts at 0, so a fresh instance never
        /// checks the camera buffer.
        /// </summary>
        private bool m_DriverSkipOverloadFramesEnabled;
        private int m_CheckOverloadStatusEverySoManyStripes;
        /// <summary>
        /// The default 0.9 corresponds to a buffer nine tenths full.
        /// </summary>
        private double m_MaximumCameraBufferFillStatusPercentageBeforeStopProcessingImages = 0.9;
        /// <summary>
        /// Default of two requests in use.
        /// </summary>
        private int m_MaximumNumberOfRequestsInUseBeforeStartProcessingImagesAgain = 2;

        /// <summary>
        /// A new one-element array on each read, so a caller that changes the returned array can't
        /// affect later reads.
        /// </summary>
        public SettingsType[] Type => new[] { SettingsType.Inspection };

        public Settingsgroup Settingsgroup => Settingsgroup.Inspection;

        public string Name => "Inspection";

        /// <summary>
        /// Camera lines the ring buffer of the striped image holds; the inspection stops when it
        /// lags 80 percent of them behind.
        /// </summary>
        public int StripedBitmapRingBufferLines
        {
            get { return m_StripedBitmapRingBufferLines; }
            set { SetValue(ref m_StripedBitmapRingBufferLines, value); }
        }

        /// <summary>
        /// Fine (high resolution) inspection with zones; the default.
        /// </summary>
        public bool UseFineInspection
        {
            get { return m_UseFineInspection; }
            set { SetValue(ref m_UseFineInspection, value); }
        }

        /// <summary>
        /// Coarse (low resolution) inspection.
        /// </summary>
        public bool UseCoarseInspection
        {
            get { return m_UseCoarseInspection; }
            set { SetValue(ref m_UseCoarseInspection, value); }
        }

        public bool EdgeTolerantMode
        {
            get { return m_EdgeTolerantMode; }
            set { SetValue(ref m_EdgeTolerantMode, value); }
        }

        public bool GenerateDebugImages
        {
            get { return m_GenerateDebugImages; }
            set { SetValue(ref m_GenerateDebugImages, value); }
        }

        public bool GenerateDebugInspectionFeatureImages
        {
            get { return m_GenerateDebugInspectionFeatureImages; }
            set { SetValue(ref m_GenerateDebugInspectionFeatureImages, value); }
        }

        public bool Use24V8Erosion
        {
            get { return m_Use24V8Erosion; }
            set { SetValue(ref m_Use24V8Erosion, value); }
        }

        /// <summary>
        /// At least one each.
        /// </summary>
        public int NumberOfBlobFilterThreads
        {
            get { return m_NumberOfBlobFilterThreads; }
            // Math.Max clamps before SetValue, so setting 0 or -4 stores 1, and SetValue only ever
            // sees the clamped value.
            set { SetValue(ref m_NumberOfBlobFilterThreads, Math.Max(1, value)); }
        }

        public int NumberOfParallelFeedsInAlgorithms
        {
            get { return m_NumberOfParallelFeedsInAlgorithms; }
            // Same floor of one as the blob filter threads: a value of 0 is stored as 1.
            set { SetValue(ref m_NumberOfParallelFeedsInAlgorithms, Math.Max(1, value)); }
        }

        /// <summary>
        /// The camera driver's overload handler: whether it skips frames, every how many stripes
        /// the buffer is checked (0: never), the fill state (a fraction) at which the processing
        /// stops, and the requests in use below which it starts again.
        /// </summary>
        public bool DriverSkipOverloadFramesEnabled
        {
            get { return m_DriverSkipOverloadFramesEnabled; }
            set { SetValue(ref m_DriverSkipOverloadFramesEnabled, value); }
        }

        public int CheckOverloadStatusEverySoManyStripes
        {
            get { return m_CheckOverloadStatusEverySoManyStripes; }
            set { SetValue(ref m_CheckOverloadStatusEverySoManyStripes, value); }
        }

        public double MaximumCameraBufferFillStatusPercentageBeforeStopProcessingImages
        {
            get { return m_MaximumCameraBufferFillStatusPercentageBeforeStopProcessingImages; }
            set { SetValue(ref m_MaximumCameraBufferFillStatusPercentageBeforeStopProcessingImages, value); }
        }

        public int MaximumNumberOfRequestsInUseBeforeStartProcessingImagesAgain
        {
            get { return m_MaximumNumberOfRequestsInUseBeforeStartProcessingImagesAgain; }
            set { SetValue(ref m_MaximumNumberOfRequestsInUseBeforeStartProcessingImagesAgain, value); }
        }

        /// <summary>
        /// Copies the values of another InspectionSettings; anything else is ignored.
        /// </summary>
        public void Assign(object other)
        {
            // Anything that isn't an InspectionSettings, null included, fails the pattern match
            // and leaves this instance as it was.
            if (other is InspectionSettings source)
            {
                // Values go through the public setters, not the fields, so each one passes
                // SetValue and the thread clamps exactly as a direct edit would.
                StripedBitmapRingBufferLines = source.StripedBitmapRingBufferLines;
                UseFineInspection = source.UseFineInspection;
                UseCoarseInspection = source.UseCoarseInspection;
                EdgeTolerantMode = source.EdgeTolerantMode;
                GenerateDebugImages = source.GenerateDebugImages;
                GenerateDebugInspectionFeatureImages = source.GenerateDebugInspectionFeatureImages;
                Use24V8Erosion = source.Use24V8Erosion;
                NumberOfBlobFilterThreads = source.NumberOfBlobFilterThreads;
                NumberOfParallelFeedsInAlgorithms = source.NumberOfParallelFeedsInAlgorithms;
                DriverSkipOverloadFramesEnabled = source.DriverSkipOverloadFramesEnabled;
                CheckOverloadStatusEverySoManyStripes = source.CheckOverloadStatusEverySoManyStripes;
                MaximumCameraBufferFillStatusPercentageBeforeStopProcessingImages = source.MaximumCameraBufferFillStatusPercentageBeforeStopProcessingImages;
                MaximumNumberOfRequestsInUseBeforeStartProcessingImagesAgain = source.MaximumNumberOfRequestsInUseBeforeStartProcessingImagesAgain;
            }
        }
    }
}
