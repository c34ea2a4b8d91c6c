namespace JalbeNix.PdfValidation.Resources
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Translations {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Translations() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("JalbeNix.PdfValidation.Resources.Translations", typeof(Translations).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Calibration: lay the calibration overlay over the camera reference and accept it..
        /// </summary>
        public static string CALIBRATION_VALIDATION_MODE => Translations.ResourceManager.GetString("CALIBRATION_VALIDATION_MODE", Translations.resourceCulture);

        /// <summary>
        ///   Looks up a localized string similar to Color tolerance.
        /// </summary>
        public static string COLOR_TOLERANCE => Translations.ResourceManager.GetString("COLOR_TOLERANCE", Translations.resourceCulture);

        /// <summary>
        ///   Looks up a localized string similar to Defect filter ({0}).
        /// </summary>
        public static string DEFECT_FILTER => Translations.ResourceManager.GetString("DEFECT_FILTER", Translations.resourceCulture);

        /// <summary>
        ///   Looks up a localized string similar to Light tolerance.
        /// </summary>
        public static string LIGHT_TOLERANCE => Translations.ResourceManager.GetString("LIGHT_TOLERANCE", Translations.resourceCulture);

        /// <summary>
        ///   Looks up a localized string similar to Mask: choose the pages, layers and separations that make the mask..
        /// </summary>
        public static string MASK_MODE => Translations.ResourceManager.GetString("MASK_MODE", Translations.resourceCulture);

        /// <summary>
        ///   Looks up a localized string similar to The die cut {0} could not be loaded: {1}.
        /// </summary>
        public static string MESSAGE_BAD_DIE_CUT => Translations.ResourceManager.GetString("MESSAGE_BAD_DIE_CUT", Translations.resourceCulture);

        /// <summary>
        ///   Looks up a localized string similar to The PDF {0} could not be loaded: {1}.
        /// </summary>
        public static string MESSAGE_BAD_PDF => Translations.ResourceManager.GetString("MESSAGE_BAD_PDF", Translations.resourceCulture);

        /// <summary>
        ///   Looks up a localized string similar to Loading PDF {0} ....
        /// </summary>
        public static string MESSAGE_LOADING_PDF => Translations.ResourceManager.GetString("MESSAGE_LOADING_PDF", Translations.resourceCulture);

        /// <summary>
        ///   Looks up a localized string similar to Opacity.
        /// </summary>
        public static string OPACITY => Translations.ResourceManager.GetString("OPACITY", Translations.resourceCulture);

        /// <summary>
        ///   Looks up a localized string similar to The PDF validation was saved in {0}..
        /// </summary>
        public static string PDF_VALIDATION_CONFIRMATION => Translations.ResourceManager.GetString("PDF_VALIDATION_CONFIRMATION", Translations.resourceCulture);

        /// <summary>
        ///   Looks up a localized string similar to Review of the validated view..
        /// </summary>
        public static string REVIEW_MODE => Translations.ResourceManager.GetString("REVIEW_MODE", Translations.resourceCulture);

        /// <summary>
        ///   Looks up a localized string similar to Validation: compare the camera reference with the PDF..
        /// </summary>
        public static string VALIDATION_MODE => Translations.ResourceManager.GetString("VALIDATION_MODE", Translations.resourceCulture);

        /// <summary>
        ///   Looks up a localized string similar to The validation is not possible: the cameras are not calibrated..
        /// </summary>
        public static string VALIDATION_NOT_POSSIBLE_CALIBRATION => Translations.ResourceManager.GetString("VALIDATION_NOT_POSSIBLE_CALIBRATION", Translations.resourceCulture);

        /// <summary>
        ///   Looks up a localized string similar to The PDF pages could not be rendered over the reference..
        /// </summary>
        public static string VALIDATION_RENDERING_ERROR => Translations.ResourceManager.GetString("VALIDATION_RENDERING_ERROR", Translations.resourceCulture);

        /// <summary>
        ///   Looks up a localized string similar to These PDFs could not be loaded and are left out: {0}.
        /// </summary>
        public static string VALIDATION_WITH_BAD_PDF => Translations.ResourceManager.GetString("VALIDATION_WITH_BAD_PDF", Translations.resourceCulture);

        /// <summary>
        ///   Looks up a localized string similar to Validate the reference against the PDF before the inspection is switched on..
        /// </summary>
        public static string VALIDATE_FIRST => Translations.ResourceManager.GetString("VALIDATE_FIRST", Translations.resourceCulture);
    }
}
