/*
 * A WPF window lets an operator pick a roll ticket source, browse its queues, load or unload the
 * production roll, and move selected rolls between state queues. The constructor hands the
 * configured sources to SetQueues. SetQueues chooses a starting source through the
 * SelectedResource setter, whose ChangeSource call rewires the file watcher subscription and the
 * queue properties that the XAML binds to. Loading runs from LoadRoll into RaiseOfflineRollEvents
 * or RaiseGoOnlineEvents, which raise the public events and then clear UserInteractionEnabled.
 * State moves go through the ChangeRollState overloads, and m_ButtonsLocked, checked in
 * CanExecuteProxy, disables every command while a delete confirmation is open.
 */
using Brilato.Core;
using Brilato.Core.SystemSettings.QLink;
using JalbeNix.QLink.Resources;
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using JalbeNix.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Forms;
using System.Windows.Markup;
using System.Windows.Threading;
using TubeContracts.Enums;
using TubeContracts.Enums.Extensions;
using TubeSystem.Objects.Orders;
using TubeSystem.Workflow;
using TubeSystem.Workflow.DirectoryQueues;
using WatchingDirectoryQueue = TubeSystem.Workflow.DirectoryQueues.QLinkWatchingDirectoryQueue;
using TubeSystem.Workflow.Settings;
using TubeWpfControls.Commands;
using TubeWpfControls.Utilities;
using TubeWpfControls.Workflow;

namespace JalbeNix.QLink.UI
{
    public partial class RollManagementWindow : Window, INotifyPropertyChanged
    {
        #region Events

        /// <summary>
        /// Each event starts with an empty delegate, so it can be raised without a null check. The
        /// RollLoad default returns false, so with no subscriber a load is refused and the window
        /// stays interactive.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = delegate { };
        /// <summary>
        /// The user unloads the rollid - no new roll was set.
        /// </summary>
        public event Action<RollTicket, bool> RollUnload = delegate { };
        /// <summary>
        /// RollTicket to be loaded, bool: switch to inverted mode
        /// </summary>
        public event RollLoadDelegate RollLoad = delegate { return false; };

        /// <summary>
        /// A false return aborts the load in RaiseOfflineRollEvents before CurrentRoll and the
        /// inversion setting are updated.
        /// </summary>
        public delegate bool RollLoadDelegate(RollTicket ticket, bool invert);

        /// <summary>
        /// The user sets the rollid and signals to go online with that roll.
        /// </summary>
        public event Action<RollTicket> SwitchToOnlineEvent = delegate { };

        #endregion

        #region Members

        /// <summary>
        /// The constructor starts this timer with a 500 ms interval. Its tick only does work while
        /// the window is visible.
        /// </summary>
        private DispatcherTimer updateProductionRollTimer = new DispatcherTimer();
        /// <summary>
        /// OnFileWatcherChanged sets this when the selected queue reports a change, and a
        /// successful state move clears it. CanChangeRollState requires it, so after one move the
        /// next move is blocked until the watcher reports the queue again.
        /// </summary>
        private bool fileListChanged = true;
        private IRollManagementWindowConfiguration m_Config;
        private RollTicketSources m_QLinkRollTicketQueues;
        private RollTicketSource m_SelectedResource;
        private WatchingDirectoryQueue m_LocalProductionQueue;
        private WatchingDirectoryQueue m_SelectedRollTicketQueue;
        private WatchingRollTicketQueues m_CurrentWatchingTicketQueues;
        private WatchingDirectoryQueue[] m_SelectedBrowsableQueues;
        /// <summary>
        /// The service is resolved from the registry when the field is initialised and may be null.
        /// The constructor checks it before subscribing.
        /// </summary>
        private readonly IQLinkConnectNotificationService m_QLinkConnectService = (IQLinkConnectNotificationService)ServiceExtensions.Services[ServiceType.QLinkConnectNotification];
        private static NLog.Logger log = NLog.LogManager.GetCurrentClassLogger();
        #endregion

        #region Properties

        /// <summary>
        /// CallerMemberName fills in the name of the calling property setter, so the setters pass
        /// no argument.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// CurrentRoll as Dependency Property
        /// </summary>
        public static readonly DependencyProperty CurrentRollProperty = DependencyProperty.Register("CurrentRoll", typeof(RollTicket), typeof(RollManagementWindow), new PropertyMetadata(RollTicket.Empty));
        public RollTicket CurrentRoll
        {
            get { return (RollTicket)GetValue(CurrentRollProperty); }
            set { SetValue(CurrentRollProperty, value); }
        }

