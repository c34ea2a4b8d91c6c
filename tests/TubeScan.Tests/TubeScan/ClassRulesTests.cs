/*
 * Pins down the behaviour of several TubeScan classes that can be built without a window: camera
 * settings forwarding, the roll map tracks under licensing, blob filter reuse and blob boxes,
 * strobe window cropping, status messages and the QLink address lookup. Every test runs on a
 * temporary folder set as nqDirectory's base path, on a cleared service registry and on a fresh
 * GD.SystemSettings object. Dispose puts all three back. Objects a test registers, such as the
 * MemorySettingsService entries, live only until that reset.
 */
using System;
using System.IO;
using System.Net;
using System.Reflection;
using System.Windows;
using Brilato.Core;
using Brilato.Core.SystemSettings.QLink;
using Brilato.Licensing;
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using Native;
using TubeScan.Tests.Helpers;
using TubeSpeedAlgorithms;
using TubeSystem;
using Xunit;
using TS = global::TubeScan;

namespace TubeScan.Tests.TubeScan
{
    /// <summary>
    /// The rules of 023's classes that load without WPF, on a configuration folder and a
    /// registry of their own.
    /// </summary>
    [Collection("nqDirectory")]
    public class ClassRulesTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own empty folder, which
        /// Dispose deletes.
        /// </summary>
        private readonly TempFolder m_Folder = new TempFolder();
        /// <summary>
        /// The field initializer runs before the constructor replaces GD.SystemSettings, so this
        /// holds the settings from before the test.
        /// </summary>
        private readonly nqSystemSettings m_PreviousSystemSettings = GD.SystemSettings;

        public ClassRulesTests()
        {
            // Set first, so that nqDirectory paths used by the classes under test point into the
            // temporary folder.
            nqDirectory.BasePath = m_Folder.Path;
            // Clears registrations left by earlier tests, since the classes under test look their
            // services and settings up in this registry.
            ServiceExtensions.Services.Uninitialize();
            GD.SystemSettings = new nqSystemSettings();
        }

        public void Dispose()
        {
            // Undoes the constructor's three changes before deleting the folder, so no later test
            // sees this test's settings, registrations or base path.
            GD.SystemSettings = m_PreviousSystemSettings;
            ServiceExtensions.Services.Uninitialize();
            nqDirectory.BasePath = null;
            m_Folder.Dispose();
        }

        [Fact]
        public void CameraSettingsGoStraightToTheSystemSettingsAndStoreNoNullBayerFilter()
        {
            // As the assertions show, values written through CameraSettings land in
            // GD.SystemSettings, and values read through it come from there.
            var camera = TS.CameraSettings.Instance;
            camera.BlackLevelOffset = 17;
            GD.SystemSettings.CombineStripes = true;
            // A null Bayer filter is stored as an empty string, not as null.
            camera.BayerFilter = null;

            Assert.Equal(17, GD.SystemSettings.BlackLevelOffset);
            Assert.True(camera.CombineStripes);
            Assert.Equal(string.Empty, GD.SystemSettings.BayerFilter);
        }

        [Fact]
        public void WithoutADistanceMonitoringLicenceTheRollMapHasNoMeasurementTrack()
        {
            // Constructing the licence service registers it. It holds no distance monitoring
            // licence, so the builder below must leave the measurement track out.
            new LicenseService();

            // The builder's constructor is not public, so reflection creates it with nonPublic set
            // to true.
            var tracks = (TS.RollmapTrackBuilder)Activator.CreateInstance(typeof(TS.RollmapTrackBuilder), true);

            // -1 marks the absence of a measurement track. With no track at all, the count is zero
            // and the name list is empty.
            Assert.Equal(-1, tracks.MeasurementTrackId);
            Assert.Equal(0, tracks.NumberOfTracks);
            Assert.Empty(tracks.TrackNames);
        }

