/*
 * Connects the signaling module once. It reads the placement settings, builds the settings
 * adapter, queue and output context, and checks that the queue, output and signal-output settings
 * entries resolve. It then subscribes the output context to camera line and machine-stop events.
 * The static fields hold these objects for the life of the process.
 */
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using JalbeNix.Signaling.Processing;
using JalbeNix.Signaling.Queue;
using JalbeNix.Signaling.Settings;
using System;
using TubeContracts.Configuration;
using TubeContracts.Hardware;

namespace JalbeNix.Signaling.Interface
{
    public static class Initializer
    {
        private static SignalOutputContext s_processingContext;
        private static SignalQueue s_signalQueue;
        private static SignalQueueSettingsAdapter s_settings;

        public static void RegisterServices()
        {
            // The context is assigned before the checks below. So a call that follows one which
            // threw after that point also returns here.
            if (s_processingContext != null)
            {
                return;
            }

            // If the settings service is missing, the as-cast gives null and indexing it throws
            // NullReferenceException rather than the exception below.
            var settings = (ServiceExtensions.Services[ServiceType.Settings] as ISettingsService)[SettingsType.Placement] as IPlacementSettings;
            if (settings == null)
            {
                throw new InvalidOperationException("PlacementSettings not found!");
            }

            s_settings = new SignalQueueSettingsAdapter(settings);
            ISerializableSettingExtensions.Register(s_settings);
            s_signalQueue = new SignalQueue();
            s_processingContext = new SignalOutputContext();

            // These lookups run after the adapter, queue and context are built. Any entry that is
            // still null makes the call throw.
            if (ServiceExtensions.Services[ServiceType.SignalQueue] == null
                || ServiceExtensions.Services[ServiceType.SignalOutput] == null
                || (ServiceExtensions.Services[ServiceType.Settings] as ISettingsService)[SettingsType.SignalOutput] == null)
            {
                throw new InvalidOperationException("Couldn't register signal queue services!");
            }

            if (!(ServiceExtensions.Services[ServiceType.CameraService] is ICameraInfoService cameraService))
            {
                throw new InvalidOperationException("CameraEventService not found!");
            }

            // Subscribed last, so camera events reach the context only after every check has
            // passed.
            cameraService.AcquiredLine += s_processingContext.Process;
            cameraService.MachineStopped += s_processingContext.ProcessMachineStop;
        }
    }
}
