/*
 * Reads the capture error counters the uEye driver keeps for one camera and turns them into flags.
 * The driver fills a block of unmanaged memory with its counter struct, which is copied back to
 * managed memory. Each counter listed in s_Counters that is above zero sets its flag and is logged
 * if logErrors is set. By default the driver counters are then reset, so the next call reports
 * only errors counted since this one. A failed read returns None and leaves the counters
 * untouched.
 */
using System;
using System.Runtime.InteropServices;
using NLog;

namespace TubeHardware
{
    /// <summary>
    /// Reads why a camera answered IS_CAPTURE_STATUS: the driver's capture error counters.
    /// </summary>
    public static class nqEyeStatus
    {
        private static readonly Logger log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Capture errors the driver counted.
        /// </summary>
        [Flags]
        public enum nqEyeStatusFlags
        {
            None = 0,
            API_NO_DEST_MEM = 1,
            API_IMAGE_LOCKED = 2,
            DRV_OUT_OF_BUFFERS = 4,
            DRV_DEVICE_NOT_READY = 8,
            USB_TRANSFER_FAILED = 16,
            DEV_TIMEOUT = 32,
            ETH_BUFFER_OVERRUN = 64,
            ETH_MISSED_IMAGES = 128
        }

        /// <summary>
        /// Pairs each driver counter index in adwCapStatusCnt_Detail with the flag it sets;
        /// counters not listed here are never read, and this order is the order of the log lines.
        /// </summary>
        private static readonly (int index, nqEyeStatusFlags flag)[] s_Counters =
        {
            (global::uEye.IS_CAP_STATUS_API_NO_DEST_MEM, nqEyeStatusFlags.API_NO_DEST_MEM),
            (global::uEye.IS_CAP_STATUS_API_IMAGE_LOCKED, nqEyeStatusFlags.API_IMAGE_LOCKED),
            (global::uEye.IS_CAP_STATUS_DRV_OUT_OF_BUFFERS, nqEyeStatusFlags.DRV_OUT_OF_BUFFERS),
            (global::uEye.IS_CAP_STATUS_DRV_DEVICE_NOT_READY, nqEyeStatusFlags.DRV_DEVICE_NOT_READY),
            (global::uEye.IS_CAP_STATUS_USB_TRANSFER_FAILED, nqEyeStatusFlags.USB_TRANSFER_FAILED),
            (global::uEye.IS_CAP_STATUS_DEV_TIMEOUT, nqEyeStatusFlags.DEV_TIMEOUT),
            (global::uEye.IS_CAP_STATUS_ETH_BUFFER_OVERRUN, nqEyeStatusFlags.ETH_BUFFER_OVERRUN),
            (global::uEye.IS_CAP_STATUS_ETH_MISSED_IMAGES, nqEyeStatusFlags.ETH_MISSED_IMAGES)
        };

        /// <summary>
        /// The capture errors of cameras[cameraIndex].
        /// </summary>
        public static nqEyeStatusFlags CaptureStatusAndLogErrors(nqEye[] cameras, int cameraIndex, bool logErrors, bool resetCounters = true)
        {
            // The array overload only picks the camera; the index is passed on solely to name the
            // camera in the log.
            return CaptureStatusAndLogErrors(cameras[cameraIndex], cameraIndex, logErrors, resetCounters);
        }

        /// <summary>
        /// The capture errors the camera counted since the counters were last reset; cameraIndex
        /// only names the camera in the log (-1: the traversing camera). The counters are reset
        /// afterwards unless resetCounters is false.
        /// </summary>
        public static nqEyeStatusFlags CaptureStatusAndLogErrors(nqEye camera, int cameraIndex, bool logErrors, bool resetCounters = true)
        {
            // The detail array is created before marshalling so the struct can be written into the
            // buffer; the counters are later read from it by the indices in s_Counters.
            var info = new global::uEye.UEYE_CAPTURE_STATUS_INFO { adwCapStatusCnt_Detail = new uint[256] };
            // The same byte size is used to allocate the buffer and is passed to the driver as the
            // buffer size.
            int size = Marshal.SizeOf(typeof(global::uEye.UEYE_CAPTURE_STATUS_INFO));
            IntPtr buffer = Marshal.AllocHGlobal(size);
            try
            {
                // false because the freshly allocated buffer holds no earlier structure whose
                // contents would need freeing.
                Marshal.StructureToPtr(info, buffer, false);
                int result = camera.CaptureStatus(global::uEye.IS_CAPTURE_STATUS_INFO_CMD_GET, buffer, (uint)size);
                // On a failed read the counters are neither interpreted nor reset, so they keep
                // accumulating until a read succeeds.
                if (result != Native.IS_SUCCESS)
                {
                    if (logErrors)
                    {
                        log.Error("Camera {0}: the capture status could not be read (return code {1}).", CameraName(cameraIndex), result);
                    }

                    return nqEyeStatusFlags.None;
                }

                // The result is copied back before the finally block frees the buffer; everything
                // below reads only this managed copy.
                info = (global::uEye.UEYE_CAPTURE_STATUS_INFO)Marshal.PtrToStructure(buffer, typeof(global::uEye.UEYE_CAPTURE_STATUS_INFO));
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }

            var flags = nqEyeStatusFlags.None;
            foreach (var (index, flag) in s_Counters)
            {
                uint count = info.adwCapStatusCnt_Detail[index];
                if (count == 0)
                {
                    continue;
                }

                // Example: counters of 3 for API_IMAGE_LOCKED and 1 for DEV_TIMEOUT give 2 | 32 =
                // 34, plus two log lines when logErrors is true.
                flags |= flag;
                if (logErrors)
                {
                    log.Error("Camera {0}: capture status {1} counted {2} times.", CameraName(cameraIndex), flag, count);
                }
            }

            // The reset also runs when every counter was zero.
            if (resetCounters)
            {
                camera.CaptureStatus(global::uEye.IS_CAPTURE_STATUS_INFO_CMD_RESET, IntPtr.Zero, 0);
            }

            return flags;
        }

        private static string CameraName(int cameraIndex)
        {
            // A negative index names the traversing camera, so -1 logs as "traversing" and 2 logs
            // as "2".
            return cameraIndex < 0 ? "traversing" : cameraIndex.ToString();
        }
    }
}
