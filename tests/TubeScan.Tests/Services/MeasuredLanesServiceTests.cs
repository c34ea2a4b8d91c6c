/*
 * Runs the measured-lanes service through one measurement cycle against a synthetic reference
 * image. A start request asks for a reference image, and the image yields lane borders. A trim
 * option then narrows the outer borders, and a second start confirms them. The test then covers a
 * reference without print, which fails, and a start followed by a cancel. The service instance is
 * kept so the test can hand it images, while state and lanes are read through the registry's
 * IMeasuredLanesService.
 */
using System;
using System.Linq;
using System.Drawing;
using Brilato.Core.Services.Lanes;
using Brilato.Core.SystemSettings;
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using TubeScan.Tests.Helpers;
using Xunit;

namespace TubeScan.Tests.Services
{
    public class MeasuredLanesServiceTests : IDisposable
    {
        public MeasuredLanesServiceTests()
        {
            // xUnit builds a new instance for every test and disposes it afterwards, so clearing
            // the static registry here and in Dispose keeps services from other tests out of this
            // one.
            ServiceExtensions.Services.Uninitialize();
        }

        public void Dispose()
        {
            ServiceExtensions.Services.Uninitialize();
        }

        /// <summary>
        /// A white web 100 columns wide with printed lanes (black and white rows) in the columns
        /// 10-29, 40-69 and 80-89.
        /// </summary>
        private static Bitmap Reference(bool printed = true)
        {
            // Each of the 100 columns becomes 0.5 mm at the resolution the test configures, so the
            // whole web is 50 mm wide.
            var bitmap = new Bitmap(100, 20);
            for (int x = 0; x < 100; x++)
            {
                bool lane = printed && ((x >= 10 && x < 30) || (x >= 40 && x < 70) || (x >= 80 && x < 90));
                for (int y = 0; y < 20; y++)
                {
                    // Alternating black and white rows give the printed columns contrast, while
                    // unprinted columns stay plain white.
                    bitmap.SetPixel(x, y, lane && y % 2 == 0 ? Color.Black : Color.White);
                }
            }
            return bitmap;
        }

        [Fact]
        public void MeasurementWalksFromStartRequestToConfirmationOrCancel()
        {
            var settings = new MemorySettingsService();
            // With 0.5 mm per image column, a border at column 35 is reported as 17.5 mm.
            settings.Add(new HardwareSettings { StripeCameraResolutionMM = 0.5 });
            // The instance is only constructed here, before Initialize, and the registry then
            // starts it.
            var service = new MeasuredLanesService();
            Assert.True(ServiceExtensions.Services.Initialize());
            var lanes = (IMeasuredLanesService)ServiceExtensions.Services[ServiceType.LaneService];
            int requests = 0;
            // Counts how often the service asks for a reference image; each start request from the
            // waiting or finished states adds one.
            lanes.ReferenceImageRequested += () => requests++;

            Assert.Equal(LaneServiceState.WaitingForStart, lanes.State);
            lanes.TriggerStartRequest(true);
            Assert.Equal(LaneServiceState.WaitingForReference, lanes.State);
            Assert.Equal(1, requests);
            Assert.Empty(lanes.GetLanes());

            using (Bitmap reference = Reference())
            {
                service.SetReferenceImage(reference);
            }
            Assert.Equal(LaneServiceState.WaitingForConfirmation, lanes.State);
            // Borders fall in the middle of each unprinted gap, (30 + 40) / 2 = 35 and (70 + 80) /
            // 2 = 75, and the web edges 0 and 100 are the outer borders: 0, 35 × 0.5, 75 × 0.5,
            // 100 × 0.5.
            Assert.Equal(new[] { 0, 17.5, 37.5, 50 }, lanes.GetLanes());
            lanes.SetTrimKnifes(true);
            // With trimming, the outer borders move to the first and last printed columns: 10 ×
            // 0.5 = 5 and 90 × 0.5 = 45.
            Assert.Equal(new[] { 5, 17.5, 37.5, 45 }, lanes.GetLanes());
            // The zone editor's lanes: the same borders in image columns.
            IWebLane[] webLanes = ((ILaneService)ServiceExtensions.Services[ServiceType.LaneService]).GetWebLanes();
            // The web lanes are in image columns, not millimetres, and start at the trimmed edge
            // of 10 rather than 0.
            Assert.Equal(new double[] { 10, 35, 75 }, webLanes.Select(l => l.Left));
            Assert.Equal(new double[] { 35, 75, 90 }, webLanes.Select(l => l.Right));
            // A start request while waiting for confirmation confirms the lanes and does not ask
            // for another image.
            lanes.TriggerStartRequest(true);
            Assert.Equal(LaneServiceState.Confirmed, lanes.State);
            Assert.Equal(MeasuredLanesService.NoFault, lanes.Fault);

            // A reference without print finds no lane; a measurement may also be canceled.
            lanes.TriggerStartRequest(true);
            using (Bitmap blank = Reference(false))
            {
                service.SetReferenceImage(blank);
            }
            Assert.Equal(LaneServiceState.Canceled, lanes.State);
            Assert.Equal(MeasuredLanesService.NoLanesFound, lanes.Fault);

            // This is the third reference request; passing false right after it cancels the
            // measurement and leaves no lanes.
            lanes.TriggerStartRequest(true);
            lanes.TriggerStartRequest(false);
            Assert.Equal(LaneServiceState.Canceled, lanes.State);
            Assert.Empty(lanes.GetLanes());
            Assert.Equal(3, requests);
        }
    }
}
