namespace JalbeNix.QLink.Resources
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("JalbeNix.QLink.Resources.Translations", typeof(Translations).Assembly);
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
        ///   Looks up a localized string similar to Delete the {0} selected rolls?.
        /// </summary>
        public static string DELETEMULTIPLEROLL => Translations.ResourceManager.GetString("DELETEMULTIPLEROLL", Translations.resourceCulture);

        /// <summary>
        ///   Looks up a localized string similar to Delete roll {0}?.
        /// </summary>
        public static string DELETEROLL => Translations.ResourceManager.GetString("DELETEROLL", Translations.resourceCulture);

        /// <summary>
        ///   Looks up a localized string similar to The editor in mode {0} is not licensed to open roll {1} ({2})..
        /// </summary>
        public static string EDITOR_NOT_LICENSED => Translations.ResourceManager.GetString("EDITOR_NOT_LICENSED", Translations.resourceCulture);

        /// <summary>
        ///   Looks up a localized string similar to Close the workflow editor ({0})?.
        /// </summary>
        public static string QUERY_CAN_CLOSE_EDITOR => Translations.ResourceManager.GetString("QUERY_CAN_CLOSE_EDITOR", Translations.resourceCulture);

        /// <summary>
        ///   Looks up a localized string similar to The workflow of roll {0} could not be saved..
        /// </summary>
        public static string ROLL_COULD_NOT_GET_SAVED => Translations.ResourceManager.GetString("ROLL_COULD_NOT_GET_SAVED", Translations.resourceCulture);

        /// <summary>
        ///   Looks up a localized string similar to The folder of the roll was not found: {0}.
        /// </summary>
        public static string ROLL_DATABASE_NOT_FOUND => Translations.ResourceManager.GetString("ROLL_DATABASE_NOT_FOUND", Translations.resourceCulture);

        /// <summary>
        ///   Looks up a localized string similar to The end of roll {0} is reached..
        /// </summary>
        public static string ROLL_END_REACHED => Translations.ResourceManager.GetString("ROLL_END_REACHED", Translations.resourceCulture);

        /// <summary>
        ///   Looks up a localized string similar to Finish roll {0}?.
        /// </summary>
        public static string ROLL_FINISH => Translations.ResourceManager.GetString("ROLL_FINISH", Translations.resourceCulture);

        /// <summary>
        ///   Looks up a localized string similar to The roll is being loaded..
        /// </summary>
        public static string ROLL_LOAD_IN_PROGRESS => Translations.ResourceManager.GetString("ROLL_LOAD_IN_PROGRESS", Translations.resourceCulture);

        /// <summary>
        ///   Looks up a localized string similar to Roll {0} is not pending. Move it to production to load it?.
        /// </summary>
        public static string ROLL_LOAD_NOTFROMPENDING => Translations.ResourceManager.GetString("ROLL_LOAD_NOTFROMPENDING", Translations.resourceCulture);

        /// <summary>
        ///   Looks up a localized string similar to Roll {0} could not be loaded..
        /// </summary>
        public static string ROLL_LOAD_NOT_SUCCESSFUL => Translations.ResourceManager.GetString("ROLL_LOAD_NOT_SUCCESSFUL", Translations.resourceCulture);

        /// <summary>
        ///   Looks up a localized string similar to Loading roll.
        /// </summary>
        public static string ROLL_LOAD_TITLE => Translations.ResourceManager.GetString("ROLL_LOAD_TITLE", Translations.resourceCulture);

        /// <summary>
        ///   Looks up a localized string similar to Roll {0} was not found..
        /// </summary>
        public static string ROLL_NOT_FOUND => Translations.ResourceManager.GetString("ROLL_NOT_FOUND", Translations.resourceCulture);

        /// <summary>
        ///   Looks up a localized string similar to Roll {0} is in use by:.
        /// </summary>
        public static string ROLL_WARN_LOCKED => Translations.ResourceManager.GetString("ROLL_WARN_LOCKED", Translations.resourceCulture);

        /// <summary>
        ///   Looks up a localized string similar to The roll list is being updated; try again in a moment..
        /// </summary>
        public static string WAITING_FOR_ROLL_LIST => Translations.ResourceManager.GetString("WAITING_FOR_ROLL_LIST", Translations.resourceCulture);

        /// <summary>
        ///   Looks up a localized string similar to Net length.
        /// </summary>
        public static string LENGTH_NET => Translations.ResourceManager.GetString("LENGTH_NET", Translations.resourceCulture);

        /// <summary>
        ///   Looks up a localized string similar to Net labels.
        /// </summary>
        public static string LABELS_NET => Translations.ResourceManager.GetString("LABELS_NET", Translations.resourceCulture);

        /// <summary>
        ///   Looks up a localized string similar to Net repeats.
        /// </summary>
        public static string REPEATS_NET => Translations.ResourceManager.GetString("REPEATS_NET", Translations.resourceCulture);

        /// <summary>
        ///   Looks up a localized string similar to Reset the production data and the defect settings of roll {0}?.
        /// </summary>
        public static string WARNING_ROLL_RESET_CONFIRMATION => Translations.ResourceManager.GetString("WARNING_ROLL_RESET_CONFIRMATION", Translations.resourceCulture);

        /// <summary>
        ///   Looks up a localized string similar to QLink is not ready yet..
        /// </summary>
        public static string QLINK_NOT_READY => Translations.ResourceManager.GetString("QLINK_NOT_READY", Translations.resourceCulture);

        /// <summary>
        ///   Looks up a localized string similar to This system has no QLink licence: the production state cannot be changed..
        /// </summary>
        public static string WARNING_NO_QLINK_LICENSE => Translations.ResourceManager.GetString("WARNING_NO_QLINK_LICENSE", Translations.resourceCulture);

        /// <summary>
        ///   Looks up a localized string similar to No order is loaded: production cannot start. Enter the roll information first..
        /// </summary>
        public static string NO_ORDER_NO_PRODUCTION => Translations.ResourceManager.GetString("NO_ORDER_NO_PRODUCTION", Translations.resourceCulture);

        /// <summary>
        ///   Looks up a localized string similar to QLink is offline: production cannot start and is not recorded..
        /// </summary>
        public static string QLINK_OFFLINE_PRODUCTION_ON => Translations.ResourceManager.GetString("QLINK_OFFLINE_PRODUCTION_ON", Translations.resourceCulture);

        /// <summary>
        ///   Looks up a localized string similar to Switch production off and go back to make ready?.
        /// </summary>
        public static string WARNING_PRODUCTION_STATE_OFF => Translations.ResourceManager.GetString("WARNING_PRODUCTION_STATE_OFF", Translations.resourceCulture);
    }
}
