/*
 * Exercises the view models of the settings window without their views: the digital IO outputs,
 * the defect queue settings and the performance monitor. A fake IIOControl records every pin
 * switch in order. Constructing it as a KeyService of type IOControl is enough for
 * DigitalIOViewModel to reach it, as the first test shows. The constructor and Dispose
 * uninitialize the service registry, so no service survives from one test into the next.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brilato.Core.SystemSettings;
using JalbeNix.DefectQueue.Settings;
using JalbeNix.DigitalIO.UI.ViewModels;
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using TubeContracts.Hardware;
using TubeScan.Tests.Helpers;
using TubeWpfControls;
using Xunit;

namespace TubeScan.Tests.TubeForms
{
    /// <summary>
    /// The view models of the views the settings window shows (digital IO, graphical defect queue
    /// settings, performance monitor); their WPF views do not load under Mono.
    /// </summary>
    public class HostedViewModelTests : IDisposable
    {
        private class IOController : KeyService, IIOControl
        {
            public IOController() : base(ServiceType.IOControl) { }
            /// <summary>
            /// Each call appends a (pin mask, level) pair. SetIO without a level counts as high,
            /// and ResetIO counts as low.
            /// </summary>
            public List<(IOPins pin, bool high)> Switched { get; } = new List<(IOPins, bool)>();
            public void Refresh(bool force = false) { }
            public void SetIO(IOPins mask, bool sendIfChanged = false) => Switched.Add((mask, true));
            public void SetIO(IOPins mask, bool high, bool sendIfChanged) => Switched.Add((mask, high));
            public void ResetIO(IOPins mask, bool sendIfChanged = false) => Switched.Add((mask, false));
            public void SetPhysicalStripeHeight(int stripeHeightInEncoderPulses) { }
            public void ClearController() { }
        }

        public HostedViewModelTests()
        {
            ServiceExtensions.Services.Uninitialize();
        }

        public void Dispose()
        {
            ServiceExtensions.Services.Uninitialize();
        }

        [Fact]
        public void DigitalIOSwitchesEachPinThroughTheIOControlAndAllOffClearsThem()
        {
            var controller = new IOController();
            var viewModel = new DigitalIOViewModel();
            // Each pin once, under its first name.
            Assert.Equal(Enum.GetValues(typeof(IOPins)).Cast<IOPins>().Distinct().Count(), viewModel.Outputs.Count);
            DigitalOutputViewModel defect = viewModel.Outputs.Single(o => o.Pin == IOPins.DefectIO);
            Assert.Equal("DefectIO", defect.Name);
            DigitalOutputViewModel q2 = viewModel.Outputs.Single(o => o.Pin == IOPins.Q2);

            // Turning two pins on and then calling AllOff gives exactly four calls. AllOff resets
            // only the pins that were on, in list order, and the view model then reads them as
            // off.
            defect.IsOn = true;
            q2.IsOn = true;
            viewModel.AllOff();

            Assert.Equal(new[] { (IOPins.DefectIO, true), (IOPins.Q2, true), (IOPins.DefectIO, false), (IOPins.Q2, false) }, controller.Switched);
            Assert.False(defect.IsOn);
        }

        [Fact]
        public void DigitalIOLeavesAPinAloneWithoutAnIOControl()
        {
            var viewModel = new DigitalIOViewModel();

            // No IIOControl exists in this test, so the switch cannot happen and IsOn falls back
            // to false.
            viewModel.Outputs[0].IsOn = true;

            Assert.False(viewModel.Outputs[0].IsOn);
        }

        [Fact]
        public void DefectQueueSettingsWriteTheConfigurationWithinTheirRanges()
        {
            var configuration = new DefectQueueConfiguration();
            var viewModel = new DefectQueueSettingsViewModel(() => configuration);
            var changed = new List<string>();
            viewModel.PropertyChanged += (s, e) => changed.Add(e.PropertyName);

            // Values outside their ranges are clamped: orientation index 5 becomes 1, and 0
            // repeats becomes 1. Values within range pass straight to the configuration, and each
            // setter raises PropertyChanged once with its own name.
            viewModel.OrientationIndex = 5;
            viewModel.MaxRepeats = 0;
            viewModel.VisibleWebRange = 2500;
            viewModel.ShowDefectOnTarget = true;
            viewModel.TargetPositionColor = "Green";

            Assert.Equal(1, configuration.OrientationIndex);
            Assert.Equal(1, configuration.MaxRepeats);
            Assert.Equal(2500, configuration.VisibleWebRange);
            Assert.True(configuration.ShowDefectOnTarget);
            Assert.Equal("Green", configuration.TargetPositionColor);
            Assert.Equal(new[] { "OrientationIndex", "MaxRepeats", "VisibleWebRange", "ShowDefectOnTarget", "TargetPositionColor" }, changed);
        }

        [Fact]
        public void PerformanceMonitorReadsTheProcessesFigures()
        {
            // The figures differ from run to run, so only bounds are checked: at least one thread,
            // and a positive working set in MB that is not above its peak.
            var viewModel = new PerformanceMonitoringViewModel();

            viewModel.Refresh();

            PerformanceValue threads = viewModel.Values.Single(v => v.Name == "Threads");
            PerformanceValue workingSet = viewModel.Values.Single(v => v.Name == "Working set");
            Assert.True(threads.Value >= 1);
            Assert.True(workingSet.Value > 0);
            Assert.True(workingSet.Peak >= workingSet.Value);
            Assert.Equal("MB", workingSet.Unit);
        }
    }
}
