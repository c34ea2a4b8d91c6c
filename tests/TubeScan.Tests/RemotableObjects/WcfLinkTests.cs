/*
 * Runs the editor's client proxies against real WCF service hosts in the same process. The
 * constructor switches the shared WcfSessionConfiguration to TCP on a block of free loopback
 * ports. Host opens a ServiceHost on one service object for each listed contract, and Channel
 * builds the client proxy from the same configuration, so both ends agree on binding settings.
 * Each test wires service events to act as TubeScan's handlers, calls through the proxy and
 * asserts what arrived; Dispose aborts the hosts and restores the configuration.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using Brilato.Licensing;
using JalbeNix.ServiceRegistry;
using Native;
using RemotableObjects.WcfClient;
using RemotableObjects.WcfService;
using RemotableObjects.WcfService.Implementation;
using RemotableObjects.WcfService.Interface;
using RemoteCore.WCF.ClientServer;
using RemoteCore.WCF.Configuration;
using TubeContracts.Enums;
using TubeRecorder;
using TubeScan.Tests.Helpers;
using TubeStorage.Binary;
using TubeSystem;
using TubeSystem.Objects;
using TubeSystem.Objects.Orders;
using TubeSystem.StateManager.Production;
using TubeSystem.Workflow.NetCounters;
using TubeWpfControls;
using Xunit;

namespace TubeScan.Tests.RemotableObjects
{
    /// <summary>
    /// The editor's link to TubeScan over net.tcp on 127.0.0.1 (Mono has no named pipes), with the
    /// settings' defaults but the port.
    /// </summary>
    [Collection("nqDirectory")]
    public class WcfLinkTests : IDisposable
    {
        /// <summary>
        /// Field initializers run before the constructor body, so these hold the configuration as
        /// it was before this test changed it. The nqDirectory collection keeps xunit from running
        /// its tests in parallel, so no other test in it sees the change.
        /// </summary>
        private readonly int m_SavedPort = WcfSessionConfiguration.TcpPort;
        private readonly bool m_SavedUseTcp = WcfSessionConfiguration.UseTcp;
        private readonly List<ServiceHost> m_Hosts = new List<ServiceHost>();

        public WcfLinkTests()
        {
            WcfSessionConfiguration.UseTcp = true;
            // Six consecutive ports, starting at the one stored as TcpPort, are checked free
            // before any host opens.
            WcfSessionConfiguration.TcpPort = FreePorts(6);
        }

        public void Dispose()
        {
            // Abort ends each host at once, without waiting for channels that a failing test may
            // have left open.
            m_Hosts.ForEach(host => host.Abort());
            WcfSessionConfiguration.TcpPort = m_SavedPort;
            WcfSessionConfiguration.UseTcp = m_SavedUseTcp;
        }

        /// <summary>
        /// The first of count free ports in a row on the loopback address.
        /// </summary>
        private static int FreePorts(int count)
        {
            // Each attempt gets a free base port by listening on port 0, releases it, then binds
            // that port and the count - 1 after it. If any is taken, the SocketException is
            // swallowed and a new base is tried; on the twenty-first attempt the filter fails and
            // the exception escapes. Example: count 6 with base 50000 needs 50000 to 50005 free.
            for (int attempt = 0; ; attempt++)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                int first = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                var taken = new List<TcpListener>();
                try
                {
                    for (int i = 0; i < count; i++)
                    {
                        var listener = new TcpListener(IPAddress.Loopback, first + i);
                        listener.Start();
                        taken.Add(listener);
                    }
                    return first;
                }
                catch (SocketException) when (attempt < 20)
                {
                }
                finally
                {
                    // Every probe listener is stopped, on success too, so the hosts can bind the
                    // ports afterwards.
                    taken.ForEach(listener => listener.Stop());
                }
            }
        }

        private void Host(object service, params Type[] contracts)
        {
            // Hosting a given instance sends every call to this one object, so clients reach the
            // test's own handlers and data.
            var host = new ServiceHost(service);
            foreach (Type contract in contracts)
            {
                // One endpoint per contract, with a binding built from the same configuration
                // values that Channel hands to the client factories.
                host.AddServiceEndpoint(contract, WcfBindings.Create(WcfSessionConfiguration.DataContractType, true, WcfSessionConfiguration.TransferMode,
                    WcfSessionConfiguration.TcpSecurityMode, WcfSessionConfiguration.TcpReliableSessionEnabled, WcfSessionConfiguration.PipeSecurityMode),
                    WcfServiceEndpoints.Address(contract, true));
            }
            host.Open();
            m_Hosts.Add(host);
        }

        /// <summary>
        /// Passes the current configuration and the known-types registry to a Client factory
        /// method, given as a method group.
        /// </summary>
        private static T Channel<T>(Func<DataContractType, bool, TransferMode, SecurityMode, bool, NetNamedPipeSecurityMode, BinaryTypeDef, T> make)
        {
            return make(WcfSessionConfiguration.DataContractType, WcfSessionConfiguration.UseTcp, WcfSessionConfiguration.TransferMode, WcfSessionConfiguration.TcpSecurityMode,
                WcfSessionConfiguration.TcpReliableSessionEnabled, WcfSessionConfiguration.PipeSecurityMode, nqRegisterKnownBinaryTubeScanTypes.Instance);
        }

        [Fact]
        public void EditorReadsTheStaticSizesTubeScanWritesThroughAHostedConfigService()
        {
            var service = new WcfConfigService();
            // As TubeScanMain.ConfigServer_GetStaticSizesEvt writes them, leaving the stream at its end.
            service.GetStaticSizesEvt += () =>
            {
                var ms = new MemoryStream();
                var bw = new BinaryWriter(ms);
                bw.Write(1000);
                bw.Write(4);
                bw.Write(250);
                bw.Write(2);
                return ms;
            };
            Host(service, typeof(IWcfConfigService));

            var channel = Channel<IWcfConfigService>(Client.MakeWcfConfigChannel);
            // The four integers are read in the order the handler wrote them, so 1000, 4, 250 and
            // 2 map to reference images, images per lane, repeats and current images per lane.
            new nqWcfConfigInfo(channel).GetStaticSizes(out int referenceImages, out int imagesPerLane, out int repeats, out int currentImagesPerLane);

            Assert.Equal(new[] { 1000, 4, 250, 2 }, new[] { referenceImages, imagesPerLane, repeats, currentImagesPerLane });
            ((IContextChannel)channel).Close();
        }

        private class PresenterCount : nqIDefectsPresenter
        {
            public int Invalidates;
            public void NotifyUpdate(DefectsData aDefectsData, NotifyAction aNotifyAction) => Invalidates += aNotifyAction == NotifyAction.Invalidate ? 1 : 0;
        }

        [Fact]
        public void EditorTakesOverOnlyNewDefectsAndTheClosedWasteRangeKeepingItsAcceptance()
        {
            var program = new DefectsData();
            // The service reads straight from program, the data TubeScan records into.
            var service = new WcfDataService(program, () => RollTicket.Empty);
            service.ReadAllMachineCounters += (out bool stopped, out ProductionStateId state, out int repeats, out int labels, out int goodLabels, out int badLabels, out int goodRepeats, out int badRepeats) =>
            {
                stopped = false;
                state = ProductionStateId.InProduction;
                repeats = 8;
                labels = 16;
                goodLabels = 14;
                badLabels = 2;
                goodRepeats = 6;
                badRepeats = 2;
            };
            Host(service, typeof(IWcfDataService));
            var presenter = new PresenterCount();
            var editor = new nqWcfDefectsData(Channel<IWcfDataService>(Client.MakeWcfDataChannel), new nqDefectPresentersRegistrar { Presenter = presenter }, null);

            // Program moves to position 3 and opens a manual waste range with a large defect on
            // lane 2. The editor holds that lane at index 1 and reports it as mask bit 1, 0b10.
            program.IncrementCurrentPositionAndMaximum(false, 3);
            program.rmwAddLaneDefectOnCurrentPosition(2, 0, WasteState.Manual | WasteState.Start, LaneDefectSize.Large);
            editor.GetAllMachineCountersAndMasks(out bool maxPosSet, out ProductionStateId productionState, out _, out double position, out int repeatTotal, out _, out _, out _, out _, out _,
                out uint lanes, out RollState rollState, out double labelsPerRepeat, out double defectiveShare);
            editor.UpdateAllDataOpt(lanes, rollState, labelsPerRepeat, defectiveShare, maxPosSet);
            editor.RefreshRepeatErrors();

            // The ratios agree with the handler's numbers: 16 labels over 8 repeats gives 2.0, and
            // 2 bad over 8 repeats gives 0.25. A range with only a start shows Stop as
            // double.MaxValue.
            Assert.Equal((false, ProductionStateId.InProduction, 3.0, 8, 0b10u, 2.0, 0.25), (maxPosSet, productionState, position, repeatTotal, lanes, labelsPerRepeat, defectiveShare));
            Assert.Equal(LaneDefectSize.Large, Assert.Single(editor.Defects[1]).DefectSize);
            Assert.Equal(double.MaxValue, Assert.Single(editor.LaneWaste[1]).Stop);
            Assert.Equal(1, presenter.Invalidates);

            // Acceptance is state that only the editor holds, so the next update must add to its
            // list, not replace it.
            editor.Defects[1][0].Toggle(true);
            program.IncrementCurrentPositionAndMaximum(false, 2);
            program.rmwAddLaneDefectOnCurrentPosition(2, 1, WasteState.Manual | WasteState.Stop, LaneDefectSize.Small);
            editor.GetAllMachineCountersAndMasks(out maxPosSet, out _, out _, out _, out _, out _, out _, out _, out _, out _, out lanes, out rollState, out labelsPerRepeat, out defectiveShare);
            editor.UpdateAllDataOpt(lanes, rollState, labelsPerRepeat, defectiveShare, maxPosSet);

            Assert.False(maxPosSet);
            // The defect at 3 keeps its acceptance, the one at 5 is appended, and the waste range
            // now reads as closed from 3 to 4.
            Assert.Equal(new[] { 3.0, 5.0 }, editor.Defects[1].ConvertAll(e => e.DefectPosition));
            Assert.True(editor.Defects[1][0].Accepted);
            Assert.Equal((3.0, 4.0), (editor.LaneWaste[1][0].Start, editor.LaneWaste[1][0].Stop));

            editor.RefreshRepeatErrors();
            // Passing maxPosSet as true takes the data over again; the presenter ends with 2
            // invalidates in all.
            editor.UpdateAllDataOpt(lanes, rollState, labelsPerRepeat, defectiveShare, true);
            editor.RefreshRepeatErrors();
            Assert.Equal(2, presenter.Invalidates);
            // The editor's next counter read reports the cleared program data as maxPosSet.
            program.Clear();
            editor.GetAllMachineCountersAndMasks(out maxPosSet, out _, out _, out _, out _, out _, out _, out _, out _, out _, out _, out _, out _, out _);
            Assert.True(maxPosSet);
        }

        [Fact]
        public void NetCountersAndRollStatesTheEditorSendsReachTubeScan()
        {
            // The provider always returns this ticket, so any state change the service applies
            // lands on it.
            var production = new RollTicket { RollUniqueID = "live", RollID = "R1" };
            production.ChangeState(RollState.InProduction);
            var service = new WcfWorkflowService(() => production);
            var programCounters = new WebNetCountersSupport();
            var typeIO = new BinaryTypeIO(nqRegisterKnownBinaryTubeScanTypes.Instance);
            // As TubeScanMain.WorkflowServer_UpdateNetCountersEvt reads them.
            service.UpdateNetCountersEvt += data =>
            {
                using (var br = new BinaryReader(data))
                {
                    // ReadObject fills the existing programCounters instance, which the assertions
                    // then read.
                    typeIO.ReadStart(br);
                    typeIO.ReadObject<WebNetCountersSupport>(br, programCounters);
                }
            };
            Host(service, typeof(IWcfWorkflowService), typeof(IWcfRollTicketChangeService));

            new nqWcfWorkflow(Channel<IWcfWorkflowService>(Client.MakeWcfWorkflowChannel)).UpdateNetCounters(new WebNetCountersSupport { ActiveLanesState = 0b1011, HasLaneInformations = true });
            // The editor seals a clone, so production stays InProduction until the change service
            // applies it.
            var sealedByEditor = production.Clone();
            sealedByEditor.ChangeState(RollState.Sealed);
            new nqWcfRollTicketChange(Channel<IWcfRollTicketChangeService>(Client.MakeWcfRollTicketChangeChannel)).UpdateRollTicket(sealedByEditor);

            Assert.Equal((0b1011u, true), (programCounters.ActiveLanesState, programCounters.HasLaneInformations));
            Assert.Equal(RollState.Sealed, production.State);
        }

        [Fact]
        public void EditorReadsTheDefectFileTubeScanWritesWithItsIndexFromTheFileService()
        {
            using (var folder = new TempFolder())
            {
                // The file service needs a settings service and a license service registered
                // first, and Initialize must then start all three.
                ServiceExtensions.Services.Uninitialize();
                new MemorySettingsService().Add(new RecorderSettings());
                new LicenseService();
                var recorder = new DefectFileService();
                Assert.True(ServiceExtensions.Services.Initialize());
                recorder.OpenDefectStorageFileWrite(Path.Combine(folder.Path, "rollmap.tdf"));
                var reference = new ExclusiveNativeBuffer(0, 64, 32, false) { ColumnsInUse = 60, RowsInUse = 30 };
                recorder.AddReferenceEntry(1000, 10, 0.9, reference, 1000, 10, 50);
                Host(new WcfFileService(recorder), typeof(IWcfFileService));

                var channel = Channel<IWcfFileService>(Client.MakeWcfFileChannel);
                var file = new nqWcfDefectFile(channel, 32, 4, channel.FilePath, channel.FileName, 1100);
                Assert.True(file.ReadLastReference());
                Assert.Equal(10ul, file.CurrentEntry.CurrentRepeatNumber);
                // An entry written after the client opened the file is still seen as the last one,
                // and entry 0 still reads as the first.
                recorder.AddReferenceEntry(2000, 11, 0.9, reference, 2000, 11, 50);
                Assert.True(file.ReadLastReference());
                Assert.Equal(11ul, file.CurrentEntry.CurrentRepeatNumber);
                Assert.True(file.ReadReferenceEntry(0));
                Assert.Equal(10ul, file.CurrentEntry.CurrentRepeatNumber);

                file.Dispose();
                Assert.Equal(CommunicationState.Closed, ((ICommunicationObject)channel).State);
                // Writer, buffer and registry are closed before the using block disposes the
                // temporary folder.
                recorder.Close();
                reference.Dispose();
                ServiceExtensions.Services.Uninitialize();
            }
        }
    }
}
