/*
 * Wraps one driver request, identified by its request ID, together with the user-supplied heap
 * buffer it was created with; callers fill in Data and TimeStamp. The request is looked up by ID
 * on every access, and both Unlock and ToBitmap act on that lookup.
 */
namespace JalbeNix.MV.BlueFox
{
    using mv.impact.acquire;
    using mv.impact.acquire.helper;
    using NLog;
    using JalbeNix.Vision.Contracts;
    using System;

    public class CameraStripe : ICameraStripe
    {
        private static readonly Logger log = LogManager.GetCurrentClassLogger();
        private Camera camera;

        public Request Request => camera.FunctionInterface.getRequest(ID);

        public IntPtr Data { get; set; }

        public TimeSpan TimeStamp { get; set; }

        public UserSuppliedHeapBuffer Buffer { get; }

        public int ID { get; }

        public CameraStripe(Camera camera, UserSuppliedHeapBuffer buffer, int requestID)
        {
            this.camera = camera;
            this.ID = requestID;
            this.Buffer = buffer;
        }

        public void Unlock()
        {
            // A request that cannot be unlocked is not reported; any other error is only logged as
            // a warning, never thrown.
            var result = (TDMR_ERROR)camera.FunctionInterface.getRequest(this.ID).unlock();
            if (result != TDMR_ERROR.DMR_NO_ERROR && result != TDMR_ERROR.DEV_REQUEST_CANT_BE_UNLOCKED)
            {
                log.Warn(BlueFoxCameraException.GetErrorText((int)result, camera.SerialNumber));
            }
        }

        public void ToBitmap(string fileName)
        {
            var data = this.Request.bitmapData;
            data.bitmap.Save(fileName);
            // The bitmap data is disposed only after the file has been written.
            data.Dispose();
        }
    }
}
