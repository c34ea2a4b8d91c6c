using System.ComponentModel;
using System;
using NLog;

namespace JalbeNix.PdfValidation.PdfHandling
{
    /// <summary>
    /// Stores the settings that affect the appearance of a pdf page.
    /// </summary>
    public class PdfTransformationSettings : IPdfTransformationSettings, INotifyPropertyChanged
    {
        private int rotation;
        private bool flipped;
        private double verticalStretch;
        private double horizontalStretch;
        private double resolutionX;
        private double resolutionY;
        private double referenceRotationPixels;

		/// <summary>
		/// calls propertychange when property has changed
		/// </summary>
        public event PropertyChangedEventHandler PropertyChanged = new PropertyChangedEventHandler((a,b)=>{ });

        /// <summary>
        /// Sets up the de default pdftransformationsettings
        /// </summary>
        /// <param name="resolutionX"></param>
        /// <param name="rotation"></param>
        /// <param name="flipped"></param>
        /// <param name="horizontalStretch"></param>
        /// <param name="verticalStretch"></param>
        /// <param name="referenceRotationPixels"></param>
        public PdfTransformationSettings(double resolutionX, int rotation, bool flipped, double horizontalStretch, double verticalStretch, double referenceRotationPixels)
        {
            this.resolutionX = resolutionX;
            // Both axes start from the same resolution value.
            this.resolutionY = resolutionX;
            this.rotation = rotation;
            this.flipped = flipped;
            this.horizontalStretch = horizontalStretch;
            this.verticalStretch = verticalStretch;
            this.referenceRotationPixels = referenceRotationPixels;
        }


        /// <summary>
        /// Verical dpi value 
        /// </summary>
        public double DpiY
        {
            // Resolution is in mm per pixel, so dpi is 25.4 divided by it; for example 0.0847
            // mm/px gives about 300 dpi.
            get { return 25.4 / resolutionY; }
            set
            {
                // Unlike ResolutionY, there is no NaN or infinity check here; a value of 0
                // produces an infinite resolution.
                resolutionY = 25.4 / value;
                PropertyChanged(this, new PropertyChangedEventArgs("ResolutionY"));
                PropertyChanged(this, new PropertyChangedEventArgs("DpiY"));
            }
        }

        /// <summary>
        ///  Vertical Resolution in mm/pixel used fo transformations
        /// </summary>
        public double ResolutionY
        {
            get { return resolutionY; }
            set
            {
                // Ignore NaN and INF values
                if (!double.IsNaN(value) && !double.IsInfinity(value))
                {
                    resolutionY = value;
                    PropertyChanged(this, new PropertyChangedEventArgs("ResolutionY"));
                    PropertyChanged(this, new PropertyChangedEventArgs("DpiY"));
                }
                else
                {
                    logger.Warn("Ignored invalid Y resolution value {0}. Kept resolution value {1}.", value, this.resolutionY);
                }
            }
        }

        /// <summary>
        /// Horizontal Dpi value 
        /// </summary>
        public double DpiX
        {
            get { return 25.4 / resolutionX; }
            set
            {
                resolutionX = 25.4 / value;

                PropertyChanged(this, new PropertyChangedEventArgs("ResolutionX"));
                PropertyChanged(this, new PropertyChangedEventArgs("DpiX"));
            }
        }


        /// <summary>
        /// Horizontal Resolution in mm/pixel used fo transformations
        /// </summary>
        public double ResolutionX
        {
            get { return resolutionX; }
            set
            {
                // Ignore NaN and INF values
                if (!double.IsNaN(value) && !double.IsInfinity(value))
                {
                    resolutionX = value;

                    PropertyChanged(this, new PropertyChangedEventArgs("ResolutionX"));
                    PropertyChanged(this, new PropertyChangedEventArgs("DpiX"));
                }
                else
                {
                    logger.Warn("Ignored invalid X resolution value {0}. Kept resolution value {1}.", value, this.resolutionX);
                }
            }
        }


        /// <summary>
        /// What is the rotation of the pdf relative to the reference rotation in pixels
        /// </summary>
        public double ReferenceRotationPixels
        {
            get { return referenceRotationPixels; }
            set
            {
                if (value != referenceRotationPixels)
                {
                    referenceRotationPixels = value;
                    PropertyChanged(this, new PropertyChangedEventArgs("ReferenceRotationPixels"));
                }
            }
        }

        /// <summary>
        /// Vertical stretch of the pdf
        /// </summary>
        public double VerticalStretch
        {
            get => verticalStretch;
            set {
                // An invalid stretch resets to 1 instead of keeping the old value, and the change
                // is still announced.
                if (double.IsNaN(value) || double.IsInfinity(value)) {
                    verticalStretch = 1;
                    logger.Warn("Ignored wrong vertical stretch {0}. Set to 1 instead.", value);
                }
                else
                {
                    verticalStretch = value;
                }                
                PropertyChanged(this, new PropertyChangedEventArgs("VerticalStretch"));
            }
        }

        /// <summary>
        /// Hortizontal stretch of the pdf
        /// </summary>
        public double HorizontalStretch
        {
            get => horizontalStretch;
            set {
                if (double.IsNaN(value) || double.IsInfinity(value)) {
                    horizontalStretch = 1;
                    logger.Warn("Ignored wrong horizontal stretch {0}. Set to 1 instead.", value);
                }
                else
                {
                    horizontalStretch = value;
                }
                PropertyChanged(this, new PropertyChangedEventArgs("HorizontalStretch"));
            }
        }

        /// <summary>
        /// What is the current rotation of the pdf
        /// </summary>
        public int Rotation
        {
            get => rotation;
            set
            {
                // Normalised to 0, 90, 180 or 270. The sign is dropped and division rounds down,
                // so -90 becomes 90 and 135 becomes 90.
                rotation = 90 * (Math.Abs(value) / 90 % 4);
                PropertyChanged(this, new PropertyChangedEventArgs("Rotation"));
            }
        }

        /// <summary>
        /// Is the pdf flipped
        /// </summary>
        public bool Flipped
        {
            get => flipped;
            set
            {
                flipped = value;
                PropertyChanged(this, new PropertyChangedEventArgs("Flipped"));
            }
        }

        private static Logger logger = LogManager.GetCurrentClassLogger();

    }
}
