/*
 * Shows a hide-on-close settings window whose bound properties read and write the shared IO
 * control, PDF report and roll counter settings objects directly, so the window itself keeps no
 * copies of the values. Each setter writes through to the settings object and raises a change
 * notification only when the value actually changes. Because the values live elsewhere,
 * RefreshValues re-announces every property when the window is built and on each activation, so
 * bindings re-read whatever is current. Closing only hides the window, so one instance can be
 * shown again.
 */
using AuxiliaryFunctions.Extensions;

using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;

using System;
using System.Windows;

using TubeContracts.Configuration;
using TubeContracts.Enums;

using TubeWpfControls.Commands;

namespace TubeWpfControls
{
    public partial class DefectControlAdvancedView : CleanWindow
    {
        /// <summary>
        /// Mirrors the IO control settings' output-enable flag; RefreshValues copies it in, and the
        /// default of true applies only until that first copy.
        /// </summary>
        public bool ActivateSignalOutput
        {
            get { return (bool)GetValue(ActivateSignalOutputProperty); }
            set { SetValue(ActivateSignalOutputProperty, value); }
        }
        public static readonly DependencyProperty ActivateSignalOutputProperty = DependencyProperty.Register("ActivateSignalOutput", typeof(bool), typeof(DefectControlAdvancedView), new PropertyMetadata(true));

        /// <summary>
        /// Offers the defect sizes with the None entry removed, for the size selectors to list.
        /// </summary>
        public LaneDefectSize[] FilteredNone => LaneDefectSizeExtensions.SizesWithoutNone;
        public ActionCommand CommandHide { get; private set; }

        #region Properties

        /// <summary>
        /// Reads and writes the IO control settings on every access, so it always reflects the
        /// stored value rather than a cached one.
        /// </summary>
        public LaneDefectSize InspectionSignalDefectSize
        {
            get { return m_IOControlSettings.InspectionDefectSize; }
            set
            {
                if (m_IOControlSettings.InspectionDefectSize != value)
                {
                    m_IOControlSettings.InspectionDefectSize = value;
                    NotifyPropertyChange();
                }
            }
        }
        public bool DistanceMonitoringSignal
        {
            get
            {
                return m_IOControlSettings.DistanceMonitoring;
            }
            set
            {
                if (m_IOControlSettings.DistanceMonitoring != value)
                {
                    m_IOControlSettings.DistanceMonitoring = value;
                    NotifyPropertyChange();
                }
            }
        }
        public bool QLinkDefectSignal
        {
            get
            {
                return m_IOControlSettings.QLinkDefect;
            }
            set
            {
                if (m_IOControlSettings.QLinkDefect != value)
                {
                    m_IOControlSettings.QLinkDefect = value;
                    NotifyPropertyChange();
                }
            }
        }
        public bool QLinkWasteSignal
        {
            get
            {
                return m_IOControlSettings.QLinkWaste;
            }
            set
            {
                if (m_IOControlSettings.QLinkWaste != value)
                {
                    m_IOControlSettings.QLinkWaste = value;
                    NotifyPropertyChange();
                }
            }
        }

        /// <summary>
        /// One selection drives two settings: the PDF report size and the roll counter's scan
        /// filter.
        /// </summary>
        public LaneDefectSize InspectionSizeToPDF
        {
            get { return m_PdfReportSettings.InspectionDefectSizeToPdfReport; }
            set
            {
                if (m_PdfReportSettings.InspectionDefectSizeToPdfReport != value)
                {
                    m_PdfReportSettings.InspectionDefectSizeToPdfReport = value;

                    // sync
                    m_RollCounterSettings.TubeScanCounterFilter = value;

                    NotifyPropertyChange();
                }
            }
        }

        public bool CountMeasurementAsDefect 
        {
            get { return m_RollCounterSettings.CountMeasurmentAsDefect; }
            set
            {
                if (m_RollCounterSettings.CountMeasurmentAsDefect != value)
                {
                    m_RollCounterSettings.CountMeasurmentAsDefect = value;
                    NotifyPropertyChange();
                }
            }
        }


        #endregion

        public DefectControlAdvancedView()
        {
            CommandHide = new ActionCommand((p) => Hide());

            DataContext = this;
            InitializeComponent();

            // With no license service registered, the QLink rows stay visible.
            if (m_LicenseService != null)
            {
                if (!m_LicenseService.IsQLinkRewinder())
                {
                    // hide QLink specific settings
                    GridLength height = new GridLength(0);
                    // A zero row height removes the QLink defect and waste rows from the layout
                    // entirely.
                    QLinkDefectRow.Height = height;
                    QLinkWasteRow.Height = height;
                }
            }

            // These two elements are collapsed unconditionally, so the CountMeasurementAsDefect
            // option is not shown here even though its property stays bound.
            Separator.Visibility = Visibility.Collapsed;
            CheckBoxMeasurementAsDefect.Visibility = Visibility.Collapsed;

            // Re-reads settings on each activation so values changed while the window was hidden
            // appear when it is shown again.
            Activated += DefectControlAdvancedView_Activated;

            // Outside a debugger the window is always topmost; with one attached it is topmost
            // only when the "Topmost" command-line argument is set.
            Topmost = System.Diagnostics.Debugger.IsAttached ? AuxiliaryFunctions.CommandLineParser.Arguments.Instance["Topmost"].IsSet : true;

            RefreshValues();
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // do not close, just hide window so that no instance handling is required
            e.Cancel = true;
            Hide();
        }

        private void DefectControlAdvancedView_Activated(object sender, EventArgs e)
        {
            RefreshValues();
        }

        /// <summary>
        /// Since the properties read straight from the settings, announcing their names is enough
        /// to make bindings pick up the stored values.
        /// </summary>
        private void RefreshValues()
        {
            ActivateSignalOutput = m_IOControlSettings.OutputSignalsEnabled;

            NotifyPropertyChange("InspectionSignalDefectSize");
            NotifyPropertyChange("DistanceMonitoringSignal");
            NotifyPropertyChange("QLinkDefectSignal");
            NotifyPropertyChange("QLinkWasteSignal");
            NotifyPropertyChange("InspectionSizeToPDF");
            NotifyPropertyChange("CountMeasurementAsDefect");
        }


        #region Services & Settings

        /// <summary>
        /// Looked up from the settings registry on every access; the "as" cast yields null if the
        /// entry is not of this interface.
        /// </summary>
        private IIOControlSettings m_IOControlSettings => ServiceExtensions.Settings[SettingsType.IOControl] as IIOControlSettings;

        private IPdfReportSettings m_PdfReportSettings => ServiceExtensions.Settings[SettingsType.PdfReport] as IPdfReportSettings;

        private IRollCounterSettings m_RollCounterSettings => ServiceExtensions.Settings[SettingsType.RollCounter] as IRollCounterSettings;

        private ILicenseService m_LicenseService => ServiceExtensions.Services[ServiceType.LicenseService] as ILicenseService;

        #endregion

    }
}
