/*
 * Hosts the editor for one roll at a time: a roll is loaded offline from its folder's defect file,
 * or online as a live WCF client. Its defects are shown on the roll map, where the user edits
 * waste zones, ignore zones and lane states, and the workflow is saved when the roll is unloaded.
 * A dispatcher timer polls the services on each tick. While online it refreshes the live roll, and
 * when production stops or the clear counter changes it moves to the next pending roll. While
 * offline it reads the job and switches online once production runs with no roll loaded. A
 * background thread drains the shared task queue and draws defect images through
 * Dispatcher.Invoke, reading online state from a plain field mirror. Every load passes through
 * UnloadRoll, which saves, unregisters and disposes the previous roll, and the timer is stopped
 * while a load runs.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Input;
using System.Windows.Interop;
using System.Collections.Generic;
using System.ServiceModel;

using TubeSystem;
using TubeSystem.Workflow;
using Brilato.Core;
using TubeRecorder.DefectFile;
using AuxiliaryFunctions;
using TubeContracts;
using TubeWpfControls.Commands;
using System.Linq;
using TubeSystem.Objects.Orders;
using Brilato.Core.Threading;

using RemotableObjects;
using RemoteCore.WCF.Configuration;
using RemoteCore.WCF.ClientServer;
using RemotableObjects.WcfService.Interface;
using JalbeNix.ServiceRegistry.ServiceContracts;
using JalbeNix.Utils;
using JalbeNix.ServiceRegistry;
using TubeContracts.Configuration;
using TubeContracts.Enums;
using Brilato.Core.SystemSettings;
using JalbeNix.QLink.Resources;
using System.Runtime.InteropServices;
using System.Windows.Threading;
using static TubeWorkflowEditor.WorkflowEditorMainWindow;
using System.Threading.Tasks;
using System.Windows.Media.Animation;
using NLog;
using TubeLog;
using Brilato.Core.SystemSettings.QLink;
using TubeContracts.Rollmap;
using RemotableObjects.WcfClient;
using TubeWpfControls.RollMap;
using TubeSystem.StateManager.Production;
using TubeResources;
using TubeSystem.Workflow.NetCounters;
using TubeSystem.Objects;
using TubeWpfControls;
using TubeWpfControls.Extensions;

namespace TubeWorkflowEditor
{
public partial class WorkflowEditorMainWindow : System.Windows.Window
{

    //Creates NLog.Logger instance
    private static Logger logger = LogManager.GetCurrentClassLogger();

    /// <summary>
    /// Thrown by OfflineSetupRollMap when the roll's user list refuses registration.
    /// LoadItemAndItsWorkflow and SwitchOnlineToPending catch it without a message, because
    /// TryRegisterRollUser has already shown the warning, so the load just ends as unsuccessful.
    /// </summary>
    class RollTicketLockedException : Exception { public RollTicketLockedException() { } }

    /// <summary>
    /// Roll ticket sources: HasLocalPress fixes the connection mode in the constructor,
    /// GetFirstPending supplies the roll loaded on first activation, and the object is passed to
    /// the roll management configuration.
    /// </summary>
    TubeSystem.Workflow.DirectoryQueues.EditorRollTicketSources m_EditorQueues;
    /// <summary>
    /// The local press queues: their Pending count feeds ActualLengthOfInQueue, Production is
    /// indexed by unique roll ID when going online, and GetPendingRollAsync supplies the next roll
    /// after the online one ends.
    /// </summary>
    TubeSystem.Workflow.DirectoryQueues.EditorRollTicketQueues localPressQueues;

    #region QLinkConnection
    /// <summary>
    /// Decided once in the constructor and kept in the readonly m_ConnectionMode: Online only when
    /// a local press exists. It gates sending net counters, the synchronous job poll before roll
    /// management opens, and the online-status command.
    /// </summary>
    protected enum QLinkConnectionMode
    {
        Online = 1,
        Offline = 2
    }
    #endregion

    #region online/demo data stuff

    #region offline demo mode
    /// <summary>
    /// Shared by all instances because it is static; built lazily from the two offline registrars
    /// and reused for every offline roll, which SaveAndClearWorkflowAndRollData empties instead of
    /// replacing.
    /// </summary>
    protected static DefectsData mOfflineDefectsDataInstance;
    /// <summary>
    /// The first call builds the offline DefectsData, and each later call returns that same object,
    /// so offline rolls always share one data instance.
    /// </summary>
    public static DefectsData CreateDefectsDataInstance()
    {
        if (mOfflineDefectsDataInstance == null)
        {
            return mOfflineDefectsDataInstance = new DefectsData(OfflineDefectPresentersRegistrarInstance,
              OfflineBookmarksPresentersRegistrarInstance);
        }
        return mOfflineDefectsDataInstance;
    }
    /// <summary>
    /// Created on first read. OfflineSetupRollMap points its Presenter at the roll map, and
    /// SwitchOfflineToOnline sets it back to null so offline data no longer draws there.
    /// </summary>
    protected static nqDefectPresentersRegistrar mOfflineDefectPresentersRegistrarInstance;
    public static nqDefectPresentersRegistrar OfflineDefectPresentersRegistrarInstance
    {
        get
        {
            if (mOfflineDefectPresentersRegistrarInstance == null)
            {
                return mOfflineDefectPresentersRegistrarInstance = new nqDefectPresentersRegistrar();
            }
            return mOfflineDefectPresentersRegistrarInstance;
        }
    }

    /// <summary>
    /// Lazily created bookmarks registrar for offline data; RegisterPresenter is called on each
    /// offline setup and UnregisterPresenter when going online.
    /// </summary>
    protected static nqBookmarksPresentersRegistrar mOfflineBookmarksPresentersRegistrarInstance;
    protected static nqBookmarksPresentersRegistrar OfflineBookmarksPresentersRegistrarInstance
    {
        get
        {
            if (mOfflineBookmarksPresentersRegistrarInstance == null)
            {
                return mOfflineBookmarksPresentersRegistrarInstance = new nqBookmarksPresentersRegistrar();
            }
            return mOfflineBookmarksPresentersRegistrarInstance;
        }
    }
    #endregion

    /// <summary>
    /// Static WCF channels shared by every instance. Data, config and file channels are remade on
    /// each CreateDefectsDataInstanceAsClient call, while job, workflow and roll-ticket-change
    /// channels are made once and reused.
    /// </summary>
    private static IWcfDataService wcfDataChannel;
    private static IWcfFileService wcfFileChannel;
    private static IWcfConfigService wcfConfigChannel;
    private static IWcfJobService wcfJobChannel;
    private static IWcfWorkflowService wcfWorkflowChannel;
    private static IWcfRollTicketChangeService wcfRollTicketChangeChannel;
    /// <summary>
    /// Online defect file wrapper: built in CreateDefectsDataInstanceAsClient, read by the data
    /// viewing thread while online, and disposed and nulled by UnloadRoll.
    /// </summary>
    private static nqWcfDefectFile wcfDefectFile;
    private static nqWcfConfigInfo wcfConfigInfo;
    private static nqWcfJob wcfJob;
    private static nqWcfWorkflow wcfWorkflow;
    private static nqWcfRollTicketChange wcfRollTicketChange;
    #region retrieved at initialization
    /// <summary>
    /// These sizes are filled by GetStaticSizes before the online defect file is created, because
    /// that file's capacity is the repeat count plus the reference image count.
    /// </summary>
    private static int MaxNumberOfReferenceImagesPerRoll;
    private static int MaxNumberOfImagesPerLane;
    private static int MaximumNumberOfRepeatsPerRoll;
    #endregion

    /// <summary>
    /// Also written by GetStaticSizes in the same call as the three sizes above.
    /// </summary>
    private static int CurrentImagesPerLane;

    #region online/offline support

    /// <summary>
    /// Plain copy of IsRollMapOnline, kept because the data viewing thread cannot read a dependency
    /// property: DependencyObject access from a non-owner thread throws.
    /// </summary>
    private bool isRollMapOnline;
    /// <summary>
    /// Read by the data viewing thread and UpdateDataFromServerOpt; it only stays in step when
    /// IsRollMapOnline is set through its CLR setter.
    /// </summary>
    public bool IsRollMapOnline_ThreadSafe
    {
        get
        {
            return isRollMapOnline;
        }
    }
    /// <summary>
    /// The setter writes the field before the dependency property, so the background thread already
    /// sees the new mode when the change callback runs.
    /// </summary>
    public bool IsRollMapOnline
    {
        get { return (bool)GetValue(IsRollMapOnlineProperty); }
        set
        {
            isRollMapOnline = value;
            SetValue(IsRollMapOnlineProperty, isRollMapOnline);
        }
    }
    /// <summary>
    /// Default false; the change callback keeps IsRollMapOffline the inverse.
    /// </summary>
    public static readonly DependencyProperty IsRollMapOnlineProperty =
       DependencyProperty.Register("IsRollMapOnline", typeof(bool), typeof(WorkflowEditorMainWindow), new PropertyMetadata(false, IsRollMapOnlinePropertyChanged));

    private static void IsRollMapOnlinePropertyChanged(DependencyObject d,
       DependencyPropertyChangedEventArgs e)
    {
        WorkflowEditorMainWindow main = d as WorkflowEditorMainWindow;

        if (main == null)
        {
            return;
        }

        // The callback fires only on a real change; since the defaults are false and true, the
        // inverse holds from the start and after every change.
        main.IsRollMapOffline = !((bool)e.NewValue);

    }
    public bool IsRollMapOffline
    {
        get { return (bool)GetValue(IsRollMapOfflineProperty); }
        set { SetValue(IsRollMapOfflineProperty, value); }

    }
    public static readonly DependencyProperty IsRollMapOfflineProperty =
       DependencyProperty.Register("IsRollMapOffline", typeof(bool), typeof(WorkflowEditorMainWindow), new PropertyMetadata(true, null));

    /// <summary>
    /// Pending roll count shown in the window, set at startup and on each file watcher event of the
    /// local press queue.
    /// </summary>
    public int ActualLengthOfInQueue
    {
        get
        {
            return (int)GetValue(ActualLengthOfInQueueProperty);
        }
        set
        {
            SetValue(ActualLengthOfInQueueProperty, value);
        }
    }
    public static readonly DependencyProperty ActualLengthOfInQueueProperty =
       DependencyProperty.Register("ActualLengthOfInQueue", typeof(int), typeof(WorkflowEditorMainWindow), new PropertyMetadata(0, null));

    /// <summary>
    /// Both the setter and the change callback clamp to RollMapMaxActiveLanes; for example 25
    /// becomes 20, while negative values pass through unchanged.
    /// </summary>
    public int ActiveLanes
    {
        get
        {
            return (int)GetValue(ActiveLanesProperty);
        }
        set
        {
            const int maxActiveLanes = RollMapMaxActiveLanes;
            int newVal = Math.Min(value, maxActiveLanes);

            SetValue(ActiveLanesProperty, newVal);
        }
    }

    /// <summary>
    /// Changes trigger measure, arrange and render passes; default 1 lane.
    /// </summary>
    public static readonly DependencyProperty ActiveLanesProperty =
    DependencyProperty.Register("ActiveLanes", typeof(int), typeof(WorkflowEditorMainWindow),
		new FrameworkPropertyMetadata(1, FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(ActiveLanesCallback)));

    private static void ActiveLanesCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        WorkflowEditorMainWindow main = d as WorkflowEditorMainWindow;

        if (main == null)
        {
            return;
        }

        // Clamped again here because SetValue from a binding bypasses the CLR setter; the result
        // is then pushed to the roll map control.
        const int maxActiveLanes = RollMapMaxActiveLanes;
        int newVal = Math.Min((int)e.NewValue, maxActiveLanes);

        main.rollMap.ActiveLanes = newVal;

    }


    /// <summary>
    /// Gates the waste zone, ignore zone, lane, remove and toggle commands; each roll setup
    /// recomputes it from ViewerMode, and offline also from the roll's state.
    /// </summary>
    public bool CanEdit
    {
        get { return (bool)GetValue(CanEditProperty); }
        set { SetValue(CanEditProperty, value); }
    }

    /// <summary>
    /// Default true, but RollMapDefaultSetup sets it false during construction, so no roll is
    /// editable until a load sets it again.
    /// </summary>
    public static readonly DependencyProperty CanEditProperty = DependencyProperty.Register("CanEdit", typeof(bool), typeof(WorkflowEditorMainWindow)
            , new PropertyMetadata(true, (d, e) => { }
                , CoerceCanEdit));

    private static object CoerceCanEdit(DependencyObject d, object value)
    {
        WorkflowEditorMainWindow window = (WorkflowEditorMainWindow)d;
        return (bool)value;
    }



    /// <summary>
    /// Defaults to RollTicket.Empty, not null, so IsEmpty and IsSameRollAs checks work before any
    /// load; UnloadRoll resets it to Empty.
    /// </summary>
    public RollTicket CurrentRoll
    {
        get { return (RollTicket)GetValue(CurrentRollProperty); }
        set { SetValue(CurrentRollProperty, value); }
    }

    public static readonly DependencyProperty CurrentRollProperty = DependencyProperty.Register("CurrentRoll", typeof(RollTicket), typeof(WorkflowEditorMainWindow)
            , new PropertyMetadata(RollTicket.Empty));

    /// <summary>
    /// Calling Close on a faulted WCF channel throws, so a faulted channel is aborted and any other
    /// channel is closed normally.
    /// </summary>
    protected static void CloseAlsoFaulted(IContextChannel wcfDataChannel)
    {
        if (wcfDataChannel.State == CommunicationState.Faulted)
        {
            wcfDataChannel.Abort();
        }
        else
        {
            wcfDataChannel.Close();
        }
    }
    /// <summary>
    /// Probes the services with a throwaway data channel and a real GetAllMachineCounters call; any
    /// exception counts as down and is logged at Info. The finally block closes the probe channel
    /// in both cases.
    /// </summary>
    protected static bool AllServicesUp()
    {
        IWcfDataService channel = null;
        bool res;
        try
        {
            // Creating the channel alone does not prove the service answers; the call on the next
            // line is the actual test.
            channel = Client.MakeWcfDataChannel(WcfSessionConfiguration.DataContractType, WcfSessionConfiguration.UseTcp, WcfSessionConfiguration.TransferMode, WcfSessionConfiguration.TcpSecurityMode, WcfSessionConfiguration.TcpReliableSessionEnabled, WcfSessionConfiguration.PipeSecurityMode, nqRegisterKnownBinaryTubeScanTypes.Instance);
            channel.GetAllMachineCounters();
            res = true;
        }
        catch (Exception e)
        {
            logger.Info(e, "WCF Data channel not available.");
            res = false;
        }
        finally
        {
            if (channel != null)
            {
                CloseAlsoFaulted((IContextChannel)channel);
            }
        }

        return res;
    }
    /// <summary>
    /// Only fills what is still null, so one job channel and one nqWcfJob wrapper are kept for the
    /// life of the process.
    /// </summary>
    private static void CreateJobClient()
    {
        if (wcfJobChannel == null)
        {
            wcfJobChannel = Client.MakeWcfJobChannel(WcfSessionConfiguration.DataContractType, WcfSessionConfiguration.UseTcp, WcfSessionConfiguration.TransferMode, WcfSessionConfiguration.TcpSecurityMode, WcfSessionConfiguration.TcpReliableSessionEnabled, WcfSessionConfiguration.PipeSecurityMode, nqRegisterKnownBinaryTubeScanTypes.Instance);
        }
        if (wcfJob == null)
        {
            wcfJob = new nqWcfJob(wcfJobChannel);
        }

    }
    /// <summary>
    /// Same create-if-null pattern for the workflow and roll-ticket-change clients, which the net
    /// counter sending and ManualUnloadRoll use.
    /// </summary>
    private static void CreateWorkflowClient()
    {
        if (wcfWorkflowChannel == null)
        {
            wcfWorkflowChannel = Client.MakeWcfWorkflowChannel(WcfSessionConfiguration.DataContractType, WcfSessionConfiguration.UseTcp, WcfSessionConfiguration.TransferMode, WcfSessionConfiguration.TcpSecurityMode, WcfSessionConfiguration.TcpReliableSessionEnabled, WcfSessionConfiguration.PipeSecurityMode, nqRegisterKnownBinaryTubeScanTypes.Instance);
        }
        if (wcfWorkflow == null)
        {
            wcfWorkflow = new nqWcfWorkflow(wcfWorkflowChannel);
        }

        if (wcfRollTicketChangeChannel == null)
        {
            wcfRollTicketChangeChannel = Client.MakeWcfRollTicketChangeChannel(WcfSessionConfiguration.DataContractType, WcfSessionConfiguration.UseTcp, WcfSessionConfiguration.TransferMode, WcfSessionConfiguration.TcpSecurityMode, WcfSessionConfiguration.TcpReliableSessionEnabled, WcfSessionConfiguration.PipeSecurityMode, nqRegisterKnownBinaryTubeScanTypes.Instance);
        }
        if (wcfRollTicketChange == null)
        {
            wcfRollTicketChange = new nqWcfRollTicketChange(wcfRollTicketChangeChannel);
        }
    }
    /// <summary>
    /// Builds the online client data. The config channel is opened first so GetStaticSizes can run
    /// before the defect file is sized, the file channel provides the file path and name, and the
    /// job and workflow clients are ensured last. The returned nqWcfDefectsData is wired to the
    /// online registrars.
    /// </summary>
    protected static nqWcfDefectsData CreateDefectsDataInstanceAsClient()
    {
        wcfDataChannel = Client.MakeWcfDataChannel(WcfSessionConfiguration.DataContractType, WcfSessionConfiguration.UseTcp, WcfSessionConfiguration.TransferMode, WcfSessionConfiguration.TcpSecurityMode, WcfSessionConfiguration.TcpReliableSessionEnabled, WcfSessionConfiguration.PipeSecurityMode, nqRegisterKnownBinaryTubeScanTypes.Instance);
        wcfConfigChannel = Client.MakeWcfConfigChannel(WcfSessionConfiguration.DataContractType, WcfSessionConfiguration.UseTcp, WcfSessionConfiguration.TransferMode, WcfSessionConfiguration.TcpSecurityMode, WcfSessionConfiguration.TcpReliableSessionEnabled, WcfSessionConfiguration.PipeSecurityMode, nqRegisterKnownBinaryTubeScanTypes.Instance);

        wcfConfigInfo = new nqWcfConfigInfo(wcfConfigChannel);


        // Must come before the nqWcfDefectFile below; for example 500 repeats and 10 reference
        // images give a capacity of 510.
        wcfConfigInfo.GetStaticSizes(out MaxNumberOfReferenceImagesPerRoll,
       out MaxNumberOfImagesPerLane, out MaximumNumberOfRepeatsPerRoll, out CurrentImagesPerLane);
        wcfFileChannel = Client.MakeWcfFileChannel(WcfSessionConfiguration.DataContractType, WcfSessionConfiguration.UseTcp, WcfSessionConfiguration.TransferMode, WcfSessionConfiguration.TcpSecurityMode, WcfSessionConfiguration.TcpReliableSessionEnabled, WcfSessionConfiguration.PipeSecurityMode, nqRegisterKnownBinaryTubeScanTypes.Instance);

        string fileDir = wcfFileChannel.FilePath;
        string fileName = wcfFileChannel.FileName;

        nqWcfDefectsData wcfDefectsData = new nqWcfDefectsData(wcfDataChannel,
            OnlineDefectPresentersRegistrarInstance,
            OnlineBookmarksPresentersRegistrarInstance);
        wcfDefectFile = new nqWcfDefectFile(wcfFileChannel,
            32,
            4,
            fileDir,
            fileName,
            (uint)(MaximumNumberOfRepeatsPerRoll + MaxNumberOfReferenceImagesPerRoll)
        );
        CreateJobClient();
        CreateWorkflowClient();
        return wcfDefectsData;
    }
    #endregion

    #region online mode
    /// <summary>
    /// Online registrars are separate instances from the offline ones, so switching modes detaches
    /// one set and attaches the other to the same roll map.
    /// </summary>
    public static nqDefectPresentersRegistrar OnlineDefectPresentersRegistrarInstance
    {
        get
        {
            if (mOnlineDefectPresentersRegistrarInstance == null)
            {
                return mOnlineDefectPresentersRegistrarInstance = new nqDefectPresentersRegistrar();
            }
            return mOnlineDefectPresentersRegistrarInstance;
        }
    }

    protected static nqBookmarksPresentersRegistrar OnlineBookmarksPresentersRegistrarInstance
    {
        get
        {
            if (mOnlineBookmarksPresentersRegistrarInstance == null)
            {
                return mOnlineBookmarksPresentersRegistrarInstance = new nqBookmarksPresentersRegistrar();
            }
            return mOnlineBookmarksPresentersRegistrarInstance;
        }
    }

    protected static nqDefectPresentersRegistrar mOnlineDefectPresentersRegistrarInstance;

    protected static nqBookmarksPresentersRegistrar mOnlineBookmarksPresentersRegistrarInstance;
    #endregion

    #endregion

    #region RollTicket Usage

    /// <summary>
    /// Starts as NonRoll; every assignment reruns UpdateViewerMode, so setting the usage is the way
    /// ViewerMode changes.
    /// </summary>
    RollTicketUsage m_currentRollUsage = RollTicketUsage.NonRoll;
    public RollTicketUsage CurrentRollUsage
    {
        get { return m_currentRollUsage; }
        set
        {
            m_currentRollUsage = value;
            UpdateViewerMode();
        }
    }


    #endregion


    /// <summary>
    /// Only UpdateViewerMode writes this property, through SetValue; the CLR ViewerMode property
    /// exposes only a getter.
    /// </summary>
    public static readonly DependencyProperty ViewerModeProperty = DependencyProperty.Register("ViewerMode", typeof(WorkflowEditorMode), typeof(WorkflowEditorMainWindow)
            , new PropertyMetadata(WorkflowEditorMode.Config));

    private void UpdateViewerMode()
    {
        WorkflowEditorMode viewerMode = m_EditorSettings.ViewerMode;

        if (viewerMode != WorkflowEditorMode.Rework)
        {
            switch (m_currentRollUsage)
            {
                case RollTicketUsage.NonRoll:
                    viewerMode = WorkflowEditorMode.Cut;
                    break;
                case RollTicketUsage.Todo:
                    viewerMode = WorkflowEditorMode.Rework;
                    break;
                default:
                    break;
            }
        }

        SetValue(ViewerModeProperty, viewerMode);
    }

    public WorkflowEditorMode ViewerMode { get { return (WorkflowEditorMode)GetValue(ViewerModeProperty); } }


    JalbeNix.QLink.UI.DefectImageViewController imageViewController;

    /// <summary>
    /// Invoked by MinClose when the window is hidden instead of shutting the application down.
    /// </summary>
    protected internal Action HideMainWindow;

    HwndSource hwndSource;
    /// <summary>
    /// WM_USER is the Win32 base of the application-defined message range.
    /// </summary>
    static uint WM_USER = 0x400;

    #region Static

    /// <summary>
    /// Runs once, on first use of the type, and marshals Run onto the application's dispatcher
    /// thread.
    /// </summary>
    static WorkflowEditorMainWindow()
    {
        _ = new Microsoft.Expression.Interactivity.Core.ForwardChaining[0];

        Application.Current.Dispatcher.Invoke(delegate
        {
            Run();
        });
    }

    static void Run()
    {
        // Sets 20 frames per second as the default for every animation timeline; in the static
        // constructor it runs once, and a second OverrideMetadata for the same type would throw.
        Timeline.DesiredFrameRateProperty.OverrideMetadata(typeof(Timeline), new FrameworkPropertyMetadata() { DefaultValue = 20 });
    }
    #endregion

    /// <summary>
    /// Takes the editor's settings and the roll ticket sources from the registered settings and
    /// services, then sets up the window, its commands, the defect image view, the settings
    /// window, the roll map and the roll management window, in that order. The editor works
    /// online with TubeScan when a source is the local press, else offline on roll folders.
    /// </summary>
    public WorkflowEditorMainWindow()
    {
        // Must come first: the setup calls below use XAML-named elements such as rollMap,
        // ZoomMinimap and TextBlockPendingCount.
        InitializeComponent();

        // The registered settings must implement these interfaces; otherwise the casts give null
        // and the setup below fails on first use.
        m_EditorSettings = ServiceExtensions.Settings[SettingsType.QLinkEditor] as IQLinkEditorConfiguration;
        m_RollMapSettings = ServiceExtensions.Settings[SettingsType.RollMapBase] as IQLinkRollMapConfiguration;
        m_EditorQueues = new TubeSystem.Workflow.DirectoryQueues.EditorRollTicketSources();
        localPressQueues = m_EditorQueues.LocalPress;
        m_ImageBuffers = new Brilato.Core.RewinderImageBuffer();
        webNetCounters = new WebNetCountersSupport();
        m_CurrentProductionInfo = new ProductionInfo();
        m_ConnectionMode = m_EditorQueues.HasLocalPress ? QLinkConnectionMode.Online : QLinkConnectionMode.Offline;
        // No roll is loaded yet, so the usage is NonRoll and ViewerMode becomes Cut unless the
        // configured mode is Rework; RollManagementWindowSetup reads this value.
        UpdateViewerMode();
        this.SetWindowLocation(m_EditorSettings.EditorWindowBounds);

        // SettingsWindowSetup runs after InitializeCommands, so the settings command cannot
        // execute until the constructor finishes; roll management setup comes last and receives
        // the still-empty CurrentRoll.
        WindowSetup(m_EditorSettings);
        InitializeCommands();
        ImageViewControllerSetup();
        SettingsWindowSetup();
        RollMapDefaultSetup(true);
        RollManagementWindowSetup();
    }

    #region DataViewingThread

    /// <summary>
    /// Created on the first roll setup and reused for later rolls; only
    /// WaitForFinishDataViewingThread nulls it.
    /// </summary>
    private Thread dataViewingThread;

    /// <summary>
    /// Reused across rolls while its thread is alive, and disposed in ShutDownMainWindowThreads.
    /// </summary>
    Brilato.Core.nQLinkDynamicRollMapProcessingClass dynamicRollMapProcessingClass;
    /// <summary>
    /// Static stop flag checked by the data viewing loop; FinishDataViewingThread sets it.
    /// </summary>
    private static bool finishDataViewingThread = false;

    /// <summary>
    /// Holds either the shared offline DefectsData or an nqWcfDefectsData; it is null until the
    /// first roll loads, which is why many members check it.
    /// </summary>
    DefectsData defectsData = null;

    /// <summary>
    /// User name registered in a roll's user list when a roll loads; UnloadRoll unregisters the
    /// same name.
    /// </summary>
    private const string ROLL_USER_WORKFLOW = "QLINK";

    WebNetCountersSupport webNetCounters;

    private void ImageViewControllerSetup()
    {
        // The controller draws into ZoomMinimap; its size events store the bounds in the editor
        // settings so the image window reopens there.
        imageViewController = new JalbeNix.QLink.UI.DefectImageViewController(ZoomMinimap, m_EditorSettings);

        imageViewController.ImageViewWindowSizeUpdate += ImageViewController_ImageViewWindowSizeUpdate;
    }

    private void ImageViewController_ImageViewWindowSizeUpdate(Rect bounds)
    {
        m_EditorSettings.DefectImageWindowBounds = bounds;
    }

    void InitializeCommands()
    {
        // Executable only once m_SettingsWindow exists.
        SettingsCommand = new ActionCommand(p => ShowSettingsWindow(), p => m_SettingsWindow != null);
    }

    private void WindowSetup(IQLinkEditorConfiguration settings)
    {
        // Full screen needs the StartFullScreen argument and no attached debugger.
        if (AuxiliaryFunctions.CommandLineParser.Arguments.Instance["StartFullScreen"].IsSet &&
            !Debugger.IsAttached)
        {
            WindowStyle = WindowStyle.None;
            WindowState = WindowState.Maximized;
        }

        Title = m_EditorSettings.ViewerMode.GetGUIName();

        // Without a local press, neither the pending count nor the file watcher is set up.
        if (m_EditorQueues.HasLocalPress)
        {
            SetPendingCount(localPressQueues.Pending.Count);
            localPressQueues.Pending.FileWatcherChanged += rollTicketQueueInput_FileWatcherEvent;
        }


        // If the startup probe fails, the pending count is hidden; nothing shown here makes it
        // visible again.
        if (!AllServicesUp())
        {
            TextBlockPendingCount.Visibility = Visibility.Collapsed;
        }

        // Activated loads the first pending roll, Closing turns a close into save-and-decide, and
        // Loaded installs the window message hook.
        Activated += MainWindow_Activated;

        this.Closing += WorkflowEditorMainWindow_Closing;

        this.Loaded += MainWindow_Loaded;

        Debug.Visibility = Debugger.IsAttached ? Visibility.Visible : Visibility.Collapsed;
    }

    private void SettingsWindowSetup()
    {
        m_SettingsWindow = new JalbeNix.QLink.UI.Settings.SettingsWindow(m_EditorSettings.SettingsWindowBounds);
    }

    /// <summary>
    /// A visible but unfocused window is only focused. Otherwise, opening asks for the configured
    /// code on the on-screen keyboard, unless the code is empty or a debugger is attached.
    /// Cancelling returns null and leaves silently. The comparison ignores case through ToUpper, so
    /// "abc" matches "ABC".
    /// </summary>
    private void ShowSettingsWindow()
    {
        if (m_SettingsWindow == null)
        {
            return;
        }

        if (m_SettingsWindow.IsVisible && !m_SettingsWindow.IsFocused)
        {
            m_SettingsWindow.Focus();
            return;
        }


        if (!m_SettingsWindow.IsVisible && !m_EditorSettings.SettingsCode.Equals(string.Empty) && !Debugger.IsAttached)
        {
            string code = TubeControls.nqTextKeyboard.GetStringFromTextKeyboard();

            if (code == null)
            {
                return;
            }

            if (code.ToUpper() != m_EditorSettings.SettingsCode.ToUpper())
            {
                nqMessageBox.Show(UserMessages.INCORRECT_CODE_ACCESS_DENIED, nqMessageBox.nqMessageBoxButtons.OK);
                return;
            }
        }

        m_SettingsWindow.Show();
    }

    /// <summary>
    /// Disposes the processing class before stopping the data viewing thread; the wait can throw
    /// InvalidOperationException after 10 seconds.
    /// </summary>
    protected internal void ShutDownMainWindowThreads()
    {
        if (dynamicRollMapProcessingClass != null)
        {
            dynamicRollMapProcessingClass.Dispose();
        }

        WaitForFinishDataViewingThread();

    }

    /// <summary>
    /// Counterpart of the hide path in MinClose: shows the window again, the image view only when a
    /// roll is loaded, then activates it.
    /// </summary>
    protected internal void ReactiveMainWindow()
    {
        Visibility = Visibility.Visible;

        if (!this.CurrentRoll.IsEmpty)
        {
            imageViewController.ShowImageView(true);
        }

        Activate();
    }

    /// <summary>
    /// Every close request is cancelled; MinClose itself decides whether to shut the application
    /// down or only hide the window.
    /// </summary>
    private void WorkflowEditorMainWindow_Closing(object sender, CancelEventArgs e)
    {
        MinClose();
        e.Cancel = true;
    }

    /// <summary>
    /// Forced exit path: MinClose skips the Yes/No question and shuts down even while a listed
    /// process runs.
    /// </summary>
    public void TubeScanShutdown()
    {
        MinClose(true);
    }

    private void MinClose(bool tubeScanShutdown = false)
    {
        // The roll is saved before deciding between exit and hide, so both paths keep edits; a
        // failure is only reported.
        bool saved = SaveWorkflow(CurrentRoll);
        if (!saved)
        {

            new TubeWpfControls.Utilities.InteractionWindow(string.Format(JalbeNix.QLink.Resources.Translations.ROLL_COULD_NOT_GET_SAVED, CurrentRoll)).Show();
        }

        // Exceptions while reading window bounds are swallowed so closing continues.
        try
        {
            m_EditorSettings.EditorWindowBounds = this.GetBounds();
        }
        catch { }

        try
        {
            m_EditorSettings.SettingsWindowBounds = m_SettingsWindow.GetBounds();
        }
        catch { }

        // The non-short-circuit | always evaluates IsTubeScanProcessRunning. The window exits when
        // no listed process runs or the shutdown is forced; otherwise it hides. For example, a
        // running process with no forced shutdown hides the window.
        if (!IsTubeScanProcessRunning | tubeScanShutdown)
        {
            if (tubeScanShutdown || nqMessageBox.Show(String.Format(JalbeNix.QLink.Resources.Translations.QUERY_CAN_CLOSE_EDITOR, ViewerMode), nqMessageBox.nqMessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
            {
                // Unloading saves and unregisters the current roll before the background threads
                // stop.
                UnloadRoll(null);

                ShutDownMainWindowThreads();

                // Detached so the Closing event raised during Application.Shutdown is not
                // cancelled again by this handler.
                Closing -= WorkflowEditorMainWindow_Closing;
                logger.Info("WorkflowEditor exits normally");

                Application.Current.Shutdown();
            }
        }
        else
        {
            // Hiding keeps the process and the loaded roll alive; ReactiveMainWindow restores the
            // window later.
            imageViewController.HideImageView();
            this.Visibility = Visibility.Hidden;
            Action act = this.HideMainWindow;
            if (act != null)
            {
                act();
            }
        }

    }

    /// <summary>
    /// Makes the automatic first-roll load happen only once per window.
    /// </summary>
    Boolean firstActivation = true;
    private void MainWindow_Activated(object sender, EventArgs e)
    {

        ControlGrid.Focus();

        // && binds tighter than ||, so the Topmost argument forces topmost even under a debugger,
        // while StartFullScreen does so only without one.
        Topmost = !Debugger.IsAttached && AuxiliaryFunctions.CommandLineParser.Arguments.Instance["StartFullScreen"].IsSet || AuxiliaryFunctions.CommandLineParser.Arguments.Instance["Topmost"].IsSet;

        if (firstActivation)
        {
            firstActivation = false;

            // Loads the first pending roll only if nothing was loaded before the first activation.
            if (CurrentRoll.IsEmpty)
            {
                LoadItemAndItsWorkflow(m_EditorQueues.GetFirstPending(), true);
            }
        }
    }

    private void MainWindow_Loaded(object sender, EventArgs e)
    {
        ControlGrid.Focus();
        // The window handle exists only once the window is loaded, so the message hook is added
        // here.
        hwndSource = HwndSource.FromHwnd(new System.Windows.Interop.WindowInteropHelper(this).Handle);
        hwndSource.AddHook(new HwndSourceHook(WndProc));
    }

    /// <summary>
    /// Leaves handled false and returns zero, so every message still reaches WPF; WM_USER+0x100
    /// only shows a message box.
    /// </summary>
    private static IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
    {
        if (msg == (WM_USER + 0x100U))
        {
            MessageBox.Show("WM_USER+0x100U received.");
        }
        return IntPtr.Zero;
    }



    /// <summary>
    /// Called when the pending queue changes; only the count is used.
    /// </summary>
    private void rollTicketQueueInput_FileWatcherEvent(int hash, int count)
    {
        SetPendingCount(count);
    }

    private void SetPendingCount(int count)
    {
        ActualLengthOfInQueue = count;
    }

    /// <summary>
    /// Checks the four process names in turn and stops at the first that has a running process;
    /// true if any was found.
    /// </summary>
    bool IsTubeScanProcessRunning
    {
        get
        {
            Process[] processes = Process.GetProcessesByName("TubeScan");
            if (processes.Length == 0)
            {
                processes = Process.GetProcessesByName("TubeScan.vshost");
            }
            if (processes.Length == 0)
            {
                processes = Process.GetProcessesByName("WpfWindowsMessagingTest");
            }
            if (processes.Length == 0)
            {
                processes = Process.GetProcessesByName("WpfWindowsMessagingTest.vshost");
            }

            return processes.Length != 0;
        }
    }


    #endregion

    #region DataViewingThread stuff

    /// <summary>
    /// The flag alone would not wake a thread blocked on an empty queue, so a BreakTask is added to
    /// make the consumer loop run and see the flag.
    /// </summary>
    internal void FinishDataViewingThread()
    {
        finishDataViewingThread = true;
        Brilato.Core.SequentialTasks.ConcurrentTasksQLink.Add(new BreakTask());

    }

    /// <summary>
    /// The data viewing thread blocks in Dispatcher.Invoke until the UI thread serves it, so this
    /// join must keep the dispatcher running while it waits.
    /// </summary>
    internal void WaitForFinishDataViewingThread()
    {
        if (dataViewingThread != null)
        {
            int threadID = dataViewingThread.ManagedThreadId;
            logger.Info("Try to set finished state for data viewing with sequency ID {0} to Stopped.", threadID);
            FinishDataViewingThread();
            logger.Info("Finished state is set for data viewing with sequency ID {0} to Stopped.", threadID);
            // Wait for up to 10 sec for thread to die, else escalate
            int timeout = 10 * 1000;
            if (!dataViewingThread.JoinWithPumping(timeout))
            {
                throw new InvalidOperationException($"Data viewing thread is not finished within {timeout} milliseconds");
            }
            else
            {
                logger.Info("Data viewing thread with sequency ID {0} is terminated normally.", threadID);
            }

            // Nulled so CreateDataViewingThread starts a new thread on the next roll.
            dataViewingThread = null;
        }
    }

    /// <summary>
    /// Before consuming, it drains every queued task, so stale requests and an earlier BreakTask
    /// are dropped. Only ShowDefectImage tasks lead to drawing; any other task just lets the loop
    /// check the stop flag. The defect file is the online wrapper or the offline file, per the
    /// mirrored mode. Any exception ends the thread after logging.
    /// </summary>
    [System.STAThread]
    internal void DataViewingThread()
    {
        int threadID = dataViewingThread.ManagedThreadId;
        try
        {
            Stopwatch liveWatch = new Stopwatch();
            while (Brilato.Core.SequentialTasks.ConcurrentTasksQLink.Count > 0)
            {
                Brilato.Core.SequentialTask taskDummy;
                Brilato.Core.SequentialTasks.ConcurrentTasksQLink.TryTake(out taskDummy);
            }

            while (!finishDataViewingThread)
            {
                // Blocks while the queue is empty and yields tasks as they are added.
                foreach (Brilato.Core.SequentialTask task in Brilato.Core.SequentialTasks.ConcurrentTasksQLink.GetConsumingEnumerable())
                {
                    if (finishDataViewingThread)
                    {
                        break;
                    }

                    if (task != null && task.TaskType == SequentialTaskType.ShowDefectImage)
                    {
                        ShowDefectImageTask showDefectImageTask = task as ShowDefectImageTask;

                        // Reads the field mirror, not the dependency property, because this code
                        // runs off the UI thread.
                        bool aIsRollMapOnline = IsRollMapOnline_ThreadSafe;
                        nqDefectFile aDefectFile = aIsRollMapOnline ? WorkflowEditorMainWindow.wcfDefectFile : defectFileR;
                        invoke_SetDefectImage(aDefectFile, aIsRollMapOnline, new WasteInfo() { WasteMask = showDefectImageTask.WasteMask, RepeatConfig = showDefectImageTask?.RollTicket?.RepeatConfig });

                    }
                }
            }
        }
        catch (Exception ex)
        {
            logger.Error(ex, "DataViewing Thread died.");
            nqExceptionHandler.HandleException(System.Windows.Threading.Dispatcher.CurrentDispatcher.Thread.Name, ex);
        }
    }

    /// <summary>
    /// Returns at once when the chosen defect file is null, as after UnloadRoll. Otherwise it draws
    /// synchronously on the UI thread from m_ImageBuffers. Rotation applies only when the current
    /// roll's RepeatConfig says so, and a missing roll or config gives false. Drawing errors are
    /// logged as warnings.
    /// </summary>
    private void invoke_SetDefectImage(nqDefectFile aDefectFile, bool aIsRollMapOnline, WasteInfo wasteInfo)
    {
        if (aDefectFile == null)
        {
            return;
        }

        Dispatcher.Invoke
         (new Action
             (delegate ()
             {
                 try
                 {
                     RepeatConfig r = this?.CurrentRoll?.RepeatConfig;
                     bool rotateLiveImage = r?.RotateLiveImage == true;
                     imageViewController.ShowDefectImage(m_ImageBuffers, wasteInfo, rotateLiveImage, 0, this.Visibility == Visibility.Visible);

                     Visibility visibility = Visibility;
                 }
                 catch (Exception exc) { logger.Warn(exc, @"Could not reconstruct defect image from repeat {0}", m_SelectedDefect); }
             }
             ));
    }

    #endregion

    /// <summary>
    /// Called once from the constructor: turns off every drag tool, subscribes the roll map events,
    /// applies scale, direction and pen colours from the settings, and starts listening to settings
    /// changes. A second call would subscribe every handler twice.
    /// </summary>
    private void RollMapDefaultSetup(bool aCreateWebUserWasteZones)
    {
        rollMap.IsDraggingZoomEnabled = false;

        rollMap.IsDraggingUserWasteZoneEnabled = false;
        rollMap.IsDraggingUserIgnoreZoneEnabled = false;
        rollMap.IsDraggingLaneEnabled = false;

        rollMap.IsCreateWebUserWasteZones = aCreateWebUserWasteZones;
        rollMap.UserWasteZoneDefined += rollMap_UserWasteZoneDefined;
        rollMap.UserWasteZoneChanged += rollMap_UserWasteZoneChanged;

        rollMap.UserIgnoreZoneDefined += rollMap_UserIgnoreZoneDefined;

        rollMap.LaneClicked += rollMap_LaneClicked;

        rollMap.DefectClicked += rollMap_DefectClicked;
        rollMap.FreezeChanged += rollMap_FreezeChanged;

        rollMap.PreviewMouseDown += RollMap_PreviewMouseDown;


        rollMap.AutoFullScaleEnabledChanged += RollMap_AutoFullScaleEnabledChanged;
        rollMap.AutoFullScaleEnabled = m_RollMapSettings.AutoFullScaleEnabledOnStartUp;
        rollMap.AutoScaleMaximumNumbersOfDefects = m_RollMapSettings.AutoFullScaleMaximumNumberOfDefects;

        OnRollMapSettingsDirectionChanged(m_RollMapSettings.RollmapDirection);

        rollMap.ChangeBrush(TubeContracts.Configuration.PenType.Normal, m_RollMapSettings.AcceptedDefectColor);
        rollMap.ChangeBrush(TubeContracts.Configuration.PenType.Small, m_RollMapSettings.SmallDefectColor);
        rollMap.ChangeBrush(TubeContracts.Configuration.PenType.Medium, m_RollMapSettings.MediumDefectColor);
        rollMap.ChangeBrush(TubeContracts.Configuration.PenType.Large, m_RollMapSettings.LargeDefectColor);

        // Subscribing to PropertyChanged makes colour and direction changes in the settings apply
        // to the open roll map at once.
        m_RollMapSettings.PropertyChanged += ((Invoker<object, PropertyChangedEventArgs>)new Action<object, PropertyChangedEventArgs>(OnRollMapSettingsChanged)).As<PropertyChangedEventHandler>();

        UnselectTools();
        CanEdit = false;
    }

    private void OnRollMapSettingsChanged(object sender, PropertyChangedEventArgs e)
    {
        // Property names are matched as exact strings; every other property is ignored.
        switch (e.PropertyName)
        {
            case "AcceptedDefectColor":
                rollMap.ChangeBrush(TubeContracts.Configuration.PenType.Normal, m_RollMapSettings.AcceptedDefectColor);
                break;

            case "SmallDefectColor":
                rollMap.ChangeBrush(TubeContracts.Configuration.PenType.Small, m_RollMapSettings.SmallDefectColor);
                break;

            case "MediumDefectColor":
                rollMap.ChangeBrush(TubeContracts.Configuration.PenType.Medium, m_RollMapSettings.MediumDefectColor);
                break;

            case "LargeDefectColor":
                rollMap.ChangeBrush(TubeContracts.Configuration.PenType.Large, m_RollMapSettings.LargeDefectColor);
                break;

            case "RollmapDirection":
                OnRollMapSettingsDirectionChanged(m_RollMapSettings.RollmapDirection);
                break;

            default:
                break;
        }
    }

    private void RollMap_AutoFullScaleEnabledChanged(bool enabled)
    {
        this.buttonFullScale.Content = enabled ? @"[--]" : @" -- ";
    }

    /// <summary>
    /// Only the exact text of RollDirection.LeftRight selects LeftRight; any other text, null or
    /// "leftright" included, gives RightLeft.
    /// </summary>
    private void OnRollMapSettingsDirectionChanged(string rollDirection)
    {
        
        rollMap.RollDirection = rollDirection == RollDirection.LeftRight.ToString()
            ? RollDirection.LeftRight
            : RollDirection.RightLeft;
    }

    /// <summary>
    /// Any mouse press on the roll map freezes it, and rollMap_FreezeChanged then unchecks the
    /// running command.
    /// </summary>
    private void RollMap_PreviewMouseDown(object sender, MouseButtonEventArgs e)
    {
        rollMap.Freeze(true, false);
    }

    /// <summary>
    /// defectsData must already be the nqWcfDefectsData from CreateDefectsDataInstanceAsClient.
    /// CurrentRoll is set before the buffers and the processing class, which work from it. Buffers
    /// take the repeat size in pixels rounded up, so 1023.2 by 500.7 gives 1024 by 501.
    /// </summary>
    private void OnlineSetupRollmap(RollTicket roll)
    {
        // Industrialization usage keeps the configured viewer mode, so online editing exists only
        // when Rework is configured.
        CurrentRollUsage = RollTicketUsage.Industrialization;
        webNetCounters?.SetRollDescription(roll);

        OnlineDefectPresentersRegistrarInstance.Presenter = rollMap;
        OnlineBookmarksPresentersRegistrarInstance.RegisterPresenter(rollMap);
        resetZoomView();

        CreateDataViewingThread();

        CurrentRoll = roll;

        RepeatConfig repeatConfig = roll.RepeatConfig.InPixels;
        m_ImageBuffers.UpdateSize((int)Math.Ceiling(repeatConfig.RepeatWidth), (int)Math.Ceiling(repeatConfig.RepeatHeight));

        CreateRollMapProcessingClass(m_ImageBuffers, CurrentRoll, wcfDefectFile);

        defectsData.LoadWorkflow(roll);

        m_SelectedDefect = new SelectedDefect();
        rollMap.ActiveLanes = ActiveLanes;
        rollMap.ActiveRoll = roll;

        ((CheckedTextRelayCommand)CommandRollMapOnlineStatus).IsChecked = true;

        IsRollMapOnline = true;
        rollMap.UnFreeze(true);
        rollMap.Zoom100();
        UnselectTools();

        CanEdit = ViewerMode == WorkflowEditorMode.Rework;
    }
    /// <summary>
    /// Registers ROLL_USER_WORKFLOW with the viewer mode, waiting up to 500 ms. On refusal, a
    /// dialog lists the current users when interactive, and the result is false either way.
    /// Timer-driven online switches pass false, so they fail silently.
    /// </summary>
    private bool TryRegisterRollUser(RollTicket roll, bool interactive = true)
    {
        RollUserList rollUsers = new RollUserList(roll);

        if (!rollUsers.TryRegisterRollUser(ROLL_USER_WORKFLOW, ViewerMode, TimeSpan.FromMilliseconds(500)))
        {
            if (interactive)
            {
                if (interactive)
                {
                    new TubeWpfControls.Utilities.InteractionWindow(string.Format(JalbeNix.QLink.Resources.Translations.ROLL_WARN_LOCKED + Environment.NewLine + rollUsers.GetUsersString(), roll)).ShowDialog();
                }
            }
            return false;
        }

        return true;
    }
    private void OfflineSetupRollMap(RollTicket roll)
    {
        if (roll.IsValid)
        {
            CurrentRollUsage = roll.AllowedUsage;
        }
        else
        {
            CurrentRollUsage = RollTicketUsage.Industrialization;
        }

        // The roll folder is the relative directory resolved against the folder the ticket was
        // read from, then normalized to a full path.
        string fullPath = System.IO.Path.GetFullPath(System.IO.Path.Combine(roll.DeserializedFrom, roll.RelativeDirectory));

        // Config mode cannot open rolls; it returns before anything is unloaded, so the current
        // roll stays.
        if (ViewerMode == WorkflowEditorMode.Config)
        {
            new TubeWpfControls.Utilities.InteractionWindow(string.Format(JalbeNix.QLink.Resources.Translations.EDITOR_NOT_LICENSED, ViewerMode, roll.RollID, fullPath)).Show();
            return;
        }

        if (!Directory.Exists(fullPath))
        {
            new TubeWpfControls.Utilities.InteractionWindow(string.Format(JalbeNix.QLink.Resources.Translations.ROLL_DATABASE_NOT_FOUND, fullPath)).Show();
            return;
        }

        try
        {
            // Unloads first so the previous roll is saved and unregistered; passing the new roll
            // lets the save target it when it is the same roll.
            UnloadRoll(roll);


            // By now the previous roll is already unloaded, so a locked roll leaves the window
            // with no roll.
            if (!TryRegisterRollUser(roll))
            {
                throw new RollTicketLockedException();
            }

            defectsData = CreateDefectsDataInstance();
            OfflineDefectPresentersRegistrarInstance.Presenter = rollMap;
            OfflineBookmarksPresentersRegistrarInstance.RegisterPresenter(rollMap);
        }
        catch (Exception)
        {
            throw;
        }

        nqDefectFile tmp;

        try
        {
            // Reads the roll's rollmap.tdf from its folder and parses the defects into the shared
            // offline data.
            tmp = new nqDefectFile(fullPath, "rollmap.tdf");
            tmp.ParseRollMap(defectsData);
        }
        catch (Exception ex)
        {
            new TubeWpfControls.Utilities.InteractionWindow(string.Format(JalbeNix.QLink.Resources.Translations.ROLL_LOAD_NOT_SUCCESSFUL, roll)).ShowDialog();
            logger.Error(ex, "Could not initialize defect file from {0}", fullPath);
            return;
        }

        defectFileR = tmp;

        // Raises the maximum to the last repeat index but never lowers it: RepeatCounter 100 gives
        // 99 when the current maximum is below that.
        if (roll.RepeatCounter - 1 > defectsData.Maximum)
        {
            defectsData.Maximum = (double)(roll.RepeatCounter - 1);
        }

        defectsData.LoadWasteAndBookmarks(roll);
        defectsData.LoadWorkflow(roll);


        m_SelectedDefect = new SelectedDefect();
        // Lanes flow from the file to the roll map and then to ActiveLanes. With 24 lanes, the
        // setter stores 20, and when that is a change the callback sets the roll map to 20 as
        // well.
        rollMap.ActiveLanes = (int)defectFileR.NumberOfActiveLanes;
        ActiveLanes = rollMap.ActiveLanes;
        // Starting at the maximum shows the end of the roll.
        defectsData.Position = defectsData.Maximum;
        rollMap.Position = defectsData.Maximum;
        rollMap.Maximum = defectsData.Maximum;
        rollMap.ActiveRoll = roll;

        CreateDataViewingThread();

        // Buffers are sized to the largest column and row counts in the file.
        m_ImageBuffers.UpdateSize((int)defectFileR.MaxColumns, (int)defectFileR.MaxRows);
        CreateRollMapProcessingClass(m_ImageBuffers, roll, defectFileR);

        rollMap.UnFreeze(true);
        rollMap.Zoom100();
        // The live position marker is hidden offline; SwitchOfflineToOnline shows it again.
        rollMap.HideMarker("Position");
        UnselectTools();

        // Offline editing needs Rework mode and a roll still in Production state.
        CanEdit = ViewerMode == WorkflowEditorMode.Rework && roll.State == RollState.Production;
        this.webNetCounters?.SetRollDescription(roll);
    }

    /// <summary>
    /// Unchecks the three tool buttons and hides the selected defect visuals; called after each
    /// setup and on unfreeze.
    /// </summary>
    private void UnselectTools()
    {
        btnSelectIgnoreZoneTool.IsChecked = false;
        btnSelectLaneTool.IsChecked = false;
        btnSelectWasteZoneTool.IsChecked = false;

        rollMap.HideSelectedDefectAndEventVisuals();
    }

    /// <summary>
    /// Stops the timer so no tick switches modes in the middle of the load; finally restarts it,
    /// also on early return. Online mode goes through SwitchOnlineToOffline; the same roll only
    /// gets CanEdit recomputed, since its state may have changed. A locked roll returns false, and
    /// other exceptions propagate after the timer restarts.
    /// </summary>
    private bool LoadItemAndItsWorkflow(RollTicket roll, bool loadInverted)
    {
        bool success = false;
        StopWCFJobUpdateTimer();
        try
        {

            if (roll == null)
            {
                return false;
            }


            if (IsRollMapOnline)
            {
                SwitchOnlineToOffline(roll);
                success = true;
            }
            else if (roll.IsSameRollAs(CurrentRoll))
            {
                CanEdit = ViewerMode == WorkflowEditorMode.Rework && roll.State == RollState.Production;
                success = true;
            }
            else
            {

                LoadOfflineRoll(roll);
                success = true;
            }
        }
        catch (RollTicketLockedException)
        {
        }
        finally
        {
            StartWCFJobUpdateTimer();
        }

        return success;


    }

    void resetZoomView()
    {
        this.imageViewController.ResetView();
    }


    /// <summary>
    /// Acts only while the current roll's state is Online, and checks again after the await because
    /// the UI may have loaded another roll meanwhile. Without a pending roll, or when
    /// ShowNextOnlineRoll is set and a roll is loaded, it only unloads. Otherwise it detaches the
    /// online presenters and sets up the pending roll offline.
    /// </summary>
    async Task SwitchOnlineToPending()
    {
        try
        {

            if (CurrentRoll.State != RollState.Online)
            {
                return;
            }

            logger.Info("Try to switch from online to next pending offline roll.");

            RollTicket pendingRoll = await localPressQueues.GetPendingRollAsync(CurrentRoll.RollUniqueID);

            logger.Info("Asynchronous get roll task returned roll: {0}", pendingRoll);

            if (CurrentRoll.State != RollState.Online)
            {
                return;
            }

            // && binds tighter, so the test is pendingRoll == null || (ShowNextOnlineRoll && roll
            // loaded).
            if (pendingRoll == null || m_EditorSettings.ShowNextOnlineRoll && !CurrentRoll.IsEmpty)
            {
                UnloadRoll(pendingRoll);
            }
            else
            {
                // Offline mode is set before the offline setup, so the data viewing thread
                // switches to the offline defect file.
                IsRollMapOnline = false;

                OnlineDefectPresentersRegistrarInstance.Presenter = null;
                OnlineBookmarksPresentersRegistrarInstance.UnregisterPresenter(rollMap);

                OfflineSetupRollMap(pendingRoll);
                CurrentRoll = pendingRoll;

                logger.Info("Successfully switched from online to next pending roll {0}.", CurrentRoll);
            }
        }
        catch (RollTicketLockedException)
        {

        }
    }


    /// <summary>
    /// For the loaded roll it does a full unload; for any other roll it sends the ticket to the
    /// roll-ticket-change service when that client exists.
    /// </summary>
    private void ManualUnloadRoll(RollTicket roll, bool isChangingState = false)
    {
        StopWCFJobUpdateTimer();

        try
        {

            if (CurrentRoll.IsSameRollAs(roll))
            {
                UnloadRoll(roll);
            }
            else
            {
                wcfRollTicketChange?.UpdateRollTicket(roll);
            }
        }
        finally
        {
            StartWCFJobUpdateTimer();
        }
    }
    /// <summary>
    /// The order matters. Saving needs CurrentRoll still set, the defect files are disposed only
    /// after the data is saved and cleared, and the roll user is unregistered, waiting up to 3000
    /// ms, before CurrentRoll becomes Empty.
    /// </summary>
    private void UnloadRoll(RollTicket nextRoll)
    {
        rollMap.HideSelectedDefectAndEventVisuals();

        SaveAndClearWorkflowAndRollData(nextRoll);

        IsRollMapOnline = false;

        // An offline file opened in Create mode is kept rather than disposed.
        if (defectFileR != null && defectFileR.Mode != nqDefectFile.nqDefectFileMode.Create)
        {
            defectFileR.Dispose();
            defectFileR = null;
        }

        if (wcfDefectFile != null)
        {
            wcfDefectFile.Dispose();
            wcfDefectFile = null;
        }

        // Only a loaded roll is unregistered; a failure is logged and unloading goes on.
        if (!CurrentRoll.IsEmpty)
        {
            RollUserList users = new RollUserList(CurrentRoll);
            bool result = users.Unregister(ROLL_USER_WORKFLOW, 3000);

            if (!result)
            {
                logger.Warn("Could't unregister {0} for roll {1}", ROLL_USER_WORKFLOW, CurrentRoll.RollUniqueID);
            }
        }

        resetZoomView();

        CurrentRoll = RollTicket.Empty;

        logger.Info("Roll {0} undloaded", CurrentRoll);
    }

    private void SwitchOnlineToOffline(RollTicket roll)
    {
        if (roll == null)
        {
            return;
        }

        logger.Info("Try to switch from online to roll {0}", roll);

        // Online presenters are detached first so live updates stop drawing on the roll map before
        // the offline data attaches.
        OnlineDefectPresentersRegistrarInstance.Presenter = null;
        OnlineBookmarksPresentersRegistrarInstance.UnregisterPresenter(rollMap);

        LoadOfflineRoll(roll);
        // Also covers the case where LoadOfflineRoll did nothing because the roll is already
        // loaded.
        IsRollMapOnline = false;

        logger.Info("Successfully finished online mode and loaded roll {0}.", roll);
    }

    /// <summary>
    /// A roll argument marks a manual load, which is refused with a message while a tick is
    /// running. The timer is stopped throughout. The steps are: check mode and services, find the
    /// roll, build client data, read counters and job data, require production, do one forced sync,
    /// register the user, then set up. An exit after the unload at the data setup leaves no roll
    /// loaded.
    /// </summary>
    private void SwitchOfflineToOnline(RollTicket roll = null)
    {
        bool manualLoadRoll = roll != null;

        if (roll != null && TimerExecuting)
        {
            nqMessageBox.Show(JalbeNix.QLink.Resources.Translations.WAITING_FOR_ROLL_LIST, nqMessageBox.nqMessageBoxButtons.OK);
            return;
        }

        StopWCFJobUpdateTimer();

        try
        {

            logger.Info("Try to switch from offline to online mode");
            if (IsRollMapOnline)
            {
                logger.Info("Editor is online already.");
                return;
            }

            if (!AllServicesUp())
            {
                logger.Info("TubeScan service is not online. Editor stays offline.");
                return;
            }

            if (roll == null)
            {
                // Without an explicit roll, the production queue is indexed by the unique roll ID
                // from the last job poll.
                roll = localPressQueues.Production[m_CurrentProductionInfo.UniqueRollID];
            }

            if (roll == null)
            {
                logger.Info("No Online roll found");
                return;


            }

            try
            {
                UnloadRoll(roll);
                defectsData = CreateDefectsDataInstanceAsClient();
                OfflineDefectPresentersRegistrarInstance.Presenter = null;
                OfflineBookmarksPresentersRegistrarInstance.UnregisterPresenter(rollMap);
            }
            catch (Exception ex)
            {
                logger.Warn(ex, "Could not initialize live roll {0}", roll);

                return;
            }
            RollState rollState;
            uint columnValue;
            int currentClearCounter;
            double zoomFactor, deviationFactor;

            nqWcfDefectsData wcfDefectsData = defectsData as nqWcfDefectsData;

            if (wcfDefectsData == null)
            {
                logger.Warn("Could not initialize WCFDefectsData.");
                return;
            }

            bool maxPosSet;
            ProductionStateId productionState;
            // The out arguments write straight into Position and the counter fields; of the
            // locals, only the clear counter is kept.
            wcfDefectsData.GetAllMachineCountersAndMasks(out maxPosSet, out productionState, out currentClearCounter, out Position, out RepeatCounterTotal, out LabelCounterTotal, out GoodLabelCounterTotal, out DefectiveLabelCounterTotal, out GoodRepeatCounterTotal, out DefectiveRepeatCounterTotal, out columnValue, out rollState, out zoomFactor, out deviationFactor);

            // Refreshes m_CurrentProductionInfo, including ProductionState, which the next check
            // reads.
            UpdateJobAndProductData();

            if (!m_CurrentProductionInfo.IsTubeScanInProduction)
            {
                return;
            }
            // Stored so UpdateDataFromServerOpt can leave online mode when the server's clear
            // counter changes.
            CurrentClearCounter = currentClearCounter;

            // Blocks until one full update finishes; forceUpdate passes the online check, because
            // IsRollMapOnline is still false here.
            AsyncHelpers.RunSync(() => UpdateDataFromServerOpt(true));

            if (!TryRegisterRollUser(roll, manualLoadRoll))
            {
                return;
            }


            OnlineSetupRollmap(roll);

            IsRollMapOnline = true;

            // Online rolls show the live position marker that offline setup hides.
            rollMap.ShowMarker("Position");
            logger.Info("Switched from offline to online mode successful");
        }
        finally
        {
            StartWCFJobUpdateTimer();
        }
    }

    /// <summary>
    /// While the existing processing thread is alive, neither Stopped nor Aborted, it is rebound to
    /// the new file and ticket; a null state or a dead thread gets a new instance built on the
    /// buffers. The reference image is turned off in both cases.
    /// </summary>
    private void CreateRollMapProcessingClass(Brilato.Core.DefectImageBuffers _imageBuffers, TubeSystem.Objects.Orders.RollTicket _ticket, TubeRecorder.DefectFile.nqDefectFile _defectFile)
    {
        if (dynamicRollMapProcessingClass != null && dynamicRollMapProcessingClass.ThreadState != null && dynamicRollMapProcessingClass.ThreadState != System.Threading.ThreadState.Stopped && dynamicRollMapProcessingClass.ThreadState != System.Threading.ThreadState.Aborted)
        {
            dynamicRollMapProcessingClass.SetDefectFile(_defectFile, _ticket);
        }
        else
        {
            dynamicRollMapProcessingClass = new nQLinkDynamicRollMapProcessingClass(_imageBuffers, _ticket, _defectFile);
        }

        this.dynamicRollMapProcessingClass.ShowReferenceImage(false);
    }

    /// <summary>
    /// Starts at most one thread; as a background thread it does not keep the process alive at
    /// exit.
    /// </summary>
    private void CreateDataViewingThread()
    {
        if (dataViewingThread == null)
        {
            dataViewingThread = new System.Threading.Thread(() => DataViewingThread());
            dataViewingThread.Name = "Workflow Data Viewing Thread";
            dataViewingThread.Priority = System.Threading.ThreadPriority.Normal;
            dataViewingThread.IsBackground = true;
            dataViewingThread.Start();
            logger.Info("New data viewing thread with sequency ID {0} is created.", dataViewingThread.ManagedThreadId);
        }
    }

    /// <summary>
    /// Default false; while false, drawn waste zones are added as they are, with no merging.
    /// </summary>
    public bool AllowUserWasteZoneUnion
    {
        get;
        set;
    }

    /// <summary>
    /// Recomputes the net counters from the current data for ActiveLanes and formats each result
    /// into a line for the debug log.
    /// </summary>
    private void recalculateNetCounters()
    {
        webNetCounters.calculateNetCounters(defectsData, ActiveLanes);

        string notAcceptedDefectsInWasteZones = string.Format("Not accepted total defects in all user waste zones: {0}", webNetCounters.NotAcceptedTotalDefectsCount);
        string acceptedDefectsInWasteZones = string.Format("Accepted defects in all user waste zones: {0}", webNetCounters.AcceptedLabelsCount);
        string spaceInWasteZones = string.Format("Space in all user waste zones: {0}", webNetCounters.ZonesSpaceInLabels);
        string lostSpaceInWasteZones = string.Format("Lost space in all user waste zones: {0}", webNetCounters.LostLabelsInUserWasteZones);
        string wonSpaceByAcceptedErrors = string.Format("Won space by accepted errors: {0}", webNetCounters.WonLabelsByAcceptedErrorCount);
        string totalSpaceDifference = string.Format("Total space difference: {0}", webNetCounters.TotalDifference);
        string totalSpaceDifferenceExclAccepted = string.Format("Total space difference excl. single accepted defects: {0}", webNetCounters.TotalDifferenceExclSingleAccepted);
        LogCalculatedNetCounters(notAcceptedDefectsInWasteZones, acceptedDefectsInWasteZones, spaceInWasteZones, lostSpaceInWasteZones, wonSpaceByAcceptedErrors, totalSpaceDifference, totalSpaceDifferenceExclAccepted);
    }
    /// <summary>
    /// With [Conditional("DEBUG")], calls vanish from non-DEBUG builds, but the strings above are
    /// still formatted.
    /// </summary>
    [Conditional("DEBUG")]
    private static void LogCalculatedNetCounters(
        string notAcceptedDefectsInWasteZones,
        string acceptedDefectsInWasteZones,
        string spaceInWasteZones,
        string lostSpaceInWasteZones,
        string wonSpaceByAcceptedErrors,
        string totalSpaceDifference,
        string totalSpaceDifferenceExclAccepted
    )
    {
        logger.Debug(
               String.Format(
                   notAcceptedDefectsInWasteZones + "\n"
                   + acceptedDefectsInWasteZones + "\n"
                   + spaceInWasteZones + "\n"
                   + lostSpaceInWasteZones + "\n\n"
                   + wonSpaceByAcceptedErrors + "\n\n"
                   + totalSpaceDifference + "\n"
                   + totalSpaceDifferenceExclAccepted + "\n"
               )
           );
    }

    /// <summary>
    /// Always recalculates, but sends only when a local press exists, decided by m_ConnectionMode
    /// rather than IsRollMapOnline, so offline edits are sent too. A communication failure is
    /// logged and reported in a message box.
    /// </summary>
    private void recalculateNetCountersAndSendIffOnline()
    {
        recalculateNetCounters();

        if (m_ConnectionMode == QLinkConnectionMode.Online)
        {
            try
            {
                wcfWorkflow.UpdateNetCounters(webNetCounters);
            }
            catch (Exception ex)
            {
                logger.Warn(ex, "Communication error when updating net counters.");
                Brilato.Core.nqMessageBox.Show("recalculateNetCountersAndSendIffOnline:\n\nSomething is going wrong during communication with TubeScan server.", Brilato.Core.nqMessageBox.nqMessageBoxButtons.OK);
            }
        }
    }

    /// <summary>
    /// The selection is kept for toggling and next/previous search; the processing class receives
    /// it with the waste mask at the defect's position.
    /// </summary>
    private void rollMap_DefectClicked(SelectedDefect defect)
    {
        if (defect == null)
        {
            return;
        }

        m_SelectedDefect = defect;

        if (dynamicRollMapProcessingClass != null)
        {
            dynamicRollMapProcessingClass.SelectStorageIndicies(defect, defectsData.GetWasteMask(defect.DefectPosition));
        }
    }

    /// <summary>
    /// Only the newly selected lane is passed on; the unselected index is not used.
    /// </summary>
    private void rollMap_LaneClicked(int selected, int unselected)
    {
        defectsData.Workflow.SelectLane(selected);
    }

    /// <summary>
    /// With union on, the drawn zone is added and its range is passed by ref to UnionWasteZone with
    /// the intersecting zones. The temporary zone is then removed and the intersecting zones are
    /// replaced by one zone over the resulting range. Without union, the zone is simply added and
    /// the selection cleared.
    /// </summary>
    private void rollMap_UserWasteZoneDefined(UserWasteZoneDefinitionEventArgs e)
    {
        List<nqWasteStartStop> intersectingZones = AllowUserWasteZoneUnion
            ? defectsData.Workflow.CheckWasteZoneUnion(e.IsWebZone, e.Start, e.Stop, e.LaneStart, e.LaneStop)
            : null;

        if (intersectingZones != null)
        {
            nqUserWasteZone newUserWasteZone = defectsData.Workflow.AddUserWasteZone(e.IsWebZone, e.Start, e.Stop, e.LaneStart, e.LaneStop, true);

            int nCnt = intersectingZones.Count();
            double minPosition = e.Start;
            double maxPosition = e.Stop;

            DefectWorkflowData.UnionWasteZone(ref minPosition, ref maxPosition, intersectingZones);

            defectsData.Workflow.RemoveUserWasteZone(newUserWasteZone);
            defectsData.Workflow.ReplaceUserWasteZones(e.IsWebZone, minPosition, maxPosition, intersectingZones, e.LaneStart, e.LaneStop, false);
        }
        else
        {
            defectsData.Workflow.AddUserWasteZone(e.IsWebZone, e.Start, e.Stop, e.LaneStart, e.LaneStop, true);
            defectsData.Workflow.UnselectUserWasteZones();
        }

        // Every new waste zone changes the net counters, so they are recalculated and sent.
        recalculateNetCountersAndSendIffOnline();
    }

    /// <summary>
    /// Works on the first zone with a confirmed move and returns without recalculating when there
    /// is none. A zone whose Start is not below its Stop, such as 250 to 250, is removed. With
    /// union on and at least two zones, the move flag is cleared; a result holding only the zone
    /// itself changes nothing, and otherwise the overlaps are merged as in
    /// rollMap_UserWasteZoneDefined.
    /// </summary>
    private void rollMap_UserWasteZoneChanged(UserWasteZoneDefinitionEventArgs e)
    {
        nqUserWasteZone newUserWasteZone = defectsData.Workflow.GetFirstMoveConfirmedUserWasteZone();
        if (newUserWasteZone == null)
        {
            return;
        }

        if (newUserWasteZone.Start >= newUserWasteZone.Stop) //those zones are too small and should be removed
        {
            defectsData.Workflow.RemoveUserWasteZone(newUserWasteZone);
        }
        else if (AllowUserWasteZoneUnion && defectsData.Workflow.UserWasteZoneCollection.Count >= 2)
        {
            newUserWasteZone.IsMoveConfirmed = false;
            List<nqWasteStartStop> toUnite = defectsData.Workflow.CheckWasteZoneUnion(newUserWasteZone.IsWebZone, newUserWasteZone.Start, newUserWasteZone.Stop,
                newUserWasteZone.LaneStart, newUserWasteZone.LaneStop);

            if (toUnite.Count == 1 && toUnite[0] == newUserWasteZone) { /* no changes */ }
            else
            {
                if (toUnite != null)
                {
                    int cnt = toUnite.Count();

                    double minPosition = newUserWasteZone.Start;
                    double maxPosition = newUserWasteZone.Stop;

                    DefectWorkflowData.UnionWasteZone(ref minPosition, ref maxPosition, toUnite);

                    defectsData.Workflow.RemoveUserWasteZone(newUserWasteZone);
                    defectsData.Workflow.ReplaceUserWasteZones(newUserWasteZone.IsWebZone, minPosition, maxPosition, toUnite, newUserWasteZone.LaneStart, newUserWasteZone.LaneStop, false);
                }
                else
                {
                    defectsData.Workflow.UnselectUserWasteZones();
                }
            }
        }


        recalculateNetCountersAndSendIffOnline();
    }

    /// <summary>
    /// Ignore zones do not change the net counters, so nothing is recalculated or sent.
    /// </summary>
    private void rollMap_UserIgnoreZoneDefined(UserIgnoreZoneDefinitionEventArgs e)
    {
        defectsData.Workflow.AddUserIgnoreZone(e.Start, e.Stop, e.LaneStart, e.LaneStop, true);
    }

    /// <summary>
    /// Keeps the running command the inverse of the freeze state, and fixes the zoom window while
    /// frozen or offline. Unfreezing also drops the tool selection.
    /// </summary>
    private void rollMap_FreezeChanged(bool isFrozen)
    {
        SetRollMapAutoUpdate_Setter(!isFrozen);


        if (this.Visibility == Visibility.Visible)
        {
            imageViewController.SetZoomWindowState(isFrozen || !IsRollMapOnline);
        }

        if (!isFrozen)
        {
            UnselectTools();
        }
    }


    private void RollManagementWindowSetup()
    {
        // Rework is the only viewer mode that opens roll management in online operation mode.
        QLinkOperationMode operationMode = ViewerMode == WorkflowEditorMode.Rework ? QLinkOperationMode.Online : QLinkOperationMode.Offline;

        logger.Info("ViewerMode: {0}", ViewerMode);

        QLinkConfiguration qLinkConfiguration = ServiceExtensions.Settings[SettingsType.QLink] as QLinkConfiguration;

        m_RollManagementConfig = new RollManagementConfiguration(operationMode, m_EditorQueues, m_CurrentProductionInfo, CurrentRoll, m_EditorSettings, true, qLinkConfiguration);

        rollManagementWindow = new JalbeNix.QLink.UI.RollManagementWindow(m_RollManagementConfig);
        
        rollManagementWindow.Title = ViewerMode == WorkflowEditorMode.Rework ? @"Roll Management" : @"Roll Selection";
        // Topmost unless a debugger is attached, though the Topmost argument forces it either way.
        rollManagementWindow.Topmost = !Debugger.IsAttached || AuxiliaryFunctions.CommandLineParser.Arguments.Instance["Topmost"].IsSet;
        
        // The window reports load, unload and switch-to-online requests back through these three
        // handlers.
        rollManagementWindow.RollLoad += LoadItemAndItsWorkflow;
        rollManagementWindow.RollUnload += ManualUnloadRoll;
        rollManagementWindow.SwitchToOnlineEvent += SwitchOfflineToOnline;
    }


    public nqWPFRollMapControl RollMap
    {
        get
        {
            return rollMap;
        }
    }
    #region WINDOW_UI_CONFIG

    private bool FullScaleZoomOnStartup = false;
    /// <summary>
    /// Dispatcher.Invoke from the owning thread runs the delegate inline, so base arrangement
    /// happens synchronously and its size is returned; the startup full-scale zoom runs at most
    /// once.
    /// </summary>
    protected override Size ArrangeOverride(Size arrangeBounds)
    {


        Size size = arrangeBounds;
        this.Dispatcher.Invoke(new System.Action(() =>
        {
            size = base.ArrangeOverride(arrangeBounds);
            if (FullScaleZoomOnStartup)
            {
                FullScaleZoomOnStartup = false;
                this.btnRollMapZoom100_Click(null, null);
            }
        }));
        return size;
    }


    #endregion

    private SelectedDefect m_SelectedDefect;

    /// <summary>
    /// Used by both the ActiveLanes setter and its change callback.
    /// </summary>
    private const int RollMapMaxActiveLanes = 20;

    /// <summary>
    /// Filled through out arguments by GetAllMachineCountersAndMasks and used as the roll map's
    /// live position.
    /// </summary>
    private double Position;
    /// <summary>
    /// Server clear counter from the last read; an int.MinValue here turns off the change test in
    /// UpdateDataFromServerOpt.
    /// </summary>
    private int CurrentClearCounter;

    /// <summary>
    /// Counter totals written by out arguments of both the data and the job calls, so the latest
    /// call wins.
    /// </summary>
    int RepeatCounterTotal;
    int LabelCounterTotal;
    int GoodLabelCounterTotal;
    int DefectiveLabelCounterTotal;
    int GoodRepeatCounterTotal;
    int DefectiveRepeatCounterTotal;

    Stopwatch liveWatch = new Stopwatch();
    nqDefectFile defectFileR;
    System.Random rnd;

    Brilato.Core.RewinderImageBuffer m_ImageBuffers;
    ProductionInfo m_CurrentProductionInfo;
    private readonly QLinkConnectionMode m_ConnectionMode;
    IQLinkEditorConfiguration m_EditorSettings;
    IQLinkRollMapConfiguration m_RollMapSettings;
    JalbeNix.QLink.UI.RollManagementWindow rollManagementWindow;
    JalbeNix.QLink.UI.Settings.SettingsWindow m_SettingsWindow;

    /// <summary>
    /// Runs only when online or forced. It leaves online mode when the server is not in production
    /// or its clear counter differs from the stored one, so stored 3 and server 4 means a switch.
    /// Otherwise it refreshes the data and roll map; 1200 repeats give a maximum of 1199. The new
    /// clear counter is stored in every case.
    /// </summary>
    private async Task UpdateDataFromServerOpt(bool forceUpdate = false)
    {
        if (IsRollMapOnline_ThreadSafe || forceUpdate)
        {

            nqWcfDefectsData wcfDefectsData = defectsData as nqWcfDefectsData;

            if (wcfDefectsData == null)
            {
                logger.Warn("Could not load roll data from online defects data");
                return;
            }

            wcfDefectsData.GetAllMachineCountersAndMasks(out bool maxPosSet, out ProductionStateId productionState, out int currentClearCounter, out Position, out RepeatCounterTotal, out LabelCounterTotal, out GoodLabelCounterTotal, out DefectiveLabelCounterTotal, out GoodRepeatCounterTotal, out DefectiveRepeatCounterTotal, out uint columnValue, out RollState rollState, out double zoomFactor, out double deviationFactor);
            if (productionState != ProductionStateId.InProduction)
            {
                ((CheckedTextRelayCommand)CommandRollMapOnlineStatus).IsChecked = false;
                await SwitchOnlineToPending();
            }
            else if (int.MinValue != CurrentClearCounter && CurrentClearCounter != currentClearCounter)
            {
                ((CheckedTextRelayCommand)CommandRollMapOnlineStatus).IsChecked = false;
                await SwitchOnlineToPending();
            }
            else
            {
                liveWatch.Restart();
                wcfDefectsData.Maximum = RepeatCounterTotal - 1;
                // A full update is requested when the server reports the maximum position set, or
                // when the caller forces it.
                wcfDefectsData.UpdateAllDataOpt(columnValue, rollState, zoomFactor, deviationFactor, maxPosSet || forceUpdate);
                liveWatch.Stop();
                InternalTrace.WriteLine("[Workflow Editor] Get server data: '{0:0.000}' ms", liveWatch.Elapsed.TotalMilliseconds);

                liveWatch.Restart();
                wcfDefectsData.LivePositionSetToMaximum(Position);
                liveWatch.Stop();
                InternalTrace.WriteLine("[Workflow Editor] Live update: '{0:0.000}' ms", liveWatch.Elapsed.TotalMilliseconds);

                wcfDefectsData.RefreshRepeatErrors();
                rollMap.Maximum = wcfDefectsData.Maximum;
                rollMap.Position = Position;

                UpdateCurrentProductionInfo();
                // The queue keeps the production roll's counters current for the roll lists.
                localPressQueues.UpdateCurrentProductionRoll(m_CurrentProductionInfo.UniqueRollID, m_CurrentProductionInfo.RollID, RepeatCounterTotal, DefectiveRepeatCounterTotal);
            }

            CurrentClearCounter = currentClearCounter;
        }
    }


    private void StartWCFJobUpdateTimer()
    {
        // The interval is read when the timer is first created; later setting changes do not reach
        // the existing timer.
        StartDispatcherTimer(ref AutoRollMapUpdateTimer, AutoRollMapUpdateTimer_Tick, TimeSpan.FromMilliseconds(m_EditorSettings.AutoUpdateInterval_ms));
    }

    private void StopWCFJobUpdateTimer()
    {
        StopDispatcherTimer(ref AutoRollMapUpdateTimer, AutoRollMapUpdateTimer_Tick);
    }
    /// <summary>
    /// Created once on first start, with Background priority on this window's dispatcher.
    /// </summary>
    DispatcherTimer AutoRollMapUpdateTimer;
    /// <summary>
    /// Each await yields the UI thread, so a new tick could start during one; this flag skips such
    /// ticks and also blocks manual online switching and roll management.
    /// </summary>
    bool TimerExecuting = false;
    /// <summary>
    /// Online ticks refresh the live roll; offline ticks poll the job, which may switch online or
    /// load a pending roll.
    /// </summary>
    protected async void AutoRollMapUpdateTimer_Tick(object sender, EventArgs e)
    {
        if (TimerExecuting)
        {
            return;
        }

        TimerExecuting = true;

        try
        {
            if (IsRollMapOnline)
            {
                await UpdateDataFromServerOpt(false);
            }
            else
            {
                await UpdateCurrentTubeScanJobAndProductData();
            }
        }
        finally
        {
            TimerExecuting = false;
        }

    }

    #region commands

    /// <summary>
    /// settings command
    /// </summary>
    public ActionCommand SettingsCommand { get; private set; }

    Brilato.Core.SystemSettings.QLink.RollManagementConfiguration m_RollManagementConfig;


    private CheckedTextRelayCommand commandRollMapOnlineStatus;

    public ICommand CommandRollMapOnlineStatus
    {
        get
        {
            // Created on first use. Its checked state reads IsRollMapOnline and changes go through
            // SetRollMapOnline; the other code casts it to CheckedTextRelayCommand to uncheck it
            // when online mode ends.
            return commandRollMapOnlineStatus ?? (commandRollMapOnlineStatus = new CheckedTextRelayCommand(this, ExecuteCommandRollMapOnlineStatus, p => m_ConnectionMode == QLinkConnectionMode.Online, p => m_ConnectionMode == QLinkConnectionMode.Offline,
                                                                            "DEMO", "OFFLINE", "ONLINE", p => SetRollMapOnline(p), p => IsRollMapOnline));
        }
    }
    private void ExecuteCommandRollMapOnlineStatus(object o)
    {
    }

    /// <summary>
    /// A request to go online while offline is ignored; going offline, or confirming online, is
    /// applied.
    /// </summary>
    void SetRollMapOnline(bool p)
    {
        if (!IsRollMapOnline & p)
        {
            return;
        }
        IsRollMapOnline = p;
    }

    private CheckedRelayCommand commandRollMapRunning;

    public ICommand CommandRollMapRunning
    {
        get
        {
            return commandRollMapRunning ?? (commandRollMapRunning = new CheckedRelayCommand(this, null, p => true, p => SetRollMapRunning(p), p => IsRollMapRunning));
        }
    }

    /// <summary>
    /// Passes straight through to the roll map's running state.
    /// </summary>
    public bool IsRollMapRunning
    {
        get { return rollMap.IsRunning; }
        set
        {
            rollMap.IsRunning = value;
        }
    }

    public void SetRollMapAutoUpdate_Setter(bool value)
    {
        ((CheckedRelayCommand)CommandRollMapRunning).IsChecked = value;
    }

    public void SetRollMapRunning(bool value)
    {
        IsRollMapRunning = value;
    }

    /// <summary>
    /// Acts only on a running timer, and removes the handler so a later start cannot subscribe it
    /// twice.
    /// </summary>
    void StopDispatcherTimer(ref DispatcherTimer dt, EventHandler handler)
    {
        if (dt != null && dt.IsEnabled)
        {
            dt.Stop();
            dt.Tick -= handler;
        }
    }
    /// <summary>
    /// The DispatcherTimer constructor that takes a callback also starts the timer, so a new timer
    /// skips the block below. Restarting removes the handler before adding it, keeping exactly one
    /// subscription.
    /// </summary>
    void StartDispatcherTimer(ref DispatcherTimer dt, EventHandler handler, System.TimeSpan interval)
    {
        if (dt == null)
        {
            dt = new DispatcherTimer(interval, DispatcherPriority.Background, handler, this.Dispatcher);
        }

        if (!dt.IsEnabled)
        {
            dt.Tick -= handler;
            dt.Tick += handler;
            dt.Start();
        }
    }


    private CheckedRelayCommand commandWasteZone;

    /// <summary>
    /// Hides the selection visuals and replaces the selection with a fresh SelectedDefect, which
    /// the processing class and ToggleSomething then see.
    /// </summary>
    public void DeactivateSelectedDefect()
    {
        rollMap.HideSelectedDefectAndEventVisuals();
        m_SelectedDefect = new SelectedDefect();
    }

    /// <summary>
    /// Recomputed from the workflow on every read; false while no roll data exists.
    /// </summary>
    public bool RemoveWasteZoneEnabled
    {
        get
        {
            if (defectsData != null)
            {
                return defectsData.Workflow.HasSelectedUserWasteZones();
            }
            return false;
        }
        set
        {
        }
    }

    public ICommand CommandWasteZone
    {
        get
        {
            // Executable only while CanEdit; its checked state mirrors the roll map's waste zone
            // dragging.
            return commandWasteZone ?? (commandWasteZone = new CheckedRelayCommand(this, null, p => CanEdit, p => SetDraggingUserWasteZoneEnabled(p), p => IsDraggingUserWasteZoneEnabled));
        }
    }

    public bool IsDraggingUserWasteZoneEnabled
    {
        get
        {
            return rollMap.IsDraggingUserWasteZoneEnabled;
        }
        set
        {
            SetDraggingUserWasteZoneEnabled_Setter(value);
            rollMap.IsDraggingUserWasteZoneEnabled = value;
        }
    }

    public void SetDraggingUserWasteZoneEnabled(bool value)
    {
        IsDraggingUserWasteZoneEnabled = value;


    }

    /// <summary>
    /// The tools are mutually exclusive: enabling waste zones unchecks ignore zones and lanes and
    /// drops the selected defect.
    /// </summary>
    protected void SetDraggingUserWasteZoneEnabled_Setter(bool value)
    {
        if (value)
        {
            ((CheckedRelayCommand)CommandIgnoreZone).IsChecked = false;
            ((CheckedTextRelayCommand)CommandLane).IsChecked = false;
            DeactivateSelectedDefect();

        }
    }

    private void btnClose_Click(object sender, RoutedEventArgs e)
    {
        this.MinClose();
    }

    private void buttonFullScale_Click(object sender, RoutedEventArgs e)
    {
        rollMap.ToggleFullScale();
        rollMap.UnFreeze(true);
    }

    private CheckedRelayCommand commandIgnoreZone;

    public ICommand CommandIgnoreZone
    {
        get
        {
            return commandIgnoreZone ?? (commandIgnoreZone = new CheckedRelayCommand(this, null, p => CanEdit, p => SetDraggingUserIgnoreZoneEnabled(p), p => IsDraggingUserIgnoreZoneEnabled));
        }
    }
    public bool IsDraggingUserIgnoreZoneEnabled
    {
        get
        {

            return rollMap.IsDraggingUserIgnoreZoneEnabled;
        }
        set
        {
            rollMap.IsDraggingUserIgnoreZoneEnabled = value;
        }
    }

    /// <summary>
    /// Ignore zones exist only while this tool is on: turning it off clears them all, while turning
    /// it on unchecks the other tools.
    /// </summary>
    public void SetDraggingUserIgnoreZoneEnabled(bool value)
    {
        IsDraggingUserIgnoreZoneEnabled = value;
        if (value)
        {
            ((CheckedRelayCommand)CommandWasteZone).IsChecked = false;
            ((CheckedTextRelayCommand)CommandLane).IsChecked = false;
            DeactivateSelectedDefect();
        }
        else
        {
            if (defectsData != null)
            {
                defectsData.Workflow.ClearAllUserIgnoreZones();
            }
        }
    }

    public bool IsLaneSelectionEnabled
    {
        get
        {
            return rollMap.IsDraggingLaneEnabled;
        }
        set
        {
            rollMap.IsDraggingLaneEnabled = value;
        }
    }

    /// <summary>
    /// Turning lane selection off unselects all lanes; turning it on unchecks the zone tools.
    /// </summary>
    public void SetLaneSelectionEnabled(bool value)
    {
        IsLaneSelectionEnabled = value;

        if (value)
        {
            ((CheckedRelayCommand)CommandWasteZone).IsChecked = false;
            ((CheckedRelayCommand)CommandIgnoreZone).IsChecked = false;
            DeactivateSelectedDefect();
        }
        else
        {
            if (defectsData != null)
            {
                defectsData.Workflow.UnselectAllLanes();
            }
        }
    }

    public bool RemoveIgnoreZoneEnabled
    {
        get
        {
            if (defectsData != null)
            {
                return defectsData.Workflow.HasSelectedUserIgnoreZones();
            }

            return false;
        }
        set
        {
        }
    }

    public bool HasSelectedLane
    {
        get
        {
            if (defectsData != null)
            {
                return defectsData.Workflow.HasSelectedLane();
            }

            return false;
        }
        set
        {
        }
    }

    public bool IsSelectedLaneDisabled
    {
        get
        {
            if (defectsData != null)
            {
                return defectsData.Workflow.IsSelectedLaneDisabled();
            }

            return false;
        }
        set
        {
        }
    }

    /// <summary>
    /// Selected lanes that are disabled get enabled, and enabled ones get disabled.
    /// </summary>
    void ToggleLane(bool IsSelectedLaneDisbled)
    {
        if (IsSelectedLaneDisbled)
        {
            defectsData.Workflow.EnableSelectedLanes();
        }
        else
        {
            defectsData.Workflow.DisableSelectedLanes();
        }
    }

    /// <summary>
    /// Ignore zones take priority: waste zones are removed only when no ignore zone is selected,
    /// and only that removal recalculates the net counters.
    /// </summary>
    private void RemoveWorkflowObject()
    {
        if (RemoveWasteZoneEnabled && !RemoveIgnoreZoneEnabled)
        {
            defectsData.Workflow.RemoveSelectedtUserWasteZones();
            recalculateNetCountersAndSendIffOnline();
        }
        else if (RemoveIgnoreZoneEnabled)
        {
            defectsData.Workflow.RemoveSelectedUserIgnoreZones();
        }
    }

    public bool RemoveWorkflowObjectEnabled
    {
        get
        {
            return RemoveWasteZoneEnabled || RemoveIgnoreZoneEnabled;
        }
    }

    private RelayCommand commandWorkflowObject;

    public ICommand CommandWorkflowObject
    {
        get
        {
            // Executable only when something is selected for removal and editing is allowed.
            return commandWorkflowObject ?? (commandWorkflowObject = new RelayCommand(this, p => RemoveWorkflowObject(), p => RemoveWorkflowObjectEnabled && CanEdit));
        }
    }


    private RelayCommand toggleRollMapObject;

    public RelayCommand ToggleRollMapObject
    {
        get
        {
            return toggleRollMapObject ?? (toggleRollMapObject = new RelayCommand(this, p => ToggleOperation(), p => CanEdit));
        }
    }

    /// <summary>
    /// Searches all defect types in the selected defect's lane, then runs a full collection, waits
    /// for finalizers and collects again on the UI thread.
    /// </summary>
    void SelectNextDefect()
    {
        rollMap.FindAndSelectNextDefect(m_SelectedDefect.LaneError, DefectSearchTypes.AllDefects);
        System.GC.Collect();
        System.GC.WaitForPendingFinalizers();
        System.GC.Collect();
    }

    void SelectPreviousDefect()
    {
        rollMap.FindAndSelectPreviousDefect(m_SelectedDefect.LaneError, DefectSearchTypes.AllDefects);
        System.GC.Collect();
        System.GC.WaitForPendingFinalizers();
        System.GC.Collect();
    }

    /// <summary>
    /// Does nothing for the loaded roll. Otherwise all tools are turned off first, which clears
    /// ignore zones and lane selection in the current data, before the roll is set up.
    /// </summary>
    void LoadOfflineRoll(RollTicket roll)
    {
        if (!roll.IsSameRollAs(CurrentRoll))
        {
            logger.Info("Try to load roll map data from {0}.", roll.DeserializedFrom);
            SetDraggingUserIgnoreZoneEnabled(false);
            SetLaneSelectionEnabled(false);
            SetDraggingUserWasteZoneEnabled(false);
            OfflineSetupRollMap(roll);
            CurrentRoll = roll;
            logger.Info("Successfully loaded roll map");
        }
    }

    /// <summary>
    /// Only Rework mode writes a workflow; every other mode, or no data, counts as a successful
    /// save.
    /// </summary>
    bool SaveWorkflow(RollTicket roll)
    {
        if (ViewerMode == WorkflowEditorMode.Rework && defectsData != null)
        {
            return defectsData.SaveWorkflow(roll);
        }

        return true;
    }

    /// <summary>
    /// Refreshes ActiveLanes and the production info from the job channel and pushes the counters
    /// to the queue; any failure is logged at Info and the earlier values stay.
    /// </summary>
    private void UpdateJobAndProductData()
    {
        ProductionStateId productionState;
        string machineSerialNumber, productionOperator, uniqueRollID, rollID, productionRollID, productionArticleID, productionUniqueRollID;
        int rollNumber, activeLanes;

        try
        {
            wcfJob.GetAllData(out productionState, out machineSerialNumber, out activeLanes, out productionOperator, out rollID, out productionRollID, out uniqueRollID, out productionArticleID, out productionUniqueRollID, out rollNumber, out RepeatCounterTotal, out DefectiveRepeatCounterTotal);
            ActiveLanes = activeLanes;
            m_CurrentProductionInfo.Operator = productionOperator;
            m_CurrentProductionInfo.ArticleID = productionArticleID;
            m_CurrentProductionInfo.RollNumber = rollNumber;
            m_CurrentProductionInfo.MachineSerialNumber = machineSerialNumber;
            m_CurrentProductionInfo.ProductionState = productionState;
            m_CurrentProductionInfo.UniqueRollID = uniqueRollID;
            m_CurrentProductionInfo.RollID = rollID;

            localPressQueues.UpdateCurrentProductionRoll(m_CurrentProductionInfo.UniqueRollID, m_CurrentProductionInfo.RollID, RepeatCounterTotal, DefectiveRepeatCounterTotal);
        }
        catch (Exception ex)
        {
            logger.Info(ex, "Could not read all data from wcf job channel: UpdateJobAndProductData");
        }
    }
    /// <summary>
    /// The roll ID is refreshed only when the job still reports the same unique roll, so the info
    /// of another roll is not mixed in.
    /// </summary>
    private void UpdateCurrentProductionInfo()
    {
        ProductionStateId productionState;
        string machineSerialNumber;
        int rollNumber;
        string productionUniqueRollID, productionRollID, productionOperator, productionArticleID;

        int activeLanes;
        string rollID, uniqueRollID;

        try
        {
            wcfJob.GetAllData(out productionState, out machineSerialNumber, out activeLanes, out productionOperator, out rollID, out productionRollID, out uniqueRollID, out productionArticleID, out productionUniqueRollID, out rollNumber, out RepeatCounterTotal, out DefectiveRepeatCounterTotal);

            if (uniqueRollID == m_CurrentProductionInfo.UniqueRollID)
            {
                m_CurrentProductionInfo.RollID = rollID;
                UpdateGUIRollInfo(uniqueRollID);
            }
        }
        catch (Exception ex)
        {
            logger.Info(ex, "Could not read all data from wcf job channel: UpdateCurrentProductionInfo");
        }
    }
    /// <summary>
    /// Does nothing while wcfJob is null; only CreateDefectsDataInstanceAsClient creates it. With a
    /// roll in production and none loaded it goes online; with pending rolls and none loaded it
    /// calls SwitchOnlineToPending.
    /// </summary>
    private async Task UpdateCurrentTubeScanJobAndProductData()
    {
        try
        {
            if (wcfJob != null)
            {
                ProductionStateId productionState;
                int rollNumber, activeLanes;
                string serialNumber, productionOperator, uniqueRollID, rollID, productionRollID, productionArticleID, productionUniqueRollID;

                wcfJob.GetAllData(out productionState, out serialNumber, out activeLanes, out productionOperator, out rollID, out productionRollID, out uniqueRollID, out productionArticleID, out productionUniqueRollID, out rollNumber, out RepeatCounterTotal, out DefectiveRepeatCounterTotal);

                m_CurrentProductionInfo.Operator = productionOperator;
                m_CurrentProductionInfo.ArticleID = productionArticleID;
                m_CurrentProductionInfo.RollNumber = rollNumber;
                m_CurrentProductionInfo.MachineSerialNumber = serialNumber;
                m_CurrentProductionInfo.ProductionState = productionState;
                m_CurrentProductionInfo.UniqueRollID = uniqueRollID;
                m_CurrentProductionInfo.RollID = rollID;

                UpdateGUIRollInfo(uniqueRollID);
                localPressQueues.UpdateCurrentProductionRoll(m_CurrentProductionInfo.UniqueRollID, m_CurrentProductionInfo.RollID, RepeatCounterTotal, DefectiveRepeatCounterTotal);

                if (productionState == ProductionStateId.InProduction && CurrentRoll.IsEmpty)
                {
                    SwitchOfflineToOnline();
                }
                else if (localPressQueues.Pending.Count > 0 && CurrentRoll.IsEmpty)
                {
                    await SwitchOnlineToPending();
                }
            }
        }
        catch (Exception ex)
        {
            logger.Info(ex, "Could not read all data from wcf job channel: UpdateCurrentTubeScanJobAndProductData");
        }
    }

    /// <summary>
    /// Refreshes the roll ID label only when online, visible and the job's roll is the loaded one.
    /// </summary>
    void UpdateGUIRollInfo(string uniqueRollID)
    {
        if (IsRollMapOnline && IsVisible && CurrentRoll.RollUniqueID == uniqueRollID)
        {
            InfoTextCurrentRollID.GetBindingExpression(Label.ContentProperty).UpdateTarget();
        }
    }

    /// <summary>
    /// A null or different nextRoll is replaced by CurrentRoll. The next roll's workflow is saved
    /// when its folder exists, and the current one's as well only when its folder differs from
    /// that. With null, the roll is saved once. The roll map is then reset and the data cleared,
    /// and the tools are unselected in every case.
    /// </summary>
    private void SaveAndClearWorkflowAndRollData(RollTicket nextRoll)
    {
        if (defectsData != null && CurrentRoll != null && !CurrentRoll.IsEmpty)
        {
            if (nextRoll == null || !nextRoll.IsSameRollAs(CurrentRoll))
            {
                nextRoll = CurrentRoll;
            }
            bool operationResult = true;

            if (nextRoll != null && Directory.Exists(nextRoll.AbsoluteDirectory) && CurrentRoll.IsSameRollAs(nextRoll))
            {
                operationResult &= SaveWorkflow(nextRoll);
            }
            if (Directory.Exists(CurrentRoll.AbsoluteDirectory) && (CurrentRoll.AbsoluteDirectory != nextRoll.AbsoluteDirectory))
            {
                operationResult &= SaveWorkflow(CurrentRoll);
            }
            rollMap.Position = 0;
            rollMap.Maximum = 0;
            defectsData.Clear();
            if (!operationResult)
            {
                new TubeWpfControls.Utilities.InteractionWindow(string.Format("Error saving workflow data of roll {0}", nextRoll)).Show();
            }
        }
        UnselectTools();
    }

    /// <summary>
    /// Maps the requested state to enable, disable or toggle of the selected lanes; any other value
    /// does nothing.
    /// </summary>
    private void ToggleLaneToState(DefectWorkflowData.ToggleBool state)
    {
        switch (state)
        {
            default:
                return;
            case DefectWorkflowData.ToggleBool.On:
                defectsData.Workflow.EnableSelectedLanes();
                logger.Info("Toggle: enabled selected Lane");
                return;
            case DefectWorkflowData.ToggleBool.Off:
                defectsData.Workflow.DisableSelectedLanes();
                logger.Info("Toggle: disable selected lane");
                return;
            case DefectWorkflowData.ToggleBool.Toggle:
                defectsData.Workflow.ToggleSelectedLanes();
                logger.Info("Toggle: toggle selected lane");
                return;
        }
    }

    /// <summary>
    /// Only a change that was actually made triggers recalculating and sending the net counters.
    /// </summary>
    bool ToggleOperation()
    {
        if (CanEdit == false)
        {
            return false;
        }

        bool toggledSomething = ToggleSomething();
        if (toggledSomething)
        {
            recalculateNetCountersAndSendIffOnline();
        }

        return toggledSomething;
    }
    /// <summary>
    /// Priority order: lane tool, then ignore zone tool, then a selected defect at a position of 0
    /// or more.
    /// </summary>
    bool ToggleSomething()
    {
        if (IsLaneSelectionEnabled)
        {
            ToggleLaneToState(DefectWorkflowData.ToggleBool.Toggle);
            return true;
        }
        else if (IsDraggingUserIgnoreZoneEnabled)
        {
            return defectsData.Workflow.ToggleDefectsInIgnoreZone();
        }
        else if (m_SelectedDefect.DefectPosition >= 0)
        {
            return defectsData.ToggleDefect(m_SelectedDefect, rollMap.ActiveLanes, null);
        }
        return false;
    }

    /// <summary>
    /// Refused while a tick is running. With a local press but no online roll, the job is polled
    /// synchronously first, which may switch modes, before the window opens with the current roll.
    /// </summary>
    private void Button_RollManagement_Click(object sender, RoutedEventArgs e)
    {
        if (TimerExecuting)
        {
            nqMessageBox.Show(JalbeNix.QLink.Resources.Translations.WAITING_FOR_ROLL_LIST, nqMessageBox.nqMessageBoxButtons.OK);
            return;
        }

        if (m_ConnectionMode == QLinkConnectionMode.Online && !IsRollMapOnline)
        {
            AsyncHelpers.RunSync(() => UpdateCurrentTubeScanJobAndProductData());
        }

        if (rollManagementWindow != null)
        {
            rollManagementWindow.EnableUserInteraction(CurrentRoll);
        }
    }

    private void Button_Jump_Previous_Command(object sender, ExecutedRoutedEventArgs e)
    {
        SelectPreviousDefect();
    }

    private void Button_Jump_Next_Command(object sender, ExecutedRoutedEventArgs e)
    {
        SelectNextDefect();
    }
    private void Button_Command_Defect_Toggle(object sender, ExecutedRoutedEventArgs e)
    {
        ToggleOperation();
    }

    private void Button_Defect_Toggle_Click(object sender, RoutedEventArgs e)
    {
        ToggleOperation();
    }

    private void btnRollMapZoomIn_Click(object sender, RoutedEventArgs e)
    {
        this.RollMap.ZoomIn();
    }

    private void btnRollMapZoom100_Click(object sender, RoutedEventArgs e)
    {
        // Also used by ArrangeOverride for the one-shot startup zoom; after zooming it moves the
        // view to the roll's maximum.
        this.RollMap.Zoom100();
        this.RollMap.NavigateViewToMaximum();
    }

    private void btnRollMapZoomOut_Click(object sender, RoutedEventArgs e)
    {
        this.RollMap.ZoomOut();
    }

    private CheckedTextRelayCommand commandLane;

    public ICommand CommandLane
    {
        get
        {
            // Executing enables or disables the selected lanes depending on
            // IsSelectedLaneDisabled; checking or unchecking it turns the lane selection tool on
            // or off.
            return commandLane ?? (commandLane = new CheckedTextRelayCommand(this, p => ToggleLane(IsSelectedLaneDisabled), p => HasSelectedLane, p => IsSelectedLaneDisabled && CanEdit,
                                                                    "<X>", "Off", "On", p => SetLaneSelectionEnabled(p), p => IsLaneSelectionEnabled));
        }
    }
    #endregion

    #region DebugHelpers

    private void Debug_CheckedChanged(object sender, RoutedEventArgs e)
    {
        
    }

    /// <summary>
    /// An indeterminate checkbox counts as false.
    /// </summary>
    private bool DebugModeEnabled
    {
        get
        {
            if (Debug.IsChecked.HasValue)
            {
                return Debug.IsChecked.Value;
            }
            return false;
        }
    }


	#endregion
    }
}
