using JalbeNix.ServiceRegistry.ServiceContracts;
using TubeContracts.Configuration;
using TubeContracts.Enums;

namespace Brilato.Core.SystemSettings
{
    /// <summary>
    /// What the roll counter counts and shows, kept with the system. By default it shows the
    /// length, and every defect from the small size on counts.
    /// </summary>
    [StoreIn(StoreIn.System)]
    public class RollCounterSettings : ObservableSettings, ISettings, IRollCounterSettings
    {
        private bool m_ShowImages;
        private bool m_ShowLength = true;
        private bool m_CountGood;
        private bool m_CountNotInspectedAsDefect;
        private bool m_CountMeasurmentAsDefect;
        private LaneDefectSize m_TubeScanCounterFilter = LaneDefectSize.Small;
        private bool m_TotalRepeatCountStopEnabled;
        private bool m_GoodCountStopEnabled;
        private int m_TotalRepeatCountStop;

        public SettingsType[] Type => new[] { SettingsType.RollCounter };

        public Settingsgroup Settingsgroup => Settingsgroup.Common;

        public string Name => "RollCounter";

        /// <summary>
        /// Shows the label count instead of the repeat count.
        /// </summary>
        public bool ShowImages
        {
            get { return m_ShowImages; }
            set { SetValue(ref m_ShowImages, value); }
        }

        public bool ShowLength
        {
            get { return m_ShowLength; }
            set { SetValue(ref m_ShowLength, value); }
        }

        /// <summary>
        /// Shows the good counter as well.
        /// </summary>
        public bool CountGood
        {
            get { return m_CountGood; }
            set { SetValue(ref m_CountGood, value); }
        }

        public bool CountNotInspectedAsDefect
        {
            get { return m_CountNotInspectedAsDefect; }
            set { SetValue(ref m_CountNotInspectedAsDefect, value); }
        }

        public bool CountMeasurmentAsDefect
        {
            get { return m_CountMeasurmentAsDefect; }
            set { SetValue(ref m_CountMeasurmentAsDefect, value); }
        }

        /// <summary>
        /// Smallest defect size that counts as defective.
        /// </summary>
        public LaneDefectSize TubeScanCounterFilter
        {
            get { return m_TubeScanCounterFilter; }
            set { SetValue(ref m_TubeScanCounterFilter, value); }
        }

        public bool TotalRepeatCountStopEnabled
        {
            get { return m_TotalRepeatCountStopEnabled; }
            set { SetValue(ref m_TotalRepeatCountStopEnabled, value); }
        }

        public bool GoodCountStopEnabled
        {
            get { return m_GoodCountStopEnabled; }
            set { SetValue(ref m_GoodCountStopEnabled, value); }
        }

        /// <summary>
        /// Never below 0.
        /// </summary>
        public int TotalRepeatCountStop
        {
            get { return m_TotalRepeatCountStop; }
            set { SetValue(ref m_TotalRepeatCountStop, System.Math.Max(0, value)); }
        }

        /// <summary>
        /// Copies the values of another IRollCounterSettings; anything else is ignored.
        /// </summary>
        public void Assign(object other)
        {
            if (other is IRollCounterSettings source)
            {
                ShowImages = source.ShowImages;
                ShowLength = source.ShowLength;
                CountGood = source.CountGood;
                CountNotInspectedAsDefect = source.CountNotInspectedAsDefect;
                CountMeasurmentAsDefect = source.CountMeasurmentAsDefect;
                TubeScanCounterFilter = source.TubeScanCounterFilter;
                TotalRepeatCountStopEnabled = source.TotalRepeatCountStopEnabled;
                GoodCountStopEnabled = source.GoodCountStopEnabled;
                TotalRepeatCountStop = source.TotalRepeatCountStop;
            }
        }
    }
}
