namespace Brilato.Core
{
    /// <summary>
    /// Settings of the traversing camera.
    /// </summary>
    public class nqSystemSettingTraversingCamera
    {
        public nqCameraImage CameraImage { get; set; } = new nqCameraImage();

        public nqViewWindow ViewWindow { get; set; } = new nqViewWindow();

        public nqSyncLeds SyncLeds { get; set; } = new nqSyncLeds();

        public nqStepperMotor StepperMotor { get; set; } = new nqStepperMotor();

        /// <summary>
        /// The four sync LEDs the stripe cameras see of the traversing camera: where they are in
        /// the stripe image (LedX pixels from the left, LedY lines from the middle of the stripe),
        /// how bright each is at most when off and at least when on, and where they are searched
        /// (millimetres across the web from the left of the stripe image).
        /// </summary>
        public class nqSyncLeds
        {
            public int[] LedX { get; set; } = new int[4];
            public int[] LedY { get; set; } = new int[4];
            public byte[] LedMaxOffBrightness { get; set; } = { 64, 64, 64, 64 };
            public byte[] LedMinOnBrightness { get; set; } = { 192, 192, 192, 192 };

            /// <summary>
            /// Where between the off (0) and the on brightness (1) of a LED the threshold of its
            /// state lies.
            /// </summary>
            public double MaxOffVsMinOnBrightnessWeight { get; set; } = 0.5;

            public byte LedsSearchBrightnessThreshold { get; set; } = 128;
            public double SearchStart_mm { get; set; }
            public double SearchWidth_mm { get; set; } = 20;

            /// <summary>
            /// Left of the stripe image shown in the settings window, in screen pixels.
            /// </summary>
            public int StripeShowLeftPosition { get; set; }

            /// <summary>
            /// The brightness above which each LED counts as on.
            /// </summary>
            [System.Xml.Serialization.XmlIgnore]
            public byte[] BrightnessThreshold
            {
                get
                {
                    var threshold = new byte[LedMaxOffBrightness.Length];
                    for (int i = 0; i < threshold.Length && i < LedMinOnBrightness.Length; i++)
                    {
                        threshold[i] = (byte)System.Math.Round(LedMaxOffBrightness[i] + MaxOffVsMinOnBrightnessWeight * (LedMinOnBrightness[i] - LedMaxOffBrightness[i]));
                    }
                    return threshold;
                }
            }
        }

        /// <summary>
        /// The stepper motor that moves the traversing camera across the web.
        /// </summary>
        public class nqStepperMotor : TubeContracts.Configuration.IStepperMotorConfiguration, TubeHardware.StepperMotor.Parameters.nqIStepperMotorParameters
        {
            public double LengthOfTraverse_mm { get; set; } = 1000;
            public double TraverseResolution_mm { get; set; } = 0.1;
            public short MaxPositionX { get; set; } = 10000;

            /// <summary>
            /// Steps the motor keeps away from each limit switch.
            /// </summary>
            public int SafetyDistanceFromLimitsInSteps { get; set; }

            /// <summary>
            /// What the camera thread sends to the motor's driver when it initialises it: the
            /// drive (motor parameters) and the stall detection, each per direction.
            /// </summary>
            public nqMotorParameters MotorParameters { get; set; } = new nqMotorParameters();
            public nqStallParameters StallParameters { get; set; } = new nqStallParameters();

            TubeHardware.StepperMotor.Parameters.nqIMotorParameters TubeHardware.StepperMotor.Parameters.nqIStepperMotorParameters.MotorParameters => MotorParameters;
            TubeHardware.StepperMotor.Parameters.nqIStallParameters TubeHardware.StepperMotor.Parameters.nqIStepperMotorParameters.StallParameters => StallParameters;

            public class nqMotorParameters : TubeHardware.StepperMotor.Parameters.nqIMotorParameters
            {
                public int Ihold_Forward { get; set; }
                public int Ihold_Reverse { get; set; }
                public int Irun_Forward { get; set; }
                public int Irun_Reverse { get; set; }
                public int Vmax_Forward { get; set; }
                public int Vmax_Reverse { get; set; }
                public int Vmin_Forward { get; set; }
                public int Vmin_Reverse { get; set; }
                public int Acc_Forward { get; set; }
                public int Acc_Reverse { get; set; }
                public int AccShape_Forward { get; set; }
                public int AccShape_Reverse { get; set; }
            }

            public class nqStallParameters : nqMotorParameters, TubeHardware.StepperMotor.Parameters.nqIStallParameters
            {
                public int AbsThr_Forward { get; set; }
                public int AbsThr_Reverse { get; set; }
                public int DelThr_Forward { get; set; }
                public int DelThr_Reverse { get; set; }
                public int FS2StallEN_Forward { get; set; }
                public int FS2StallEN_Reverse { get; set; }
            }
        }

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
            [System.Xml.Serialization.XmlIgnore]
            public int ImageWidth;
            [System.Xml.Serialization.XmlIgnore]
            public int ImageHeight;

