/*
 * Starts the application. Main registers the command-line switches and picks the UI language from
 * the system settings file. It can relaunch itself elevated to rebuild the performance counters,
 * and it warms up the JIT and the PDF libraries before any window opens. It then creates the
 * working directories, enforces a single instance, applies compatibility updates, builds the
 * services and their settings, and runs the main form. A shutdown cookie file links StartUp and
 * ShutDown: StartUp creates it and ShutDown deletes it, so a run that never reaches ShutDown
 * leaves it behind and the next start warns.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using AuxiliaryFunctions;
using AuxiliaryFunctions.CommandLineParser;
using AuxiliaryFunctions.Xml;
using Brilato.Core;
using Brilato.Core.Services;
using Brilato.Core.Services.Lanes;
using Brilato.Core.Services.QLinkConnect;
using Brilato.Core.Services.SerialNumbers;
using Brilato.Core.SystemSettings;
using Brilato.Core.SystemSettings.QLink;
using Brilato.Licensing;
using Brilato.Pdf;
using JalbeNix.CameraLogic;
using JalbeNix.PdfReport.Service;
using JalbeNix.PdfReport.Settings;
using JalbeNix.PdfValidation.HorizontalDistortion;
using JalbeNix.PdfValidation.Validation;
using JalbeNix.RollCounter;
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using JalbeNix.TelnetCommandServer;
using JalbeNix.Vision.Services;
using TubeContracts.Enums;
using TubeLog;
using TubeRecorder;
using TubeSystem;
using TubeSystem.Workflow;
using TubeSystem.Workflow.Archiving;
using TubeUpdate;
using TubeWpfControls.MVVM;
using Ghostscript.NET.Processor;
using System.Linq;

[assembly: InternalsVisibleTo("TubeScan.Tests")]

namespace TubeScan
{
  static class Program
  {
    /// <summary>
    /// Assigned in PreCompileAssemblies only to load the Ghostscript assembly early, and disposed
    /// there straight away.
    /// </summary>
    public static GhostscriptProcessor _processor;
    /// <summary>
    /// Assigned in PreCompileAssemblies, where an empty document is saved once to warm up the PDF
    /// code.
    /// </summary>
    public static PdfDocument _pdfdocument;
    /// <summary>
    /// It is created with the other static fields and never read here, so only its construction has
    /// an effect.
    /// </summary>
    static nqAssemblyResolver assemblyResolver = new nqAssemblyResolver();
    static NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();
    /// <summary>
    /// Logged, and shown unless a debugger is attached, when StartUp finds a cookie left from an
    /// earlier run.
    /// </summary>
    const string messageTubeScanDoesNotProperlyExit = "TubeScan did not close or was not closed properly last time.\r\n" +
                                                     "Please ensure that TubeScan's exit button is used to shut down the system in future.";

    [STAThread]
    static void Main(string[] args)
    {
      // Log archiving and the XML type mappings run first, before anything that logs or reads
      // settings files.
      NLogArchiver.Archive();
      StandardXMLTypeMapping.InitializeTypeMappings();
      logger.Info("System TeamViewer ID: {0}", GetTeamViewerId());

      // The pattern-style names such as CommandPort:(\d+) must later be looked up with exactly the
      // same string, as StartUp does.
      AuxiliaryFunctions.CommandLineParser.Arguments.Instance.
        AddArgument("configpath", 1).AddArgument("ReadBasePathFromRegistry").AddArgument("path", 1).AddArgument("createsim").
        AddArgument("usesim", 3).AddArgument("simser", 1).AddArgument("TcGuiSimulation").
        AddArgument("TcLedSimulationLeft").AddArgument("TcLedSimulationRight").
        AddArgument("ForceUseRealTraversingCameraDuringSimulation").AddArgument("captureonly").AddArgument(@"(l|L):(.+)").
        AddArgument(@"(ls|LS|Ls|lS):(.+)").AddArgument("QLinkRewinder").AddArgument("SaveZoneEditingDebugImageFiles").AddArgument(@"CommandPort:(\d+)").
        AddArgument("ExtensionDir", 1).AddArgument("FixPerformanceCounters").AddArgument("SnapShotRecordingEnabled").AddArgument("Vision").AddArgument("NoAutoHide").AddArgument("Topmost").AddArgument("NoDistortion").EvaluateArguments(args);

      // The language is set before any message box can appear, so even startup errors show in the
      // configured language.
      TubeScanLanguages.InitLanguage(GetLanguage());
      // When this process lacks admin rights, it starts a copy of itself elevated with the same
      // arguments and waits for it. That copy repairs the counters and returns, while this process
      // goes on with normal startup.
      if (Arguments.Instance["FixPerformanceCounters"].IsSet)
      {
        if (IsElevated == false)
        {
          // A nonzero code, for example from a declined elevation prompt, is only logged and
          // startup continues.
          int exitCode = Processes.RunAndWait(Assembly.GetEntryAssembly().Location, args, runAsAdmin: true);
          if (exitCode != 0)
            logger.Warn("Elevation to admin returned exit code {0}",exitCode);
        }
        else
        {
          FixPerformanceCounters();
          return;
        }
      }

      // Runs before the try block because it catches and reports its own errors, and because it
      // also installs the global exception handlers.
      PreCompileAssemblies();

      try
      {
        Application.EnableVisualStyles();
        Application.SetCompatibleTextRenderingDefault(false);
        CreateDirectories();
        // Called after CreateDirectories, so the folders exist even when a second instance is
        // turned away here.
        nqSingleInstance.EnsureSingleInstance();
        logger.Info("TubeScan started.");
        logger.Info("Current local time: {0}.", DateTime.Now.ToString("HH:mm:ss"));
        logger.Info("Current UTC time: {0}.", DateTime.UtcNow.ToString("HH:mm:ss"));
        logger.Info("TubeScan Version: " + nqTubeScanVersion.TubeScanVersion);
        // An Exit result ends Main before any service is built. The cookie is not touched in that
        // case.
        switch (CompatibilityUpdate.Check(nqDirectory.pathRenlatixConfig, nqDirectory.noJob_subdir))
        {
          case UpdateIntention.Update:
            CompatibilityUpdate.ApplyUpdates();
            break;
          case UpdateIntention.Exit:
            return;
          case UpdateIntention.NoUpdate:
          default:
            break;
        }
        // Services must exist before StartUp, which may start the command server that
        // InitializeServices registered.
        InitializeServices();
        string stringSystemShutdownCookie = StartUp();

        TubeScanMain tubeScan = new TubeScanMain();
        // Blocks until the main form closes. Only then does ShutDown delete the cookie.
        Application.Run(tubeScan);

        ShutDown(stringSystemShutdownCookie, tubeScan);
      }
      catch (Exception ex)
      {
        // An exception from the steps above skips ShutDown, so the cookie file stays and the next
        // start reports an improper exit.
        logger.Error(ex, "TubeScan terminated by an error.");
        nqLogMessageBox.ShowException(ex, "TubeScan terminated by an error.");
      }
    }

    /// <summary>
    /// Returns the first nonzero ID found in a remote-support tool's log under the roaming
    /// application data folder. It returns "unknown" when the file is missing, no line matches, or
    /// reading fails.
    /// </summary>
    private static String GetTeamViewerId()
    {
      String teamViewerLog = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "TeamViewer", "TeamViewer12_Logfile.log");
      Regex idParser = new Regex(@"CMainWindow::ShouldShowDynamicPassword.*id=(\d+)");

      if (File.Exists(teamViewerLog))
      {
        try
        {
          using (var streamReader = new StreamReader(teamViewerLog))
          {
            String line;
            while ((line = streamReader.ReadLine()) != null)
            {
              Match match = idParser.Match(line);
              // A matched id of "0" is skipped, so the search goes on to a later line with a real
              // ID.
              if (match.Success && match.Groups[1].Value != "0")
              {
                return match.Groups[1].Value;
              }
            }
          }
        }
        catch
        {
        }
      }
      return "unknown";
    }

    private static Language GetLanguage()
    {
      try
      {
        // Reads the first value of the CurrentLanguage element's value attribute. An empty result
        // makes the [0] index throw, which falls through to German.
        String rawValue = new EntryReader(Path.Combine(nqDirectory.pathRenlatixConfig, nqFile.DefinitionSystemSettingsFileName)).Read("/SystemSettings/CurrentLanguage/@value").ToArray()[0];
        int asInt;
        // A numeric value is cast straight to the enum: "1" becomes (Language)1 even if no member
        // has that number. Any other text must parse as a member name.
        if (Int32.TryParse(rawValue, out asInt))
        {
          return (Language)asInt;
        }
        return (Language)Enum.Parse(typeof(Language), rawValue);
      }
      catch
      {
      }
      // Used when the settings file is missing or unreadable, or when the value neither parses as
      // a number nor names a member.
      return Language.German;
    }

    /// <summary>
    /// Runs lodctr /R for both the 64-bit and the 32-bit system folders, which rebuilds the Windows
    /// performance counter settings. A nonzero exit code is only logged.
    /// </summary>
    private static void FixPerformanceCounters()
    {
      int exitCode = Processes.RunAndWait(@"c:\Windows\System32\lodctr.exe", new[] { "/R" }, runAsAdmin: true);
      if (exitCode != 0)
        logger.Warn("system32/lodctr returned exit code {0}",exitCode);
      exitCode = Processes.RunAndWait(@"c:\Windows\sysWOW64\lodctr.exe", new[] { "/R" }, runAsAdmin: true);
      if (exitCode != 0)
        logger.Warn("sysWow64/lodctr returned exit code {0}", exitCode);
    }

    /// <summary>
    /// True only when the current Windows identity is in the built-in Administrators role.
    /// </summary>
    public static Boolean IsElevated
    {
      get
      {
        WindowsIdentity identity = WindowsIdentity.GetCurrent();
        if (identity != null)
        {
          WindowsPrincipal pricipal = new WindowsPrincipal(identity);
          return pricipal.IsInRole(WindowsBuiltInRole.Administrator);
        }
        return false;
      }
    }

#pragma warning disable 618
    [HandleProcessCorruptedStateExceptions]
#pragma warning restore 618
    static void PreCompileAssemblies()
    {
      try
      {
        // Compiles referenced methods ahead of time so first calls later do not pay the JIT cost.
        JitAssemblyReferences();

        // Creating and disposing a processor forces the Ghostscript wrapper assembly to load now
        // rather than on the first PDF conversion.
        _processor = new GhostscriptProcessor((byte[])null);
        Assembly.Load(_processor.GetType().Assembly.GetName());
        _processor.Dispose();

        using (var stream = new MemoryStream())
        {
          // Saving one empty document to a throwaway stream exercises the PDF library's save path
          // once during startup.
          _pdfdocument = new PdfDocument();
          _pdfdocument.SaveToStream(stream);
        }

        // The handlers are attached here, after the warm-up steps, and before the first form is
        // created.
        AppDomain.CurrentDomain.UnhandledException += AppDomain_UnhandledException;
        Application.ThreadException += Application_ThreadException;
        // With CatchException, exceptions on the UI thread go to Application_ThreadException
        // instead of ending the message loop.
        Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
      }
      catch (Exception ex)
      { logger.Error(ex, "Program.Program"); nqLogMessageBox.ShowException(ex, "Program.Program"); }
    }

    static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
    {
      // Only logs; the UI keeps running after the failed event.
      logger.Warn(e.Exception, "Unhandled Windows Forms Exception in UI Thread occured. Catched it in Application.ThreadException handler. Continue working...");
    }

    static void AppDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
    {
      // ExceptionObject may be any object, not only an Exception, so both cases are handled.
      Exception ex = e.ExceptionObject as Exception;
      if (ex != null)
      {
        logger.Error(ex, "AppDomain.UnhandledException");
        nqLogMessageBox.ShowException(ex, "AppDomain.UnhandledException");
      }
      else
      {
        logger.Error("AppDomain.UnhandledException - ExceptionObject is not an Exception!");
        nqMessageBox.Show("AppDomain.UnhandledException is catched!" +
                                    "\r\n\r\n" +
                                    "ExceptionObject can't be shown because it is not an exception type." +
                                    "\r\n\r\n" +
                                    "No call stack to visualize!" +
                                    "\r\n\r\n" +
                                    "Please consult a service for further explanation.",
                                    nqMessageBox.nqMessageBoxButtons.Ok, true);
      }
    }

    /// <summary>
    /// Goes through the entry assembly's direct references only, not references of references.
    /// Assemblies from the global assembly cache are skipped.
    /// </summary>
    static void JitAssemblyReferences()
    {
      const BindingFlags fullMemberAccess = BindingFlags.Public | BindingFlags.NonPublic |
                                            BindingFlags.Static | BindingFlags.Instance |
                                            BindingFlags.DeclaredOnly;
      AssemblyName[] assemblies = Assembly.GetEntryAssembly().GetReferencedAssemblies();
      foreach (AssemblyName assemblyName in assemblies)
      {
        Assembly assembly = Assembly.Load(assemblyName);
        if (assembly.GlobalAssemblyCache)
        {
          continue;
        }

        // GetTypes can throw when a type fails to load. That exception reaches
        // PreCompileAssemblies, which logs it and shows it.
        foreach (Type type in assembly.GetTypes())
        {
          // Interfaces and open generic types have no concrete code to compile, so they are
          // skipped.
          if (type.IsInterface || type.IsGenericTypeDefinition)
          {
            continue;
          }
          // Types that have a parameterless static constructor are skipped whole, so none of their
          // methods are prepared here.
          ConstructorInfo staticCtor = type.GetConstructor(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
          if (staticCtor != null)
          {
            continue;
          }
          // DeclaredOnly limits the list to methods each type declares itself, so inherited
          // methods are prepared once, in their declaring type.
          foreach (MethodInfo method in type.GetMethods(fullMemberAccess))
          {
            if (method.IsAbstract || method.IsGenericMethodDefinition || method.ContainsGenericParameters)
            {
              continue;
            }
            // Methods marked with DllImport have no managed body to compile, so they are left out.
            Object[] attributes = method.GetCustomAttributes(typeof(DllImportAttribute), false);
            if (attributes == null || attributes.Length == 0)
            {
              RuntimeHelpers.PrepareMethod(method.MethodHandle);
            }
          }
        }
      }
    }

    /// <summary>
    /// Each service is built only for what its constructor does; this method keeps no references to
    /// them.
    /// </summary>
    static void InitializeServices()
    {
      /*
       * init services as early as possible to make them available to others during init (e.g. Camera and Lightlevels)
       */
      new CameraService();
      new SerialNumberService();
      new LicenseService();
      new AsyncEventQueueService();
      new QLinkConnectService();
      new UserIOConversion();
      new StorageService();
      new DistortionService();
      new RollTicketSourceInfoService();
      new DistortionUIService();
      new ReferenceValidationService();
      new SettingsService();
      new TicketArchiver();
      new WasteRemovalDetection();
      new StatusMessageService();
      new MeasuredLanesService();
      new CameraInfoService();
      new RollCounterService();
      new MVVMService();
      new PdfReportService();
      new DefectFileService();
      // Registered now (the PDF validation looks for it); it listens only with /CommandPort:<n>.
      new CommandServer();
      // Services of the program's own work that nothing else starts.
      new JobService();
      // Constructed before the first Initialize call below, together with all other services.
      new QLinkProductionService();
      new Brilato.Core.Inspection.ZoneMapService();
      new ReferenceImageProvider();
      new GlowManagerService();
      new EnhancedZoneInspectionService();
      new ApplicationService();
      new InspectionService();

      // The first call initializes the settings service RegisterSettings needs; Initialize is
      // called once more after it. A failure on the second call is only logged and startup
      // continues.
      ServiceExtensions.Services.Initialize();
      RegisterSettings();
      {
        if (ServiceExtensions.Services.Initialize() == false)
        {
          logger.Error("Couldn't initialize Registry");
        }
      }
      // The signal queues and outputs need the placement settings registered above.
      JalbeNix.Signaling.Interface.Initializer.RegisterServices();
    }

    /// <summary>
    /// The casts call Register through the ISettings interface. The order of calls matters:
    /// PlacementSettings must be registered before the signaling services are set up at the end of
    /// InitializeServices.
    /// </summary>
    private static void RegisterSettings()
    {
      ((ISettings)new nqSystemSettingsDefectViewEnhancement()).Register();
      ((ISettings)new DistortionOffsetSettings()).Register();
      ((ISettings)new WasteRemovalDetectionSettings()).Register();
      ((ISettings)new IOControlSettings()).Register();
      ((ISettings)new AveragingSettings()).Register();
      ((ISettings)new RollMapSettings()).Register();
      ((ISettings)new PdfComparisonConfiguration()).Register();
      ((ISettings)new PdfReportSettings()).Register();
      ((ISettings)new PlacementSettings()).Register();
      ((ISettings)new ZoomConfig()).Register();
      ((ISettings)new LaneZoomToolConfiguration()).Register();
      ((ISettings)new RegistrationZoneZoomToolConfiguration()).Register();
      ((ISettings)new HardwareSettings()).Register();
      ((ISettings)new RollSettings()).Register();
      ((ISettings)new RollCounterSettings()).Register();
      ((ISettings)new nqSystemSettingDistanceMonitoring()).Register();
      ((ISettings)new QLinkConfiguration()).Register();
      ((ISettings)new InspectionSettings()).Register();
      ((ISettings)CameraSettings.Instance).Register();
      ((ISettings)new FlashOffDetectionSettings()).Register();
      ((ISettings)new UserIOSettings()).Register();
      // The settings the windows and the inspection look up that nothing else registers.
      foreach (ISettings settings in new ISettings[]
      {
        new ScanModeInspectionSettings(), new ImageAcquisitionSettings(), new RegistrationSettings(), new StripeCameraSettings(),
        new IDSCameraSettings(), new ZoneSettings(), new UISettings(), new CylindersSettings(), new SharpenVisualSettings(),
        new ZoneProcessingSettings(), new AutoMatrixDetectionSettings(), new QLinkNetCounterConfiguration(), GD.SystemSettings.WasteConfiguration,
        new AutoMatrixMagicWandToolSettings(), new ClearLabelInspectionSettings(), new TextInspectionSettings(),
        new TextureInspectionSettings(), new HRDefectInspectionSettings(), new HRDefectInspectionMatrixSettings(),
        new HRDefectInspectionSecondarySettings(), new HRDefectInspectionClearLabelSettings(), new LRDefectInspectionSettings(),
        new HRColorInspectionSettings(), new LRColorInspectionSettings(), new HRLightInspectionSettings(), new LRLightInspectionSettings(),
        new EagleViewCameraImageSettings(), new EagleViewStepperMotorSettings(), new EagleViewSyncLedsSettings(),
        new EagleViewUserInterfaceSettings(), new EagleViewViewWindowSettings(), new SnapshotRecordingSettings(),
        new Brilato.Core.InspectionConfig.nqIlluminationSetting(SettingsType.IlluminationSettings), new Brilato.Core.InspectionConfig.nqIlluminationSetting(SettingsType.EVIlluminationSettings),
        new Brilato.Core.InspectionConfig.StrobeIlluminationSettings(), new Brilato.Core.DistanceMonitoring.MeasurementSettings(),
        new BrakingCurveSettings(), new DefectQueueSettings(), new ExtensionSettings(), new HotFolderExtensionSettings(), new WebViewingSettings()
      })
      {
        // Every entry is registered the same way. Two entries are existing instances read from
        // GD.SystemSettings rather than new objects.
        settings.Register();
      }
      // The speed logger is registered like the other settings and then initialized.
      MachineSpeedLogger machineSpeedLogger = new MachineSpeedLogger();
      ((ISettings)machineSpeedLogger).Register();
      // Initialize is called only after Register.
      machineSpeedLogger.Initialize();
      // The rewinder's settings (roll management), the instance GD holds.
      ((ISettings)GD.SystemSettings.QLinkRewinderConfiguration).Register();
    }

    /// <summary>
    /// The config folders come first. The old NO_JOB folder is then moved to its new place before
    /// that place is created, because Directory.Move fails when the target already exists.
    /// </summary>
    static void CreateDirectories()
    {
      Directory.CreateDirectory(nqDirectory.pathRenlatixConfig);
      Directory.CreateDirectory(nqDirectory.pathConfigArchive);

      var obsoleteNoJobDir = Path.Combine(Path.GetDirectoryName(nqDirectory.pathNoJobInJobs), "NO_JOB");
      if (Directory.Exists(obsoleteNoJobDir))
      {
        try
        {
          Directory.Move(obsoleteNoJobDir, nqDirectory.pathNoJobInJobs);
        }
        catch(Exception ex)
        {
          // If the move fails, it is logged and the folder stays where it is. The CreateDirectory
          // call below still ensures the new location exists.
          logger.Warn(ex, "Couldn't remove obsolete NO_JOB directory");
        }
      }

      Directory.CreateDirectory(nqDirectory.pathNoJobInJobs);
      Directory.CreateDirectory(nqDirectory.pathReports);
      Directory.CreateDirectory(nqDirectory.pathLog);
      Directory.CreateDirectory(nqDirectory.pathDebug);
      Directory.CreateDirectory(nqDirectory.PathDebugDefectAreas);
      Directory.CreateDirectory(nqDirectory.pathSnapshot);
      Directory.CreateDirectory(nqDirectory.pathOutputSim);
      // The temp folder is emptied on every start, not only created.
      ClearBeforeCreate(nqDirectory.PathTemp);
    }

    /// <summary>
    /// Deletes the folder recursively and creates it again. If either step fails, the error is
    /// logged and the folder may keep its old content or be missing.
    /// </summary>
    static void ClearBeforeCreate(string path)
    {
      try
      {
        if (Directory.Exists(path))
        {
          Directory.Delete(path, true);
        }
        Directory.CreateDirectory(path);
      }
      catch(Exception ex)
      {
        logger.Warn(ex, "Could not delete directory {0}, containing files/folders are probably obsolete.", path);
      }
    }

    static string StartUp()
    {
      // A driver/DLL version mismatch is only logged; startup continues.
      if (nqTubeScanVersion.HasVersionMismatch)
      {
        string warningText = "Version mismatch is detected between one or more" +
                                      "\r\n\r\n" +
                                      string.Format("loaded driver version(s) '{0}'", nqTubeScanVersion.VersionMismatchCameraDrivers) +
                                      "\r\n" +
                                      string.Format("and IDS DLL version '{0}'", nqTubeScanVersion.IdsDllVersionString) +
                                      "\r\n\r\n" +
                                      " Please contact support.";
        logger.Warn(warningText);
      }

      TubeScanMain.StopHangingWorkflowEditor();

      string stringSystemShutdownCookie = Path.Combine(nqDirectory.pathRenlatixConfig, nqFile.SystemShutdownCookie);
      // If the cookie already exists, the earlier run never reached ShutDown. The file is then
      // kept as it is, so ShutDown can still delete it this time.
      if (File.Exists(stringSystemShutdownCookie))
      {
        logger.Warn(messageTubeScanDoesNotProperlyExit);
        if (Debugger.IsAttached == false)
          nqMessageBox.Show(messageTubeScanDoesNotProperlyExit, nqMessageBox.nqMessageBoxButtons.Ok, true);
      }
      else
      {
        logger.Info("TubeScan closed properly last time.");
        File.Create(stringSystemShutdownCookie).Close();
      }

      // The regex allows only digits, so the captured value holds a decimal port number. The
      // server listens on all local addresses.
      if (Arguments.Instance[@"CommandPort:(\d+)"].IsSet)
      {
        CommandServer.Start(IPAddress.Any, int.Parse(Arguments.Instance[@"CommandPort:(\d+)"].Values[0]));
      }

      // Main passes this path to ShutDown once the main form has closed.
      return stringSystemShutdownCookie;
    }

    static void ShutDown(string systemShutdownCookieFullPath, TubeScanMain tubeScan)
    {
      // Deleting the cookie marks this run as closed properly. If the file is already gone, only a
      // warning is logged.
      if (File.Exists(systemShutdownCookieFullPath))
      {
        File.Delete(systemShutdownCookieFullPath);
        logger.Info("TubeScan closes properly this time.");
      }
      else
      {
        logger.Warn("TubeScan closes properly this time, but the system shutdown cookie does not exist.");
      }

      if (!tubeScan.PowerLineDown)
        logger.Info("TubeScan exits normally.");
      else
        logger.Warn("TubeScan exits by power line down.");

      // The workflow application is stopped before any Windows shutdown is started.
      TubeScanMain.ShutdownWorkflowApplication();

      // Either the user's request or a power-line-down state ends the Windows session, using the
      // shutdown command's arguments from the system settings.
      if (tubeScan.ShouldShutdownSystem || tubeScan.PowerLineDown)
      {
        logger.Info("TubeScan will now shutdown current windows session.");
        System.Diagnostics.Process.Start("shutdown", GD.SystemSettings.ShutDownCommandString);
      }
    }
  }
}
