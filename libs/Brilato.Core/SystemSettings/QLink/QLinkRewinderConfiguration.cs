using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Xml.Serialization;
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using TubeContracts.Configuration;
using TubeContracts.Enums;
using TubeStorage.Xml;

namespace Brilato.Core.SystemSettings.QLink
{
    /// <summary>
    /// Settings of the QLink rewinder station, kept with the system: the roll map colours, the
    /// roll management switches, the defect image window, and the distances that place the
    /// rewinder's signals. The distances are set in mm; their _lines forms are in camera lines of
    /// the placement settings' line height. The colours are stored as ARGB numbers.
    /// </summary>
    [StoreIn(StoreIn.System)]
    public class QLinkRewinderConfiguration : ObservableSettings, ISettings, IRewinderConfiguration, IRollManagementSettings, IDefectImageViewControllerConfig
    {
        [XmlSerializeNonPublic]
        private uint m_AcceptedDefectColor = ToArgb(Colors.Green);
        [XmlSerializeNonPublic]
        private uint m_SmallDefectColor = ToArgb(Colors.Gold);
        [XmlSerializeNonPublic]
        private uint m_MediumDefectColor = ToArgb(Colors.Orange);
        [XmlSerializeNonPublic]
        private uint m_LargeDefectColor = ToArgb(Colors.Red);

        private bool m_LoadRollInverted;
        private int m_RetroSpectRatio = 20;
        private long m_WorkflowDefectOffset;
        private long m_WorkflowToWasteOffset;
        private long m_SynchronizationOffset;
        private double m_AdditionalSignalEnqueuingOffset;
        private bool m_ShowWastePosition;
        private bool m_SteadyWasteSignal;
        private bool m_CanSeal = true;
        private bool m_CreateAutoWasteSignals;
        private bool m_StopForNotInspected;
        private bool m_GroupingEnabled;
        private bool m_FilterEnabled;
        private bool m_ShowRollNumber = true;
        private bool m_SingleLaneProcessing;
        private Rect m_DefectImageWindowBounds = Rect.Empty;
        private bool m_ShowDefectImageWindow = true;

        public SettingsType[] Type => new[] { SettingsType.QLinkRewinder, SettingsType.RollManagement };

        public Settingsgroup Settingsgroup => Settingsgroup.QLink;

        public string Name => "QLinkRewinder";

        [XmlIgnore]
        public Color AcceptedDefectColor
        {
            get { return FromArgb(m_AcceptedDefectColor); }
            set { SetValue(ref m_AcceptedDefectColor, ToArgb(value)); }
        }

        [XmlIgnore]
        public Color SmallDefectColor
        {
            get { return FromArgb(m_SmallDefectColor); }
            set { SetValue(ref m_SmallDefectColor, ToArgb(value)); }
        }

        [XmlIgnore]
        public Color MediumDefectColor
        {
            get { return FromArgb(m_MediumDefectColor); }
            set { SetValue(ref m_MediumDefectColor, ToArgb(value)); }
        }

        [XmlIgnore]
        public Color LargeDefectColor
        {
            get { return FromArgb(m_LargeDefectColor); }
            set { SetValue(ref m_LargeDefectColor, ToArgb(value)); }
        }

        public void RestoreColors()
        {
            this.RestoreColorsEx();
        }

        /// <summary>
        /// The last roll was loaded inverted; the next one is offered so too.
        /// </summary>
        public bool LoadRollInverted
        {
            get { return m_LoadRollInverted; }
            set { SetValue(ref m_LoadRollInverted, value); }
        }

        /// <summary>
        /// How much of the roll map is shown behind the position; a change is announced through
        /// GD.SystemProvider.RewinderRetroSpectChanged.
        /// </summary>
        public int RetroSpectRatio
        {
            get { return m_RetroSpectRatio; }
            set
            {
                if (SetValue(ref m_RetroSpectRatio, value))
                    GD.SystemProvider.RaiseRewinderRetroSpectChanged(value);
            }
        }

        /// <summary>
        /// The registry's rewinder and folder sources.
        /// </summary>
        [XmlIgnore]
        public List<IRollTicketSourceInfo> SourceInfos
        {
            get
            {
                var service = ServiceExtensions.Services[ServiceType.RollTicketSourceInfo] as IRollTicketSourceInfoService;
                return service?.GetAllSourceInfos().Where(i => i.SourceKind == SourceKind.RewindTicketSystem || i.SourceKind == SourceKind.DirectoryQueue).ToList()
                       ?? new List<IRollTicketSourceInfo>();
            }
        }

        /// <summary>
        /// Distance in mm from the inspection camera to where the rewinder's defect signal acts.
        /// </summary>
        public long WorkflowDefectOffset
        {
            get { return m_WorkflowDefectOffset; }
            set { SetValue(ref m_WorkflowDefectOffset, value); }
        }

        [XmlIgnore]
        public long WorkflowDefectOffset_lines => ToLines(m_WorkflowDefectOffset);

        /// <summary>
        /// Distance in mm from the workflow position to the waste rewinder; negative when a waste
        /// rewinder is there (it lies before the position).
        /// </summary>
        public long WorkflowToWasteOffset
        {
            get { return m_WorkflowToWasteOffset; }
            set { SetValue(ref m_WorkflowToWasteOffset, value); }
        }

