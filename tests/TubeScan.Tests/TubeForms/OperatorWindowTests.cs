/*
 * Runs the application's WinForms windows and controls by reflection: controls are looked up by
 * name, private event handlers are invoked with the window as sender, and button clicks go through
 * PerformClick. WindowDriver holds these helpers, and WindowCollection makes every class that
 * names it run one at a time. FolderWindowTests points nqDirectory at a temporary folder and
 * starts real storage and settings services, so the job and report lists read actual folders.
 * OperatorWindowTests registers a MemorySettingsService together with small FakeSettings
 * subclasses for each window's settings interfaces, and answers modal keyboards and dialogs
 * through WindowHelper.ShowModalFormHandler, which Dispose clears. Static state that tests change,
 * such as GD.Settings, events and flags, is restored in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using AuxiliaryFunctions.IO;
using Brilato.Core;
using Brilato.Core.Services;
using Brilato.Core.SystemQueues;
using Brilato.Core.SystemSettings;
using Brilato.Licensing;
using JalbeNix.PdfReport.Settings;
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using TubeContracts.Configuration;
using TubeContracts.Configuration.EagleView;
using TubeControls;
using TubeForms;
using TubeHardware;
using TubeResources;
using TubeScan.Tests.Helpers;
using TubeSystem;
using Xunit;

namespace TubeScan.Tests.TubeForms
{
    /// <summary>
    /// Helpers of the window tests: controls found by name, private handlers run as the window's
    /// own events would run them.
    /// </summary>
    static class WindowDriver
    {
        /// <summary>
        /// Searches the whole control tree below owner; Single throws when no control, or more than
        /// one, has that name.
        /// </summary>
        public static T Control<T>(Control owner, string name) where T : Control
        {
            return (T)owner.Controls.Find(name, true).Single();
        }

        /// <summary>
        /// Calls a private handler with the (sender, EventArgs) signature, passing owner as sender
        /// and EventArgs.Empty when no arguments are given. GetMethod throws
        /// AmbiguousMatchException on overloads and returns null for an unknown name, and the call
        /// then throws.
        /// </summary>
        public static void Handler(object owner, string name, EventArgs e = null)
        {
            owner.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(owner, new object[] { owner, e ?? EventArgs.Empty });
        }

        /// <summary>
        /// Lazily yields every control below this one in depth-first order, each parent before its
        /// children; the control itself is not included.
        /// </summary>
        public static IEnumerable<Control> Descendants(Control control)
        {
            return control.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(Descendants(c)));
        }
    }

    /// <summary>
    /// The window tests run alone, after the others: Mono's WinForms does not take windows made on
    /// two threads at once, and the tests set nqDirectory's folder and WindowHelper's hook.
    /// </summary>
    [CollectionDefinition(nameof(WindowCollection), DisableParallelization = true)]
    public class WindowCollection { }

    /// <summary>
    /// The job and report lists on a data folder of their own, as the main window opens them.
    /// </summary>
    [Collection(nameof(WindowCollection))]
    public class FolderWindowTests : IDisposable
    {
        /// <summary>
        /// Each test gets its own empty folder, so jobs and reports from other tests never show up
        /// in the lists.
        /// </summary>
        private readonly TempFolder m_Folder = new TempFolder();
        /// <summary>
        /// Captured before the constructor replaces GD.Vision, so Dispose can put back exactly what
        /// was there.
        /// </summary>
        private readonly IuEyeThreadClass m_PreviousVision = GD.Vision;

        public FolderWindowTests()
        {
            // Set first so that the configuration folder created next and the services started
            // below use paths inside the temporary folder.
            nqDirectory.BasePath = m_Folder.Path;
            Directory.CreateDirectory(nqDirectory.pathRenlatixConfig);
            // An existing camera thread is kept; only when there is none is an idle one installed.
            GD.Vision = m_PreviousVision ?? new IdleCameraThread();
            ServiceExtensions.Services.Uninitialize();
            new StorageService();
            new SettingsService();
            // The two services are constructed only for what their constructors do; Initialize
            // must report success, or the test fails here.
            Assert.True(ServiceExtensions.Services.Initialize());
        }

        public void Dispose()
        {
            // Services are stopped before the base path is cleared and the folder deleted, in the
            // reverse order of the constructor.
            ServiceExtensions.Services.Uninitialize();
            GD.Vision = m_PreviousVision;
            nqDirectory.BasePath = null;
            m_Folder.Dispose();
        }

        /// <summary>
        /// Types into the window's filter keyboard, which the filter box opens.
        /// </summary>
        private static void Filter(Form window, string textBoxName, string filter)
        {
            // Runs the filter box's click handler, which opens the window's text keyboard; that
            // keyboard is then read from the private field textKeyboard.
            WindowDriver.Handler(window, textBoxName + "_Click");
            var keyboard = (nqTextKeyboard)window.GetType().GetField("textKeyboard", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(window);
            // Setting Text and closing the keyboard is all the input; the tests read the filtered
            // list right after this returns.
            keyboard.Text = filter;
            keyboard.Close();
        }

        [Fact]
        public void JobListShowsTheSavedJobsAndTheFilterKeepsThoseWithTheText()
        {
            Directory.CreateDirectory(Path.Combine(Directories.PathJobs, "Alpha"));
            Directory.CreateDirectory(Path.Combine(Directories.PathJobs, "Beta"));
            // Created in the order Alpha, Beta, Alpine; the list is expected in alphabetical order
            // regardless.
            Directory.CreateDirectory(Path.Combine(Directories.PathJobs, "Alpine"));
            // The start makes the folder of the settings without a job (023 Program).
            Directory.CreateDirectory(nqDirectory.pathNoJobInJobs);
            using (var window = new nqJobManagementWindow(false))
            {
                window.Show();
                var jobs = WindowDriver.Control<nqCustomListBox>(window, "touchScrollListBox_Jobs");
                // The default job is listed first, ahead of the saved jobs in alphabetical order.
                Assert.Equal(new[] { UserMessages.DEFAULT_JOB, "Alpha", "Alpine", "Beta" }, jobs.Items.Cast<string>());
                // The count is 3 for 4 entries, so the default job is not counted.
                Assert.Equal("3", WindowDriver.Control<Label>(window, "label_NumberOfItems").Text);

                Filter(window, "textbox_CurrentJobNameFilter", "Alp");

                // The default job always stays first.
                Assert.Equal(new[] { UserMessages.DEFAULT_JOB, "Alpha", "Alpine" }, jobs.Items.Cast<string>());
                Assert.Equal("2", WindowDriver.Control<Label>(window, "label_NumberOfItems").Text);
                // After filtering, the default job is the one selected.
                Assert.Equal(UserMessages.DEFAULT_JOB, jobs.SelectedItem);
            }
        }

        [Fact]
        public void AJobSavedUnderANewNameLoadsBackWithItsSettings()
        {
            // Both services are constructed only for what their constructors do; the instances are
            // not kept.
            new ReferenceImageProvider();
            new JobService();
            nqUserSettings previous = GD.Settings;
            GD.Production.ReferenceImagePresent = true;
            // 640.5 is an arbitrary value that can only come back if the saved job is really
            // loaded.
            GD.Settings = new nqUserSettings { PhysicalRepeatHeight_mm = 640.5 };
            // Every modal form shown during this test, here the name keyboard of Save, is answered
            // with "Gamma" and OK.
            WindowHelper.ShowModalFormHandler = keyboard => { keyboard.Text = "Gamma"; return DialogResult.OK; };
            // As the main window loads the job the list names (TubeScanMain._OnLoadNewJob).
            Action load = () => GD.ReInitFromDirectory(Path.Combine(nqDirectory.pathJobs, GD.Production.CurrentlyLoadedJobName), GD.Production.CurrentlyLoadedJobName, false, true, 0, false);
            GD.SystemProvider.LoadNewJob += load;
            try
            {
                using (var window = new nqJobManagementWindow(false))
                {
                    window.Show();
                    // Saves the current settings as the job "Gamma", with the name taken from the
                    // modal handler above.
                    WindowDriver.Handler(window, "button_Save_Click");
                    // Fresh settings replace the saved ones, so the assertion below can only pass
                    // through the load.
                    GD.Settings = new nqUserSettings();
                    // The window is shown again so that the list is read afresh and can include
                    // the new job.
                    window.Show();
                    WindowDriver.Control<nqCustomListBox>(window, "touchScrollListBox_Jobs").SelectedItem = "Gamma";
                    WindowDriver.Handler(window, "button_Load_Click");
                }

                Assert.Equal(640.5, GD.Settings.PhysicalRepeatHeight_mm);
            }
            finally
            {
                GD.SystemProvider.LoadNewJob -= load;
                WindowHelper.ShowModalFormHandler = null;
                GD.Production.ReferenceImagePresent = false;
                GD.Production.CurrentlyLoadedJobName = null;
                GD.Settings = previous;
            }
        }

        [Fact]
        public void ReportListShowsTheReportsOfAllFoldersAndTheFilterKeepsThoseWithTheText()
        {
            Directory.CreateDirectory(Path.Combine(Directories.PathReports, "2024"));
            // The file only starts like a PDF; the list is expected to show it by name, and its
            // contents are not used.
            File.WriteAllText(Path.Combine(Directories.PathReports, "Roll 1.pdf"), "%PDF-1.4");
            File.WriteAllText(Path.Combine(Directories.PathReports, "2024", "Roll 2.pdf"), "%PDF-1.4");
            // A file with another extension, which the list is expected to leave out.
            File.WriteAllText(Path.Combine(Directories.PathReports, "notes.txt"), "");
            using (var window = new nqReportManagementWindow())
            {
                window.Show();
                var reports = WindowDriver.Control<nqCustomListBox>(window, "touchScrollListBox_Reports");
                // Sorted before comparing because only the set is checked; it includes the report
                // in the subfolder as well.
                Assert.Equal(new[] { "Roll 1.pdf", "Roll 2.pdf" }, reports.Items.Cast<object>().Select(r => r.ToString()).OrderBy(n => n));
                // Delete stays disabled while nothing is selected.
                Assert.False(WindowDriver.Control<Button>(window, "button_Delete").Enabled);

                // "2." matches only "Roll 2.pdf", since "Roll 1.pdf" does not contain it.
                Filter(window, "textbox_CurrentReportNameFilter", "2.");

                Assert.Equal(new[] { "Roll 2.pdf" }, reports.Items.Cast<object>().Select(r => r.ToString()));
                Assert.Equal("1", WindowDriver.Control<Label>(window, "label_NumberOfItems").Text);
                reports.SelectedIndex = 0;
                Assert.True(WindowDriver.Control<Button>(window, "button_Delete").Enabled);
            }
        }
    }

    /// <summary>
    /// Windows that ask through the on-screen keyboards (WindowHelper's hook answers for them)
    /// and windows on settings and services the tests register.
    /// </summary>
    [Collection(nameof(WindowCollection))]
    public class OperatorWindowTests : IDisposable
    {
        /// <summary>
        /// Holds the settings objects each test adds; it is created anew in every test's
        /// constructor.
        /// </summary>
        private readonly MemorySettingsService m_Settings;

        /// <summary>
        /// The user interface settings with plain auto-properties, all at their defaults.
        /// </summary>
        private class UserInterface : FakeSettings, IUserInterface
        {
            public UserInterface() : base(SettingsType.EagleViewUserInterface) { }
            public bool CylinderLengthInputUnitIsTeeth { get; set; }
            public int ReferenceSequenceUpdateTimerIntervalInSeconds { get; set; }
        }

        /// <summary>
        /// Traversing camera settings with a fixed maximum of 1000 mm between images and zero
        /// corrected lines.
        /// </summary>
        private class ImageAcquisition : FakeSettings, IImageAcquisitionSettings
        {
            public ImageAcquisition() : base(SettingsType.ImageAcquisition) { }
            public double TraversingCamera_MaxDistanceBetweenImages_mm => 1000.0;
            public int CameraRepeatHeightCorrected_lines => 0;
            public double TraversingCamera_DistanceBetweenImages_mm { get; set; }
            public int TraversingCamera_NumberOfLabelsOnCylinder { get; set; }
            public bool TraversingCamera_IsHardwareFullResolutionMode { get; set; }
        }

        /// <summary>
        /// A 2048 × 100 pixel sensor, with no AOI offset or expansion and mid-grey white balance
        /// averages of 128.
        /// </summary>
        private class StripeCamera : FakeSettings, IStripeCameraSettings
        {
            public StripeCamera() : base(SettingsType.StripeCamera) { }
            public int StripeCameraSensorWidthPX => 2048;
            public int StripeCameraSensorHeightPX => 100;
            public int AoiStartOffset => 0;
            public int AoiExpansionSize => 0;
            public int WhiteBalRedAverage => 128;
            public int WhiteBalGreenAverage => 128;
            public int WhiteBalBlueAverage => 128;
        }

        /// <summary>
        /// Each stripe is 50 lines high and 2048 pixels wide; the LED test allocates its stripe
        /// buffer to match.
        /// </summary>
        private class ScanMode : FakeSettings, IScanModeInspectionSetting
        {
            public ScanMode() : base(SettingsType.ScanModeInspection) { }
            /// <summary>
            /// Initialised with an empty handler so that raising it never meets null.
            /// </summary>
            public event PropertyChangedEventHandler PropertyChanged = (s, e) => { };
            public int CameraStripeHeight_lines => 50;
            public int StripeWidthTotalNumberOfUsedPixels => 2048;
            public bool Acquire => true;
        }

        /// <summary>
        /// Four LEDs in row 0 at columns 100, 140, 180 and 220; the LED calibration test derives
        /// its expected image width and cross positions from these columns.
        /// </summary>
        private class SyncLeds : FakeSettings, ISyncLeds
        {
            public SyncLeds() : base(SettingsType.EagleViewSyncLeds) { }
            public int[] LedX { get; } = { 100, 140, 180, 220 };
            public int[] LedY { get; } = { 0, 0, 0, 0 };
            public byte[] LedMaxOffBrightness { get; } = new byte[4];
            public byte[] LedMinOnBrightness { get; } = new byte[4];
            public double MaxOffVsMinOnBrightnessWeight { get; set; }
            public byte[] BrightnessThreshold { get; } = new byte[4];
            public byte LedsSearchBrightnessThreshold { get; set; }
            public double SearchStart_mm { get; set; }
            public double SearchWidth_mm { get; set; }
            public int SearchStart => 0;
            public int SearchEnd => 0;
            public int StripeShowLeftPosition { get; set; }
            /// <summary>
            /// Subscriptions to these events are discarded, so they never call anyone.
            /// </summary>
            public event Action SearchStart_mm_Changed { add { } remove { } }
            public event Action SearchWidth_mm_Changed { add { } remove { } }
            public event Action LedsLocationsChanged { add { } remove { } }
            public event Action BrightnessThresholdChanged { add { } remove { } }
        }

        /// <summary>
        /// Registers under ServiceType.TicketArchiver; Start and Stop only flip IsRunning, which is
        /// what the archiver window test checks.
        /// </summary>
        private class Archiver : KeyService, ITicketArchiver
        {
            public Archiver() : base(ServiceType.TicketArchiver) { }
            public bool IsRunning { get; private set; }
            public void Start() { IsRunning = true; }
            public void Stop() { IsRunning = false; }
        }

        /// <summary>
        /// Each test starts with a cleared registry, a new settings service and a license service;
        /// the license instance is not kept.
        /// </summary>
        public OperatorWindowTests()
        {
            ServiceExtensions.Services.Uninitialize();
            m_Settings = new MemorySettingsService();
            new LicenseService();
        }

        public void Dispose()
        {
            // Clears the modal-form hook so that a later test cannot get answers meant for this
            // one.
            WindowHelper.ShowModalFormHandler = null;
            ServiceExtensions.Services.Uninitialize();
        }

        [Fact]
        public void AddingACylinderStoresItsNameAndLengthAndDeleteRemovesIt()
        {
            var cylinders = new CylindersSettings();
            // C1 is an existing 300 mm cylinder, so the list has one entry before anything is
            // added.
            cylinders.Add(new nqCylinderSetting { Name = "C1", UserEnteredLength_mm = 300 });
            m_Settings.Add(cylinders);
            m_Settings.Add(new UserIOSettings());
            m_Settings.Add(new UserInterface());
            m_Settings.Add(new ImageAcquisition());
            // Answers each modal form by type. The add window runs its name and length click
            // handlers, whose keyboards are answered here with "C2" and "500", and then reports
            // OK; any other form is cancelled.
            WindowHelper.ShowModalFormHandler = form =>
            {
                switch (form)
                {
                    case nqTextKeyboard keyboard:
                        keyboard.Text = "C2";
                        return DialogResult.OK;
                    case nqNumKeyboard numbers:
                        // The number keyboard is expected to hold exactly one TextBox anywhere in
                        // its tree; Single throws otherwise.
                        WindowDriver.Descendants(numbers).OfType<TextBox>().Single().Text = "500";
                        return DialogResult.OK;
                    case nqAddCylinderWindow add:
                        WindowDriver.Handler(add, "textBox_Cylinder_Click");
                        WindowDriver.Handler(add, "textBox_UserEnteredLength_Click");
                        return DialogResult.OK;
                }
                return DialogResult.Cancel;
            };
            using (var window = new nqSelectCylinderWindow())
            {
                window.Show();
                var list = WindowDriver.Control<nqCustomListBox>(window, "touchScrollListBox_Cylinders");
                Assert.Equal(new[] { "C1" }, list.Items.Cast<object>().Select(c => c.ToString()));

                WindowDriver.Control<Button>(window, "button_Add").PerformClick();

                nqCylinderSetting added = cylinders.ElementFromName("C2");
                Assert.NotNull(added);
                // Stored as 500 mm, compared to three decimal places.
                Assert.Equal(500.0, added.UserEnteredLength_mm, 3);
                // The new cylinder becomes the window's selection, the same object that is in the
                // settings.
                Assert.Same(added, window.SelectedCylinder);
                // The length is shown with three decimals.
                Assert.Equal("500.000", WindowDriver.Control<TextBox>(window, "textBox_UserEnteredLength").Text);

                // Delete acts on the selection, which is C2 at this point.
                WindowDriver.Control<Button>(window, "button_Delete").PerformClick();

                Assert.Null(cylinders.ElementFromName("C2"));
                // Only C1 is listed again.
                Assert.Equal(new[] { "C1" }, list.Items.Cast<object>().Select(c => c.ToString()));
            }
        }

        /// <summary>
        /// Registers under ServiceType.PdfReport; its CreateReport does nothing, so pressing OK
        /// produces no file.
        /// </summary>
        private class Reports : KeyService, IPdfReportService
        {
            public Reports() : base(ServiceType.PdfReport) { }
            public event Action<string> ReportGenerationSuccessdAsync = s => { };
            public event Action<Exception> ReportGenerationFailedAsync = e => { };
            public bool UseCurrentRoll { get; set; } = true;
            public void CreateReport(string name, TubeContracts.PdfReport.IPdfReportSetup setup) { }
        }

        [Fact]
        public void CreateReportTakesTheTypedJobNameAndRollNumber()
        {
            // Kept in a variable so that LastReportName can be checked after OK.
            var report = new PdfReportSettings();
            m_Settings.Add(report);
            m_Settings.Add(new MemoryRollSettings());
            m_Settings.Add(new MemoryRollCounterSettings());
            m_Settings.Add(new MemoryDistanceMonitoringSettings());
            new JalbeNix.RollCounter.RollCounterService();
            new Reports();
            // Initialize runs once all settings and both services exist, and it must succeed.
            Assert.True(ServiceExtensions.Services.Initialize());
            // The job-name keyboard gets "Job B"; every other form is treated as the number
            // keyboard, and its single TextBox gets "7".
            WindowHelper.ShowModalFormHandler = form =>
            {
                if (form is nqTextKeyboard keyboard)
                    keyboard.Text = "Job B";
                else
                    WindowDriver.Descendants(form).OfType<TextBox>().Single().Text = "7";
                return DialogResult.OK;
            };
            using (var window = new nqCreateReportWindow("Job A"))
            {
                object accepted = null;
                // Records the dialog passed to the OK callback, so the test can check that the
                // window hands over itself.
                window.OK = (owner, dialog) => accepted = dialog;
                window.Show();
                // The constructor's job name is shown until the keyboard replaces it.
                Assert.Equal("Job A", WindowDriver.Control<TextBox>(window, "textbox_JobName").Text);

                WindowDriver.Handler(window, "textbox_JobName_Click");
                WindowDriver.Handler(window, "textBox_RollNumber_Click");
                WindowDriver.Control<Button>(window, "button_OK").PerformClick();

                Assert.Equal("Job B", window.JobNameForReport);
                Assert.Equal("Job B", report.LastReportName);
                Assert.Equal(7, window.RollNumber);
                // The roll number is both parsed to 7 and shown back as "7".
                Assert.Equal("7", WindowDriver.Control<TextBox>(window, "textBox_RollNumber").Text);
                Assert.Same(window, accepted);
            }
        }

        [Fact]
        public void LedCalibrationShowsTheStripeAroundTheLedsWithACrossOnEach()
        {
            m_Settings.Add(new WebViewingSettings());
            m_Settings.Add(new HardwareSettings());
            m_Settings.Add(new StripeCamera());
            m_Settings.Add(new ScanMode());
            m_Settings.Add(new SyncLeds());
            // Master camera stripe: 2048 pixels of 4 bytes, 50 lines.
            IntPtr stripe = Marshal.AllocHGlobal(2048 * 4 * 50);
            try
            {
                using (var window = new nqLedStartupCalibrationWindow())
                {
                    window.Show();

                    // Hands the buffer to the window the same way a new stripe from the master
                    // camera arrives.
                    tsProductionData.Instance.RaiseNewMasterCameraStripeOnEagleViewEvent(stripe);

                    var picture = WindowDriver.Control<PictureBox>(window, "pictureBox_TraversingCameraSearchSyncLeds");
                    // LEDs from column 100 to 220 with 10 pixels either side.
                    Assert.Equal(new Size(140, 50), picture.Image.Size);
                    // The scale of a picture fitted into the box while keeping its shape: a 280 ×
                    // 100 box, for example, gives min(2.0, 2.0) = 2.0.
                    double zoom = Math.Min(picture.Width / 140.0, picture.Height / 50.0);
                    // Half of the horizontal space left beside the scaled image; it is 0 when the
                    // width is the limiting side.
                    double filler = Math.Abs(picture.Width - 140 * zoom) / 2;
                    var cross = WindowDriver.Control<nqCrossBox>(window, "nqCrossBox3");
                    // Cross 3 marks the LED at column 220, which is column 130 of the image. With
                    // zoom 2, no filler and a cross 20 wide, the expected Left is 260 − 10 = 250.
                    Assert.Equal((int)Math.Round((220 - 90) * zoom - cross.Width / 2.0 + filler), cross.Left);
                    // Row 25 is the middle of the 50 lines; the expected Top adds no vertical
                    // margin.
                    Assert.Equal((int)Math.Round(25 * zoom - cross.Height / 2.0), cross.Top);
                }
            }
            finally
            {
                Marshal.FreeHGlobal(stripe);
            }
        }

        [Fact]
        public void TraverseAdjusterZoomsInAndBackToTheWholeImage()
        {
            // The view window belongs to the shared system settings, so both zooms are reset to
            // 1.0 to give a known start.
            var viewWindow = GD.SystemSettings.TraversingCameraConfiguration.ViewWindow;
            viewWindow.AoiZoom = viewWindow.ViewZoom = 1.0;
            using (var window = new nqTraverseImageAdjustForms())
            {
                window.Show();
                var zoomOut = WindowDriver.Control<Button>(window, "button_ZoomOut");
                // At 1.0 the whole image is shown, so zooming out is not offered.
                Assert.False(zoomOut.Enabled);

                WindowDriver.Control<Button>(window, "button_ZoomIn").PerformClick();

                // One zoom-in step gives 1 / 0.75 ≈ 1.3333.
                Assert.Equal(1.0 / 0.75, viewWindow.AoiZoom, 6);
                Assert.True(zoomOut.Enabled);

                WindowDriver.Control<Button>(window, "button_Zoom100").PerformClick();

                // The 100 % button returns to 1.0, which disables zooming out again.
                Assert.Equal(1.0, viewWindow.AoiZoom, 6);
                Assert.False(zoomOut.Enabled);
            }
        }

        [Fact]
        public void DriveSelectionListsTheDrivesAndGivesTheChosenOne()
        {
            using (var window = new nqDriveSelectionWindow())
            {
                window.Show();
                var drives = WindowDriver.Control<nqCustomListBox>(window, "touchScrollListBox_Drives");
                var ok = WindowDriver.Control<Button>(window, "button_OK");
                // Relies on the machine having at least one drive to list.
                Assert.NotEmpty(drives.Items);

                drives.SelectedIndex = 0;

                Assert.True(ok.Enabled);
                // The chosen drive is returned as a root path ending in a backslash.
                Assert.EndsWith("\\", window.DriveName);
            }
        }

        [Fact]
        public void RepeatOverflowResetsThroughItsHandlerAndCloses()
        {
            // The only settings this window needs here.
            m_Settings.Add(new RollCounterSettings());
            int resets = 0;
            // The reset is refused, so the window is enabled again before it closes (Mono does
            // not close a disabled window).
            var window = new nqRepeatOverflowWindow(-1) { ResetEvent = (stateChange, ask) => { resets++; return false; } };
            window.Show();
            // Without a licence there is no report button.
            Assert.False(WindowDriver.Control<Button>(window, "button_CreateReport").Visible);

            WindowDriver.Control<Button>(window, "butReset").PerformClick();

            // The reset button calls ResetEvent exactly once, and the window still closes.
            Assert.Equal(1, resets);
            Assert.False(window.Visible);
        }

        [Fact]
        public void ProgressBarFollowsTheValueAndFinishesTheDialog()
        {
            // HideWhenFinished is set so that reaching the maximum finishes the dialog.
            using (var window = new nqProgressBarWindow("Copying") { HideWhenFinished = true })
            {
                window.Show();
                var bar = WindowDriver.Control<ProgressBar>(window, "progressBar1");
                Assert.Equal("Copying", WindowDriver.Control<Label>(window, "labelMessage").Text);

                // Value only reaches the bar when the update timer ticks, so the tick handler is
                // run by hand.
                window.Value = 40;
                WindowDriver.Handler(window, "timerUpdate_Tick");
                Assert.Equal(40, bar.Value);

                window.Value = bar.Maximum;
                WindowDriver.Handler(window, "timerUpdate_Tick");

                // At the maximum the bar drops back to its minimum and the dialog result is OK.
                Assert.Equal(bar.Minimum, bar.Value);
                Assert.Equal(DialogResult.OK, window.DialogResult);
            }
        }

        [Fact]
        public void DebugPanelSwitchesTheHiddenPagesAndSendsTheStripesToSkip()
        {
            int[] skipped = null;
            Action<int[]> onSkip = s => skipped = s;
            // The skip-stripe event is static, so the handler is removed in finally;
            // ShowTCDebugPage is saved for the same reason.
            tsProductionData.EvtSetSkipStripe += onSkip;
            bool tcPage = tsProductionData.Instance.ShowTCDebugPage;
            try
            {
                using (var form = new Form())
                using (var panel = new nqUCDebug())
                {
                    form.Controls.Add(panel);
                    form.Show();
                    var tcButton = WindowDriver.Control<Button>(panel, "btnShowTCDebugPage");
                    // Flag and caption are set to a known pair, so that one click must turn both
                    // to their shown state.
                    tsProductionData.Instance.ShowTCDebugPage = false;
                    tcButton.Text = "Show TC";

                    tcButton.PerformClick();

                    Assert.True(tsProductionData.Instance.ShowTCDebugPage);
                    Assert.Equal("Hide TC", tcButton.Text);

                    WindowDriver.Control<TextBox>(panel, "tbxSkipStripesCam1").Text = "0";
                    WindowDriver.Control<TextBox>(panel, "tbxSkipStripesCam2").Text = "3";
                    WindowDriver.Control<TextBox>(panel, "tbxSkipStripesCam3").Text = "15";
                    // Four entries, one per camera: 0, 3, 15 and text that is not a number.
                    WindowDriver.Control<TextBox>(panel, "tbxSkipStripesCam4").Text = "x";
                    WindowDriver.Control<Button>(panel, "btnSkipStripes").PerformClick();

                    // The expected array shows 0 raised to 1, 3 kept, 15 cut to 10 and the
                    // unreadable entry turned into 1.
                    Assert.Equal(new[] { 1, 3, 10, 1 }, skipped);
                    // The cut value is written back into its box.
                    Assert.Equal("10", WindowDriver.Control<TextBox>(panel, "tbxSkipStripesCam3").Text);
                }
            }
            finally
            {
                tsProductionData.EvtSetSkipStripe -= onSkip;
                tsProductionData.Instance.ShowTCDebugPage = tcPage;
            }
        }

        [Fact]
        public void DefectCountOptionsWriteTheirSettings()
        {
            var counter = new RollCounterSettings();
            var io = new IOControlSettings();
            m_Settings.Add(counter);
            m_Settings.Add(io);
            m_Settings.Add(new RollMapSettings());
            m_Settings.Add(new DefectQueueSettings());
            m_Settings.Add(new SnapshotRecordingSettings());
            using (var window = new nqDefectCountWindow())
            {
                window.Show();

                // Inverts the current value; the assertion below expects true, so it relies on
                // CountGood starting out false.
                WindowDriver.Control<nqCheckBox>(window, "nqCheckBox_ShowGoodCounter").Checked = !counter.CountGood;
                var rewind = WindowDriver.Control<nqComboBox>(window, "cbxRewindHandling");
                // The combo box holds the enum names as strings, so the value is selected by its
                // name.
                rewind.SelectedItem = RewindHandling.RewindIn.ToString();

                Assert.True(counter.CountGood);
                Assert.Equal(RewindHandling.RewindIn, io.RewindHandling);

                // Showing the defect queue allows it in production and tells the main window.
                var shown = new List<bool>();
                // Records AllowDefectQueue at each announcement, which shows that it is set before
                // the event is raised.
                Action announce = () => shown.Add(GD.Production.AllowDefectQueue);
                GD.SystemProvider.ShowDefectQueueChanged += announce;
                var showQueue = WindowDriver.Control<nqCheckBox>(window, "nqCheckBox_ShowDefectQueue");
                showQueue.Checked = true;
                showQueue.Checked = false;
                GD.SystemProvider.ShowDefectQueueChanged -= announce;
                // Checking and then unchecking give two announcements, true and then false, in
                // that order.
                Assert.Equal(new[] { true, false }, shown);
            }
        }

        [Fact]
        public void TotalCountShowingTheLengthSwitchesTheCountStopsOff()
        {
            var counter = new RollCounterSettings();
            m_Settings.Add(counter);
            m_Settings.Add(new PdfReportSettings());
            using (var window = new nqTotalCountWindow())
            {
                window.Show();
                var length = WindowDriver.Control<nqCheckBox>(window, "cbShowLength");
                // Unchecked first so that checking it is a real change; a CheckBox raises
                // CheckedChanged only when the value changes.
                length.Checked = false;

                length.Checked = true;

                Assert.True(counter.ShowLength);
                // Showing the length disables the stop-on-repeat option and the final count.
                Assert.False(WindowDriver.Control<nqCheckBox>(window, "nqCheckBox_EnableStopOnRepeat").Enabled);
                Assert.False(WindowDriver.Control<nqNumericTextBox>(window, "nqNumericTextBox_FinalCount").Enabled);
                Assert.True(WindowDriver.Control<Button>(window, "butReset").Visible);
            }
        }

        [Fact]
        public void DefectQueueListsTheWaitingDefectsAndTheCountButtonClearsThem()
        {
            // A queue with room for 16 entries.
            var queue = new nqErrorQueue(16);
            // Sets the accumulated line count of the first entry of the shared statistics to 1000.
            GD.Statistic.AccumulatedLines[0] = 1000;
            foreach (long line in new long[] { 1000, 1500, 4000 })
            {
                var entry = new nqErrorEntry { value = line };
                queue.Enqueue(ref entry);
            }
            bool cleared = false;
            var window = new nqDefectQueueWindow(queue);
            window.ClearDefectAndRewinderControlQueuesEvent += (s, e) => cleared = true;
            try
            {
                // The window is never shown; ShowQueue fills the list by itself.
                window.ShowQueue(1000);

                var list = WindowDriver.Control<nqCustomListBox>(window, "listBox_DefectQueue");
                var count = WindowDriver.Control<Button>(window, "button_NumberOfDefects");
                Assert.Equal(3, list.Items.Count);
                Assert.Equal("3", count.Text);
                // Each entry is shown as a distance in metres.
                Assert.EndsWith(" m", list.Items[0].ToString());

                // Pressing the count button raises the clear event and empties the list.
                count.PerformClick();

                Assert.True(cleared);
                Assert.Empty(list.Items);
                Assert.Equal("0", count.Text);
                window.ShowQueue(1000);
                // Showing again stays empty, so the queue itself was cleared and not only the
                // list.
                Assert.Empty(list.Items);
            }
            finally
            {
                // Disposed in finally because this window is not inside a using block.
                window.Dispose();
            }
        }

        [Fact]
        public void IconizerStandsInForAHiddenFormAndBringsItBack()
        {
            // A 400 × 200 form, whose iconizer sits at (10, 10) with size 50.
            using (var source = new Form { Size = new Size(400, 200) })
            using (var icon = new nqWinFormIconizer(source, new Point(10, 10), 50))
            {
                source.Show();

                source.Hide();

                Assert.True(icon.Visible);
                Assert.NotNull(icon.BackgroundImage);
                // The picture keeps the form's 2 : 1 shape at a height of 50, which gives 100 ×
                // 50.
                Assert.Equal(new Size(100, 50), icon.BackgroundImage.Size);

                // A left click on the icon runs its click handler, which is expected to show the
                // form again and hide the icon.
                WindowDriver.Handler(icon, "Iconizer_MouseClick", new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));

                Assert.True(source.Visible);
                Assert.False(icon.Visible);
            }
        }

        [Fact]
        public void ButtonStripOpensOnItsStatusButtonAndTakesTheChosenTool()
        {
            using (var form = new Form { ClientSize = new Size(300, 400) })
            {
                // The panel is built by hand with the names the strip looks for: the tool buttons,
                // the two arrow boxes and the status button.
                var panel = new Panel { Name = "panel_Tools", Bounds = new Rectangle(10, 10, 100, 300) };
                // Each tool button gets a 16 × 16 background image.
                Button Tool(string name, string text, int top) => new Button { Name = name, Text = text, Bounds = new Rectangle(10, top, 80, 60), BackgroundImage = new Bitmap(16, 16) };
                panel.Controls.Add(Tool("buttonPen", "Pen", 10));
                panel.Controls.Add(Tool("buttonDrag", "Drag", 80));
                panel.Controls.Add(new PictureBox { Name = "pbArrowDown", Bounds = new Rectangle(10, 150, 80, 16) });
                panel.Controls.Add(new PictureBox { Name = "pbArrowUp", Bounds = new Rectangle(10, 170, 80, 16) });
                var status = Tool("button_ToolSelect", "", 200);
                panel.Controls.Add(status);
                form.Controls.Add(panel);
                form.Show();

                // buttonDrag is the tool chosen at the start, so the status button shows "Drag".
                var strip = new ButtonStrip(panel, "buttonDrag", form);

                Assert.True(strip.Collapsed);
                Assert.Equal("Drag", status.Text);

                // A mouse down on the status button opens the strip and shows the tool buttons.
                WindowDriver.Handler(strip, "StatusButton_MouseDown", new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
                Assert.False(strip.Collapsed);
                Assert.True(panel.Controls["buttonPen"].Visible);

                ((Button)panel.Controls["buttonPen"]).PerformClick();

                Assert.Equal("Pen", status.Text);
                Assert.True(strip.Collapsed);
            }
        }

        [Fact]
        public void ButtonSliderPlacesItsBarByTheValue()
        {
            using (var container = new Panel { Size = new Size(300, 60) })
            {
                // The track starts at x 20 and is 220 wide; with a bar 20 wide, the bar's left
                // edge can travel 200 pixels.
                var track = new Panel { Bounds = new Rectangle(20, 28, 220, 4) };
                var bar = new PictureBox { Bounds = new Rectangle(20, 10, 20, 40) };
                container.Controls.Add(track);
                container.Controls.Add(bar);
                int changed = -1;
                var slider = new ButtonSlider(bar, container, track, 0, v => changed = v, null) { Maximum = 100 };

                // 50 of 100 is half the travel: 20 + 200 × 0.5 = 120.
                slider.Value = 50;
                Assert.Equal(20 + 100, bar.Left);

                // 250 is held to the maximum of 100, which puts the bar's left at the track's end
                // minus the bar width, 20 + 220 − 20 = 220.
                slider.Value = 250;
                Assert.Equal(100, slider.Value);
                Assert.Equal(20 + 200, bar.Left);
                // The slider is disposed by hand; the using block covers only the container.
                slider.Dispose();
            }
        }

        [Fact]
        public void ThreadUsageListsThisProcessesThreads()
        {
            using (var window = new CpuUsageManaged.ThreadUsageWindow())
            {
                window.Show();

                // One tick of the update timer fills the thread list from the current process.
                WindowDriver.Handler(window, "Updater_Tick");

                Assert.NotEmpty(WindowDriver.Control<ListView>(window, "ThreadList").Items);
                Assert.StartsWith("TubeScan Core Usage", window.Text);
            }
        }

        [Fact]
        public void ArchiverWindowStartsAndStopsTheArchiver()
        {
            // The window is expected to drive this instance; the test checks it through IsRunning.
            var archiver = new Archiver();
            using (var window = new ArchiverManagementWindow())
            {
                window.Show();
                var start = WindowDriver.Control<Button>(window, "button_Start");
                var stop = WindowDriver.Control<Button>(window, "button_Stop");
                Assert.True(start.Enabled);
                // Before starting, only Start is enabled.
                Assert.False(stop.Enabled);

                start.PerformClick();

                Assert.True(archiver.IsRunning);
                Assert.True(stop.Enabled);

                stop.PerformClick();

                Assert.False(archiver.IsRunning);
            }
        }

        [Fact]
        public void JobFilterListsTheNamedPartsOfTheSampleAndThoseTheExpressionLacks()
        {
            // Three group names are configured, while the expression below defines only Job and
            // Roll.
            m_Settings.Add(new Brilato.Core.SystemSettings.QLink.QLinkConfiguration { NamedCaptureGroups = new[] { "Job", "Roll", "Customer" } });
            using (var window = new JobFilterSettings(@"(?<Job>\w+)-(?<Roll>\d+)"))
            {
                window.Show();

                // For "Label-17", \w+ takes "Label" and stops at the hyphen, and \d+ takes "17".
                WindowDriver.Control<TextBox>(window, "textBoxSample").Text = "Label-17";

                var results = WindowDriver.Control<ListView>(window, "listViewResults").Items.Cast<ListViewItem>()
                    .Select(i => i.Text + "=" + i.SubItems[1].Text).ToArray();
                // Customer is listed although the expression lacks it, and it is shown as "-".
                Assert.Equal(new[] { "Job=Label", "Roll=17", "Customer=-" }, results);
                Assert.Equal("(?<Job>\\w+)-(?<Roll>\\d+)", window.Expression);
            }
        }

        [Fact]
        public void PdfViewerPagesThroughTheReport()
        {
            // A unique name in the temporary folder, deleted in finally.
            string pdf = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".pdf");
            // A document of two blank pages made with PdfSharp.
            using (var document = new PdfSharp.Pdf.PdfDocument())
            {
                document.AddPage();
                document.AddPage();
                document.Save(pdf);
            }
            try
            {
                using (var window = new nqPdfViewerControlWindow(pdf))
                {
                    window.Show();
                    var page = WindowDriver.Control<Label>(window, "label_PageMOfN");
                    var next = WindowDriver.Control<Button>(window, "button_NextPage");
                    Assert.Equal("1 / 2", page.Text);

                    next.PerformClick();

                    Assert.Equal("2 / 2", page.Text);
                    // On the last page Next is disabled and Previous is enabled.
                    Assert.False(next.Enabled);
                    Assert.True(WindowDriver.Control<Button>(window, "button_PreviousPage").Enabled);

                    WindowDriver.Control<Button>(window, "button_Close").PerformClick();
                    // The close button disposes the window and does not just hide it.
                    Assert.True(window.IsDisposed);
                }
            }
            finally
            {
                File.Delete(pdf);
            }
        }
    }

    /// <summary>
    /// A settings object of the given types, for the settings interfaces the tests implement.
    /// </summary>
    abstract class FakeSettings : ISettings
    {
        /// <summary>
        /// Keeps the given settings types; all fakes share the common group, use their class name
        /// as Name and ignore Assign.
        /// </summary>
        protected FakeSettings(params SettingsType[] types) { Type = types; }
        public SettingsType[] Type { get; }
        public Settingsgroup Settingsgroup => Settingsgroup.Common;
        public string Name => GetType().Name;
        public void Assign(object other) { }
    }
}
