namespace TubeScan.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resources() {
        }
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("TubeScan.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
        
        internal static global::System.Globalization.CultureInfo Culture {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }
        
        internal static System.Drawing.Bitmap EagleViewBackground {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("EagleViewBackground", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap LED_gray {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("LED_gray", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap LED_green {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("LED_green", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap LED_red {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("LED_red", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap butEagleView {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("butEagleView", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap butHideRollMap {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("butHideRollMap", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap butLaneBoundary {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("butLaneBoundary", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap butQLink {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("butQLink", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap butRecipes {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("butRecipes", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap butReference {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("butReference", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap butReportManager {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("butReportManager", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap butShowRollMap {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("butShowRollMap", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap butSyncOff {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("butSyncOff", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap butSyncOn {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("butSyncOn", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap butZoom {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("butZoom", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap but_turnoff {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("but_turnoff", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap button_170x60 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("button_170x60", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap button_50x30 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("button_50x30", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap button_50x30red {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("button_50x30red", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap button_90x30 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("button_90x30", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap button_Jobs {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("button_Jobs", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap button_Start {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("button_Start", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap button_Stop {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("button_Stop", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap button_label_off {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("button_label_off", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap button_setup {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("button_setup", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap pnlControlsWithBar {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("pnlControlsWithBar", resourceCulture)));
            }
        }
            
        internal static System.Drawing.Bitmap button_label_on {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("button_label_on", resourceCulture)));
            }
        }
    }
}
