namespace SelviNex.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("SelviNex.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static System.Drawing.Bitmap Allied_Logo2_600 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Allied_Logo2_600", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap CameraSettings {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("CameraSettings", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap ContinuousShot {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("ContinuousShot", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap FullScreen {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("FullScreen", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Histogram {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Histogram", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap MultiShot {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("MultiShot", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Open {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Open", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap RedLed {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("RedLed", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Reset {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Reset", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap SingleShot {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("SingleShot", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Stop {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Stop", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap warning {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("warning", resourceCulture)));
            }
        }
    }
}
