namespace Brilato.Core
{
    /// <summary>
    /// Settings of the traversing camera.
    /// </summary>
    public class nqSystemSettingTraversingCamera
    {
        public nqCameraImage CameraImage { get; set; } = new nqCameraImage();

        /// <summary>
        /// How the traversing camera takes its images.
        /// </summary>
        public class nqCameraImage
        {
            /// <summary>
            /// Size of the traversing camera's image in pixels, as its initialisation found it.
            /// </summary>
            public int ImageWidth { get; set; }
            public int ImageHeight { get; set; }

            public nqImageStabilization Stabilization { get; set; } = new nqImageStabilization();

            /// <summary>
            /// How the images are kept at the same place of the repeat.
            /// </summary>
            public class nqImageStabilization
            {
                /// <summary>
                /// The image trigger comes from the hardware signal of the IO sensor.
                /// </summary>
                public bool UseHardwareSignal { get; set; }

                /// <summary>
                /// A sensor on the web marks the repeat.
                /// </summary>
                public bool UseSensor { get; set; }
            }
        }
    }
}
