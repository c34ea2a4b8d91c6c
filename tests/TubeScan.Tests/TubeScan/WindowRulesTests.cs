/*
 * Drives two WinForms windows through their controls without a user: the exit dialog's two
 * buttons, and the camera error list's refresh. Controls are found by type and by text in each
 * form's top-level Controls collection. Renaming a button text or moving the list into a container
 * would break these lookups. The collection attribute keeps this class from running alongside the
 * other window tests.
 */
using System.Linq;
using System.Windows.Forms;
using TubeHardware;
using TubeScan.Tests.TubeForms;
using Xunit;
using TS = global::TubeScan;

namespace TubeScan.Tests.TubeScan
{
    /// <summary>
    /// 023's WinForms windows that the main window opens.
    /// </summary>
    [Collection(nameof(WindowCollection))]
    public class WindowRulesTests
    {
        [Fact]
        public void ExitEndsTheProgramAndCancelOnlyHidesTheWindow()
        {
            using (var window = new TS.ExitWindow())
            {
                int closes = 0;
                window.CloseProgram += () => closes++;
                Button[] buttons = window.Controls.OfType<Button>().ToArray();

                window.Show();
                // Cancel hides the window without raising CloseProgram. Exit further down also
                // hides it and raises the event exactly once.
                buttons.Single(b => b.Text == "Cancel").PerformClick();
                Assert.False(window.Visible);
                Assert.Equal(0, closes);

                window.Show();
                buttons.Single(b => b.Text == "Exit").PerformClick();
                Assert.False(window.Visible);
                Assert.Equal(1, closes);
            }
        }

        [Fact]
        public void CameraErrorsListTheCountersOfTheRunningCameraThreadAndOfItsCaptureStatus()
        {
            // The form reads the counters through this callback on every refresh, so changing the
            // local changes what the next refresh lists. While it is null, the list stays empty.
            tsCameraErrorCounters current = null;
            using (var form = new TS.nqCameraErrorsForm("Stripe cameras", () => current))
            {
                ListBox list = form.Controls.OfType<ListBox>().Single();
                form.RefreshCounters();
                Assert.Empty(list.Items);

                current = new tsCameraErrorCounters { TIMING_Errors = 3 };
                current.IS_CAP_STATUS_Errors.Total = 5;
                form.RefreshCounters();

                Assert.Contains("TIMING_Errors: 3", list.Items.Cast<string>());
                Assert.Contains("IS_CAP_STATUS: Total: 5", list.Items.Cast<string>());
                // A counter left at its default, such as OtherErrors here, is not listed.
                Assert.DoesNotContain(list.Items.Cast<string>(), item => item.Contains("OtherErrors"));
            }
        }
    }
}
