/*
 * Drives MachineSpeedLogger's warning of a sudden speed drop with a simulated camera whose speed
 * the test sets line by line. The warning popups are recorded in a status message service that
 * shows nothing. The constructor registers both in a cleared registry, and the logger finds them
 * when a test calls Initialize after choosing its thresholds. The check interval of 60000 ms means
 * no interval passes within a test unless that test changes it.
 */
using System;
using System.Collections.Generic;
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using TubeScan.Tests.Helpers;
using Xunit;
using TS = global::TubeScan;

namespace TubeScan.Tests.TubeScan
{
    /// <summary>
    /// The speed logger's warning of a sudden speed drop, fed by a camera of the test's speeds.
    /// </summary>
    [Collection("nqDirectory")]
    public class MachineSpeedLoggerTests : IDisposable
    {
        /// <summary>
        /// Keeps the popups opened and closed instead of showing windows.
        /// </summary>
        private class RecordingStatusMessages : KeyService, IStatusMessageService
        {
            /// <summary>
            /// Constructing it registers it under ServiceType.StatusMessages, as the last test
            /// relies on.
            /// </summary>
            public RecordingStatusMessages() : base(ServiceType.StatusMessages) { }
            public readonly List<MessageHandle> Opened = new List<MessageHandle>();
            public readonly List<MessageHandle> Closed = new List<MessageHandle>();
            public string Text => string.Empty;
            public void SetText(string s, int durationSeconds) { }
            public void Reset(bool force = false) { }
            public MessageHandle PopupMessage(string text, Action onConfirm = null, Action onCancel = null, Func<bool> CanConfirm = null)
            {
                // Handles are numbered 1, 2, 3 in order of opening, so tests can compare them with
                // the closed list.
                Opened.Add((MessageHandle)(Opened.Count + 1));
                return Opened[Opened.Count - 1];
            }
            /// <summary>
            /// Fast cut popups are always refused with MessageHandle.Failed.
            /// </summary>
            public MessageHandle PopupFastCutMessage(string text, Action onConfirm = null, Action onCancel = null, Func<bool> CanConfirm = null) => MessageHandle.Failed;
            public bool ChangeMessage(MessageHandle message, string text) => false;
            public void CloseMessage(MessageHandle handle) => Closed.Add(handle);
        }

        private readonly SimulatedCameraInfo m_Camera;
        private readonly RecordingStatusMessages m_Messages;
        private readonly TS.MachineSpeedLogger m_Logger = new TS.MachineSpeedLogger { EnableWarnMessageBox = true, WarnCheckIntervalMillis = 60000 };

        public MachineSpeedLoggerTests()
        {
            ServiceExtensions.Services.Uninitialize();
            // The registry was cleared just before, so this camera and the message service below
            // are the ones the logger finds.
            m_Camera = new SimulatedCameraInfo();
            m_Messages = new RecordingStatusMessages();
        }

        public void Dispose() => ServiceExtensions.Services.Uninitialize();

        /// <summary>
        /// Each speed is set and then one line is acquired after the last one, so each value is one
        /// sample for the logger.
        /// </summary>
        private void Run(params double[] speeds)
        {
            foreach (double speed in speeds)
            {
                m_Camera.CurrentSpeed = speed;
                m_Camera.Acquire(m_Camera.LastAcquiredLine + 1);
            }
        }

        [Theory]
        [InlineData(3.0, 1.7, 40, 100, true)]
        [InlineData(3.0, 2.3, 40, 100, false)]
        [InlineData(3.0, 2.3, 20, 100, true)]
        [InlineData(1.5, 0.1, 40, 100, false)]
        [InlineData(1.5, 0.1, 40, 60, true)]
        public void ADropWarnsOnlyAfterTheMinimumSpeedAndBeyondThePercentage(double reached, double dropped, int percent, double minimumMperMin, bool warns)
        {
            // Worked rows: 3.0 to 1.7 falls 43%, past 40, and warns. 3.0 to 2.3 falls 23%, so it
            // warns only at 20. 1.5 to 0.1 warns only with the minimum lowered from 100 to 60, so
            // a reached 1.5 lies below a minimum of 100 but above 60.
            m_Logger.SpeedWarnChangeThresholdPercent = percent;
            m_Logger.WarnSpeedMperMin = minimumMperMin;
            m_Logger.Initialize();

            Run(reached, reached, dropped);

            Assert.Equal(warns ? 1 : 0, m_Messages.Opened.Count);
        }

        [Fact]
        public void AfterAWarningTheSpeedMustBeReachedAgainAndTheNextWarningClosesTheFirst()
        {
            m_Logger.Initialize();

            // The fall to 0.5 after the warning raises no second one, because the speed has not
            // climbed back yet.
            Run(3.0, 3.0, 1.0, 0.5);
            Assert.Single(m_Messages.Opened);
            Run(3.0, 1.0);

            Assert.Equal(2, m_Messages.Opened.Count);
            // Each warning first closes the previous one. The first warning had none, so it closed
            // MessageHandle.Failed.
            Assert.Equal(new List<MessageHandle> { MessageHandle.Failed, m_Messages.Opened[0] }, m_Messages.Closed);
        }

        [Fact]
        public void OnceTheCheckIntervalHasPassedTheDropIsMeasuredFromTheNewSpeed()
        {
            // An interval of -1 has always passed, so the reference speed is taken anew and none
            // of the falls, not even 3.0 to 1.0, warns.
            m_Logger.WarnCheckIntervalMillis = -1;
            m_Logger.Initialize();

            Run(3.0, 3.0, 1.0, 3.0, 2.0, 1.0);

            Assert.Empty(m_Messages.Opened);
        }

        [Fact]
        public void WithoutTheStatusMessagesTheLoggerStaysUninitializedUntilTheyCome()
        {
            ServiceExtensions.Services.Uninitialize();
            new SimulatedCameraInfo();
            m_Logger.Initialize();
            // A camera alone is not enough, so Initialized stays false.
            Assert.False(m_Logger.Initialized);

            // Constructing the service registers it, so the next Initialize succeeds.
            var messages = new RecordingStatusMessages();
            m_Logger.Initialize();
            Assert.True(m_Logger.Initialized);
        }
    }
}
