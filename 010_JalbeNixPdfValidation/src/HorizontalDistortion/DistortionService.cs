/*
 * Maps camera images between their distorted and undistorted horizontal geometry, and converts
 * column positions to millimetres, using the calibration settings chosen in Load. Once Initialize
 * has found the storage, serial-number and settings services, each system load picks one settings
 * object. It is either one that applies no distortion, a one- or two-camera calibration, or an
 * older combined calibration file as fallback. Distort and Undistort pass a pixel-to-pixel table
 * from those settings through DistortRotate, which mirrors it when the image lies the other way
 * than the calibration, and then resample every row with a colour merger. The position methods
 * interpolate the settings' pixel-to-millimetre table with offsets from the distortion offset
 * settings, and MultiplyMask uses them to copy mask content between lanes. Calibrated, Distort,
 * Undistort and MultiplyMask throw until Initialize has succeeded.
 */
using System;
using System.Linq;
using System.Windows;
using NLog;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.ExceptionServices;
using Brilato.Core.ImageProcessing;
using Brilato.Core.SystemSettings;
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using AuxiliaryFunctions.CommandLineParser;
using Point = System.Drawing.Point;
using Size = System.Drawing.Size;
using Image = Brilato.Core.ImageProcessing.Image;

namespace JalbeNix.PdfValidation.HorizontalDistortion
{
    public class DistortionService : IDistortionService
    {
        private static Logger log = LogManager.GetCurrentClassLogger();

        private IStorageService storageService;
        private ISerialNumberService serialNumberService;
        private ISettingsService settingsService;
        /// <summary>
        /// Reads whatever Settings currently holds, so the answer changes when Load swaps the
        /// settings object.
        /// </summary>
        private bool calibrated => Settings.Calibrated;

        /// <summary>
        /// Load appends to this and nothing in this class clears it, so text from earlier loads
        /// stays.
        /// </summary>
        public string NotCalibratedReasons { get; private set; } = string.Empty;


        /// <summary>
        /// These delegate to the settings Load chose last; with the initial settings the resolution
        /// is 0.111 mm per pixel.
        /// </summary>
        public double ResolutionInMillimeterPerPixel => Settings.Resolution;
        public double Dpi => Settings.Dpi();
        public bool LeftToRight => Settings.LeftToRight;

        /// <summary>
        /// Starts as an older-format settings object whose CalibrationDate is DateTime.MaxValue, so
        /// it reports uncalibrated until Load replaces it.
        /// </summary>
        private IDistortionSettings Settings = new DistortionSettings();
        private string loadPath = "";        

        public DistortionService()
        {
            this.Register();
        }

        public bool Initialized { get; private set; }

        public void Initialize()
        {
            // All three dependencies must be found; if any is missing the method returns early,
            // Initialized stays false and the load event is not subscribed, and a later call
            // fetches them again.
            storageService = this.GetRegistry()[ServiceType.StorageService] as IStorageService;
            serialNumberService = this.GetRegistry()[ServiceType.SerialNumberService] as ISerialNumberService;
            settingsService = this.GetRegistry()[ServiceType.SettingsService] as ISettingsService;
            if (storageService == null || serialNumberService == null || settingsService == null)
                return;
            // Subscribed only once every service is present, because Load reads both the storage
            // and the offset settings.
            storageService.SystemLoad += OnSystemLoad;
            Initialized = true;
        }

        private void OnSystemLoad(IStorage obj)
        {
            Load(obj);
        }

        public ServiceType ServiceType => ServiceType.HorizontalDistortionService;

        public bool Calibrated
        {
            get
            {
                if (!Initialized)
                {
                    throw new System.InvalidOperationException("HorizontalDistortionService not initialized");
                }

                return calibrated;
            }
        }