        [XmlIgnore]
        public long WorkflowToWasteOffset_lines => ToLines(m_WorkflowToWasteOffset);

        /// <summary>
        /// Distance in mm the synchronisation point of the rewinder lies from its position marker.
        /// </summary>
        public long SynchronizationOffset
        {
            get { return m_SynchronizationOffset; }
            set { SetValue(ref m_SynchronizationOffset, value); }
        }

        [XmlIgnore]
        public long SynchronizationOffset_lines => ToLines(m_SynchronizationOffset);

        /// <summary>
        /// Repeats a signal is queued earlier than its braking distance needs.
        /// </summary>
        public double AdditionalSignalEnqueuingOffset
        {
            get { return m_AdditionalSignalEnqueuingOffset; }
            set { SetValue(ref m_AdditionalSignalEnqueuingOffset, value); }
        }

        public bool ShowWastePosition
        {
            get { return m_ShowWastePosition; }
            set { SetValue(ref m_ShowWastePosition, value); }
        }

        public bool SteadyWasteSignal
        {
            get { return m_SteadyWasteSignal; }
            set { SetValue(ref m_SteadyWasteSignal, value); }
        }

        public bool CanSeal
        {
            get { return m_CanSeal; }
            set { SetValue(ref m_CanSeal, value); }
        }

        public bool CreateAutoWasteSignals
        {
            get { return m_CreateAutoWasteSignals; }
            set { SetValue(ref m_CreateAutoWasteSignals, value); }
        }

        /// <summary>
        /// Repeats that were not inspected stop the rewinder too.
        /// </summary>
        public bool StopForNotInspected
        {
            get { return m_StopForNotInspected; }
            set { SetValue(ref m_StopForNotInspected, value); }
        }

        public bool GroupingEnabled
        {
            get { return m_GroupingEnabled; }
            set { SetValue(ref m_GroupingEnabled, value); }
        }

        public bool FilterEnabled
        {
            get { return m_FilterEnabled; }
            set { SetValue(ref m_FilterEnabled, value); }
        }

        public bool ShowRollNumber
        {
            get { return m_ShowRollNumber; }
            set { SetValue(ref m_ShowRollNumber, value); }
        }

        public bool SingleLaneProcessing
        {
            get { return m_SingleLaneProcessing; }
            set { SetValue(ref m_SingleLaneProcessing, value); }
        }

        /// <summary>
        /// Where the defect image window was last; empty before it was shown.
        /// </summary>
        public Rect DefectImageWindowBounds
        {
            get { return m_DefectImageWindowBounds; }
            set { SetValue(ref m_DefectImageWindowBounds, value); }
        }

        public bool ShowDefectImageWindow
        {
            get { return m_ShowDefectImageWindow; }
            set { SetValue(ref m_ShowDefectImageWindow, value); }
        }

        /// <summary>
        /// Takes the values of another rewinder configuration; anything else is ignored.
        /// </summary>
        public void Assign(object other)
        {
            if (!(other is QLinkRewinderConfiguration source))
                return;

            AcceptedDefectColor = source.AcceptedDefectColor;
            SmallDefectColor = source.SmallDefectColor;
            MediumDefectColor = source.MediumDefectColor;
            LargeDefectColor = source.LargeDefectColor;
            LoadRollInverted = source.LoadRollInverted;
            RetroSpectRatio = source.RetroSpectRatio;
            WorkflowDefectOffset = source.WorkflowDefectOffset;
            WorkflowToWasteOffset = source.WorkflowToWasteOffset;
            SynchronizationOffset = source.SynchronizationOffset;
            AdditionalSignalEnqueuingOffset = source.AdditionalSignalEnqueuingOffset;
            ShowWastePosition = source.ShowWastePosition;
            SteadyWasteSignal = source.SteadyWasteSignal;
            CanSeal = source.CanSeal;
            CreateAutoWasteSignals = source.CreateAutoWasteSignals;
            StopForNotInspected = source.StopForNotInspected;
            GroupingEnabled = source.GroupingEnabled;
            FilterEnabled = source.FilterEnabled;
            ShowRollNumber = source.ShowRollNumber;
            SingleLaneProcessing = source.SingleLaneProcessing;
            DefectImageWindowBounds = source.DefectImageWindowBounds;
            ShowDefectImageWindow = source.ShowDefectImageWindow;
        }

        private static long ToLines(long distance_mm)
        {
            var placement = ServiceExtensions.Settings?[SettingsType.Placement] as PlacementSettings;
            double lineHeight = placement?.LineHeight ?? HardwareSettings.DefaultStripeCameraResolutionMM;
            return (long)Math.Round(distance_mm / lineHeight);
        }

        internal static uint ToArgb(Color color)
        {
            return (uint)color.A << 24 | (uint)color.R << 16 | (uint)color.G << 8 | color.B;
        }

        internal static Color FromArgb(uint argb)
        {
            return Color.FromArgb((byte)(argb >> 24), (byte)(argb >> 16), (byte)(argb >> 8), (byte)argb);
        }
    }
}