        /// <summary>
        /// The property is registered as "Final". ChangeSource sets it to the source's Sealed queue
        /// for mail file sources and to its Finished queue for rewinder sources.
        /// </summary>
        public static readonly DependencyProperty SealedProperty = DependencyProperty.Register("Final", typeof(WatchingDirectoryQueue), typeof(RollManagementWindow), new PropertyMetadata(null));
        public WatchingDirectoryQueue Final
        {
            get { return (WatchingDirectoryQueue)GetValue(SealedProperty); }
            set { SetValue(SealedProperty, value); }
        }

        /// <summary>
        /// Only SetUpMailFileSystem assigns a value here. Every other source kind leaves it null
        /// after ResetQueueHandling.
        /// </summary>
        public static readonly DependencyProperty SkippedProperty = DependencyProperty.Register("Skipped", typeof(WatchingDirectoryQueue), typeof(RollManagementWindow), new PropertyMetadata(null));
        public WatchingDirectoryQueue Skipped
        {
            get { return (WatchingDirectoryQueue)GetValue(SkippedProperty); }
            set { SetValue(SkippedProperty, value); }
        }

        /// <summary>
        /// The property is registered under the name "Deleted", which the XAML binds to.
        /// </summary>
        public static readonly DependencyProperty RemovedProperty = DependencyProperty.Register("Deleted", typeof(WatchingDirectoryQueue), typeof(RollManagementWindow), new PropertyMetadata(null));
        public WatchingDirectoryQueue Deleted
        {
            get { return (WatchingDirectoryQueue)GetValue(RemovedProperty); }
            set { SetValue(RemovedProperty, value); }
        }

        /// <summary>
        /// ViewOnly as Dependency Property
        /// </summary>
        public static readonly DependencyProperty ViewOnlyProperty = DependencyProperty.Register("Mode", typeof(QLinkOperationMode), typeof(RollManagementWindow), new PropertyMetadata(QLinkOperationMode.ViewOnly));
        /// <summary>
        /// Defaults to ViewOnly until the constructor copies the configured mode. SetQueues and
        /// CanChangeRollState branch on it.
        /// </summary>
        public QLinkOperationMode Mode
        {
            get { return (QLinkOperationMode)GetValue(ViewOnlyProperty); }
            set { SetValue(ViewOnlyProperty, value); }
        }

        public static readonly DependencyProperty UserInteractionEnabledProperty = DependencyProperty.Register("UserInteractionEnabled", typeof(bool), typeof(RollManagementWindow), new PropertyMetadata(false));
        /// <summary>
        /// EnableUserInteraction sets this to true. Load, unload, go-online and the close command
        /// reset it through DisableUserInteraction.
        /// </summary>
        public bool UserInteractionEnabled
        {
            get { return (bool)GetValue(UserInteractionEnabledProperty); }
            set { SetValue(UserInteractionEnabledProperty, value); }
        }

        public static readonly DependencyProperty SelectedSourceIsBrowasbleProperty = DependencyProperty.Register("SelectedSourceIsBrowsable", typeof(bool), typeof(RollManagementWindow), new PropertyMetadata(false));
        /// <summary>
        /// The SelectedResource setter keeps this equal to "the selected source kind is not
        /// DirectoryQueue".
        /// </summary>
        public bool SelectedSourceIsBrowsable
        {
            get { return (bool)GetValue(SelectedSourceIsBrowasbleProperty); }
            set { SetValue(SelectedSourceIsBrowasbleProperty, value); }
        }

        /// <summary>
        /// The parameter is the list of queue rolls the user selected. A null or empty list means
        /// the selection in the production list is used instead.
        /// </summary>
        public RelayCommand<IList> LoadRollCommand
        {
            get;
            private set;
        }

        public RelayCommand<RollTicket> UnloadRollCommand
        {
            get;
            private set;
        }

        public RelayCommand<WatchingDirectoryQueue> ChangeRollStateCommand
        {
            get;
            private set;
        }

        public ActionCommand EnableBarcodeInputCommand
        {
            get;
            private set;
        }

        public ActionCommand CommandClose
        {
            get;
            private set;
        }

        /// <summary>
        /// CurrentRollInfo
        /// </summary>
        public ProductionInfo CurrentOnlineArticle
        {
            // This is the production info passed in by the configuration and set once in the
            // constructor. CanLoadRoll compares its unique roll id against the selected production
            // roll.
            get { return currentProductionInfo; }
        }