        /// <summary>
        /// Needs a successful Initialize, since storageService is null before it.
        /// </summary>
        public void Load()
        {
            Load(storageService.SystemStorage);
            
        }
        private void Load(IStorage storage)
        {
            // The command-line switch or an empty camera list selects settings that apply no
            // distortion; otherwise the camera count picks one or two per-camera files, loaded by
            // serial-number prefix and VERSION.
            if (AuxiliaryFunctions.CommandLineParser.Arguments.Instance["NoDistortion"].IsSet || DistortionOffsetSettings.CameraInfo.Length == 0)
                Settings = new UndistortedSettings();
            else
            {
                var cameraCount = DistortionOffsetSettings.CameraCount;
                switch (cameraCount)
                {
                    case 1:
                        {
                            var cameraInfoTuple = DistortionOffsetSettings.CameraInfo[0];
                            var serialNumber = cameraInfoTuple.Item1;
                            var leftCalibration = cameraInfoTuple.Item2;
                            var width = cameraInfoTuple.Item3;
                            var settings = storage.Load<DistortionSettings2>(DistortionSettings2.GetFilePrefix(serialNumber), DistortionSettings2.VERSION);
                            if (settings == null)
                                NotCalibratedReasons += "Settings not found for " + serialNumber + Environment.NewLine;
                            else
                            {
                                // Init has to run before Calibrated is read, because it builds the
                                // vectors and widths that Calibrated checks from the loaded
                                // transition list.
                                settings.Init(leftCalibration, width, DistortionOffsetSettings.StripePosOnCalibrationBarMM);
                                // Settings is only replaced by a calibrated candidate; otherwise
                                // the previous object stays and the fallback below decides.
                                if (settings.Calibrated)
                                    Settings = settings;
                                else
                                    NotCalibratedReasons += "Invalid calibration data for " + serialNumber + Environment.NewLine;
                            }
                        }
                        break;
                    case 2:
                        {
                            var cameraInfoTuple = DistortionOffsetSettings.CameraInfo[0];
                            var cameraInfoTuple2 = DistortionOffsetSettings.CameraInfo[1];
                            var leftCalibration = cameraInfoTuple.Item2;
                            var width = cameraInfoTuple.Item3;
                            var leftCalibration2 = cameraInfoTuple2.Item2;
                            var width2 = cameraInfoTuple2.Item3;

                            var settings = storage.Load<DistortionSettings2>(DistortionSettings2.GetFilePrefix(DistortionOffsetSettings.CameraInfo[0].Item1), DistortionSettings2.VERSION);
                            var settings2 = storage.Load<DistortionSettings2>(DistortionSettings2.GetFilePrefix(DistortionOffsetSettings.CameraInfo[1].Item1), DistortionSettings2.VERSION);
                            // A missing file for either camera records no reason here and leaves
                            // Settings unchanged, so the older-file fallback below decides.
                            if (settings == null || settings2 == null)
                                break;
                            settings.Init(leftCalibration, width, DistortionOffsetSettings.StripePosOnCalibrationBarMM);
                            settings2.Init(leftCalibration2, width2, DistortionOffsetSettings.StripePosOnCalibrationBarMM);
                            // The checks run in order and only the first failure is recorded. For
                            // the area check, the first camera's calibration must reach at least
                            // the end of its area, and the second's must start at or before its
                            // area's start. Example: left 0 and width 1000 need CalibrationRight
                            // of 1000 or more.
                            if (settings.Rotated != settings2.Rotated)
                                NotCalibratedReasons += "Invalid rotation settings." + Environment.NewLine;
                            else if (!settings.Calibrated)
                                NotCalibratedReasons += "Invalid calibration data for " + settings.SerialNumber + Environment.NewLine;
                            else if (!settings2.Calibrated)
                                NotCalibratedReasons += "Invalid calibration data for " + settings2.SerialNumber + Environment.NewLine;
                            else if (settings.CalibrationRight < leftCalibration + width || settings2.CalibrationLeft > leftCalibration2)
                                NotCalibratedReasons += "Area between cameras not calibrated correctly" + Environment.NewLine;
                            else
                                Settings = new CompositDistortionSettings(settings, leftCalibration, width, settings2, leftCalibration2, width2);
                        }
                        break;
                    default:
                        // Any camera count other than one or two ends the load with this
                        // exception.
                        throw new ArgumentException("Currently there are not more than 2 cameras supported");
                }
            }

            // Fallback when nothing calibrated was chosen: one older file named after all stripe
            // cameras (see CommonFileNamePart), version 1.
            if (!Settings.Calibrated)
            {
                loadPath = storage.Info.Directory;
                var distortionSettings = storage.Load<DistortionSettings>(CommonFileNamePart, 1);
                if (distortionSettings != null)
                {
                    log.Warn("Not yet calibrated for TubeScan 7.x using 6.x calibration data for pdf");
                    Settings = distortionSettings;
                }
                else
                    NotCalibratedReasons += "6.x distortion settings not found" + Environment.NewLine;
            }

            // The collected reasons are logged only when even the fallback left the settings
            // uncalibrated.
            if (!Settings.Calibrated)
                log.Warn(NotCalibratedReasons);
        }


