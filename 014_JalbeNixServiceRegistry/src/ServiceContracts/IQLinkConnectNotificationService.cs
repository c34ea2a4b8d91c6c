/*
 * Sends inspection notifications out and raises incoming requests: repeat configuration, splice,
 * system state, roll and template loading.
 */
using System;

namespace JalbeNix.ServiceRegistry.ServiceContracts
{
    public interface IQLinkConnectNotificationService
    {
        void RaiseInspectionEvent(ConnectNotificationBase notification);

        event Action<double, int, double, double, double[]> RepeatConfigurationChangeRequest;
        event Action SpliceRequest;
        event Action<SystemStates> SystemStateRequest;
        /// <summary>
        /// A Func event: with several handlers, the raiser gets only the last handler's result.
        /// </summary>
        event Func<string, string, bool> LoadRollRequest;
        event Action<string> LoadTemplateRequest;
    }
}
