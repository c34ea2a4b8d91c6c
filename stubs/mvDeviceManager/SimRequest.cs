// Stand-in for Matrix Vision's native mvDeviceManager driver: one image request of the simulated device.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace mvDeviceManager
{
    /// <summary>
    /// Where a request is: free, queued for the device, being filled, or holding a result.
    /// </summary>
    public enum RequestState
    {
        Idle = 0,
        Waiting = 1,
        Capturing = 2,
        Ready = 3
    }

    /// <summary>
    /// Outcome of a request once it is Ready.
    /// </summary>
    public enum RequestResult
    {
        OK = 0,
        Timeout = 1,
        BufferTooSmall = 2
    }

    /// <summary>
    /// A buffer the application queues for the device to fill. It writes into memory the
    /// application attached, or into memory of its own.
    /// </summary>
    public sealed class SimRequest : IDisposable
    {
        private IntPtr ownBuffer;
        private int ownBufferSize;

        internal SimRequest(object sync, int number)
        {
            Number = number;
            ImageData = new Feature(sync, "Request/ImageData", FeatureType.Pointer) { Getter = i => Data, IsWritable = false, IsPersistent = false };
            InfoTimeStamp_us = new Feature(sync, "Request/InfoTimeStamp_us", FeatureType.Integer) { Getter = i => Timestamp_us, IsWritable = false, IsPersistent = false };
            StateFeature = new Feature(sync, "Request/RequestState", FeatureType.Integer) { Getter = i => (long)State, IsWritable = false, IsPersistent = false };
            StateFeature.Entries = new List<KeyValuePair<long, string>>
            {
                new KeyValuePair<long, string>(0, "Idle"),
                new KeyValuePair<long, string>(1, "Waiting"),
                new KeyValuePair<long, string>(2, "Capturing"),
                new KeyValuePair<long, string>(3, "Ready")
            };
        }

        public int Number { get; }
        public RequestState State { get; internal set; }
        /// <summary>True while the application holds the result (between wait and unlock).</summary>
        public bool Delivered { get; internal set; }
        public RequestResult Result { get; internal set; }
        public IntPtr UserBuffer { get; internal set; }
        public int UserBufferSize { get; internal set; }
        public IntPtr Data { get; internal set; }
        public int Width { get; internal set; }
        public int Height { get; internal set; }
        public int BytesPerPixel { get; internal set; }
        public long Timestamp_us { get; internal set; }
        public long FrameNr { get; internal set; }
        internal double WaitingSince_us { get; set; }

        public Feature ImageData { get; }
        public Feature InfoTimeStamp_us { get; }
        public Feature StateFeature { get; }

        /// <summary>
        /// Memory the request is filled into: the attached user buffer, else memory of its own
        /// that grows to the image size.
        /// </summary>
        internal IntPtr Target(int size, out bool fits)
        {
            if (UserBuffer != IntPtr.Zero)
            {
                fits = UserBufferSize >= size;
                return UserBuffer;
            }

            if (ownBufferSize < size)
            {
                FreeOwnBuffer();
                ownBuffer = Marshal.AllocHGlobal(size);
                ownBufferSize = size;
            }

            fits = true;
            return ownBuffer;
        }

        public void Dispose()
        {
            FreeOwnBuffer();
        }

        private void FreeOwnBuffer()
        {
            if (ownBuffer != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(ownBuffer);
                ownBuffer = IntPtr.Zero;
                ownBufferSize = 0;
            }
        }
    }
}
