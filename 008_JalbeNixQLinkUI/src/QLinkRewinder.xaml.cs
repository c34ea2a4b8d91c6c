/*
 * Runs the rewinder's roll-map window: it loads a recorded roll's defect map and workflow, lets
 * the operator sync the map to a physical repeat while the machine is stopped, and then follows
 * production signals to select and show defects. Loading starts when the roll management window
 * raises RollLoad. The roll is registered as in use, its ticket is copied to temp, rollmap.tdf is
 * parsed into the static RewinderDefectsData, and a data-viewing thread is started for defect
 * images. Syncing builds a QLinkRewinderSyncInfo and raises EventTargetSynced. From then on,
 * reached-defect and reached-signal callbacks store their state under locks, and a 500 ms UI timer
 * reads that state. Closing only hides the window unless ForceClose was called.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using AuxiliaryFunctions.CommandLineParser;
using AuxiliaryFunctions.UI;
using Brilato.Core;
using Brilato.Core.SystemQueues;
using Brilato.Core.SystemSettings;
using Brilato.Core.SystemSettings.QLink;
using NLog;
using JalbeNix;
using JalbeNix.QLink.Resources;
using JalbeNix.QLink.UI.Settings.MVVM;
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using JalbeNix.Utils;
using TubeContracts.Configuration;
using TubeContracts.Enums;
using TubeContracts.MVVM;
using TubeContracts.Rollmap;
using TubeRecorder.DefectFile;
using TubeResources;
using TubeLog;
using TubeSystem;
using TubeSystem.Objects;
using TubeSystem.Objects.Orders;
using TubeSystem.Workflow;
using TubeSystem.Workflow.DirectoryQueues;
using TubeWpfControls;
using TubeWpfControls.Commands;
using TubeWpfControls.RollMap;
using TubeWpfControls.Utilities;
using TubeWpfControls.Zoom;

namespace JalbeNix.QLink.UI
{
	public partial class QLinkRewinder : Window, INotifyPropertyChanged, IHasSyncBackgroundWorker, nqIDefectsPresenter, IQLinkRewinder, IService
	{
		/// <summary>
		/// Name under which this window registers in a roll's user list while the roll is loaded;
		/// the same string is used to unregister in UnloadRoll and on the load-failure path.
		/// </summary>
		private const string ROLL_USER_REWINDER = "Rewinder";

		/// <summary>
		/// Marker that pins the roll position at the moment waste rewinding starts, while the live
		/// position marker is hidden; ResetWasteMarkers and UnloadRoll clear it again.
		/// </summary>
		private const string MARKERNAME_POSSTATIC = "POSITION_STATIC";

		/// <summary>
		/// Handlers decide whether SkipSelectedDefect may toggle the given defect; only a true
		/// result lets the skip go ahead.
		/// </summary>
		public delegate bool SkipDefectDelegate(SelectedDefect selectedEntry);

		/// <summary>
		/// Defaults to RollTicket.Empty, and most CanExecute checks test IsEmpty, so the roll
		/// commands stay disabled until a roll is loaded.
		/// </summary>
		public static readonly DependencyProperty CurrentRollProperty = DependencyProperty.Register("CurrentRoll", typeof(RollTicket), typeof(QLinkRewinder), new PropertyMetadata(RollTicket.Empty));

		public static readonly DependencyProperty MachineStoppedProperty = DependencyProperty.Register("MachineStopped", typeof(bool), typeof(QLinkRewinder), new PropertyMetadata(false));

		/// <summary>
		/// Changes trigger a new measure, arrange and render pass, and ActiveLanesCallback copies
		/// the value to the roll map; the timer tick also uses it to reject lanes outside
		/// 0..ActiveLanes-1.
		/// </summary>
		public static readonly DependencyProperty ActiveLanesProperty = DependencyProperty.Register("ActiveLanes", typeof(int), typeof(QLinkRewinder), new FrameworkPropertyMetadata(1, FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsRender, ActiveLanesCallback));

		/// <summary>
		/// SyncedCallback raises SyncStateChanged only when the value really changes, and it clears
		/// the sync button text when the value turns false.
		/// </summary>
		public static readonly DependencyProperty SyncedProperty = DependencyProperty.Register("Synced", typeof(bool), typeof(QLinkRewinder), new PropertyMetadata(false, SyncedCallback));

		public static readonly DependencyProperty SyncValidVisibilityProperty = DependencyProperty.Register("SyncValidVisibility", typeof(Visibility), typeof(QLinkRewinder), new PropertyMetadata(Visibility.Collapsed));

		public static readonly DependencyProperty WasteRewinderVisibilityProperty = DependencyProperty.Register("WasteRewinderVisibility", typeof(Visibility), typeof(QLinkRewinder), new PropertyMetadata(Visibility.Collapsed));

		public static readonly DependencyProperty WasteRewinderRunningProperty = DependencyProperty.Register("WasteRewinderRunning", typeof(bool), typeof(QLinkRewinder), new PropertyMetadata(false));

		/// <summary>
		/// Static, so it is shared by every instance; FinishDataViewingThread sets it and
		/// CreateDataViewingThread clears it before it starts a new consumer.
		/// </summary>
		private static bool finishDataViewingThread = false;

		private static Logger log = LogManager.GetCurrentClassLogger();

		/// <summary>
		/// Created lazily by DefectsDataInstance and shared across instances, together with the two
		/// presenter registrars below.
		/// </summary>
		protected static RewinderDefectsData defectsDataInstance;

		protected static nqDefectPresentersRegistrar defectPresentersRegistrarInstance;

		protected static nqBookmarksPresentersRegistrar bookmarksPresentersRegistrarInstance;

		/// <summary>
		/// Repeat ID of the last signal reached in either production queue; it is written under
		/// signalLock on the signal's thread and read by the timer tick and by MachineStopStart.
		/// </summary>
		private int lastReachedSignalPosition;

		/// <summary>
		/// Set by NextDefectReached and consumed by UpdateDefectImageTimer_Tick, so a reached
		/// defect is acted on at most once per tick.
		/// </summary>
		private bool newEntryReached;

		/// <summary>
		/// True when the roll was loaded inverted; it is passed to the image controller so defect
		/// images match the mirrored map.
		/// </summary>
		private bool m_RotateImage;

		/// <summary>
		/// Message box shown asynchronously while a roll loads; PrepareRollMapData closes it in its
		/// finally block through CloseBusyWindow.
		/// </summary>
		private System.Windows.Forms.Form busyWindow;

		private Thread dataViewingThread;

		/// <summary>
		/// Open rollmap.tdf of the current roll; it is disposed and cleared only when its mode is
		/// not open_for_read_write.
		/// </summary>
		private nqDefectFile defectFileR;

		private DispatcherTimer UpdateDefectImageTimer;

		private RewinderImageBuffer imageBuffers;

		/// <summary>
		/// Latest defect passed by NextDefectReached, guarded by nextEntryLock; if several arrive
		/// between ticks, only the last one is kept.
		/// </summary>
		private LaneError lastReachedNextEntry;

		private RollManagementWindow rollManagement;

		private RewinderRollTicketSources rollTicketQueues;

		private DefectImageViewController m_ImageViewController;

		private nQLinkDynamicRollMapProcessingClass dynamicRollMapProcessingClass;

		/// <summary>
		/// Rolls are shown from a copy of their ticket in the temp directory; FinishCopy is called
		/// when a finished roll is unloaded.
		/// </summary>
		private RollTicketTempCopy m_TicketCopy;

		private IRewinderConfiguration m_RewinderConfiguration;

		/// <summary>
		/// Decides in OnClosing whether a close request only collapses the window or really tears
		/// it down.
		/// </summary>
		private bool m_ForceClose;

		private DispatcherTimer UIUpdateTimer = new DispatcherTimer();

		/// <summary>
		/// Separate locks keep the signal position and the next-entry pair consistent between
		/// producer threads and the UI timer.
		/// </summary>
		private object signalLock = new object();

		private object nextEntryLock = new object();

		/// <summary>
		/// Starts as a default SelectedDefect; commands test its DefectPosition against zero before
		/// they allow navigation.
		/// </summary>
		private SelectedDefect m_SelectedDefect = new SelectedDefect();

		/// <summary>
		/// These services are looked up in field initializers, which run before the constructor
		/// body, so the service registry must already hold them when the window is created.
		/// </summary>
		private IIOControlSettings m_ioControlSettings = (ServiceExtensions.Services[ServiceType.SettingsService] as ISettingsService)[SettingsType.IOControlSettings] as IIOControlSettings;

		private ManualSyncPositionViewModel m_ManualSync = new ManualSyncPositionViewModel();

		private IWasteRemovalDetection m_WasteRemovalService = ServiceExtensions.Services[ServiceType.WasteRemovalDetection] as IWasteRemovalDetection;

		private WasteRemovalDetectionSettings WasteDetectionSettings = (ServiceExtensions.Services[ServiceType.SettingsService] as ISettingsService)[SettingsType.WasteRemovalDetectionSettings] as WasteRemovalDetectionSettings;

		private IMVVMService m_MVVMService = ServiceExtensions.Services[ServiceType.MVVMService] as IMVVMService;

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Events start with empty delegates so they can be raised without a null check.
		/// </summary>
		public event Action OnHide = delegate
		{
		};

		public event Action<bool> SyncStateChanged = delegate
		{
		};

		public event Action<DefectsData, IQLinkRewinderSyncInfo, RollTicket> EventTargetSynced = delegate
		{
		};

		public event Action<RollTicket> RollLoaded = delegate
		{
		};

		public event Action RollUnloaded = delegate
		{
		};

		/// <summary>
		/// The default handler returns false. With several handlers on a delegate, Invoke returns
		/// the last handler's result, so the most recently added handler decides.
		/// </summary>
		public event SkipDefectDelegate SkipDefect = (SelectedDefect entry) => false;

		public QLinkRewinder(RewinderImageBuffer aImageBuffers, IRewinderConfiguration rewinderSettings, IRollMapExtendedSettings rollMapSettings, bool machineStopped)
		{
			imageBuffers = aImageBuffers;
			m_RewinderConfiguration = rewinderSettings;
			// Binds XAML to this window's own dependency properties and commands.
			DataContext = this;
			MachineStopped = machineStopped;
			// Runs before InitializeComponent so the command properties already hold values when
			// bindings are first read; these auto-properties raise no change notification.
			CommandsSetup();
			InitializeComponent();
			// Outside a debugger the window covers the screen as a borderless, maximized window at
			// the top-left corner.
			if (!System.Diagnostics.Debugger.IsAttached)
			{
				Left = 0.0;
				Top = 0.0;
				WindowStyle = WindowStyle.None;
				WindowState = WindowState.Maximized;
			}
			SetWasteRewinderEnabled();
			m_TicketCopy = new RollTicketTempCopy(nqDirectory.PathTemp);
			// These setup calls need the controls created by InitializeComponent.
			// ImageViewControllerSetup must run before any roll load, because LoadRollMap and
			// UnloadRoll call m_ImageViewController.ResetView.
			RollMapSetup(rollMapSettings);
			RollManagementWindowSetup();
			UpdateDefectImageTimerSetup();
			UIUpdateTimerSetup();
			ImageViewControllerSetup();
			Activated += QLinkRewinder_Activated;
			// Each subscription made here is mirrored by a removal in OnClosing, built with the
			// same Invoker wrapping.
			DefectsDataInstance.NextDefectReached += (Action<LaneError>)(Invoker<LaneError>)new Action<LaneError>(NextDefectReached);
			DefectsDataInstance.EndOfRollReached += (Action)(Invoker)new Action(DefectsDataInstance_EndOfRollReached);
			DefectsDataInstance.Jumped += (Action<(double, double)>)(Invoker<(double, double)>)new Action<(double, double)>(DefectsDataInstance_Jumped);
			tsProductionData.MachineStoppedStateChanged += (Action<bool>)(Invoker<bool>)new Action<bool>(Production_MachineStoppedStateChanged);
			// Both the final-stop queue and the defect queue feed one handler, so
			// lastReachedSignalPosition follows whichever queue fires last.
			GD.Production.qFinalStop.EvtReachedSignal += (Action<nqSignalEntry, long, long>)(Invoker<nqSignalEntry, long, long>)new Action<nqSignalEntry, long, long>(SignalQueue_ReachedSignal);
			GD.Production.qDefects.EvtReachedSignal += (Action<nqSignalEntry, long, long>)(Invoker<nqSignalEntry, long, long>)new Action<nqSignalEntry, long, long>(SignalQueue_ReachedSignal);
			GD.SystemProvider.RewinderRetroSpectChanged += (Action<int>)(Invoker<int>)new Action<int>(SystemProvider_RewinderRetroSpectChanged);
			// A change of camera-to-defect distance or target position invalidates the current
			// sync.
			GD.SystemProvider.CameraToDefectChanged += (Action)(Invoker)new Action(OnPlacementPositionChanged);
			GD.SystemProvider.TargetPositionChanged += (Action)(Invoker)new Action(OnPlacementPositionChanged);
			GD.SystemProvider.ChangeRollMapAppearanceEvent += SystemProvider_ChangeRollMapAppearanceEvent;
			tsProductionData.ReferenceImageChanged += (Action<bool, ulong, double>)(Invoker<bool, ulong, double>)new Action<bool, ulong, double>(ProductionData_ReferenceImageChanged);
			nqUserSettings.DisableYSynchronisationChanged += (Action<bool>)(Invoker<bool>)new Action<bool>(Settings_DisableYSynchronisationChanged);
			((INotifyPropertyChanged)m_RewinderConfiguration).PropertyChanged += ((Invoker<object, PropertyChangedEventArgs>)new Action<object, PropertyChangedEventArgs>(OnRewinderSettingsChanged)).As<PropertyChangedEventHandler>();
			m_WasteRemovalService.OnWasteStart += (Action<int, long>)(Invoker<int, long>)new Action<int, long>(WasteRemovalService_OnWasteStart);
			m_WasteRemovalService.OnWasteStop += (Action<long>)(Invoker<long>)new Action<long>(WasteRemovalService_OnWasteStop);
			m_ManualSync.ManuallySynced += (Action<int>)(Invoker<int>)new Action<int>(ManuallySynced);
			// Registers the manual-sync view model with the MVVM service so SetManualSyncPosition
			// can show its view, then registers this window as the QLinkRewinder service.
			m_MVVMService.RegisterViewModel<ManualSyncPositionView>((IViewModelBase)m_ManualSync);
			ServiceExtensions.Register((IService)this);
		}

		private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
		{
			if (this.PropertyChanged != null)
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		/// <summary>
		/// Exposes the roll map's worker; the Start, Stop, Pause and Resume methods below forward
		/// to the same object.
		/// </summary>
		public SyncBackgroundWorker backgroundWorker
		{
			get
			{
				return ((IHasSyncBackgroundWorker)rollMap).backgroundWorker;
			}
		}

		public IQLinkRewinderSyncInfo SyncInfo { get; private set; }

		/// <summary>
		/// Creates the shared static RewinderDefectsData on first access, handing it the lazily
		/// created presenter registrars.
		/// </summary>
		public RewinderDefectsData DefectsDataInstance
		{
			get
			{
				if (defectsDataInstance == null)
				{
					return defectsDataInstance = new RewinderDefectsData(DefectPresentersRegistrarInstance, BookmarksPresentersRegistrarInstance);
				}
				return defectsDataInstance;
			}
		}

		public static nqDefectPresentersRegistrar DefectPresentersRegistrarInstance
		{
			get
			{
				if (defectPresentersRegistrarInstance == null)
				{
					return defectPresentersRegistrarInstance = new nqDefectPresentersRegistrar();
				}
				return defectPresentersRegistrarInstance;
			}
		}

		protected static nqBookmarksPresentersRegistrar BookmarksPresentersRegistrarInstance
		{
			get
			{
				if (bookmarksPresentersRegistrarInstance == null)
				{
					return bookmarksPresentersRegistrarInstance = new nqBookmarksPresentersRegistrar();
				}
				return bookmarksPresentersRegistrarInstance;
			}
		}

		public ActionCommand SelectNextDefectCommand { get; private set; }

		public ActionCommand SelectPreviousDefectCommand { get; private set; }

		public ActionCommand SyncRollMapCommand { get; private set; }

		public ActionCommand SkipSelectedDefectCommand { get; private set; }

		public ActionCommand CommandIncrementSyncPosition { get; private set; }

		public ActionCommand CommandDecrementSyncPosition { get; private set; }

		public ActionCommand CommandManualSyncPosition { get; private set; }

		public RollTicket CurrentRoll
		{
			get
			{
				return (RollTicket)GetValue(CurrentRollProperty);
			}
			set
			{
				SetValue(CurrentRollProperty, value);
			}
		}

		public bool MachineStopped
		{
			get
			{
				return (bool)GetValue(MachineStoppedProperty);
			}
			set
			{
				SetValue(MachineStoppedProperty, value);
			}
		}

		public int ActiveLanes
		{
			get
			{
				return (int)GetValue(ActiveLanesProperty);
			}
			set
			{
				SetValue(ActiveLanesProperty, value);
			}
		}

		public bool Synced
		{
			get
			{
				return (bool)GetValue(SyncedProperty);
			}
			set
			{
				SetValue(SyncedProperty, value);
			}
		}

		public Visibility SyncValidVisibility
		{
			get
			{
				return (Visibility)GetValue(SyncValidVisibilityProperty);
			}
			set
			{
				SetValue(SyncValidVisibilityProperty, value);
			}
		}

		public Visibility WasteRewinderVisibility
		{
			get
			{
				return (Visibility)GetValue(WasteRewinderVisibilityProperty);
			}
			set
			{
				SetValue(WasteRewinderVisibilityProperty, value);
			}
		}

		public bool WasteRewinderRunning
		{
			get
			{
				return (bool)GetValue(WasteRewinderRunningProperty);
			}
			set
			{
				SetValue(WasteRewinderRunningProperty, value);
			}
		}

		private QLinkConfiguration m_QLinkConfig
		{
			get
			{
				return ServiceExtensions.Settings[SettingsType.QLinkConfiguration] as QLinkConfiguration;
			}
		}

		/// <summary>
		/// Stops the roll map's worker, then marks this window as pending close on that worker, as
		/// OnClosing does when the worker has not completed.
		/// </summary>
		public void StopWorker()
		{
			((IHasSyncBackgroundWorker)rollMap).StopWorker();
			backgroundWorker.SetClosePendig(this);
		}

		public void StartWorker()
		{
			((IHasSyncBackgroundWorker)rollMap).StartWorker();
		}

		public void PauseWorker()
		{
			((IHasSyncBackgroundWorker)rollMap).PauseWorker();
		}

		public void ResumeWorker()
		{
			((IHasSyncBackgroundWorker)rollMap).ResumeWorker();
		}

		/// <summary>
		/// The explicit interface call forwards the given data, while the public overload always
		/// forwards the shared DefectsDataInstance.
		/// </summary>
		void nqIDefectsPresenter.NotifyUpdate(DefectsData defectsData, NotifyAction notifyAction)
		{
			rollMap.NotifyUpdate(defectsData, notifyAction);
		}

		public void NotifyUpdate(NotifyAction notifyAction)
		{
			rollMap.NotifyUpdate((DefectsData)DefectsDataInstance, notifyAction);
		}

		/// <summary>
		/// Raised by the manual-sync dialog. manual=true makes SyncRollMap use a zero
		/// synchronization offset, and approved=false still asks for confirmation when a sync
		/// already exists.
		/// </summary>
		private void ManuallySynced(int repeatIndex)
		{
			log.Info<RollTicket, int>("Try to manually sync roll {0} at repeat {1}", CurrentRoll, repeatIndex);
			SyncRollMap((double)repeatIndex, false, true);
		}

		/// <summary>
		/// A SynchronizationOffset change drops the sync; a ShowWastePosition change re-places the
		/// waste marker with the new visibility; other names are ignored. Colour changes are
		/// handled by the separate subscription made in RollMapSetup.
		/// </summary>
		private void OnRewinderSettingsChanged(object sender, PropertyChangedEventArgs e)
		{
			string propertyName = e.PropertyName;
			if (!(propertyName == "SynchronizationOffset"))
			{
				if (!(propertyName == "ShowWastePosition"))
				{
					return;
				}
			}
			else
			{
				OnPlacementPositionChanged();
				return;
			}
			rollMap.SetMarkerPosition("WastePosition", (double)WasteDetectionSettings.WasteOffsetRepeats, m_RewinderConfiguration.ShowWastePosition);
		}

		/// <summary>
		/// After the data skips a waste zone, the waste marker is set again at WasteOffsetRepeats
		/// so it stays at the configured offset.
		/// </summary>
		private void DefectsDataInstance_Jumped((double, double) jump)
		{
			rollMap.SetMarkerPosition("WastePosition", (double)WasteDetectionSettings.WasteOffsetRepeats, m_RewinderConfiguration.ShowWastePosition);
			log.Info<RollTicket, double, double>("Skipped rollmap area from {1} to {2} of roll {0} due to cut out waste zone", CurrentRoll, jump.Item1, jump.Item2);
		}

		/// <summary>
		/// A negative offset enables waste rewinding: -3 gives true, while 0 or 5 give false.
		/// </summary>
		private bool WasteRewinderEnabled => m_RewinderConfiguration.WorkflowToWasteOffset < 0;

		public ServiceType ServiceType => ServiceType.QLinkRewinder;

		/// <summary>
		/// Called at construction and on every activation, so a changed offset takes effect the
		/// next time the window is activated.
		/// </summary>
		private void SetWasteRewinderEnabled()
		{
			WasteRewinderVisibility = ((!WasteRewinderEnabled) ? Visibility.Collapsed : Visibility.Visible);
			m_WasteRemovalService.Enabled = WasteRewinderEnabled;
		}

		private void WasteRemovalService_OnWasteStop(long processedLines)
		{
			log.Info<double, RollTicket>("Waste rewinder deactivated at roll position {0} of roll {1}", defectsDataInstance.Position, CurrentRoll);
			WasteRewinderRunning = false;
			ResetWasteMarkers();
		}

		/// <summary>
		/// Shifts the waste marker by how far the static marker is ahead of the data position, then
		/// moves the data position to one repeat before the static marker. Example: waste 120,
		/// static 100, position 95 gives ahead=5, waste moves to 125 and position to 99. Finally
		/// the live marker is shown again and the static marker is cleared.
		/// </summary>
		private void ResetWasteMarkers()
		{
			double wastePosition = rollMap.GetMarkerValue("WastePosition").Value;
			double staticMarkerAhead = rollMap.GetMarkerValue(MARKERNAME_POSSTATIC).Value - DefectsDataInstance.Position;
			double staticPosition = rollMap.GetMarkerValue(MARKERNAME_POSSTATIC).Value;
			rollMap.SetMarkerPosition("WastePosition", wastePosition + staticMarkerAhead, m_RewinderConfiguration.ShowWastePosition);
			DefectsDataInstance.Position = staticPosition - 1.0;
			rollMap.ShowMarker("Position");
			rollMap.ResetMarker(true, new string[1] { MARKERNAME_POSSTATIC });
		}

		/// <summary>
		/// On waste start the current map position is pinned by the static marker and the live
		/// position marker is hidden; ResetWasteMarkers undoes this on stop.
		/// </summary>
		private void WasteRemovalService_OnWasteStart(int offsetRepeats, long processedLines)
		{
			WasteRewinderRunning = true;
			ShowWasteMarker(staticWasteMarker: true);
			log.Info<double, RollTicket>("Waste rewinder activated at roll position {0} of roll {1}", defectsDataInstance.Position, CurrentRoll);
		}

		/// <summary>
		/// With staticWasteMarker false, as after a roll load, only the waste marker is placed at
		/// WasteOffsetRepeats.
		/// </summary>
		private void ShowWasteMarker(bool staticWasteMarker)
		{
			if (staticWasteMarker)
			{
				double position = rollMap.Position;
				rollMap.HideMarker("Position");
				rollMap.SetMarkerPosition(MARKERNAME_POSSTATIC, position, true);
			}
			rollMap.SetMarkerPosition("WastePosition", (double)WasteDetectionSettings.WasteOffsetRepeats, m_RewinderConfiguration.ShowWastePosition);
		}

		/// <summary>
		/// Each handler receives one of the two inputs and reads the other from global state, so
		/// the visibility always reflects both current values.
		/// </summary>
		private void Settings_DisableYSynchronisationChanged(bool disableYSynchronisation)
		{
			SetSyncValidVisibility(GD.Production.ReferenceImagePresent, disableYSynchronisation);
		}

		private void ProductionData_ReferenceImageChanged(bool referenceImagePresent, ulong repeatNumber, double registrationQuality)
		{
			SetSyncValidVisibility(referenceImagePresent, GD.Settings.DisableYSynchronisation);
		}

		/// <summary>
		/// Collapsed when a reference image is present or Y synchronisation is disabled; otherwise
		/// it takes the window's own Visibility value.
		/// </summary>
		private void SetSyncValidVisibility(bool referenceImagePresent, bool disableYSynchronisation)
		{
			SyncValidVisibility = ((referenceImagePresent || disableYSynchronisation) ? Visibility.Collapsed : base.Visibility);
		}

		public void Show(bool referenceImagePresent, bool disableYSynchronisation)
		{
			base.Show();
			SetSyncValidVisibility(referenceImagePresent, disableYSynchronisation);
		}

		/// <summary>
		/// Previous and next need a loaded roll, a stopped machine and a selected defect. Sync
		/// takes the SelectedPosition marker value. Skip needs a sync and a selected defect ahead
		/// of the current position that is not accepted or covers the whole repeat. Example: at
		/// position 40, an unaccepted defect at 52 enables skip, while one at 38 does not.
		/// </summary>
		private void CommandsSetup()
		{
			SelectPreviousDefectCommand = new ActionCommand((object p) => SelectPreviousDefect(), (object p) => !CurrentRoll.IsEmpty && MachineStopped && m_SelectedDefect.DefectPosition >= 0.0);
			SelectNextDefectCommand = new ActionCommand((object p) => SelectNextDefect(), (object p) => !CurrentRoll.IsEmpty && MachineStopped && m_SelectedDefect.DefectPosition >= 0.0);
			SyncRollMapCommand = new ActionCommand((object p) => SyncRollMap(rollMap.GetMarkerValue("SelectedPosition"), false), (object p) => CanSync());
			SkipSelectedDefectCommand = new ActionCommand((object p) => SkipSelectedDefect(), (object p) => Synced && m_SelectedDefect.DefectPosition > DefectsDataInstance.Position && (!m_SelectedDefect.Accepted || m_SelectedDefect.EntireRepeatSelected));
			CommandIncrementSyncPosition = new ActionCommand((object p) => IncrementSyncPosition(), (object p) => CanIncrementSyncPosition());
			CommandDecrementSyncPosition = new ActionCommand((object p) => DecrementSyncPosition(), (object p) => CanDecrementSyncPosition());
			CommandManualSyncPosition = new ActionCommand((object p) => SetManualSyncPosition(), (object p) => CanSetManualSyncPosition());
		}

		/// <summary>
		/// The dialog's repeat is prefilled with the truncated map position, so 37.8 becomes 37.
		/// </summary>
		private void SetManualSyncPosition()
		{
			m_ManualSync.Synced = Synced;
			m_ManualSync.CurrentRollTicket = CurrentRoll;
			m_ManualSync.Repeat = (int)rollMap.Position;
			m_MVVMService.ShowView((IViewModelBase)m_ManualSync, false);
		}

		private bool CanSetManualSyncPosition()
		{
			if (!CurrentRoll.IsEmpty)
			{
				return MachineStopped;
			}
			return false;
		}

		private bool CanSync()
		{
			if (!CurrentRoll.IsEmpty)
			{
				return MachineStopped;
			}
			return false;
		}

		/// <summary>
		/// Allowed only while the marker is above zero; decrementing from 1 gives 0, after which
		/// the command is disabled.
		/// </summary>
		private bool CanDecrementSyncPosition()
		{
			double? markerValue = rollMap.GetMarkerValue("SelectedPosition");
			if (!CurrentRoll.IsEmpty && MachineStopped && markerValue.HasValue)
			{
				return markerValue.Value > 0.0;
			}
			return false;
		}

		private void DecrementSyncPosition()
		{
			string markerName = "SelectedPosition";
			double? markerValue = rollMap.GetMarkerValue(markerName);
			if (markerValue.HasValue)
			{
				rollMap.SetMarkerPosition(markerName, markerValue.Value - 1.0, true);
			}
		}

		/// <summary>
		/// Allowed only while the marker is between 0 and Maximum, excluding Maximum. With Maximum
		/// 499, the step from 498 to 499 is the last one.
		/// </summary>
		private bool CanIncrementSyncPosition()
		{
			double? markerValue = rollMap.GetMarkerValue("SelectedPosition");
			if (!CurrentRoll.IsEmpty && MachineStopped && markerValue.HasValue && markerValue.Value < rollMap.Maximum)
			{
				return markerValue.Value >= 0.0;
			}
			return false;
		}

		private void IncrementSyncPosition()
		{
			string markerName = "SelectedPosition";
			double? markerValue = rollMap.GetMarkerValue(markerName);
			if (markerValue.HasValue)
			{
				rollMap.SetMarkerPosition(markerName, markerValue.Value + 1.0, true);
			}
		}

		private void UIUpdateTimerSetup()
		{
			// Refreshes the signal count and position text every 50 ms on the dispatcher that owns
			// the timer.
			UIUpdateTimer.Interval = new TimeSpan(0, 0, 0, 0, 50);
			UIUpdateTimer.IsEnabled = true;
			UIUpdateTimer.Tick += new EventHandler(UIUpdateTimer_Tick);
		}

		/// <summary>
		/// The access check re-enters the handler on the window's dispatcher if it is called from
		/// another thread.
		/// </summary>
		private void UIUpdateTimer_Tick(object sender, EventArgs e)
		{
			if (!Dispatcher.CheckAccess())
			{
				Dispatcher.Invoke((Action)delegate
				{
					UIUpdateTimer_Tick(sender, e);
				});
			}
			else
			{
				int signalCount = 0;
				// The count comes from the final-stop queue when rewinder control is on, otherwise
				// from the defect queue when defect control is on, otherwise it is 0.
				if (m_ioControlSettings.RewinderControlEnabled)
				{
					signalCount = (int)GD.Production.qFinalStop.Count();
				}
				else if (m_ioControlSettings.DefectControlEnabled)
				{
					signalCount = (int)GD.Production.qDefects.Count();
				}
				TextBlockSignalCount.Text = signalCount.ToString();
				if (CurrentRoll.IsEmpty)
				{
					TextBlockPosition.Text = "-";
				}
				else if (!rollMap.IsFrozen)
				{
					TextBlockPosition.Text = rollMap.GetMarkerText(DefectsDataInstance.Position);
				}
			}
		}

		private void DefectsDataInstance_EndOfRollReached()
		{
			log.Info<RollTicket>("End of roll {0} reached.", CurrentRoll);
			// Format slot {0} takes the roll and {1} a line break between the two translated
			// texts; confirming calls FinishRoll.
			new InteractionWindow(string.Format(Translations.ROLL_END_REACHED + "{1}" + Translations.ROLL_FINISH, CurrentRoll, Environment.NewLine), FinishRoll, false).Show();
		}

		private void FinishRoll()
		{
			if (rollManagement.Finish(CurrentRoll))
			{
				log.Info<RollTicket>("Finished roll {0}", CurrentRoll);
			}
			else
			{
				log.Info<RollTicket>("Could not finish roll {0}", CurrentRoll);
			}
		}

		/// <summary>
		/// The controller reports resizes of the image window, and the handler stores the new
		/// bounds in the rewinder configuration.
		/// </summary>
		private void ImageViewControllerSetup()
		{
			m_ImageViewController = new DefectImageViewController(ZoomMinimap, GD.SystemSettings.QLinkRewinderConfiguration);
			m_ImageViewController.ImageViewWindowSizeUpdate += ImageViewController_ImageViewWindowSizeUpdate;
		}

		private void ImageViewController_ImageViewWindowSizeUpdate(Rect bounds)
		{
			GD.SystemSettings.QLinkRewinderConfiguration.DefectImageWindowBounds = bounds;
		}

		private void ButtonRollMapZoomOut_Click(object sender, RoutedEventArgs e)
		{
			rollMap.ZoomOut();
		}

		private void ButtonRollMapZoom100_Click(object sender, RoutedEventArgs e)
		{
			rollMap.Zoom100();
		}

		private void ButtonRollMapZoomIn_Click(object sender, RoutedEventArgs e)
		{
			rollMap.ZoomIn();
		}

		private void ButtonLoadWorkflow_Click(object sender, RoutedEventArgs e)
		{
			// Opens the roll management window for the operator, passing the current roll.
			if (rollManagement != null)
			{
				rollManagement.EnableUserInteraction(CurrentRoll);
			}
		}

		private void ButtonFreezeRollMap_Click(object sender, RoutedEventArgs e)
		{
			rollMap.FreezeToggle(false);
		}

		private void ButtonClose_Click(object sender, RoutedEventArgs e)
		{
			CollapseWindow();
		}

		/// <summary>
		/// Used both by the close button and by a non-forced OnClosing: it hides the defect image
		/// view, collapses the window and raises OnHide.
		/// </summary>
		private void CollapseWindow()
		{
			m_ImageViewController.HideImageView();
			this.Visibility = Visibility.Collapsed;
			this.OnHide();
		}

		/// <summary>
		/// Any change of a placement distance drops the sync, so the operator must sync again.
		/// </summary>
		private void OnPlacementPositionChanged()
		{
			DeactivateSync();
		}

		private void DeactivateSync()
		{
			Synced = false;
			log.Info<RollTicket>("Syncronisation deactivated of roll {0}", CurrentRoll);
		}

		/// <summary>
		/// This event is subscribed without an Invoker wrapper, so the handler marshals itself to
		/// the UI thread synchronously before it touches the roll map.
		/// </summary>
		private void SystemProvider_ChangeRollMapAppearanceEvent(IRollMapExtendedSettings rollMapConfig)
		{
			if (!Dispatcher.CheckAccess())
			{
				Dispatcher.Invoke((Action)delegate
				{
					SystemProvider_ChangeRollMapAppearanceEvent(rollMapConfig);
				});
			}
			else
			{
				rollMap.RollDirection = (RollDirection)rollMapConfig.RollmapDirection;
				rollMap.LaneArrangement = (LaneArrangement)rollMapConfig.LaneArrangement;
				rollMap.MinDefectVisualWidth = rollMapConfig.MinimumVisualDefectSize;
				rollMap.BookmarksVisibility = rollMapConfig.ShowBookmarksOnRollMapScrollbar;
			}
		}

		/// <summary>
		/// Setting false to false raises nothing. A true-to-false change also shows "-" on the sync
		/// button.
		/// </summary>
		private static void SyncedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			QLinkRewinder qLinkRewinder = d as QLinkRewinder;
			if (qLinkRewinder != null)
			{
				bool flag = (bool)e.NewValue;
				if (flag != (bool)e.OldValue)
				{
					qLinkRewinder.SyncStateChanged(flag);
					if (!flag)
					{
						qLinkRewinder.ButtonSyncPosition.Content = "-";
					}
				}
			}
		}

		private static void ActiveLanesCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			QLinkRewinder qLinkRewinder = d as QLinkRewinder;
			if (qLinkRewinder != null)
			{
				int activeLanes = (int)e.NewValue;
				qLinkRewinder.rollMap.ActiveLanes = activeLanes;
			}
		}

		private void UpdateDefectImageTimerSetup()
		{
			// Created on the constructor's dispatcher at Background priority, so defect selection
			// runs only after more urgent UI work.
			UpdateDefectImageTimer = new DispatcherTimer(TimeSpan.FromMilliseconds(500.0), DispatcherPriority.Background, UpdateDefectImageTimer_Tick, Dispatcher.CurrentDispatcher)
			{
				IsEnabled = true
			};
		}

		private void UpdateDefectImageTimer_Tick(object sender, EventArgs e)
		{
			// Acts only when synced, when a new defect was reached since the last tick, and when
			// the last signal repeat lies behind the map position.
			if (Synced && newEntryReached && (double)lastReachedSignalPosition < rollMap.Position)
			{
				SelectedDefect selectedDefect = null;
				// The entry is copied and the flag cleared together under the lock, so a defect
				// arriving now is kept for the next tick and not lost.
				lock (nextEntryLock)
				{
					selectedDefect = new SelectedDefect(lastReachedNextEntry, false);
					newEntryReached = false;
				}
				// Skips the defect that is already selected and any lane outside the active range;
				// with ActiveLanes 4, lane 4 is ignored.
				if (selectedDefect.DefectPosition != m_SelectedDefect.DefectPosition && selectedDefect.Lane >= 0 && selectedDefect.Lane < ActiveLanes)
				{
					rollMap.SelectDefect(selectedDefect);
					rollMap.UnFreeze(false);
					CommandManager.InvalidateRequerySuggested();
				}
			}
		}

		private void NextDefectReached(LaneError entry)
		{
			lock (nextEntryLock)
			{
				lastReachedNextEntry = entry;
				newEntryReached = true;
			}
		}

		private void Production_MachineStoppedStateChanged(bool machineStopped)
		{
			// The event can come from a non-UI thread, so the update is queued to the dispatcher
			// at Normal priority.
			Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action<bool>(MachineStopStart), machineStopped);
		}

		/// <summary>
		/// When synced, a stop selects the defect at the last reached signal repeat and a start
		/// selects the next forward defect. Leaving the stop hides the selection marker. The
		/// requery refreshes commands whose CanExecute reads MachineStopped.
		/// </summary>
		private void MachineStopStart(bool stopped)
		{
			MachineStopped = stopped;
			if (Synced)
			{
				if (stopped)
				{
					rollMap.FindAndSelectDefect(lastReachedSignalPosition);
				}
				else
				{
					rollMap.FindAndSelectNextDefect(DefectSearchTypes.forwarded);
				}
				rollMap.UnFreeze(false);
			}
			if (!stopped)
			{
				rollMap.HideMarker("SelectedPosition");
			}
			CommandManager.InvalidateRequerySuggested();
		}

		private void SignalQueue_ReachedSignal(nqSignalEntry signal, long aCurrentCameraPosition, long aPosition)
		{
			// Only the assignment is locked; the log line reads the field again after the lock is
			// released.
			lock (signalLock)
			{
				lastReachedSignalPosition = signal.RepeatID;
			}
			log.Info($"Reached signal: repeat number {lastReachedSignalPosition}, type: {signal.SignalType}, WasteModeShifted: {signal.WasteModeShift}, skippable: {signal.IsSkipable}, signal position: {signal.SignalPosition}");
		}

		private void SystemProvider_RewinderRetroSpectChanged(int value)
		{
			rollMap.RetrospectRatio = value;
		}

		/// <summary>
		/// LoadRollMap must run first because it sets Maximum, which the inversion mirrors around,
		/// and creates the processing class used for the reference image.
		/// </summary>
		private void OfflineRollMapSetup(RollTicket roll, string fullPath, bool invert)
		{
			LoadRollMap(roll, fullPath);
			DefectsDataInstance.LoadWorkflow(roll);
			if (invert)
			{
				DefectsDataInstance.InvertEntries(DefectsDataInstance.Maximum, false);
			}
			m_RotateImage = invert;
			dynamicRollMapProcessingClass.ShowReferenceImage(invert);
		}

		/// <summary>
		/// Bound to RollLoad. Example: Combine("A","B","rollmap") gives A\B\rollmap, and the file
		/// checked is A\B\rollmap.tdf; if that file is missing, nothing is unloaded and false is
		/// returned.
		/// </summary>
		private bool LoadRollMapAndWorkflow(RollTicket roll, bool loadInverted)
		{
			string rollMapPath = Path.Combine(roll.DeserializedFrom, roll.RelativeDirectory, "rollmap");
			rollMapPath = Path.GetFullPath(rollMapPath);
			log.Info<RollTicket, string>("Start loading procedure of roll {0} from path {1}", roll, rollMapPath);
			if (!File.Exists(rollMapPath + ".tdf"))
			{
				log.Warn<RollTicket, string>("Cannot load roll {0} from path {1} because it does not exist.", roll, rollMapPath);
				return false;
			}
			return PrepareRollMapData(roll, loadInverted);
		}

		/// <summary>
		/// The current roll is unloaded before the new one is registered. If another user holds the
		/// roll within 500 ms, their names are shown and false is returned, and the finally block
		/// still closes the busy box.
		/// </summary>
		private bool PrepareRollMapData(RollTicket roll, bool loadInverted)
		{
			bool result = false;
			bool registered = false;
			try
			{
				busyWindow = nqTopMostMessageBox.ShowAsync(Translations.ROLL_LOAD_IN_PROGRESS, Translations.ROLL_LOAD_TITLE);
				UnloadRoll(CurrentRoll, false);
				RollUserList rollUserList = new RollUserList(roll);
				if (!rollUserList.TryRegisterRollUser(ROLL_USER_REWINDER, WorkflowEditorMode.Rewinder, TimeSpan.FromMilliseconds(500.0)))
				{
					((Window)new InteractionWindow(string.Format(Translations.ROLL_WARN_LOCKED + Environment.NewLine + Environment.NewLine + rollUserList.GetUsersString(), roll))).ShowDialog();
					return false;
				}
				registered = true;
				// The map is loaded and RollLoaded is raised with the temp copy, while CurrentRoll
				// is set to the original ticket.
				RollTicket ticketCopy = m_TicketCopy.CopyStore(roll);
				OfflineRollMapSetup(ticketCopy, ticketCopy.AbsoluteDirectory, loadInverted);
				this.RollLoaded(ticketCopy);
				ShowWasteMarker(staticWasteMarker: false);
				rollMap.NotifyUpdate((DefectsData)DefectsDataInstance, NotifyAction.Reset);
				rollMap.Zoom100();
				// Stores the inversion choice so RollManagementWindowSetup offers it next time.
				GD.SystemSettings.QLinkRewinderConfiguration.LoadRollInverted = loadInverted;
				CurrentRoll = roll;
				result = true;
				log.Info<RollTicket>("Successfully loaded roll {0}.", roll);
				return result;
			}
			catch (Exception ex)
			{
				log.Error(ex, "Could not load roll: '{0}'", new object[1] { roll });
				// The roll is unregistered only if this call registered it, so a failure before
				// registration leaves another user's lock alone.
				if (registered && !new RollUserList(roll).Unregister(ROLL_USER_REWINDER, 3000))
				{
					log.Warn<string, string>("Could't unregister {0} for roll {1}", ROLL_USER_REWINDER, roll.RollUniqueID);
				}
				((Window)new InteractionWindow(string.Format(Translations.ROLL_LOAD_NOT_SUCCESSFUL, roll))).ShowDialog();
				return result;
			}
			finally
			{
				CloseBusyWindow();
			}
		}

		private void CloseBusyWindow()
		{
			if (busyWindow != null)
			{
				busyWindow?.Close();
				busyWindow?.Dispose();
				busyWindow = null;
			}
		}

		private void RollManagenemt_RollUnloaded(RollTicket roll, bool isChangingState = false)
		{
			UnloadRoll(roll, isChangingState);
		}

		/// <summary>
		/// Null or empty rolls are ignored. isChangingState=true, as on forced close or a state
		/// change from roll management, skips the finish prompt.
		/// </summary>
		private void UnloadRoll(RollTicket roll, bool isChangingState = false)
		{
			log.Info<RollTicket>("Starting unloading procedure of roll {0}.", roll);
			if (roll != null && !roll.IsEmpty)
			{
				if (!isChangingState && Synced && !CurrentRoll.IsEmpty)
				{
					// The roll is captured now because CurrentRoll is reset to Empty further down,
					// so the finish callback still targets the roll that was synced.
					RollTicket syncedRoll = CurrentRoll;
					InteractionWindow.Show(string.Format(Translations.ROLL_FINISH, syncedRoll), delegate
					{
						rollManagement.Finish(syncedRoll);
					}, false);
				}
				Synced = false;
				// The false flag passed to ResetMarker here differs from the true used in
				// ResetWasteMarkers.
				rollMap.ResetMarker(false, new string[3] { "SyncPosition", "SelectedPosition", MARKERNAME_POSSTATIC });
				ButtonSyncPosition.Content = "-";
				if (roll.State == RollState.Finished)
				{
					m_TicketCopy.FinishCopy();
				}
				rollMap.HideSelectedDefectAndEventVisuals();
				// The workflow is saved before ClearWorkflowDataAndRollData empties the shared
				// defect data.
				DefectsDataInstance.SaveWorkflow(CurrentRoll);
				ClearWorkflowDataAndRollData();
				if (defectFileR != null && defectFileR.Mode != nqDefectFile.nqDefectFileMode.open_for_read_write)
				{
					defectFileR.Dispose();
					defectFileR = null;
				}
				if (!new RollUserList(CurrentRoll).Unregister(ROLL_USER_REWINDER, 3000))
				{
					log.Warn<string, string>("Could't unregister {0} for roll {1}", ROLL_USER_REWINDER, CurrentRoll.RollUniqueID);
				}
				m_ImageViewController.ResetView();
				CurrentRoll = RollTicket.Empty;
				this.RollUnloaded();
				log.Info<RollTicket>("Unloaded Roll {0}.", roll);
			}
		}

		/// <summary>
		/// Without ForceClose the close is cancelled and the window only collapses. A forced close
		/// first unloads the roll; if the worker has not completed, it is cancelled and marked
		/// pending-close, and the subscriptions are removed only on the branch where the worker
		/// reports completion.
		/// </summary>
		protected override void OnClosing(CancelEventArgs e)
		{
			if (!m_ForceClose)
			{
				e.Cancel = true;
				CollapseWindow();
			}
			else
			{
				UnloadRoll(CurrentRoll, true);
				if (!backgroundWorker.Completed)
				{
					backgroundWorker.CancelAsync();
					backgroundWorker.SetClosePendig(this);
				}
				else
				{
					ShutDownMainWindowThreads();
					DefectsDataInstance.NextDefectReached -= (Action<LaneError>)(Invoker<LaneError>)new Action<LaneError>(NextDefectReached);
					DefectsDataInstance.EndOfRollReached -= (Action)(Invoker)new Action(DefectsDataInstance_EndOfRollReached);
					DefectsDataInstance.Jumped -= (Action<(double, double)>)(Invoker<(double, double)>)new Action<(double, double)>(DefectsDataInstance_Jumped);
					tsProductionData.MachineStoppedStateChanged -= (Action<bool>)(Invoker<bool>)new Action<bool>(Production_MachineStoppedStateChanged);
					GD.Production.qFinalStop.EvtReachedSignal -= (Action<nqSignalEntry, long, long>)(Invoker<nqSignalEntry, long, long>)new Action<nqSignalEntry, long, long>(SignalQueue_ReachedSignal);
					GD.Production.qDefects.EvtReachedSignal -= (Action<nqSignalEntry, long, long>)(Invoker<nqSignalEntry, long, long>)new Action<nqSignalEntry, long, long>(SignalQueue_ReachedSignal);
					GD.SystemProvider.RewinderRetroSpectChanged -= (Action<int>)(Invoker<int>)new Action<int>(SystemProvider_RewinderRetroSpectChanged);
					GD.SystemProvider.CameraToDefectChanged -= (Action)(Invoker)new Action(OnPlacementPositionChanged);
					GD.SystemProvider.TargetPositionChanged -= (Action)(Invoker)new Action(OnPlacementPositionChanged);
					((INotifyPropertyChanged)m_RewinderConfiguration).PropertyChanged -= ((Invoker<object, PropertyChangedEventArgs>)new Action<object, PropertyChangedEventArgs>(OnRewinderSettingsChanged)).As<PropertyChangedEventHandler>();
					GD.SystemProvider.ChangeRollMapAppearanceEvent -= SystemProvider_ChangeRollMapAppearanceEvent;
					tsProductionData.ReferenceImageChanged -= (Action<bool, ulong, double>)(Invoker<bool, ulong, double>)new Action<bool, ulong, double>(ProductionData_ReferenceImageChanged);
					nqUserSettings.DisableYSynchronisationChanged -= (Action<bool>)(Invoker<bool>)new Action<bool>(Settings_DisableYSynchronisationChanged);
					m_WasteRemovalService.OnWasteStart -= (Action<int, long>)(Invoker<int, long>)new Action<int, long>(WasteRemovalService_OnWasteStart);
					m_WasteRemovalService.OnWasteStop -= (Action<long>)(Invoker<long>)new Action<long>(WasteRemovalService_OnWasteStop);
					base.OnClosing(e);
				}
			}
		}

		/// <summary>
		/// Sets the flag read by OnClosing before Close, so this close really tears the window
		/// down.
		/// </summary>
		public void ForceClose()
		{
			m_ForceClose = true;
			Close();
		}

		private void QLinkRewinder_Activated(object sender, EventArgs e)
		{
			// Topmost unless a debugger is attached without the Topmost argument: no debugger
			// gives true, debugger plus argument gives true, debugger alone gives false.
			base.Topmost = !System.Diagnostics.Debugger.IsAttached || Arguments.Instance["Topmost"].IsSet;
			SetWasteRewinderEnabled();
			SetWasteMarkerVisibility();
		}

		private void SetWasteMarkerVisibility()
		{
			string markerName = "WastePosition";
			if (m_RewinderConfiguration.ShowWastePosition)
			{
				rollMap.ShowMarker(markerName);
			}
			else
			{
				rollMap.HideMarker(markerName);
			}
		}

		/// <summary>
		/// Stores the selection, passes the waste mask at the defect's position to the processing
		/// class, and moves the SelectedPosition marker there without showing it.
		/// </summary>
		private void rollMap_DefectSelected(SelectedDefect defect)
		{
			if (defect != null)
			{
				m_SelectedDefect = defect;
				if (dynamicRollMapProcessingClass != null)
				{
					dynamicRollMapProcessingClass.SelectStorageIndicies(defect, DefectsDataInstance.GetWasteMask(defect.DefectPosition));
				}
				rollMap.SetMarkerPosition("SelectedPosition", defect.DefectPosition, false);
			}
		}

		private void rollMap_LaneClicked(int selected, int unselected)
		{
			DefectsDataInstance.Workflow.SelectLane(selected, true);
		}

		/// <summary>
		/// Keeps the freeze button's pressed look in line with the map, including freezes started
		/// by a mouse press on the map.
		/// </summary>
		private void RollMap_FreezeChanged(bool isFrozen)
		{
			if (!isFrozen)
			{
				ButtonFreezeRollMap.PressReleaseState = nqWPFPressReleaseButton.State.normal;
			}
			else
			{
				ButtonFreezeRollMap.PressReleaseState = nqWPFPressReleaseButton.State.down;
			}
		}

		/// <summary>
		/// The first loop throws away tasks left in the shared queue without blocking. The second
		/// loop blocks in GetConsumingEnumerable; each ShowDefectImage task shows an image through
		/// the dispatcher, and any other task type is passed over. The BreakTask added by
		/// FinishDataViewingThread gives the blocked loop an item so it can see the flag and exit.
		/// </summary>
		[STAThread]
		internal void DataViewingThread()
		{
			try
			{
				while (SequentialTasks.ConcurrentTasksQLink.Count > 0)
				{
					SequentialTask result;
					SequentialTasks.ConcurrentTasksQLink.TryTake(out result);
				}
				while (!finishDataViewingThread)
				{
					foreach (SequentialTask item in SequentialTasks.ConcurrentTasksQLink.GetConsumingEnumerable())
					{
						if (finishDataViewingThread)
						{
							break;
						}
						if (item.TaskType == SequentialTaskType.ShowDefectImage)
						{
							ShowDefectImageTask task = item as ShowDefectImageTask;
							WasteInfo wasteInfo = new WasteInfo
							{
								RepeatConfig = task.RollTicket.RepeatConfig,
								WasteMask = task.WasteMask
							};
							invoke_SetDefectImage(defectFileR, false, wasteInfo);
						}
					}
				}
			}
			catch (Exception ex)
			{
				log.Error(ex, "DataViewing thread died.");
				nqExceptionHandler.HandleException(Dispatcher.CurrentDispatcher.Thread.Name, ex);
			}
		}

		/// <summary>
		/// Disposes the processing class if it exists and then signals the data-viewing thread to
		/// finish.
		/// </summary>
		protected internal void ShutDownMainWindowThreads()
		{
			if (dynamicRollMapProcessingClass != null)
			{
				dynamicRollMapProcessingClass.Dispose();
			}
			FinishDataViewingThread();
		}

		protected override void OnClosed(EventArgs e)
		{
			base.OnClosed(e);
		}

		internal void FinishDataViewingThread()
		{
			finishDataViewingThread = true;
			SequentialTasks.ConcurrentTasksQLink.Add(new BreakTask());
		}

		/// <summary>
		/// Does nothing without a defect file. Otherwise it blocks the calling thread until the UI
		/// thread has shown the image, rotated when the roll was loaded inverted.
		/// </summary>
		public void invoke_SetDefectImage(nqDefectFile aDefectFile, bool aIsRollMapOnline, WasteInfo wasteInfo)
		{
			if (aDefectFile != null)
			{
				Dispatcher.Invoke((Action)delegate
				{
					m_ImageViewController.ShowDefectImage(imageBuffers, wasteInfo, m_RotateImage, 0, IsVisible);
				});
			}
		}

		private void RollMapSetup(IRollMapExtendedSettings rollMapSettings)
		{
			// Interactive zoom, zone and lane dragging are turned off.
			rollMap.IsDraggingZoomEnabled = false;
			rollMap.IsDraggingUserWasteZoneEnabled = false;
			rollMap.IsDraggingUserIgnoreZoneEnabled = false;
			rollMap.IsDraggingLaneEnabled = false;
			rollMap.IsCreateWebUserWasteZones = false;
			rollMap.DefectClicked += rollMap_DefectSelected;
			rollMap.LaneClicked += new LaneSelectionEventHandler(rollMap_LaneClicked);
			rollMap.FreezeChanged += new FreezeChangedEventHandler(RollMap_FreezeChanged);
			rollMap.PreviewMouseDown += new MouseButtonEventHandler(RollMap_PreviewMouseDown);
			rollMap.LaneArrangement = (LaneArrangement)rollMapSettings.LaneArrangement;
			rollMap.RollDirection = (RollDirection)rollMapSettings.RollmapDirection;
			rollMap.MinDefectVisualWidth = rollMapSettings.MinimumVisualDefectSize;
			rollMap.BookmarksVisibility = rollMapSettings.ShowBookmarksOnRollMapScrollbar;
			rollMap.AutoFullScaleEnabled = rollMapSettings.AutoFullScaleEnabledOnStartUp;
			rollMap.AutoScaleMaximumNumbersOfDefects = rollMapSettings.AutoFullScaleMaximumNumberOfDefects;
			rollMap.RetrospectRatio = m_RewinderConfiguration.RetroSpectRatio;
			// The roll map becomes the presenter for the shared defect and bookmark data, which is
			// how DefectsDataInstance updates reach the display.
			DefectPresentersRegistrarInstance.Presenter = (nqIDefectsPresenter)rollMap;
			BookmarksPresentersRegistrarInstance.RegisterPresenter((IDefectBookmarksPresenter)rollMap);
			// All four markers start at -1, outside the 0..Maximum range, until code positions
			// them; the waste marker uses pixel relation and is visible according to the
			// configuration.
			rollMap.AddMarker("SyncPosition", -1.0, Colors.Green, 2.0, RollMapMarkerRelation.line, false);
			rollMap.AddMarker("SelectedPosition", -1.0, Colors.Blue, 2.0, RollMapMarkerRelation.line, false);
			rollMap.AddMarker(MARKERNAME_POSSTATIC, -1.0, Colors.Red, 2.0, RollMapMarkerRelation.line, false);
			rollMap.AddMarker("WastePosition", -1.0, Colors.MediumVioletRed, 2.0, RollMapMarkerRelation.pixel, m_RewinderConfiguration.ShowWastePosition);
			rollMap.ChangeBrush(PenType.Small, m_RewinderConfiguration.SmallDefectColor);
			rollMap.ChangeBrush(PenType.Medium, m_RewinderConfiguration.MediumDefectColor);
			rollMap.ChangeBrush(PenType.Large, m_RewinderConfiguration.LargeDefectColor);
			rollMap.ChangeBrush(PenType.Accepted, m_RewinderConfiguration.AcceptedDefectColor);
			((INotifyPropertyChanged)m_RewinderConfiguration).PropertyChanged += ((Invoker<object, PropertyChangedEventArgs>)new Action<object, PropertyChangedEventArgs>(OnRewinderConfigurationSettingsChanged)).As<PropertyChangedEventHandler>();
		}

		/// <summary>
		/// Applies only colour changes to the matching pen; all other property names fall through
		/// untouched.
		/// </summary>
		private void OnRewinderConfigurationSettingsChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
			case "AcceptedDefectColor":
				rollMap.ChangeBrush(PenType.Accepted, m_RewinderConfiguration.AcceptedDefectColor);
				break;
			case "SmallDefectColor":
				rollMap.ChangeBrush(PenType.Small, m_RewinderConfiguration.SmallDefectColor);
				break;
			case "MediumDefectColor":
				rollMap.ChangeBrush(PenType.Medium, m_RewinderConfiguration.MediumDefectColor);
				break;
			case "LargeDefectColor":
				rollMap.ChangeBrush(PenType.Large, m_RewinderConfiguration.LargeDefectColor);
				break;
			}
		}

		private void RollManagementWindowSetup()
		{
			rollTicketQueues = new RewinderRollTicketSources();
			bool loadRollInverted = GD.SystemSettings.QLinkRewinderConfiguration.LoadRollInverted;
			// CurrentRoll is still RollTicket.Empty here because no roll has been loaded yet.
			RollManagementConfiguration settings = new RollManagementConfiguration(QLinkOperationMode.Rewinder, (RollTicketSources)rollTicketQueues, new ProductionInfo(), CurrentRoll, (IRollManagementSettings)GD.SystemSettings.QLinkRewinderConfiguration, loadRollInverted, m_QLinkConfig);
			rollManagement = new RollManagementWindow(settings)
			{
				Title = "Roll Management",
				Topmost = true
			};
			// Load and unload requests from roll management drive this window's roll lifecycle.
			rollManagement.RollLoad += LoadRollMapAndWorkflow;
			rollManagement.RollUnload += RollManagenemt_RollUnloaded;
			((RollTicketSources)rollTicketQueues).EventsEnabled = true;
		}

		private void RollMap_PreviewMouseDown(object sender, MouseButtonEventArgs e)
		{
			// Any mouse press freezes the map so it stops following the position; it unfreezes
			// again on sync, on machine start or stop, or when a new defect is selected.
			rollMap.Freeze(true, false);
		}

		private void ClearWorkflowDataAndRollData()
		{
			rollMap.Position = 0.0;
			rollMap.Maximum = 0.0;
			DefectsDataInstance.Clear();
		}

		private void CreateDataViewingThread()
		{
			// A new thread is created only when none exists or the previous one has stopped or
			// aborted. The static flag is cleared first, otherwise the new thread would exit at
			// once; as a background thread it does not keep the process alive.
			if (dataViewingThread == null || dataViewingThread.ThreadState == System.Threading.ThreadState.Stopped || dataViewingThread.ThreadState == System.Threading.ThreadState.Aborted)
			{
				finishDataViewingThread = false;
				dataViewingThread = new Thread((ThreadStart)delegate
				{
					DataViewingThread();
				})
				{
					Name = "QLink Data Viewing Thread",
					Priority = ThreadPriority.Normal,
					IsBackground = true
				};
				dataViewingThread.Start();
				log.Info("New data viewing thread with sequency ID {0} is created.", dataViewingThread.ManagedThreadId);
			}
		}

		/// <summary>
		/// The processing class is built once. Later rolls only swap its defect file and ticket,
		/// and the buffers passed at first creation are kept.
		/// </summary>
		private void CreateRollMapProcessingClass(DefectImageBuffers _imageBuffers, RollTicket _ticket, nqDefectFile _defectFile)
		{
			if (dynamicRollMapProcessingClass == null)
			{
				dynamicRollMapProcessingClass = new nQLinkDynamicRollMapProcessingClass(_imageBuffers, _ticket, _defectFile);
			}
			else
			{
				dynamicRollMapProcessingClass.SetDefectFile(_defectFile, _ticket);
			}
		}

		/// <summary>
		/// Drops sync and selection before the previous defect file is closed, so no old selection
		/// points into a file that is gone.
		/// </summary>
		private void LoadRollMap(RollTicket itemToLoad, string directory)
		{
			Synced = false;
			m_SelectedDefect = new SelectedDefect();
			m_ImageViewController.ResetView();
			CloseDefectFile();
			defectFileR = new nqDefectFile(directory, "rollmap.tdf");
			defectFileR.ParseRollMap(DefectsDataInstance);
			DefectsDataInstance.LoadWasteAndBookmarks(itemToLoad);
			rollMap.ActiveRoll = itemToLoad;
			rollMap.ActiveLanes = itemToLoad.RepeatConfig.LaneCount;
			// Positions are zero-based repeats: a roll of 500 repeats gives a maximum of 499.
			DefectsDataInstance.Maximum = itemToLoad.RepeatCounter - 1;
			rollMap.Maximum = DefectsDataInstance.Maximum;
			DefectsDataInstance.Position = 0.0;
			// Image buffers are resized to the largest column and row counts recorded in the
			// defect file before images are requested from it.
			imageBuffers.UpdateSize((int)defectFileR.MaxColumns, (int)defectFileR.MaxRows);
			CreateDataViewingThread();
			CreateRollMapProcessingClass(imageBuffers, itemToLoad, defectFileR);
		}

		/// <summary>
		/// Same disposal rule as in UnloadRoll: a file opened for read-write is left open.
		/// </summary>
		private void CloseDefectFile()
		{
			if (defectFileR != null && defectFileR.Mode != nqDefectFile.nqDefectFileMode.open_for_read_write)
			{
				defectFileR.Dispose();
				defectFileR = null;
			}
		}

		private void SelectNextDefect()
		{
			// Searches forward-ordered from the current selection, including user-accepted
			// defects.
			rollMap.FindAndSelectNextDefect(m_SelectedDefect.LaneError, DefectSearchTypes.forwarded | DefectSearchTypes.UserAccepted);
		}

		private void SelectPreviousDefect()
		{
			rollMap.FindAndSelectPreviousDefect(m_SelectedDefect.LaneError, DefectSearchTypes.forwarded | DefectSearchTypes.UserAccepted);
		}

		private void EnableInteractionPanel()
		{
			SubControlMainGrid.IsEnabled = true;
		}

		private void DisableInteractionPanel()
		{
			SubControlMainGrid.IsEnabled = false;
		}

		/// <summary>
		/// Rejected unless the machine is stopped and the position lies within 0..RepeatCounter-1;
		/// with 500 repeats, 499 is accepted and 500 is not. A rejected request only re-enables the
		/// panel.
		/// </summary>
		private void SyncRollMap(double? syncPos, bool approved = false, bool manual = false)
		{
			if (!MachineStopped || !syncPos.HasValue || syncPos < 0.0 || !(syncPos < (double)CurrentRoll.RepeatCounter))
			{
				EnableInteractionPanel();
				return;
			}
			// A re-sync needs confirmation. The panel is disabled while the dialog is open;
			// confirming calls this method again with approved=true, and cancelling re-enables the
			// panel.
			if (Synced && !approved)
			{
				InteractionWindow interactionWindow = new InteractionWindow(string.Format(UserMessages.ROLL_RESYNC, rollMap.GetMarkerText(syncPos.Value)), delegate
				{
					SyncRollMap(syncPos, true, manual);
				}, delegate
				{
					EnableInteractionPanel();
				});
				DisableInteractionPanel();
				((Window)interactionWindow).ShowDialog();
				return;
			}
			EnableInteractionPanel();
			// Setting Synced to false and then true means a re-sync raises SyncStateChanged(false)
			// and then SyncStateChanged(true).
			Synced = false;
			rollMap.HideSelectedDefectAndEventVisuals();
			IRollCounterReadService rollCounterReadService = (IRollCounterReadService)ServiceExtensions.Services[ServiceType.RollCounterReadService];
			// A manual sync passes 0 instead of the configured synchronization offset; the integer
			// sync position is the truncated requested repeat.
			SyncInfo = new QLinkRewinderSyncInfo(GD.Production.DynRepeatHeight.AverageValue, rollCounterReadService.RepeatIndex, GD.SystemSettings.QLinkRewinderConfiguration.WorkflowDefectOffset_lines, GD.SystemSettings.QLinkRewinderConfiguration.WorkflowToWasteOffset_lines, (int)syncPos.Value, manual ? 0 : GD.SystemSettings.QLinkRewinderConfiguration.SynchronizationOffset_lines, GD.Settings.DecelerationDistance_lines, GD.Settings.SlowDownDistance_lines, GD.SystemSettings.QLinkRewinderConfiguration.AdditionalSignalEnqueuingOffset);
			DefectsDataInstance.SetCurrentPosition(true, SyncInfo.SyncPosition);
			rollMap.SetMarkerPosition("SyncPosition", SyncInfo.SyncPosition, true);
			rollMap.HideMarker("SelectedPosition");
			ButtonSyncPosition.Content = rollMap.GetMarkerText(SyncInfo.SyncPosition);
			// Subscribers get the data, sync info and roll before Synced becomes true.
			this.EventTargetSynced(DefectsDataInstance, SyncInfo, CurrentRoll);
			Synced = true;
			log.Info<RollTicket, double?>("Roll {0} synced at position {1}", CurrentRoll, syncPos);
			rollMap.UnFreeze(false);
		}

		/// <summary>
		/// Only when the last SkipDefect handler returns true and the defect toggles does it
		/// refresh all presenters, move to the next defect and unfreeze the map.
		/// </summary>
		private void SkipSelectedDefect()
		{
			bool? skip = this.SkipDefect?.Invoke(m_SelectedDefect);
			if (skip.HasValue && skip == true && defectsDataInstance.ToggleDefect(m_SelectedDefect, rollMap.ActiveLanes, true, true))
			{
				defectsDataInstance.ExternalUpdateAllPresenters(NotifyAction.Update);
				SelectNextDefect();
				rollMap.UnFreeze(false);
			}
		}
	}
}
