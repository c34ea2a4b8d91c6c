using JalbeNix.ServiceRegistry.ServiceContracts;
using TubeContracts.Configuration;

namespace Brilato.Core.SystemSettings
{
    /// <summary>
    /// Settings of the inspection, kept with the system.
    /// </summary>
    [StoreIn(StoreIn.System)]
    public class InspectionSettings : ObservableSettings, ISettings, IInspectionSettings
    {
        private int m_StripedBitmapRingBufferLines = 10000;
        private bool m_UseFineInspection = true;
        private bool m_UseCoarseInspection;
        private bool m_EdgeTolerantMode;
        private bool m_GenerateDebugImages;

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

        /// <summary>
        /// Copies the values of another InspectionSettings; anything else is ignored.
        /// </summary>
        public void Assign(object other)
        {
            if (other is InspectionSettings source)
            {
                StripedBitmapRingBufferLines = source.StripedBitmapRingBufferLines;
                UseFineInspection = source.UseFineInspection;
                UseCoarseInspection = source.UseCoarseInspection;
                EdgeTolerantMode = source.EdgeTolerantMode;
                GenerateDebugImages = source.GenerateDebugImages;
            }
        }
    }
}
