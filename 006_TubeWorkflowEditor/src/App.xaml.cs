/*
 * Starts the editor: archives old logs, logs the clock and version, parses the command line,
 * starts the services and loads the settings, then builds and connects the windows.
 * InitializeServices must run before anything reads m_settings, because RegisterSettings is what
 * assigns it. A message-only window is always shown. When ShowTabIfHidden is set, a small tab
 * window is created and linked to the main window and the message window, so that one of the two
 * stays reachable. Any exception during startup goes to the exception handler and is logged, and
 * no main window is shown after it.
 */
using AuxiliaryFunctions.CommandLineParser;
using Brilato.Core;
using static Brilato.Core.GD;
using Brilato.Core.Services;
using Brilato.Core.Services.SerialNumbers;
using Brilato.Core.SystemSettings;
using Brilato.Core.SystemSettings.QLink;
using Brilato.Licensing;
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using JalbeNix.Vision.Services;
using NLog;
using TubeLog;
using System;
using System.Drawing;
using System.Windows;
using AuxiliaryFunctions;
using TubeContracts.Configuration;
using TubeSystem;
using TubeSystem.Workflow;
using Screen = System.Windows.Forms.Screen;
using Window = System.Windows.Window;

namespace TubeWorkflowEditor
{
    public partial class App
    {
        /// <summary>
        /// Shared by every App instance and created when the type is first used.
        /// </summary>
        private static Logger log = LogManager.GetCurrentClassLogger();

        private static nqAssemblyResolver s_assemblyResolver = new nqAssemblyResolver();

        /// <summary>
        /// Holds the editor configuration. It stays null until RegisterSettings runs.
        /// </summary>
        private IQLinkEditorConfiguration m_settings;

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            try
            {
                NLogArchiver.Archive();

                Dispatcher.Thread.Name = "QLinkEditor main thread";
                log.Info("QLinkEditor started.");
                log.Info("Current local time: {0}.", DateTime.Now.ToString("HH:mm:ss"));
                log.Info("Current UTC time: {0}.", DateTime.UtcNow.ToString("HH:mm:ss"));

                log.Info("TubeScan Version: " + nqTubeScanVersion.TubeScanVersion);

                Brilato.Core.StandardXMLTypeMapping.InitializeTypeMappings();

                // All accepted switches are declared before EvaluateArguments parses e.Args. Later
                // lookups such as Arguments.Instance["StartInvisible"] depend on this
                // registration.
                Arguments.Instance.AddArgument("configpath", 1).AddArgument("StartInvisible").AddArgument("StartFullScreen")
                    .AddArgument("(l|L):(.+)").AddArgument("(ls|LS|Ls|lS):(.+)").AddArgument("simser", 1).AddArgument("usesim")
                    .AddArgument("Topmost")
                    .EvaluateArguments(e.Args);

                InitializeServices();

                // The switch can only turn StartInvisible on. Without the switch, the stored value
                // is left as it is.
                if (Arguments.Instance["StartInvisible"].IsSet)
                {
                    m_settings.StartInvisible = true;
                }

                InitializeLanguage();

                var mw = new WorkflowEditorMainWindow();
                var mow = new nqWpfMessageOnlyWindow();
                // The message-only window can close the main window or bring it back, even when
                // the main window was never shown.
                mow.ShutDownMainWindow += mw.TubeScanShutdown;
                mow.ReactiveMainWindow += mw.ReactiveMainWindow;
                nqWpfWorkflowSceneTab td = null;
                // Wiring for the tab: hiding the main window shows the tab, clicking the tab
                // reactivates the main window, and a reactivation request hides the tab.
                if(m_settings.ShowTabIfHidden)
                {
                    td = new nqWpfWorkflowSceneTab();
                    mow.ReactiveMainWindow += td.ReactiveMainWindow;
                    mw.HideMainWindow += td.HideMainWindow;
                    td.ActivateMainWindow += mw.ReactiveMainWindow;
                }
                mow.Show();

                // With ShowTabIfHidden set, only the tab is shown at startup and StartInvisible is
                // not consulted. Otherwise the main window opens unless StartInvisible is set.
                if (m_settings.ShowTabIfHidden)
                {
                    td.Show();
                }
                else if (!m_settings.StartInvisible)
                {
                    ShowMainWindow(mw);
                }
            }
            catch (Exception ex)
            {
                nqExceptionHandler.HandleException(Dispatcher.Thread.Name, ex);
                log.Error(ex);
            }
        }

        private void InitializeLanguage()
        {
            m_settings.Language = TubeScanLanguages.InitLanguage(m_settings.Language);
        }

        private void ShowMainWindow(Window mw)
        {
            // The border is removed before the window is positioned and shown.
            if (Arguments.Instance["StartFullScreen"].IsSet)
            {

                mw.WindowStyle = WindowStyle.None;


            }

            // With two or more screens, the window goes to the top-left of the second screen's
            // working area, and otherwise to the first screen's.
            if (Screen.AllScreens.Length > 1)
            {

                Rectangle workingScreenDos = Screen.AllScreens[1].WorkingArea;

                mw.Top = workingScreenDos.Top;
                mw.Left = workingScreenDos.Left;
            }
            else
            {
                Rectangle workingScreenUno = Screen.AllScreens[0].WorkingArea;

                mw.Top = workingScreenUno.Top;
                mw.Left = workingScreenUno.Left;

            }


            // Maximizing after setting Top and Left makes the window fill the screen chosen above.
            if (Arguments.Instance["StartFullScreen"].IsSet)
            {

                mw.WindowState = WindowState.Maximized;
            }

                    mw.Show();

        }

        private void InitializeServices()
        {
            // These instances are not stored here. Initialize runs only after all of them have
            // been constructed.
            new StorageService();
            new RollTicketSourceInfoService();
            new CameraService();
            new SerialNumberService();
            new LicenseService();
            new SettingsService();
            new UserIOConversion();

            if (!ServiceExtensions.Services.Initialize())
            {
                // This propagates to the catch block in Application_Startup, which stops startup
                // before any window is created.
                throw new Exception("Unable to initialize required services!");
            }

            RegisterSettings();
        }

        private void RegisterSettings()
        {
            // The editor configuration is registered like the others but also kept in m_settings
            // for the startup checks.
            var settings = new QLinkEditorConfiguration(true);
            ISerializableSettingExtensions.Register(settings);
            m_settings = settings;

            ISerializableSettingExtensions.Register(new QLinkEditorRollMapConfiguration());
            ISerializableSettingExtensions.Register(new nqSystemSettingsDefectViewEnhancement());
            ISerializableSettingExtensions.Register(new QLinkConfiguration());


            // Raised only after all settings are registered, using the configuration path and the
            // no-job subdirectory.
            GD.SystemProvider.RaiseLoadJobEvent(nqDirectory.pathNycamConfig, nqDirectory.noJob_subdir);
        }
    }
}