        [Fact]
        public void BlobFiltersAreRebuiltOnlyForOtherSizesAndTheOldOnesAreDisposed()
        {
            var filters = new TS.BlobFilters(8, 8);
            nqBlobFilter[] first = filters.Filters;
            // Asking again for the same sizes keeps the very same array instance.
            filters.UpdateBlobFilters(8, 8);
            Assert.Same(first, filters.Filters);

            // A different height rebuilds the filters and disposes the old ones. Processing
            // through the old array then throws, while the new third filter processes an empty 8
            // by 8 map to 0.
            filters.UpdateBlobFilters(8, 16);
            using (var featureMap = new ExclusiveNativeBuffer(0, 8, 8, false))
            {
                Assert.Throws<ObjectDisposedException>(() => first[0].Process(featureMap));
                Assert.Equal(0, filters.Filters[2].Process(featureMap));
            }

            // After Dispose, the Filters property is null.
            filters.Dispose();
            Assert.Null(filters.Filters);
        }

        [Fact]
        public void BlobBoxesAreMovedBackByTheRegistrationAndTheirUnionIsTheBoxOfAll()
        {
            var filter = new nqBlobFilter(32, 16, 1);
            using (var featureMap = new ExclusiveNativeBuffer(0, 32, 16, false))
            {
                // Three touching pixels form one blob spanning x 4 to 5 and y 2 to 3. The pixel at
                // (20, 10) forms a second blob.
                foreach (var (x, y) in new[] { (4, 2), (5, 2), (5, 3), (20, 10) })
                {
                    // The byte offset of a pixel is its row times the stride plus its column times
                    // the bytes per pixel.
                    System.Runtime.InteropServices.Marshal.WriteInt32(featureMap.MemoryPtr, y * featureMap.Stride + x * featureMap.BytesPerPixel, 0xFF);
                }
                filter.Process(featureMap);
            }

            // The 3 moves every box back by 3 along x. The first blob becomes left 1, top 2, right
            // 3, bottom 4, and the second becomes 17 to 18 by 10 to 11.
            var infos = TS.BlobInfoExtractor.ReadBlobInfos(new[] { filter }, 3, null);

            var box = System.Drawing.Rectangle.Empty;
            // Index -1 asks for the union of all boxes: left 1 and top 2 come from the first blob,
            // right 18 and bottom 11 from the second.
            Assert.True(infos.GetDefectBox(-1, ref box));
            Assert.Equal(System.Drawing.Rectangle.FromLTRB(1, 2, 18, 11), box);
            Assert.True(infos.GetDefectBox(0, ref box));
            Assert.Equal(System.Drawing.Rectangle.FromLTRB(1, 2, 3, 4), box);
            // Index 2 lies past the two blobs. The call returns false and leaves the box from the
            // previous call untouched.
            Assert.False(infos.GetDefectBox(2, ref box));
            Assert.Equal(System.Drawing.Rectangle.FromLTRB(1, 2, 3, 4), box);
        }

        [Fact]
        public void AZoomedStrobePartTakesTheScreensShapeInsideTheImageAndIsDrawnCentred()
        {
            var zoom = new ZoomConfig();
            // The cropping reads its zoom from this registered ZoomConfig, so the zoom changes
            // below show up in its properties.
            new MemorySettingsService().Add(zoom);
            var cropping = new TS.StrobeWindowCropping { SourceSize = new Size(1000, 500) };
            // Unzoomed, the 2:1 source fits the 400 by 100 screen by its height. It is drawn 200
            // wide, and centring puts its left edge at 100.
            cropping.UpdateScreen(new Size(400, 100));
            Assert.Equal(new Rect(100, 0, 200, 100), cropping.DestinationRect);

            // With zoom 2, the source part takes the screen's 4:1 shape at half the image width,
            // 500 by 125, centred vertically at (500-125)/2 = 187.5. A centre x of 0.9 times 1000
            // = 900 would push its right edge past 1000, so the left edge is held at 500.
            zoom.LiveViewZoom = 2;
            zoom.LiveViewZoomCenterX = 0.9;

            Assert.Equal(new Rect(500, 187.5, 500, 125), cropping.SourceRect);
            // 400 screen pixels over 500 source pixels give a zoom of 0.8. The part fills the
            // whole screen, and its centre 750 is 0.75 of the image width.
            Assert.Equal(0.8, cropping.Zoom);
            Assert.Equal(new Rect(0, 0, 400, 100), cropping.DestinationRect);
            Assert.Equal(0.75, cropping.ViewCenterX);
        }

