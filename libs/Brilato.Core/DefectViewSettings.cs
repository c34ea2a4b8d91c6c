using System;
using Brilato.Core.SystemSettings;

namespace Brilato.Core
{
    /// <summary>
    /// What the live view shows under the live image.
    /// </summary>
    public enum BackgroundOverlay
    {
        None,
        ReferenceImage,
        Averaging
    }

    /// <summary>
    /// What the live view lays over the live image.
    /// </summary>
    public enum ForegroundOverlay
    {
        None,
        ReferenceImage,
        Features
    }

    /// <summary>
    /// How the live view is split: not at all, or into the live image and the reference side by
    /// side, one above the other, or with the last defect as well.
    /// </summary>
    public enum ScreenSplitting
    {
        NoSplitting,
        Horizontal,
        Vertical,
        WithLastDefect
    }

    /// <summary>
    /// When the gallery of defect images is shown in the live view.
    /// </summary>
    public enum GalleryDisplay
    {
        None,
        OnAcceptance,
        OnDefect
    }

    /// <summary>
    /// How the live view zooms to a defect: not, to the defect's contour, or to its lane.
    /// </summary>
    public enum AutoZoomMode
    {
        Off,
        Contour,
        Lane
    }

    /// <summary>
    /// The options of the live view (the visual settings window): overlays, splitting, the repeats
    /// shown, the after-glow of defects, the gallery and the zoom to defects. Values out of range
    /// are set to the nearest one allowed.
    /// </summary>
    public abstract class DefectViewSettings : ObservableSettings
    {
        /// <summary>
        /// Most repeats the live view shows one above the other.
        /// </summary>
        public const int MaximumNumberOfRepeatsToShowInLiveView = 10;

        private BackgroundOverlay m_BackgroundOverlay;
        private ForegroundOverlay m_ForegroundOverlay;
        private ScreenSplitting m_ScreenSplitting;
        private int m_NumberOfRepeatsToShowInLiveView = 1;
        private long m_DefectsAfterGlowTime = 2000;
        private bool m_FreezeLiveViewDuringDefectsAfterGlowTime;
        private bool m_ManualDefectConfirmation;
        private AutoZoomMode m_AutoZoomMode;
        private bool m_DisplayInspectedAreaOnly;
        private int m_LiveGalleryLength = 5;
        private GalleryDisplay m_LiveGalleryDisplay;
        private bool m_LaneOverlaysEnabled = true;
        private double m_DefectZoomFactor = 2.0;
        private bool m_ShowFullHeight;

        public BackgroundOverlay BackgroundOverlay
        {
            get { return m_BackgroundOverlay; }
            set { SetValue(ref m_BackgroundOverlay, value); }
        }

        public ForegroundOverlay ForegroundOverlay
        {
            get { return m_ForegroundOverlay; }
            set { SetValue(ref m_ForegroundOverlay, value); }
        }

        public ScreenSplitting ScreenSplitting
        {
            get { return m_ScreenSplitting; }
            set { SetValue(ref m_ScreenSplitting, value); }
        }

        /// <summary>
        /// From 1 to MaximumNumberOfRepeatsToShowInLiveView.
        /// </summary>
        public int NumberOfRepeatsToShowInLiveView
        {
            get { return m_NumberOfRepeatsToShowInLiveView; }
            set { SetValue(ref m_NumberOfRepeatsToShowInLiveView, Math.Max(1, Math.Min(MaximumNumberOfRepeatsToShowInLiveView, value))); }
        }

        /// <summary>
        /// How long a found defect stays marked in the live view, in milliseconds; not negative.
        /// </summary>
        public long DefectsAfterGlowTime
        {
            get { return m_DefectsAfterGlowTime; }
            set { SetValue(ref m_DefectsAfterGlowTime, Math.Max(0L, value)); }
        }

        /// <summary>
        /// The live image also stands still while a defect glows.
        /// </summary>
        public bool FreezeLiveViewDuringDefectsAfterGlowTime
        {
            get { return m_FreezeLiveViewDuringDefectsAfterGlowTime; }
            set { SetValue(ref m_FreezeLiveViewDuringDefectsAfterGlowTime, value); }
        }

        /// <summary>
        /// The operator confirms each defect shown.
        /// </summary>
        public bool ManualDefectConfirmation
        {
            get { return m_ManualDefectConfirmation; }
            set { SetValue(ref m_ManualDefectConfirmation, value); }
        }

        public AutoZoomMode AutoZoomMode
        {
            get { return m_AutoZoomMode; }
            set { SetValue(ref m_AutoZoomMode, value); }
        }

        /// <summary>
        /// Only the inspected area of the live image is shown (zones outside it dimmed).
        /// </summary>
        public bool DisplayInspectedAreaOnly
        {
            get { return m_DisplayInspectedAreaOnly; }
            set { SetValue(ref m_DisplayInspectedAreaOnly, value); }
        }

        /// <summary>
        /// Defect images the gallery holds, from 1 to 50.
        /// </summary>
        public int LiveGalleryLength
        {
            get { return m_LiveGalleryLength; }
            set { SetValue(ref m_LiveGalleryLength, Math.Max(1, Math.Min(50, value))); }
        }

        public GalleryDisplay LiveGalleryDisplay
        {
            get { return m_LiveGalleryDisplay; }
            set { SetValue(ref m_LiveGalleryDisplay, value); }
        }

        /// <summary>
        /// The lanes are outlined on the live image.
        /// </summary>
        public bool LaneOverlaysEnabled
        {
            get { return m_LaneOverlaysEnabled; }
            set { SetValue(ref m_LaneOverlaysEnabled, value); }
        }

        /// <summary>
        /// How many times a defect is enlarged when the live view zooms to it, from 1 to 16.
        /// </summary>
        public double DefectZoomFactor
        {
            get { return m_DefectZoomFactor; }
            set { SetValue(ref m_DefectZoomFactor, Math.Max(1.0, Math.Min(16.0, value))); }
        }

        /// <summary>
        /// The live image shows the whole camera height, not only the stripe.
        /// </summary>
        public bool ShowFullHeight
        {
            get { return m_ShowFullHeight; }
            set { SetValue(ref m_ShowFullHeight, value); }
        }

        /// <summary>
        /// Copies the live view options of source.
        /// </summary>
        protected void AssignDefectView(DefectViewSettings source)
        {
            BackgroundOverlay = source.BackgroundOverlay;
            ForegroundOverlay = source.ForegroundOverlay;
            ScreenSplitting = source.ScreenSplitting;
            NumberOfRepeatsToShowInLiveView = source.NumberOfRepeatsToShowInLiveView;
            DefectsAfterGlowTime = source.DefectsAfterGlowTime;
            FreezeLiveViewDuringDefectsAfterGlowTime = source.FreezeLiveViewDuringDefectsAfterGlowTime;
            ManualDefectConfirmation = source.ManualDefectConfirmation;
            AutoZoomMode = source.AutoZoomMode;
            DisplayInspectedAreaOnly = source.DisplayInspectedAreaOnly;
            LiveGalleryLength = source.LiveGalleryLength;
            LiveGalleryDisplay = source.LiveGalleryDisplay;
            LaneOverlaysEnabled = source.LaneOverlaysEnabled;
            DefectZoomFactor = source.DefectZoomFactor;
            ShowFullHeight = source.ShowFullHeight;
        }
    }
}
