using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace TubeHardware
{
    public partial class nqEye
    {
        /// <summary>
        /// Image memories allocated on this camera, with their IDs.
        /// </summary>
        private readonly List<(IntPtr pointer, int id)> allocatedMemories = new List<(IntPtr, int)>();

        public int AllocImageMem(int width, int height, int bits, ref IntPtr ppcImg, ref int pid)
        {
            if (!open)
            {
                return Native.IS_CANT_COMMUNICATE_WITH_DRIVER;
            }

            int result = camera != null ? camera.AllocImageMem(width, height, bits, ref ppcImg, ref pid) : mEyeSim.AllocImageMem(width, height, bits, ref ppcImg, ref pid);
            if (result == Native.IS_SUCCESS)
            {
                allocatedMemories.Add((ppcImg, pid));
            }

            return result;
        }

        public int AddToSequence(IntPtr pMem, int nId)
        {
            return Device(c => c.AddToSequence(pMem, nId), s => s.AddToSequence(pMem, nId));
        }

        public int SetImageMem(IntPtr pImgMem, int id)
        {
            return Device(c => c.SetImageMem(pImgMem, id), s => s.SetImageMem(pImgMem, id));
        }

        public int ClearSequence()
        {
            return Device(c => c.ClearSequence(), s => s.ClearSequence());
        }

        /// <summary>
        /// Frees every image memory allocated on this camera.
        /// </summary>
        public void FreeImageMem()
        {
            foreach (var (pointer, id) in allocatedMemories)
            {
                Device(c => c.FreeImageMem(pointer, id), s => s.FreeImageMem(pointer, id));
            }

            allocatedMemories.Clear();
        }

        /// <summary>
        /// Replaces the image memory of the camera by numberOfBuffers memories of the given size
        /// in the colour mode set, all in the capture sequence. Without a count, a simulated
        /// camera takes the count it was created with.
        /// </summary>
        public void InitializeImageMemory(int numberOfBuffers, int imageWidth, int imageHeight)
        {
            ClearSequence();
            FreeImageMem();
            if (numberOfBuffers < 1)
            {
                numberOfBuffers = Math.Max(1, simulationBuffers);
            }

            for (int i = 0; i < numberOfBuffers; i++)
            {
                IntPtr pointer = IntPtr.Zero;
                int id = 0;
                int result = AllocImageMem(imageWidth, imageHeight, BitsPerPixel, ref pointer, ref id);
                if (result == Native.IS_SUCCESS)
                {
                    result = AddToSequence(pointer, id);
                }

                if (result != Native.IS_SUCCESS)
                {
                    throw new CameraOperationException(result, $"InitializeImageMemory (buffer {i + 1} of {numberOfBuffers}, {imageWidth} x {imageHeight})");
                }
            }
        }

        public int InitImageQueue(int mode)
        {
            return Device(c => c.InitImageQueue(mode), s => s.InitImageQueue());
        }

        public int ExitImageQueue()
        {
            return Device(c => c.ExitImageQueue(), s => s.ExitImageQueue());
        }

        public int CaptureVideo(int wait)
        {
            return Device(c => c.CaptureVideo(wait), s => s.CaptureVideo());
        }

        public int StopLiveVideo(int mode)
        {
            return Device(c => c.StopLiveVideo(mode), s => s.StopLiveVideo());
        }

        public int FreezeVideo(int wait)
        {
            return Device(c => c.FreezeVideo(wait), s => s.FreezeVideo());
        }

        public int ForceTrigger()
        {
            return Device(c => c.ForceTrigger(), s => s.ForceTrigger());
        }

        /// <summary>
        /// Waits for the next image of the capture; it stays locked until UnlockSeqBuf.
        /// </summary>
        public int WaitForNextImage(uint timeout, ref IntPtr ppcImg, ref int pid)
        {
            if (!open)
            {
                return Native.IS_CANT_COMMUNICATE_WITH_DRIVER;
            }

            return camera != null
                ? camera.WaitForNextImage((int)Math.Min(timeout, int.MaxValue), ref ppcImg, ref pid)
                : mEyeSim.WaitForNextImage(timeout, ref ppcImg, ref pid);
        }

        /// <summary>
        /// Gives the image memory pcMem back to the capture; nNum is not needed.
        /// </summary>
        public int UnlockSeqBuf(int nNum, IntPtr pcMem)
        {
            return Device(c => c.UnlockSeqBuf(nNum, pcMem), s => s.UnlockSeqBuf(pcMem));
        }

        /// <summary>
        /// Unlocks every image memory of the sequence; returns IS_SUCCESS, or the number of
        /// memories that stayed locked.
        /// </summary>
        public int UnlockAllImageBuffers()
        {
            int stillLocked = 0;
            foreach (var (pointer, id) in allocatedMemories)
            {
                int result = UnlockSeqBuf(id, pointer);
                if (result != Native.IS_SUCCESS && result != Native.IS_INVALID_MEMORY_POINTER)
                {
                    stillLocked++;
                }
            }

            return stillLocked == 0 ? Native.IS_SUCCESS : stillLocked;
        }

        public int GetImageInfo(int id, ref global::uEye.UEYEIMAGEINFO info, int size)
        {
            if (!open)
            {
                return Native.IS_CANT_COMMUNICATE_WITH_DRIVER;
            }

            if (camera != null)
            {
                return camera.GetImageInfo(id, ref info, size);
            }

            return size == Marshal.SizeOf(typeof(global::uEye.UEYEIMAGEINFO)) ? mEyeSim.GetImageInfo(id, ref info) : Native.IS_INVALID_PARAMETER;
        }

        /// <summary>
        /// IS_CAPTURE_STATUS_INFO_CMD_GET fills a UEYE_CAPTURE_STATUS_INFO at pParam;
        /// IS_CAPTURE_STATUS_INFO_CMD_RESET clears the counters.
        /// </summary>
        public int CaptureStatus(uint nCommand, IntPtr pParam, uint SizeOfParam)
        {
            switch (nCommand)
            {
                case global::uEye.IS_CAPTURE_STATUS_INFO_CMD_GET:
                    if (pParam == IntPtr.Zero || SizeOfParam != Marshal.SizeOf(typeof(global::uEye.UEYE_CAPTURE_STATUS_INFO)))
                    {
                        return Native.IS_INVALID_PARAMETER;
                    }

                    var info = new global::uEye.UEYE_CAPTURE_STATUS_INFO();
                    int result = Device(c => c.GetCaptureStatus(ref info), s => { s.GetCaptureStatus(ref info); return Native.IS_SUCCESS; });
                    if (result == Native.IS_SUCCESS)
                    {
                        Marshal.StructureToPtr(info, pParam, false);
                    }

                    return result;
                case global::uEye.IS_CAPTURE_STATUS_INFO_CMD_RESET:
                    return Device(c => c.ResetCaptureStatus(), s => { s.ResetCaptureStatus(); return Native.IS_SUCCESS; });
                default:
                    return Native.IS_INVALID_PARAMETER;
            }
        }

        /// <summary>
        /// Runs the call on the driver of a real camera or on the simulated device.
        /// </summary>
        private int Device(Func<global::uEye, int> real, Func<nqEyeSimulator, int> simulated)
        {
            if (!open)
            {
                return Native.IS_CANT_COMMUNICATE_WITH_DRIVER;
            }

            return camera != null ? real(camera) : simulated(mEyeSim);
        }
    }
}
