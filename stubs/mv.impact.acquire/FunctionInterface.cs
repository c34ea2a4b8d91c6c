// Stand-in for Matrix Vision's mvIMPACT Acquire .NET API: image requests, acquisition start/stop and settings files.
using System;

namespace mv.impact.acquire
{
    /// <summary>
    /// The functions of an opened device. Requests are queued with imageRequestSingle, filled by
    /// the device, fetched with imageRequestWaitFor and given back with Request.unlock.
    /// </summary>
    public class FunctionInterface
    {
        private readonly Device device;

        public FunctionInterface(Device device)
        {
            this.device = device;
        }

        /// <summary>The request with this number; throws for a number that is not valid.</summary>
        public Request getRequest(int nr)
        {
            var request = device.Simulated.Acquisition.GetRequest(nr);
            if (request == null)
            {
                throw new ImpactAcquireException($"Request {nr} does not exist.", (int)TDMR_ERROR.DEV_INVALID_REQUEST_NUMBER);
            }

            return new Request(device, request);
        }

        public bool isRequestNrValid(int nr) => device.Simulated.Acquisition.GetRequest(nr) != null;

        /// <summary>Queues the next free request for the device to fill.</summary>
        public int imageRequestSingle()
        {
            return device.isOpen ? device.Simulated.Acquisition.QueueRequest() : (int)TDMR_ERROR.DEV_NOT_OPEN;
        }

        /// <summary>
        /// Waits up to timeout_ms (negative: without limit) for a filled request and returns its
        /// number, or DEV_WAIT_FOR_REQUEST_FAILED.
        /// </summary>
        public int imageRequestWaitFor(int timeout_ms)
        {
            return device.Simulated.Acquisition.WaitFor(timeout_ms);
        }

        /// <summary>
        /// Takes back every queued request and every result not yet fetched.
        /// </summary>
        public int imageRequestReset(int requestCtrlNr, int mode)
        {
            return device.Simulated.Acquisition.Reset();
        }

        public int acquisitionStart() => device.Simulated.Acquisition.Start();

        public int acquisitionStop() => device.Simulated.Acquisition.Stop();

        public int saveSetting(string name, TStorageFlag flags)
        {
            if ((flags & TStorageFlag.sfFile) == 0 || string.IsNullOrEmpty(name))
            {
                return (int)TDMR_ERROR.DMR_INVALID_PARAMETER;
            }

            return device.Simulated.SaveSettings(name);
        }

        public int loadSetting(string name, TStorageFlag flags)
        {
            if ((flags & TStorageFlag.sfFile) == 0 || string.IsNullOrEmpty(name))
            {
                return (int)TDMR_ERROR.DMR_INVALID_PARAMETER;
            }

            return device.Simulated.LoadSettings(name);
        }
    }
}