        private string CommonFileNamePart
        {
            get
            {
                // Example: stripe cameras S1 and S2, in the order CameraSerialNumbers gives them,
                // produce "DistortionCalibration_S1_S2"; with none the name ends in the
                // underscore.
                var strippers = serialNumberService.CameraSerialNumbers.Where(s => serialNumberService.IsStripeCamera(s)).ToArray();
                return "DistortionCalibration_" + string.Join("_", strippers);
            }
        }

        public Bitmap Distort(Bitmap bitmap, bool rotated, bool pixelsAveraged)
        {
            if (!Initialized)
                throw new System.InvalidOperationException("HorizontalDistortionService not initialized");

            // Building the distorted image needs the undistorted source column for each distorted
            // column, so the undistortion table goes with the distorted width. Averaging selects
            // WeightedColor; otherwise MaxColor keeps the source pixel with the largest coverage.
            return DistortRotate(bitmap,rotated,Settings.DistortedWidth,Settings.UndistortionVectors,pixelsAveraged? (IColorMerger)new WeightedColor():new MaxColor());
        }


        public Bitmap Undistort(Bitmap bitmap, bool rotated, bool pixelsAveraged)
        {
            if (!Initialized)
                throw new System.InvalidOperationException("HorizontalDistortionService not initialized");

            // The reverse of Distort: the distortion table maps each undistorted column back to
            // its distorted source column.
            return DistortRotate(bitmap, rotated, Settings.UndistortedWidth, Settings.DistortionVectors, pixelsAveraged ? (IColorMerger)new WeightedColor() : new MaxColor());
        }


        private Bitmap DistortRotate(Bitmap bitmap, bool rotated,int destWidth,Vector[] arr, IColorMerger merger)
        {
            // A width of zero or less from the settings, for example 0 when the camera is missing
            // from the camera list, falls back to the source width.
            if (destWidth <= 0)
                destWidth = bitmap.Width;
            var distortionSettings = Settings as DistortionSettings;
            // Older calibration data is tied to the image width it was made with. On a mismatch,
            // setting CalibrationDate to MaxValue makes Calibrated false from then on, though this
            // call still uses its tables.
            if (distortionSettings != null && distortionSettings.CalibrationBitmapWidth != bitmap.Width)
            {
                log.Warn("Reference bitmap width was changed since calibration. Invalidate PDF calibration.");
                distortionSettings.CalibrationDate = DateTime.MaxValue;
            }

            // The tables are made for the calibration orientation, so an image lying the other way
            // needs them mirrored on both the source and target axes.
            if (Settings.Rotated != rotated)
                arr = MirrorLeftRight(arr, bitmap.Width, destWidth);


            return Distort(bitmap, destWidth, arr,merger);
        }


        /// <summary>
        /// Gives the source x for each target pixel edge, width+1 values, held within 0..srcWidth
        /// so the pixel reads stay in the source row.
        /// </summary>
        private static double[] GetInterpolatedValues(int width, int srcWidth, Vector[] table)
        {
            // Example: with srcWidth 100, an interpolated 103.4 is held at 100, which Distort
            // treats as lying past the row end.
            double[] results = new double[width+1];
            for (int i = 0; i <= width; i++)
                results[i] = Math.Max(0,Math.Min(LinearInterpolation.LinearInterpolate(i, table),srcWidth));
            return results;
        }

        private Bitmap Distort(Bitmap bitmap, int destWidth,Vector[] unDistortionArray, IColorMerger merger)
        {
            // The result bitmap is at least as wide as the source and as the target width; only the
            // first destWidth columns of each row are written.
            var result = new Bitmap(Math.Max(bitmap.Width, destWidth), bitmap.Height, PixelFormat.Format32bppArgb);

            var original = new Image(result,"temp");
            var source = new Image(bitmap,"temp");

            using (var sourcePtr = new ImagePointer(source))
            using (var destPtr = new ImagePointer(original))
            {
                // On a false result, the columns and rows not yet reached stay unwritten, yet the
                // partly filled bitmap is still returned.
                if (!Distort(sourcePtr,destPtr,bitmap.Size,destWidth,unDistortionArray,merger))
                    log.Warn("Error distorting {0} to {1}",source,original);
                return result;
            }
        }

