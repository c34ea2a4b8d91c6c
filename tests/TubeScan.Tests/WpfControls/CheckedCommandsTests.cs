/*
 * Checks the command behind a toggle button: executing it flips a checked state its owner keeps
 * and runs an action, while its text and availability follow two flags.
 */
using TubeWpfControls.Commands;
using Xunit;

namespace TubeScan.Tests.WpfControls
{
    /// <summary>
    /// The commands of the editor's toggle buttons (online status, lane tool).
    /// </summary>
    public class CheckedCommandsTests
    {
        private bool m_Online;
        private bool m_Offline;
        private bool m_Checked;
        private int m_Executed;

        /// <summary>
        /// Every lambda reads or writes this test's fields, so each test drives the command only by
        /// setting them, and m_Checked is the sole home of the checked state.
        /// </summary>
        private CheckedTextRelayCommand Create()
        {
            return new CheckedTextRelayCommand(this, p => m_Executed++, p => m_Online, p => m_Offline,
                "DEMO", "OFFLINE", "ONLINE", value => m_Checked = value, p => m_Checked);
        }

        [Fact]
        public void ExecutingFlipsTheStateTheOwnerKeepsAndThenRunsTheAction()
        {
            var command = Create();

            command.Execute(null);
            Assert.True(m_Checked);
            Assert.Equal(1, m_Executed);

            command.Execute(null);
            // Read back through IsChecked, showing the second run flipped the owner's value back
            // to false.
            Assert.False(command.IsChecked);
            Assert.Equal(2, m_Executed);
        }

        [Fact]
        public void TheTextShowsTheSecondStateElseWhetherTheCommandCanExecute()
        {
            var command = Create();
            Assert.Equal("DEMO", command.Text);

            m_Online = true;
            Assert.Equal("ONLINE", command.Text);
            Assert.True(command.CanExecute(null));

            m_Online = false;
            m_Offline = true;
            Assert.Equal("OFFLINE", command.Text);
            Assert.False(command.CanExecute(null));
        }
    }
}
