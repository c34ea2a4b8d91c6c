/*
 * Connects the PDF validation window to the storage, distortion and license services. The service
 * registers itself when constructed, and Initialize attaches storage event handlers so that system
 * settings, per-job article settings and comparison images are saved or loaded along with jobs,
 * system configuration and rolls. Callers use the properties and ValidateImage, CreateMask or
 * ReviewValidatedView; each of these opens the one shared ValidationWindow as a modal dialog in a
 * different mode. Most members throw InvalidOperationException until Initialize has found every
 * required service. A successful validation records its time and writes the available view, camera
 * and PDF images plus an XML report, and the next roll loaded stores them again into its own
 * storage.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows;
using System.Xml.Serialization;
using AuxiliaryFunctions.IO;
using Brilato.Core;
using Brilato.Core.Services;
using JalbeNix.PdfValidation.BitmapMerge;
using JalbeNix.PdfValidation.PdfPageImageHandling;
using JalbeNix.PdfValidation.Resources;
using JalbeNix.PdfValidation.UI.Windows;
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using JalbeNix.Utils;
using NLog;
using TubeContracts.Configuration;
using TubeContracts.Enums;
using TubeContracts.Imaging;
using TubeSystem;
using static JalbeNix.ServiceRegistry.ServiceExtensions;

namespace JalbeNix.PdfValidation.Validation
{
    public class ReferenceValidationService : IReferenceValidationService
    {
        #region Setup

        private static Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// The instance registers itself as soon as it is built, while resolving its dependencies
        /// is left to the separate Initialize step.
        /// </summary>
        public ReferenceValidationService()
        {
            // ReSharper disable once VirtualMemberCallInConstructor
            this.Register();
        }

        /// <summary>
        /// All four registry entries must be present. If any is missing, no window is created, no
        /// handlers are attached and Initialized stays false, so calling Initialize again repeats
        /// the lookup.
        /// </summary>
        public void Initialize()
        {
            // These direct casts throw InvalidCastException if an entry has another type, while
            // the license lookup uses as and yields null instead.
            storageService = (IStorageService)this.GetRegistry()[ServiceType.StorageService];
            distortionService = (IDistortionService)this.GetRegistry()[ServiceType.Distortion];
            licenseService = this.GetRegistry()[ServiceType.LicenseService] as ILicenseService;

            if (this.GetRegistry()[ServiceType.CommandServer] != null &&
                storageService != null &&
                distortionService != null &&
                licenseService != null)
            {
                validationWindow = new ValidationWindow();

                // The handlers are attached only after validationWindow exists, so the storage
                // callbacks below can use the window without checking it.
                storageService.JobLoad += (Invoker<IStorage>)new Action<IStorage>(OnArticleLoad);
                storageService.JobSave += (Invoker<IStorage>)new Action<IStorage>(OnArticleSave);
                storageService.SystemLoad += (Invoker<IStorage>)new Action<IStorage>(OnSystemLoad);
                storageService.SystemSave += (Invoker<IStorage>)new Action<IStorage>(OnSystemSave);
                storageService.RollLoad += (Invoker<IStorage>)new Action<IStorage>(OnNewRoll);

                Initialized = true;
            }
        }

        #region Main task
        public bool Initialized { get; private set; }

        public ServiceType ServiceType => ServiceType.PdfValidationService;

        #endregion


        #region Settings

        private ValidationSystemSettings systemSettings = new ValidationSystemSettings();
        private ValidationArticleSettings articleSettings = new ValidationArticleSettings();

        /// <summary>
        /// The window's current blink timer and overlay placement are copied into systemSettings
        /// just before saving. The difference marker settings are then saved as a second object
        /// under the same key, each with its own version number.
        /// </summary>
        private void OnSystemSave(IStorage storage)
        {
            systemSettings.BlinkTimerIndex = validationWindow.BlinkTimerIndex;
            systemSettings.Assign(validationWindow.OverlaySettings);
            storage.Save(ServiceType.ToString(), systemSettings.Version, systemSettings);
            storage.Save(ServiceType.ToString(), validationWindow.DifferenceMarkerSettings.Version, validationWindow.DifferenceMarkerSettings);
        }

        /// <summary>
        /// Without the PDF validation license feature nothing is loaded, and the window keeps its
        /// current settings.
        /// </summary>
        private void OnSystemLoad(IStorage storage)
        {
            if (licenseService.IsLicenseFeatureEnabled(Licenses.PDFValidation))
            {
                var loadedSystemSettings = storage.Load<ValidationSystemSettings>(ServiceType.ToString(), systemSettings.Version);
                if (loadedSystemSettings != null)
                {
                    systemSettings = loadedSystemSettings;
                    // The stored offset is in millimetres, and the distortion service's
                    // millimetres-per-pixel resolution converts it back into pixels for the
                    // window.
                    validationWindow.OverlaySettings.Assign(systemSettings, distortionService.ResolutionInMillimeterPerPixel);
                    validationWindow.BlinkTimerIndex = systemSettings.BlinkTimerIndex;
                }

                // The window's current marker settings version selects which stored entry is
                // loaded.
                validationWindow.DifferenceMarkerSettings = storage.Load<DifferenceMarkerSettings>(ServiceType.ToString(), validationWindow.DifferenceMarkerSettings.Version);

            }
        }

        /// <summary>
        /// The article settings are stored per job and hold the window's PDF path and mask colour
        /// mode.
        /// </summary>
        private void OnArticleSave(IStorage storage)
        {
            articleSettings.PdfPath = validationWindow.PdfPath;
            articleSettings.ColoredPdfMask = validationWindow.ColoredPdf;
            storage.Save(ServiceType.ToString(), articleSettings.Version, articleSettings);
        }

        /// <summary>
        /// The window is cleared before loading. When nothing is stored for the job,
        /// articleSettings keeps the previous job's values.
        /// </summary>
        private void OnArticleLoad(IStorage storage)
        {
            if (licenseService.IsLicenseFeatureEnabled(Licenses.PDFValidation))
            {
                validationWindow.Clear();
                var loadedArticleSettings = storage.Load<ValidationArticleSettings>(ServiceType.ToString(), articleSettings.Version);
                if (loadedArticleSettings != null)
                {
                    articleSettings = loadedArticleSettings;
                    validationWindow.PdfPath = articleSettings.PdfPath;
                    validationWindow.ColoredPdf = articleSettings.ColoredPdfMask;
                }
            }
        }

        #endregion

        #region interface

        private IStorageService storageService;
        private IDistortionService distortionService;
        private ILicenseService licenseService;
        private ValidationWindow validationWindow;

        //main interface
        public string[] PdfFiles
        {
            get
            {
                if (!Initialized)
                {
                    throw new InvalidOperationException("ReferenceValidationService not yet initialized.");
                }
                return validationWindow.PdfFiles;
            }
            set
            {
                if (!Initialized)
                {
                    throw new InvalidOperationException("ReferenceValidationService not yet initialized.");
                }
                validationWindow.AddFiles(value);
            }
        }

        public string DieCut
        {
            get
            {
                if (!Initialized)
                {
                    throw new InvalidOperationException("ReferenceValidationService not yet initialized.");
                }
                return validationWindow.DieCut;
            }
            set
            {
                if (!Initialized)
                {
                    throw new InvalidOperationException("ReferenceValidationService not yet initialized.");
                }
                validationWindow.DieCut = value;
            }
        }

        public bool FileOpenButtonVisible
        {
            get
            {
                if (!Initialized)
                {
                    throw new InvalidOperationException("ReferenceValidationService not yet initialized.");
                }
                return validationWindow.OpenPdfButtonVisible;
            }
            set
            {
                if (!Initialized)
                {
                    throw new InvalidOperationException("ReferenceValidationService not yet initialized.");
                }
                validationWindow.OpenPdfButtonVisible = value;
            }
        }

        public IImage ValidatedView
        {
            get
            {
                if (!Initialized)
                {
                    throw new InvalidOperationException("ReferenceValidationService not yet initialized.");
                }
                return validationWindow.ValidatedView;
            }
        }

        public IImage CameraReference
        {
            get
            {
                if (!Initialized)
                {
                    throw new InvalidOperationException("ReferenceValidationService not yet initialized.");
                }
                return validationWindow.CameraReference;
            }
        }

        public IImage PdfReference
        {
            get
            {
                if (!Initialized)
                {
                    throw new InvalidOperationException("ReferenceValidationService not yet initialized.");
                }

                return validationWindow.PdfReference;
            }
        }

        public IImage Mask
        {
            get
            {
                if (!Initialized)
                {
                    throw new InvalidOperationException("ReferenceValidationService not yet initialized.");
                }

                return validationWindow.PdfMask;
            }
        }

        public string[] BrokenPdfFiles
        {
            get { return validationWindow.BrokenPdfFiles; }
        }

        /// <summary>
        /// MinValue means there is no successful validation to store; OnNewRoll relies on this
        /// marker.
        /// </summary>
        private DateTime lastValidation = DateTime.MinValue;

        /// <summary>
        /// Opens the window modally in validation mode and returns true only when the dialog ends
        /// with true. In that case it warns about broken PDFs, stamps lastValidation and stores
        /// images in the current roll storage; any other result resets lastValidation to MinValue.
        /// </summary>
        public bool ValidateImage(Bitmap image, double imageHeightMM, bool rotated)
        {

            if (!Initialized)
            {
                throw new InvalidOperationException("ReferenceValidationService not yet initialized.");
            }

            validationWindow.ValidationMode = ValidationMode.Validation;
            // The window is cleared only when the new image's width or height differs from the
            // current camera reference; an image of the same size keeps the window's state.
            if (CameraReference != null && image != null)
            {
                if (CameraReference.Height != image.Height || CameraReference.Width != image.Width)
                {
                    validationWindow.Clear();
                }
            }
            validationWindow.SetReferenceImageUndistort(image, imageHeightMM, rotated);

            if (validationWindow.ShowDialog() == true)
            {
                // The warning is also shown when rendering failed but no file is listed, and in
                // that case the joined list in the message is empty.
                if (validationWindow.BrokenPdfFiles.Length != 0 || validationWindow.ErrorDuringRendering)
                {
                    string message = string.Format(Translations.VALIDATION_WITH_BAD_PDF, string.Join(", ", validationWindow.BrokenPdfFiles));
                    logger.Warn(message);
                    nqMessageBox.Show(message, nqMessageBox.nqMessageBoxButtons.OK);
                }
                lastValidation = DateTime.Now;
                // The images are stored with the same timestamp kept in lastValidation, so a later
                // roll change reuses identical file names.
                StoreValidationImages(storageService.RollStorage, lastValidation, true);
                return true;
            }

            lastValidation = DateTime.MinValue;
            return false;
        }

        /// <summary>
        /// Follows the same modal flow in mask mode for the given zone. The height comes from the
        /// global repeat height setting instead of a parameter, and no images or timestamp are
        /// stored.
        /// </summary>
        public bool CreateMask(Bitmap image, bool rotated, ZoneType currentZoneType, Dictionary<ZoneType, Color> zoneToColorMapping)
        {
            if (!Initialized)
            {
                throw new InvalidOperationException("ReferenceValidationService not yet initialized.");
            }

            validationWindow.ZoneToColorMapping = zoneToColorMapping;
            validationWindow.ValidationMode = ValidationMode.Mask; 
            validationWindow.CurrentZoneType = currentZoneType;
            if (CameraReference != null && image != null)
            {
                if (CameraReference.Height != image.Height || CameraReference.Width != image.Width)
                {
                    validationWindow.Clear();
                }
            }
            validationWindow.SetReferenceImageUndistort(image, GD.Settings.PhysicalRepeatHeight_mm, rotated);

            if (validationWindow.ShowDialog() == true)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// All output files share one prefix, for example Comparison_job_&lt;yyyyMMdd_HHmmss&gt;_
        /// followed by View.png, Camera.png, Pdf.png and Report.xml.
        /// </summary>
        private void StoreValidationImages(IStorage storage, DateTime validation, bool showMessage)
        {
            // This local variable shadows the field; the base-name choice below uses the field
            // explicitly through this.
            var licenseService = Services[ServiceType.LicenseService] as ILicenseService;
            // Only roll storage carries the directory, roll name and roll ticket needed here, so
            // other storage is logged and ignored.
            if (!(storage.Info is RollStorageEventArgs))
            {
                logger.Warn("tried to store comparison images to a non order directory");
                return;
            }

            RollStorageEventArgs rollStorageEventArgs = (RollStorageEventArgs)storage.Info;
            string directory = rollStorageEventArgs.Directory;

            try
            {
#   region storage preparation
                //early exit: no comparisons for non-ecos
                if (!rollStorageEventArgs.RollTicket.HasOrder)
                {
                    // Rolls without an order are skipped only when FocusTouch or NycamP1000 is
                    // licensed; otherwise they are stored like rolls that have an order.
                    if (licenseService.IsLicenseFeatureEnabled(Licenses.FocusTouch)
                        || licenseService.IsLicenseFeatureEnabled(Licenses.NycamP1000))
                    {
                        logger.Info("Not storing pdf comparisions for rolls without order");
                        return;
                    }
                }

                var comparisonConfig = (Services[ServiceType.Settings] as ISettingsService)[SettingsType.PdfComparisonConfiguration] as IPdfComparisonConfiguration;
                // A configured report directory replaces the roll directory for every file written
                // below.
                if (!string.IsNullOrWhiteSpace(comparisonConfig.ReportDirectory))
                {
                    directory = comparisonConfig.ReportDirectory;
                }

                string[] pdfFiles = validationWindow.VisiblePdfFiles;
                string baseDirName;
                // With FocusTouch, or with no visible PDFs, the prefix uses the roll name.
                // Otherwise it uses the first visible PDF's name without extension, so job.pdf
                // gives Comparison_job_ plus the timestamp.
                if (
                    this.licenseService.IsLicenseFeatureEnabled(Licenses.FocusTouch)
                    || pdfFiles == null || pdfFiles.Length == 0)
                {
                    baseDirName = "Comparison_" + rollStorageEventArgs.RollName + "_" + validation.ToString("yyyyMMdd_HHmmss") + "_";
                }
                else
                {
                    baseDirName = "Comparison_" + Path.GetFileNameWithoutExtension(pdfFiles[0]) + "_" + validation.ToString("yyyyMMdd_HHmmss") + "_";
                }
#   endregion
#   region Write report
                // CreateDirectory does nothing if the directory exists, and it must run before the
                // saves. Images that are null are skipped.
                Directory.CreateDirectory(directory);
                ValidatedView?.Save(Path.Combine(directory, baseDirName + "View.png"));
                CameraReference?.Save(Path.Combine(directory, baseDirName + "Camera.png"));
                PdfReference?.Save(Path.Combine(directory, baseDirName + "Pdf.png"));
                // An empty broken list is written as null, and together with DefaultValue(null)
                // this leaves the element out of Report.xml.
                ComparisonReport report = new ComparisonReport
                {
                    ComparisonDate = validation,
                    PDFFiles = pdfFiles,
                    BrokenPDFFiles = validationWindow.BrokenPdfFiles.Length == 0 ? null : validationWindow.BrokenPdfFiles
                };
                XmlSerializer serializer = new XmlSerializer(typeof(ComparisonReport));
                using (StreamWriter sw = new StreamWriter(Path.Combine(directory, baseDirName + "Report.xml")))
                {
                    serializer.Serialize(sw, report);
                }
#   endregion
                if (comparisonConfig.ShowConfirmationMessage)
                {
                    // The path shown is rewritten only when the default roll directory is used and
                    // FocusTouch is not licensed.
                    if (!licenseService.IsLicenseFeatureEnabled(Licenses.FocusTouch) && string.IsNullOrWhiteSpace(comparisonConfig.ReportDirectory))
                    {
                        try
                        {
                            // If the directory lies under the junction's target, the message shows
                            // the path through the junction instead; for example, target D:\data
                            // and directory D:\data\r1 become the junction path combined with r1.
                            // Substring throws when the directory is shorter than the target, and
                            // the catch then keeps the real path.
                            string junctionTarget = JunctionPoint.GetTarget(nqDirectory.pathNycamPdfComparison);
                            string directoryStart = directory.Substring(0, junctionTarget.Length);
                            if (junctionTarget.Equals(directoryStart, StringComparison.InvariantCultureIgnoreCase))
                            {
                                directory = Path.Combine(nqDirectory.pathNycamPdfComparison, directory.Substring(junctionTarget.Length).TrimStart('\\', '/'));
                            }
                        }
                        catch
                        {
                            //shit's gone wrong. no biggie.
                        }
                    }

                    nqMessageBox.Show(string.Format(Translations.PDF_VALIDATION_CONFIRMATION, directory), nqMessageBox.nqMessageBoxButtons.OK);
                }
            }
            catch (Exception e)
            {
                // A failure anywhere above is logged with the directory and not rethrown, so
                // ValidateImage still returns true.
                logger.Warn(e, "Couldn't save pdf comparison to {0}", directory);
            }
        }

        /// <summary>
        /// After a successful validation, each newly loaded roll's storage receives the comparison
        /// files again, using the original timestamp.
        /// </summary>
        private void OnNewRoll(IStorage storage)
        {
            if (lastValidation != DateTime.MinValue)
            {
                StoreValidationImages(storage, lastValidation, false);
            }
        }

    #endregion

        #region [Usage 2] Viewer mode
        /// <summary>
        /// Shows the window modally in review mode and ignores the dialog result.
        /// </summary>
        public void ReviewValidatedView()
        {
            if (!Initialized)
            {
                throw new InvalidOperationException("ReferenceValidationService not yet initialized.");
            }

            validationWindow.ValidationMode = ValidationMode.Review;

            validationWindow.ShowDialog();
        }

        public void Clear()
        {
            validationWindow.Clear();
        }

        /// <summary>
        /// XmlSerializer writes these public fields to Report.xml, and it needs this nested type to
        /// be public.
        /// </summary>
        public class ComparisonReport
        {
            public DateTime ComparisonDate;
            public string[] PDFFiles;
            [DefaultValue((string)null)]
            public string[] BrokenPDFFiles;
        }
    }

        #endregion
#endregion

}