        /// <summary>
        /// On .NET Framework this attribute lets the AccessViolationException below reach its catch
        /// block instead of ending the process.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        public static unsafe bool Distort(ImagePointer src, ImagePointer dest, Size sourceSize, int destWidth,Vector[] undistortionArray,IColorMerger merger)
        {
            var height = sourceSize.Height;
            var width = sourceSize.Width;
            var destPtr = dest.GetLocationPointer(new Point(0, 0));
            // Bytes to skip after destWidth pixels to reach the next row: the unused columns of
            // the wider bitmap plus the stride padding. Pixels are read and written as 32-bit
            // values.
            var paddingX = dest.ImageStride - destWidth * dest.BytesPerPixel;

            // The column mapping is the same for every row, so it is computed once.
            var results = GetInterpolatedValues(destWidth, width, undistortionArray);
            // Holds the row of the first failed colour conversion; only failures in that row are
            // logged.
            int cachedError = -1;
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < destWidth; x++)
                {
                    try
                    {
                        var srcFromX = results[x];
                        var srcToX = results[x + 1];

                        // Example: the source span 2.3 to 4.6 gives pixel 2 weight 0.7, pixel 3
                        // weight 1 and pixel 4 weight 0.6.
                        var intSrcFromX = (int)Math.Truncate(srcFromX);
                        double distWeight = 1 - (srcFromX - intSrcFromX);

                        var intSrcToX = (int)Math.Truncate(srcToX);
                        var restWeight = srcToX-intSrcToX;
                            
                        // The start is clamped because a span held at srcWidth would point past
                        // the row; such a span has equal ends and copies the last pixel.
                        var srcPtr = src.GetLocationPointer(new Point(Math.Min(intSrcFromX, width - 1), y));

                        // A span inside one source pixel copies that pixel unchanged, without a
                        // merger.
                        if (intSrcFromX == intSrcToX)
                            *(int*)destPtr = *(int*)srcPtr;
                        else
                        {
                            merger.Reset();
                            for (int i = intSrcFromX; i <= intSrcToX; i++)
                            {
                                if (i == intSrcFromX)
                                    merger.Add(Color.FromArgb(*(int*)srcPtr),distWeight);
                                else if (i == intSrcToX)
                                {
                                    // An end equal to the source width lies past the row, so that
                                    // pixel is left out instead of being read.
                                    if (intSrcToX < width)
                                        merger.Add(Color.FromArgb(*(int*)srcPtr), restWeight);
                                }
                                else
                                    merger.Add(Color.FromArgb(*(int*)srcPtr),(double)1);
                                // The pointer starts at the span's first pixel and moves one
                                // source pixel per pass.
                                srcPtr += src.BytesPerPixel;
                            }
                            try
                            {
                                *(int*)destPtr = merger.ToColor().ToArgb();
                            }
                            catch (Exception ex)
                            {
                                // A failed conversion is logged and then written as white with
                                // alpha 0, so the pixel stays blank.
                                if (cachedError < 0 || cachedError == y)
                                {
                                    cachedError = y;
                                    log.Warn(ex,"Error interpolating color {0}: dest(x,y)=({1},{2}), srcXfrom={3}, srcXto={4}",merger.ToString(),x,y,srcFromX,srcToX);
                                }
                                *(int*)destPtr = Color.FromArgb(0,Color.White).ToArgb();
                            }
                        }
                    }
                    catch (AccessViolationException av)
                    {
                        log.Warn(av, "Error distorting image: x: {0}, y: {1}, width: {2}, height {3}, destWidth: {4}", x, y,
                            sourceSize.Width, sourceSize.Height, destWidth);
                        // An access violation stops the whole pass at once.
                        return false;
                    }

                    destPtr += dest.BytesPerPixel;
                }

                destPtr += paddingX;
            }

