namespace TubeContracts.Resources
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("TubeContracts.Resources.Translations", typeof(Translations).Assembly);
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
        ///   Looks up a localized string similar to activated.
        /// </summary>
        public static string ACTIVATED => Translations.ResourceManager.GetString("ACTIVATED", Translations.resourceCulture);

        /// <summary>
        ///   Looks up a localized string similar to and.
        /// </summary>
        public static string AND => Translations.ResourceManager.GetString("AND", Translations.resourceCulture);

        /// <summary>
        ///   Looks up a localized string similar to in a vertical direction (from web end to web start).
        /// </summary>
        public static string BOTTOMUP => Translations.ResourceManager.GetString("BOTTOMUP", Translations.resourceCulture);

        /// <summary>
        ///   Looks up a localized string similar to deactivated.
        /// </summary>
        public static string DEACTIVATED => Translations.ResourceManager.GetString("DEACTIVATED", Translations.resourceCulture);

        /// <summary>
        ///   Looks up a localized string similar to large.
        /// </summary>
        public static string LANEDEFECTSIZE_LARGE => Translations.ResourceManager.GetString("LANEDEFECTSIZE_LARGE", Translations.resourceCulture);

        /// <summary>
        ///   Looks up a localized string similar to medium.
        /// </summary>
        public static string LANEDEFECTSIZE_MEDIUM => Translations.ResourceManager.GetString("LANEDEFECTSIZE_MEDIUM", Translations.resourceCulture);

        /// <summary>
        ///   Looks up a localized string similar to small.
        /// </summary>
        public static string LANEDEFECTSIZE_SMALL => Translations.ResourceManager.GetString("LANEDEFECTSIZE_SMALL", Translations.resourceCulture);

        /// <summary>
        ///   Looks up a localized string similar to in a horizontal direction (from the left to the right edge of the web). .
        /// </summary>
        public static string LEFTTORIGHT => Translations.ResourceManager.GetString("LEFTTORIGHT", Translations.resourceCulture);

        /// <summary>
        ///   Looks up a localized string similar to list.
        /// </summary>
        public static string LIST => Translations.ResourceManager.GetString("LIST", Translations.resourceCulture);

        /// <summary>
        ///   Looks up a localized string similar to or.
        /// </summary>
        public static string OR => Translations.ResourceManager.GetString("OR", Translations.resourceCulture);

        /// <summary>
        ///   Looks up a localized string similar to in a horizontal direction (from the right to the left edge of the web).
        /// </summary>
        public static string RIGHTTOLEFT => Translations.ResourceManager.GetString("RIGHTTOLEFT", Translations.resourceCulture);

        /// <summary>
        ///   Looks up a localized string similar to in a vertical direction (from web start to web end).
        /// </summary>
        public static string TOPDOWN => Translations.ResourceManager.GetString("TOPDOWN", Translations.resourceCulture);
    }
}
