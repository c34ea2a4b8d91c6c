namespace Brilato.Core
{
    /// <summary>
    /// Settings of the traversing camera.
    /// </summary>
    public class nqSystemSettingTraversingCamera
    {
        public nqCameraImage CameraImage { get; set; } = new nqCameraImage();

        public nqViewWindow ViewWindow { get; set; } = new nqViewWindow();

        /// <summary>
        /// The part of the camera image the traversing camera's window shows. AoiZoom runs from
        /// ViewZoom (the whole image) up; the shown area is ViewVsAoiZoom of the image in each
        /// direction, placed by ZoomCenterX/Y (0 to 1 of the free travel, 0.5 centred), and
        /// ZoomLeft/Top/Width/Height hold it in image pixels.
        /// </summary>
        public class nqViewWindow
        {
            public double ViewZoom { get; set; } = 1.0;

            public double AoiZoom { get; set; } = 1.0;

            /// <summary>
            /// Share of the image shown in each direction: ViewZoom over AoiZoom (1 shows all).
            /// </summary>
            public double ViewVsAoiZoom => AoiZoom > 0 ? ViewZoom / AoiZoom : 1.0;

            /// <summary>
            /// True while a zoom is shown (AoiZoom above ViewZoom).
            /// </summary>
            public bool CanZoomOut => AoiZoom > ViewZoom;

            public double ZoomCenterX { get; set; } = 0.5;
            public double ZoomCenterY { get; set; } = 0.5;

            public int ZoomLeft { get; set; }
            public int ZoomTop { get; set; }
            public int ZoomWidth { get; set; }
            public int ZoomHeight { get; set; }
        }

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
