// Stand-in for Matrix Vision's mvIMPACT Acquire .NET API: one image request and its result.
using System;
using mvDeviceManager;

namespace mv.impact.acquire
{
    /// <summary>
    /// A buffer the device fills; after a wait returned it, it holds the image until unlock.
    /// </summary>
    public class Request
    {
        private readonly Device device;
        private readonly SimRequest request;

        internal Request(Device device, SimRequest request)
        {
            this.device = device;
            this.request = request;
            imageData = new PropertyPtr(request.ImageData);
            infoTimeStamp_us = new PropertyI64(request.InfoTimeStamp_us);
            requestState = new EnumPropertyI<TRequestState>(request.StateFeature);
        }

        public PropertyPtr imageData { get; }
        public PropertyI64 infoTimeStamp_us { get; }
        public EnumPropertyI<TRequestState> requestState { get; }

        /// <summary>True when the request holds a complete image.</summary>
        public bool isOK => request.State == RequestState.Ready && request.Result == RequestResult.OK;

        /// <summary>The image as a bitmap; dispose it after use.</summary>
        public RequestBitmapData bitmapData
        {
            get
            {
                if (!isOK || request.Data == IntPtr.Zero)
                {
                    throw new ImpactAcquireException($"Request {request.Number} holds no image.", (int)TDMR_ERROR.DMR_INVALID_PARAMETER);
                }

                return new RequestBitmapData(request.Data, request.Width, request.Height, request.BytesPerPixel);
            }
        }

        /// <summary>Gives the request back to the driver; it can then be queued again.</summary>
        public int unlock() => device.Simulated.Acquisition.Unlock(request.Number);

        /// <summary>Lets the device fill this request into memory the caller owns.</summary>
        public int attachUserBuffer(IntPtr pBuf, int bufSize) => device.Simulated.Acquisition.AttachUserBuffer(request.Number, pBuf, bufSize);

        public int detachUserBuffer() => device.Simulated.Acquisition.DetachUserBuffer(request.Number);
    }
}