        [Fact]
        public void AMessageThatWasNeverShownCannotBeChanged()
        {
            // This fresh service never returned handle 1 from a popup, so the change is refused.
            Assert.False(new TS.StatusMessageService().ChangeMessage((MessageHandle)1, "Speed dropped"));
        }

        [Fact]
        public void WithoutTheNasTheQLinkAddressIsLocal()
        {
            var qlink = new QLinkConfiguration();
            // Registers the configuration that ReadAddressInfo writes into. The manager below is
            // made through its non-public constructor, with ip_address left as constructed.
            new MemorySettingsService().Add(qlink);

            ((TS.QLinkManager)Activator.CreateInstance(typeof(TS.QLinkManager), true)).ReadAddressInfo();

            // With no NAS address, the public address is "local".
            Assert.Equal("local", qlink.PublicQLinkIPAddress);
        }

        /// <summary>
        /// The NAS as found on Windows through the orders folder's link (a UNC path, which a link
        /// here cannot give), its commands answered by a script; loopback addresses only, nothing
        /// is connected to.
        /// </summary>
        [Theory]
        [InlineData("eth0,eth1,eth2", "127.0.0.2", "BB:BB:BB:BB:BB:BB", "press")]
        [InlineData("eth0,eth2", "unconnected", "", "")]
        public void TheNasInterfaceGivesTheWakeUpMacAndAnotherConnectedOneThePublicAddress(string devices, string publicAddress, string publicMac, string publicName)
        {
            // The NAS is given the loopback address, which is written into the manager's private
            // ip_address field by reflection below.
            string nas = IPAddress.Loopback.ToString();
            string script = Path.Combine(m_Folder.Path, "nas.sh");
            File.WriteAllText(script, "read answer\ncase \"$*\" in\n" +
                "\"ifconfig eth0\") echo \"eth0 HWaddr AA:AA:AA:AA:AA:AA\"; echo \"  inet addr:" + nas + "  Bcast\";;\n" +
                "\"ifconfig eth1\") echo \"eth1 HWaddr BB:BB:BB:BB:BB:BB\"; echo \"  inet addr:127.0.0.2  Bcast\";;\n" +
                "\"ifconfig eth2\") echo \"eth2 HWaddr CC:CC:CC:CC:CC:CC\";;\n" +
                "\"nslookup 127.0.0.2\") echo \"Name:    press\";;\n" +
                "esac\n");
            // The script matches "$*" against whole command texts such as "ifconfig eth0", so the
            // formatted commands must reach it through the {1} of Login, run by /bin/sh.
            var qlink = new QLinkConfiguration
            {
                NetworkDevices = devices, NetworkInfoCommand = "ifconfig {0}", NSLookupCommand = "nslookup {0}",
                CommunicationCommand = "/bin/sh", Login = "\"" + script + "\" {1}",
            };
            new MemorySettingsService().Add(qlink);
            var manager = (TS.QLinkManager)Activator.CreateInstance(typeof(TS.QLinkManager), true);
            typeof(TS.QLinkManager).GetField("ip_address", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(manager, nas);

            manager.ReadAddressInfo();

            // eth0 holds the NAS address, so its MAC is the wake-up MAC. The first row finds eth1
            // connected and takes its address, MAC and looked-up name as the public ones. The
            // second row, left with the unaddressed eth2, reports "unconnected" and empty strings.
            Assert.Equal("AA:AA:AA:AA:AA:AA", qlink.MacAddress);
            Assert.Equal(publicAddress, qlink.PublicQLinkIPAddress);
            Assert.Equal(publicMac, qlink.PublicQLinkMacAddress);
            Assert.Equal(publicName, qlink.PublicQLinkHostName);
        }
    }
}
