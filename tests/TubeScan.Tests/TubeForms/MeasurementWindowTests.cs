/*
 * Drives the measurement tool window and its dialogs through reflection: private fields are read
 * by name, and the picture box's protected mouse methods and the windows' private click handlers
 * are called directly. Each test therefore runs the same code a user press would, without needing
 * real input. The constructor resets the service registry, registers in-memory measurement,
 * distance-monitoring, hardware and web-viewing settings, puts a reference image in GD.Memory and
 * starts counting reference-image refreshes; Dispose undoes all three. A zone is placed by running
 * the add-single-zone handler first and then pressing the picture box. The tests expect it to
 * reach m_Measurement only when the close handler runs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Brilato.Core;
using Brilato.Core.DistanceMonitoring;
using Brilato.Core.Services;
using Brilato.Core.SystemSettings;
using ImageUI;
using JalbeNix.ServiceRegistry;
using TubeControls;
using TubeForms;
using TubeScan.Tests.TubeForms;
using TubeScan.Tests.Helpers;
using Xunit;

namespace TubeScan.Tests.Measurement
{
    /// <summary>
    /// The measurement tool as the inspection settings window opens it, with its zone settings and
    /// multi zone dialogs, worked through their own handlers on a reference image with an edge at
    /// x 50 (100 × 40 pixels, 0.1 mm a pixel). The results window holds the WPF details window and
    /// does not load under Mono.
    /// </summary>
    [Collection(nameof(WindowCollection))]
    public class MeasurementWindowTests : IDisposable
    {
        /// <summary>
        /// The settings object the window reads and writes; the tests inspect its MeasurementZones
        /// directly, and the cancel test seeds it before the window opens.
        /// </summary>
        private readonly MeasurementSettings m_Measurement = new MeasurementSettings();
        /// <summary>
        /// These limits are what the assertions trace: a new reticle gets a 40 × 10 processing
        /// area, and the multi zone dialog may not exceed 20 zones in total.
        /// </summary>
        private readonly nqSystemSettingDistanceMonitoring m_DistanceMonitoring = new nqSystemSettingDistanceMonitoring
        {
            InitialProcessingAreaWidth = 40,
            InitialProcessingAreaHeight = 10,
            MaximumNumberOfZonesAllowed = 20
        };
        /// <summary>
        /// Counts RefreshReferenceImageEvent raises, so a test can check that closing the tool asks
        /// for exactly one refresh.
        /// </summary>
        private int m_Refreshed;

        public MeasurementWindowTests()
        {
            // Clears whatever services an earlier test registered, so that only the settings added
            // below are present.
            ServiceExtensions.Services.Uninitialize();
            var settings = new MemorySettingsService();
            settings.Add(m_Measurement);
            settings.Add(m_DistanceMonitoring);
            settings.Add(new HardwareSettings());
            settings.Add(new WebViewingSettings());
            // Both the tool and the zone placement work on this image; the assertions on x near 50
            // depend on it.
            GD.Memory.mReference = MeasurementDomainTests.EdgeAt(50);
            // Constructed only for what its constructor does; the instance is not kept.
            new ReferenceImageProvider();
            // GD.SystemProvider is static and shared across tests, which is why Dispose removes
            // this handler again.
            GD.SystemProvider.RefreshReferenceImageEvent += OnRefreshed;
        }

        public void Dispose()
        {
            // Undone in the reverse order of the constructor, so the next test starts with no
            // handler, no reference image and no services.
            GD.SystemProvider.RefreshReferenceImageEvent -= OnRefreshed;
            GD.Memory.mReference = null;
            ServiceExtensions.Services.Uninitialize();
        }

        private void OnRefreshed()
        {
            m_Refreshed++;
        }

        /// <summary>
        /// Reads a non-public instance field by name; a wrong name makes GetField return null, and
        /// the following GetValue call then throws NullReferenceException.
        /// </summary>
        private static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
        }

        private static List<MeasurementData> ZoneData(nqMeasurementToolWindow window)
        {
            // ZoneData is the window's working list of zones, which is separate from m_Measurement
            // until the tool closes.
            return (List<MeasurementData>)typeof(nqMeasurementToolWindow).GetProperty("ZoneData", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(window);
        }

        private static object Call(object owner, string name, params object[] arguments)
        {
            // Takes the first method with this name and this number of parameters, so with
            // overloads of equal arity the arguments must suit whichever one is found first. An
            // exception thrown inside arrives wrapped in TargetInvocationException.
            MethodInfo method = owner.GetType().GetMethods(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
                .First(m => m.Name == name && m.GetParameters().Length == arguments.Length);
            return method.Invoke(owner, arguments);
        }

        private static void Press(PictureBox box, Point client)
        {
            // Calling the protected OnMouseDown and OnMouseUp raises the box's own mouse events,
            // so the window's handlers run just as for a real left click at this client point.
            Call(box, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, client.X, client.Y, 0));
            Call(box, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, client.X, client.Y, 0));
        }

        /// <summary>
        /// A value entered on a numeric box: limited, handed to the window's handler, shown as
        /// accepted.
        /// </summary>
        private static void Enter(nqNumericTextBox box, object value)
        {
            // The single value becomes a one-element argument array, so Call picks Commit's
            // one-parameter overload; both the int and the double arguments used below go through
            // this path.
            Call(box, "Commit", value);
        }

        [Fact]
        public void AZonePlacedOnTheEdgeIsStoredInTheSettingsWhenTheToolCloses()
        {
            // The zone-settings-changed event lives on a shared singleton, so the handler is
            // removed in finally even when an assertion fails.
            int changes = 0;
            Action changed = () => changes++;
            SystemProvider.Instance.MeasurementZoneSettingsChangedEvent += changed;
            try
            {
                var window = new nqMeasurementToolWindow { TopMost = true };
                window.Show();
                var box = Field<PictureBox>(window, "pictureBox_ReferenceImage");
                // The middle of the client area maps onto the middle of the 100-pixel-wide image,
                // which is where the edge at x 50 lies.
                var center = new Point(box.ClientSize.Width / 2, box.ClientSize.Height / 2);

                // Runs the add-single-zone handler first; the press that follows is what places
                // the zone.
                Call(window, "buttonAddSingleZone_Click", window, EventArgs.Empty);
                Press(box, center);
                Assert.Single(ZoneData(window));
                // The zone exists only in the window's list at this point; nothing has been
                // written to the settings yet.
                Assert.Empty(m_Measurement.MeasurementZones);

                Call(window, "button_Close_Click", window, EventArgs.Empty);

                MeasurementData zone = Assert.Single(m_Measurement.MeasurementZones);
                ReticleData reticle = Assert.Single(zone.Reticles);
                // A tolerance of one pixel either side of the edge at 50 is accepted for where the
                // reticle lands.
                Assert.InRange(reticle.Location.X, 49, 51);
                // Matches InitialProcessingAreaWidth and InitialProcessingAreaHeight from
                // m_DistanceMonitoring.
                Assert.Equal(new Size(40, 10), new Size(reticle.ProcessingAreaWidth, reticle.ProcessingAreaHeight));
                Assert.Equal(zone.Id, reticle.ParentId);
                Assert.False(zone.ReferenceFailed);
                // Closing must raise the settings-changed event exactly once and ask for exactly
                // one reference refresh.
                Assert.Equal(1, changes);
                Assert.Equal(1, m_Refreshed);
                Assert.False(window.Visible);
            }
            finally
            {
                SystemProvider.Instance.MeasurementZoneSettingsChangedEvent -= changed;
            }
        }

        [Fact]
        public void CancelLeavesTheStoredZonesAsTheyWere()
        {
            // Seeds one stored zone with Id 1 and a reticle at (50, 20) to compare against after
            // cancelling.
            m_Measurement.MeasurementZones = new List<MeasurementData> { m_Measurement.NewZoneFromDefault(1) };
            m_Measurement.MeasurementZones[0].Id = 1;
            m_Measurement.MeasurementZones[0].Reticles[0].Location = new Point(50, 20);
            var window = new nqMeasurementToolWindow { TopMost = true };
            window.Show();
            var box = Field<PictureBox>(window, "pictureBox_ReferenceImage");

            Call(window, "buttonAddSingleZone_Click", window, EventArgs.Empty);
            // A quarter of the width lands at about x 25 in the image, away from the seeded zone,
            // so a second zone is added rather than the first being selected.
            Press(box, new Point(box.ClientSize.Width / 4, box.ClientSize.Height / 2));
            Assert.Equal(2, ZoneData(window).Count);
            Call(window, "button_Cancel_Click", window, EventArgs.Empty);

            // After cancel the stored list still holds only the seeded zone, with its reticle
            // where it was put.
            Assert.Equal(new Point(50, 20), Assert.Single(m_Measurement.MeasurementZones).Reticles[0].Location);
        }

        [Fact]
        public void AToleranceIsLimitedToTheProcessingAreaAcrossTheMeasuringDirection()
        {
            var window = new nqMeasurementToolWindow { TopMost = true };
            window.Show();
            var box = Field<PictureBox>(window, "pictureBox_ReferenceImage");
            var center = new Point(box.ClientSize.Width / 2, box.ClientSize.Height / 2);
            Call(window, "buttonAddSingleZone_Click", window, EventArgs.Empty);
            Press(box, center);

            // Pressing the zone selects its reticle and opens its settings.
            Press(box, center);
            // The zone settings editor is a field of the tool window; the second press on the zone
            // is expected to have made it visible.
            var editor = Field<nqMeasurementZoneSettingsWindow>(window, "reticleSettingsEditor");
            Assert.True(editor.Visible);
            // 7.5 mm is more than the processing area allows across the measuring direction, so
            // the stored value is expected to be cut down; 1.5 mm fits.
            Enter(Field<nqNumericTextBox>(editor, "textBoxPositiveTolerance"), 7.5);
            Enter(Field<nqNumericTextBox>(editor, "textBoxNegativeTolerance"), 1.5);

            MeasurementData zone = Assert.Single(ZoneData(window));
            // A vertical zone 40 pixels wide at 0.1 mm a pixel allows 4 mm.
            Assert.Equal(4.0, zone.PositiveToleranceInMillimeter, 6);
            // The negative tolerance is entered as 1.5 but expected back as -1.5, so it is stored
            // with a negative sign.
            Assert.Equal(-1.5, zone.NegativeToleranceInMillimeter, 6);
        }

        [Fact]
        public void AMultiZoneGridIsHeldToTheZonesStillAllowed()
        {
            // Starts from 8 zones already in the editor, which leaves room for 12 more under the
            // limit of 20.
            using (var dialog = new nqMeasurementAddMultiZone { NumberOfCurrentMeasurementZonesInEditor = 8 })
            {
                dialog.Show();
                Enter(Field<nqNumericTextBox>(dialog, "nqNumericTextBoxVertical"), 3);
                // The entries ask for a 5 × 3 grid, which would add 15 zones and give 23 in total,
                // 3 over the limit.
                Enter(Field<nqNumericTextBox>(dialog, "nqNumericTextBoxHorizontal"), 5);

                Call(dialog, "button_Close_Click", dialog, EventArgs.Empty);

                // 8 zones and a grid of 4 × 3 make the 20 allowed.
                Assert.Equal(4, dialog.NumberOfZonesX);
                Assert.Equal(3, dialog.NumberOfZonesY);
                // The dialog still closes with OK; only the horizontal count is reduced, from 5 to
                // 4, while the vertical count of 3 is kept.
                Assert.Equal(DialogResult.OK, dialog.DialogResult);
            }
        }
    }
}