            return true;
        }

        /// <summary>
        /// Used once per merged target pixel: Reset, then Add for each covered source pixel with
        /// its coverage weight, then ToColor.
        /// </summary>
        public interface IColorMerger
        {
            Color ToColor();
            void Add(Color c, double weight);
            void Reset();
        }

        /// <summary>
        /// Coverage-weighted mean of each channel. Example: R 200 with weight 0.5 and R 100 with
        /// weight 1 give round((0.5·200 + 100) / 1.5) = 133.
        /// </summary>
        private class WeightedColor : IColorMerger
        {
            private double A, R, G, B, W;
            private int count;

            public void Reset()
            {
                A = R = G = B = W = 0;
                count = 0;
            }

            /// <summary>
            /// Channels are stored scaled to 0..1 and are scaled back by 255 over the total weight.
            /// </summary>
            public Color ToColor() => Color.FromArgb((int)Math.Round(A * 255 / W), (int)Math.Round(R * 255 / W), (int)Math.Round(G * 255 / W), (int)Math.Round(B * 255 / W));

            public void Add(Color c, double weight)
            {
                count++;
                W += weight;
                A += weight * c.A / 255;
                R += weight * c.R / 255;
                G += weight * c.G / 255;
                B += weight * c.B / 255;
            }

            public override string ToString()
            {
                return $"Components={count}, Weight={W}, A={A}, R={R}, G={G}, B={B}";
            }
        }

        /// <summary>
        /// Keeps the colour of the single heaviest source pixel: for the span 2.3 to 4.6 that is
        /// pixel 3. Only a strictly greater weight replaces it, so on equal weights the earlier
        /// pixel wins. W starting at -1 makes the first Add count even at weight 0.
        /// </summary>
        private class MaxColor : IColorMerger
        {
            private double W = -1;
            private byte A, R, G, B;
            private int count;

            public void Add(Color c, double weight)
            {
                count++;
                if (weight > W)
                {
                    W = weight;
                    A = c.A;
                    R = c.R;
                    G = c.G;
                    B = c.B;
                }
            }

            public Color ToColor() => Color.FromArgb(A, R, G, B);
 
            public void Reset()
            {
                R = G = B = A = 0;
                W = -1;
                count = 0;
            }

            public override string ToString()
            {
                return $"Components={count}, Weight={W}, A={A}, R={R}, G={G}, B={B}";
            }
        }


        /// <summary>
        /// Repeats what is drawn in the lanes of a mask (a zone map of the reference image) into
        /// every lane: a column of a lane gets the columns of all lanes that lie the same number of
        /// millimetres from their lane's first column, and takes the first of them that is drawn
        /// (lanes in the order given). So lanes of equal width on the web get the same mask even
        /// where the camera shows them narrower or wider. White and fully transparent pixels count
        /// as not drawn; columns outside every lane are kept. The mask lies as the reference
        /// image does (GD.Settings.MirrorLeftRight ^ RotateLiveImage).
        /// </summary>
        public Bitmap MultiplyMask(Bitmap mask, IWebLane[] webLanes)
        {
            if (!Initialized)
                throw new System.InvalidOperationException("HorizontalDistortionService not initialized");

            bool rotated = Brilato.Core.GD.Settings.MirrorLeftRight ^ Brilato.Core.GD.Settings.RotateLiveImage;
            int width = mask.Width;

            // Each lane's columns inside the mask and the millimetre position of each of them.
            var lanes = webLanes.Select(l => new
                {
                    First = Math.Max(0, (int)Math.Ceiling(l.Left)),
                    Last = Math.Min(width - 1, (int)Math.Ceiling(l.Right) - 1)
                })
                .Where(l => l.First <= l.Last).ToArray();
            // Example for the lane bounds above: Left 10.2 and Right 20.0 give columns 11 to 19.
            // Lanes with no column inside the mask are dropped, so indices here need not match
            // webLanes.
            var laneStartMM = lanes.Select(l => GetAbsolutePositionInsideMM(l.First, rotated)).ToArray();
            // This is +1 when millimetres grow with the column and -1 when they shrink. It is 0
            // for a one-column lane, which then maps every distance onto its start.
            var laneDirection = lanes.Select(l => Math.Sign(GetAbsolutePositionInsideMM(l.Last, rotated) - GetAbsolutePositionInsideMM(l.First, rotated))).ToArray();

            // sources[x]: for a column in a lane, the matching column of every lane (-1 where that
            // lane is too narrow); null outside the lanes.
            var sources = new int[width][];
            // Where lanes overlap, the later lane's sources entry replaces the earlier one.
            for (int i = 0; i < lanes.Length; i++)
            {
                for (int x = lanes[i].First; x <= lanes[i].Last; x++)
                {
                    double distanceMM = Math.Abs(GetAbsolutePositionInsideMM(x, rotated) - laneStartMM[i]);
                    sources[x] = new int[lanes.Length];
                    for (int j = 0; j < lanes.Length; j++)
                    {
                        // Example: a column 3.2 mm from its lane's start maps, in a lane running
                        // the other way, to the column at that lane's start minus 3.2 mm, rounded;
                        // a result outside that lane becomes -1.
                        int column = j == i ? x : (int)Math.Round(GetAbsolutePositionInsidePX(laneStartMM[j] + laneDirection[j] * distanceMM, rotated));
                        sources[x][j] = column >= lanes[j].First && column <= lanes[j].Last ? column : -1;
                    }
                }
            }

            var result = new Bitmap(width, mask.Height, PixelFormat.Format32bppArgb);
            var source = new Image(mask, "mask");
            var destination = new Image(result, "multiplied mask");
            // Without alpha (32 bit RGB) every pixel counts as opaque.
            bool hasAlpha = source.Bitmap.PixelFormat == PixelFormat.Format32bppArgb;
            using (var sourcePtr = new ImagePointer(source))
            using (var destPtr = new ImagePointer(destination))
            {
                unsafe
                {
                    // Rows are independent: each writes only its own destination row, and all of
                    // them only read the sources table.
                    System.Threading.Tasks.Parallel.For(0, mask.Height, y =>
                    {
                        for (int x = 0; x < width; x++)
                        {
                            // The mask's own pixel stays when no lane offers a drawn one, and for
                            // columns outside every lane.
                            int pixel = ReadMaskPixel(sourcePtr, x, y, hasAlpha);
                            if (sources[x] != null)
                            {
                                foreach (int column in sources[x])
                                {
                                    if (column < 0)
                                        continue;
                                    int candidate = ReadMaskPixel(sourcePtr, column, y, hasAlpha);
                                    // -1 is the ARGB value of opaque white.
                                    if (candidate != -1 && (candidate >> 24 & 0xFF) != 0)
                                    {
                                        pixel = candidate;
                                        break;
                                    }
                                }
                            }
                            *(int*)destPtr.GetLocationPointer(new Point(x, y)) = pixel;
                        }
                    });
                }
            }

            // A mask of another format was copied by Image; the caller's bitmap stays theirs.
            if (!ReferenceEquals(source.Bitmap, mask))
                source.Dispose();
            return result;
        }

        /// <summary>
        /// A pixel of the mask as ARGB; a grey byte g is the opaque colour (g, g, g).
        /// </summary>
        private static unsafe int ReadMaskPixel(ImagePointer mask, int x, int y, bool hasAlpha)
        {
            byte* pixel = mask.GetLocationPointer(new Point(x, y));
            if (mask.BytesPerPixel == 1)
                return unchecked((int)0xFF000000) | (*pixel << 16) | (*pixel << 8) | *pixel;
            // Without an alpha channel the top byte is forced to 0xFF, so the pixel counts as
            // opaque.
            return hasAlpha ? *(int*)pixel : *(int*)pixel | unchecked((int)0xFF000000);
        }

        #region Vector positions
        private Vector[] MirrorLeftRight(Vector[] distortionArray, double srcWidth,double destWidth)
        {
            var mirrored = new Vector[distortionArray.Length];
            for (int i = 0; i < mirrored.Length; i++)
            {
                // Reverses the order and reflects both axes. Example: with source width 100 and
                // target width 120, point (10,12) becomes (109,87).
                mirrored[i].X = destWidth - 1 - distortionArray[mirrored.Length - 1 - i].X;
                mirrored[i].Y = srcWidth - 1 - distortionArray[mirrored.Length - 1 - i].Y;
            }
            // Returned sorted by X, the axis that is looked up, as the other tables in this class
            // are.
            return mirrored.OrderBy(v => v.X).ToArray();
        }

        /// <summary>
        /// Only the pixel axis is mirrored, across the distorted width, and millimetres stay.
        /// Example: width 1000 turns (100, 12.5) into (899, 12.5). In the calibration orientation
        /// the settings' own table is returned.
        /// </summary>
        private Vector[] GetRotatedPositions(bool rotated)
        {
            if (rotated == Settings.Rotated)
                return Settings.PositionVectors;
            var mirrored = new Vector[Settings.PositionVectors.Length];
            for (int i = 0; i < mirrored.Length; i++)
            {
                mirrored[i].X = Settings.DistortedWidth - 1 - Settings.PositionVectors[mirrored.Length - 1 - i].X;
                mirrored[i].Y = Settings.PositionVectors[mirrored.Length - 1 - i].Y;
            }
            return mirrored.OrderBy(v => v.X).ToArray();
        }

        /// <summary>
        /// Absolute position inside in millis
        /// </summary>
        public double GetAbsolutePositionInsideMM(int posPX, bool rotated)
        {
            var t = GetRotatedPositions(rotated);
            // Example: HShift 2 makes pixel 100 look up 102, and a factor of 1.01 turns an
            // interpolated 40 mm into 40.4 mm.
            var absPos = LinearInterpolation.LinearInterpolate(posPX + DistortionOffsetSettings.HShift, t)*DistortionOffsetSettings.CompensationFactor;
            // Measuring from the front counts from the other inner wall: total width minus two
            // wall thicknesses minus the position, e.g. 300 − 2·5 − 40 = 250.
            return DistortionOffsetSettings.MeasureFromFront ? DistortionOffsetSettings.TubeScanWidthMM - DistortionOffsetSettings.SledWallThicknessMM*2 - absPos : absPos;
        }

        /// <summary>
        /// Absolute position inside in px
        /// </summary>
        public double GetAbsolutePositionInsidePX(double posMM, bool rotated)
        {
            // Swapping the axes turns the pixel-to-millimetre table into its inverse, sorted by
            // millimetres for the lookup.
            var t = GetRotatedPositions(rotated).Select(v => new Vector(v.Y, v.X)).OrderBy(v=>v.X).ToArray();
            
            
            // Undoes the front measurement and then the compensation factor, the reverse order of
            // GetAbsolutePositionInsideMM.
            if (DistortionOffsetSettings.MeasureFromFront)
                posMM = DistortionOffsetSettings.TubeScanWidthMM -
                        DistortionOffsetSettings.SledWallThicknessMM*2 - posMM;
            posMM /= DistortionOffsetSettings.CompensationFactor;

            double result = LinearInterpolation.LinearInterpolate(posMM, t) - DistortionOffsetSettings.HShift;
            

            // The result is held within 0 and DistortedWidth − 1, so millimetres beyond the
            // calibrated range land on the edge columns.
            if (result < 00)
                return 0;
            if (result >= Settings.DistortedWidth)
                return Settings.DistortedWidth-1;
            return result;
        }

        /// <summary>
        /// Absolute position outside in millis
        /// </summary>
        public double GetAbsolutePositionOutsideMM(int posPX, bool rotated)
        {
            // Outside positions add one wall thickness and the installation offset;
            // GetAbsolutePositionOutsidePX subtracts the same amounts before converting.
            return GetAbsolutePositionInsideMM(posPX, rotated) + DistortionOffsetSettings.SledWallThicknessMM + DistortionOffsetSettings.InstallationOffsetMM;
        }

        /// <summary>
        /// Absolute position outside in px
        /// </summary>
        public double GetAbsolutePositionOutsidePX(double posMM, bool rotated)
        {
            posMM = posMM - DistortionOffsetSettings.SledWallThicknessMM - DistortionOffsetSettings.InstallationOffsetMM;
            return GetAbsolutePositionInsidePX(posMM, rotated);
        }
        /// <summary>
        /// Looked up from the settings service on every access rather than cached; it needs
        /// settingsService, so it cannot be used before Initialize.
        /// </summary>
        private DistortionOffsetSettings DistortionOffsetSettings => settingsService[SettingsType.DistortionOffsetSettings] as DistortionOffsetSettings;
        #endregion
    }
}