            /// <summary>
            /// Millimetres of web one pixel of the image covers.
            /// </summary>
            public double Resolution_mm { get; set; } = 0.1;

            /// <summary>
            /// Colour saturation per channel (U and V), in percent.
            /// </summary>
            public int ColorSaturationU { get; set; } = 100;
            public int ColorSaturationV { get; set; } = 100;

            /// <summary>
            /// The edge enhancement and the Bayer filter by name; empty for the default.
            /// </summary>
            public string EdgeEnhancement { get; set; } = string.Empty;
            public string BayerFilter { get; set; } = string.Empty;

            public nqImageStabilization Stabilization { get; set; } = new nqImageStabilization();

            /// <summary>
            /// How the images are kept at the same place of the repeat.
            /// </summary>
            public class nqImageStabilization : TubeContracts.Configuration.EagleView.IImageStabilization
            {
                /// <summary>
                /// The image trigger comes from the hardware signal of the IO sensor.
                /// </summary>
                public bool UseHardwareSignal { get; set; }

                /// <summary>
                /// A sensor on the web marks the repeat.
                /// </summary>
                public bool UseSensor { get; set; }

                /// <summary>
                /// Part of the vertical registration offset that is corrected in one image (0 to 1).
                /// </summary>
                public double VerticalRegistrationOffsetProportionalPart { get; set; } = 1.0;

                /// <summary>
                /// True: the columns of the registration are found anew on each reference image
                /// (FirstDynamicColumn), by averaging or else from the edges within the skip
                /// margins; false: the fixed FirstColumn is used.
                /// </summary>
                public bool AllowDynamicCalculationOfYRegistrationZone { get; set; }
                public bool DynamicXOffsetCalculationMethodAveragingEnabled { get; set; }

                /// <summary>
                /// The averaging grid's element in pixels, whether it may move the found area
                /// across, and how much of its quality (percent) that may cost.
                /// </summary>
                public int AveragingGridElementWidth { get; set; } = 16;
                public int AveragingGridElementHeight { get; set; } = 16;
                public bool AveragingOptimizeXPosition { get; set; }
                public double AveragingOptimizeXPositionMaximumAllowedQualityLossPercentage { get; set; } = 10.0;

                /// <summary>
                /// Least similarity (0 to 1) of a live image to the reference at which it is
                /// averaged and registered.
                /// </summary>
                public double AveragingSimilarityThreshold { get; set; } = 0.8;

                /// <summary>
                /// Least quality (0 to 1) of a registration, and how many poorer ones in a row make
                /// a new reference image be taken.
                /// </summary>
                public double MinRegistrationQuality { get; set; } = 0.5;
                public int NumberOfRegistrationQualityFailsBeforeTakingANewReferenceImage { get; set; } = 10;

                /// <summary>
                /// The columns of the image the registration averages (the first and how many):
                /// the dynamic first column while it is found anew, else the fixed one.
                /// </summary>
                public int FirstColumn
                {
                    get { return AllowDynamicCalculationOfYRegistrationZone ? FirstDynamicColumn : m_FirstColumn; }
                    set { m_FirstColumn = value; }
                }

                private int m_FirstColumn;

                [System.Xml.Serialization.XmlIgnore]
                public int FirstDynamicColumn { get; set; }

                public int NumberOfColumns { get; set; } = 64;

                /// <summary>
                /// Lines of the reference pattern and of the window it is searched in, and the
                /// grey value above which a partial line average counts.
                /// </summary>
                public int ReferencePatternHeight { get; set; } = 32;
                public int SearchWindowHeight { get; set; } = 128;
                public int PartialLineAverageThreshold { get; set; }

                /// <summary>
                /// The area of the image the registration uses, in pixels.
                /// </summary>
                [System.Xml.Serialization.XmlIgnore]
                public System.Drawing.Rectangle RegistrationArea =>
                    new System.Drawing.Rectangle(FirstColumn, SkipMargin.Top, NumberOfColumns, SearchWindowHeight);

                public nqSkipMargin SkipMargin { get; set; } = new nqSkipMargin();

                public nqSearchAreaParameters SearchAreaParameters { get; set; } = new nqSearchAreaParameters();
            }

            /// <summary>
            /// Pixels at each side of the image that the registration leaves out.
            /// </summary>
            public class nqSkipMargin
            {
                public int Left { get; set; }
                public int Top { get; set; }
                public int Right { get; set; }
                public int Bottom { get; set; }
            }

            /// <summary>
            /// How far the registration searches left and right of the middle of the image, in
            /// pixels.
            /// </summary>
            public class nqSearchAreaParameters
            {
                public int LeftFromMidpointPx { get; set; } = 100;
                public int RightFromMidpointPx { get; set; } = 100;
            }
        }
    }
}