        /// <summary>
        /// Get or sets the watching directory queue.
        /// </summary>
        /// <value>The m watching queue.</value>
        public WatchingRollTicketQueues CurrentRollTicketQueues
        {
            get
            {
                return m_CurrentWatchingTicketQueues;
            }
            private set
            {
                // The reference comparison skips the notification when the same queue set is
                // assigned again.
                if (m_CurrentWatchingTicketQueues != value)
                {
                    m_CurrentWatchingTicketQueues = value;
                    OnPropertyChanged();
                }
            }
        }

        public WatchingDirectoryQueue[] SelectedBrowsableQueues
        {
            get { return m_SelectedBrowsableQueues; }
            private set
            {
                if (m_SelectedBrowsableQueues != value)
                {
                    m_SelectedBrowsableQueues = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Returns a the current roll ticket queue as queue.
        /// </summary>
        /// <value>The queue of the current roll ticket.</value>
        public WatchingDirectoryQueue SelectedRollTicketQueue
        {
            get { return m_SelectedRollTicketQueue; }
            set
            {
                if (m_SelectedRollTicketQueue != value)
                {
                    m_SelectedRollTicketQueue = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Returns the pending queue. It can be null wenn the QLinkMode = Rewinder
        /// </summary>
        /// <value>The pending queue.</value>
        public WatchingDirectoryQueue LocalProductionQueue
        {
            get { return m_LocalProductionQueue; }
            private set
            {
                if (m_LocalProductionQueue != value)
                {
                    m_LocalProductionQueue = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Returns the selected resource.
        /// </summary>
        /// <value>The m selected resource.</value>
        public RollTicketSource SelectedResource
        {
            get { return m_SelectedResource; }
            set
            {
                // A null value is a request for a default source. With no sources at all, only the
                // browsable flag is cleared and the field keeps its old value. Otherwise the first
                // source is used, for example when SetQueues finds no local press source.
                if (m_SelectedResource != value)
                {
                    if (value == null && Queues.Sources.Count == 0)
                    {
                        SelectedSourceIsBrowsable = false;
                        return;
                    }

                    if (value == null)
                        value = Queues.Sources[0];

                    // The field must be updated before ChangeSource runs and before the flag is
                    // derived, because the command checks read m_SelectedResource.
                    m_SelectedResource = value;
                    ChangeSource(value);
                    SelectedSourceIsBrowsable = value.Info.SourceKind != SourceKind.DirectoryQueue;
                    OnPropertyChanged();
                }
            }
        }

        public RollTicketSources Queues
        {
            get
            {
                return this.m_QLinkRollTicketQueues;
            }

            set
            {
                if (this.m_QLinkRollTicketQueues != value)
                {
                    this.m_QLinkRollTicketQueues = value;
                    this.OnPropertyChanged();
                }
            }
        }
        #endregion

        #region Constructor

        /// <summary>
        /// SetQueues runs before InitializeComponent because it only sets fields and bindable
        /// properties. Later steps touch the named controls, so they must come after
        /// InitializeComponent.
        /// </summary>
        public RollManagementWindow(IRollManagementWindowConfiguration config)
        {
            m_Config = config;
            Mode = m_Config.Mode;
            currentProductionInfo = m_Config.JobInfo;
            CurrentRoll = m_Config.LoadedRoll;

            SetQueues(m_Config.RollTicketSources);

            DataContext = this;
            // Each CanExecute is wrapped in CanExecuteProxy, so every command reports disabled
            // while m_ButtonsLocked is set.
            LoadRollCommand = new RelayCommand<IList>(p => LoadRoll(p), p => CanExecuteProxy(CanLoadRoll(p)));
            UnloadRollCommand = new RelayCommand<RollTicket>(p => UnloadRoll(), p => CanExecuteProxy(CanUnloadRoll()));
            ChangeRollStateCommand = new RelayCommand<WatchingDirectoryQueue>(p => ChangeRollState(p), p => CanExecuteProxy(CanChangeRollState(p)));
            // Barcode entry is offered only when the configured input mode is not None.
            EnableBarcodeInputCommand = new ActionCommand(EnableBarcodeInput, p => CanExecuteProxy(m_Config.RollInfoInputMode != global::QLinkExpressionInputMode.None));
            CommandClose = new ActionCommand((p) => { DisableUserInteraction(); }, p => CanExecuteProxy());

            // The named controls LoadInverted, QueueRolls and ProductionRolls exist only after
            // this call.
            InitializeComponent();
            LoadInverted.IsChecked = m_Config.LoadInverted;
            QueueRolls.SelectionChanged += QueueRolls_SelectionChanged;
            ProductionRolls.SelectionChanged += ProductionRolls_SelectionChanged;

            // External load requests can arrive on another thread. The handler marshals them onto
            // the dispatcher.
            if (m_QLinkConnectService != null)
                m_QLinkConnectService.LoadRollRequest += QLinkConnectService_LoadRollRequest;

            // If the current roll ticket is modified, the links to the queues are lost.
            // The following polling is implemented to keep the binding alive.
            updateProductionRollTimer.Interval = TimeSpan.FromMilliseconds(500);
            updateProductionRollTimer.Tick += UpdateProductionRollTimer_Tick;
            updateProductionRollTimer.Start();

            // Grouping and filtering are copied once here and then kept in sync by
            // RollManagementWindow_PropertyChanged. The next statement subscribes that handler by
            // converting an Action into a PropertyChangedEventHandler.
            QueueRolls.GroupingEnabled = m_Config.RollManagementSettings.GroupingEnabled;
            QueueRolls.FilterEnabled = m_Config.RollManagementSettings.FilterEnabled;
            (m_Config.RollManagementSettings as INotifyPropertyChanged).PropertyChanged += ((Invoker<object, PropertyChangedEventArgs>)new Action<object, PropertyChangedEventArgs>(RollManagementWindow_PropertyChanged)).As<PropertyChangedEventHandler>();
        }

        /// <summary>
        /// Only the two setting names below are applied to QueueRolls. Changes to any other setting
        /// are ignored.
        /// </summary>
        private void RollManagementWindow_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "FilterEnabled":
                    QueueRolls.FilterEnabled = m_Config.RollManagementSettings.FilterEnabled;
                    break;
                case "GroupingEnabled":
                    QueueRolls.GroupingEnabled = m_Config.RollManagementSettings.GroupingEnabled;
                    break;

            }
        }

        /// <summary>
        /// The queue list is refreshed each time the window is activated, so it reflects files that
        /// changed while it was hidden or in the background.
        /// </summary>
        protected override void OnActivated(EventArgs e)
        {
            QueueRolls.RefreshItemsSource();
            base.OnActivated(e);
        }
        #endregion

        #region Methods

        /// <summary>
        /// Enable user interaction with an optional new roll
        /// </summary>
        /// <param name="currentRoll"></param>
        public void EnableUserInteraction(RollTicket currentRoll)
        {
            // A null argument, or the roll that is already loaded, leaves CurrentRoll unchanged.
            // Either way the window is enabled and brought to the front.
            if (currentRoll != null && !CurrentRoll.IsSameRollAs(currentRoll))
                CurrentRoll = currentRoll;
            UserInteractionEnabled = true;
            Activate();
        }

        /// <summary>
        /// The loop looks for a source that is not a plain DirectoryQueue and contains the roll.
        /// The final queue is Finished for rewinder queue sets and Sealed for editor queue sets.
        /// The first match that has a final queue decides the result. The move overload searches
        /// the sources again to find the queue set that performs it. False means no source matched.
        /// </summary>
        public bool Finish(RollTicket roll)
        {
            foreach (RollTicketSource qrts in m_Config.RollTicketSources.Sources)
            {
                if (qrts.Info.SourceKind != SourceKind.DirectoryQueue && qrts.Queue.Contains(roll))
                {
                    WatchingDirectoryQueue final = null;
                    if (qrts.Queue is RewinderRollTicketQueues rtq)
                        final = rtq.Finished;
                    else if (qrts.Queue is EditorRollTicketQueues eq)
                        final = eq.Sealed;
                    if (final != null)
                        return ChangeRollState(final, roll);
                }
            }
            return false;
        }

        private void UpdateProductionRollTimer_Tick(object sender, EventArgs e)
        {
            // Nothing happens while the window is hidden or while no tube scan is in production.
            if (Visibility == System.Windows.Visibility.Visible && currentProductionInfo.IsTubeScanInProduction)
            {
                var be2 = ProductionRolls.GetBindingExpression(ItemsControl.ItemsSourceProperty);
                if (be2 != null)
                {
                    be2.UpdateTarget();
                }
                ProductionRolls.Items.Refresh();
            }
        }

        private bool QLinkConnectService_LoadRollRequest(string rollID, string inspectionMachineName)
        {
            // Dispatcher.Invoke is synchronous, so a caller on another thread receives the real
            // boolean result.
            if (!Dispatcher.CheckAccess())
                return Dispatcher.Invoke(new Func<bool>(() => QLinkConnectService_LoadRollRequest(rollID, inspectionMachineName)));
            try
            {
                // The lookup first uses the selected queue's roll id indexer, which is skipped
                // when no queue is selected. It then searches all sources with the machine name
                // and the configured mode.
                var rt = SelectedRollTicketQueue?[rollID];
                if (rt == null)
                    rt = m_QLinkRollTicketQueues.GetRollTicket(rollID, inspectionMachineName, m_Config.Mode);
                if (rt != null)
                {
                    // True is returned even when the roll is already loaded or the RollLoad
                    // subscriber declines it. In the already-loaded case the window's interaction
                    // state is left unchanged.
                    if (!rt.IsSameRollAs(CurrentRoll))
                    {
                        RaiseOfflineRollEvents(rt);
                    }
                    return true;
                }
            }
            catch
            {
                // ignored
            }
            // Exceptions thrown during lookup or loading are swallowed and end up here, so the
            // user sees the not-found message and the caller gets false.
            new InteractionWindow(string.Format(Translations.ROLL_NOT_FOUND, rollID)).Show();
            return false;
        }

        private void EnableBarcodeInput(object obj)
        {
            // The dialog is configured to extract only the roll id. When the result has no roll id
            // entry, an empty id is passed to the same lookup as a service request, with an empty
            // machine name.
            var n = new RollInfoInput(true, string.Empty,string.Empty,string.Empty);
            var iw = new QLinkInputParserWindow(new QLinkRollInfoInputConfiguration(true, m_Config.RollInfoInputMode, QLinkBarcodeInformationFlags.RollID, m_Config.InputExpression, m_Config.NamedGroups, n, false));
            if (iw.ShowDialog() == true)
            {
                string rollID = iw.Results.ContainsKey(nqConst.KeyName_RollID) ? iw.Results[nqConst.KeyName_RollID] : string.Empty;
                QLinkConnectService_LoadRollRequest(rollID, string.Empty);
            }
        }

        private void SetQueues(RollTicketSources rollTicketQueues)
        {
            // The field is assigned directly, so no change notification is raised. The
            // SelectedResource setter below reads it through Queues.
            m_QLinkRollTicketQueues = rollTicketQueues;

            // With no sources, nothing is selected and all queue properties stay unset.
            if (rollTicketQueues.Sources.Count == 0)
                return;

            switch (Mode)
            {
                // ViewOnly and Editor both expect editor sources and cast to that type. Any other
                // source type would make the cast throw.
                case QLinkOperationMode.ViewOnly:
                case QLinkOperationMode.Editor:

                    var q = (EditorRollTicketSources)rollTicketQueues;
                    if (q.HasLocalPress)
                    {
                        LocalProductionQueue = q.LocalPress.Production;
                        // FirstOrDefault can return null, in which case the SelectedResource
                        // setter falls back to the first source.
                        SelectedResource = q.Sources.FirstOrDefault(p => p.Info.IsLocalPress && p.IsPress);
                    }
                    else
                    {
                        SelectedResource = q.Sources[0];
                    }
                    break;

                case QLinkOperationMode.Rewinder:
                    var r = (RewinderRollTicketSources)rollTicketQueues;
                    // In Rewinder mode the last source is preselected. Modes not listed here
                    // select nothing.
                    SelectedResource = r.Sources.Last();
                    break;
            }
        }
        /// <summary>
        /// Changes the selected source.
        /// </summary>
        /// <param name="source">The source.</param>
        private void ChangeSource(RollTicketSource source)
        {
            // The old source's watcher subscription and queue properties are removed before the
            // new source's are set. A source kind not listed below leaves everything cleared.
            ResetQueueHandling();

            switch (source.Info.SourceKind)
            {
                case SourceKind.DirectoryQueue:
                    SetUpStandAloneQueue(source);
                    break;

                case SourceKind.RewindTicketSystem:
                    SetUpRewinderTicketSystem(source);
                    break;

                case SourceKind.MailFileSystem:
                    SetUpMailFileSystem(source);
                    break;
            }
        }

        /// <summary>
        /// Sets up the mail file system.
        /// </summary>
        /// <param name="source">The source.</param>
        private void SetUpMailFileSystem(RollTicketSource source)
        {
            // The handler is attached to the whole editor queue set. ResetQueueHandling later
            // detaches it through CurrentRollTicketQueues, which holds the same object.
            var q = (EditorRollTicketQueues)source.Queue;
            q.FileWatcherChanged += OnFileWatcherChanged;
            SelectedRollTicketQueue = q.Pending;
            SelectedBrowsableQueues = q.BrowsableQueues;
            LocalProductionQueue = q.Production;
            Final = q.Sealed;
            Skipped = q.Skipped;
            Deleted = q.Deleted;
            CurrentRollTicketQueues = (WatchingRollTicketQueues)source.Queue;
        }

        /// <summary>
        /// Sets up the rewinder ticket system.
        /// </summary>
        /// <param name="source">The source.</param>
        private void SetUpRewinderTicketSystem(RollTicketSource source)
        {
            var rtq = (RewinderRollTicketQueues)source.Queue;
            // For rewinder sources the Sealed queue is the working list, and the watcher is
            // attached to that queue. Skipped stays null.
            SelectedRollTicketQueue = rtq.Sealed;
            SelectedRollTicketQueue.FileWatcherChanged += OnFileWatcherChanged;
            SelectedBrowsableQueues = rtq.BrowsableQueues;
            Final = rtq.Finished;
            Deleted = rtq.Deleted;
            CurrentRollTicketQueues = (WatchingRollTicketQueues)source.Queue;
        }

        /// <summary>
        /// Sets up stand alone queue.
        /// </summary>
        /// <param name="source">The source.</param>
        private void SetUpStandAloneQueue(RollTicketSource source)
        {
            // The source itself is the only queue. CurrentRollTicketQueues stays null, and
            // CanChangeRollState rejects DirectoryQueue sources, so rolls here cannot be moved.
            SelectedRollTicketQueue = (WatchingDirectoryQueue)source.Queue;
            SelectedRollTicketQueue.FileWatcherChanged += OnFileWatcherChanged;
            CurrentRollTicketQueues = null;
        }

        /// <summary>
        /// Resets the queue handling.
        /// </summary>
        private void ResetQueueHandling()
        {
            // The handler may be attached to the queue set, to the selected queue, or to both, so
            // both are detached before the references are cleared.
            if (CurrentRollTicketQueues != null)
            {
                CurrentRollTicketQueues.FileWatcherChanged -= OnFileWatcherChanged;
                CurrentRollTicketQueues = null;
            }

            if (SelectedRollTicketQueue != null)
            {
                SelectedRollTicketQueue.FileWatcherChanged -= OnFileWatcherChanged;
                SelectedRollTicketQueue = null;
            }

            SelectedBrowsableQueues = null;
            Final = null;
            Skipped = null;
            Deleted = null;
        }

        private void RaiseOfflineRollEvents(RollTicket roll)
        {

            // An indeterminate checkbox state counts as inverted.
            var invert = LoadInverted.IsChecked ?? true;
            if (roll != null)
            {
                // The same roll is reloaded when only the inversion setting differs from the
                // stored one. This lets the operator flip inversion without changing rolls.
                if (!CurrentRoll.IsSameRollAs(roll) || m_Config.LoadInverted != invert)
                {
                        switch (m_Config.Mode)
                        {
                            case QLinkOperationMode.Editor:
                                // In Editor mode a roll outside Pending and Production prompts the
                                // user to move it to Production. The load continues whether or not
                                // the user agrees.
                                if (roll.State != RollState.Pending && roll.State != RollState.Production)
                                {
                                    MoveTicketToQueue(roll, RollState.Production, string.Format(Translations.ROLL_LOAD_NOTFROMPENDING, roll.RollID));
                                }
                                break;

                            case QLinkOperationMode.Rewinder:
                                // In Rewinder mode a finished roll is moved back to Sealed without
                                // asking.
                                if (roll.State == RollState.Finished)
                                {
                                    MoveTicketToQueue(roll, RollState.Sealed);
                                }
                                break;
                        }
                        // A refused load returns before DisableUserInteraction, so the window
                        // stays usable. A null roll skips straight to disabling interaction.
                        if (!RollLoad(roll, invert))
                            return;

                        CurrentRoll = roll;
                        m_Config.LoadInverted = invert;
                }
            }
            DisableUserInteraction();
        }

        private void MoveTicketToQueue(RollTicket roll, RollState destState, string question = null)
        {
            // The destination is found through the selected source's IGetContainingQueue. If the
            // source does not implement it, or has no queue for that state, nothing is moved.
            var q = ((m_SelectedResource.Queue as IGetContainingQueue)?.GetQueue(destState));
            if (q != null)
                if (question == null || nqMessageBox.Show(question, nqMessageBox.nqMessageBoxButtons.YesNo, true) == System.Windows.Forms.DialogResult.Yes)
                {
                    // A null question moves without asking. After the move, the destination
                    // becomes the selected queue, so the list follows the roll.
                    CurrentRollTicketQueues.ChangeRollState(q, roll);
                    SelectedRollTicketQueue = q;
                }
        }

        private void RaiseGoOnlineEvents(RollTicket roll)
        {
            // The event fires only for a different roll. CurrentRoll is updated after subscribers
            // have run.
            if (!CurrentRoll.IsSameRollAs(roll))
            {
                SwitchToOnlineEvent(roll);
                CurrentRoll = roll;
            }

            DisableUserInteraction();
        }

        private void OnFileWatcherChanged(int hash, int count)
        {
            // The event carries the hash of the queue that changed, and changes in any queue other
            // than the selected one are ignored. InvalidateRequerySuggested makes the commands
            // re-check CanExecute, which depends on fileListChanged.
            if (m_SelectedRollTicketQueue.GetHashCode() == hash)
            {
                fileListChanged = true;
                CommandManager.InvalidateRequerySuggested();
            }
        }

        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                DragMove();
            }
        }

        private void QueueRolls_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Clearing the other list raises its SelectionChanged with index -1. The early return
            // stops the two handlers from clearing each other in a loop, so only one list has a
            // selection at a time.
            if (QueueRolls.SelectedIndex < 0)
                return;

            ProductionRolls.SelectedIndex = -1;
        }

        private void ProductionRolls_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (ProductionRolls.SelectedIndex < 0)
                return;

            QueueRolls.SelectedIndex = -1;
        }

        private void LockButtons()
        {
            // While set, CanExecuteProxy returns false, so every command is disabled until the
            // delete dialog confirms or cancels.
            m_ButtonsLocked = true;
        }

        private void UnlockButtons()
        {
            m_ButtonsLocked = false;
        }

        private void ChangeRollState(WatchingDirectoryQueue target)
        {
            // The selection is copied first because moving rolls changes QueueRolls and its
            // SelectedItems.
            ArrayList rolls = new ArrayList(QueueRolls.SelectedItems);

            if (target.LinkedState == RollState.Deleted)
            {
                int selItemsCount = QueueRolls.SelectedItems.Count;
                // The message shows the count for several rolls or the roll itself for one.
                // Confirming runs the move and cancelling runs UnlockButtons.
                InteractionWindow UnLoadRollDialog = new InteractionWindow(selItemsCount > 1 ?
                    string.Format(Translations.DELETEMULTIPLEROLL, selItemsCount) :
                    string.Format(Translations.DELETEROLL, rolls[0]),
                    new Action(() => ChangeMultipleRollsState(target, rolls)), new Action(UnlockButtons));

                UnLoadRollDialog.Show();
                // The dialog is non-modal, so locking right after Show keeps commands disabled
                // until one of its callbacks unlocks them.
                LockButtons();
            }
            else
                ChangeMultipleRollsState(target, rolls);
        }

        private void ChangeMultipleRollsState(WatchingDirectoryQueue target, ArrayList rolls) 
        {
            // Each roll is moved with the selected source's queue set. A roll that fails shows its
            // own error dialog, and the loop goes on with the next roll.
            foreach (RollTicket roll in rolls)
                ChangeRollState(m_CurrentWatchingTicketQueues, target, roll);

            UnlockButtons();
        }

        private bool ChangeRollState(WatchingDirectoryQueue target, RollTicket roll)
        {
            // The containing queue set is found by scanning the non-DirectoryQueue sources. The
            // first one that is a WatchingRollTicketQueues performs the move.
            foreach (RollTicketSource qrts in m_Config.RollTicketSources.Sources)
            {
                if (qrts.Info.SourceKind != SourceKind.DirectoryQueue && qrts.Queue.Contains(roll))
                {
                    WatchingRollTicketQueues qwrtq = qrts.Queue as WatchingRollTicketQueues;
                    if (qwrtq != null)
                        return ChangeRollState(qwrtq, target, roll);
                }
            }
            return false;
        }

        private bool ChangeRollState(WatchingRollTicketQueues source, WatchingDirectoryQueue target, RollTicket roll)
        {
            // The index is read before the move so the same list position can be reselected
            // afterwards.
            var index = QueueRolls.SelectedIndex;
            var oldState = roll.State;
            // Moving the loaded roll unloads it first, with true passed to RollUnload. This
            // happens even if the move then fails.
            if (CurrentRoll.IsSameRollAs(roll))
            {
                RollUnload?.Invoke(roll, true);
                CurrentRoll = RollTicket.Empty;
            }
            if (!source.ChangeRollState(target, roll))
            {
                new InteractionWindow(string.Format("Could not change roll state '{0}' to '{1}' of roll '{2}'", oldState.GetDescription(), target.LinkedState.GetDescription(), roll)).ShowDialog();
                return false;
            }
            // If the old index is still inside the shrunken list it is kept. Otherwise selection
            // falls back to the first item. For example, with three rolls and index 2 selected,
            // one move leaves two rolls, so index 2 is out of range and index 0 is selected.
            if (index < QueueRolls.Items.Count && QueueRolls.Items.Count > 0)
            {
                QueueRolls.SelectedIndex = index;
            }
            else if (QueueRolls.Items.Count > 0)
            {
                QueueRolls.SelectedIndex = 0;
            }
            fileListChanged = false;
            return true;
        }

        private bool CanChangeRollState(WatchingDirectoryQueue target)
        {
            // Every condition must hold: a target and a non-directory source exist, and the
            // selected queue is accessible and has rolls selected. The target state must differ
            // from the selected queue's state, the selected queue must not be Finished, the file
            // list must have changed since the last move, and the mode must not be ViewOnly.
            // Sealing also needs CanSeal and exactly one selected roll.
            return target != null && m_SelectedResource != null && m_SelectedResource.Info.SourceKind != SourceKind.DirectoryQueue &&
                m_SelectedRollTicketQueue.Accessible && QueueRolls.SelectedItems.Count > 0 && target.LinkedState != m_SelectedRollTicketQueue.LinkedState &&
                m_SelectedRollTicketQueue.LinkedState != RollState.Finished &&
                fileListChanged &&  Mode != QLinkOperationMode.ViewOnly && (target.LinkedState != RollState.Sealed || m_Config.RollManagementSettings.CanSeal) &&
                (QueueRolls.SelectedItems.Count == 1 && target.LinkedState == RollState.Sealed || target.LinkedState != RollState.Sealed);
        }

        /// <summary>
        /// Set and cleared only by LockButtons and UnlockButtons. It is read by CanExecuteProxy.
        /// </summary>
        private bool m_ButtonsLocked;
        private ProductionInfo currentProductionInfo;

        /// <summary>
        /// An empty or null list means the user is loading from the production list, which goes
        /// online. Otherwise the first queue roll is loaded offline. An item that is not a
        /// RollTicket arrives as null and only disables interaction.
        /// </summary>
        private void LoadRoll(IList p)
        {
            if (p == null || p.Count == 0)
            {
                if (ProductionRolls.SelectedItem is RollTicket roll)
                {
                    RaiseGoOnlineEvents(roll);
                }
                return;
            }
            RaiseOfflineRollEvents(p[0] as RollTicket);
        }

        private bool CanLoadRoll(IList rolls)
        {
            // With no production selection, exactly one queue roll must be selected and the
            // selected queue must be accessible.
            if (ProductionRolls.SelectedIndex < 0)
                return rolls != null && rolls.Count == 1 && m_SelectedRollTicketQueue.Accessible && ProductionRolls.SelectedIndex < 0;

            if (ProductionRolls.SelectedIndex >= 0)
            {
                var roll = (RollTicket)ProductionRolls.SelectedItem;
                // A production roll can be loaded only if it is the roll the current production
                // info names.
                return ProductionRolls.SelectedIndex >= 0 && roll.RollUniqueID == CurrentOnlineArticle.UniqueRollID;
            }
            return false;
        }

        private void UnloadRoll()
        {
            // Passes false to RollUnload, whereas an unload caused by a state move passes true.
            RollUnload?.Invoke(CurrentRoll, false);
            log.Info($"Roll {CurrentRoll} manually unloaded");
            CurrentRoll = RollTicket.Empty;
            DisableUserInteraction();
        }

        private bool CanUnloadRoll()
        {
            // Unloading is possible whenever a non-empty roll is loaded.
            return !CurrentRoll.IsEmpty;
        }

        private bool CanExecuteProxy(bool context = true)
        {
            // Commands without their own condition, such as close, use the default true and so
            // depend only on the lock.
            return !m_ButtonsLocked && context;
        }

        private void DisableUserInteraction()
        {
            UserInteractionEnabled = false;
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // Closing is cancelled and the window is hidden instead, so the instance keeps its
            // subscriptions and timer. It can be shown again through EnableUserInteraction.
            e.Cancel = true;
            base.OnClosing(e);
            Hide();
        }
        #endregion
    }
}
