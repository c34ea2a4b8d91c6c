/*
 * Exercises the shapes used for masks and zones: rotating a shape inside an image of a given size,
 * copying it, repeating it across web lanes and storing shapes in ZoneSettings. It also covers two
 * settings whose getters apply a rule. One is the web viewing selection, which depends on
 * AllowAlt1WebViewing and drives GD.Settings.RotateLiveImage. The other is hot folder client
 * synchronization, which needs RunAsMaster. Lane is a minimal IWebLane that only has left and
 * right edges.
 */
using System.Drawing;
using System.Linq;
using Brilato.Core;
using Brilato.Core.SystemSettings;
using JalbeNix.ServiceRegistry.ServiceContracts;
using Xunit;

namespace TubeScan.Tests.Settings
{
    /// <summary>
    /// The mask and zone shapes as the editors store, turn and repeat them, and the settings that
    /// hold a rule of their own.
    /// </summary>
    public class ZoneShapeTests
    {
        private class Lane : IWebLane
        {
            public double Left { get; set; }
            public double Right { get; set; }
        }

        [Fact]
        public void RotatingTurnsTheShapeInsideTheImageAndBackAgain()
        {
            var box = new nqShapeRectangle(new Point(200, 100), new Size(100, 50));
            var polygon = new nqShapePolygon(new Point(300, 20), new Size(40, 40), new[] { new Point(320, 40), new Point(340, 20) });

            // The rectangle is turned by half a circle, so its far corner (300, 150) becomes the
            // new location: (1000 − 300, 800 − 150) = (700, 650).
            Assert.Equal(new Point(700, 650), box.Rotate(1000, 800).Location);
            // Polygon points map the same way: (320, 40) becomes (1000 − 320, 800 − 40) = (680,
            // 760).
            Assert.Equal(new Point(680, 760), polygon.Rotate(1000, 800).PolygonPoints[0]);
            // Turning twice brings the shape back to its first location.
            Assert.Equal(box.Location, box.Rotate(1000, 800).Rotate(1000, 800).Location);
            Assert.IsType<nqShapePolygon>(polygon.Rotate(1000, 800));
        }

        [Fact]
        public void CopyKeepsItsOwnPoints()
        {
            var polygon = new nqShapePolygon(new Point(0, 0), new Size(10, 10), new[] { new Point(1, 2) });
            nqShape copy = polygon.Copy();
            // If the copy shared the original's point array, this write would show in the
            // original; the assert below shows that it does not.
            copy.PolygonPoints[0] = new Point(9, 9);

            Assert.Equal(nqShapeType.Polygon, copy.ShapeType);
            Assert.Equal(new Point(1, 2), polygon.PolygonPoints[0]);
        }

        [Fact]
        public void MultiplyingRepeatsTheShapeOnEveryLaneFromItsOwnLane()
        {
            IWebLane[] lanes = { new Lane { Left = 0, Right = 500 }, new Lane { Left = 500, Right = 1000 }, new Lane { Left = 1000, Right = 1500 } };
            var ellipse = new nqShapeEllipse(new Point(620, 30), new Size(40, 20));

            var copies = ellipse.Multiply(lanes).ToList();

            // The ellipse at x 620 is in lane 1 (500 to 1000), 120 from that lane's left edge.
            // Each copy keeps the offset of 120 from its own lane's left edge: 0 + 120, 500 + 120
            // and 1000 + 120.
            Assert.Equal(new[] { 120, 620, 1120 }, copies.Select(c => c.Location.X));
            Assert.All(copies, c => Assert.Equal(nqShapeType.Ellipse, c.ShapeType));
            // A shape at 1600 lies in no lane, and Multiply still returns exactly one shape for
            // it.
            Assert.Single(new nqShapeEllipse(new Point(1600, 0), new Size(5, 5)).Multiply(lanes));
        }

        [Fact]
        public void StoredZonesAreCopiesOfTheEditorsShapes()
        {
            var mask = new nqShapeRectangle(new Point(1, 2), new Size(3, 4));
            var zones = new ZoneSettings();
            string changed = null;
            zones.PropertyChanged += (s, e) => changed = e.PropertyName;

            zones.SetZones(new[] { mask }, null, zones.SecondaryZones);
            // Moving the editor's shape after SetZones leaves the stored zone at (1, 2), so
            // SetZones stores copies of the shapes.
            mask.Location = new Point(50, 50);

            Assert.Equal(new Point(1, 2), zones.NoInspectionZones.Single().Location);
            // Passing null for the matrix zones leaves an empty collection.
            Assert.Empty(zones.MatrixZones);
            Assert.NotNull(changed);
        }

        [Fact]
        public void TheAlternativeWebViewIsChosenOnlyWhileAllowedAndTurnsTheImage()
        {
            nqUserSettings previous = GD.Settings;
            GD.Settings = new nqUserSettings();
            try
            {
                var viewing = new WebViewingSettings();
                viewing.SelectedSettingsKey = WebViewingSettings.Alternative;
                // Alternative is refused while AllowAlt1WebViewing is false, and the key falls
                // back to Normal.
                Assert.Equal(nqWebViewingSettings.Normal, viewing.SelectedSettingsKey);

                viewing.AllowAlt1WebViewing = true;
                // Setting "alt1" yields the Alternative key. Selecting it turns on RotateLiveImage
                // both on the viewing settings and on GD.Settings.
                viewing.SelectedSettingsKey = "alt1";
                Assert.Equal(WebViewingSettings.Alternative, viewing.SelectedSettingsKey);
                Assert.True(GD.Settings.RotateLiveImage);
                Assert.True(viewing.RotateLiveImage);

                // Withdrawing the permission sets an active Alternative selection back to Normal
                // and turns the rotation off again.
                viewing.AllowAlt1WebViewing = false;
                Assert.Equal(nqWebViewingSettings.Normal, viewing.SelectedSettingsKey);
                Assert.False(GD.Settings.RotateLiveImage);
            }
            finally
            {
                GD.Settings = previous;
            }
        }

        [Fact]
        public void OnlyAMasterSynchronizesClients()
        {
            var settings = new HotFolderExtensionSettings { SynchronizeClients = true };
            // SynchronizeClients reads false while RunAsMaster is false, even though true was set.
            // Once RunAsMaster is set, the stored true shows.
            Assert.False(settings.SynchronizeClients);
            settings.RunAsMaster = true;
            Assert.True(settings.SynchronizeClients);
        }
    }
}
